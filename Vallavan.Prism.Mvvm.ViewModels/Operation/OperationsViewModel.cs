/*
 * Tracks operations from start to finish for the UI. Monitor adds each operation to a running list
 * on the WPF dispatcher, raises OperationStarted, waits for its Completion task, then moves it to
 * the front of a completed list. Both lists are exposed read-only, and each move raises change
 * notifications for the count properties. Disposal cancels the running operations and waits for
 * the ones that accepted cancellation.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Serilog;
using Vallavan.Basis.Cleanup;

namespace Vallavan.Prism.Mvvm.ViewModels.Operation;

public sealed class OperationStartedEventArgs(Task task, Boolean isVisible) : EventArgs
{
    public Task    Task      { get; } = task;
    public Boolean IsVisible { get; } = isVisible;
}

public sealed class OperationsViewModel : ViewModel, IAsyncDisposable
{
    private readonly ResourceTracker<OperationsViewModel>  usage     = new();
    private readonly ObservableCollection<OperationViewModel> running   = [];
    private readonly ObservableCollection<OperationViewModel> completed = [];

    public OperationsViewModel(ILogger logger)
    {
    }

    public event OperationStarted OperationStarted;

    /// <summary>
    /// Each read wraps the live list in a new read-only view, so the view shows later changes but
    /// is a different object on every access.
    /// </summary>
    public ReadOnlyObservableCollection<OperationViewModel> Running => new (running);
    public Int32 RunningCount        => Running.Count;
    public Int32 VisibleRunningCount => Running.Count(x => x.IsVisible);

    public ReadOnlyObservableCollection<OperationViewModel> Completed => new (completed);
    public Int32 CompletedCount        => Completed.Count;
    public Int32 VisibleCompletedCount => Completed.Count(x => x.IsVisible);

    /// <summary>
    /// This is lazy, so TryCancel runs only when the sequence is enumerated, and only operations
    /// where it returns true are yielded.
    /// </summary>
    private IEnumerable<OperationViewModel> CancelAllSequence() => Running.Where(op => op.TryCancel());
    
    public Boolean ContainsTag(Object tag)    => Running.Contains(tag);
    public Boolean TagExists(Predicate<Object> test) => Running.Any(x => test(x));
    
    public void Monitor(OperationViewModel op)
    {
        async Task AddAndWait()
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                running.Add(op);

                OperationStarted?
                    .Invoke(this, new OperationStartedEventArgs(op.Completion, op.IsVisible));
                
                OnPropertyChanged(nameof(RunningCount));
                OnPropertyChanged(nameof(VisibleRunningCount));
            });

            // Any fault or cancellation of the operation is swallowed so that the operation still
            // moves to the completed list.
            try                                    { await Task.Run(() => op.Completion); }
            catch                                  { }
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                running  .Remove(op);
                // Inserting at index 0 keeps the most recently finished operation first.
                completed.Insert(0, op);
                
                OnPropertyChanged(nameof(RunningCount));
                OnPropertyChanged(nameof(VisibleRunningCount));
                OnPropertyChanged(nameof(CompletedCount));
                OnPropertyChanged(nameof(VisibleCompletedCount));
            });
        }
        
        // The task is not awaited, so Monitor returns at once while the move happens in the
        // background.
        _ = AddAndWait();
    }
    
    public ValueTask DisposeAsync() => usage.DisposeAsyncFunc(async () =>
    {
        // Only operations that accepted cancellation are awaited; with none, WhenAll completes
        // immediately.
        await Task.WhenAll(CancelAllSequence().Select(x => x.Completion));
    });
}
