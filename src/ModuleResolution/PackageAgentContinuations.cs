/*
 * Drives a workspace package-module agent as a chain of async continuation objects covering its
 * start, its message handling and its completion. A Start message opens a trace span and runs a
 * guarded chain inside a try/with: get or add the package cache agent, await its Completion, and
 * check for the package manifest. The chain then records the module file, lists the compilation
 * unit files, fixes the progress total and starts translation loading as a parallel task. With no
 * files it waits for translations and completes at once. Otherwise each file goes to the parser
 * agent, and each CompilationUnitParseResult message adds one unit of progress until the last one
 * flushes notifications, awaits translations and resolves completion. All steps share the agent's
 * mutable fields: state, files, progress, completion, fileTally and translationsTask.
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

namespace ModuleResolution
{
internal static partial class PackageAgentContinuations
{
  /// <summary>
  /// Assigns the shared trace first and then writes the marker 3. Every handler that opens a span
  /// compares against that marker before using the trace, so a handler that passes the check always
  /// sees an assigned trace.
  /// </summary>
  static PackageAgentContinuations()
  {
    WorkspacePackageModuleAgent.trace = new Trace<WorkspacePackageModuleAgent>(PrismActivitySources.activitySource);
    WorkspacePackageModuleAgent.StaticInitState = 3;
  }

  [Serializable]
  internal sealed partial class TranslationsLoadedContinuation : FSharpFunc<FSharpList<TranslationFileMetadata>, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Carries the logger used for the timing message.
    /// </summary>
    public WorkspacePackageModuleAgentOptions options;

    /// <summary>
    /// Started in LoadTranslationsAsyncStart and stopped here, so Elapsed covers the whole
    /// translation scan, including gathering the sequence into a list.
    /// </summary>
    public Stopwatch clock;

    /// <summary>
    /// Stores the collected list on the agent as an immutable array, which replaces any previous
    /// value. The debug line is written only when at least one file's metadata was loaded. For
    /// example, 4 files read in 120 ms log N = 4 with that elapsed time, while an empty list leaves
    /// an empty array and logs nothing.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(FSharpList<TranslationFileMetadata> translationsList)
    {
      @this.translations = ImmutableArray.CreateRange<TranslationFileMetadata>(translationsList);
      clock.Stop();
      if (@this.translations.Length > 0)
      {
        options.logger.Debug<string, int, TimeSpan>("{agent:l} loaded metadata from {N} translation files in {Elapsed}", @this.agentDescriptor, @this.translations.Length, clock.Elapsed);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class LoadTranslationsBindState : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    public WorkspacePackageModuleAgentOptions options;

    public Stopwatch clock;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<FSharpList<TranslationFileMetadata>> computation;

    /// <summary>
    /// Runs the translation-list computation and passes its result to
    /// TranslationsLoadedContinuation. The same agent, options and stopwatch are carried forward,
    /// so the timing started earlier is the one that gets stopped.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, FSharpList<TranslationFileMetadata>>(ctxt, computation,
        new TranslationsLoadedContinuation(@this, options, clock)
      );
    }
  }

  [Serializable]
  internal sealed partial class LoadTranslationsAsyncStart : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public WorkspacePackageModuleAgentOptions options;

    /// <summary>
    /// Starts the stopwatch and builds the translation scan for this agent, reached through its
    /// self reference. The scan is metadata-only, both language arguments accept all languages, and
    /// the resulting async sequence is gathered into a list. Nothing is read here; the scan runs
    /// only when the returned async executes, which happens when ScanModuleFilesContinuation starts
    /// it as a task.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      Stopwatch clock = Stopwatch.StartNew();
      FSharpAsync<FSharpList<TranslationFileMetadata>> computation = FSharp.Control.AsyncSeq.toListAsync<TranslationFileMetadata>(WorkspaceTranslationScanner.loadTranslationFilesFromModuleAgentAsync(LanguagePrimitives.IntrinsicFunctions.CheckThis<WorkspacePackageModuleAgent>(@this.self.contents), WorkspaceTranslationScanner.LoadKind.Metadata, Vallavan.Syntax.Xliff.AcceptedLanguages.All, Vallavan.Syntax.Xliff.AcceptedLanguages.All, null, options.logger));
      return AsyncPrimitives.MakeAsync<Unit>(
        new LoadTranslationsBindState(@this, options, clock, computation)
      );
    }
  }

  [Serializable]
  internal sealed partial class ZeroCompilationUnitLogger : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public IFileProvider packageCacheModuleFileProvider;

    public FilePathPattern searchPattern;

    public WorkspacePackageModuleAgentOptions options;

    public FilePath searchPath;

    public FSharpOption<FileName> physicalSearchPath;

    /// <summary>
    /// Runs only on the path where the listing found no compilation unit files, after the
    /// translations task has finished. No parse result will ever arrive on this path, so this is
    /// where the agent moves through Started to Completed and resolves its completion.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg5)
    {
      @this.state = WorkspacePackageModuleAgentState.Started;
      options.logger.Information<string, FilePath>("{agent:l} started.", @this.agentDescriptor, searchPath);
      FilePath a = options.packageCacheScopePath;
      Serilog.ILogger e = options.logger;
      // Holds four log arguments: the agent descriptor, the scope path's name, the physical path
      // name, and the search pattern. Slot 2 is filled in just below.
      object[] i = new object[4] { @this.agentDescriptor, a.Name,
        null, null };
      int m = 2;
      FSharpOption<string> b;
      FSharpOption<string> o;
      if (physicalSearchPath != null)
      {
        FSharpOption<FileName> c = physicalSearchPath;
        FileName d = c.Value;
        o = FSharpOption<string>.Some(d.Name);
      }
      else
      {
        o = null;
      }

      b = o;
      // When TryResolve found no physical name for the scope directory, the literal placeholder is
      // logged in its place.
      i[m] = b != null ? b.Value : "<not-applicable>";
      i[3] = searchPattern;
      e.Information("{agent:l} zero compilation unit files at {path} which corresponds to physical path {physPath}.", i);
      // Writes a Verbose summary of the provider, tagged with the agent descriptor, so its
      // contents appear in the log when the search matched nothing.
      Vallavan.FileSystem.IFileProviderExtensions.LogSummary(packageCacheModuleFileProvider, options.logger, Serilog.Events.LogEventLevel.Verbose, FSharpOption<string>.Some(@this.agentDescriptor));
      @this.state = WorkspacePackageModuleAgentState.Completed;
      // Resolves completion with a null result, which releases anything awaiting the agent. This
      // is the only resolution on the zero-file path, because CompletedContinuation is reached
      // only through parse results.
      @this.completion.SetResult(null);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class ZeroCompilationUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    public IFileProvider packageCacheModuleFileProvider;

    public FilePathPattern searchPattern;

    public WorkspacePackageModuleAgentOptions options;

    public FilePath searchPath;

    public FSharpOption<FileName> physicalSearchPath;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    /// <summary>
    /// Binds the await on translationsTask before the logger runs. The agent therefore reports
    /// Completed only after translation metadata has been stored, and an exception from the task
    /// skips the logger entirely.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        new ZeroCompilationUnitLogger(@this, packageCacheModuleFileProvider, searchPattern, options, searchPath, physicalSearchPath)
      );
    }
  }

  /// <summary>
  /// Adapts the agent to the callback shape that CompilationUnitParseRequest takes. Each parsed
  /// file is passed to IWorkspaceModuleAgent.CompilationUnitParseResult on the agent instance
  /// captured at construction.
  /// </summary>
  [Serializable]
  internal sealed class CompilationUnitParseCallback : FSharpFunc<CompilationUnitFile, Unit>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IWorkspaceModuleAgent objectArg;

    [DebuggerNonUserCode]
    internal CompilationUnitParseCallback(IWorkspaceModuleAgent objectArg)
    {
      this.objectArg = objectArg;
    }

    public override Unit Invoke(CompilationUnitFile arg00)
    {
      objectArg.CompilationUnitParseResult(arg00);
      return null;
    }
  }

  [Serializable]
  internal sealed partial class ParseCompilationUnitFunc : FSharpFunc<FilePath, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public IFileProvider packageCacheModuleFileProvider;

    public WorkspacePackageModuleAgentOptions options;

    /// <summary>
    /// Called once per listed path by the For loop in ScanModuleFilesContinuation. It submits a
    /// request holding the provider, the path, the module id, the module's preprocessor symbols and
    /// a callback to the agent, then returns at once. Results arrive later through the callback, so
    /// the loop never waits for parsing to finish.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(FilePath compilationUnitPath)
    {
      options.compilationUnitParserAgent.Parse(new CompilationUnitParseRequest(packageCacheModuleFileProvider, compilationUnitPath, @this.moduleId, @this.resolution.Module.PreprocessorSymbols, new CompilationUnitParseCallback(LanguagePrimitives.IntrinsicFunctions.CheckThis<WorkspacePackageModuleAgent>(@this.self.contents))));
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class TranslationsStartedLog : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public WorkspacePackageModuleAgentOptions options;

    /// <summary>
    /// Runs after every parse request has been queued and marks the agent Started. On this path,
    /// Completed is set later by CompletedContinuation, once progress reports that all files are
    /// done.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      @this.state = WorkspacePackageModuleAgentState.Started;
      options.logger.Information<string>("{agent:l} started.", @this.agentDescriptor);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Ignores the unit result of the first step and returns the already-built second computation.
  /// This lets SequentialBind run two asyncs back to back.
  /// </summary>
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

  /// <summary>
  /// Runs computation1 and then part2 in the same async context. Under F# async Bind rules, an
  /// exception or cancellation in computation1 means part2 never runs.
  /// </summary>
  [Serializable]
  internal sealed class SequentialBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [DebuggerNonUserCode]
    internal SequentialBind(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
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
  internal sealed partial class ScanModuleFilesContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public IFileProvider packageCacheModuleFileProvider;

    public FilePath path;

    /// <summary>
    /// The main scan step, reached after the manifest check. It records the module file, lists the
    /// compilation unit files, sets the progress total and fileTally, and starts translations in
    /// parallel. It then picks the zero-file path or the parse path. The order matters:
    /// translationsTask must be assigned before either path awaits it.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // The module file is wrapped with a successful resolution result, the same Module the rest of
      // the agent uses.
      WorkspaceFile a = WorkspaceFile.NewModuleFile(new ModuleFile(Vallavan.Workspace.IFileProviderExtensions.GetFileStamp(packageCacheModuleFileProvider, path), FSharpResult<Module, Exception>.NewOk(@this.resolution.Module)));
      // Prepends the file, so files holds the newest entry first.
      @this.files = FSharpList<WorkspaceFile>.Cons(a, @this.files);
      // The module file counts as one unit of progress, which is why the total below adds one.
      @this.progress = @this.progress.Increment;
      @this.fileUpdated.Trigger(a, null);
      // Uses ALFilePathPattern for modules with ShowMyCode set and
      // MountableSymbolReferenceFilePathPattern for all others.
      FilePathPattern b = @this.resolution.Module.ShowMyCode ? WorkspaceFilePatterns.ALFilePathPattern : WorkspaceFilePatterns.MountableSymbolReferenceFilePathPattern;
      WorkspacePackageModuleAgentOptions c = @this.Options;
      FilePath d = c.packageCacheScopePath;
      // Tries to map the scope directory to a physical name. The result is used only in the
      // zero-file log message.
      FSharpOption<FileName> e = Vallavan.FileSystem.IFileProviderExtensions.TryResolve(packageCacheModuleFileProvider, FileName.NewDirectory(d));
      c.logger.Debug<string, string, FilePathPattern>("{agent:l} searching {searchPath} recursively using {searchPattern}.", @this.agentDescriptor, d.Name, b);
      // Lists the whole tree under the package cache scope path that matches the chosen pattern.
      // The listing is materialized once, so the same list can be counted and then iterated.
      FSharpList<FilePath> f = SeqModule.ToList<FilePath>(Vallavan.Workspace.IFileProviderExtensions.GetFilesWithPattern(packageCacheModuleFileProvider, d, PathRecursionDepth.Bottom, b));
      // The total is the file count plus the module file. For example, 10 files give a total of
      // 11, and after the module file's increment ten parse results are still needed; no files
      // give a total of 1.
      uint g = (uint)(f.Length + 1);
      @this.progress = @this.progress.WithTotal(g);
      // Publishes the same total to waiters. If a later step fails, StartErrorLogContinuation uses
      // TrySetException because the value may already have been set here.
      @this.fileTally.SetResult(g);
      WorkspacePackageModuleAgent s = @this;
      FSharpAsync<Unit> i = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
        new LoadTranslationsAsyncStart(@this, c)
      );
      // Starts translation loading eagerly as a task under the agent's cancellation token, so it
      // overlaps parsing. The task is awaited immediately on the zero-file path, or in
      // AwaitTranslationsContinuation after the last parse result.
      s.translationsTask = FSharpAsync.StartAsTask<Unit>(i, null, FSharpOption<CancellationToken>.Some(@this.cts.Token));
      // With no files, no parse result can ever drive completion, so this branch waits for
      // translations itself and then completes through ZeroCompilationUnitLogger.
      if (f.Length == 0)
      {
        i = FSharpAsync.AwaitTask(@this.translationsTask);
        return AsyncPrimitives.MakeAsync<Unit>(
          new ZeroCompilationUnitBind(@this, packageCacheModuleFileProvider, b, c, d, e, i)
        );
      }
      else
      {
        IEnumerable<FilePath> m = f;
        // Submits one parse request per listed path, in list order. Each submission returns
        // immediately, so this loop finishes before any parsing does.
        i = ExtraTopLevelOperators.DefaultAsyncBuilder.For<FilePath>(m,
          new ParseCompilationUnitFunc(@this, packageCacheModuleFileProvider, c)
        );
        FSharpAsync<Unit> o = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
          new TranslationsStartedLog(@this, c)
        );
        // After the loop, TranslationsStartedLog runs and marks the agent Started.
        FSharpFunc<Unit, FSharpAsync<Unit>> p = new ContinueWithComputation(o);
        return AsyncPrimitives.MakeAsync<Unit>(
          new SequentialBind(i, p)
        );
      }
    }
  }

  /// <summary>
  /// Returns the delayed scan step, ignoring the manifest check's unit result.
  /// </summary>
  [Serializable]
  internal sealed class ReturnComputation2 : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;

    [DebuggerNonUserCode]
    internal ReturnComputation2(FSharpAsync<Unit> computation2)
    {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0)
    {
      return computation2;
    }
  }

  /// <summary>
  /// Sequences the manifest check before the scan in one async context.
  /// </summary>
  [Serializable]
  internal sealed class SequentialBind2 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [DebuggerNonUserCode]
    internal SequentialBind2(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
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
  internal sealed partial class CheckManifestContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public IPackageCacheModuleAgent packageAgentResult;

    /// <summary>
    /// Runs after the package cache agent's Completion. It looks for NavxManifest.xml under the
    /// package's local path. A missing manifest is only logged as an error, and both branches
    /// continue into the same scan.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg3)
    {
      IFileProvider a = @this.getPackageCacheModuleFileProvider();
      FilePath b = packageAgentResult.LocalPath.Combine("NavxManifest.xml");
      FSharpAsync<Unit> d;
      if (a.Exists(FileName.NewFile(b)))
      {
        d = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else
      {
        @this.Options.logger.Error<string>("Unexpected missing package manifest in package cache module agent; expected to find {path}", b.Name);
        d = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      // The manifest path b is passed on as the scan's path, and it supplies the module file's
      // stamp.
      FSharpAsync<Unit> e = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
        new ScanModuleFilesContinuation(@this, a, b)
      );
      FSharpFunc<Unit, FSharpAsync<Unit>> f = new ReturnComputation2(e);
      return AsyncPrimitives.MakeAsync<Unit>(
        new SequentialBind2(d, f)
      );
    }
  }

  [Serializable]
  internal sealed partial class PackageCacheBindContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    public IPackageCacheModuleAgent packageAgentResult;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    /// <summary>
    /// Awaits the package agent's Completion before the manifest check, so files are only looked
    /// for after that agent has finished.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        new CheckManifestContinuation(@this, packageAgentResult)
      );
    }
  }

  [Serializable]
  internal sealed partial class PackageAgentResultContinuation : FSharpFunc<IPackageCacheModuleAgent, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Keeps the package cache agent in package, which CompleteAsyncStateContinuation later
    /// completes. It then waits on that agent's Completion task and discards the PackageCommit
    /// value.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(IPackageCacheModuleAgent packageAgentResult)
    {
      @this.package = FSharpOption<IPackageCacheModuleAgent>.Some(packageAgentResult);
      FSharpAsync<Unit> a = FSharpAsync.Ignore<PackageCommit>(FSharpAsync.AwaitTask<PackageCommit>(packageAgentResult.Completion));
      return AsyncPrimitives.MakeAsync<Unit>(
        new PackageCacheBindContinuation(@this, packageAgentResult, a)
      );
    }
  }

  [Serializable]
  internal sealed partial class AwaitPackageAgentBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<IPackageCacheModuleAgent> computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Waits for GetOrAddAsync to produce the package cache agent, then hands it to
      // PackageAgentResultContinuation.
      return AsyncPrimitives.Bind<Unit, IPackageCacheModuleAgent>(ctxt, computation,
        new PackageAgentResultContinuation(@this)
      );
    }
  }

  [Serializable]
  internal sealed partial class GetOrAddPackageContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public Reply<Unit> reply;

    /// <summary>
    /// Replies Ok to the Start request before any package work, so the caller of Start is released
    /// right away. Failures that happen later reach waiters through completion and fileTally, not
    /// through this reply.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      reply.Ok(null);
      FileProviderFileAccessor a = new FileProviderFileAccessor(@this.Options.fileProvider, @this.resolution.DefinitionPath);
      // Asks the shared package cache agent for this module's agent. It passes an accessor to the
      // module's definition file, the resolved Module, and null as the third argument.
      FSharpAsync<IPackageCacheModuleAgent> d = @this.Options.packageCacheAgent.GetOrAddAsync(a, FSharpOption<Module>.Some(@this.resolution.Module), null);
      return AsyncPrimitives.MakeAsync<Unit>(
        new AwaitPackageAgentBind(@this, d)
      );
    }
  }

  [Serializable]
  internal sealed partial class StartErrorLogContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public Exception ex;

    /// <summary>
    /// Runs after pending file-update notifications are flushed. It stores the exception in the
    /// state, logs it, faults fileTally unless it already holds a value, and faults completion so
    /// that awaiting callers see the error.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg8)
    {
      @this.state = WorkspacePackageModuleAgentState.NewError(ex);
      Vallavan.Basis.ILoggerExtensions.LogException(@this.Options.logger, ex, "{agent:l} start error.", new object[1] { @this.agentDescriptor });
      bool flag = @this.fileTally.TrySetException(ex);
      @this.completion.SetException(ex);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class StartErrorBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    public Exception ex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        new StartErrorLogContinuation(@this, ex)
      );
    }
  }

  [Serializable]
  internal sealed partial class StartErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    public WorkspacePackageModuleAgent @this;

    public Activity handleSpan;

    /// <summary>
    /// Catches any exception from the start chain and records it on the span. Returning Some marks
    /// the exception as handled here instead of rethrown, and the flush-then-log steps run in its
    /// place.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
    {
      Vallavan.Basis.OTelExtensions.RecordException(handleSpan, ex);
      FSharpAsync<Unit> a = @this.fileUpdated.FlushAsync;
      return FSharpOption<FSharpAsync<Unit>>.Some(AsyncPrimitives.MakeAsync<Unit>(
        new StartErrorBind(@this, ex, a)
      ));
    }
  }

  [Serializable]
  internal sealed partial class StartErrorTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    public Activity handleSpan;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    /// <summary>
    /// Wraps the whole delayed start chain, so a failure in any step bound from
    /// GetOrAddPackageContinuation onward ends in StartErrorHandler.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation,
        new StartErrorHandler(@this, handleSpan)
      );
    }
  }

  [Serializable]
  internal sealed partial class HandleStartSpanContinuation : FSharpFunc<Activity, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public Reply<Unit> reply;

    /// <summary>
    /// Receives the span opened for Start. The start chain is built delayed, so it first runs when
    /// the try/with executes it, which keeps the chain's exceptions inside the handler.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity handleSpan)
    {
      FSharpAsync<Unit> a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
        new GetOrAddPackageContinuation(@this, reply)
      );
      return AsyncPrimitives.MakeAsync<Unit>(
        new StartErrorTryWith(@this, handleSpan, a)
      );
    }
  }

  [Serializable]
  internal sealed partial class StoppedLogContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public Reply<Unit> reply;

    /// <summary>
    /// Handles Complete by marking the agent Completed, logging, and replying Ok. It leaves
    /// completion and translationsTask untouched.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      @this.state = WorkspacePackageModuleAgentState.Completed;
      @this.Options.logger.Information<string>("{agent:l} stopped.", @this.agentDescriptor);
      reply.Ok(null);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed class StopErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    public Reply<Unit> reply;

    public Activity handleSpan;

    [DebuggerNonUserCode]
    internal StopErrorHandler(Reply<Unit> reply, Activity handleSpan)
    {
      this.reply = reply;
      this.handleSpan = handleSpan;
    }

    /// <summary>
    /// On failure, records the exception on the span and sends it through the reply instead of Ok.
    /// The error is then marked handled, so the message loop continues.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
    {
      Vallavan.Basis.OTelExtensions.RecordException(handleSpan, ex);
      reply.Fail(ex);
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  [Serializable]
  internal sealed class StopErrorTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public Reply<Unit> reply;

    public Activity handleSpan;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal StopErrorTryWith(Reply<Unit> reply, Activity handleSpan, FSharpAsync<Unit> computation)
    {
      this.reply = reply;
      this.handleSpan = handleSpan;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Guards StoppedLogContinuation, so an exception there goes to StopErrorHandler.
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation,
        new StopErrorHandler(reply, handleSpan)
      );
    }
  }

  [Serializable]
  internal sealed partial class HandleStopSpanContinuation : FSharpFunc<Activity, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public Reply<Unit> reply;

    /// <summary>
    /// Builds the stop steps delayed and inside the try/with, so they run under the Complete span.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity handleSpan)
    {
      FSharpAsync<Unit> a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
        new StoppedLogContinuation(@this, reply)
      );
      return AsyncPrimitives.MakeAsync<Unit>(
        new StopErrorTryWith(reply, handleSpan, a)
      );
    }
  }

  [Serializable]
  internal sealed partial class CompletedContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// The final step of the parse path, reached only after the flush and the translations await.
    /// It marks the agent Completed and resolves completion.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg13)
    {
      @this.state = WorkspacePackageModuleAgentState.Completed;
      @this.completion.SetResult(null);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class AwaitTranslationsBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        new CompletedContinuation(@this)
      );
    }
  }

  [Serializable]
  internal sealed partial class AwaitTranslationsContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Awaiting translationsTask here makes completion wait for translation metadata as well as for
    /// every file. A faulted or canceled task makes this await throw, and CompletedContinuation is
    /// then skipped.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg12)
    {
      FSharpAsync<Unit> a = FSharpAsync.AwaitTask(@this.translationsTask);
      return AsyncPrimitives.MakeAsync<Unit>(
        new AwaitTranslationsBind(@this, a)
      );
    }
  }

  [Serializable]
  internal sealed partial class FlushBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    /// <summary>
    /// Flushes pending fileUpdated notifications before awaiting translations, so subscribers have
    /// received every file before completion resolves.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        new AwaitTranslationsContinuation(@this)
      );
    }
  }

  [Serializable]
  internal sealed partial class CompilationUnitResultContinuation : FSharpFunc<Activity, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public CompilationUnitFile file;

    /// <summary>
    /// Handles one parse result: the file is wrapped, stored, counted and announced. Most results
    /// return at once. For example, with a total of 11, the tenth result brings progress to 11, so
    /// HasCompleted holds and the flush, translations await and completion follow.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity _arg11)
    {
      WorkspaceFile a = WorkspaceFile.NewCompilationUnitFile(file);
      // Unless objects are kept in memory, the stored copy passes through WithoutContents, while subscribers
      // still receive the unmodified file.
      WorkspaceFile b = @this.Options.keepObjectsInMemory ? a : Vallavan.Workspace.WorkspaceFileExtensions.WithoutContents(a);
      @this.files = FSharpList<WorkspaceFile>.Cons(b, @this.files);
      @this.progress = @this.progress.Increment;
      // Subscribers get the file a, which keeps its contents even when the stored copy b had them
      // removed.
      @this.fileUpdated.Trigger(a, null);
      if (@this.progress.HasCompleted)
        {
          FSharpAsync<Unit> c = @this.fileUpdated.FlushAsync;
          return AsyncPrimitives.MakeAsync<Unit>(
            new FlushBind(@this, c)
          );
        }

      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class HandleMessageContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public WorkspacePackageModuleAgentMessage msg;

    /// <summary>
    /// The dispatch point for every agent message. A message that the current state cannot process
    /// is answered as dropped and logged. Otherwise each of the three message kinds runs under its
    /// own trace span, whose lifetime Using ties to the handler's computation.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      if (!@this.state.CanProcess(msg))
      {
        msg.ReplyDroppedMessage();
        msg.Descriptor.LogTo(@this.Options.logger, @this.agentDescriptor, false);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      WorkspacePackageModuleAgentMessage a = msg;
      // Type tests pick the case. Any message that is neither Complete nor
      // CompilationUnitParseResult is treated as Start through a direct cast.
      bool flag = !(a is WorkspacePackageModuleAgentMessage.Complete);
      if (flag)
      {
        bool flag2 = !(a is WorkspacePackageModuleAgentMessage.CompilationUnitParseResult);
        if (flag2)
        {
          WorkspacePackageModuleAgentMessage.Start start = (WorkspacePackageModuleAgentMessage.Start)(object)msg;
          Reply<Unit> item = start.item;
          // Checks against the marker written by the static constructor and calls FailStaticInit
          // when it is below 3, before the static trace is touched.
          if (WorkspacePackageModuleAgent.StaticInitState < 3)
          {
            LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
          }

          Activity activity = WorkspacePackageModuleAgent.trace.Debug("HandleMessage.Start");
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity,
            new HandleStartSpanContinuation(@this, item)
          );
        }
        else
        {
          WorkspacePackageModuleAgentMessage.CompilationUnitParseResult compilationUnitParseResult = (WorkspacePackageModuleAgentMessage.CompilationUnitParseResult)(object)msg;
          CompilationUnitFile item2 = compilationUnitParseResult.item;
          if (WorkspacePackageModuleAgent.StaticInitState < 3)
          {
            LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
          }

          // Per-file results open their span at Verbose level, while Start and Stop use Debug.
          Activity activity2 = WorkspacePackageModuleAgent.trace.Verbose("HandleMessage.CompilationUnitParseResult");
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity2,
            new CompilationUnitResultContinuation(@this, item2)
          );
        }
      }
      else
      {
        WorkspacePackageModuleAgentMessage.Complete complete = (WorkspacePackageModuleAgentMessage.Complete)(object)msg;
        Reply<Unit> item3 = complete.item;
        if (WorkspacePackageModuleAgent.StaticInitState < 3)
        {
          LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }

        Activity activity3 = WorkspacePackageModuleAgent.trace.Debug("HandleMessage.Stop");
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity3,
          new HandleStopSpanContinuation(@this, item3)
        );
      }
    }
  }

  [Serializable]
  internal sealed class ErrorDirectiveResult : FSharpFunc<AsyncActivation<ErrorDirective>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ErrorDirective value;

    [DebuggerNonUserCode]
    internal ErrorDirectiveResult(ErrorDirective value)
    {
      this.value = value;
    }

    /// <summary>
    /// Completes the activation with the stored value, without any asynchronous step.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<ErrorDirective> ctxt)
    {
      return AsyncActivation<ErrorDirective>.Success(ctxt, value);
    }
  }

  [Serializable]
  internal sealed class FailDirectiveContinuation : FSharpFunc<Unit, FSharpAsync<ErrorDirective>>
  {
    [DebuggerNonUserCode]
    internal FailDirectiveContinuation()
    {
    }

    /// <summary>
    /// Produces ErrorDirective.Fail as an async result. The class holds no state, so the single
    /// FailDirectiveInstance serves every use.
    /// </summary>
    public override FSharpAsync<ErrorDirective> Invoke(Unit unitVar)
    {
      ErrorDirective value = ErrorDirective.Fail;
      return AsyncPrimitives.MakeAsync<ErrorDirective>(
        new ErrorDirectiveResult(value)
      );
    }

    internal static readonly FailDirectiveContinuation FailDirectiveInstance = 
      new FailDirectiveContinuation();
  }

  [Serializable]
  internal sealed class NoOpContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerNonUserCode]
    internal NoOpContinuation()
    {
    }

    /// <summary>
    /// Stateless unit continuation kept as one shared instance.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    internal static readonly NoOpContinuation NoOpInstance = 
      new NoOpContinuation();
  }

  [Serializable]
  internal sealed class StartMessageFactory : FSharpFunc<Reply<Unit>, WorkspacePackageModuleAgentMessage>
  {
    [DebuggerNonUserCode]
    internal StartMessageFactory()
    {
    }

    /// <summary>
    /// Wraps the reply channel that PostAndAsyncReply supplies into a Start message. One shared
    /// instance serves all posts.
    /// </summary>
    public override WorkspacePackageModuleAgentMessage Invoke(Reply<Unit> Item)
    {
      return WorkspacePackageModuleAgentMessage.NewStart(Item);
    }

    internal static readonly StartMessageFactory StartMessageFactoryInstance = 
      new StartMessageFactory();
  }

  [Serializable]
  internal sealed class SuccessUnitResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal SuccessUnitResult()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Finishes with a unit success value.
      return AsyncActivation<Unit>.Success(ctxt, null);
    }

    internal static readonly SuccessUnitResult SuccessUnitResultInstance = 
      new SuccessUnitResult();
  }

  [Serializable]
  internal sealed class SuccessUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerNonUserCode]
    internal SuccessUnitAsync()
    {
    }

    /// <summary>
    /// Turns the unit success into an async so that it can be bound after another step.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg18)
    {
      return AsyncPrimitives.MakeAsync<Unit>(
        SuccessUnitResult.SuccessUnitResultInstance
      );
    }

    internal static readonly SuccessUnitAsync SuccessUnitAsyncInstance = 
      new SuccessUnitAsync();
  }

  [Serializable]
  internal sealed class AwaitUnitBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal AwaitUnitBind(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    /// <summary>
    /// Runs the posted Start request and then succeeds with unit, so StartAsync resumes only after
    /// the agent has replied to Start.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        SuccessUnitAsync.SuccessUnitAsyncInstance
      );
    }
  }

  [Serializable]
  internal sealed partial class StartCheckContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Posts Start only when the state equals Initial; in any other state it finishes without
    /// posting. The post uses the ambient token, and AwaitUnitBind waits for the reply.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit _arg17)
    {
      WorkspacePackageModuleAgentState a = @this.state;
      bool flag = a.Equals(WorkspacePackageModuleAgentState.Initial, LanguagePrimitives.GenericEqualityComparer);
      if (flag)
      {
        FSharpAsync<Unit> a2 = @this.PostAndAsyncReply<Unit>(
          StartMessageFactory.StartMessageFactoryInstance, AgentCancellation.AmbientPostToken);
        return AsyncPrimitives.MakeAsync<Unit>(
          new AwaitUnitBind(a2)
        );
      }

      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class StartCheckBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public WorkspacePackageModuleAgent @this;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Sends the reactor notification before the state check runs.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        new StartCheckContinuation(@this)
      );
    }
  }

  [Serializable]
  internal sealed partial class StartOperationContinuation : FSharpFunc<Activity, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Reports a Started operation for WorkspacePackageModuleAgent to the reactor, whatever the
    /// state turns out to be, and then moves on to the Initial check.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Activity _arg16)
    {
      FSharpAsync<Unit> a = @this.Options.reactor.Invoke(Operation<PrismEvent>.NewStarted(PrismEvent.WorkspacePackageModuleAgent));
      return AsyncPrimitives.MakeAsync<Unit>(
        new StartCheckBind(@this, a)
      );
    }
  }

  [Serializable]
  internal sealed partial class StartAsyncContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Entry of StartAsync. It opens an Info span named StartAsync that covers the reactor
    /// notification and the optional Start post.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      if (WorkspacePackageModuleAgent.StaticInitState < 3)
      {
        LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
      }

      Activity activity = WorkspacePackageModuleAgent.trace.Info("StartAsync");
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity,
        new StartOperationContinuation(@this)
      );
    }
  }

  [Serializable]
  internal sealed class UnitSuccessResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal UnitSuccessResult()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Finishes with a unit success value after the package agent's CompleteAsync.
      return AsyncActivation<Unit>.Success(ctxt, null);
    }

    internal static readonly UnitSuccessResult UnitSuccessResultInstance = 
      new UnitSuccessResult();
  }

  [Serializable]
  internal sealed class UnitSuccessAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerNonUserCode]
    internal UnitSuccessAsync()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg20)
    {
      return AsyncPrimitives.MakeAsync<Unit>(
        UnitSuccessResult.UnitSuccessResultInstance
      );
    }

    internal static readonly UnitSuccessAsync UnitSuccessAsyncInstance = 
      new UnitSuccessAsync();
  }

  [Serializable]
  internal sealed class ContinueCompleteBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal ContinueCompleteBind(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Runs the package cache agent's CompleteAsync and then succeeds with unit, so the Complete
      // post waits for it.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        UnitSuccessAsync.UnitSuccessAsyncInstance
      );
    }
  }

  [Serializable]
  internal sealed class CompleteMessageFactory : FSharpFunc<Reply<Unit>, WorkspacePackageModuleAgentMessage>
  {
    [DebuggerNonUserCode]
    internal CompleteMessageFactory()
    {
    }

    /// <summary>
    /// Wraps the reply channel into a Complete message. One shared instance serves all posts.
    /// </summary>
    public override WorkspacePackageModuleAgentMessage Invoke(Reply<Unit> Item)
    {
      return WorkspacePackageModuleAgentMessage.NewComplete(Item);
    }

    internal static readonly CompleteMessageFactory CompleteMessageFactoryInstance = 
      new CompleteMessageFactory();
  }

  [Serializable]
  internal sealed class DiscardedUnitResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal DiscardedUnitResult()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }

    internal static readonly DiscardedUnitResult DiscardedUnitResultInstance = 
      new DiscardedUnitResult();
  }

  [Serializable]
  internal sealed class DiscardedUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerNonUserCode]
    internal DiscardedUnitAsync()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg21)
    {
      return AsyncPrimitives.MakeAsync<Unit>(
        DiscardedUnitResult.DiscardedUnitResultInstance
      );
    }

    internal static readonly DiscardedUnitAsync DiscardedUnitAsyncInstance = 
      new DiscardedUnitAsync();
  }

  [Serializable]
  internal sealed class PostCompleteBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal PostCompleteBind(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Waits for the reply to the posted Complete message and then succeeds.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        DiscardedUnitAsync.DiscardedUnitAsyncInstance
      );
    }
  }

  [Serializable]
  internal sealed partial class PostCompleteContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Posts Complete to this agent and waits for the reply. The reply comes from
    /// StoppedLogContinuation, or from StopErrorHandler when that step throws.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      FSharpAsync<Unit> a = @this.PostAndAsyncReply<Unit>(
        CompleteMessageFactory.CompleteMessageFactoryInstance, AgentCancellation.AmbientPostToken);
      return AsyncPrimitives.MakeAsync<Unit>(
        new PostCompleteBind(a)
      );
    }
  }

  [Serializable]
  internal sealed class ContinueWithComputation2 : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;

    [DebuggerNonUserCode]
    internal ContinueWithComputation2(FSharpAsync<Unit> computation2)
    {
      this.computation2 = computation2;
    }

    /// <summary>
    /// Returns the delayed Complete post once the package agent step has finished.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar0)
    {
      return computation2;
    }
  }

  [Serializable]
  internal sealed class SequentialBind3 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [DebuggerNonUserCode]
    internal SequentialBind3(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
    {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Sequences the package agent step, or Zero when there is none, before the Complete post.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  [Serializable]
  internal sealed class ReadyUnitResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal ReadyUnitResult()
    {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }

    internal static readonly ReadyUnitResult ReadyUnitResultInstance = 
      new ReadyUnitResult();
  }

  [Serializable]
  internal sealed class ReadyUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerNonUserCode]
    internal ReadyUnitAsync()
    {
    }

    public override FSharpAsync<Unit> Invoke(Unit _arg22)
    {
      return AsyncPrimitives.MakeAsync<Unit>(
        ReadyUnitResult.ReadyUnitResultInstance
      );
    }

    internal static readonly ReadyUnitAsync ReadyUnitAsyncInstance = 
      new ReadyUnitAsync();
  }

  [Serializable]
  internal sealed class StoppedBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal StoppedBind(FSharpAsync<Unit> computation)
    {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Waits for the reactor's Stopped notification and then succeeds.
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation,
        ReadyUnitAsync.ReadyUnitAsyncInstance
      );
    }
  }

  [Serializable]
  internal sealed partial class StoppedOperationContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // Reports Stopped to the reactor. SequentialBind4 runs this after the state-dependent part,
      // in every state, unless that part throws.
      FSharpAsync<Unit> a = @this.Options.reactor.Invoke(Operation<PrismEvent>.NewStopped(PrismEvent.WorkspacePackageModuleAgent));
      return AsyncPrimitives.MakeAsync<Unit>(
        new StoppedBind(a)
      );
    }
  }

  [Serializable]
  internal sealed class ContinueWithComputation3 : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation2;

    [DebuggerNonUserCode]
    internal ContinueWithComputation3(FSharpAsync<Unit> computation2)
    {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar0)
    {
      // Returns the delayed Stopped notification after the state-dependent part.
      return computation2;
    }
  }

  [Serializable]
  internal sealed class SequentialBind4 : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    [DebuggerNonUserCode]
    internal SequentialBind4(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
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
  internal sealed partial class CompleteAsyncStateContinuation : FSharpFunc<Activity, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

      /// <summary>
      /// When the state's tag is 2 or 3, nothing is completed or posted, and only Stopped is
      /// reported. Otherwise the stored package cache agent is completed first if there is one,
      /// then Complete is posted to this agent, then Stopped is reported. If Start never reached
      /// PackageAgentResultContinuation, package is None and that step is skipped.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Activity _arg19)
      {
        int i = @this.state.Tag switch
        {
          2 or
          3 => 1,
          _ => 0
        };

        FSharpAsync<Unit> a;
        FSharpAsync<Unit> b;
        FSharpAsync<Unit> f;
        FSharpFunc<Unit, FSharpAsync<Unit>> g;
        FSharpAsync<Unit> o;
        if (i != 0)
        {
          o = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        else
        {
          FSharpOption<IPackageCacheModuleAgent> c = @this.package;
          FSharpAsync<Unit> m;
          if (c != null)
          {
            FSharpOption<IPackageCacheModuleAgent> d = c;
            IPackageCacheModuleAgent e = d.Value;
            // Completes the package cache agent before this agent handles Complete.
            f = e.CompleteAsync();
            m = AsyncPrimitives.MakeAsync<Unit>(
              new ContinueCompleteBind(f)
            );
          }
          else {
            m = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }

          b = m;
          f = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
            new PostCompleteContinuation(@this)
          );
          g = new ContinueWithComputation2(f);
          o = AsyncPrimitives.MakeAsync<Unit>(
            new SequentialBind3(b, g)
          );
        }

        a = o;
        b = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
          new StoppedOperationContinuation(@this)
        );
        g = new ContinueWithComputation3(b);
        return AsyncPrimitives.MakeAsync<Unit>(
          new SequentialBind4(a, g)
        );
    }
  }

  [Serializable]
  internal sealed partial class CompleteAsyncContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public WorkspacePackageModuleAgent @this;

    /// <summary>
    /// Entry of CompleteAsync. It checks the static marker and runs the state-dependent steps under
    /// an Info span named CompleteAsync.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      if (WorkspacePackageModuleAgent.StaticInitState < 3)
      {
        LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
      }

      Activity activity = WorkspacePackageModuleAgent.trace.Info("CompleteAsync");

      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity,
        new CompleteAsyncStateContinuation(@this)
      );
    }
  }
}
}
