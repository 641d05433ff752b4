/*
 * Builds the adaptive graph service from two inner code graph services, one for procedural detail
 * and one for full detail, each made by its factory with this service's id. The service forwards
 * only the status changes of whichever inner service is currently selected, and stops once its own
 * status is Exit. Requests reach the service as AdaptiveGraphServiceMessage objects. Each message
 * carries an integer tag naming its kind, its arguments as readonly fields, and a typed reply that
 * is also exposed untyped through IAgentMessage.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Channels;
using CodeGraphServiceAsync;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.License;

namespace Vallavan.Graph
{
    public sealed partial class AdaptiveGraphService
    {
        /// <summary>
        /// Makes both inner services with this service's id and relays the status changes of the
        /// one selected.
        /// </summary>
        internal AdaptiveGraphService(CodeGraphServiceId serviceId, FSharpFunc<CodeGraphServiceId, ICodeGraphService> createProceduralDetailService, FSharpFunc<CodeGraphServiceId, ICodeGraphService> createFullDetailService)
        {
            this.serviceId = serviceId;
            // The relay exists before the handlers are attached below, so RelayStatus can never
            // run while the relay is unset.
            this.status = new CodeGraphStatusRelay();
            // Each factory is invoked exactly once with the same serviceId, so both inner services
            // report under this service's id.
            this.proceduralDetailService = createProceduralDetailService.Invoke(serviceId);
            this.fullDetailService = createFullDetailService.Invoke(serviceId);
            // Copying into locals lets each lambda capture its own service. RelayStatus then
            // identifies the source by reference rather than through the event's sender.
            ICodeGraphService procedural = this.proceduralDetailService, full = this.fullDetailService;
            procedural.StatusChanged += (sender, e) => RelayStatus(procedural, e);
            full.StatusChanged += (sender, e) => RelayStatus(full, e);
        }

        /// <summary>The inner services exit when they are disposed, after this service has
        /// exited: that is not relayed again.</summary>
        void RelayStatus(ICodeGraphService source, CodeGraphStatusChangedEvent e)
        {
            // There are three conditions: a service is selected, the event came from that exact
            // instance (compared by reference), and this service has not reached Exit. For
            // example, once full detail is selected, status changes from the procedural service
            // are dropped.
            if (selectedService != null && ReferenceEquals(selectedService.Value, source) && status.hostStatus != CodeGraphStatus.Exit)
            {
                // Only the status and error of the inner event are copied; the third argument is
                // passed as null.
                status.Set(e.Status, e.Error, null);
            }
        }
    }

    /// <summary>A request to the adaptive service, forwarded to the service selected for the
    /// detail (Start selects it) with the reply.</summary>
    public abstract class AdaptiveGraphServiceMessage : IAgentMessage
    {
        /// <summary>
        /// There is one constant per nested message class, numbered 0 to 9. Each class hands its
        /// own constant to the base constructor, so Tag alone tells which message kind an instance
        /// is.
        /// </summary>
        public static class Tags
        {
            public const int Start = 0;
            public const int Stop = 1;
            public const int ContextualizeNodes = 2;
            public const int FindNodes = 3;
            public const int FindGraph = 4;
            public const int FindImmediateInsights = 5;
            public const int FindShortestPath = 6;
            public const int FindCommits = 7;
            public const int FindRimd = 8;
            public const int FindOnPremProcedureUsages = 9;
        }

        /// <summary>
        /// The private constructor means only the nested classes can derive, so the message kinds
        /// are limited to those declared here.
        /// </summary>
        private AdaptiveGraphServiceMessage(int tag, IReply reply)
        {
            Tag = tag;
            this.reply = reply;
        }

        /// <summary>
        /// This untyped copy serves IAgentMessage.Reply, while each nested class keeps the same
        /// reply under its concrete Reply type for the handler.
        /// </summary>
        private readonly IReply reply;

        public int Tag { get; }

        /// <summary>
        /// This is always Some: every message kind is built with a reply.
        /// </summary>
        FSharpOption<IReply> IAgentMessage.Reply => FSharpOption<IReply>.Some(reply);

        /// <summary>
        /// Start and Stop reply with Unit, so the caller learns only that the step finished.
        /// Progress is reported through the given IProgress.
        /// </summary>
        public sealed class Start(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress, Reply<Unit> reply) : AdaptiveGraphServiceMessage(Tags.Start, reply)
        {
            public readonly CodeGraphDetail detail = detail;
            public readonly IProgress<CodeGraphStartProgressInfo> progress = progress;
            public readonly Reply<Unit> reply = reply;
        }

        public sealed class Stop(IProgress<ProgressInfo> progress, Reply<Unit> reply) : AdaptiveGraphServiceMessage(Tags.Stop, reply)
        {
            public readonly IProgress<ProgressInfo> progress = progress;
            public readonly Reply<Unit> reply = reply;
        }

        /// <summary>
        /// The reply is a channel reader of node paths for the streamed nodes. The optional token
        /// is passed along with the request as the reader's stop token.
        /// </summary>
        public sealed class ContextualizeNodes(DataStream<int> nodeStream, FSharpOption<CancellationToken> readerStopToken, Reply<ChannelReader<GraphNodePath>> reply) : AdaptiveGraphServiceMessage(Tags.ContextualizeNodes, reply)
        {
            public readonly DataStream<int> nodeStream = nodeStream;
            public readonly FSharpOption<CancellationToken> readerStopToken = readerStopToken;
            public readonly Reply<ChannelReader<GraphNodePath>> reply = reply;
        }

        /// <summary>
        /// Unlike FindGraph, this message carries its own detail and replies with plain node ids
        /// rather than search steps.
        /// </summary>
        public sealed class FindNodes(int originNode, FlowDirection direction, CodeGraphDetail detail, FSharpOption<int> limit, FSharpOption<CancellationToken> readerStopToken, Reply<ChannelReader<int>> reply) : AdaptiveGraphServiceMessage(Tags.FindNodes, reply)
        {
            public readonly int originNode = originNode;
            public readonly FlowDirection direction = direction;
            public readonly CodeGraphDetail detail = detail;
            public readonly FSharpOption<int> limit = limit;
            public readonly FSharpOption<CancellationToken> readerStopToken = readerStopToken;
            public readonly Reply<ChannelReader<int>> reply = reply;
        }

        public sealed class FindGraph(int originNode, FlowDirection direction, FSharpOption<int> limit, FSharpOption<CancellationToken> readerStopToken, Reply<ChannelReader<GraphSearchStep>> reply) : AdaptiveGraphServiceMessage(Tags.FindGraph, reply)
        {
            public readonly int originNode = originNode;
            public readonly FlowDirection direction = direction;
            public readonly FSharpOption<int> limit = limit;
            public readonly FSharpOption<CancellationToken> readerStopToken = readerStopToken;
            public readonly Reply<ChannelReader<GraphSearchStep>> reply = reply;
        }

        /// <summary>
        /// This message replies with one ImmediateInsights value instead of a channel reader. The
        /// base object symbol is optional.
        /// </summary>
        public sealed class FindImmediateInsights(FSharpOption<int> baseObjectSymbol, Reply<ImmediateInsights> reply) : AdaptiveGraphServiceMessage(Tags.FindImmediateInsights, reply)
        {
            public readonly FSharpOption<int> baseObjectSymbol = baseObjectSymbol;
            public readonly Reply<ImmediateInsights> reply = reply;
        }

        /// <summary>
        /// The path comes back as a stream of node ids through the reader, running from fromNode
        /// toward toNode.
        /// </summary>
        public sealed class FindShortestPath(int fromNode, int toNode, CodeGraphDetail detail, FSharpOption<CancellationToken> readerStopToken, Reply<ChannelReader<int>> reply) : AdaptiveGraphServiceMessage(Tags.FindShortestPath, reply)
        {
            public readonly int fromNode = fromNode;
            public readonly int toNode = toNode;
            public readonly CodeGraphDetail detail = detail;
            public readonly FSharpOption<CancellationToken> readerStopToken = readerStopToken;
            public readonly Reply<ChannelReader<int>> reply = reply;
        }

        public sealed class FindCommits(int originNode, FSharpOption<CancellationToken> readerStopToken, Reply<ChannelReader<int>> reply) : AdaptiveGraphServiceMessage(Tags.FindCommits, reply)
        {
            public readonly int originNode = originNode;
            public readonly FSharpOption<CancellationToken> readerStopToken = readerStopToken;
            public readonly Reply<ChannelReader<int>> reply = reply;
        }

        public sealed class FindRimd(int originNode, int table, FSharpOption<CancellationToken> readerStopToken, Reply<ChannelReader<RimdingAnalysisResult>> reply) : AdaptiveGraphServiceMessage(Tags.FindRimd, reply)
        {
            public readonly int originNode = originNode;
            public readonly int table = table;
            public readonly FSharpOption<CancellationToken> readerStopToken = readerStopToken;
            public readonly Reply<ChannelReader<RimdingAnalysisResult>> reply = reply;
        }

        /// <summary>
        /// This is the only search that takes no origin node; it carries just the optional stop
        /// token and its reply.
        /// </summary>
        public sealed class FindOnPremProcedureUsages(FSharpOption<CancellationToken> readerStopToken, Reply<ChannelReader<OnPremProcedureUsage>> reply) : AdaptiveGraphServiceMessage(Tags.FindOnPremProcedureUsages, reply)
        {
            public readonly FSharpOption<CancellationToken> readerStopToken = readerStopToken;
            public readonly Reply<ChannelReader<OnPremProcedureUsage>> reply = reply;
        }
    }
}
