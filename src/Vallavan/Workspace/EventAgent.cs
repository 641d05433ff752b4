using System.Collections.Immutable;
using System.Threading.Channels;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;

namespace Vallavan.Workspace;

/// <summary>
/// A source of events that subscribers receive one at a time, in the order they were raised.
/// </summary>
public interface IEventAgent<T> {
    ILogger Logger { get; }
    /// <summary>Calls handler for each event raised after the subscription, until it is disposed.</summary>
    FSharpAsync<IDisposable> SubscribeAsync(FSharpFunc<T, Unit> handler);
}

/// <summary>
/// Delivers raised events to its subscribers from one loop. A handler that throws is logged and
/// keeps its subscription.
/// </summary>
public sealed class EventAgent<T> : IEventAgent<T>, IAsyncDisposable {
    readonly Channel<(T Event, bool IsEvent, TaskCompletionSource Delivered)> channel = Channel.CreateUnbounded<(T, bool, TaskCompletionSource)>(new UnboundedChannelOptions { SingleReader = true });
    ImmutableList<FSharpFunc<T, Unit>> subscribers = ImmutableList<FSharpFunc<T, Unit>>.Empty;

    public EventAgent() {
        Logger = Log.ForContext<EventAgent<T>>();
        _ = Task.Run(DeliverAsync);
    }

    public ILogger Logger { get; }

    async Task DeliverAsync() {
        await foreach (var (e, isEvent, delivered) in channel.Reader.ReadAllAsync()) {
            foreach (var handler in isEvent ? subscribers : ImmutableList<FSharpFunc<T, Unit>>.Empty) {
                try {
                    handler.Invoke(e);
                } catch (Exception ex) {
                    Logger.Error(ex, "Event handler failed on {event}.", e);
                }
            }
            delivered.TrySetResult();
        }
    }

    Task Enqueue(T e) {
        var delivered = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        if (!channel.Writer.TryWrite((e, true, delivered)))
            delivered.TrySetResult();
        return delivered.Task;
    }

    public FSharpAsync<IDisposable> SubscribeAsync(FSharpFunc<T, Unit> handler) =>
        FSharpAsync.AwaitTask(Task.FromResult<IDisposable>(Subscribe(handler)));

    IDisposable Subscribe(FSharpFunc<T, Unit> handler) {
        ImmutableInterlocked.Update(ref subscribers, s => s.Add(handler));
        return new Subscription(() => ImmutableInterlocked.Update(ref subscribers, s => s.Remove(handler)));
    }

    /// <summary>Raises e without waiting for its delivery. The timeout is not used here.</summary>
    public void Trigger(T e, FSharpOption<TimeSpan> timeout) => Enqueue(e);

    /// <summary>Raises e and waits until the subscribers have had it, at most timeout when given.</summary>
    public FSharpAsync<Unit> TriggerAsync(T e, FSharpOption<TimeSpan> timeout) {
        Task delivered = Enqueue(e);
        return FSharpAsync.AwaitTask(timeout == null ? delivered : delivered.WaitAsync(timeout.Value));
    }

    /// <summary>Waits until every event raised so far has been delivered.</summary>
    public FSharpAsync<Unit> FlushAsync => FSharpAsync.AwaitTask(Task.Run(async () => {
        var marker = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        channel.Writer.TryWrite((default, false, marker));
        await marker.Task;
    }));

    /// <summary>Ends the deliveries: events raised afterwards reach no one.</summary>
    public ValueTask DisposeAsync() {
        channel.Writer.TryComplete();
        return ValueTask.CompletedTask;
    }

    sealed class Subscription(Action dispose) : IDisposable {
        int disposed;
        public void Dispose() {
            if (Interlocked.Exchange(ref disposed, 1) == 0)
                dispose();
        }
    }
}

/// <summary>
/// The running fold of an event collector: Value is the result so far. Disposing ends the
/// subscription.
/// </summary>
public interface IEventAccumulator<TRes> : IDisposable {
    TRes Value { get; }
}

[Serializable]
public sealed record EventCollectorOptions<TEvent, TAcc, TRes>(
    IEventAgent<TEvent> Source,
    TAcc Seed,
    FSharpFunc<TEvent, FSharpFunc<TAcc, Synchronicity<TAcc>>> Folder,
    FSharpFunc<TAcc, TRes> Finish,
    ILogger Logger);

/// <summary>
/// Folds the events of an agent into an accumulator, in order; an asynchronous fold step is
/// finished before the next event is folded.
/// </summary>
public sealed class EventCollector<TEvent, TAcc, TRes> : IEventAccumulator<TRes> {
    readonly EventCollectorOptions<TEvent, TAcc, TRes> options;
    readonly object gate = new();
    TAcc accumulator;
    IDisposable subscription;

    EventCollector(EventCollectorOptions<TEvent, TAcc, TRes> options) {
        this.options = options;
        accumulator = options.Seed;
    }

    public static FSharpAsync<IEventAccumulator<TRes>> StartNew(EventCollectorOptions<TEvent, TAcc, TRes> options) =>
        FSharpAsync.AwaitTask(StartAsync(options));

    static async Task<IEventAccumulator<TRes>> StartAsync(EventCollectorOptions<TEvent, TAcc, TRes> options) {
        var collector = new EventCollector<TEvent, TAcc, TRes>(options);
        collector.subscription = await FSharpAsync.StartAsTask(options.Source.SubscribeAsync(FuncConvert.FromAction<TEvent>(collector.Fold)), null, null);
        return collector;
    }

    void Fold(TEvent e) {
        lock (gate) {
            switch (options.Folder.Invoke(e).Invoke(accumulator)) {
                case Synchronicity<TAcc>.Sync sync:
                    accumulator = sync.Item;
                    break;
                case Synchronicity<TAcc>.Async async:
                    accumulator = FSharpAsync.RunSynchronously(async.Item, null, null);
                    break;
            }
        }
    }

    public TRes Value {
        get {
            lock (gate)
                return options.Finish.Invoke(accumulator);
        }
    }

    public void Dispose() => subscription?.Dispose();
}
