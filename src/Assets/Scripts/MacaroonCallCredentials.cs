/*
 * Wraps a macaroon string as gRPC call credentials: before each call, the interceptor waits 100
 * ms, then adds it to the call metadata under the key macaroon.
 */
using System;
using System.Threading.Tasks;
using Grpc.Core;

public class MacaroonCallCredentials {
    public CallCredentials credentials;

    public MacaroonCallCredentials(string macaroon) {
        AsyncAuthInterceptor interceptor = async (context, metadata) => {
            await Task.Delay(100).ConfigureAwait(false);
            metadata.Add(new Metadata.Entry("macaroon", macaroon));
        };
        credentials = CallCredentials.FromInterceptor(interceptor);
    }
}
