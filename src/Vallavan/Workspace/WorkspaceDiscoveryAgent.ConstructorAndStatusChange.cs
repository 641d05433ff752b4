/*
 * Builds a workspace discovery agent and applies module status changes to it. The constructor
 * gives the agent a numbered descriptor, one-shot cancellation and empty resolution state. It also
 * picks a path comparer from the file provider's comparison, shared by both path-keyed maps, and
 * creates two dataflow blocks whose handlers are closures over this agent.
 * changeRequiredModuleStatus turns each kind of change into an update of one requiredModules entry
 * through AddOrUpdateModuleStatus, and may add a resolved package's own dependencies as further
 * constraints. debugCausalChain logs the recorded resolution steps.
 */
namespace Vallavan.Workspace;

public sealed partial class WorkspaceDiscoveryAgent
{
  public WorkspaceDiscoveryAgent(global::Vallavan.Workspace.WorkspaceDiscoveryOptions options)
  {
    this.@this = new global::Microsoft.FSharp.Core.FSharpRef<global::Vallavan.Workspace.WorkspaceDiscoveryAgent>(this);
    this.Options = options;
    // Interlocked.Increment bumps lastId atomically and returns the new value, so the descriptor
    // becomes WorkspaceDiscoveryAgent#3 when lastId was 2.
    int id = global::System.Threading.Interlocked.Increment(ref lastId);
    this.agentDescriptor = $"WorkspaceDiscoveryAgent#{id}";
    this.cts = new global::System.Threading.CancellationTokenSource();
    // Reading cancelCts.Value runs Cancel at most once however many callers reach it, because
    // Lazy<T> keeps the result of its first run; the null returned is F#'s unit.
    this.cancelCts = new global::System.Lazy<global::Microsoft.FSharp.Core.Unit>(() =>
    {
      this.cts.Cancel();
      return null;
    });
    // An ordinal file provider keeps FilePath's own equality. Any other comparison switches to
    // PathNameComparer, which ignores case, so src/App.al and SRC/app.AL become one key.
    this.keyComparer = options.FileProvider.Comparison.StringComparison == global::System.StringComparison.Ordinal
      ? global::System.Collections.Generic.EqualityComparer<global::Vallavan.FileSystem.FilePath>.Default
      : new PathNameComparer();
    this.onDiscovery = new global::Vallavan.Workspace.EventAgent<global::Vallavan.Workspace.WorkspaceDiscovery>();
    this.state = global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.Initial;
    // Nothing done yet and no total known (ValueNone).
    this.progress = new global::Vallavan.Basis.ProgressIndex(0u, global::Microsoft.FSharp.Core.FSharpValueOption<uint>.ValueNone);
    this.reverseCausalChain = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.WorkspaceResolutionStep>.Empty;
    // F# Map from step number to step.
    this.causalChain = global::Microsoft.FSharp.Collections.MapModule.Empty<int, global::Vallavan.Workspace.WorkspaceResolutionStep>();
    this.requiredModules = global::Microsoft.FSharp.Collections.MapModule.Empty<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>();
    this.moduleErrors = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.ModuleError>.Empty;
    this.criticalModuleErrors = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.CriticalModuleError>.Empty;
    this.discoveries = global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.WorkspaceDiscovery>.Empty;
    // Created with keyComparer, like discoveryMap below, so both maps treat paths alike.
    this.discoveryUsageMap = global::System.Collections.Immutable.ImmutableDictionary.Create<global::Vallavan.FileSystem.FilePath, bool>(this.keyComparer);
    // The Debug level check is made once, here; debugCausalChain tests this field and returns at
    // once when Debug logging was off.
    this.isDebugCausalChainEnabled = options.Logger.IsEnabled(global::Serilog.Events.LogEventLevel.Debug);
    this.completion = new global::Vallavan.Basis.SafeTaskCompletionSource<global::Microsoft.FSharp.Core.Unit>();
    this.discoveryMap = new global::System.Collections.Generic.Dictionary<global::Vallavan.FileSystem.FilePath, global::Vallavan.Workspace.WorkspaceDiscovery>(this.keyComparer);
    // Both blocks use default ActionBlock options, so each handles one item at a time, handing it
    // to a closure that holds this agent.
    this.processModuleBlock = new global::System.Threading.Tasks.Dataflow.ActionBlock<
      global::System.Tuple<global::Vallavan.FileSystem.FilePath, global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.PackagePathSettingResolution>>>(
      new global::ModuleResolution.WorkspaceDiscoveryClosures.DiscoveryRequestHandler(this).Invoke);
    this.processPackageBlock = new global::System.Threading.Tasks.Dataflow.ActionBlock<
      global::System.Tuple<global::Vallavan.FileSystem.FilePath, global::Vallavan.Workspace.PackagePathSettingResolution>>(
      new global::ModuleResolution.WorkspaceDiscoveryClosures.PackageDiscoveryRequestHandler(this).Invoke);
    // Set last, after every field above has its value.
    this.initGuard = 1;
  }

  /// <summary>Paths compared by name, ignoring case, where the file provider does.</summary>
  sealed class PathNameComparer : global::System.Collections.Generic.IEqualityComparer<global::Vallavan.FileSystem.FilePath>
  {
    /// <summary>
    /// Names are compared through ?.Name, so two null paths are equal and a null path never equals
    /// a named one.
    /// </summary>
    public bool Equals(global::Vallavan.FileSystem.FilePath x, global::Vallavan.FileSystem.FilePath y) =>
      global::System.StringComparer.OrdinalIgnoreCase.Equals(x?.Name, y?.Name);

    /// <summary>
    /// Hashes with the same case-insensitive comparer as Equals, so paths that Equals treats as
    /// equal also hash alike.
    /// </summary>
    public int GetHashCode(global::Vallavan.FileSystem.FilePath obj) => global::System.StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name);
  }

  /// <summary>
  /// Applies one change to the required modules: a version constraint (or an application magic
  /// one) on its target, or a resolution on the module it resolves. A package's resolution also
  /// adds the package's own dependencies as constraints, as far as PackageResolutionDepth goes.
  /// </summary>
  internal void changeRequiredModuleStatus(global::Vallavan.Workspace.ChangeModuleStatus statusChange)
  {
    // The current tracing activity, captured once and passed to the status update so it has the
    // caller's span.
    global::System.Diagnostics.Activity span = global::System.Diagnostics.Activity.Current;
    switch (statusChange)
    {
      // Each constraint case gives AddOrUpdateModuleStatus the target module and a closure
      // carrying the constraint data it applies to that module's status.
      case global::Vallavan.Workspace.ChangeModuleStatus.AddVersionConstraint change:
        global::ModuleResolution.WorkspaceDiscoveryClosures.AddOrUpdateModuleStatus(this, statusChange, span, change.targetModuleRef,
          new global::ModuleResolution.WorkspaceDiscoveryClosures.AddVersionConstraintStatus(change.versionConstraint, change.targetModuleRef));
        break;
      case global::Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint change:
        global::ModuleResolution.WorkspaceDiscoveryClosures.AddOrUpdateModuleStatus(this, statusChange, span, change.targetModuleRef,
          new global::ModuleResolution.WorkspaceDiscoveryClosures.AddApplicationMagicStatus(change.versionConstraint));
        break;
      // This form also carries an application module alongside the constraint.
      case global::Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint2 change:
        global::ModuleResolution.WorkspaceDiscoveryClosures.AddOrUpdateModuleStatus(this, statusChange, span, change.targetModuleRef,
          new global::ModuleResolution.WorkspaceDiscoveryClosures.ApplicationConstraintStatus(change.versionConstraint, change.application));
        break;
      case global::Vallavan.Workspace.ChangeModuleStatus.AddResolution change:
        // The root check below reads requiredModules before this resolution is added. A module
        // with no entry yet (TryFind gives null) is not a root dependency.
        global::Vallavan.Workspace.ResolvedModule resolution = change.item;
        // A root dependency is one a workspace module constrains; the workspace modules' own
        // dependencies are added by the project file stage.
        bool isRootDependency = this.requiredModules.TryFind(resolution.RequiredModuleRef) is { } status
          && status.Value.VersionConstraints.HasModuleSource(global::Vallavan.Workspace.ModuleSource.Workspace);
        global::ModuleResolution.WorkspaceDiscoveryClosures.AddOrUpdateModuleStatus(this, statusChange, span, resolution.RequiredModuleRef,
          new global::ModuleResolution.WorkspaceDiscoveryClosures.AddResolutionOnlyStatus(resolution));
        // RootDependencies never follows a package's dependencies. DependenciesDependencies
        // follows them only for root dependencies, adding one level beyond the workspace's direct
        // ones. Any other depth follows all of them.
        bool follow = this.Options.PackageResolutionDepth switch
        {
          global::Vallavan.Workspace.PackageResolutionDepth.RootDependencies => false,
          global::Vallavan.Workspace.PackageResolutionDepth.DependenciesDependencies => isRootDependency,
          _ => true,
        };
        // Only a resolution from a package (PackagePath set) adds its module's dependencies as
        // constraints; without a PackagePath nothing further is added.
        if (follow && resolution.PackagePath != null)
        {
          global::ModuleResolution.WorkspaceDiscoveryClosures.AddDependencyConstraints(this, resolution.Module, resolution.Path, resolution.ModuleSource);
        }
        break;
    }
  }

  /// <summary>
  /// Logs the causal chain, step by step: which module each step resolved, and from where.
  /// Only when debug logging is on.
  /// </summary>
  internal void debugCausalChain()
  {
    if (!this.isDebugCausalChainEnabled)
    {
      return;
    }
    // F# Map enumerates in ascending key order, so steps are logged in step-number order.
    foreach (global::System.Collections.Generic.KeyValuePair<int, global::Vallavan.Workspace.WorkspaceResolutionStep> step in this.causalChain)
    {
      // Only dependency steps are logged; other events in the chain are passed over.
      if (step.Value.Event is global::Vallavan.Workspace.WorkspaceResolutionEvent.Dependency dependency)
      {
        // The :l format prints the descriptor as a literal string, without quotes.
        this.Options.Logger.Debug("{agent:l} causal chain {step}: {moduleRef} resolved to {module} from {path} ({source}).",
          this.agentDescriptor, step.Key, dependency.Item.RequiredModuleRef, dependency.Item.Module, dependency.Item.Path.Name, dependency.Item.ModuleSource);
      }
    }
  }
}
