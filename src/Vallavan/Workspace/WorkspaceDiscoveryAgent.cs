/*
 * Runs one workspace discovery process as a channel-based agent over
 * WorkspaceDiscoveryAgentMessage values, and exposes its results through IWorkspaceDiscoveryAgent
 * and IProcessAgent. Each explicit interface member first checks initGuard and fails while the
 * instance is not yet initialised. It then either returns a field, or wraps a helper from
 * WorkspaceDiscoveryClosures in a delayed F# async. Discoveries, required-module statuses, errors
 * and the causal chain are kept in mutable fields that hold immutable F# collections, so each read
 * hands out a snapshot. The internal helpers add version constraints and resolutions, test
 * candidates against them, and post a critical error and force cancellation when memory runs out.
 */
namespace Vallavan.Workspace;

[global::System.Serializable][global::Microsoft.FSharp.Core.SealedAttribute][global::Microsoft.FSharp.Core.
CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
public sealed partial class WorkspaceDiscoveryAgent : global::Vallavan.Basis.Agent.ChannelAgent<
WorkspaceDiscoveryAgentMessage>, global::Vallavan.Workspace.IWorkspaceDiscoveryAgent, 
IProcessAgent<global::Microsoft.FSharp.Core.Unit>, 
global::Vallavan.Basis.Agent.IAgentProtocol<WorkspaceDiscoveryAgentMessage>
{
  /// <summary>
  /// Reference cell holding the agent itself; handleMemoryIssue posts through its contents after
  /// CheckThis, so it must be filled before that path can run.
  /// </summary>
  internal global::Microsoft.FSharp.Core.FSharpRef<global::Vallavan.Workspace.WorkspaceDiscoveryAgent> @this;

  /// <summary>
  /// Source of the logger and of the source ref, package cache, file provider, resolution depth and
  /// cache flag that the interface properties pass straight through.
  /// </summary>
  internal global::Vallavan.Workspace.WorkspaceDiscoveryOptions Options;

  internal static global::Vallavan.Basis.Trace<global::Vallavan.Workspace.WorkspaceDiscoveryAgent> trace;

  internal static int lastId;

  /// <summary>
  /// Returned by Descriptor and used as the {agent} value in the state-change log line.
  /// </summary>
  internal string agentDescriptor;

  internal global::System.Threading.CancellationTokenSource cts;

  /// <summary>
  /// handleMemoryIssue forces this value; Lazy caches it, so reads after the first successful
  /// creation do not run the factory again.
  /// </summary>
  internal global::System.Lazy<global::Microsoft.FSharp.Core.Unit> cancelCts;

  internal global::System.Collections.Generic.IEqualityComparer<global::Vallavan.FileSystem.FilePath> keyComparer;

  /// <summary>
  /// Handed out as an IEventAgent through OnDiscovery.
  /// </summary>
  internal global::Vallavan.Workspace.EventAgent<global::Vallavan.Workspace.WorkspaceDiscovery> onDiscovery;

  /// <summary>
  /// Only replaced through updateState, which skips the write and the logging when the new state is
  /// structurally equal.
  /// </summary>
  internal global::Vallavan.Workspace.WorkspaceDiscoveryAgentState state;

  internal global::Vallavan.Basis.ProgressIndex progress;

  internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.WorkspaceResolutionStep> reverseCausalChain;

  /// <summary>
  /// Returned as is by CausalChain; keyed by int.
  /// </summary>
  internal global::Microsoft.FSharp.Collections.FSharpMap<int, global::Vallavan.Workspace.WorkspaceResolutionStep> causalChain;

  /// <summary>
  /// Immutable map, so every update replaces the field and earlier readers keep their snapshot. A
  /// module with no entry counts as unconstrained in satisfiesRequiredModuleVersionConstraints.
  /// </summary>
  internal global::Microsoft.FSharp.Collections.FSharpMap<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus> requiredModules;

  internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.ModuleError> moduleErrors;

  internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.CriticalModuleError> criticalModuleErrors;

  /// <summary>
  /// Stored in the reverse of the order callers see: Discoveries and
  /// getSortedDiscoveriesWithEntropy both reverse it before use.
  /// </summary>
  internal global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.WorkspaceDiscovery> discoveries;

  /// <summary>
  /// IsDiscoveryUsed indexes this directly, so every path queried there must already be a key, or
  /// the indexer throws KeyNotFoundException.
  /// </summary>
  internal global::System.Collections.Immutable.ImmutableDictionary<global::Vallavan.FileSystem.FilePath, bool> discoveryUsageMap;

  /// <summary>
  /// Counter behind nextResolvedOrder; only changed with Interlocked so concurrent callers get
  /// distinct values.
  /// </summary>
  internal int lastResolvedOrder;

  /// <summary>
  /// Set to true by handleMemoryIssue when a memory-capacity exception is seen; nothing here resets
  /// it.
  /// </summary>
  internal bool outOfMemoryIssue;

  internal bool isDebugCausalChainEnabled;

  /// <summary>
  /// Its Task is what Completion returns, so callers awaiting the agent wait on this source.
  /// </summary>
  internal global::Vallavan.Basis.SafeTaskCompletionSource<global::Microsoft.FSharp.Core.Unit> completion;

  internal global::System.Collections.Generic.Dictionary<global::Vallavan.FileSystem.FilePath, global::Vallavan.Workspace.WorkspaceDiscovery> discoveryMap;

  /// <summary>
  /// Dataflow block that takes a path together with a list of package path setting resolutions.
  /// </summary>
  internal global::System.Threading.Tasks.Dataflow.ActionBlock<
  global::System.Tuple<global::Vallavan.FileSystem.FilePath, 
  global::Microsoft.FSharp.Collections.FSharpList<
  global::Vallavan.Workspace.PackagePathSettingResolution>>> processModuleBlock;

  /// <summary>
  /// Dataflow block that takes a path with a single package path setting resolution.
  /// </summary>
  internal global::System.Threading.Tasks.Dataflow.ActionBlock<
  global::System.Tuple<global::Vallavan.FileSystem.FilePath, 
  global::Vallavan.Workspace.PackagePathSettingResolution>> processPackageBlock;

  /// <summary>
  /// Set to 3 by the static constructor once the closure initialisation has been touched.
  /// </summary>
  internal static int StaticInitState;

  /// <summary>
  /// Every explicit interface member calls FailInit while this is below 1, so no member is usable
  /// until initialisation raises it.
  /// </summary>
  internal int initGuard;

  /// <summary>
  /// Returns the interface type, so callers only see IWorkspaceDiscoveryAgent members and not the
  /// internal helpers.
  /// </summary>
  public static global::Vallavan.Workspace.IWorkspaceDiscoveryAgent New(
    global::Vallavan.Workspace.WorkspaceDiscoveryOptions options)
  {
    return new global::Vallavan.Workspace.WorkspaceDiscoveryAgent(options);
  }

  /// <summary>
  /// Delay builds nothing at once: AgentMessageStep runs only when the returned async is started,
  /// and again on each start.
  /// </summary>
  global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> global::Vallavan.Basis.Agent.
  IAgentProtocol<
  global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage>.OnMessageAsync(
    global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage msg)
  {
    if (this.initGuard < 1)
    {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    }

    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<
    global::Microsoft.FSharp.Core.Unit>(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.AgentMessageStep(this, msg));
  }

  /// <summary>
  /// Neither the message nor the exception is passed on; the directive comes from the shared
  /// FailDirectiveAsync instance.
  /// </summary>
  global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Basis.Agent.ErrorDirective> global::Vallavan.Basis.
  Agent.IAgentProtocol<
  global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage>.OnErrorAsync(
    global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage msg, 
    global::System.Exception ex)
  {
    if (this.initGuard < 1)
    {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    }

    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<
    global::Vallavan.Basis.Agent.ErrorDirective>(
    global::ModuleResolution.WorkspaceDiscoveryClosures.FailDirectiveAsync.Instance);
  }

  /// <summary>
  /// Shutdown does no work of its own here: it delays the shared EmptyAsync instance.
  /// </summary>
  global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> global::Vallavan.Basis.Agent.
  IAgentProtocol<global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage>.OnShutdownAsync()
  {
    if (this.initGuard < 1)
    {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    }

    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<
    global::Microsoft.FSharp.Core.Unit>(
    global::ModuleResolution.WorkspaceDiscoveryClosures.EmptyAsync.Instance);
  }

  /// <summary>
  /// Drives a struct state machine by hand: it copies the agent into the machine, creates the
  /// builder, and starts it. Start runs synchronously up to the first pending await, and the
  /// builder's Task is handed back.
  /// </summary>
  global::System.Threading.Tasks.ValueTask global::Vallavan.Basis.Agent.
  IAgentProtocol<global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage>.OnDisposeAsync()
  {
    if (this.initGuard < 1)
    {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    }

    global::ModuleResolution.WorkspaceDiscoveryClosures.CancelCompletionStateMachine stateMachine = default;
    // Must be set before Start, because the machine runs right away and reads the agent from this
    // field.
    stateMachine.@this = this;
    // The builder has to exist before Start, since Start and the returned Task both go through it.
    stateMachine.Data.MethodBuilder = global::System.Runtime.CompilerServices.
    AsyncValueTaskMethodBuilder.Create();
    stateMachine.Data.MethodBuilder.Start<global::ModuleResolution.WorkspaceDiscoveryClosures.CancelCompletionStateMachine>(
    ref stateMachine);
    return stateMachine.Data.MethodBuilder.Task;
  }

  string IProcessAgent<global::Microsoft.FSharp.Core.Unit>.Descriptor
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.agentDescriptor;
    }
  }

  /// <summary>
  /// Completes only when the completion source is set, not when StartAsync's async finishes.
  /// </summary>
  global::System.Threading.Tasks.Task<global::Microsoft.FSharp.Core.Unit> 
  IProcessAgent<global::Microsoft.FSharp.Core.Unit>.Completion
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.completion.Task;
    }
  }

  global::Vallavan.Basis.ProgressIndex 
  IProcessAgent<global::Microsoft.FSharp.Core.Unit>.Progress
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.progress;
    }
  }

  /// <summary>
  /// Starting happens inside StartAsyncBody when the returned async is run; calling this method
  /// alone starts nothing.
  /// </summary>
  global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> 
  IProcessAgent<global::Microsoft.FSharp.Core.Unit>.StartAsync()
  {
    if (this.initGuard < 1)
    {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    }

    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<
    global::Microsoft.FSharp.Core.Unit>(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.StartAsyncBody(this));
  }

  /// <summary>
  /// Like StartAsync, the work in CompleteAgentAsync waits until the async is run.
  /// </summary>
  global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> 
  IProcessAgent<global::Microsoft.FSharp.Core.Unit>.CompleteAsync()
  {
    if (this.initGuard < 1)
    {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    }

    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<
    global::Microsoft.FSharp.Core.Unit>(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.CompleteAgentAsync(this));
  }

  /// <summary>
  /// Direct pass-through of Options; SourceRef is an F# option and can be None.
  /// </summary>
  global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.WorkspaceSourceRef> global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.SourceRef
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.Options.SourceRef;
    }
  }

  global::Vallavan.Workspace.PackageResolutionDepth global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.PackageResolutionDepth
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.Options.PackageResolutionDepth;
    }
  }

  bool global::Vallavan.Workspace.IWorkspaceDiscoveryAgent.IsResolvingModulesUsingPackageCache
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.Options.IsResolvingModulesUsingPackageCache;
    }
  }

  global::Vallavan.Workspace.IPackageCacheAgent global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.PackageCache
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.Options.PackageCache;
    }
  }

  global::Vallavan.FileSystem.IFileProvider global::Vallavan.Workspace.IWorkspaceDiscoveryAgent.
  FileProvider
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.Options.FileProvider;
    }
  }

  /// <summary>
  /// Reverse builds a new list on each call in O(n); a stored list of c, b, a comes back as a, b,
  /// c.
  /// </summary>
  global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.WorkspaceDiscovery> global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.Discoveries
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return global::Microsoft.FSharp.Collections.ListModule.Reverse<
      global::Vallavan.Workspace.WorkspaceDiscovery>(this.discoveries);
    }
  }

  /// <summary>
  /// A path not present in discoveryUsageMap throws instead of returning false.
  /// </summary>
  bool global::Vallavan.Workspace.IWorkspaceDiscoveryAgent.IsDiscoveryUsed(
    global::Vallavan.FileSystem.FilePath path)
  {
    if (this.initGuard < 1)
    {
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
    }

    return this.discoveryUsageMap[path];
  }

  /// <summary>
  /// Returns the current immutable snapshot; later updates replace the field and do not change what
  /// callers already hold.
  /// </summary>
  global::Microsoft.FSharp.Collections.FSharpMap<global::Vallavan.Workspace.ModuleRef, 
  global::Vallavan.Workspace.RequiredModuleStatus> global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.Modules
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.requiredModules;
    }
  }

  global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.ModuleError> global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.ModuleErrors
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.moduleErrors;
    }
  }

  global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.CriticalModuleError> global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.CriticalModuleErrors
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.criticalModuleErrors;
    }
  }

  global::Microsoft.FSharp.Collections.FSharpMap<int, 
  global::Vallavan.Workspace.WorkspaceResolutionStep> global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.CausalChain
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.causalChain;
    }
  }

  global::Vallavan.Workspace.IEventAgent<global::Vallavan.Workspace.WorkspaceDiscovery> global::Vallavan.Workspace.
  IWorkspaceDiscoveryAgent.OnDiscovery
  {
    get
    {
      if (this.initGuard < 1)
      {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }

      return this.onDiscovery;
    }
  }

  /// <summary>
  /// Interlocked.Increment returns the new value, so the first call from a zero field gives 1. In
  /// an unchecked context the cast keeps the sequence rising past int.MaxValue: a field at
  /// 2147483647 increments to -2147483648, which casts to 2147483648.
  /// </summary>
  internal uint nextResolvedOrder()
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    int result = global::System.Threading.Interlocked.Increment(ref _this.lastResolvedOrder);
    return (uint) result;
  }

  /// <summary>
  /// Restores the exposed order by reversing the stored list, then sorts it with EntropyComparer
  /// built from the given function. Seq.sortWith is a stable sort, so discoveries the comparer
  /// treats as equal stay in their exposed order. The result is materialised into an
  /// ImmutableArray, so later changes to discoveries do not affect it.
  /// </summary>
  internal global::System.Collections.Immutable.ImmutableArray<
  global::Vallavan.Workspace.WorkspaceDiscovery> getSortedDiscoveriesWithEntropy(
    global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, int> entropy)
  {
    global::System.Collections.Generic.IEnumerable<global::Vallavan.Workspace.WorkspaceDiscovery> iEnumerable;
    global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.WorkspaceDiscovery> _arg1 = this.discoveries;
    iEnumerable = global::Microsoft.FSharp.Collections.SeqModule.Reverse<
    global::Vallavan.Workspace.WorkspaceDiscovery>(_arg1);
    if (iEnumerable == null)
    {
      throw new global::System.ArgumentNullException("source");
    }

    return 
    global::System.Collections.Immutable.ImmutableArray.CreateRange<
    global::Vallavan.Workspace.WorkspaceDiscovery>(
    global::Microsoft.FSharp.Collections.SeqModule.SortWith<global::Vallavan.Workspace.WorkspaceDiscovery>(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.EntropyComparer(entropy), iEnumerable));
  }

  /// <summary>
  /// Deterministic variant: passes the shared DefaultEntropy instance as the entropy function.
  /// </summary>
  internal global::System.Collections.Immutable.ImmutableArray<
  global::Vallavan.Workspace.WorkspaceDiscovery> getSortedDiscoveries()
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    return 
    _this.getSortedDiscoveriesWithEntropy(
    global::ModuleResolution.WorkspaceDiscoveryClosures.DefaultEntropy.Instance);
  }

  /// <summary>
  /// Same sort with entropy drawn from the caller's Random, so seeding that Random reproduces a
  /// given order.
  /// </summary>
  internal global::System.Collections.Immutable.ImmutableArray<
  global::Vallavan.Workspace.WorkspaceDiscovery> getPseudoSortedDiscoveries(
    global::System.Random rnd)
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    return _this.getSortedDiscoveriesWithEntropy(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.RandomEntropy(rnd));
  }

  /// <summary>
  /// Seq.exists stops at the first discovery the predicate accepts, and returns false when there
  /// are no discoveries.
  /// </summary>
  internal bool hasDiscoveryWithPropagatedDependencies(
    global::Vallavan.Workspace.ModuleRef moduleRef)
  {
    global::Microsoft.FSharp.Collections.FSharpList<global::Vallavan.Workspace.WorkspaceDiscovery> 
    _arg1 = this.discoveries;
    return 
    global::Microsoft.FSharp.Collections.SeqModule.Exists<global::Vallavan.Workspace.WorkspaceDiscovery>(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.PropagatedDependencyPredicate(moduleRef), 
    _arg1);
  }

  /// <summary>
  /// Seq.sortWith is lazy: the map snapshot is taken now, but sorting happens on enumeration. The
  /// comparer captures the agent, so it reads agent state as it is at that later time.
  /// </summary>
  internal global::System.Collections.Generic.
  IEnumerable<global::System.Collections.Generic.KeyValuePair<
  global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>> getSortedRequiredModules()
  {
    global::Microsoft.FSharp.Collections.FSharpMap<global::Vallavan.Workspace.ModuleRef, 
    global::Vallavan.Workspace.RequiredModuleStatus> _arg1 = this.requiredModules;
    global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.
    KeyValuePair<global::Vallavan.Workspace.ModuleRef, 
    global::Vallavan.Workspace.RequiredModuleStatus>> source = _arg1;
    if (source == null)
    {
      throw new global::System.ArgumentNullException("source");
    }

    return 
    global::Microsoft.FSharp.Collections.SeqModule.
    SortWith<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, 
    global::Vallavan.Workspace.RequiredModuleStatus>>(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.RequiredModuleComparer(this), source);
  }

  /// <summary>
  /// The argument is ignored; every call delays the same shared PackageManifestProgressHandler
  /// instance.
  /// </summary>
  internal global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> extractPackageManifestProgress<T>(
    T _arg1)
  {
    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<
    global::Microsoft.FSharp.Core.Unit>(
    global::ModuleResolution.WorkspaceDiscoveryClosures.PackageManifestProgressHandler.Instance);
  }

  /// <summary>
  /// Exceptions that are not memory-capacity issues are left untouched, and the method returns
  /// without effect.
  /// </summary>
  internal void handleMemoryIssue(global::System.Exception ex)
  {
    if (global::Vallavan.Basis.ExceptionExtensions.isMemoryCapacityIssue(ex))
    {
      this.outOfMemoryIssue = true;
      // A null F# option is None, so the post goes out with no cancellation token.
      global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> _arg1 = null;
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<
      global::Vallavan.Workspace.WorkspaceDiscoveryAgent>(this.@this.contents).Post(
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.NewCriticalDataflowError(
      ex), _arg1);
      // Forcing the Lazy runs the cancellation once. Because the post comes first, the
      // CriticalDataflowError message is already queued when cancellation starts.
      _ = this.cancelCts.Value;
      return;
    }
  }

  /// <summary>
  /// Derives an application-level constraint from a module at a path. FromApplication returning
  /// None means there is no constraint, and nothing changes.
  /// </summary>
  internal void addApplicationVersionConstraintByModule(global::Vallavan.Workspace.Module md, 
    global::Vallavan.FileSystem.FilePath path, global::Vallavan.Workspace.ModuleSource source)
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.TraceableVersionConstraint> value = 
    global::Vallavan.Workspace.TraceableVersionConstraint.FromApplication(path, md, 
    source);
    if (value == null)
    {
      return;
    }

    global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.TraceableVersionConstraint> _arg2 = 
    value;
    global::Vallavan.Workspace.TraceableVersionConstraint _arg1 = _arg2.Value;
    // The constraint is attached to ModuleRef.Application, not to the module's own id.
    _this.changeRequiredModuleStatus(
    global::Vallavan.Workspace.ChangeModuleStatus.NewAddVersionConstraint(
    global::Vallavan.Workspace.ModuleRef.Application, _arg1));
  }

  /// <summary>
  /// Seeds a fresh status for the module, Unconstrained with no resolution, then adds an intrinsic
  /// constraint taken from the module's own path.
  /// </summary>
  internal void addWorkspaceModuleStatus(global::Vallavan.Workspace.ResolvedModule resolution)
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    global::Vallavan.Workspace.ModuleRef moduleRef = 
    global::Vallavan.Workspace.ModuleRef.NewModuleId(resolution.Module.Id);
    global::Vallavan.Workspace.RequiredModuleStatus value = new global::Vallavan.Workspace.RequiredModuleStatus(
    global::Vallavan.Workspace.ResolvableVersionConstraints.Unconstrained,
    global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Workspace.ResolvedModule>.ValueNone).AddVersionConstraint(moduleRef, 
    global::Vallavan.Workspace.TraceableVersionConstraint.FromIntrinsic(
    resolution.Path, 
    resolution.Module));
    // Map.Add replaces any entry already under this id, so constraints gathered earlier for this
    // module are dropped.
    _this.requiredModules = _this.requiredModules.Add(moduleRef, value);
    // The resolution is recorded through the shared status-change path, not written into the map
    // directly.
    _this.changeRequiredModuleStatus(
    global::Vallavan.Workspace.ChangeModuleStatus.NewAddResolution(resolution));
  }

  /// <summary>
  /// Returns true for a module with no required-module entry. It returns false when the entry's
  /// Matches check fails. Otherwise every dependency must pass DependencySatisfiesPredicate, and an
  /// empty dependency set passes vacuously.
  /// </summary>
  internal bool satisfiesRequiredModuleVersionConstraints(
    global::Vallavan.Workspace.Module moduleDefinition, global::Vallavan.Workspace.ModuleSource source)
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    global::Vallavan.Workspace.ModuleRef modRef = 
    global::Vallavan.Workspace.ModuleRef.NewModuleId(moduleDefinition.Id);
    global::Microsoft.FSharp.Core.FSharpOption<
    global::Vallavan.Workspace.RequiredModuleStatus> requiredModuleStatus = 
    _this.requiredModules.TryFind(modRef);
    if (requiredModuleStatus == null)
    {
      return true;
    }

    global::Microsoft.FSharp.Core.FSharpOption<
    global::Vallavan.Workspace.RequiredModuleStatus> _arg2 = requiredModuleStatus;
    global::Vallavan.Workspace.RequiredModuleStatus _arg1 = _arg2.Value;
    if (_arg1.Matches(modRef, moduleDefinition, 
    false))
    {
      return 
      global::Microsoft.FSharp.Collections.SetModule.ForAll<global::Vallavan.Workspace.ModuleDependency>(
      new global::ModuleResolution.WorkspaceDiscoveryClosures.DependencySatisfiesPredicate(this, moduleDefinition, source), 
      moduleDefinition.Dependencies);
    }

    return false;
  }

  /// <summary>
  /// Three checks must all hold. The Microsoft.System dependency, if any, must be satisfied. The
  /// application dependency, if any, must be satisfied against ModuleRef.Application. Every
  /// declared dependency must pass DependencyResolvedPredicate. A missing system or application
  /// dependency counts as satisfied.
  /// </summary>
  internal bool areDependenciesSatisfiedByAlreadyResolvedModules(
    global::Vallavan.Workspace.Module candidate)
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.VersionConstraint> value = 
    global::Vallavan.Workspace.ModuleExtensions.getMicrosoftSystemDependency(candidate);
    bool _arg3 = value == null
      || global::ModuleResolution.WorkspaceDiscoveryClosures.IsModuleVersionSatisfied(_this, 
      global::Vallavan.Workspace.ModuleRef.NewModuleId(
      global::Vallavan.Syntax.KnownModules.Microsoft.System.Id), value.Value);
    global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.VersionConstraint> value2 = 
    global::Vallavan.Workspace.ModuleExtensions.getApplicationDependency(candidate);
    bool _arg4 = value2 == null
      || global::ModuleResolution.WorkspaceDiscoveryClosures.IsModuleVersionSatisfied(_this, 
      global::Vallavan.Workspace.ModuleRef.Application, value2.Value);
    bool _arg1;
    global::Microsoft.FSharp.Collections.FSharpSet<global::Vallavan.Workspace.ModuleDependency> _arg5 = 
    candidate.Dependencies;
    // This scan runs whatever the first two checks returned; their results are only combined
    // afterwards.
    _arg1 = 
    global::Microsoft.FSharp.Collections.SeqModule.ForAll<global::Vallavan.Workspace.ModuleDependency>(
    new global::ModuleResolution.WorkspaceDiscoveryClosures.DependencyResolvedPredicate(_this), 
    _arg5);
    if (_arg3 && _arg4)
    {
      return _arg1;
    }

    return false;
  }

  /// <summary>
  /// Uses F# structural equality, so assigning an equal state tags nothing and logs nothing. On a
  /// change, the old and new states go to Activity.Current as separate state.old and state.new
  /// tags, then a verbose log line follows.
  /// </summary>
  internal void updateState(global::Vallavan.Workspace.WorkspaceDiscoveryAgentState newState)
  {
    global::Vallavan.Workspace.WorkspaceDiscoveryAgent _this = this;
    global::Vallavan.Workspace.WorkspaceDiscoveryAgentState oldState = _this.state;
    if (!newState.Equals(oldState, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
    {
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState oldState2 = oldState;
      _this.state = newState;
      global::Vallavan.Basis.OTelExtensions.AddTags<
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>(
      global::System.Diagnostics.Activity.Current, "UpdateState", 
      global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, 
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>>.Cons(
      new global::System.Tuple<string, 
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>("state.old", oldState2), 
      global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, 
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>>.Empty));
      global::Vallavan.Basis.OTelExtensions.AddTags<
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>(
      global::System.Diagnostics.Activity.Current, "UpdateState", 
      global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, 
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>>.Cons(
      new global::System.Tuple<string, 
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>("state.new", newState), 
      global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, 
      global::Vallavan.Workspace.WorkspaceDiscoveryAgentState>>.Empty));
      global::Serilog.ILogger _arg1 = this.Options.Logger;
      // The :l format makes Serilog render the strings as literals, without quotes.
      string messageTemplate = "{agent:l} changed state from {oldState:l} to {newState:l}";
      string txt = this.agentDescriptor;
      // Any tag other than StartedDiscovery or Stopped is printed as Initial.
      string txt2 = oldState2.Tag switch
      {
        global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.Tags.StartedDiscovery => "StartedDiscovery",
        global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.Tags.Stopped => "Stopped",
        _ => "Initial"
      };
      string txt3 = newState.Tag switch
      {
        global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.Tags.StartedDiscovery => "StartedDiscovery",
        global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.Tags.Stopped => "Stopped",
        _ => "Initial"
      };
      _arg1.Verbose<string, string, string>(messageTemplate, txt, txt2, txt3);
      return;
    }
  }

  /// <summary>
  /// The static constructor resets the closure init counter before any instance is created;
  /// touching the closures sets up the trace, and StaticInitState then reaches 3, which the guards
  /// in the closures wait for.
  /// </summary>
  static WorkspaceDiscoveryAgent()
  {
    global::ModuleResolution.WorkspaceDiscoveryClosures.InitStep = 0;
    _ = global::ModuleResolution.WorkspaceDiscoveryClosures.InitStep;
    StaticInitState = 3;
  }
}
