/*
 * Gives each closure class of the workspace agent's steps a constructor that copies its arguments
 * into same-named fields and does nothing else. Each one captures the workspace agent. Most also
 * add the module agent a step concerns, and others add a reply, an Activity span, an exception, a
 * file tally, a compilation unit, a workspace file, a message, or a required module status with
 * its scope path and package cache option. Many come in pairs whose second member takes the same
 * values plus an async computation: FSharpAsync<Unit> in most, FSharpAsync<uint> once, and
 * FSharpAsync<IDisposable> in three. Building any closure starts, awaits, posts or logs nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace ModuleResolution;

// Constructors of the closures in WorkspaceAgentSteps.cs: their fields, in declaration order.
internal static partial class WorkspaceAgentSteps
{
	partial class LogModuleAgentStopped
	{
		/// <summary>
		/// Keeps the module agent as a reference, so its state is whatever it is when the closure
		/// later runs.
		/// </summary>
		internal LogModuleAgentStopped(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class BindStopModuleAgentLog
	{
		/// <summary>
		/// The computation is held unstarted; F# async values are cold, so storing one runs
		/// nothing.
		/// </summary>
		internal BindStopModuleAgentLog(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.agent = agent;
			this.computation = computation;
		}
	}

	partial class CompleteModuleAgent
	{
		/// <summary>
		/// Takes no computation, so everything it works on comes from the two agents.
		/// </summary>
		internal CompleteModuleAgent(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class LogModuleAgentStopFailure
	{
		/// <summary>
		/// Stores no exception object; only the two agents are kept.
		/// </summary>
		internal LogModuleAgentStopFailure(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class StopModuleAgentTry
	{
		/// <summary>
		/// No argument is checked, so a null agent or computation is stored as is.
		/// </summary>
		internal StopModuleAgentTry(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.agent = agent;
			this.computation = computation;
		}
	}

	partial class StopModuleAgent
	{
		/// <summary>
		/// Same two captures as the closure above, without the computation.
		/// </summary>
		internal StopModuleAgent(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class StopModuleAgentFor
	{
		/// <summary>
		/// Holds no module agent, so one instance is not tied to any single module.
		/// </summary>
		internal StopModuleAgentFor(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StopAllModuleAgents
	{
		/// <summary>
		/// Only the workspace agent is captured; which module agents it reaches is not fixed here.
		/// </summary>
		internal StopAllModuleAgents(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class CompleteDependentModulesScope
	{
		/// <summary>
		/// Created once in the WorkspaceAgent constructor and wrapped by Delay into
		/// completeDependentModules, so its Invoke runs each time that async starts.
		/// </summary>
		internal CompleteDependentModulesScope(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class LogModuleAgentCompleted
	{
		/// <summary>
		/// The module agent is captured per closure; closures built for different modules hold
		/// different agents.
		/// </summary>
		internal LogModuleAgentCompleted(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class LogModuleAgentCompletedBind
	{
		/// <summary>
		/// Same two agents as LogModuleAgentCompleted, plus the computation stored unstarted.
		/// </summary>
		internal LogModuleAgentCompletedBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.agent = agent;
			this.computation = computation;
		}
	}

	partial class PostFileTallyCompleted
	{
		/// <summary>
		/// Carries no tally value; only the two agents are captured.
		/// </summary>
		internal PostFileTallyCompleted(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class AwaitFileTallyBind
	{
		/// <summary>
		/// The only closure here holding a uint computation, the same result type as the fileTally
		/// source set up in the WorkspaceAgent constructor.
		/// </summary>
		internal AwaitFileTallyBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent, FSharpAsync<uint> computation)
		{
			this.@this = @this;
			this.agent = agent;
			this.computation = computation;
		}
	}

	partial class AwaitFileTally
	{
		/// <summary>
		/// Captures neither a computation nor a tally, only the two agents.
		/// </summary>
		internal AwaitFileTally(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class ObserveModuleCompletionFault
	{
		/// <summary>
		/// Keeps the agents only; no fault object is captured.
		/// </summary>
		internal ObserveModuleCompletionFault(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class ObserveModuleCompletionTry
	{
		/// <summary>
		/// As in the other Try closures, the computation is the third field and stays unstarted.
		/// </summary>
		internal ObserveModuleCompletionTry(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.agent = agent;
			this.computation = computation;
		}
	}

	partial class PostModuleCompletion
	{
		/// <summary>
		/// Same captures as the observe closures: the workspace agent and one module agent.
		/// </summary>
		internal PostModuleCompletion(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class PostModuleCompletionBind
	{
		/// <summary>
		/// The unit computation is kept as given; it is not wrapped or copied.
		/// </summary>
		internal PostModuleCompletionBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.agent = agent;
			this.computation = computation;
		}
	}

	partial class AwaitNextModuleCompletion
	{
		internal AwaitNextModuleCompletion(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class CompleteDependentModulesAsync
	{
		/// <summary>
		/// Stores two references and nothing else, so constructing it cannot throw.
		/// </summary>
		internal CompleteDependentModulesAsync(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class StartCompleteDependentModules
	{
		internal StartCompleteDependentModules(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class StartCompleteDependentModulesBind
	{
		/// <summary>
		/// Same two agents as the closure above, plus the unstarted computation.
		/// </summary>
		internal StartCompleteDependentModulesBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.agent = agent;
			this.computation = computation;
		}
	}

	partial class NotifyNewModuleAsync
	{
		/// <summary>
		/// Keeps only the two agents; nothing is published at construction.
		/// </summary>
		internal NotifyNewModuleAsync(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent agent)
		{
			this.@this = @this;
			this.agent = agent;
		}
	}

	partial class PostFileUpdated
	{
		/// <summary>
		/// Needs only the workspace agent, so no file is bound at construction.
		/// </summary>
		internal PostFileUpdated(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class DeliverNewModule
	{
		/// <summary>
		/// Uses the name newAgent where the completion closures use agent; both hold an
		/// IWorkspaceModuleAgent.
		/// </summary>
		internal DeliverNewModule(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent)
		{
			this.@this = @this;
			this.newAgent = newAgent;
		}
	}

	partial class DeliverNewModuleBind
	{
		internal DeliverNewModuleBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.newAgent = newAgent;
			this.computation = computation;
		}
	}

	partial class StartNewModuleAgent
	{
		internal StartNewModuleAgent(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent)
		{
			this.@this = @this;
			this.newAgent = newAgent;
		}
	}

	partial class StartNewModuleAgentBind
	{
		/// <summary>
		/// The computation's result type is IDisposable rather than Unit.
		/// </summary>
		internal StartNewModuleAgentBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent, FSharpAsync<IDisposable> computation)
		{
			this.@this = @this;
			this.newAgent = newAgent;
			this.computation = computation;
		}
	}

	partial class PostFileUpdatedHandler
	{
		/// <summary>
		/// Captures only the workspace agent.
		/// </summary>
		internal PostFileUpdatedHandler(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class AddModuleAgentStep
	{
		internal AddModuleAgentStep(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent)
		{
			this.@this = @this;
			this.newAgent = newAgent;
		}
	}

	partial class AddModuleAgentBind
	{
		/// <summary>
		/// Same newAgent as AddModuleAgentStep, plus the unit computation.
		/// </summary>
		internal AddModuleAgentBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.newAgent = newAgent;
			this.computation = computation;
		}
	}

	partial class StartModuleAgentStep
	{
		internal StartModuleAgentStep(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent)
		{
			this.@this = @this;
			this.newAgent = newAgent;
		}
	}

	partial class StartModuleAgentBind
	{
		/// <summary>
		/// Second of the three closures whose computation yields an IDisposable.
		/// </summary>
		internal StartModuleAgentBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent, FSharpAsync<IDisposable> computation)
		{
			this.@this = @this;
			this.newAgent = newAgent;
			this.computation = computation;
		}
	}

	partial class PostFileUpdatedForward
	{
		internal PostFileUpdatedForward(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class AddModuleAgentThen
	{
		/// <summary>
		/// Holds newAgent only alongside the workspace agent; no computation yet.
		/// </summary>
		internal AddModuleAgentThen(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent)
		{
			this.@this = @this;
			this.newAgent = newAgent;
		}
	}

	partial class AddModuleAgentThenBind
	{
		internal AddModuleAgentThenBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.newAgent = newAgent;
			this.computation = computation;
		}
	}

	partial class StartAgentThen
	{
		internal StartAgentThen(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent)
		{
			this.@this = @this;
			this.newAgent = newAgent;
		}
	}

	partial class StartAgentThenBind
	{
		/// <summary>
		/// Third IDisposable-typed computation; like the others it is stored unstarted.
		/// </summary>
		internal StartAgentThenBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent newAgent, FSharpAsync<IDisposable> computation)
		{
			this.@this = @this;
			this.newAgent = newAgent;
			this.computation = computation;
		}
	}

	partial class RegisterPackageCacheModule
	{
		/// <summary>
		/// cacheModuleAgent is an F# option, and None is represented as null, so the field may hold
		/// null.
		/// </summary>
		internal RegisterPackageCacheModule(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus, global::Vallavan.FileSystem.FilePath scopePath, FSharpOption<global::Vallavan.Workspace.IPackageCacheModuleAgent> cacheModuleAgent)
		{
			this.@this = @this;
			this.requiredModuleStatus = requiredModuleStatus;
			this.scopePath = scopePath;
			this.cacheModuleAgent = cacheModuleAgent;
		}
	}

	partial class ResolveRequiredModule
	{
		/// <summary>
		/// Only the workspace agent; no module to resolve is fixed at construction.
		/// </summary>
		internal ResolveRequiredModule(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class MarkWorkspaceStarted
	{
		internal MarkWorkspaceStarted(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StartModules
	{
		/// <summary>
		/// Storing the reply sends nothing on it. Closures given the same Reply object share it by
		/// reference.
		/// </summary>
		internal StartModules(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Basis.Agent.Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class HandleStartError
	{
		/// <summary>
		/// The Activity is only held; constructing the handler neither starts nor stops the span.
		/// </summary>
		internal HandleStartError(global::Vallavan.Workspace.WorkspaceAgent @this, Activity handleStartSpan)
		{
			this.@this = @this;
			this.handleStartSpan = handleStartSpan;
		}
	}

	partial class HandleStartErrorTry
	{
		/// <summary>
		/// The same span as HandleStartError when given the same Activity, plus the computation.
		/// </summary>
		internal HandleStartErrorTry(global::Vallavan.Workspace.WorkspaceAgent @this, Activity handleStartSpan, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.handleStartSpan = handleStartSpan;
			this.computation = computation;
		}
	}

	partial class StartModulesSpan
	{
		internal StartModulesSpan(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Basis.Agent.Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class StartAsyncBody
	{
		internal StartAsyncBody(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Basis.Agent.Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class CompleteStopped
	{
		/// <summary>
		/// Reply kept by reference; no answer is sent while constructing.
		/// </summary>
		internal CompleteStopped(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Basis.Agent.Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class CompleteStoppedBind
	{
		/// <summary>
		/// The reply and the computation are both stored unchanged; the computation is not started.
		/// </summary>
		internal CompleteStoppedBind(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Basis.Agent.Reply<Unit> reply, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.reply = reply;
			this.computation = computation;
		}
	}

	partial class AwaitCompleteDependentModules
	{
		internal AwaitCompleteDependentModules(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Basis.Agent.Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class AwaitCompleteDependentModulesSpan
	{
		internal AwaitCompleteDependentModulesSpan(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Basis.Agent.Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class SignalCompletion
	{
		/// <summary>
		/// Captures only the workspace agent.
		/// </summary>
		internal SignalCompletion(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class SignalCompletionBind
	{
		internal SignalCompletionBind(global::Vallavan.Workspace.WorkspaceAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class AdvanceProgress
	{
		internal AdvanceProgress(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class FaultCompletion
	{
		/// <summary>
		/// Keeps the exception object itself, stack trace included; nothing is thrown here.
		/// </summary>
		internal FaultCompletion(global::Vallavan.Workspace.WorkspaceAgent @this, Exception ex)
		{
			this.@this = @this;
			this.ex = ex;
		}
	}

	partial class FaultCompletionBind
	{
		/// <summary>
		/// Same exception as FaultCompletion when given the same object, plus the unstarted
		/// computation.
		/// </summary>
		internal FaultCompletionBind(global::Vallavan.Workspace.WorkspaceAgent @this, Exception ex, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.ex = ex;
			this.computation = computation;
		}
	}

	partial class HandleModuleFault
	{
		/// <summary>
		/// Both the module agent and the span are stored by reference; the span is neither started
		/// nor stopped here.
		/// </summary>
		internal HandleModuleFault(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent completedModuleAgent, Activity handleModuleCompletedSpan)
		{
			this.@this = @this;
			this.completedModuleAgent = completedModuleAgent;
			this.handleModuleCompletedSpan = handleModuleCompletedSpan;
		}
	}

	partial class HandleModuleFaultTry
	{
		/// <summary>
		/// Four fields: the handler's three captures plus the computation.
		/// </summary>
		internal HandleModuleFaultTry(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent completedModuleAgent, Activity handleModuleCompletedSpan, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.completedModuleAgent = completedModuleAgent;
			this.handleModuleCompletedSpan = handleModuleCompletedSpan;
			this.computation = computation;
		}
	}

	partial class HandleModuleCompletionSpan
	{
		internal HandleModuleCompletionSpan(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.IWorkspaceModuleAgent completedModuleAgent)
		{
			this.@this = @this;
			this.completedModuleAgent = completedModuleAgent;
		}
	}

	partial class AggregateFileTally
	{
		/// <summary>
		/// tally is a uint copied by value, so later changes to any tally source do not reach this
		/// closure.
		/// </summary>
		internal AggregateFileTally(global::Vallavan.Workspace.WorkspaceAgent @this, uint tally)
		{
			this.@this = @this;
			this.tally = tally;
		}
	}

	partial class RegisterObjectCompilationUnit
	{
		/// <summary>
		/// The parameter shares the field's exact name, so the this. prefix is what directs the
		/// assignment to the field.
		/// </summary>
		internal RegisterObjectCompilationUnit(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.CompilationUnitFile CompilationUnit)
		{
			this.@this = @this;
			this.CompilationUnit = CompilationUnit;
		}
	}

	partial class TriggerFileUpdated
	{
		/// <summary>
		/// Holds one WorkspaceFile reference.
		/// </summary>
		internal TriggerFileUpdated(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.WorkspaceFile workspaceFile)
		{
			this.@this = @this;
			this.workspaceFile = workspaceFile;
		}
	}

	partial class HandleFileUpdated
	{
		internal HandleFileUpdated(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.WorkspaceFile workspaceFile)
		{
			this.@this = @this;
			this.workspaceFile = workspaceFile;
		}
	}

	partial class MessageHandlerBody
	{
		/// <summary>
		/// Keeps the WorkspaceAgentMessage; the constructor does not inspect it.
		/// </summary>
		internal MessageHandlerBody(global::Vallavan.Workspace.WorkspaceAgent @this, global::Vallavan.Workspace.WorkspaceAgentMessage msg)
		{
			this.@this = @this;
			this.msg = msg;
		}
	}

	partial class StartIfInitial
	{
		internal StartIfInitial(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StartIfInitialBind
	{
		/// <summary>
		/// Workspace agent plus the unit computation, held unstarted.
		/// </summary>
		internal StartIfInitialBind(global::Vallavan.Workspace.WorkspaceAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class PublishStartedEvent
	{
		internal PublishStartedEvent(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StartProcessBody
	{
		internal StartProcessBody(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class PublishStoppedEvent
	{
		internal PublishStoppedEvent(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StopAndAwait
	{
		internal StopAndAwait(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class CompleteProcessBody
	{
		/// <summary>
		/// Like every start and stop closure here except the one with a computation, it captures
		/// only the workspace agent.
		/// </summary>
		internal CompleteProcessBody(global::Vallavan.Workspace.WorkspaceAgent @this)
		{
			this.@this = @this;
		}
	}
}
