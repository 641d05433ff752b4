/*
 * Implements a code graph and SPARQL service as a channel agent. Most operations post a closure
 * with PostAndAsyncReply and return the awaited reply. These include start, stop, node, path and
 * commit searches and SPARQL queries. Id, Status, the counts, GraphIndex and Detail are read
 * straight from fields without posting. The agent protocol members wrap closures for message,
 * error and shutdown handling in delayed asyncs. Every member first checks InitializationState and
 * fails through FailInit while it is below 1.
 */
#pragma warning disable 1182
namespace Vallavan.Graph.Server
{
    using System;
    using System.Collections.Immutable;
    using System.Text.Json;
    using System.Threading;
    using System.Threading.Channels;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Vallavan;
    using Vallavan.Basis;
    using Vallavan.Basis.Agent;
    using Vallavan.Graph;
    using Vallavan.Graph.Sparql;
    using Vallavan.License;
    using global::CodeGraphServiceAsync;
    
    [global::System.Serializable]
    public sealed partial class GraphServerService : ChannelAgent<GraphServerServiceMessage>, ICodeGraphService, ISparqlService, IAgentProtocol<GraphServerServiceMessage> {
        
        /// <summary>
        /// Returned by the Id property; set from the id given to New, or from a fresh Ulid when
        /// none is given.
        /// </summary>
        internal CodeGraphServiceId serviceId;
        
        internal GraphServerServiceOptions options;
        
        internal static Trace<GraphServerService> trace;
        
        internal global::Serilog.ILogger logger;
        
        internal CodeGraphStatusRelay status;
        
        /// <summary>
        /// None until activation data is stored; while it is None, GraphIndex and Detail both
        /// return None.
        /// </summary>
        internal FSharpOption<GraphServerServiceActivationData> activationData;
        
        internal FSharpOption<GraphServerConfiguration> configuration;
        
        internal FSharpOption<SparqlHttpClient> sparqlClient;
        
        internal FSharpOption<GraphHttpClient> graphClient;
        
        internal FSharpOption<ProcessToken> serverProcessToken;
        
        /// <summary>
        /// Pairs a commit analysis task with the CancellationTokenSource kept alongside it; None
        /// when no such task is held.
        /// </summary>
        internal FSharpOption<Tuple<global::System.Threading.Tasks.Task<ImmutableArray<CommitAnalysisResult>>, global::System.Threading.CancellationTokenSource>> commitAnalysis;
        
        /// <summary>
        /// Shared with writers that count into it; NodeCount and EdgeCount read its fields with
        /// Volatile.Read.
        /// </summary>
        internal CodeGraphCounter counter;
        
        internal JsonSerializerOptions defaultJsonSerializerOptions;
        
        internal static int CreationCount;
        
        /// <summary>
        /// Every member of this class compares this value with 1 and calls FailInit when it is
        /// lower, so it must reach 1 before any member is used.
        /// </summary>
        internal int InitializationState;
        
        /// <summary>
        /// Returns a delayed async: the deactivate-and-reset closure, given this service and the
        /// progress sink, runs only when the async is started, and again on each start.
        /// </summary>
        internal FSharpAsync<Microsoft.FSharp.Core.Unit> DeactivateAndResetStateAsync(IProgress<ProgressInfo> progress) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                new AsyncClosures.DeactivateAndResetAsync(this, progress));
        }
        
        /// <summary>
        /// Example: when serviceId is None, a new id is built from a fresh Ulid; when it is
        /// Some(id), that id is used unchanged. The result is typed as ICodeGraphService, so
        /// callers reach the service only through the interface.
        /// </summary>
        public static ICodeGraphService New(GraphServerServiceOptions options, [OptionalArgument] FSharpOption<CodeGraphServiceId> serviceId) {
            CodeGraphServiceId serviceId_ = serviceId == null
                ? CodeGraphServiceId.NewCodeGraphServiceId(global::System.Ulid.NewUlid())
                : serviceId.Value;
            return new GraphServerService(serviceId_, options);
        }
        
        /// <summary>
        /// The message is captured in a closure inside Delay, so the handling runs when the agent
        /// starts the returned async, not during this call.
        /// </summary>
        FSharpAsync<Microsoft.FSharp.Core.Unit> IAgentProtocol<GraphServerServiceMessage>.OnMessageAsync(GraphServerServiceMessage msg) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                new AsyncClosures.OnMessageFlow(this, msg));
        }
        
        /// <summary>
        /// The failed message is ignored; only the exception reaches the closure, which produces
        /// the ErrorDirective returned to the agent.
        /// </summary>
        FSharpAsync<ErrorDirective> IAgentProtocol<GraphServerServiceMessage>.OnErrorAsync(GraphServerServiceMessage _arg1, global::System.Exception ex) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ErrorDirective>(
                new AsyncClosures.OnErrorFlow(this, ex));
        }
        
        /// <summary>
        /// Like the other protocol members, this defers the shutdown work into a closure that runs
        /// when the async starts.
        /// </summary>
        FSharpAsync<Microsoft.FSharp.Core.Unit> IAgentProtocol<GraphServerServiceMessage>.OnShutdownAsync() {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(
                new AsyncClosures.OnShutdownFlow(this));
        }
        
        /// <summary>
        /// Returns an already completed ValueTask after the initialization check, so disposing does
        /// no further work here.
        /// </summary>
        global::System.Threading.Tasks.ValueTask IAgentProtocol<GraphServerServiceMessage>.OnDisposeAsync() {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return new global::System.Threading.Tasks.ValueTask();
        }
        
        /// <summary>
        /// Posts the query and accepted formats to the agent using the ambient post token; the
        /// reply is the results stream.
        /// </summary>
        FSharpAsync<SparqlResultsStream> ISparqlService.ExecuteSparqlAsync(string query, FSharpSet<SparqlResultsFormat> accept) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<SparqlResultsStream>(
                new AsyncClosures.ExecuteSparqlFlow(query, accept),
                AgentCancellation.AmbientPostToken);
        }
        
        CodeGraphServiceId ICodeGraphService.Id {
            get {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return this.serviceId;
            }
        }
        
        /// <summary>
        /// Read straight from the status relay without posting, so it can be called while the agent
        /// is busy with other messages.
        /// </summary>
        CodeGraphStatus ICodeGraphService.Status {
            get {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return this.status.status;
            }
        }
        
        /// <summary>
        /// Handlers are attached to and removed from the relay's statusChanged event, so this
        /// service raises nothing itself; status changes come through the relay.
        /// </summary>
        event FSharpHandler<CodeGraphStatusChangedEvent> ICodeGraphService.StatusChanged {
            add {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphStatusRelay objectArgument = this.status;
                objectArgument.statusChanged.Publish.AddHandler(value);
            }
            remove {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphStatusRelay objectArgument = this.status;
                objectArgument.statusChanged.Publish.RemoveHandler(value);
            }
        }
        
        /// <summary>
        /// Volatile.Read returns the latest count written by other threads without taking a lock.
        /// </summary>
        int ICodeGraphService.NodeCount {
            get {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphCounter counter_1 = this.counter;
                return Volatile.Read(ref counter_1.nodeCount);
            }
        }
        
        int ICodeGraphService.EdgeCount {
            get {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphCounter counter_1 = this.counter;
                return Volatile.Read(ref counter_1.edgeCount);
            }
        }
        
        /// <summary>
        /// Example: before activation data is stored this returns None; afterwards it returns Some
        /// of that data's workspaceGraphIndex.
        /// </summary>
        FSharpOption<WorkspaceCodeGraphIndex> ICodeGraphService.GraphIndex {
            get {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                FSharpOption<GraphServerServiceActivationData> matchValue = this.activationData;
                if (matchValue == null) {
                    return null;
                }
                else {
                    FSharpOption<GraphServerServiceActivationData> matchValue_1 = matchValue;
                    GraphServerServiceActivationData activationData_1 = matchValue_1.Value;
                    return FSharpOption<WorkspaceCodeGraphIndex>.Some(activationData_1.workspaceGraphIndex);
                }
            }
        }
        
        FSharpOption<CodeGraphDetail> ICodeGraphService.Detail {
            get {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                FSharpOption<GraphServerServiceActivationData> matchValue = this.activationData;
                if (matchValue == null) {
                    return null;
                }
                else {
                    FSharpOption<GraphServerServiceActivationData> matchValue_1 = matchValue;
                    GraphServerServiceActivationData activationData_1 = matchValue_1.Value;
                    return FSharpOption<CodeGraphDetail>.Some(activationData_1.detail);
                }
            }
        }
        
        /// <summary>
        /// Start is posted with the ambient post token, as are SPARQL queries,
        /// ContextualizeNodesAsync and FindImmediateInsightsAsync.
        /// </summary>
        FSharpAsync<Microsoft.FSharp.Core.Unit> ICodeGraphService.StartAsync(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<Microsoft.FSharp.Core.Unit>(
                new AsyncClosures.StartFlow(detail, progress),
                AgentCancellation.AmbientPostToken);
        }
        
        /// <summary>
        /// Stop is posted with a null token instead of the ambient post token. The node, graph,
        /// shortest-path, commit, FindRimdAsync and on-prem searches below do the same.
        /// </summary>
        FSharpAsync<Microsoft.FSharp.Core.Unit> ICodeGraphService.StopAsync(IProgress<ProgressInfo> progress) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<Microsoft.FSharp.Core.Unit>(
                new AsyncClosures.StopFlow(progress),
                null);
        }
        
        /// <summary>
        /// The reply is a ChannelReader that yields paths for the streamed node ids;
        /// readerStopToken is optional and goes into the closure.
        /// </summary>
        FSharpAsync<ChannelReader<GraphNodePath>> ICodeGraphService.ContextualizeNodesAsync(DataStream<int> nodeStream, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ChannelReader<GraphNodePath>>(
                new AsyncClosures.ContextualizeNodesFlow(nodeStream, readerStopToken),
                AgentCancellation.AmbientPostToken);
        }
        
        /// <summary>
        /// limit and readerStopToken are optional (None when omitted) and are passed as they are to
        /// the closure, which produces the reader of found node ids.
        /// </summary>
        FSharpAsync<ChannelReader<int>> ICodeGraphService.FindNodesAsync(int originNode, FlowDirection direction, CodeGraphDetail detail, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ChannelReader<int>>(
                new AsyncClosures.FindNodesFlow(originNode, direction, detail, limit, readerStopToken),
                null);
        }
        
        FSharpAsync<ChannelReader<GraphSearchStep>> ICodeGraphService.FindGraphAsync(int originNode, FlowDirection direction, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ChannelReader<GraphSearchStep>>(
                new AsyncClosures.FindGraphFlow(originNode, direction, limit, readerStopToken),
                null);
        }
        
        FSharpAsync<ImmediateInsights> ICodeGraphService.FindImmediateInsightsAsync([OptionalArgument] FSharpOption<int> baseObjectSymbol) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ImmediateInsights>(
                new AsyncClosures.FindImmediateInsightsFlow(baseObjectSymbol),
                AgentCancellation.AmbientPostToken);
        }
        
        FSharpAsync<ChannelReader<int>> ICodeGraphService.FindShortestPathAsync(int fromNode, int toNode, CodeGraphDetail detail, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ChannelReader<int>>(
                new AsyncClosures.FindShortestPathFlow(fromNode, toNode, detail, readerStopToken),
                null);
        }
        
        FSharpAsync<ChannelReader<int>> ICodeGraphService.FindCommitsAsync(int originNode, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ChannelReader<int>>(
                new AsyncClosures.FindCommitsFlow(originNode, readerStopToken),
                null);
        }
        
        /// <summary>
        /// Unlike the searches around it, readerStopToken carries no OptionalArgument attribute
        /// here, so callers must pass it, using None for no token.
        /// </summary>
        FSharpAsync<ChannelReader<RimdingAnalysisResult>> ICodeGraphService.FindRimdAsync(int originNode, int table, FSharpOption<CancellationToken> readerStopToken) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ChannelReader<RimdingAnalysisResult>>(
                new AsyncClosures.FindRimdFlow(originNode, table, readerStopToken),
                null);
        }
        
        FSharpAsync<ChannelReader<OnPremProcedureUsage>> ICodeGraphService.FindOnPremProcedureUsages([OptionalArgument] FSharpOption<CancellationToken> readerStopToken) {
            if (this.InitializationState < 1) {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<ChannelReader<OnPremProcedureUsage>>(
                new AsyncClosures.FindOnPremProcedureUsagesFlow(readerStopToken),
                null);
        }
        
        /// <summary>
        /// Always Some(this), because the service itself implements ISparqlService.
        /// </summary>
        FSharpOption<ISparqlService> ICodeGraphService.Sparql {
            get {
                if (this.InitializationState < 1) {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return FSharpOption<ISparqlService>.Some(this);
            }
        }
    }
}
#pragma warning restore 1182
