/*
 * Defines the constructors of the closure classes used by the symbols agent. Each one assigns its
 * arguments to fields and does nothing else. Every constructor takes the symbols agent as `@this`.
 * Some also keep a reply, a message, a workspace file, a file total, a count, a tracing Activity
 * or an async computation that has not been started. Nothing is validated, so whatever is passed,
 * null included, is stored as given.
 */
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Workspace;
using Agent = Vallavan.Basis.Agent;

namespace SymbolIndexing;

// The constructors of the symbols agent's closures: each takes its fields in declaration order.
internal static partial class WorkspaceSymbolsAgentLambdas {
  internal sealed partial class StartedContinuation {
    /// <summary>
    /// Stores the agent and reply unchanged; the reply is neither answered nor checked here.
    /// </summary>
    internal StartedContinuation(WorkspaceSymbolsAgent @this, Agent.Reply<Unit> reply) { this.@this = @this; this.reply = reply; }
  }
  internal sealed partial class StartMessageHandler {
    internal StartMessageHandler(WorkspaceSymbolsAgent @this, Agent.Reply<Unit> reply) { this.@this = @this; this.reply = reply; }
  }
  internal sealed partial class FileTotalHandler {
    /// <summary>
    /// `total` is a `uint` copied by value. Later changes to the caller's variable do not reach the
    /// closure.
    /// </summary>
    internal FileTotalHandler(WorkspaceSymbolsAgent @this, uint total) { this.@this = @this; this.total = total; }
  }
  internal sealed partial class ResolutionPhaseSetter {
    internal ResolutionPhaseSetter(WorkspaceSymbolsAgent @this) { this.@this = @this; }
  }
  internal sealed partial class BuildIndexAndComplete {
    internal BuildIndexAndComplete(WorkspaceSymbolsAgent @this) { this.@this = @this; }
  }
  internal sealed partial class MessageErrorHandler {
    internal MessageErrorHandler(WorkspaceSymbolsAgent @this, WorkspaceSymbolsAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class MessageTryWith {
    internal MessageTryWith(WorkspaceSymbolsAgent @this, WorkspaceSymbolsAgentMessage msg, FSharpAsync<Unit> computation) { this.@this = @this; this.msg = msg; this.computation = computation; }
  }
  internal sealed partial class FileUpdatesCompletedHandler {
    internal FileUpdatesCompletedHandler(WorkspaceSymbolsAgent @this, WorkspaceSymbolsAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class AddFileAsync {
    /// <summary>
    /// Captures the file the closure was created for. Each closure therefore stays bound to one
    /// WorkspaceFile, even when several are built in a row.
    /// </summary>
    internal AddFileAsync(WorkspaceSymbolsAgent @this, WorkspaceFile workspaceFile) { this.@this = @this; this.workspaceFile = workspaceFile; }
  }
  internal sealed partial class ParseErrorHandler {
    internal ParseErrorHandler(WorkspaceSymbolsAgent @this, WorkspaceFile workspaceFile) { this.@this = @this; this.workspaceFile = workspaceFile; }
  }
  internal sealed partial class AddFileTryWith {
    internal AddFileTryWith(WorkspaceSymbolsAgent @this, WorkspaceFile workspaceFile, FSharpAsync<Unit> computation) { this.@this = @this; this.workspaceFile = workspaceFile; this.computation = computation; }
  }
  internal sealed partial class ObjectCountUpdater {
    /// <summary>
    /// `count1` is an `int` copied by value at construction.
    /// </summary>
    internal ObjectCountUpdater(WorkspaceSymbolsAgent @this, int count1) { this.@this = @this; this.count1 = count1; }
  }
  internal sealed partial class FileUpdatedComputation {
    internal FileUpdatedComputation(WorkspaceSymbolsAgent @this, WorkspaceFile workspaceFile) { this.@this = @this; this.workspaceFile = workspaceFile; }
  }
  internal sealed partial class CriticalErrorWriter {
    internal CriticalErrorWriter(WorkspaceSymbolsAgent @this) { this.@this = @this; }
  }
  internal sealed partial class FileUpdateErrorHandler {
    /// <summary>
    /// Keeps the Activity object itself. The constructor neither starts nor stops it, so its
    /// lifetime is left to whoever created it and to the closure's code.
    /// </summary>
    internal FileUpdateErrorHandler(WorkspaceSymbolsAgent @this, WorkspaceFile workspaceFile, Activity handleFileUpdatedSpan) { this.@this = @this; this.workspaceFile = workspaceFile; this.handleFileUpdatedSpan = handleFileUpdatedSpan; }
  }
  internal sealed partial class FileUpdateTryWith {
    /// <summary>
    /// Same fields as FileUpdateErrorHandler plus a cold async computation, which does not run on
    /// construction.
    /// </summary>
    internal FileUpdateTryWith(WorkspaceSymbolsAgent @this, WorkspaceFile workspaceFile, Activity handleFileUpdatedSpan, FSharpAsync<Unit> computation) { this.@this = @this; this.workspaceFile = workspaceFile; this.handleFileUpdatedSpan = handleFileUpdatedSpan; this.computation = computation; }
  }
  internal sealed partial class FileUpdatedHandler {
    internal FileUpdatedHandler(WorkspaceSymbolsAgent @this, WorkspaceFile workspaceFile) { this.@this = @this; this.workspaceFile = workspaceFile; }
  }
  internal sealed partial class MessageDispatcher {
    internal MessageDispatcher(WorkspaceSymbolsAgent @this, WorkspaceSymbolsAgentMessage msg) { this.@this = @this; this.msg = msg; }
  }
  internal sealed partial class StartIfInitial {
    internal StartIfInitial(WorkspaceSymbolsAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartBinder {
    /// <summary>
    /// Stores the async without starting it; its work happens only when the closure runs or binds
    /// it.
    /// </summary>
    internal StartBinder(WorkspaceSymbolsAgent @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }
  }
  internal sealed partial class StartOperationHandler {
    internal StartOperationHandler(WorkspaceSymbolsAgent @this) { this.@this = @this; }
  }
  internal sealed partial class StartAsyncHandler {
    internal StartAsyncHandler(WorkspaceSymbolsAgent @this) { this.@this = @this; }
  }
}
