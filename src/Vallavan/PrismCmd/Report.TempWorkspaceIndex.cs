using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Spectre.Console;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Workspace;

namespace Vallavan.PrismCmd;

public static partial class Report {

  /// <summary>
  /// Loads and indexes a workspace through a new temporary package cache, showing the progress
  /// on the console. Strict loading fails with StrictSymbolIndexingException when a compilation
  /// unit does not parse. Disposing the result removes the temporary package cache.
  /// </summary>
  public static FSharpAsync<TempWorkspaceSymbolIndex> LoadTempWorkspaceSymbolIndexAsync(WorkspaceSourceRef sourceRef, ILogger logger, bool isStrict) =>
    ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new TempPackageCacheFactory(sourceRef, logger, isStrict));

  internal sealed partial class TempIndexFactory {
    public TempPackageCacheHelper packageCacheHelper;
    public ResetRef<WorkspaceSymbolIndex> symbols;

    internal TempIndexFactory(TempPackageCacheHelper packageCacheHelper, ResetRef<WorkspaceSymbolIndex> symbols) {
      this.packageCacheHelper = packageCacheHelper;
      this.symbols = symbols;
    }
  }

  /// <summary>The columns of the loading display: what is being done, the bar, the share done, a spinner.</summary>
  internal static ProgressColumn[] ProgressColumns() =>
    new ProgressColumn[] { new TaskDescriptionColumn(), new ProgressBarColumn(), new PercentageColumn(), new SpinnerColumn() };

  /// <summary>Shows the startup agent's stage and progress as one task until its index is complete.</summary>
  internal sealed class StartWorkspaceTask {
    readonly IWorkspaceStartupAgent agent;

    internal StartWorkspaceTask(IWorkspaceStartupAgent agent) {
      this.agent = agent;
    }

    public async Task<ResetRef<WorkspaceSymbolIndex>> Invoke(ProgressContext context) {
      ProgressTask task = context.AddTask("Loading workspace", maxValue: 1);
      Task<ResetRef<WorkspaceSymbolIndex>> completion = agent.Completion;
      while (!completion.IsCompleted) {
        WorkspaceStartupStage stage = agent.Stage;
        ProgressIndex progress = agent.Progress;
        task.Description = stage.IsDiscovery ? "Discovering modules" : stage.IsIndexing ? "Indexing files" : stage.IsCompleted ? "Completed" : "Loading workspace";
        task.IsIndeterminate = !progress.Total.IsValueSome;
        if (progress.Total.IsValueSome) {
          task.MaxValue = Math.Max(1, progress.Total.Value);
          task.Value = Math.Min(progress.Index, task.MaxValue);
        }
        await Task.WhenAny(completion, Task.Delay(100));
      }
      task.IsIndeterminate = false;
      task.Value = task.MaxValue;
      task.StopTask();
      return await completion;
    }
  }

  internal sealed partial class PackageCacheDelay {
    /// <summary>Removes the temporary package cache.</summary>
    public override FSharpAsync<Unit> Invoke(Unit unitVar) =>
      FSharpAsync.AwaitTask(packageCacheHelper.DisposeAsync().AsTask());
  }

  /// <summary>
  /// The outcome after the compensation: the computation's own outcome when the compensation
  /// succeeded, else the compensation's failure or cancellation.
  /// </summary>
  internal static void DispatchChoice<TResult, TError, TCancel, E2, E3>(FSharpChoice<TResult, TError, TCancel> result, FSharpChoice<Unit, E2, E3> compensationOutcome,
    FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel) where TError : Exception {
    switch (compensationOutcome) {
      case FSharpChoice<Unit, E2, E3>.Choice2Of3 failed:
        onError.Invoke((Exception)(object)failed.Item);
        return;
      case FSharpChoice<Unit, E2, E3>.Choice3Of3 cancelled:
        onCancel.Invoke((TCancel)(object)cancelled.Item);
        return;
    }
    switch (result) {
      case FSharpChoice<TResult, TError, TCancel>.Choice1Of3 success:
        onSuccess.Invoke(success.Item);
        break;
      case FSharpChoice<TResult, TError, TCancel>.Choice2Of3 error:
        onError.Invoke(error.Item);
        break;
      case FSharpChoice<TResult, TError, TCancel>.Choice3Of3 cancel:
        onCancel.Invoke(cancel.Item);
        break;
    }
  }

  /// <summary>Runs the compensation, then hands the computation's outcome on through DispatchChoice.</summary>
  internal static void DispatchAfterCompensation<TResult, TError, TCancel>(FSharpAsync<Unit> compensation, FSharpChoice<TResult, TError, TCancel> result,
    FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel) where TError : Exception {
    FSharpAsync.StartWithContinuations(compensation,
      new Choice1Continuation<TResult, TError, TCancel>(result, onSuccess, onError, onCancel),
      new ExceptionContinuation<TResult, TError, TCancel>(result, onSuccess, onError, onCancel),
      new CancelContinuation<TResult, TError, TCancel>(result, onSuccess, onError, onCancel),
      null);
  }
}
