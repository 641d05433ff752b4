/*
 * Declares the interface a workspace startup agent exposes, the state machine that decides which
 * message each state accepts, and the glue that builds the agent. The protocol and process members
 * of the agent build no work themselves: each returns an F# async that is delayed over a function
 * object from StartupAgentFactory, so nothing runs until the async is started. Create fills each
 * omitted optional argument with its default, builds the file provider and package cache path
 * augmentation, and hands everything to New as one options record. The two async creators only
 * capture their arguments for a factory scope function.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using SymbolIndexing;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;

using AlObjectEvent = Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>;
using Reactor = Microsoft.FSharp.Core.FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>;

namespace Vallavan.Index
{
    /// <summary>Loads a workspace: discovery, then the workspace's files into the symbol index.</summary>
    public interface IWorkspaceStartupAgent : IProcessAgent<ResetRef<WorkspaceSymbolIndex>>
    {
        WorkspaceStartupStage Stage { get; }
        WorkspaceSourceRef SourceRef { get; }
        IFileProvider FileProvider { get; }
        IPackageCacheAgent PackageCache { get; }
        ICompilationUnitParserAgent Parser { get; }
        IWorkspaceDiscoveryAgent Discovery { get; }
        IWorkspaceAgent Workspace { get; }
        IWorkspaceSymbolsAgent Symbols { get; }
    }

    /// <summary>
    /// The startup agent's state (version B): Initial takes Start; StartedDiscovery takes
    /// StartIndexing; StartedIndexing takes InternalComplete; every state but Stopped takes
    /// InternalStop and Stop.
    /// </summary>
    [Serializable]
    public sealed class WorkspaceStartupAgentState
    {
        /// <summary>
        /// The integer values behind Tag; CanProcess compares the agent's tag against these.
        /// </summary>
        public static class Tags
        {
            public const int Initial = 0;
            public const int StartedDiscovery = 1;
            public const int StartedIndexing = 2;
            public const int Stopped = 3;
        }

        /// <summary>
        /// The constructor is private, so only the four static instances below exist, and states
        /// compare by tag alone.
        /// </summary>
        WorkspaceStartupAgentState(int tag) { Tag = tag; }
        public int Tag { get; }
        public static WorkspaceStartupAgentState Initial { get; } = new(Tags.Initial);
        public static WorkspaceStartupAgentState StartedDiscovery { get; } = new(Tags.StartedDiscovery);
        public static WorkspaceStartupAgentState StartedIndexing { get; } = new(Tags.StartedIndexing);
        public static WorkspaceStartupAgentState Stopped { get; } = new(Tags.Stopped);

        /// <summary>
        /// Any tag other than 1, 2 or 3 is named Initial; with only the four instances, that means
        /// tag 0.
        /// </summary>
        public string Name => Tag switch { Tags.StartedDiscovery => "StartedDiscovery", Tags.StartedIndexing => "StartedIndexing", Tags.Stopped => "Stopped", _ => "Initial" };

        /// <summary>
        /// A message's tag decides the states that accept it: 0 only Initial, 1 only
        /// StartedDiscovery, 2 only StartedIndexing, and any higher tag every state but Stopped.
        /// For example, a tag 3 message passes in StartedIndexing, while tag 1 in Initial is
        /// refused.
        /// </summary>
        public bool CanProcess(WorkspaceStartupAgentMessage msg) => msg.Tag switch
        {
            0 => Tag == Tags.Initial,
            1 => Tag == Tags.StartedDiscovery,
            2 => Tag == Tags.StartedIndexing,
            _ => Tag != Tags.Stopped,
        };

        /// <summary>
        /// The comparer is ignored; two states are equal exactly when their tags match.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comparer) => obj is WorkspaceStartupAgentState other && other.Tag == Tag;

        /// <summary>
        /// Logging a state prints its name rather than the type name.
        /// </summary>
        public override string ToString() => Name;
    }

    // Version B's glue: the agent's members hand over to the closures of StartupAgentFactory.
    public partial class WorkspaceStartupAgent
    {
        /// <summary>
        /// Runs once, before the type is first used, so the shared trace exists before any agent
        /// handles a message.
        /// </summary>
        static WorkspaceStartupAgent()
        {
            trace = new Trace<WorkspaceStartupAgent>(PrismActivitySources.activitySource);
        }

        /// <summary>
        /// Delay means the handler captures this agent and the message but runs only when the
        /// returned async is started, not when this member is called.
        /// </summary>
        FSharpAsync<Unit> IAgentProtocol<WorkspaceStartupAgentMessage>.OnMessageAsync(WorkspaceStartupAgentMessage msg) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartupAgentFactory.HandleMessageFunction(this, msg));

        /// <summary>
        /// Whatever the message or exception, the directive comes from one shared function; neither
        /// msg nor ex is handed to it.
        /// </summary>
        FSharpAsync<ErrorDirective> IAgentProtocol<WorkspaceStartupAgentMessage>.OnErrorAsync(WorkspaceStartupAgentMessage msg, Exception ex) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(StartupAgentFactory.FailDirectiveFunction.Instance);

        /// <summary>
        /// Shutdown does no work of its own here: it delays a shared, stateless function instance.
        /// </summary>
        FSharpAsync<Unit> IAgentProtocol<WorkspaceStartupAgentMessage>.OnShutdownAsync() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(StartupAgentFactory.ZeroFunction.Instance);

        /// <summary>
        /// Starting is deferred like message handling: the activity function is built around this
        /// agent and runs when the async runs.
        /// </summary>
        FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.StartAsync() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartupAgentFactory.StartAsyncActivityFunction(this));

        FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.CompleteAsync() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartupAgentFactory.CompleteAsyncFunction(this));

        /// <summary>
        /// A startup agent for a workspace with module files, not started: the source's own file
        /// provider, objects not kept in memory, root dependencies only and synchronous loading
        /// unless told otherwise.
        /// </summary>
        public static IWorkspaceStartupAgent Create(
            WorkspaceSourceRef sourceRef,
            IPackageCacheAgent packageCache,
            ILogger logger,
            [OptionalArgument] FSharpOption<Reactor> reactor,
            [OptionalArgument] FSharpOption<bool> memoryCacheFiles,
            [OptionalArgument] FSharpOption<Synchronicity> loading,
            [OptionalArgument] FSharpOption<bool> keepObjectsInMemory,
            [OptionalArgument] FSharpOption<AlObjectEvent> onObject,
            [OptionalArgument] FSharpOption<PackageResolutionDepth> packageResolutionDepth,
            [OptionalArgument] FSharpOption<bool> isResolvingModulesUsingPackageCache,
            [OptionalArgument] FSharpOption<IPackageCachePathSettingResolver> settingResolver,
            [OptionalArgument] FSharpOption<ModuleFormats> acceptedModuleFormats)
        {
            // Blocks the calling thread until the provider is made; loading and memoryCacheFiles
            // go through as given, possibly absent, unlike the defaulted loading below.
            IFileProvider fileProvider = FSharpAsync.RunSynchronously(
                WorkspaceSourceRefExtensions.CreateDefaultFileProviderAsync(sourceRef, logger, loading, memoryCacheFiles, null), null, null);
            // Without accepted formats, the enum's default value is used for both the augmentation
            // and the options.
            ModuleFormats formats = acceptedModuleFormats == null ? default : acceptedModuleFormats.Value;
            // An absent loading means synchronous loading for the augmentation and the agent's
            // options.
            Synchronicity loading_ = loading == null ? Synchronicity.Synchronous : loading.Value;
            // The augmentation uses the given setting resolver or the default one, and only its
            // PackageCachePathResolver is passed on.
            var augmentation = PackageCachePathResolvers.CreateWorkspaceAugmentation(
                settingResolver == null ? PackageCachePathResolvers.DefaultSettingResolver : settingResolver.Value, fileProvider, formats, loading_, logger);
            // The remaining defaults are applied inline: resolution depth RootDependencies, module
            // resolution through the package cache on unless explicitly false, objects kept in
            // memory only if explicitly true, and the no-op reactor. The onObject option is passed
            // through still wrapped.
            return New(new WorkspaceStartupAgentOptions(
                fileProvider,
                sourceRef,
                packageResolutionDepth == null ? PackageResolutionDepth.RootDependencies : packageResolutionDepth.Value,
                isResolvingModulesUsingPackageCache == null || isResolvingModulesUsingPackageCache.Value,
                augmentation.PackageCachePathResolver,
                packageCache,
                formats,
                keepObjectsInMemory != null && keepObjectsInMemory.Value,
                onObject,
                loading_,
                new StartupAgentFactory.CompilationUnitParseHandler(logger, fileProvider.Comparison),
                logger,
                reactor == null ? PrismReactors.Noop : reactor.Value));
        }

        /// <summary>
        /// A startup agent for the source, not started: the regular one when the source holds a
        /// module file (app.json or .app), else one over a generated app.json.
        /// </summary>
        public static FSharpAsync<IWorkspaceStartupAgent> CreateAdaptiveAsync(
            WorkspaceSourceRef sourceRef,
            IPackageCacheAgent packageCache,
            ILogger logger,
            [OptionalArgument] FSharpOption<Reactor> reactor,
            [OptionalArgument] FSharpOption<bool> memoryCacheFiles,
            [OptionalArgument] FSharpOption<Synchronicity> loading,
            [OptionalArgument] FSharpOption<bool> keepObjectsInMemory,
            [OptionalArgument] FSharpOption<AlObjectEvent> onObject,
            [OptionalArgument] FSharpOption<PackageResolutionDepth> packageResolutionDepth,
            [OptionalArgument] FSharpOption<bool> isResolvingModulesUsingPackageCache,
            [OptionalArgument] FSharpOption<IPackageCachePathSettingResolver> settingResolver,
            [OptionalArgument] FSharpOption<ModuleFormats> acceptedModuleFormats) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartupAgentFactory.CreateAdaptiveScopeFunction(sourceRef, packageCache, logger, reactor,
                memoryCacheFiles, loading, keepObjectsInMemory, onObject, packageResolutionDepth, isResolvingModulesUsingPackageCache, settingResolver, acceptedModuleFormats));

        /// <summary>A startup agent over the provider joined with a generated app.json, not started.</summary>
        public static FSharpAsync<IWorkspaceStartupAgent> CreateArtificialAsync(
            WorkspaceSourceRef sourceRef,
            IPackageCacheAgent packageCache,
            IFileProvider fileProvider,
            ILogger logger,
            [OptionalArgument] FSharpOption<Reactor> reactor,
            [OptionalArgument] FSharpOption<Synchronicity> loading,
            [OptionalArgument] FSharpOption<AlObjectEvent> onObject,
            [OptionalArgument] FSharpOption<bool> isResolvingModulesUsingPackageCache,
            [OptionalArgument] FSharpOption<ModuleFormats> acceptedModuleFormats) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartupAgentFactory.CreateArtificialScopeFunction(sourceRef, packageCache, fileProvider, logger,
                reactor, loading, onObject, isResolvingModulesUsingPackageCache, acceptedModuleFormats));
    }
}
