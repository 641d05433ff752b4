using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.FSharp.Collections;

namespace Vallavan.Basis.Cleanup;

/// <summary>The counters of one resource type and the hooks that move them.</summary>
public interface IGlobalResource : IGlobalResourceMetrics, IGlobalResourceManager {
}

public enum UsageState {
    Using = 0,
    Disposing = 1,
    Disposed = 2
}

/// <summary>A flag for Interlocked: 0 is false, 1 is true.</summary>
public sealed class AtomicBool {
    public int state;
}

public delegate void DisposeAction();

/// <summary>
/// Counters of one resource type at one moment: New counts tracked objects ever created, Alive
/// those not yet collected, Use the ResourceTracker instances issued, Active those not disposed.
/// </summary>
[Serializable]
public sealed record ResourceMetrics(string TypeName, int NewCount, int UseCount, int AliveCount, int ActiveCount);

internal sealed class GlobalResource : IGlobalResource {
    int newCount;
    int useCount;
    int aliveCount;
    int activeCount;

    internal GlobalResource(Type type) {
        this.Type = type;
    }

    public Type Type { get; }
    public string TypeName => Type.Name;
    public int NewCount => Volatile.Read(ref newCount);
    public int UseCount => Volatile.Read(ref useCount);
    public int AliveCount => Volatile.Read(ref aliveCount);
    public int ActiveCount => Volatile.Read(ref activeCount);
    public ResourceMetrics Snapshot => new ResourceMetrics(TypeName, NewCount, UseCount, AliveCount, ActiveCount);

    public void OnNew() {
        Interlocked.Increment(ref newCount);
        Interlocked.Increment(ref aliveCount);
    }

    public void OnDead(int count) => Interlocked.Add(ref aliveCount, -count);

    /// <summary>Counts a new user of the resource and gives its instance id, from 1.</summary>
    internal int OnUse() {
        Interlocked.Increment(ref activeCount);
        return Interlocked.Increment(ref useCount);
    }

    internal void OnDisposed() => Interlocked.Decrement(ref activeCount);
}

/// <summary>Weak references to the live objects of one type; Prune drops the collected ones.</summary>
public sealed class WeakObjectList<T> where T : class {
    readonly List<WeakReference<T>> refs = new List<WeakReference<T>>();

    public void addRef(WeakReference<T> reference) {
        lock (refs) {
            refs.Add(reference);
        }
    }

    public int Count {
        get {
            lock (refs) {
                return refs.Count;
            }
        }
    }

    /// <summary>Removes the references whose object was collected and returns how many.</summary>
    internal int Prune() {
        lock (refs) {
            return refs.RemoveAll(reference => !reference.TryGetTarget(out _));
        }
    }
}

public static class ResourceCounters<TOwner> {
    static readonly GlobalResource resource = (GlobalResource)GlobalResourceTracker.EnsureTypeRegistered<TOwner>();

    public static string TypeName => resource.TypeName;

    internal static int OnUse() => resource.OnUse();

    public static void OnDispose() => resource.OnDisposed();
}

/// <summary>
/// Cleanup actions, run last-added first on Dispose; an action that throws does not stop the
/// others. T tags the queue's owner kind.
/// </summary>
public sealed class CleanupQueue<T> : ITaglessCleanupQueue, IDisposable {
    readonly Stack<DisposeAction> actions = new Stack<DisposeAction>();

    CleanupQueue() {
    }

    public static CleanupQueue<T> Create() => new CleanupQueue<T>();

    public void Add(DisposeAction action) {
        lock (actions) {
            actions.Push(action);
        }
    }

    public void Dispose() {
        List<Exception> errors = new List<Exception>();
        while (true) {
            DisposeAction next;
            lock (actions) {
                if (!actions.TryPop(out next)) {
                    break;
                }
            }
            try {
                next();
            } catch (Exception ex) {
                errors.Add(ex);
            }
        }
        if (errors.Count > 0) {
            throw new AggregateException(errors);
        }
    }
}

public sealed partial class ResourceTracker<TOwner> {
    public ResourceTracker() {
        this.instanceId = ResourceCounters<TOwner>.OnUse();
    }
}

public sealed partial class GlobalResourceTracker {
    public static IGlobalResource EnsureTypeRegistered<T>() {
        if (resourceMap.TryGetValue(typeof(T), out InternalGlobalResource found)) {
            return found.resource;
        }
        lock (gate) {
            if (resourceMap.TryGetValue(typeof(T), out found)) {
                return found.resource;
            }
            InternalGlobalResource entry = new InternalGlobalResource {
                resource = new GlobalResource(typeof(T)),
                weakObjects = new WeakObjectList<object>()
            };
            resourceList = FSharpList<InternalGlobalResource>.Cons(entry, resourceList);
            resourceMap = resourceMap.Add(typeof(T), entry);
            return entry.resource;
        }
    }

    /// <summary>Drops collected objects from every weak list and counts them dead.</summary>
    internal static void ReapObjects() {
        foreach (InternalGlobalResource entry in resourceList) {
            int dead = entry.weakObjects.Prune();
            if (dead > 0) {
                entry.resource.OnDead(dead);
            }
        }
    }
}
