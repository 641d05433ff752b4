/*
 * An agent that serves one resolved module backed by a package cache module agent, exposing that
 * module's files, file count, translation metadata, progress and completion to the workspace. The
 * constructor reads the module id and resolution from the options and builds a descriptor from the
 * cache path and version range. Message handling, start, completion, error and shutdown are each
 * returned as delayed asyncs built from closure objects in PackageCacheAgentClosures, several of
 * which receive this instance and work on its mutable state, progress, files and translations
 * fields. Parse results that arrive through the module interface are posted as messages instead of
 * being handled inline, so they are processed in queue order with every other message.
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
using STask       = System.Threading.Tasks.Task;

namespace Vallavan.Workspace;

[Serializable, SealedAttribute,
 CompilationMapping(SourceConstructFlags.ObjectType)]
public sealed class WorkspacePackageCacheModuleAgent
  : ChannelAgent
  <WorkspacePackageCacheModuleAgentMessage>
  , IWorkspaceModuleAgent
  , IProcessAgent<Unit>
  , IWorkspaceFileScope
  , IAgentProtocol<WorkspacePackageCacheModuleAgentMessage>
{
  internal static Trace<WorkspacePackageCacheModuleAgent>
    trace;

  internal static int StaticInitState;

  // The closures' own static constructor never runs (only their nested classes are used), so the
  // trace and the counter their guards check are set here.
  static WorkspacePackageCacheModuleAgent() {
    trace = new Trace<WorkspacePackageCacheModuleAgent>(PrismActivitySources.activitySource);
    StaticInitState = 2;
  }

  internal readonly
  WorkspacePackageCacheModuleAgentOptions
    options;

  internal readonly
  Guid
    moduleId;

  internal readonly ResolvedModule
    resolution;

  internal readonly SafeTaskCompletionSource<Unit>
    completion;

  internal readonly CancellationTokenSource
    cts;

  internal readonly SafeTaskCompletionSource<uint>
    fileTally;

  internal STask translationsTask;

  internal readonly string
    agentDescriptor;

  /// <summary>
  /// A mutable reference cell that holds this instance from the moment of construction.
  /// </summary>
  internal readonly FSharpRef<WorkspacePackageCacheModuleAgent>
    self;

  internal WorkspacePackageCacheModuleAgentState
    state = WorkspacePackageCacheModuleAgentState.Initial;

  internal ProgressIndex
    progress = new ProgressIndex(0, FSharpValueOption<uint>.ValueNone);

  internal FSharpList<WorkspaceFile>
    files = FSharpList<WorkspaceFile>.Empty;

  internal ImmutableArray<TranslationFileMetadata>
    translations = ImmutableArray<TranslationFileMetadata>.Empty;

  public static IWorkspaceModuleAgent
    New(WorkspacePackageCacheModuleAgentOptions options)
  {
    return new WorkspacePackageCacheModuleAgent(options);
  }

  internal WorkspacePackageCacheModuleAgent(
    WorkspacePackageCacheModuleAgentOptions options
  ) {
    this.options = options;
    moduleId     = options.Id;
    // Reading Value requires the module status to carry a resolved module; without one,
    // construction fails here.
    resolution   = options.moduleStatus.Module.Value;
    self         = new FSharpRef<WorkspacePackageCacheModuleAgent>(this);

    completion = new();

    cts = new();
    
    fileTally =
      new SafeTaskCompletionSource<uint>();

    FilePath
      path                = options.cacheModuleAgent.LocalPath;
    string
      resolutionVersion   = resolution.VersionRange;

    // For example, a cache path of /cache/pkg and a version range of ^1.2.0 give
    // "WorkspacePackageCacheModuleAgent [/cache/pkg-^1.2.0]".
    agentDescriptor =
      $"WorkspacePackageCacheModuleAgent [{path}-{resolutionVersion}]";
  }

  Task<Unit>
    IProcessAgent<Unit>.Completion
      => completion.Task;

  IFileProvider
    IWorkspaceFileScope.FileProvider
      => options.cacheModuleAgent.FileProvider;

  FilePath
    IWorkspaceFileScope.Path
      => options.cacheModuleAgent.LocalPath;

  /// <summary>
  /// The stored list is reversed on every read, so callers see it in the opposite order to how
  /// files is held, and each read allocates a new list.
  /// </summary>
  FSharpList<WorkspaceFile>
    IWorkspaceFileScope.Files
      => ListModule.Reverse(files);

  Task<uint>
    IWorkspaceFileScope.FileTally
      => fileTally.Task;

  IEventAgent<WorkspaceFile>
    IWorkspaceFileScope.FileUpdated
      => fileUpdated;

  Guid
    IWorkspaceModuleAgent.Id
      => moduleId;

  RequiredModuleStatus
    IWorkspaceModuleAgent.Module
      => options.moduleStatus;

  /// <summary>
  /// Always Some, wrapping the cache agent passed in through the options.
  /// </summary>
  FSharpOption<IPackageCacheModuleAgent>
    IWorkspaceModuleAgent.Cache
      => FSharpOption<IPackageCacheModuleAgent>.Some(options.cacheModuleAgent);

  ImmutableArray<TranslationFileMetadata>
    IWorkspaceModuleAgent.TranslationFileMetadata
      => translations;

  void IWorkspaceModuleAgent
    .CompilationUnitParseResult(CompilationUnitFile file)
  {
    // Posting queues the file, so it is handled later by OnMessageAsync under the channel's
    // ordering rather than on the caller's thread.
    Post(WorkspacePackageCacheModuleAgentMessage.NewCompilationUnitParseResult(file), null);
  }

  string
    IProcessAgent<Unit>.Descriptor
      => agentDescriptor;

  internal readonly
  EventAgent<WorkspaceFile>
    fileUpdated = new();

  ProgressIndex
    IProcessAgent<Unit>.Progress
      => progress;

  FSharpAsync<Unit>
    IAgentProtocol
    <WorkspacePackageCacheModuleAgentMessage>
      .OnMessageAsync(WorkspacePackageCacheModuleAgentMessage msg)
  {
    // Delay defers building the handler's work until the returned async is started, so nothing
    // runs for this message until the channel runs it.
    return DefaultAsyncBuilder
      .Delay<Unit>(new PackageCacheAgentClosures.MessageHandler(this, msg));
  }

  FSharpAsync<ErrorDirective>
    IAgentProtocol
    <WorkspacePackageCacheModuleAgentMessage>
      .OnErrorAsync(
         WorkspacePackageCacheModuleAgentMessage msg,
         Exception                               ex
       )
  {
    return DefaultAsyncBuilder
      .Delay<ErrorDirective>(PackageCacheAgentClosures.ErrorDirectiveFail.FailInstance);
  }

  FSharpAsync<Unit>
    IAgentProtocol
    <WorkspacePackageCacheModuleAgentMessage>
      .OnShutdownAsync()
  {
    return DefaultAsyncBuilder
      .Delay<Unit>(PackageCacheAgentClosures.ZeroComputation.ZeroInstance);
  }

  ValueTask
    IAgentProtocol
    <WorkspacePackageCacheModuleAgentMessage>
      .OnDisposeAsync()
  {
    // The state machine is a struct local that gets this agent and a fresh builder; Start runs it
    // synchronously up to its first await, and the returned ValueTask completes when the machine
    // finishes.
    var machine = default(PackageCacheAgentClosures.TranslationsStateMachine);
    machine.@this = this;
    machine.Data.MethodBuilder = AsyncValueTaskMethodBuilder.Create();
    machine.Data.MethodBuilder.Start(ref machine);
    return machine.Data.MethodBuilder.Task;
  }

  FSharpAsync<Unit>
    IProcessAgent<Unit>.StartAsync()
  {
    // Start work is deferred the same way as message handling and runs only when the caller starts
    // the returned async.
    return DefaultAsyncBuilder
      .Delay<Unit>(new PackageCacheAgentClosures.StartAsyncHandler(this));
  }

  FSharpAsync<Unit>
    IProcessAgent<Unit>.CompleteAsync()
  {
    // Completion work is likewise wrapped in Delay, so calling CompleteAsync alone changes nothing
    // until the async is run.
    return DefaultAsyncBuilder
      .Delay<Unit>(new PackageCacheAgentClosures.CompleteAsyncStarter(this));
  }
}
