/*
 * Keeps a process-wide registry that maps each owner type to an entry holding its shared resource
 * counters and a list of weak references to its live objects. Non-generic lookups throw when the
 * type is absent, while generic ones first call EnsureTypeRegistered<T>. TrackObject feeds both
 * the counters and the weak list. Reaping calls ReapObjects, guarded by an atomic flag so that
 * only one ordinary reap runs at a time. A background reaper can repeat this on a fixed interval
 * inside an F# async.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis.Cleanup
{
    [Serializable]
    public sealed partial class GlobalResourceTracker
    {
        /// <summary>
        /// The map is immutable and the field is replaced as a whole, so a reader works on whatever
        /// snapshot it loaded.
        /// </summary>
        internal static ImmutableDictionary<Type, InternalGlobalResource> resourceMap = ImmutableDictionary<Type, InternalGlobalResource>.Empty;
        internal static FSharpList<InternalGlobalResource> resourceList = FSharpList<InternalGlobalResource>.Empty;

        internal static readonly Lock gate = new Lock();

        /// <summary>
        /// Its state is 1 while a guarded reap is running and 0 otherwise; only ReapCore flips it.
        /// </summary>
        internal static readonly AtomicBool reaping = new AtomicBool();

        public static IEnumerable<IGlobalResourceMetrics> Metrics
        {
            get {
                // The current map is read when the getter runs and the projection is lazy, so
                // enumeration sees that snapshot even if types are registered afterwards.
                return from entry in resourceMap.Values
                       select entry.resource;
            }
        }

        public static IGlobalResource GetTypeResource(Type ownerType)
        {
            // An unknown type gives an ArgumentException that names the type, not a
            // KeyNotFoundException.
            if (!resourceMap.ContainsKey(ownerType))
            {
                string message = $"Resource {ownerType.Name} not registered";
                throw new ArgumentException(message, nameof(ownerType));
            }

            InternalGlobalResource entry = resourceMap[ownerType];

            return entry.resource;
        }

        public static IGlobalResource GetTypeResource<T>()
        {
            IGlobalResource resource = EnsureTypeRegistered<T>();
            return resource;
        }

        public static IGlobalResourceMetrics GetTypeMetrics(Type ownerType)
        {
            if (!resourceMap.ContainsKey(ownerType))
            {
                string message = $"Resource {ownerType.Name} not registered";
                throw new ArgumentException(message, nameof(ownerType));
            }

            InternalGlobalResource entry = resourceMap[ownerType];

            return entry.resource;
        }

        public static IGlobalResourceMetrics GetTypeMetrics<T>()
        {
            IGlobalResource resource = EnsureTypeRegistered<T>();
            return resource;
        }

        public static WeakObjectList<object> GetObjectSet(Type ownerType)
        {
            if (!resourceMap.ContainsKey(ownerType))
            {
                string message = $"Resource {ownerType.Name} not registered";
                throw new ArgumentException(message, nameof(ownerType));
            }

            InternalGlobalResource entry = resourceMap[ownerType];

            return entry.weakObjects;
        }

        public static WeakObjectList<object> GetObjectSet<T>()
        {
            EnsureTypeRegistered<T>();

            // The indexer counts on EnsureTypeRegistered<T> having left an entry for typeof(T);
            // without one it throws KeyNotFoundException.
            return resourceMap[typeof(T)].weakObjects;
        }

        public static bool IsTypeRegistered(Type ownerType)
        {
            return resourceMap.ContainsKey(ownerType);
        }

        public static bool IsTypeRegistered<T>()
        {
            return resourceMap.ContainsKey(typeof(T));
        }

        public static void TrackObject<T>(T @object) where T : class
        {
            IGlobalResource resource = EnsureTypeRegistered<T>();
            // The counter is bumped before the object is added, and the list holds only a weak
            // reference, so tracking does not keep the object alive.
            resource.OnNew();

            WeakObjectList<object> setObj = GetObjectSet<T>();
            setObj.addRef(new WeakReference<object>(@object));
        }

        public static bool Reap()
        {
            // Returns false without doing anything when another guarded reap holds the flag.
            return ReapCore(false);
        }

        public static void ForceReap()
        {
            // Runs ReapObjects even while a guarded reap is in progress, so two reaps may overlap.
            bool _ = ReapCore(true);
        }

        public static FSharpAsync<Unit> ReaperAsync(TimeSpan interval)
        {
            // Delay keeps the async cold, so each run starts a new loop, and the bind hands the
            // loop the cancellation token of the running async, which lets cancelling that async
            // stop the loop.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                        FSharpAsync.CancellationToken,
                        FuncConvert.FromFunc<CancellationToken, FSharpAsync<Unit>>(token =>
                            FSharpAsync.AwaitTask(ReaperLoop(interval, token))))));
        }

        private static async Task ReaperLoop(TimeSpan interval, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // Reaps once at start, then waits; cancellation during the delay throws and ends
                // the loop.
                Reap();
                await Task.Delay(interval, token);
            }
        }

        public static void StartReaper(FSharpOption<TimeSpan>? interval = null)
        {
            // A null or None interval becomes 5 seconds.
            TimeSpan interval_ = Operators.DefaultArg(interval, TimeSpan.FromSeconds(5));

            FSharpAsync<Unit> async = ReaperAsync(interval_);
            // With no token passed, the loop runs under F#'s default cancellation token, and no
            // handle is returned to stop it.
            FSharpAsync.Start(async, null);
        }

        internal static bool ReapCore(bool force)
        {
            // Only the caller that moves the flag from 0 to 1 runs the guarded reap.
            if (Interlocked.CompareExchange(ref reaping.state, 1, 0) == 0)
            {
                try
                {
                    ReapObjects();
                }
                finally
                {
                    // The flag is reset in finally, so a throwing ReapObjects does not block later
                    // reaps; the exception still propagates.
                    bool _ = Interlocked.CompareExchange(ref reaping.state, 0, 1) == 1;
                }
                return true;
            }

            // A forced reap skips the flag entirely and leaves it untouched.
            if (force)
            {
                ReapObjects();
                return true;
            }

            return false;
        }
    }
}
