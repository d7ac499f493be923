/*
 * Serializable host, port, TLS file and macaroon file settings.
 */
using System;

[Serializable]
public class LndConfig {
    public string Hostname;
    public string Port;
    public string TlsFile;
    public string MacaroonFile;
}
