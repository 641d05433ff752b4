/*
 * Tracks one owner object's disposal through a three-step state that moves forward only, using
 * compare-and-swap so that exactly one caller wins each transition. All trackers for the same
 * TOwner share one counter resource, which the static constructor fetches from
 * GlobalResourceTracker. The dispose helpers run the caller's cleanup only if they win the start
 * transition, then mark completion, which decrements the per-type counter once. Lost attempts are
 * recorded as activity exception events when someone is listening, and Guard throws once the
 * object has left the using state.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Basis.Cleanup
{
    [Serializable]
    public sealed partial class ResourceTracker<TOwner>
    {
        // resource metrics

        internal static IGlobalResource resource;

        /// <summary>
        /// Runs once per closed TOwner type before first use, so every tracker of that type shares
        /// this resource.
        /// </summary>
        static ResourceTracker()
        {
            resource = GlobalResourceTracker.EnsureTypeRegistered<TOwner>();
        }

        // instance state

        internal int instanceId;

        /// <summary>
        /// Changed only through Interlocked.CompareExchange and read through Volatile.Read by the
        /// Is* properties, so it never moves backwards.
        /// </summary>
        internal int state; // 0 = using, 1 = disposing, 2 = disposed

        // instance methods

        internal void DebugDisposeAttempt(bool result, [CallerMemberName] string memberName = "")
        {
            // Only a lost transition is recorded; successful ones leave no trace.
            if (result == false)
            {
                // Skips building the event arguments when no listener is attached, and nothing is
                // recorded when Activity.Current is null.
                if (PrismActivitySources.activitySource.HasListeners())
                {
                    Activity? activity = Activity.Current;

                    // memberName comes from CallerMemberName, so a lost TryStartDispose produces
                    // "RepeatedTryStartDisposeCall".
                    string errorName = $"Repeated{memberName}Call";
                    activity?.AddExceptionEvent(errorName, new[] { new Tuple<string, object>("owner_type", resource.TypeName), new Tuple<string, object>("instance_id", instanceId) });
                }
            }
        }

        internal void HandleDisposed()
        {
            // Reached only from a winning transition into state 2, so it runs at most once per
            // instance.
            ResourceCounters<TOwner>.OnDispose();
        }

        public UsageState Value => (UsageState) state;

        public bool IsUsing => Volatile.Read(ref state) == 0;

        public bool IsDisposing => Volatile.Read(ref state) == 1;

        public bool IsDisposed => Volatile.Read(ref state) == 2;

        public int InstanceId => instanceId;

        /// <summary>
        /// For type name Foo and id 3 this gives "Foo[3]".
        /// </summary>
        public string Descriptor => $"{resource.TypeName}[{instanceId}]";

        public string DescriptorWithId(object id)
        {
            // For id "x" this gives "Foo[3:x]".
            return $"{resource.TypeName}[{instanceId}:{id}]";
        }

        public static IGlobalResourceMetrics Metrics => resource;

        public bool TryStartDispose()
        {
            bool result = Interlocked.CompareExchange(ref this.state, 1, 0) == 0; // 0 using -> state 1 disposing
            DebugDisposeAttempt(result);

            return result;
        }

        public bool TryCompleteDispose()
        {
            // Succeeds only after a winning TryStartDispose, and completion runs the counter
            // decrement.
            bool result = Interlocked.CompareExchange(ref this.state, 2, 1) == 1; // 1 disposing -> state 2 disposed
            DebugDisposeAttempt(result);

            if (result)
                HandleDisposed();

            return result;
        }

        public bool TryDispose() // unified for use by finalizers
        {
            // Jumps straight from using to disposed; it fails if a two-step disposal has already
            // started, so a finalizer then does nothing.
            bool result = Interlocked.CompareExchange(ref this.state, 2, 0) == 0; // state 0 using -> state 2 disposed
            DebugDisposeAttempt(result);

            if (result)
                HandleDisposed();

            return result;
        }

        public void DisposeSync(FSharpFunc<Unit, Unit> action)
        {
            if (TryStartDispose())
            {
                // If the action throws, completion is skipped and the state stays at disposing, so
                // IsDisposing stays true and Guard keeps throwing.
                action.Invoke(null);
                bool _ = TryCompleteDispose();
            }
        }

        public async ValueTask DisposeAsync(FSharpFunc<Unit, Task<Unit>> action, FSharpOption<ILogger>? logger = null)
        {
            if (TryStartDispose())
            {
                try
                {
                    // Exceptions from the cleanup are logged and swallowed, so the state still
                    // moves on to disposed.
                    await action.Invoke(null);
                }
                catch (Exception e)
                {
                    // A null or None logger falls back to Serilog's static Log.Logger.
                    ILogger logger_ = logger != null ? logger.Value : Log.Logger;
                    logger_?.Error(e, "{0}.DisposeAsync", ResourceCounters<TOwner>.TypeName);
                }

                bool completed = TryCompleteDispose();
            }
        }

        public ValueTask DisposeAsync(FSharpFunc<Unit, Task> action, FSharpOption<ILogger>? logger = null)
        {
            return DisposeAsync(
                FuncConvert.FromFunc<Unit, Task<Unit>>(async unit =>
                {
                    await action.Invoke(unit);
                    // null is the F# unit value that the Task<Unit> overload expects.
                    return null;
                }),
                logger
            );
        }

        public void DisposeSyncAction(Action action)
        {
            DisposeSync(FuncConvert.FromFunc<Unit, Unit>(_ =>
                {
                    action.Invoke();
                    return null;
                })
            );
        }

        public ValueTask DisposeAsyncFunc(Func<Task> action)
        {
            return DisposeAsync(FuncConvert.FromFunc<Unit, Task>((unit) => action()), null);
        }

        public ValueTask DisposeAsyncFunc(Func<Task> action, ILogger logger)
        {
            // A null logger becomes Some(null) here, so the catch block logs nothing.
            return DisposeAsync(FuncConvert.FromFunc<Unit, Task>((unit) => action()), FSharpOption<ILogger>.Some(logger));
        }

        public void Guard(FSharpOption<string>? objectName = null)
        {
            // Only the using state passes; both disposing and disposed throw.
            if (Volatile.Read(ref state) == 0)
                return;

            string typeDescriptor = $"{ResourceCounters<TOwner>.TypeName}#{instanceId}";

            // With no name given, the exception names the object as, for example, "Foo#3", which
            // differs from the bracketed Descriptor format.
            string fullObjectName = objectName?.Value ?? typeDescriptor;

            throw new ObjectDisposedException(fullObjectName);
        }
    }
}
