namespace Vallavan.Prism.BcService.BcAuthentication;

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

/// <summary>
/// User name and password for a Business Central service, sent as basic authentication.
/// </summary>
public sealed record BasicCredential(string UserName, string Password)
{
    /// <summary>
    /// A client that signs every request with this credential and gives up after the timeout.
    /// </summary>
    public HttpClient CreateClient(TimeSpan timeout)
    {
        var client = new HttpClient { Timeout = timeout };
        client.DefaultRequestHeaders.Authorization =
            new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{UserName}:{Password}")));
        return client;
    }
}
