/*
 * Builds a startup agent over a file provider and source reference that the caller supplies, using
 * fixed settings in place of most of the adaptive constructor's defaults, then starts the agent
 * and returns it. As in the adaptive constructor, the returned async is deferred and creates a new
 * agent on each run. Objects are always kept in memory, packageResolutionDepth is fixed at
 * DependenciesDependencies, and resolving modules through the package cache defaults to on.
 */
using System;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Syntax;
using Vallavan.Workspace;

using AlObjectEvent = Microsoft.FSharp.Control.FSharpEvent<System.Tuple<Vallavan.Workspace.AlObjectInfo, System.Guid>>;
using Reactor = Microsoft.FSharp.Core.FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>;

namespace Vallavan.Index
{
    public partial class WorkspaceStartupAgent
    {
        public static FSharpAsync<IWorkspaceStartupAgent> CreateArtificialAsync(
            WorkspaceSourceRef sourceRef,
            IPackageCacheAgent packageCache,
            IFileProvider fileProvider,
            ILogger logger,
            [OptionalArgument] FSharpOption<Reactor> reactor,
            [OptionalArgument] FSharpOption<Synchronicity> loading,
            [OptionalArgument] FSharpOption<AlObjectEvent> onObject,
            [OptionalArgument] FSharpOption<bool> isResolvingModulesUsingPackageCache,
            [OptionalArgument] FSharpOption<ModuleFormats> acceptedModuleFormats
        ) =>
            DeferAsync(async () =>
            {
                // The source reference is used unchanged rather than passed through the
                // naming-convention configuration. The package cache path resolver throws for any
                // path it is given.
                var agent =
                    New(new WorkspaceStartupAgentOptions(
                        fileProvider: fileProvider,
                        sourceRef: sourceRef,
                        isResolvingModulesUsingPackageCache:
                            OptionModule.DefaultValue(true, isResolvingModulesUsingPackageCache),
                        packageCache: packageCache,
                        keepObjectsInMemory: true,
                        packageResolutionDepth: PackageResolutionDepth.DependenciesDependencies,
                        packageCachePathResolver:
                            FuncConvert.FromFunc<FilePath, FSharpList<PackageCachePathResolution>>(
                                _ => throw new Exception("not supported")),
                        acceptedModuleFormats:
                            OptionModule.DefaultValue(ModuleFormats.Default, acceptedModuleFormats),
                        parser:
                            FuncConvert.FromFunc<Tuple<SourceFileInfo, FSharpSet<PreprocessorSymbol>, FSharpList<CompilerDirective>>, CompilationUnitFile>(
                                parameters =>
                                {
                                    // The parser receives the source file, the preprocessor
                                    // symbols and the compiler directives as one tuple. Each
                                    // compilation unit it builds has its modules set from
                                    // LookupModule.CreateEmpty through WithModules, unlike the
                                    // default parser that the adaptive constructor uses.
                                    var (file, defines, directives) = parameters;
                                    return CompilationUnitFile.Create(file, defines, directives)
                                        .WithModules(LookupModule.CreateEmpty);
                                }),
                        logger: logger,
                        reactor: OptionModule.DefaultValue(
                            FuncConvert.FromFunc<Operation<PrismEvent>, FSharpAsync<Unit>>(
                                _ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()),
                            reactor),
                        loading: OptionModule.DefaultValue(Synchronicity.Synchronous, loading),
                        onObject: onObject
                    ));

                // Start is awaited before the agent is returned, so a failure during start fails
                // this async.
                await RunAsync(((IProcessAgent<ResetRef<WorkspaceSymbolIndex>>)agent).StartAsync());
                return agent;
            });
    }
}
