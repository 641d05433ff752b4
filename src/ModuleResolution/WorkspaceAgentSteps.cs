/*
 * Runs the async steps of a workspace agent that keeps one module agent for each resolved required
 * module and combines their files, progress and file counts. On start it reads the required
 * modules from the discovery agent and creates a source, package or package-cache module agent for
 * each one. It subscribes to that agent's file updates, starts it, and launches a background watch
 * that reports the agent's file tally and completion back to the workspace agent as messages. The
 * message handler checks the agent's state first, then folds files into lists and lookup maps,
 * sums tallies, advances progress and settles the scanningCompletion, fileTally and completion
 * tasks. Completing stops all module agents in parallel, and all shared state lives in fields of
 * the captured WorkspaceAgent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace ModuleResolution
{
	internal static partial class WorkspaceAgentSteps
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int StaticInitState;
		/// <summary>
		/// Returns a delayed workflow that, when run, announces a newly started module agent
		/// through newModule and then launches the background watch of its tally and completion.
		/// Nothing happens when this is called, only when the result runs, because the body sits
		/// inside Delay. Each of the three registration chains runs it after the new agent's
		/// StartAsync has finished.
		/// </summary>
		internal static FSharpAsync<Unit> TriggerModuleAsync(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.NotifyNewModuleAsync(@this, agent));
		}
		/// <summary>
		/// Builds the WorkspaceAgent's shared trace, from which every span below is opened: the
		/// HandleMessage spans, StartAsync, CompleteAsync and completeDependentModules. It then
		/// sets the flag that the static-init guards test.
		/// </summary>
		static WorkspaceAgentSteps()
		{
			// The trace must be assigned before `StaticInitState`, because the guards elsewhere check
			// `StaticInitState` to detect use before static initialization.
			global::Vallavan.Workspace.WorkspaceAgent.trace = new global::Vallavan.Basis.Trace<global::Vallavan.Workspace.WorkspaceAgent>(global::Vallavan.Basis.PrismActivitySources.activitySource);
			global::Vallavan.Workspace.WorkspaceAgent.StaticInitState = 1;
		}
		[Serializable]
		internal sealed partial class LogModuleAgentStopped : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Last step of stopping one module agent. It is reached only when that agent's
			/// CompleteAsync finished without throwing, and it logs at Debug with the workspace
			/// agent's descriptor and the module agent's descriptor.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.@this.workspaceOptions.logSink.Debug<string, string>("{agent:l} stopped module agent {moduleAgent}.", this.@this.agentDescriptor, agent.Descriptor);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class BindStopModuleAgentLog : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Runs the agent's CompleteAsync workflow and, on success, continues into
			/// LogModuleAgentStopped. An exception skips the log and goes to the TryWith set up by
			/// StopModuleAgentTry.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.LogModuleAgentStopped(this.@this, agent));
			}
		}
		[Serializable]
		internal sealed partial class CompleteModuleAgent : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Calls CompleteAsync only when this delayed step runs, inside the TryWith of
			/// StopModuleAgentTry. So a failure while stopping this agent is handled by
			/// LogModuleAgentStopFailure instead of escaping while the parallel batch is being
			/// built.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> a = agent.CompleteAsync();
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindStopModuleAgentLog(this.@this, agent, a));
			}
		}
		[Serializable]
		internal sealed partial class LogModuleAgentStopFailure : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Failure filter for stopping one agent. It logs the exception with both descriptors
			/// and returns Some(Zero), which marks the failure as handled. As a result one agent
			/// that fails to stop does not fail the Parallel batch, and the other agents are still
			/// stopped.
			/// </summary>
			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
			{
				global::Vallavan.Basis.ILoggerExtensions.LogException(this.@this.workspaceOptions.logSink, ex, "{agent:l} could not stop module agent {moduleAgent}.", new object[]
				{
					this.@this.agentDescriptor,
					agent.Descriptor
				});
				return FSharpOption<FSharpAsync<Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
			}
		}
		[Serializable]
		internal sealed partial class StopModuleAgentTry : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Runs the delayed CompleteModuleAgent step under TryWith, with
			/// LogModuleAgentStopFailure deciding what happens to any exception.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Unit>(ctxt, computation, new WorkspaceAgentSteps.LogModuleAgentStopFailure(this.@this, agent));
			}
		}
		[Serializable]
		internal sealed partial class StopModuleAgent : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Builds the stop workflow for one agent: complete it, then log. Any exception in
			/// either step is logged and swallowed, so this workflow always finishes with unit
			/// unless the filter itself throws.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> a = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.CompleteModuleAgent(this.@this, agent));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.StopModuleAgentTry(this.@this, agent, a));
			}
		}
		[Serializable]
		internal sealed partial class StopModuleAgentFor : FSharpFunc<global::Vallavan.Workspace.IWorkspaceModuleAgent, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Mapping function used by StopAllModuleAgents. It only builds a delayed workflow per
			/// agent, so no agent is stopped until Parallel actually runs the mapped sequence.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
			{
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.StopModuleAgent(this.@this, agent));
			}
		}
		/// <summary>
		/// Reusable continuation that completes the activation with unit; F# represents unit as
		/// null. Together with ReturnUnitAsync and BindUnitAsync it expresses "run a computation,
		/// then return ()". The other Return/Bind triples below do the same for the other chains.
		/// </summary>
		[Serializable]
		internal sealed class ReturnUnitContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnUnitContinuation()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnUnitContinuation Instance = new WorkspaceAgentSteps.ReturnUnitContinuation();
		}
		/// <summary>
		/// Wraps ReturnUnitContinuation as a workflow so that it can serve as the continuation of a
		/// Bind. It holds no state, so one shared Instance is enough.
		/// </summary>
		[Serializable]
		internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnUnitAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnUnitContinuation.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnUnitAsync Instance = new WorkspaceAgentSteps.ReturnUnitAsync();
		}
		/// <summary>
		/// Runs the stored computation and then returns unit. It is used after the Parallel stop
		/// batch, whose Unit[] result Ignore has already discarded.
		/// </summary>
		[Serializable]
		internal sealed class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindUnitAsync(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnUnitAsync.Instance);
			}
		}
		[Serializable]
		internal sealed partial class StopAllModuleAgents : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Body of the completeDependentModules span. It logs at Information, then stops every
			/// module agent concurrently, and finishes once each stop has succeeded or had its
			/// failure logged.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				this.@this.workspaceOptions.logSink.Information<string>("{agent:l} stopping module agents.", this.@this.agentDescriptor);
				// ToList copies the current agents when this step runs, so the batch covers
				// exactly the agents registered up to then. With no agents, Parallel gets an empty
				// sequence and the step completes at once.
				FSharpList<global::Vallavan.Workspace.IWorkspaceModuleAgent> a = SeqModule.ToList<global::Vallavan.Workspace.IWorkspaceModuleAgent>(this.@this.moduleAgents.Values);
				FSharpFunc<global::Vallavan.Workspace.IWorkspaceModuleAgent, FSharpAsync<Unit>> c = new WorkspaceAgentSteps.StopModuleAgentFor(this.@this);
				IEnumerable<FSharpAsync<Unit>> stops = SeqModule.Map<global::Vallavan.Workspace.IWorkspaceModuleAgent, FSharpAsync<Unit>>(c, a);
				// A null degree of parallelism sets no limit, so all stops are started together.
				// Ignore then drops the Unit[] of per-agent results.
				FSharpAsync<Unit> d = FSharpAsync.Ignore<Unit[]>(FSharpAsync.Parallel<Unit>(stops, null));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindUnitAsync(d));
			}
		}
		[Serializable]
		internal sealed partial class CompleteDependentModulesScope : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Opens an Info span named completeDependentModules and, through Using, keeps it open
			/// until every module agent has been stopped. Using disposes the span whether the body
			/// succeeds or throws.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				// Throws if the static constructor has not yet set WorkspaceAgent.trace. The same
				// check comes before every use of the trace in this class.
				if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
				{
					LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
				}
				Activity a = global::Vallavan.Workspace.WorkspaceAgent.trace.Info("completeDependentModules");
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(a, new WorkspaceAgentSteps.StopAllModuleAgents(this.@this));
			}
		}
		[Serializable]
		internal sealed partial class LogModuleAgentCompleted : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Reached only when the module agent's Completion task finished successfully. It logs
			/// the agent's path name, not its descriptor, at Debug level.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				global::Vallavan.FileSystem.FilePath path = agent.Path;
				this.@this.workspaceOptions.logSink.Debug<string, string>("{agent:l} observed successful completion of module agent {moduleAgent}.", this.@this.agentDescriptor, path.Name);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class LogModuleAgentCompletedBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Awaits the module agent's Completion task and then logs. A faulted or cancelled task
			/// skips the log and raises into the TryWith set up by ObserveModuleCompletionTry.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.LogModuleAgentCompleted(this.@this, agent));
			}
		}
		[Serializable]
		internal sealed partial class PostFileTallyCompleted : FSharpFunc<uint, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Receives the module's file tally and forwards it as a FileTallyCompleted message,
			/// which AggregateFileTally adds into the workspace total. The message is posted before
			/// Completion is awaited, so the tally is counted even while the module agent is still
			/// running.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(uint tally)
			{
				this.@this.Post(global::Vallavan.Workspace.WorkspaceAgentMessage.NewFileTallyCompleted(tally), null);
				// AwaitTask turns the Completion task into a workflow. If the task faults, the
				// exception goes to ObserveModuleCompletionFault.
				FSharpAsync<Unit> a = FSharpAsync.AwaitTask<Unit>(agent.Completion);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.LogModuleAgentCompletedBind(this.@this, agent, a));
			}
		}
		[Serializable]
		internal sealed partial class AwaitFileTallyBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<uint> computation;
			/// <summary>
			/// Awaits the tally workflow and passes its uint result to PostFileTallyCompleted.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, uint>(ctxt, computation, new WorkspaceAgentSteps.PostFileTallyCompleted(this.@this, agent));
			}
		}
		[Serializable]
		internal sealed partial class AwaitFileTally : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// First step of the background watch: waits for the module agent's FileTally task. If
			/// that task faults, no FileTallyCompleted is posted for this agent and control passes
			/// to ObserveModuleCompletionFault.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<uint> a = FSharpAsync.AwaitTask<uint>(agent.FileTally);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.AwaitFileTallyBind(this.@this, agent, a));
			}
		}
		[Serializable]
		internal sealed partial class ObserveModuleCompletionFault : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Filter for failures while waiting on a module's tally or completion. A cancellation
			/// is rethrown, which ends the watch without posting ModuleCompletion. Any other
			/// exception is logged with the module's path name and handled, and the watch then goes
			/// on to post ModuleCompletion.
			/// </summary>
			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
			{
				FSharpAsync<Unit> result;
				if (global::Vallavan.Basis.ExceptionExtensions.isCancel(ex))
				{
					// ExceptionDispatchInfo rethrows with the original stack trace. Throw never
					// returns, so the null assignment after it is never reached.
					ExceptionDispatchInfo.Capture(ex).Throw();
					result = null;
				}
				else
				{
					global::Vallavan.FileSystem.FilePath path = agent.Path;
					global::Vallavan.Basis.ILoggerExtensions.LogException(this.@this.workspaceOptions.logSink, ex, "{agent:l} observed exceptional completion of module agent {moduleAgent}.", new object[]
					{
						this.@this.agentDescriptor,
						path.Name
					});
					result = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				return FSharpOption<FSharpAsync<Unit>>.Some(result);
			}
		}
		[Serializable]
		internal sealed partial class ObserveModuleCompletionTry : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Guards the tally-and-completion wait so that a non-cancellation failure of the
			/// module is logged rather than failing the background child workflow.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Unit>(ctxt, computation, new WorkspaceAgentSteps.ObserveModuleCompletionFault(this.@this, agent));
			}
		}
		[Serializable]
		internal sealed partial class PostModuleCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Posts ModuleCompletion for this agent. The workspace agent's handler then advances
			/// progress by one step, and that is how module completions are counted.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.@this.Post(global::Vallavan.Workspace.WorkspaceAgentMessage.NewModuleCompletion(agent), null);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class PostModuleCompletionBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Waits on the workspace agent's UntilNextAsync before posting, so the completion
			/// message is queued only after that wait returns.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.PostModuleCompletion(this.@this, agent));
			}
		}
		[Serializable]
		internal sealed partial class AwaitNextModuleCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Second part of the watch. It runs after the first part either succeeded or had its
			/// failure logged, and not after a rethrown cancellation.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> a = this.@this.UntilNextAsync();
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.PostModuleCompletionBind(this.@this, agent, a));
			}
		}
		/// <summary>
		/// Ignores the unit from the first workflow and returns the second workflow, which was
		/// built in advance. With SequenceAsync it expresses "run A, then B".
		/// ContinueWithComputation, ContinueWithDeferred, ContinueWithTrigger and
		/// ContinueWithPublished below do the same for their own chains.
		/// </summary>
		[Serializable]
		internal sealed class ContinueWithSecond : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation2;
			[DebuggerNonUserCode]
			internal ContinueWithSecond(FSharpAsync<Unit> computation2)
			{
				this.computation2 = computation2;
			}
			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return computation2;
			}
		}
		/// <summary>
		/// Binds the first workflow to the stored continuation. If the first workflow throws, the
		/// second is never run and the exception propagates.
		/// </summary>
		[Serializable]
		internal sealed class SequenceAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
			[DebuggerNonUserCode]
			internal SequenceAsync(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
			}
		}
		[Serializable]
		internal sealed partial class CompleteDependentModulesAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Assembles the background watch for one module agent in two parts. The first part
			/// waits for the tally, posts it, awaits Completion and logs, all under the fault
			/// filter. The second part waits on UntilNextAsync and then posts ModuleCompletion.
			/// Because the filter swallows non-cancellation failures, a failing module still
			/// produces its ModuleCompletion message, so workspace progress keeps advancing.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> a = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.AwaitFileTally(this.@this, agent));
				FSharpAsync<Unit> a2 = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.ObserveModuleCompletionTry(this.@this, agent, a));
				FSharpAsync<Unit> a3 = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.AwaitNextModuleCompletion(this.@this, agent));
				FSharpFunc<Unit, FSharpAsync<Unit>> part = new WorkspaceAgentSteps.ContinueWithSecond(a3);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.SequenceAsync(a2, part));
			}
		}
		/// <summary>
		/// Continuation for StartChild. It receives the workflow that would await the child and
		/// drops it, returning unit, so the caller never waits for the child to finish.
		/// </summary>
		[Serializable]
		internal sealed class DiscardAsync : FSharpFunc<FSharpAsync<Unit>, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal DiscardAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(FSharpAsync<Unit> _)
			{
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
			internal static readonly WorkspaceAgentSteps.DiscardAsync Instance = new WorkspaceAgentSteps.DiscardAsync();
		}
		/// <summary>
		/// Runs StartChild, which starts the child, then continues with DiscardAsync. The result
		/// starts the child without awaiting it, while the child still shares the parent's
		/// cancellation token.
		/// </summary>
		[Serializable]
		internal sealed class FlattenAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<FSharpAsync<Unit>> computation;
			[DebuggerNonUserCode]
			internal FlattenAsync(FSharpAsync<FSharpAsync<Unit>> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, FSharpAsync<Unit>>(ctxt, computation, WorkspaceAgentSteps.DiscardAsync.Instance);
			}
		}
		[Serializable]
		internal sealed partial class StartCompleteDependentModules : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Launches the per-module watch as a child with no timeout (null). TriggerModuleAsync
			/// therefore finishes as soon as the child has started, not when the module completes.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> a = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.CompleteDependentModulesAsync(this.@this, agent));
				FSharpAsync<FSharpAsync<Unit>> a2 = FSharpAsync.StartChild<Unit>(a, null);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.FlattenAsync(a2));
			}
		}
		[Serializable]
		internal sealed partial class StartCompleteDependentModulesBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Runs newModule's FlushAsync first and starts the watch afterwards, so the watch
			/// begins only once that flush has returned.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.StartCompleteDependentModules(this.@this, agent));
			}
		}
		[Serializable]
		internal sealed partial class NotifyNewModuleAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent agent;
			/// <summary>
			/// Triggers newModule with the agent, then waits for its flush before launching the
			/// watch.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				this.@this.newModule.Trigger(agent, null);
				FSharpAsync<Unit> a = this.@this.newModule.FlushAsync;
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.StartCompleteDependentModulesBind(this.@this, agent, a));
			}
		}
		[Serializable]
		internal sealed partial class PostFileUpdated : FSharpFunc<global::Vallavan.Workspace.WorkspaceFile, Unit>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Handler subscribed to a source module agent's FileUpdated event. Every file is
			/// forwarded to the workspace agent as a FileUpdated message, so HandleFileUpdated
			/// processes it in queue order with the other messages.
			/// </summary>
			public override Unit Invoke(global::Vallavan.Workspace.WorkspaceFile @file)
			{
				this.@this.Post(global::Vallavan.Workspace.WorkspaceAgentMessage.NewFileUpdated(@file), null);
				return null;
			}
		}
		/// <summary>
		/// Same "complete with unit" continuation as ReturnUnitContinuation, used at the end of the
		/// source-agent chain together with ReturnSuccessAsync and BindSuccessAsync.
		/// </summary>
		[Serializable]
		internal sealed class ReturnSuccessContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessContinuation()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessContinuation Instance = new WorkspaceAgentSteps.ReturnSuccessContinuation();
		}
		[Serializable]
		internal sealed class ReturnSuccessAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnSuccessContinuation.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessAsync Instance = new WorkspaceAgentSteps.ReturnSuccessAsync();
		}
		/// <summary>
		/// Runs TriggerModuleAsync and then returns unit. That workflow only starts the watch as a
		/// child, so this does not wait for the module to complete.
		/// </summary>
		[Serializable]
		internal sealed class BindSuccessAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindSuccessAsync(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnSuccessAsync.Instance);
			}
		}
		[Serializable]
		internal sealed partial class DeliverNewModule : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			/// <summary>
			/// Runs after the source agent's StartAsync has succeeded, and announces the agent and
			/// launches its watch. If StartAsync throws, this step is skipped and the exception
			/// leaves the resolve loop for HandleStartError.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> a = WorkspaceAgentSteps.TriggerModuleAsync(this.@this, newAgent);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindSuccessAsync(a));
			}
		}
		[Serializable]
		internal sealed partial class DeliverNewModuleBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Awaits the source agent's StartAsync and then delivers the agent.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.DeliverNewModule(this.@this, newAgent));
			}
		}
		[Serializable]
		internal sealed partial class StartNewModuleAgent : FSharpFunc<IDisposable, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			/// <summary>
			/// Receives the FileUpdated subscription once SubscribeAsync has finished, so
			/// StartAsync is called only after the handler is attached and the first files the
			/// agent reports already have a subscriber. The returned IDisposable is not kept by
			/// this step.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(IDisposable _)
			{
				FSharpAsync<Unit> a = newAgent.StartAsync();
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.DeliverNewModuleBind(this.@this, newAgent, a));
			}
		}
		[Serializable]
		internal sealed partial class StartNewModuleAgentBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<IDisposable> computation;
			/// <summary>
			/// Awaits the subscription workflow built in the source branch of
			/// ResolveRequiredModule, then starts the agent.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, IDisposable>(ctxt, computation, new WorkspaceAgentSteps.StartNewModuleAgent(this.@this, newAgent));
			}
		}
		[Serializable]
		internal sealed partial class PostFileUpdatedHandler : FSharpFunc<global::Vallavan.Workspace.WorkspaceFile, Unit>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Same forwarding as PostFileUpdated, here subscribed to package module agents.
			/// </summary>
			public override Unit Invoke(global::Vallavan.Workspace.WorkspaceFile @file)
			{
				this.@this.Post(global::Vallavan.Workspace.WorkspaceAgentMessage.NewFileUpdated(@file), null);
				return null;
			}
		}
		/// <summary>
		/// "Complete with unit" continuation for the package-agent chain, used with
		/// ReturnUnitAsyncStep and BindReturnUnitStep.
		/// </summary>
		[Serializable]
		internal sealed class ReturnSuccessFlow : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessFlow()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessFlow Instance = new WorkspaceAgentSteps.ReturnSuccessFlow();
		}
		[Serializable]
		internal sealed class ReturnUnitAsyncStep : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnUnitAsyncStep()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnSuccessFlow.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnUnitAsyncStep Instance = new WorkspaceAgentSteps.ReturnUnitAsyncStep();
		}
		[Serializable]
		internal sealed class BindReturnUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindReturnUnitStep(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			/// <summary>
			/// Runs TriggerModuleAsync for the package agent and then returns unit without waiting
			/// for the module to complete.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnUnitAsyncStep.Instance);
			}
		}
		[Serializable]
		internal sealed partial class AddModuleAgentStep : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			/// <summary>
			/// Package-agent counterpart of DeliverNewModule. It runs only after StartAsync has
			/// succeeded and announces the agent.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> a = WorkspaceAgentSteps.TriggerModuleAsync(this.@this, newAgent);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindReturnUnitStep(a));
			}
		}
		[Serializable]
		internal sealed partial class AddModuleAgentBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Awaits the package agent's StartAsync, then announces the agent.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.AddModuleAgentStep(this.@this, newAgent));
			}
		}
		[Serializable]
		internal sealed partial class StartModuleAgentStep : FSharpFunc<IDisposable, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			/// <summary>
			/// Starts the package agent once its FileUpdated subscription exists; the subscription
			/// handle is not kept here.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(IDisposable _)
			{
				FSharpAsync<Unit> a = newAgent.StartAsync();
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.AddModuleAgentBind(this.@this, newAgent, a));
			}
		}
		[Serializable]
		internal sealed partial class StartModuleAgentBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<IDisposable> computation;
			/// <summary>
			/// Awaits the package agent's subscription workflow, then continues into the start
			/// step.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, IDisposable>(ctxt, computation, new WorkspaceAgentSteps.StartModuleAgentStep(this.@this, newAgent));
			}
		}
		[Serializable]
		internal sealed partial class PostFileUpdatedForward : FSharpFunc<global::Vallavan.Workspace.WorkspaceFile, Unit>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Same forwarding as PostFileUpdated, here subscribed to package-cache module agents.
			/// </summary>
			public override Unit Invoke(global::Vallavan.Workspace.WorkspaceFile @file)
			{
				this.@this.Post(global::Vallavan.Workspace.WorkspaceAgentMessage.NewFileUpdated(@file), null);
				return null;
			}
		}
		/// <summary>
		/// "Complete with unit" continuation for the package-cache chain, used with
		/// ReturnUnitSuccessAsync and BindReturnUnitSuccess.
		/// </summary>
		[Serializable]
		internal sealed class ReturnUnitSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnUnitSuccess()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnUnitSuccess Instance = new WorkspaceAgentSteps.ReturnUnitSuccess();
		}
		[Serializable]
		internal sealed class ReturnUnitSuccessAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnUnitSuccessAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnUnitSuccess.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnUnitSuccessAsync Instance = new WorkspaceAgentSteps.ReturnUnitSuccessAsync();
		}
		[Serializable]
		internal sealed class BindReturnUnitSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindReturnUnitSuccess(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnUnitSuccessAsync.Instance);
			}
		}
		[Serializable]
		internal sealed partial class AddModuleAgentThen : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			/// <summary>
			/// Package-cache counterpart of DeliverNewModule: announces the cache agent after it
			/// has started.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				FSharpAsync<Unit> a = WorkspaceAgentSteps.TriggerModuleAsync(this.@this, newAgent);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindReturnUnitSuccess(a));
			}
		}
		[Serializable]
		internal sealed partial class AddModuleAgentThenBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.AddModuleAgentThen(this.@this, newAgent));
			}
		}
		[Serializable]
		internal sealed partial class StartAgentThen : FSharpFunc<IDisposable, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			/// <summary>
			/// Starts the cache agent once its FileUpdated subscription exists; the subscription
			/// handle is not kept.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(IDisposable _)
			{
				FSharpAsync<Unit> a = newAgent.StartAsync();
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.AddModuleAgentThenBind(this.@this, newAgent, a));
			}
		}
		[Serializable]
		internal sealed partial class StartAgentThenBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<IDisposable> computation;
			/// <summary>
			/// Awaits the cache agent's subscription workflow, then continues into StartAgentThen.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, IDisposable>(ctxt, computation, new WorkspaceAgentSteps.StartAgentThen(this.@this, newAgent));
			}
		}
		[Serializable]
		internal sealed partial class RegisterPackageCacheModule : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// The required module's status and scope path, both carried from
			/// ResolveRequiredModule, plus the package entry that TryGetPackage returned.
			/// </summary>
			public global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus;
			public global::Vallavan.FileSystem.FilePath scopePath;
			public FSharpOption<global::Vallavan.Workspace.IPackageCacheModuleAgent> cacheModuleAgent;
			/// <summary>
			/// Creates and registers the agent for a module found in the package cache.
			/// cacheModuleAgent is always Some here, because ResolveRequiredModule throws before
			/// building this step when TryGetPackage returns None, so Value is never read from a
			/// missing option.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				global::Vallavan.Workspace.WorkspacePackageCacheModuleAgentOptions options = new global::Vallavan.Workspace.WorkspacePackageCacheModuleAgentOptions(this.@this.workspaceOptions.packageCacheAgent, this.cacheModuleAgent.Value, this.requiredModuleStatus, this.@this.parser, this.@this.workspaceOptions.keepInMemory, this.@this.workspaceOptions.logSink, global::Vallavan.Basis.PrismReactors.Noop);
				global::Vallavan.Workspace.IWorkspaceModuleAgent cacheAgent = new global::Vallavan.Workspace.WorkspacePackageCacheModuleAgent(options);
				// The new agent goes into all three indexes. moduleAgents is keyed by scope path
				// and its count becomes the progress total. modules is the list whose length
				// AggregateFileTally waits for. moduleMap is keyed by agent Id.
				this.@this.moduleAgents[this.scopePath] = cacheAgent;
				this.@this.modules = FSharpList<global::Vallavan.Workspace.IWorkspaceModuleAgent>.Cons(cacheAgent, this.@this.modules);
				this.@this.moduleMap = this.@this.moduleMap.SetItem(cacheAgent.Id, cacheAgent);
				// Subscribe first, then start (StartAgentThenBind), then announce, in the same
				// order as the other two branches.
				FSharpAsync<IDisposable> a = cacheAgent.FileUpdated.SubscribeAsync(new WorkspaceAgentSteps.PostFileUpdatedForward(this.@this));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.StartAgentThenBind(this.@this, cacheAgent, a));
			}
		}
		[Serializable]
		internal sealed class ContinueWithComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation2;
			[DebuggerNonUserCode]
			internal ContinueWithComputation(FSharpAsync<Unit> computation2)
			{
				this.computation2 = computation2;
			}
			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return computation2;
			}
		}
		[Serializable]
		internal sealed class SequenceSteps : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
			[DebuggerNonUserCode]
			internal SequenceSteps(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
			}
		}
		[Serializable]
		internal sealed partial class ResolveRequiredModule : FSharpFunc<KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Loop body for each required module; the agent kind depends on where the module's
			/// definition lives. Package definitions get a package module agent scoped under
			/// packages, and package-cache definitions get an agent over the cache's entry for that
			/// package. Anything else is treated as source and scoped to the definition's folder.
			/// Each branch adds a path-restricted provider to fileProvider, registers the agent,
			/// then subscribes, starts and announces it.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus> requiredModule)
			{
				global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus = requiredModule.Value;
				FSharpValueOption<global::Vallavan.Workspace.ResolvedModule> module = requiredModuleStatus.Module;
				// A module that has no resolution is skipped and gets no agent, so it counts
				// toward neither progress nor file tallies.
				if (module.IsNone)
				{
					return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				global::Vallavan.Workspace.ResolvedModule resolved = module.Item;
				if (resolved.DefinitionFileScopeRef.IsPackage)
				{
					// Example: a definition whose last name is Lib.pkg gives packages/Lib.
					// GetFileNameWithoutExtension drops only the final extension, so a.b.pkg gives
					// packages/a.b.
					global::Vallavan.FileSystem.FilePath packagePath = global::Vallavan.FileSystem.FilePath.New(new string[]
					{
						"packages",
						System.IO.Path.GetFileNameWithoutExtension(resolved.DefinitionPath.LastName)
					});
					FSharpOption<global::Vallavan.Workspace.PackageSignature> signature = resolved.Signature;
					// An F# None option is null, so this test selects the signed case. When a
					// signature is present it is combined with packagePath through
					// AppendToLastName; otherwise packagePath is used unchanged.
					global::Vallavan.FileSystem.FilePath scopePath = signature != null ? signature.Value.AppendToLastName(packagePath) : packagePath;
					// This provider sees only scopePath within the package cache's files. Adding
					// it to fileProvider gives the workspace one such provider for each resolved
					// module.
					global::Vallavan.FileSystem.IFileProvider scopedProvider = new global::Vallavan.FileSystem.PathRestrictedFileProvider(this.@this.workspaceOptions.packageCacheAgent.FileProvider, scopePath);
					this.@this.fileProvider.AddProvider(scopedProvider);
					global::Vallavan.Workspace.WorkspacePackageModuleAgentOptions options = new global::Vallavan.Workspace.WorkspacePackageModuleAgentOptions(this.@this.workspaceOptions.packageCacheAgent, scopePath, requiredModuleStatus, this.@this.workspaceOptions.fileProviderSource, this.@this.parser, this.@this.workspaceOptions.keepInMemory, this.@this.workspaceOptions.logSink, global::Vallavan.Basis.PrismReactors.Noop);
					global::Vallavan.Workspace.IWorkspaceModuleAgent packageAgent = new global::Vallavan.Workspace.WorkspacePackageModuleAgent(options);
					// Registration happens before the agent is started. moduleAgents is keyed by
					// scopePath, while modules and moduleMap (by Id) hold the same agent.
					this.@this.moduleAgents[scopePath] = packageAgent;
					this.@this.modules = FSharpList<global::Vallavan.Workspace.IWorkspaceModuleAgent>.Cons(packageAgent, this.@this.modules);
					this.@this.moduleMap = this.@this.moduleMap.SetItem(packageAgent.Id, packageAgent);
					FSharpAsync<IDisposable> subscription = packageAgent.FileUpdated.SubscribeAsync(new WorkspaceAgentSteps.PostFileUpdatedHandler(this.@this));
					return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.StartModuleAgentBind(this.@this, packageAgent, subscription));
				}
				if (resolved.DefinitionFileScopeRef.IsPackageCache)
				{
					// Unlike the package branch, the cache branch uses the definition's last name
					// as it stands, with no extension stripped, both for the scope path and for
					// the TryGetPackage lookup.
					string packageName = resolved.DefinitionPath.LastName.ToString();
					global::Vallavan.FileSystem.FilePath scopePath = global::Vallavan.FileSystem.FilePath.New(new string[]
					{
						"packages",
						packageName
					});
					global::Vallavan.FileSystem.IFileProvider scopedProvider = new global::Vallavan.FileSystem.PathRestrictedFileProvider(this.@this.workspaceOptions.packageCacheAgent.FileProvider, scopePath);
					this.@this.fileProvider.AddProvider(scopedProvider);
					FSharpOption<global::Vallavan.Workspace.IPackageCacheModuleAgent> cacheModuleAgent = this.@this.workspaceOptions.packageCacheAgent.TryGetPackage(global::Vallavan.FileSystem.FilePath.New(new string[]
					{
						packageName
					}));
					// A None from TryGetPackage arrives as null. The formatted failure throws, so
					// the rest of this branch runs only when the cache has the package, and the
					// exception reaches HandleStartError.
					if (cacheModuleAgent == null)
					{
						PrintfModule.PrintFormatToStringThenFail<Unit, Unit>(new PrintfFormat<Unit, Unit, string, Unit, string>("Could not find package cache module agent for package %s%P()", new object[]
						{
							resolved.DefinitionPath.Name
						}, null));
					}
					// The cache agent is built in a delayed step sequenced after Zero, so its
					// creation and registration happen when the workflow runs rather than while
					// this branch returns.
					FSharpAsync<Unit> firstAsync = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
					FSharpAsync<Unit> secondAsync = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.RegisterPackageCacheModule(this.@this, requiredModuleStatus, scopePath, cacheModuleAgent));
					FSharpFunc<Unit, FSharpAsync<Unit>> part = new WorkspaceAgentSteps.ContinueWithComputation(secondAsync);
					return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.SequenceSteps(firstAsync, part));
				}
				// For source modules, the definition's parent folder is both the restricted scope
				// over the raw file source and the key in moduleAgents.
				global::Vallavan.FileSystem.FilePath sourcePath = resolved.DefinitionPath.Parent;
				global::Vallavan.FileSystem.IFileProvider sourceProvider = new global::Vallavan.FileSystem.PathRestrictedFileProvider(this.@this.workspaceOptions.fileProviderSource, sourcePath);
				this.@this.fileProvider.AddProvider(sourceProvider);
				// Unlike the package branches, the source agent is given the same restricted
				// provider that was just added to fileProvider.
				global::Vallavan.Workspace.WorkspaceSourceModuleAgentOptions sourceOptions = new global::Vallavan.Workspace.WorkspaceSourceModuleAgentOptions(requiredModuleStatus, sourceProvider, sourcePath, this.@this.parser, this.@this.workspaceOptions.keepInMemory, this.@this.workspaceOptions.logSink, global::Vallavan.Basis.PrismReactors.Noop);
				global::Vallavan.Workspace.IWorkspaceModuleAgent sourceAgent = new global::Vallavan.Workspace.WorkspaceSourceModuleAgent(sourceOptions);
				this.@this.moduleAgents[sourcePath] = sourceAgent;
				this.@this.moduleMap = this.@this.moduleMap.SetItem(sourceAgent.Id, sourceAgent);
				this.@this.modules = FSharpList<global::Vallavan.Workspace.IWorkspaceModuleAgent>.Cons(sourceAgent, this.@this.modules);
				// Files reported by the source agent are forwarded through PostFileUpdated; the
				// chain then starts and announces the agent.
				FSharpAsync<IDisposable> sourceSubscription = sourceAgent.FileUpdated.SubscribeAsync(new WorkspaceAgentSteps.PostFileUpdated(this.@this));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.StartNewModuleAgentBind(this.@this, sourceAgent, sourceSubscription));
			}
		}
		[Serializable]
		internal sealed partial class MarkWorkspaceStarted : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Runs after every required module has been resolved and its agent has started. It
			/// fixes the progress total, marks the agent Started and resolves scanningCompletion.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				// Sets the progress total to the number of moduleAgents entries and keeps whatever
				// Index progress already had. Each later ModuleCompletion adds one to Index.
				// Example: three agents registered and no completions yet give 0 of 3.
				this.@this.progress = new global::Vallavan.Basis.ProgressIndex(this.@this.progress.Index, FSharpValueOption<uint>.NewValueSome((uint)this.@this.moduleAgents.Count));
				this.@this.state = global::Vallavan.Workspace.WorkspaceAgentState.Started;
				this.@this.workspaceOptions.logSink.Debug<string>("{agent:l} started.", this.@this.agentDescriptor);
				// scanningCompletion is resolved as soon as all module agents exist and have
				// started; their files may still be arriving.
				this.@this.scanningCompletion.SetResult(null);
				// Logs a summary of the providers added to fileProvider at Verbose level, tagged
				// with the agent descriptor.
				global::Vallavan.FileSystem.IFileProviderExtensions.LogSummary(this.@this.fileProvider, this.@this.workspaceOptions.logSink, Serilog.Events.LogEventLevel.Verbose, FSharpOption<string>.Some(this.@this.agentDescriptor));
				// With no module agents, no module completes or reports its files: the workspace
				// is complete at once, with no files.
				if (this.@this.progress.HasCompleted)
				{
					this.@this.state = global::Vallavan.Workspace.WorkspaceAgentState.Stopped;
					this.@this.fileTally.TrySetResult(0u);
					this.@this.completion.SetResult(null);
				}
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed class ContinueWithDeferred : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation2;
			[DebuggerNonUserCode]
			internal ContinueWithDeferred(FSharpAsync<Unit> computation2)
			{
				this.computation2 = computation2;
			}
			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return computation2;
			}
		}
		[Serializable]
		internal sealed class SequenceDeferred : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
			[DebuggerNonUserCode]
			internal SequenceDeferred(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
			}
		}
		[Serializable]
		internal sealed partial class StartModules : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			/// <summary>
			/// Handles the Start message. The reply is sent before any module is resolved, so the
			/// caller waiting on Start resumes at once. Errors after this point cannot reach that
			/// reply, and HandleStartError reports them through scanningCompletion, fileTally and
			/// completion instead.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				this.reply.Ok(null);
				// The application's own module is removed from the discovery agent's module map,
				// so no agent is created for it. Remove returns a new map and leaves the discovery
				// agent's map as it was.
				FSharpMap<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus> requiredModules = this.@this.workspaceOptions.discoveryAgent.Modules.Remove(global::Vallavan.Workspace.ModuleRef.Application);
				// For walks the map in key order and resolves one module at a time. Each agent is
				// subscribed, started and announced before the next one is created.
				FSharpAsync<Unit> resolveModules = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>>(requiredModules, new WorkspaceAgentSteps.ResolveRequiredModule(this.@this));
				FSharpAsync<Unit> value = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.MarkWorkspaceStarted(this.@this));
				FSharpFunc<Unit, FSharpAsync<Unit>> part = new WorkspaceAgentSteps.ContinueWithDeferred(value);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.SequenceDeferred(resolveModules, part));
			}
		}
		[Serializable]
		internal sealed partial class HandleStartError : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public Activity handleStartSpan;
			/// <summary>
			/// Filter for any failure during module resolution or MarkWorkspaceStarted. It records
			/// the exception on the start span, moves the state to Stopped and faults all three
			/// tasks with the same exception. It returns Some, so the exception does not propagate
			/// past the Start handling.
			/// </summary>
			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
			{
				global::Vallavan.Basis.OTelExtensions.RecordException(this.handleStartSpan, ex);
				this.@this.state = global::Vallavan.Workspace.WorkspaceAgentState.Stopped;
				global::Vallavan.Basis.ILoggerExtensions.LogException(this.@this.workspaceOptions.logSink, ex, "{agent:l} start error.", new object[]
				{
					this.@this.agentDescriptor
				});
				this.@this.scanningCompletion.SetException(ex);
				this.@this.fileTally.TrySetException(ex);
				this.@this.completion.SetException(ex);
				return FSharpOption<FSharpAsync<Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
			}
		}
		[Serializable]
		internal sealed partial class HandleStartErrorTry : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public Activity handleStartSpan;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Runs the delayed StartModules step under TryWith, with HandleStartError as the
			/// filter and the start span passed along to it.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Unit>(ctxt, computation, new WorkspaceAgentSteps.HandleStartError(this.@this, this.handleStartSpan));
			}
		}
		[Serializable]
		internal sealed partial class StartModulesSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			/// <summary>
			/// Keeps the span handed in by Using so that HandleStartError can attach the exception
			/// to it.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity handleStartSpan)
			{
				FSharpAsync<Unit> value = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.StartModules(this.@this, this.reply));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.HandleStartErrorTry(this.@this, handleStartSpan, value));
			}
		}
		[Serializable]
		internal sealed partial class StartAsyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			/// <summary>
			/// Wraps Start handling in a Debug span named HandleMessage.Start. Using closes the
			/// span when the handling finishes or fails.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
				{
					LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
				}
				Activity a = global::Vallavan.Workspace.WorkspaceAgent.trace.Debug("HandleMessage.Start");
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(a, new WorkspaceAgentSteps.StartModulesSpan(this.@this, this.reply));
			}
		}
		/// <summary>
		/// "Complete with unit" continuation for the Start case of the message switch, used with
		/// ReturnSuccessStepAsync and BindReturnSuccessStep.
		/// </summary>
		[Serializable]
		internal sealed class ReturnSuccessStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessStep()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessStep Instance = new WorkspaceAgentSteps.ReturnSuccessStep();
		}
		[Serializable]
		internal sealed class ReturnSuccessStepAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessStepAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnSuccessStep.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessStepAsync Instance = new WorkspaceAgentSteps.ReturnSuccessStepAsync();
		}
		[Serializable]
		internal sealed class BindReturnSuccessStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindReturnSuccessStep(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnSuccessStepAsync.Instance);
			}
		}
		[Serializable]
		internal sealed partial class CompleteStopped : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			/// <summary>
			/// Runs once completeDependentModules has finished. It marks the agent Stopped and only
			/// then replies Ok to the Complete caller, so a caller resuming from the reply already
			/// sees the Stopped state.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.@this.workspaceOptions.logSink.Debug<string>("{agent:l} stopped.", this.@this.agentDescriptor);
				this.@this.state = global::Vallavan.Workspace.WorkspaceAgentState.Stopped;
				this.reply.Ok(null);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class CompleteStoppedBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Runs the stop-all workflow, then CompleteStopped; an exception skips CompleteStopped
			/// and goes to FailReply.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.CompleteStopped(this.@this, this.reply));
			}
		}
		[Serializable]
		internal sealed partial class AwaitCompleteDependentModules : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			/// <summary>
			/// Reads the agent's completeDependentModules workflow from its field when this step
			/// runs, then chains CompleteStopped after it.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> value = this.@this.completeDependentModules;
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.CompleteStoppedBind(this.@this, this.reply, value));
			}
		}
		/// <summary>
		/// Filter for the Complete message. Any failure is passed to the caller through reply.Fail
		/// and then swallowed, so the state is not moved to Stopped on this path.
		/// </summary>
		[Serializable]
		internal sealed class FailReply : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			[DebuggerNonUserCode]
			internal FailReply(global::Vallavan.Basis.Agent.Reply<Unit> reply)
			{
				this.reply = reply;
			}
			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
			{
				this.reply.Fail(x);
				return FSharpOption<FSharpAsync<Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
			}
		}
		/// <summary>
		/// Runs a workflow under TryWith so that any exception is routed to the reply with
		/// FailReply.
		/// </summary>
		[Serializable]
		internal sealed class FailReplyTry : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal FailReplyTry(global::Vallavan.Basis.Agent.Reply<Unit> reply, FSharpAsync<Unit> computation)
			{
				this.reply = reply;
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Unit>(ctxt, computation, new WorkspaceAgentSteps.FailReply(reply));
			}
		}
		[Serializable]
		internal sealed partial class AwaitCompleteDependentModulesSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Basis.Agent.Reply<Unit> reply;
			/// <summary>
			/// Body of the HandleMessage.Complete span: stop every module agent, then reply, with
			/// failures sent to the reply.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				FSharpAsync<Unit> a = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.AwaitCompleteDependentModules(this.@this, this.reply));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.FailReplyTry(this.reply, a));
			}
		}
		[Serializable]
		internal sealed partial class SignalCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Resolves the completion task. AdvanceProgress reaches this step only after
			/// fileUpdated has been flushed.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.@this.completion.SetResult(null);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class SignalCompletionBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Waits for the fileUpdated flush, then continues into SignalCompletion.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.SignalCompletion(this.@this));
			}
		}
		[Serializable]
		internal sealed partial class AdvanceProgress : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Handles one ModuleCompletion: moves progress forward by one and logs the percentage
			/// and counts. When that makes HasCompleted true, the state becomes Stopped,
			/// fileUpdated is flushed, and completion is resolved only after the flush. Example:
			/// with three agents, the third message takes progress to 3 of 3.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				this.@this.progress = this.@this.progress.Increment;
				this.@this.workspaceOptions.logSink.Verbose("{agent:l} completion is at {percent} ({i}/{n}).", new object[]
				{
					this.@this.agentDescriptor,
					this.@this.progress.PercentageString,
					this.@this.progress.Index,
					this.@this.progress.TotalOrZero
				});
				if (this.@this.progress.HasCompleted)
				{
					// Stopped is set before the flush begins, and completion is signalled only
					// after the flush has returned.
					this.@this.state = global::Vallavan.Workspace.WorkspaceAgentState.Stopped;
					FSharpAsync<Unit> value = this.@this.fileUpdated.FlushAsync;
					return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.SignalCompletionBind(this.@this, value));
				}
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class FaultCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public Exception ex;
			/// <summary>
			/// Final step after a ModuleCompletion failure: marks Stopped and faults fileTally, if
			/// still pending, and completion with the same exception.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				this.@this.state = global::Vallavan.Workspace.WorkspaceAgentState.Stopped;
				this.@this.fileTally.TrySetException(this.ex);
				this.@this.completion.SetException(this.ex);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class FaultCompletionBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public Exception ex;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.FaultCompletion(this.@this, this.ex));
			}
		}
		[Serializable]
		internal sealed partial class HandleModuleFault : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent completedModuleAgent;
			public Activity handleModuleCompletedSpan;
			/// <summary>
			/// Filter for any failure while advancing progress on a ModuleCompletion. It records
			/// the exception on the span, logs it with both descriptors, stops all module agents
			/// through completeDependentModules and then faults the workspace's tasks. If
			/// completeDependentModules itself throws, FaultCompletion is skipped and that new
			/// exception leaves the handler.
			/// </summary>
			public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
			{
				global::Vallavan.Basis.OTelExtensions.RecordException(this.handleModuleCompletedSpan, ex);
				global::Vallavan.Basis.ILoggerExtensions.LogException(this.@this.workspaceOptions.logSink, ex, "{agent:l} stopping due to {agent2:l} faulty completion.", new object[]
				{
					this.@this.agentDescriptor,
					completedModuleAgent.Descriptor,
					completedModuleAgent.Completion.Status
				});
				FSharpAsync<Unit> value = this.@this.completeDependentModules;
				return FSharpOption<FSharpAsync<Unit>>.Some(Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.FaultCompletionBind(this.@this, ex, value)));
			}
		}
		[Serializable]
		internal sealed partial class HandleModuleFaultTry : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent completedModuleAgent;
			public Activity handleModuleCompletedSpan;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Runs AdvanceProgress under TryWith, with HandleModuleFault as the filter and the
			/// completed agent and span passed along to it.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Unit>(ctxt, computation, new WorkspaceAgentSteps.HandleModuleFault(this.@this, completedModuleAgent, this.handleModuleCompletedSpan));
			}
		}
		[Serializable]
		internal sealed partial class HandleModuleCompletionSpan : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.IWorkspaceModuleAgent completedModuleAgent;
			/// <summary>
			/// Body of the HandleMessage.ModuleCompletion span; the span is passed on so that a
			/// failure can be recorded on it.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity handleModuleCompletedSpan)
			{
				FSharpAsync<Unit> a = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.AdvanceProgress(this.@this));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.HandleModuleFaultTry(this.@this, completedModuleAgent, handleModuleCompletedSpan, a));
			}
		}
		[Serializable]
		internal sealed partial class AggregateFileTally : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public uint tally;
			/// <summary>
			/// Handles FileTallyCompleted: adds the module's tally to the running sum and counts
			/// one more reporting module. Example: with two modules reporting 10 and 5 files, the
			/// second message brings the count to 2, which equals modules.Length, and fileTally
			/// resolves with 15. The span parameter is not used.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				this.@this.fileTallyAggregate = this.@this.fileTallyAggregate + this.tally;
				this.@this.fileTalliesCompleted = this.@this.fileTalliesCompleted + 1;
				// The file tally resolves only once every module in `modules` has reported (with
				// no modules, MarkWorkspaceStarted resolves it).
				if (this.@this.fileTalliesCompleted == this.@this.modules.Length)
				{
					// TrySetResult leaves a fileTally that HandleStartError or FaultCompletion has
					// already faulted unchanged.
					this.@this.fileTally.TrySetResult(this.@this.fileTallyAggregate);
					return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		/// <summary>
		/// Projects each module agent's own progress so that HandleFileUpdated can sum them.
		/// </summary>
		[Serializable]
		internal sealed class GetModuleProgress : FSharpFunc<global::Vallavan.Workspace.IWorkspaceModuleAgent, global::Vallavan.Basis.ProgressIndex>
		{
			[DebuggerNonUserCode]
			internal GetModuleProgress()
			{
			}
			public override global::Vallavan.Basis.ProgressIndex Invoke(global::Vallavan.Workspace.IWorkspaceModuleAgent moduleAgent)
			{
				return moduleAgent.Progress;
			}
			internal static readonly WorkspaceAgentSteps.GetModuleProgress Instance = new WorkspaceAgentSteps.GetModuleProgress();
		}
		[Serializable]
		internal sealed partial class RegisterObjectCompilationUnit : FSharpFunc<global::Vallavan.Workspace.AlObjectInfo, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.CompilationUnitFile CompilationUnit;
			/// <summary>
			/// Indexes one object declared in a compilation unit under the unit's scope path
			/// together with the object reference. SetItem returns a new map that replaces the
			/// field, and a later unit declaring the same reference in the same scope overwrites
			/// the entry.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(global::Vallavan.Workspace.AlObjectInfo alObjectInfo)
			{
				global::Vallavan.Workspace.QualifiedObjectReference key = new global::Vallavan.Workspace.QualifiedObjectReference(this.CompilationUnit.ScopePath, alObjectInfo.ObjectReference);
				this.@this.objectCompilationUnitMap = this.@this.objectCompilationUnitMap.SetItem(key, this.CompilationUnit);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class TriggerFileUpdated : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.WorkspaceFile workspaceFile;
			/// <summary>
			/// Raises the workspace's fileUpdated event with the file as it was received, including
			/// its contents even when keepInMemory is false.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				this.@this.fileUpdated.Trigger(this.workspaceFile, null);
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		/// <summary>
		/// Part of "update the indexes, then raise fileUpdated": hands over the already built
		/// trigger step.
		/// </summary>
		[Serializable]
		internal sealed class ContinueWithTrigger : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation2;
			[DebuggerNonUserCode]
			internal ContinueWithTrigger(FSharpAsync<Unit> computation2)
			{
				this.computation2 = computation2;
			}
			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return computation2;
			}
		}
		/// <summary>
		/// Runs the index-update workflow and then the trigger; if the update throws, the event is
		/// not raised.
		/// </summary>
		[Serializable]
		internal sealed class SequenceTrigger : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
			[DebuggerNonUserCode]
			internal SequenceTrigger(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
			}
		}
		[Serializable]
		internal sealed partial class HandleFileUpdated : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.WorkspaceFile workspaceFile;
			/// <summary>
			/// Handles FileUpdated: refreshes the summed progress of all module agents, stores the
			/// file, updates the lookup maps, then raises fileUpdated.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				// Recomputed from every module agent on each file, so each call walks all of
				// modules and aggregateProgress reflects the agents' progress at the time of this
				// update.
				this.@this.aggregateProgress = global::Vallavan.Basis.ProgressIndex.Sum(SeqModule.Map<global::Vallavan.Workspace.IWorkspaceModuleAgent, global::Vallavan.Basis.ProgressIndex>(WorkspaceAgentSteps.GetModuleProgress.Instance, this.@this.modules));
				// Without keepInMemory the stored copy has its contents stripped; the event raised
				// below still receives the original file.
				global::Vallavan.Workspace.WorkspaceFile storedFile = this.@this.workspaceOptions.keepInMemory
					? this.workspaceFile
					: global::Vallavan.Workspace.WorkspaceFileExtensions.WithoutContents(this.workspaceFile);
				// files grows by one per message, newest first, even when a path arrives again,
				// while fileMap keeps only the latest entry for each path.
				this.@this.files = FSharpList<global::Vallavan.Workspace.WorkspaceFile>.Cons(storedFile, this.@this.files);
				this.@this.fileMap = this.@this.fileMap.SetItem(global::Vallavan.Workspace.WorkspaceFileExtensions.FileRef(this.workspaceFile).Path, storedFile);
				FSharpAsync<Unit> firstAsync;
				// A compilation unit whose Info did not parse contributes no objects; one that
				// parsed registers each of its objects in turn.
				if (storedFile is global::Vallavan.Workspace.WorkspaceFile.CompilationUnitFile compilationUnitCase)
				{
					global::Vallavan.Workspace.CompilationUnitFile compilationUnit = compilationUnitCase.Item;
					FSharpResult<global::Vallavan.Workspace.CompilationUnitInfo, Exception> parsed = compilationUnit.Info;
					firstAsync = parsed.IsOk
						? Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<global::Vallavan.Workspace.AlObjectInfo>(parsed.ResultValue.Objects, new WorkspaceAgentSteps.RegisterObjectCompilationUnit(this.@this, compilationUnit))
						: Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				else
				{
					// Every file that is not a compilation unit is cast to the module-file case;
					// the cast throws InvalidCastException for any other case.
					global::Vallavan.Workspace.ModuleFile moduleFile = ((global::Vallavan.Workspace.WorkspaceFile.ModuleFile)storedFile).Item;
					FSharpResult<global::Vallavan.Workspace.Module, Exception> definition = moduleFile.Definition;
					// Only module files whose definition parsed successfully are indexed by module
					// id; a later file of the same module replaces the entry.
					if (definition.IsOk)
					{
						this.@this.moduleDefinitionMap = this.@this.moduleDefinitionMap.SetItem(definition.ResultValue.Id, moduleFile);
					}
					firstAsync = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				// The event is raised only after the object and module indexes have been updated,
				// so fileUpdated handlers can already find the file in them.
				FSharpAsync<Unit> value = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.TriggerFileUpdated(this.@this, this.workspaceFile));
				FSharpFunc<Unit, FSharpAsync<Unit>> part = new WorkspaceAgentSteps.ContinueWithTrigger(value);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.SequenceTrigger(firstAsync, part));
			}
		}
		[Serializable]
		internal sealed partial class MessageHandlerBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			public global::Vallavan.Workspace.WorkspaceAgentMessage msg;
			/// <summary>
			/// Entry point for every message the workspace agent processes. The current state first
			/// decides whether the message is accepted, and accepted messages are routed by tag to
			/// their step, each inside a trace span closed by Using.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				// Rejected messages are passed to ReplyDroppedMessage and logged through their
				// descriptor; nothing else changes.
				if (!this.@this.state.CanProcess(this.msg))
				{
					this.msg.ReplyDroppedMessage();
					this.msg.Descriptor.LogTo(this.@this.workspaceOptions.logSink, this.@this.agentDescriptor, false);
					return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				switch (this.msg.Tag)
				{
					// Complete: stops every module agent, then replies to the caller, inside a
					// Debug span.
					case global::Vallavan.Workspace.WorkspaceAgentMessage.Tags.Complete:
					{
						global::Vallavan.Basis.Agent.Reply<Unit> reply = ((global::Vallavan.Workspace.WorkspaceAgentMessage.Complete)this.msg).Item;
						if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
						{
							LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
						}
						Activity completeSpan = global::Vallavan.Workspace.WorkspaceAgent.trace.Debug("HandleMessage.Complete");
						return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(completeSpan, new WorkspaceAgentSteps.AwaitCompleteDependentModulesSpan(this.@this, reply));
					}
					// ModuleCompletion: one module agent's watch has finished; advances progress,
					// inside a Verbose span.
					case global::Vallavan.Workspace.WorkspaceAgentMessage.Tags.ModuleCompletion:
					{
						global::Vallavan.Workspace.IWorkspaceModuleAgent completedModuleAgent = ((global::Vallavan.Workspace.WorkspaceAgentMessage.ModuleCompletion)this.msg).Item;
						if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
						{
							LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
						}
						Activity moduleCompletionSpan = global::Vallavan.Workspace.WorkspaceAgent.trace.Verbose("HandleMessage.ModuleCompletion");
						return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(moduleCompletionSpan, new WorkspaceAgentSteps.HandleModuleCompletionSpan(this.@this, completedModuleAgent));
					}
					// FileUpdated: stores and indexes a file reported by a module agent, inside a
					// Verbose span.
					case global::Vallavan.Workspace.WorkspaceAgentMessage.Tags.FileUpdated:
					{
						global::Vallavan.Workspace.WorkspaceFile updatedFile = ((global::Vallavan.Workspace.WorkspaceAgentMessage.FileUpdated)this.msg).Item;
						if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
						{
							LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
						}
						Activity fileUpdatedSpan = global::Vallavan.Workspace.WorkspaceAgent.trace.Verbose("HandleMessage.FileUpdated");
						return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(fileUpdatedSpan, new WorkspaceAgentSteps.HandleFileUpdated(this.@this, updatedFile));
					}
					// FileTallyCompleted: adds one module's file count to the total, inside a
					// Debug span.
					case global::Vallavan.Workspace.WorkspaceAgentMessage.Tags.FileTallyCompleted:
					{
						uint tally = ((global::Vallavan.Workspace.WorkspaceAgentMessage.FileTallyCompleted)this.msg).Item;
						if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
						{
							LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
						}
						Activity fileTallySpan = global::Vallavan.Workspace.WorkspaceAgent.trace.Debug("HandleMessage.FileTallyCompleted");
						return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(fileTallySpan, new WorkspaceAgentSteps.AggregateFileTally(this.@this, tally));
					}
					// Every other tag is handled as Start; the cast throws if the message is not a
					// Start.
					default:
					{
						global::Vallavan.Basis.Agent.Reply<Unit> reply = ((global::Vallavan.Workspace.WorkspaceAgentMessage.Start)this.msg).Item;
						// The agent's StartAsync builds the Start handling for this reply, and the
						// result is followed by a plain return of unit.
						FSharpAsync<Unit> value = this.@this.StartAsync(reply);
						return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindReturnSuccessStep(value));
					}
				}
			}
		}
		/// <summary>
		/// Completes an activation with the ErrorDirective value fixed at construction.
		/// </summary>
		[Serializable]
		internal sealed class ErrorDirectiveResult : FSharpFunc<AsyncActivation<global::Vallavan.Basis.Agent.ErrorDirective>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public global::Vallavan.Basis.Agent.ErrorDirective value;
			[DebuggerNonUserCode]
			internal ErrorDirectiveResult(global::Vallavan.Basis.Agent.ErrorDirective value)
			{
				this.value = value;
			}
			public override AsyncReturn Invoke(AsyncActivation<global::Vallavan.Basis.Agent.ErrorDirective> ctxt)
			{
				return AsyncActivation<global::Vallavan.Basis.Agent.ErrorDirective>.Success(ctxt, this.value);
			}
		}
		/// <summary>
		/// Error hook for the agent that returns ErrorDirective.Fail every time, without inspecting
		/// anything.
		/// </summary>
		[Serializable]
		internal sealed class ErrorHandlerBody : FSharpFunc<Unit, FSharpAsync<global::Vallavan.Basis.Agent.ErrorDirective>>
		{
			[DebuggerNonUserCode]
			internal ErrorHandlerBody()
			{
			}
			public override FSharpAsync<global::Vallavan.Basis.Agent.ErrorDirective> Invoke(Unit unitVar)
			{
				global::Vallavan.Basis.Agent.ErrorDirective value = global::Vallavan.Basis.Agent.ErrorDirective.Fail;
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Basis.Agent.ErrorDirective>(new WorkspaceAgentSteps.ErrorDirectiveResult(value));
			}
			internal static readonly WorkspaceAgentSteps.ErrorHandlerBody Instance = new WorkspaceAgentSteps.ErrorHandlerBody();
		}
		/// <summary>
		/// Shutdown hook that does nothing and completes at once.
		/// </summary>
		[Serializable]
		internal sealed class ShutdownHandlerBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ShutdownHandlerBody()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
			internal static readonly WorkspaceAgentSteps.ShutdownHandlerBody Instance = new WorkspaceAgentSteps.ShutdownHandlerBody();
		}
		/// <summary>
		/// Builds a Start message around the reply channel that PostAndAsyncReply supplies. It
		/// holds no state, so one Instance is shared.
		/// </summary>
		[Serializable]
		internal sealed class NewStartMessage : FSharpFunc<global::Vallavan.Basis.Agent.Reply<Unit>, global::Vallavan.Workspace.WorkspaceAgentMessage>
		{
			[DebuggerNonUserCode]
			internal NewStartMessage()
			{
			}
			public override global::Vallavan.Workspace.WorkspaceAgentMessage Invoke(global::Vallavan.Basis.Agent.Reply<Unit> reply)
			{
				return global::Vallavan.Workspace.WorkspaceAgentMessage.NewStart(reply);
			}
			internal static readonly WorkspaceAgentSteps.NewStartMessage Instance = new WorkspaceAgentSteps.NewStartMessage();
		}
		/// <summary>
		/// "Complete with unit" continuation used after posting Start in StartIfInitial, with
		/// ReturnSuccessFinalAsync and BindReturnSuccessFinal.
		/// </summary>
		[Serializable]
		internal sealed class ReturnSuccessFinal : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessFinal()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessFinal Instance = new WorkspaceAgentSteps.ReturnSuccessFinal();
		}
		[Serializable]
		internal sealed class ReturnSuccessFinalAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessFinalAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnSuccessFinal.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessFinalAsync Instance = new WorkspaceAgentSteps.ReturnSuccessFinalAsync();
		}
		[Serializable]
		internal sealed class BindReturnSuccessFinal : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindReturnSuccessFinal(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnSuccessFinalAsync.Instance);
			}
		}
		[Serializable]
		internal sealed partial class StartIfInitial : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Posts Start only while the state is Initial; once the state has left Initial, this
			/// step does nothing. The awaited reply is sent by StartModules before modules are
			/// resolved, so this returns once resolution has begun, not when it ends.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				global::Vallavan.Workspace.WorkspaceAgentState state = this.@this.state;
				global::Vallavan.Workspace.WorkspaceAgentState initial = global::Vallavan.Workspace.WorkspaceAgentState.Initial;
				if (state.Equals(initial, LanguagePrimitives.GenericEqualityComparer))
				{
					// AmbientPostToken is passed as the cancellation token for posting Start and
					// awaiting its reply.
					FSharpAsync<Unit> value = this.@this.PostAndAsyncReply<Unit>(WorkspaceAgentSteps.NewStartMessage.Instance, global::Vallavan.Basis.Agent.AgentCancellation.AmbientPostToken);
					return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindReturnSuccessFinal(value));
				}
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}
		[Serializable]
		internal sealed partial class StartIfInitialBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			/// <summary>
			/// Waits for the Started event to be published, then decides whether to post Start.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new WorkspaceAgentSteps.StartIfInitial(this.@this));
			}
		}
		[Serializable]
		internal sealed partial class PublishStartedEvent : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Publishes Started for the workspace agent to the reactor handler on every call,
			/// whatever the state, and waits for it before StartIfInitial runs.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				FSharpAsync<Unit> value = this.@this.workspaceOptions.reactorHandler.Invoke(global::Vallavan.Basis.Operation<global::Vallavan.Basis.PrismEvent>.NewStarted(global::Vallavan.Basis.PrismEvent.WorkspaceAgent));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.StartIfInitialBind(this.@this, value));
			}
		}
		[Serializable]
		internal sealed partial class StartProcessBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Public start path, traced by an Info span named StartAsync that stays open until the
			/// Start reply arrives or no Start is posted.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
				{
					LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
				}
				Activity a = global::Vallavan.Workspace.WorkspaceAgent.trace.Info("StartAsync");
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(a, new WorkspaceAgentSteps.PublishStartedEvent(this.@this));
			}
		}
		/// <summary>
		/// Builds a Complete message around the reply channel given by PostAndAsyncReply; one
		/// shared stateless Instance.
		/// </summary>
		[Serializable]
		internal sealed class NewCompleteMessage : FSharpFunc<global::Vallavan.Basis.Agent.Reply<Unit>, global::Vallavan.Workspace.WorkspaceAgentMessage>
		{
			[DebuggerNonUserCode]
			internal NewCompleteMessage()
			{
			}
			public override global::Vallavan.Workspace.WorkspaceAgentMessage Invoke(global::Vallavan.Basis.Agent.Reply<Unit> reply)
			{
				return global::Vallavan.Workspace.WorkspaceAgentMessage.NewComplete(reply);
			}
			internal static readonly WorkspaceAgentSteps.NewCompleteMessage Instance = new WorkspaceAgentSteps.NewCompleteMessage();
		}
		/// <summary>
		/// "Complete with unit" continuation used after the Complete reply in StopAndAwait, with
		/// ReturnSuccessCompleteAsync and BindReturnSuccessComplete.
		/// </summary>
		[Serializable]
		internal sealed class ReturnSuccessComplete : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessComplete()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessComplete Instance = new WorkspaceAgentSteps.ReturnSuccessComplete();
		}
		[Serializable]
		internal sealed class ReturnSuccessCompleteAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessCompleteAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnSuccessComplete.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessCompleteAsync Instance = new WorkspaceAgentSteps.ReturnSuccessCompleteAsync();
		}
		[Serializable]
		internal sealed class BindReturnSuccessComplete : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindReturnSuccessComplete(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnSuccessCompleteAsync.Instance);
			}
		}
		/// <summary>
		/// "Complete with unit" continuation used after publishing Stopped, with
		/// ReturnSuccessWaitAsync and BindReturnSuccessWait.
		/// </summary>
		[Serializable]
		internal sealed class ReturnSuccessWait : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessWait()
			{
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessWait Instance = new WorkspaceAgentSteps.ReturnSuccessWait();
		}
		[Serializable]
		internal sealed class ReturnSuccessWaitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerNonUserCode]
			internal ReturnSuccessWaitAsync()
			{
			}
			public override FSharpAsync<Unit> Invoke(Unit _)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(WorkspaceAgentSteps.ReturnSuccessWait.Instance);
			}
			internal static readonly WorkspaceAgentSteps.ReturnSuccessWaitAsync Instance = new WorkspaceAgentSteps.ReturnSuccessWaitAsync();
		}
		[Serializable]
		internal sealed class BindReturnSuccessWait : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation;
			[DebuggerNonUserCode]
			internal BindReturnSuccessWait(FSharpAsync<Unit> computation)
			{
				this.computation = computation;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, WorkspaceAgentSteps.ReturnSuccessWaitAsync.Instance);
			}
		}
		[Serializable]
		internal sealed partial class PublishStoppedEvent : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Publishes Stopped for the workspace agent to the reactor handler and waits for it to
			/// finish.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				FSharpAsync<Unit> value = this.@this.workspaceOptions.reactorHandler.Invoke(global::Vallavan.Basis.Operation<global::Vallavan.Basis.PrismEvent>.NewStopped(global::Vallavan.Basis.PrismEvent.WorkspaceAgent));
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindReturnSuccessWait(value));
			}
		}
		/// <summary>
		/// Part of "complete if running, then publish Stopped": hands over the delayed publish
		/// step.
		/// </summary>
		[Serializable]
		internal sealed class ContinueWithPublished : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation2;
			[DebuggerNonUserCode]
			internal ContinueWithPublished(FSharpAsync<Unit> computation2)
			{
				this.computation2 = computation2;
			}
			public override FSharpAsync<Unit> Invoke(Unit unitVar0)
			{
				return computation2;
			}
		}
		/// <summary>
		/// Runs the optional Complete round trip and then publishes Stopped; if the first part
		/// throws, Stopped is not published.
		/// </summary>
		[Serializable]
		internal sealed class SequencePublished : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpAsync<Unit> computation1;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
			[DebuggerNonUserCode]
			internal SequencePublished(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
			{
				this.computation1 = computation1;
				this.part2 = part2;
			}
			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
			}
		}
		[Serializable]
		internal sealed partial class StopAndAwait : FSharpFunc<Activity, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Public complete path. If the agent is not yet Stopped, it posts Complete and waits
			/// for the reply; in both cases it then publishes Stopped.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Activity span)
			{
				FSharpAsync<Unit> completeIfRunning;
				// An agent that is already Stopped, for example because every module completed in
				// AdvanceProgress, skips the Complete message.
				if (this.@this.state.Tag == global::Vallavan.Workspace.WorkspaceAgentState.Tags.Stopped)
				{
					completeIfRunning = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				}
				else
				{
					FSharpAsync<Unit> value = this.@this.PostAndAsyncReply<Unit>(WorkspaceAgentSteps.NewCompleteMessage.Instance, global::Vallavan.Basis.Agent.AgentCancellation.AmbientPostToken);
					completeIfRunning = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.BindReturnSuccessComplete(value));
				}
				FSharpAsync<Unit> publishStopped = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new WorkspaceAgentSteps.PublishStoppedEvent(this.@this));
				FSharpFunc<Unit, FSharpAsync<Unit>> part = new WorkspaceAgentSteps.ContinueWithPublished(publishStopped);
				return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Unit>(new WorkspaceAgentSteps.SequencePublished(completeIfRunning, part));
			}
		}
		[Serializable]
		internal sealed partial class CompleteProcessBody : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public global::Vallavan.Workspace.WorkspaceAgent @this;
			/// <summary>
			/// Wraps the public complete path in an Info span named CompleteAsync, closed by Using
			/// when the path finishes or fails.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar)
			{
				if (global::Vallavan.Workspace.WorkspaceAgent.StaticInitState < 1)
				{
					LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
				}
				Activity a = global::Vallavan.Workspace.WorkspaceAgent.trace.Info("CompleteAsync");
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(a, new WorkspaceAgentSteps.StopAndAwait(this.@this));
			}
		}
	}
}
