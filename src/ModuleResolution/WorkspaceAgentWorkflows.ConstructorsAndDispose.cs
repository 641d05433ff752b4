/*
 * Gives each workflow, handler and activation object of the workspace source module agent a
 * constructor that copies its arguments into the fields of the same names, and drives the
 * asynchronous disposal of the agent's fileUpdated member. Every object keeps the agent as
 * `@this`. Each Activation class holds the values of a sibling class plus an FSharpAsync
 * computation, as with StartErrorHandler (agent, exception) and StartErrorActivation (agent,
 * exception, computation). The constructors validate nothing, so a null argument is stored as
 * given and only shows up when a member that reads the field runs. MoveNext awaits DisposeAsync on
 * fileUpdated and reports the outcome through the method builder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace ModuleResolution;

// Constructors of the closures in WorkspaceAgentWorkflows.cs: their fields, in declaration order.
internal static partial class WorkspaceAgentWorkflows
{
	partial class MetadataLoadedHandler
	{
		/// <summary>
		/// Keeps a reference to the Stopwatch object rather than a reading of it, so any elapsed
		/// time taken later counts up to the moment it is read, not to the moment this object was
		/// built.
		/// </summary>
		internal MetadataLoadedHandler(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Stopwatch clock)
		{
			this.@this = @this;
			this.clock = clock;
		}
	}

	partial class LoadMetadataActivation
	{
		/// <summary>
		/// The computation yields the list of TranslationFileMetadata; as an F# async it is only a
		/// description here and does no work until something starts or binds it.
		/// </summary>
		internal LoadMetadataActivation(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Stopwatch clock, FSharpAsync<FSharpList<TranslationFileMetadata>> computation)
		{
			this.@this = @this;
			this.clock = clock;
			this.computation = computation;
		}
	}

	partial class LoadTranslationsWorkflow
	{
		internal LoadTranslationsWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class ReportEmptySearchWorkflow
	{
		/// <summary>
		/// An FSharpOption None is null at runtime, so a missing physicalSearchPath is stored as
		/// null and has to be tested through the option rather than dereferenced.
		/// </summary>
		internal ReportEmptySearchWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, FilePath searchPath, FSharpOption<FileName> physicalSearchPath)
		{
			this.@this = @this;
			this.searchPath = searchPath;
			this.physicalSearchPath = physicalSearchPath;
		}
	}

	partial class ReportEmptySearchActivation
	{
		internal ReportEmptySearchActivation(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, FilePath searchPath, FSharpOption<FileName> physicalSearchPath, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.searchPath = searchPath;
			this.physicalSearchPath = physicalSearchPath;
			this.computation = computation;
		}
	}

	partial class ParseCompilationUnitWorkflow
	{
		internal ParseCompilationUnitWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class LogStartedWorkflow
	{
		internal LogStartedWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class ScanCompilationUnitsWorkflow
	{
		internal ScanCompilationUnitsWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, FilePath path)
		{
			this.@this = @this;
			this.path = path;
		}
	}

	partial class ValidateModuleWorkflow
	{
		internal ValidateModuleWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class StartErrorHandler
	{
		internal StartErrorHandler(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Exception ex)
		{
			this.@this = @this;
			this.ex = ex;
		}
	}

	partial class StartErrorActivation
	{
		internal StartErrorActivation(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Exception ex, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.ex = ex;
			this.computation = computation;
		}
	}

	partial class StartFailureRecovery
	{
		internal StartFailureRecovery(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Activity handleStartSpan)
		{
			this.@this = @this;
			this.handleStartSpan = handleStartSpan;
		}
	}

	partial class StartTryWithActivation
	{
		internal StartTryWithActivation(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Activity handleStartSpan, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.handleStartSpan = handleStartSpan;
			this.computation = computation;
		}
	}

	partial class StartMessageWorkflow
	{
		internal StartMessageWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class StoppedLogWorkflow
	{
		internal StoppedLogWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class StopMessageWorkflow
	{
		internal StopMessageWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class CompletionWorkflow
	{
		internal CompletionWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class AwaitTranslationsActivation
	{
		internal AwaitTranslationsActivation(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class AwaitTranslationsWorkflow
	{
		internal AwaitTranslationsWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class CompletionBindActivation
	{
		internal CompletionBindActivation(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class ParseResultWorkflow
	{
		internal ParseResultWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, CompilationUnitFile file)
		{
			this.@this = @this;
			this.file = file;
		}
	}

	partial class HandleMessageWorkflow
	{
		internal HandleMessageWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, WorkspaceSourceModuleAgentMessage msg)
		{
			this.@this = @this;
			this.msg = msg;
		}
	}

	partial class StartPostWorkflow
	{
		internal StartPostWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StartedEventActivation
	{
		internal StartedEventActivation(Vallavan.Workspace.WorkspaceSourceModuleAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class StartedEventWorkflow
	{
		internal StartedEventWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StartAsyncWorkflow
	{
		internal StartAsyncWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StoppedEventWorkflow
	{
		internal StoppedEventWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class CompleteMessageWorkflow
	{
		internal CompleteMessageWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class CompleteAsyncWorkflow
	{
		internal CompleteAsyncWorkflow(Vallavan.Workspace.WorkspaceSourceModuleAgent @this)
		{
			this.@this = @this;
		}
	}
}

internal static partial class WorkspaceAgentWorkflows
{
	/// <summary>Dispose of a source module agent: its file-updated event agent.</summary>
	partial struct ResumableTaskStateMachine
	{
		/// <summary>
		/// Runs the disposal as a resumable step. On the first call (ResumptionPoint 0) it takes
		/// the awaiter from DisposeAsync. If that awaiter has already completed, it goes straight
		/// on to GetResult. Otherwise it records ResumptionPoint 1, hands itself to the builder as
		/// the continuation and returns. When the await finishes, the builder calls MoveNext again;
		/// that call skips the first block and reads the result. Each run that reaches the end
		/// calls exactly one of SetResult or SetException.
		/// </summary>
		public void MoveNext()
		{
			try
			{
				if (ResumptionPoint == 0)
				{
					// An exception thrown by DisposeAsync itself, before any awaiter exists, is
					// caught below and faults the task in the same way as a failure surfaced by
					// GetResult.
					awaiter = this.@this.fileUpdated.DisposeAsync().GetAwaiter();
					if (!awaiter.IsCompleted)
					{
						// The resumption point is set before registering the continuation, because
						// once registered the continuation may call MoveNext on another thread
						// before this call returns.
						ResumptionPoint = 1;
						// Passing the state machine by ref lets the builder resume this same
						// instance, with the stored awaiter and resumption point, when the
						// disposal completes.
						Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
						return;
					}
				}
				// Rethrows any failure of the disposal, so the failure reaches the catch block
				// instead of falling through to SetResult.
				awaiter.GetResult();
			}
			catch (Exception ex)
			{
				// Returning after faulting the task keeps SetResult from also being called on the
				// same builder.
				Data.MethodBuilder.SetException(ex);
				return;
			}
			Data.MethodBuilder.SetResult();
		}
	}
}
