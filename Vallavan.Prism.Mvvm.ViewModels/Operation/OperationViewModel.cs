namespace Vallavan.Prism.Mvvm.ViewModels.Operation;

/// <summary>
/// A background operation: the task that completes with it, whether it is shown, and how to
/// cancel it (none when it cannot be cancelled).
/// </summary>
public class OperationViewModel(Task completion, CancellationTokenSource? cancellation, bool isVisible) : ViewModel
{
    public Task Completion { get; } = completion;

    public bool IsVisible { get; } = isVisible;

    /// <summary>
    /// Asks a cancellable operation that is still running to stop; true when it was asked.
    /// </summary>
    public bool TryCancel()
    {
        if (cancellation is null || Completion.IsCompleted)
            return false;
        cancellation.Cancel();
        return true;
    }
}
