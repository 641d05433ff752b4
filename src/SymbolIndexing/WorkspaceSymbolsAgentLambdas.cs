/*
 * Runs the message handling and start-up of an agent that builds a workspace symbol index.
 * MessageDispatcher checks each message against the agent's state, then runs the matching handler
 * inside a traced Activity. Start marks the agent Started and answers the reply. A file total sets
 * the progress total. Each file update adds the file to the index builder and adjusts the object
 * count. Completion turns the builder into an immutable index and completes the agent's completion
 * object. The handlers share the agent's state, progress, indexBuilderRef, objectCount and
 * completion fields, and errors are caught by handlers that either reply, fault completion or stop
 * the agent.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.ALParser.Common;
using Vallavan.Index;
using Vallavan.Workspace;
using Agent = Vallavan.Basis.Agent;
using StateMachineData = IcedTasks.TaskBase.TaskBaseStateMachineData<Microsoft.FSharp.Core.Unit, System.Runtime.CompilerServices.AsyncValueTaskMethodBuilder>;

namespace SymbolIndexing;

internal static partial class WorkspaceSymbolsAgentLambdas {
  /// <summary>
  /// Sets up the shared trace that MessageDispatcher and StartAsyncHandler use to open Activities,
  /// and resets lastId; StaticInitState is moved on around these assignments.
  /// </summary>
  static WorkspaceSymbolsAgentLambdas() {
    WorkspaceSymbolsAgent.trace = new Trace<WorkspaceSymbolsAgent>(PrismActivitySources.activitySource);
    WorkspaceSymbolsAgent.StaticInitState = 2;
    WorkspaceSymbolsAgent.lastId = 0;
    WorkspaceSymbolsAgent.StaticInitState = 3;
  }

  internal sealed partial class StartedContinuation : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public Agent.Reply<Unit> reply;

    /// <summary>
    /// The state is set to Started before reply.Ok is called, so by the time the sender of Start
    /// resumes, the agent already reports Started to later CanProcess checks.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      this.@this.state = WorkspaceSymbolsAgentState.Started;
      this.@this.options.Logger.Information<string>("{agent:l} started.", this.@this.agentDescriptor);
      reply.Ok(null);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Sends an exception raised while handling Start to the caller's reply instead of letting it
  /// reach the agent loop; returning Some(Zero) tells TryWith the exception is handled and the
  /// computation ends with unit.
  /// </summary>
  internal sealed class FailReplyHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>> {
    public Agent.Reply<Unit> reply;

    internal FailReplyHandler(Agent.Reply<Unit> reply) {
      this.reply = reply;
    }

    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x) {
      reply.Fail(x);
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  /// <summary>
  /// Runs the Start computation under TryWith, with FailReplyHandler as the handler, so a throwing
  /// body fails the reply.
  /// </summary>
  internal sealed class TryWithActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public Agent.Reply<Unit> reply;

    public FSharpAsync<Unit> computation;

    internal TryWithActivation(Agent.Reply<Unit> reply, FSharpAsync<Unit> computation) {
      this.reply = reply;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new FailReplyHandler(reply));
    }
  }

  internal sealed partial class StartMessageHandler : FSharpFunc<Activity, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public Agent.Reply<Unit> reply;

    /// <summary>
    /// The body is wrapped in Delay so StartedContinuation runs only when TryWith executes it,
    /// which brings its exceptions under FailReplyHandler.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity _arg1) {
      FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new StartedContinuation(this.@this, reply));
      return AsyncPrimitives.MakeAsync<Unit>(new TryWithActivation(reply, computation));
    }
  }

  internal sealed partial class FileTotalHandler : FSharpFunc<Activity, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public uint total;

    /// <summary>
    /// Stores the total as ValueSome and also gives it to progress. The value is not checked, so a
    /// total of zero is accepted as it is.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity _arg3) {
      this.@this.fileTally = FSharpValueOption<uint>.NewValueSome(total);
      this.@this.progress = this.@this.progress.WithTotal(total);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  internal sealed partial class ResolutionPhaseSetter {
    public WorkspaceSymbolsAgent @this;

    /// <summary>
    /// Each phase that ToImmutable reports is turned into a Resolve state, so the agent's state
    /// follows the resolution phases in order.
    /// </summary>
    internal void Invoke(WorkspaceSymbolIndexResolutionPhase phase) {
      this.@this.state = WorkspaceSymbolsAgentState.NewResolve(phase);
    }
  }

  /// <summary>
  /// Overrides OnReport to call the handler directly on the reporting thread, instead of posting to
  /// a captured SynchronizationContext as Progress&lt;T&gt; does by default. As a result, every
  /// phase update lands before ToImmutable returns.
  /// </summary>
  private sealed class SynchronousPhaseProgress : Progress<WorkspaceSymbolIndexResolutionPhase> {
    private readonly Action<WorkspaceSymbolIndexResolutionPhase> handler;

    internal SynchronousPhaseProgress(Action<WorkspaceSymbolIndexResolutionPhase> handler) {
      this.handler = handler;
    }

    protected override void OnReport(WorkspaceSymbolIndexResolutionPhase value) {
      handler(value);
    }
  }

  internal sealed partial class BuildIndexAndComplete : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    /// <summary>
    /// Order matters here: the immutable index is built first, then the builder is reset, the state
    /// is set to Stopped and completion is given the index. If ToImmutable throws, none of the
    /// later steps run and MessageTryWith's handler gets the exception.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      Progress<WorkspaceSymbolIndexResolutionPhase> progressReport = new SynchronousPhaseProgress(new ResolutionPhaseSetter(this.@this).Invoke);
      ResetRef<WorkspaceSymbolIndex> indexRef = ResetRef<WorkspaceSymbolIndex>.Of(this.@this.indexBuilderRef.Value.ToImmutable(progressReport));
      this.@this.indexBuilderRef.Reset();
      this.@this.state = WorkspaceSymbolsAgentState.Stopped;
      this.@this.completion.SetResult(indexRef);
      this.@this.options.Logger.Information<string>("{agent:l} stopped (completed).", this.@this.agentDescriptor);
      indexRef.Value.LogStatistics();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  internal sealed partial class MessageErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceSymbolsAgentMessage msg;

    /// <summary>
    /// Logs the failure through the message's own descriptor and faults completion. Returning
    /// Some(Zero) keeps the agent loop running, and the agent's state is left as it was.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex) {
      msg.Descriptor.LogErrorTo(this.@this.options.Logger, this.@this.agentDescriptor, ex);
      this.@this.completion.SetException(ex);
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  internal sealed partial class MessageTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceSymbolsAgentMessage msg;

    public FSharpAsync<Unit> computation;

    /// <summary>
    /// Guards the FileUpdatesCompleted computation, so a failing index build faults completion
    /// instead of escaping the handler.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new MessageErrorHandler(this.@this, msg));
    }
  }

  internal sealed partial class FileUpdatesCompletedHandler : FSharpFunc<Activity, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceSymbolsAgentMessage msg;

    /// <summary>
    /// Delay defers BuildIndexAndComplete until TryWith runs it, so exceptions thrown while
    /// building the index reach MessageErrorHandler.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity _arg4) {
      FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BuildIndexAndComplete(this.@this));
      return AsyncPrimitives.MakeAsync<Unit>(new MessageTryWith(this.@this, msg, computation));
    }
  }

  /// <summary>
  /// Completes an async activation with the unit value; a single shared instance is reused.
  /// </summary>
  internal sealed class SuccessUnitReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    internal SuccessUnitReturn() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }

    internal static readonly SuccessUnitReturn Instance = new SuccessUnitReturn();
  }

  /// <summary>
  /// Continuation that ignores its unit input and yields a computation completing with unit.
  /// </summary>
  internal sealed class UnitAsyncReturn : FSharpFunc<Unit, FSharpAsync<Unit>> {
    internal UnitAsyncReturn() {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg7) {
      return AsyncPrimitives.MakeAsync<Unit>(SuccessUnitReturn.Instance);
    }

    internal static readonly UnitAsyncReturn Instance = new UnitAsyncReturn();
  }

  /// <summary>
  /// Awaits the given computation and then finishes with unit via UnitAsyncReturn; this is how the
  /// builder's AddAsync task is awaited inside AddFileAsync.
  /// </summary>
  internal sealed class AwaitBinder : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation;

    internal AwaitBinder(FSharpAsync<Unit> computation) {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, UnitAsyncReturn.Instance);
    }
  }

  internal sealed partial class AddFileAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceFile workspaceFile;

    /// <summary>
    /// Progress is incremented before the add, so a file whose parse error is logged and skipped
    /// still counts as processed.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      this.@this.progress = this.@this.progress.Increment;
      // The builder's task is turned into an async computation; its failure surfaces inside
      // AddFileTryWith, where ParseErrorHandler sees it.
      FSharpAsync<Unit> computation = FSharpAsync.AwaitTask(this.@this.indexBuilderRef.Value.AddAsync(workspaceFile));
      return AsyncPrimitives.MakeAsync<Unit>(new AwaitBinder(computation));
    }
  }

  internal sealed partial class ParseErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceFile workspaceFile;

    /// <summary>
    /// Only an AlParseException carrying exactly one parse error is logged as a warning and
    /// swallowed. With zero or two errors, or any other exception, it is rethrown with its original
    /// stack through ExceptionDispatchInfo and reaches FileUpdateErrorHandler; the null assignment
    /// after Throw never runs.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x) {
      FSharpAsync<Unit> result;
      if (x is AlParseException parseException && parseException.ParseErrors.Length == 1) {
        IParseError error = parseException.ParseErrors.Head;
        int pos = error.Position();
        // The long message is built only when Verbose logging is on; otherwise the short message
        // is logged.
        string message = this.@this.options.Logger.IsEnabled(LogEventLevel.Verbose) ? error.LongMessage("Compilation unit error.") : error.ShortMessage();
        this.@this.options.Logger.Warning(
          parseException,
          "{agent:l} experienced error in compilation unit {fileUri}: {message}\n\nPosition = {pos}",
          this.@this.agentDescriptor, WorkspaceFileExtensions.Document(workspaceFile).Path.FileUri, message, pos);
        result = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else {
        ExceptionDispatchInfo.Capture(x).Throw();
        result = null;
      }
      return FSharpOption<FSharpAsync<Unit>>.Some(result);
    }
  }

  internal sealed partial class AddFileTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceFile workspaceFile;

    public FSharpAsync<Unit> computation;

    /// <summary>
    /// Scopes ParseErrorHandler to the add step alone, so a swallowed parse error lets the object
    /// count update that follows still run.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ParseErrorHandler(this.@this, workspaceFile));
    }
  }

  internal sealed partial class ObjectCountUpdater : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public int count1;

    /// <summary>
    /// Adds the change in the builder's object count since the snapshot taken before the add. For
    /// example, with count1 = 120 and the builder now at 135, objectCount rises by 15. The delta
    /// can be negative if the builder holds fewer objects after the update.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      int num1 = this.@this.indexBuilderRef.Value.ObjectCount;
      int num2 = num1 - count1;
      this.@this.objectCount = this.@this.objectCount + num2;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Continuation that ignores its unit input and returns the stored computation;
  /// SequenceComputation uses it to run a second step after the first.
  /// </summary>
  internal sealed class ComputationReturner : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal ComputationReturner(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0) {
      return computation2;
    }
  }

  internal sealed class SequenceComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;

    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal SequenceComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    /// <summary>
    /// Runs computation1 and, once it completes, the computation returned by part2; if computation1
    /// fails, part2 is never invoked.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
    }
  }

  internal sealed partial class FileUpdatedComputation : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceFile workspaceFile;

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // The object count is captured before the add so that ObjectCountUpdater can compute the
      // difference afterwards.
      int count1 = this.@this.indexBuilderRef.Value.ObjectCount;
      FSharpAsync<Unit> addFile = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AddFileAsync(this.@this, workspaceFile));
      FSharpAsync<Unit> computation = AsyncPrimitives.MakeAsync<Unit>(new AddFileTryWith(this.@this, workspaceFile, addFile));
      FSharpAsync<Unit> countUpdate = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ObjectCountUpdater(this.@this, count1));
      FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ComputationReturner(countUpdate);
      // Runs the guarded add first and then the count update. An exception rethrown by
      // ParseErrorHandler skips the count update and goes to FileUpdateErrorHandler.
      return AsyncPrimitives.MakeAsync<Unit>(new SequenceComputation(computation, part2));
    }
  }

  internal sealed partial class CriticalErrorWriter : FSharpFunc<ILogWriter, Unit> {
    public WorkspaceSymbolsAgent @this;

    /// <summary>
    /// Builds the log text with the agent descriptor as a structured variable; returning null is
    /// the unit result.
    /// </summary>
    public override Unit Invoke(ILogWriter writer) {
      writer.Var("agent:l", this.@this.agentDescriptor);
      writer.Text(" experienced critical file error.");
      return null;
    }
  }

  internal sealed partial class FileUpdateErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceFile workspaceFile;

    public Activity handleFileUpdatedSpan;

    /// <summary>
    /// Any file-update failure that gets past ParseErrorHandler marks the span as errored, stops
    /// the agent and faults completion. Afterwards the state is Stopped, so later messages go
    /// through CanProcess against that state.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex) {
      OTelExtensions.SetError(handleFileUpdatedSpan, ex);
      this.@this.state = WorkspaceSymbolsAgentState.Stopped;
      this.@this.completion.SetException(ex);
      FSharpAsync<Unit> result;
      // A SymbolIndexingException is logged as a critical error without the file name; every other
      // exception is logged together with the file's name.
      if (ex is SymbolIndexingException symbolIndexingException) {
        SerilogExtensions.Write(this.@this.options.Logger, LogEventLevel.Error, symbolIndexingException, new CriticalErrorWriter(this.@this));
        result = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else {
        ILoggerExtensions.Error(this.@this.options.Logger, ex, "{agent:l} experienced error processing file {file}.", new object[] { this.@this.agentDescriptor, WorkspaceFileExtensions.Document(workspaceFile).Path.Name });
        result = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      return FSharpOption<FSharpAsync<Unit>>.Some(result);
    }
  }

  internal sealed partial class FileUpdateTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceFile workspaceFile;

    public Activity handleFileUpdatedSpan;

    public FSharpAsync<Unit> computation;

    /// <summary>
    /// Guards the whole file-update sequence, including the parse-error handling, with
    /// FileUpdateErrorHandler.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new FileUpdateErrorHandler(this.@this, workspaceFile, handleFileUpdatedSpan));
    }
  }

  internal sealed partial class FileUpdatedHandler : FSharpFunc<Activity, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceFile workspaceFile;

    /// <summary>
    /// The Activity from the dispatcher is passed down so that FileUpdateErrorHandler can mark it
    /// as failed.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity handleFileUpdatedSpan) {
      FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new FileUpdatedComputation(this.@this, workspaceFile));
      return AsyncPrimitives.MakeAsync<Unit>(new FileUpdateTryWith(this.@this, workspaceFile, handleFileUpdatedSpan, computation));
    }
  }

  internal sealed partial class MessageDispatcher : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public WorkspaceSymbolsAgentMessage msg;

    /// <summary>
    /// Messages that the current state cannot process are answered as dropped, logged, and then
    /// skipped with no other effect.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      if (!this.@this.state.CanProcess(msg)) {
        msg.ReplyDroppedMessage();
        msg.Descriptor.LogTo(this.@this.options.Logger, this.@this.agentDescriptor, false);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      // Tags 1, 2 and 3 select the file total, file updated and updates completed cases; any other
      // tag falls to the default. Each handler runs under Using, so its Activity is disposed when
      // the handler's async completes or fails.
      switch (msg.Tag) {
        case 1: {
          uint total = ((WorkspaceSymbolsAgentMessage.HandleFileTotal)msg).Item;
          Activity activity = WorkspaceSymbolsAgent.trace.Debug("HandleMessage.HandleFileTotal");
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new FileTotalHandler(this.@this, total));
        }

        case 2: {
          WorkspaceFile workspaceFile = ((WorkspaceSymbolsAgentMessage.HandleFileUpdated)msg).Item;
          // File updates are traced at Verbose level, while the other message kinds are traced at
          // Debug.
          Activity activity = WorkspaceSymbolsAgent.trace.Verbose("HandleMessage.FileUpdated");
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new FileUpdatedHandler(this.@this, workspaceFile));
        }

        case 3: {
          Activity activity = WorkspaceSymbolsAgent.trace.Debug("HandleMessage.FileUpdatesCompleted");
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new FileUpdatesCompletedHandler(this.@this, msg));
        }

        // Every tag other than 1 to 3 is treated as Start; the cast throws InvalidCastException if
        // msg is a different case.
        default: {
          Agent.Reply<Unit> reply = ((WorkspaceSymbolsAgentMessage.Start)msg).Item;
          Activity activity = WorkspaceSymbolsAgent.trace.Debug("HandleMessage.Start");
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new StartMessageHandler(this.@this, reply));
        }
      }
    }
  }

  /// <summary>
  /// Completes an activation with the stored ErrorDirective value.
  /// </summary>
  internal sealed class ErrorDirectiveSuccess : FSharpFunc<AsyncActivation<Agent.ErrorDirective>, AsyncReturn> {
    public Agent.ErrorDirective value;

    internal ErrorDirectiveSuccess(Agent.ErrorDirective value) {
      this.value = value;
    }

    public override AsyncReturn Invoke(AsyncActivation<Agent.ErrorDirective> ctxt) {
      return AsyncActivation<Agent.ErrorDirective>.Success(ctxt, value);
    }
  }

  /// <summary>
  /// Produces an async computation yielding ErrorDirective.Fail; a single shared instance is
  /// reused.
  /// </summary>
  internal sealed class FailDirectiveComputation : FSharpFunc<Unit, FSharpAsync<Agent.ErrorDirective>> {
    internal FailDirectiveComputation() {
    }

    public override FSharpAsync<Agent.ErrorDirective> Invoke(Unit unitVar) {
      Agent.ErrorDirective directive = Agent.ErrorDirective.Fail;
      return AsyncPrimitives.MakeAsync<Agent.ErrorDirective>(new ErrorDirectiveSuccess(directive));
    }

    internal static readonly FailDirectiveComputation Instance = new FailDirectiveComputation();
  }

  /// <summary>
  /// Returns an empty async computation; a single shared instance is reused.
  /// </summary>
  internal sealed class ZeroComputation : FSharpFunc<Unit, FSharpAsync<Unit>> {
    internal ZeroComputation() {
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    internal static readonly ZeroComputation Instance = new ZeroComputation();
  }

  /// <summary>
  /// Resumable state machine whose single MoveNext cancels completion, resets the index builder and
  /// marks the agent Stopped, all without awaiting.
  /// </summary>
  internal struct StoppedStateMachine : IAsyncStateMachine, IResumableStateMachine<StateMachineData> {
    public StateMachineData Data;

    public int ResumptionPoint;

    public WorkspaceSymbolsAgent @this;

    /// <summary>
    /// The steps run in one synchronous pass; an exception from any of them skips the rest and
    /// faults the method builder instead of propagating.
    /// </summary>
    public void MoveNext() {
      Exception exception = null;
      try {
        this.@this.completion.TrySetCanceled();
        this.@this.indexBuilderRef.Reset();
        this.@this.state = WorkspaceSymbolsAgentState.Stopped;
        Data.MethodBuilder.SetResult();
      }
      catch (Exception ex) {
        exception = ex;
      }

      if (exception != null) {
        Data.MethodBuilder.SetException(exception);
      }
    }

    public void SetStateMachine(IAsyncStateMachine stateMachine) {
      Data.MethodBuilder.SetStateMachine(stateMachine);
    }

    int IResumableStateMachine<StateMachineData>.ResumptionPoint => ResumptionPoint;

    StateMachineData IResumableStateMachine<StateMachineData>.Data {
      get => Data;
      set => Data = value;
    }
  }

  /// <summary>
  /// Wraps the reply channel that PostAndAsyncReply supplies into a Start message.
  /// </summary>
  internal sealed class StartMessageFactory : FSharpFunc<Agent.Reply<Unit>, WorkspaceSymbolsAgentMessage> {
    internal StartMessageFactory() {
    }

    public override WorkspaceSymbolsAgentMessage Invoke(Agent.Reply<Unit> item) {
      return WorkspaceSymbolsAgentMessage.NewStart(item);
    }

    internal static readonly StartMessageFactory Instance = new StartMessageFactory();
  }

  /// <summary>
  /// Completes an activation with unit; used after the Start reply has been awaited.
  /// </summary>
  internal sealed class SuccessNoOpReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    internal SuccessNoOpReturn() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }

    internal static readonly SuccessNoOpReturn Instance = new SuccessNoOpReturn();
  }

  internal sealed class SuccessNoOpAsync : FSharpFunc<Unit, FSharpAsync<Unit>> {
    internal SuccessNoOpAsync() {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg12) {
      return AsyncPrimitives.MakeAsync<Unit>(SuccessNoOpReturn.Instance);
    }

    internal static readonly SuccessNoOpAsync Instance = new SuccessNoOpAsync();
  }

  /// <summary>
  /// Awaits the Start reply computation and discards its unit result.
  /// </summary>
  internal sealed class NoOpAwaiter : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation;

    internal NoOpAwaiter(FSharpAsync<Unit> computation) {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, SuccessNoOpAsync.Instance);
    }
  }

  internal sealed partial class StartIfInitial : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    /// <summary>
    /// The state is compared to Initial with F# structural equality. Start is posted and its reply
    /// awaited only when they are equal; in any other state the call completes without posting.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg11) {
      WorkspaceSymbolsAgentState current = this.@this.state;
      WorkspaceSymbolsAgentState initial = WorkspaceSymbolsAgentState.Initial;
      if (current.Equals(initial, LanguagePrimitives.GenericEqualityComparer)) {
        FSharpAsync<Unit> reply = this.@this.PostAndAsyncReply<Unit>(StartMessageFactory.Instance, Agent.AgentCancellation.AmbientPostToken);
        return AsyncPrimitives.MakeAsync<Unit>(new NoOpAwaiter(reply));
      }
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  internal sealed partial class StartBinder : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public WorkspaceSymbolsAgent @this;

    public FSharpAsync<Unit> computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // StartIfInitial runs only after the reactor's Started computation completes, so the state
      // is read after that notification.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new StartIfInitial(this.@this));
    }
  }

  internal sealed partial class StartOperationHandler : FSharpFunc<Activity, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public override FSharpAsync<Unit> Invoke(Activity _arg10) {
      // The reactor is notified of the Started operation first, and the Start message is
      // considered only after that.
      FSharpAsync<Unit> bind = this.@this.options.Reactor.Invoke(Operation<PrismEvent>.NewStarted(PrismEvent.SymbolIndexBuilderAgent));
      return AsyncPrimitives.MakeAsync<Unit>(new StartBinder(this.@this, bind));
    }
  }

  internal sealed partial class StartAsyncHandler : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public WorkspaceSymbolsAgent @this;

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // usage.Guard runs when the delayed async starts, before the StartAsync Activity is opened.
      this.@this.usage.Guard(FSharpOption<string>.Some(this.@this.agentDescriptor));
      Activity activity = WorkspaceSymbolsAgent.trace.Info("StartAsync");
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new StartOperationHandler(this.@this));
    }
  }

  /// <summary>
  /// Returns an empty async computation; a single shared instance is reused.
  /// </summary>
  internal sealed class NoopComputation : FSharpFunc<Unit, FSharpAsync<Unit>> {
    internal NoopComputation() {
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    internal static readonly NoopComputation Instance = new NoopComputation();
  }
}
