/*
 * Resolves one required module by collecting candidate ResolvedModule values and choosing one.
 * ResolveOrFallback first tries TryResolveFromWorkspace and completes with that hit at once;
 * otherwise it returns the resolvePackage computation it holds. ResolvePackageWorkflow opens a
 * debug trace, gathers package discoveries followed by package-cache candidates (only when
 * UsePackageCache is set) into one list, and passes it to PickBestResolution. That step ranks
 * candidates by version, then timestamp, then package-cache origin, all descending, drops those
 * the WorkspacePriority setting rejects, and yields the first survivor or None. All closures share
 * the WorkspaceDiscoveryAgent captured as @this and read its Options, logger and requiredModules.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Workspace;

namespace ModuleResolution {
    internal static partial class WorkspaceDiscoveryClosures
    {
        internal sealed partial class PackageCacheResolver : Microsoft.FSharp.Core.FSharpFunc<System.Diagnostics.Activity, FSharp.Control.IAsyncEnumerable<ResolvedModule>>
        {
            /// <summary>
            /// Builds the package-cache leg of resolution; it returns an empty sequence both when
            /// the cache has no match and when none of the matches pass the agent filter, logging a
            /// different debug message for each case.
            /// </summary>
            public override FSharp.Control.IAsyncEnumerable<ResolvedModule> Invoke(System.Diagnostics.Activity activity)
            {
                var available = this.@this.Options.PackageCache.TryFindPackages(requiredModuleRef);
                // Orders the cache hits with DescendingVersionComparer before filtering, so the
                // accepted agents stay in that order and the per-agent results below are streamed
                // in the same order.
                var availableSorted = Microsoft.FSharp.Collections.SeqModule.ToList(Microsoft.FSharp.Collections.SeqModule.SortWith(DescendingVersionComparer.Instance, available));
                // ToList forces the MatchingCacheAgentPredicate to run once here, so its result
                // can be length-checked; the filter takes the required module status as well as
                // the ref.
                var validPackageCaches = Microsoft.FSharp.Collections.SeqModule.ToList(Microsoft.FSharp.Collections.SeqModule.Filter(new MatchingCacheAgentPredicate(this.@this, requiredModuleRef, requiredModuleStatus), availableSorted));
                // The empty-candidates check is made on the unfiltered list so the two log
                // messages can tell no match apart from all matches rejected.
                if (availableSorted.Length == 0)
                {
                    this.@this.Options.Logger.Debug("{agent:l} could not resolve {RequiredModuleRef} from package cache: zero partial/identity matches.", this.@this.agentDescriptor, requiredModuleRef);
                    return FSharp.Control.AsyncSeq.empty<ResolvedModule>();
                }
                else
                {
                    if (validPackageCaches.Length == 0)
                    {
                        // Passes the whole sorted candidate list to LogUnresolvedCandidates so the
                        // debug entry can show what was found and rejected; the entry is built
                        // only through this logging call.
                        SerilogExtensions.Write(this.@this.Options.Logger, Serilog.Events.LogEventLevel.Debug, new LogUnresolvedCandidates(this.@this, requiredModuleRef, requiredModuleStatus, availableSorted));
                        return FSharp.Control.AsyncSeq.empty<ResolvedModule>();
                    }
                    else
                    {
                        // Iterates the accepted agents in order and concatenates what
                        // AwaitCommitBinder yields for each one into a single async sequence.
                        return FSharp.Control.AsyncSeqExtensions.asyncSeq.For<IPackageCacheModuleAgent, ResolvedModule>(validPackageCaches, new AwaitCommitBinder(requiredModuleRef));
                    }
                }
            }
        }
        [Serializable]
        internal sealed partial class ResolveFromPackageCacheWorkflow : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.IAsyncEnumerable<ResolvedModule>>
        {
            /// <summary>
            /// Captured state that Invoke passes unchanged to PackageCacheResolver.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public ModuleRef requiredModuleRef;
            public RequiredModuleStatus requiredModuleStatus;
            public override FSharp.Control.IAsyncEnumerable<ResolvedModule> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Using ties the "ResolveFromPackageCache" debug activity to the sequence, so it
                // stays open while the sequence is enumerated and is disposed when enumeration
                // ends, including early or by exception.
                return FSharp.Control.AsyncSeqExtensions.asyncSeq.Using(WorkspaceDiscoveryAgent.trace.Debug("ResolveFromPackageCache"), new PackageCacheResolver(@this, requiredModuleRef, requiredModuleStatus));
            }
        }
        [Serializable]
        internal sealed partial class PackageCacheGate : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.IAsyncEnumerable<ResolvedModule>>
        {
            /// <summary>
            /// Chooses whether the package-cache sequence is used; run through Delay, so
            /// UsePackageCache is read when enumeration reaches this point, not when the closure is
            /// built.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// A sequence that is only returned here, never started, so when UsePackageCache is
            /// false no cache lookup or logging happens.
            /// </summary>
            public FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache;
            public override FSharp.Control.IAsyncEnumerable<ResolvedModule> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                if (this.@this.Options.UsePackageCache)
                {
                    return resolveFromPackageCache;
                }
                else
                {
                    return FSharp.Control.AsyncSeq.empty<ResolvedModule>();
                }
            }
        }
        [Serializable]
        internal sealed partial class CombinedResolutionSequence : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.IAsyncEnumerable<ResolvedModule>>
        {
            /// <summary>
            /// Concatenates the two candidate sources, package discoveries first and the gated
            /// package cache second; the order only affects list order, since PickBestResolution
            /// re-sorts everything.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageDiscoveries;
            public FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache;
            public override FSharp.Control.IAsyncEnumerable<ResolvedModule> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Wrapping the gate in Delay keeps the cache leg from being built or checked until
                // the discoveries sequence is finished.
                return FSharp.Control.AsyncSeqExtensions.asyncSeq.Combine(resolveFromPackageDiscoveries, FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new PackageCacheGate(@this, resolveFromPackageCache)));
            }
        }
        /// <summary>
        /// Turns one candidate into a single-row query source of (resolution, isPackage,
        /// timestamp), giving the sort in PickBestResolution the fields it ranks on.
        /// </summary>
        [Serializable]
        internal sealed class ModuleWithTimestampQuery : Microsoft.FSharp.Core.FSharpFunc<ResolvedModule, Microsoft.FSharp.Linq.QuerySource<Tuple<ResolvedModule, bool, System.DateTimeOffset>, object>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ModuleWithTimestampQuery()
            {
            }
            public override Microsoft.FSharp.Linq.QuerySource<Tuple<ResolvedModule, bool, System.DateTimeOffset>, object> Invoke(ResolvedModule resolution)
            {
                // True only for candidates whose ModuleSource equals PackageCacheModule; used
                // later as the last sort tie-breaker.
                bool isPackage = resolution.ModuleSource.Equals(ModuleSource.PackageCacheModule, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
                System.DateTimeOffset fallback;
                var matchValue = resolution.PrimaryPackageDiscovery;
                // The timestamp comes from the first source that has one: item3 of a PackageModule
                // primary discovery, then PackageResolution.LastModified; a primary discovery of
                // another case falls through to PackageResolution.
                if (matchValue != null && matchValue.Value is WorkspaceDiscovery.PackageModule packageModule)
                {
                    fallback = packageModule.item3;
                }
                else
                {
                    var matchValue_1 = resolution.PackageResolution;
                    if (matchValue_1 != null)
                    {
                        fallback = matchValue_1.Value.LastModified;
                    }
                    else
                    {
                        // With neither source present, a fixed early timestamp is used, so such
                        // candidates lose timestamp ties to any dated candidate with the same
                        // version.
                        fallback = new System.DateTimeOffset(new DateTime(2000, 1, 1));
                    }
                }
                return new Microsoft.FSharp.Linq.QuerySource<Tuple<ResolvedModule, bool, System.DateTimeOffset>, object>(Microsoft.FSharp.Collections.SeqModule.Singleton(new Tuple<ResolvedModule, bool, System.DateTimeOffset>(resolution, isPackage, fallback)));
            }
            internal static readonly ModuleWithTimestampQuery Instance = new ModuleWithTimestampQuery();
        }
        /// <summary>
        /// Produces the descending sort key (Version, timestamp, isPackage); tuples compare field
        /// by field, so version always decides first and the later fields only break ties.
        /// </summary>
        [Serializable]
        internal sealed class VersionTimestampProjection : Microsoft.FSharp.Core.FSharpFunc<Tuple<ResolvedModule, bool, System.DateTimeOffset>, System.Tuple<System.Version, System.DateTimeOffset, bool>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal VersionTimestampProjection()
            {
            }
            public override System.Tuple<System.Version, System.DateTimeOffset, bool> Invoke(Tuple<ResolvedModule, bool, System.DateTimeOffset> tupledArg)
            {
                var resolution = tupledArg.Item1;
                var isPackage = tupledArg.Item2;
                var fallback = tupledArg.Item3;
                // Example: 2.1.0 beats 2.0.5 whatever their timestamps; between two 2.1.0
                // candidates the newer timestamp wins, and with equal timestamps the package-cache
                // one (true sorts above false) comes first.
                return new System.Tuple<System.Version, System.DateTimeOffset, bool>(resolution.Version, fallback, isPackage);
            }
            internal static readonly VersionTimestampProjection Instance = new VersionTimestampProjection();
        }
        /// <summary>
        /// Drops the ranking fields after sorting so the query yields plain ResolvedModule values.
        /// </summary>
        [Serializable]
        internal sealed class ResolvedModuleSelector : Microsoft.FSharp.Core.FSharpFunc<Tuple<ResolvedModule, bool, System.DateTimeOffset>, ResolvedModule>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ResolvedModuleSelector()
            {
            }
            public override ResolvedModule Invoke(Tuple<ResolvedModule, bool, System.DateTimeOffset> tupledArg)
            {
                var resolution = tupledArg.Item1;
                return resolution;
            }
            internal static readonly ResolvedModuleSelector Instance = new ResolvedModuleSelector();
        }
        [Serializable]
        internal sealed partial class RequiredModuleStatusJoin : Microsoft.FSharp.Core.FSharpFunc<ResolvedModule, Microsoft.FSharp.Linq.QuerySource<Tuple<ResolvedModule, RequiredModuleStatus>, object>>
        {
            /// <summary>
            /// Pairs each candidate with the status stored in requiredModules under its own
            /// RequiredModuleRef, so the priority filter can look at that module's version
            /// constraints.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public override Microsoft.FSharp.Linq.QuerySource<Tuple<ResolvedModule, RequiredModuleStatus>, object> Invoke(ResolvedModule resolution)
            {
                var requiredModuleStatus = this.@this.requiredModules[resolution.RequiredModuleRef];
                var tuple = new Tuple<ResolvedModule, RequiredModuleStatus>(resolution, requiredModuleStatus);
                return new Microsoft.FSharp.Linq.QuerySource<Tuple<ResolvedModule, RequiredModuleStatus>, object>(Microsoft.FSharp.Collections.SeqModule.Singleton(tuple));
            }
        }
        [Serializable]
        internal sealed partial class IsWorkspaceConstraintSource : Microsoft.FSharp.Core.FSharpFunc<TraceableVersionConstraint, bool>
        {
            /// <summary>
            /// Decides whether one version constraint came from a module that is itself constrained
            /// by the workspace; constraints with no source module count as false.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public override bool Invoke(TraceableVersionConstraint tvc)
            {
                if (ModuleExtensions.IsSome(tvc.SourceModule))
                {
                    // The source module's identity is wrapped as a ModuleRef id to look up that
                    // module's status in requiredModules.
                    var sourceModuleStatus = this.@this.requiredModules[ModuleRef.NewModuleId(tvc.SourceModule.Identity)];
                    return sourceModuleStatus.VersionConstraints.HasModuleSource(ModuleSource.Workspace);
                }
                else
                {
                    return false;
                }
            }
        }
        [Serializable]
        internal sealed partial class ShouldResolveAtPriority : Microsoft.FSharp.Core.FSharpFunc<Tuple<ResolvedModule, RequiredModuleStatus>, bool>
        {
            /// <summary>
            /// Filters ranked candidates by the WorkspacePriority setting; each higher case tag
            /// accepts everything the lower one does, and the last accepts all candidates.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public override bool Invoke(Tuple<ResolvedModule, RequiredModuleStatus> tupledArg)
            {
                var resolution = tupledArg.Item1;
                var requiredModuleStatus = tupledArg.Item2;
                // Whether this candidate itself came from the workspace, as opposed to whether a
                // workspace-sourced constraint applies to its module.
                bool fromWorkspace = resolution.ModuleSource.Equals(ModuleSource.Workspace, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
                bool fromWorkspaceConstraintSource = requiredModuleStatus.VersionConstraints.HasModuleSource(ModuleSource.Workspace);
                {
                    var matchValue = this.@this.Options.WorkspacePriority;
                    switch (matchValue.Tag)
                    {
                        // Tag 0 and any unlisted tag accept only candidates whose own source is
                        // the workspace.
                        default:
                            {
                                return fromWorkspace;
                            }
                        // Also accepts a non-workspace candidate when the required module has a
                        // constraint with workspace as its source.
                        case 1:
                            {
                                if (fromWorkspace)
                                {
                                    return true;
                                }
                                else
                                {
                                    return fromWorkspaceConstraintSource;
                                }
                            }
                        // Widens tag 1 by one more hop: a constraint propagated from a source
                        // module that is itself workspace-constrained also qualifies.
                        case 2:
                            {
                                if (fromWorkspace || fromWorkspaceConstraintSource)
                                {
                                    return true;
                                }
                                else
                                {
                                    // HasPropagatorConstraintSource gates the scan, so the
                                    // per-constraint requiredModules lookups in
                                    // IsWorkspaceConstraintSource run only when some constraint
                                    // has a propagating source.
                                    if (requiredModuleStatus.VersionConstraints.HasPropagatorConstraintSource)
                                    {
                                        var VersionConstraints = requiredModuleStatus.VersionConstraints;
                                        var items = VersionConstraints.Item;
                                        return Microsoft.FSharp.Collections.SeqModule.Exists(new IsWorkspaceConstraintSource(@this), items);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        // Accepts every candidate, leaving the choice to the ranking alone.
                        case 3:
                            {
                                return true;
                            }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the candidate from a (resolution, status) pair once filtering is done.
        /// </summary>
        [Serializable]
        internal sealed class ResolvedModuleOfStatusPair : Microsoft.FSharp.Core.FSharpFunc<Tuple<ResolvedModule, RequiredModuleStatus>, ResolvedModule>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal ResolvedModuleOfStatusPair()
            {
            }
            public override ResolvedModule Invoke(Tuple<ResolvedModule, RequiredModuleStatus> tupledArg)
            {
                var resolution = tupledArg.Item1;
                return resolution;
            }
            internal static readonly ResolvedModuleOfStatusPair Instance = new ResolvedModuleOfStatusPair();
        }
        /// <summary>
        /// Completes the async computation at once with the already-chosen winner; nothing is
        /// awaited.
        /// </summary>
        [Serializable]
        internal sealed class SuccessWithWinner : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            public FSharpOption<ResolvedModule> winner;
            [System.Diagnostics.DebuggerNonUserCode]
            internal SuccessWithWinner(FSharpOption<ResolvedModule> winner)
            {
                this.winner = winner;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>>.Success(ctxt, winner);
            }
        }
        [Serializable]
        internal sealed partial class PickBestResolution : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<ResolvedModule>, Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>>>
        {
            /// <summary>
            /// Picks the winner from the fully collected candidate list by sorting, filtering, and
            /// taking the head.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public override Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>> Invoke(Microsoft.FSharp.Collections.FSharpList<ResolvedModule> resolutions)
            {
                // Sorting happens before filtering, so the winner is the highest-ranked candidate
                // the priority setting allows rather than the top-ranked one overall.
                var priortizedResolutions = Microsoft.FSharp.Core.ExtraTopLevelOperators.query.Select(Microsoft.FSharp.Core.ExtraTopLevelOperators.query.SortByDescending(Microsoft.FSharp.Core.ExtraTopLevelOperators.query.For(new Microsoft.FSharp.Linq.QuerySource<ResolvedModule, System.Collections.IEnumerable>(resolutions), ModuleWithTimestampQuery.Instance), VersionTimestampProjection.Instance), ResolvedModuleSelector.Instance).Source;
                var resolutions_1 = Microsoft.FSharp.Core.ExtraTopLevelOperators.query.Select(Microsoft.FSharp.Core.ExtraTopLevelOperators.query.Where(Microsoft.FSharp.Core.ExtraTopLevelOperators.query.For(new Microsoft.FSharp.Linq.QuerySource<ResolvedModule, System.Collections.IEnumerable>(priortizedResolutions), new RequiredModuleStatusJoin(@this)), new ShouldResolveAtPriority(@this)), ResolvedModuleOfStatusPair.Instance).Source;
                // TryHead gives None when the list is empty or every candidate is filtered out;
                // example: with candidates 3.0 from the package cache and 2.5 from the workspace
                // under tag 0, 3.0 ranks first but is dropped, so 2.5 wins.
                var winner = Microsoft.FSharp.Collections.SeqModule.TryHead(resolutions_1);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<FSharpOption<ResolvedModule>>(new SuccessWithWinner(winner));
            }
        }
        [Serializable]
        internal sealed partial class BindBestResolution : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Runs the list-collecting computation, then feeds its result to PickBestResolution
            /// within the same async context.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<ResolvedModule>> computation;
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, computation, new PickBestResolution(@this));
            }
        }
        [Serializable]
        internal sealed partial class ResolvePackageWithTrace : Microsoft.FSharp.Core.FSharpFunc<System.Diagnostics.Activity, Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>>>
        {
            /// <summary>
            /// Builds the resolve-package computation used inside the trace.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageDiscoveries;
            public FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache;
            public override Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>> Invoke(System.Diagnostics.Activity activity)
            {
                // toListAsync drains the whole combined sequence, so every discovery and every
                // accepted cache agent is run to the end before any ranking happens.
                var resolutions = FSharp.Control.AsyncSeq.toListAsync(FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay(new CombinedResolutionSequence(@this, resolveFromPackageDiscoveries, resolveFromPackageCache)));
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<FSharpOption<ResolvedModule>>(new BindBestResolution(@this, resolutions));
            }
        }
        [Serializable]
        internal sealed partial class ResolvePackageWorkflow : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>>>
        {
            /// <summary>
            /// Opens the "ResolvePackage" debug trace when the workflow runs and keeps it open for
            /// the whole collect-and-pick step.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageDiscoveries;
            public FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache;
            public override Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                var trace = WorkspaceDiscoveryAgent.trace.Debug("ResolvePackage");
                // Using disposes the trace once the inner async finishes, whether it returns a
                // winner, None, or fails.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using(trace, new ResolvePackageWithTrace(@this, resolveFromPackageDiscoveries, resolveFromPackageCache));
            }
        }
        /// <summary>
        /// Completes the async computation at once with a resolution that is already known.
        /// </summary>
        [Serializable]
        internal sealed class SuccessfulResolution : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            public FSharpOption<ResolvedModule> value;
            [System.Diagnostics.DebuggerNonUserCode]
            internal SuccessfulResolution(FSharpOption<ResolvedModule> value)
            {
                this.value = value;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncActivation<FSharpOption<ResolvedModule>>.Success(ctxt, value);
            }
        }
        [Serializable]
        internal sealed partial class ResolveOrFallback : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>>>
        {
            /// <summary>
            /// Returns the workspace resolution when there is one, and otherwise returns the
            /// resolvePackage computation.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public ModuleRef requiredModuleRef;
            public RequiredModuleStatus requiredModuleStatus;
            public Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>> resolvePackage;
            public override Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The workspace lookup runs synchronously and before any package work, so a hit
                // means no discovery or cache sequence is ever enumerated.
                var fromCacheWorkspaceDiscovery = WorkspaceDiscoveryClosures.TryResolveFromWorkspace(@this, requiredModuleRef, requiredModuleStatus, null);
                // A null FSharpOption is None, meaning no workspace resolution.
                if (fromCacheWorkspaceDiscovery == null)
                {
                    return resolvePackage;
                }
                else
                {
                    var value = fromCacheWorkspaceDiscovery.Value;
                    var resolved = FSharpOption<ResolvedModule>.Some(value);
                    // Wraps the hit as Some inside an async that finishes immediately, so callers
                    // see the same return type on both paths.
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<FSharpOption<ResolvedModule>>(new SuccessfulResolution(resolved));
                }
            }
        }
        [Serializable]
        internal sealed partial class AsyncSeqResolutionFunc : Microsoft.FSharp.Core.FSharpFunc<FSharpOption<ResolvedModule>, FSharp.Control.IAsyncEnumerable<ResolvedModule>>
        {
            /// <summary>
            /// Agent captured by this closure, which maps an optional ResolvedModule to an async
            /// sequence of ResolvedModule.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
        }
    }
}
