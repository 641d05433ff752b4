using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Server = Vallavan.Graph.Server;

// The graph client's steps that GraphClientFunctions.cs names and nobody declared: the node-path
// request's fields, the node-path answer reader, the id writer of a streamed request body, and
// the fold of the server's immediate insights.
namespace CodeGraphServiceAsync;

static partial class GraphClientFunctions
{
    internal sealed partial class NodePathsRequest
    {
        public Server.GraphHttpClient client;
        public System.Diagnostics.Activity span;
        public CancellationToken cancellationToken;

        internal NodePathsRequest(Server.GraphHttpClient client, System.Diagnostics.Activity span, CancellationToken cancellationToken)
        {
            this.client = client;
            this.span = span;
            this.cancellationToken = cancellationToken;
        }
    }

    /// <summary>
    /// Reads the node paths of the answer (a JSON array of {"Node", "Path"}), keeping those of the
    /// nodes asked for.
    /// </summary>
    [Serializable]
    internal sealed class NodePathsResponseReader : FSharpFunc<Stream, FSharp.Control.IAsyncEnumerable<GraphNodePath>>
    {
        public Server.GraphHttpClient client;
        public System.Diagnostics.Activity span;
        public CancellationToken cancellationToken;
        public HashSet<int> nodeIds;

        internal NodePathsResponseReader(Server.GraphHttpClient client, System.Diagnostics.Activity span, CancellationToken cancellationToken, HashSet<int> nodeIds)
        {
            this.client = client;
            this.span = span;
            this.cancellationToken = cancellationToken;
            this.nodeIds = nodeIds;
        }

        public override FSharp.Control.IAsyncEnumerable<GraphNodePath> Invoke(Stream responseStream) =>
            FSharp.Control.AsyncSeq.choose(FuncConvert.FromFunc<NodePathRow, FSharpOption<GraphNodePath>>(row =>
                    row != null && nodeIds.Contains(row.Node) ? FSharpOption<GraphNodePath>.Some(new GraphNodePath(row.Node, row.Path.ToImmutableArray())) : null),
                Vallavan.Basis.AsyncSeq.ofAsyncEnum(JsonSerializer.DeserializeAsyncEnumerable<NodePathRow>(responseStream, Server.GraphHttpClient.jsonSerializerOptions, cancellationToken)));
    }

    internal sealed class NodePathRow
    {
        public int Node { get; set; }
        public int[] Path { get; set; }
    }

    /// <summary>
    /// Writes one node id of a streamed request body.
    /// </summary>
    [Serializable]
    internal sealed class WriteIntToJson : OptimizedClosures.FSharpFunc<Utf8JsonWriter, int, Unit>
    {
        internal static readonly WriteIntToJson Instance = new WriteIntToJson();

        public override Unit Invoke(Utf8JsonWriter writer, int value)
        {
            writer.WriteNumberValue(value);
            return null;
        }
    }

    internal sealed partial class InsightSeedFunc
    {
        /// <summary>
        /// Adds the node of a raw insight to the nodes and records its insight.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Server.RawInitialInsight insight)
        {
            nodeIds.Add(insight.Node);
            initial[insight.Node] = RelativeImmediateInsight.NewCommit(insight.Node);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
}
