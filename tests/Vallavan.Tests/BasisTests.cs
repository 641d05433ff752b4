/*
 * Exercises the basis library's building blocks from C#: a channel agent that records what it
 * handles, the file lock, the timeout helper, the disposal tracker and the process capture. The
 * two agent tests post to and ask one RecordingAgent, then read its Log, so they rely on messages
 * being handled one at a time in post order. F# async values are started as tasks or run
 * synchronously, with null passed for the optional F# arguments.
 */
using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Basis.Cleanup;
using Xunit;

namespace Vallavan.Tests;

public class BasisTests
{
    // A message is a number to record, with an optional reply; 0 makes the handler throw.
    sealed class Msg : IAgentMessage
    {
        public int Value;
        public Reply<int> ReplyTo;
        /// <summary>
        /// A null ReplyTo becomes F# None, so plain posts carry no reply for the agent to complete
        /// or fail.
        /// </summary>
        FSharpOption<IReply> IAgentMessage.Reply => ReplyTo == null ? null : FSharpOption<IReply>.Some(ReplyTo);
    }

    /// <summary>
    /// Each protocol step appends a line to Log, which the tests compare after the agent has
    /// handled their messages.
    /// </summary>
    sealed class RecordingAgent : ChannelAgent<Msg>, IAgentProtocol<Msg>
    {
        public readonly List<string> Log = new();

        /// <summary>
        /// A value of 0 throws before anything is logged, so a failing message leaves only the
        /// error line; otherwise the reply is ten times the value, for example Ask(3) answers 30.
        /// </summary>
        FSharpAsync<Unit> IAgentProtocol<Msg>.OnMessageAsync(Msg msg)
        {
            if (msg.Value == 0) throw new InvalidOperationException("zero");
            Log.Add($"msg {msg.Value}");
            msg.ReplyTo?.Ok(msg.Value * 10);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        FSharpAsync<ErrorDirective> IAgentProtocol<Msg>.OnErrorAsync(Msg msg, Exception error)
        {
            Log.Add($"error {error.Message}");
            // Resume keeps the agent handling later messages after an error, which is why Ask(4)
            // still answers 40 in the error test.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ErrorDirective.Resume);
        }

        FSharpAsync<Unit> IAgentProtocol<Msg>.OnShutdownAsync()
        {
            Log.Add("shutdown");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        ValueTask IAgentProtocol<Msg>.OnDisposeAsync() => ValueTask.CompletedTask;

        /// <summary>
        /// The message is built around the reply channel that PostAndAsyncReply supplies; the
        /// ten-second WaitAsync turns a reply that never comes into a TimeoutException instead of a
        /// hung test.
        /// </summary>
        public Task<int> Ask(int value) => FSharpAsync.StartAsTask(
            PostAndAsyncReply(FuncConvert.FromFunc<Reply<int>, Msg>(r => new Msg { Value = value, ReplyTo = r }), null), null, null)
            .WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task AgentHandlesPostsInOrderAndAnswersReplies()
    {
        var agent = new RecordingAgent();
        agent.Post(new Msg { Value = 1 }, null);
        agent.Post(new Msg { Value = 2 }, null);
        // Ask(3) is posted after the two plain posts, so once its reply arrives, messages 1 and 2
        // have already been handled, in that order.
        Assert.Equal(30, await agent.Ask(3));
        Assert.Equal(new[] { "msg 1", "msg 2", "msg 3" }, agent.Log);
        // Disposing runs OnShutdownAsync, so "shutdown" is logged after every message.
        await agent.DisposeAsync();
        Assert.Equal("shutdown", agent.Log[^1]);
    }

    [Fact]
    public async Task AgentErrorGoesThroughOnErrorAndFailsTheReply()
    {
        await using var agent = new RecordingAgent();
        // The handler's exception comes back to the asker as the failed reply, with its message
        // kept.
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => agent.Ask(0));
        Assert.Equal("zero", error.Message);
        Assert.Equal(40, await agent.Ask(4));
        Assert.Equal(new[] { "error zero", "msg 4" }, agent.Log);
    }

    [Fact]
    public void SecondLockOnOnePathThrowsFileLocked()
    {
        // A new GUID in the file name keeps each run's lock path its own.
        string path = Path.Combine(Path.GetTempPath(), $"vallavan-{Guid.NewGuid():N}.lock");
        using (LockFile.aquire(path))
        {
            Assert.Throws<FileLockedException>(() => LockFile.aquire(path));
        }
        // Releasing the first lock also removes its file.
        Assert.False(File.Exists(path));
    }

    [Fact]
    public async Task TimeoutAfterRaisesTimeout()
    {
        await Assert.ThrowsAsync<TimeoutException>(() =>
            FSharpAsync.StartAsTask(PrismReactives.timeoutAfter(TimeSpan.FromMilliseconds(20)), null, null));
    }

    [Fact]
    public void ResourceTrackerRefusesUseAfterDispose()
    {
        var usage = new ResourceTracker<BasisTests>();
        usage.Guard();
        // Guard passes before DisposeSyncAction and throws ObjectDisposedException once the
        // tracker is marked disposed.
        usage.DisposeSyncAction(() => { });
        Assert.True(usage.IsDisposed);
        Assert.Throws<ObjectDisposedException>(() => usage.Guard());
    }

    [Fact]
    public async Task ProcessCaptureGivesLinesAndExitCode()
    {
#pragma warning disable CS0618
        // The shell writes "a" to standard output and "b" to standard error, then exits with 3;
        // each arrives as its own typed line, with the Exit line last.
        var lines = await ProcessCapture.StartToBlockTaskAsync(
            new ProcessStartInfo("/bin/sh", new[] { "-c", "echo a; echo b >&2; exit 3" }), CancellationToken.None, null);
#pragma warning restore CS0618
        Assert.Contains(lines, l => l is ProcessDataLine.StandardOutput o && o.Item == "a");
        Assert.Contains(lines, l => l is ProcessDataLine.StandardError e && e.Item == "b");
        Assert.Equal(3, Assert.IsType<ProcessDataLine.Exit>(lines[^1]).Item);

        // The progress and sequence forms end when the channel completes while they wait for a
        // line; that happens rarely, so it takes many short runs to meet it.
        var echo = new ProcessStartInfo("/bin/sh", new[] { "-c", "echo a" });
        // Each run checks that both the progress form and the sequence form still end with the
        // Exit line.
        for (int run = 0; run < 600; run++)
        {
            var reported = new List<ProcessDataLine>();
#pragma warning disable CS0618
            FSharpAsync.RunSynchronously(ProcessCapture.StartToProgressAsync(echo, new GraphServerTests.SyncProgress<ProcessDataLine>(reported.Add), null), null, null);
            Assert.IsType<ProcessDataLine.Exit>(reported[^1]);
            Assert.IsType<ProcessDataLine.Exit>(FSharpAsync.RunSynchronously(AsyncSeq.toBlock(ProcessCapture.StartToAsyncSeq(echo, null)), null, null)[^1]);
#pragma warning restore CS0618
        }
    }
}
