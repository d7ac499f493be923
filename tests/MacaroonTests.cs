/*
 * Checks that MacaroonCallCredentials puts its macaroon into gRPC call metadata. The test hands
 * the inner CallCredentials to a hand-made configurator, which captures the async auth
 * interceptor. It then runs that interceptor once on an empty Metadata and reads the result back.
 */
using System.Threading.Tasks;
using Grpc.Core;
using Xunit;

public class MacaroonTests
{
    // Grpc.Core.Api hands a channel the interceptor through this configurator; the channel then runs it for each call.
    class Configurator : CallCredentialsConfiguratorBase
    {
        public AsyncAuthInterceptor interceptor;
        public override void SetAsyncAuthInterceptorCredentials(object state, AsyncAuthInterceptor interceptor) => this.interceptor = interceptor;
        public override void SetCompositeCredentials(object state, System.Collections.Generic.IReadOnlyList<CallCredentials> credentials) { }
    }

    [Fact]
    public async Task Every_call_carries_the_macaroon_as_metadata()
    {
        var configurator = new Configurator();
        // A null state is enough here, because the Configurator ignores the state argument.
        new MacaroonCallCredentials("0201abcd").credentials.InternalPopulateConfiguration(configurator, null);
        var metadata = new Metadata();
        await configurator.interceptor(new AuthInterceptorContext("https://localhost/lnrpc.Lightning", "GetInfo"), metadata);
        Assert.Equal("0201abcd", metadata.GetValue("macaroon"));
        // Assert.Single shows that the interceptor adds exactly one entry, so no other header is
        // attached.
        Assert.Single(metadata);
    }
}
