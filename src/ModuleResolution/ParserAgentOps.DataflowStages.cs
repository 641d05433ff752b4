using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace ModuleResolution;

/// <summary>The dataflow stages of the parser agent: read the file, parse it, hand the result on.</summary>
internal static partial class ParserAgentOps
{
    internal static CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>> ReadSourceFile(CompilationUnitParserAgent agent, CompilationUnitParseMessage<Unit> message) =>
        ReadSourceFileTask(agent, message).GetAwaiter().GetResult();

    /// <summary>Reads the request's file as text, keeping it on the stamp; a failed read becomes an Error payload.</summary>
    internal static async Task<CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>>> ReadSourceFileTask(CompilationUnitParserAgent agent, CompilationUnitParseMessage<Unit> message)
    {
        CompilationUnitParseRequest request = message.Request;
        try
        {
            SourceFileInfo info = await FSharpAsync.StartAsTask(Vallavan.Workspace.IFileProviderExtensions.ReadSourceFileInfoAsync(request.FileProvider, request.Path, request.Id, FSharpOption<bool>.Some(true)), null, agent.cts.Token);
            return new CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>>(FSharpResult<SourceFileInfo, Exception>.NewOk(info), request);
        }
        catch (Exception caught)
        {
            // AwaitTask raises a failed read wrapped in an AggregateException.
            Exception ex = caught is AggregateException { InnerExceptions.Count: 1 } wrapped ? wrapped.InnerException : caught;
            agent.logger.Warning(ex, "{agent:l} could not read {path}.", agent.agentDescriptor, request.Path);
            return new CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>>(FSharpResult<SourceFileInfo, Exception>.NewError(ex), request);
        }
    }

    /// <summary>Parses a read file with the agent's parse function and the module's preprocessor symbols; a failed read or parse gives an error entry.</summary>
    internal static CompilationUnitParseMessage<CompilationUnitFile> ToCompilationUnit(CompilationUnitParserAgent agent, CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>> message)
    {
        if (message.Payload.IsError)
            return CreateCompilationUnitMessage(message);
        try
        {
            CompilationUnitFile file = agent.parse.Invoke(Tuple.Create(message.Payload.ResultValue, message.Request.Symbols, FSharpList<CompilerDirective>.Empty));
            return new CompilationUnitParseMessage<CompilationUnitFile>(file, message.Request);
        }
        catch (Exception ex)
        {
            return CreateCompilationUnitMessage(new CompilationUnitParseMessage<FSharpResult<SourceFileInfo, Exception>>(FSharpResult<SourceFileInfo, Exception>.NewError(ex), message.Request));
        }
    }

    internal static void PublishCompilationUnit(CompilationUnitParserAgent agent, CompilationUnitParseMessage<CompilationUnitFile> message) =>
        message.Request.Callback.Invoke(message.Payload);
}
