using System;
using System.Linq;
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
            OTelExtensions.SetTag(span, "server.uri", serverInfo.BaseUri);
            OTelExtensions.SetTag(span, "server.dataset", serverInfo.BasePath);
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

        /// <summary>The path of each node from the object holding it.</summary>
        public global::FSharp.Control.IAsyncEnumerable<GraphNodePath> GetNodePathsAsync(DataStream<int> nodeIds) =>
            global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new NodePathsOperation(this, nodeIds));

        /// <summary>The nodes of a shortest path along the detail's edges.</summary>
        public global::FSharp.Control.IAsyncEnumerable<int> GetShortestPathAsync(int sourceId, int targetId, CodeGraphDetail detail) =>
            global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new ShortestPathOperation(this, sourceId, targetId, detail));

        /// <summary>The breadth-first search from a node along the procedural edges (explore).</summary>
        public global::FSharp.Control.IAsyncEnumerable<GraphSearchStep> FindProceduralGraphAsync(int originNode, Vallavan.License.FlowDirection direction, FSharpOption<int> limit) =>
            global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new ExploreOperation(this, originNode, direction, limit));

        /// <summary>The server's immediate insights (the Commit invocations) along the procedural
        /// edges from an object node, or in the whole graph.</summary>
        public FSharpAsync<ImmediateInsights> FindImmediateInsightsAsync(FSharpOption<int> objectNodeId) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<ImmediateInsights>>(token => {
                Uri uri = new Uri(serverInfo.BaseUri, Path.Combine(serverInfo.BasePath, "immediateInsights"));
                if (objectNodeId != null)
                {
                    uri = UrisModule.op_AmpEquals(uri, "startNodeId", objectNodeId.Value);
                }
                uri = UrisModule.op_AmpAmpEquals(uri, "predicateUri", ListModule.Map(PredicateUriMapper.Instance, CodeGraphDetailExtensions.edgeLabels(CodeGraphDetail.Procedural)));
                var nodeIds = new System.Collections.Generic.HashSet<int>();
                var initial = new System.Collections.Generic.Dictionary<int, RelativeImmediateInsight>();
                FSharpAsync<Unit> fold = ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(httpGetAsync(uri), FuncConvert.FromFunc<Stream, FSharpAsync<Unit>>(body =>
                    global::FSharp.Control.AsyncSeq.iterAsync(new InsightSeedFunc(nodeIds, initial),
                        Vallavan.Basis.AsyncSeq.ofAsyncEnum(JsonSerializer.DeserializeAsyncEnumerable<RawInitialInsight>(body, jsonSerializerOptions, token)))));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(fold, FuncConvert.FromFunc<Unit, FSharpAsync<ImmediateInsights>>(_ =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Return(new ImmediateInsights(nodeIds,
                        initial.Select(i => new System.Collections.Generic.KeyValuePair<int, System.Collections.Frozen.FrozenSet<RelativeImmediateInsight>>(i.Key, System.Collections.Frozen.FrozenSet.ToFrozenSet(new[] { i.Value })))))));
            }));
    }

    /// <summary>An insight as the server gives it: the node it is at.</summary>
    public sealed class RawInitialInsight
    {
        public int Node { get; set; }
    }

    /// <summary>A JSON array written from a channel's items as they come (the body of a request
    /// whose items are still being produced).</summary>
    public sealed class DataStreamToUtf8JsonContent<T> : HttpContent
    {
        private readonly System.Threading.Channels.ChannelReader<T> reader;
        private readonly OptimizedClosures.FSharpFunc<Utf8JsonWriter, T, Unit> write;

        public DataStreamToUtf8JsonContent(System.Threading.Channels.ChannelReader<T> reader, OptimizedClosures.FSharpFunc<Utf8JsonWriter, T, Unit> write)
        {
            this.reader = reader;
            this.write = write;
            Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json") { CharSet = "utf-8" };
        }

        protected override async Task SerializeToStreamAsync(Stream stream, System.Net.TransportContext context)
        {
            await using var writer = new Utf8JsonWriter(stream);
            writer.WriteStartArray();
            await foreach (T item in reader.ReadAllAsync())
            {
                write.Invoke(writer, item);
                await writer.FlushAsync();
            }
            writer.WriteEndArray();
        }

        protected override bool TryComputeLength(out long length)
        {
            length = 0;
            return false;
        }
    }
}
