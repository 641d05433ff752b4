/*
 * Closure types that answer graph-analysis requests by streaming SPARQL query results into an
 * in-memory channel and replying with that channel's reader. Each pump checks that the service is
 * Active and creates an unbounded channel. It then builds a delayed sequence of mapped query rows,
 * starts copying it into the channel as a child computation and, through the matching reply body
 * and Ok step, hands channel.Reader to the reply. A guard wraps a computation in try/with so an
 * exception becomes reply.Fail instead of escaping. Mapper types turn raw result rows into
 * analysis records, one per row or none for rows of unexpected shape.
 */
#nullable enable

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace CodeGraphServiceAsync;

static partial class AsyncClosures
{
    /// <summary>
    /// Runs computation first and replies only when it completes: Bind passes control to
    /// ReplyChannelReaderOk afterwards. In ProceduralCommittingPump that computation only starts
    /// the writing child, so the reader is handed out once writing has begun, not once it has
    /// finished.
    /// </summary>
    [global::System.Serializable] internal sealed class ProceduralCommittingBody : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply; public global::System.Threading.Channels.Channel<int> channel; [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation; [global::System.Diagnostics.DebuggerNonUserCode] internal ProceduralCommittingBody(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply, global::System.Threading.Channels.Channel<int> channel, FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
    {
    this.reply = reply; this.channel = channel; this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
    {
    return AsyncPrimitives.Bind(ctxt, computation, new ReplyChannelReaderOk(reply, channel));
    }
    }


    /// <summary>
    /// Captures the service whose status, SPARQL client and JSON options are used, the reply to
    /// answer, an optional stop token for the copy loop, and the origin node passed to the query
    /// builder.
    /// </summary>
    [global::System.Serializable] internal sealed class ProceduralCommittingPump : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> { public global::Vallavan.Graph.Server.GraphServerService @this; public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply; public FSharpOption<global::System.Threading.CancellationToken> readerStopToken; public int originNode;
 internal ProceduralCommittingPump(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply, FSharpOption<global::System.Threading.CancellationToken> readerStopToken, int originNode) { this.@this = @this; this.reply = reply; this.readerStopToken = readerStopToken; this.originNode = originNode; }
    public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
    {
    var status = @this.status;
    // Assert throws when the current status is not Active, and it runs before the channel or the
    // query exists, so an inactive service starts no work. The channel is unbounded, so writes
    // never wait on a slow reader and unread ids accumulate in memory.
    global::Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(global::Vallavan.Graph.CodeGraphStatus.Active, status.Current);var channel = global::System.Threading.Channels.Channel.CreateUnbounded<int>();

    // Each result row is deserialized into a Node using the service's shared default JSON
    // serializer options.
    var nodes = @this.sparqlClient.Value.ExecuteSparqlJsonAsyncSeq<global::Vallavan.Graph.JsonShapes.Node>(
    global::Vallavan.Graph.Sparql.SparqlQueries.getProceduralCommittingSparql(originNode),
    FSharpOption<global::System.Text.Json.JsonSerializerOptions>.Some(@this.defaultJsonSerializerOptions));
    // Delay defers running CollectSparqlNodeIds until the sequence is first enumerated, which here
    // happens inside writeToChannel.
    var ids = global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay<int>(new CollectSparqlNodeIds(nodes));
    // An FSharpOption None is null at runtime, so this test picks the caller's token when one was
    // given. Otherwise it uses CancellationToken.None, which adds no extra stop condition.
    var stopToken = readerStopToken != null ? readerStopToken.Value : global::System.Threading.CancellationToken.None;
    var writer = channel.Writer;
    // The copy is layered: alsoCancelableBy ties the id enumeration to the stop token,
    // writeToChannel writes each id to the writer, and withCompletion wraps that copy together
    // with the same writer.
    var writing = global::Vallavan.Basis.ChannelWriter.withCompletion<int>(writer,
    global::Vallavan.Basis.AsyncSeq.writeToChannel<int>(writer, global::Vallavan.Basis.AsyncSeq.alsoCancelableBy<int>(stopToken, ids)));

    // StartChild launches writing as a child with no timeout (null), and Ignore discards the
    // child's handle, so the copy is never awaited here. The reply therefore goes out while ids
    // may still be arriving, and the reader drains the channel concurrently with the writer.
    return
    AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new ProceduralCommittingBody(reply, channel,
    FSharpAsync.Ignore<FSharpAsync<global::Microsoft.FSharp.Core.Unit>>(
    FSharpAsync.StartChild<global::Microsoft.FSharp.Core.Unit>(writing, null))));
    }
    }


    /// <summary>
    /// Serves as the with-branch of TryWith. Returning Some marks every exception as handled: it is
    /// reported through reply.Fail and replaced by Zero, so the surrounding async completes with
    /// unit instead of faulting.
    /// </summary>
    [global::System.Serializable] internal sealed class ProceduralCommittingFailHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<global::Microsoft.FSharp.Core.Unit>>> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply;
    [global::System.Diagnostics.DebuggerNonUserCode] internal ProceduralCommittingFailHandler(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply)
    {
    this.reply = reply;
    }

    public override FSharpOption<FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Invoke(global::System.Exception x)
    {
    reply.Fail(x);return FSharpOption<FSharpAsync<global::Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
    }


    /// <summary>
    /// Wraps computation in try/with using ProceduralCommittingFailHandler, so an exception thrown
    /// inside computation reaches the requester as a failed reply.
    /// </summary>
    [global::System.Serializable] internal sealed class ProceduralCommittingGuard : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply; [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
    [global::System.Diagnostics.DebuggerNonUserCode] internal ProceduralCommittingGuard(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<int>> reply, FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
    {
    this.reply = reply; this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
    {
    return AsyncPrimitives.TryWith(ctxt, computation, new ProceduralCommittingFailHandler(reply));
    }
    }


    /// <summary>
    /// Maps one Rimding row to exactly one RimdingAnalysisResult or throws, so collecting with it
    /// keeps results one-for-one with rows. The subject must resolve through Uri2NaturalResId to a
    /// node id and the label through Uri2Label to a NodeLabel. If either fails,
    /// CodeGraphServiceException is thrown and enumeration of the whole stream ends at that row.
    /// </summary>
    [global::System.Serializable] internal sealed class RimdingResultMapper : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.JsonShapes.Rimding, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.RimdingAnalysisResult>> { internal static readonly RimdingResultMapper Instance = new RimdingResultMapper();
    [global::System.Diagnostics.DebuggerNonUserCode] internal RimdingResultMapper()
    {
    }

    public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.RimdingAnalysisResult> Invoke(global::Vallavan.Graph.JsonShapes.Rimding tempResult)
    {
    // The subject is checked before the label, so a row with both URIs unrecognized fails on the
    // subject.
    var nodeFilter = global::Vallavan.Graph.Rdf.RdfUriActivePatterns.Uri2NaturalResId(tempResult.Subject);
    int subjectNode;

    if (nodeFilter.IsSome)
    subjectNode = nodeFilter.Value;

    else throw new global::Vallavan.Graph.CodeGraphServiceException("Unknown SPARQL result shape", null);

    var labelFilter = global::Vallavan.Graph.Rdf.RdfUriActivePatterns.Uri2Label(tempResult.Label);
    global::Vallavan.Graph.NodeLabel label;

    if (labelFilter.IsSome)
    label = labelFilter.Value;

    else throw new global::Vallavan.Graph.CodeGraphServiceException("Unknown SPARQL result shape", null);

    // Wrapping the single result in a sequence gives collect the per-row sequence shape it
    // expects.
    return global::FSharp.Control.AsyncSeq.singleton(new global::Vallavan.Graph.RimdingAnalysisResult(subjectNode, label));
    }
    }


    /// <summary>
    /// Supplies the delayed body for RimdingPump. When enumeration starts, it maps the query rows
    /// through the shared, stateless RimdingResultMapper instance.
    /// </summary>
    [global::System.Serializable] internal sealed class RimdingResultsStream : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.RimdingAnalysisResult>> { public global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.JsonShapes.Rimding> queryAsyncSeq;
    [global::System.Diagnostics.DebuggerNonUserCode] internal RimdingResultsStream(global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.JsonShapes.Rimding> queryAsyncSeq)
    {
    this.queryAsyncSeq = queryAsyncSeq;
    }

    public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.RimdingAnalysisResult> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
    {
    return global::FSharp.Control.AsyncSeq.collect(RimdingResultMapper.Instance, queryAsyncSeq);
    }
    }


    /// <summary>
    /// Final step after the writing child has started: it completes the reply with the channel's
    /// reader and returns unit. The writer side stays with the child that fills the channel.
    /// </summary>
    [global::System.Serializable] internal sealed class RimdingReplyOk : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply; public global::System.Threading.Channels.Channel<global::Vallavan.Graph.RimdingAnalysisResult> channel;
    [global::System.Diagnostics.DebuggerNonUserCode] internal RimdingReplyOk(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply, global::System.Threading.Channels.Channel<global::Vallavan.Graph.RimdingAnalysisResult> channel)
    {
    this.reply = reply; this.channel = channel;
    }

    public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg49)
    {
    reply.Ok(channel.Reader);return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
    }


    /// <summary>
    /// Same ordering as ProceduralCommittingBody: computation runs to completion before
    /// RimdingReplyOk sends the reader.
    /// </summary>
    [global::System.Serializable] internal sealed class RimdingReplyBody : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply; public global::System.Threading.Channels.Channel<global::Vallavan.Graph.RimdingAnalysisResult> channel; [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
    [global::System.Diagnostics.DebuggerNonUserCode] internal RimdingReplyBody(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply, global::System.Threading.Channels.Channel<global::Vallavan.Graph.RimdingAnalysisResult> channel, FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
    {
    this.reply = reply; this.channel = channel; this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
    {
    return AsyncPrimitives.Bind(ctxt, computation, new RimdingReplyOk(reply, channel));
    }
    }


    /// <summary>
    /// Follows the ProceduralCommittingPump flow, but the query is built from both originNode and
    /// table, and rows are turned into RimdingAnalysisResult values instead of plain ids.
    /// </summary>
    [global::System.Serializable] internal sealed class RimdingPump : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> { public global::Vallavan.Graph.Server.GraphServerService @this; public int table; public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply; public FSharpOption<global::System.Threading.CancellationToken> readerStopToken; public int originNode;
 internal RimdingPump(global::Vallavan.Graph.Server.GraphServerService @this, int table, global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply, FSharpOption<global::System.Threading.CancellationToken> readerStopToken, int originNode) { this.@this = @this; this.table = table; this.reply = reply; this.readerStopToken = readerStopToken; this.originNode = originNode; }
    public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
    {
    var status = @this.status;
    global::Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(global::Vallavan.Graph.CodeGraphStatus.Active, status.Current);var channel = global::System.Threading.Channels.Channel.CreateUnbounded<global::Vallavan.Graph.RimdingAnalysisResult>();

    // Rows are deserialized into the Rimding shape with the service's shared JSON options before
    // any URI checks run.
    var queryAsyncSeq = @this.sparqlClient.Value.ExecuteSparqlJsonAsyncSeq<global::Vallavan.Graph.JsonShapes.Rimding>(
    global::Vallavan.Graph.Sparql.SparqlQueries.getProceduralRimdingSparql(originNode, table),
    FSharpOption<global::System.Text.Json.JsonSerializerOptions>.Some(@this.defaultJsonSerializerOptions));
    // Delaying through RimdingResultsStream means a row of unknown shape throws during enumeration
    // inside the writing child, not while this pump is being set up.
    var results = global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay<global::Vallavan.Graph.RimdingAnalysisResult>(new RimdingResultsStream(queryAsyncSeq));
    // None arrives as null, so a missing token falls back to CancellationToken.None and the copy
    // is then unaffected by any reader-side stop.
    var stopToken = readerStopToken != null ? readerStopToken.Value : global::System.Threading.CancellationToken.None;
    var writer = channel.Writer;
    var writing = global::Vallavan.Basis.ChannelWriter.withCompletion<global::Vallavan.Graph.RimdingAnalysisResult>(writer,
    global::Vallavan.Basis.AsyncSeq.writeToChannel<global::Vallavan.Graph.RimdingAnalysisResult>(writer, global::Vallavan.Basis.AsyncSeq.alsoCancelableBy<global::Vallavan.Graph.RimdingAnalysisResult>(stopToken, results)));

    // The reply is sent only after StartChild returns. A consumer can begin reading results while
    // the query is still streaming into the unbounded channel.
    return
    AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new RimdingReplyBody(reply, channel,
    FSharpAsync.Ignore<FSharpAsync<global::Microsoft.FSharp.Core.Unit>>(
    FSharpAsync.StartChild<global::Microsoft.FSharp.Core.Unit>(writing, null))));
    }
    }


    /// <summary>
    /// Handles every exception from the guarded computation by failing the reply, then yields Zero
    /// so the try/with itself completes with unit.
    /// </summary>
    [global::System.Serializable] internal sealed class RimdingFailHandler : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, FSharpOption<FSharpAsync<global::Microsoft.FSharp.Core.Unit>>> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply;
    [global::System.Diagnostics.DebuggerNonUserCode] internal RimdingFailHandler(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply)
    {
    this.reply = reply;
    }

    public override FSharpOption<FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Invoke(global::System.Exception x)
    {
    reply.Fail(x);return FSharpOption<FSharpAsync<global::Microsoft.FSharp.Core.Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
    }


    /// <summary>
    /// Wraps computation so that any exception it raises reaches the reply through
    /// RimdingFailHandler instead of propagating to the caller of this async.
    /// </summary>
    [global::System.Serializable] internal sealed class RimdingGuard : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply; [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
    [global::System.Diagnostics.DebuggerNonUserCode] internal RimdingGuard(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.RimdingAnalysisResult>> reply, FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
    {
    this.reply = reply; this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
    {
    return AsyncPrimitives.TryWith(ctxt, computation, new RimdingFailHandler(reply));
    }
    }


    /// <summary>
    /// Turns one parsed SPARQL result into zero or one OnPremProcedureUsage, so collecting with it
    /// filters and maps at the same time. Unlike RimdingResultMapper, an unexpected shape is
    /// dropped rather than thrown.
    /// </summary>
    [global::System.Serializable] internal sealed class OnPremUsageMapper : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Sparql.SparqlResult, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.OnPremProcedureUsage>> { internal static readonly OnPremUsageMapper Instance = new OnPremUsageMapper();
    [global::System.Diagnostics.DebuggerNonUserCode] internal OnPremUsageMapper()
    {
    }

    public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.OnPremProcedureUsage> Invoke(global::Vallavan.Graph.Sparql.SparqlResult result)
    {
    // Results other than a Variables binding yield an empty sequence and are skipped.
    if (!(result is global::Vallavan.Graph.Sparql.SparqlResult.Variables)) return global::FSharp.Control.AsyncSeq.empty<global::Vallavan.Graph.OnPremProcedureUsage>();
    var elementVariable = ((global::Vallavan.Graph.Sparql.SparqlResult.Variables)result).item;

    {
    // Binding values are looked up by variable name. Usage and declaration must resolve through
    // Uri2Int, and isObjectScope must be a literal.
    var usage = elementVariable.Item("usage");
    var declaration = elementVariable.Item("declaration");
    var isObjectScope = elementVariable.Item("isObjectScope");
    var u = Uri2Int(usage);
    // The declaration is resolved only once the usage has resolved, and a row is kept only when
    // all three checks pass. Every other combination falls through to the empty sequence below.
    if (u is not null) { var d = Uri2Int(declaration);

    if (d is not null && isObjectScope is global::Vallavan.Graph.Sparql.RdfValue.Literal isObjectScope1)
    {
    var isObjectScope0 = isObjectScope1.item.value;
    // The declaration comes first, then the usage: with usage resolving to 7, declaration to 3 and
    // literal "true", the result is OnPremProcedureUsage(3, 7, true). bool.Parse accepts true or
    // false in any letter case with surrounding whitespace and throws FormatException for anything
    // else.
    return global::FSharp.Control.AsyncSeq.singleton(new global::Vallavan.Graph.OnPremProcedureUsage(d.Value, u.Value, bool.Parse(isObjectScope0)));
    }
    }

    }
    
    return global::FSharp.Control.AsyncSeq.empty<global::Vallavan.Graph.OnPremProcedureUsage>();
    }
    }


    /// <summary>
    /// Parses the raw SPARQL JSON response stream into results with parseResultSetAsync and passes
    /// each one through OnPremUsageMapper, so rows of unexpected shape are dropped.
    /// </summary>
    [global::System.Serializable] internal sealed class OnPremUsageStreamMapper : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Sparql.SparqlResultsStream, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.OnPremProcedureUsage>> { internal static readonly OnPremUsageStreamMapper Instance = new OnPremUsageStreamMapper();
    [global::System.Diagnostics.DebuggerNonUserCode] internal OnPremUsageStreamMapper()
    {
    }

    public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.OnPremProcedureUsage> Invoke(global::Vallavan.Graph.Sparql.SparqlResultsStream resultsStream)
    {
    return global::FSharp.Control.AsyncSeq.collect(OnPremUsageMapper.Instance, global::Vallavan.Graph.Sparql.SparqlResultSetJsonParser.parseResultSetAsync(resultsStream));
    }
    }


    /// <summary>
    /// Captures only the service, because the on-prem usages query is a fixed text with no
    /// parameters.
    /// </summary>
    [global::System.Serializable] internal sealed class OnPremUsageQuery : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.OnPremProcedureUsage>> { public global::Vallavan.Graph.Server.GraphServerService @this;
 internal OnPremUsageQuery(global::Vallavan.Graph.Server.GraphServerService @this) { this.@this = @this; }
    public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Graph.OnPremProcedureUsage> Invoke(global::Microsoft.FSharp.Core.Unit _unitVar)
    {
    // Sends the query text with a JSON Accept request and binds the response stream to
    // OnPremUsageStreamMapper, so the request is made when enumeration reaches this bind.
    return global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Bind(@this.sparqlClient.Value.ExecuteSparqlAcceptJsonAsync(global::Vallavan.Graph.Sparql.SparqlQueries.onPremUsagesQuery.Text), OnPremUsageStreamMapper.Instance);
    }
    }


        /// <summary>
        /// Runs computation and only then replies through OnPremUsageReplyOk, matching the ordering
        /// of the other reply bodies.
        /// </summary>
        [global::System.Serializable] internal sealed class OnPremUsageReplyBody : global::Microsoft.FSharp.Core.FSharpFunc<AsyncActivation<global::Microsoft.FSharp.Core.Unit>, AsyncReturn> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.OnPremProcedureUsage>> reply; public global::System.Threading.Channels.Channel<global::Vallavan.Graph.OnPremProcedureUsage> channel; [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
    [global::System.Diagnostics.DebuggerNonUserCode] internal OnPremUsageReplyBody(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.OnPremProcedureUsage>> reply, global::System.Threading.Channels.Channel<global::Vallavan.Graph.OnPremProcedureUsage> channel, FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
    {
    this.reply = reply; this.channel = channel; this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
    {
    return AsyncPrimitives.Bind(ctxt, computation, new OnPremUsageReplyOk(reply, channel));
    }
    }


    /// <summary>
    /// Completes the reply with the reader of the OnPremProcedureUsage channel once the preceding
    /// computation has finished, then returns unit.
    /// </summary>
    [global::System.Serializable] internal sealed class OnPremUsageReplyOk : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> { public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.OnPremProcedureUsage>> reply; public global::System.Threading.Channels.Channel<global::Vallavan.Graph.OnPremProcedureUsage> channel;
    [global::System.Diagnostics.DebuggerNonUserCode] internal OnPremUsageReplyOk(global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.OnPremProcedureUsage>> reply, global::System.Threading.Channels.Channel<global::Vallavan.Graph.OnPremProcedureUsage> channel)
    {
    this.reply = reply; this.channel = channel;
    }

    public override FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg53)
    {
    reply.Ok(channel.Reader);return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
    }


    [global::System.Serializable] internal sealed partial class OnPremUsageReplyState : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, FSharpAsync<global::Microsoft.FSharp.Core.Unit>> { public global::Vallavan.Graph.Server.GraphServerService @this; public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.OnPremProcedureUsage>> reply; public FSharpOption<global::System.Threading.CancellationToken> readerStopToken;
 /// <summary>
 /// Holds the service, the reply and the optional reader stop token, the same captures as the pumps
 /// without an origin node or table, since the on-prem query takes neither.
 /// </summary>
 internal OnPremUsageReplyState(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.OnPremProcedureUsage>> reply, FSharpOption<global::System.Threading.CancellationToken> readerStopToken) { this.@this = @this; this.reply = reply; this.readerStopToken = readerStopToken; }
    }
}
