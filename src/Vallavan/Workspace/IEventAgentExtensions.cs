/*
 * Extension functions that attach an event collector to an IEventAgent and return an async handle
 * to its accumulator. CollectEventsAsync folds each event into a List synchronously and projects
 * the result to an ImmutableArray. CollectChannelEventsAsync writes each event into an unbounded
 * Channel through an async chain and projects it to the channel's reader. Both wrap the start in
 * Delay, so nothing is created until the async runs, and every run builds a new collector with a
 * fresh accumulator. The nested sealed classes are the function objects that make up these
 * folders, projections and the async write chain.
 */
namespace Vallavan.Workspace
{
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;

    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Channels;
    using System.Threading.Tasks;

    [CompilationMapping(SourceConstructFlags.Module)]
    [AutoOpen]
    public static partial class IEventAgentExtensions
    {
        /// <summary>
        /// Because of Delay, the List seed is created per run, so running the returned async twice
        /// starts two independent collectors.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 0 })]
        public static FSharpAsync<IEventAccumulator<ImmutableArray<TEvent>>> CollectEventsAsync<TEvent>(IEventAgent<TEvent> a)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IEventAccumulator<ImmutableArray<TEvent>>>(new ListCollectorStarter<TEvent>(a));
        }
        /// <summary>
        /// Same delayed start as CollectEventsAsync, but the result exposes a ChannelReader over a
        /// live channel rather than a copied array.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 0 })]
        public static FSharpAsync<IEventAccumulator<ChannelReader<TEvent>>> CollectChannelEventsAsync<TEvent>(IEventAgent<TEvent> a)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<IEventAccumulator<ChannelReader<TEvent>>>(new ChannelReaderCollectorStarter<TEvent>(a));
        }

        /// <summary>
        /// Synchronous folder for the list path: it mutates the accumulator in place and returns
        /// the same List wrapped as Sync, so no async step is built per event. One static Instance
        /// is shared because it captures no state.
        /// </summary>
        [Serializable]
        internal sealed class AppendEventFunc<TEvent> : OptimizedClosures.FSharpFunc<TEvent, List<TEvent>, Synchronicity<List<TEvent>>>
        {
            internal static readonly AppendEventFunc<TEvent> Instance = new AppendEventFunc<TEvent>();
            [DebuggerNonUserCode]
            internal AppendEventFunc()
            {
            }
            public override Synchronicity<List<TEvent>> Invoke(TEvent @event, List<TEvent> accum)
            {
                accum.Add(@event);
                return Synchronicity<List<TEvent>>.NewSync(accum);
            }
        }
        /// <summary>
        /// Projection for the list path; CreateRange copies the List, so the returned array does
        /// not change if the List receives more events later.
        /// </summary>
        [Serializable]
        internal sealed class ToImmutableArrayFunc<TEvent> : FSharpFunc<List<TEvent>, ImmutableArray<TEvent>>
        {
            internal static readonly ToImmutableArrayFunc<TEvent> Instance = new ToImmutableArrayFunc<TEvent>();
            [DebuggerNonUserCode]
            internal ToImmutableArrayFunc()
            {
            }
            public override ImmutableArray<TEvent> Invoke(List<TEvent> xs)
            {
                return ImmutableArray.CreateRange<TEvent>(xs);
            }
        }
        [Serializable]
        internal sealed partial class ListCollectorStarter<TEvent> : FSharpFunc<Unit, FSharpAsync<IEventAccumulator<ImmutableArray<TEvent>>>>
        {
            /// <summary>
            /// Read by Invoke both as the event source and for its Logger.
            /// </summary>
            public IEventAgent<TEvent> @this;
            public override FSharpAsync<IEventAccumulator<ImmutableArray<TEvent>>> Invoke(Unit unitVar)
            {
                // Example: if the folder is called with a and then b, the seed list becomes [a]
                // and then [a, b], and the projection yields an ImmutableArray of those two items.
                FSharpFunc<TEvent, FSharpFunc<List<TEvent>, Synchronicity<List<TEvent>>>> folder = AppendEventFunc<TEvent>.Instance;
                return EventCollector<TEvent, List<TEvent>, ImmutableArray<TEvent>>.StartNew(new EventCollectorOptions<TEvent, List<TEvent>, ImmutableArray<TEvent>>(@this, new List<TEvent>(), folder, ToImmutableArrayFunc<TEvent>.Instance, @this.Logger));
            }
        }
        /// <summary>
        /// Last step of the write chain: it completes the async with the same channel it captured,
        /// so the accumulator object stays the same from one event to the next.
        /// </summary>
        [Serializable]
        internal sealed class ChannelSuccessFunc<TEvent> : FSharpFunc<AsyncActivation<Channel<TEvent>>, AsyncReturn>
        {
            public Channel<TEvent> accum;
            [DebuggerNonUserCode]
            internal ChannelSuccessFunc(Channel<TEvent> accum)
            {
                this.accum = accum;
            }
            public override AsyncReturn Invoke(AsyncActivation<Channel<TEvent>> ctxt)
            {
                return AsyncActivation<Channel<TEvent>>.Success(ctxt, accum);
            }
        }
        /// <summary>
        /// Continuation that runs after the channel write finishes and builds the async that
        /// returns the channel.
        /// </summary>
        [Serializable]
        internal sealed class ChannelAsyncFunc<TEvent> : FSharpFunc<Unit, FSharpAsync<Channel<TEvent>>>
        {
            public Channel<TEvent> accum;
            [DebuggerNonUserCode]
            internal ChannelAsyncFunc(Channel<TEvent> accum)
            {
                this.accum = accum;
            }
            public override FSharpAsync<Channel<TEvent>> Invoke(Unit _arg2)
            {
                return AsyncPrimitives.MakeAsync<Channel<TEvent>>(new ChannelSuccessFunc<TEvent>(accum));
            }
        }
        /// <summary>
        /// Awaits the write, then continues with ChannelAsyncFunc; through Bind, a failed or
        /// cancelled write ends the chain instead of reaching the success step.
        /// </summary>
        [Serializable]
        internal sealed class ChannelBindFunc<TEvent> : FSharpFunc<AsyncActivation<Channel<TEvent>>, AsyncReturn>
        {
            public Channel<TEvent> accum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;
            [DebuggerNonUserCode]
            internal ChannelBindFunc(Channel<TEvent> accum, FSharpAsync<Unit> computation)
            {
                this.accum = accum;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Channel<TEvent>> ctxt)
            {
                return AsyncPrimitives.Bind<Channel<TEvent>, Unit>(ctxt, computation, new ChannelAsyncFunc<TEvent>(accum));
            }
        }
        [Serializable]
        internal sealed class WriteEventAsyncFunc<TEvent> : FSharpFunc<CancellationToken, FSharpAsync<Channel<TEvent>>>
        {
            public TEvent @event;
            public Channel<TEvent> accum;
            [DebuggerNonUserCode]
            internal WriteEventAsyncFunc(TEvent @event, Channel<TEvent> accum)
            {
                this.@event = @event;
                this.accum = accum;
            }
            public override FSharpAsync<Channel<TEvent>> Invoke(CancellationToken cancellationToken)
            {
                // AsTask is needed because AwaitTask takes a Task; the ValueTask is consumed
                // exactly once here.
                ValueTask write = accum.Writer.WriteAsync(@event, cancellationToken);
                FSharpAsync<Unit> computation = FSharpAsync.AwaitTask(write.AsTask());
                return AsyncPrimitives.MakeAsync<Channel<TEvent>>(new ChannelBindFunc<TEvent>(accum, computation));
            }
        }
        /// <summary>
        /// Middle of the chain: runs the cancellation-token computation and passes the token on to
        /// WriteEventAsyncFunc.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventBindFunc<TEvent> : FSharpFunc<AsyncActivation<Channel<TEvent>>, AsyncReturn>
        {
            public TEvent @event;
            public Channel<TEvent> accum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<CancellationToken> computation;
            [DebuggerNonUserCode]
            internal WriteEventBindFunc(TEvent @event, Channel<TEvent> accum, FSharpAsync<CancellationToken> computation)
            {
                this.@event = @event;
                this.accum = accum;
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Channel<TEvent>> ctxt)
            {
                return AsyncPrimitives.Bind<Channel<TEvent>, CancellationToken>(ctxt, computation, new WriteEventAsyncFunc<TEvent>(@event, accum));
            }
        }
        [Serializable]
        internal sealed class WriteEventDelayFunc<TEvent> : FSharpFunc<Unit, FSharpAsync<Channel<TEvent>>>
        {
            public TEvent @event;
            public Channel<TEvent> accum;
            [DebuggerNonUserCode]
            internal WriteEventDelayFunc(TEvent @event, Channel<TEvent> accum)
            {
                this.@event = @event;
                this.accum = accum;
            }
            public override FSharpAsync<Channel<TEvent>> Invoke(Unit unitVar)
            {
                // Reads the token of whichever async runs this write, so cancelling that async can
                // cancel a pending WriteAsync.
                FSharpAsync<CancellationToken> token = FSharpAsync.CancellationToken;
                return AsyncPrimitives.MakeAsync<Channel<TEvent>>(new WriteEventBindFunc<TEvent>(@event, accum, token));
            }
        }
        /// <summary>
        /// Folder for the channel path: unlike AppendEventFunc it returns an Async rather than
        /// Sync, so the write is deferred until that Async runs. Per event the chain is Delay,
        /// fetch the token, WriteAsync, await, then return the same channel.
        /// </summary>
        [Serializable]
        internal sealed class WriteEventSyncFunc<TEvent> : OptimizedClosures.FSharpFunc<TEvent, Channel<TEvent>, Synchronicity<Channel<TEvent>>>
        {
            internal static readonly WriteEventSyncFunc<TEvent> Instance = new WriteEventSyncFunc<TEvent>();
            [DebuggerNonUserCode]
            internal WriteEventSyncFunc()
            {
            }
            public override Synchronicity<Channel<TEvent>> Invoke(TEvent @event, Channel<TEvent> accum)
            {
                return Synchronicity<Channel<TEvent>>.NewAsync(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Channel<TEvent>>(new WriteEventDelayFunc<TEvent>(@event, accum)));
            }
        }
        /// <summary>
        /// Projection for the channel path; it returns the reader of the live channel, not a copy,
        /// so later writes stay visible through it.
        /// </summary>
        [Serializable]
        internal sealed class ChannelReaderSelector<TEvent> : FSharpFunc<Channel<TEvent>, ChannelReader<TEvent>>
        {
            internal static readonly ChannelReaderSelector<TEvent> Instance = new ChannelReaderSelector<TEvent>();
            [DebuggerNonUserCode]
            internal ChannelReaderSelector()
            {
            }
            public override ChannelReader<TEvent> Invoke(Channel<TEvent> ch)
            {
                return ch.Reader;
            }
        }
        [Serializable]
        internal sealed partial class ChannelReaderCollectorStarter<TEvent> : FSharpFunc<Unit, FSharpAsync<IEventAccumulator<ChannelReader<TEvent>>>>
        {
            public IEventAgent<TEvent> @this;
            public override FSharpAsync<IEventAccumulator<ChannelReader<TEvent>>> Invoke(Unit unitVar)
            {
                FSharpFunc<TEvent, FSharpFunc<Channel<TEvent>, Synchronicity<Channel<TEvent>>>> folder = WriteEventSyncFunc<TEvent>.Instance;
                // The channel is unbounded, so a write never waits for free capacity, and unread
                // events keep using memory.
                return EventCollector<TEvent, Channel<TEvent>, ChannelReader<TEvent>>.StartNew(new EventCollectorOptions<TEvent, Channel<TEvent>, ChannelReader<TEvent>>(@this, Channel.CreateUnbounded<TEvent>(), folder, ChannelReaderSelector<TEvent>.Instance, @this.Logger));
            }
        }
    }
}
