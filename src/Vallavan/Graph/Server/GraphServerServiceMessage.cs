/*
 * Defines the messages a graph server agent accepts, as a closed set of eleven cases told apart by
 * an integer tag from 0 to 10. Outside the assembly, a message can only be built through the
 * static New… factories, because every constructor is internal. The agent can switch on Tag or the
 * Is… properties and then read that case's public properties. Each case carries a typed reply,
 * which the base class exposes untyped through AgentReply so agent plumbing can answer any message
 * without knowing its case. Structural equality and hashing both work from the Components array
 * each case supplies, compared position by position.
 */
using System;
using System.Collections;
using System.Threading;
using System.Threading.Channels;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Basis;
using Vallavan.Graph.Sparql;
using Vallavan.License;
using Agent = Vallavan.Basis.Agent;

namespace Vallavan.Graph.Server;

[Serializable]
public abstract class GraphServerServiceMessage : IEquatable<GraphServerServiceMessage>, IStructuralEquatable, Agent.IAgentMessage
{
    /// <summary>
    /// Each subclass passes its own constant to the base constructor. Equals relies on matching
    /// tags meaning the same subclass, and so Components arrays of equal length.
    /// </summary>
    internal readonly int _tag;

    /// <summary>
    /// Internal, so a tag can only be chosen by the nested cases below or by other code in the same
    /// assembly. A tag outside 0 to 10 would make every Is… property false.
    /// </summary>
    internal GraphServerServiceMessage(int tag)
    {
        _tag = tag;
    }

    public int Tag => _tag;

    /// <summary>
    /// Start replies with Unit, so its reply signals completion with no payload.
    /// </summary>
    public static GraphServerServiceMessage NewStart(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress, Agent.Reply<Unit> reply) =>
        new Start(detail, progress, reply);

    /// <summary>
    /// Each Is… property tests against the same constant its case passes to base(), so the two must
    /// change together.
    /// </summary>
    public bool IsStart => Tag == 0;

    public static GraphServerServiceMessage NewStop(IProgress<ProgressInfo> progress, Agent.Reply<Unit> reply) =>
        new Stop(progress, reply);

    public bool IsStop => Tag == 1;

    /// <summary>
    /// accept is an F# set of result formats, and nothing here checks it, so an empty set is passed
    /// through unchanged.
    /// </summary>
    public static GraphServerServiceMessage NewSparqlQuery(string query, FSharpSet<SparqlResultsFormat> accept, Agent.Reply<SparqlResultsStream> reply) =>
        new SparqlQuery(query, accept, reply);

    public bool IsSparqlQuery => Tag == 2;

    /// <summary>
    /// limit and readerStopToken are F# options, and None is null at runtime, so an absent option
    /// contributes 0 in GetHashCode.
    /// </summary>
    public static GraphServerServiceMessage NewFindNodes(int originNode, FlowDirection direction, CodeGraphDetail detail, FSharpOption<int> limit, Agent.Reply<ChannelReader<int>> reply, FSharpOption<CancellationToken> readerStopToken) =>
        new FindNodes(originNode, direction, detail, limit, reply, readerStopToken);

    public bool IsFindNodes => Tag == 3;

    /// <summary>
    /// Unlike the other queries, this one takes its input as a DataStream of node ids rather than a
    /// single origin node.
    /// </summary>
    public static GraphServerServiceMessage NewContextualizeNodes(DataStream<int> nodeStream, Agent.Reply<ChannelReader<GraphNodePath>> reply, FSharpOption<CancellationToken> readerStopToken) =>
        new ContextualizeNodes(nodeStream, reply, readerStopToken);

    public bool IsContextualizeNodes => Tag == 4;

    public static GraphServerServiceMessage NewFindGraphAsync(int originNode, FlowDirection direction, FSharpOption<int> limit, Agent.Reply<ChannelReader<GraphSearchStep>> reply, FSharpOption<CancellationToken> readerStopToken) =>
        new FindGraphAsync(originNode, direction, limit, reply, readerStopToken);

    public bool IsFindGraphAsync => Tag == 5;

    public static GraphServerServiceMessage NewFindImmediateInsightsAsync(FSharpOption<int> baseObjectSymbol, Agent.Reply<ImmediateInsights> reply) =>
        new FindImmediateInsightsAsync(baseObjectSymbol, reply);

    public bool IsFindImmediateInsightsAsync => Tag == 6;

    public static GraphServerServiceMessage NewFindShortestPathAsync(int fromNode, int toNode, CodeGraphDetail detail, Agent.Reply<ChannelReader<int>> reply, FSharpOption<CancellationToken> readerStopToken) =>
        new FindShortestPathAsync(fromNode, toNode, detail, reply, readerStopToken);

    public bool IsFindShortestPathAsync => Tag == 7;

    public static GraphServerServiceMessage NewFindCommitsAsync(int originNode, Agent.Reply<ChannelReader<int>> reply, FSharpOption<CancellationToken> readerStopToken) =>
        new FindCommitsAsync(originNode, reply, readerStopToken);

    public bool IsFindCommitsAsync => Tag == 8;

    public static GraphServerServiceMessage NewFindRimdAsync(int originNode, int table, Agent.Reply<ChannelReader<RimdingAnalysisResult>> reply, FSharpOption<CancellationToken> readerStopToken) =>
        new FindRimdAsync(originNode, table, reply, readerStopToken);

    public bool IsFindRimdAsync => Tag == 9;

    public static GraphServerServiceMessage NewFindOnPremProcedureUsages(Agent.Reply<ChannelReader<OnPremProcedureUsage>> reply, FSharpOption<CancellationToken> readerStopToken) =>
        new FindOnPremProcedureUsages(reply, readerStopToken);

    public bool IsFindOnPremProcedureUsages => Tag == 10;

    /// <summary>
    /// Lists the case's fields in constructor order, and GetHashCode and Equals see only what is
    /// listed here. A field added to a case but left out of its array is ignored by equality.
    /// </summary>
    internal abstract object[] Components { get; }

    /// <summary>
    /// Returns the case's typed reply field as the untyped IReply.
    /// </summary>
    internal abstract Agent.IReply AgentReply { get; }

    /// <summary>
    /// Always Some, because every case stores a reply, so the agent plumbing never receives a
    /// message without one.
    /// </summary>
    FSharpOption<Agent.IReply> Agent.IAgentMessage.Reply => FSharpOption<Agent.IReply>.Some(AgentReply);

    /// <summary>
    /// Starts from the tag and folds in each component in order, so the same values in a different
    /// order, or under a different tag, give different hashes. A null component counts as 0.
    /// Example for a Stop whose progress is null: hash starts at 1, (1 &lt;&lt; 6) + (1 &gt;&gt; 2)
    /// = 64, plus 0, plus -1640531527 gives -1640531463, which is then mixed with the reply's hash
    /// the same way.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
        int hash = _tag;
        foreach (var component in Components)
        {
            int h = component is null ? 0 : comp.GetHashCode(component);
            // On a negative hash, >> is an arithmetic shift that keeps the sign. The sum can leave
            // the int range, and in an unchecked context it wraps instead of throwing.
            hash = -1640531527 + (h + ((hash << 6) + (hash >> 2)));
        }
        return hash;
    }

    /// <summary>
    /// Sealed so no case can replace it, and it hashes components with F#'s generic equality
    /// comparer.
    /// </summary>
    public sealed override int GetHashCode() =>
        GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    /// <summary>
    /// Returns false on null or a different tag before any component is read. The loop indexes
    /// theirs by mine's length, which holds only because equal tags mean the same case. Components,
    /// including the reply objects, are compared with the given comparer.
    /// </summary>
    public bool Equals(GraphServerServiceMessage obj, IEqualityComparer comp)
    {
        if (obj is null || _tag != obj._tag)
        {
            return false;
        }
        var mine = Components;
        var theirs = obj.Components;
        for (int i = 0; i < mine.Length; i++)
        {
            if (!comp.Equals(mine[i], theirs[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Any object that is not a message, including null, yields false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) =>
        obj is GraphServerServiceMessage other && Equals(other, comp);

    /// <summary>
    /// Compares with F#'s ER comparer, under which NaN equals NaN.
    /// </summary>
    public bool Equals(GraphServerServiceMessage obj) =>
        Equals(obj, LanguagePrimitives.GenericEqualityERComparer);

    /// <summary>
    /// Routes object equality through the typed overload, so it uses the same ER comparer.
    /// </summary>
    public sealed override bool Equals(object obj) =>
        obj is GraphServerServiceMessage other && Equals(other);

    [Serializable]
    public class Start : GraphServerServiceMessage
    {
        internal Start(
            CodeGraphDetail detail,
            IProgress<CodeGraphStartProgressInfo> progress,
            Agent.Reply<Unit> reply) : base(0)
        {
            this.detail = detail;
            this.progress = progress;
            this.reply = reply;
        }

        public CodeGraphDetail detail { get; }
        public IProgress<CodeGraphStartProgressInfo> progress { get; }
        public Agent.Reply<Unit> reply { get; }

        /// <summary>
        /// A fresh array is built on each access. The order here must stay the same for every
        /// instance of the case, because Equals compares positionally.
        /// </summary>
        internal override object[] Components => new object[] { detail, progress, reply };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class Stop : GraphServerServiceMessage
    {
        internal Stop(
            IProgress<ProgressInfo> progress,
            Agent.Reply<Unit> reply) : base(1)
        {
            this.progress = progress;
            this.reply = reply;
        }

        public IProgress<ProgressInfo> progress { get; }
        public Agent.Reply<Unit> reply { get; }

        internal override object[] Components => new object[] { progress, reply };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class SparqlQuery : GraphServerServiceMessage
    {
        internal SparqlQuery(
            string query,
            FSharpSet<SparqlResultsFormat> accept,
            Agent.Reply<SparqlResultsStream> reply) : base(2)
        {
            this.query = query;
            this.accept = accept;
            this.reply = reply;
        }

        public string query { get; }
        public FSharpSet<SparqlResultsFormat> accept { get; }
        public Agent.Reply<SparqlResultsStream> reply { get; }

        internal override object[] Components => new object[] { query, accept, reply };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class FindNodes : GraphServerServiceMessage
    {
        internal FindNodes(
            int originNode,
            FlowDirection direction,
            CodeGraphDetail detail,
            FSharpOption<int> limit,
            Agent.Reply<ChannelReader<int>> reply,
            FSharpOption<CancellationToken> readerStopToken) : base(3)
        {
            this.originNode = originNode;
            this.direction = direction;
            this.detail = detail;
            this.limit = limit;
            this.reply = reply;
            this.readerStopToken = readerStopToken;
        }

        public int originNode { get; }
        public FlowDirection direction { get; }
        public CodeGraphDetail detail { get; }
        public FSharpOption<int> limit { get; }
        public Agent.Reply<ChannelReader<int>> reply { get; }
        public FSharpOption<CancellationToken> readerStopToken { get; }

        /// <summary>
        /// Value-typed fields such as originNode and direction are boxed into the array, so the
        /// comparer sees them by value.
        /// </summary>
        internal override object[] Components => new object[] { originNode, direction, detail, limit, reply, readerStopToken };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class ContextualizeNodes : GraphServerServiceMessage
    {
        internal ContextualizeNodes(
            DataStream<int> nodeStream,
            Agent.Reply<ChannelReader<GraphNodePath>> reply,
            FSharpOption<CancellationToken> readerStopToken) : base(4)
        {
            this.nodeStream = nodeStream;
            this.reply = reply;
            this.readerStopToken = readerStopToken;
        }

        public DataStream<int> nodeStream { get; }
        public Agent.Reply<ChannelReader<GraphNodePath>> reply { get; }
        public FSharpOption<CancellationToken> readerStopToken { get; }

        internal override object[] Components => new object[] { nodeStream, reply, readerStopToken };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class FindGraphAsync : GraphServerServiceMessage
    {
        internal FindGraphAsync(
            int originNode,
            FlowDirection direction,
            FSharpOption<int> limit,
            Agent.Reply<ChannelReader<GraphSearchStep>> reply,
            FSharpOption<CancellationToken> readerStopToken) : base(5)
        {
            this.originNode = originNode;
            this.direction = direction;
            this.limit = limit;
            this.reply = reply;
            this.readerStopToken = readerStopToken;
        }

        public int originNode { get; }
        public FlowDirection direction { get; }
        public FSharpOption<int> limit { get; }
        public Agent.Reply<ChannelReader<GraphSearchStep>> reply { get; }
        public FSharpOption<CancellationToken> readerStopToken { get; }

        internal override object[] Components => new object[] { originNode, direction, limit, reply, readerStopToken };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class FindImmediateInsightsAsync : GraphServerServiceMessage
    {
        internal FindImmediateInsightsAsync(
            FSharpOption<int> baseObjectSymbol,
            Agent.Reply<ImmediateInsights> reply) : base(6)
        {
            this.baseObjectSymbol = baseObjectSymbol;
            this.reply = reply;
        }

        public FSharpOption<int> baseObjectSymbol { get; }
        public Agent.Reply<ImmediateInsights> reply { get; }

        internal override object[] Components => new object[] { baseObjectSymbol, reply };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class FindShortestPathAsync : GraphServerServiceMessage
    {
        internal FindShortestPathAsync(
            int fromNode,
            int toNode,
            CodeGraphDetail detail,
            Agent.Reply<ChannelReader<int>> reply,
            FSharpOption<CancellationToken> readerStopToken) : base(7)
        {
            this.fromNode = fromNode;
            this.toNode = toNode;
            this.detail = detail;
            this.reply = reply;
            this.readerStopToken = readerStopToken;
        }

        public int fromNode { get; }
        public int toNode { get; }
        public CodeGraphDetail detail { get; }
        public Agent.Reply<ChannelReader<int>> reply { get; }
        public FSharpOption<CancellationToken> readerStopToken { get; }

        internal override object[] Components => new object[] { fromNode, toNode, detail, reply, readerStopToken };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class FindCommitsAsync : GraphServerServiceMessage
    {
        internal FindCommitsAsync(
            int originNode,
            Agent.Reply<ChannelReader<int>> reply,
            FSharpOption<CancellationToken> readerStopToken) : base(8)
        {
            this.originNode = originNode;
            this.reply = reply;
            this.readerStopToken = readerStopToken;
        }

        public int originNode { get; }
        public Agent.Reply<ChannelReader<int>> reply { get; }
        public FSharpOption<CancellationToken> readerStopToken { get; }

        internal override object[] Components => new object[] { originNode, reply, readerStopToken };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class FindRimdAsync : GraphServerServiceMessage
    {
        internal FindRimdAsync(
            int originNode,
            int table,
            Agent.Reply<ChannelReader<RimdingAnalysisResult>> reply,
            FSharpOption<CancellationToken> readerStopToken) : base(9)
        {
            this.originNode = originNode;
            this.table = table;
            this.reply = reply;
            this.readerStopToken = readerStopToken;
        }

        public int originNode { get; }
        public int table { get; }
        public Agent.Reply<ChannelReader<RimdingAnalysisResult>> reply { get; }
        public FSharpOption<CancellationToken> readerStopToken { get; }

        internal override object[] Components => new object[] { originNode, table, reply, readerStopToken };
        internal override Agent.IReply AgentReply => reply;
    }

    [Serializable]
    public class FindOnPremProcedureUsages : GraphServerServiceMessage
    {
        internal FindOnPremProcedureUsages(
            Agent.Reply<ChannelReader<OnPremProcedureUsage>> reply,
            FSharpOption<CancellationToken> readerStopToken) : base(10)
        {
            this.reply = reply;
            this.readerStopToken = readerStopToken;
        }

        public Agent.Reply<ChannelReader<OnPremProcedureUsage>> reply { get; }
        public FSharpOption<CancellationToken> readerStopToken { get; }

        internal override object[] Components => new object[] { reply, readerStopToken };
        internal override Agent.IReply AgentReply => reply;
    }
}
