namespace Vallavan.Prism.BcService;

using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;

/// <summary>
/// The outcome of a GET: the body of a successful answer, or the way it failed.
/// </summary>
[Serializable]
public abstract class StringResponse
{
    public static StringResponse NewSuccess(string item) => new Success(item);
    public static StringResponse NewHttpFailure(HttpResponseMessage item) => new HttpFailure(item);
    public static StringResponse NewConnectionFailure(HttpRequestException item) => new ConnectionFailure(item);
    public static StringResponse NewTimeoutFailure(TaskCanceledException item) => new TimeoutFailure(item);

    public sealed class Success : StringResponse
    {
        public readonly string item;
        internal Success(string item) => this.item = item;
    }

    /// <summary>The service answered with a status other than success.</summary>
    public sealed class HttpFailure : StringResponse
    {
        public readonly HttpResponseMessage item;
        internal HttpFailure(HttpResponseMessage item) => this.item = item;
    }

    public sealed class ConnectionFailure : StringResponse
    {
        public readonly HttpRequestException item;
        internal ConnectionFailure(HttpRequestException item) => this.item = item;
    }

    public sealed class TimeoutFailure : StringResponse
    {
        public readonly TaskCanceledException item;
        internal TimeoutFailure(TaskCanceledException item) => this.item = item;
    }
}

/// <summary>
/// What the service check runs in: the log its requests are written to.
/// </summary>
public sealed class Context
{
    public readonly ILogger Log;

    public Context(ILogger log)
    {
        Log = log;
    }

    /// <summary>
    /// GETs the url when the returned async runs; failures come back as values, not exceptions.
    /// </summary>
    public FSharpAsync<StringResponse> GetStringAsync(HttpClient client, Uri url)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
            FSharpFunc<Unit, FSharpAsync<StringResponse>>.FromConverter(
                _ => FSharpAsync.AwaitTask(GetAsync(client, url))));
    }

    private async Task<StringResponse> GetAsync(HttpClient client, Uri url)
    {
        StringResponse result;
        try
        {
            HttpResponseMessage response = await client.GetAsync(url);
            result = response.IsSuccessStatusCode
                ? StringResponse.NewSuccess(await response.Content.ReadAsStringAsync())
                : StringResponse.NewHttpFailure(response);
        }
        catch (HttpRequestException e)
        {
            result = StringResponse.NewConnectionFailure(e);
        }
        catch (TaskCanceledException e)
        {
            result = StringResponse.NewTimeoutFailure(e);
        }

        Log.Debug("GET {Url}: {Response}", url, result.GetType().Name);
        return result;
    }
}
