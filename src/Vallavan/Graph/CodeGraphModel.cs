using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Channels;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph.Sparql;
using Vallavan.License;

// The code graph service's model: what a service (procedural, graph server, adaptive) is asked
// and what it answers, its id, status and detail.
namespace Vallavan.License
{
    /// <summary>Which way a flow is followed from its origin. The graph-server client names the
    /// directions In and Out, the procedural search Backward and Forward (same values).</summary>
    public enum FlowDirection
    {
        In = 0,
        Out = 1,
        Backward = In,
        Forward = Out,
    }
}

namespace Vallavan.Graph
{
    /// <summary>A code graph built from a workspace and the queries on it.</summary>
    public interface ICodeGraphService
    {
        CodeGraphServiceId Id { get; }
        CodeGraphStatus Status { get; }
        event FSharpHandler<CodeGraphStatusChangedEvent> StatusChanged;
        int NodeCount { get; }
        int EdgeCount { get; }
        FSharpOption<WorkspaceCodeGraphIndex> GraphIndex { get; }
        FSharpOption<CodeGraphDetail> Detail { get; }
        FSharpAsync<Unit> StartAsync(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress);
        FSharpAsync<Unit> StopAsync(IProgress<ProgressInfo> progress);
        FSharpAsync<ChannelReader<GraphNodePath>> ContextualizeNodesAsync(DataStream<int> nodeStream, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken);
        FSharpAsync<ChannelReader<int>> FindNodesAsync(int originNode, FlowDirection direction, CodeGraphDetail detail, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken);
        FSharpAsync<ChannelReader<GraphSearchStep>> FindGraphAsync(int originNode, FlowDirection direction, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken);
        FSharpAsync<ImmediateInsights> FindImmediateInsightsAsync([OptionalArgument] FSharpOption<int> baseObjectSymbol);
        FSharpAsync<ChannelReader<int>> FindShortestPathAsync(int fromNode, int toNode, CodeGraphDetail detail, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken);
        FSharpAsync<ChannelReader<int>> FindCommitsAsync(int originNode, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken);
        FSharpAsync<ChannelReader<RimdingAnalysisResult>> FindRimdAsync(int originNode, int table, FSharpOption<CancellationToken> readerStopToken);
        FSharpAsync<ChannelReader<OnPremProcedureUsage>> FindOnPremProcedureUsages([OptionalArgument] FSharpOption<CancellationToken> readerStopToken);
        FSharpOption<ISparqlService> Sparql { get; }
    }

    /// <summary>A service's id (single-case union over a Ulid).</summary>
    [Serializable]
    public sealed class CodeGraphServiceId : IEquatable<CodeGraphServiceId>, IStructuralEquatable
    {
        internal CodeGraphServiceId(Ulid item)
        {
            this.item = item;
        }

        internal readonly Ulid item;

        public Ulid Item => item;

        public static CodeGraphServiceId NewCodeGraphServiceId(Ulid item) => new CodeGraphServiceId(item);

        public int GetHashCode(IEqualityComparer comp) => item.GetHashCode();
        public override int GetHashCode() => item.GetHashCode();
        public bool Equals(CodeGraphServiceId obj) => obj != null && item.Equals(obj.item);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as CodeGraphServiceId);
        public override bool Equals(object obj) => Equals(obj as CodeGraphServiceId);
        public override string ToString() => item.ToString();
    }

    public enum CodeGraphStatus
    {
        Inactive,
        Provisioning,
        Activating,
        Active,
        Deactivating,
        Failed,
        Exit,
    }

    /// <summary>A service's status moved from Previous to Status; Error is the failure that
    /// caused it, if any.</summary>
    [Serializable]
    public sealed class CodeGraphStatusChangedEvent : IEquatable<CodeGraphStatusChangedEvent>, IStructuralEquatable
    {
        public CodeGraphStatusChangedEvent(CodeGraphStatus previous, CodeGraphStatus status, FSharpOption<Exception> error)
        {
            Previous = previous;
            Status = status;
            Error = error;
        }

        public CodeGraphStatus Previous { get; }
        public CodeGraphStatus Status { get; }
        public FSharpOption<Exception> Error { get; }

        public int GetHashCode(IEqualityComparer comp) =>
            HashCode.Combine(Previous, Status, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, Error));
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(CodeGraphStatusChangedEvent obj, IEqualityComparer comp) =>
            obj != null && Previous == obj.Previous && Status == obj.Status
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, Error, obj.Error);
        public bool Equals(object obj, IEqualityComparer comp) => obj is CodeGraphStatusChangedEvent other && Equals(other, comp);
        public bool Equals(CodeGraphStatusChangedEvent obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => obj is CodeGraphStatusChangedEvent other && Equals(other);
        public override string ToString() => Error == null ? $"{Previous} -> {Status}" : $"{Previous} -> {Status} ({Error.Value.Message})";
    }

    /// <summary>Holds a service's current status and raises StatusChanged when it is set. The
    /// services read the current status under several names.</summary>
    public sealed class CodeGraphStatusRelay
    {
        internal readonly FSharpEvent<CodeGraphStatusChangedEvent> statusChanged = new FSharpEvent<CodeGraphStatusChangedEvent>();
        private int current = (int)CodeGraphStatus.Inactive;
        private ImmutableList<Exception> exceptions = ImmutableList<Exception>.Empty;

        public CodeGraphStatus Current => (CodeGraphStatus)Volatile.Read(ref current);
        public CodeGraphStatus status => Current;
        public CodeGraphStatus hostStatus => Current;

        /// <summary>The failures recorded since the relay was made.</summary>
        public ImmutableList<Exception> Exceptions => exceptions;

        /// <summary>Sets the status and tells the subscribers; a failure is also recorded. The
        /// third argument is a note for the log (the callers pass none).</summary>
        public void Set(CodeGraphStatus status, FSharpOption<Exception> error, FSharpOption<string> note)
        {
            if (error != null)
            {
                addException(error.Value);
            }
            CodeGraphStatus previous = (CodeGraphStatus)Interlocked.Exchange(ref current, (int)status);
            statusChanged.Trigger(new CodeGraphStatusChangedEvent(previous, status, error));
        }

        /// <summary>Records a failure that does not change the status.</summary>
        public void addException(Exception error) => ImmutableInterlocked.Update(ref exceptions, list => list.Add(error));
    }

    /// <summary>How much of the code the graph holds: the procedural flow only, or also the
    /// semantic (hyper-edge dependency) detail.</summary>
    [Serializable]
    public sealed class CodeGraphDetail : IEquatable<CodeGraphDetail>, IStructuralEquatable
    {
        public static class Tags
        {
            public const int Procedural = 0;
            public const int Semantic = 1;
        }

        private CodeGraphDetail(int tag)
        {
            Tag = tag;
        }

        public int Tag { get; }

        public static CodeGraphDetail Procedural { get; } = new CodeGraphDetail(Tags.Procedural);
        public static CodeGraphDetail Semantic { get; } = new CodeGraphDetail(Tags.Semantic);

        public bool IsProcedural => Tag == Tags.Procedural;
        public bool IsSemantic => Tag == Tags.Semantic;
        public bool IsHyperEdgeDependency => IsSemantic;

        /// <summary>The requested detail, capped to this (the activated) detail.</summary>
        public CodeGraphDetail Limit(CodeGraphDetail requested) => requested.Tag <= Tag ? requested : this;

        public int GetHashCode(IEqualityComparer comp) => Tag;
        public override int GetHashCode() => Tag;
        public bool Equals(CodeGraphDetail obj) => obj != null && obj.Tag == Tag;
        public bool Equals(CodeGraphDetail obj, IEqualityComparer comp) => Equals(obj);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as CodeGraphDetail);
        public override bool Equals(object obj) => Equals(obj as CodeGraphDetail);
        public override string ToString() => IsProcedural ? "Procedural" : "Semantic";
    }

    public static class CodeGraphDetailExtensions
    {
        private static readonly FSharpList<EdgeLabel> proceduralLabels =
            ListModule.OfArray(new[] { EdgeLabel.Procedure, EdgeLabel.Trigger, EdgeLabel.Statement, EdgeLabel.Flow, EdgeLabel.Reference,
                // The parts of statements and expressions: a call (an Invocation's Reference) sits in them.
                EdgeLabel.NextStatement, EdgeLabel.Then, EdgeLabel.Else, EdgeLabel.Case, EdgeLabel.Condition, EdgeLabel.Start, EdgeLabel.End,
                EdgeLabel.Expression, EdgeLabel.Left, EdgeLabel.Right, EdgeLabel.ActualParameter });

        private static readonly FSharpList<EdgeLabel> allLabels = ListModule.OfArray(Enum.GetValues<EdgeLabel>());

        /// <summary>The edge labels a search follows at a detail.</summary>
        public static FSharpList<EdgeLabel> edgeLabels(CodeGraphDetail detail) => detail.IsProcedural ? proceduralLabels : allLabels;
    }

    /// <summary>What a service reports while it starts: the translation (Provisioning1), the
    /// loading of the graph (Provisioning2), the activation, and the clean-up after a failure.</summary>
    public abstract class CodeGraphStartProgressInfo
    {
        public static class Tags
        {
            public const int Provisioning1 = 0;
            public const int Provisioning2 = 1;
            public const int Activating = 2;
            public const int Recovering = 3;
        }

        private CodeGraphStartProgressInfo(int tag)
        {
            Tag = tag;
        }

        public int Tag { get; }

        public static CodeGraphStartProgressInfo NewProvisioning1(WorkspaceCodeGraphTranslatorProgress item) => new Provisioning1(item);
        public static CodeGraphStartProgressInfo NewProvisioning2(ProgressInfo item) => new Provisioning2(item);
        public static CodeGraphStartProgressInfo NewActivating(ProgressInfo item) => new Activating(item);
        public static CodeGraphStartProgressInfo NewRecovering(ProgressInfo item) => new Recovering(item);

        public bool IsProvisioning1 => Tag == Tags.Provisioning1;
        public bool IsProvisioning2 => Tag == Tags.Provisioning2;
        public bool IsActivating => Tag == Tags.Activating;
        public bool IsRecovering => Tag == Tags.Recovering;

        public sealed class Provisioning1 : CodeGraphStartProgressInfo
        {
            internal Provisioning1(WorkspaceCodeGraphTranslatorProgress item) : base(Tags.Provisioning1) { Item = item; }
            public WorkspaceCodeGraphTranslatorProgress Item { get; }
        }

        public sealed class Provisioning2 : CodeGraphStartProgressInfo
        {
            internal Provisioning2(ProgressInfo item) : base(Tags.Provisioning2) { Item = item; }
            public ProgressInfo Item { get; }
        }

        public sealed class Activating : CodeGraphStartProgressInfo
        {
            internal Activating(ProgressInfo item) : base(Tags.Activating) { Item = item; }
            public ProgressInfo Item { get; }
        }

        public sealed class Recovering : CodeGraphStartProgressInfo
        {
            internal Recovering(ProgressInfo item) : base(Tags.Recovering) { Item = item; }
            public ProgressInfo Item { get; }
        }
    }

    /// <summary>An operation asked for in a status other than the one it needs.</summary>
    public sealed class CodeGraphServiceStatusAssertionException : Exception
    {
        public CodeGraphServiceStatusAssertionException(CodeGraphStatus expected, CodeGraphStatus actual)
            : base($"The code graph service is {actual}; the operation needs it {expected}.")
        {
            Expected = expected;
            Actual = actual;
        }

        public CodeGraphStatus Expected { get; }
        public CodeGraphStatus Actual { get; }

        public static void Assert(CodeGraphStatus expected, CodeGraphStatus actual)
        {
            if (expected != actual)
            {
                throw new CodeGraphServiceStatusAssertionException(expected, actual);
            }
        }
    }

    public sealed class CodeGraphServiceException : Exception
    {
        public CodeGraphServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>The number of nodes and edges written (fields, read with Volatile and reset
    /// with Interlocked).</summary>
    public sealed class CodeGraphCounter
    {
        public int nodeCount;
        public int edgeCount;
    }

    /// <summary>Items handed to a query: a channel still being filled (Stream) or all at once
    /// (Block).</summary>
    public abstract class DataStream<T> : IEquatable<DataStream<T>>
    {
        public static class Tags
        {
            public const int Stream = 0;
            public const int Block = 1;
        }

        private DataStream(int tag)
        {
            Tag = tag;
        }

        public int Tag { get; }

        public static DataStream<T> NewStream(ChannelReader<T> reader) => new Stream(reader);
        public static DataStream<T> NewBlock(ImmutableArray<T> block) => new Block(block);

        public bool IsStream => Tag == Tags.Stream;
        public bool IsBlock => Tag == Tags.Block;

        public sealed class Stream : DataStream<T>
        {
            internal Stream(ChannelReader<T> reader) : base(Tags.Stream) { _reader = reader; }
            internal readonly ChannelReader<T> _reader;
            public ChannelReader<T> Item => _reader;
        }

        public sealed class Block : DataStream<T>
        {
            internal Block(ImmutableArray<T> block) : base(Tags.Block) { _block = block; }
            internal readonly ImmutableArray<T> _block;
            public ImmutableArray<T> Item => _block;
        }

        public bool Equals(DataStream<T> other) => other switch
        {
            null => false,
            Stream s when this is Stream t => ReferenceEquals(s._reader, t._reader),
            Block b when this is Block c => b._block.Equals(c._block),
            _ => false,
        };

        public override bool Equals(object obj) => Equals(obj as DataStream<T>);
        public override int GetHashCode() => this is Stream s ? s._reader.GetHashCode() : ((Block)this)._block.GetHashCode();
    }

    public static class DataStream
    {
        /// <summary>All the items: a stream is read to its end.</summary>
        public static FSharpAsync<ImmutableArray<T>> toBlockAsync<T>(DataStream<T> stream) => stream switch
        {
            DataStream<T>.Block b => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(b._block),
            DataStream<T>.Stream s => ChannelExtensions.ToBlock(s._reader),
            _ => throw new ArgumentException("Unknown data stream", nameof(stream)),
        };
    }

    /// <summary>One step of a flow search: an edge followed (Traversal, at a depth from the
    /// origin) or a node where the search stopped with Count edges left (FrontierNode).</summary>
    public abstract class GraphSearchStep : IEquatable<GraphSearchStep>
    {
        public static class Tags
        {
            public const int Traversal = 0;
            public const int FrontierNode = 1;
        }

        private GraphSearchStep(int tag)
        {
            Tag = tag;
        }

        public int Tag { get; }

        public static GraphSearchStep NewTraversal(int source, int target, int depth) => new Traversal(source, target, depth);
        public static GraphSearchStep NewFrontierNode(int @object, int count) => new FrontierNode(@object, count);

        public bool IsTraversal => Tag == Tags.Traversal;
        public bool IsFrontierNode => Tag == Tags.FrontierNode;

        public sealed class Traversal : GraphSearchStep
        {
            internal Traversal(int source, int target, int depth) : base(Tags.Traversal)
            {
                Source = source;
                Target = target;
                Depth = depth;
            }

            public int Source { get; }
            public int Target { get; }
            public int Depth { get; }
        }

        public sealed class FrontierNode : GraphSearchStep
        {
            internal FrontierNode(int @object, int count) : base(Tags.FrontierNode)
            {
                Object = @object;
                Count = count;
            }

            public int Object { get; }
            public int Count { get; }
        }

        public bool Equals(GraphSearchStep other) => (this, other) switch
        {
            (Traversal a, Traversal b) => a.Source == b.Source && a.Target == b.Target && a.Depth == b.Depth,
            (FrontierNode a, FrontierNode b) => a.Object == b.Object && a.Count == b.Count,
            _ => false,
        };

        public override bool Equals(object obj) => Equals(obj as GraphSearchStep);
        public override int GetHashCode() => this switch
        {
            Traversal t => HashCode.Combine(Tags.Traversal, t.Source, t.Target, t.Depth),
            FrontierNode f => HashCode.Combine(Tags.FrontierNode, f.Object, f.Count),
            _ => 0,
        };

        public override string ToString() => this switch
        {
            Traversal t => $"Traversal({t.Source}, {t.Target}, {t.Depth})",
            FrontierNode f => $"FrontierNode({f.Object}, {f.Count})",
            _ => base.ToString(),
        };
    }

    /// <summary>A node and the nodes that hold it, innermost first (its context).</summary>
    public sealed record GraphNodePath(int Node, ImmutableArray<int> Path);

    /// <summary>An insight on a node relative to the base object: a commit at the node.</summary>
    public abstract class RelativeImmediateInsight : IEquatable<RelativeImmediateInsight>
    {
        private RelativeImmediateInsight()
        {
        }

        public int Tag => 0;

        public static RelativeImmediateInsight NewCommit(int nodeId) => new Commit(nodeId);

        public bool IsCommit => this is Commit;

        public sealed class Commit : RelativeImmediateInsight
        {
            internal Commit(int nodeId)
            {
                NodeId = nodeId;
            }

            public int NodeId { get; }
        }

        public bool Equals(RelativeImmediateInsight other) => other is Commit o && this is Commit c && o.NodeId == c.NodeId;
        public override bool Equals(object obj) => Equals(obj as RelativeImmediateInsight);
        public override int GetHashCode() => ((Commit)this).NodeId;
    }

    /// <summary>The nodes with insights and, per node, its insights.</summary>
    public sealed class ImmediateInsights
    {
        public ImmediateInsights(IEnumerable<int> nodes, IEnumerable<KeyValuePair<int, FrozenSet<RelativeImmediateInsight>>> insights)
        {
            Nodes = nodes.ToFrozenSet();
            Insights = insights.ToFrozenDictionary();
        }

        public FrozenSet<int> Nodes { get; }
        public FrozenDictionary<int, FrozenSet<RelativeImmediateInsight>> Insights { get; }
    }

    /// <summary>A commit found by the commit analysis: the committing object, when, the method
    /// that commits (its node carries the insight) and the object it is called from.</summary>
    public sealed record CommitAnalysisResult(int CommitSymbol, DateTimeOffset Date, int LcoSymbol, int SourceSymbol)
    {
        /// <summary>The node of the method that commits.</summary>
        public int NodeId { get; init; }
    }

    /// <summary>A node that reads, inserts, modifies or deletes a table (the label says which).</summary>
    public sealed record RimdingAnalysisResult(int Node, NodeLabel Label);

    /// <summary>A use of an on-premises-only procedure.</summary>
    public sealed record OnPremProcedureUsage(int Declaration, int Usage, bool IsObjectScope);
}

namespace Vallavan.Graph.Sparql
{
    /// <summary>Answers SPARQL queries on the code graph.</summary>
    public interface ISparqlService
    {
        FSharpAsync<SparqlResultsStream> ExecuteSparqlAsync(string query, FSharpSet<SparqlResultsFormat> accept);
    }

    /// <summary>A media type of SPARQL results the caller accepts.</summary>
    public enum SparqlResultsFormat
    {
        Json,
    }

    /// <summary>The body of a SPARQL answer, open for reading; disposing closes the answer.</summary>
    public sealed class SparqlResultsStream : IDisposable
    {
        public SparqlResultsStream(HttpResponseMessage response, Stream body)
        {
            this.response = response;
            this.body = body;
        }

        internal readonly HttpResponseMessage response;
        public readonly Stream body;

        public Stream Body => body;

        public void Dispose()
        {
            body.Dispose();
            response?.Dispose();
        }
    }
}
