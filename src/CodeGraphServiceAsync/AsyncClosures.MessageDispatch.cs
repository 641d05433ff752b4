/*
 * Turns each message sent to the graph server service into an F# async computation, and defines
 * the small closure objects those computations are built from. OnMessageFlow.Invoke switches on
 * the message's union tag and reads the reply and arguments out of that case. It then delays a
 * body closure over them and wraps the body in a handler closure that takes the same reply. In the
 * SparqlQuery and on-prem usage cases, the body first checks the service status against Active,
 * then starts the real work as a child async and returns without waiting for it; the wrapper's
 * TryWith fails the reply if the body throws. OnErrorFlow records the failure on the service
 * status and returns the Fail directive.
 */
using System;
using System.Diagnostics;
using System.Threading.Channels;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace CodeGraphServiceAsync
{
    static internal partial class AsyncClosures
    {
        internal sealed partial class OnPremUsageReplyState : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Builds the answer to a FindOnPremProcedureUsages message: a channel that a
            /// background writer fills from a cancelable usage stream. OnMessageFlow delays this
            /// method before wrapping it, so it runs inside CatchReplyFailure's TryWith. An
            /// exception thrown here, including one from the status check, therefore goes to
            /// reply.Fail instead of escaping.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                Vallavan.Graph.CodeGraphStatusRelay codeGraphStatusRelay = @this.status;
                Vallavan.Graph.CodeGraphStatus codeGraphStatus = Vallavan.Graph.CodeGraphStatus.Active;
                // Runs before any channel or stream is created, so the usage query is set up only
                // after this check against Active returns.
                Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(codeGraphStatus, codeGraphStatusRelay.Current);
                // Unbounded, so writes never wait for the reader to drain items; unread items stay
                // buffered in the channel.
                Channel<Vallavan.Graph.OnPremProcedureUsage> channel = Channel.CreateUnbounded<Vallavan.Graph.OnPremProcedureUsage>();
                // Delay defers the OnPremUsageQuery closure, so the query starts when the sequence
                // is first enumerated by the writer, not at this line.
                FSharp.Control.IAsyncEnumerable<Vallavan.Graph.OnPremProcedureUsage> usages = FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay<Vallavan.Graph.OnPremProcedureUsage>(new AsyncClosures.OnPremUsageQuery(@this));
                // Fallback token used when the message carries no reader stop token.
                System.Threading.CancellationToken noStopToken = System.Threading.CancellationToken.None;
                // An F# None option is null at runtime. Example: a message carrying Some t yields
                // t, while one carrying None yields CancellationToken.None, which is never
                // canceled.
                System.Threading.CancellationToken stopToken = readerStopToken != null ? readerStopToken.Value : noStopToken;
                // Combines the stream with stopToken through alsoCancelableBy; the writer
                // enumerates only this wrapped sequence, so the token is attached before any item
                // is produced.
                FSharp.Control.IAsyncEnumerable<Vallavan.Graph.OnPremProcedureUsage> cancelableUsages = Vallavan.Basis.AsyncSeq.alsoCancelableBy<Vallavan.Graph.OnPremProcedureUsage>(stopToken, usages);
                System.Threading.Channels.ChannelWriter<Vallavan.Graph.OnPremProcedureUsage> writer = channel.Writer;
                // Only composes the pump, without running it: writeToChannel moves
                // cancelableUsages into writer, and withCompletion, given the same writer,
                // surrounds that step.
                FSharpAsync<Unit> writeAll = Vallavan.Basis.ChannelWriter.withCompletion<Vallavan.Graph.OnPremProcedureUsage>(writer, Vallavan.Basis.AsyncSeq.writeToChannel<Vallavan.Graph.OnPremProcedureUsage>(writer, cancelableUsages));
                // StartChild launches writeAll when startWriter runs and yields a handle for
                // awaiting it. Ignore discards that handle, so startWriter finishes once the
                // writer has started, and the writer keeps running alongside whoever reads the
                // channel.
                FSharpAsync<Unit> startWriter = FSharpAsync.Ignore<FSharpAsync<Unit>>(FSharpAsync.StartChild<Unit>(writeAll, null));
                // startWriter is not run here; it goes with the reply and channel to
                // OnPremUsageReplyBody, the body of the returned async, which therefore sets the
                // order of starting the writer and replying.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.OnPremUsageReplyBody(reply, channel, startWriter));
            }
        }

        /// <summary>
        /// Exception filter for the on-prem usage reply. It fails the waiting reply with the caught
        /// exception and returns Some of an empty async. That tells TryWith the error is handled,
        /// so the enclosing computation completes with unit instead of rethrowing.
        /// </summary>
        [Serializable]
        internal sealed class FailReplyOnError2 : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.OnPremProcedureUsage>> reply;

            [DebuggerNonUserCode]
            internal FailReplyOnError2(Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.OnPremProcedureUsage>> reply) {
                this.reply = reply;
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x) {
                // The caller awaiting the ChannelReader receives this exception in place of a
                // reader.
                reply.Fail(x);
                // Returning Some rather than None is what marks the exception as handled; None
                // would let TryWith rethrow it.
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }
        /// <summary>
        /// Runs the delayed on-prem usage computation under TryWith, with FailReplyOnError2 as the
        /// filter; OnMessageFlow uses it for its default case.
        /// </summary>
        [Serializable]
        internal sealed class CatchReplyFailure : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.OnPremProcedureUsage>> reply;

            /// <summary>
            /// Hidden from debugger views; holds the delayed body, which runs only when Invoke
            /// passes it to TryWith with the caller's activation.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal CatchReplyFailure(Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.OnPremProcedureUsage>> reply, FSharpAsync<Unit> computation) {
                this.reply = reply;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                // A new filter is built on each run, bound to this closure's reply.
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new FailReplyOnError2(reply));
            }
        }

        /// <summary>
        /// Async body that completes at once with unit; null is the runtime value of F# unit. It
        /// keeps no state, so one shared instance serves every use.
        /// </summary>
        [Serializable]
        internal sealed class UnitSuccessFunc : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal UnitSuccessFunc() {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }

            internal static readonly UnitSuccessFunc UnitSuccessInstance = new UnitSuccessFunc();
        }

        /// <summary>
        /// Bind continuation that ignores its unit input and returns an already finished unit async
        /// built on UnitSuccessInstance.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal ReturnUnitAsync() {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                return AsyncPrimitives.MakeAsync<Unit>(UnitSuccessFunc.UnitSuccessInstance);
            }

            internal static readonly ReturnUnitAsync ReturnUnitInstance = new ReturnUnitAsync();
        }

        /// <summary>
        /// Runs computation and then continues with ReturnUnitAsync, so the returned async ends
        /// with unit after computation does. ExecuteSparqlQuery uses it to make the child-starting
        /// step its whole body.
        /// </summary>
        [Serializable]
        internal sealed class BindUnitComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal BindUnitComputation(FSharpAsync<Unit> computation) {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                // Example: with computation being the StartChild step, Bind runs it, passes its
                // unit result to ReturnUnitInstance, and that async completes ctxt with unit.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, ReturnUnitAsync.ReturnUnitInstance);
            }
        }

        /// <summary>
        /// Body for a SparqlQuery message: checks the service status against Active, then starts a
        /// child async built from reply and the client's query, and returns without waiting for the
        /// query.
        /// </summary>
        [Serializable]
        internal sealed class ExecuteSparqlQuery : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Vallavan.Graph.Server.GraphServerService @this;

            public Vallavan.Basis.Agent.Reply<Vallavan.Graph.Sparql.SparqlResultsStream> reply;

            public string query;

            public FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accept;
            internal ExecuteSparqlQuery(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Vallavan.Graph.Sparql.SparqlResultsStream> reply, string query, FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accept) { this.@this = @this; this.reply = reply; this.query = query; this.accept = accept; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                Vallavan.Graph.CodeGraphStatusRelay codeGraphStatusRelay = @this.status;
                Vallavan.Graph.CodeGraphStatus codeGraphStatus = Vallavan.Graph.CodeGraphStatus.Active;
                // The check sits inside the delayed body, so a throw here reaches
                // CatchSparqlReplyFailure and fails the reply.
                Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(codeGraphStatus, codeGraphStatusRelay.Current);
                // The client is read from sparqlClient only after the status check returns.
                Vallavan.Graph.Server.SparqlHttpClient client = @this.sparqlClient.Value;
                // Pairs reply with the result of ExecuteQueryAsync for this query and accepted
                // formats; completeAsync turns the pair into one async.
                FSharpAsync<Unit> completion = Vallavan.Basis.Agent.ReplyModule.completeAsync<Vallavan.Graph.Sparql.SparqlResultsStream>(reply, client.ExecuteQueryAsync(query, accept));
                // As in the on-prem case, StartChild plus Ignore starts completion without
                // awaiting it, so this body ends once the child is launched.
                FSharpAsync<Unit> startCompletion = FSharpAsync.Ignore<FSharpAsync<Unit>>(FSharpAsync.StartChild<Unit>(completion, null));
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.BindUnitComputation(startCompletion));
            }
        }

        /// <summary>
        /// Same filter shape as FailReplyOnError2, for SparqlResultsStream replies: fail the reply,
        /// then return Some of an empty async so the error counts as handled.
        /// </summary>
        [Serializable]
        internal sealed class FailSparqlReplyOnError : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public Vallavan.Basis.Agent.Reply<Vallavan.Graph.Sparql.SparqlResultsStream> reply;

            [DebuggerNonUserCode]
            internal FailSparqlReplyOnError(Vallavan.Basis.Agent.Reply<Vallavan.Graph.Sparql.SparqlResultsStream> reply) {
                this.reply = reply;
            }

            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x) {
                reply.Fail(x);
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }
        /// <summary>
        /// TryWith wrapper for the SparqlQuery case. Exceptions raised while computation runs, such
        /// as from the status check or client access in ExecuteSparqlQuery, reach
        /// FailSparqlReplyOnError.
        /// </summary>
        [Serializable]
        internal sealed class CatchSparqlReplyFailure : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public Vallavan.Basis.Agent.Reply<Vallavan.Graph.Sparql.SparqlResultsStream> reply;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerNonUserCode]
            internal CatchSparqlReplyFailure(Vallavan.Basis.Agent.Reply<Vallavan.Graph.Sparql.SparqlResultsStream> reply, FSharpAsync<Unit> computation) {
                this.reply = reply;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new FailSparqlReplyOnError(reply));
            }
        }

        /// <summary>
        /// Dispatches one service message, selected by its F# union tag, to a delayed body and its
        /// reply-failing wrapper.
        /// </summary>
        [Serializable]
        internal sealed class OnMessageFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public Vallavan.Graph.Server.GraphServerService @this;

            public Vallavan.Graph.Server.GraphServerServiceMessage msg;
            internal OnMessageFlow(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Graph.Server.GraphServerServiceMessage msg) { this.@this = @this; this.msg = msg; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar) {
                // Tags follow the union's case order: 0 is Start, 1 Stop, 2 SparqlQuery, and so on
                // up to 9 FindRimdAsync, with default handling FindOnPremProcedureUsages. Example:
                // a SparqlQuery message has Tag 2, so its reply, query and accept are read out and
                // ExecuteSparqlQuery is delayed inside CatchSparqlReplyFailure.
                switch (msg.Tag) {
                case 0:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.Start Start = (Vallavan.Graph.Server.GraphServerServiceMessage.Start)msg;
                    Vallavan.Basis.Agent.Reply<Unit> reply = Start.reply; System.IProgress<Vallavan.Graph.CodeGraphStartProgressInfo> progress = Start.progress; Vallavan.Graph.CodeGraphDetail detail = Start.detail;
                    // Each arm delays its body closure instead of invoking it. The body's work
                    // then runs only when the returned async executes, and inside the wrapper
                    // built on the next line.
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.ProvisionStartAsync(@this, reply, progress, detail));
                    // Start's wrapper also receives the service and the progress sink, unlike the
                    // reply-only wrappers of the query cases.
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.TryWithStartStep(@this, reply, progress, fSharpAsync));
                }
                case 1:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.Stop Stop = (Vallavan.Graph.Server.GraphServerServiceMessage.Stop)msg;
                    Vallavan.Basis.Agent.Reply<Unit> reply = Stop.reply; System.IProgress<Vallavan.Basis.ProgressInfo> progress = Stop.progress;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.DeactivateAsyncFunc(@this, reply, progress));
                    // Stop's wrapper receives the service and the reply, but no progress sink.
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.TryWithFailureStep(@this, reply, fSharpAsync));
                }
                case 2:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.SparqlQuery SparqlQuery = (Vallavan.Graph.Server.GraphServerServiceMessage.SparqlQuery)msg;
                    Vallavan.Basis.Agent.Reply<Vallavan.Graph.Sparql.SparqlResultsStream> reply = SparqlQuery.reply; string query = SparqlQuery.query; FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accept = SparqlQuery.accept;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.ExecuteSparqlQuery(@this, reply, query, accept));
                    // The same reply object goes to both the body and the wrapper, so a failure
                    // inside the body reaches the caller waiting on that reply.
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.CatchSparqlReplyFailure(reply, fSharpAsync));
                }
                case 3:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.FindNodes FindNodes = (Vallavan.Graph.Server.GraphServerServiceMessage.FindNodes)msg;
                    Vallavan.Basis.Agent.Reply<ChannelReader<int>> reply = FindNodes.reply; FSharpOption<System.Threading.CancellationToken> readerStopToken = FindNodes.readerStopToken; int originNode = FindNodes.originNode; FSharpOption<int> limit = FindNodes.limit; Vallavan.License.FlowDirection direction = FindNodes.direction; Vallavan.Graph.CodeGraphDetail detail = FindNodes.detail;
                    // Each streaming query arm passes the optional readerStopToken to its body,
                    // while its wrapper receives only the reply.
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.StartFlowStream(@this, reply, readerStopToken, originNode, limit, direction, detail));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.TryWithReplyFail(reply, fSharpAsync));
                }
                case 4:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.ContextualizeNodes ContextualizeNodes = (Vallavan.Graph.Server.GraphServerServiceMessage.ContextualizeNodes)msg;
                    Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.GraphNodePath>> reply = ContextualizeNodes.reply; FSharpOption<System.Threading.CancellationToken> readerStopToken = ContextualizeNodes.readerStopToken; Vallavan.Graph.DataStream<int> nodeStream = ContextualizeNodes.nodeStream;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.StreamNodePaths(@this, reply, readerStopToken, nodeStream));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.TryWithFailReply(reply, fSharpAsync));
                }
                case 5:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.FindGraphAsync FindGraphAsync = (Vallavan.Graph.Server.GraphServerServiceMessage.FindGraphAsync)msg;
                    Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.GraphSearchStep>> reply = FindGraphAsync.reply; FSharpOption<System.Threading.CancellationToken> readerStopToken = FindGraphAsync.readerStopToken; int originNode = FindGraphAsync.originNode; FSharpOption<int> limit = FindGraphAsync.limit; Vallavan.License.FlowDirection direction = FindGraphAsync.direction;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.StartGraphSearch(@this, reply, readerStopToken, originNode, limit, direction));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.TryWithSearchReply(reply, fSharpAsync));
                }
                case 6:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.FindImmediateInsightsAsync FindImmediateInsightsAsync = (Vallavan.Graph.Server.GraphServerServiceMessage.FindImmediateInsightsAsync)msg;
                    Vallavan.Basis.Agent.Reply<Vallavan.Graph.ImmediateInsights> reply = FindImmediateInsightsAsync.reply; FSharpOption<int> baseObjectSymbol = FindImmediateInsightsAsync.baseObjectSymbol;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.FindImmediateInsightsBody(@this, reply, baseObjectSymbol));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.TryWithFailReply2(reply, fSharpAsync));
                }
                case 7:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.FindShortestPathAsync FindShortestPathAsync = (Vallavan.Graph.Server.GraphServerServiceMessage.FindShortestPathAsync)msg;
                    // Fields are read in a different order here, but the body's constructor takes
                    // toNode first, then reply, readerStopToken, fromNode and detail.
                    int toNode = FindShortestPathAsync.toNode; Vallavan.Basis.Agent.Reply<ChannelReader<int>> reply = FindShortestPathAsync.reply; FSharpOption<System.Threading.CancellationToken> readerStopToken = FindShortestPathAsync.readerStopToken; int fromNode = FindShortestPathAsync.fromNode; Vallavan.Graph.CodeGraphDetail detail = FindShortestPathAsync.detail;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.ShortestPathChannelStream(@this, toNode, reply, readerStopToken, fromNode, detail));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.TryWithFailChannelReply(reply, fSharpAsync));
                }
                case 8:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.FindCommitsAsync FindCommitsAsync = (Vallavan.Graph.Server.GraphServerServiceMessage.FindCommitsAsync)msg;
                    Vallavan.Basis.Agent.Reply<ChannelReader<int>> reply = FindCommitsAsync.reply; FSharpOption<System.Threading.CancellationToken> readerStopToken = FindCommitsAsync.readerStopToken; int originNode = FindCommitsAsync.originNode;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.ProceduralCommittingPump(@this, reply, readerStopToken, originNode));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.ProceduralCommittingGuard(reply, fSharpAsync));
                }
                case 9:
                {
                    Vallavan.Graph.Server.GraphServerServiceMessage.FindRimdAsync FindRimdAsync = (Vallavan.Graph.Server.GraphServerServiceMessage.FindRimdAsync)msg;
                    int table = FindRimdAsync.table; Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.RimdingAnalysisResult>> reply = FindRimdAsync.reply; FSharpOption<System.Threading.CancellationToken> readerStopToken = FindRimdAsync.readerStopToken; int originNode = FindRimdAsync.originNode;
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.RimdingPump(@this, table, reply, readerStopToken, originNode));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.RimdingGuard(reply, fSharpAsync));
                }
                default:
                {
                    // Any tag not matched by the numbered arms is cast to
                    // FindOnPremProcedureUsages.
                    Vallavan.Graph.Server.GraphServerServiceMessage.FindOnPremProcedureUsages FindOnPremProcedureUsages = (Vallavan.Graph.Server.GraphServerServiceMessage.FindOnPremProcedureUsages)msg;
                    Vallavan.Basis.Agent.Reply<ChannelReader<Vallavan.Graph.OnPremProcedureUsage>> reply = FindOnPremProcedureUsages.reply; FSharpOption<System.Threading.CancellationToken> readerStopToken = FindOnPremProcedureUsages.readerStopToken;
                    // Builds the body defined at the top of this class from the service, reply and
                    // optional stop token.
                    FSharpAsync<Unit> fSharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AsyncClosures.OnPremUsageReplyState(@this, reply, readerStopToken));
                    return AsyncPrimitives.MakeAsync<Unit>(new AsyncClosures.CatchReplyFailure(reply, fSharpAsync));
                }
                }
            }
        }

        /// <summary>
        /// Async body that completes at once with the directive stored at construction; OnErrorFlow
        /// uses it to return Fail.
        /// </summary>
        [Serializable]
        internal sealed class ReturnErrorDirective : FSharpFunc<AsyncActivation<Vallavan.Basis.Agent.ErrorDirective>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Vallavan.Basis.Agent.ErrorDirective value;

            [DebuggerNonUserCode]
            internal ReturnErrorDirective(Vallavan.Basis.Agent.ErrorDirective value) {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Vallavan.Basis.Agent.ErrorDirective> ctxt) {
                return AsyncActivation<Vallavan.Basis.Agent.ErrorDirective>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Error handler body: records the exception on the service status as Failed, then returns
        /// the Fail directive. The status is set synchronously before the async is built, so the
        /// relay already shows Failed when the directive is produced.
        /// </summary>
        [Serializable]
        internal sealed class OnErrorFlow : FSharpFunc<Unit, FSharpAsync<Vallavan.Basis.Agent.ErrorDirective>>
        {
            public Vallavan.Graph.Server.GraphServerService @this;

            public Exception ex;
            internal OnErrorFlow(Vallavan.Graph.Server.GraphServerService @this, Exception ex) { this.@this = @this; this.ex = ex; }

            public override FSharpAsync<Vallavan.Basis.Agent.ErrorDirective> Invoke(Unit unitVar) {
                // Some(ex) attaches the caught exception to the Failed status; the third argument
                // is passed as null.
                @this.status.Set(Vallavan.Graph.CodeGraphStatus.Failed, FSharpOption<Exception>.Some(ex), null);
                Vallavan.Basis.Agent.ErrorDirective errorDirective = Vallavan.Basis.Agent.ErrorDirective.Fail;
                return AsyncPrimitives.MakeAsync<Vallavan.Basis.Agent.ErrorDirective>(new AsyncClosures.ReturnErrorDirective(errorDirective));
            }
        }

        /// <summary>
        /// Behaves like UnitSuccessFunc: completes its activation with unit at once, through a
        /// shared stateless instance.
        /// </summary>
        [Serializable]
        internal sealed class AsyncStepRunner : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncStepRunner() {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }

            internal static readonly AsyncStepRunner ReturnUnitSuccessInstance = new AsyncStepRunner();
        }
    }
}
