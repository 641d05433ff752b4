/*
 * Holds the F# closure objects that the workspace discovery agent hands to async builders, sorts
 * and status updates. CompleteAgentAsync opens a traced Activity and gives it to
 * CompleteActivityBody. Unless the agent is Stopped, that body posts a Complete message and awaits
 * the reply, then runs a delayed NotifyStopped step, chained through SequentialPartialState's
 * Bind. EntropyComparer and RequiredModuleComparer return comparison results that put
 * higher-priority entries first, and the entropy functions supply the int function that
 * EntropyComparer passes to DiscoveryPriorityKey. The RequiredModuleStatus updaters capture their
 * inputs when built and apply them to whatever status Invoke receives, returning the status
 * produced by its Add methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;

#pragma warning disable 1591
#nullable disable

namespace ModuleResolution
{
    internal static partial class WorkspaceDiscoveryClosures
    {
        internal sealed partial class SequentialPartialState : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Both arguments are required: Invoke binds computation1 to part2, so neither may be
            /// null when Invoke runs.
            /// </summary>
            [DebuggerNonUserCode]
            internal SequentialPartialState(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Runs computation1 in the caller's activation context and, once it yields its unit
            /// result, passes that result to part2 and continues with the async part2 returns. This
            /// is what makes the Complete exchange finish before the NotifyStopped step starts.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed partial class CompleteActivityBody : FSharpFunc<Activity, FSharpAsync<Unit>>
        {
            /// <summary>
            /// The agent whose state decides whether a Complete message is sent, and which receives
            /// that message.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// _arg58 is the Activity opened by CompleteAgentAsync and is not read here; the Using
            /// in CompleteAgentAsync disposes it when the async returned from this method ends.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Activity _arg58)
            {
                FSharpAsync<Unit> computation;
                FSharpAsync<Unit> completion;
                // When the state is Stopped, no Complete message is posted and no reply is awaited;
                // any other state posts the message and waits for the agent's reply.
                if (this.@this.state.Tag != WorkspaceDiscoveryAgentState.Tags.Stopped) {
                    // The reply is awaited under the ambient post cancellation token, so
                    // cancelling that token also ends the wait for the Complete reply.
                    computation = this.@this.PostAndAsyncReply<Unit>(WorkspaceDiscoveryClosures.CompleteMessageFactory.Instance, AgentCancellation.AmbientPostToken);
                    completion = AsyncPrimitives.MakeAsync<Unit>(new WorkspaceDiscoveryClosures.BindThenReturnUnitLazy(computation));
                }
                else
                    completion = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                FSharpAsync<Unit> computation1 = completion;
                // Delay defers building the NotifyStopped async until the sequenced step reaches
                // it, so nothing from NotifyStopped runs before the completion step finishes. This
                // step follows both branches above, including the Stopped case.
                FSharpAsync<Unit> notifyStopped = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceDiscoveryClosures.NotifyStopped(this.@this));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new WorkspaceDiscoveryClosures.ReturnComputation3(notifyStopped);
                return AsyncPrimitives.MakeAsync<Unit>(new WorkspaceDiscoveryClosures.SequentialPartialState(computation1, part2));
            }
        }

        [Serializable]
        internal sealed partial class CompleteAgentAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public WorkspaceDiscoveryAgent @this;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The Activity named CompleteAsync is scoped by Using, so it stays open for the
                // whole completion sequence built by CompleteActivityBody.
                Activity activity = WorkspaceDiscoveryAgent.trace.Info("CompleteAsync");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new WorkspaceDiscoveryClosures.CompleteActivityBody(this.@this));
            }
        }

        /// <summary>
        /// Returns its argument unchanged; it holds no state, so the single shared Instance serves
        /// every caller.
        /// </summary>
        [Serializable]
        internal sealed class IdentityIntFunction : FSharpFunc<int, int>
        {
            [DebuggerNonUserCode]
            internal IdentityIntFunction()
            {
            }

            public override int Invoke(int x)
            {
                return x;
            }

            internal static readonly WorkspaceDiscoveryClosures.IdentityIntFunction Instance = new WorkspaceDiscoveryClosures.IdentityIntFunction();
        }

        [Serializable]
        internal sealed class EntropyComparer : OptimizedClosures.FSharpFunc<WorkspaceDiscovery, WorkspaceDiscovery, int>
        {
            /// <summary>
            /// Passed to DiscoveryPriorityKey for both discoveries on every comparison, so it is
            /// invoked twice per call to Invoke.
            /// </summary>
            public FSharpFunc<Unit, int> entropy;

            [DebuggerNonUserCode]
            internal EntropyComparer(FSharpFunc<Unit, int> entropy)
            {
                this.entropy = entropy;
            }

            /// <summary>
            /// Each key from DiscoveryPriorityKey is read with b first and a second, so all three keys sort in
            /// descending order. For example, if a has Item1 true and b has it false, num3 = 0 - 1
            /// = -1 and a sorts before b.
            /// </summary>
            public override int Invoke(WorkspaceDiscovery a, WorkspaceDiscovery b)
            {
                Tuple<bool, bool, int> tuple1 = WorkspaceDiscoveryClosures.DiscoveryPriorityKey(entropy, b);
                Tuple<bool, bool, int> tuple2 = WorkspaceDiscoveryClosures.DiscoveryPriorityKey(entropy, a);
                bool item = tuple1.Item1;
                bool flag = tuple1.Item2;
                int num1 = tuple1.Item3;
                bool item2 = tuple2.Item1;
                bool flag2 = tuple2.Item2;
                int num2 = tuple2.Item3;
                int num3 = (item ? 1 : 0) - (item2 ? 1 : 0);
                if (num3 != 0)
                    return num3;
                int num4 = (flag ? 1 : 0) - (flag2 ? 1 : 0);
                if (num4 != 0)
                    return num4;
                // The third key is compared in the same reversed order. For example, with num1
                // (from b) = 7 and num2 (from a) = 3 the result is 1, so a sorts after b and
                // larger values come first.
                return num1 > num2 ? 1 : (num1 < num2 ? -1 : 0);
            }
        }

        /// <summary>
        /// Every call returns 0 and the function holds no state, so one shared Instance is used.
        /// </summary>
        [Serializable]
        internal sealed class ZeroIntFunction : FSharpFunc<Unit, int>
        {
            [DebuggerNonUserCode]
            internal ZeroIntFunction()
            {
            }

            public override int Invoke(Unit _arg1)
            {
                return 0;
            }

            internal static readonly WorkspaceDiscoveryClosures.ZeroIntFunction Instance = new WorkspaceDiscoveryClosures.ZeroIntFunction();
        }

        [Serializable]
        internal sealed class RandomEntropy : FSharpFunc<Unit, int>
        {
            /// <summary>
            /// The Random instance is kept and shared by every call to Invoke.
            /// </summary>
            public Random rnd;

            [DebuggerNonUserCode]
            internal RandomEntropy(Random rnd)
            {
                this.rnd = rnd;
            }

            public override int Invoke(Unit _arg2)
            {
                // Each call draws the next value from rnd, in the range 0 to Int32.MaxValue - 1.
                // Two calls for the same discovery can therefore give different values.
                return rnd.Next();
            }
        }

        [Serializable]
        internal sealed class PropagatedDependencyPredicate : FSharpFunc<WorkspaceDiscovery, bool>
        {
            /// <summary>
            /// The reference each discovery's module is matched against by MatchesModuleRef.
            /// </summary>
            public ModuleRef moduleRef;

            [DebuggerNonUserCode]
            internal PropagatedDependencyPredicate(ModuleRef moduleRef)
            {
                this.moduleRef = moduleRef;
            }

            /// <summary>
            /// Returns true only when x has a module, MatchesModuleRef accepts it against moduleRef, and
            /// hasPropagatedDependencies holds for it. A discovery with no module is false.
            /// </summary>
            public override bool Invoke(WorkspaceDiscovery x)
            {
                // A null FSharpOption is None, meaning the discovery has no module yet.
                FSharpOption<Module> fsOption1 = x.TryGetModule;
                if (fsOption1 != null) {
                    FSharpOption<Module> fsOption2 = fsOption1;
                    if (ModuleExtensions.MatchesModuleRef(fsOption2.Value, this.moduleRef)) {
                        Module module = fsOption2.Value;
                        return ModuleExtensions.hasPropagatedDependencies(module);
                    }
                }
                return false;
            }
        }

        [Serializable]
        internal sealed partial class RequiredModuleComparer : OptimizedClosures.FSharpFunc<KeyValuePair<ModuleRef, RequiredModuleStatus>, KeyValuePair<ModuleRef, RequiredModuleStatus>, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceDiscoveryAgent @this;

            public override int Invoke(KeyValuePair<ModuleRef, RequiredModuleStatus> a, KeyValuePair<ModuleRef, RequiredModuleStatus> b)
            {
                // The result is always -1, 0 or 1. Entries for which HasPropagatedDependencies is true sort before
                // entries for which it is false; entries with equal results keep no defined
                // relative order.
                bool flag1 = WorkspaceDiscoveryClosures.HasPropagatedDependencies(this.@this, b);
                // b is evaluated before a, the same reversal as EntropyComparer. With a true and b
                // false the result is 0 - 1 = -1, so a sorts first.
                bool flag2 = WorkspaceDiscoveryClosures.HasPropagatedDependencies(this.@this, a);
                return (flag1 ? 1 : 0) - (flag2 ? 1 : 0);
            }
        }

        /// <summary>
        /// Returns an async that completes at once with unit and does nothing; it is stateless, so
        /// one shared Instance is used.
        /// </summary>
        [Serializable]
        internal sealed class PackageManifestProgressHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal PackageManifestProgressHandler()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }

            internal static readonly WorkspaceDiscoveryClosures.PackageManifestProgressHandler Instance = new WorkspaceDiscoveryClosures.PackageManifestProgressHandler();
        }

        [Serializable]
        internal sealed class ApplicationModuleResolvedUpdate : FSharpFunc<RequiredModuleStatus, RequiredModuleStatus>
        {
            /// <summary>
            /// The status before the update; it is only compared against newRequiredModuleStatus,
            /// never changed here.
            /// </summary>
            public RequiredModuleStatus requiredModuleStatus;
            public RequiredModuleStatus newRequiredModuleStatus;
            /// <summary>
            /// The resolution that is recorded under the application reference after its
            /// RequiredModuleRef is rewritten.
            /// </summary>
            public ResolvedModule resolution;

            [DebuggerNonUserCode]
            internal ApplicationModuleResolvedUpdate(RequiredModuleStatus requiredModuleStatus, RequiredModuleStatus newRequiredModuleStatus, ResolvedModule resolution)
            {
                this.requiredModuleStatus = requiredModuleStatus;
                this.newRequiredModuleStatus = newRequiredModuleStatus;
                this.resolution = resolution;
            }

            public override RequiredModuleStatus Invoke(RequiredModuleStatus status)
            {
                RequiredModuleStatus updated = status;
                // Version constraints are added only when the old and new constraint sets differ
                // under F# generic structural equality; when they are equal, the incoming status
                // keeps its constraints as they are.
                if (!requiredModuleStatus.VersionConstraints.Equals(newRequiredModuleStatus.VersionConstraints, LanguagePrimitives.GenericEqualityComparer))
                    updated = updated.AddVersionConstraints(ModuleRef.Application, newRequiredModuleStatus.VersionConstraints);
                // The with expression copies the resolution with RequiredModuleRef set to
                // Application, leaving the captured resolution unchanged. The resolution is added
                // in every case, whether or not constraints were added.
                updated = updated.AddResolution(ModuleRef.Application, resolution with { RequiredModuleRef = ModuleRef.Application });
                return updated;
            }
        }

        /// <summary>
        /// Unlike ApplicationModuleResolvedUpdate, it adds the new constraints without comparing
        /// them, and keys both the constraints and the resolution under targetRef with the
        /// resolution unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ApplicationModuleIdUpdate : FSharpFunc<RequiredModuleStatus, RequiredModuleStatus>
        {
            public RequiredModuleStatus newRequiredModuleStatus;
            public ResolvedModule resolution;
            public ModuleRef targetRef;

            [DebuggerNonUserCode]
            internal ApplicationModuleIdUpdate(RequiredModuleStatus newRequiredModuleStatus, ResolvedModule resolution, ModuleRef targetRef)
            {
                this.newRequiredModuleStatus = newRequiredModuleStatus;
                this.resolution = resolution;
                this.targetRef = targetRef;
            }

            public override RequiredModuleStatus Invoke(RequiredModuleStatus status)
            {
                // Constraints are added before the resolution, so AddResolution works on a status
                // that already carries the new constraints.
                return status.AddVersionConstraints(this.targetRef, this.newRequiredModuleStatus.VersionConstraints).AddResolution(this.targetRef, this.resolution);
            }
        }

        /// <summary>
        /// Adds the single captured constraint under targetModuleRef, whatever status is passed in.
        /// </summary>
        [Serializable]
        internal sealed class AddVersionConstraintStatus : FSharpFunc<RequiredModuleStatus, RequiredModuleStatus>
        {
            public TraceableVersionConstraint versionConstraint;
            public ModuleRef targetModuleRef;

            [DebuggerNonUserCode]
            internal AddVersionConstraintStatus(TraceableVersionConstraint versionConstraint, ModuleRef targetModuleRef)
            {
                this.versionConstraint = versionConstraint;
                this.targetModuleRef = targetModuleRef;
            }

            public override RequiredModuleStatus Invoke(RequiredModuleStatus status)
            {
                return status.AddVersionConstraint(this.targetModuleRef, this.versionConstraint);
            }
        }

        /// <summary>
        /// Applies the captured constraint to the given status through AddApplicationMagic.
        /// </summary>
        [Serializable]
        internal sealed class AddApplicationMagicStatus : FSharpFunc<RequiredModuleStatus, RequiredModuleStatus>
        {
            public VersionConstraint versionConstraint;

            [DebuggerNonUserCode]
            internal AddApplicationMagicStatus(VersionConstraint versionConstraint)
            {
                this.versionConstraint = versionConstraint;
            }

            public override RequiredModuleStatus Invoke(RequiredModuleStatus implicitStatus)
            {
                return implicitStatus.AddApplicationMagic(versionConstraint);
            }
        }

        [Serializable]
        internal sealed partial class ApplicationConstraintStatus : FSharpFunc<RequiredModuleStatus, RequiredModuleStatus>
        {
            public VersionConstraint versionConstraint;
            public Module application;

            [DebuggerNonUserCode]
            internal ApplicationConstraintStatus(VersionConstraint versionConstraint, Module application)
            {
                this.versionConstraint = versionConstraint;
                this.application = application;
            }
        }

        /// <summary>
        /// The key comes from the resolution itself (its RequiredModuleRef), not from a separately
        /// captured reference.
        /// </summary>
        [Serializable]
        internal sealed class AddResolutionOnlyStatus : FSharpFunc<RequiredModuleStatus, RequiredModuleStatus>
        {
            public ResolvedModule resolution;

            [DebuggerNonUserCode]
            internal AddResolutionOnlyStatus(ResolvedModule resolution)
            {
                this.resolution = resolution;
            }

            public override RequiredModuleStatus Invoke(RequiredModuleStatus status)
            {
                return status.AddResolution(this.resolution.RequiredModuleRef, this.resolution);
            }
        }

        [Serializable]
        internal sealed partial class DependencySatisfiesPredicate : FSharpFunc<ModuleDependency, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// moduleDefinition and source describe the module declaring the dependency; both go
            /// into the traceable constraint built for each dependency.
            /// </summary>
            public Module moduleDefinition;
            public ModuleSource source;

            /// <summary>
            /// A dependency whose id has no required-module entry yet is accepted at once.
            /// Otherwise it is accepted only if its constraint, added to the existing ones, still
            /// resolves.
            /// </summary>
            public override bool Invoke(ModuleDependency dep)
            {
                ModuleRef moduleBqName = ModuleRef.NewModuleId(dep.id);
                FSharpOption<RequiredModuleStatus> fsOption1 = this.@this.requiredModules.TryFind(moduleBqName);
                if (fsOption1 == null)
                    return true;
                FSharpOption<RequiredModuleStatus> fsOption2 = fsOption1;
                RequiredModuleStatus requiredModuleStatus = fsOption2.Value;
                // FilePath.Empty is passed as the path, so the constraint built for this check
                // carries no file location.
                TraceableVersionConstraint traceableVersionConstraint = TraceableVersionConstraint.FromDependency(FilePath.Empty, this.moduleDefinition, dep, this.source);
                // The constraint is added as Some to the module's current constraints, and Resolve
                // is then read from the resulting set.
                ResolvableVersionConstraints resolvableVersionConstraints = requiredModuleStatus.VersionConstraints.Add(FSharpOption<TraceableVersionConstraint>.Some(traceableVersionConstraint));
                // True when Resolve is not an error, meaning the combined constraints remain
                // satisfiable together.
                return !resolvableVersionConstraints.Resolve.IsError;
            }
        }

        [Serializable]
        internal sealed partial class DependencyResolvedPredicate : FSharpFunc<ModuleDependency, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceDiscoveryAgent @this;

            public override bool Invoke(ModuleDependency dep)
            {
                // A dependency that MinimumVersionConstraint gives no version constraint for counts as satisfied
                // without checking the required modules.
                FSharpOption<VersionConstraint> fsOption1 = ModuleExtensions.MinimumVersionConstraint(dep);
                if (fsOption1 == null)
                    return true;
                FSharpOption<VersionConstraint> fsOption2 = fsOption1;
                // The dependency id becomes a ModuleId reference, and IsModuleVersionSatisfied
                // checks it against the minimum constraint taken from the dependency.
                return WorkspaceDiscoveryClosures.IsModuleVersionSatisfied(this.@this, ModuleRef.NewModuleId(dep.id), fsOption2.Value);
            }
        }
    }
}
