/*
 * Chains compiled F# async continuations that take a WorkspaceDiscoveryAgent through one discovery
 * run. Given a span, TriggerModuleDiscoveryCompletedStep raises ModuleDiscoveryCompleted, and
 * StartDiscoveryStep then builds two shared lazies and runs the resolution stages inside a
 * try-with. On success the stages run in a fixed order, the used modules are resolved and
 * summarised, the causal chain is debugged, the agent is set to Stopped and
 * ModuleResolutionCompleted is raised before CompleteProcessingStep continues. On failure the span
 * records the exception and an ExceptionHandler span wraps several steps: logging, a guarded
 * causal-chain dump, the Stopped state, the same completion event and faulting the agent's
 * completion.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Workspace;

namespace ModuleResolution;

internal static partial class WorkspaceDiscoveryClosures
{
	[Serializable]
	internal sealed partial class ProcessDependenciesBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;
		public FSharpAsync<Unit> computation;

		/// <summary>
		/// Waits for the ModuleResolutionCompleted trigger raised in CompleteDiscoveryStep, then
		/// hands the same span to CompleteProcessingStep.
		/// </summary>
		public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
		{
			return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new CompleteProcessingStep(@this, handleProcessDependenciesSpan));
		}
	}

	[Serializable]
	internal sealed partial class CompleteDiscoveryStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;
		public Lazy<Unit> createCausalChain;
		public Lazy<Unit> determineUsedDiscoveries;

		public override FSharpAsync<Unit> Invoke(Unit unit)
		{
			// Used modules are resolved before the summary is reported. The two lazies are forced
			// before debugCausalChain is called, in the same order DebugCausalChainStep uses on
			// the error path.
			ResolveUsedModules(@this, null);
			ReportResolutionSummary(@this, null);
			_ = createCausalChain.Value;
			_ = determineUsedDiscoveries.Value;
			@this.debugCausalChain();
			// The state becomes Stopped before ModuleResolutionCompleted is raised, so that
			// event's trigger runs with the agent already stopped.
			@this.updateState(WorkspaceDiscoveryAgentState.Stopped);
			FSharpAsync<Unit> resolutionCompleted = @this.onDiscovery.TriggerAsync(WorkspaceDiscovery.ModuleResolutionCompleted, null);
			// The trigger's async is bound in ProcessDependenciesBindStep, and
			// CompleteProcessingStep runs only after it completes.
			return AsyncPrimitives.MakeAsync<Unit>(new ProcessDependenciesBindStep(@this, handleProcessDependenciesSpan, resolutionCompleted));
		}
	}

	[Serializable]
	internal sealed partial class CompleteDiscoveryBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;
		public Lazy<Unit> createCausalChain;
		public Lazy<Unit> determineUsedDiscoveries;
		public FSharpAsync<Unit> computation;

		/// <summary>
		/// Waits for ResolveRequiredModulesAsync to finish before CompleteDiscoveryStep does the
		/// finishing work.
		/// </summary>
		public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
		{
			return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new CompleteDiscoveryStep(@this, handleProcessDependenciesSpan, createCausalChain, determineUsedDiscoveries));
		}
	}

	[Serializable]
	internal sealed partial class ProcessDependenciesStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;
		public Lazy<Unit> createCausalChain;
		public Lazy<Unit> determineUsedDiscoveries;

		public override FSharpAsync<Unit> Invoke(Unit unit)
		{
			// The synchronous stages run in a fixed order: solution, project file, module,
			// package. AfterResolutionStage follows the project-file, module and package stages,
			// so it runs three times and never between solution and project-file resolution.
			ResolveSolutionDependencies(@this, null);
			ResolveProjectFileDependencies(@this, null);
			AfterResolutionStage(@this, null);
			ResolveModuleDependencies(@this, null);
			AfterResolutionStage(@this, null);
			ResolvePackageDependencies(@this, null);
			AfterResolutionStage(@this, null);
			// Required-module resolution is the only asynchronous stage. An exception from any
			// stage here reaches ExceptionHandlerStep through the try-with in
			// ExceptionTryWithStep.
			FSharpAsync<Unit> requiredModules = ResolveRequiredModulesAsync(@this, null);
			return AsyncPrimitives.MakeAsync<Unit>(new CompleteDiscoveryBindStep(@this, handleProcessDependenciesSpan, createCausalChain, determineUsedDiscoveries, requiredModules));
		}
	}

	[Serializable]
	internal sealed partial class DebugCausalChainStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Lazy<Unit> createCausalChain;
		public Lazy<Unit> determineUsedDiscoveries;

		public override FSharpAsync<Unit> Invoke(Unit unit)
		{
			// Forces the same lazies as the success path, so work already done there is not
			// recomputed before debugCausalChain is called.
			_ = createCausalChain.Value;
			_ = determineUsedDiscoveries.Value;
			@this.debugCausalChain();
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
		}
	}

	[Serializable]
	internal sealed partial class DiscoveryErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity exceptionHandlerSpan;

		/// <summary>
		/// Returning Some marks the exception as handled. A failure while dumping the causal chain
		/// is therefore logged and swallowed, and the error path goes on to StopAfterExceptionStep.
		/// </summary>
		public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
		{
			exceptionHandlerSpan.SetException(ex);
			@this.Options.Logger.LogError(ex, "Internal error during discovery error handling.", Array.Empty<object>());
			return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
		}
	}

	[Serializable]
	internal sealed partial class ErrorHandlingTryWithStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity exceptionHandlerSpan;
		public FSharpAsync<Unit> computation;

		/// <summary>
		/// Guards only the causal-chain dump and sends its errors to DiscoveryErrorHandler along
		/// with the ExceptionHandler span.
		/// </summary>
		public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
		{
			return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new DiscoveryErrorHandler(@this, exceptionHandlerSpan));
		}
	}

	[Serializable]
	internal sealed partial class SetCompletionExceptionStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Exception ex;

		public override FSharpAsync<Unit> Invoke(Unit unit)
		{
			// Faults the agent's completion with the original resolution exception, not one from
			// the dump. This runs only after ModuleResolutionCompleted has been raised, and the
			// cancelCts lazy is forced afterwards.
			@this.completion.SetException(ex);
			_ = @this.cancelCts.Value;
			return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
		}
	}

	[Serializable]
	internal sealed partial class ExceptionBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
	{
		public WorkspaceDiscoveryAgent @this;
		public Exception ex;
		public FSharpAsync<Unit> computation;

		public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
		{
			return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new SetCompletionExceptionStep(@this, ex));
		}
	}

	[Serializable]
	internal sealed partial class StopAfterExceptionStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Exception ex;

		public override FSharpAsync<Unit> Invoke(Unit unit)
		{
			// Mirrors the end of the success path: first Stopped, then ModuleResolutionCompleted.
			// ExceptionBindStep faults the completion only once that trigger has finished.
			@this.updateState(WorkspaceDiscoveryAgentState.Stopped);
			FSharpAsync<Unit> resolutionCompleted = @this.onDiscovery.TriggerAsync(WorkspaceDiscovery.ModuleResolutionCompleted, null);
			return AsyncPrimitives.MakeAsync<Unit>(new ExceptionBindStep(@this, ex, resolutionCompleted));
		}
	}

	/// <summary>
	/// A continuation that ignores its unit input and yields a prebuilt async, so that a fixed
	/// computation can be bound after another one.
	/// </summary>
	[Serializable]
	internal sealed class ReturnComputationStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		public FSharpAsync<Unit> computation2;

		internal ReturnComputationStep(FSharpAsync<Unit> computation2)
		{
			this.computation2 = computation2;
		}

		public override FSharpAsync<Unit> Invoke(Unit unit)
		{
			return computation2;
		}
	}

	/// <summary>
	/// Runs computation1 and then the async that part2 returns, which is one async expression
	/// followed by another.
	/// </summary>
	[Serializable]
	internal sealed class SequenceAfterStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
	{
		public FSharpAsync<Unit> computation1;
		public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

		internal SequenceAfterStep(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
		{
			this.computation1 = computation1;
			this.part2 = part2;
		}

		public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
		{
			return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
		}
	}

	[Serializable]
	internal sealed partial class ResolutionErrorActivityStep : FSharpFunc<Activity, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Lazy<Unit> createCausalChain;
		public Lazy<Unit> determineUsedDiscoveries;
		public Exception ex;

		public override FSharpAsync<Unit> Invoke(Activity exceptionHandlerSpan)
		{
			// The resolution error is logged first, so it is recorded even if the causal-chain
			// dump below fails.
			@this.Options.Logger.LogError(ex, "{agent:l} resolution error.", new object[] { @this.agentDescriptor });
			FSharpAsync<Unit> causalChain = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DebugCausalChainStep(@this, createCausalChain, determineUsedDiscoveries));
			// The dump gets its own try-with so that a failure there cannot prevent the agent from
			// being stopped and its completion faulted.
			FSharpAsync<Unit> guardedCausalChain = AsyncPrimitives.MakeAsync<Unit>(new ErrorHandlingTryWithStep(@this, exceptionHandlerSpan, causalChain));
			FSharpAsync<Unit> stopAfterException = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new StopAfterExceptionStep(@this, ex));
			FSharpFunc<Unit, FSharpAsync<Unit>> continuation = new ReturnComputationStep(stopAfterException);
			// Sequence: the guarded dump runs first, then StopAfterExceptionStep.
			return AsyncPrimitives.MakeAsync<Unit>(new SequenceAfterStep(guardedCausalChain, continuation));
		}
	}

	[Serializable]
	internal sealed partial class ExceptionHandlerStep : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;
		public Lazy<Unit> createCausalChain;
		public Lazy<Unit> determineUsedDiscoveries;

		public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
		{
			// Marks the outer span as failed, then opens a separate ExceptionHandler span. Using
			// disposes that span when the handler async finishes or throws.
			handleProcessDependenciesSpan.SetException(ex);
			Activity exceptionHandlerSpan = WorkspaceDiscoveryAgent.trace.Info("ExceptionHandler");
			// Always returning Some means this try-with treats every exception as handled. The
			// failure is then reported through the agent's completion instead of propagating from
			// this async.
			return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(exceptionHandlerSpan, new ResolutionErrorActivityStep(@this, createCausalChain, determineUsedDiscoveries, ex)));
		}
	}

	[Serializable]
	internal sealed partial class ExceptionTryWithStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;
		public Lazy<Unit> createCausalChain;
		public Lazy<Unit> determineUsedDiscoveries;
		public FSharpAsync<Unit> computation;

		public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
		{
			// Covers the whole success chain, including the finishing steps bound after
			// ProcessDependenciesStep, because they are continuations of the delayed computation.
			return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ExceptionHandlerStep(@this, handleProcessDependenciesSpan, createCausalChain, determineUsedDiscoveries));
		}
	}

	[Serializable]
	internal sealed partial class StartDiscoveryStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;

		public override FSharpAsync<Unit> Invoke(Unit unit)
		{
			// These lazies are shared by the success path and the error path. Lazy ensures the
			// causal-chain and used-discovery work runs at most once, even when both paths force
			// it.
			Lazy<Unit> createCausalChain = LazyExtensions.Create<Unit>(new CreateCausalChainThunk(@this));
			Lazy<Unit> determineUsedDiscoveries = LazyExtensions.Create<Unit>(new DetermineUsedDiscoveriesThunk(@this));
			// Delay holds back the stage calls until the try-with runs this computation, so
			// exceptions thrown synchronously by the stages are caught.
			FSharpAsync<Unit> processDependencies = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ProcessDependenciesStep(@this, handleProcessDependenciesSpan, createCausalChain, determineUsedDiscoveries));
			return AsyncPrimitives.MakeAsync<Unit>(new ExceptionTryWithStep(@this, handleProcessDependenciesSpan, createCausalChain, determineUsedDiscoveries, processDependencies));
		}
	}

	[Serializable]
	internal sealed partial class ModuleDiscoveryBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
	{
		public WorkspaceDiscoveryAgent @this;
		public Activity handleProcessDependenciesSpan;
		public FSharpAsync<Unit> computation;

		public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
		{
			// Resolution starts only after the ModuleDiscoveryCompleted trigger has completed.
			return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new StartDiscoveryStep(@this, handleProcessDependenciesSpan));
		}
	}

	[Serializable]
	internal sealed partial class TriggerModuleDiscoveryCompletedStep : FSharpFunc<Activity, FSharpAsync<Unit>>
	{
		public WorkspaceDiscoveryAgent @this;

		/// <summary>
		/// Receives the span that every later step carries for recording exceptions, raises
		/// ModuleDiscoveryCompleted and chains StartDiscoveryStep after it.
		/// </summary>
		public override FSharpAsync<Unit> Invoke(Activity handleProcessDependenciesSpan)
		{
			FSharpAsync<Unit> discoveryCompleted = @this.onDiscovery.TriggerAsync(WorkspaceDiscovery.ModuleDiscoveryCompleted, null);
			return AsyncPrimitives.MakeAsync<Unit>(new ModuleDiscoveryBindStep(@this, handleProcessDependenciesSpan, discoveryCompleted));
		}
	}

	[Serializable]
	internal sealed partial class AgentMessageStep : FSharpFunc<Unit, FSharpAsync<Unit>>
	{
		/// <summary>
		/// Holds the agent and one WorkspaceDiscoveryAgentMessage for a unit-to-async continuation.
		/// </summary>
		public WorkspaceDiscoveryAgent @this;
		public WorkspaceDiscoveryAgentMessage msg;
	}
}
