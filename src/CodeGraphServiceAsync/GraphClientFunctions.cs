/*
 * Builds lazy asynchronous sequences for three graph server queries (node paths, shortest path and
 * exploration) as chains of function objects, where each object captures its arguments and passes
 * them to the next step. Each chain starts with an operation object whose Invoke opens a trace
 * span through asyncSeq.Using, so the span lasts as long as the sequence. A span body then tags
 * that span and binds the current async cancellation token into a request step. The request step
 * builds a URI under the server's base path, sends a POST or GET through the client, and binds the
 * response to a reader. The shortest-path and explore readers stream the JSON array in the
 * response element by element. Edge labels become predicate URIs by appending the label's literal
 * to the al namespace URI.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Rdf;
using Vallavan.License;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Server = Vallavan.Graph.Server;

namespace CodeGraphServiceAsync;

static partial class GraphClientFunctions
{
    internal sealed partial class NodePathsRequest : FSharpFunc<ImmutableArray<int>, FSharp.Control.IAsyncEnumerable<GraphNodePath>>
    {
        /// <summary>
        /// Sends the ids as a JSON array body to graphNodePath and streams the decoded paths. The
        /// HashSet of distinct ids goes to the response reader, and the tag records the distinct
        /// count, so ids [5, 5, 9] tag node_ids_set.count as 2.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<GraphNodePath> Invoke(ImmutableArray<int> nodeIds)
        {
            System.Collections.Generic.HashSet<int> item = new(nodeIds);
            OTelExtensions.SetTag(span, "node_ids_set.count", item.Count);
            DataStream<int> nodeIds_1 = DataStream<int>.NewBlock(nodeIds);
            HttpContent httpContent;
            // A Stream value is written into the request body by DataStreamToUtf8JsonContent as it
            // is read, while a Block is serialized up front into one UTF-8 byte array.
            if (!nodeIds_1.IsBlock)
                httpContent = new Server.DataStreamToUtf8JsonContent<int>(((DataStream<int>.Stream)nodeIds_1)._reader, WriteIntToJson.Instance);
            else
            {
                ImmutableArray<int> nodeIds_2 = ((DataStream<int>.Block)nodeIds_1)._block;
                byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(nodeIds_2);

                // The IsEnabled check means the whole body is decoded back to a string only when
                // Verbose logging is on.
                if (client.logger.IsEnabled(Serilog.Events.LogEventLevel.Verbose))
                    client.logger.Verbose("{Descriptor:l} request content\n{RequestContent}", "GraphHttpClient", Encoding.UTF8.GetString(bytes));
                httpContent = new ByteArrayContent(bytes);
            }
            HttpContent requestContent = httpContent;
            // Bind runs the POST inside the sequence and feeds its result to
            // NodePathsResponseReader, together with the span, the token and the set of requested
            // ids.
            return AsyncSeqExtensions.asyncSeq.Bind(client.httpPostAsync(new Uri(client.serverInfo.BaseUri, Path.Combine(client.serverInfo.BasePath, "graphNodePath")), requestContent), new NodePathsResponseReader(client, span, cancellationToken, item));
        }
    }

    /// <summary>
    /// Step that collapses the node id DataStream into a single block with toBlockAsync before any
    /// request is built, so a streamed input is read to its end first and NodePathsRequest always
    /// receives an ImmutableArray.
    /// </summary>
    [Serializable]
    internal sealed class NodeIdsToBlocks : FSharpFunc<CancellationToken, FSharp.Control.IAsyncEnumerable<GraphNodePath>>
    {
        /// <summary>
        /// Captured by the constructor and passed unchanged to NodePathsRequest.
        /// </summary>
        public Server.GraphHttpClient client;
        public DataStream<int> nodeIds;
        public System.Diagnostics.Activity span;

        [DebuggerNonUserCode]
        internal NodeIdsToBlocks(Server.GraphHttpClient client, DataStream<int> nodeIds, System.Diagnostics.Activity span)
        {
            this.client = client;
            this.nodeIds = nodeIds;
            this.span = span;
        }

        /// <summary>
        /// The token given here comes from NodePathsDelayed, and NodePathsRequest forwards it to
        /// the response reader.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<GraphNodePath> Invoke(CancellationToken cancellationToken) => AsyncSeqExtensions.asyncSeq.Bind((DataStream.toBlockAsync(nodeIds)), new NodePathsRequest(client, span, cancellationToken));
    }

    /// <summary>
    /// Deferred step. Invoke runs only when the sequence built by Delay starts, and it then reads
    /// the ambient async cancellation token.
    /// </summary>
    [Serializable]
    internal sealed class NodePathsDelayed : FSharpFunc<Unit, FSharp.Control.IAsyncEnumerable<GraphNodePath>>
    {
        public Server.GraphHttpClient client;
        public DataStream<int> nodeIds;
        public System.Diagnostics.Activity span;

        [DebuggerNonUserCode]
        internal NodePathsDelayed(Server.GraphHttpClient client, DataStream<int> nodeIds, System.Diagnostics.Activity span)
        {
            this.client = client;
            this.nodeIds = nodeIds;
            this.span = span;
        }

        /// <summary>
        /// FSharpAsync.CancellationToken yields the token of the async workflow that is
        /// enumerating, so cancelling the consumer reaches the request chain and its reader.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<GraphNodePath> Invoke(Unit unitVar) => AsyncSeqExtensions.asyncSeq.Bind(FSharpAsync.CancellationToken, new NodeIdsToBlocks(client, nodeIds, span));
    }

    /// <summary>
    /// Runs inside the GetNodePathsAsync span. It tags the span right away and defers the request
    /// itself until enumeration.
    /// </summary>
    [Serializable]
    internal sealed class NodePathsSpanBody : FSharpFunc<System.Diagnostics.Activity, FSharp.Control.IAsyncEnumerable<GraphNodePath>>
    {
        public Server.GraphHttpClient client;
        public DataStream<int> nodeIds;

        [DebuggerNonUserCode]
        internal NodePathsSpanBody(Server.GraphHttpClient client, DataStream<int> nodeIds)
        {
            this.client = client;
            this.nodeIds = nodeIds;
        }

        public override FSharp.Control.IAsyncEnumerable<GraphNodePath> Invoke(System.Diagnostics.Activity span)
        {
            client.addServerInfoTags(span);
            FSharp.Control.AsyncSeq.AsyncSeqBuilder asyncSeq = AsyncSeqExtensions.asyncSeq;
            FSharp.Control.IAsyncEnumerable<GraphNodePath> asyncSeq1;
            // The node_ids.count tag is set only when the input is a Block, because only then is
            // the length known without reading. Both branches yield an empty prefix.
            if (!nodeIds.IsBlock)
                asyncSeq1 = FSharp.Control.AsyncSeq.empty<GraphNodePath>();
            else
            {
                ImmutableArray<int> nodeIds_1 = ((DataStream<int>.Block)nodeIds)._block;
                OTelExtensions.SetTag(span, "node_ids.count", nodeIds_1.Length);
                asyncSeq1 = FSharp.Control.AsyncSeq.empty<GraphNodePath>();
            }
            // Combine appends the delayed request after the empty prefix. The tags above are
            // therefore set when the span opens, while the request waits until the sequence is
            // pulled.
            return asyncSeq.Combine(asyncSeq1, AsyncSeqExtensions.asyncSeq.Delay(new NodePathsDelayed(client, nodeIds, span)));
        }
    }

    /// <summary>
    /// Entry step of the node-path query. It opens the span and hands it to NodePathsSpanBody.
    /// </summary>
    [Serializable]
    internal sealed class NodePathsOperation : FSharpFunc<Unit, FSharp.Control.IAsyncEnumerable<GraphNodePath>>
    {
        public Server.GraphHttpClient client;
        public DataStream<int> nodeIds;

        [DebuggerNonUserCode]
        internal NodePathsOperation(Server.GraphHttpClient client, DataStream<int> nodeIds)
        {
            this.client = client;
            this.nodeIds = nodeIds;
        }

        /// <summary>
        /// Using disposes the span when the sequence completes, fails or is disposed early, so the
        /// span covers the whole streamed response.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<GraphNodePath> Invoke(Unit unitVar) => AsyncSeqExtensions.asyncSeq.Using(Server.GraphHttpClient.trace.Info("GetNodePathsAsync"), new NodePathsSpanBody(client, nodeIds));
    }

    /// <summary>
    /// Maps an edge label to a predicate URI by concatenating the al namespace URI with the label's
    /// literal from SemanticMeta.edgeLabels.
    /// </summary>
    [Serializable]
    internal sealed class EdgeLabelToUri : FSharpFunc<EdgeLabel, Uri>
    {
        [DebuggerNonUserCode]
        internal EdgeLabelToUri() { }

        public override Uri Invoke(EdgeLabel label) => new(RdfNamespaces.al.uri + SemanticMeta.edgeLabels.Literal(label));

        /// <summary>
        /// Shared instance, because the mapper holds no state.
        /// </summary>
        internal static readonly EdgeLabelToUri Instance = new();
    }

    /// <summary>
    /// Turns each element of a JSON array of ids into a one-item sequence so that AsyncSeq.collect
    /// can flatten the elements.
    /// </summary>
    [Serializable]
    internal sealed class JsonElementToInt : FSharpFunc<JsonElement, FSharp.Control.IAsyncEnumerable<int>>
    {
        [DebuggerNonUserCode]
        internal JsonElementToInt() { }

        /// <summary>
        /// GetInt32 throws if the element is not a JSON number that fits in an int, and the
        /// sequence then ends with that exception.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<int> Invoke(JsonElement elem) => FSharp.Control.AsyncSeq.singleton(elem.GetInt32());

        internal static readonly JsonElementToInt Instance = new();
    }

    [Serializable]
    internal sealed class ResponseStreamToInts : FSharpFunc<Stream, FSharp.Control.IAsyncEnumerable<int>>
    {
        /// <summary>
        /// Token used to cancel reading the response body.
        /// </summary>
        public CancellationToken cancellationToken;

        [DebuggerNonUserCode]
        internal ResponseStreamToInts(CancellationToken cancellationToken) => this.cancellationToken = cancellationToken;

        /// <summary>
        /// DeserializeAsyncEnumerable reads a top-level JSON array lazily, so ids are yielded as
        /// they arrive. For example, [4, 11, 23] yields 4, 11, 23.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<int> Invoke(Stream responseStream) => FSharp.Control.AsyncSeq.collect(JsonElementToInt.Instance, Vallavan.Basis.AsyncSeq.ofAsyncEnum(JsonSerializer.DeserializeAsyncEnumerable<JsonElement>(responseStream, Server.GraphHttpClient.jsonSerializerOptions, cancellationToken)));
    }

    /// <summary>
    /// Sends the shortestPath GET for one source and one target and streams back node ids.
    /// </summary>
    [Serializable]
    internal sealed class ShortestPathRequest : FSharpFunc<CancellationToken, FSharp.Control.IAsyncEnumerable<int>>
    {
        public Server.GraphHttpClient client;
        public int sourceId;
        public int targetId;
        public CodeGraphDetail detail;

        [DebuggerNonUserCode]
        internal ShortestPathRequest(Server.GraphHttpClient client, int sourceId, int targetId, CodeGraphDetail detail)
        {
            this.client = client;
            this.sourceId = sourceId;
            this.targetId = targetId;
            this.detail = detail;
        }

        /// <summary>
        /// The query carries startNodeId and endNodeId, then predicateUri values built from the
        /// edge labels that detail selects, each mapped through EdgeLabelToUri.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<int> Invoke(CancellationToken cancellationToken) => AsyncSeqExtensions.asyncSeq.Bind(client.httpGetAsync((UrisModule.op_AmpAmpEquals((UrisModule.op_AmpEquals(UrisModule.op_AmpEquals(new Uri(client.serverInfo.BaseUri, Path.Combine(client.serverInfo.BasePath, "shortestPath")), "startNodeId", sourceId), "endNodeId", targetId)), "predicateUri", (ListModule.Map(EdgeLabelToUri.Instance, CodeGraphDetailExtensions.edgeLabels(detail)))))), new ResponseStreamToInts(cancellationToken));
    }

    [Serializable]
    internal sealed class ShortestPathSpanBody : FSharpFunc<System.Diagnostics.Activity, FSharp.Control.IAsyncEnumerable<int>>
    {
        public Server.GraphHttpClient client;
        public int sourceId;
        public int targetId;
        public CodeGraphDetail detail;

        [DebuggerNonUserCode]
        internal ShortestPathSpanBody(Server.GraphHttpClient client, int sourceId, int targetId, CodeGraphDetail detail)
        {
            this.client = client;
            this.sourceId = sourceId;
            this.targetId = targetId;
            this.detail = detail;
        }

        /// <summary>
        /// Sets the server, source, target and detail tags before the token is bound, so the span
        /// carries them even if the request fails.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<int> Invoke(System.Diagnostics.Activity span)
        {
            client.addServerInfoTags(span);
            OTelExtensions.SetTag(span, "source.id", sourceId);
            OTelExtensions.SetTag(span, "target.id", targetId);
            OTelExtensions.SetTag(span, "graph_detail", detail);
            return AsyncSeqExtensions.asyncSeq.Bind(FSharpAsync.CancellationToken, new ShortestPathRequest(client, sourceId, targetId, detail));
        }
    }

    [Serializable]
    internal sealed class ShortestPathOperation : FSharpFunc<Unit, FSharp.Control.IAsyncEnumerable<int>>
    {
        public Server.GraphHttpClient client;
        public int sourceId;
        public int targetId;
        public CodeGraphDetail detail;

        [DebuggerNonUserCode]
        internal ShortestPathOperation(Server.GraphHttpClient client, int sourceId, int targetId, CodeGraphDetail detail)
        {
            this.client = client;
            this.sourceId = sourceId;
            this.targetId = targetId;
            this.detail = detail;
        }

        /// <summary>
        /// Opens the GetShortestPathAsync span, which Using keeps alive until the id sequence ends.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<int> Invoke(Unit unitVar) => AsyncSeqExtensions.asyncSeq.Using(Server.GraphHttpClient.trace.Info("GetShortestPathAsync"), new ShortestPathSpanBody(client, sourceId, targetId, detail));
    }

    /// <summary>
    /// Gives the same label-to-URI result as EdgeLabelToUri and is used by ExploreRequest.
    /// </summary>
    [Serializable]
    internal sealed class ExploreEdgeLabelToUri : FSharpFunc<EdgeLabel, Uri>
    {
        [DebuggerNonUserCode]
        internal ExploreEdgeLabelToUri() { }

        public override Uri Invoke(EdgeLabel label) => new(RdfNamespaces.al.uri + SemanticMeta.edgeLabels.Literal(label));

        internal static readonly ExploreEdgeLabelToUri Instance = new();
    }

    /// <summary>
    /// Decodes one element of the explore response into at most one GraphSearchStep.
    /// </summary>
    [Serializable]
    internal sealed class JsonToSearchStep : FSharpFunc<JsonElement, FSharp.Control.IAsyncEnumerable<GraphSearchStep>>
    {
        public System.Diagnostics.Activity span;

        [DebuggerNonUserCode]
        internal JsonToSearchStep(System.Diagnostics.Activity span) => this.span = span;

        public override FSharp.Control.IAsyncEnumerable<GraphSearchStep> Invoke(JsonElement elem)
        {
            FSharpValueOption<JsonElement> valueOption = JsonActivePatterns.TryProperty("Source", elem);
            FSharpValueOption<int> option;
            FSharpValueOption<JsonElement> valueOption1;
            FSharpValueOption<int> option1;
            FSharpValueOption<JsonElement> valueOption2;
            FSharpValueOption<int> option2;
            int item1;
            int item2;
            int item;
            // An element with int Source, Target and Depth becomes a Traversal. For example,
            // {"Source":3,"Target":7,"Depth":2} gives Traversal(3, 7, 2).
            if (valueOption.IsSome && (option = JsonActivePatterns.TryInt32(valueOption.Value)).IsSome && (valueOption1 = JsonActivePatterns.TryProperty("Target", elem)).IsSome && (option1 = JsonActivePatterns.TryInt32(valueOption1.Value)).IsSome && (valueOption2 = JsonActivePatterns.TryProperty("Depth", elem)).IsSome && (option2 = JsonActivePatterns.TryInt32(valueOption2.Value)).IsSome)
            {
                item1 = option1.Item;
                item2 = option.Item;
                item = option2.Item;
                return FSharp.Control.AsyncSeq.singleton(GraphSearchStep.NewTraversal(item2, item1, item));
            }
            FSharpValueOption<JsonElement> valueOption3 = JsonActivePatterns.TryProperty("Object", elem);
            FSharpValueOption<int> option3;
            FSharpValueOption<JsonElement> valueOption4;
            FSharpValueOption<int> option4;
            // Otherwise, int Object and Count give a FrontierNode, so {"Object":12,"Count":4}
            // gives FrontierNode(12, 4). An element with Source and Target but no Depth reaches
            // this check and does not match it.
            if (valueOption3.IsSome && (option3 = JsonActivePatterns.TryInt32(valueOption3.Value)).IsSome && (valueOption4 = JsonActivePatterns.TryProperty("Count", elem)).IsSome && (option4 = JsonActivePatterns.TryInt32(valueOption4.Value)).IsSome)
            {
                item1 = option3.Item;
                item2 = option4.Item;
                return FSharp.Control.AsyncSeq.singleton(GraphSearchStep.NewFrontierNode(item1, item2));
            }
            // An element of any other shape yields no step. It adds an UnknownJsonShape event to
            // the span instead of failing the whole stream.
            OTelExtensions.AddEvent(span, "UnknownJsonShape");
            return FSharp.Control.AsyncSeq.empty<GraphSearchStep>();
        }
    }

    /// <summary>
    /// Streams the explore response array element by element through JsonToSearchStep.
    /// </summary>
    [Serializable]
    internal sealed class SearchStepResponseReader : FSharpFunc<Stream, FSharp.Control.IAsyncEnumerable<GraphSearchStep>>
    {
        /// <summary>
        /// Span passed to JsonToSearchStep so that it can record unknown shapes.
        /// </summary>
        public System.Diagnostics.Activity span;
        public CancellationToken cancellationToken;

        [DebuggerNonUserCode]
        internal SearchStepResponseReader(System.Diagnostics.Activity span, CancellationToken cancellationToken)
        {
            this.span = span;
            this.cancellationToken = cancellationToken;
        }

        public override FSharp.Control.IAsyncEnumerable<GraphSearchStep> Invoke(Stream responseStream) => FSharp.Control.AsyncSeq.collect(new JsonToSearchStep(span), Vallavan.Basis.AsyncSeq.ofAsyncEnum(JsonSerializer.DeserializeAsyncEnumerable<JsonElement>(responseStream, Server.GraphHttpClient.jsonSerializerOptions, cancellationToken)));
    }

    /// <summary>
    /// Sends the explore GET from one origin node in one direction and streams back search steps.
    /// </summary>
    [Serializable]
    internal sealed class ExploreRequest : FSharpFunc<CancellationToken, FSharp.Control.IAsyncEnumerable<GraphSearchStep>>
    {
        public Server.GraphHttpClient client;
        public int originNode;
        public FlowDirection direction;
        public FSharpOption<int> limit;
        public System.Diagnostics.Activity span;

        [DebuggerNonUserCode]
        internal ExploreRequest(Server.GraphHttpClient client, int originNode, FlowDirection direction, FSharpOption<int> limit, System.Diagnostics.Activity span)
        {
            this.client = client;
            this.originNode = originNode;
            this.direction = direction;
            this.limit = limit;
            this.span = span;
        }

        public override FSharp.Control.IAsyncEnumerable<GraphSearchStep> Invoke(CancellationToken cancellationToken)
        {
            string item;
            // Maps In and Out to the query strings "In" and "Out". Any other FlowDirection value
            // throws MatchFailureException before a request is made.
            switch (direction)
            {
                case FlowDirection.In:
                    item = "In";
                    break;
                case FlowDirection.Out:
                    item = "Out";
                    break;
                default:
                    throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Graph\\GraphClient.fs", 517, 22);
            }
            // The explore query always uses the Procedural edge labels, whatever detail the other
            // queries use.
            CodeGraphDetail procedural = CodeGraphDetail.Procedural;
            // With no limit the query sends 100000000, and Some 50 sends 50.
            int num = (limit) == null ? 100000000 : limit.Value;
            // The query carries startNodeId, direction and limit, then the predicateUri values,
            // and the response goes to SearchStepResponseReader with this span and token.
            return AsyncSeqExtensions.asyncSeq.Bind(client.httpGetAsync((UrisModule.op_AmpAmpEquals((UrisModule.op_AmpEquals(UrisModule.op_AmpEquals(UrisModule.op_AmpEquals(new Uri(client.serverInfo.BaseUri, Path.Combine(client.serverInfo.BasePath, "explore")), "startNodeId", originNode), "direction", item), "limit", num)), "predicateUri", (ListModule.Map(ExploreEdgeLabelToUri.Instance, CodeGraphDetailExtensions.edgeLabels(procedural)))))), new SearchStepResponseReader(span, cancellationToken));
        }
    }

    [Serializable]
    internal sealed class ExploreSpanBody : FSharpFunc<System.Diagnostics.Activity, FSharp.Control.IAsyncEnumerable<GraphSearchStep>>
    {
        public Server.GraphHttpClient client;
        public int originNode;
        public FlowDirection direction;
        public FSharpOption<int> limit;

        [DebuggerNonUserCode]
        internal ExploreSpanBody(Server.GraphHttpClient client, int originNode, FlowDirection direction, FSharpOption<int> limit)
        {
            this.client = client;
            this.originNode = originNode;
            this.direction = direction;
            this.limit = limit;
        }

        /// <summary>
        /// Tags the span with origin, direction and limit as passed in, before ExploreRequest
        /// replaces a missing limit with its default. The token comes from the enumerating
        /// workflow, as in the other queries.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<GraphSearchStep> Invoke(System.Diagnostics.Activity span)
        {
            client.addServerInfoTags(span);
            OTelExtensions.SetTag(span, "origin.id", originNode);
            OTelExtensions.SetTag(span, "direction", direction);
            OTelExtensions.SetTagOption(span, "limit", limit);
            return AsyncSeqExtensions.asyncSeq.Bind(FSharpAsync.CancellationToken, new ExploreRequest(client, originNode, direction, limit, span));
        }
    }

    [Serializable]
    internal sealed class ExploreOperation : FSharpFunc<Unit, FSharp.Control.IAsyncEnumerable<GraphSearchStep>>
    {
        public Server.GraphHttpClient client;
        public int originNode;
        public FlowDirection direction;
        public FSharpOption<int> limit;

        [DebuggerNonUserCode]
        internal ExploreOperation(Server.GraphHttpClient client, int originNode, FlowDirection direction, FSharpOption<int> limit)
        {
            this.client = client;
            this.originNode = originNode;
            this.direction = direction;
            this.limit = limit;
        }

        /// <summary>
        /// Opens the FindProceduralGraphAsync span around the explore sequence, and Using disposes
        /// it when enumeration ends.
        /// </summary>
        public override FSharp.Control.IAsyncEnumerable<GraphSearchStep> Invoke(Unit unitVar) => AsyncSeqExtensions.asyncSeq.Using(Server.GraphHttpClient.trace.Info("FindProceduralGraphAsync"), new ExploreSpanBody(client, originNode, direction, limit));
    }

    /// <summary>
    /// Gives the same label-to-URI result as EdgeLabelToUri and ExploreEdgeLabelToUri.
    /// </summary>
    [Serializable]
    internal sealed class PredicateUriMapper : FSharpFunc<EdgeLabel, Uri>
    {
        [DebuggerNonUserCode]
        internal PredicateUriMapper() { }

        public override Uri Invoke(EdgeLabel label) => new(RdfNamespaces.al.uri + SemanticMeta.edgeLabels.Literal(label));

        internal static readonly PredicateUriMapper Instance = new();
    }

    [Serializable]
    internal sealed partial class InsightSeedFunc : FSharpFunc<Server.RawInitialInsight, FSharpAsync<Unit>>
    {
        /// <summary>
        /// The node id set and the per-node insight dictionary that the constructor captures for
        /// when the function is applied to a RawInitialInsight.
        /// </summary>
        public System.Collections.Generic.HashSet<int> nodeIds;
        public System.Collections.Generic.Dictionary<int, RelativeImmediateInsight> initial;

        [DebuggerNonUserCode]
        internal InsightSeedFunc(System.Collections.Generic.HashSet<int> nodeIds, System.Collections.Generic.Dictionary<int, RelativeImmediateInsight> initial)
        {
            this.nodeIds = nodeIds;
            this.initial = initial;
        }
    }
}
