/*
 * Runs one package module of the workspace as a channel agent whose messages, failures and
 * shutdown are each handed to a continuation from ModuleResolution.PackageAgentContinuations.
 * Mutable fields such as state, package, files, translations and progress are written by that
 * message handling and read through the IWorkspaceFileScope, IProcessAgent and
 * IWorkspaceModuleAgent members. The package cache agent in package starts unset; reaching the
 * file provider before it exists throws, and dispose acts on it only when set. Parse results reach
 * the agent by posting a message, so they are handled in queue order with everything else.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
  [Serializable]
  [Resource(ResourceOptions.Workspace)]
  public sealed partial class WorkspacePackageModuleAgent
    : ChannelAgent<WorkspacePackageModuleAgentMessage>
    , IWorkspaceModuleAgent
    , IProcessAgent<Unit>
    , IWorkspaceFileScope
    , IAgentProtocol<WorkspacePackageModuleAgentMessage>
  {
    internal FSharpRef<WorkspacePackageModuleAgent> self;
    internal WorkspacePackageModuleAgentOptions Options;

    #region log
    internal static Trace<WorkspacePackageModuleAgent> trace;
    #endregion

    internal static int StaticInitState;

    // The continuations' own static constructor never runs (only their nested classes are used),
    // so the trace and the count their guards check are set here.
    static WorkspacePackageModuleAgent()
    {
      trace = new Trace<WorkspacePackageModuleAgent>(PrismActivitySources.activitySource);
      StaticInitState = 3;
    }

    internal ResolvedModule resolution;
    internal Guid moduleId;
    internal string agentDescriptor;
    internal CancellationTokenSource cts;
    internal SafeTaskCompletionSource<Unit> completion;
    internal WorkspacePackageModuleAgentState state;
    internal FSharpOption<IPackageCacheModuleAgent> package;
    internal FSharpList<WorkspaceFile> files;
    internal ImmutableArray<TranslationFileMetadata> translations;
    internal Task translationsTask;
    /// <summary>
    /// Carries the file count, set once the package's files are found and before any parse result
    /// comes back.
    /// </summary>
    internal SafeTaskCompletionSource<uint> fileTally;
    internal ProgressIndex progress;
    internal EventAgent<WorkspaceFile> fileUpdated;

    /// <summary>
    /// Returns the agent as IWorkspaceModuleAgent, so callers reach the process and file scope
    /// members through those interfaces.
    /// </summary>
    public static IWorkspaceModuleAgent New(
      WorkspacePackageModuleAgentOptions options)
    {
      return new WorkspacePackageModuleAgent(options);
    }

    internal WorkspacePackageModuleAgent(WorkspacePackageModuleAgentOptions options)
    {
      Options = options;
      self = new FSharpRef<WorkspacePackageModuleAgent>(this);
      // The constructor requires options.moduleStatus.Module to hold a resolved module; reading
      // Value on an empty option fails here.
      resolution = options.moduleStatus.Module.Value;
      moduleId = resolution.Module.Id;
      // The descriptor names the scope path and is reused in the file provider error message.
      agentDescriptor = $"WorkspacePackageModuleAgent [{options.packageCacheScopePath.Name}]";
      cts = new CancellationTokenSource();
      completion = new SafeTaskCompletionSource<Unit>();
      state = WorkspacePackageModuleAgentState.Initial;
      files = FSharpList<WorkspaceFile>.Empty;
      translations = ImmutableArray<TranslationFileMetadata>.Empty;
      fileTally = new SafeTaskCompletionSource<uint>();
      // Progress starts at 0 with its optional second component left unset.
      progress = new ProgressIndex(0, FSharpValueOption<uint>.ValueNone);
      fileUpdated = new EventAgent<WorkspaceFile>();
    }

    FSharpAsync<Unit> IAgentProtocol<WorkspacePackageModuleAgentMessage>
      .OnMessageAsync(WorkspacePackageModuleAgentMessage msg)
    {
      // Delay defers building the continuation until the async runs, so each message's work
      // happens inside the agent's own processing of it.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ModuleResolution.PackageAgentContinuations.HandleMessageContinuation(this, msg));
    }

    FSharpAsync<ErrorDirective> IAgentProtocol<WorkspacePackageModuleAgentMessage>
      .OnErrorAsync(WorkspacePackageModuleAgentMessage msg, Exception ex)
    {
      // Both the message and the exception are ignored; every failure receives the same shared
      // directive instance.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(ModuleResolution.PackageAgentContinuations.FailDirectiveContinuation.FailDirectiveInstance);
    }

    FSharpAsync<Unit> IAgentProtocol<WorkspacePackageModuleAgentMessage>
      .OnShutdownAsync()
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(ModuleResolution.PackageAgentContinuations.NoOpContinuation.NoOpInstance);
    }

    async ValueTask IAgentProtocol<WorkspacePackageModuleAgentMessage>
      .OnDisposeAsync()
    {
      // An unset F# option is null, so an agent that never created its cache agent disposes
      // nothing.
      if (package != null)
      {
        await package.Value.DisposeAsync();
      }
    }

    /// <summary>
    /// This getter throws until the cache agent has been created.
    /// </summary>
    IFileProvider IWorkspaceFileScope.FileProvider => getPackageCacheModuleFileProvider();
    FilePath IWorkspaceFileScope.Path => Options.packageCacheScopePath;
    /// <summary>
    /// The stored list is reversed on each access, so every read allocates a new list in the
    /// opposite order to how it is held.
    /// </summary>
    FSharpList<WorkspaceFile> IWorkspaceFileScope.Files => ListModule.Reverse(files);
    IEventAgent<WorkspaceFile> IWorkspaceFileScope.FileUpdated => fileUpdated;
    /// <summary>
    /// Callers awaiting this task before the file count is set simply wait.
    /// </summary>
    Task<uint> IWorkspaceFileScope.FileTally => fileTally.Task;

    string IProcessAgent<Unit>.Descriptor => agentDescriptor;
    Task<Unit> IProcessAgent<Unit>.Completion => completion.Task;
    ProgressIndex IProcessAgent<Unit>.Progress => progress;

    /// <summary>
    /// Posts Start (the package is fetched from the cache and its files sent to the parser) without
    /// waiting for the module to complete, so the workspace starts its modules side by side.
    /// </summary>
    FSharpAsync<Unit> IProcessAgent<Unit>.StartAsync()
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ModuleResolution.PackageAgentContinuations.StartAsyncContinuation(this));
    }

    FSharpAsync<Unit> IProcessAgent<Unit>.CompleteAsync()
    {
      // Completion work is likewise deferred until the returned async is run.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ModuleResolution.PackageAgentContinuations.CompleteAsyncContinuation(this));
    }

    Guid IWorkspaceModuleAgent.Id => moduleId;
    RequiredModuleStatus IWorkspaceModuleAgent.Module => Options.moduleStatus;
    FSharpOption<IPackageCacheModuleAgent> IWorkspaceModuleAgent.Cache => package;

    void IWorkspaceModuleAgent.CompilationUnitParseResult(CompilationUnitFile file)
    {
      // Posting rather than handling inline keeps parse results in the agent's message order,
      // behind any earlier message.
      Post(WorkspacePackageModuleAgentMessage.NewCompilationUnitParseResult(file), null);
    }

    ImmutableArray<TranslationFileMetadata> IWorkspaceModuleAgent.TranslationFileMetadata => translations;

    internal IFileProvider getPackageCacheModuleFileProvider()
    {
      // The check uses null because an empty F# option is represented as null.
      if (package == null)
      {
        throw new Exception(
          $"Attempt to access {agentDescriptor} file provider before cache agent has been created.");
      }

      return package.Value.FileProvider;
    }
  }
}
