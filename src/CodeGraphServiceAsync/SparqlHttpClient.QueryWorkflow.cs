/*
 * Builds and sends a SPARQL query as a chain of F# async closures, and turns a results stream into
 * an async sequence of deserialized rows. StartExecuteQuery opens a tracing span, and control then
 * passes through TagQueryActivity, AwaitCancellationToken and BuildQueryRequest. BuildQueryRequest
 * posts the query text, runs AddAcceptHeader for each requested format and sends the request.
 * SendAndProcessResponse and ProcessResponse then tag the status, take the failure path on a
 * non-success status, and open the body as a stream. Each closure captures the client, query,
 * formats, span or token that later steps need and passes them on, and the BindThenContinue
 * classes run one step after another. On the reading side, ExecuteAndDeserialize requests JSON
 * results and ties the stream's lifetime to the sequence, while DeserializeWithToken and
 * DeserializeResultsStream read the body lazily with System.Text.Json.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace CodeGraphServiceAsync {
  static partial class GraphClientFunctions {
    /// <summary>
    /// Runs computation1 to completion and then the async returned by part2, and reports the final
    /// results stream to the caller's continuation. ProcessResponse uses it so that failure
    /// handling finishes before the body is opened as a stream.
    /// </summary>
    [Serializable]
    internal sealed class BindThenContinue : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream>, AsyncReturn> {
      /// <summary>
      /// The first step; its unit result only signals completion. In ProcessResponse it is either
      /// an empty async or the RaiseFailedResponse path.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      /// <summary>
      /// Called with unit only after computation1 succeeds; if computation1 raises, the exception
      /// goes to ctxt and this step never runs.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> part2;
      [DebuggerNonUserCode]
      internal BindThenContinue(FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> part2) { this.computation1 = computation1; this.part2 = part2; }
      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream> ctxt) {
        // Bind reuses ctxt, so the outer async's cancellation token and exception continuation
        // apply to both steps.
        return AsyncPrimitives.Bind<Vallavan.Graph.Sparql.SparqlResultsStream, Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Handles the HTTP response: it records the status on the span, sends a failed status down the
    /// RaiseFailedResponse path, and then continues to read the body as a stream.
    /// </summary>
    [Serializable]
    internal sealed class ProcessResponse : FSharpFunc<HttpResponseMessage, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      /// <summary>
      /// Span opened in StartExecuteQuery; tagged here and passed on to RaiseFailedResponse.
      /// </summary>
      public Activity span;
      /// <summary>
      /// Token read from the running async in TagQueryActivity; both body reads below use it, so
      /// cancelling the query also stops them.
      /// </summary>
      public CancellationToken cancellationToken;
      /// <summary>
      /// Captures only the span and the token; the response arrives later as the Invoke argument.
      /// </summary>
      [DebuggerNonUserCode]
      internal ProcessResponse(Activity span, CancellationToken cancellationToken) { this.span = span; this.cancellationToken = cancellationToken; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(HttpResponseMessage responseMessage) {
        // Tagged before the status is checked, so failed responses also carry their status code on
        // the span.
        Vallavan.Basis.OTelExtensions.AddTag(span, 
                                         "response.status.code", 
                                         responseMessage.StatusCode);
        // The unit step that has to finish before the stream is read.
        FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
        // IsSuccessStatusCode is true for 200 through 299; in that case the first step is an empty
        // async and the chain goes straight on to the stream.
        if (responseMessage.IsSuccessStatusCode) computation1 = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        else {
          // ReadAsStringAsync is called as soon as this line runs; AwaitTask only defers waiting
          // for the task it returns.
          FSharpAsync<string> computation =
          FSharpAsync.AwaitTask<string>(responseMessage.Content.ReadAsStringAsync(cancellationToken));
          // On a non-success status the body is read as a string and passed with the span and
          // response to RaiseFailedResponse. The stream step below still follows once RaiseFailedResponse completes normally.
          computation1 = AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new RaiseFailedResponse(span, responseMessage, computation));
        }
        FSharpAsync<Microsoft.FSharp.Core.Unit> computation2 = computation1;
        // Delay keeps ReadResponseStream from running until the bind reaches it. As a result,
        // ReadAsStreamAsync is not called for a response whose failure step raises.
        FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> computation3 = 
        Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Vallavan.Graph.Sparql.SparqlResultsStream>(new ReadResponseStream(cancellationToken, responseMessage));
        // Continuation that ignores the unit from computation2 and returns the delayed stream
        // step.
        FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> part2 = new ReturnNextComputation(computation3);
        // Builds the combined async without starting it; it runs only when the caller's async
        // reaches it.
        return AsyncPrimitives.MakeAsync<Vallavan.Graph.Sparql.SparqlResultsStream>(new BindThenContinue(computation2, part2));
      }
    }

    internal sealed partial class ReadResponseStream : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      /// <summary>
      /// Captures the response whose content is opened and the token that cancels the stream read.
      /// </summary>
      [DebuggerNonUserCode]
      internal ReadResponseStream(CancellationToken cancellationToken, HttpResponseMessage responseMessage) { this.cancellationToken = cancellationToken; this.responseMessage = responseMessage; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        // The body is opened as a stream, not buffered, so rows can be deserialized while they
        // arrive. WrapResultsStream receives the response along with the stream read.
        FSharpAsync<System.IO.Stream> computation = FSharpAsync.AwaitTask<System.IO.Stream>(responseMessage.Content.ReadAsStreamAsync(cancellationToken));
        // Hands the pending stream read and the response to WrapResultsStream, whose result is the
        // SparqlResultsStream returned from the whole chain.
        return AsyncPrimitives.MakeAsync<Vallavan.Graph.Sparql.SparqlResultsStream>(new WrapResultsStream(responseMessage, computation));
      }
    }

    /// <summary>
    /// Continuation that ignores its unit argument and returns the async captured at construction.
    /// Each call returns that same async object.
    /// </summary>
    [Serializable]
    internal sealed class ReturnNextComputation : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> computation2;
      [DebuggerNonUserCode]
      internal ReturnNextComputation(FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> computation2) { this.computation2 = computation2; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(Microsoft.FSharp.Core.Unit unitVar0) { return this.computation2; }
    }
    
    /// <summary>
    /// Awaits the send and passes the HttpResponseMessage to a new ProcessResponse that holds the
    /// same span and token.
    /// </summary>
    [Serializable]
    internal sealed class SendAndProcessResponse : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream>, AsyncReturn> {
      public Activity span;
      public CancellationToken cancellationToken;
      /// <summary>
      /// The pending send. SendAsync has already been called in SendRequestMessage by the time this
      /// object is built.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<HttpResponseMessage> computation;
      [DebuggerNonUserCode]
      internal SendAndProcessResponse(Activity span, CancellationToken cancellationToken, FSharpAsync<HttpResponseMessage> computation) { this.span = span; this.cancellationToken = cancellationToken; this.computation = computation; }
      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream> ctxt) {
        // ProcessResponse runs only if the send completes. Network errors and cancellation go
        // straight to ctxt, so no status tag is added for them.
        return AsyncPrimitives.Bind<Vallavan.Graph.Sparql.SparqlResultsStream, HttpResponseMessage>(ctxt, this.computation, new ProcessResponse(span, cancellationToken));
      }
    }

    /// <summary>
    /// Sends the prepared request. BuildQueryRequest holds it behind Delay, so the message is sent
    /// only after the Accept header loop has finished.
    /// </summary>
    [Serializable]
    internal sealed class SendRequestMessage : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      /// <summary>
      /// Supplies the http instance that sends the message.
      /// </summary>
      public Vallavan.Graph.Server.SparqlHttpClient Client;
      public Activity span;
      public CancellationToken cancellationToken;
      /// <summary>
      /// The request built in BuildQueryRequest, with its content and headers already set.
      /// </summary>
      public HttpRequestMessage message;
      [DebuggerNonUserCode]
      internal SendRequestMessage(Vallavan.Graph.Server.SparqlHttpClient client, Activity span, CancellationToken cancellationToken, HttpRequestMessage message) { this.Client = client; this.span = span; this.cancellationToken = cancellationToken; this.message = message; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        // Passing the token lets SendAsync abandon the request when the surrounding async is
        // cancelled.
        FSharpAsync<HttpResponseMessage> computation = FSharpAsync.AwaitTask<HttpResponseMessage>(Client.http.SendAsync(message, cancellationToken));
        return AsyncPrimitives.MakeAsync<Vallavan.Graph.Sparql.SparqlResultsStream>(new SendAndProcessResponse(span, cancellationToken, computation));
      }
    }

    /// <summary>
    /// Behaves the same as ReturnNextComputation. BuildQueryRequest uses it to return the delayed
    /// send step once the header loop is done.
    /// </summary>
    [Serializable]
    internal sealed class ReturnFollowUpComputation : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> computation2;
      [DebuggerNonUserCode]
      internal ReturnFollowUpComputation(FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> computation2) { this.computation2 = computation2; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(Microsoft.FSharp.Core.Unit unitVar0) {
      return this.computation2; }
    }

    /// <summary>
    /// Runs the Accept header loop before the send, with the same binding behaviour as
    /// BindThenContinue.
    /// </summary>
    [Serializable]
    internal sealed class BindThenContinueWithStream : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream>, AsyncReturn> {
      /// <summary>
      /// The header loop produced by DefaultAsyncBuilder.For.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
      /// <summary>
      /// Continuation that returns the delayed send step.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> part2;
      [DebuggerNonUserCode]
      internal BindThenContinueWithStream(FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> part2) { this.computation1 = computation1; this.part2 = part2; }
      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream> ctxt) {
        return AsyncPrimitives.Bind<Vallavan.Graph.Sparql.SparqlResultsStream, Microsoft.FSharp.Core.Unit>(ctxt, this.computation1, this.part2);
      }
    }

    /// <summary>
    /// Builds the HTTP request once the current cancellation token is known. It then chains header
    /// setup, sending and response handling into one async.
    /// </summary>
    [Serializable]
    internal sealed class BuildQueryRequest : FSharpFunc<CancellationToken, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      public Vallavan.Graph.Server.SparqlHttpClient Client;
      /// <summary>
      /// Sent unchanged as the request body.
      /// </summary>
      public String query;
      /// <summary>
      /// Requested result formats. With an empty set, the request is sent without AddAcceptHeader
      /// ever being applied.
      /// </summary>
      public FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts;
      public Activity span;
      [DebuggerNonUserCode]
      internal BuildQueryRequest(Vallavan.Graph.Server.SparqlHttpClient client, String query, FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts, Activity span) { this.Client = client; this.query = query; this.accepts = accepts; this.span = span; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(CancellationToken cancellationToken) {
        // The query text is the raw body, with media type application/sparql-query and charset
        // utf-8.
        StringContent sc = new StringContent(query, Encoding.UTF8, "application/sparql-query");
        HttpRequestMessage message = new HttpRequestMessage();
        // Every query goes to the serverQueryUri held by the client.
        message.RequestUri = Client.serverQueryUri;
        // POST is needed because the query travels in the request body.
        message.Method = HttpMethod.Post;
        message.Content = sc;
        // AddAcceptHeader runs once for each requested format on the same message before it is sent. An
        // FSharpSet is ordered and holds no duplicates, so each format is visited once, in set
        // order. With an empty set, AddAcceptHeader never runs.
        FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = 
          Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.For<Vallavan.Graph.Sparql.SparqlResultsFormat>(accepts, 
                                                                                                                          new AddAcceptHeader(message));
        // Without Delay, building this step would call SendAsync at once, before any Accept header
        // is on the message.
        FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> computation3 =
        Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Vallavan.Graph.Sparql.SparqlResultsStream>(new SendRequestMessage(Client, 
                                                                                                                                                                                                                                                 span, 
                                                                                                                                                                                                                                                 cancellationToken, 
                                                                                                                                                                                                                                                 message));
        FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> part2 = new ReturnFollowUpComputation(computation3);
        // Nothing here runs yet; the loop and the send start only when the async returned to
        // AwaitCancellationToken's Bind is run.
        return AsyncPrimitives.MakeAsync<Vallavan.Graph.Sparql.SparqlResultsStream>(new BindThenContinueWithStream(computation1, part2));
      }
    }

    /// <summary>
    /// Reads the token of the running async and feeds it to BuildQueryRequest, so the request uses
    /// the token the query was started with.
    /// </summary>
    [Serializable]
    internal sealed class AwaitCancellationToken : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream>, AsyncReturn> {
      public Vallavan.Graph.Server.SparqlHttpClient Client;
      public String query;
      public FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts;
      public Activity span;
      /// <summary>
      /// Set from FSharpAsync.CancellationToken in TagQueryActivity.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<CancellationToken> computation;
      [DebuggerNonUserCode]
      internal AwaitCancellationToken(Vallavan.Graph.Server.SparqlHttpClient client, String query, FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts, Activity span, FSharpAsync<CancellationToken> computation) { this.Client = client; this.query = query; this.accepts = accepts; this.span = span; this.computation = computation; }
      public override AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream> ctxt) {
        // A new BuildQueryRequest is created each time this activation runs, and each one carries
        // the same captured values.
        return AsyncPrimitives.Bind<Vallavan.Graph.Sparql.SparqlResultsStream, CancellationToken>(ctxt, this.computation, new BuildQueryRequest(Client, query, accepts, span));
      }
    }

    /// <summary>
    /// Body of the Using block: it tags the span with the query text and the requested formats,
    /// then continues inside the span's scope.
    /// </summary>
    [Serializable]
    internal sealed class TagQueryActivity : FSharpFunc<Activity, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      public Vallavan.Graph.Server.SparqlHttpClient Client;
      public String query;
      public FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts;
      [DebuggerNonUserCode]
      internal TagQueryActivity(Vallavan.Graph.Server.SparqlHttpClient client, String query, FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts) { this.Client = client; this.query = query; this.accepts = accepts; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(Activity span) {
        Vallavan.Basis.OTelExtensions.AddTag(span, 
                                         "query.sparql", 
                                         query);
        // The set itself is passed to AddTag; how it is rendered is left to that extension.
        Vallavan.Basis.OTelExtensions.AddTag(span, 
                                         "response.accepts", 
                                         accepts);
        // Reading the token inside the async, instead of taking it as a parameter, picks up the
        // token given when the caller starts the async.
        FSharpAsync<CancellationToken> computation = FSharpAsync.CancellationToken;
        return AsyncPrimitives.MakeAsync<Vallavan.Graph.Sparql.SparqlResultsStream>(new AwaitCancellationToken(Client, query, accepts, span, computation));
      }
    }

    /// <summary>
    /// First step of a query: it opens a tracing span and runs the rest of the query inside a Using
    /// block on that span.
    /// </summary>
    [Serializable]
    internal sealed class StartExecuteQuery : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>> {
      public Vallavan.Graph.Server.SparqlHttpClient Client;
      public String query;
      public FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts;
      [DebuggerNonUserCode]
      internal StartExecuteQuery(Vallavan.Graph.Server.SparqlHttpClient client, String query, FSharpSet<Vallavan.Graph.Sparql.SparqlResultsFormat> accepts) { this.Client = client; this.query = query; this.accepts = accepts; }
      public override FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        // A new span is created on each invocation, so each run of the delayed async gets its own
        // span.
        Activity span = Vallavan.Graph.Server.SparqlHttpClient.trace.Info("ExecuteQueryAsync");
        // Using disposes the span when the inner async completes, fails or is cancelled. That
        // happens once the SparqlResultsStream is returned, so the span covers the request and the
        // response status but not the later reading of rows.
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Vallavan.Graph.Sparql.SparqlResultsStream>(span, 
                                                                                                                                           new TagQueryActivity(Client, 
                                                                                                                                                  query, accepts));
      }
    }
    
    /// <summary>
    /// Turns the results body into an FSharp.Control async sequence of TResult by letting
    /// System.Text.Json stream the elements of a root-level JSON array.
    /// </summary>
    [Serializable]
    internal sealed class DeserializeResultsStream<TResult> : FSharpFunc<CancellationToken, FSharp.Control.IAsyncEnumerable<TResult>> {
      public Vallavan.Graph.Sparql.SparqlResultsStream sparqlStream;
      /// <summary>
      /// None is null at runtime; it selects the serializer's default settings.
      /// </summary>
      public FSharpOption<JsonSerializerOptions> serializerOptions;
      [DebuggerNonUserCode]
      internal DeserializeResultsStream(Vallavan.Graph.Sparql.SparqlResultsStream sparqlStream, FSharpOption<JsonSerializerOptions> serializerOptions) { this.sparqlStream = sparqlStream; this.serializerOptions = serializerOptions; }
      public override FSharp.Control.IAsyncEnumerable<TResult> Invoke(CancellationToken cancellationToken) {
        System.Collections.Generic.IAsyncEnumerable<TResult> asyncEnumerable;
        // An FSharpOption None is null at runtime, so this test separates Some options from None.
        if (serializerOptions != null) {
          var serializerOptions = this.serializerOptions;
          // Rows are read lazily from sparqlStream.Body as the sequence is enumerated, and the
          // token stops the read.
          asyncEnumerable = JsonSerializer.DeserializeAsyncEnumerable<TResult>(sparqlStream.Body, serializerOptions.Value, cancellationToken);
        }
        else asyncEnumerable = JsonSerializer.DeserializeAsyncEnumerable<TResult>(sparqlStream.Body, default(JsonSerializerOptions), 
                                                                                  cancellationToken);
        // Converts the BCL async enumerable into the FSharp.Control sequence type that callers
        // expect.
        return Vallavan.Basis.AsyncSeq.ofAsyncEnum<TResult>(asyncEnumerable);
      }
    }

    /// <summary>
    /// Defers deserialization until the sequence is enumerated, then reads the current cancellation
    /// token and hands it to DeserializeResultsStream.
    /// </summary>
    [Serializable]
    internal sealed class DeserializeWithToken<TResult> : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.IAsyncEnumerable<TResult>> {
      public Vallavan.Graph.Sparql.SparqlResultsStream sparqlStream;
      public FSharpOption<JsonSerializerOptions> serializerOptions;
      [DebuggerNonUserCode]
      internal DeserializeWithToken(Vallavan.Graph.Sparql.SparqlResultsStream sparqlStream, FSharpOption<JsonSerializerOptions> serializerOptions) { this.sparqlStream = sparqlStream; this.serializerOptions = serializerOptions; }
      public override FSharp.Control.IAsyncEnumerable<TResult> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        // asyncSeq.Bind fetches the token only when enumeration starts, so the read is cancelled
        // by the token of the enumerating async.
        return FSharp.Control.AsyncSeqExtensions.asyncSeq.Bind<CancellationToken, TResult>(FSharpAsync.CancellationToken, 
                                                                                           new DeserializeResultsStream<TResult>(sparqlStream, serializerOptions));
      }
    }

    /// <summary>
    /// Wraps one value in a one-element async sequence; CollectDeserializedResults uses it as an
    /// identity mapping.
    /// </summary>
    [Serializable]
    internal sealed class SingleResultSequence<TResult> : FSharpFunc<TResult, FSharp.Control.IAsyncEnumerable<TResult>> {
      [DebuggerNonUserCode]
      internal SingleResultSequence() { }
      public override FSharp.Control.IAsyncEnumerable<TResult> Invoke(TResult result) { 
        return FSharp.Control.AsyncSeq.singleton<TResult>(result); }

      /// <summary>
      /// The instance holds no state, so one shared instance per TResult serves every call.
      /// </summary>
      internal static readonly SingleResultSequence<TResult> Instance = new SingleResultSequence<TResult>();
    }

    /// <summary>
    /// Re-emits each row from DeserializeSparqlJsonStreamAsync unchanged. For rows a, b and c,
    /// collect builds [a], [b] and [c] and flattens them back to a, b, c, all read while the
    /// enclosing Using scope keeps the stream open.
    /// </summary>
    [Serializable]
    internal sealed class CollectDeserializedResults<TResult> : FSharpFunc<Vallavan.Graph.Sparql.SparqlResultsStream, FSharp.Control.IAsyncEnumerable<TResult>> {
      public FSharpOption<JsonSerializerOptions> serializerOptions;
      [DebuggerNonUserCode]
      internal CollectDeserializedResults(FSharpOption<JsonSerializerOptions> serializerOptions) { this.serializerOptions = serializerOptions; }
      public override FSharp.Control.IAsyncEnumerable<TResult> Invoke(Vallavan.Graph.Sparql.SparqlResultsStream sparqlStream) {
        return FSharp.Control.AsyncSeq.collect<TResult, TResult>(SingleResultSequence<TResult>.Instance, 
                                                                 Vallavan.Graph.Server.SparqlHttpClient.DeserializeSparqlJsonStreamAsync<TResult>(sparqlStream, 
                                                                                                                                                  serializerOptions));
      }
    }

    /// <summary>
    /// Ties disposal of the SparqlResultsStream to the sequence: asyncSeq.Using disposes it when
    /// enumeration finishes, fails or is stopped, not when this sequence is created.
    /// </summary>
    [Serializable]
    internal sealed class UsingResultsStream<TResult> : FSharpFunc<Vallavan.Graph.Sparql.SparqlResultsStream, FSharp.Control.IAsyncEnumerable<TResult>> {
      public FSharpOption<JsonSerializerOptions> serializerOptions;
      [DebuggerNonUserCode]
      internal UsingResultsStream(FSharpOption<JsonSerializerOptions> serializerOptions) { this.serializerOptions = serializerOptions; }
      public override FSharp.Control.IAsyncEnumerable<TResult> Invoke(Vallavan.Graph.Sparql.SparqlResultsStream sparqlStream) {
        // A new CollectDeserializedResults is created for each stream, and each one carries the
        // caller's serializer options.
        return AsyncSeqExtensions.asyncSeq.Using<Vallavan.Graph.Sparql.SparqlResultsStream, TResult>(sparqlStream, 
                                                                                                     new CollectDeserializedResults<TResult>(serializerOptions));
      }
    }
    
    /// <summary>
    /// Delayed body of a typed query: it runs ExecuteSparqlAcceptJsonAsync and yields the
    /// deserialized rows of the returned stream.
    /// </summary>
    [Serializable]
    internal sealed class ExecuteAndDeserialize<TResult> : FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.IAsyncEnumerable<TResult>> {
      /// <summary>
      /// The client whose ExecuteSparqlAcceptJsonAsync is called.
      /// </summary>
      public Vallavan.Graph.Server.SparqlHttpClient @this;
      public String query;
      public FSharpOption<JsonSerializerOptions> serializerOptions;
      [DebuggerNonUserCode]
      internal ExecuteAndDeserialize(Vallavan.Graph.Server.SparqlHttpClient @this, String query, FSharpOption<JsonSerializerOptions> serializerOptions) { this.@this = @this; this.query = query; this.serializerOptions = serializerOptions; }
      public override FSharp.Control.IAsyncEnumerable<TResult> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
        // asyncSeq.Bind awaits the returned async only once enumeration begins, then passes the
        // stream to UsingResultsStream so that the stream is disposed together with the sequence.
        return AsyncSeqExtensions.asyncSeq.Bind(@this.ExecuteSparqlAcceptJsonAsync(query), 
                                                new UsingResultsStream<TResult>(serializerOptions));
      }
    }

    /// <summary>
    /// Adapter from a BCL IAsyncEnumerable to the FSharp.Control sequence type, exposed as a shared
    /// function object.
    /// </summary>
    [Serializable]
    internal sealed class AsyncEnumerableToSeq<T> : FSharpFunc<System.Collections.Generic.IAsyncEnumerable<T>, FSharp.Control.IAsyncEnumerable<T>> {
      [DebuggerNonUserCode]
      internal AsyncEnumerableToSeq() { }
      public override FSharp.Control.IAsyncEnumerable<T> Invoke(System.Collections.Generic.IAsyncEnumerable<T> source) { 
        return Vallavan.Basis.AsyncSeq.ofAsyncEnum<T>(source); }

      /// <summary>
      /// The adapter holds no state, so one instance per T is reused.
      /// </summary>
      internal static readonly AsyncEnumerableToSeq<T> Instance = new AsyncEnumerableToSeq<T>();
    }
    
    [Serializable]
    internal sealed partial class EmptyAsyncActivation : FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, AsyncReturn> {
      /// <summary>
      /// Takes no arguments and captures no state.
      /// </summary>
      [DebuggerNonUserCode]
      internal EmptyAsyncActivation() { }
    }
  }
}
