/*
 * Builds the service's shutdown async and the request messages for GraphServerService, as F#
 * closure objects. OnShutdownFlow chains two delayed steps. The first runs
 * DeactivateAndResetStateAsync inside a handler that swallows any exception. The second then sets
 * the status to Exit, so Exit is reached even when deactivation fails. Each remaining Flow class
 * holds one request's arguments. Given a Reply, it returns the matching GraphServerServiceMessage
 * case carrying those arguments and that reply.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Channels;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.License;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Graph.Sparql;

namespace CodeGraphServiceAsync;

static partial class AsyncClosures
{
    /// <summary>
    /// Continuation that ignores the unit result of an earlier async and returns an async built
    /// from AsyncStepRunner's shared step. AsyncBindContinuation binds it after its computation.
    /// </summary>
    [Serializable]
    internal sealed class AsyncUnitThunk : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal AsyncUnitThunk()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg57)
        {
            return AsyncPrimitives.MakeAsync<Unit>(AsyncStepRunner.ReturnUnitSuccessInstance);
        }

        /// <summary>
        /// The class has no fields, so this one shared instance serves every bind that uses it.
        /// </summary>
        internal static readonly AsyncUnitThunk UnitThunkInstance = new AsyncUnitThunk();
    }

    /// <summary>
    /// Async body that runs the stored computation within the caller's activation and then
    /// continues with AsyncUnitThunk.
    /// </summary>
    [Serializable]
    internal sealed class AsyncBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal AsyncBindContinuation(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // Bind starts computation on ctxt; only after it completes does UnitThunkInstance
            // supply the next step. An exception from computation propagates through ctxt instead.
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, AsyncUnitThunk.UnitThunkInstance);
        }
    }

    [Serializable]
    internal sealed partial class DeactivateAsyncThunk : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public GraphServerService @this;
        internal DeactivateAsyncThunk(GraphServerService @this) { this.@this = @this; }

        /// <summary>
        /// Invoked by the builder's Delay only when the shutdown async actually runs, so the
        /// deactivation async is not created when OnShutdownFlow is built.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // A Progress<ProgressInfo> made with the parameterless constructor has no handler, and
            // nothing here subscribes to its event, so progress reports from deactivation go
            // nowhere.
            FSharpAsync<Unit> deactivate = this.@this.DeactivateAndResetStateAsync(new Progress<ProgressInfo>());
            return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindContinuation(deactivate));
        }
    }

    /// <summary>
    /// Catch filter for TryWith that returns Some for every exception, marking each one as handled.
    /// Returning None would let it propagate.
    /// </summary>
    [Serializable]
    internal sealed class IgnoreExceptionHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
        [DebuggerNonUserCode]
        internal IgnoreExceptionHandler()
        {
        }

        public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
        {
            // The replacement async is the builder's Zero, so a failed computation ends as a plain
            // unit completion.
            return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }

        internal static readonly IgnoreExceptionHandler IgnoreExceptionInstance = new IgnoreExceptionHandler();
    }

    /// <summary>
    /// Async body that runs the stored computation under IgnoreExceptionHandler, so exceptions from
    /// it never leave this step.
    /// </summary>
    [Serializable]
    internal sealed class ExceptionHandledAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal ExceptionHandledAsync(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.TryWith<Unit>(ctxt, computation, IgnoreExceptionHandler.IgnoreExceptionInstance);
        }
    }

    [Serializable]
    internal sealed partial class SetStatusExit : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public GraphServerService @this;
        internal SetStatusExit(GraphServerService @this) { this.@this = @this; }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // Marks the service as exited. This runs inside Delay, so the status changes only when
            // this step of the shutdown sequence executes, after deactivation has finished or
            // failed.
            this.@this.status.Set(CodeGraphStatus.Exit, null, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Ignores its unit argument and hands back the stored async. SequenceAsync uses this to turn a
    /// ready-made async into the function Bind expects as its second part.
    /// </summary>
    [Serializable]
    internal sealed class ReturnComputation3 : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal ReturnComputation3(FSharpAsync<Unit> computation2)
        {
            this.computation2 = computation2;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar0)
        {
            return computation2;
        }
    }

    /// <summary>
    /// Async body that runs computation1 and then the async that part2 returns.
    /// </summary>
    [Serializable]
    internal sealed class SequenceAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal SequenceAsync(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // part2 is invoked only if computation1 completes normally. OnShutdownFlow therefore
            // wraps its first step in ExceptionHandledAsync before passing it here.
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
        }
    }

    [Serializable]
    internal sealed class OnShutdownFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public GraphServerService @this;
        internal OnShutdownFlow(GraphServerService @this) { this.@this = @this; }

        /// <summary>
        /// The result runs deactivate, swallows its errors, then sets Exit. Each invocation builds
        /// a new async that captures the same service instance.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;

            // Delay defers the call to DeactivateAndResetStateAsync until the returned async is
            // started.
            FSharpAsync<Unit> deactivate = builder.Delay<Unit>(new DeactivateAsyncThunk(this.@this));
            // Without this wrapper, an exception from deactivation would skip the Exit step below.
            FSharpAsync<Unit> safeDeactivate = AsyncPrimitives.MakeAsync<Unit>(new ExceptionHandledAsync(deactivate));

            FSharpAsync<Unit> markExit = builder.Delay<Unit>(new SetStatusExit(this.@this));
            FSharpFunc<Unit, FSharpAsync<Unit>> thenMarkExit = new ReturnComputation3(markExit);

            // Order matters: Exit is set only after the wrapped deactivation has finished.
            return AsyncPrimitives.MakeAsync<Unit>(new SequenceAsync(safeDeactivate, thenMarkExit));
        }
    }

    /// <summary>
    /// Builds the SparqlQuery message from the captured query text and accepted result formats once
    /// the reply for the result stream is supplied.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteSparqlFlow : FSharpFunc<Reply<SparqlResultsStream>, GraphServerServiceMessage>
    {
        public string query;
        public FSharpSet<SparqlResultsFormat> accept;

        [DebuggerNonUserCode]
        internal ExecuteSparqlFlow(string query, FSharpSet<SparqlResultsFormat> accept)
        {
            this.query = query;
            this.accept = accept;
        }

        public override GraphServerServiceMessage Invoke(Reply<SparqlResultsStream> reply)
        {
            // The reply is placed last, after query and accept, as NewSparqlQuery's parameter
            // order requires.
            return GraphServerServiceMessage.NewSparqlQuery(query, accept, reply);
        }
    }

    /// <summary>
    /// Builds the Start message with the captured detail level and start-progress sink, adding the
    /// unit reply that signals completion.
    /// </summary>
    [Serializable]
    internal sealed class StartFlow : FSharpFunc<Reply<Unit>, GraphServerServiceMessage>
    {
        public CodeGraphDetail detail;
        public IProgress<CodeGraphStartProgressInfo> progress;

        [DebuggerNonUserCode]
        internal StartFlow(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress)
        {
            this.detail = detail;
            this.progress = progress;
        }

        public override GraphServerServiceMessage Invoke(Reply<Unit> reply)
        {
            return GraphServerServiceMessage.NewStart(detail, progress, reply);
        }
    }

    /// <summary>
    /// Builds the Stop message with the captured progress sink and the unit reply.
    /// </summary>
    [Serializable]
    internal sealed class StopFlow : FSharpFunc<Reply<Unit>, GraphServerServiceMessage>
    {
        public IProgress<ProgressInfo> progress;

        [DebuggerNonUserCode]
        internal StopFlow(IProgress<ProgressInfo> progress)
        {
            this.progress = progress;
        }

        public override GraphServerServiceMessage Invoke(Reply<Unit> reply)
        {
            return GraphServerServiceMessage.NewStop(progress, reply);
        }
    }

    /// <summary>
    /// Builds the ContextualizeNodes message from the node stream and optional reader stop token.
    /// The reply delivers a channel reader of node paths.
    /// </summary>
    [Serializable]
    internal sealed class ContextualizeNodesFlow : FSharpFunc<Reply<ChannelReader<GraphNodePath>>, GraphServerServiceMessage>
    {
        public DataStream<int> nodeStream;
        public FSharpOption<CancellationToken> readerStopToken;

        [DebuggerNonUserCode]
        internal ContextualizeNodesFlow(DataStream<int> nodeStream, FSharpOption<CancellationToken> readerStopToken)
        {
            this.nodeStream = nodeStream;
            this.readerStopToken = readerStopToken;
        }

        public override GraphServerServiceMessage Invoke(Reply<ChannelReader<GraphNodePath>> reply)
        {
            // Here the reply sits between nodeStream and readerStopToken. In the other streaming
            // builders it comes just before the token, after all request arguments.
            return GraphServerServiceMessage.NewContextualizeNodes(nodeStream, reply, readerStopToken);
        }
    }

    /// <summary>
    /// Builds the FindNodes message for a search from originNode in the given direction, with the
    /// captured detail level, optional limit and optional stop token. The reply yields a reader of
    /// node ids.
    /// </summary>
    [Serializable]
    internal sealed class FindNodesFlow : FSharpFunc<Reply<ChannelReader<int>>, GraphServerServiceMessage>
    {
        public int originNode;
        public FlowDirection direction;
        public CodeGraphDetail detail;
        public FSharpOption<int> limit;
        public FSharpOption<CancellationToken> readerStopToken;

        [DebuggerNonUserCode]
        internal FindNodesFlow(int originNode, FlowDirection direction, CodeGraphDetail detail, FSharpOption<int> limit, FSharpOption<CancellationToken> readerStopToken)
        {
            this.originNode = originNode;
            this.direction = direction;
            this.detail = detail;
            this.limit = limit;
            this.readerStopToken = readerStopToken;
        }

        public override GraphServerServiceMessage Invoke(Reply<ChannelReader<int>> reply)
        {
            return GraphServerServiceMessage.NewFindNodes(originNode, direction, detail, limit, reply, readerStopToken);
        }
    }

    /// <summary>
    /// Same shape as FindNodesFlow but with no detail argument. Its reply yields a reader of
    /// GraphSearchStep values rather than node ids.
    /// </summary>
    [Serializable]
    internal sealed class FindGraphFlow : FSharpFunc<Reply<ChannelReader<GraphSearchStep>>, GraphServerServiceMessage>
    {
        public int originNode;
        public FlowDirection direction;
        public FSharpOption<int> limit;
        public FSharpOption<CancellationToken> readerStopToken;

        [DebuggerNonUserCode]
        internal FindGraphFlow(int originNode, FlowDirection direction, FSharpOption<int> limit, FSharpOption<CancellationToken> readerStopToken)
        {
            this.originNode = originNode;
            this.direction = direction;
            this.limit = limit;
            this.readerStopToken = readerStopToken;
        }

        public override GraphServerServiceMessage Invoke(Reply<ChannelReader<GraphSearchStep>> reply)
        {
            return GraphServerServiceMessage.NewFindGraphAsync(originNode, direction, limit, reply, readerStopToken);
        }
    }

    /// <summary>
    /// Builds the FindImmediateInsightsAsync message. baseObjectSymbol is optional and is passed
    /// through unchanged, as Some or None.
    /// </summary>
    [Serializable]
    internal sealed class FindImmediateInsightsFlow : FSharpFunc<Reply<ImmediateInsights>, GraphServerServiceMessage>
    {
        public FSharpOption<int> baseObjectSymbol;

        [DebuggerNonUserCode]
        internal FindImmediateInsightsFlow(FSharpOption<int> baseObjectSymbol)
        {
            this.baseObjectSymbol = baseObjectSymbol;
        }

        public override GraphServerServiceMessage Invoke(Reply<ImmediateInsights> reply)
        {
            return GraphServerServiceMessage.NewFindImmediateInsightsAsync(baseObjectSymbol, reply);
        }
    }

    /// <summary>
    /// Builds the FindShortestPathAsync message between the two captured nodes at the given detail
    /// level. The reply yields a reader of node ids.
    /// </summary>
    [Serializable]
    internal sealed class FindShortestPathFlow : FSharpFunc<Reply<ChannelReader<int>>, GraphServerServiceMessage>
    {
        public int fromNode;
        public int toNode;
        public CodeGraphDetail detail;
        public FSharpOption<CancellationToken> readerStopToken;

        [DebuggerNonUserCode]
        internal FindShortestPathFlow(int fromNode, int toNode, CodeGraphDetail detail, FSharpOption<CancellationToken> readerStopToken)
        {
            this.fromNode = fromNode;
            this.toNode = toNode;
            this.detail = detail;
            this.readerStopToken = readerStopToken;
        }

        public override GraphServerServiceMessage Invoke(Reply<ChannelReader<int>> reply)
        {
            return GraphServerServiceMessage.NewFindShortestPathAsync(fromNode, toNode, detail, reply, readerStopToken);
        }
    }

    /// <summary>
    /// Builds the FindCommitsAsync message for originNode. The reply yields a reader of ints.
    /// </summary>
    [Serializable]
    internal sealed class FindCommitsFlow : FSharpFunc<Reply<ChannelReader<int>>, GraphServerServiceMessage>
    {
        public int originNode;
        public FSharpOption<CancellationToken> readerStopToken;

        [DebuggerNonUserCode]
        internal FindCommitsFlow(int originNode, FSharpOption<CancellationToken> readerStopToken)
        {
            this.originNode = originNode;
            this.readerStopToken = readerStopToken;
        }

        public override GraphServerServiceMessage Invoke(Reply<ChannelReader<int>> reply)
        {
            return GraphServerServiceMessage.NewFindCommitsAsync(originNode, reply, readerStopToken);
        }
    }

    /// <summary>
    /// Builds the FindRimdAsync message from originNode and table. The reply yields a reader of
    /// RimdingAnalysisResult values.
    /// </summary>
    [Serializable]
    internal sealed class FindRimdFlow : FSharpFunc<Reply<ChannelReader<RimdingAnalysisResult>>, GraphServerServiceMessage>
    {
        public int originNode;
        public int table;
        public FSharpOption<CancellationToken> readerStopToken;

        [DebuggerNonUserCode]
        internal FindRimdFlow(int originNode, int table, FSharpOption<CancellationToken> readerStopToken)
        {
            this.originNode = originNode;
            this.table = table;
            this.readerStopToken = readerStopToken;
        }

        public override GraphServerServiceMessage Invoke(Reply<ChannelReader<RimdingAnalysisResult>> reply)
        {
            return GraphServerServiceMessage.NewFindRimdAsync(originNode, table, reply, readerStopToken);
        }
    }

    /// <summary>
    /// Builds the FindOnPremProcedureUsages message. The only captured value is the optional stop
    /// token, so every request made through it carries no other arguments.
    /// </summary>
    [Serializable]
    internal sealed class FindOnPremProcedureUsagesFlow : FSharpFunc<Reply<ChannelReader<OnPremProcedureUsage>>, GraphServerServiceMessage>
    {
        public FSharpOption<CancellationToken> readerStopToken;

        [DebuggerNonUserCode]
        internal FindOnPremProcedureUsagesFlow(FSharpOption<CancellationToken> readerStopToken)
        {
            this.readerStopToken = readerStopToken;
        }

        public override GraphServerServiceMessage Invoke(Reply<ChannelReader<OnPremProcedureUsage>> reply)
        {
            return GraphServerServiceMessage.NewFindOnPremProcedureUsages(reply, readerStopToken);
        }
    }
}
