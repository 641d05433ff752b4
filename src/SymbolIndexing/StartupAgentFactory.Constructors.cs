/*
 * Defines the constructors of the closure classes that make up the startup agent's async workflow.
 * Each constructor only assigns its arguments to the closure's fields and does no other work.
 * Every one takes the agent instance as `@this`. Depending on the closure, it also keeps a
 * message, a reply, an exception, an optional error, an index result, or an async computation that
 * has not run yet. No constructor calls another one, so they can be built in any order.
 */
namespace SymbolIndexing;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

// The constructors of the startup agent's closures: each takes its fields in declaration order.
internal static partial class StartupAgentFactory
{
  internal sealed partial class StartDiscoveryFunction {
    /// <summary>
    /// Keeps the agent and the reply exactly as passed. Neither argument is checked, so a null one
    /// is stored as is.
    /// </summary>
    internal StartDiscoveryFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.reply = reply; }
  }
  internal sealed partial class StartIndexingFunction {
    internal StartIndexingFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartIndexingBindFunction {
    /// <summary>
    /// FSharpAsync is a cold description of work. Assigning it here starts nothing, so no side
    /// effect of `computation` happens until the stored value is run or bound.
    /// </summary>
    internal StartIndexingBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class AwaitDiscoveryFunction {
    internal AwaitDiscoveryFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartupSequenceFunction {
    /// <summary>
    /// Takes the same agent-plus-reply pair as StartDiscoveryFunction, stored the same way.
    /// </summary>
    internal StartupSequenceFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.reply = reply; }
  }
  internal sealed partial class PostInternalStopFunction {
    /// <summary>
    /// Keeps the exception object itself, not a copy or wrapper, so its type, message and stack
    /// trace stay available to the closure.
    /// </summary>
    internal PostInternalStopFunction(Vallavan.Index.WorkspaceStartupAgent @this, System.Exception ex) { this.@this = @this; this.ex = ex; }
  }
  internal sealed partial class StopErrorHandler {
    /// <summary>
    /// `msg` is fixed at construction. The closure keeps referring to the message it was built for,
    /// whatever the agent receives afterwards.
    /// </summary>
    internal StopErrorHandler(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class HandleMessageTryFunction {
    /// <summary>
    /// Three-field form: agent, message and a not-yet-run async, assigned in the order they are
    /// passed.
    /// </summary>
    internal HandleMessageTryFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.msg = msg; this.computation = computation; }
  }
  internal sealed partial class HandleMessageDelayFunction {
    /// <summary>
    /// Stores the message and the reply together, so the closure holds both what was asked and the
    /// reply it was built with.
    /// </summary>
    internal HandleMessageDelayFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.msg = msg; this.reply = reply; }
  }
  internal sealed partial class HandleStartActivityFunction {
    internal HandleStartActivityFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.msg = msg; this.reply = reply; }
  }
  internal sealed partial class FileUpdatedHandler {
    internal FileUpdatedHandler(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class FileTotalHandler {
    internal FileTotalHandler(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class FileTallyBindFunction {
    /// <summary>
    /// Unlike the Unit-valued bind closures, this one stores an async whose result is a `uint`.
    /// Storing it does not start the count.
    /// </summary>
    internal FileTallyBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<uint> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class FileTallyFunction {
    internal FileTallyFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class PostCompleteFunction {
    internal PostCompleteFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class CompletionBindFunction {
    /// <summary>
    /// The stored async yields a ResetRef of WorkspaceSymbolIndex. Only the pending computation is
    /// kept here, not a finished index.
    /// </summary>
    internal CompletionBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex>> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class FinishIndexingFunction {
    internal FinishIndexingFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class FinishIndexingBindFunction {
    internal FinishIndexingBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class WorkspaceCompletionFunction {
    internal WorkspaceCompletionFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class WorkspaceCompletionBindFunction {
    internal WorkspaceCompletionBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class AwaitFirstTaskFunction {
    internal AwaitFirstTaskFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class AwaitFirstTaskBindFunction {
    /// <summary>
    /// The stored async produces a Task when run. The constructor neither runs the async nor
    /// creates or awaits any Task.
    /// </summary>
    internal AwaitFirstTaskBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<System.Threading.Tasks.Task> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class WhenAnyCompletionFunction {
    internal WhenAnyCompletionFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class WhenAnyBindFunction {
    internal WhenAnyBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class StartWorkspaceFunction {
    internal StartWorkspaceFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartWorkspaceBindFunction {
    /// <summary>
    /// The computation is nested: an async whose result is another async of Unit. The inner async
    /// does not exist until the outer one is run, and the constructor runs neither.
    /// </summary>
    internal StartWorkspaceBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<FSharpAsync<Microsoft.FSharp.Core.Unit>> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class StartChildFunction {
    internal StartChildFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartSymbolsBindFunction {
    internal StartSymbolsBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class SymbolsStartFunction {
    internal SymbolsStartFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class DisposeUsingFunction {
    internal DisposeUsingFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class SubscribeBindFunction {
    /// <summary>
    /// The stored async produces an IDisposable when run. Since it is not run here, no disposable
    /// is created or owned at construction.
    /// </summary>
    internal SubscribeBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<System.IDisposable> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class SubscribeFileUpdatesFunction {
    internal SubscribeFileUpdatesFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class LogAndStopHandler {
    internal LogAndStopHandler(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class TryWithStopFunction {
    /// <summary>
    /// Same shape as HandleMessageTryFunction: agent, message, then the pending async.
    /// </summary>
    internal TryWithStopFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.msg = msg; this.computation = computation; }
  }
  internal sealed partial class StopDelayFunction {
    internal StopDelayFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class StartIndexingActivityFunction {
    internal StartIndexingActivityFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class SetCompletionFunction {
    /// <summary>
    /// `result` is an already produced ResetRef value stored directly, unlike
    /// CompletionBindFunction, which holds the async that would produce one.
    /// </summary>
    internal SetCompletionFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex> result) { this.@this = @this; this.result = result; }
  }
  internal sealed partial class LogErrorHandler {
    internal LogErrorHandler(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class TryWithErrorFunction {
    internal TryWithErrorFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.msg = msg; this.computation = computation; }
  }
  internal sealed partial class CompleteWithResultFunction {
    /// <summary>
    /// Combines the message with an already produced ResetRef result; both are stored without
    /// checks.
    /// </summary>
    internal CompleteWithResultFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex> result) { this.@this = @this; this.msg = msg; this.result = result; }
  }
  internal sealed partial class CompletionOutcomeFunction {
    /// <summary>
    /// In F#, `FSharpOption.None` is represented as null. A null `errorOpt` is therefore a valid
    /// "no error" value, not a missing argument.
    /// </summary>
    internal CompletionOutcomeFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpOption<System.Exception> errorOpt) { this.@this = @this; this.errorOpt = errorOpt; }
  }
  internal sealed partial class LogErrorOptionHandler {
    internal LogErrorOptionHandler(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class TryWithStopBindFunction {
    internal TryWithStopBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.msg = msg; this.computation = computation; }
  }
  internal sealed partial class InternalStopActivityFunction {
    /// <summary>
    /// As with CompletionOutcomeFunction, a null `errorOpt` here means None.
    /// </summary>
    internal InternalStopActivityFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, FSharpOption<System.Exception> errorOpt) { this.@this = @this; this.msg = msg; this.errorOpt = errorOpt; }
  }
  internal sealed partial class ReplyCancelFunction {
    internal ReplyCancelFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.reply = reply; }
  }
  internal sealed partial class TrySetExceptionHandler {
    internal TrySetExceptionHandler(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class TryWithCancelFunction {
    /// <summary>
    /// Agent, message and pending async, in that order. The async is kept cold until the closure
    /// uses it.
    /// </summary>
    internal TryWithCancelFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.msg = msg; this.computation = computation; }
  }
  internal sealed partial class StopActivityFunction {
    /// <summary>
    /// Keeps the message and the reply together with the agent; the reply is not answered or
    /// checked here.
    /// </summary>
    internal StopActivityFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.msg = msg; this.reply = reply; }
  }
  internal sealed partial class HandleMessageFunction {
    internal HandleMessageFunction(Vallavan.Index.WorkspaceStartupAgent @this, Vallavan.Index.WorkspaceStartupAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class StartIfInitialFunction {
    internal StartIfInitialFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartIfInitialBindFunction {
    internal StartIfInitialBindFunction(Vallavan.Index.WorkspaceStartupAgent @this, FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class PublishStartedFunction {
    internal PublishStartedFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartAsyncActivityFunction {
    internal StartAsyncActivityFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StopAsyncFunction {
    internal StopAsyncFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StopAgentFunction {
    internal StopAgentFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
  internal sealed partial class CompleteAsyncFunction {
    /// <summary>
    /// The last closure again holds only the agent, like the other single-field constructors.
    /// </summary>
    internal CompleteAsyncFunction(Vallavan.Index.WorkspaceStartupAgent @this) { this.@this = @this; }
  }
}
