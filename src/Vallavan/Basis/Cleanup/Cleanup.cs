/*
 * Declares contracts for tracking global resources: a manager told of creations and of deaths by
 * count, per-type metrics with counters and a snapshot, a queue that takes dispose actions, and an
 * internal pairing of one resource with a list of objects.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis.Cleanup;

[Interface] public interface IGlobalResourceManager {
    void OnNew();
    void OnDead(int count);
}

[Interface] public interface IGlobalResourceMetrics {
    Type Type { get; }
    string TypeName { get; }
    int NewCount { get; }
    int UseCount { get; }
    int AliveCount { get; }
    int ActiveCount { get; }
    ResourceMetrics Snapshot { get; }
}

[Interface] public interface ITaglessCleanupQueue {
    void Add(DisposeAction action);
}

[Sealed] [Serializable] internal sealed class InternalGlobalResource {
    internal IGlobalResource resource;
    internal WeakObjectList<object> weakObjects;
}
