namespace Vallavan.Graph.Server;

using System.Text.Json;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Graph.Sparql;

[AutoOpen]
public static class ISparqlServiceExtensions
{
    extension(ISparqlService @this)
    {
        /// <summary>
        /// Executes a SPARQL query and streams results as JSON-deserialized records.
        /// </summary>
        /// <typeparam name="ResultItem">The record type to deserialize each result row into</typeparam>
        /// <param name="query">The SPARQL query to execute</param>
        /// <param name="serializerOptions">Optional JSON serializer options for deserialization</param>
        /// <returns>An async sequence of deserialized result items</returns>
        public global::FSharp.Control.IAsyncEnumerable<ResultItem> QueryResults<ResultItem>(string query, FSharpOption<JsonSerializerOptions> serializerOptions = null)
        {
            global::FSharp.Control.IAsyncEnumerable<ResultItem> f(Unit unitVar)
            {
                // Only JSON is requested, because the rows are always read with the JSON
                // deserializer below.
                var formats = SetModule.Singleton(SparqlResultsFormat.Json);
                // When serializerOptions is null (None), the deserializer's default settings
                // apply.
                global::FSharp.Control.IAsyncEnumerable<ResultItem> f2(SparqlResultsStream sparqlStream) => SparqlHttpClient.DeserializeSparqlJsonStreamAsync<ResultItem>(sparqlStream, serializerOptions);
                // Bind waits for the query's result stream, then flattens its deserialized rows
                // into one sequence.
                return AsyncSeqExtensions.asyncSeq.Bind(@this.ExecuteSparqlAsync(query, formats), FuncConvert.FromFunc<SparqlResultsStream, global::FSharp.Control.IAsyncEnumerable<ResultItem>>(f2));
            }
            // Delay defers the whole pipeline until the sequence is enumerated, so no query is
            // sent when QueryResults is called, and each enumeration runs the query again.
            return AsyncSeqExtensions.asyncSeq.Delay(FuncConvert.FromFunc<Unit, global::FSharp.Control.IAsyncEnumerable<ResultItem>>(f));
        }
    }
}
