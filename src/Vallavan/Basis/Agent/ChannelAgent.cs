using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Serilog.Events;

namespace Vallavan.Basis.Agent;

/// <summary>
/// A message the agent loop can drop or fail: its reply, if any, is failed in that case.
/// </summary>
public interface IAgentMessage {
    FSharpOption<IReply> Reply { get; }
}

public sealed partial class Reply<Result> {
    public Reply() {
        this.completion = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public Task<Result> Task => this.completion.Task;

    public void Ok(Result value) => this.completion.SetResult(value);

    public void Fail(Exception error) => ((IReply)this).Fail(error);

    public void Cancel() => ((IReply)this).Cancel();
}

/// <summary>
/// What the agent loop does after OnMessageAsync threw: go on with the next message, run
/// OnStartupAsync again and go on, or stop and drop every queued message.
/// </summary>
[Serializable]
public sealed class ErrorDirective {
    public const int ResumeTag = 0;
    public const int RestartTag = 1;
    public const int FailTag = 2;

    ErrorDirective(int tag) {
        this.Tag = tag;
    }

    public int Tag { get; }

    public static ErrorDirective Resume { get; } = new ErrorDirective(ResumeTag);
    public static ErrorDirective Restart { get; } = new ErrorDirective(RestartTag);
    public static ErrorDirective Fail { get; } = new ErrorDirective(FailTag);

    /// <summary>Ignoring an error means going on with the next message.</summary>
    public static Task<ErrorDirective> IgnoreTask { get; } = System.Threading.Tasks.Task.FromResult(Resume);

    public bool IsResume => Tag == ResumeTag;
    public bool IsRestart => Tag == RestartTag;
    public bool IsFail => Tag == FailTag;

    public override string ToString() => Tag switch { ResumeTag => "Resume", RestartTag => "Restart", _ => "Fail" };
}

/// <summary>
/// The token of the agent whose loop is running the current code: a reply awaited from inside a
/// message handler stops waiting when that agent is disposed. None outside any agent loop.
/// </summary>
public static class AgentCancellation {
    internal static readonly AsyncLocal<FSharpOption<CancellationToken>> ambient = new AsyncLocal<FSharpOption<CancellationToken>>();

    public static FSharpOption<CancellationToken> AmbientPostToken => ambient.Value;
}

/// <summary>
/// Names a message kind for logs: critical messages that are dropped are warnings, others debug.
/// </summary>
[Serializable]
public sealed class AgentMessageDescriptor {
    public AgentMessageDescriptor(string name, bool isCritical, bool isExternal, bool isCommand) {
        this.Name = name;
        this.IsCritical = isCritical;
        this.IsExternal = isExternal;
        this.IsCommand = isCommand;
    }

    public string Name { get; }
    public bool IsCritical { get; }
    public bool IsExternal { get; }
    public bool IsCommand { get; }

    public static AgentMessageDescriptor CriticalExternalCommand(string name) => new AgentMessageDescriptor(name, true, true, true);
    public static AgentMessageDescriptor CriticalExternalEvent(string name) => new AgentMessageDescriptor(name, true, true, false);
    public static AgentMessageDescriptor CriticalInternalCommand(string name) => new AgentMessageDescriptor(name, true, false, true);
    public static AgentMessageDescriptor CriticalInternalEvent(string name) => new AgentMessageDescriptor(name, true, false, false);
    public static AgentMessageDescriptor ExternalEvent(string name) => new AgentMessageDescriptor(name, false, true, false);
    public static AgentMessageDescriptor InternalCommand(string name) => new AgentMessageDescriptor(name, false, false, true);
    public static AgentMessageDescriptor InternalEvent(string name) => new AgentMessageDescriptor(name, false, false, false);

    string Kind => $"{(IsCritical ? "critical " : "")}{(IsExternal ? "external" : "internal")} {(IsCommand ? "command" : "event")}";

    public void LogTo(ILogger logger, string agentDescriptor, bool processed) {
        LogEventLevel level = processed ? LogEventLevel.Verbose : IsCritical ? LogEventLevel.Warning : LogEventLevel.Debug;
        logger?.Write(level, "{agent:l} {action:l} {kind:l} {message:l}.", agentDescriptor, processed ? "processed" : "dropped", Kind, Name);
    }

    public void LogErrorTo(ILogger logger, string agentDescriptor, Exception error) {
        logger?.Error(error, "{agent:l} failed processing {kind:l} {message:l}.", agentDescriptor, Kind, Name);
    }

    public override string ToString() => Name;
}

/// <summary>
/// Runs one message at a time through the derived class's IAgentProtocol, in the order posted.
/// The loop starts on Start or on the first post; disposing stops it, drops what is still queued
/// and runs OnShutdownAsync and OnDisposeAsync.
/// </summary>
public abstract class ChannelAgent<Msg> : IAsyncDisposable where Msg : IAgentMessage {
    readonly struct Envelope {
        internal Envelope(Msg message, CancellationToken token) {
            this.Message = message;
            this.Token = token;
        }

        internal readonly Msg Message;
        internal readonly CancellationToken Token;
    }

    readonly Channel<Envelope> channel = Channel.CreateUnbounded<Envelope>(new UnboundedChannelOptions { SingleReader = true });
    readonly CancellationTokenSource lifetime = new CancellationTokenSource();
    readonly object gate = new object();
    Task loop;
    TaskCompletionSource turn;
    int disposed;

    protected ChannelAgent() {
    }

    IAgentProtocol<Msg> Protocol => (IAgentProtocol<Msg>)this;

    public void Start() {
        lock (gate) {
            if (loop == null && disposed == 0) {
                loop = System.Threading.Tasks.Task.Run(RunAsync);
            }
        }
    }

    public void Post(Msg msg, FSharpOption<CancellationToken> cancellationToken) {
        Start();
        CancellationToken token = cancellationToken == null ? CancellationToken.None : cancellationToken.Value;
        if (!channel.Writer.TryWrite(new Envelope(msg, token))) {
            Drop(msg, null);
        }
    }

    /// <summary>
    /// Cold: posts the message built around a new reply each time it runs, then waits for the
    /// reply; the token only stops the wait and drops the message if it is still queued.
    /// </summary>
    public FSharpAsync<T> PostAndAsyncReply<T>(FSharpFunc<Reply<T>, Msg> build, FSharpOption<CancellationToken> cancellationToken) {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<T>>(_ => {
            Reply<T> reply = new Reply<T>();
            Post(build.Invoke(reply), cancellationToken);
            Task<T> task = cancellationToken == null ? reply.Task : reply.Task.WaitAsync(cancellationToken.Value);
            return AwaitReply(task);
        }));
    }

    /// <summary>Like AwaitTask, but a failed reply raises its own exception, not an AggregateException.</summary>
    static FSharpAsync<T> AwaitReply<T>(Task<T> task) {
        return FSharpAsync.FromContinuations(FuncConvert.FromFunc<Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>(continuations => {
            task.ContinueWith(done => {
                if (done.IsCanceled) {
                    continuations.Item3.Invoke(new OperationCanceledException());
                } else if (done.IsFaulted) {
                    AggregateException errors = done.Exception;
                    continuations.Item2.Invoke(errors.InnerExceptions.Count == 1 ? errors.InnerException : errors);
                } else {
                    continuations.Item1.Invoke(done.Result);
                }
            }, TaskScheduler.Default);
            return null;
        }));
    }

    /// <summary>
    /// Completes once the message being handled now is done; at once when the agent is idle.
    /// </summary>
    public FSharpAsync<Unit> UntilNextAsync() {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => {
            TaskCompletionSource current = Volatile.Read(ref turn);
            return current == null ? ExtraTopLevelOperators.DefaultAsyncBuilder.Zero() : FSharpAsync.AwaitTask(current.Task);
        }));
    }

    static void Drop(Msg msg, Exception error) {
        FSharpOption<IReply> reply = msg.Reply;
        if (reply != null) {
            TryFail(reply.Value, error ?? new Exception("Message dropped (agent stopped)."));
        }
    }

    static void TryFail(IReply reply, Exception error) {
        // The handler may have answered already; a reply is completed only once.
        try {
            if (error is OperationCanceledException) {
                reply.Cancel();
            } else {
                reply.Fail(error);
            }
        } catch (InvalidOperationException) {
        }
    }

    Task RunProtocol(FSharpAsync<Unit> computation, CancellationToken token) =>
        FSharpAsync.StartAsTask(computation, null, FSharpOption<CancellationToken>.Some(token));

    async Task RunAsync() {
        CancellationToken token = lifetime.Token;
        AgentCancellation.ambient.Value = FSharpOption<CancellationToken>.Some(token);
        try {
            await RunProtocol(Protocol.OnStartupAsync(), token);
            ChannelReader<Envelope> reader = channel.Reader;
            while (await reader.WaitToReadAsync(token)) {
                while (reader.TryRead(out Envelope envelope)) {
                    if (envelope.Token.IsCancellationRequested) {
                        Drop(envelope.Message, new OperationCanceledException(envelope.Token));
                        continue;
                    }
                    Volatile.Write(ref turn, new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously));
                    try {
                        await HandleAsync(envelope.Message, token);
                    } finally {
                        Interlocked.Exchange(ref turn, null)?.TrySetResult();
                    }
                }
            }
        } catch (OperationCanceledException) when (token.IsCancellationRequested) {
        } finally {
            channel.Writer.TryComplete();
            while (channel.Reader.TryRead(out Envelope rest)) {
                Drop(rest.Message, null);
            }
        }
    }

    async Task HandleAsync(Msg msg, CancellationToken token) {
        try {
            await RunProtocol(Protocol.OnMessageAsync(msg), token);
            return;
        } catch (Exception error) when (!token.IsCancellationRequested) {
            Drop(msg, error);
            ErrorDirective directive;
            try {
                directive = await FSharpAsync.StartAsTask(Protocol.OnErrorAsync(msg, error), null, FSharpOption<CancellationToken>.Some(token));
            } catch (Exception) when (!token.IsCancellationRequested) {
                directive = ErrorDirective.Fail;
            }
            if (directive.IsRestart) {
                await RunProtocol(Protocol.OnStartupAsync(), token);
            } else if (directive.IsFail) {
                throw;
            }
        } catch (Exception error) {
            Drop(msg, error);
            throw;
        }
    }

    public async ValueTask DisposeAsync() {
        if (Interlocked.Exchange(ref disposed, 1) == 1) {
            return;
        }
        channel.Writer.TryComplete();
        lifetime.Cancel();
        Task running;
        lock (gate) {
            running = loop;
        }
        if (running != null) {
            try {
                await running;
            } catch (Exception) {
                // A loop stopped by its own failure has already dropped its messages.
            }
        }
        while (channel.Reader.TryRead(out Envelope rest)) {
            Drop(rest.Message, null);
        }
        try {
            await FSharpAsync.StartAsTask(Protocol.OnShutdownAsync(), null, null);
        } finally {
            await Protocol.OnDisposeAsync();
            lifetime.Dispose();
        }
    }
}
