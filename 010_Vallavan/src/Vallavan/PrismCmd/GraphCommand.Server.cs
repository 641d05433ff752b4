using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Rdf;
using Vallavan.Graph.Server;
using Vallavan.Graph.Sparql;
using Vallavan.Index;
using Vallavan.License;

namespace Vallavan.PrismCmd
{
    public static partial class GraphCommand
    {
        /// <summary>
        /// The graph command on the graph server engine: starts the service (its statuses and
        /// progress printed), prints the node and edge counts, the rows of the raw SPARQL query
        /// when one is given, and the flows from the origin (explore); then stops the service.
        /// </summary>
        static async Task<int> ServerFlowsAsync(TempWorkspaceSymbolIndex index, string origin, string direction, int? limit, int? depth, string sparql, ILogger logger, CancellationToken cancellationToken)
        {
            var service = GraphServerService.New(new GraphServerServiceOptions(index.Workspace, index.Symbols, null, null, logger), null);
            service.StatusChanged += (sender, e) => Console.WriteLine($"status {e.Status}");
            try
            {
                try
                {
                    await Run(service.StartAsync(CodeGraphDetail.Procedural, new ConsoleProgress()), cancellationToken);
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    Console.Error.WriteLine($"The code graph could not be built: {e.Message}");
                    return (int)PrismCmdExit.GraphTranslationError;
                }
                Console.WriteLine($"{service.NodeCount} nodes, {service.EdgeCount} edges");
                if (sparql != null)
                {
                    foreach (string row in await RowsAsync(service.Sparql.Value, sparql, cancellationToken))
                    {
                        Console.WriteLine(row);
                    }
                }
                int? originNode = await FindOriginAsync(service.Sparql.Value, origin, cancellationToken);
                if (originNode == null)
                {
                    Console.Error.WriteLine($"The origin \"{origin}\" is not in the code graph.");
                    return (int)PrismCmdExit.GenericError;
                }
                Console.WriteLine($"flows {direction} from #{originNode}");
                using var readerStop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                var reader = await Run(service.FindGraphAsync(originNode.Value, direction == "in" ? FlowDirection.In : FlowDirection.Out,
                    limit == null ? null : FSharpOption<int>.Some(limit.Value), FSharpOption<CancellationToken>.Some(readerStop.Token)), cancellationToken);
                int count = 0;
                await foreach (var step in reader.ReadAllAsync(cancellationToken))
                {
                    if (step is GraphSearchStep.Traversal t)
                    {
                        if (depth != null && t.Depth > depth.Value)
                        {
                            readerStop.Cancel();
                            break;
                        }
                        Console.WriteLine($"{t.Depth}\t#{t.Source} -> #{t.Target}");
                        count++;
                    }
                }
                Console.WriteLine($"{count} traversal(s)");
                return (int)PrismCmdExit.Ok;
            }
            finally
            {
                if (service.Status == CodeGraphStatus.Active)
                {
                    await Run(service.StopAsync(new Progress<ProgressInfo>()), CancellationToken.None);
                }
                await ((IAsyncDisposable)service).DisposeAsync();
            }
        }

        /// <summary>The rows of a query's results, one line each: its variables' values, tab-separated
        /// (a URI in angle brackets); an ASK query gives its truth value.</summary>
        static async Task<List<string>> RowsAsync(ISparqlService sparql, string query, CancellationToken cancellationToken)
        {
            using SparqlResultsStream results = await Run(sparql.ExecuteSparqlAsync(query, SetModule.Singleton(SparqlResultsFormat.Json)), cancellationToken);
            var rows = await Run(global::FSharp.Control.AsyncSeq.toArrayAsync(SparqlResultSetJsonParser.parseResultSetAsync(results)), cancellationToken);
            return rows.Select(row => row switch
            {
                SparqlResult.Boolean b => b.item ? "true" : "false",
                SparqlResult.Variables v => string.Join("\t", v.item.Variables.Select(name => $"{name}={Text(v.item.Item(name))}")),
                _ => "",
            }).ToList();
        }

        static string Text(RdfValue value) => value switch
        {
            RdfValue.Uri u => $"<{u.item.UriString}>",
            RdfValue.Literal l => l.item.value,
            RdfValue.BlankNode b => $"_:{b.item}",
            _ => "",
        };

        /// <summary>The node of a procedure, trigger or event named origin (Object.Name for one of
        /// an object's own); the first by id when several match. Names match without regard to case.</summary>
        static async Task<int?> FindOriginAsync(ISparqlService sparql, string origin, CancellationToken cancellationToken)
        {
            static string Literal(string text) => "\"" + text.Trim('"').ToLowerInvariant().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            int dot = origin.LastIndexOf('.');
            string owner = dot > 0 ? $"?object a <{RdfNamespaces.label.uri}Object> ; <{RdfNamespaces.property.uri}Name> ?objectName ; ?edge ?method . FILTER(LCASE(STR(?objectName)) = {Literal(origin.Substring(0, dot))}) " : "";
            string query = $"SELECT ?method WHERE {{ ?method a ?label ; <{RdfNamespaces.property.uri}Name> ?name . " +
                $"FILTER(?label IN (<{RdfNamespaces.label.uri}Procedure>, <{RdfNamespaces.label.uri}Trigger>, <{RdfNamespaces.label.uri}Event>)) " +
                $"FILTER(LCASE(STR(?name)) = {Literal(dot > 0 ? origin.Substring(dot + 1) : origin)}) {owner}}}";
            using SparqlResultsStream results = await Run(sparql.ExecuteSparqlAsync(query, SetModule.Singleton(SparqlResultsFormat.Json)), cancellationToken);
            var rows = await Run(global::FSharp.Control.AsyncSeq.toArrayAsync(SparqlResultSetJsonParser.parseResultSetAsync(results)), cancellationToken);
            var ids = rows.OfType<SparqlResult.Variables>()
                .Select(r => r.item.Item("method") is RdfValue.Uri u ? RdfUriActivePatterns.Uri2NaturalResId(u.item.UriString) : FSharpValueOption<int>.ValueNone)
                .Where(id => id.IsSome).Select(id => id.Value).ToList();
            return ids.Count == 0 ? null : ids.Min();
        }

        /// <summary>The start's progress, printed as it comes: the translation's count, then the
        /// loading and activation steps.</summary>
        sealed class ConsoleProgress : IProgress<CodeGraphStartProgressInfo>
        {
            public void Report(CodeGraphStartProgressInfo value)
            {
                switch (value)
                {
                    case CodeGraphStartProgressInfo.Provisioning1 p:
                        Console.WriteLine($"progress translated {p.Item.Translated} of {p.Item.Total} objects");
                        break;
                    case CodeGraphStartProgressInfo.Provisioning2 p:
                        Console.WriteLine($"progress {p.Item.Title} ({p.Item.Progress})");
                        break;
                    case CodeGraphStartProgressInfo.Activating p:
                        Console.WriteLine($"progress {p.Item.Title}");
                        break;
                    case CodeGraphStartProgressInfo.Recovering p:
                        Console.WriteLine($"progress {p.Item.Title}");
                        break;
                }
            }
        }
    }
}
