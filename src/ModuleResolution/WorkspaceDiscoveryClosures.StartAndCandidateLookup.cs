/*
 * These closures form an agent's discovery start-up, discovery registration and module resolution.
 * On start, the agent replies first and then walks directories from an empty root, looking for
 * app.json and NavxManifest.xml and sharing one visited-path set across the walk. It then
 * completes the module and package blocks, sets state StartedDiscovery and launches a background
 * wait on those blocks, with any failure routed through a handler that stops the agent and faults
 * its completion. Each discovery is tagged on a span, then prepended to a list, stored in a map
 * and announced through an event. Other closures group discoveries by module Guid, or stream
 * resolved modules from sorted discoveries or from package-cache agents by awaiting each agent's
 * commit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Xml.XPath;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace ModuleResolution
{
    /* [<Sealed>] */
    static partial class WorkspaceDiscoveryClosures
    {
        /* [<Sealed>] */
        internal sealed partial class ReplyContext : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Runs the whole start sequence when the delayed computation starts. It ends by
            /// returning Zero at once, without waiting for the block-completion task it launches.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The reply goes out before the directory walk, so the requester is answered even
                // though discovery has not run yet.
                reply.Ok(null);
                global::Vallavan.FileSystem.FileName appJsonFile = FileName.NewFile(FilePath.New("app.json"));
                global::Vallavan.FileSystem.FileName navxManifestFile = FileName.NewFile(FilePath.New("NavxManifest.xml"));
                // The set uses the agent's keyComparer, so two paths the comparer treats as equal
                // count as one visit. The same set instance is handed to the whole walk.
                HashSet<global::Vallavan.FileSystem.FilePath> visitedPaths = new HashSet<global::Vallavan.FileSystem.FilePath>(@this.keyComparer);
                // The walk starts at FilePath.Empty and looks for the two file names built just
                // above.
                WorkspaceDiscoveryClosures.DiscoverDirectory(@this, appJsonFile, navxManifestFile, visitedPaths, global::Vallavan.FileSystem.FilePath.Empty);
                // Both blocks are marked complete only after the walk returns, so everything the
                // walk queued is in place before completion is signalled.
                @this.processModuleBlock.Complete();
                @this.processPackageBlock.Complete();
                // The state changes to StartedDiscovery only after the walk has finished and both
                // blocks are completed.
                @this.updateState(global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.StartedDiscovery);
                FSharpAsync<Unit> moduleWhenModuleTasksCompleted = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    /* [<Closure>] */
                    new AwaitBlockCompletions(@this));
                // The wait is started as a task bound to cts.Token, with continuations run
                // asynchronously. The task is not awaited here, so Invoke returns while the wait
                // continues.
                Task<Unit> moduleWhenModuleTasksCompletedTask = FSharpAsync.StartAsTask(
                    moduleWhenModuleTasksCompleted,
                    FSharpOption<TaskCreationOptions>.Some(TaskCreationOptions.RunContinuationsAsynchronously),
                    FSharpOption<CancellationToken>.Some(@this.cts.Token));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed partial class CompletionFailureHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// The agent whose state, logger and completion the handler updates when the start
            /// computation throws.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public Activity handleStartSpan;

            /// <summary>
            /// Failure path for the start computation. It records the exception on the span, logs
            /// it, sets state Stopped and faults the agent's completion with the same exception. It
            /// returns Some(Zero), so TryWith treats the exception as handled and the async
            /// finishes normally.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
            {
                OTelExtensions.RecordException(handleStartSpan, ex);
                ILoggerExtensions.LogError(@this.Options.Logger, ex, "{agent:l} completion with exception.", new object[1] { @this.agentDescriptor });
                @this.updateState(global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.Stopped);
                // Anyone awaiting the agent's completion receives this exception.
                @this.completion.SetException(ex);
                // The value is discarded; only the act of reading cancelCts.Value is the step
                // here.
                _ = @this.cancelCts.Value;
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed partial class TryWithActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public Activity handleStartSpan;
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Wraps the computation in TryWith, so any exception thrown while it runs goes to a
            /// fresh CompletionFailureHandler that carries this span.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.TryWith<Unit>(ctxt,
                    computation,
                    /* [<Closure>] */
                    new CompletionFailureHandler(@this, handleStartSpan));
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed partial class DiscoveryRunner : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public Reply<Unit> reply;

            /// <summary>
            /// Builds the start computation for a given span. ReplyContext is delayed and then
            /// wrapped in TryWith, so exceptions from the reply, the walk or the state update reach
            /// CompletionFailureHandler instead of escaping.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Activity handleStartSpan)
            {
                // Because of Delay, ReplyContext's body runs only when the computation starts,
                // which is inside the TryWith, not when this runner is invoked.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    /* [<Closure>] */
                    new ReplyContext(@this, reply));
                return AsyncPrimitives.MakeAsync<Unit>(
                    /* [<Closure>] */
                    new TryWithActivation(@this, handleStartSpan, computation));
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed partial class RegisterDiscoveryClosure : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public global::Vallavan.FileSystem.FilePath key;
            public global::Vallavan.Workspace.WorkspaceDiscovery discovery;

            /// <summary>
            /// Registers one discovery. It runs after the span tags are set, because
            /// ProcessDiscoveryClosure binds it as the continuation.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Cons prepends, so the discoveries list is ordered newest first.
                @this.discoveries = FSharpList<global::Vallavan.Workspace.WorkspaceDiscovery>.Cons(discovery, @this.discoveries);
                // The indexer overwrites any entry already stored under this key. A repeated key
                // therefore replaces the map entry while the list keeps both discoveries.
                @this.discoveryMap[key] = discovery;
                // The event fires only after both the list and the map hold the discovery, so
                // handlers can already find it in either.
                @this.onDiscovery.Trigger(discovery, null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class ReturnComputation2 : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// The computation handed back as a Bind continuation, whatever unit value arrives.
            /// </summary>
            public FSharpAsync<Unit> computation2;

            internal ReturnComputation2(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Ignores its argument and returns the stored computation unchanged, so the Bind step
            /// simply continues with it.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class BindComputation3 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal BindComputation3(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// AsyncPrimitives.Bind runs computation1 first and then the computation returned by
            /// part2.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed partial class ProcessDiscoveryClosure : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public global::Vallavan.FileSystem.FilePath key;
            public global::Vallavan.Workspace.WorkspaceDiscovery discovery;

            /// <summary>
            /// Tags the span with the key's name and, when the discovery has a path, with that
            /// path's name too. Both branches produce Zero, so the only difference between them is
            /// the extra tag. The tagging is then bound to registration, so registration always
            /// runs after tagging.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Activity handleDiscoverySpan)
            {
                OTelExtensions.SetTag(handleDiscoverySpan, "file.name", key.Name);
                FSharpAsync<Unit> handleDiscoverySpanAdd;
                FSharpOption<global::Vallavan.FileSystem.FilePath> discoveryPath = discovery.Path;
                // A None option is represented as null, so a discovery without a path skips the
                // discovery.file.name tag.
                if (discoveryPath == null)
                {
                    handleDiscoverySpanAdd = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    FSharpOption<global::Vallavan.FileSystem.FilePath> someDiscoveryPath = discoveryPath;
                    global::Vallavan.FileSystem.FilePath path = someDiscoveryPath.Value;
                    OTelExtensions.SetTag(handleDiscoverySpan, "discovery.file.name", path.Name);
                    handleDiscoverySpanAdd = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                FSharpAsync<Unit> cases = handleDiscoverySpanAdd;
                FSharpAsync<Unit> cases2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    /* [<Closure>] */
                    new RegisterDiscoveryClosure(@this, key, discovery));
                // This wraps the delayed registration so the Bind continuation yields it after the
                // tagging step.
                FSharpFunc<Unit, FSharpAsync<Unit>> discoveryTask = /* [<Closure>] */ new ReturnComputation2(cases2);
                return AsyncPrimitives.MakeAsync<Unit>(
                    /* [<Closure>] */
                    new BindComputation3(cases, discoveryTask));
            }
        }
        
        /* [<Sealed>] */
        [Serializable]
        internal sealed class SingletonDiscoveryQuery : FSharpFunc<WorkspaceDiscovery, QuerySource<WorkspaceDiscovery, object>>
        {
            /// <summary>
            /// A shared single instance, since the closure captures nothing.
            /// </summary>
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.SingletonDiscoveryQuery Instance = new SingletonDiscoveryQuery();

            internal SingletonDiscoveryQuery()
            {
            }

            /// <summary>
            /// Turns one discovery into a one-element query source, the form a query builder's For
            /// step iterates.
            /// </summary>
            public override QuerySource<WorkspaceDiscovery, object> Invoke(WorkspaceDiscovery disc)
            {
                return new QuerySource<WorkspaceDiscovery, object>(SeqModule.Singleton<WorkspaceDiscovery>(disc));
            }
            
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class ModuleGuidSelector : FSharpFunc<Tuple<global::Vallavan.FileSystem.FilePath, long, DateTimeOffset, global::Vallavan.Workspace.Module>, FSharpOption<Guid>>
        {
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.ModuleGuidSelector Instance = new ModuleGuidSelector();

            internal ModuleGuidSelector()
            {
            }

            /// <summary>
            /// Only the module element of the tuple is used. The path, size and modified time are
            /// read but do not affect the result, which is always Some(module.Id).
            /// </summary>
            public override FSharpOption<Guid> Invoke(Tuple<global::Vallavan.FileSystem.FilePath, long, DateTimeOffset, global::Vallavan.Workspace.Module> tupledArg)
            {
                // tuple elements
                global::Vallavan.FileSystem.FilePath filePath = tupledArg.Item1;
                long fileSize = tupledArg.Item2;
                DateTimeOffset fileModifiedTime = tupledArg.Item3;
                global::Vallavan.Workspace.Module module = tupledArg.Item4;
                return FSharpOption<Guid>.Some(module.Id);
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class TryGetModuleGuid : FSharpFunc<WorkspaceDiscovery, FSharpOption<Guid>>
        {
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.TryGetModuleGuid Instance = new TryGetModuleGuid();

            internal TryGetModuleGuid()
            {
            }

            /// <summary>
            /// The result comes from TryGetWorkspaceModuleDetail with ModuleGuidSelector. That
            /// selector always yields Some, so a None result can only come from
            /// TryGetWorkspaceModuleDetail itself.
            /// </summary>
            public override FSharpOption<Guid> Invoke(WorkspaceDiscovery disc)
            {
                return disc.TryGetWorkspaceModuleDetail<Guid>(WorkspaceDiscoveryClosures.ModuleGuidSelector.Instance);
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class GroupingQuery : FSharpFunc<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>, QuerySource<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>, object>>
        {
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.GroupingQuery Instance = new GroupingQuery();

            internal GroupingQuery()
            {
            }

            /// <summary>
            /// Wraps one grouping as a one-element query source, in the same way
            /// SingletonDiscoveryQuery wraps a discovery.
            /// </summary>
            public override QuerySource<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>, object> Invoke(IGrouping<FSharpOption<Guid>, WorkspaceDiscovery> g)
            {
                return new QuerySource<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>, object>(SeqModule.Singleton<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>>(g));
            }
            
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class DuplicateGroupPredicate : FSharpFunc<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>, bool>
        {
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.DuplicateGroupPredicate Instance = new DuplicateGroupPredicate();

            internal DuplicateGroupPredicate()
            {
            }

            /// <summary>
            /// Count enumerates the group. For example, two discoveries sharing one Guid give 2 and
            /// pass, while a group with one discovery gives 1 and fails.
            /// </summary>
            public override bool Invoke(IGrouping<FSharpOption<Guid>, WorkspaceDiscovery> g)
            {
                return g.Count() > 1;
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class HasKeyPredicate : FSharpFunc<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>, bool>
        {
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.HasKeyPredicate Instance = new HasKeyPredicate();

            internal HasKeyPredicate()
            {
            }

            /// <summary>
            /// A None key is null, so groups of discoveries that yielded no module Guid fail this
            /// predicate.
            /// </summary>
            public override bool Invoke(IGrouping<FSharpOption<Guid>, WorkspaceDiscovery> g)
            {
                return g.Key != null;
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class GroupToTupleSelector : FSharpFunc<IGrouping<FSharpOption<Guid>, WorkspaceDiscovery>, Tuple<Guid, FSharpList<WorkspaceDiscovery>>>
        {
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.GroupToTupleSelector Instance = new GroupToTupleSelector();

            internal GroupToTupleSelector()
            {
            }

            /// <summary>
            /// A group with a None key would fail at .Value here, because None is null, so such
            /// groups have to be filtered out before this selector runs.
            /// </summary>
            public override Tuple<Guid, FSharpList<WorkspaceDiscovery>> Invoke(IGrouping<FSharpOption<Guid>, WorkspaceDiscovery> g)
            {
                // The list keeps the discoveries in the order the group enumerates them.
                return new Tuple<Guid, FSharpList<WorkspaceDiscovery>>(g.Key.Value, SeqModule.ToList<WorkspaceDiscovery>(g));
            }
        }

        [Serializable]
        internal sealed partial class ResolveFromDiscoveries : FSharpFunc<Activity, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public global::Vallavan.Workspace.ModuleRef requiredModuleRef;
            public global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus;

            /// <summary>
            /// Streams resolved modules by iterating getSortedDiscoveries in its order. Each
            /// discovery is mapped through ResolveFromDiscovery, which carries the same module
            /// reference and status.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(Activity _arg31)
            {
                return global::FSharp.Control.AsyncSeqExtensions.asyncSeq.For<WorkspaceDiscovery, global::Vallavan.Workspace.ResolvedModule>(@this.getSortedDiscoveries(),
                    /* [<Closure>] */
                    new ResolveFromDiscovery(@this, requiredModuleRef, requiredModuleStatus));
            }
        }

        [Serializable]
        internal sealed partial class ResolveFromPackageDiscoveriesAsync : FSharpFunc<Unit, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public global::Vallavan.Workspace.ModuleRef requiredModuleRef;
            public global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus;

            /// <summary>
            /// Builds the discovery-based resolution stream under a Debug trace activity named
            /// ResolveFromPackageDiscoveries.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(Unit unitVar)
            {
                global::FSharp.Control.AsyncSeq.AsyncSeqBuilder _asyncSeq = global::FSharp.Control.AsyncSeqExtensions.asyncSeq;
                // Using disposes the trace activity when the enumeration ends, so the activity
                // spans the whole stream and not just its creation.
                return _asyncSeq.Using<Activity, global::Vallavan.Workspace.ResolvedModule>(
                    global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Debug("ResolveFromPackageDiscoveries"),
                    /* [<Closure>] */
                    new ResolveFromDiscoveries(@this, requiredModuleRef, requiredModuleStatus));
            }
        }

        [Serializable]
        internal sealed class DescendingVersionComparer : OptimizedClosures.FSharpFunc<IPackageCacheModuleAgent, IPackageCacheModuleAgent, int>
        {
            internal static readonly /* [<Sealed>] */ WorkspaceDiscoveryClosures.DescendingVersionComparer Instance = new DescendingVersionComparer();

            internal DescendingVersionComparer()
            {
            }

            /// <summary>
            /// The arguments are compared in swapped order (b before a), which gives descending
            /// versions. For example, with a at 1.0 and b at 2.0, the comparison of 2.0 with 1.0 is
            /// positive, so a sorts after b and 2.0 comes first.
            /// </summary>
            public override int Invoke(IPackageCacheModuleAgent a, IPackageCacheModuleAgent b)
            {
                return LanguagePrimitives.HashCompare.GenericComparisonIntrinsic(global::Vallavan.Workspace.ModuleExtensions.GetVersion(b.Module), global::Vallavan.Workspace.ModuleExtensions.GetVersion(a.Module));
            }
        }

        [Serializable]
        internal sealed partial class MatchingCacheAgentPredicate : FSharpFunc<IPackageCacheModuleAgent, bool>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public global::Vallavan.Workspace.ModuleRef requiredModuleRef;
            public global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus;

            /// <summary>
            /// Accepts a cache agent only if its module matches the required reference, with false
            /// as the third argument, and also satisfies the version constraints for the
            /// PackageCacheModule source.
            /// </summary>
            public override bool Invoke(IPackageCacheModuleAgent candidateAgent)
            {
                if (requiredModuleStatus.Matches(requiredModuleRef, candidateAgent.Module, false))
                {
                    // Because of the if, the constraint check runs only for modules that already
                    // match. Non-matching candidates return false without it.
                    return @this.satisfiesRequiredModuleVersionConstraints(candidateAgent.Module, global::Vallavan.Workspace.ModuleSource.PackageCacheModule);
                }
                return false;
            }
        }

        [Serializable]
        internal sealed partial class LogUnresolvedCandidates : FSharpFunc<ILogCommitter, Unit>
        {
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public global::Vallavan.Workspace.ModuleRef requiredModuleRef;
            public global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus;
            public FSharpList<IPackageCacheModuleAgent> agentsSortedByHighestVersion;

            /// <summary>
            /// Writes a diagnostic block for a reference that no package-cache agent fully matched.
            /// It gives a header line, then the resolved version constraints, then each candidate's
            /// path with its version indented one level deeper.
            /// </summary>
            public override Unit Invoke(ILogCommitter writer)
            {
                ILogWriterExtensions.WriteLine(writer, new LogInstr[] {
                    LogVar.Of("agent:l", @this.agentDescriptor),
                    LogInstr.NewText(" could not resolve "),
                    LogVar.Of("requiredModuleRef", requiredModuleRef),
                    LogInstr.NewText("from package cache: zero full matches:")
                });
                ILogWriterExtensions.WriteLine(writer, new LogInstr[] {
                    LogInstr.NewText("Version constraints: "),
                    LogVar.Of("versionConstraints", requiredModuleStatus.VersionConstraints.Resolve)
                });
                // Each Indent here is paired with an Unindent, so the writer's indentation returns
                // to its starting level when this block ends.
                writer.Indent();
                // Candidates are written in the order the list holds them, which is the sorted
                // order its name gives.
                foreach (IPackageCacheModuleAgent candidate in agentsSortedByHighestVersion)
                {
                    writer.Eq("candidatePath", candidate.LocalPath);
                    writer.Newline();
                    writer.Indent();
                    writer.Eq("version", candidate.Module.Version);
                    writer.Unindent();
                }
                writer.Unindent();
                // In this representation Unit's value is null, so returning null satisfies the
                // Unit return type.
                return null;
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed class PackageCommitResolver : FSharpFunc<global::Vallavan.Workspace.PackageCommit, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
        {
            public global::Vallavan.Workspace.ModuleRef requiredModuleRef;
            public global::Vallavan.Workspace.IPackageCacheModuleAgent agent;

            internal PackageCommitResolver(global::Vallavan.Workspace.ModuleRef requiredModuleRef, global::Vallavan.Workspace.IPackageCacheModuleAgent agent)
            {
                this.requiredModuleRef = requiredModuleRef;
                this.agent = agent;
            }

            /// <summary>
            /// Builds the single resolved module for a cache agent once its commit is known. It
            /// takes the version, local path and module from the agent, and the signature and
            /// commit from the given commit.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(global::Vallavan.Workspace.PackageCommit commit)
            {
                System.Version moduleVersion = global::Vallavan.Workspace.ModuleExtensions.GetVersion(agent.Module);
                global::Vallavan.FileSystem.FilePath localPath = agent.LocalPath;
                // The agent's local path is resolved as a directory through the agent's own file
                // provider. Only a successful resolution yields a package path.
                FSharpOption<FileName> packageFile = Vallavan.FileSystem.IFileProviderExtensions.TryResolve(agent.FileProvider, FileName.NewDirectory(agent.LocalPath));
                FSharpOption<global::Vallavan.FileSystem.FilePath> packagePath;
                // If TryResolve returns None, the resolved module gets no package path but is
                // still produced with the local path.
                if (packageFile == null)
                {
                    packagePath = null;
                }
                else
                {
                    packagePath = FSharpOption<global::Vallavan.FileSystem.FilePath>.Some(packageFile.Value.Path);
                }
                // The stream always holds exactly one element, tagged as a PackageCacheModule
                // source and carrying the reference that was requested.
                return global::FSharp.Control.AsyncSeq.singleton<global::Vallavan.Workspace.ResolvedModule>(new global::Vallavan.Workspace.ResolvedModule(
                    moduleVersion,
                    0u,
                    localPath,
                    packagePath,
                    agent.Module,
                    FSharpOption<global::Vallavan.Workspace.PackageSignature>.Some(commit.Signature),
                    FSharpOption<global::Vallavan.Workspace.PackageCommit>.Some(commit),
                    global::Vallavan.Workspace.ModuleSource.PackageCacheModule,
                    null,
                    requiredModuleRef));
            }
        }

        /// <summary>
        /// Turns one cache agent into a stream that waits for the agent's commit and then yields
        /// its resolved module.
        /// </summary>
        [Serializable]
        internal sealed class AwaitCommitBinder : FSharpFunc<global::Vallavan.Workspace.IPackageCacheModuleAgent, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
        {
            public global::Vallavan.Workspace.ModuleRef requiredModuleRef;

            internal AwaitCommitBinder(global::Vallavan.Workspace.ModuleRef requiredModuleRef)
            {
                this.requiredModuleRef = requiredModuleRef;
            }

            /// <summary>
            /// AwaitTask waits for the agent's Completion task. If that task faults or is
            /// cancelled, the exception surfaces in the stream and no module is yielded for this
            /// agent.
            /// </summary>
            public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(global::Vallavan.Workspace.IPackageCacheModuleAgent agent)
            {
                return global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Bind<global::Vallavan.Workspace.PackageCommit, global::Vallavan.Workspace.ResolvedModule>(
                    FSharpAsync.AwaitTask<global::Vallavan.Workspace.PackageCommit>(agent.Completion),
                    /* [<Closure>] */
                    new PackageCommitResolver(requiredModuleRef, agent));
            }
        }

        /* [<Sealed>] */
        [Serializable]
        internal sealed partial class PackageCacheResolver : FSharpFunc<Activity, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
        {
            /// <summary>
            /// The agent and the required module reference and status captured for package-cache
            /// resolution, the same fields MatchingCacheAgentPredicate and LogUnresolvedCandidates
            /// use.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            public global::Vallavan.Workspace.ModuleRef requiredModuleRef;
            public global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus;
        }

    }
}
