/*
 * Exposes the in-memory procedural graph through the code graph service interface. Graph searches
 * are posted as messages to the server's own agent, which answers through a reply channel. Every
 * other query returns an async that fails with NotSupportedException once run, and the SPARQL
 * endpoint is None. The constructor records only its inputs plus a fresh status relay and counter,
 * leaving the graph index and detail fields unassigned.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Graph.Sparql;
using Vallavan.License;

namespace Vallavan.Graph
{
    public sealed partial class ProceduralGraphServer
    {
        /// <summary>
        /// Each server gets its own status relay and counter, so nothing here is shared with
        /// another instance at construction.
        /// </summary>
        internal ProceduralGraphServer(CodeGraphServiceId serviceId, ProceduralGraphServerOptions options)
        {
            this.serviceId = serviceId;
            this.options = options;
            this.status = new CodeGraphStatusRelay();
            this.counter = new CodeGraphCounter();
            this.initStage = 1;
        }

        CodeGraphServiceId ICodeGraphService.Id => this.serviceId;

        FSharpOption<WorkspaceCodeGraphIndex> ICodeGraphService.GraphIndex => this.codeGraphIndex;

        FSharpOption<CodeGraphDetail> ICodeGraphService.Detail => this.detail;

        /// <summary>The model is an in-memory graph with no SPARQL endpoint.</summary>
        FSharpOption<ISparqlService> ICodeGraphService.Sparql => null;

        /// <summary>
        /// Disposal does no work and completes synchronously.
        /// </summary>
        ValueTask IAgentProtocol<ProceduralGraphServerMessage>.OnDisposeAsync() => ValueTask.CompletedTask;

        /// <summary>
        /// Posted like the other requests; the reply is the reader of the search's steps, which
        /// readerStopToken stops.
        /// </summary>
        FSharpAsync<ChannelReader<GraphSearchStep>> ICodeGraphService.FindGraphAsync(int originNode, FlowDirection direction, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken)
        {
            // The lambda receives the reply channel and packs it into one message with the search
            // arguments. The returned async therefore completes only when the agent's handler
            // replies with the reader of search steps.
            return this.PostAndAsyncReply<ChannelReader<GraphSearchStep>>(
                FuncConvert.FromFunc<Reply<ChannelReader<GraphSearchStep>>, ProceduralGraphServerMessage>(reply =>
                    ProceduralGraphServerMessage.NewFindGraphAsync(originNode, direction, limit, reply, readerStopToken)),
                null);
        }

        /// <summary>The queries this implementation does not answer fail when run.</summary>
        private static FSharpAsync<T> NotSupported<T>(string operation) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<T>>(_ =>
                throw new NotSupportedException($"The procedural graph does not support {operation}.")));

        /// <summary>
        /// Because the helper wraps the throw in Delay, calling this method does not throw. The
        /// exception surfaces only when the returned async is started, so a caller that never runs
        /// it sees no failure.
        /// </summary>
        FSharpAsync<ChannelReader<GraphNodePath>> ICodeGraphService.ContextualizeNodesAsync(DataStream<int> nodeStream, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) =>
            NotSupported<ChannelReader<GraphNodePath>>("node contexts");

        FSharpAsync<ChannelReader<int>> ICodeGraphService.FindNodesAsync(int originNode, FlowDirection direction, CodeGraphDetail detail, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) =>
            NotSupported<ChannelReader<int>>("node searches");

        FSharpAsync<ImmediateInsights> ICodeGraphService.FindImmediateInsightsAsync([OptionalArgument] FSharpOption<int> baseObjectSymbol) =>
            NotSupported<ImmediateInsights>("immediate insights");

        FSharpAsync<ChannelReader<int>> ICodeGraphService.FindShortestPathAsync(int fromNode, int toNode, CodeGraphDetail detail, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) =>
            NotSupported<ChannelReader<int>>("shortest paths");

        FSharpAsync<ChannelReader<int>> ICodeGraphService.FindCommitsAsync(int originNode, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) =>
            NotSupported<ChannelReader<int>>("commit searches");

        FSharpAsync<ChannelReader<RimdingAnalysisResult>> ICodeGraphService.FindRimdAsync(int originNode, int table, FSharpOption<CancellationToken> readerStopToken) =>
            NotSupported<ChannelReader<RimdingAnalysisResult>>("table access analysis");

        /// <summary>
        /// Like every unsupported query above, the exception message names the operation, here
        /// on-premises procedure usages.
        /// </summary>
        FSharpAsync<ChannelReader<OnPremProcedureUsage>> ICodeGraphService.FindOnPremProcedureUsages([OptionalArgument] FSharpOption<CancellationToken> readerStopToken) =>
            NotSupported<ChannelReader<OnPremProcedureUsage>>("on-premises procedure usages");
    }
}
