/*
 * Bridges F# async workflows and asynchronous sequences with .NET immutable arrays, channels,
 * cancellation tokens and .NET async enumerables. Each operation is wrapped in Delay, so no work
 * starts until the returned workflow runs or the sequence is enumerated. The two draining methods
 * run the sequence to its end by iterating it. alsoCancelableBy re-yields each item after a token
 * check. ofAsyncEnum opens the .NET enumerator only on the first MoveNext.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Channels;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using AsyncSeq_FSharp = FSharp.Control.AsyncSeq;
using AsyncSeqExtensions_FSharp = FSharp.Control.AsyncSeqExtensions;

namespace Vallavan.Basis;

public static class AsyncSeq
{
  /// Converts an IAsyncEnumerable to an ImmutableArray.
  public static FSharpAsync<ImmutableArray<T>> toBlock<T>(FSharp.Control.IAsyncEnumerable<T> aSeq)
  {
    var asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;

    // Delay builds a fresh array builder on each run, so running the result twice gives two
    // separate arrays.
    var result = asyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<ImmutableArray<T>>>(_ =>
    {
      // The capacity of 10 is only a starting size; an empty sequence gives an empty array.
      var builder = ImmutableArray.CreateBuilder<T>(10);
      var iteration = AsyncSeq_FSharp.iter(FuncConvert.FromAction<T>(item => builder.Add(item)), aSeq);

      // Bind waits for the whole iteration before ToImmutable, so the block holds every item in
      // order; a failing iteration propagates its exception and no array is returned.
      return asyncBuilder.Bind(iteration, FuncConvert.FromFunc<Unit, FSharpAsync<ImmutableArray<T>>>(done =>
      {
        var block = builder.ToImmutable();

        return asyncBuilder.Return(block);
      }));
    }));

    return result;
  }

  /// Writes an IAsyncEnumerable to a ChannelWriter.
  public static FSharpAsync<Unit> writeToChannel<T>(ChannelWriter<T> writer,
    FSharp.Control.IAsyncEnumerable<T> asyncSequence)
  {
    var asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;

    var result = asyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_
      => AsyncSeq_FSharp.iterAsync(FuncConvert.FromFunc<T, FSharpAsync<Unit>>(item =>
      {
        var write = asyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(start =>
        {
          // TryWrite succeeds without waiting when there is room; otherwise WriteAsync waits for
          // space, which keeps item order and holds the sequence back until the write is done.
          if (!writer.TryWrite(item))
          {
            var pending = writer.WriteAsync(item);
            var task = pending.AsTask();

            return FSharpAsync.AwaitTask(task);
          }
          else
          {
            // The synchronous path returns a completed unit workflow without allocating a task.
            var zero = asyncBuilder.Zero();

            return zero;
          }
        }));

        return write;
      }), asyncSequence)));

    return result;
  }

  /// Throws an OperationCanceledException before an item once the CancellationToken is cancelled.
  public static FSharp.Control.IAsyncEnumerable<T> alsoCancelableBy<T>(CancellationToken cancellationToken,
    FSharp.Control.IAsyncEnumerable<T> asyncSequence)
  {
    // The default token can never be cancelled, so the source is returned unwrapped.
    var isNone = cancellationToken.Equals(CancellationToken.None);

    if (isNone)
    {
      return asyncSequence;
    }
    else
    {
      var cancelable = AsyncSeqExtensions_FSharp.asyncSeq.Delay<T>(FuncConvert.FromFunc<Unit, FSharp.Control.IAsyncEnumerable<T>>(_
        => AsyncSeq_FSharp.collect<T, T>(FuncConvert.FromFunc<T, FSharp.Control.IAsyncEnumerable<T>>(item =>
        {
          // Cancellation is checked as each item arrives, so that item is dropped and the
          // exception ends the sequence; a sequence that has already ended finishes without
          // throwing.
          cancellationToken.ThrowIfCancellationRequested();

          var single = AsyncSeq_FSharp.singleton<T>(item);

          return single;
        }), asyncSequence)));

      return cancelable;
    }
  }

  /// Reads a .NET async enumerable as an AsyncSeq (FSharp.Control.AsyncSeq 2.0.22 has no
  /// ofAsyncEnum): each MoveNext awaits the source's next item under the workflow's token.
  public static FSharp.Control.IAsyncEnumerable<T> ofAsyncEnum<T>(System.Collections.Generic.IAsyncEnumerable<T> source) =>
    new AsyncEnumerableSeq<T>(source);

  sealed class AsyncEnumerableSeq<T>(System.Collections.Generic.IAsyncEnumerable<T> source) : FSharp.Control.IAsyncEnumerable<T>
  {
    public FSharp.Control.IAsyncEnumerator<T> GetEnumerator() => new Enumerator(source);

    sealed class Enumerator(System.Collections.Generic.IAsyncEnumerable<T> source) : FSharp.Control.IAsyncEnumerator<T>
    {
      /// <summary>
      /// Stays null until the first MoveNext, and its enumerator keeps the token of that first
      /// call.
      /// </summary>
      System.Collections.Generic.IAsyncEnumerator<T> inner;

      public FSharpAsync<FSharpOption<T>> MoveNext() =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<FSharpOption<T>>>(token =>
          FSharpAsync.AwaitTask(Next(token))));

      async System.Threading.Tasks.Task<FSharpOption<T>> Next(CancellationToken token)
      {
        inner ??= source.GetAsyncEnumerator(token);
        // A null result is F#'s None, which ends the sequence.
        return await inner.MoveNextAsync() ? FSharpOption<T>.Some(inner.Current) : null;
      }

      /// <summary>
      /// Blocks until DisposeAsync completes; it does nothing if MoveNext never ran.
      /// </summary>
      public void Dispose() => inner?.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }
  }
}
