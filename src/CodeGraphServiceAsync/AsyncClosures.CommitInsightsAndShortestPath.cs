/*
 * Builds two asynchronous request pipelines for a graph server service from FSharpFunc objects
 * chained with AsyncPrimitives.Bind, TryWith and MakeAsync. For immediate insights,
 * FindImmediateInsightsStart asks the graph client for regular insights and then awaits the
 * service's commit-analysis task. CommitInsightsMerger then runs the regular node ids through a
 * fresh set and InsightsClosureState runs the per-key insight sets through a fresh dictionary
 * before the commit results are analyzed with both. For shortest paths, ShortestPathChannelStream
 * starts a background writer that pumps path node ids into an unbounded channel, and only then
 * replies with that channel's reader. The TryWith wrappers turn a thrown exception into a failed
 * reply, and SparqlNodeToIdSeq flattens SPARQL node results into integer ids.
 */
namespace CodeGraphServiceAsync
{
  using Microsoft.FSharp.Core;
  using Agent = Vallavan.Basis.Agent;
  using Vallavan.Basis;
  using Vallavan.Graph;
  using Vallavan.Graph.Rdf;
  using System;
  using System.Runtime.CompilerServices;
  using System.Threading.Channels;

  internal static partial class AsyncClosures
  {
    internal sealed partial class InsightsClosureState : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>>
    {
      /// <summary>
      /// Works in two stages. First a For loop over regularInsights.Insights hands every
      /// key-and-frozen-set pair to CopyPropagatedEntry together with the propagated dictionary.
      /// Only after that loop completes does ChainInsightsContinuation move on to the delayed
      /// analysis, so AnalyzeCommitInsights sees the dictionary after every entry has gone through
      /// CopyPropagatedEntry.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> copyPropagated;
        // The enumeration is taken as the generic interface so the async builder's For can walk
        // it; an empty Insights map skips straight to the analysis.
        System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<int, System.Collections.Frozen.FrozenSet<RelativeImmediateInsight>>> regularPropagated = regularInsights.Insights;
        copyPropagated = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<System.Collections.Generic.KeyValuePair<int, System.Collections.Frozen.FrozenSet<RelativeImmediateInsight>>>(regularPropagated, new AsyncClosures.CopyPropagatedEntry(propagated));
        // Delay defers calling AnalyzeCommitInsights until the chain reaches this step, which is
        // after the copy loop has finished, not when this method runs.
        Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> analyzed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ImmediateInsights>(new AsyncClosures.AnalyzeCommitInsights(commitInsights, nodes, propagated));
        FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>> rest = new AsyncClosures.ReturnInsightsComputation(analyzed);
        // Nothing has run yet when this returns; the loop and the analysis start only when the
        // returned async is started.
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<ImmediateInsights>(new AsyncClosures.ChainInsightsContinuation(copyPropagated, rest));
      }
    }

    /// <summary>
    /// Unit continuation that ignores its argument and hands back a prebuilt computation, letting a
    /// ready async follow a step that yields unit.
    /// </summary>
    [Serializable]
    internal sealed class ComputationThunk : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> computation2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal ComputationThunk(Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> computation2) { this.computation2 = computation2; }
      /// <summary>
      /// Returns the same stored computation object on every call.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> Invoke(Microsoft.FSharp.Core.Unit unitVar) { return computation2; }
    }

    /// <summary>
    /// Activation body that runs computation1 and then passes its unit result to part2, whose async
    /// supplies the final ImmediateInsights.
    /// </summary>
    [Serializable]
    internal sealed class SequencedAsyncBind : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<ImmediateInsights>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>> part2;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SequencedAsyncBind(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>> part2) { this.computation1 = computation1; this.part2 = part2; }
      /// <summary>
      /// An exception or cancellation in computation1 ends the activation through Bind without
      /// invoking part2.
      /// </summary>
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<ImmediateInsights> ctxt) { return Microsoft.FSharp.Control.AsyncPrimitives.Bind<ImmediateInsights, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2); }
    }

    /// <summary>
    /// Third step of the insights pipeline: receives the finished commit analysis results and
    /// combines them with the regular insights captured at construction.
    /// </summary>
    [Serializable]
    internal sealed class CommitInsightsMerger : FSharpFunc<System.Collections.Immutable.ImmutableArray<CommitAnalysisResult>, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>>
    {
      public ImmediateInsights regularInsights;
      [System.Diagnostics.DebuggerNonUserCode]
      internal CommitInsightsMerger(ImmediateInsights regularInsights) { this.regularInsights = regularInsights; }
      public override Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> Invoke(System.Collections.Immutable.ImmutableArray<CommitAnalysisResult> commitInsights)
      {
        // Created anew on each invocation, so concurrent requests do not share the node set or the
        // propagated map.
        System.Collections.Generic.HashSet<int> nodes = new();
        System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<RelativeImmediateInsight>> propagated = new();
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> collectNodes;
        System.Collections.Generic.IEnumerable<int> nodeIds = regularInsights.Nodes;
        // Each id in regularInsights.Nodes goes through CollectNodeId with the nodes set before
        // any later step that is given nodes runs.
        collectNodes = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<int>(nodeIds, new AsyncClosures.CollectNodeId(nodes));
        // Delay keeps InsightsClosureState from running until collectNodes has completed, which
        // SequencedAsyncBind enforces below.
        Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> merged = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ImmediateInsights>(new AsyncClosures.InsightsClosureState(regularInsights, commitInsights, nodes, propagated));
        FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>> rest = new AsyncClosures.ComputationThunk(merged);
        // Order of the whole merge: node loop, then insight copy loop, then commit analysis.
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<ImmediateInsights>(new AsyncClosures.SequencedAsyncBind(collectNodes, rest));
      }
    }

    /// <summary>
    /// Waits for the commit analysis results and feeds them to a CommitInsightsMerger that carries
    /// the regular insights forward.
    /// </summary>
    [Serializable]
    internal sealed class AwaitCommitInsightsBind : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<ImmediateInsights>, Microsoft.FSharp.Control.AsyncReturn>
    {
      public ImmediateInsights regularInsights;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<System.Collections.Immutable.ImmutableArray<CommitAnalysisResult>> computation;
      [System.Diagnostics.DebuggerNonUserCode]
      internal AwaitCommitInsightsBind(ImmediateInsights regularInsights, Microsoft.FSharp.Control.FSharpAsync<System.Collections.Immutable.ImmutableArray<CommitAnalysisResult>> computation) { this.regularInsights = regularInsights; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<ImmediateInsights> ctxt) { return Microsoft.FSharp.Control.AsyncPrimitives.Bind<ImmediateInsights, System.Collections.Immutable.ImmutableArray<CommitAnalysisResult>>(ctxt, computation, new AsyncClosures.CommitInsightsMerger(regularInsights)); }
    }

    /// <summary>
    /// Second step of the insights pipeline: once the graph client's regular insights arrive, waits
    /// for the commit analysis and continues into the merge.
    /// </summary>
    [Serializable]
    internal sealed class AwaitCommitAnalysisContinuation : FSharpFunc<ImmediateInsights, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>>
    {
      public Vallavan.Graph.Server.GraphServerService @this;
      internal AwaitCommitAnalysisContinuation(Vallavan.Graph.Server.GraphServerService @this) { this.@this = @this; }
      public override Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> Invoke(ImmediateInsights regularInsights)
      {
        // AwaitTask waits on the task in Item1 of the service's commitAnalysis value; if that task
        // faulted or was cancelled, this computation ends with that outcome instead of merging.
        Microsoft.FSharp.Control.FSharpAsync<System.Collections.Immutable.ImmutableArray<CommitAnalysisResult>> commitAnalysisAsync = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<System.Collections.Immutable.ImmutableArray<CommitAnalysisResult>>(@this.commitAnalysis.Value.Item1);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<ImmediateInsights>(new AsyncClosures.AwaitCommitInsightsBind(regularInsights, commitAnalysisAsync));
      }
    }

    /// <summary>
    /// Activation body that runs the regular-insights computation and binds its result to
    /// AwaitCommitAnalysisContinuation for the same service.
    /// </summary>
    [Serializable]
    internal sealed class ImmediateInsightsBind : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<ImmediateInsights>, Microsoft.FSharp.Control.AsyncReturn>
    {
      public Vallavan.Graph.Server.GraphServerService @this;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> computation;
      internal ImmediateInsightsBind(Vallavan.Graph.Server.GraphServerService @this, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> computation) { this.@this = @this; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<ImmediateInsights> ctxt) { return Microsoft.FSharp.Control.AsyncPrimitives.Bind<ImmediateInsights, ImmediateInsights>(ctxt, computation, new AsyncClosures.AwaitCommitAnalysisContinuation(@this)); }
    }

    /// <summary>
    /// Entry point of the insights pipeline; objectNodeId is passed unchanged to the graph client,
    /// including when it is None.
    /// </summary>
    [Serializable]
    internal sealed class FindImmediateInsightsStart : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights>>
    {
      public Vallavan.Graph.Server.GraphServerService @this;
      public Microsoft.FSharp.Core.FSharpOption<int> objectNodeId;
      internal FindImmediateInsightsStart(Vallavan.Graph.Server.GraphServerService @this, Microsoft.FSharp.Core.FSharpOption<int> objectNodeId) { this.@this = @this; this.objectNodeId = objectNodeId; }
      public override Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        // Regular insights are requested first; the commit analysis is only awaited after they
        // arrive, so the two waits happen in sequence here.
        Microsoft.FSharp.Control.FSharpAsync<ImmediateInsights> regularInsightsAsync = @this.graphClient.Value.FindImmediateInsightsAsync(objectNodeId);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<ImmediateInsights>(new AsyncClosures.ImmediateInsightsBind(@this, regularInsightsAsync));
      }
    }

    /// <summary>
    /// Activation body that completes at once with unit, which F# represents as null; it holds no
    /// state, so one shared Instance serves every use.
    /// </summary>
    [Serializable]
    internal sealed class ReturnUnitActivation : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal ReturnUnitActivation() { }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) { return Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null); }
      internal static readonly ReturnUnitActivation Instance = new();
    }

    /// <summary>
    /// Unit continuation that yields an already completed unit async, used after another unit step
    /// when nothing more is needed.
    /// </summary>
    [Serializable]
    internal sealed class UnitAsyncStart : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal UnitAsyncStart() { }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) { return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(ReturnUnitActivation.Instance); }
      internal static readonly UnitAsyncStart Instance = new();
    }

    /// <summary>
    /// Runs computation and then continues with UnitAsyncStart, so the result is unit and any
    /// failure in computation still propagates through Bind.
    /// </summary>
    [Serializable]
    internal sealed class SequenceUnitAsync : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerNonUserCode]
      internal SequenceUnitAsync(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) { return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, UnitAsyncStart.Instance); }
    }

    /// <summary>
    /// TryWith handler for insight replies: reports the exception on the reply, then returns Some
    /// of an empty async so the exception counts as handled.
    /// </summary>
    [Serializable]
    internal sealed class FailReplyOnError : FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
      public Agent.Reply<ImmediateInsights> reply;
      [System.Diagnostics.DebuggerNonUserCode]
      internal FailReplyOnError(Agent.Reply<ImmediateInsights> reply) { this.reply = reply; }
      public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception x)
      {
        reply.Fail(x);
        // Returning Some rather than None is what stops the exception from propagating; the
        // enclosing computation finishes normally with unit after the reply is failed.
        return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
    }

    /// <summary>
    /// Wraps computation so that any exception it raises is routed to FailReplyOnError and
    /// delivered to the insights reply instead of escaping.
    /// </summary>
    [Serializable]
    internal sealed class TryWithFailReply2 : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      public Agent.Reply<ImmediateInsights> reply;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerNonUserCode]
      internal TryWithFailReply2(Agent.Reply<ImmediateInsights> reply, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.reply = reply; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) { return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new FailReplyOnError(reply)); }
    }

    /// <summary>
    /// Unit continuation that answers the path request with the channel's reader side and finishes
    /// with an empty async.
    /// </summary>
    [Serializable]
    internal sealed class ReplyChannelReader : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
      public System.Threading.Channels.Channel<int> channel;
      [System.Diagnostics.DebuggerNonUserCode]
      internal ReplyChannelReader(Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply, System.Threading.Channels.Channel<int> channel) { this.reply = reply; this.channel = channel; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) { reply.Ok(channel.Reader); return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(); }
    }

    /// <summary>
    /// Runs computation and only then replies with the reader; in ShortestPathChannelStream,
    /// computation only starts the writer child, so the reader goes out after writing has been
    /// started.
    /// </summary>
    [Serializable]
    internal sealed class BindReplyChannelReader : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      public Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
      public System.Threading.Channels.Channel<int> channel;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerNonUserCode]
      internal BindReplyChannelReader(Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply, System.Threading.Channels.Channel<int> channel, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.reply = reply; this.channel = channel; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) { return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, new ReplyChannelReader(reply, channel)); }
    }

    /// <summary>
    /// Handles a shortest-path request by streaming node ids through a channel instead of returning
    /// a complete path, so the caller can start reading before the path is fully produced.
    /// </summary>
    [Serializable]
    internal sealed class ShortestPathChannelStream : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Vallavan.Graph.Server.GraphServerService @this;
      public int toNode;
      public Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
      /// <summary>
      /// Optional token from the reader's side; None arrives as null.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> readerStopToken;
      public int fromNode;
      /// <summary>
      /// Requested detail, narrowed by the activation detail before it reaches the graph client.
      /// </summary>
      public Vallavan.Graph.CodeGraphDetail detail;
      internal ShortestPathChannelStream(Vallavan.Graph.Server.GraphServerService @this, int toNode, Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply, Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> readerStopToken, int fromNode, Vallavan.Graph.CodeGraphDetail detail) { this.@this = @this; this.toNode = toNode; this.reply = reply; this.readerStopToken = readerStopToken; this.fromNode = fromNode; this.detail = detail; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
        Vallavan.Graph.CodeGraphStatusRelay status = @this.status;
        Vallavan.Graph.CodeGraphStatus expected = Vallavan.Graph.CodeGraphStatus.Active;
        // Assert is called before any channel is created or the graph client is used, so a failure
        // here leaves nothing to clean up and no reply sent.
        Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(expected, status.Current);
        // Unbounded, so the writer never waits for the reader to catch up; buffered memory grows
        // with the number of unread ids.
        System.Threading.Channels.Channel<int> channel = System.Threading.Channels.Channel.CreateUnbounded<int>();
        // The requested detail goes through the activation data's detail.Limit, and only that
        // result reaches GetShortestPathAsync.
        Vallavan.Graph.CodeGraphDetail limitedDetail = @this.activationData.Value.detail.Limit(detail);
        FSharp.Control.IAsyncEnumerable<int> shortestPath = @this.graphClient.Value.GetShortestPathAsync(fromNode, toNode, limitedDetail);
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> startWriting, writeAll;
        FSharp.Control.IAsyncEnumerable<int> cancelablePath;
        System.Threading.CancellationToken noToken = System.Threading.CancellationToken.None, stopToken;
        // An FSharpOption None is null in .NET, so a missing token falls back to
        // CancellationToken.None, which never signals cancellation.
        if (readerStopToken is not null)
        {
          stopToken = readerStopToken.Value;
        }
        else
        {
          stopToken = noToken;
        }

        // With CancellationToken.None the added token can never be what stops the sequence,
        // leaving only the sequence's own cancellation.
        cancelablePath = AsyncSeq.alsoCancelableBy<int>(stopToken, shortestPath);
        System.Threading.Channels.ChannelWriter<int> writer = channel.Writer;
        // The write loop and withCompletion are given the same writer, the one paired with the
        // reader that is replied below.
        writeAll = ChannelWriter.withCompletion<int>(writer, AsyncSeq.writeToChannel<int>(writer, cancelablePath));
        // StartChild with a null timeout starts writeAll with no time limit, and Ignore drops the
        // handle that would await it, so this step finishes once the child is started, not when
        // the path is fully written; the child inherits the parent's cancellation token.
        startWriting = Microsoft.FSharp.Control.FSharpAsync.Ignore<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(Microsoft.FSharp.Control.FSharpAsync.StartChild<Microsoft.FSharp.Core.Unit>(writeAll, null));
        // Order matters: the writer child is started before the reply is sent.
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindReplyChannelReader(reply, channel, startWriting));
      }
    }

    /// <summary>
    /// TryWith handler for path replies: fails the reader reply with the exception and returns Some
    /// of an empty async, marking the exception as handled.
    /// </summary>
    [Serializable]
    internal sealed class FailChannelReplyOnError : FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
      public Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
      [System.Diagnostics.DebuggerNonUserCode]
      internal FailChannelReplyOnError(Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply) { this.reply = reply; }
      public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception x)
      {
        reply.Fail(x);
        return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
    }

    /// <summary>
    /// Wraps computation so any exception it raises is reported on the path reply through
    /// FailChannelReplyOnError.
    /// </summary>
    [Serializable]
    internal sealed class TryWithFailChannelReply : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
      public Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      [System.Diagnostics.DebuggerNonUserCode]
      internal TryWithFailChannelReply(Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.reply = reply; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) { return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new FailChannelReplyOnError(reply)); }
    }

    /// <summary>
    /// Maps one SPARQL node result to a one-element sequence holding the numeric id parsed from its
    /// URI.
    /// </summary>
    [Serializable]
    internal sealed class SparqlNodeToIdSeq : FSharpFunc<Vallavan.Graph.JsonShapes.Node, FSharp.Control.IAsyncEnumerable<int>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal SparqlNodeToIdSeq() { }
      public override FSharp.Control.IAsyncEnumerable<int> Invoke(Vallavan.Graph.JsonShapes.Node tempResult)
      {
        string nodeUri = tempResult.NodeUri;
        Microsoft.FSharp.Core.FSharpValueOption<int> nodeId = RdfUriActivePatterns.Uri2NaturalResId(nodeUri);
        // Tag 1 is ValueSome; a URI that Uri2NaturalResId cannot turn into an id falls through to
        // the throw.
        if (nodeId.Tag is 1)
        {
          int id = nodeId.Item;
          return FSharp.Control.AsyncSeq.singleton<int>(id);
        }

        // Thrown while the collected sequence is being enumerated, so one unparseable URI ends the
        // whole id stream at that element.
        throw new Vallavan.Graph.CodeGraphServiceException("Unknown SPARQL result shape", null);
      }

      /// <summary>
      /// Stateless, so a single shared instance serves every collect call.
      /// </summary>
      internal static readonly SparqlNodeToIdSeq Instance = new();
    }

    /// <summary>
    /// Deferred by its unit argument; when invoked it flattens the SPARQL node sequence into ids in
    /// the same order, one id per node.
    /// </summary>
    [Serializable]
    internal sealed class CollectSparqlNodeIds : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.IAsyncEnumerable<int>>
    {
      public FSharp.Control.IAsyncEnumerable<Vallavan.Graph.JsonShapes.Node> sparqlQueryAsyncSeq;
      [System.Diagnostics.DebuggerNonUserCode]
      internal CollectSparqlNodeIds(FSharp.Control.IAsyncEnumerable<Vallavan.Graph.JsonShapes.Node> sparqlQueryAsyncSeq) { this.sparqlQueryAsyncSeq = sparqlQueryAsyncSeq; }
      public override FSharp.Control.IAsyncEnumerable<int> Invoke(Microsoft.FSharp.Core.Unit unitVar) { return FSharp.Control.AsyncSeq.collect<Vallavan.Graph.JsonShapes.Node, int>(SparqlNodeToIdSeq.Instance, sparqlQueryAsyncSeq); }
    }

    /// <summary>
    /// Unit continuation that answers with the channel's reader and then finishes with an empty
    /// async; it does not write to or complete the channel itself.
    /// </summary>
    [Serializable]
    internal sealed class ReplyChannelReaderOk : FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
      public Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
      public System.Threading.Channels.Channel<int> channel;
      [System.Diagnostics.DebuggerNonUserCode]
      internal ReplyChannelReaderOk(Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply, System.Threading.Channels.Channel<int> channel) { this.reply = reply; this.channel = channel; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) { reply.Ok(channel.Reader); return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(); }
    }
  }
}
