/*
 * Holds the pieces the parser agent wires together: closures that let its dataflow blocks call
 * per-message steps with the agent captured, and F# function objects that build the async work for
 * each Parse message. Handling a message opens a verbose trace activity, counts the request, posts
 * it into the agent's buffer block with an empty payload and then checks for cancellation. The
 * activity is disposed once that work ends. One helper turns a failed read into a compilation unit
 * record that carries the exception.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Workspace;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

using Agent = Vallavan.Basis.Agent;

namespace ModuleResolution
{
    internal static partial class ParserAgentOps
    {
        /// <summary>
        /// Builds the record for a message whose read step failed, so the failure still reaches
        /// later stages with its request attached. Its stamp is made only from the request path and
        /// the current time, because no file data was obtained.
        /// </summary>
        internal static CompilationUnitParseMessage<CompilationUnitFile> CreateCompilationUnitMessage<T>(CompilationUnitParseMessage<FSharpResult<T, Exception>> message)
        {
            FileStamp stamp = new FileStamp(message.Request.Path, null, DateTimeOffset.Now, -1L, DateTimeOffset.Now);
            Guid id = message.Request.Id;
            FSharpValueOption<CompilationUnitType> detected = WorkspaceFileExtensions.TryGetCompilationUnitType(message.Request.Path, message.Request.FileProvider.Comparison);
            // A path whose extension gives no unit type falls back to Al, so the record always has
            // a type.
            CompilationUnitType unitType = detected.Tag == FSharpValueOption<CompilationUnitType>.Tags.ValueSome
                ? detected.Item
                : CompilationUnitType.Al;

            FSharpResult<T, Exception> payload = message.Payload;
            // For an Error payload the exception becomes Some, and below it is unwrapped into the
            // Error result the record carries.
            FSharpOption<Exception> error = payload.Tag == FSharpResult<T, Exception>.Tags.Ok
                ? null
                : FSharpOption<Exception>.Some(payload.ErrorValue);

            return new CompilationUnitParseMessage<CompilationUnitFile>(
                new CompilationUnitFile(stamp, id, unitType, FSharpResult<CompilationUnitInfo, Exception>.NewError(OptionModule.GetValue(error))),
                message.Request);
        }

        /// <summary>
        /// Points the agent's shared trace at the Prism activity source when this class is first
        /// used.
        /// </summary>
        static ParserAgentOps()
        {
            CompilationUnitParserAgent.trace = new Trace<CompilationUnitParserAgent>(PrismActivitySources.activitySource);
        }

        /// <summary>
        /// Captures the agent so the synchronous source read can be passed as a delegate that takes
        /// only the message.
        /// </summary>
        internal sealed class SourceFileReadClosure
        {
            public CompilationUnitParserAgent agent;

            internal CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>> Invoke(CompilationUnitParseMessage<Unit> message)
            {
                return ReadSourceFile(agent, message);
            }
        }

        /// <summary>
        /// Captures the agent for the read block. Each buffered request becomes a task that yields
        /// either the source file or the exception from reading it, so the block can run several
        /// reads at once.
        /// </summary>
        internal sealed class ReadSourceFileTaskClosure
        {
            public CompilationUnitParserAgent agent;

            internal Task<CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>>> Invoke(CompilationUnitParseMessage<Unit> message)
            {
                return ReadSourceFileTask(agent, message);
            }
        }

        /// <summary>
        /// Captures the agent for the second block, which turns a read result into a compilation
        /// unit file.
        /// </summary>
        internal sealed class ToCompilationUnitClosure
        {
            public CompilationUnitParserAgent agent;

            internal CompilationUnitParseMessage<CompilationUnitFile> Invoke(CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>> message)
            {
                return ToCompilationUnit(agent, message);
            }
        }

        /// <summary>
        /// Captures the agent for the final action block, which takes each finished unit.
        /// </summary>
        internal sealed class PublishCompilationUnitClosure
        {
            public CompilationUnitParserAgent agent;

            internal void Invoke(CompilationUnitParseMessage<CompilationUnitFile> message)
            {
                PublishCompilationUnit(agent, message);
            }
        }

        /// <summary>
        /// Runs after a request is posted. It only logs a warning when the agent's token source is
        /// cancelled and changes nothing else, so the message still counts as handled.
        /// </summary>
        internal sealed class CancellationCheckFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public CompilationUnitParserAgent agent;

            internal CancellationCheckFunc(CompilationUnitParserAgent agent)
            {
                this.agent = agent;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                if (agent.cts.IsCancellationRequested)
                {
                    agent.logger.Warning<string>("{agent:l} dataflow cancellation requested.", agent.agentDescriptor);
                }

                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed class IngestRequestFunc : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            public CompilationUnitParserAgent agent;
            public CompilationUnitParseRequest request;

            internal IngestRequestFunc(CompilationUnitParserAgent agent, CompilationUnitParseRequest request)
            {
                this.agent = agent;
                this.request = request;
            }

            public override FSharpAsync<Unit> Invoke(Activity activity)
            {
                // Counts every request taken in, including any that the buffer then declines.
                agent.inCount = agent.inCount + 1;

                // The request enters the pipeline with a null Unit payload. Post returns false
                // when the buffer block declines it, for example after dispose has completed it or
                // cancelled its token. The request is then dropped with only a warning.
                if (!DataflowBlock.Post<CompilationUnitParseMessage<Unit>>(agent.bufferBlock, new CompilationUnitParseMessage<Unit>(null, request)))
                {
                    agent.logger.Warning<string>("{agent:l} failed to ingest new parse request.", agent.agentDescriptor);
                }

                // Delay defers the cancellation check until this async runs, so it happens after
                // the post.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new CancellationCheckFunc(agent));
            }
        }

        internal sealed class HandleParseMessageFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public CompilationUnitParserAgent agent;
            public CompilationUnitParserAgentMessage msg;

            internal HandleParseMessageFunc(CompilationUnitParserAgent agent, CompilationUnitParserAgentMessage msg)
            {
                this.agent = agent;
                this.msg = msg;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                CompilationUnitParseRequest request = msg.Item;
                // The activity is bound with Using, so it is disposed when the ingest step and the
                // cancellation check finish, or if they throw.
                Activity activity = CompilationUnitParserAgent.trace.Verbose("HandleMessage.Parse");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new IngestRequestFunc(agent, request));
            }
        }

        internal sealed class FailDirectiveFunc : FSharpFunc<Unit, FSharpAsync<Agent.ErrorDirective>>
        {
            internal FailDirectiveFunc()
            {
            }

            public override FSharpAsync<Agent.ErrorDirective> Invoke(Unit unitVar)
            {
                // Any error while handling a message is answered with Fail; neither the message
                // nor the exception is inspected.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(Agent.ErrorDirective.Fail);
            }

            internal static readonly FailDirectiveFunc Instance = new FailDirectiveFunc();
        }

        internal sealed class EmptyAsyncFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal EmptyAsyncFunc()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Shutdown has no work of its own; the blocks and token source are torn down in
                // the agent's dispose.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }

            internal static readonly EmptyAsyncFunc Instance = new EmptyAsyncFunc();
        }
    }
}
