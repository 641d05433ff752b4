/*
 * Implements the async steps of a graph service as closure objects: a procedural graph search
 * whose steps stream through a channel, and a merge of insights from a graph with commit analysis
 * results. StartGraphSearch checks that the service is active and builds an unbounded channel. It
 * starts a child that writes the cancelable step sequence into that channel, then replies with the
 * channel's reader. The TryWith wrappers send any exception from the wrapped computation to the
 * reply's Fail and then complete normally. The insight closures share one node set and one
 * dictionary of per-node insights; commit results are folded into both before a delayed
 * continuation builds the final ImmediateInsights.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis.Agent;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.License;

namespace CodeGraphServiceAsync
{
    internal static partial class AsyncClosures
    {
        // Fails a pending node-path reply and swallows the exception.
        internal sealed class FailReplyOnException : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// The pending caller reply; this closure only ever fails it, never completes it
            /// successfully.
            /// </summary>
            public Reply<ChannelReader<GraphNodePath>> reply;

            internal FailReplyOnException(Reply<ChannelReader<GraphNodePath>> reply)
            {
                this.reply = reply;
            }

            /// <summary>
            /// Returning Some tells the TryWith filter that the exception is handled, so after Fail
            /// the workflow completes with unit instead of rethrowing; returning None would let the
            /// exception escape after the reply was already failed.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
            {
                reply.Fail(x);
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        /// <summary>
        /// Runs a computation so that any exception it raises fails the given node-path reply; the
        /// same reply object must go into both this wrapper and its handler so the caller waiting
        /// on it is the one that is failed.
        /// </summary>
        internal sealed class TryWithFailReply : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Reply<ChannelReader<GraphNodePath>> reply;
            public FSharpAsync<Unit> computation;

            internal TryWithFailReply(Reply<ChannelReader<GraphNodePath>> reply, FSharpAsync<Unit> computation)
            {
                this.reply = reply;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new FailReplyOnException(reply));
            }
        }

        /// <summary>
        /// The continuation that hands the caller the read side of the channel once the preceding
        /// computation has finished.
        /// </summary>
        internal sealed class ReplyWithChannelReader : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Reply<ChannelReader<GraphSearchStep>> reply;
            public Channel<GraphSearchStep> replyChannel;

            internal ReplyWithChannelReader(Reply<ChannelReader<GraphSearchStep>> reply, Channel<GraphSearchStep> replyChannel)
            {
                this.reply = reply;
                this.replyChannel = replyChannel;
            }

            public override FSharpAsync<Unit> Invoke(Unit _)
            {
                // The caller gets only the Reader; the Writer stays with the pump, so the caller
                // can consume steps but cannot write to or complete the channel.
                reply.Ok(replyChannel.Reader);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Sequences computation, then ReplyWithChannelReader; if computation throws, the
        /// continuation never runs and Ok is not called.
        /// </summary>
        internal sealed class BindReplyWithChannel : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Reply<ChannelReader<GraphSearchStep>> reply;
            public Channel<GraphSearchStep> replyChannel;
            public FSharpAsync<Unit> computation;

            internal BindReplyWithChannel(Reply<ChannelReader<GraphSearchStep>> reply, Channel<GraphSearchStep> replyChannel, FSharpAsync<Unit> computation)
            {
                this.reply = reply;
                this.replyChannel = replyChannel;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new ReplyWithChannelReader(reply, replyChannel));
            }
        }

        // Starts a procedural graph search in the background and replies with the reader of its result channel.
        internal sealed class StartGraphSearch : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public GraphServerService @this;
            public Reply<ChannelReader<GraphSearchStep>> reply;
            /// <summary>
            /// Optional caller token; when None the step sequence is not tied to any external
            /// cancellation.
            /// </summary>
            public FSharpOption<CancellationToken> readerStopToken;
            public int originNode;
            /// <summary>
            /// Optional step limit, passed unchanged to FindProceduralGraphAsync.
            /// </summary>
            public FSharpOption<int> limit;
            public FlowDirection direction;
            internal StartGraphSearch(GraphServerService @this, Reply<ChannelReader<GraphSearchStep>> reply, FSharpOption<CancellationToken> readerStopToken, int originNode, FSharpOption<int> limit, FlowDirection direction) { this.@this = @this; this.reply = reply; this.readerStopToken = readerStopToken; this.originNode = originNode; this.limit = limit; this.direction = direction; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Runs before any channel, search or child exists, so an inactive status throws
                // straight out of Invoke and nothing has been started that would need cleaning up.
                CodeGraphServiceStatusAssertionException.Assert(CodeGraphStatus.Active, @this.status.Current);
                // Unbounded, so the pump never waits for a slow reader; unread steps stay in
                // memory until consumed.
                var replyChannel = Channel.CreateUnbounded<GraphSearchStep>();
                var steps = @this.graphClient.Value.FindProceduralGraphAsync(originNode, direction, limit);
                var stopToken = readerStopToken != null ? readerStopToken.Value : CancellationToken.None;
                // Wraps the search so the stop token can end enumeration; with
                // CancellationToken.None this wrapper never cancels.
                var cancelableSteps = Vallavan.Basis.AsyncSeq.alsoCancelableBy<GraphSearchStep>(stopToken, steps);
                var writer = replyChannel.Writer;
                // The pump is the whole write loop plus the writer's completion handling, built
                // here but not yet run.
                var pump = Vallavan.Basis.ChannelWriter.withCompletion<GraphSearchStep>(writer, Vallavan.Basis.AsyncSeq.writeToChannel<GraphSearchStep>(writer, cancelableSteps));
                // StartChild launches the pump and Ignore drops the handle used to await it, so
                // started finishes as soon as the child is running and the reply is not held back
                // until the search ends.
                var started = FSharpAsync.Ignore(FSharpAsync.StartChild(pump, null));
                // Nothing runs until the returned async is started: first the child pump is
                // launched, then reply.Ok hands out the reader while steps may still be arriving.
                return AsyncPrimitives.MakeAsync<Unit>(new BindReplyWithChannel(reply, replyChannel, started));
            }
        }

        // Fails a pending search reply and swallows the exception.
        internal sealed class FailSearchReplyOnException : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// The pending search reply that is failed if the wrapped computation throws.
            /// </summary>
            public Reply<ChannelReader<GraphSearchStep>> reply;

            internal FailSearchReplyOnException(Reply<ChannelReader<GraphSearchStep>> reply)
            {
                this.reply = reply;
            }

            /// <summary>
            /// Same handled-exception contract as FailReplyOnException, but for a search-step
            /// reply.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
            {
                reply.Fail(x);
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        /// <summary>
        /// Wraps a search computation so that any exception it raises fails the search reply rather
        /// than propagating to the caller of the async.
        /// </summary>
        internal sealed class TryWithSearchReply : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Reply<ChannelReader<GraphSearchStep>> reply;
            public FSharpAsync<Unit> computation;

            internal TryWithSearchReply(Reply<ChannelReader<GraphSearchStep>> reply, FSharpAsync<Unit> computation)
            {
                this.reply = reply;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new FailSearchReplyOnException(reply));
            }
        }

        /// <summary>
        /// Adds one node id to the shared set; HashSet.Add ignores an id that is already present,
        /// so repeated ids are harmless.
        /// </summary>
        internal sealed class CollectNodeId : FSharpFunc<int, FSharpAsync<Unit>>
        {
            public HashSet<int> nodes;

            internal CollectNodeId(HashSet<int> nodes)
            {
                this.nodes = nodes;
            }

            public override FSharpAsync<Unit> Invoke(int nodeId)
            {
                nodes.Add(nodeId);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Copies one frozen per-node insight set into the shared working dictionary as a mutable
        /// HashSet, so CollectCommitInsight can add to it later.
        /// </summary>
        internal sealed class CopyPropagatedEntry : FSharpFunc<KeyValuePair<int, FrozenSet<RelativeImmediateInsight>>, FSharpAsync<Unit>>
        {
            public Dictionary<int, HashSet<RelativeImmediateInsight>> propagated;

            internal CopyPropagatedEntry(Dictionary<int, HashSet<RelativeImmediateInsight>> propagated)
            {
                this.propagated = propagated;
            }

            public override FSharpAsync<Unit> Invoke(KeyValuePair<int, FrozenSet<RelativeImmediateInsight>> prop)
            {
                // Dictionary.Add throws ArgumentException if the key is already present, so each
                // node key may be copied in only once.
                propagated.Add(prop.Key, prop.Value.ToHashSet());
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        // Records the commit's node and marks it with a commit insight.
        internal sealed class CollectCommitInsight : FSharpFunc<CommitAnalysisResult, FSharpAsync<Unit>>
        {
            public HashSet<int> nodes;
            public Dictionary<int, HashSet<RelativeImmediateInsight>> propagated;

            internal CollectCommitInsight(HashSet<int> nodes, Dictionary<int, HashSet<RelativeImmediateInsight>> propagated)
            {
                this.nodes = nodes;
                this.propagated = propagated;
            }

            public override FSharpAsync<Unit> Invoke(CommitAnalysisResult commit)
            {
                // The commit's node id becomes both a member of the node set and a key of the
                // propagated insights.
                int nodeId = commit.NodeId;
                nodes.Add(nodeId);
                // Get-or-create: for a commit on node 7 with no entry, a new set holding only
                // Commit 7 is stored; if node 7 was already copied in by CopyPropagatedEntry,
                // Commit 7 is added to that existing set.
                if (!propagated.TryGetValue(nodeId, out var insights))
                {
                    insights = new HashSet<RelativeImmediateInsight>();
                    propagated[nodeId] = insights;
                }
                insights.Add(RelativeImmediateInsight.NewCommit(nodeId));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Key projection for turning the working dictionary back into a keyed result.
        /// </summary>
        internal static class PropagatedKeySelector
        {
            internal static int Invoke(KeyValuePair<int, HashSet<RelativeImmediateInsight>> entry)
            {
                return entry.Key;
            }
        }

        /// <summary>
        /// Value projection that freezes each mutable insight set, reversing the conversion made in
        /// CopyPropagatedEntry.
        /// </summary>
        internal static class PropagatedInsightsSelector
        {
            internal static FrozenSet<RelativeImmediateInsight> Invoke(KeyValuePair<int, HashSet<RelativeImmediateInsight>> entry)
            {
                return FrozenSet.ToFrozenSet(entry.Value);
            }
        }

        /// <summary>
        /// Completes the activation at once with a precomputed ImmediateInsights and does no
        /// further work.
        /// </summary>
        internal sealed class ImmediateInsightsSuccess : FSharpFunc<AsyncActivation<ImmediateInsights>, AsyncReturn>
        {
            public ImmediateInsights result;

            internal ImmediateInsightsSuccess(ImmediateInsights result)
            {
                this.result = result;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmediateInsights> ctxt)
            {
                return AsyncActivation<ImmediateInsights>.Success(ctxt, result);
            }
        }

        internal sealed partial class DelayedInsightsComputation : FSharpFunc<Unit, FSharpAsync<ImmediateInsights>>
        {
            /// <summary>
            /// The same set and dictionary instances that the commit loop mutates, so this
            /// computation sees every commit's additions.
            /// </summary>
            public HashSet<int> nodes;
            public Dictionary<int, HashSet<RelativeImmediateInsight>> propagated;

            internal DelayedInsightsComputation(HashSet<int> nodes, Dictionary<int, HashSet<RelativeImmediateInsight>> propagated)
            {
                this.nodes = nodes;
                this.propagated = propagated;
            }
        }

        /// <summary>
        /// Bind continuation that ignores the unit result of the preceding step and always returns
        /// the same prebuilt computation.
        /// </summary>
        internal sealed class ConstantInsightsContinuation : FSharpFunc<Unit, FSharpAsync<ImmediateInsights>>
        {
            public FSharpAsync<ImmediateInsights> computation2;

            internal ConstantInsightsContinuation(FSharpAsync<ImmediateInsights> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmediateInsights> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 to completion and only then calls part2, which fixes the order of the
        /// commit loop and the rest of the work.
        /// </summary>
        internal sealed class BindInsightsAfterCommits : FSharpFunc<AsyncActivation<ImmediateInsights>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmediateInsights>> part2;

            internal BindInsightsAfterCommits(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmediateInsights>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmediateInsights> ctxt)
            {
                return AsyncPrimitives.Bind<ImmediateInsights, Unit>(ctxt, computation1, part2);
            }
        }

        // Folds every commit analysis result into the node set and the propagated insights, then continues.
        internal sealed class AnalyzeCommitInsights : FSharpFunc<Unit, FSharpAsync<ImmediateInsights>>
        {
            public ImmutableArray<CommitAnalysisResult> commitInsights;
            public HashSet<int> nodes;
            public Dictionary<int, HashSet<RelativeImmediateInsight>> propagated;

            internal AnalyzeCommitInsights(ImmutableArray<CommitAnalysisResult> commitInsights, HashSet<int> nodes, Dictionary<int, HashSet<RelativeImmediateInsight>> propagated)
            {
                this.commitInsights = commitInsights;
                this.nodes = nodes;
                this.propagated = propagated;
            }

            public override FSharpAsync<ImmediateInsights> Invoke(Unit unitVar)
            {
                // Loops over the commits in array order, running CollectCommitInsight on each; an
                // empty array makes this a no-op.
                var collectCommits = ExtraTopLevelOperators.DefaultAsyncBuilder.For<CommitAnalysisResult>(commitInsights, new CollectCommitInsight(nodes, propagated));
                // Delay postpones building the remaining work until it is reached, so it runs only
                // after the commit loop has filled nodes and propagated.
                var rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ImmediateInsights>(new DelayedInsightsComputation(nodes, propagated));
                var continuation = new ConstantInsightsContinuation(rest);
                // On start this runs collectCommits, then the delayed rest, and produces that
                // rest's ImmediateInsights as the overall result.
                return AsyncPrimitives.MakeAsync<ImmediateInsights>(new BindInsightsAfterCommits(collectCommits, continuation));
            }
        }

        /// <summary>
        /// Same role as ConstantInsightsContinuation: ignores unit and returns the stored
        /// computation as the next step.
        /// </summary>
        internal sealed class ReturnInsightsComputation : FSharpFunc<Unit, FSharpAsync<ImmediateInsights>>
        {
            public FSharpAsync<ImmediateInsights> computation2;

            internal ReturnInsightsComputation(FSharpAsync<ImmediateInsights> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmediateInsights> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Same sequencing as BindInsightsAfterCommits: computation1 must finish before part2 runs.
        /// </summary>
        internal sealed class ChainInsightsContinuation : FSharpFunc<AsyncActivation<ImmediateInsights>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmediateInsights>> part2;

            internal ChainInsightsContinuation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmediateInsights>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmediateInsights> ctxt)
            {
                return AsyncPrimitives.Bind<ImmediateInsights, Unit>(ctxt, computation1, part2);
            }
        }

        internal sealed partial class InsightsClosureState : FSharpFunc<Unit, FSharpAsync<ImmediateInsights>>
        {
            /// <summary>
            /// Insights already computed for the graph, held alongside the commit results that are
            /// merged into the shared node set and dictionary.
            /// </summary>
            public ImmediateInsights regularInsights;
            /// <summary>
            /// Commit analysis results; each one contributes its NodeId to nodes and a Commit
            /// insight to propagated.
            /// </summary>
            public ImmutableArray<CommitAnalysisResult> commitInsights;
            public HashSet<int> nodes;
            public Dictionary<int, HashSet<RelativeImmediateInsight>> propagated;

            internal InsightsClosureState(ImmediateInsights regularInsights, ImmutableArray<CommitAnalysisResult> commitInsights, HashSet<int> nodes, Dictionary<int, HashSet<RelativeImmediateInsight>> propagated)
            {
                this.regularInsights = regularInsights;
                this.commitInsights = commitInsights;
                this.nodes = nodes;
                this.propagated = propagated;
            }
        }
    }
}
