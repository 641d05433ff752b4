using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

// The steps of SparqlHttpClient's query workflow that SparqlHttpClient.QueryWorkflow.cs names and nobody
// declared: the failed-answer handler, the results-stream builder and the Accept-header adder.
namespace CodeGraphServiceAsync {
  static partial class GraphClientFunctions {
    internal sealed partial class ReadResponseStream {
      public CancellationToken cancellationToken;
      public HttpResponseMessage responseMessage;
    }

    /// <summary>
    /// A failed answer: reads its text, tags the span with it and raises the status and text.
    /// </summary>
    [Serializable]
    internal sealed class RaiseFailedResponse : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      public Activity span;
      public HttpResponseMessage responseMessage;
      public FSharpAsync<string> computation;
      internal RaiseFailedResponse(Activity span, HttpResponseMessage responseMessage, FSharpAsync<string> computation) { this.span = span; this.responseMessage = responseMessage; this.computation = computation; }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit, string>(ctxt, computation, FuncConvert.FromFunc<string, FSharpAsync<Unit>>(text => {
          Vallavan.Basis.OTelExtensions.SetTag(span, "response.error", text);
          throw new HttpRequestException($"SPARQL query failed with {(int)responseMessage.StatusCode} {responseMessage.ReasonPhrase}: {text}", null, responseMessage.StatusCode);
        }));
      }
    }

    /// <summary>
    /// Wraps the answer and its opened body as the results stream.
    /// </summary>
    [Serializable]
    internal sealed class WrapResultsStream : FSharpFunc<AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream>, AsyncReturn> {
      public HttpResponseMessage responseMessage;
      public FSharpAsync<Stream> computation;
      internal WrapResultsStream(HttpResponseMessage responseMessage, FSharpAsync<Stream> computation) { this.responseMessage = responseMessage; this.computation = computation; }
      public override AsyncReturn Invoke(AsyncActivation<Vallavan.Graph.Sparql.SparqlResultsStream> ctxt) {
        return AsyncPrimitives.Bind<Vallavan.Graph.Sparql.SparqlResultsStream, Stream>(ctxt, computation, FuncConvert.FromFunc<Stream, FSharpAsync<Vallavan.Graph.Sparql.SparqlResultsStream>>(stream =>
          ExtraTopLevelOperators.DefaultAsyncBuilder.Return(new Vallavan.Graph.Sparql.SparqlResultsStream(responseMessage, stream))));
      }
    }

    /// <summary>
    /// Adds the media type of one accepted results format to the request's Accept header.
    /// </summary>
    [Serializable]
    internal sealed class AddAcceptHeader : FSharpFunc<Vallavan.Graph.Sparql.SparqlResultsFormat, FSharpAsync<Unit>> {
      public HttpRequestMessage message;
      internal AddAcceptHeader(HttpRequestMessage message) { this.message = message; }
      public override FSharpAsync<Unit> Invoke(Vallavan.Graph.Sparql.SparqlResultsFormat format) {
        string mediaType = format switch {
          Vallavan.Graph.Sparql.SparqlResultsFormat.Json => "application/sparql-results+json",
          _ => throw new ArgumentOutOfRangeException(nameof(format)),
        };
        message.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(mediaType));
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    internal sealed partial class EmptyAsyncActivation {
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);
    }
  }
}
