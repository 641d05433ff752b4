/*
 * Builds F# async workflows, as closure objects, that tear down a graph server service's
 * background commit analysis and remove its temp graph database files. Cleanup starts in
 * CleanupTempGraphFiles. When deletion is enabled, it starts two deletions as child computations:
 * the "triples" subdirectory and the whole service data directory. It then awaits both in parallel
 * under a three second limit and logs any failure rather than rethrowing it. After that,
 * ResetCodeGraphStats zeroes the shared node and edge counters, marks progress complete and logs
 * the elapsed time. The commit analysis pieces wrap computations in try-with handlers, clear the
 * service's commitAnalysis field, and cancel a token source inside a using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Server;

namespace CodeGraphServiceAsync;

internal static partial class AsyncClosures {
  internal sealed partial class CommitAnalysisDisposeGuard : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public GraphServerService @this;
    public FSharpAsync<Unit> computation;
    internal CommitAnalysisDisposeGuard(GraphServerService @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

    /// <summary>
    /// Runs computation under a try-with whose handler is a GraphDisposeErrorHandler built over the
    /// same service, so exceptions from computation reach that handler instead of going straight to
    /// the caller.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new GraphDisposeErrorHandler(@this));
    }
  }

  /// <summary>
  /// Body of the using block in UsingCancellationSource; the parameter it receives is ignored and
  /// the captured tokenSource, the same object the using block binds, is the one cancelled.
  /// </summary>
  internal sealed class CancelTokenSourceAction : FSharpFunc<CancellationTokenSource, FSharpAsync<Unit>> {
    public CancellationTokenSource tokenSource;

    internal CancelTokenSourceAction(CancellationTokenSource tokenSource) {
      this.tokenSource = tokenSource;
    }

    /// <summary>
    /// Cancel runs synchronously before the empty async is returned, so cancellation is already
    /// signalled when the using block ends and disposes the source.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(CancellationTokenSource source) {
      tokenSource.Cancel();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  internal sealed class UsingCancellationSource : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public CancellationTokenSource tokenSource;

    internal UsingCancellationSource(CancellationTokenSource tokenSource) {
      this.tokenSource = tokenSource;
    }

    /// <summary>
    /// The using workflow disposes tokenSource on exit from the body, so the source is cancelled
    /// first and disposed afterwards.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<CancellationTokenSource, Unit>(
        tokenSource, new CancelTokenSourceAction(tokenSource));
    }
  }

  internal sealed partial class LogCommitAnalysisDisposeError : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>> {
    public GraphServerService @this;
    internal LogCommitAnalysisDisposeError(GraphServerService @this) { this.@this = @this; }

    /// <summary>
    /// Returning Some treats every exception as handled: it is logged and the workflow continues
    /// with unit, so a failed dispose does not propagate to whoever awaits this step.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex) {
      ILoggerExtensions.logError(@this.logger, ex, "Error disposing background commit analysis", Array.Empty<object>());
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  internal sealed partial class CommitAnalysisDisposeTry : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public GraphServerService @this;
    public FSharpAsync<Unit> computation;
    internal CommitAnalysisDisposeTry(GraphServerService @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // Same pattern as CommitAnalysisDisposeGuard, but the handler is the logging one, which
      // swallows every exception after logging it.
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new LogCommitAnalysisDisposeError(@this));
    }
  }

  internal sealed partial class ClearCommitAnalysis : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public GraphServerService @this;
    internal ClearCommitAnalysis(GraphServerService @this) { this.@this = @this; }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      // Runs as a continuation, so code reading commitAnalysis after this step sees null.
      @this.commitAnalysis = null;
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Continuation that ignores the unit result of the first step and hands back the already built
  /// second computation, so that BindSequence can run two computations one after the other.
  /// </summary>
  internal sealed class ReturnComputation2 : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal ReturnComputation2(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      return computation2;
    }
  }

  /// <summary>
  /// Runs computation1, then calls part2 with its unit result to get and run the next computation;
  /// an exception escaping computation1 skips part2.
  /// </summary>
  internal sealed class BindSequence : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal BindSequence(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  /// <summary>
  /// Stateless, so one shared Instance serves every caller; it discards the Unit array from the
  /// parallel run, which holds one element per job.
  /// </summary>
  internal sealed class IgnoreResults : FSharpFunc<FSharpAsync<Unit[]>, FSharpAsync<Unit>> {
    internal IgnoreResults() {
    }

    public override FSharpAsync<Unit> Invoke(FSharpAsync<Unit[]> results) {
      return FSharpAsync.Ignore<Unit[]>(results);
    }

    internal static readonly IgnoreResults Instance = new IgnoreResults();
  }

  internal sealed class AwaitParallelJobs : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<FSharpAsync<Unit[]>> computation;

    internal AwaitParallelJobs(FSharpAsync<FSharpAsync<Unit[]>> computation) {
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // The awaiter of the parallel child is run, so the reset waits until the deletions finish
      // or time out.
      return AsyncPrimitives.Bind<Unit, FSharpAsync<Unit[]>>(ctxt, computation, IgnoreResults.Instance);
    }
  }

  internal sealed class RunJobsInParallel : FSharpFunc<FSharpAsync<Unit>, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> firstJob;

    internal RunJobsInParallel(FSharpAsync<Unit> firstJob) {
      this.firstJob = firstJob;
    }

    /// <summary>
    /// firstJob and secondJob are awaiters of children that are already running, so Parallel waits
    /// on both deletions rather than starting them. The limit is
    /// (int)TimeSpan.FromSeconds(3).TotalMilliseconds, which is 3000 ms. If both have not finished
    /// by then, awaiting the child raises a timeout, which DeleteTempGraphFilesGuard logs.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(FSharpAsync<Unit> secondJob) {
      var timeout = TimeSpan.FromSeconds(3d);
      var jobs =
        FSharpList<FSharpAsync<Unit>>.Cons(firstJob,
          FSharpList<FSharpAsync<Unit>>.Cons(secondJob, FSharpList<FSharpAsync<Unit>>.Empty));
      // A null max degree leaves concurrency unlimited, so for this two-item list both awaiters
      // run at once.
      var parallel = FSharpAsync.Parallel<Unit>(jobs, null);
      var child = FSharpAsync.StartChild<Unit[]>(parallel, FSharpOption<int>.Some((int)timeout.TotalMilliseconds));
      return AsyncPrimitives.MakeAsync<Unit>(new AwaitParallelJobs(child));
    }
  }

  internal sealed class AwaitJobAndChild : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> firstJob;
    public FSharpAsync<FSharpAsync<Unit>> computation;

    internal AwaitJobAndChild(FSharpAsync<Unit> firstJob, FSharpAsync<FSharpAsync<Unit>> computation) {
      this.firstJob = firstJob;
      this.computation = computation;
    }

    /// <summary>
    /// computation is the StartChild for the data directory deletion; binding it starts that child
    /// and yields its awaiter, which RunJobsInParallel receives as secondJob.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, FSharpAsync<Unit>>(ctxt, computation, new RunJobsInParallel(firstJob));
    }
  }

  internal sealed partial class DeleteDataDirectoryAsync : FSharpFunc<FSharpAsync<Unit>, FSharpAsync<Unit>> {
    public GraphServerService @this;
    internal DeleteDataDirectoryAsync(GraphServerService @this) { this.@this = @this; }

    /// <summary>
    /// firstJob is the awaiter of the triples deletion, which is already started; the deletion of
    /// the whole data directory is now started as a second child, so both deletions run
    /// concurrently before either is awaited.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(FSharpAsync<Unit> firstJob) {
      string dataPath = GraphServerEnv.resolveServiceDataPath(@this.serviceId);
      var deletion = IOExtensions.deleteDirectoryAsync(dataPath, true, 5u, null, null);
      var child = FSharpAsync.StartChild<Unit>(deletion, null);
      return AsyncPrimitives.MakeAsync<Unit>(new AwaitJobAndChild(firstJob, child));
    }
  }

  internal sealed partial class StartDataDirectoryCleanup : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public GraphServerService @this;
    public FSharpAsync<FSharpAsync<Unit>> computation;
    internal StartDataDirectoryCleanup(GraphServerService @this, FSharpAsync<FSharpAsync<Unit>> computation) { this.@this = @this; this.computation = computation; }

    /// <summary>
    /// Binding the StartChild computation starts the triples deletion and passes its awaiter on as
    /// firstJob.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, FSharpAsync<Unit>>(ctxt, computation, new DeleteDataDirectoryAsync(@this));
    }
  }

  internal sealed partial class DeleteTriplesDirectory : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public GraphServerService @this;
    internal DeleteTriplesDirectory(GraphServerService @this) { this.@this = @this; }

    /// <summary>
    /// This runs inside Delay, so the path is resolved and the child is created only when the
    /// removal step executes, not when CleanupTempGraphFiles builds the workflow. For a data path
    /// D, this deletes D combined with "triples", and the next step deletes D itself.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      string path2 = Path.Combine(GraphServerEnv.resolveServiceDataPath(@this.serviceId), "triples");
      var deletion = IOExtensions.deleteDirectoryAsync(path2, true, 5u, null, null);
      var child = FSharpAsync.StartChild<Unit>(deletion, null);
      return AsyncPrimitives.MakeAsync<Unit>(new StartDataDirectoryCleanup(@this, child));
    }
  }

  internal sealed partial class LogTempGraphFilesError : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>> {
    public GraphServerService @this;
    internal LogTempGraphFilesError(GraphServerService @this) { this.@this = @this; }

    /// <summary>
    /// Logs the error and returns Some of an empty computation, so a failed or timed-out deletion
    /// still ends the removal step normally and the stats reset after it still runs.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex) {
      ILoggerExtensions.logError(@this.logger, ex, "Error removing temp graph database files", Array.Empty<object>());
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  internal sealed partial class DeleteTempGraphFilesGuard : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public GraphServerService @this;
    public FSharpAsync<Unit> computation;
    internal DeleteTempGraphFilesGuard(GraphServerService @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      // This covers failures while the deletion children are started, and failures inside the
      // children, which surface when their awaiters are run.
      return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new LogTempGraphFilesError(@this));
    }
  }

  internal sealed partial class ResetCodeGraphStats : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public GraphServerService @this;
    public long timestamp;
    public ObservableProgressInfo progress;
    internal ResetCodeGraphStats(GraphServerService @this, long timestamp, ObservableProgressInfo progress) { this.@this = @this; this.timestamp = timestamp; this.progress = progress; }

    /// <summary>
    /// Runs after the removal step in every case: when files were deleted, when deletion was turned
    /// off by the environment setting, or when deletion failed and the failure was logged.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      //
      // Clear the counter
      //
      CodeGraphCounter counter = @this.counter;
      // Each zeroing is atomic against concurrent updates, but the two counters are reset
      // separately, so a reader between these lines can see a zero node count with the old edge
      // count.
      Interlocked.Exchange(ref counter.nodeCount, 0);
      Interlocked.Exchange(ref counter.edgeCount, 0);

      progress.Step("Completed");

      // timestamp is read as a Stopwatch tick value, and GetElapsedTime measures from it to now,
      // so the logged duration includes the removal step.
      var elapsed = Stopwatch.GetElapsedTime(timestamp);

      @this.logger.Information(
                               "GraphServerService.DeactivateAndResetStatAsync " +
                               "completed in {Elapsed}", elapsed
                              );
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Ignores the unit from the removal step and returns the delayed stats reset, for SequenceSteps
  /// to run next.
  /// </summary>
  internal sealed class ContinueWith : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal ContinueWith(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      return computation2;
    }
  }

  /// <summary>
  /// Binds the removal step to the reset continuation; if an exception escapes computation1, part2
  /// is skipped and the counters are not reset.
  /// </summary>
  internal sealed class SequenceSteps : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    public FSharpAsync<Unit> computation1;
    public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

    internal SequenceSteps(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2) {
      this.computation1 = computation1;
      this.part2 = part2;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
    }
  }

  internal sealed partial class CleanupTempGraphFiles : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public GraphServerService @this;
    public long timestamp;
    public ObservableProgressInfo progress;
    internal CleanupTempGraphFiles(GraphServerService @this, long timestamp, ObservableProgressInfo progress) { this.@this = @this; this.timestamp = timestamp; this.progress = progress; }

    /// <summary>
    /// Progress is stepped first, so observers see the removal phase even when deletion is
    /// disabled. The removal step is chosen when this runs: the guarded, delayed deletion if
    /// EnvironmentVariables.DeleteTempGraphServerFiles is true, otherwise a logged warning and an
    /// empty computation.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      progress.Step("Removing temp graph database files");

      FSharpAsync<Unit> removal;
      if (EnvironmentVariables.DeleteTempGraphServerFiles) {
        var deletion =
          ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DeleteTriplesDirectory(@this));
        removal = AsyncPrimitives.MakeAsync<Unit>(new DeleteTempGraphFilesGuard(@this, deletion));
      } else {
        @this.logger.Warning
        ("Due to the environment variable 'PRISM_AL_DELETE_TEMP_GRAPH_FILES' " +
         "setting, temp files " + "are not deleted");
        removal = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }

      // Delay defers the counter reset and the completion log until SequenceSteps reaches them, so
      // they run after removal rather than while this method builds the workflow.
      var reset =
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ResetCodeGraphStats(@this, timestamp, progress));
      FSharpFunc<Unit, FSharpAsync<Unit>> next = new ContinueWith(reset);
      return AsyncPrimitives.MakeAsync<Unit>(new SequenceSteps(removal, next));
    }
  }

  /// <summary>
  /// Continuation of the same shape as ContinueWith: it ignores its unit argument and returns the
  /// stored computation.
  /// </summary>
  internal sealed class ReturnAfter : FSharpFunc<Unit, FSharpAsync<Unit>> {
    public FSharpAsync<Unit> computation2;

    internal ReturnAfter(FSharpAsync<Unit> computation2) {
      this.computation2 = computation2;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar) {
      return computation2;
    }
  }
}
