/*
 * Runs a process through StartToChannel and hands its output lines, read from the returned
 * channel, to callers in one of several forms: an async sequence, reports to an IProgress, or one
 * collected immutable array. OnExit separately turns the process's Exited event into a task
 * carrying the exit code. The async-sequence and progress forms take the cancellation token from
 * the running F# async computation, so StartToChannel runs only when that computation starts. The
 * two block forms call StartToChannel as soon as they are invoked.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Collections.Immutable;
using Serilog;
using FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Vallavan.Basis {
  [global::System.Obsolete("Use CliWrap instead.")]
  [global::Microsoft.FSharp.Core.RequireQualifiedAccess()]
  public static partial class ProcessCapture {
    public static Task<int> OnExit(Process processRef, CancellationToken cancellationToken) {
      // RunContinuationsAsynchronously keeps awaiting code from running inline on the thread that
      // raises Exited.
      TaskCompletionSource<int> tcs = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
      // The add and remove lambdas let the F# event attach and detach the handler on the process.
      ObservableExtensions.Subscribe<EventArgs>(
        Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
          FuncConvert.FromAction<EventHandler>(eventDelegate => processRef.Exited += eventDelegate),
          FuncConvert.FromAction<EventHandler>(eventDelegate => processRef.Exited -= eventDelegate),
          FuncConvert.FromFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>(callback => new EventHandler((delegateArg0, delegateArg1) => FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1)))),
        new Action<EventArgs>(_ => tcs.TrySetResult(processRef.ExitCode)),
        cancellationToken);
      return tcs.Task;
    }

    public static FSharp.Control.IAsyncEnumerable<ProcessDataLine> StartToAsyncSeq(ProcessStartInfo processStartInfo, ILogger logger) {
      FSharp.Control.AsyncSeq.AsyncSeqBuilder asyncSeq = AsyncSeqExtensions.asyncSeq;
      // Delay defers the work, so each enumeration of the returned sequence calls StartToChannel
      // anew with that enumeration's token.
      return asyncSeq.Delay(FuncConvert.FromFunc<Unit, FSharp.Control.IAsyncEnumerable<ProcessDataLine>>(unitVar =>
        asyncSeq.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharp.Control.IAsyncEnumerable<ProcessDataLine>>(cancellationToken => {
          // The same token also cancels the pending waits below.
          ChannelReader<ProcessDataLine> reader = StartToChannel(processStartInfo, cancellationToken, logger);
          // Each step waits for a line or the end, so a channel that completes while the wait is
          // pending ends the sequence quietly.
          return asyncSeq.While(
            FuncConvert.FromFunc<Unit, bool>(loopVar => !reader.Completion.IsCompleted),
            asyncSeq.Delay(FuncConvert.FromFunc<Unit, FSharp.Control.IAsyncEnumerable<ProcessDataLine>>(stepVar =>
              asyncSeq.Bind(
                FSharpAsync.AwaitTask(reader.WaitToReadAsync(cancellationToken).AsTask()),
                FuncConvert.FromFunc<bool, FSharp.Control.IAsyncEnumerable<ProcessDataLine>>(more => more && reader.TryRead(out ProcessDataLine dataLine) ? FSharp.Control.AsyncSeq.singleton<ProcessDataLine>(dataLine) : FSharp.Control.AsyncSeq.empty<ProcessDataLine>())))));
        }))));
    }

    /// <summary>
    /// Same read loop as StartToAsyncSeq, but each line goes to the progress sink, and the async
    /// finishes once the channel completes.
    /// </summary>
    public static FSharpAsync<Unit> StartToProgressAsync(ProcessStartInfo processStartInfo, IProgress<ProcessDataLine> progress, ILogger logger) {
      FSharpAsyncBuilder asyncBuilder = ExtraTopLevelOperators.DefaultAsyncBuilder;
      return asyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(unitVar =>
        asyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<Unit>>(cancellationToken => {
          ChannelReader<ProcessDataLine> reader = StartToChannel(processStartInfo, cancellationToken, logger);
          // One loop step: wait for data, then report at most one line.
          FSharpAsync<Unit> readAndReport = asyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(stepVar =>
            asyncBuilder.Bind(
              FSharpAsync.AwaitTask(reader.WaitToReadAsync(cancellationToken).AsTask()),
              FuncConvert.FromFunc<bool, FSharpAsync<Unit>>(more => {
                // Report runs on the reading thread; any dispatch to a captured context is up to
                // the IProgress implementation. A channel that completed while waiting has no line.
                if (more && reader.TryRead(out ProcessDataLine dataLine))
                  progress.Report(dataLine);
                // After each step the loop checks the channel's Completion again, so a completed
                // channel ends the loop.
                return asyncBuilder.Zero();
              }))));
          return asyncBuilder.While(FuncConvert.FromFunc<Unit, bool>(loopVar => !reader.Completion.IsCompleted), readAndReport);
        }))));
    }

    /// <summary>
    /// The token passed to StartToChannel is the only one this form receives. ToBlock gathers the
    /// channel's lines into one array.
    /// </summary>
    public static FSharpAsync<ImmutableArray<ProcessDataLine>> StartToBlockAsync(ProcessStartInfo processStartInfo, CancellationToken cancellationToken, ILogger logger) {
      return ChannelExtensions.ToBlock<ProcessDataLine>(StartToChannel(processStartInfo, cancellationToken, logger));
    }

    public static Task<ImmutableArray<ProcessDataLine>> StartToBlockTaskAsync(ProcessStartInfo processStartInfo, CancellationToken cancellationToken, ILogger logger) {
      // The token goes both to StartToChannel and, as an option, to ToBlockTask, which collects
      // the lines into a task result.
      return ChannelExtensions.ToBlockTask<ProcessDataLine>(StartToChannel(processStartInfo, cancellationToken, logger), FSharpOption<CancellationToken>.Some(cancellationToken));
    }
  }
}
