/*
 * Constructors of the closure classes through which PackageAgentContinuations runs the
 * asynchronous steps of a WorkspacePackageModuleAgent. Each constructor stores its parameters,
 * unchecked, in the fields of the same names, and every class keeps the agent as @this. Several
 * classes hold the same fields as another class plus an FSharpAsync computation:
 * LoadTranslationsBindState, ZeroCompilationUnitBind, PackageCacheBindContinuation, StartErrorBind
 * and StartErrorTryWith. The other values carried are options, a Stopwatch, an Activity, an
 * Exception, a Reply<Unit>, a file provider, paths, a compilation unit file or a message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace ModuleResolution;

// Constructors of the closures in PackageAgentContinuations.cs: their fields, in declaration order.
internal static partial class PackageAgentContinuations
{
	partial class TranslationsLoadedContinuation
	{
		/// <summary>
		/// Stopwatch is a class, so this closure shares the caller's running instance; reading it
		/// later gives the time elapsed by then, not the time when the closure was made.
		/// </summary>
		internal TranslationsLoadedContinuation(WorkspacePackageModuleAgent @this, WorkspacePackageModuleAgentOptions options, Stopwatch clock)
		{
			// @this is the escaped identifier for a field named this, so this.@this is that field
			// and not the instance itself.
			this.@this = @this;
			this.options = options;
			this.clock = clock;
		}
	}

	partial class LoadTranslationsBindState
	{
		/// <summary>
		/// Holds TranslationsLoadedContinuation's three fields plus the computation that yields the
		/// list of TranslationFileMetadata.
		/// </summary>
		internal LoadTranslationsBindState(WorkspacePackageModuleAgent @this, WorkspacePackageModuleAgentOptions options, Stopwatch clock, FSharpAsync<FSharpList<TranslationFileMetadata>> computation)
		{
			this.@this = @this;
			this.options = options;
			this.clock = clock;
			// FSharpAsync values are cold, so storing the computation here does not start it.
			this.computation = computation;
		}
	}

	partial class LoadTranslationsAsyncStart
	{
		internal LoadTranslationsAsyncStart(WorkspacePackageModuleAgent @this, WorkspacePackageModuleAgentOptions options)
		{
			this.@this = @this;
			this.options = options;
		}
	}

	partial class ZeroCompilationUnitLogger
	{
		/// <summary>
		/// F# represents None as null in .NET, so physicalSearchPath may be null here, meaning no
		/// physical search path.
		/// </summary>
		internal ZeroCompilationUnitLogger(WorkspacePackageModuleAgent @this, IFileProvider packageCacheModuleFileProvider, FilePathPattern searchPattern, WorkspacePackageModuleAgentOptions options, FilePath searchPath, FSharpOption<FileName> physicalSearchPath)
		{
			this.@this = @this;
			this.packageCacheModuleFileProvider = packageCacheModuleFileProvider;
			this.searchPattern = searchPattern;
			this.options = options;
			this.searchPath = searchPath;
			this.physicalSearchPath = physicalSearchPath;
		}
	}

	partial class ZeroCompilationUnitBind
	{
		/// <summary>
		/// Holds the same six fields as ZeroCompilationUnitLogger, in the same order, plus a Unit
		/// computation.
		/// </summary>
		internal ZeroCompilationUnitBind(WorkspacePackageModuleAgent @this, IFileProvider packageCacheModuleFileProvider, FilePathPattern searchPattern, WorkspacePackageModuleAgentOptions options, FilePath searchPath, FSharpOption<FileName> physicalSearchPath, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.packageCacheModuleFileProvider = packageCacheModuleFileProvider;
			this.searchPattern = searchPattern;
			this.options = options;
			this.searchPath = searchPath;
			this.physicalSearchPath = physicalSearchPath;
			this.computation = computation;
		}
	}

	partial class ParseCompilationUnitFunc
	{
		/// <summary>
		/// Shares the agent, package cache provider and options with ZeroCompilationUnitLogger, but
		/// has none of its search values.
		/// </summary>
		internal ParseCompilationUnitFunc(WorkspacePackageModuleAgent @this, IFileProvider packageCacheModuleFileProvider, WorkspacePackageModuleAgentOptions options)
		{
			this.@this = @this;
			this.packageCacheModuleFileProvider = packageCacheModuleFileProvider;
			this.options = options;
		}
	}

	partial class TranslationsStartedLog
	{
		internal TranslationsStartedLog(WorkspacePackageModuleAgent @this, WorkspacePackageModuleAgentOptions options)
		{
			this.@this = @this;
			this.options = options;
		}
	}

	partial class ScanModuleFilesContinuation
	{
		internal ScanModuleFilesContinuation(WorkspacePackageModuleAgent @this, IFileProvider packageCacheModuleFileProvider, FilePath path)
		{
			this.@this = @this;
			this.packageCacheModuleFileProvider = packageCacheModuleFileProvider;
			this.path = path;
		}
	}

	partial class CheckManifestContinuation
	{
		/// <summary>
		/// packageAgentResult has the type that AwaitPackageAgentBind's computation produces,
		/// IPackageCacheModuleAgent.
		/// </summary>
		internal CheckManifestContinuation(WorkspacePackageModuleAgent @this, IPackageCacheModuleAgent packageAgentResult)
		{
			this.@this = @this;
			this.packageAgentResult = packageAgentResult;
		}
	}

	partial class PackageCacheBindContinuation
	{
		/// <summary>
		/// Holds CheckManifestContinuation's two fields plus a Unit computation.
		/// </summary>
		internal PackageCacheBindContinuation(WorkspacePackageModuleAgent @this, IPackageCacheModuleAgent packageAgentResult, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.packageAgentResult = packageAgentResult;
			this.computation = computation;
		}
	}

	partial class PackageAgentResultContinuation
	{
		internal PackageAgentResultContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class AwaitPackageAgentBind
	{
		internal AwaitPackageAgentBind(WorkspacePackageModuleAgent @this, FSharpAsync<IPackageCacheModuleAgent> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class GetOrAddPackageContinuation
	{
		/// <summary>
		/// GetOrAddPackageContinuation, HandleStartSpanContinuation, StoppedLogContinuation and
		/// HandleStopSpanContinuation are the classes here that carry a Reply&lt;Unit&gt; besides
		/// the agent.
		/// </summary>
		internal GetOrAddPackageContinuation(WorkspacePackageModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class StartErrorLogContinuation
	{
		/// <summary>
		/// Keeps an Exception with the agent; StartErrorBind below adds a Unit computation to the
		/// same pair.
		/// </summary>
		internal StartErrorLogContinuation(WorkspacePackageModuleAgent @this, Exception ex)
		{
			this.@this = @this;
			this.ex = ex;
		}
	}

	partial class StartErrorBind
	{
		internal StartErrorBind(WorkspacePackageModuleAgent @this, Exception ex, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.ex = ex;
			this.computation = computation;
		}
	}

	partial class StartErrorHandler
	{
		/// <summary>
		/// Keeps an Activity with the agent; StartErrorTryWith below holds the same pair plus a
		/// Unit computation.
		/// </summary>
		internal StartErrorHandler(WorkspacePackageModuleAgent @this, Activity handleSpan)
		{
			this.@this = @this;
			this.handleSpan = handleSpan;
		}
	}

	partial class StartErrorTryWith
	{
		internal StartErrorTryWith(WorkspacePackageModuleAgent @this, Activity handleSpan, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.handleSpan = handleSpan;
			this.computation = computation;
		}
	}

	partial class HandleStartSpanContinuation
	{
		internal HandleStartSpanContinuation(WorkspacePackageModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class StoppedLogContinuation
	{
		internal StoppedLogContinuation(WorkspacePackageModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class HandleStopSpanContinuation
	{
		internal HandleStopSpanContinuation(WorkspacePackageModuleAgent @this, Reply<Unit> reply)
		{
			this.@this = @this;
			this.reply = reply;
		}
	}

	partial class CompletedContinuation
	{
		/// <summary>
		/// From here on, most classes hold only the agent. The Bind classes add just a Unit
		/// computation, and CompilationUnitResultContinuation and HandleMessageContinuation add a
		/// file or a message.
		/// </summary>
		internal CompletedContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class AwaitTranslationsBind
	{
		internal AwaitTranslationsBind(WorkspacePackageModuleAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class AwaitTranslationsContinuation
	{
		internal AwaitTranslationsContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class FlushBind
	{
		internal FlushBind(WorkspacePackageModuleAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class CompilationUnitResultContinuation
	{
		internal CompilationUnitResultContinuation(WorkspacePackageModuleAgent @this, CompilationUnitFile file)
		{
			this.@this = @this;
			// file is a CompilationUnitFile stored with the agent; HandleMessageContinuation below
			// does the same with a message.
			this.file = file;
		}
	}

	partial class HandleMessageContinuation
	{
		internal HandleMessageContinuation(WorkspacePackageModuleAgent @this, WorkspacePackageModuleAgentMessage msg)
		{
			this.@this = @this;
			this.msg = msg;
		}
	}

	partial class StartCheckContinuation
	{
		internal StartCheckContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StartCheckBind
	{
		internal StartCheckBind(WorkspacePackageModuleAgent @this, FSharpAsync<Unit> computation)
		{
			this.@this = @this;
			this.computation = computation;
		}
	}

	partial class StartOperationContinuation
	{
		internal StartOperationContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StartAsyncContinuation
	{
		internal StartAsyncContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class PostCompleteContinuation
	{
		internal PostCompleteContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class StoppedOperationContinuation
	{
		internal StoppedOperationContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class CompleteAsyncStateContinuation
	{
		internal CompleteAsyncStateContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}

	partial class CompleteAsyncContinuation
	{
		internal CompleteAsyncContinuation(WorkspacePackageModuleAgent @this)
		{
			this.@this = @this;
		}
	}
}
