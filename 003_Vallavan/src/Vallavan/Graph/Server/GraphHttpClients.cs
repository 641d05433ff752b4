using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Graph.Sparql;
using static CodeGraphServiceAsync.GraphClientFunctions;

// The graph server's HTTP clients: SPARQL 1.1 queries on the dataset's query URI, and the
// server's own graph requests (explore, shortestPath, graphNodePath) under the dataset.
namespace Vallavan.Graph.Server
{
    public sealed class SparqlHttpClient : IDisposable
    {
        internal static readonly Trace<SparqlHttpClient> trace = new Trace<SparqlHttpClient>(PrismActivitySources.activitySource);

        internal readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        internal readonly Uri serverQueryUri;
        internal readonly ILogger logger;

        public SparqlHttpClient(Uri serverQueryUri, ILogger logger)
        {
            this.serverQueryUri = serverQueryUri;
            this.logger = logger;
        }

        /// <summary>Posts the query and answers the open body of a successful answer; a failed
        /// answer raises its status and text.</summary>
        public FSharpAsync<SparqlResultsStream> ExecuteQueryAsync(string query, FSharpSet<SparqlResultsFormat> accept) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartExecuteQuery(this, query, accept));

        public FSharpAsync<SparqlResultsStream> ExecuteSparqlAcceptJsonAsync(string query) =>
            ExecuteQueryAsync(query, SetModule.Singleton(SparqlResultsFormat.Json));

        /// <summary>The rows of a query whose answer is a JSON array (the JSON query form), each
        /// read as a T.</summary>
        public global::FSharp.Control.IAsyncEnumerable<T> ExecuteSparqlJsonAsyncSeq<T>(string query, FSharpOption<JsonSerializerOptions> serializerOptions) =>
            global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new ExecuteAndDeserialize<T>(this, query, serializerOptions));

        public static global::FSharp.Control.IAsyncEnumerable<T> DeserializeSparqlJsonStreamAsync<T>(SparqlResultsStream sparqlStream, FSharpOption<JsonSerializerOptions> serializerOptions) =>
            global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new DeserializeWithToken<T>(sparqlStream, serializerOptions));

        public void Dispose() => http.Dispose();
    }

    /// <summary>The server's address and the dataset its requests go under.</summary>
    public sealed class GraphServerInfo
    {
        public GraphServerInfo(Uri serverUri, string datasetName)
        {
            BaseUri = serverUri;
            BasePath = datasetName;
        }

        public Uri BaseUri { get; }
        public string BasePath { get; }
    }

    public sealed partial class GraphHttpClient : IDisposable
    {
        internal static readonly Trace<GraphHttpClient> trace = new Trace<GraphHttpClient>(PrismActivitySources.activitySource);
        internal static readonly JsonSerializerOptions jsonSerializerOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        internal readonly HttpClient http;
        internal readonly GraphServerInfo serverInfo;
        internal readonly ILogger logger;

        public GraphHttpClient(HttpClient http, GraphServerInfo serverInfo, ILogger logger)
        {
            this.http = http;
            this.serverInfo = serverInfo;
            this.logger = logger;
        }

        internal void addServerInfoTags(Activity span)
        {
            Typex_OTel.SetTag(span, "server.uri", serverInfo.BaseUri);
            Typex_OTel.SetTag(span, "server.dataset", serverInfo.BasePath);
        }

        internal FSharpAsync<Stream> httpGetAsync(Uri uri) => Send(() => new HttpRequestMessage(HttpMethod.Get, uri));

        internal FSharpAsync<Stream> httpPostAsync(Uri uri, HttpContent content) => Send(() => new HttpRequestMessage(HttpMethod.Post, uri) { Content = content });

        /// <summary>Sends the request under the workflow's token and answers the open body of a
        /// successful answer; a failed one raises its status and text.</summary>
        private FSharpAsync<Stream> Send(Func<HttpRequestMessage> request) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<Stream>>(token =>
                FSharpAsync.AwaitTask(SendTask(request(), token))));

        private async Task<Stream> SendTask(HttpRequestMessage request, CancellationToken token)
        {
            logger.Verbose("{Descriptor:l} {Method} {Uri}", "GraphHttpClient", request.Method, request.RequestUri);
            HttpResponseMessage response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token);
            if (!response.IsSuccessStatusCode)
            {
                string text = await response.Content.ReadAsStringAsync(token);
                response.Dispose();
                throw new HttpRequestException($"{request.Method} {request.RequestUri} failed with {(int)response.StatusCode} {response.ReasonPhrase}: {text}", null, response.StatusCode);
            }
            return await response.Content.ReadAsStreamAsync(token);
        }

        public void Dispose() => http.Dispose();
    }
}
