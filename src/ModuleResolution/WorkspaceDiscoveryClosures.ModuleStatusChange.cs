/*
 * Applies caller-supplied updates to the per-module status map of a workspace discovery agent, and
 * chains the asynchronous read, parse and report steps for one discovered module file.
 * ApplyModuleStatusUpdate runs the update on a module's current status, or on an unconstrained,
 * unresolved default. It stores the result only when it differs from the old one, records span
 * events for top minimum version changes and new resolutions, and on a top-level call carries a
 * new resolution across between the Application reference and the module-id reference. The
 * FSharpFunc subclasses pass path, length and settings along a continuation chain that ends by
 * posting a discovery message to the agent.
 */
using System;
using System.Collections.Generic;
using D = System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MU = Microsoft.FSharp.Core.Unit;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using static System.StringComparison;

#nullable enable

namespace ModuleResolution
{
    internal static partial class WorkspaceDiscoveryClosures
    {
        /// <summary>
        /// Core of a status change: reads the current entry, applies the update, and on a real
        /// change stores it, emits span events and, when init is true, cascades once to the linked
        /// reference. Nested calls pass false, so the cascade is never more than one level deep.
        /// </summary>
        internal static void
        ApplyModuleStatusUpdate
        (
            WorkspaceDiscoveryAgent @this,
            ChangeModuleStatus statusChange,
            D::Activity? span,
            ModuleRef moduleRef,
            FSharpFunc<RequiredModuleStatus, RequiredModuleStatus> update,
            bool init
        )
        {
            // TryFind on the F# map yields a null option when the key is absent, which the next
            // statement tests.
            var moduleRefInitOption =
                @this.requiredModules.TryFind(moduleRef)
            ;
            // A module seen for the first time starts with no version constraints and no
            // resolution, so the update function always receives a status.
            var moduleRefInit =
                moduleRefInitOption is not(null) ?
                    moduleRefInitOption.Value :
                    new RequiredModuleStatus
                    (
                        ResolvableVersionConstraints.Unconstrained,
                        FSharpValueOption<ResolvedModule>.ValueNone
                    )
            ;

            RequiredModuleStatus moduleRefUpdated;
            // The update runs before anything is written, so if it throws, requiredModules keeps
            // its previous value.
            try
            {
                moduleRefUpdated =
                    update.Invoke(moduleRefInit)
                ;
            }
            catch (Exception e)
            {
                // Records the exception on the span, tagged with the status change being applied,
                // before it is logged and rethrown.
                Vallavan.Basis.OTelExtensions.RecordException<ChangeModuleStatus>
                (
                    span,
                    e,
                    new[]
                    {
                        Tuple.Create("status_change", statusChange)
                    }
                );
                // Logs the old resolution's definition path name, or ValueNone if the module was
                // unresolved, so the failing state can be told apart in the log.
                Vallavan.Basis.ILoggerExtensions.LogException
                (
                    @this.Options.Logger,
                    e,
                    "{agent:l} addOrUpdateModuleStatus({moduleRef}, {resolution1}) => exception.",
                    new object[]
                    {
                        @this.agentDescriptor,
                        moduleRef,
                        moduleRefInit.Resolution.IsSome ?
                            FSharpValueOption<string>.NewValueSome(moduleRefInit.Resolution.Item.DefinitionPath.Name) :
                            FSharpValueOption<string>.ValueNone
                    }
                );
                // Rethrows the original exception with its stack trace to the caller, after the
                // span and logger have seen it.
                throw;
            }

            // Structural F# equality: an update that yields an equal status is neither logged nor
            // stored, and it emits no events and starts no cascade.
            if (!(moduleRefUpdated.Equals(moduleRefInit, LanguagePrimitives.GenericEqualityComparer)))
            {
                @this.Options.Logger.Debug
                (
                    "{agent:l} addOrUpdateModuleStatus({moduleRef}, {resolution1}) => {resolution2}.",
                    @this.agentDescriptor,
                    moduleRef,
                    moduleRefInit.Resolution.IsSome ?
                        FSharpValueOption<string>.NewValueSome(moduleRefInit.Resolution.Item.DefinitionPath.Name) :
                        FSharpValueOption<string>.ValueNone,
                    moduleRefUpdated.Resolution.IsSome ?
                        FSharpValueOption<string>.NewValueSome(moduleRefUpdated.Resolution.Item.DefinitionPath.Name) :
                        FSharpValueOption<string>.ValueNone
                );

                // F# maps are immutable, so Add returns a new map with the entry for moduleRef
                // replaced, and the field is reassigned to it.
                @this.requiredModules =
                    @this.requiredModules.Add(moduleRef, moduleRefUpdated)
                ;

                // Counts only a move from unresolved to resolved; replacing one resolution with
                // another, or losing one, leaves this false.
                var resolutionChanged =
                    moduleRefInit.Resolution.IsNone &&
                    moduleRefUpdated.Resolution.IsSome
                ;

                var topMinimumVersion_old =
                    moduleRefInit.VersionConstraints.TopMinimumVersion
                ;
                var topMinimumVersion_new =
                    moduleRefUpdated.VersionConstraints.TopMinimumVersion
                ;
                // Cases: old none and new some gives true; both present gives true only if their
                // constraints differ; old some and new none gives false. For example, a minimum
                // moving from one constraint to a different one is reported, but the minimum
                // disappearing is not.
                var topMinimumVersionChanged =
                    topMinimumVersion_old switch
                    {
                        not null => topMinimumVersion_new switch
                        {
                            not null =>
                            !topMinimumVersion_old.Value.Constraint.Equals(topMinimumVersion_new.Value.Constraint, LanguagePrimitives.GenericEqualityComparer),
                            null => false
                        },
                        null => topMinimumVersion_new is not null
                    }
                ;

                if (topMinimumVersionChanged)
                {
                    // Span tags for the TopMinVersionChanged event; the old constraint is added
                    // only when one existed.
                    var tags = new List<Tuple<string, object>>();

                    if (topMinimumVersion_old is not null)
                    {
                        tags.Add(Tuple.Create("version_constraint.old", (object)topMinimumVersion_old.Value.Constraint.ToString()));
                    }

                    if (topMinimumVersion_new is null)
                    {
                        tags.Add(Tuple.Create("version_constraint.new", (object)"None"));
                    }
                    else
                    {
                        var topMinVersion =
                            topMinimumVersion_new.Value
                        ;
                        tags.Add(Tuple.Create("version_constraint.new", (object)topMinVersion.Constraint.ToString()));

                        // Each constraint case adds the path name and module identity of its
                        // source. Dependency and Application also add an origin, taken from item5
                        // and item4 respectively. Any other case adds only the constraint text.
                        switch (topMinVersion)
                        {
                            case TraceableVersionConstraint.Dependency dependencyConstraint:
                            {
                                tags.Add(Tuple.Create("version_constraint.new.source_path", (object)dependencyConstraint.item1.Name));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.id", (object)dependencyConstraint.item2.Id));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.publisher", (object)dependencyConstraint.item2.Publisher));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.name", (object)dependencyConstraint.item2.Name));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.version", (object)dependencyConstraint.item2.Version));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.origin", (object)dependencyConstraint.item5));
                                break;
                            }
                            case TraceableVersionConstraint.Application applicationConstraint:
                            {
                                tags.Add(Tuple.Create("version_constraint.new.source_path", (object)applicationConstraint.item1.Name));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.id", (object)applicationConstraint.item2.Id));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.publisher", (object)applicationConstraint.item2.Publisher));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.name", (object)applicationConstraint.item2.Name));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.version", (object)applicationConstraint.item2.Version));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.origin", (object)applicationConstraint.item4));
                                break;
                            }
                            // Intrinsic constraints add no origin tag, only the source path and
                            // module fields.
                            case TraceableVersionConstraint.Intrinsic intrinsicConstraint:
                            {
                                tags.Add(Tuple.Create("version_constraint.new.source_path", (object)intrinsicConstraint.item1.Name));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.id", (object)intrinsicConstraint.item2.Id));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.publisher", (object)intrinsicConstraint.item2.Publisher));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.name", (object)intrinsicConstraint.item2.Name));
                                tags.Add(Tuple.Create("version_constraint.new.source_module.version", (object)intrinsicConstraint.item2.Version));
                                break;
                            }
                        }
                    }

                    // The event is added to the span passed in, which may be null.
                    Vallavan.Basis.OTelExtensions.AddEvent<object>
                    (
                        span,
                        "TopMinVersionChanged",
                        tags
                    );
                }

                // Emits ModuleResolved only on the first resolution of this entry, tagged with the
                // identity and version of the resolved module.
                if (resolutionChanged)
                {
                    var resolvedModule =
                        moduleRefUpdated.Resolution.Value
                    ;

                    Vallavan.Basis.OTelExtensions.AddEvent<object>
                    (
                        span,
                        "ModuleResolved",
                        new[]
                        {
                            Tuple.Create("module.id", (object)resolvedModule.Module.Id),
                            Tuple.Create("module.publisher", (object)resolvedModule.Module.Publisher),
                            Tuple.Create("module.name", (object)resolvedModule.Module.Name),
                            Tuple.Create("module.version", (object)resolvedModule.Module.Version)
                        }
                    );
                }

                // Propagation runs only on the top-level call made by AddOrUpdateModuleStatus,
                // never from the nested calls below.
                if (init)
                {
                    // A non-Application reference that newly resolves to a module named
                    // Application (ordinal, case-insensitive, so "application" matches) also
                    // updates the ModuleRef.Application entry.
                    if (moduleRef is not ModuleRef._Application)
                    {
                        if (resolutionChanged)
                        {
                            var moduleRef_resolution =
                                moduleRefUpdated.Resolution.Value
                            ;
                            if (string.Equals("Application", moduleRef_resolution.Module.Name, OrdinalIgnoreCase))
                            {
                                @this.Options.Logger.Debug
                                (
                                    "{agent:l} resolved application module.",
                                    @this.agentDescriptor
                                );
                                // Nested update of the Application entry, built from this entry's
                                // old and new status and its resolution; init false stops it from
                                // cascading back.
                                ApplyModuleStatusUpdate
                                (
                                    @this,
                                    statusChange,
                                    span,
                                    ModuleRef.Application,
                                    new ApplicationModuleResolvedUpdate(moduleRefInit, moduleRefUpdated, moduleRef_resolution),
                                    false
                                );
                            }
                        }
                    }
                    else if (resolutionChanged)
                    {
                        // The Application reference itself has just been resolved, so the entry
                        // keyed by the resolved module's id is updated as well.
                        @this.Options.Logger.Debug
                        (
                            "{agent:l} resolved application module.",
                            @this.agentDescriptor
                        );
                        var moduleRef_resolution =
                            moduleRefUpdated.Resolution.Value
                        ;
                        // Builds the id-based reference from the resolved module's Id, used both
                        // as the map key and inside the update.
                        var moduleIdRef =
                            ModuleRef.NewModuleId(moduleRef_resolution.Module.Id)
                        ;
                        // Nested update of the module-id entry with init false, so resolving that
                        // entry does not cascade back to Application.
                        ApplyModuleStatusUpdate
                        (
                            @this,
                            statusChange,
                            span,
                            moduleIdRef,
                            new ApplicationModuleIdUpdate(moduleRefUpdated, moduleRef_resolution, moduleIdRef),
                            false
                        );
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Entry point for status changes: tags the span with the reference's name, then applies
        /// the update with propagation enabled.
        /// </summary>
        internal static void
        AddOrUpdateModuleStatus
        (
            WorkspaceDiscoveryAgent @this,
            ChangeModuleStatus statusChange,
            D::Activity? span,
            ModuleRef moduleRef,
            FSharpFunc<RequiredModuleStatus, RequiredModuleStatus> update
        )
        {
            Vallavan.Basis.OTelExtensions.SetTag(span, "module.ref", moduleRef.Name);
            ApplyModuleStatusUpdate
            (
                @this,
                statusChange,
                span,
                moduleRef,
                update,
                true
            );
            return;
        }

        /// <summary>
        /// Reports whether the tracked resolution of moduleRef meets versionConstraint. A module
        /// that is not tracked, or not resolved yet, counts as satisfied, so only a known resolved
        /// version can fail the check.
        /// </summary>
        internal static bool
        IsModuleVersionSatisfied
        (
            WorkspaceDiscoveryAgent @this,
            ModuleRef moduleRef,
            VersionConstraint versionConstraint
        )
        {
            var module_state_option =
                @this.requiredModules.TryFind(moduleRef)
            ;
            if (module_state_option is null)
            {
                return true;
            }
            var module_state =
                module_state_option.Value
            ;
            var resolution =
                module_state.Resolution
            ;
            if (resolution.IsSome)
            {
                var version =
                    resolution.Item.Version
                ;
                // Tests the resolved version against the constraint, with false passed as the
                // second argument of IsSatisfiedBy.
                return
                versionConstraint.IsSatisfiedBy
                (version, false);
            }
            return true;
        }

        /// <summary>
        /// Equality for ChangeModuleStatus values: first the case tag, then that case's fields in
        /// order; unitVar is not used.
        /// </summary>
        internal static bool
        ChangeModuleStatusEquals
        (
            ChangeModuleStatus @this,
            ChangeModuleStatus obj,
            MU unitVar
        )
        {
            // Different tags are never equal, and matching tags ensure that each cast of obj below
            // succeeds.
            if (@this._tag != obj._tag)
            {
                return false;
            }
            else
            {
                switch (@this)
                {
                    case ChangeModuleStatus.AddVersionConstraint statusChange_1:
                    {
                        var statusChange_2 =
                            (ChangeModuleStatus.AddVersionConstraint)obj
                        ;
                        if (!statusChange_1._targetModuleRef.Equals(statusChange_2._targetModuleRef))
                        {
                            return false;
                        }
                        else
                        {
                            return statusChange_1._versionConstraint.Equals(statusChange_2._versionConstraint);
                        }
                    }
                    case ChangeModuleStatus.AddApplicationMagicVersionContraint statusChange1:
                    {
                        var statusChange2 =
                            (ChangeModuleStatus.AddApplicationMagicVersionContraint)obj
                        ;
                        if (!statusChange1._targetModuleRef.Equals(statusChange2._targetModuleRef))
                        {
                            return false;
                        }
                        else
                        {
                            return statusChange1._versionConstraint.Equals(statusChange2._versionConstraint);
                        }
                    }
                    case ChangeModuleStatus.AddApplicationMagicVersionContraint2 statusChange1:
                    {
                        var statusChange2 =
                            (ChangeModuleStatus.AddApplicationMagicVersionContraint2)obj
                        ;
                        if (!statusChange1._targetModuleRef.Equals(statusChange2._targetModuleRef))
                        {
                            return false;
                        }
                        else
                        {
                            // This case also compares the application field, checked between the
                            // target reference and the version constraint.
                            if (!statusChange1._application.Equals(statusChange2._application))
                            {
                                return false;
                            }
                            else
                            {
                                return statusChange1._versionConstraint.Equals(statusChange2._versionConstraint);
                            }
                        }
                    }
                    case ChangeModuleStatus.AddResolution statusChange_1:
                    {
                        var statusChange_2 =
                            (ChangeModuleStatus.AddResolution)obj
                        ;
                        // AddResolution carries a single item, compared with its own Equals.
                        return statusChange_1.item.Equals(statusChange_2.item);
                    }

                    // Cases with no branch above compare unequal.
                    default:
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once before first use of the class: sets the agent's shared trace on the given
        /// activity source and sets the shared id counter to zero.
        /// </summary>
        static WorkspaceDiscoveryClosures()
        {
            WorkspaceDiscoveryAgent.trace =
                new Trace<WorkspaceDiscoveryAgent>(PrismActivitySources.activitySource)
            ;
            WorkspaceDiscoveryAgent.lastId = 0;
        }

        [Serializable]
        internal sealed partial class ModuleFileDiscoveredHandler : FSharpFunc<ModuleFile, FSharpAsync<MU>>
        {
            /// <summary>
            /// Captured state handed down the chain from ReadSourceFileStep: the setting
            /// resolutions, the module file path, its length, and the agent that receives the
            /// result.
            /// </summary>
            public FSharpList<PackagePathSettingResolution> settingResolution;
            public FilePath path;
            public long len;
            public WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// Final step: combines the captured path, length and settings with the parsed file's
            /// last write time and definition into a WorkspaceModule discovery.
            /// </summary>
            public override FSharpAsync<MU> Invoke(ModuleFile moduleFile)
            {
                var discovery =
                    WorkspaceDiscovery.NewWorkspaceModule(path, len, moduleFile.Stamp.LastWriteTime, settingResolution, moduleFile.Definition)
                ;

                // Reports the discovery by posting an OnDiscovery message to the agent's contents
                // mailbox; no reply is awaited.
                @this.@this.contents.Post(WorkspaceDiscoveryAgentMessage.NewOnDiscovery(path, discovery), null);

                // Completes with unit; posting is the only effect of this step.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed partial class ParseModuleFileStep : FSharpFunc<AsyncActivation<MU>, AsyncReturn>
        {
            public FSharpList<PackagePathSettingResolution> settingResolution;
            public FilePath path;
            public long len;
            public WorkspaceDiscoveryAgent @this;
            public FSharpAsync<ModuleFile> computation;

            /// <summary>
            /// Runs the parse computation and passes its ModuleFile to ModuleFileDiscoveredHandler.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<MU> ctxt)
            {
                return AsyncPrimitives.Bind<MU, ModuleFile>
                (
                    ctxt,
                    computation,
                    new ModuleFileDiscoveredHandler(settingResolution, path, len, @this)
                );
            }
        }

        [Serializable]
        internal sealed partial class ParseSourceFileStep : FSharpFunc<SourceFileInfo, FSharpAsync<MU>>
        {
            public FSharpList<PackagePathSettingResolution> settingResolution;
            public FilePath path;
            public long len;
            public WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// Starts parsing the loaded source and wraps the binding step as an async, so parsing
            /// proceeds only when the async runs.
            /// </summary>
            public override FSharpAsync<MU> Invoke(SourceFileInfo src)
            {
                var parsing =
                    ModuleParser.parseAsync(src)
                ;
                return AsyncPrimitives.MakeAsync<MU>
                (
                    new ParseModuleFileStep(settingResolution, path, len, @this, parsing)
                );
            }
        }

        [Serializable]
        internal sealed partial class LoadSourceFileStep : FSharpFunc<AsyncActivation<MU>, AsyncReturn>
        {
            public FSharpList<PackagePathSettingResolution> settingResolution;
            public FilePath path;
            public long len;
            public WorkspaceDiscoveryAgent @this;
            public FSharpAsync<SourceFileInfo> computation;

            /// <summary>
            /// Awaits the file read and passes the SourceFileInfo to ParseSourceFileStep.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<MU> ctxt)
            {
                return AsyncPrimitives.Bind<MU, SourceFileInfo>
                (
                    ctxt,
                    computation,
                    new ParseSourceFileStep(settingResolution, path, len, @this)
                );
            }
        }

        [Serializable]
        internal sealed partial class ReadSourceFileStep : FSharpFunc<MU, FSharpAsync<MU>>
        {
            public FSharpList<PackagePathSettingResolution> settingResolution;
            public FilePath path;
            public long len;
            public WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// Start of the chain: reads the file at path through the agent's file provider, then
            /// continues with LoadSourceFileStep.
            /// </summary>
            public override FSharpAsync<MU> Invoke(MU unitVar)
            {
                var reading =
                    Vallavan.Workspace.IFileProviderExtensions.ReadSourceFileInfoAsync(@this.Options.FileProvider, path, Guid.Empty, FSharpOption<bool>.Some(true))
                ;
                return AsyncPrimitives.MakeAsync<MU>
                (
                    new LoadSourceFileStep(settingResolution, path, len, @this, reading)
                );
            }
        }

        /// <summary>
        /// Async that completes at once with unit; it is stateless, so one shared instance is
        /// reused.
        /// </summary>
        [Serializable]
        internal sealed class CompletedUnitAsync : FSharpFunc<AsyncActivation<MU>, AsyncReturn>
        {
            internal CompletedUnitAsync()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<MU> ctxt)
            {
                // The F# unit value is represented as null, so success is signalled with null.
                return AsyncActivation<MU>.Success(ctxt, null!);
            }

            internal static readonly CompletedUnitAsync CompletedInstance = new CompletedUnitAsync();
        }

        [Serializable]
        internal sealed class UnitContinuation : FSharpFunc<MU, FSharpAsync<MU>>
        {
            internal UnitContinuation()
            {
            }

            /// <summary>
            /// Ignores its unit argument and returns the shared completed async.
            /// </summary>
            public override FSharpAsync<MU> Invoke(MU _arg7)
            {
                return AsyncPrimitives.MakeAsync<MU>(CompletedUnitAsync.CompletedInstance);
            }

            internal static readonly UnitContinuation ContinuationInstance = new UnitContinuation();
        }

        /// <summary>
        /// Runs computation, then continues through UnitContinuation, so the result is a unit async
        /// that finishes after computation does.
        /// </summary>
        [Serializable]
        internal sealed class SequenceUnitAsync : FSharpFunc<AsyncActivation<MU>, AsyncReturn>
        {
            public FSharpAsync<MU> computation;

            internal SequenceUnitAsync(FSharpAsync<MU> computation)
            {
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<MU> ctxt)
            {
                return AsyncPrimitives.Bind<MU, MU>(ctxt, computation, UnitContinuation.ContinuationInstance);
            }
        }

        /// <summary>
        /// Like CompletedUnitAsync, completes at once with unit and is shared through one static
        /// instance.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitAsync : FSharpFunc<AsyncActivation<MU>, AsyncReturn>
        {
            internal ReturnUnitAsync()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<MU> ctxt)
            {
                return AsyncActivation<MU>.Success(ctxt, null!);
            }

            internal static readonly ReturnUnitAsync ReturnUnitInstance = new ReturnUnitAsync();
        }

        [Serializable]
        internal sealed class ReturnUnitContinuation : FSharpFunc<MU, FSharpAsync<MU>>
        {
            internal ReturnUnitContinuation()
            {
            }

            /// <summary>
            /// Ignores its unit argument and returns the shared async built on ReturnUnitAsync.
            /// </summary>
            public override FSharpAsync<MU> Invoke(MU _arg8)
            {
                return AsyncPrimitives.MakeAsync<MU>(ReturnUnitAsync.ReturnUnitInstance);
            }

            internal static readonly ReturnUnitContinuation ReturnUnitContinuationInstance = new ReturnUnitContinuation();
        }
    }
}
