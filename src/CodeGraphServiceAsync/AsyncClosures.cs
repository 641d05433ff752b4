/*
 * Supports the graph server service with structural equality for its messages, conversion of RDF
 * URI values to integer ids, and asynchronous steps for shutting down the server process and
 * disposing its SPARQL and graph HTTP clients. For process shutdown, ServerProcessCancel opens a
 * trace span and hands it to ProcessTokenShutdownScope. That scope runs ShutdownWithTimeout inside
 * DisposedExceptionGuard, and ShutdownBinder passes the shutdown result to ProcessKilledHandler.
 * The client disposal steps, and the cancel step wrapped by CancelTokenGuard, pair with handlers
 * that log an error and let the async complete normally instead of failing.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Channels;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Graph = Vallavan.Graph;
using Sparql = Vallavan.Graph.Sparql;

namespace CodeGraphServiceAsync;

static partial class AsyncClosures
{
  internal static bool MessageEquals(GraphServerServiceMessage @this, GraphServerServiceMessage that, Unit unitVar)
  {
    switch (@this.Tag)
    {
      default:
        GraphServerServiceMessage.Start thisStart = (GraphServerServiceMessage.Start) @this;
        GraphServerServiceMessage.Start thatStart = (GraphServerServiceMessage.Start) that;
        // Start messages match when detail is equal by its own Equals and progress and reply are
        // equal under F# generic equality.
        return thisStart.detail.Equals(thatStart.detail) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IProgress<CodeGraphStartProgressInfo>>(thisStart.progress, thatStart.progress) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<Unit>>(thisStart.reply, thatStart.reply);

      case 1:
        GraphServerServiceMessage.Stop thisStop = (GraphServerServiceMessage.Stop) @this;
        GraphServerServiceMessage.Stop thatStop = (GraphServerServiceMessage.Stop) that;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IProgress<ProgressInfo>>(thisStop.progress, thatStop.progress) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<Unit>>(thisStop.reply, thatStop.reply);

      case 2:
        GraphServerServiceMessage.SparqlQuery thisQuery = (GraphServerServiceMessage.SparqlQuery) @this;
        GraphServerServiceMessage.SparqlQuery thatQuery = (GraphServerServiceMessage.SparqlQuery) that;
        // The query text uses string value equality. The accept sets use F# structural set
        // equality, so two sets holding the same formats are equal whatever order they were built
        // in.
        return thisQuery.query == thatQuery.query && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpSet<Sparql.SparqlResultsFormat>>(thisQuery.accept, thatQuery.accept) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<Sparql.SparqlResultsStream>>(thisQuery.reply, thatQuery.reply);

      case 3:
        GraphServerServiceMessage.FindNodes thisFindNodes = (GraphServerServiceMessage.FindNodes) @this;
        GraphServerServiceMessage.FindNodes thatFindNodes = (GraphServerServiceMessage.FindNodes) that;
        // The limit option compares None to None as equal, Some 5 to Some 5 as equal, and Some 5
        // to None as different. The stop token option works the same way.
        return thisFindNodes.originNode == thatFindNodes.originNode && thisFindNodes.direction == thatFindNodes.direction && thisFindNodes.detail.Equals(thatFindNodes.detail) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(thisFindNodes.limit, thatFindNodes.limit) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ChannelReader<int>>>(thisFindNodes.reply, thatFindNodes.reply) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<CancellationToken>>(thisFindNodes.readerStopToken, thatFindNodes.readerStopToken);

      case 4:
        GraphServerServiceMessage.ContextualizeNodes thisContextualize = (GraphServerServiceMessage.ContextualizeNodes) @this;
        GraphServerServiceMessage.ContextualizeNodes thatContextualize = (GraphServerServiceMessage.ContextualizeNodes) that;
        // The node stream is compared with its own Equals, not with F# generic equality.
        Graph.DataStream<int> nodeStream = thisContextualize.nodeStream;
        return nodeStream.Equals(thatContextualize.nodeStream) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ChannelReader<GraphNodePath>>>(thisContextualize.reply, thatContextualize.reply) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<CancellationToken>>(thisContextualize.readerStopToken, thatContextualize.readerStopToken);

      case 5:
        GraphServerServiceMessage.FindGraphAsync thisFindGraph = (GraphServerServiceMessage.FindGraphAsync) @this;
        GraphServerServiceMessage.FindGraphAsync thatFindGraph = (GraphServerServiceMessage.FindGraphAsync) that;
        return thisFindGraph.originNode == thatFindGraph.originNode && thisFindGraph.direction == thatFindGraph.direction && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(thisFindGraph.limit, thatFindGraph.limit) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ChannelReader<GraphSearchStep>>>(thisFindGraph.reply, thatFindGraph.reply) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<CancellationToken>>(thisFindGraph.readerStopToken, thatFindGraph.readerStopToken);

      case 6:
        GraphServerServiceMessage.FindImmediateInsightsAsync thisInsights = (GraphServerServiceMessage.FindImmediateInsightsAsync) @this;
        GraphServerServiceMessage.FindImmediateInsightsAsync thatInsights = (GraphServerServiceMessage.FindImmediateInsightsAsync) that;
        // Two messages with no base object symbol (both None) count as equal when their replies
        // also match.
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(thisInsights.baseObjectSymbol, thatInsights.baseObjectSymbol) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ImmediateInsights>>(thisInsights.reply, thatInsights.reply);

      case 7:
        GraphServerServiceMessage.FindShortestPathAsync thisShortestPath = (GraphServerServiceMessage.FindShortestPathAsync) @this;
        GraphServerServiceMessage.FindShortestPathAsync thatShortestPath = (GraphServerServiceMessage.FindShortestPathAsync) that;
        return thisShortestPath.fromNode == thatShortestPath.fromNode && thisShortestPath.toNode == thatShortestPath.toNode && thisShortestPath.detail.Equals(thatShortestPath.detail) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ChannelReader<int>>>(thisShortestPath.reply, thatShortestPath.reply) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<CancellationToken>>(thisShortestPath.readerStopToken, thatShortestPath.readerStopToken);

      case 8:
        GraphServerServiceMessage.FindCommitsAsync thisCommits = (GraphServerServiceMessage.FindCommitsAsync) @this;
        GraphServerServiceMessage.FindCommitsAsync thatCommits = (GraphServerServiceMessage.FindCommitsAsync) that;
        return thisCommits.originNode == thatCommits.originNode && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ChannelReader<int>>>(thisCommits.reply, thatCommits.reply) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<CancellationToken>>(thisCommits.readerStopToken, thatCommits.readerStopToken);

      case 9:
        GraphServerServiceMessage.FindRimdAsync thisRimd = (GraphServerServiceMessage.FindRimdAsync) @this;
        GraphServerServiceMessage.FindRimdAsync thatRimd = (GraphServerServiceMessage.FindRimdAsync) that;
        return thisRimd.originNode == thatRimd.originNode && thisRimd.table == thatRimd.table && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ChannelReader<RimdingAnalysisResult>>>(thisRimd.reply, thatRimd.reply) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<CancellationToken>>(thisRimd.readerStopToken, thatRimd.readerStopToken);

      case 10:
        GraphServerServiceMessage.FindOnPremProcedureUsages thisUsages = (GraphServerServiceMessage.FindOnPremProcedureUsages) @this;
        GraphServerServiceMessage.FindOnPremProcedureUsages thatUsages = (GraphServerServiceMessage.FindOnPremProcedureUsages) that;
        // This case compares only the reply and the stop token, because it has no other payload
        // fields to check.
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<ChannelReader<OnPremProcedureUsage>>>(thisUsages.reply, thatUsages.reply) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<CancellationToken>>(thisUsages.readerStopToken, thatUsages.readerStopToken);
    }
  }

  /// <summary>
  /// Wraps DelayedFailureAsync in the default async builder's Delay, so the closure, with its
  /// service, progress and error, runs only when the returned async is started and not when this
  /// method is called.
  /// </summary>
  internal static FSharpAsync<Unit> StartWithProgressAsync(GraphServerService _this, IProgress<CodeGraphStartProgressInfo> progress, FSharpOption<Exception> error)
  {
    return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DelayedFailureAsync(_this, progress, error));
  }

  [SpecialName]
  internal static FSharpOption<int> UriToIntOption(Sparql.RdfValue value)
  {
    // Only the Uri case of an RDF value (tag 0) can carry an id. Literals and other values give
    // None.
    if (value.Tag != 0)
      return null;
    Sparql.RdfUri uri = ((Sparql.RdfValue.Uri) value).item;
    FSharpChoice<string, string, string, string, string, Unit> choice = Graph.Rdf.RdfUriActivePatterns.ClassifyUri(uri.UriString);
    // ClassifyUri sorts the URI string into six choices, and only the fifth (Choice5Of6, tag 4)
    // holds id text. A URI in any other category gives None rather than an error.
    if (choice.Tag != 4)
      return null;
    string idText = ((FSharpChoice<string, string, string, string, string, Unit>.Choice5Of6) choice).Item;
    // A null format provider means the current culture, and NumberStyles.Integer allows
    // surrounding whitespace and a leading sign. For example, "42" gives Some 42, while text that
    // is not an integer or exceeds Int32 throws FormatException or OverflowException instead of
    // returning None.
    return FSharpOption<int>.Some(int.Parse(idText.AsSpan(), NumberStyles.Integer, null));
  }

  /// <summary>
  /// Same result as UriToIntOption, exposed under a second name.
  /// </summary>
  internal static FSharpOption<int> Uri2Int(Sparql.RdfValue value) => UriToIntOption(value);

  /// <summary>
  /// Reads the graph server's JSON rows: property names case-insensitive, numbers also from
  /// strings.
  /// </summary>
  internal static readonly System.Text.Json.JsonSerializerOptions GraphServerJsonOptions = new System.Text.Json.JsonSerializerOptions(System.Text.Json.JsonSerializerDefaults.Web);

  /// <summary>
  /// The ports tried first for a graph server (the usual graph server port and the nine after it).
  /// </summary>
  internal static readonly IEnumerable<int> PrimaryPortRange = Enumerable.Range(3030, 10).ToArray();

  [Serializable]
  internal sealed partial class ProcessKilledHandler : FSharpFunc<ProcessShutdownKind, FSharpAsync<Unit>>
  {
    /// <summary>
    /// Service whose logger receives the warning when the process was killed.
    /// </summary>
    public GraphServerService @this;
    /// <summary>
    /// Span opened by ServerProcessCancel, and Using disposes it only after this handler finishes,
    /// so the event is recorded inside that span.
    /// </summary>
    public System.Diagnostics.Activity span;
    internal ProcessKilledHandler(GraphServerService @this, System.Diagnostics.Activity span) { this.@this = @this; this.span = span; }

    /// <summary>
    /// Only the Killed shutdown kind records a span event and logs a warning. Every other kind completes
    /// silently.
    /// </summary>
    public override FSharpAsync<Unit> Invoke(ProcessShutdownKind _arg4)
    {
      if (!_arg4.IsKilled)
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      // The event goes on the span before the warning is logged, so the trace shows the kill even
      // where logs are filtered out.
      OTelExtensions.AddEvent(this.span, "GraphServerProcessKilled");
      this.@this.logger.Warning("Graph server process was killed");
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class ShutdownBinder : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    /// <summary>
    /// Service passed through to ProcessKilledHandler.
    /// </summary>
    public GraphServerService @this;
    public System.Diagnostics.Activity span;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<ProcessShutdownKind> computation;
    internal ShutdownBinder(GraphServerService @this, System.Diagnostics.Activity span, FSharpAsync<ProcessShutdownKind> computation) { this.@this = @this; this.span = span; this.computation = computation; }

    /// <summary>
    /// Bind awaits the shutdown computation and feeds the resulting ProcessShutdownKind to
    /// ProcessKilledHandler. An exception from the shutdown skips the handler and rises to the
    /// TryWith set up by DisposedExceptionGuard.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      return AsyncPrimitives.Bind<Unit, ProcessShutdownKind>(ctxt, this.computation, new ProcessKilledHandler(this.@this, this.span));
    }
  }

  [Serializable]
  internal sealed partial class ShutdownWithTimeout : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    /// <summary>
    /// Service carried through to ShutdownBinder and ProcessKilledHandler.
    /// </summary>
    public GraphServerService @this;
    /// <summary>
    /// Token for the running server process, taken from the service's serverProcessToken option in
    /// ServerProcessCancel.
    /// </summary>
    public ProcessToken processToken;
    /// <summary>
    /// Span shared by the binder and the kill handler so they can record events on it.
    /// </summary>
    public System.Diagnostics.Activity span;
    internal ShutdownWithTimeout(GraphServerService @this, ProcessToken processToken, System.Diagnostics.Activity span) { this.@this = @this; this.processToken = processToken; this.span = span; }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // Asks the process token to shut down with a two-second limit. This runs only when the
      // delayed async starts, because ProcessTokenShutdownScope wraps this closure in Delay.
      FSharpAsync<ProcessShutdownKind> computation = this.processToken.ShutdownAsync(FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2.0)));
      return AsyncPrimitives.MakeAsync<Unit>(new ShutdownBinder(this.@this, this.span, computation));
    }
  }

  /// <summary>
  /// Decides which exceptions from the process shutdown are swallowed.
  /// </summary>
  [Serializable]
  internal sealed class DisposedExceptionHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    /// <summary>
    /// Span on which a swallowed ObjectDisposedException is recorded.
    /// </summary>
    public System.Diagnostics.Activity span;

    [DebuggerNonUserCode]
    internal DisposedExceptionHandler(System.Diagnostics.Activity span) => this.span = span;

    /// <summary>
    /// Returns Some so that TryWith treats the exception as handled. An ObjectDisposedException is
    /// recorded on the span and turned into a completed async. For example, a token that was
    /// already disposed ends the shutdown quietly.
    /// </summary>
    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
    {
      FSharpAsync<Unit> fsharpAsync;
      if (x is System.ObjectDisposedException odex)
      {
        OTelExtensions.RecordException(this.span, odex);
        fsharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      else
      {
        // Any other exception is rethrown with its original stack trace kept, so it escapes the
        // TryWith and fails the shutdown async.
        ExceptionDispatchInfo.Capture(x).Throw();
        fsharpAsync = null;
      }
      return FSharpOption<FSharpAsync<Unit>>.Some(fsharpAsync);
    }
  }

  /// <summary>
  /// Async step that runs the delayed shutdown under TryWith with DisposedExceptionHandler.
  /// </summary>
  [Serializable]
  internal sealed class DisposedExceptionGuard : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public System.Diagnostics.Activity span;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal DisposedExceptionGuard(System.Diagnostics.Activity span, FSharpAsync<Unit> computation)
    {
      this.span = span;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Exceptions raised anywhere in the computation, including a synchronous throw from calling
      // ShutdownAsync inside the delayed closure, reach the handler.
      return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new DisposedExceptionHandler(this.span));
    }
  }

  [Serializable]
  internal sealed partial class ProcessTokenShutdownScope : FSharpFunc<System.Diagnostics.Activity, FSharpAsync<Unit>>
  {
    public GraphServerService @this;
    public ProcessToken processToken;
    /// <summary>
    /// Holds the service and the process token until the span from Using is available.
    /// </summary>
    internal ProcessTokenShutdownScope(GraphServerService @this, ProcessToken processToken) { this.@this = @this; this.processToken = processToken; }

    public override FSharpAsync<Unit> Invoke(System.Diagnostics.Activity span)
    {
      // Delay keeps the ShutdownAsync call from running before the guard is installed. Without it,
      // an exception thrown while creating the shutdown computation would escape
      // DisposedExceptionGuard.
      FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ShutdownWithTimeout(this.@this, this.processToken, span));
      return AsyncPrimitives.MakeAsync<Unit>(new DisposedExceptionGuard(span, computation));
    }
  }

  [Serializable]
  internal sealed partial class ServerProcessCancel : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public GraphServerService @this;
    internal ServerProcessCancel(GraphServerService @this) { this.@this = @this; }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // When no server process was started (None), cancelling does nothing and opens no span.
      FSharpOption<ProcessToken> serverProcessToken = this.@this.serverProcessToken;
      if (serverProcessToken == null)
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      ProcessToken processToken = serverProcessToken.Value;
      // Checks that the service type's static initialization has finished before the static trace
      // field is read. FailStaticInit throws if it has not.
      if (GraphServerService.CreationCount < 2)
        LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
      System.Diagnostics.Activity span = GraphServerService.trace.Info("serverProcessToken.Cancel");
      // Using disposes the span once the shutdown scope completes, whether it succeeds, is
      // swallowed by DisposedExceptionHandler, or rethrows.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<System.Diagnostics.Activity, Unit>(span, new ProcessTokenShutdownScope(this.@this, processToken));
    }
  }

  [Serializable]
  internal sealed partial class CancelTokenErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    public GraphServerService @this;
    internal CancelTokenErrorHandler(GraphServerService @this) { this.@this = @this; }

    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
    {
      // Logs the failure with its exception and no format arguments.
      ILoggerExtensions.LogError(this.@this.logger, ex, "Error canceling or disposing graph server process token", new object[0]);
      // Returning Some with an empty async marks the error as handled, so a failed cancel or
      // dispose does not fail the surrounding async.
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  [Serializable]
  internal sealed partial class CancelTokenGuard : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public GraphServerService @this;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    internal CancelTokenGuard(GraphServerService @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Wraps the given computation so that any exception from it is logged through
      // CancelTokenErrorHandler and then swallowed.
      return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new CancelTokenErrorHandler(this.@this));
    }
  }

  [Serializable]
  internal sealed partial class SparqlClientDispose : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public GraphServerService @this;
    internal SparqlClientDispose(GraphServerService @this) { this.@this = @this; }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // When no SPARQL client exists (None) there is nothing to dispose, and the step completes at
      // once.
      FSharpOption<SparqlHttpClient> sparqlClient = this.@this.sparqlClient;
      if (sparqlClient == null)
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      SparqlHttpClient sparqlHttpClient = sparqlClient.Value;
      // Dispose runs synchronously inside the async step. An exception it throws is handled by
      // SparqlDisposeErrorHandler when this step runs under SparqlDisposeGuard.
      sparqlHttpClient.Dispose();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class SparqlDisposeErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    public GraphServerService @this;
    internal SparqlDisposeErrorHandler(GraphServerService @this) { this.@this = @this; }

    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
    {
      ILoggerExtensions.LogError(this.@this.logger, ex, "Error disposing SPARQL client", new object[0]);
      // Swallows the error after logging, so a failed dispose does not fail the surrounding async.
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }

  [Serializable]
  internal sealed partial class SparqlDisposeGuard : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    public GraphServerService @this;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpAsync<Unit> computation;
    internal SparqlDisposeGuard(GraphServerService @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
    {
      // Catches every exception from the wrapped SPARQL disposal and hands it to
      // SparqlDisposeErrorHandler, which logs it and reports it as handled.
      return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new SparqlDisposeErrorHandler(this.@this));
    }
  }

  [Serializable]
  internal sealed partial class GraphClientDispose : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public GraphServerService @this;
    internal GraphClientDispose(GraphServerService @this) { this.@this = @this; }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    {
      // When no graph client exists (None) there is nothing to dispose, and the step completes at
      // once.
      FSharpOption<GraphHttpClient> graphClient = this.@this.graphClient;
      if (graphClient == null)
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      GraphHttpClient graphHttpClient = graphClient.Value;
      // Dispose runs synchronously inside the async step, so an exception it throws surfaces when
      // the step runs.
      graphHttpClient.Dispose();
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed partial class GraphDisposeErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    public GraphServerService @this;
    internal GraphDisposeErrorHandler(GraphServerService @this) { this.@this = @this; }

    public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
    {
      // Logs the disposal failure with its exception and no format arguments.
      ILoggerExtensions.LogError(this.@this.logger, ex, "Error disposing graph client", new object[0]);
      // Returning Some with an empty async marks the exception as handled, so the surrounding
      // async continues as if disposal had succeeded.
      return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }
}
