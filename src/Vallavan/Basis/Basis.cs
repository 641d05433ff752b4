/*
 * Small shared building blocks: a resettable cell that owns an optional disposer, tagged unions
 * for start/stop operations and process output, a progress counter with arithmetic and formatting,
 * helpers that complete channel writers and drain channel readers into immutable arrays, exception
 * classifiers, and a read-only stream that strips trailing NUL bytes. The types are mostly
 * independent of each other. Ex forwards to ExceptionExtensions, ChannelExtensions.ToBlock wraps
 * ToBlockTask, and ProgressIndex.Sum folds with its own + operator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>
/// A mutable cell that may be empty; Reset disposes what the value came with and empties it.
/// </summary>
[Serializable]
public sealed class ResetRef<T> : IEquatable<ResetRef<T>>, IStructuralEquatable {
    /// <summary>
    /// Holds the last value set; it is meaningful only while hasValue is true, and Reset sets it
    /// back to default.
    /// </summary>
    T value;
    bool hasValue;
    /// <summary>
    /// Owned by the cell and disposed by Reset; None is null here, so the cell then has nothing to
    /// dispose.
    /// </summary>
    FSharpOption<IDisposable> disposer;

    public ResetRef(T value, FSharpOption<IDisposable> disposer) {
        this.value = value;
        this.hasValue = true;
        this.disposer = disposer;
    }

    /// <summary>
    /// Leaves hasValue false, so a cell built this way is empty until SetValue is called.
    /// </summary>
    ResetRef() {
    }

    public static ResetRef<T> Empty() => new ResetRef<T>();

    /// <summary>
    /// Builds a full cell with no disposer, so Reset on it only empties it.
    /// </summary>
    public static ResetRef<T> From(T value) => new ResetRef<T>(value, null);

    public static ResetRef<T> Of(T value) => From(value);

    public bool HasValue => hasValue;

    public T Value => hasValue ? value : throw new InvalidOperationException($"ResetRef<{typeof(T).Name}> is empty.");

    /// <summary>
    /// Replaces the value but keeps the disposer, so a later Reset still disposes what came with
    /// the original value.
    /// </summary>
    public void SetValue(T newValue) {
        value = newValue;
        hasValue = true;
    }

    /// <summary>
    /// The disposer is taken and the fields cleared before Dispose runs, so the cell is already
    /// empty even if Dispose throws, and a second Reset finds nothing to dispose.
    /// </summary>
    public void Reset() {
        FSharpOption<IDisposable> toDispose = disposer;
        value = default;
        hasValue = false;
        disposer = null;
        toDispose?.Value?.Dispose();
    }

    /// <summary>
    /// The default comparer over object uses the value's own Equals; the disposer takes no part in
    /// equality.
    /// </summary>
    public bool Equals(ResetRef<T> other) => Equals(other, EqualityComparer<object>.Default);

    public override bool Equals(object obj) => obj is ResetRef<T> other && Equals(other);

    /// <summary>
    /// Two empty cells are equal whatever they once held, and an empty cell never equals a full
    /// one.
    /// </summary>
    public bool Equals(object other, IEqualityComparer comparer) =>
        other is ResetRef<T> that && hasValue == that.hasValue && (!hasValue || comparer.Equals(value, that.value));

    /// <summary>
    /// An empty cell and a cell holding null both hash to 0, which is consistent with the Equals
    /// above.
    /// </summary>
    public int GetHashCode(IEqualityComparer comparer) => hasValue && value != null ? comparer.GetHashCode(value) : 0;

    public override int GetHashCode() => GetHashCode(EqualityComparer<object>.Default);
}

/// <summary>
/// An operation on T that starts or stops; what a reactor is told.
/// </summary>
[Serializable]
public abstract class Operation<T> {
    public const int StartedTag = 0;
    public const int StoppedTag = 1;

    /// <summary>
    /// The private constructor means only the nested Started and Stopped cases can derive, so Tag
    /// is always one of the two constants.
    /// </summary>
    Operation() {
    }

    public abstract int Tag { get; }
    public bool IsStarted => Tag == StartedTag;
    public bool IsStopped => Tag == StoppedTag;

    public static Operation<T> NewStarted(T item) => new Started(item);
    public static Operation<T> NewStopped(T item) => new Stopped(item);

    [Serializable]
    public sealed class Started : Operation<T> {
        internal Started(T item) {
            this.Item = item;
        }

        public T Item { get; }
        public override int Tag => StartedTag;
        public override string ToString() => $"Started {Item}";
    }

    [Serializable]
    public sealed class Stopped : Operation<T> {
        internal Stopped(T item) {
            this.Item = item;
        }

        public T Item { get; }
        public override int Tag => StoppedTag;
        public override string ToString() => $"Stopped {Item}";
    }
}

public enum PrismEvent {
    WorkspaceAgent,
    WorkspaceDiscoveryAgent,
    WorkspacePackageCacheModuleAgent,
    WorkspacePackageModuleAgent,
    WorkspaceSourceModuleAgent,
    WorkspaceStartupAgent,
    SymbolIndexBuilderAgent
}

public static class PrismReactors {
    /// <summary>A reactor that does nothing with the operations it is told.</summary>
    public static FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> Noop { get; } =
        FuncConvert.FromFunc<Operation<PrismEvent>, FSharpAsync<Unit>>(_ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
}

/// <summary>
/// How far a job got: an index and, once known, a total.
/// </summary>
[Serializable]
public readonly struct ProgressIndex : IEquatable<ProgressIndex> {
    /// <summary>
    /// The total is optional, so progress can be reported before the number of items is known.
    /// </summary>
    public ProgressIndex(uint index, FSharpValueOption<uint> total) {
        this.Index = index;
        this.Total = total;
    }

    public uint Index { get; }
    public FSharpValueOption<uint> Total { get; }

    public uint TotalOrZero => Total.IsValueSome ? Total.Value : 0u;

    /// <summary>
    /// With Index 5 and Total 3 this is true; with no total it is never true, whatever the index.
    /// </summary>
    public bool HasCompleted => Total.IsValueSome && Index >= Total.Value;

    /// <summary>The same progress, finished: the index reaches the total (or becomes it).</summary>
    public ProgressIndex Completed => Total.IsValueSome
        ? new ProgressIndex(Math.Max(Index, Total.Value), Total)
        : new ProgressIndex(Index, FSharpValueOption<uint>.NewValueSome(Index));

    public ProgressIndex Increment => new ProgressIndex(Index + 1, Total);

    /// <summary>One more item to do: the total grows by one.</summary>
    public ProgressIndex IncrementMax() => new ProgressIndex(Index, FSharpValueOption<uint>.NewValueSome(TotalOrZero + 1));

    public ProgressIndex WithTotal(uint total) => new ProgressIndex(Index, FSharpValueOption<uint>.NewValueSome(total));

    /// <summary>
    /// Computed in ulong so 100 * Index cannot overflow uint. For example, 3 of 8 gives 300 / 8 =
    /// 37 by integer division, so "37%", and 10 of 8 is capped at "100%". A zero total reads "100%"
    /// instead of dividing by zero, and an unknown total shows the bare index.
    /// </summary>
    public string PercentageString => Total.IsValueSome
        ? (Total.Value == 0 ? "100%" : $"{Math.Min(100UL, 100UL * Index / Total.Value)}%")
        : $"{Index}";

    /// <summary>Indexes add up; the total is known only when both totals are.</summary>
    public static ProgressIndex operator +(ProgressIndex a, ProgressIndex b) =>
        new ProgressIndex(a.Index + b.Index, a.Total.IsValueSome && b.Total.IsValueSome
            ? FSharpValueOption<uint>.NewValueSome(a.Total.Value + b.Total.Value)
            : FSharpValueOption<uint>.ValueNone);

    /// <summary>
    /// Starts from 0/0, so an empty sequence gives a completed 0/0 that reads "100%". A single item
    /// with no total makes the whole sum's total unknown.
    /// </summary>
    public static ProgressIndex Sum(IEnumerable<ProgressIndex> items) {
        ProgressIndex sum = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome(0u));
        foreach (ProgressIndex item in items) {
            sum += item;
        }
        return sum;
    }

    /// <summary>
    /// Two indexes with no total are equal when their indexes match.
    /// </summary>
    public bool Equals(ProgressIndex other) => Index == other.Index && Total.Equals(other.Total);
    public override bool Equals(object obj) => obj is ProgressIndex other && Equals(other);
    public override int GetHashCode() => HashCode.Combine(Index, Total);
    public override string ToString() => Total.IsValueSome ? $"{Index}/{Total.Value}" : $"{Index}";
}

[Serializable]
public sealed class ProgressInfo {
    public ProgressInfo(string text, ProgressIndex progress) {
        this.Text = text;
        this.Progress = progress;
    }

    public string Text { get; }
    /// <summary>
    /// Another name for Text; both return the same string.
    /// </summary>
    public string Title => Text;
    public ProgressIndex Progress { get; }
}

/// <summary>
/// A TaskCompletionSource whose awaiters never run inline on the thread that completes it.
/// </summary>
public sealed class SafeTaskCompletionSource<T> {
    /// <summary>
    /// Continuations run asynchronously, so completing this source never runs an awaiter's code on
    /// the caller's stack.
    /// </summary>
    readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task<T> Task => source.Task;
    /// <summary>
    /// SetResult and the other Set methods throw if the task is already completed; the Try versions
    /// return false instead.
    /// </summary>
    public void SetResult(T result) => source.SetResult(result);
    public bool TrySetResult(T result) => source.TrySetResult(result);
    public void SetException(Exception error) => source.SetException(error);
    public bool TrySetException(Exception error) => source.TrySetException(error);
    public void SetCanceled() => source.SetCanceled();
    public bool TrySetCanceled() => source.TrySetCanceled();
}

public static class PrismEnv {
    /// <summary>
    /// The Create option makes the folder if it does not exist yet, so callers can write under this
    /// path at once.
    /// </summary>
    public static string LocalApplicationDataPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

    /// <summary>The java launcher: JAVA_HOME's when set, else the one on the PATH.</summary>
    public static string JavaExe => Environment.GetEnvironmentVariable("JAVA_HOME") is { Length: > 0 } home
        ? Path.Combine(home, "bin", OperatingSystem.IsWindows() ? "java.exe" : "java")
        : "java";
}

[Flags]
public enum ResourceOptions {
    /// <summary>
    /// The values are distinct powers of two, so options combine with bitwise OR and None means no
    /// option.
    /// </summary>
    None = 0,
    Workspace = 1,
    AutoStartForWorkspace = 2,
    ExplicitDispatch = 4,
    ShutdownOnTierChange = 8
}

/// <summary>Marks a type as a tracked resource and how its lifetime is handled.</summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = false)]
public sealed class ResourceAttribute : Attribute {
    /// <summary>
    /// Without arguments the attribute carries ResourceOptions.None.
    /// </summary>
    public ResourceAttribute() : this(ResourceOptions.None) {
    }

    public ResourceAttribute(ResourceOptions options) {
        this.Options = options;
    }

    public ResourceOptions Options { get; }
}

public static class ExceptionExtensions {
    /// <summary>A cancellation, bare or the only kind inside an AggregateException.</summary>
    public static bool isCancel(Exception ex) => ex switch {
        OperationCanceledException => true,
        AggregateException agg => agg.InnerExceptions.Count > 0 && agg.InnerExceptions.All(isCancel),
        _ => false
    };

    /// <summary>
    /// Unlike isCancel, one out-of-memory error among the inner exceptions is enough, and nested
    /// aggregates are searched recursively. An aggregate with no inner exceptions gives false in
    /// both checks.
    /// </summary>
    public static bool isMemoryCapacityIssue(Exception ex) => ex switch {
        OutOfMemoryException => true,
        AggregateException agg => agg.InnerExceptions.Any(isMemoryCapacityIssue),
        _ => false
    };
}

public static class Ex {
    public static bool isCancel(Exception ex) => ExceptionExtensions.isCancel(ex);
}

/// <summary>Functions over ImmutableArray, named as F#'s Array module names them.</summary>
public static class Block {
    /// <summary>
    /// Stops at the first item that fails the predicate; an empty array gives true.
    /// </summary>
    public static bool forall<T>(FSharpFunc<T, bool> predicate, ImmutableArray<T> block) {
        foreach (T item in block) {
            if (!predicate.Invoke(item)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// An F# None is represented as null, so the null check skips items the chooser rejects. Chosen
    /// values keep their input order.
    /// </summary>
    public static ImmutableArray<U> choose<T, U>(FSharpFunc<T, FSharpOption<U>> chooser, ImmutableArray<T> block) {
        ImmutableArray<U>.Builder builder = ImmutableArray.CreateBuilder<U>();
        foreach (T item in block) {
            FSharpOption<U> chosen = chooser.Invoke(item);
            if (chosen != null) {
                builder.Add(chosen.Value);
            }
        }
        return builder.ToImmutable();
    }
}

public static class ChannelWriter {
    /// <summary>
    /// Runs the writing computation, then completes the writer: with the error if it failed, so
    /// readers see it (the error is not raised further).
    /// </summary>
    public static FSharpAsync<Unit> withCompletion<T>(ChannelWriter<T> writer, FSharpAsync<Unit> writing) {
        FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => {
            // Captured by the handler below and read by the finally step, which is how the failure
            // reaches the writer.
            Exception error = null;
            // Swallows the writing error so the computation completes normally; the error is
            // handed to readers only through the channel's completion.
            FSharpAsync<Unit> guarded = builder.TryWith(writing, FuncConvert.FromFunc<Exception, FSharpAsync<Unit>>(ex => {
                error = ex;
                return builder.Zero();
            }));
            // Finally also runs on cancellation, so a reader never waits on a writer left open.
            return builder.TryFinally(guarded, FuncConvert.FromFunc<Unit, Unit>(__ => {
                // A null error completes the channel normally. TryComplete returns false if the
                // writer was already completed, so a writing computation that completed it itself
                // does no harm here.
                writer.TryComplete(error);
                return null;
            }));
        }));
    }
}

public static class ChannelExtensions {
    /// <summary>
    /// Takes the ambient cancellation token of the running async, so cancelling the F# computation
    /// also cancels the read.
    /// </summary>
    public static FSharpAsync<ImmutableArray<T>> ToBlock<T>(ChannelReader<T> reader) {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken,
            FuncConvert.FromFunc<CancellationToken, FSharpAsync<ImmutableArray<T>>>(token =>
                FSharpAsync.AwaitTask(ToBlockTask(reader, FSharpOption<CancellationToken>.Some(token)))));
    }

    /// <summary>Reads until the writer completes; a writer completed with an error throws it.</summary>
    public static async Task<ImmutableArray<T>> ToBlockTask<T>(ChannelReader<T> reader, FSharpOption<CancellationToken> cancellationToken) {
        // Without a token, the read can only end when the writer completes.
        CancellationToken token = cancellationToken == null ? CancellationToken.None : cancellationToken.Value;
        ImmutableArray<T>.Builder builder = ImmutableArray.CreateBuilder<T>();
        // The loop ends once the writer has completed and every item already written has been
        // read.
        await foreach (T item in reader.ReadAllAsync(token)) {
            builder.Add(item);
        }
        // Awaiting Completion surfaces the writer's error, if it completed with one, instead of
        // returning the partial array.
        await reader.Completion;
        return builder.ToImmutable();
    }
}

[Serializable]
public sealed class FileLockedException : IOException {
    public FileLockedException(string message, Exception innerException) : base(message, innerException) {
    }
}

/// <summary>What a started process gives, in order: Started, output lines, Exit.</summary>
[Serializable]
public abstract class ProcessDataLine {
    public const int StartedTag = 0;
    public const int StandardOutputTag = 1;
    public const int StandardErrorTag = 2;
    public const int ExitTag = 3;

    /// <summary>
    /// The private constructor limits the cases to the four nested classes, one for each tag
    /// constant.
    /// </summary>
    ProcessDataLine() {
    }

    public abstract int Tag { get; }

    public static ProcessDataLine NewStarted(int processId) => new Started(processId);
    public static ProcessDataLine NewStandardOutput(string line) => new StandardOutput(line);
    public static ProcessDataLine NewStandardError(string line) => new StandardError(line);
    public static ProcessDataLine NewExit(int exitCode) => new Exit(exitCode);

    public bool IsStarted => Tag == StartedTag;
    public bool IsStandardOutput => Tag == StandardOutputTag;
    public bool IsStandardError => Tag == StandardErrorTag;
    public bool IsExit => Tag == ExitTag;

    [Serializable]
    public sealed class Started : ProcessDataLine {
        internal Started(int item) { this.Item = item; }
        public int Item { get; }
        public override int Tag => StartedTag;
    }

    [Serializable]
    public sealed class StandardOutput : ProcessDataLine {
        internal StandardOutput(string item) { this.Item = item; }
        public string Item { get; }
        public override int Tag => StandardOutputTag;
    }

    [Serializable]
    public sealed class StandardError : ProcessDataLine {
        internal StandardError(string item) { this.Item = item; }
        public string Item { get; }
        public override int Tag => StandardErrorTag;
    }

    [Serializable]
    public sealed class Exit : ProcessDataLine {
        internal Exit(int item) { this.Item = item; }
        public int Item { get; }
        public override int Tag => ExitTag;
    }
}

/// <summary>
/// Reads through to the inner stream but drops the NUL bytes at its end: a run of NULs is held
/// back until a non-NUL byte shows it was not the end.
/// </summary>
public sealed class NulTerminatedStream : Stream {
    readonly Stream inner;
    /// <summary>
    /// Bytes read ahead from the inner stream; the part from bufferStart to bufferEnd has not been
    /// handed out yet.
    /// </summary>
    readonly byte[] buffer = new byte[8192];
    int bufferStart;
    int bufferEnd;
    /// <summary>
    /// The number of NUL bytes consumed from the buffer but not yet written out; they are emitted
    /// only if a non-NUL byte follows them.
    /// </summary>
    long heldZeros;
    /// <summary>
    /// Set once the inner stream returns 0, after which every Read returns 0.
    /// </summary>
    bool innerEnded;

    public NulTerminatedStream(Stream inner) {
        this.inner = inner;
    }

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => false;
    public override long Length => throw new NotSupportedException();
    public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

    /// <summary>
    /// Example: inner bytes A B 0 0 C 0 0 and then end, read with count 10. A and B are copied, two
    /// NULs are held, C releases them as zeros and is copied, the last two NULs are held, and the
    /// next inner read returns 0 and discards them, so the result is 5 bytes: A B 0 0 C.
    /// </summary>
    public override int Read(byte[] destination, int offset, int count) {
        int written = 0;
        while (written < count) {
            // If count runs out partway through a held run, the rest stay in heldZeros for the
            // next call, still ahead of the non-NUL byte.
            if (heldZeros > 0 && bufferStart < bufferEnd && buffer[bufferStart] != 0) {
                // The held NULs were followed by data, so they belong to the content.
                int zeros = (int)Math.Min(heldZeros, count - written);
                Array.Clear(destination, offset + written, zeros);
                heldZeros -= zeros;
                written += zeros;
                continue;
            }
            if (bufferStart == bufferEnd) {
                // Returns what is already written instead of blocking on another inner read. With
                // NULs held, it must read on, because only the next byte tells whether they were
                // trailing.
                if (innerEnded || written > 0 && heldZeros == 0) {
                    break;
                }
                bufferStart = 0;
                // The buffer is refilled from offset 0 only when it is fully consumed, so no
                // unread bytes are lost.
                bufferEnd = inner.Read(buffer, 0, buffer.Length);
                if (bufferEnd == 0) {
                    innerEnded = true;
                    // The held run reached the end of the inner stream, so those NULs were
                    // trailing and are dropped.
                    heldZeros = 0;
                    break;
                }
                continue;
            }
            byte next = buffer[bufferStart];
            // NUL bytes are not written yet, only counted.
            if (next == 0) {
                heldZeros++;
                bufferStart++;
                continue;
            }
            destination[offset + written] = next;
            bufferStart++;
            written++;
        }
        // Returns 0 only when count was 0 or the inner stream has ended.
        return written;
    }

    /// <summary>
    /// Nothing is ever written, so there is nothing to flush.
    /// </summary>
    public override void Flush() {
    }

    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
    public override void SetLength(long value) => throw new NotSupportedException();
    public override void Write(byte[] source, int offset, int count) => throw new NotSupportedException();

    protected override void Dispose(bool disposing) {
        if (disposing) {
            // This stream owns the inner stream, so disposing it also disposes the inner one.
            inner.Dispose();
        }
        base.Dispose(disposing);
    }
}
