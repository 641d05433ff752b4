using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis;

/// <summary>How a process ended on shutdown: on its own after the stop request, or killed.</summary>
[Serializable]
public sealed class ProcessShutdownKind {
    public const int ExitedTag = 0;
    public const int KilledTag = 1;

    ProcessShutdownKind(int tag) {
        this.Tag = tag;
    }

    public int Tag { get; }
    public static ProcessShutdownKind Exited { get; } = new ProcessShutdownKind(ExitedTag);
    public static ProcessShutdownKind Killed { get; } = new ProcessShutdownKind(KilledTag);
    public bool IsExited => Tag == ExitedTag;
    public bool IsKilled => Tag == KilledTag;
    public override string ToString() => IsKilled ? "Killed" : "Exited";
}

/// <summary>
/// A started process and the token that asks it to stop: whoever started it registers the stop
/// request (closing its input, a signal) on Token.
/// </summary>
public sealed class ProcessToken : IDisposable {
    readonly CancellationTokenSource stop = new CancellationTokenSource();

    public ProcessToken(Process process) {
        this.Process = process;
    }

    public Process Process { get; }

    public CancellationToken Token => stop.Token;

    /// <summary>
    /// Asks the process to stop and waits for it (5 seconds when no timeout is given); a process
    /// still running then is killed with its children.
    /// </summary>
    public FSharpAsync<ProcessShutdownKind> ShutdownAsync(FSharpOption<TimeSpan> timeout) {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<ProcessShutdownKind>>(_ =>
            FSharpAsync.AwaitTask(ShutdownTask(Operators.DefaultArg(timeout, TimeSpan.FromSeconds(5))))));
    }

    async Task<ProcessShutdownKind> ShutdownTask(TimeSpan timeout) {
        if (Process.HasExited) {
            return ProcessShutdownKind.Exited;
        }
        stop.Cancel();
        using (CancellationTokenSource wait = new CancellationTokenSource(timeout)) {
            try {
                await Process.WaitForExitAsync(wait.Token);
                return ProcessShutdownKind.Exited;
            } catch (OperationCanceledException) {
            }
        }
        Process.Kill(true);
        await Process.WaitForExitAsync();
        return ProcessShutdownKind.Killed;
    }

    public void Dispose() {
        stop.Dispose();
        Process.Dispose();
    }
}

/// <summary>
/// A title and a progress index that report to Progress whenever either is set. While
/// AssertIncomplete is on, reporting a finished index is a fault (checked in debug builds).
/// </summary>
public sealed class ObservableProgressInfo {
    string title = "";
    ProgressIndex progressIndex = new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);

    public IProgress<ProgressInfo> Progress { get; set; }

    public bool AssertIncomplete { get; set; }

    public string Title {
        get => title;
        set {
            title = value;
            Report();
        }
    }

    public ProgressIndex ProgressIndex {
        get => progressIndex;
        set {
            progressIndex = value;
            Report();
        }
    }

    public void SetTotal(uint total) => ProgressIndex = progressIndex.WithTotal(total);

    /// <summary>The next step: the title, with the index one further.</summary>
    public void Step(string title) {
        this.title = title;
        ProgressIndex = progressIndex.Increment;
    }

    void Report() {
        Debug.Assert(!AssertIncomplete || !progressIndex.HasCompleted, "Progress completed while asserted incomplete.");
        Progress?.Report(new ProgressInfo(title, progressIndex));
    }
}
