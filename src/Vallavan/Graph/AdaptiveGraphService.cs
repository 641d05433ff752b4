/*
 * Presents two graph services, one for procedural detail and one for full detail, as a single
 * ICodeGraphService driven by a channel agent. Each asynchronous operation is posted to the agent
 * as a request message, and the caller awaits its reply. Cheap reads such as counts, index and
 * detail go straight to whichever service is currently selected. Status and status-change
 * subscriptions come from a shared relay instead. A separate immutable event record pairs a
 * service id with a status change, with F#-style structural equality and hashing.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using CodeGraphServiceAsync;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Graph.Sparql;
using Vallavan.License;

namespace Vallavan.Graph;

/// <summary>
/// Two events are equal when both the service id and the status event are equal, and the hash mixes
/// the same two fields.
/// </summary>
[Serializable]
public sealed class CodeGraphServiceSupervisorEvent : IEquatable<CodeGraphServiceSupervisorEvent>, IStructuralEquatable{
    internal CodeGraphServiceId serviceId;
    internal CodeGraphStatusChangedEvent statusChangedEvent;
    public CodeGraphServiceId ServiceId => serviceId;
    public CodeGraphStatusChangedEvent Event => statusChangedEvent;
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(CodeGraphServiceSupervisorEvent))]
    public CodeGraphServiceSupervisorEvent(CodeGraphServiceId serviceId, CodeGraphStatusChangedEvent @event){ this.serviceId = serviceId; statusChangedEvent = @event; }

    /// <summary>
    /// Renders the record with F# "%+A" structured formatting, so the output shows field names and
    /// values.
    /// </summary>
    public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CodeGraphServiceSupervisorEvent, string>>(new PrintfFormat<FSharpFunc<CodeGraphServiceSupervisorEvent, string>, Unit, string, string, CodeGraphServiceSupervisorEvent>("%+A")).Invoke(this);
    public int GetHashCode(IEqualityComparer comp){
        // Mixes the event hash first and then the id hash, so swapping them changes the result.
        // With an event hash of 0, the first step leaves hash equal to goldenRatio, which is then
        // shifted into the second step. Overflow wraps in C#'s default unchecked context.
        const int goldenRatio = -1640531527;
        var hash = 0;
        hash = goldenRatio + (statusChangedEvent.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = goldenRatio + (serviceId.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        return hash;
    }
    /// <summary>
    /// Uses F#'s generic equality comparer so the default hash agrees with the comparer-based
    /// Equals overloads.
    /// </summary>
    public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// A null argument yields false. Each field is compared through the supplied comparer, so
    /// nested structural values follow that comparer's rules.
    /// </summary>
    public bool Equals(CodeGraphServiceSupervisorEvent obj, IEqualityComparer comp) => obj != null && serviceId.Equals(obj.serviceId, comp) && statusChangedEvent.Equals(obj.statusChangedEvent, comp);
    public bool Equals(object obj, IEqualityComparer comp) => obj is CodeGraphServiceSupervisorEvent other && Equals(other, comp);
    /// <summary>
    /// This overload uses each field's own Equals, not a structural comparer.
    /// </summary>
    public bool Equals(CodeGraphServiceSupervisorEvent obj) => obj != null && serviceId.Equals(obj.serviceId) && statusChangedEvent.Equals(obj.statusChangedEvent);
    public override bool Equals(object obj) => obj is CodeGraphServiceSupervisorEvent other && Equals(other);
}

[Serializable]
public sealed partial class AdaptiveGraphService : ChannelAgent<AdaptiveGraphServiceMessage>, ICodeGraphService, IAgentProtocol<AdaptiveGraphServiceMessage>{

    /// <summary>
    /// This is returned as the service's Id regardless of which inner service is selected.
    /// </summary>
    internal CodeGraphServiceId serviceId;
    internal static Trace<AdaptiveGraphService> trace;
    internal ICodeGraphService proceduralDetailService;
    internal ICodeGraphService fullDetailService;
    /// <summary>
    /// A null reference here is F# None, meaning no inner service is selected yet. While it is
    /// None, the count, index, detail and Sparql properties fall back to zero or None.
    /// </summary>
    internal FSharpOption<ICodeGraphService> selectedService;
    /// <summary>
    /// Supplies both the reported host status and the event that StatusChanged subscribers attach
    /// to.
    /// </summary>
    internal CodeGraphStatusRelay status;
    /// <summary>
    /// Wraps processing in Delay, so the message is handled only when the agent runs the returned
    /// async, not when this method is called.
    /// </summary>
    FSharpAsync<Unit> IAgentProtocol<AdaptiveGraphServiceMessage>.OnMessageAsync(AdaptiveGraphServiceMessage msg) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AdaptiveGraphMessages.ProcessMessageContinuation(this, msg));
    FSharpAsync<ErrorDirective> IAgentProtocol<AdaptiveGraphServiceMessage>.OnErrorAsync(AdaptiveGraphServiceMessage _, Exception ex) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ErrorDirective>(new AdaptiveGraphMessages.ErrorContinuation(this, ex));
    FSharpAsync<Unit> IAgentProtocol<AdaptiveGraphServiceMessage>.OnShutdownAsync() => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AdaptiveGraphMessages.ShutdownContinuation(this));
    /// <summary>
    /// Drives the dispose state machine by hand. Start runs it synchronously up to its first
    /// incomplete await, and the builder's ValueTask completes when the machine finishes.
    /// </summary>
    ValueTask IAgentProtocol<AdaptiveGraphServiceMessage>.OnDisposeAsync(){
        var disposal = default(AdaptiveGraphMessages.DisposeStateMachine);
        disposal._ = this;
        disposal.Data.MethodBuilder = AsyncValueTaskMethodBuilder.Create();
        disposal.Data.MethodBuilder.Start(ref disposal);
        return disposal.Data.MethodBuilder.Task;
    }

    CodeGraphServiceId ICodeGraphService.Id => serviceId; 
    /// <summary>
    /// Reads the relay's status directly rather than asking the selected service.
    /// </summary>
    CodeGraphStatus ICodeGraphService.Status => status.hostStatus;  
    event FSharpHandler<CodeGraphStatusChangedEvent> ICodeGraphService.StatusChanged{ add => status.statusChanged.Publish.AddHandler(value); remove => status.statusChanged.Publish.RemoveHandler(value); }
    /// <summary>
    /// Because F# None is null, the null-conditional access yields null when nothing is selected,
    /// so the count becomes 0.
    /// </summary>
    int ICodeGraphService.NodeCount => selectedService?.Value.NodeCount ?? 0;
    int ICodeGraphService.EdgeCount => selectedService?.Value.EdgeCount ?? 0;
    FSharpOption<WorkspaceCodeGraphIndex> ICodeGraphService.GraphIndex => selectedService?.Value.GraphIndex;
    FSharpOption<CodeGraphDetail> ICodeGraphService.Detail            => selectedService?.Value.Detail;
    /// <summary>
    /// Passes the ambient post token for posting. StopAsync, FindNodes, FindGraph,
    /// FindShortestPath, FindCommits, FindRimd and FindOnPremProcedureUsages pass None instead.
    /// </summary>
    FSharpAsync<Unit>                               ICodeGraphService.StartAsync    (CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress) => PostAndAsyncReply<Unit>(new AdaptiveGraphMessages.StartRequest(detail, progress), AgentCancellation.AmbientPostToken);
    FSharpAsync<Unit>                               ICodeGraphService.StopAsync     (IProgress<ProgressInfo> progress) => PostAndAsyncReply<Unit>(new AdaptiveGraphMessages.StopRequest(progress), FSharpOption<CancellationToken>.None);
    /// <summary>
    /// The readerStopToken travels inside the request message and is distinct from the token given
    /// to the post itself.
    /// </summary>
    FSharpAsync<ChannelReader<GraphNodePath>>       ICodeGraphService.ContextualizeNodesAsync(DataStream<int> nodeStream, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) => PostAndAsyncReply<ChannelReader<GraphNodePath>>(new AdaptiveGraphMessages.ContextualizeNodesRequest(nodeStream, readerStopToken), AgentCancellation.AmbientPostToken);
    /// <summary>
    /// The detail level requested here is separate from the one passed to StartAsync and is
    /// forwarded unchanged in the message.
    /// </summary>
    FSharpAsync<ChannelReader<int>>                 ICodeGraphService.FindNodesAsync     (int originNode, FlowDirection direction, CodeGraphDetail detail, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) => PostAndAsyncReply<ChannelReader<int>>(new AdaptiveGraphMessages.FindNodesRequest(originNode, direction, detail, limit, readerStopToken), FSharpOption<CancellationToken>.None);
    FSharpAsync<ChannelReader<GraphSearchStep>>     ICodeGraphService.FindGraphAsync     (int originNode, FlowDirection direction, [OptionalArgument] FSharpOption<int> limit, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) => PostAndAsyncReply<ChannelReader<GraphSearchStep>>(new AdaptiveGraphMessages.FindGraphRequest(originNode, direction, limit, readerStopToken), FSharpOption<CancellationToken>.None);
    FSharpAsync<ImmediateInsights>                  ICodeGraphService.FindImmediateInsightsAsync([OptionalArgument] FSharpOption<int> baseObjectSymbol) => PostAndAsyncReply<ImmediateInsights>(new AdaptiveGraphMessages.FindImmediateInsightsRequest(baseObjectSymbol), AgentCancellation.AmbientPostToken);
    FSharpAsync<ChannelReader<int>>                 ICodeGraphService.FindShortestPathAsync        (int fromNode, int toNode, CodeGraphDetail detail, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) => PostAndAsyncReply<ChannelReader<int>>(new AdaptiveGraphMessages.FindShortestPathRequest(fromNode, toNode, detail, readerStopToken), FSharpOption<CancellationToken>.None);
    
    FSharpAsync<ChannelReader<int>>                 ICodeGraphService.FindCommitsAsync         (int originNode, [OptionalArgument] FSharpOption<CancellationToken> readerStopToken) => PostAndAsyncReply<ChannelReader<int>>(new AdaptiveGraphMessages.FindCommitsRequest(originNode, readerStopToken), FSharpOption<CancellationToken>.None);
    /// <summary>
    /// Unlike most queries, readerStopToken here has no OptionalArgument attribute, so F# callers
    /// must supply it.
    /// </summary>
    FSharpAsync<ChannelReader<RimdingAnalysisResult>> ICodeGraphService.FindRimdAsync(int originNode, int table, FSharpOption<CancellationToken> readerStopToken) => PostAndAsyncReply<ChannelReader<RimdingAnalysisResult>>(new AdaptiveGraphMessages.FindRimdRequest(originNode, table, readerStopToken), FSharpOption<CancellationToken>.None);
    
    FSharpAsync<ChannelReader<OnPremProcedureUsage>>  ICodeGraphService.FindOnPremProcedureUsages([OptionalArgument] FSharpOption<CancellationToken> readerStopToken) => PostAndAsyncReply<ChannelReader<OnPremProcedureUsage>>(new AdaptiveGraphMessages.FindOnPremProcedureUsagesRequest(readerStopToken), FSharpOption<CancellationToken>.None);
    /// <summary>
    /// Only a selected service that also implements ISparqlService is exposed, wrapped in an
    /// adapter. Any other case returns null, which F# sees as None.
    /// </summary>
    FSharpOption<ISparqlService> ICodeGraphService.Sparql => selectedService?.Value is ISparqlService s ? FSharpOption<ISparqlService>.Some(new AdaptiveGraphMessages.SparqlServiceAdapter(s)) : null;
    /// <summary>
    /// Takes two factories, each given the same service id, and returns the service typed as its
    /// interface.
    /// </summary>
    public static ICodeGraphService New(CodeGraphServiceId serviceId, FSharpFunc<CodeGraphServiceId,ICodeGraphService> createProceduralDetailService, FSharpFunc<CodeGraphServiceId,ICodeGraphService> createFullDetailService)=> new AdaptiveGraphService(serviceId, createProceduralDetailService, createFullDetailService);
}
