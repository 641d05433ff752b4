/*
 * Builds workspace startup agents and supplies the steps of the agent's asynchronous message
 * handling. Each step is an F# function class whose Invoke does one piece of work and chains the
 * rest with AsyncPrimitives.Bind, TryWith or Using. CreateAdaptiveScopeFunction opens a default
 * file provider: if module files are found there it creates a regular agent, otherwise an
 * artificial one whose provider is extended by CreateAppJsonFileWithDepencenciesAsync.
 * HandleMessageFunction checks each message against the agent's state and dispatches Start,
 * StartIndexing, InternalComplete, InternalStop and Stop. Start and StartIndexing run detached
 * tasks that post later messages back, so discovery finishes before indexing and indexing ends in
 * InternalComplete or InternalStop.
 */
namespace SymbolIndexing;

using System;
using System.Diagnostics;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Linq;

internal static partial class StartupAgentFactory
{
    /// <summary>
    /// Returns a cold async. Because of Delay, CreateArtificialAsync is not called until the result
    /// is run, and each run calls it again. ModuleFileCheckFunction takes this route when its
    /// provider holds no module files and passes that provider in. No reactor and no accepted
    /// module formats are forwarded, so both reach CreateArtificialAsync as None.
    /// </summary>
    internal static FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> CreateStartupAgentAsync(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, Serilog.ILogger logger, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<bool> isResolvingModulesUsingPackageCache, Vallavan.FileSystem.IFileProvider fileProvider) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder
            .Delay(new CreateArtificialAgentFunction(sourceRef, packageCache, onObject, logger, loading, isResolvingModulesUsingPackageCache, fileProvider));

    /// <summary>
    /// Adapter that lets the default compilation-unit parser be passed where an F# function over a
    /// (file info, preprocessor symbols, directives) tuple is expected. The logger and path
    /// comparison are fixed at construction and reused for every file parsed.
    /// </summary>
    [Serializable]
    internal sealed class CompilationUnitParseHandler : FSharpFunc<Tuple<
            Vallavan.Workspace.SourceFileInfo,
            FSharpSet<Vallavan.Syntax.PreprocessorSymbol>,
            FSharpList<Vallavan.Syntax.CompilerDirective>>,
        Vallavan.Workspace.CompilationUnitFile>
    {
        public Serilog.ILogger logger;

        /// <summary>
        /// Passed as the first argument of CompilationUnitParsers.defaultParser on every call.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.FileSystem.PathComparison comparison;

        [DebuggerNonUserCode]
        internal CompilationUnitParseHandler(Serilog.ILogger logger, Vallavan.FileSystem.PathComparison comparison)
        {
            this.logger = logger;
            this.comparison = comparison;
        }

        /// <summary>
        /// Unpacks the tuple and forwards its three items, together with the stored comparison and
        /// logger, to CompilationUnitParsers.defaultParser. Whatever the parser returns or throws
        /// reaches the caller unchanged.
        /// </summary>
        public override Vallavan.Workspace.CompilationUnitFile Invoke(
            Tuple<
                    Vallavan.Workspace.SourceFileInfo,
                    FSharpSet<Vallavan.Syntax.PreprocessorSymbol>,
                    FSharpList<Vallavan.Syntax.CompilerDirective>
                >
                tupledArg
        )
        {
            var fileInfo = tupledArg.Item1;
            var preprocessorSymbols = tupledArg.Item2;
            var directives = tupledArg.Item3;
            return Vallavan.Workspace.CompilationUnitParsers.defaultParser(this.comparison, logger, fileInfo, preprocessorSymbols, directives);
        }
    }
    /// <summary>
    /// Does the same forwarding as CompilationUnitParseHandler. AugmentedProviderAgentFactory
    /// builds one per agent, using the augmented provider's Comparison, and hands it to
    /// WorkspaceStartupAgentOptions as the parse function.
    /// </summary>
    [Serializable]
    internal sealed class CompilationUnitParseRunner : FSharpFunc<Tuple<
            Vallavan.Workspace.SourceFileInfo,
            FSharpSet<Vallavan.Syntax.PreprocessorSymbol>,
            FSharpList<Vallavan.Syntax.CompilerDirective>>,
        Vallavan.Workspace.CompilationUnitFile>
    {
        public Serilog.ILogger logger;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.FileSystem.PathComparison comparison;

        [DebuggerNonUserCode]
        internal CompilationUnitParseRunner(Serilog.ILogger logger, Vallavan.FileSystem.PathComparison comparison)
        {
            this.logger = logger;
            this.comparison = comparison;
        }

        /// <summary>
        /// Reads the tuple by position: Item1 is the file info, Item2 the preprocessor symbol set
        /// and Item3 the directive list. If the tuple's element order changes, this mapping has to
        /// change with it.
        /// </summary>
        public override Vallavan.Workspace.CompilationUnitFile Invoke(Tuple<Vallavan.Workspace.SourceFileInfo, FSharpSet<Vallavan.Syntax.PreprocessorSymbol>, FSharpList<Vallavan.Syntax.CompilerDirective>> tupledArg)
        {
            var fileInfo = tupledArg.Item1;
            var preprocessorSymbols = tupledArg.Item2;
            var directives = tupledArg.Item3;
            return Vallavan.Workspace.CompilationUnitParsers.defaultParser(this.comparison, logger, fileInfo, preprocessorSymbols, directives);
        }
    }
    /// <summary>
    /// Async body that finishes at once with a prebuilt agent. Wrapped by
    /// AsyncPrimitives.MakeAsync, it behaves like an F# return of that value at the end of the
    /// artificial route.
    /// </summary>
    [Serializable]
    internal sealed class AsyncValueReturn : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.Index.IWorkspaceStartupAgent value;
        [DebuggerNonUserCode]
        internal AsyncValueReturn(Vallavan.Index.IWorkspaceStartupAgent value)
        {
            this.value = value;
        }
        /// <summary>
        /// Success passes the stored agent straight to the activation's continuation, so no further
        /// work is scheduled here.
        /// </summary>
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent> ctxt) =>
            Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent>.Success(ctxt, this.value);
    }
    /// <summary>
    /// Continuation that runs once the provider holding the generated app.json is available. It
    /// layers the providers, creates the package cache augmentation and builds the artificial
    /// agent's options. Every field is copied from ArtificialActivityFunction, where loading and
    /// the module formats have already been given defaults. That is why those two are plain values
    /// here rather than options.
    /// </summary>
    [Serializable]
    internal sealed class AugmentedProviderAgentFactory : FSharpFunc<Vallavan.FileSystem.IFileProvider, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Vallavan.FileSystem.IFileProvider fileProvider;
        public Serilog.ILogger logger;
        /// <summary>
        /// Optional F# function that receives lifecycle operations. None (null) becomes
        /// PrismReactors.Noop when the options are built.
        /// </summary>
        public FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        /// <summary>
        /// None is read as false when the options are built.
        /// </summary>
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        /// <summary>
        /// Already defaulted by ArtificialActivityFunction. It is used for both the augmentation
        /// and the agent options, so both see the same formats.
        /// </summary>
        public Vallavan.Workspace.ModuleFormats acceptedModuleFormats;
        public Vallavan.Workspace.Synchronicity loading;
        /// <summary>
        /// Constant resolver built in ArtificialActivityFunction. In this class it is used only to
        /// create the package cache workspace augmentation.
        /// </summary>
        public Vallavan.Workspace.IPackageCachePathSettingResolver settingResolver;
        [DebuggerNonUserCode]
        internal AugmentedProviderAgentFactory(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Vallavan.FileSystem.IFileProvider fileProvider, Serilog.ILogger logger, FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<bool> isResolvingModulesUsingPackageCache, Vallavan.Workspace.ModuleFormats acceptedModuleFormats, Vallavan.Workspace.Synchronicity loading, Vallavan.Workspace.IPackageCachePathSettingResolver settingResolver)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.fileProvider = fileProvider;
            this.logger = logger;
            this.reactor = reactor;
            this.onObject = onObject;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.acceptedModuleFormats = acceptedModuleFormats;
            this.loading = loading;
            this.settingResolver = settingResolver;
        }
        /// <summary>
        /// appJsonAugmentation is the provider produced by CreateAppJsonFileWithDepencenciesAsync.
        /// The steps must run in this order because each one uses the previous result. The
        /// composite provider feeds CreateWorkspaceAugmentation. The augmentation's optional extra
        /// provider extends that composite. The final provider then supplies both the options' file
        /// source and the parse runner's path comparison.
        /// </summary>
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(Vallavan.FileSystem.IFileProvider appJsonAugmentation)
        {
            // Joins the workspace's own provider with the generated app.json provider, so every
            // later step reads both through one provider.
            Vallavan.FileSystem.IFileProvider _fileProvider = new Vallavan.FileSystem.CompositeFileProvider(fileProvider, appJsonAugmentation);

            this.logger.Debug("Creating workspace augmentation for packages");
            // Passes the constant setting resolver and the defaulted module formats and loading
            // mode. The result carries an optional extra file provider and the
            // PackageCachePathResolver that the options use below.
            Vallavan.Workspace.PackageCachePathWorkspaceAugmentation augmentation =
                Vallavan.Workspace.PackageCachePathResolvers.CreateWorkspaceAugmentation(
                    settingResolver,
                    _fileProvider,
                    acceptedModuleFormats,
                    loading,
                    logger);
            // FileProvider is an F# option and null is None. None means the augmentation brought
            // no provider of its own, and the composite built above is used unchanged.
            var fileProviderO = augmentation.FileProvider;
            Vallavan.FileSystem.IFileProvider fileProviderAugmented =
                fileProviderO == null
                    ? _fileProvider
                    : new Vallavan.FileSystem.CompositeFileProvider(_fileProvider, fileProviderO.Value);
            this.logger.Debug("Creating workflow agent for artificial workspace");
            // Some options are fixed on this route. Package resolution is always Transitive, and
            // the argument after acceptedModuleFormats is always false.
            // isResolvingModulesUsingPackageCache None becomes false. A missing reactor becomes
            // PrismReactors.Noop, so the agent can always call options.reactor.Invoke, as
            // PublishStartedFunction and StopAsyncFunction do.
            Vallavan.Index.WorkspaceStartupAgentOptions options =
                new Vallavan.Index.WorkspaceStartupAgentOptions(
                    fileProviderAugmented,
                    sourceRef,
                    Vallavan.Workspace.PackageResolutionDepth.Transitive,
                    isResolvingModulesUsingPackageCache == null ? false : isResolvingModulesUsingPackageCache.Value,
                    augmentation.PackageCachePathResolver,
                    packageCache,
                    acceptedModuleFormats,
                    false,
                    onObject,
                    loading,
                    new CompilationUnitParseRunner(logger, fileProviderAugmented.Comparison),
                    logger,
                    reactor == null ? Vallavan.Basis.PrismReactors.Noop : reactor.Value);
            // The agent is built directly from the options with the constructor.
            // WorkspaceStartupAgent.Create, which the regular route uses, is not involved here.
            Vallavan.Index.IWorkspaceStartupAgent agent =
                new Vallavan.Index.WorkspaceStartupAgent(options);
            // Wraps the ready agent as an async that completes immediately, which is the
            // FSharpAsync result the Bind continuation has to return.
            return
                AsyncPrimitives
                .MakeAsync(
                    new AsyncValueReturn(
                        value: agent
                    )
                );
        }
    }
    /// <summary>
    /// Artificial-route step that runs computation (the app.json creation async) and hands its
    /// provider to a new AugmentedProviderAgentFactory. If computation fails or is cancelled, Bind
    /// never invokes the factory, and the failure reaches whoever awaits the agent.
    /// </summary>
    [Serializable]
    internal sealed class AugmentedProviderBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Vallavan.FileSystem.IFileProvider fileProvider;
        public Serilog.ILogger logger;
        public FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public Vallavan.Workspace.ModuleFormats acceptedModuleFormats;
        public Vallavan.Workspace.Synchronicity loading;
        public Vallavan.Workspace.IPackageCachePathSettingResolver settingResolver;
        /// <summary>
        /// Async that yields the provider holding the generated app.json. It is started only when
        /// this bind is invoked.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Vallavan.FileSystem.IFileProvider> computation;
        [DebuggerNonUserCode]
        internal AugmentedProviderBindFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Vallavan.FileSystem.IFileProvider fileProvider, Serilog.ILogger logger, FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<bool> isResolvingModulesUsingPackageCache, Vallavan.Workspace.ModuleFormats acceptedModuleFormats, Vallavan.Workspace.Synchronicity loading, Vallavan.Workspace.IPackageCachePathSettingResolver settingResolver, FSharpAsync<Vallavan.FileSystem.IFileProvider> computation)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.fileProvider = fileProvider;
            this.logger = logger;
            this.reactor = reactor;
            this.onObject = onObject;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.acceptedModuleFormats = acceptedModuleFormats;
            this.loading = loading;
            this.settingResolver = settingResolver;
            this.computation = computation;
        }
        /// <summary>
        /// A new factory is created on every invocation, so running the outer async twice runs the
        /// app.json step twice and builds two separate agents.
        /// </summary>
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent> ctxt) =>
            AsyncPrimitives.Bind<Vallavan.Index.IWorkspaceStartupAgent, Vallavan.FileSystem.IFileProvider>(ctxt, this.computation, new AugmentedProviderAgentFactory(this.sourceRef, this.packageCache, this.fileProvider, this.logger, this.reactor, this.onObject, this.isResolvingModulesUsingPackageCache, this.acceptedModuleFormats, this.loading, this.settingResolver));
    }
    /// <summary>
    /// Body that runs inside the CreateArtificialAsync trace activity. It gives the optional values
    /// their defaults once, builds the constant package path resolver and the app.json async, and
    /// leaves the rest to AugmentedProviderBindFunction.
    /// </summary>
    [Serializable]
    internal sealed class ArtificialActivityFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Vallavan.FileSystem.IFileProvider fileProvider;
        public Serilog.ILogger logger;
        public FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor;
        /// <summary>
        /// Optional values arrive as F# options, where null is None. Invoke replaces them with
        /// defaults before they go further.
        /// </summary>
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats;
        [DebuggerNonUserCode]
        internal ArtificialActivityFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Vallavan.FileSystem.IFileProvider fileProvider, Serilog.ILogger logger, FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<bool> isResolvingModulesUsingPackageCache, FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.fileProvider = fileProvider;
            this.logger = logger;
            this.reactor = reactor;
            this.loading = loading;
            this.onObject = onObject;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.acceptedModuleFormats = acceptedModuleFormats;
        }
        /// <summary>
        /// The activity argument is held only by the surrounding Using. The activity ends when the
        /// chain returned here completes, fails or is cancelled.
        /// </summary>
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(System.Diagnostics.Activity _arg1)
        {
            this.logger.Debug("Creating package cache settings resolver");
            // None falls back to default(ModuleFormats). On the regular route the option instead
            // passes to WorkspaceStartupAgent.Create unchanged.
            Vallavan.Workspace.ModuleFormats acceptedModuleFormats_ = this.acceptedModuleFormats == null ? default(Vallavan.Workspace.ModuleFormats) : this.acceptedModuleFormats.Value;
            // None means Synchronous. The same value goes to both the workspace augmentation and
            // the agent options, so they load in the same mode.
            Vallavan.Workspace.Synchronicity loading_ = this.loading == null ? Vallavan.Workspace.Synchronicity.Synchronous : this.loading.Value;
            // The resolver is built once from a single fixed PrismSpecial resolution with
            // PathRecursionDepth.Bottom. It is then shared with the augmentation step in
            // AugmentedProviderAgentFactory.
            Vallavan.Workspace.IPackageCachePathSettingResolver settingResolver =
                Vallavan.Workspace.ConstantPackageCachePathSettingResolver
                    .New(
                        Vallavan.Workspace.PackagePathSettingResolution.NewPrismSpecial(
                            "",
                            Vallavan.FileSystem.PathRecursionDepth.Bottom
                        )
                    );
            this.logger.Debug("Creating artificial in-memory app.json package file with dependencies on latest versions of found packages");
            // Only builds the async that yields the extended provider. It runs when
            // AugmentedProviderBindFunction binds it, and it receives the original provider and
            // the source ref's Type.
            FSharpAsync<Vallavan.FileSystem.IFileProvider> augmentedFileProviderAsync =
                Vallavan.Workspace.ArtificialModuleAugmentation.CreateAppJsonFileWithDepencenciesAsync(
                    fileProvider,
                    sourceRef.Type,
                    logger);
            // The original provider, not the extended one, goes to the bind function. The factory
            // later combines it with the provider this async yields.
            return
                AsyncPrimitives
                    .MakeAsync(
                        new AugmentedProviderBindFunction(this.sourceRef, this.packageCache, this.fileProvider, this.logger, this.reactor, this.onObject, this.isResolvingModulesUsingPackageCache, acceptedModuleFormats_, loading_, settingResolver, augmentedFileProviderAsync)
                    );
        }
    }
    /// <summary>
    /// Entry step of the artificial route. It opens a trace activity and keeps it alive for the
    /// whole agent-building chain through the async Using, which disposes it whether the chain
    /// succeeds, fails or is cancelled.
    /// </summary>
    [Serializable]
    internal sealed class CreateArtificialScopeFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Vallavan.FileSystem.IFileProvider fileProvider;
        public Serilog.ILogger logger;
        public FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor;
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats;
        [DebuggerNonUserCode]
        internal CreateArtificialScopeFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Vallavan.FileSystem.IFileProvider fileProvider, Serilog.ILogger logger, FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<bool> isResolvingModulesUsingPackageCache, FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.fileProvider = fileProvider;
            this.logger = logger;
            this.reactor = reactor;
            this.loading = loading;
            this.onObject = onObject;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.acceptedModuleFormats = acceptedModuleFormats;
        }
        /// <summary>
        /// The activity is started inside Invoke rather than in the constructor, so each run of the
        /// async gets a fresh activity.
        /// </summary>
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            System.Diagnostics.Activity activity = Vallavan.Index.WorkspaceStartupAgent.trace.Info("CreateArtificialAsync");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity, new ArtificialActivityFunction(sourceRef: this.sourceRef, packageCache: this.packageCache, fileProvider: this.fileProvider, logger: this.logger, reactor: this.reactor, loading: this.loading, onObject: this.onObject, isResolvingModulesUsingPackageCache: this.isResolvingModulesUsingPackageCache, acceptedModuleFormats: this.acceptedModuleFormats));
        }
    }
    /// <summary>
    /// Same immediate-success body as AsyncValueReturn, used here by the regular route.
    /// </summary>
    [Serializable]
    internal sealed class AsyncAgentReturn : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.Index.IWorkspaceStartupAgent value;
        [DebuggerNonUserCode]
        internal AsyncAgentReturn(Vallavan.Index.IWorkspaceStartupAgent value)
        {
            this.value = value;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent> ctxt) => Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent>.Success(ctxt, this.value);
    }
    /// <summary>
    /// Deferred call to WorkspaceStartupAgent.Create that holds every regular-route argument
    /// exactly as received, with options still unresolved. CreateAdaptiveActivityFunction wraps it
    /// in Delay, so Create runs only if the regular route is taken.
    /// </summary>
    [Serializable]
    internal sealed class CreateAgentDelayFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Serilog.ILogger logger;
        public FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor;
        public FSharpOption<bool> memoryCacheFiles;
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        public FSharpOption<bool> keepObjectsInMemory;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public FSharpOption<Vallavan.Workspace.PackageResolutionDepth> packageResolutionDepth;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public FSharpOption<Vallavan.Workspace.IPackageCachePathSettingResolver> settingResolver;
        public FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats;
        [DebuggerNonUserCode]
        internal CreateAgentDelayFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Serilog.ILogger logger, FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor, FSharpOption<bool> memoryCacheFiles, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<bool> keepObjectsInMemory, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<Vallavan.Workspace.PackageResolutionDepth> packageResolutionDepth, FSharpOption<bool> isResolvingModulesUsingPackageCache, FSharpOption<Vallavan.Workspace.IPackageCachePathSettingResolver> settingResolver, FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.logger = logger;
            this.reactor = reactor;
            this.memoryCacheFiles = memoryCacheFiles;
            this.loading = loading;
            this.keepObjectsInMemory = keepObjectsInMemory;
            this.onObject = onObject;
            this.packageResolutionDepth = packageResolutionDepth;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.settingResolver = settingResolver;
            this.acceptedModuleFormats = acceptedModuleFormats;
        }
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // All arguments pass through unchanged, so defaults for None values are decided inside
            // Create. The artificial route, by contrast, resolves them in this file.
            Vallavan.Index.IWorkspaceStartupAgent agent = Vallavan.Index.WorkspaceStartupAgent.Create(sourceRef, packageCache, logger, reactor, memoryCacheFiles, loading, keepObjectsInMemory, onObject, packageResolutionDepth, isResolvingModulesUsingPackageCache, settingResolver, acceptedModuleFormats);
            return AsyncPrimitives.MakeAsync(new AsyncAgentReturn(agent));
        }
    }
    /// <summary>
    /// Function behind CreateStartupAgentAsync. It carries the file provider chosen by
    /// ModuleFileCheckFunction into CreateArtificialAsync.
    /// </summary>
    [Serializable]
    internal sealed class CreateArtificialAgentFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public Serilog.ILogger logger;
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public Vallavan.FileSystem.IFileProvider fileProvider;
        [DebuggerNonUserCode]
        internal CreateArtificialAgentFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, Serilog.ILogger logger, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<bool> isResolvingModulesUsingPackageCache, Vallavan.FileSystem.IFileProvider fileProvider)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.onObject = onObject;
            this.logger = logger;
            this.loading = loading;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.fileProvider = fileProvider;
        }
        /// <summary>
        /// The two null arguments pass None for the reactor and for the accepted module formats.
        /// Every other argument is the value captured at construction.
        /// </summary>
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(Microsoft.FSharp.Core.Unit unitVar) =>
            Vallavan.Index.WorkspaceStartupAgent.CreateArtificialAsync(this.sourceRef, this.packageCache, this.fileProvider, this.logger, null, this.loading, this.onObject, this.isResolvingModulesUsingPackageCache, null);
    }

    /// <summary>
    /// Regular-route continuation that runs after the probed provider has been disposed. It ignores
    /// the unit result and returns the delayed regular-agent async, which Bind then runs.
    /// </summary>
    [Serializable]
    internal sealed class RegularAgentResult : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync;
        [DebuggerNonUserCode]
        internal RegularAgentResult(FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync)
        {
            this.regularAsync = regularAsync;
        }
        /// <summary>
        /// Returns the same stored async on every call. Because that async was built with Delay,
        /// Create runs afresh each time it is started.
        /// </summary>
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(Microsoft.FSharp.Core.Unit _arg5) => this.regularAsync;
    }
    /// <summary>
    /// Runs computation (the disposal of the probed provider) and continues with the regular agent
    /// only after it completes. If disposal throws, the regular agent is never created and the
    /// exception propagates.
    /// </summary>
    [Serializable]
    internal sealed class RegularAgentBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        [DebuggerNonUserCode]
        internal RegularAgentBindFunction(FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.regularAsync = regularAsync;
            this.computation = computation;
        }
        /// <summary>
        /// Bind keeps the order strict: disposal first, agent creation second.
        /// </summary>
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent> ctxt) =>
            AsyncPrimitives.Bind<Vallavan.Index.IWorkspaceStartupAgent, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new RegularAgentResult(this.regularAsync));
    }
    /// <summary>
    /// Chooses the route once the default file provider exists. It lists files matching the module
    /// pattern for the accepted formats, searching from FilePath.Empty with
    /// PathRecursionDepth.Bottom. Any match selects the regular agent; no match selects the
    /// artificial one.
    /// </summary>
    [Serializable]
    internal sealed class ModuleFileCheckFunction : FSharpFunc<Vallavan.FileSystem.IFileProvider, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Serilog.ILogger logger;
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats;
        /// <summary>
        /// Delayed regular-agent creation, started only on the regular branch.
        /// </summary>
        public FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync;
        [DebuggerNonUserCode]
        internal ModuleFileCheckFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Serilog.ILogger logger, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<bool> isResolvingModulesUsingPackageCache, FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.logger = logger;
            this.loading = loading;
            this.onObject = onObject;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.acceptedModuleFormats = acceptedModuleFormats;
            this.regularAsync = regularAsync;
        }
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(Vallavan.FileSystem.IFileProvider fileProvider)
        {
            // None falls back to default(ModuleFormats) before the search pattern is chosen, the
            // same fallback the artificial route uses.
            Vallavan.Workspace.ModuleFormats acceptedModuleFormats_ = this.acceptedModuleFormats == null ? default(Vallavan.Workspace.ModuleFormats) : this.acceptedModuleFormats.Value;
            Vallavan.FileSystem.FilePathPattern modulePattern = Vallavan.Workspace.WorkspaceFilePatterns.GetModulePattern(acceptedModuleFormats_);
            // ToList forces the whole search to finish before the branch, even though only whether
            // the list is empty is tested.
            FSharpList<Vallavan.FileSystem.FilePath> list = SeqModule.ToList(Vallavan.Workspace.IFileProviderExtensions.GetFilesWithPattern(fileProvider, Vallavan.FileSystem.FilePath.Empty, Vallavan.FileSystem.PathRecursionDepth.Bottom, modulePattern));
            // Example: a provider with two matching module files gives Length 2, so it is disposed
            // and the regular agent is built. An empty result gives Length 0 and hands the
            // still-open provider to the artificial route.
            if (list.Length > 0)
            {
                FSharpAsync<Microsoft.FSharp.Core.Unit> _awaitTask;

                // The regular agent's Create call receives no provider, so this one has no further
                // user on this branch. It is disposed before the agent is built.
                _awaitTask = FSharpAsync.AwaitTask(fileProvider.DisposeAsync().AsTask());

                // The disposal and the regular-agent creation are chained, so the agent is not
                // created until DisposeAsync has finished.
                return AsyncPrimitives
                    .MakeAsync(new RegularAgentBindFunction(this.regularAsync, _awaitTask));
            }

            // On this branch the provider is handed on undisposed. From here it belongs to the
            // chain that CreateStartupAgentAsync starts.
            return StartupAgentFactory.CreateStartupAgentAsync(this.sourceRef, this.packageCache, this.onObject, this.logger, this.loading, this.isResolvingModulesUsingPackageCache, fileProvider);
        }
    }
    /// <summary>
    /// Runs the async that creates the default file provider and passes its provider to a new
    /// ModuleFileCheckFunction. If opening the provider fails, the check is skipped and the whole
    /// agent creation fails.
    /// </summary>
    [Serializable]
    internal sealed class ModuleFileBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Serilog.ILogger logger;
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats;
        public FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Vallavan.FileSystem.IFileProvider> computation;
        [DebuggerNonUserCode]
        internal ModuleFileBindFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Serilog.ILogger logger, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<bool> isResolvingModulesUsingPackageCache, FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync, FSharpAsync<Vallavan.FileSystem.IFileProvider> computation)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.logger = logger;
            this.loading = loading;
            this.onObject = onObject;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.acceptedModuleFormats = acceptedModuleFormats;
            this.regularAsync = regularAsync;
            this.computation = computation;
        }
        /// <summary>
        /// A new check function is created per invocation, so every run of the adaptive async
        /// probes its own freshly opened provider.
        /// </summary>
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Index.IWorkspaceStartupAgent> ctxt) =>
            AsyncPrimitives.Bind<Vallavan.Index.IWorkspaceStartupAgent, Vallavan.FileSystem.IFileProvider>(ctxt, this.computation, new ModuleFileCheckFunction(this.sourceRef, this.packageCache, this.logger, this.loading, this.onObject, this.isResolvingModulesUsingPackageCache, this.acceptedModuleFormats, this.regularAsync));
    }
    /// <summary>
    /// Body that runs inside the CreateAdaptiveAsync activity. It prepares the regular route
    /// lazily, then picks the path from the source ref's union Tag.
    /// </summary>
    [Serializable]
    internal sealed class CreateAdaptiveActivityFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Serilog.ILogger logger;
        public FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor;
        /// <summary>
        /// Used twice: as an argument to Create on the regular route and as an argument to
        /// CreateDefaultFileProviderAsync when the source is probed.
        /// </summary>
        public FSharpOption<bool> memoryCacheFiles;
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        /// <summary>
        /// Reaches only the regular route. It is not forwarded to CreateStartupAgentAsync when no
        /// modules are found.
        /// </summary>
        public FSharpOption<bool> keepObjectsInMemory;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        /// <summary>
        /// Reaches only the regular route. The artificial options built in
        /// AugmentedProviderAgentFactory always use Transitive.
        /// </summary>
        public FSharpOption<Vallavan.Workspace.PackageResolutionDepth> packageResolutionDepth;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        /// <summary>
        /// Reaches only the regular route. ArtificialActivityFunction builds its own constant
        /// resolver instead.
        /// </summary>
        public FSharpOption<Vallavan.Workspace.IPackageCachePathSettingResolver> settingResolver;
        public FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats;
        [DebuggerNonUserCode]
        internal CreateAdaptiveActivityFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Serilog.ILogger logger, FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor, FSharpOption<bool> memoryCacheFiles, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<bool> keepObjectsInMemory, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<Vallavan.Workspace.PackageResolutionDepth> packageResolutionDepth, FSharpOption<bool> isResolvingModulesUsingPackageCache, FSharpOption<Vallavan.Workspace.IPackageCachePathSettingResolver> settingResolver, FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.logger = logger;
            this.reactor = reactor;
            this.memoryCacheFiles = memoryCacheFiles;
            this.loading = loading;
            this.keepObjectsInMemory = keepObjectsInMemory;
            this.onObject = onObject;
            this.packageResolutionDepth = packageResolutionDepth;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.settingResolver = settingResolver;
            this.acceptedModuleFormats = acceptedModuleFormats;
        }
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(System.Diagnostics.Activity _arg3)
        {
            // Delay keeps WorkspaceStartupAgent.Create from running now. If the probe takes the
            // artificial branch, Create is never called.
            FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> regularAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new CreateAgentDelayFunction(sourceRef: this.sourceRef, packageCache: this.packageCache, logger: this.logger, reactor: this.reactor, memoryCacheFiles: this.memoryCacheFiles, loading: this.loading, keepObjectsInMemory: this.keepObjectsInMemory, onObject: this.onObject, packageResolutionDepth: this.packageResolutionDepth, isResolvingModulesUsingPackageCache: this.isResolvingModulesUsingPackageCache, settingResolver: this.settingResolver, acceptedModuleFormats: this.acceptedModuleFormats));
            // Tags 0, 1, 3, 4 and 5 probe the source for module files first. Any other tag, for
            // example 2, goes straight to the regular route without opening a provider here.
            switch (this.sourceRef.Tag)
            {
                case 0:
                case 1:
                case 3:
                case 4:
                case 5:
                    // loading and memoryCacheFiles pass through as options, and the last argument
                    // is None. The resulting async is not started until ModuleFileBindFunction
                    // binds it.
                    FSharpAsync<Vallavan.FileSystem.IFileProvider> computation = Vallavan.Workspace.WorkspaceSourceRefExtensions.CreateDefaultFileProviderAsync(this.sourceRef, this.logger, this.loading, this.memoryCacheFiles, null);
                    return AsyncPrimitives
                        .MakeAsync(new ModuleFileBindFunction(this.sourceRef, this.packageCache, this.logger, this.loading, this.onObject, this.isResolvingModulesUsingPackageCache, this.acceptedModuleFormats, regularAsync, computation));
                // No probe is made, so regularAsync itself is the result and Create runs when the
                // caller starts it.
                default:
                    return regularAsync;
            }
        }
    }
    /// <summary>
    /// Entry step of the adaptive route. It opens the CreateAdaptiveAsync trace activity and keeps
    /// it open across provider creation, the module probe and agent creation, disposing it however
    /// that chain ends.
    /// </summary>
    [Serializable]
    internal sealed class CreateAdaptiveScopeFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent>>
    {
        public Vallavan.Workspace.WorkspaceSourceRef sourceRef;
        public Vallavan.Workspace.IPackageCacheAgent packageCache;
        public Serilog.ILogger logger;
        public FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor;
        public FSharpOption<bool> memoryCacheFiles;
        public FSharpOption<Vallavan.Workspace.Synchronicity> loading;
        public FSharpOption<bool> keepObjectsInMemory;
        public FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject;
        public FSharpOption<Vallavan.Workspace.PackageResolutionDepth> packageResolutionDepth;
        public FSharpOption<bool> isResolvingModulesUsingPackageCache;
        public FSharpOption<Vallavan.Workspace.IPackageCachePathSettingResolver> settingResolver;
        public FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats;
        [DebuggerNonUserCode]
        internal CreateAdaptiveScopeFunction(Vallavan.Workspace.WorkspaceSourceRef sourceRef, Vallavan.Workspace.IPackageCacheAgent packageCache, Serilog.ILogger logger, FSharpOption<FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, FSharpAsync<Microsoft.FSharp.Core.Unit>>> reactor, FSharpOption<bool> memoryCacheFiles, FSharpOption<Vallavan.Workspace.Synchronicity> loading, FSharpOption<bool> keepObjectsInMemory, FSharpOption<Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>> onObject, FSharpOption<Vallavan.Workspace.PackageResolutionDepth> packageResolutionDepth, FSharpOption<bool> isResolvingModulesUsingPackageCache, FSharpOption<Vallavan.Workspace.IPackageCachePathSettingResolver> settingResolver, FSharpOption<Vallavan.Workspace.ModuleFormats> acceptedModuleFormats)
        {
            this.sourceRef = sourceRef;
            this.packageCache = packageCache;
            this.logger = logger;
            this.reactor = reactor;
            this.memoryCacheFiles = memoryCacheFiles;
            this.loading = loading;
            this.keepObjectsInMemory = keepObjectsInMemory;
            this.onObject = onObject;
            this.packageResolutionDepth = packageResolutionDepth;
            this.isResolvingModulesUsingPackageCache = isResolvingModulesUsingPackageCache;
            this.settingResolver = settingResolver;
            this.acceptedModuleFormats = acceptedModuleFormats;
        }
        public override FSharpAsync<Vallavan.Index.IWorkspaceStartupAgent> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            System.Diagnostics.Activity activity = Vallavan.Index.WorkspaceStartupAgent.trace.Info("CreateAdaptiveAsync");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity, new CreateAdaptiveActivityFunction(sourceRef: this.sourceRef, packageCache: this.packageCache, logger: this.logger, reactor: this.reactor, memoryCacheFiles: this.memoryCacheFiles, loading: this.loading, keepObjectsInMemory: this.keepObjectsInMemory, onObject: this.onObject, packageResolutionDepth: this.packageResolutionDepth, isResolvingModulesUsingPackageCache: this.isResolvingModulesUsingPackageCache, settingResolver: this.settingResolver, acceptedModuleFormats: this.acceptedModuleFormats));
        }
    }
    /// <summary>
    /// Continuation that runs after the discovery agent's StartAsync succeeds. It acknowledges the
    /// Start request, so a caller waiting in PostAndAsyncReply resumes only once discovery has
    /// started.
    /// </summary>
    [Serializable]
    internal sealed class ReplyOkFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        [DebuggerNonUserCode]
        internal ReplyOkFunction(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply)
        {
            this.reply = reply;
        }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg7)
        {
            // Ok is sent only after StartAsync has completed. A failure there goes to
            // ReplyFailHandler instead, so the reply is settled exactly one way.
            this.reply.Ok(null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    /// <summary>
    /// Runs the discovery start computation and then ReplyOkFunction.
    /// </summary>
    [Serializable]
    internal sealed class ReplyOkBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        [DebuggerNonUserCode]
        internal ReplyOkBindFunction(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.reply = reply;
            this.computation = computation;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new ReplyOkFunction(this.reply));
    }
    [Serializable]
    internal sealed partial class StartDiscoveryFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        /// <summary>
        /// Starts the discovery agent through its IProcessAgent interface and replies Ok
        /// afterwards. workspaceDiscoveryAgent.Value is read when this step runs, not when the
        /// message arrives.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = ((Vallavan.Workspace.IProcessAgent<Microsoft.FSharp.Core.Unit>)this.@this.workspaceDiscoveryAgent.Value).StartAsync();
            return AsyncPrimitives.MakeAsync(new ReplyOkBindFunction(this.reply, computation1));
        }
    }
    /// <summary>
    /// Error handler for starting discovery. It settles the caller's reply with Fail first, then
    /// rethrows, so StopErrorHandler further out also sees the error and posts InternalStop.
    /// </summary>
    [Serializable]
    internal sealed class ReplyFailHandler : FSharpFunc<System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        [DebuggerNonUserCode]
        internal ReplyFailHandler(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply)
        {
            this.reply = reply;
        }
        public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception ex)
        {
            // Settling the reply before rethrowing means the waiting caller sees the failure even
            // though the detached sequence goes on to handle it.
            this.reply.Fail(ex);
            // ExceptionDispatchInfo rethrows the same exception object with its original stack
            // trace rather than a new one.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
            throw new System.Exception("Unreachable code detected.");
        }
    }
    /// <summary>
    /// Wraps the start-and-reply step in try/with, so the reply is always settled (Ok on success,
    /// Fail on error) before an error moves outward.
    /// </summary>
    [Serializable]
    internal sealed class ReplyTryFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        [DebuggerNonUserCode]
        internal ReplyTryFunction(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.reply = reply;
            this.computation = computation;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new ReplyFailHandler(this.reply));
    }
    [Serializable]
    internal sealed partial class StartIndexingFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        /// <summary>
        /// Runs after discovery has completed. It asks the discovery agent to index the workspace,
        /// then posts StartIndexing, which HandleMessageFunction processes against the agent's
        /// state.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg9)
        {
            Vallavan.Workspace.IWorkspaceDiscoveryAgentExtensions.IndexWorkspaceAsync(this.@this.workspaceDiscoveryAgent.Value, this.@this.options.logger);
            // Post with no token only queues the message. Whether StartIndexing is accepted is
            // decided later by CanProcess.
            this.@this.Post(Vallavan.Index.WorkspaceStartupAgentMessage.StartIndexing, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class StartIndexingBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        /// <summary>
        /// Waits for the discovery agent's Completion before StartIndexingFunction runs. If that
        /// task faults or is cancelled, StartIndexing is never posted and the error goes to
        /// StopErrorHandler.
        /// </summary>
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new StartIndexingFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class AwaitDiscoveryFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Turns the discovery agent's Completion task into an async, which
            // StartIndexingBindFunction then awaits.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = FSharpAsync.AwaitTask<Microsoft.FSharp.Core.Unit>(((Vallavan.Workspace.IProcessAgent<Microsoft.FSharp.Core.Unit>)this.@this.workspaceDiscoveryAgent.Value).Completion);
            return AsyncPrimitives.MakeAsync(new StartIndexingBindFunction(this.@this, computation1));
        }
    }
    /// <summary>
    /// Sequencing helper: ignores the unit result of the first step and yields a prebuilt second
    /// async, giving first-then-second order when passed to Bind.
    /// </summary>
    [Serializable]
    internal sealed class SecondStepFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
        [DebuggerNonUserCode]
        internal SecondStepFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
        {
            this.computation2 = computation2;
        }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => this.computation2;
    }
    /// <summary>
    /// Runs computation1, then part2. If computation1 fails, part2 is skipped.
    /// </summary>
    [Serializable]
    internal sealed class SequenceFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
        [DebuggerNonUserCode]
        internal SequenceFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
    }
    [Serializable]
    internal sealed partial class StartupSequenceFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        /// <summary>
        /// Builds two phases in order. First, start discovery and settle the reply inside
        /// ReplyTryFunction. Second, wait for discovery Completion and trigger indexing. Because
        /// ReplyFailHandler rethrows, a failed start also skips the second phase.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartDiscoveryFunction(this.@this, this.reply));
            // Only the first phase is wrapped with the reply handler. An error while waiting for
            // discovery Completion does not touch the reply, which by then has already been sent
            // Ok.
            computation1 = AsyncPrimitives.MakeAsync(new ReplyTryFunction(this.reply, computation1));
            // Delay keeps the Completion wait from starting until the first phase has succeeded.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AwaitDiscoveryFunction(this.@this));
            FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2 = new SecondStepFunction(computation);
            return AsyncPrimitives.MakeAsync(new SequenceFunction(computation1, part2));
        }
    }
    [Serializable]
    internal sealed partial class PostInternalStopFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public System.Exception ex;
        /// <summary>
        /// Posts InternalStop carrying the exception unless the agent is already Stopped.
        /// InternalStopActivityFunction would ignore such a message anyway.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // The state is read when this step runs, after the error has been logged, not when the
            // error occurred.
            if (this.@this.state.Tag != Vallavan.Index.WorkspaceStartupAgentState.Tags.Stopped)
            {
                this.@this.Post(Vallavan.Index.WorkspaceStartupAgentMessage.NewInternalStop(FSharpOption<System.Exception>.Some(this.ex)), null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    /// <summary>
    /// Same sequencing helper as SecondStepFunction, used by StopErrorHandler to post InternalStop
    /// after the logging step.
    /// </summary>
    [Serializable]
    internal sealed class SecondStepAsyncFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
        [DebuggerNonUserCode]
        internal SecondStepAsyncFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
        {
            this.computation2 = computation2;
        }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => this.computation2;
    }
    /// <summary>
    /// Runs the logging step and then the InternalStop post, in that order.
    /// </summary>
    [Serializable]
    internal sealed class SequenceBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
        [DebuggerNonUserCode]
        internal SequenceBindFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
    }
    [Serializable]
    internal sealed partial class StopErrorHandler : FSharpFunc<System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        /// <summary>
        /// Outermost handler of the detached startup sequence. Exceptions that Ex.isCancel
        /// classifies as cancellation are not logged; any other error is logged against the message
        /// descriptor. In both cases InternalStop is then posted with the exception. Returning Some
        /// marks the error handled, so the detached task itself completes normally.
        /// </summary>
        public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception ex)
        {
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            // Example: if the discovery Completion task is cancelled, awaiting it raises a
            // cancellation exception. Nothing is logged, but InternalStopActivityFunction still
            // faults the agent's completion with that exception.
            if (Vallavan.Basis.Ex.isCancel(ex))
            { computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(); }
            else
            {
                this.msg.Descriptor.LogErrorTo(this.@this.options.logger, this.@this.agentDescriptor, ex);
                computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            FSharpAsync<Microsoft.FSharp.Core.Unit> part1 = computation;
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PostInternalStopFunction(this.@this, ex));
            FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2 = new SecondStepAsyncFunction(computation1);
            return FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(AsyncPrimitives.MakeAsync(new SequenceBindFunction(part1, part2)));
        }
    }
    [Serializable]
    internal sealed partial class HandleMessageTryFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        /// <summary>
        /// Runs the startup sequence under StopErrorHandler, so an error there becomes an
        /// InternalStop message instead of a faulted detached task.
        /// </summary>
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new StopErrorHandler(this.@this, this.msg));
    }
    [Serializable]
    internal sealed partial class HandleMessageDelayFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StartupSequenceFunction(this.@this, this.reply));
            return AsyncPrimitives.MakeAsync(new HandleMessageTryFunction(this.@this, this.msg, computation));
        }
    }
    [Serializable]
    internal sealed partial class HandleStartActivityFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        /// <summary>
        /// Start handling. The state moves to StartedDiscovery first, so any later message is
        /// checked by CanProcess against the new state. The startup sequence is then launched as a
        /// task that is not awaited, so this handler returns at once. The reply is settled later by
        /// ReplyOkFunction or ReplyFailHandler.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity _arg6)
        {
            this.@this.updateState(Vallavan.Index.WorkspaceStartupAgentState.StartedDiscovery);
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new HandleMessageDelayFunction(this.@this, this.msg, this.reply));
            // StartAsTask with no creation options and no token starts the sequence on the thread
            // pool. task1 is not awaited here.
            System.Threading.Tasks.Task<Microsoft.FSharp.Core.Unit> task1 = FSharpAsync.StartAsTask<Microsoft.FSharp.Core.Unit>(computation2, null, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class FileUpdatedHandler : FSharpFunc<Vallavan.Workspace.WorkspaceFile, Microsoft.FSharp.Core.Unit>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        /// <summary>
        /// Forwards each workspace file update to the symbols agent and returns unit.
        /// </summary>
        public override Microsoft.FSharp.Core.Unit Invoke(Vallavan.Workspace.WorkspaceFile update)
        {
            this.@this.workspaceSymbolsAgent.Value.HandleFileUpdated(update);
            return null;
        }
    }
    [Serializable]
    internal sealed partial class FileTotalHandler : FSharpFunc<uint, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        /// <summary>
        /// Passes the file count produced by the workspace agent to the symbols agent once the
        /// tally is known.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(uint tally)
        {
            this.@this.workspaceSymbolsAgent.Value.HandleFileTotal(tally);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class FileTallyBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<uint> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, uint>(ctxt, this.computation, new FileTotalHandler(this.@this));
    }
    [Serializable]
    internal sealed partial class FileTallyFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Waits on the workspace agent's FileTally task. This runs as a child started just
            // before the workspace agent, so it simply waits until the tally exists.
            FSharpAsync<uint> computation = FSharpAsync.AwaitTask<uint>(((Vallavan.Workspace.IWorkspaceFileScope)this.@this.workspaceAgent.Value).FileTally);
            return AsyncPrimitives.MakeAsync(new FileTallyBindFunction(this.@this, computation));
        }
    }
    [Serializable]
    internal sealed partial class PostCompleteFunction : FSharpFunc<Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex>, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        /// <summary>
        /// Last step of indexing. It posts InternalComplete with the symbols agent's result, and
        /// HandleMessageFunction then turns that into the agent's completed result.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex> result)
        {
            this.@this.Post(Vallavan.Index.WorkspaceStartupAgentMessage.NewInternalComplete(result), null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class CompletionBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex>> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex>>(ctxt, this.computation, new PostCompleteFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class FinishIndexingFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        /// <summary>
        /// Runs after the workspace agent has completed. It first tells the symbols agent that file
        /// updates are finished, then discovers artifact files, then waits for the symbols agent's
        /// Completion to obtain the index.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg20)
        {
            // Comes before the Completion wait below, so the symbols agent has been told about the
            // end of updates before anything waits on its result.
            this.@this.workspaceSymbolsAgent.Value.HandleFileUpdatesCompleted();
            Vallavan.Workspace.IWorkspaceAgentExtensions.DiscoverArtifactFiles(this.@this.workspaceAgent.Value, this.@this.options.logger);
            // If the symbols agent's Completion faults, PostCompleteFunction is skipped and
            // LogAndStopHandler posts InternalStop instead.
            FSharpAsync<Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex>> computation = FSharpAsync.AwaitTask<Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex>>(this.@this.workspaceSymbolsAgent.Value.Completion);
            return AsyncPrimitives.MakeAsync(new CompletionBindFunction(this.@this, computation));
        }
    }
    [Serializable]
    internal sealed partial class FinishIndexingBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new FinishIndexingFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class WorkspaceCompletionFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg19)
        {
            // Waits for the workspace agent's Completion even when WhenAny already returned it.
            // Awaiting an already-finished task returns immediately, or rethrows if that task
            // faulted.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = FSharpAsync.AwaitTask<Microsoft.FSharp.Core.Unit>(((Vallavan.Workspace.IProcessAgent<Microsoft.FSharp.Core.Unit>)this.@this.workspaceAgent.Value).Completion);
            return AsyncPrimitives.MakeAsync(new FinishIndexingBindFunction(this.@this, computation));
        }
    }
    [Serializable]
    internal sealed partial class WorkspaceCompletionBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new WorkspaceCompletionFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class AwaitFirstTaskFunction : FSharpFunc<System.Threading.Tasks.Task, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        /// <summary>
        /// firstDone is whichever of the two completions finished first. Awaiting it raises that
        /// task's exception. For example, if the symbols agent faults before the workspace agent
        /// completes, the chain ends here and LogAndStopHandler posts InternalStop without waiting
        /// for the workspace.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Threading.Tasks.Task firstDone)
        {
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = FSharpAsync.AwaitTask(firstDone);
            return AsyncPrimitives.MakeAsync(new WorkspaceCompletionBindFunction(this.@this, computation));
        }
    }
    [Serializable]
    internal sealed partial class AwaitFirstTaskBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<System.Threading.Tasks.Task> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, System.Threading.Tasks.Task>(ctxt, this.computation, new AwaitFirstTaskFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class WhenAnyCompletionFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg17)
        {
            // Task.WhenAny itself completes successfully as soon as either the workspace agent's
            // or the symbols agent's Completion finishes, and yields that task. Any error is
            // raised only when that task is awaited in the next step.
            FSharpAsync<System.Threading.Tasks.Task> computation = FSharpAsync.AwaitTask<System.Threading.Tasks.Task>(System.Threading.Tasks.Task.WhenAny(((Vallavan.Workspace.IProcessAgent<Unit>)@this.workspaceAgent.Value).Completion, @this.workspaceSymbolsAgent.Value.Completion));
            return AsyncPrimitives.MakeAsync(new AwaitFirstTaskBindFunction(this.@this, computation));
        }
    }
    [Serializable]
    internal sealed partial class WhenAnyBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new WhenAnyCompletionFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class StartWorkspaceFunction : FSharpFunc<FSharpAsync<Microsoft.FSharp.Core.Unit>, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        /// <summary>
        /// _arg16 is the handle to the already-started file-tally child and is not awaited here.
        /// The workspace agent starts last, so the symbols agent and the tally wait are already
        /// running when it starts.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(FSharpAsync<Microsoft.FSharp.Core.Unit> _arg16)
        {
            // The chain continues only after StartAsync returns. WhenAnyBindFunction then moves on
            // to waiting for the completions.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = ((Vallavan.Workspace.IProcessAgent<Microsoft.FSharp.Core.Unit>)this.@this.workspaceAgent.Value).StartAsync();
            return AsyncPrimitives.MakeAsync(new WhenAnyBindFunction(this.@this, computation1));
        }
    }
    [Serializable]
    internal sealed partial class StartWorkspaceBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpAsync<Microsoft.FSharp.Core.Unit>> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>(ctxt, this.computation, new StartWorkspaceFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class StartChildFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg14)
        {
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation4 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FileTallyFunction(this.@this));
            // StartChild begins the tally wait as a child that shares this async's cancellation
            // and yields a handle, so the chain goes on without waiting for the tally.
            FSharpAsync<FSharpAsync<Microsoft.FSharp.Core.Unit>> computation2 = FSharpAsync.StartChild<Microsoft.FSharp.Core.Unit>(computation4, null);
            return AsyncPrimitives.MakeAsync(new StartWorkspaceBindFunction(this.@this, computation2));
        }
    }
    [Serializable]
    internal sealed partial class StartSymbolsBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        /// <summary>
        /// Waits for the symbols agent to finish starting before the tally child and the workspace
        /// agent are started.
        /// </summary>
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new StartChildFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class SymbolsStartFunction : FSharpFunc<System.IDisposable, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.IDisposable _arg13)
        {
            // _arg13 is the subscription, held only by the surrounding Using. The symbols agent is
            // started after the subscription exists and before anything else.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = this.@this.workspaceSymbolsAgent.Value.StartAsync();
            return AsyncPrimitives.MakeAsync(new StartSymbolsBindFunction(this.@this, computation));
        }
    }
    [Serializable]
    internal sealed partial class DisposeUsingFunction : FSharpFunc<System.IDisposable, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.IDisposable subscription)
        {
            // Holds the FileUpdated subscription in an async Using. It is disposed when the rest
            // of indexing finishes, after InternalComplete has been posted, or when an error ends
            // the chain early.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(subscription, new SymbolsStartFunction(this.@this));
        }
    }
    [Serializable]
    internal sealed partial class SubscribeBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<System.IDisposable> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, System.IDisposable>(ctxt, this.computation, new DisposeUsingFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class SubscribeFileUpdatesFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            FSharpFunc<Vallavan.Workspace.WorkspaceFile, Microsoft.FSharp.Core.Unit> action = new FileUpdatedHandler(this.@this);
            // Subscribes before any agent in this chain is started, so every update the workspace
            // agent raises after it starts is forwarded to the symbols agent.
            FSharpAsync<System.IDisposable> computation =
                ((Vallavan.Workspace.IWorkspaceFileScope)
                this
                .@this
                .workspaceAgent
                .Value)
                .FileUpdated
                .SubscribeAsync
                (
                    action
                );
            return AsyncPrimitives.MakeAsync(new SubscribeBindFunction(this.@this, computation));
        }
    }
    [Serializable]
    internal sealed partial class LogAndStopHandler : FSharpFunc<System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        /// <summary>
        /// Handles any indexing error, cancellation included since there is no isCancel check here.
        /// It logs the error and posts InternalStop with the exception. Returning Some marks it
        /// handled, so the detached indexing task completes normally.
        /// </summary>
        public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception ex)
        {
            this.msg.Descriptor.LogErrorTo(this.@this.options.logger, this.@this.agentDescriptor, ex);
            this.@this.Post(Vallavan.Index.WorkspaceStartupAgentMessage.NewInternalStop(FSharpOption<System.Exception>.Some(ex)), null);
            return FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }
    }
    [Serializable]
    internal sealed partial class TryWithStopFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new LogAndStopHandler(this.@this, this.msg));
    }
    [Serializable]
    internal sealed partial class StopDelayFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Wraps the whole indexing chain, from the subscription through InternalComplete, in
            // LogAndStopHandler.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SubscribeFileUpdatesFunction(this.@this));
            return AsyncPrimitives.MakeAsync(new TryWithStopFunction(this.@this, this.msg, computation1));
        }
    }
    [Serializable]
    internal sealed partial class StartIndexingActivityFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity _arg11)
        {
            // StartIndexing handling. It sets StartedIndexing, then launches the indexing chain as
            // a task that is not awaited and returns at once. The chain later posts
            // InternalComplete or InternalStop back to the agent.
            this.@this.updateState(Vallavan.Index.WorkspaceStartupAgentState.StartedIndexing);
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StopDelayFunction(this.@this, this.msg));
            // Started on the thread pool with no token; task1 is not awaited here.
            System.Threading.Tasks.Task<Microsoft.FSharp.Core.Unit> task1 = FSharpAsync.StartAsTask<Microsoft.FSharp.Core.Unit>(computation2, null, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class SetCompletionFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex> result;
        /// <summary>
        /// The state becomes Stopped before the result is published, so any code resumed by the
        /// completion already finds the agent Stopped.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            this.@this.updateState(Vallavan.Index.WorkspaceStartupAgentState.Stopped);
            this.@this.completion.SetResult(this.result);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class LogErrorHandler : FSharpFunc<System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        /// <summary>
        /// If publishing the result throws, the error is logged and swallowed. The state has
        /// already been set to Stopped by then.
        /// </summary>
        public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception ex)
        {
            this.msg.Descriptor.LogErrorTo(this.@this.options.logger, this.@this.agentDescriptor, ex);
            return FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }
    }
    [Serializable]
    internal sealed partial class TryWithErrorFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new LogErrorHandler(this.@this, this.msg));
    }
    [Serializable]
    internal sealed partial class CompleteWithResultFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex> result;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity _arg23)
        {
            // InternalComplete handling: moves the agent to Stopped and publishes the index
            // result, with LogErrorHandler catching any failure.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SetCompletionFunction(this.@this, this.result));
            return AsyncPrimitives.MakeAsync(new TryWithErrorFunction(this.@this, this.msg, computation1));
        }
    }
    [Serializable]
    internal sealed partial class CompletionOutcomeFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public FSharpOption<System.Exception> errorOpt;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // None cancels the completion and Some(ex) faults it with ex. Both InternalStop
            // posters in this file pass Some, so for example an indexing error makes awaiters of
            // the completion see that same exception.
            if (this.errorOpt == null)
            {
                this.@this.completion.SetCanceled();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            System.Exception error = this.errorOpt.Value;
            this.@this.completion.SetException(error);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class LogErrorOptionHandler : FSharpFunc<System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception ex)
        {
            this.msg.Descriptor.LogErrorTo(this.@this.options.logger, this.@this.agentDescriptor, ex);
            return FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }
    }
    [Serializable]
    internal sealed partial class TryWithStopBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new LogErrorOptionHandler(this.@this, this.msg));
    }
    [Serializable]
    internal sealed partial class InternalStopActivityFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public FSharpOption<System.Exception> errorOpt;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity _arg25)
        {
            // Acts only when the agent is not already Stopped. A second InternalStop, or one that
            // arrives after InternalComplete, leaves the completion untouched.
            if (this.@this.state.Tag != Vallavan.Index.WorkspaceStartupAgentState.Tags.Stopped)
            {
                FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
                // The state becomes Stopped before the completion is settled, so later messages
                // see the agent stopped even if settling fails.
                this.@this.updateState(Vallavan.Index.WorkspaceStartupAgentState.Stopped);
                computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new CompletionOutcomeFunction(this.@this, this.errorOpt));
                return AsyncPrimitives.MakeAsync(new TryWithStopBindFunction(this.@this, this.msg, computation));
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class ReplyCancelFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        /// <summary>
        /// Stop handling, in this order: acknowledge the caller, cancel the completion, then mark
        /// the agent Stopped. If SetCanceled throws, the state update after it does not run and
        /// TrySetExceptionHandler takes over.
        /// </summary>
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            this.reply.Ok(null);
            this.@this.completion.SetCanceled();
            this.@this.updateState(Vallavan.Index.WorkspaceStartupAgentState.Stopped);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }
    [Serializable]
    internal sealed partial class TrySetExceptionHandler : FSharpFunc<System.Exception, FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public override FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception ex)
        {
            this.msg.Descriptor.LogErrorTo(this.@this.options.logger, this.@this.agentDescriptor, ex);
            // TrySetException reports through its return value whether the completion was still
            // unsettled. That value is not acted on, and the handler ends with unit either way.
            bool task1 = this.@this.completion.TrySetException(ex);
            return FSharpOption<FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }
    }
    [Serializable]
    internal sealed partial class TryWithCancelFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new TrySetExceptionHandler(this.@this, this.msg));
    }
    [Serializable]
    internal sealed partial class StopActivityFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity _arg27)
        {
            // Stop handling: runs the reply-and-cancel step under TrySetExceptionHandler.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ReplyCancelFunction(this.@this, this.reply));
            return AsyncPrimitives.MakeAsync(new TryWithCancelFunction(this.@this, this.msg, computation1));
        }
    }
    [Serializable]
    internal sealed partial class HandleMessageFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public Vallavan.Index.WorkspaceStartupAgentMessage msg;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // CanProcess decides from the current state whether msg is accepted. Each accepted
            // message gets a trace activity that the async Using keeps open while its handler
            // runs. The Start and StartIndexing handlers return right after launching detached
            // tasks, so their activities end before that work does.
            if (this.@this.state.CanProcess(this.msg))
            {
                switch (this.msg.Tag)
                {
                    case 1: //StartIndexing
                    {
                        System.Diagnostics.Activity activity2 = Vallavan.Index.WorkspaceStartupAgent.trace.Debug("HandleMessage.StartIndexing");
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity2, new StartIndexingActivityFunction(this.@this, this.msg));
                    }
                    case 2: //InternalComplete
                    {
                        // Tag 2 identifies InternalComplete, so this cast holds. Item is the
                        // symbol index result posted by PostCompleteFunction.
                        Vallavan.Index.WorkspaceStartupAgentMessage.InternalComplete completeMessage = (Vallavan.Index.WorkspaceStartupAgentMessage.InternalComplete)this.msg;
                        Vallavan.Basis.ResetRef<Vallavan.Index.WorkspaceSymbolIndex> item = completeMessage.Item;
                        System.Diagnostics.Activity activity3 = Vallavan.Index.WorkspaceStartupAgent.trace.Debug("HandleMessage.Complete");
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity3, new CompleteWithResultFunction(this.@this, this.msg, item));
                    }
                    case 3: //InternalStop
                    {
                        Vallavan.Index.WorkspaceStartupAgentMessage.InternalStop stopMessage = (Vallavan.Index.WorkspaceStartupAgentMessage.InternalStop)this.msg;
                        // Item is the optional exception that InternalStopActivityFunction uses to
                        // decide between cancelling and faulting the completion.
                        FSharpOption<System.Exception> errorOpt = stopMessage.Item;
                        System.Diagnostics.Activity activity4 = Vallavan.Index.WorkspaceStartupAgent.trace.Debug("HandleMessage.InternalError");
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity4, new InternalStopActivityFunction(this.@this, this.msg, errorOpt));
                    }
                    case 4: //Stop
                    {
                        Vallavan.Index.WorkspaceStartupAgentMessage.Stop stopRequest = (Vallavan.Index.WorkspaceStartupAgentMessage.Stop)this.msg;
                        // Item is the caller's reply channel, settled with Ok by
                        // ReplyCancelFunction.
                        Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> item = stopRequest.Item;
                        System.Diagnostics.Activity activity5 = Vallavan.Index.WorkspaceStartupAgent.trace.Debug("HandleMessage.Stop");
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity5, new StopActivityFunction(this.@this, this.msg, item));
                    }
                    default: //Start
                    {
                        Vallavan.Index.WorkspaceStartupAgentMessage.Start startMessage = (Vallavan.Index.WorkspaceStartupAgentMessage.Start)this.msg;
                        // Start carries the reply that ReplyOkFunction or ReplyFailHandler settles
                        // later from the detached task.
                        Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> item = startMessage.Item;
                        System.Diagnostics.Activity activity1 = Vallavan.Index.WorkspaceStartupAgent.trace.Debug("HandleMessage.Start");
                        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity1, new HandleStartActivityFunction(this.@this, this.msg, item));
                    }
                }
            }
            else
            {
                // Rejected messages still have their reply settled through ReplyDroppedMessage
                // before the drop is logged with false.
                this.msg.ReplyDroppedMessage();
                this.msg.Descriptor.LogTo(this.@this.options.logger, this.@this.agentDescriptor, false);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }
    /// <summary>
    /// Immediate-success body that yields a stored ErrorDirective.
    /// </summary>
    [Serializable]
    internal sealed class ErrorDirectiveReturn : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Basis.Agent.ErrorDirective>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Vallavan.Basis.Agent.ErrorDirective value;
        [DebuggerNonUserCode]
        internal ErrorDirectiveReturn(Vallavan.Basis.Agent.ErrorDirective value)
        {
            this.value = value;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Basis.Agent.ErrorDirective> ctxt) => Microsoft.FSharp.Control.AsyncActivation<Vallavan.Basis.Agent.ErrorDirective>.Success(ctxt, this.value);
    }
    /// <summary>
    /// Error policy that always answers ErrorDirective.Fail. It holds no fields, so the single
    /// shared Instance is used.
    /// </summary>
    [Serializable]
    internal sealed class FailDirectiveFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Basis.Agent.ErrorDirective>>
    {
        internal static readonly FailDirectiveFunction Instance = new FailDirectiveFunction();
        [DebuggerNonUserCode]
        internal FailDirectiveFunction() { }
        public override FSharpAsync<Vallavan.Basis.Agent.ErrorDirective> Invoke(Microsoft.FSharp.Core.Unit unitVar) =>
            AsyncPrimitives.MakeAsync(new ErrorDirectiveReturn(Vallavan.Basis.Agent.ErrorDirective.Fail));
    }
    /// <summary>
    /// Stateless function that returns an empty async, shared through Instance.
    /// </summary>
    [Serializable]
    internal sealed class ZeroFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        internal static readonly ZeroFunction Instance = new ZeroFunction();
        [DebuggerNonUserCode]
        internal ZeroFunction() { }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
    /// <summary>
    /// Builds a Start message around the reply channel that PostAndAsyncReply supplies.
    /// StartIfInitialFunction uses it.
    /// </summary>
    [Serializable]
    internal sealed class StartMessageFactory : FSharpFunc<Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit>, Vallavan.Index.WorkspaceStartupAgentMessage>
    {
        internal static readonly StartMessageFactory Instance = new StartMessageFactory();
        [DebuggerNonUserCode]
        internal StartMessageFactory() { }
        public override Vallavan.Index.WorkspaceStartupAgentMessage Invoke(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> Item) => Vallavan.Index.WorkspaceStartupAgentMessage.NewStart(Item);
    }
    /// <summary>
    /// Completes with unit at once. ZeroAsyncFunction wraps it as an async.
    /// </summary>
    [Serializable]
    internal sealed class UnitSuccessFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        internal static readonly UnitSuccessFunction Instance = new UnitSuccessFunction();
        [DebuggerNonUserCode]
        internal UnitSuccessFunction() { }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
    }
    /// <summary>
    /// Discards the unit from the Start reply and finishes, so the caller's async ends with unit
    /// once that reply arrives.
    /// </summary>
    [Serializable]
    internal sealed class ZeroAsyncFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        internal static readonly ZeroAsyncFunction Instance = new ZeroAsyncFunction();
        [DebuggerNonUserCode]
        internal ZeroAsyncFunction() { }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg32) => AsyncPrimitives.MakeAsync(StartupAgentFactory.UnitSuccessFunction.Instance);
    }
    /// <summary>
    /// Waits for the Start reply, then ends through ZeroAsyncFunction.
    /// </summary>
    [Serializable]
    internal sealed class ComputationBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        [DebuggerNonUserCode]
        internal ComputationBindFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.computation = computation;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, StartupAgentFactory.ZeroAsyncFunction.Instance);
    }
    [Serializable]
    internal sealed partial class StartIfInitialFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg31)
        {
            // The state is read when this step runs, after the reactor has handled the Started
            // event.
            Vallavan.Index.WorkspaceStartupAgentState state = this.@this.state;
            Vallavan.Index.WorkspaceStartupAgentState initial = Vallavan.Index.WorkspaceStartupAgentState.Initial;
            // Start is posted only while the state equals Initial. In any other state this step
            // returns at once. Example: once a Start has been handled the state is
            // StartedDiscovery, so a later StartAsync call only publishes the Started event again.
            if (state.Equals(initial, LanguagePrimitives.GenericEqualityComparer))
            {
                // PostAndAsyncReply waits for the reply, so StartAsync finishes only after
                // discovery has started or has failed, not when the message is queued.
                FSharpAsync<Microsoft.FSharp.Core.Unit> computation = this.@this.PostAndAsyncReply<Microsoft.FSharp.Core.Unit>(StartupAgentFactory.StartMessageFactory.Instance, Vallavan.Basis.Agent.AgentCancellation.AmbientPostToken);
                return AsyncPrimitives
                    .MakeAsync(new ComputationBindFunction(computation));
            }
            else
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
    }
    [Serializable]
    internal sealed partial class StartIfInitialBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new StartIfInitialFunction(this.@this));
    }
    [Serializable]
    internal sealed partial class PublishStartedFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity _arg30)
        {
            // Publishes the Started event to the reactor before Start is posted. options.reactor
            // is invoked directly, and the artificial route supplies PrismReactors.Noop when none
            // is given.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = this.@this.options.reactor.Invoke(Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>.NewStarted(Vallavan.Basis.PrismEvent.WorkspaceStartupAgent));
            return AsyncPrimitives.MakeAsync(new StartIfInitialBindFunction(this.@this, computation1));
        }
    }
    [Serializable]
    internal sealed partial class StartAsyncActivityFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Entry of the start chain. It opens the StartAsync trace activity and keeps it open
            // until the reactor call and the Start reply have both finished.
            System.Diagnostics.Activity activity = Vallavan.Index.WorkspaceStartupAgent.trace.Info("StartAsync");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity, new PublishStartedFunction(this.@this));
        }
    }
    /// <summary>
    /// Builds a Stop message around the reply from PostAndAsyncReply. StopAgentFunction uses it.
    /// </summary>
    [Serializable]
    internal sealed class StopMessageFactory : FSharpFunc<Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit>, Vallavan.Index.WorkspaceStartupAgentMessage>
    {
        internal static readonly StopMessageFactory Instance = new StopMessageFactory();
        [DebuggerNonUserCode]
        internal StopMessageFactory() { }
        public override Vallavan.Index.WorkspaceStartupAgentMessage Invoke(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> Item) => Vallavan.Index.WorkspaceStartupAgentMessage.NewStop(Item);
    }
    /// <summary>
    /// Completes with unit at once. ZeroComputationFunction wraps it.
    /// </summary>
    [Serializable]
    internal sealed class UnitReturn : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        internal static readonly UnitReturn Instance = new UnitReturn();
        [DebuggerNonUserCode]
        internal UnitReturn() { }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
    }
    /// <summary>
    /// Ends the Stop-request wait with unit.
    /// </summary>
    [Serializable]
    internal sealed class ZeroComputationFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        internal static readonly ZeroComputationFunction Instance = new ZeroComputationFunction();
        [DebuggerNonUserCode]
        internal ZeroComputationFunction() { }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg34) => AsyncPrimitives.MakeAsync(StartupAgentFactory.UnitReturn.Instance);
    }
    /// <summary>
    /// Waits for the Stop reply, then ends through ZeroComputationFunction.
    /// </summary>
    [Serializable]
    internal sealed class ZeroBindFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        [DebuggerNonUserCode]
        internal ZeroBindFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.computation = computation;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, StartupAgentFactory.ZeroComputationFunction.Instance);
    }
    /// <summary>
    /// Completes with unit at once. ZeroComputation wraps it.
    /// </summary>
    [Serializable]
    internal sealed class UnitSuccessReturn : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        internal static readonly UnitSuccessReturn Instance = new UnitSuccessReturn();
        [DebuggerNonUserCode]
        internal UnitSuccessReturn() { }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) => Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
    }
    /// <summary>
    /// Ends the reactor's Stopped-event call with unit.
    /// </summary>
    [Serializable]
    internal sealed class ZeroComputation : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        internal static readonly ZeroComputation Instance = new ZeroComputation();
        [DebuggerNonUserCode]
        internal ZeroComputation() { }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg35) => AsyncPrimitives.MakeAsync(StartupAgentFactory.UnitSuccessReturn.Instance);
    }
    /// <summary>
    /// Waits for the reactor's async, then ends through ZeroComputation.
    /// </summary>
    [Serializable]
    internal sealed class ZeroBindAsyncFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
        [DebuggerNonUserCode]
        internal ZeroBindAsyncFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
        {
            this.computation = computation;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation, StartupAgentFactory.ZeroComputation.Instance);
    }
    [Serializable]
    internal sealed partial class StopAsyncFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Publishes the Stopped event after any Stop request has been answered, and finishes
            // when the reactor's async does.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = this.@this.options.reactor.Invoke(Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>.NewStopped(Vallavan.Basis.PrismEvent.WorkspaceStartupAgent));
            return AsyncPrimitives.MakeAsync(new ZeroBindAsyncFunction(computation1));
        }
    }
    /// <summary>
    /// Sequencing helper like SecondStepFunction, used to run the Stopped event after the stop
    /// request.
    /// </summary>
    [Serializable]
    internal sealed class SecondComputationFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
        [DebuggerNonUserCode]
        internal SecondComputationFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
        {
            this.computation2 = computation2;
        }
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0) => this.computation2;
    }
    /// <summary>
    /// Runs the stop request, then the Stopped event. If the stop request fails, the event is
    /// skipped.
    /// </summary>
    [Serializable]
    internal sealed class SequenceChainFunction : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
        [DebuggerNonUserCode]
        internal SequenceChainFunction(FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }
        public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
            AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
    }
    [Serializable]
    internal sealed partial class StopAgentFunction : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Diagnostics.Activity _arg33)
        {
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, computation, computation3;
            // When the agent is not yet Stopped, this posts Stop and waits for the reply, which
            // ReplyCancelFunction sends before cancelling the completion. When the agent is
            // already Stopped, the post is skipped.
            if (this.@this.state.Tag != Vallavan.Index.WorkspaceStartupAgentState.Tags.Stopped)
            {
                computation = this.@this.PostAndAsyncReply<Microsoft.FSharp.Core.Unit>(StartupAgentFactory.StopMessageFactory.Instance, Vallavan.Basis.Agent.AgentCancellation.AmbientPostToken);
                computation3 = AsyncPrimitives.MakeAsync(new ZeroBindFunction(computation));
            }
            else
            {
                computation3 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            computation1 = computation3;
            // In both branches the Stopped event follows. For example, calling CompleteAsync after
            // indexing has posted InternalComplete still publishes Stopped without sending Stop.
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new StopAsyncFunction(this.@this));
            FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>> part2 = new SecondComputationFunction(computation2);
            return AsyncPrimitives.MakeAsync(new SequenceChainFunction(computation1, part2));
        }
    }
    [Serializable]
    internal sealed partial class CompleteAsyncFunction : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Microsoft.FSharp.Core.Unit>>
    {
        public Vallavan.Index.WorkspaceStartupAgent @this;
        public override FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            // Entry of the completion chain. It opens the CompleteAsync trace activity around
            // StopAgentFunction, and the activity lasts until both the stop request and the
            // Stopped event have finished.
            System.Diagnostics.Activity activity = Vallavan.Index.WorkspaceStartupAgent.trace.Info("CompleteAsync");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using(activity, new StopAgentFunction(this.@this));
        }
    }
}
