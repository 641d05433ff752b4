/*
 * Gives the closure objects of the workspace discovery agent constructors that copy each argument
 * into the field of the same name, with no checks or conversions. Null references, None options
 * and a zero or negative len are therefore stored unchanged. Every object keeps the agent as
 * `@this`, and the field sets fall into groups. FilePath, len and setting resolutions serve the
 * file and package manifest classes. ModuleRef and RequiredModuleStatus serve the module
 * resolution classes. Reply<Unit>, Exception, Activity spans and Lazy<Unit> values serve the
 * message, error and dependency processing classes. Many classes come in pairs in which one holds
 * its partner's values plus an FSharpAsync computation, which is stored but not started.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using MU = Microsoft.FSharp.Core.Unit;
using D = System.Diagnostics;

namespace ModuleResolution
{
    // Constructors of the closures whose constructors were lost: their fields, in declaration order.
    internal static partial class WorkspaceDiscoveryClosures
    {
        internal sealed partial class ModuleFileDiscoveredHandler
        {
            /// <summary>
            /// settingResolution here is an immutable FSharpList, while the package classes further
            /// down hold a single PackagePathSettingResolution. len is a long, so file lengths
            /// beyond the int range fit without overflow.
            /// </summary>
            internal ModuleFileDiscoveredHandler(FSharpList<PackagePathSettingResolution> settingResolution, FilePath path, long len, WorkspaceDiscoveryAgent @this)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.@this = @this;
            }
        }

        internal sealed partial class ParseModuleFileStep
        {
            /// <summary>
            /// The FSharpAsync&lt;ModuleFile&gt; is stored as a cold computation: it does no work
            /// until it is started or bound, and starting it more than once would run it more than
            /// once.
            /// </summary>
            internal ParseModuleFileStep(FSharpList<PackagePathSettingResolution> settingResolution, FilePath path, long len, WorkspaceDiscoveryAgent @this, FSharpAsync<ModuleFile> computation)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.@this = @this;
                this.computation = computation;
            }
        }

        internal sealed partial class ParseSourceFileStep
        {
            /// <summary>
            /// Holds the same four values as ModuleFileDiscoveredHandler, in the same parameter
            /// order, so one set of captured values can be handed from one of these objects to the
            /// other unchanged.
            /// </summary>
            internal ParseSourceFileStep(FSharpList<PackagePathSettingResolution> settingResolution, FilePath path, long len, WorkspaceDiscoveryAgent @this)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.@this = @this;
            }
        }

        internal sealed partial class LoadSourceFileStep
        {
            /// <summary>
            /// Adds an FSharpAsync that yields a SourceFileInfo; as with the other computations
            /// here, building this object does not start the read.
            /// </summary>
            internal LoadSourceFileStep(FSharpList<PackagePathSettingResolution> settingResolution, FilePath path, long len, WorkspaceDiscoveryAgent @this, FSharpAsync<SourceFileInfo> computation)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.@this = @this;
                this.computation = computation;
            }
        }

        internal sealed partial class ReadSourceFileStep
        {
            /// <summary>
            /// Carries the same four values as ParseSourceFileStep and has no computation field, so
            /// it holds only plain inputs and nothing asynchronous.
            /// </summary>
            internal ReadSourceFileStep(FSharpList<PackagePathSettingResolution> settingResolution, FilePath path, long len, WorkspaceDiscoveryAgent @this)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.@this = @this;
            }
        }

        internal sealed partial class DiscoverWorkspaceFile
        {
            /// <summary>
            /// The parameter order differs from the classes above: path comes before
            /// settingResolution, and the Activity span comes last. FilePath and FSharpList differ
            /// in type, so a call that swaps them does not compile.
            /// </summary>
            internal DiscoverWorkspaceFile(FilePath path, FSharpList<PackagePathSettingResolution> settingResolution, WorkspaceDiscoveryAgent @this, Activity span)
            {
                this.path = path;
                this.settingResolution = settingResolution;
                this.@this = @this;
                this.span = span;
            }
        }

        internal sealed partial class DiscoveryRequestHandler
        {
            /// <summary>
            /// Captures only the agent; any other input this handler needs has to come through the
            /// arguments of the member that runs it.
            /// </summary>
            internal DiscoveryRequestHandler(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class PackageManifestResultHandler
        {
            /// <summary>
            /// Holds one PackagePathSettingResolution rather than a list. The DateTimeOffset
            /// timestamp is a value type, so a copy is stored and later changes to the caller's
            /// variable do not reach it. A None signature is stored as null.
            /// </summary>
            internal PackageManifestResultHandler(PackagePathSettingResolution settingResolution, FilePath path, long len, DateTimeOffset timestamp, WorkspaceDiscoveryAgent @this, FSharpOption<PackageSignature> signature)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.timestamp = timestamp;
                this.@this = @this;
                this.signature = signature;
            }
        }

        internal sealed partial class PackageManifestBinding
        {
            /// <summary>
            /// The computation's result type is an FSharpResult whose Ok case carries a Tuple of a
            /// Module and a string and whose Error case carries an Exception. Readers of its
            /// outcome therefore have to handle both cases, in addition to any exception the async
            /// itself raises.
            /// </summary>
            internal PackageManifestBinding(PackagePathSettingResolution settingResolution, FilePath path, long len, DateTimeOffset timestamp, WorkspaceDiscoveryAgent @this, FSharpOption<PackageSignature> signature, FSharpAsync<FSharpResult<Tuple<Module, string>, Exception>> computation)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.timestamp = timestamp;
                this.@this = @this;
                this.signature = signature;
                this.computation = computation;
            }
        }

        internal sealed partial class ProcessPackageBody
        {
            /// <summary>
            /// The global:: prefixes name the same types as the short names used elsewhere; they
            /// only make each name resolve from the root namespace, ignoring any local alias.
            /// </summary>
            internal ProcessPackageBody(global::Vallavan.Workspace.PackagePathSettingResolution settingResolution, global::Vallavan.FileSystem.FilePath path, long len, DateTimeOffset timestamp, global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.timestamp = timestamp;
                this.@this = @this;
            }
        }

        internal sealed partial class PackageErrorHandler
        {
            /// <summary>
            /// Stores the same five package values as ProcessPackageBody, in the same order, so the
            /// handler and the body it accompanies see identical inputs for one manifest.
            /// </summary>
            internal PackageErrorHandler(global::Vallavan.Workspace.PackagePathSettingResolution settingResolution, global::Vallavan.FileSystem.FilePath path, long len, DateTimeOffset timestamp, global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.timestamp = timestamp;
                this.@this = @this;
            }
        }

        internal sealed partial class ProcessPackageTryWith
        {
            /// <summary>
            /// The extra computation is an FSharpAsync&lt;Unit&gt;. Holding it here beside the
            /// package values keeps both the work and the data its handler needs in a single
            /// object.
            /// </summary>
            internal ProcessPackageTryWith(global::Vallavan.Workspace.PackagePathSettingResolution settingResolution, global::Vallavan.FileSystem.FilePath path, long len, DateTimeOffset timestamp, global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.timestamp = timestamp;
                this.@this = @this;
                this.computation = computation;
            }
        }

        internal sealed partial class ProcessPackageDelayed
        {
            /// <summary>
            /// Holds the five package values with no computation, so nothing asynchronous exists
            /// until code reading these fields builds it.
            /// </summary>
            internal ProcessPackageDelayed(global::Vallavan.Workspace.PackagePathSettingResolution settingResolution, global::Vallavan.FileSystem.FilePath path, long len, DateTimeOffset timestamp, global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.settingResolution = settingResolution;
                this.path = path;
                this.len = len;
                this.timestamp = timestamp;
                this.@this = @this;
            }
        }

        internal sealed partial class PackageDiscoveryContext
        {
            /// <summary>
            /// Takes path before settingResolution, like DiscoverWorkspaceFile. Unlike that class,
            /// settingResolution here is a single PackagePathSettingResolution rather than a list.
            /// </summary>
            internal PackageDiscoveryContext(global::Vallavan.FileSystem.FilePath path, global::Vallavan.Workspace.PackagePathSettingResolution settingResolution, global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.path = path;
                this.settingResolution = settingResolution;
                this.@this = @this;
            }
        }

        internal sealed partial class PackageDiscoveryRequestHandler
        {
            internal PackageDiscoveryRequestHandler(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class CancellationCompletion
        {
            /// <summary>
            /// The Reply&lt;Unit&gt; is kept beside the agent so that whatever runs later can
            /// answer the same request object that was captured here.
            /// </summary>
            internal CancellationCompletion(WorkspaceDiscoveryAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }

        internal sealed partial class ReplyOnCompletion
        {
            /// <summary>
            /// Holds the same agent and reply as CancellationCompletion plus a computation; the
            /// reply stays unanswered by this constructor, since the constructor calls nothing on
            /// it.
            /// </summary>
            internal ReplyOnCompletion(WorkspaceDiscoveryAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
            {
                this.@this = @this;
                this.reply = reply;
                this.computation = computation;
            }
        }

        internal sealed partial class StopDiscovery
        {
            internal StopDiscovery(WorkspaceDiscoveryAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }

        internal sealed partial class DisposeDiscoveryAsync
        {
            internal DisposeDiscoveryAsync(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class StartDiscoveryActivity
        {
            /// <summary>
            /// Captures the reply at construction, so a later reply goes to the request that was
            /// current when this object was built, not to any later one.
            /// </summary>
            internal StartDiscoveryActivity(WorkspaceDiscoveryAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }

        internal sealed partial class SetCompletionException
        {
            /// <summary>
            /// Keeps the Exception object itself, so its type, message and stack trace are all
            /// still available when the field is read.
            /// </summary>
            internal SetCompletionException(WorkspaceDiscoveryAgent @this, Exception ex)
            {
                this.@this = @this;
                this.ex = ex;
            }
        }

        internal sealed partial class FailureCompletion
        {
            /// <summary>
            /// Adds a computation to the agent and exception that SetCompletionException holds; the
            /// exception is stored before the computation, matching the parameter order.
            /// </summary>
            internal FailureCompletion(WorkspaceDiscoveryAgent @this, Exception ex, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
            {
                this.@this = @this;
                this.ex = ex;
                this.computation = computation;
            }
        }

        internal sealed partial class CriticalErrorHandler
        {
            /// <summary>
            /// Holds the same two values as SetCompletionException; the two classes differ only in
            /// type, not in the data they capture.
            /// </summary>
            internal CriticalErrorHandler(WorkspaceDiscoveryAgent @this, Exception ex)
            {
                this.@this = @this;
                this.ex = ex;
            }
        }

        internal sealed partial class PostProcessDependencies
        {
            internal PostProcessDependencies(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class AwaitBlocksCompletion
        {
            internal AwaitBlocksCompletion(WorkspaceDiscoveryAgent @this, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }
        }

        internal sealed partial class AwaitBlockCompletions
        {
            internal AwaitBlockCompletions(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ReplyContext
        {
            internal ReplyContext(WorkspaceDiscoveryAgent @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }

        internal sealed partial class CompletionFailureHandler
        {
            /// <summary>
            /// handleStartSpan is a System.Diagnostics Activity, a reference type, so this object
            /// and any other holder of the same span refer to one instance. The constructor neither
            /// starts nor stops it.
            /// </summary>
            internal CompletionFailureHandler(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Activity handleStartSpan)
            {
                this.@this = @this;
                this.handleStartSpan = handleStartSpan;
            }
        }

        internal sealed partial class TryWithActivation
        {
            /// <summary>
            /// Pairs the span with a computation, in the same order as CompletionFailureHandler
            /// plus one trailing argument, so both objects can be built from the same captured
            /// span.
            /// </summary>
            internal TryWithActivation(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Activity handleStartSpan, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.handleStartSpan = handleStartSpan;
                this.computation = computation;
            }
        }

        internal sealed partial class DiscoveryRunner
        {
            internal DiscoveryRunner(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Reply<Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }

        internal sealed partial class RegisterDiscoveryClosure
        {
            /// <summary>
            /// The key and the discovery are stored as a pair. Nothing here checks that key matches
            /// any path inside discovery, so that correspondence rests on the caller.
            /// </summary>
            internal RegisterDiscoveryClosure(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.FileSystem.FilePath key, global::Vallavan.Workspace.WorkspaceDiscovery discovery)
            {
                this.@this = @this;
                this.key = key;
                this.discovery = discovery;
            }
        }

        internal sealed partial class ProcessDiscoveryClosure
        {
            /// <summary>
            /// Takes exactly the arguments of RegisterDiscoveryClosure in the same order, so the
            /// two can be built from one key and discovery pair.
            /// </summary>
            internal ProcessDiscoveryClosure(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.FileSystem.FilePath key, global::Vallavan.Workspace.WorkspaceDiscovery discovery)
            {
                this.@this = @this;
                this.key = key;
                this.discovery = discovery;
            }
        }

        internal sealed partial class ResolveFromDiscoveries
        {
            /// <summary>
            /// Every resolution class in this group captures requiredModuleRef and
            /// requiredModuleStatus in this order after the agent. Keeping the order the same lets
            /// the same positional arguments serve each of them.
            /// </summary>
            internal ResolveFromDiscoveries(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.Workspace.ModuleRef requiredModuleRef, global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
            }
        }

        internal sealed partial class ResolveFromPackageDiscoveriesAsync
        {
            internal ResolveFromPackageDiscoveriesAsync(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.Workspace.ModuleRef requiredModuleRef, global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
            }
        }

        internal sealed partial class MatchingCacheAgentPredicate
        {
            /// <summary>
            /// Stores the module reference and status that a later predicate call can compare
            /// against; the constructor itself compares nothing.
            /// </summary>
            internal MatchingCacheAgentPredicate(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.Workspace.ModuleRef requiredModuleRef, global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
            }
        }

        internal sealed partial class LogUnresolvedCandidates
        {
            /// <summary>
            /// agentsSortedByHighestVersion is stored as given. Its order is whatever the caller
            /// supplies, since the constructor neither sorts it nor checks it, and an empty list is
            /// kept as the empty list.
            /// </summary>
            internal LogUnresolvedCandidates(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.Workspace.ModuleRef requiredModuleRef, global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus, FSharpList<IPackageCacheModuleAgent> agentsSortedByHighestVersion)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
                this.agentsSortedByHighestVersion = agentsSortedByHighestVersion;
            }
        }

        internal sealed partial class PackageCacheResolver
        {
            internal PackageCacheResolver(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.Workspace.ModuleRef requiredModuleRef, global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
            }
        }

        internal sealed partial class ResolveFromPackageCacheWorkflow
        {
            internal ResolveFromPackageCacheWorkflow(WorkspaceDiscoveryAgent @this, ModuleRef requiredModuleRef, RequiredModuleStatus requiredModuleStatus)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
            }
        }

        internal sealed partial class PackageCacheGate
        {
            /// <summary>
            /// Storing the IAsyncEnumerable does not enumerate it; no element of
            /// resolveFromPackageCache is produced until something iterates the field.
            /// </summary>
            internal PackageCacheGate(WorkspaceDiscoveryAgent @this, FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache)
            {
                this.@this = @this;
                this.resolveFromPackageCache = resolveFromPackageCache;
            }
        }

        internal sealed partial class CombinedResolutionSequence
        {
            /// <summary>
            /// Both sequences have the same type, so a call that swaps
            /// resolveFromPackageDiscoveries and resolveFromPackageCache still compiles. The
            /// parameter order, discoveries then cache, has to be kept by hand.
            /// </summary>
            internal CombinedResolutionSequence(WorkspaceDiscoveryAgent @this, FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageDiscoveries, FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache)
            {
                this.@this = @this;
                this.resolveFromPackageDiscoveries = resolveFromPackageDiscoveries;
                this.resolveFromPackageCache = resolveFromPackageCache;
            }
        }

        internal sealed partial class RequiredModuleStatusJoin
        {
            internal RequiredModuleStatusJoin(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class IsWorkspaceConstraintSource
        {
            internal IsWorkspaceConstraintSource(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ShouldResolveAtPriority
        {
            internal ShouldResolveAtPriority(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class PickBestResolution
        {
            internal PickBestResolution(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class BindBestResolution
        {
            /// <summary>
            /// The computation yields an FSharpList of ResolvedModule, so the value it binds may be
            /// the empty list as well as one or more candidates.
            /// </summary>
            internal BindBestResolution(WorkspaceDiscoveryAgent @this, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Collections.FSharpList<ResolvedModule>> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }
        }

        internal sealed partial class ResolvePackageWithTrace
        {
            /// <summary>
            /// Holds the same two sequences in the same order as CombinedResolutionSequence, and is
            /// open to the same silent swap since the types match.
            /// </summary>
            internal ResolvePackageWithTrace(WorkspaceDiscoveryAgent @this, FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageDiscoveries, FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache)
            {
                this.@this = @this;
                this.resolveFromPackageDiscoveries = resolveFromPackageDiscoveries;
                this.resolveFromPackageCache = resolveFromPackageCache;
            }
        }

        internal sealed partial class ResolvePackageWorkflow
        {
            internal ResolvePackageWorkflow(WorkspaceDiscoveryAgent @this, FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageDiscoveries, FSharp.Control.IAsyncEnumerable<ResolvedModule> resolveFromPackageCache)
            {
                this.@this = @this;
                this.resolveFromPackageDiscoveries = resolveFromPackageDiscoveries;
                this.resolveFromPackageCache = resolveFromPackageCache;
            }
        }

        internal sealed partial class ResolveOrFallback
        {
            /// <summary>
            /// resolvePackage is an FSharpAsync that yields an option. Storing it runs nothing, and
            /// each time it is started it runs again. Its None result arrives as null and has to be
            /// tested through the option.
            /// </summary>
            internal ResolveOrFallback(WorkspaceDiscoveryAgent @this, ModuleRef requiredModuleRef, RequiredModuleStatus requiredModuleStatus, Microsoft.FSharp.Control.FSharpAsync<FSharpOption<ResolvedModule>> resolvePackage)
            {
                this.@this = @this;
                this.requiredModuleRef = requiredModuleRef;
                this.requiredModuleStatus = requiredModuleStatus;
                this.resolvePackage = resolvePackage;
            }
        }

        internal sealed partial class AsyncSeqResolutionFunc
        {
            internal AsyncSeqResolutionFunc(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class RequiredModuleResolver
        {
            internal RequiredModuleResolver(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ResolveModulesTraceBody
        {
            internal ResolveModulesTraceBody(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ResolveModulesAsyncFactory
        {
            internal ResolveModulesAsyncFactory(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ResolvedFirstHandler
        {
            internal ResolvedFirstHandler(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class BindFirstResolved
        {
            /// <summary>
            /// The computation yields an FSharpOption of ResolvedModule, so a None result arrives
            /// as null and has to be tested through the option.
            /// </summary>
            internal BindFirstResolved(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, FSharpAsync<FSharpOption<global::Vallavan.Workspace.ResolvedModule>> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }
        }

        internal sealed partial class ResolveRequiredTraceBody
        {
            internal ResolveRequiredTraceBody(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class ResolveRequiredModulesFactory
        {
            internal ResolveRequiredModulesFactory(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class PropagatedDependencySequence
        {
            /// <summary>
            /// Besides the captured inputs, this object holds two enumerators, an int state and a
            /// current tuple, all set from the caller. It therefore begins from whatever position
            /// and state it is given. Here enum0 enumerates ModuleDependency values, while in
            /// PropagatedDependencyGenerator a field of the same name enumerates
            /// Tuple&lt;ModuleRef, ModuleDependency&gt;.
            /// </summary>
            internal PropagatedDependencySequence(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Vallavan.Workspace.Module propagatingModule, Activity matchValue, global::Vallavan.Workspace.ModuleRef propagatingModuleRef, FSharpList<global::Vallavan.Workspace.ModuleDependency> magicDependenciesToPropagate, global::Vallavan.Workspace.ModuleRef dependentModuleRef, global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>> @enum, global::System.Collections.Generic.IEnumerator<global::Vallavan.Workspace.ModuleDependency> enum0, int state, global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency> current)
            {
                this.@this = @this;
                this.propagatingModule = propagatingModule;
                this.matchValue = matchValue;
                this.propagatingModuleRef = propagatingModuleRef;
                this.magicDependenciesToPropagate = magicDependenciesToPropagate;
                this.dependentModuleRef = dependentModuleRef;
                this.@enum = @enum;
                this.enum0 = enum0;
                this.state = state;
                this.current = current;
            }
        }

        internal sealed partial class PropagatedDependencyGenerator
        {
            /// <summary>
            /// Holds a smaller set than PropagatedDependencySequence: the agent, matchValue, two
            /// enumerators, state and current. Its enum0 yields ModuleRef and ModuleDependency
            /// tuples directly.
            /// </summary>
            internal PropagatedDependencyGenerator(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Activity matchValue, global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>> @enum, global::System.Collections.Generic.IEnumerator<global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency>> enum0, int state, global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency> current)
            {
                this.@this = @this;
                this.matchValue = matchValue;
                this.@enum = @enum;
                this.enum0 = enum0;
                this.state = state;
                this.current = current;
            }
        }

        internal sealed partial class CompleteProcessingStep
        {
            internal CompleteProcessingStep(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
            }
        }

        internal sealed partial class ProcessDependenciesBindStep
        {
            internal ProcessDependenciesBindStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
                this.computation = computation;
            }
        }

        internal sealed partial class CompleteDiscoveryStep
        {
            /// <summary>
            /// createCausalChain and determineUsedDiscoveries are Lazy&lt;Unit&gt; objects. Each
            /// one's factory runs at most once, and later reads of Value return the stored result.
            /// Because Lazy is a reference type, every class here that receives the same instances
            /// shares that single run.
            /// </summary>
            internal CompleteDiscoveryStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan, Lazy<Unit> createCausalChain, Lazy<Unit> determineUsedDiscoveries)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
                this.createCausalChain = createCausalChain;
                this.determineUsedDiscoveries = determineUsedDiscoveries;
            }
        }

        internal sealed partial class CompleteDiscoveryBindStep
        {
            /// <summary>
            /// Adds a computation to the values CompleteDiscoveryStep holds, in the same order, so
            /// both objects can be built from the same span and Lazy instances.
            /// </summary>
            internal CompleteDiscoveryBindStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan, Lazy<Unit> createCausalChain, Lazy<Unit> determineUsedDiscoveries, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
                this.createCausalChain = createCausalChain;
                this.determineUsedDiscoveries = determineUsedDiscoveries;
                this.computation = computation;
            }
        }

        internal sealed partial class ProcessDependenciesStep
        {
            internal ProcessDependenciesStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan, Lazy<Unit> createCausalChain, Lazy<Unit> determineUsedDiscoveries)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
                this.createCausalChain = createCausalChain;
                this.determineUsedDiscoveries = determineUsedDiscoveries;
            }
        }

        internal sealed partial class DebugCausalChainStep
        {
            /// <summary>
            /// Captures the two Lazy values without a span; forcing either one through this object
            /// also marks it as evaluated for every other holder of the same instance.
            /// </summary>
            internal DebugCausalChainStep(WorkspaceDiscoveryAgent @this, Lazy<Unit> createCausalChain, Lazy<Unit> determineUsedDiscoveries)
            {
                this.@this = @this;
                this.createCausalChain = createCausalChain;
                this.determineUsedDiscoveries = determineUsedDiscoveries;
            }
        }

        internal sealed partial class DiscoveryErrorHandler
        {
            /// <summary>
            /// exceptionHandlerSpan is a separate Activity field from
            /// handleProcessDependenciesSpan, so this handler records under whatever span it is
            /// given rather than the dependency processing one.
            /// </summary>
            internal DiscoveryErrorHandler(WorkspaceDiscoveryAgent @this, Activity exceptionHandlerSpan)
            {
                this.@this = @this;
                this.exceptionHandlerSpan = exceptionHandlerSpan;
            }
        }

        internal sealed partial class ErrorHandlingTryWithStep
        {
            internal ErrorHandlingTryWithStep(WorkspaceDiscoveryAgent @this, Activity exceptionHandlerSpan, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.exceptionHandlerSpan = exceptionHandlerSpan;
                this.computation = computation;
            }
        }

        internal sealed partial class SetCompletionExceptionStep
        {
            internal SetCompletionExceptionStep(WorkspaceDiscoveryAgent @this, Exception ex)
            {
                this.@this = @this;
                this.ex = ex;
            }
        }

        internal sealed partial class ExceptionBindStep
        {
            internal ExceptionBindStep(WorkspaceDiscoveryAgent @this, Exception ex, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.ex = ex;
                this.computation = computation;
            }
        }

        internal sealed partial class StopAfterExceptionStep
        {
            internal StopAfterExceptionStep(WorkspaceDiscoveryAgent @this, Exception ex)
            {
                this.@this = @this;
                this.ex = ex;
            }
        }

        internal sealed partial class ResolutionErrorActivityStep
        {
            /// <summary>
            /// Unlike the other exception classes here, ex is the last parameter, after the two
            /// Lazy values, so argument order cannot be copied from them.
            /// </summary>
            internal ResolutionErrorActivityStep(WorkspaceDiscoveryAgent @this, Lazy<Unit> createCausalChain, Lazy<Unit> determineUsedDiscoveries, Exception ex)
            {
                this.@this = @this;
                this.createCausalChain = createCausalChain;
                this.determineUsedDiscoveries = determineUsedDiscoveries;
                this.ex = ex;
            }
        }

        internal sealed partial class ExceptionHandlerStep
        {
            /// <summary>
            /// Holds the same span and Lazy pair as ProcessDependenciesStep, so the step and its
            /// exception handler work on the same instances.
            /// </summary>
            internal ExceptionHandlerStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan, Lazy<Unit> createCausalChain, Lazy<Unit> determineUsedDiscoveries)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
                this.createCausalChain = createCausalChain;
                this.determineUsedDiscoveries = determineUsedDiscoveries;
            }
        }

        internal sealed partial class ExceptionTryWithStep
        {
            internal ExceptionTryWithStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan, Lazy<Unit> createCausalChain, Lazy<Unit> determineUsedDiscoveries, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
                this.createCausalChain = createCausalChain;
                this.determineUsedDiscoveries = determineUsedDiscoveries;
                this.computation = computation;
            }
        }

        internal sealed partial class StartDiscoveryStep
        {
            internal StartDiscoveryStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
            }
        }

        internal sealed partial class ModuleDiscoveryBindStep
        {
            /// <summary>
            /// Pairs handleProcessDependenciesSpan with a computation, in the same order as
            /// ProcessDependenciesBindStep.
            /// </summary>
            internal ModuleDiscoveryBindStep(WorkspaceDiscoveryAgent @this, Activity handleProcessDependenciesSpan, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.handleProcessDependenciesSpan = handleProcessDependenciesSpan;
                this.computation = computation;
            }
        }

        internal sealed partial class TriggerModuleDiscoveryCompletedStep
        {
            internal TriggerModuleDiscoveryCompletedStep(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class AgentMessageStep
        {
            /// <summary>
            /// Keeps the WorkspaceDiscoveryAgentMessage that was current at construction, so the
            /// handler works on that message even if the agent receives others meanwhile.
            /// </summary>
            internal AgentMessageStep(WorkspaceDiscoveryAgent @this, WorkspaceDiscoveryAgentMessage msg)
            {
                this.@this = @this;
                this.msg = msg;
            }
        }

        internal sealed partial class StartIfInitial
        {
            internal StartIfInitial(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class StartEventBind
        {
            internal StartEventBind(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }
        }

        internal sealed partial class NotifyStarted
        {
            internal NotifyStarted(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class StartAsyncBody
        {
            internal StartAsyncBody(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class NotifyStopped
        {
            internal NotifyStopped(global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class CompleteActivityBody
        {
            internal CompleteActivityBody(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class CompleteAgentAsync
        {
            internal CompleteAgentAsync(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class RequiredModuleComparer
        {
            internal RequiredModuleComparer(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class DependencySatisfiesPredicate
        {
            /// <summary>
            /// Captures one Module and one ModuleSource, so each predicate instance tests
            /// dependencies against that single definition and source only.
            /// </summary>
            internal DependencySatisfiesPredicate(WorkspaceDiscoveryAgent @this, Module moduleDefinition, ModuleSource source)
            {
                this.@this = @this;
                this.moduleDefinition = moduleDefinition;
                this.source = source;
            }
        }

        internal sealed partial class DependencyResolvedPredicate
        {
            internal DependencyResolvedPredicate(WorkspaceDiscoveryAgent @this)
            {
                this.@this = @this;
            }
        }
    }
}
