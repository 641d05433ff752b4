/*
 * Runs the service check against a local BcServiceStandIn, created per test with two companies and
 * the credentials admin/secret. Each test varies one input to reach one outcome: the password, the
 * URL path, a disposed service or a slow answer. Check blocks on the F# async and returns the
 * failing endpoint and error, or null.
 */
using BcService;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog.Core;
using Vallavan.Prism.BcService;
using Vallavan.Prism.BcService.BcAuthentication;
using Xunit;

namespace Vallavan.Tests;

public class BcServiceTests
{
    /// <summary>
    /// Company names the test service reports. "My Company" matches the company query Check builds.
    /// </summary>
    static readonly string[] Companies = { "CRONUS International Ltd.", "My Company" };

    // Checks the service at serviceUrl as user/password; the failure, or null when it checks clean.
    static Tuple<BcServiceInfo.ServiceEndPoint, BcServiceClient.ServiceError> Check(Uri serviceUrl, string password, double timeoutSeconds = 10)
    {
        // The user name is always "admin". The timeout set on the client is what turns a slow
        // answer into a Timeout error.
        using var client = new BasicCredential("admin", password).CreateClient(TimeSpan.FromSeconds(timeoutSeconds));
        var info = new BcServiceInfo.ServiceInfo(serviceUrl, new Uri(serviceUrl, "?company=My%20Company"));
        FSharpOption<Tuple<BcServiceInfo.ServiceEndPoint, BcServiceClient.ServiceError>> failure =
            FSharpAsync.RunSynchronously(BcServiceClient.CheckServiceAsync(new Context(Logger.None), info, client), null, null);
        // An F# None option arrives in C# as null, so the null-conditional operator returns null
        // when the check passes.
        return failure?.Value;
    }

    [Fact]
    public void GoodServiceChecksClean()
    {
        using var service = new BcServiceStandIn(Companies, "admin", "secret");
        Assert.Null(Check(service.ServiceUrl, "secret"));
    }

    [Fact]
    public void WrongCredentialsGiveAuthenticationError()
    {
        using var service = new BcServiceStandIn(Companies, "admin", "secret");
        var failure = Check(service.ServiceUrl, "wrong");
        // A bad password is reported against the OData services endpoint.
        Assert.Equal(BcServiceInfo.ServiceEndPoint.ODataServices, failure.Item1);
        Assert.IsType<BcServiceClient.ServiceError.AuthenticationError>(failure.Item2);
    }

    [Fact]
    public void UnknownCompaniesPathGivesNotFound()
    {
        using var service = new BcServiceStandIn(Companies, "admin", "secret");
        // The absolute path "/Other/" replaces the service URL's path, so the companies request
        // goes to a path the service does not know.
        var failure = Check(new Uri(service.ServiceUrl, "/Other/"), "secret");
        Assert.IsType<BcServiceClient.ServiceError.NotFound>(failure.Item2);
    }

    [Fact]
    public void ClosedPortGivesConnectionError()
    {
        Uri serviceUrl;
        // The service is disposed before the check runs, so the port it listened on is closed by
        // the time of the request.
        using (var service = new BcServiceStandIn(Companies, "admin", "secret"))
            serviceUrl = service.ServiceUrl;
        Assert.IsType<BcServiceClient.ServiceError.ConnectionError>(Check(serviceUrl, "secret").Item2);
    }

    [Fact]
    public void SlowAnswerGivesTimeout()
    {
        // The service delays its answer by 5 seconds while the client waits only 0.3 seconds.
        using var service = new BcServiceStandIn(Companies, "admin", "secret", TimeSpan.FromSeconds(5));
        Assert.IsType<BcServiceClient.ServiceError.Timeout>(Check(service.ServiceUrl, "secret", 0.3).Item2);
    }
}
