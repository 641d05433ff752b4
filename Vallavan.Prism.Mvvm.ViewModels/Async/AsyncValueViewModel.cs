/*
 * Runs an asynchronous computation the first time Value is read and exposes its outcome as
 * bindable state. The first read marks the instance invoked, raises IsWorking and starts Compute
 * without awaiting it, then returns default. Compute settles a TaskCompletionSource on the WPF
 * dispatcher and raises the affected properties, so a later read of Value returns the result.
 * HasValue, HasError, Error, IsCanceled and IsWorking all read that one task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Async;

public class AsyncValueViewModel<T> : ViewModel, IComputationViewModel<T>
    where T : class
{
    private readonly Func<Task<T>> computation;
    private bool invoked;
    /// <summary>
    /// Guards invoked so that concurrent first reads of Value start Compute only once.
    /// </summary>
    private readonly Lock gate = new Lock();
    private readonly TaskCompletionSource<T> completion = new TaskCompletionSource<T>();

    public AsyncValueViewModel(Func<Task<T>> computation)
    {
        this.computation = computation;
    }

    public string? Error =>
        completion.Task.Exception?.Message;

    public bool HasError =>
        completion.Task.Exception is not null;
    
    public bool HasValue =>
        completion.Task.IsCompletedSuccessfully;

    public bool IsCanceled =>
        invoked && completion.Task.IsCanceled;

    public bool IsWorking =>
        invoked && !completion.Task.IsCompleted;

    private async Task Compute()
    {
        try
        {
            var result = await computation();

            // Completion and notifications run on the dispatcher thread; Invoke blocks this
            // continuation until the UI thread has run them, and it needs Application.Current to
            // exist.
            Application.Current.Dispatcher.Invoke(() =>
            {
                completion.SetResult(result);

                OnPropertyChanged(nameof(Value));
                OnPropertyChanged(nameof(HasValue));
                OnPropertyChanged(nameof(IsWorking));
            });
        }
        catch (Exception e) when (Ex.isCancel(e))
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                completion.SetCanceled();

                OnPropertyChanged(nameof(HasValue));
                OnPropertyChanged(nameof(IsCanceled));
                OnPropertyChanged(nameof(IsWorking));
            });
        }
        catch (Exception e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Error then reads the message of the task's AggregateException, which wraps e,
                // and not e.Message directly.
                completion.SetException(e);

                OnPropertyChanged(nameof(Error));
                OnPropertyChanged(nameof(HasError));
                OnPropertyChanged(nameof(IsWorking));
            });
        }
    }

    public T? Value
    {
        get
        {
            using (gate.EnterScope())
            {
                if (invoked)
                {
                    if (completion.Task.IsCompletedSuccessfully)
                        return completion.Task.Result;
                }
                else
                {
                    invoked = true;
                    OnPropertyChanged(nameof(IsWorking));
#pragma warning disable CS4014
                    // computation() starts synchronously here, while gate is held, up to its first
                    // incomplete await; the getter does not wait for the rest.
                    Compute();
#pragma warning restore CS4014
                }
            }

            // Reached on the first read and whenever the task is pending, canceled or faulted.
            return default;
        }
    }
}

/// <summary>
/// Non-generic form for computations that produce an object.
/// </summary>
public sealed class AsyncValueViewModel : AsyncValueViewModel<object>
{
    public AsyncValueViewModel(Func<Task<object>> computation) : base(computation) { }
}
