/*
 * Finds a workspace's module files and packages, then resolves the modules they require in stages.
 * DiscoverDirectory walks a folder tree and posts each app.json to the agent's module block and
 * each .app to its package block. The per-file handlers run their async workflows to completion
 * under the agent's cancellation token, and log or record what fails. The resolution stages add
 * version constraints and resolutions to the agent's requiredModules, and AfterResolutionStage
 * hands on propagated dependencies between stages. Closing steps then collect unresolved and
 * unreadable modules, log a summary, number the causal chain and mark which discovered files were
 * used.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace ModuleResolution
{
    /// <summary>
    /// The discovery agent's folder walk, its package discovery step, the resolution stages and
    /// the names the closures call their helpers by.
    /// </summary>
    internal static partial class WorkspaceDiscoveryClosures
    {
        internal static int InitStep;

        /// <summary>
        /// Each of the members down to ProcessModuleDependenciesGeneratorWithDependentRef passes
        /// its arguments unchanged to the method it names and does nothing else, so behaviour
        /// changes belong in the named methods.
        /// </summary>
        internal static FSharpAsync<Unit> DiscoverWorkspaceModuleAsync(WorkspaceDiscoveryAgent @this, FSharpList<PackagePathSettingResolution> settingResolution, FilePath path, long len, Unit unitVar0) => ReadSourceFileAsync(@this, settingResolution, path, len, unitVar0);
        internal static FSharpAsync<Unit> ProcessPackageFile(WorkspaceDiscoveryAgent @this, PackagePathSettingResolution settingResolution, FilePath path, long len, DateTimeOffset timestamp, Unit unitVar0) => ProcessPackageAsync(@this, settingResolution, path, len, timestamp, unitVar0);
        internal static FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit> CreateContinuationRunner(FSharpAsync<Unit> computation, FSharpAsync<Unit> compensation, CancellationToken ct) => CreateRunWithContinuations(computation, compensation, ct);
        internal static void DispatchChoice<TResult, TException, TCancellation, TCompensationException, TCompensationCancellation>(FSharpChoice<TResult, TException, TCancellation> tupledArg0, FSharpChoice<Unit, TCompensationException, TCompensationCancellation> tupledArg1, FSharpFunc<TResult, Unit> f, FSharpFunc<Exception, Unit> g, FSharpFunc<TCancellation, Unit> tupledArg2)
            where TException : Exception where TCompensationException : Exception where TCompensationCancellation : Exception => CombineCompensationResults(tupledArg0, tupledArg1, f, g, tupledArg2);
        internal static void DispatchAfterCompensation<TResult, TException, TCancellation>(FSharpAsync<Unit> compensation, FSharpChoice<TResult, TException, TCancellation> compResult, FSharpFunc<TResult, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancellation, Unit> tupledArg2)
            where TException : Exception => RunCompensation(compensation, compResult, tupledArg0, tupledArg1, tupledArg2);
        internal static global::FSharp.Control.IAsyncEnumerable<ResolvedModule> ResolveModulesAsync(WorkspaceDiscoveryAgent @this, Unit unitVar0) => ResolveModules(@this, unitVar0);
        internal static FSharpAsync<Unit> ResolveRequiredModulesAndAddDependenciesTransitiveClosureAsync(WorkspaceDiscoveryAgent @this, Unit unitVar0) => ResolveRequiredModulesAsync(@this, unitVar0);
        internal static FSharpOption<ResolvedModule> TryResolveFromWorkspace(WorkspaceDiscoveryAgent @this, ModuleRef requiredModuleRef, RequiredModuleStatus requiredModuleStatus, Unit unitVar0) => TryResolveFromDiscoveries(@this, requiredModuleRef, requiredModuleStatus, unitVar0);
        internal static IEnumerable<Tuple<ModuleRef, ModuleDependency>> ProcessModuleDependenciesGeneratorWithDependentRef(WorkspaceDiscoveryAgent @this, Module propagatingModule) => GetPropagatedDependencies(@this, propagatingModule);

        internal static class DefaultEntropy
        {
            internal static readonly FSharpFunc<Unit, int> Instance = ZeroIntFunction.Instance;
        }

        /// <summary>
        /// Walks the files below root: every app.json goes to the module block, every .app to the
        /// package block. Folders holding a NavxManifest.xml are extracted packages, not the
        /// workspace's own files, so nothing below them is taken.
        /// </summary>
        internal static void DiscoverDirectory(WorkspaceDiscoveryAgent @this, FileName appJsonFile, FileName navxManifestFile, HashSet<FilePath> visitedPaths, FilePath root)
        {
            IFileProvider fileProvider = @this.Options.FileProvider;
            StringComparison comparison = fileProvider.Comparison;
            // One recursive listing to the bottom of root collects all three kinds of file at
            // once; the manifests are needed only to find the extracted folders below.
            List<FilePath> files = fileProvider.GetFiles(root, PathRecursionDepth.Bottom, new FilePathPattern(appJsonFile.Name, navxManifestFile.Name, "*.app")).ToList();
            // A manifest whose parent has an empty name marks no folder, so it excludes nothing;
            // for example ws/pkg/NavxManifest.xml adds ws/pkg.
            List<FilePath> extracted = files.Where(f => string.Equals(f.LastName, navxManifestFile.Name, comparison) && f.Parent.Name.Length > 0).Select(f => f.Parent).ToList();
            foreach (FilePath file in files)
            {
                // visitedPaths.Add returning false means the path was already taken from this set,
                // so each file is posted at most once per set, even when walks overlap.
                if (!visitedPaths.Add(file) || string.Equals(file.LastName, navxManifestFile.Name, comparison)
                    || extracted.Any(d => file.Name.StartsWith(d.Name + Path.DirectorySeparatorChar, comparison) || file.Name.StartsWith(d.Name + "/", comparison)))
                {
                    continue;
                }
                if (string.Equals(file.LastName, appJsonFile.Name, comparison))
                {
                    // The module's packages are looked up in the .alpackages folder beside its
                    // app.json, searched to the bottom, and this one-element list is the whole
                    // setting the module block receives.
                    FSharpList<PackagePathSettingResolution> settingResolution = FSharpList<PackagePathSettingResolution>.Cons(
                        PackagePathSettingResolution.NewPrismSpecial(file.Parent.Combine(".alpackages").Name, PathRecursionDepth.Bottom), FSharpList<PackagePathSettingResolution>.Empty);
                    @this.processModuleBlock.Post(Tuple.Create(file, settingResolution));
                }
                else
                {
                    // The remaining matches, the .app files, carry their own folder as the
                    // setting, with depth Levels(0).
                    @this.processPackageBlock.Post(Tuple.Create(file, PackagePathSettingResolution.NewPrismSpecial(file.Parent.Name, PathRecursionDepth.NewLevels(0u))));
                }
            }
        }

        /// <summary>
        /// Reads and parses one app.json (in the module block), inside its own span. A file that
        /// cannot be read becomes a failed discovery, like a package that cannot be.
        /// </summary>
        internal static void DiscoverWorkspacePath(WorkspaceDiscoveryAgent @this, FilePath path, FSharpList<PackagePathSettingResolution> settingResolution)
        {
            using System.Diagnostics.Activity span = WorkspaceDiscoveryAgent.trace.Debug("DiscoverWorkspacePath");
            // The tag goes on the span before the workflow runs, so a failed read is still traced
            // with its file name.
            OTelExtensions.SetTag(span, "file.name", path.Name);
            try
            {
                // RunSynchronously blocks the module block until the file is read; cancelling cts
                // ends it with an exception that the catch below handles like any other failure.
                FSharpAsync.RunSynchronously(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new DiscoverWorkspaceFile(path, settingResolution, @this, span)), null, FSharpOption<CancellationToken>.Some(@this.cts.Token));
            }
            catch (Exception ex)
            {
                // The memory check runs before anything else in the catch, ahead of logging and
                // posting.
                @this.handleMemoryIssue(ex);
                ILoggerExtensions.LogError(@this.Options.Logger, ex, "{agent:l} failed reading workspace module file: {path}.", new object[] { @this.agentDescriptor, path.Name });
                // The failed read still becomes a discovery, with length -2, the current time and
                // the exception as its result, so ResolveUsedModules later reports it as a
                // critical module error instead of losing the file.
                WorkspaceDiscovery discovery = WorkspaceDiscovery.NewWorkspaceModule(path, -2L, DateTimeOffset.Now, settingResolution, FSharpResult<Module, Exception>.NewError(ex));
                @this.@this.contents.Post(WorkspaceDiscoveryAgentMessage.NewOnDiscovery(path, discovery), null);
            }
        }

        /// <summary>Reads the manifest of one .app (in the package block).</summary>
        internal static void HandlePackageDiscovery(WorkspaceDiscoveryAgent @this, FilePath path, PackagePathSettingResolution settingResolution)
        {
            try
            {
                // As with app.json files, the workflow blocks the package block until done and
                // stops with an exception when cts is cancelled.
                FSharpAsync.RunSynchronously(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PackageDiscoveryContext(path, settingResolution, @this)), null, FSharpOption<CancellationToken>.Some(@this.cts.Token));
            }
            catch (Exception ex)
            {
                // Unlike DiscoverWorkspacePath, this catch posts no discovery; it only runs the
                // memory check and logs.
                @this.handleMemoryIssue(ex);
                ILoggerExtensions.LogError(@this.Options.Logger, ex, "{agent:l} failed processing package file: {path}.", new object[] { @this.agentDescriptor, path.Name });
            }
        }

        /// <summary>
        /// Opens the package, takes its signature and reads its NavxManifest.xml; the stream is
        /// disposed however the reading ends.
        /// </summary>
        [Serializable]
        internal sealed class ProcessPackageFileStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Captured arguments of ProcessPackageAsync, read by Invoke when the delayed step
            /// runs.
            /// </summary>
            public PackagePathSettingResolution settingResolution;
            public FilePath path;
            public long len;
            public DateTimeOffset timestamp;
            public WorkspaceDiscoveryAgent @this;

            internal ProcessPackageFileStep(PackagePathSettingResolution settingResolution, FilePath path, long len, DateTimeOffset timestamp, WorkspaceDiscoveryAgent @this)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.timestamp = timestamp;
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                IFileProvider fileProvider = @this.Options.FileProvider;
                // The signature is computed, blocking, before the stream is opened, so a failure
                // here leaves no open stream behind.
                PackageSignature signature = PackageCache.signatureAsync(new FileProviderFileAccessor(fileProvider, path), @this.cts.Token).GetAwaiter().GetResult();
                Stream packageStream = fileProvider.OpenRead(path);
                FSharpAsync<FSharpResult<Tuple<Module, string>, Exception>> manifest = Package.readManifestAsync(packageStream);
                // The binding reads the manifest and carries the signature and the file's length
                // and time into what is discovered.
                FSharpAsync<Unit> binding = AsyncPrimitives.MakeAsync(new PackageManifestBinding(settingResolution, path, len, timestamp, @this, FSharpOption<PackageSignature>.Some(signature), manifest));
                // The compensation disposes packageStream; it is paired with the binding so the
                // stream is closed whether reading succeeds, fails or is cancelled.
                FSharpAsync<Unit> compensation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PackageStreamStep(packageStream));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new WithCancellation(binding, compensation));
            }
        }

        internal sealed partial class PackageStreamStep
        {
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // This is the compensation built in ProcessPackageFileStep: it ends the package
                // stream and completes with no further work.
                packageStream.Dispose();
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        internal sealed partial class ApplicationConstraintStatus
        {
            /// <summary>
            /// Gives back the status that AddApplicationMagic produces for the captured
            /// versionConstraint, so it can be passed as a status-changing function.
            /// </summary>
            public override RequiredModuleStatus Invoke(RequiredModuleStatus status) => status.AddApplicationMagic(versionConstraint);
        }

        /// <summary>A workspace module (app.json) that is the required module and meets its constraints.</summary>
        [Serializable]
        internal sealed class DiscoveryResolutionPicker : FSharpFunc<WorkspaceDiscovery, FSharpOption<ResolvedModule>>
        {
            public WorkspaceDiscoveryAgent @this;
            public ModuleRef requiredModuleRef;
            public RequiredModuleStatus requiredModuleStatus;

            internal DiscoveryResolutionPicker(WorkspaceDiscoveryAgent @this, ModuleRef requiredModuleRef, RequiredModuleStatus requiredModuleStatus)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
            }

            public override FSharpOption<ResolvedModule> Invoke(WorkspaceDiscovery discovery)
            {
                // Only a WorkspaceModule whose item5 read succeeded can match; discoveries of
                // other kinds and unreadable files give None.
                if (discovery is WorkspaceDiscovery.WorkspaceModule { item5.IsOk: true } workspaceModule
                    && requiredModuleStatus.Matches(requiredModuleRef, workspaceModule.item5.ResultValue, false))
                {
                    Module module = workspaceModule.item5.ResultValue;
                    // Order is 0 here; ResolveModuleDependencies replaces it with the next
                    // resolved order before the resolution is recorded.
                    return new ResolvedModule(module.Version, 0u, workspaceModule.item1, null, module, null, null, ModuleSource.Workspace, discovery, requiredModuleRef);
                }
                // null is the F# None, meaning this discovery does not resolve the required
                // module.
                return null;
            }
        }

        /// <summary>A package of the workspace that is the required module and meets its constraints and its own dependencies'.</summary>
        [Serializable]
        internal sealed class ResolveFromDiscovery : FSharpFunc<WorkspaceDiscovery, global::FSharp.Control.IAsyncEnumerable<ResolvedModule>>
        {
            public WorkspaceDiscoveryAgent @this;
            public ModuleRef requiredModuleRef;
            public RequiredModuleStatus requiredModuleStatus;

            internal ResolveFromDiscovery(WorkspaceDiscoveryAgent @this, ModuleRef requiredModuleRef, RequiredModuleStatus requiredModuleStatus)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
            }

            public override global::FSharp.Control.IAsyncEnumerable<ResolvedModule> Invoke(WorkspaceDiscovery discovery)
            {
                // Besides matching the reference, a package must also pass
                // satisfiesRequiredModuleVersionConstraints, which the workspace module check in
                // DiscoveryResolutionPicker does not apply.
                if (discovery is WorkspaceDiscovery.PackageModule { item7.IsOk: true } packageModule
                    && requiredModuleStatus.Matches(requiredModuleRef, packageModule.item7.ResultValue, false)
                    && @this.satisfiesRequiredModuleVersionConstraints(packageModule.item7.ResultValue, ModuleSource.Workspace))
                {
                    Module module = packageModule.item7.ResultValue;
                    // item1 fills both path slots and item5 is passed on as well; as in
                    // DiscoveryResolutionPicker, Order is 0.
                    return global::FSharp.Control.AsyncSeq.singleton(new ResolvedModule(module.Version, 0u, packageModule.item1, packageModule.item1, module, packageModule.item5, null, ModuleSource.Workspace, discovery, requiredModuleRef));
                }
                // An empty sequence, not None, lets the caller join the results of every package
                // discovery into one sequence.
                return global::FSharp.Control.AsyncSeq.empty<ResolvedModule>();
            }
        }

        /// <summary>
        /// The best resolution of one required module: a workspace module when there is one, else
        /// the best of the workspace packages and (when used) the package cache.
        /// </summary>
        internal static FSharpAsync<FSharpOption<ResolvedModule>> TryResolveRequiredModuleAsync(WorkspaceDiscoveryAgent @this, ModuleRef requiredModuleRef, RequiredModuleStatus requiredModuleStatus)
        {
            // Both sequences are only delayed, so neither the workspace packages nor the package
            // cache is searched until the returned workflow runs and asks for them.
            var resolveFromPackageDiscoveries = global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new ResolveFromPackageDiscoveriesAsync(@this, requiredModuleRef, requiredModuleStatus));
            var resolveFromPackageCache = global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new ResolveFromPackageCacheWorkflow(@this, requiredModuleRef, requiredModuleStatus));
            FSharpAsync<FSharpOption<ResolvedModule>> resolvePackage = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ResolvePackageWorkflow(@this, resolveFromPackageDiscoveries, resolveFromPackageCache));
            // ResolveOrFallback receives the package workflow as a whole, so it runs
            // resolvePackage only when it needs the fallback.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ResolveOrFallback(@this, requiredModuleRef, requiredModuleStatus, resolvePackage));
        }

        /// <summary>
        /// The dependencies of module (read from path) become constraints on the modules they
        /// name, and its application version a constraint on the application.
        /// </summary>
        internal static void AddDependencyConstraints(WorkspaceDiscoveryAgent @this, Module module, FilePath path, ModuleSource source)
        {
            // Every dependency becomes a constraint on the module it names by id, traced to this
            // module, its path and its source; a module with no dependencies adds only the
            // application constraint below.
            foreach (ModuleDependency dependency in module.Dependencies)
            {
                @this.changeRequiredModuleStatus(ChangeModuleStatus.NewAddVersionConstraint(ModuleRef.NewModuleId(dependency.id), TraceableVersionConstraint.FromDependency(path, module, dependency, source)));
            }
            @this.addApplicationVersionConstraintByModule(module, path, source);
        }

        /// <summary>
        /// The dependencies a resolved module with propagated dependencies hands on to the modules
        /// that depend on it become constraints, traced to the propagating module.
        /// </summary>
        internal static void PropagateMagicDependencies(WorkspaceDiscoveryAgent @this, FSharpList<ResolvedModule> resolutions)
        {
            // Only resolutions whose module has propagated dependencies are visited; the others
            // hand nothing on.
            foreach (ResolvedModule resolution in resolutions.Where(r => ModuleExtensions.hasPropagatedDependencies(r.Module)))
            {
                // ToList runs the whole generator, which walks requiredModules, before
                // changeRequiredModuleStatus below changes them.
                foreach (Tuple<ModuleRef, ModuleDependency> propagated in GetPropagatedDependencies(@this, resolution.Module).ToList())
                {
                    @this.Options.Logger.Debug("{agent:l} propagates {dependency} of {module} to {dependent}.", @this.agentDescriptor, propagated.Item2, resolution.Module, propagated.Item1);
                    // The constraint is on the module the propagated dependency names; the
                    // dependent module reference appears only in the log line above.
                    @this.changeRequiredModuleStatus(ChangeModuleStatus.NewAddVersionConstraint(ModuleRef.NewModuleId(propagated.Item2.id),
                        TraceableVersionConstraint.FromDependency(resolution.Path, resolution.Module, propagated.Item2, resolution.ModuleSource)));
                }
            }
        }

        /// <summary>
        /// Unreadable app.json discoveries are left out here, so the stages skip them and
        /// ResolveUsedModules reports them instead.
        /// </summary>
        static IEnumerable<Tuple<FilePath, Module, WorkspaceDiscovery>> WorkspaceModules(WorkspaceDiscoveryAgent @this) =>
            @this.getSortedDiscoveries().OfType<WorkspaceDiscovery.WorkspaceModule>().Where(d => d.item5.IsOk).Select(d => Tuple.Create(d.item1, d.item5.ResultValue, (WorkspaceDiscovery)d));

        /// <summary>
        /// Takes the resolution of each required module that has one, in the order requiredModules
        /// enumerates.
        /// </summary>
        static FSharpList<ResolvedModule> Resolutions(WorkspaceDiscoveryAgent @this) =>
            ListModule.OfSeq(@this.requiredModules.Select(kv => kv.Value.Resolution).Where(r => r.IsSome).Select(r => r.Item));

        /// <summary>Stage 1: every module of the workspace (app.json) is required, and resolved by itself.</summary>
        internal static void ResolveSolutionDependencies(WorkspaceDiscoveryAgent @this, Unit unitVar0)
        {
            foreach (var (path, module, discovery) in WorkspaceModules(@this))
            {
                // Each workspace module resolves itself: the reference is its own id, it takes the
                // next resolved order, and it has no package fields.
                @this.addWorkspaceModuleStatus(new ResolvedModule(module.Version, @this.nextResolvedOrder(), path, null, module, null, null, ModuleSource.Workspace, discovery, ModuleRef.NewModuleId(module.Id)));
            }
        }

        /// <summary>Stage 2: what the workspace modules' app.json files depend on.</summary>
        internal static void ResolveProjectFileDependencies(WorkspaceDiscoveryAgent @this, Unit unitVar0)
        {
            foreach (var (path, module, _) in WorkspaceModules(@this))
            {
                // Workspace modules are already resolved in stage 1, so only what their app.json
                // files name becomes new required modules here.
                AddDependencyConstraints(@this, module, path, ModuleSource.Workspace);
            }
        }

        /// <summary>Stage 3: required modules that a workspace module resolves.</summary>
        internal static void ResolveModuleDependencies(WorkspaceDiscoveryAgent @this, Unit unitVar0)
        {
            // ToList fixes the list of unresolved modules before the loop changes requiredModules
            // through changeRequiredModuleStatus.
            foreach (var required in @this.getSortedRequiredModules().Where(kv => kv.Value.Resolution.IsNone).ToList())
            {
                // Passing null as the unit argument is the F# unit value.
                FSharpOption<ResolvedModule> resolution = TryResolveFromDiscoveries(@this, required.Key, required.Value, null);
                if (resolution != null)
                {
                    // The 0 order from the discovery is replaced, so resolutions keep the order in
                    // which they were recorded.
                    ResolvedModule resolved = resolution.Value with { Order = @this.nextResolvedOrder() };
                    @this.changeRequiredModuleStatus(ChangeModuleStatus.NewAddResolution(resolved));
                    // The step stores requiredModules as they are after this resolution, and Cons
                    // puts it first, so reverseCausalChain holds the newest step at its head.
                    @this.reverseCausalChain = FSharpList<WorkspaceResolutionStep>.Cons(new WorkspaceResolutionStep(@this.requiredModules, WorkspaceResolutionEvent.NewDependency(resolved)), @this.reverseCausalChain);
                }
            }
        }

        /// <summary>Stage 4: the platform packages: the System module at the platform version a workspace module names.</summary>
        internal static void ResolvePackageDependencies(WorkspaceDiscoveryAgent @this, Unit unitVar0)
        {
            foreach (var (path, module, _) in WorkspaceModules(@this))
            {
                // A workspace module that names no platform dependency adds no constraint here.
                FSharpOption<VersionConstraint> platform = ModuleExtensions.getMicrosoftSystemDependency(module);
                if (platform != null)
                {
                    // Only the version of the platform constraint is kept; the System module's id,
                    // name and publisher are fixed.
                    ModuleDependency system = new ModuleDependency(Vallavan.Syntax.KnownModules.Microsoft.System.Id, "System", "Microsoft", platform.Value.Version, null);
                    @this.changeRequiredModuleStatus(ChangeModuleStatus.NewAddVersionConstraint(ModuleRef.NewModuleId(system.id), TraceableVersionConstraint.FromDependency(path, module, system, ModuleSource.Workspace)));
                }
            }
        }

        /// <summary>After each stage: the dependencies the resolved modules propagate.</summary>
        internal static void AfterResolutionStage(WorkspaceDiscoveryAgent @this, Unit unitVar0) => PropagateMagicDependencies(@this, Resolutions(@this));

        /// <summary>
        /// Once resolution is done: required modules left without a resolution are module errors,
        /// module definitions that could not be read critical ones.
        /// </summary>
        internal static void ResolveUsedModules(WorkspaceDiscoveryAgent @this, Unit unitVar0)
        {
            // Required modules still without a resolution after all stages become module errors,
            // in sorted order.
            @this.moduleErrors = ListModule.OfSeq(@this.getSortedRequiredModules().Where(kv => kv.Value.Resolution.IsNone).Select(kv => new ModuleError(kv.Key, kv.Value)));
            // The switch gives null for readable discoveries, and the Where drops those, so only
            // failed reads of either kind remain.
            @this.criticalModuleErrors = ListModule.OfSeq(@this.getSortedDiscoveries().Select(d => d switch
            {
                WorkspaceDiscovery.WorkspaceModule { item5.IsError: true } w => new CriticalModuleError(w.item1, w.item5.ErrorValue),
                WorkspaceDiscovery.PackageModule { item7.IsError: true } p => new CriticalModuleError(p.item1, p.item7.ErrorValue),
                _ => null,
            }).Where(e => e != null));
        }

        /// <summary>
        /// Logs what resolution reached; its unresolved and unreadable counts come from
        /// moduleErrors and criticalModuleErrors, so they reflect this resolution only when
        /// ResolveUsedModules has run before it.
        /// </summary>
        internal static void ReportResolutionSummary(WorkspaceDiscoveryAgent @this, Unit unitVar0)
        {
            FSharpList<ResolvedModule> resolutions = Resolutions(@this);
            @this.Options.Logger.Information("{agent:l} resolved {resolved} of {required} required modules from {discoveries} discoveries; {unresolved} unresolved, {unreadable} unreadable.",
                @this.agentDescriptor, resolutions.Length, @this.requiredModules.Count, @this.discoveries.Length, @this.moduleErrors.Length, @this.criticalModuleErrors.Length);
            foreach (ResolvedModule resolution in resolutions)
            {
                @this.Options.Logger.Debug("{agent:l} {moduleRef} resolved to {module} from {path}.", @this.agentDescriptor, resolution.RequiredModuleRef, resolution.Module, resolution.Path.Name);
            }
            foreach (ModuleError error in @this.moduleErrors)
            {
                // Each unresolved module is logged as a warning with the constraints that no
                // candidate met.
                @this.Options.Logger.Warning("{agent:l} could not resolve {moduleRef} ({constraints}).", @this.agentDescriptor, error.ModuleRef, error.Status.VersionConstraints);
            }
            foreach (CriticalModuleError error in @this.criticalModuleErrors)
            {
                ILoggerExtensions.LogError(@this.Options.Logger, error.Error, "{agent:l} could not read module definition {path}.", new object[] { @this.agentDescriptor, error.Path.Name });
            }
        }

        /// <summary>The causal chain in the order the steps happened, numbered from 0.</summary>
        [Serializable]
        internal sealed class CreateCausalChainThunk : FSharpFunc<Unit, Unit>
        {
            public WorkspaceDiscoveryAgent @this;

            internal CreateCausalChainThunk(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unitVar)
            {
                // Reversing reverseCausalChain puts the oldest step first, so index 0 goes to the
                // first step recorded in ResolveModuleDependencies.
                @this.causalChain = MapModule.OfSeq(SeqModule.MapIndexed(IndexedStepPairer.Instance, ListModule.Reverse(@this.reverseCausalChain)));
                // null is the F# unit value the thunk must return.
                return null;
            }
        }

        /// <summary>Marks every discovered file as used or not: used when a required module resolved to it.</summary>
        [Serializable]
        internal sealed class DetermineUsedDiscoveriesThunk : FSharpFunc<Unit, Unit>
        {
            public WorkspaceDiscoveryAgent @this;

            internal DetermineUsedDiscoveriesThunk(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unitVar)
            {
                FSharpList<ResolvedModule> resolutions = Resolutions(@this);
                // A null Path is the F# None; discoveries without a path get no entry in the usage
                // map.
                foreach (WorkspaceDiscovery discovery in @this.discoveries.Where(d => d.Path != null))
                {
                    FilePath path = discovery.Path.Value;
                    // SetItem replaces any earlier entry for the path; for example, if one
                    // resolution has path p, p is marked true and every other discovered path
                    // false.
                    @this.discoveryUsageMap = @this.discoveryUsageMap.SetItem(path, resolutions.Any(r => @this.keyComparer.Equals(r.Path, path)));
                }
                return null;
            }
        }

        internal sealed partial class PropagatedDependencySequence
        {
            /// <summary>
            /// States as in PropagatedDependencyGenerator: 1 span open, 2 walking the required
            /// modules, 3/4 handing on the propagating module's dependencies to one dependent
            /// module (one that depends on the propagating module), 5 done.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<Tuple<ModuleRef, ModuleDependency>> next)
            {
                if (state == 0)
                {
                    // State 0 runs once, on the first call: it opens the span, which stays open
                    // until the walk ends in state 5.
                    matchValue = WorkspaceDiscoveryAgent.trace.Debug("generatePropagatedDependencies");
                    state = 1;
                    propagatingModuleRef = ModuleRef.NewModuleId(propagatingModule.Id);
                    // The dependencies to hand on are fixed once, as the propagating module's
                    // dependencies that DependencyFilter keeps.
                    magicDependenciesToPropagate = SetModule.ToList(SetModule.Filter(DependencyFilter.Instance, propagatingModule.Dependencies));
                    @enum = ((IEnumerable<KeyValuePair<ModuleRef, RequiredModuleStatus>>)@this.requiredModules).GetEnumerator();
                    state = 2;
                }
                while (state >= 2 && state <= 4)
                {
                    if (state != 2)
                    {
                        // States 3 and 4 step through the dependencies to hand on for the current
                        // dependent module, one per call.
                        if (enum0.MoveNext())
                        {
                            ModuleDependency dependency = enum0.Current;
                            state = 4;
                            // Each yielded dependency is a copy whose DependencyMagic names the
                            // propagating module, whatever marker the original carried.
                            current = Tuple.Create(dependentModuleRef, new ModuleDependency(dependency.id, dependency.Name, dependency.Publisher, dependency.Version, new DependencyMagic(propagatingModule.Id)));
                            // Returning 1 tells the caller that current holds one item; the next
                            // call resumes here in state 4.
                            return 1;
                        }
                        // When one dependent module's list is exhausted, its enumerator is
                        // disposed and the walk moves to the next required module.
                        state = 2;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
                        enum0 = null;
                    }
                    if (!@enum.MoveNext())
                    {
                        // State 1 means the walk over requiredModules is over; the span is closed
                        // below.
                        state = 1;
                        LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                        @enum = null;
                        break;
                    }
                    KeyValuePair<ModuleRef, RequiredModuleStatus> required = @enum.Current;
                    // A dependent module must be resolved, must not be the propagating module
                    // itself, and its resolved module must name the propagating module's id among
                    // its dependencies.
                    if (required.Value.Resolution.IsSome && !required.Key.Equals(propagatingModuleRef)
                        && required.Value.Resolution.Item.Module.Dependencies.Any(d => d.id == propagatingModule.Id))
                    {
                        // For example, with dependencies {A, B} to hand on, a resolved X that
                        // depends on the propagating module yields (X, A) then (X, B), while an
                        // unresolved Y yields nothing.
                        dependentModuleRef = required.Key;
                        enum0 = ((IEnumerable<ModuleDependency>)magicDependenciesToPropagate).GetEnumerator();
                        state = 3;
                    }
                }
                if (state == 1)
                {
                    // After state 5 every further call skips both blocks and returns 0, so the
                    // sequence stays finished.
                    state = 5;
                    LanguagePrimitives.IntrinsicFunctions.Dispose(matchValue);
                    matchValue = null;
                }
                current = null;
                // Returning 0 with current cleared tells the caller the sequence has ended.
                return 0;
            }
        }
    }
}
