/*
 * Accepts Parse messages on the agent's channel and feeds them into a TPL Dataflow pipeline. The
 * pipeline runs from a buffer block to a read block and a conversion block, each working on up to
 * one item per processor, and ends in a publish block that takes one item at a time. Every stage
 * passes the original request along with its own payload. All blocks share one cancellation token
 * and completion flows from the buffer to the end, so dispose completes the buffer and then
 * cancels the token.
 */
using System.Threading.Tasks.Dataflow;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ModuleResolution;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Syntax;

namespace Vallavan.Workspace;

/// <summary>A parse request on its way through the parser's dataflow stages, with what the last stage made of it.</summary>
public sealed record CompilationUnitParseMessage<T>(T Payload, CompilationUnitParseRequest Request);

/// <summary>The parser agent's one message: parse the request's file.</summary>
public sealed class CompilationUnitParserAgentMessage : IAgentMessage {
    CompilationUnitParserAgentMessage(CompilationUnitParseRequest item) { Item = item; }
    public CompilationUnitParseRequest Item { get; }
    public static CompilationUnitParserAgentMessage NewParse(CompilationUnitParseRequest item) => new CompilationUnitParserAgentMessage(item);
    /// <summary>
    /// Reported to the agent framework as an external event named Parse.
    /// </summary>
    public AgentMessageDescriptor Descriptor => AgentMessageDescriptor.ExternalEvent("Parse");
    /// <summary>
    /// Null is None here, so posting this message never waits for a reply.
    /// </summary>
    FSharpOption<IReply> IAgentMessage.Reply => null;
}

/// <summary>
/// Reads and parses compilation units with the workspace's parse function, several at a time, and
/// hands each result to the request's callback.
/// </summary>
public sealed class CompilationUnitParserAgent : ChannelAgent<CompilationUnitParserAgentMessage>, ICompilationUnitParserAgent, IAgentProtocol<CompilationUnitParserAgentMessage> {
    internal static Trace<CompilationUnitParserAgent> trace;

    // ParserAgentOps sets the trace too, but only once one of its own members runs; the message
    // handler reads it before that.
    static CompilationUnitParserAgent() {
        trace = new Trace<CompilationUnitParserAgent>(PrismActivitySources.activitySource);
    }

    /// <summary>
    /// Its token is given to every block, so cancelling it stops the whole pipeline.
    /// </summary>
    internal readonly CancellationTokenSource cts = new();
    internal readonly ILogger logger;
    internal readonly string agentDescriptor = "CompilationUnitParserAgent";
    /// <summary>
    /// Takes a source file, preprocessor symbols and compiler directives, and returns the parsed
    /// unit.
    /// </summary>
    internal readonly FSharpFunc<Tuple<SourceFileInfo, FSharpSet<PreprocessorSymbol>, FSharpList<CompilerDirective>>, CompilationUnitFile> parse;
    /// <summary>
    /// Count of requests taken into the pipeline, increased by the ingest step.
    /// </summary>
    internal int inCount;
    internal readonly BufferBlock<CompilationUnitParseMessage<Unit>> bufferBlock;

    public CompilationUnitParserAgent(FSharpFunc<Tuple<SourceFileInfo, FSharpSet<PreprocessorSymbol>, FSharpList<CompilerDirective>>, CompilationUnitFile> parse, ILogger logger) {
        this.parse = parse;
        this.logger = logger;
        // No bounded capacity is set, so requests queue here without limit until the read block
        // takes them.
        bufferBlock = new BufferBlock<CompilationUnitParseMessage<Unit>>(new DataflowBlockOptions { CancellationToken = cts.Token });
        // Read and conversion each allow one item per processor. By default, dataflow still passes
        // their results on in input order.
        var parallel = new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = Environment.ProcessorCount, CancellationToken = cts.Token };
        var read = new TransformBlock<CompilationUnitParseMessage<Unit>, CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>>>(
            new ParserAgentOps.ReadSourceFileTaskClosure { agent = this }.Invoke, parallel);
        var toUnit = new TransformBlock<CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>>, CompilationUnitParseMessage<CompilationUnitFile>>(
            new ParserAgentOps.ToCompilationUnitClosure { agent = this }.Invoke, parallel);
        // Left at the default degree of parallelism of one, so publishing for different requests
        // never overlaps.
        var publish = new ActionBlock<CompilationUnitParseMessage<CompilationUnitFile>>(new ParserAgentOps.PublishCompilationUnitClosure { agent = this }.Invoke, new ExecutionDataflowBlockOptions { CancellationToken = cts.Token });
        // Completing the buffer block lets each downstream block finish in turn after it drains.
        var link = new DataflowLinkOptions { PropagateCompletion = true };
        bufferBlock.LinkTo(read, link);
        read.LinkTo(toUnit, link);
        toUnit.LinkTo(publish, link);
    }

    /// <summary>
    /// Posts to the agent's channel, so the request reaches the buffer only when OnMessageAsync
    /// handles it.
    /// </summary>
    public void Parse(CompilationUnitParseRequest request) => Post(CompilationUnitParserAgentMessage.NewParse(request), null);

    FSharpAsync<Unit> IAgentProtocol<CompilationUnitParserAgentMessage>.OnMessageAsync(CompilationUnitParserAgentMessage msg) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new ParserAgentOps.HandleParseMessageFunc(this, msg));

    FSharpAsync<ErrorDirective> IAgentProtocol<CompilationUnitParserAgentMessage>.OnErrorAsync(CompilationUnitParserAgentMessage msg, Exception error) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(ParserAgentOps.FailDirectiveFunc.Instance);

    FSharpAsync<Unit> IAgentProtocol<CompilationUnitParserAgentMessage>.OnShutdownAsync() =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(ParserAgentOps.EmptyAsyncFunc.Instance);

    ValueTask IAgentProtocol<CompilationUnitParserAgentMessage>.OnDisposeAsync() {
        // Complete comes first so no new requests are accepted. Cancel then stops items still in
        // flight, and the token source is disposed last.
        bufferBlock.Complete();
        cts.Cancel();
        cts.Dispose();
        return ValueTask.CompletedTask;
    }
}
