/*
 * Defines the lifecycle callbacks an agent implements for startup, each message, errors, shutdown
 * and disposal, plus a reply object backed by a TaskCompletionSource. completeAsync runs an F#
 * async computation and routes its outcome into such a reply, passing a result to Ok and an
 * exception to Fail.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Basis.Agent;

[Interface] public interface IAgentProtocol<Msg> {
    /// <summary>
    /// Default startup returns an empty async, so implementers override it only when they need
    /// setup work.
    /// </summary>
    FSharpAsync<Unit> OnStartupAsync() => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    FSharpAsync<Unit> OnMessageAsync(Msg msg);
    FSharpAsync<ErrorDirective> OnErrorAsync(Msg msg, Exception error);
    FSharpAsync<Unit> OnShutdownAsync();
    ValueTask OnDisposeAsync();
}

[Interface] public interface IReply {
    void Fail(Exception error);
    void Cancel();
}

[Sealed] [Serializable] public sealed partial class Reply<Result> : IReply {
    internal TaskCompletionSource<Result> completion;

    void IReply.Fail(Exception error) => this.completion.SetException(error);
    void IReply.Cancel() => this.completion.SetCanceled();
}

public static class ReplyModule {
    /// <summary>Runs the computation and completes the reply with its result, or fails it with its error.</summary>
    public static FSharpAsync<Unit> completeAsync<T>(Reply<T> reply, FSharpAsync<T> computation) {
        FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // The Bind sits inside TryWith, so an exception thrown by Ok itself is also caught and
        // sent to Fail.
        return builder.TryWith(builder.Bind(computation, FuncConvert.FromFunc<T, FSharpAsync<Unit>>(result => {
            reply.Ok(result);
            return builder.Zero();
        })), FuncConvert.FromFunc<Exception, FSharpAsync<Unit>>(error => {
            reply.Fail(error);
            return builder.Zero();
        }));
    }
}
