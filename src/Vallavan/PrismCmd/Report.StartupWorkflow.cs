/*
 * Builds a chain of F# async closures that produces a TempWorkspaceSymbolIndex from a workspace
 * source reference. TempPackageCacheFactory is where the chain starts: it creates a package cache
 * in a new temporary directory, grants write access and starts the cache agent. Each Bind step
 * then passes its result to the next closure: an adaptive workspace startup agent is created and
 * started, and a delayed body (StartupComputationBody) runs inside a try-with that releases the
 * cache's access control and rethrows. The source reference, logger, isStrict flag and cache
 * helper are copied unchanged through each step's constructor fields. A separate group
 * (DeferredComputation, CancellableComputation, ContinuationStarter) runs a computation under the
 * enclosing cancellation token and hands a compensation async to each continuation wrapper, and
 * the last helpers expose the supervisor's ServiceChanged as an F# event.
 */
using global::System;
using global::System.Diagnostics;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.ExceptionServices;
using global::System.Runtime.InteropServices;
using global::Microsoft.FSharp.Core;
using global::Microsoft.FSharp.Control;
using global::Microsoft.FSharp.Collections;
using global::Vallavan.Index;
using global::Vallavan.FileSystem;
using global::Vallavan.Workspace;
using global::Vallavan.Graph;
using global::Vallavan.Basis;
using global::System.Threading;
using global::Serilog;

namespace Vallavan.PrismCmd
{
  public static partial class Report
  {
    /// <summary>
    /// Function given to Async.FromContinuations: it receives the waiting async's success,
    /// exception and cancellation continuations as one tuple, then starts the stored computation
    /// with wrappers built around them.
    /// </summary>
    [Serializable]
    internal sealed class ContinuationStarter : FSharpFunc<Tuple<FSharpFunc<TempWorkspaceSymbolIndex, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<TempWorkspaceSymbolIndex> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;
      /// <summary>
      /// Token read from the enclosing async by DeferredComputation; because it is passed to
      /// StartWithContinuations, the started computation is cancelled together with the workflow
      /// that awaits it.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CancellationToken cancellationToken;
      [DebuggerNonUserCodeAttribute()]
      internal ContinuationStarter(FSharpAsync<TempWorkspaceSymbolIndex> computation, FSharpAsync<Unit> compensation, CancellationToken cancellationToken)
      {
        this.computation = computation;
        this.compensation = compensation;
        this.cancellationToken = cancellationToken;
      }
      public override Unit Invoke(Tuple<FSharpFunc<TempWorkspaceSymbolIndex, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg)
      {
        FSharpFunc<TempWorkspaceSymbolIndex, Unit> continuation = tupledArg.Item1;
        FSharpFunc<Exception, Unit> exceptionContinuation = tupledArg.Item2;
        FSharpFunc<OperationCanceledException, Unit> cancellationContinuation = tupledArg.Item3;
        // Each of the three wrappers gets the compensation and all three outer continuations, so
        // how every outcome is routed, and whether compensation runs first, is decided inside
        // those wrappers rather than here.
        FSharpAsync.StartWithContinuations<TempWorkspaceSymbolIndex>(computation, new ContinuationOnSuccess(compensation, continuation, exceptionContinuation, cancellationContinuation), new ContinuationOnException(compensation, continuation, exceptionContinuation, cancellationContinuation), new CancelledContinuation(compensation, continuation, exceptionContinuation, cancellationContinuation), FSharpOption<CancellationToken>.Some(cancellationToken));
        // null is the runtime value of F# unit.
        return null;
      }
    }

    /// <summary>
    /// Binder that receives the token read by TokenBinder and returns an async built with
    /// FromContinuations; nothing is started until that returned async is itself run.
    /// </summary>
    [Serializable]
    internal sealed class CancellableComputation : FSharpFunc<CancellationToken, FSharpAsync<TempWorkspaceSymbolIndex>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<TempWorkspaceSymbolIndex> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;
      [DebuggerNonUserCodeAttribute()]
      internal CancellableComputation(FSharpAsync<TempWorkspaceSymbolIndex> computation, FSharpAsync<Unit> compensation)
      {
        this.computation = computation;
        this.compensation = compensation;
      }
      public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(CancellationToken ct)
      {
        return FSharpAsync.FromContinuations<TempWorkspaceSymbolIndex>(new ContinuationStarter(computation, compensation, ct));
      }
    }

    /// <summary>
    /// Async body equivalent to running `computation` and feeding its result to `binder`, here used
    /// to read the current cancellation token and then continue with CancellableComputation.
    /// </summary>
    [Serializable]
    internal sealed class TokenBinder : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<CancellationToken> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<CancellationToken, FSharpAsync<TempWorkspaceSymbolIndex>> binder;
      [DebuggerNonUserCodeAttribute()]
      internal TokenBinder(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<TempWorkspaceSymbolIndex>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt)
      {
        return AsyncPrimitives.Bind<TempWorkspaceSymbolIndex, CancellationToken>(ctxt, computation, binder);
      }
    }

    /// <summary>
    /// Delay function: each call builds a new async that first reads the ambient cancellation token
    /// and then continues with CancellableComputation, so no token is fixed when this object is
    /// constructed.
    /// </summary>
    [Serializable]
    internal sealed class DeferredComputation : FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<TempWorkspaceSymbolIndex> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;
      [DebuggerNonUserCodeAttribute()]
      internal DeferredComputation(FSharpAsync<TempWorkspaceSymbolIndex> computation, FSharpAsync<Unit> compensation)
      {
        this.computation = computation;
        this.compensation = compensation;
      }
      public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(Unit unitVar)
      {
        // FSharpAsync.CancellationToken yields the token of whichever run executes this async, so
        // the same instance honours the token of each run.
        FSharpAsync<CancellationToken> tokenComputation = FSharpAsync.CancellationToken;
        FSharpFunc<CancellationToken, FSharpAsync<TempWorkspaceSymbolIndex>> binder = new CancellableComputation(computation, compensation);
        return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new TokenBinder(tokenComputation, binder));
      }
    }

    /// <summary>
    /// Exception handler for TryWithComputation. It never returns Some, so no exception is
    /// swallowed: every exception reaching it is rethrown after the release.
    /// </summary>
    [Serializable]
    internal sealed class AccessControlReleaseHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<TempWorkspaceSymbolIndex>>>
    {
      public TempPackageCacheHelper packageCacheHelper;
      [DebuggerNonUserCodeAttribute()]
      internal AccessControlReleaseHandler(TempPackageCacheHelper packageCacheHelper)
      {
        this.packageCacheHelper = packageCacheHelper;
      }
      public override FSharpOption<FSharpAsync<TempWorkspaceSymbolIndex>> Invoke(Exception ex)
      {
        // Runs before the rethrow, so the write grant made in TempPackageCacheFactory is released
        // on any failure that reaches this handler.
        AccessControlTokenSourceExtensions.Release(packageCacheHelper.AccessControl);
        // Rethrows the original exception object with its original stack trace instead of starting
        // a new trace here.
        ExceptionDispatchInfo.Capture(ex).Throw();
        // The language treats Throw() as returning normally, so this statement meets the return
        // requirement; it is never reached.
        throw new Exception("Unreachable code detected.");
      }
    }


    /// <summary>
    /// Wraps `computation` in a try-with whose handler is AccessControlReleaseHandler; a successful
    /// result passes through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class TryWithComputation : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn>
    {
      public TempPackageCacheHelper packageCacheHelper;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<TempWorkspaceSymbolIndex> computation;
      [DebuggerNonUserCodeAttribute()]
      internal TryWithComputation(TempPackageCacheHelper packageCacheHelper, FSharpAsync<TempWorkspaceSymbolIndex> computation)
      {
        this.packageCacheHelper = packageCacheHelper;
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt)
      {
        return AsyncPrimitives.TryWith<TempWorkspaceSymbolIndex>(ctxt, computation, new AccessControlReleaseHandler(packageCacheHelper));
      }
    }


    /// <summary>
    /// Continuation run after the startup agent's StartAsync completes; its unit result is ignored.
    /// </summary>
    [Serializable]
    internal sealed class DelayedStartup : FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>>
    {
      public bool isStrict;
      public TempPackageCacheHelper packageCacheHelper;
      public IWorkspaceStartupAgent workspaceStartupAgent;
      [DebuggerNonUserCodeAttribute()]
      internal DelayedStartup(bool isStrict, TempPackageCacheHelper packageCacheHelper, IWorkspaceStartupAgent workspaceStartupAgent)
      {
        this.isStrict = isStrict;
        this.packageCacheHelper = packageCacheHelper;
        this.workspaceStartupAgent = workspaceStartupAgent;
      }
      public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(Unit _arg3)
      {
        // Delay postpones calling the body until the async runs, so exceptions thrown while
        // building the body also fall inside the try-with below.
        FSharpAsync<TempWorkspaceSymbolIndex> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<TempWorkspaceSymbolIndex>(new StartupComputationBody(isStrict, packageCacheHelper, workspaceStartupAgent));
        return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new TryWithComputation(packageCacheHelper, computation));
      }
    }


    /// <summary>
    /// Runs the startup agent's StartAsync async, then continues with DelayedStartup, so the body
    /// runs only after the agent has started.
    /// </summary>
    [Serializable]
    internal sealed class BindStartupComputation : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn>
    {
      public bool isStrict;
      public TempPackageCacheHelper packageCacheHelper;
      public IWorkspaceStartupAgent workspaceStartupAgent;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerNonUserCodeAttribute()]
      internal BindStartupComputation(bool isStrict, TempPackageCacheHelper packageCacheHelper, IWorkspaceStartupAgent workspaceStartupAgent, FSharpAsync<Unit> computation)
      {
        this.isStrict = isStrict;
        this.packageCacheHelper = packageCacheHelper;
        this.workspaceStartupAgent = workspaceStartupAgent;
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt)
      {
        return AsyncPrimitives.Bind<TempWorkspaceSymbolIndex, Unit>(ctxt, computation, new DelayedStartup(isStrict, packageCacheHelper, workspaceStartupAgent));
      }
    }


    /// <summary>
    /// Receives the agent produced by CreateAdaptiveAsync and chains its start onto the workflow.
    /// </summary>
    [Serializable]
    internal sealed class StartupAgentStarter : FSharpFunc<IWorkspaceStartupAgent, FSharpAsync<TempWorkspaceSymbolIndex>>
    {
      public bool isStrict;
      public TempPackageCacheHelper packageCacheHelper;
      [DebuggerNonUserCodeAttribute()]
      internal StartupAgentStarter(bool isStrict, TempPackageCacheHelper packageCacheHelper)
      {
        this.isStrict = isStrict;
        this.packageCacheHelper = packageCacheHelper;
      }
      public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(IWorkspaceStartupAgent workspaceStartupAgent)
      {
        // StartAsync is called only here, after creation has completed, so the agent is never
        // started before it exists.
        FSharpAsync<Unit> computation = workspaceStartupAgent.StartAsync();
        return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new BindStartupComputation(isStrict, packageCacheHelper, workspaceStartupAgent, computation));
      }
    }


    /// <summary>
    /// Runs the agent-creation async, then passes the created agent to StartupAgentStarter.
    /// </summary>
    [Serializable]
    internal sealed class BindStartupAgent : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn>
    {
      public bool isStrict;
      public TempPackageCacheHelper packageCacheHelper;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<IWorkspaceStartupAgent> computation;
      [DebuggerNonUserCodeAttribute()]
      internal BindStartupAgent(bool isStrict, TempPackageCacheHelper packageCacheHelper, FSharpAsync<IWorkspaceStartupAgent> computation)
      {
        this.isStrict = isStrict;
        this.packageCacheHelper = packageCacheHelper;
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt)
      {
        return AsyncPrimitives.Bind<TempWorkspaceSymbolIndex, IWorkspaceStartupAgent>(ctxt, computation, new StartupAgentStarter(isStrict, packageCacheHelper));
      }
    }

    /// <summary>
    /// Continuation run after the cache agent has started; it creates the adaptive workspace
    /// startup agent over that cache.
    /// </summary>
    [Serializable]
    internal sealed class AdaptiveStartupAgentFactory : FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>>
    {
      public WorkspaceSourceRef sourceRef;
      public ILogger logger;
      public bool isStrict;
      public TempPackageCacheHelper packageCacheHelper;
      [DebuggerNonUserCodeAttribute()]
      internal AdaptiveStartupAgentFactory(WorkspaceSourceRef sourceRef, ILogger logger, bool isStrict, TempPackageCacheHelper packageCacheHelper)
      {
        this.sourceRef = sourceRef;
        this.logger = logger;
        this.isStrict = isStrict;
        this.packageCacheHelper = packageCacheHelper;
      }
      public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(Unit _arg1)
      {
        // The workspace agent shares the cache helper's agent, uses the Noop reactor for
        // PrismEvent operations and resolves packages transitively; each null argument is F# None
        // for an optional parameter that is left unset.
        FSharpAsync<IWorkspaceStartupAgent> computation = WorkspaceStartupAgent.CreateAdaptiveAsync(sourceRef, packageCacheHelper.Agent, logger, FSharpOption<FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>>>.Some(PrismReactors.Noop), null, null, null, null, FSharpOption<PackageResolutionDepth>.Some(PackageResolutionDepth.Transitive), null, null, null);
        return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new BindStartupAgent(isStrict, packageCacheHelper, computation));
      }
    }

    /// <summary>
    /// Runs the cache agent's StartAsync async, then continues with AdaptiveStartupAgentFactory, so
    /// the cache is running before the workspace agent is created.
    /// </summary>
    [Serializable]
    internal sealed class BindAdaptiveStartup : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn>
    {
      public WorkspaceSourceRef sourceRef;
      public ILogger logger;
      public bool isStrict;
      public TempPackageCacheHelper packageCacheHelper;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerNonUserCodeAttribute()]
      internal BindAdaptiveStartup(WorkspaceSourceRef sourceRef, ILogger logger, bool isStrict, TempPackageCacheHelper packageCacheHelper, FSharpAsync<Unit> computation)
      {
        this.sourceRef = sourceRef;
        this.logger = logger;
        this.isStrict = isStrict;
        this.packageCacheHelper = packageCacheHelper;
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt)
      {
        return AsyncPrimitives.Bind<TempWorkspaceSymbolIndex, Unit>(ctxt, computation, new AdaptiveStartupAgentFactory(sourceRef, logger, isStrict, packageCacheHelper));
      }
    }


    /// <summary>
    /// Start of the chain, used as a delay function: each invocation asks
    /// TempPackageCache.NewTempDirectoryName for a directory name, so each run builds its own cache
    /// helper rather than sharing one.
    /// </summary>
    [Serializable]
    internal sealed class TempPackageCacheFactory : FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>>
    {
      public WorkspaceSourceRef sourceRef;
      public ILogger logger;
      public bool isStrict;
      [DebuggerNonUserCodeAttribute()]
      internal TempPackageCacheFactory(WorkspaceSourceRef sourceRef, ILogger logger, bool isStrict)
      {
        this.sourceRef = sourceRef;
        this.logger = logger;
        this.isStrict = isStrict;
      }
      public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(Unit unitVar)
      {
        // Path is LocalApplicationDataPath, then "PackageCache", then the new directory name, e.g.
        // <local app data>/PackageCache/<name>.
        FilePath tempPackageCachePath = FilePath.New(new string[] { PrismEnv.LocalApplicationDataPath, "PackageCache", TempPackageCache.NewTempDirectoryName() });
        TempPackageCacheHelper packageCacheHelper = TempPackageCacheHelper.FromTempDirectory(logger, FSharpOption<FilePath>.Some(tempPackageCachePath), null);
        // Write is granted before anything else runs; on a failure in the delayed body,
        // AccessControlReleaseHandler releases it.
        packageCacheHelper.AccessControl.Grant(FSharpList<AccessControl>.Cons(AccessControl.Write, FSharpList<AccessControl>.Empty));
        // This async is run first by BindAdaptiveStartup, so the cache agent starts before any
        // workspace work depends on it.
        FSharpAsync<Unit> computation = packageCacheHelper.Agent.StartAsync();
        return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new BindAdaptiveStartup(sourceRef, logger, isStrict, packageCacheHelper, computation));
      }
    }


    /// <summary>
    /// Add-handler function for CreateEvent: attaches the given delegate to the supervisor's
    /// ServiceChanged.
    /// </summary>
    [Serializable]
    internal sealed class ServiceChangedSubscriber : FSharpFunc<FSharpHandler<CodeGraphServiceSupervisorEvent>, Unit>
    {
      public ICodeGraphServiceSupervisor graphServiceSupervisor;
      [DebuggerNonUserCodeAttribute()]
      internal ServiceChangedSubscriber(ICodeGraphServiceSupervisor graphServiceSupervisor)
      {
        this.graphServiceSupervisor = graphServiceSupervisor;
      }
      public override Unit Invoke(FSharpHandler<CodeGraphServiceSupervisorEvent> eventDelegate)
      {
        graphServiceSupervisor.ServiceChanged += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Remove-handler function for CreateEvent; detaching works only for the same delegate instance
    /// that was attached.
    /// </summary>
    [Serializable]
    internal sealed class ServiceChangedUnsubscriber : FSharpFunc<FSharpHandler<CodeGraphServiceSupervisorEvent>, Unit>
    {
      public ICodeGraphServiceSupervisor graphServiceSupervisor;
      [DebuggerNonUserCodeAttribute()]
      internal ServiceChangedUnsubscriber(ICodeGraphServiceSupervisor graphServiceSupervisor)
      {
        this.graphServiceSupervisor = graphServiceSupervisor;
      }
      public override Unit Invoke(FSharpHandler<CodeGraphServiceSupervisorEvent> eventDelegate)
      {
        graphServiceSupervisor.ServiceChanged -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Holds a curried F# callback and exposes it as a two-argument method, so a delegate can be
    /// built from Invoke.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ServiceChangedHandlerAdapter
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<CodeGraphServiceSupervisorEvent, Unit>> callback;
      public ServiceChangedHandlerAdapter(FSharpFunc<object, FSharpFunc<CodeGraphServiceSupervisorEvent, Unit>> callback)
      {
        this.callback = callback;
      }
      internal void Invoke(object delegateArg0, CodeGraphServiceSupervisorEvent delegateArg1)
      {
        // InvokeFast applies sender and event together, avoiding a separate call for each curried
        // argument.
        FSharpFunc<object, CodeGraphServiceSupervisorEvent>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
      }
    }

    /// <summary>
    /// Makes the handler that subscribes a callback to ServiceChanged: the callback wrapped in a
    /// ServiceChangedHandlerAdapter.
    /// </summary>
    [Serializable]
    internal sealed class ServiceChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<CodeGraphServiceSupervisorEvent, Unit>>, FSharpHandler<CodeGraphServiceSupervisorEvent>>
    {
      /// <summary>
      /// The factory has no state, so one shared instance serves every event created.
      /// </summary>
      internal static readonly ServiceChangedHandlerFactory Instance = new ServiceChangedHandlerFactory();
      public override FSharpHandler<CodeGraphServiceSupervisorEvent> Invoke(FSharpFunc<object, FSharpFunc<CodeGraphServiceSupervisorEvent, Unit>> callback)
      {
        return new FSharpHandler<CodeGraphServiceSupervisorEvent>(new ServiceChangedHandlerAdapter(callback).Invoke);
      }
    }

    /// <summary>
    /// The supervisor's ServiceChanged as an F# event (observable), subscribed and unsubscribed
    /// through the closures above.
    /// </summary>
    internal static IEvent<FSharpHandler<CodeGraphServiceSupervisorEvent>, CodeGraphServiceSupervisorEvent> ServiceChangedEvent(ICodeGraphServiceSupervisor graphServiceSupervisor)
    {
      // CreateEvent takes, in order, the add function, the remove function and the function that
      // turns a callback into a handler.
      return global::Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<CodeGraphServiceSupervisorEvent>, CodeGraphServiceSupervisorEvent>(
        new ServiceChangedSubscriber(graphServiceSupervisor), new ServiceChangedUnsubscriber(graphServiceSupervisor), ServiceChangedHandlerFactory.Instance);
    }
  }
}
