/*
 * Builds a workspace startup agent from a source reference and a package cache, fills each omitted
 * optional argument with a default, then starts the agent and hands it back. The returned async is
 * deferred, so the file provider and agent are created, and start is run, only when that async is
 * run, and anew on each run. Two defaults come from the source reference itself: whether files are
 * cached in memory, and whether modules are resolved through the package cache.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;

using AlObjectEvent = Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>;
using Reactor = Microsoft.FSharp.Core.FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>;

namespace Vallavan.Index
{
    public partial class WorkspaceStartupAgent
    {
        /// <summary>
        /// Each optional argument left as None falls back to the default chosen below, and a Some
        /// value is used as given.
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
            [OptionalArgument] FSharpOption<ModuleFormats> acceptedModuleFormats
        ) =>
            DeferAsync(async () =>
            {
                // Memory caching defaults to whether the source reference is a physical directory,
                // and passing memoryCacheFiles overrides that test.
                var fileProvider =
                    FileProvider.CreateNew(
                        useMemoryCache: OptionModule.DefaultValue(
                            SourceRef.isPhysicalDirectory(sourceRef),
                            memoryCacheFiles)
                    );

                // The file provider is built first because the configured source reference is
                // derived from it. DefaultWith runs its thunk only when the caller gave no value,
                // so resolving modules through the package cache is on unless the source reference
                // uses implicit modules. For example, a None argument with an implicit-modules
                // source gives false.
                var agent =
                    New(new WorkspaceStartupAgentOptions(
                        acceptedModuleFormats:
                            OptionModule.DefaultValue(ModuleFormats.Default, acceptedModuleFormats),
                        fileProvider: fileProvider,
                        packageCache: packageCache,
                        packageCachePathResolver:
                            DefaultConstructor.PackageCachePathResolver(
                                OptionModule.DefaultValue(DefaultConstructor.SettingResolver, settingResolver)),
                        onObject: onObject,
                        keepObjectsInMemory: OptionModule.DefaultValue(false, keepObjectsInMemory),
                        isResolvingModulesUsingPackageCache:
                            OptionModule.DefaultWith(
                                FuncConvert.FromFunc(() => !NamingConvention.isImplicitModules(sourceRef)),
                                isResolvingModulesUsingPackageCache),
                        packageResolutionDepth:
                            OptionModule.DefaultValue(PackageResolutionDepth.RootDependencies, packageResolutionDepth),
                        parser: DefaultConstructor.Parser,
                        loading: OptionModule.DefaultValue(Synchronicity.Synchronous, loading),
                        logger: logger,
                        reactor: OptionModule.DefaultValue(
                            FuncConvert.FromFunc<Operation<PrismEvent>, FSharpAsync<Unit>>(
                                _ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()),
                            reactor),
                        sourceRef: NamingConvention.configureSourceReference(fileProvider, sourceRef)
                    ));

                // StartAsync is an explicit interface member, hence the cast. Because it is
                // awaited here, the agent is returned only after start has finished, and an
                // exception from start fails this async instead.
                await RunAsync(((IProcessAgent<ResetRef<WorkspaceSymbolIndex>>)agent).StartAsync());
                return agent;
            });
    }
}
