// Stands in for IcedTasks' AsyncEx module (the IcedTasks library is not served): awaiting a task
// inside an F# async.
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace IcedTasks;

public static class AsyncEx
{
    /// <summary>
    /// Awaits the task; a failed task raises its own exception (not an AggregateException) and a
    /// cancelled one cancels the async.
    /// </summary>
    public static FSharpAsync<T> AwaitTask<T>(Task<T> task) =>
        FSharpAsync.FromContinuations(FuncConvert.FromAction<Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>>(k =>
            task.ContinueWith(done =>
            {
                if (done.IsCanceled)
                {
                    k.Item3.Invoke(new OperationCanceledException());
                }
                else if (done.IsFaulted)
                {
                    var errors = done.Exception;
                    k.Item2.Invoke(errors.InnerExceptions.Count == 1 ? errors.InnerException : errors);
                }
                else
                {
                    k.Item1.Invoke(done.Result);
                }
            }, TaskScheduler.Default)));
}
