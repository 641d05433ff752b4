/*
 * Exposes one source module to the workspace as a process to start and complete, a file scope, a
 * module and a channel message protocol. Each entry point that does work only wraps a workflow
 * object from WorkspaceAgentWorkflows in a delayed F# async, so nothing runs until that async is
 * started. The workflows are handed the agent itself, while the interface properties here only
 * read its fields. Parse results are posted to the channel and come back through OnMessageAsync.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ModuleResolution;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Workspace;

/// <summary>
/// The agent of a module in source: the .al files below its app.json, each sent to the parser,
/// and its translation files. Its logic is in WorkspaceAgentWorkflows.
/// </summary>
[Serializable]
[Resource(ResourceOptions.Workspace)]
public sealed class WorkspaceSourceModuleAgent
  : ChannelAgent<WorkspaceSourceModuleAgentMessage>
  , IWorkspaceModuleAgent
  , IProcessAgent<Unit>
  , IWorkspaceFileScope
  , IAgentProtocol<WorkspaceSourceModuleAgentMessage>
{
  internal static Trace<WorkspaceSourceModuleAgent> trace;

  internal static int StaticInitState;

  // The workflows' own static constructor never runs (only their nested classes are used), so the
  // trace and the tally their guards check are set here.
  static WorkspaceSourceModuleAgent() {
    trace = new Trace<WorkspaceSourceModuleAgent>(PrismActivitySources.activitySource);
    StaticInitState = 3;
  }

  /// <summary>
  /// A reference cell holding this agent; the field is readonly, but the cell's contents can still
  /// be reassigned.
  /// </summary>
  internal readonly FSharpRef<WorkspaceSourceModuleAgent> self;
  internal readonly WorkspaceSourceModuleAgentOptions Options;
  internal readonly ResolvedModule resolution;
  internal readonly Guid moduleId;
  internal readonly string agentDescriptor;
  /// <summary>
  /// Starts at Initial, the only state in which CanProcess accepts Start.
  /// </summary>
  internal WorkspaceSourceModuleAgentState state = WorkspaceSourceModuleAgentState.Initial;
  /// <summary>
  /// Every read of Files reverses this list, which builds a new list each time.
  /// </summary>
  internal FSharpList<WorkspaceFile> files = FSharpList<WorkspaceFile>.Empty;
  internal ImmutableArray<TranslationFileMetadata> translations = ImmutableArray<TranslationFileMetadata>.Empty;
  internal Task translationsTask;
  /// <summary>
  /// Exposed only as its Task, so readers of FileTally wait until something completes it with the
  /// count.
  /// </summary>
  internal readonly SafeTaskCompletionSource<uint> fileTally = new();
  /// <summary>
  /// Progress begins at zero with no known total.
  /// </summary>
  internal ProgressIndex progress = new ProgressIndex(0, FSharpValueOption<uint>.ValueNone);
  internal readonly EventAgent<WorkspaceFile> fileUpdated = new();
  internal readonly SafeTaskCompletionSource<Unit> completion = new();

  public static IWorkspaceModuleAgent New(WorkspaceSourceModuleAgentOptions options) => new WorkspaceSourceModuleAgent(options);

  internal WorkspaceSourceModuleAgent(WorkspaceSourceModuleAgentOptions options) {
    Options = options;
    self = new FSharpRef<WorkspaceSourceModuleAgent>(this);
    // Reading Value requires the status to carry a resolved module; with None the constructor
    // throws.
    resolution = options.status.Module.Value;
    moduleId = resolution.Module.Id;
    // A scope path named Base gives "WorkspaceSourceModuleAgent [Base]".
    agentDescriptor = $"WorkspaceSourceModuleAgent [{options.scopePath.Name}]";
  }

  string IProcessAgent<Unit>.Descriptor => agentDescriptor;
  Task<Unit> IProcessAgent<Unit>.Completion => completion.Task;
  ProgressIndex IProcessAgent<Unit>.Progress => progress;

  FSharpAsync<Unit> IProcessAgent<Unit>.StartAsync() =>
    DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentWorkflows.StartAsyncWorkflow(this));

  FSharpAsync<Unit> IProcessAgent<Unit>.CompleteAsync() =>
    DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentWorkflows.CompleteAsyncWorkflow(this));

  IFileProvider IWorkspaceFileScope.FileProvider => Options.fileProvider;
  FilePath IWorkspaceFileScope.Path => Options.scopePath;
  /// <summary>Files are held newest first; they are given back in the order they came.</summary>
  FSharpList<WorkspaceFile> IWorkspaceFileScope.Files => ListModule.Reverse(files);
  IEventAgent<WorkspaceFile> IWorkspaceFileScope.FileUpdated => fileUpdated;
  Task<uint> IWorkspaceFileScope.FileTally => fileTally.Task;

  Guid IWorkspaceModuleAgent.Id => moduleId;
  RequiredModuleStatus IWorkspaceModuleAgent.Module => Options.status;
  /// <summary>A module in source has no package behind it.</summary>
  FSharpOption<IPackageCacheModuleAgent> IWorkspaceModuleAgent.Cache => null;
  ImmutableArray<TranslationFileMetadata> IWorkspaceModuleAgent.TranslationFileMetadata => translations;

  /// <summary>Parse results are queued, so they are handled in turn with the agent's other messages.</summary>
  void IWorkspaceModuleAgent.CompilationUnitParseResult(CompilationUnitFile file) =>
    Post(WorkspaceSourceModuleAgentMessage.NewCompilationUnitParseResult(file), null);

  FSharpAsync<Unit> IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnMessageAsync(WorkspaceSourceModuleAgentMessage msg) =>
    DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentWorkflows.HandleMessageWorkflow(this, msg));

  /// <summary>
  /// Both the message and the exception are ignored, so every failure gets the same directive.
  /// </summary>
  FSharpAsync<ErrorDirective> IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnErrorAsync(WorkspaceSourceModuleAgentMessage msg, Exception ex) =>
    DefaultAsyncBuilder.Delay<ErrorDirective>(WorkspaceAgentWorkflows.FailDirectiveWorkflow.Instance);

  FSharpAsync<Unit> IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnShutdownAsync() =>
    DefaultAsyncBuilder.Delay<Unit>(WorkspaceAgentWorkflows.EmptyWorkflow.Instance);

  ValueTask IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnDisposeAsync() {
    // The machine is a struct, so its fields must be set before Start, which runs it until its
    // first await; the task is read only after that.
    var machine = default(WorkspaceAgentWorkflows.ResumableTaskStateMachine);
    machine.@this = this;
    machine.Data.MethodBuilder = AsyncValueTaskMethodBuilder.Create();
    machine.Data.MethodBuilder.Start(ref machine);
    return machine.Data.MethodBuilder.Task;
  }
}
