using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Basis.Cleanup;
using Vallavan.FileSystem;
using Vallavan.Workspace;

using AlObjectEvent = Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>;
using CompilationUnitParser = Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Vallavan.Workspace.SourceFileInfo, Microsoft.FSharp.Collections.FSharpSet<Vallavan.Syntax.PreprocessorSymbol>, Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.CompilerDirective>>, Vallavan.Workspace.CompilationUnitFile>;
using PackageCachePathResolver = Microsoft.FSharp.Core.FSharpFunc<Vallavan.FileSystem.FilePath, Microsoft.FSharp.Collections.FSharpList<Vallavan.Workspace.PackageCachePathResolution>>;
using Reactor = Microsoft.FSharp.Core.FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>;

namespace Vallavan.Index
{
    /// <summary>
    /// Holds every setting a startup agent reads. The fields are only assigned by the constructor.
    /// </summary>
    [Serializable]
    [Resource]
    [NoComparison]
    [NoEquality]
    public sealed class WorkspaceStartupAgentOptions
    {
        internal IFileProvider fileProvider;
        internal WorkspaceSourceRef sourceRef;

        internal PackageResolutionDepth packageResolutionDepth;
        internal bool isResolvingModulesUsingPackageCache;
        internal PackageCachePathResolver packageCachePathResolver;
        internal IPackageCacheAgent packageCache;

        internal ModuleFormats acceptedModuleFormats;

        // Whether to retain instances of Objects upon Workspace startup
        internal bool keepObjectsInMemory;
        /// <summary>
        /// When set, this event is handed on as given with each object and a Guid.
        /// </summary>
        internal FSharpOption<AlObjectEvent> onObject;

        /// <summary>
        /// Synchronous loading makes StartAsync also run CompleteAsync, so start returns with the
        /// index built.
        /// </summary>
        internal Synchronicity loading;
        internal CompilationUnitParser parser;
        internal ILogger logger;

        /// <summary>
        /// The constructors default this to a callback that does nothing.
        /// </summary>
        internal Reactor reactor;

        public WorkspaceStartupAgentOptions(
            IFileProvider fileProvider,
            WorkspaceSourceRef sourceRef,
            PackageResolutionDepth packageResolutionDepth,
            bool isResolvingModulesUsingPackageCache,
            PackageCachePathResolver packageCachePathResolver,
            IPackageCacheAgent packageCache,
            ModuleFormats acceptedModuleFormats,
            bool keepObjectsInMemory,
            FSharpOption<AlObjectEvent> onObject,
            Synchronicity loading,
            CompilationUnitParser parser,
            ILogger logger,
            Reactor reactor)
        {
            this.fileProvider = fileProvider;
            this.sourceRef = sourceRef;
            this.packageResolutionDepth = packageResolutionDepth;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.packageCachePathResolver = packageCachePathResolver;
            this.packageCache = packageCache;
            this.acceptedModuleFormats = acceptedModuleFormats;
            this.keepObjectsInMemory = keepObjectsInMemory;
            this.onObject = onObject;
            this.loading = loading;
            this.parser = parser;
            this.logger = logger;
            this.reactor = reactor;
        }

        public IFileProvider FileProvider => fileProvider;

        public WorkspaceSourceRef SourceRef => sourceRef;

        public PackageResolutionDepth PackageResolutionDepth => packageResolutionDepth;

        public bool IsResolvingModulesUsingPackageCache => isResolvingModulesUsingPackageCache;

        public PackageCachePathResolver PackageCachePathResolver => packageCachePathResolver;

        public IPackageCacheAgent PackageCache => packageCache;

        public ModuleFormats AcceptedModuleFormats => acceptedModuleFormats;

        public bool KeepObjectsInMemory => keepObjectsInMemory;

        public FSharpOption<AlObjectEvent> OnObject => onObject;

        public Synchronicity Loading => loading;

        public CompilationUnitParser Parser => parser;

        public ILogger Logger => logger;

        public Reactor Reactor => reactor;
    }

    [Serializable]
    [Resource]
    public partial class WorkspaceStartupAgent :
        ChannelAgent<WorkspaceStartupAgentMessage>,
        IWorkspaceStartupAgent,
        IProcessAgent<ResetRef<WorkspaceSymbolIndex>>,
        IAgentProtocol<WorkspaceStartupAgentMessage>
    {
        /// <summary>
        /// The agent has three stages, Discovery, Indexing and Completed, and drops back to Initial
        /// on any message.
        /// </summary>
        internal WorkspaceStartupAgentOptions options;
        internal static Trace<WorkspaceStartupAgent> trace;
        internal static int lastAgentId;
        internal string agentDescriptor;

        internal WorkspaceStartupAgentState state;
        /// <summary>
        /// Replaced by a fresh source on each reset, so callers holding an old Completion task see
        /// it cancelled rather than completed.
        /// </summary>
        internal SafeTaskCompletionSource<ResetRef<WorkspaceSymbolIndex>> completion;

        internal ResetRef<IWorkspaceDiscoveryAgent> workspaceDiscoveryAgent;

        internal ResetRef<IWorkspaceAgent> workspaceAgent;

        internal ResetRef<IWorkspaceSymbolsAgent> workspaceSymbolsAgent;
        internal CleanupQueue<string> cleanup;

        public WorkspaceStartupAgent(WorkspaceStartupAgentOptions options)
        {
            this.options = options;
            agentDescriptor = $"WorkspaceStartupAgent[{Interlocked.Increment(ref lastAgentId)}]";
            state = WorkspaceStartupAgentState.Initial;
            completion = new SafeTaskCompletionSource<ResetRef<WorkspaceSymbolIndex>>();
            workspaceDiscoveryAgent = ResetRef<IWorkspaceDiscoveryAgent>.From(WorkspaceDiscoveryAgent.New(new WorkspaceDiscoveryOptions(
                FSharpOption<WorkspaceSourceRef>.Some(options.sourceRef), options.fileProvider, options.packageCache, options.packageResolutionDepth,
                options.isResolvingModulesUsingPackageCache, WorkspacePriority.Any, options.logger, options.logger, options.reactor)));
            workspaceAgent = ResetRef<IWorkspaceAgent>.From(WorkspaceAgent.New(new WorkspaceAgentOptions(options.fileProvider, options.parser,
                options.packageCache, workspaceDiscoveryAgent.Value, options.keepObjectsInMemory, options.loading, options.logger, options.reactor)));
            workspaceSymbolsAgent = ResetRef<IWorkspaceSymbolsAgent>.From(WorkspaceSymbolsAgent.New(new WorkspaceSymbolsAgentOptions(
                workspaceAgent.Value, options.onObject, options.logger, options.reactor)));
            cleanup = CleanupQueue<string>.Create();
        }

        public static IWorkspaceStartupAgent New(WorkspaceStartupAgentOptions options) =>
            new WorkspaceStartupAgent(options);

        /// <summary>
        /// Wraps the task factory in Delay so that no work starts until the async is run, and runs
        /// again on each run.
        /// </summary>
        private static FSharpAsync<T> DeferAsync<T>(Func<Task<T>> start) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<T>>(_ => FSharpAsync.AwaitTask(start())));

        private static FSharpAsync<Unit> DeferAsync(Func<Task> start) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(start())));

        /// <summary>
        /// Starts on the current thread, with no cancellation token.
        /// </summary>
        private static Task<T> RunAsync<T>(FSharpAsync<T> computation) =>
            FSharpAsync.StartImmediateAsTask(computation, FSharpOption<CancellationToken>.None);

        /// <summary>
        /// Disposes the held value only when it is IAsyncDisposable, and empties the reference
        /// either way. An empty reference is left alone.
        /// </summary>
        private static async ValueTask DisposeReferenceAsync<T>(ResetRef<T> reference)
        {
            if (reference.HasValue)
            {
                if (reference.Value is IAsyncDisposable disposable)
                    await disposable.DisposeAsync();
                reference.Reset();
            }
        }

#if VERSION_A // version A's message handling (every message resets); version B's (SymbolIndexing/StartupAgentFactory.cs) is built
        /// <summary>
        /// Every message is treated as a reset. A pending completion is cancelled, all three
        /// sub-agent references are cleared, the workspace and symbols agents being disposed, and
        /// the state goes back to Initial.
        /// </summary>
        FSharpAsync<Unit> IAgentProtocol<WorkspaceStartupAgentMessage>.OnMessageAsync(WorkspaceStartupAgentMessage msg) =>
            DeferAsync(async () =>
            {
                // The guard keeps SetCanceled from running on a completion that has already
                // finished.
                if (!completion.Task.IsCompleted)
                    completion.SetCanceled();

                workspaceDiscoveryAgent.Reset();
                await DisposeReferenceAsync(workspaceAgent);
                await DisposeReferenceAsync(workspaceSymbolsAgent);
                state = WorkspaceStartupAgentState.Initial;
                // A new source is needed because a finished task cannot be reset.
                completion = new SafeTaskCompletionSource<ResetRef<WorkspaceSymbolIndex>>();
            });

        /// <summary>
        /// Errors in message handling never stop the agent, which always resumes.
        /// </summary>
        FSharpAsync<ErrorDirective> IAgentProtocol<WorkspaceStartupAgentMessage>.OnErrorAsync(WorkspaceStartupAgentMessage msg, Exception ex) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<ErrorDirective>>(
                    _ => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ErrorDirective.Resume)));

        FSharpAsync<Unit> IAgentProtocol<WorkspaceStartupAgentMessage>.OnShutdownAsync() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(
                    _ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()));

#endif

        /// <summary>
        /// Only the workspace agent and the discovery agent are disposed here, in that order.
        /// </summary>
        async ValueTask IAgentProtocol<WorkspaceStartupAgentMessage>.OnDisposeAsync()
        {
            // TrySetCanceled has no effect when the completion has already finished.
            completion.TrySetCanceled();

            await DisposeReferenceAsync(workspaceAgent);
            await DisposeReferenceAsync(workspaceDiscoveryAgent);
        }

        string IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.Descriptor => agentDescriptor;

        Task<ResetRef<WorkspaceSymbolIndex>> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.Completion => completion.Task;

        /// <summary>
        /// Reports real progress only while indexing. Every other stage reports zero with no total.
        /// </summary>
        ProgressIndex IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.Progress
        {
            get
            {
                switch (state.Tag)
                {
                    case WorkspaceStartupAgentState.Tags.StartedIndexing:
                        return workspaceSymbolsAgent.Value.Progress;
                    default:
                        return new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);
                }
            }
        }

#if VERSION_A // version A's start and complete; version B's (SymbolIndexing/StartupAgentFactory.cs) are built
        /// <summary>
        /// Moves the agent into Discovery with whatever the discovery reference holds.
        /// </summary>
        FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.StartAsync() =>
            DeferAsync(async () =>
            {
                updateState(WorkspaceStartupAgentState.NewDiscovery(workspaceDiscoveryAgent.Value));

                if (options.loading.Equals(Synchronicity.Synchronous))
                    await RunAsync(((IProcessAgent<ResetRef<WorkspaceSymbolIndex>>)this).CompleteAsync());
            });

        /// <summary>
        /// The stage is read once at entry, so one call runs discovery and indexing together. A
        /// call made in Indexing only waits for the result, and a call made in Initial or Completed
        /// does nothing.
        /// </summary>
        FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.CompleteAsync() =>
            DeferAsync(async () =>
            {
                var stage = state.Tag;
                var runTask = completion.Task;

                if (stage == WorkspaceStartupAgentState.Tags.Discovery)
                {
                    try
                    {
                        var manifest = await RunAsync(workspaceDiscoveryAgent.Value.UntilCompletion());
                        // The workspace agent is stored before the messages are posted, so it can
                        // be reached while discovery finishes setting it up.
                        workspaceAgent.SetValue(manifest.WorkspaceAgent);

                        // The logger and parser are posted before the symbols agent is created, so
                        // that indexing uses them.
                        await RunAsync(manifest.WorkspaceAgent.PostAsync(WorkspaceAgentMessage.NewLogger(options.logger)));

                        await RunAsync(manifest.WorkspaceAgent.PostAsync(
                            WorkspaceAgentMessage.NewParser(options.parser)
                        ));

                        IWorkspaceSymbolsAgent symbolsAgent =
                            await RunAsync(WorkspaceSymbolsAgent.CreateAsync(manifest, options.reactor));

                        // The state is switched to Indexing before the symbols agent starts, so
                        // progress reads from that agent while it runs. The field is set first,
                        // which progress and the wait below depend on.
                        workspaceSymbolsAgent.SetValue(symbolsAgent);
                        updateState(WorkspaceStartupAgentState.NewIndexing(ResetRef<IWorkspaceSymbolsAgent>.From(symbolsAgent)));

                        await RunAsync(symbolsAgent.StartAsync());
                    }
                    catch (Exception ex)
                    {
                        // Records the source on the exception so that waiters can tell which
                        // workspace failed. The state stays in Discovery.
                        ex.Data["sourceRef"] = options.sourceRef;
                        completion.TrySetException(ex);
                        return;
                    }
                }

                if (stage == WorkspaceStartupAgentState.Tags.Discovery
                    || stage == WorkspaceStartupAgentState.Tags.Indexing)
                {
                    // Now workspace is loaded. Agent will remain in loaded state until a Reset.
                    var index = await RunAsync(workspaceSymbolsAgent.Value.UntilCompletion());
                    if (runTask != completion.Task)
                        return;
                    // Completed is entered before the result is published, so waiters see a
                    // finished stage.
                    updateState(WorkspaceStartupAgentState.NewCompleted(index));
                    completion.TrySetResult(index);
                }
            });

#endif

        /// <summary>
        /// Initial is also reported for any state that is not listed.
        /// </summary>
        WorkspaceStartupStage IWorkspaceStartupAgent.Stage
        {
            get
            {
                switch (state.Tag)
                {
                    case WorkspaceStartupAgentState.Tags.StartedDiscovery:
                        return WorkspaceStartupStage.Discovery;
                    case WorkspaceStartupAgentState.Tags.StartedIndexing:
                        return WorkspaceStartupStage.Indexing;
                    case WorkspaceStartupAgentState.Tags.Stopped:
                        return WorkspaceStartupStage.Completed;
                    default:
                        return WorkspaceStartupStage.Initial;
                }
            }
        }

        WorkspaceSourceRef IWorkspaceStartupAgent.SourceRef => options.sourceRef;

        IFileProvider IWorkspaceStartupAgent.FileProvider => options.fileProvider;

        IPackageCacheAgent IWorkspaceStartupAgent.PackageCache => options.packageCache;

        /// <summary>
        /// Only valid once discovery has set the workspace agent.
        /// </summary>
        ICompilationUnitParserAgent IWorkspaceStartupAgent.Parser => workspaceAgent.Value.Parser;

        IWorkspaceDiscoveryAgent IWorkspaceStartupAgent.Discovery => workspaceDiscoveryAgent.Value;

        IWorkspaceAgent IWorkspaceStartupAgent.Workspace => workspaceAgent.Value;

        IWorkspaceSymbolsAgent IWorkspaceStartupAgent.Symbols => workspaceSymbolsAgent.Value;

        /// <summary>
        /// Changes the state and logs it only when the new state differs from the old by F#
        /// structural equality. Setting an equal state does nothing.
        /// </summary>
        internal void updateState(WorkspaceStartupAgentState newState)
        {
            var oldState = state;
            if (!oldState.Equals(newState, LanguagePrimitives.GenericEqualityComparer))
            {
                state = newState;

                options.logger.Verbose(
                    "{agent:l} changed state from {oldState:l} to {newState:l}.",
                    agentDescriptor,
                    oldState.Name,
                    newState.Name
                );
            }
        }
    }
}
