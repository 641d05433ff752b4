/*
 * QueryAsync resolves the workspace path and loads a temporary symbol index. It then builds a
 * graph server service over the workspace folder and starts it at procedural detail. Once the
 * graph is up, it reads the whole node table through one SPARQL query so that any node id can be
 * printed by Describe. It resolves the named origin, target or table and runs the chosen query,
 * printing one line per result. Whatever happens after the service is built, the finally block
 * stops the service if it is active and disposes it. The index is disposed only after that, at
 * method exit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Graph.Rdf;
using Vallavan.Graph.Server;
using Vallavan.Graph.Sparql;
using Vallavan.Index;
using Vallavan.License;
using Vallavan.Workspace;

namespace Vallavan.PrismCmd
{
    public static partial class GraphCommand
    {
        /// <summary>
        /// A query of the code graph service on the graph server engine: starts the service on the
        /// workspace, runs the query and prints its answer, each node as its label and name; then
        /// stops the service. Queries: nodes (reached from the origin), path (shortest, from the
        /// origin to the target), commits (the committing methods reached from the origin), rimd
        /// (the table's reads, inserts, modifies and deletes reached from the origin), onprem (the
        /// uses of on-premises procedures), insights (of the object, or of all), node-paths (of the
        /// nodes reached from the origin: the object and method holding each).
        /// </summary>
        public static async Task<int> QueryAsync(string query, string workspace, string origin, string target, string table, string direction, int? limit, CancellationToken cancellationToken)
        {
            // This one logger is shared by the index load, the WorkspaceFolder and the service
            // options.
            var logger = Log.Logger;
            // The full path makes a relative workspace argument resolve against the current
            // directory.
            var sourceRef = WorkspaceSourceRef.FromFilePath(new FilePath(Path.GetFullPath(workspace)));
            if (sourceRef.IsError)
            {
                // A null ErrorValue means the path is not recognized as any workspace, which
                // prints "… is no workspace."; otherwise the unsupported kind is printed in
                // parentheses.
                Log.Error("{path} is {what} workspace.", workspace, sourceRef.ErrorValue == null ? "no" : $"an unsupported ({sourceRef.ErrorValue.Value})");
                // The two cases give different exit codes, so a caller can tell an unknown
                // workspace from an unsupported one.
                return (int)(sourceRef.ErrorValue == null ? PrismCmdExit.UnrecognizedWorkspaceType : PrismCmdExit.UnsupportedWorkspaceType);
            }
            TempWorkspaceSymbolIndex index;
            // The filter lets cancellation propagate out of the method; every other indexing
            // failure is logged and turned into GenericError.
            try
            {
                index = await Run(Report.LoadTempWorkspaceSymbolIndexAsync(sourceRef.ResultValue, logger, false), cancellationToken);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Log.Error(ex, "Indexing {path} failed.", workspace);
                return (int)PrismCmdExit.GenericError;
            }
            // This declaration's scope is the whole method, so the index outlives the try/finally
            // below and its symbols stay usable until the service has been stopped and disposed.
            await using var _ = index;
            // When workspace is not an existing directory, its parent directory is used; for
            // example, C:\w\x.json gives C:\w.
            string folder = Directory.Exists(workspace) ? Path.GetFullPath(workspace) : Path.GetDirectoryName(Path.GetFullPath(workspace));
            ICodeGraphService service = GraphServerService.New(new GraphServerServiceOptions(new WorkspaceFolder(folder, logger), index.Symbols, null, null, logger), null);
            try
            {
                try
                {
                    // If the start fails (other than by cancellation), the method returns
                    // GraphTranslationError, and the finally block still runs, stopping the
                    // service only if it reached Active.
                    await Run(service.StartAsync(CodeGraphDetail.Procedural, new Progress<CodeGraphStartProgressInfo>()), cancellationToken);
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    Console.Error.WriteLine($"The code graph could not be built: {e.Message}");
                    return (int)PrismCmdExit.GraphTranslationError;
                }
                // This is read only after a successful start.
                var sparql = service.Sparql.Value;
                // Fetching the node table once up front means Describe needs no query per printed
                // node.
                var nodes = await NodesAsync(sparql, cancellationToken);
                string Describe(int id) => GraphCommand.Describe(nodes, id);
                // A null name skips the lookup but still prints the message, with empty quotes:
                // The origin "" is not in the code graph.
                async Task<int?> Method(string name, string what)
                {
                    int? node = name == null ? null : await FindOriginAsync(sparql, name, cancellationToken);
                    if (node == null)
                    {
                        Console.Error.WriteLine($"The {what} \"{name}\" is not in the code graph.");
                    }
                    return node;
                }
                // Looks up Object nodes in memory, filtering by type when one is given, and
                // compares names without regard to case after trimming surrounding quotes, so
                // "Customer" and customer match. It returns the first match the dictionary
                // enumerates, or null when none matches.
                int? ObjectNode(string name, string type) => nodes.Where(n => n.Value.Label == nameof(NodeLabel.Object) && (type == null || n.Value.Type == type)
                    && string.Equals(n.Value.Name, name?.Trim('"'), StringComparison.OrdinalIgnoreCase)).Select(n => (int?)n.Key).FirstOrDefault();
                // The service calls take the token as an F# option.
                var token = FSharpOption<CancellationToken>.Some(cancellationToken);
                // Any value other than "in", including null, means outgoing flow.
                var flowDirection = direction == "in" ? FlowDirection.In : FlowDirection.Out;
                // A query name that matches no case prints nothing and still exits Ok.
                switch (query)
                {
                    case "nodes":
                    {
                        // Method has already printed the reason, so only the exit code is left to
                        // return here.
                        if (await Method(origin, "origin") is not int from) return (int)PrismCmdExit.GenericError;
                        // A null limit is passed as None; otherwise it is passed as Some(limit).
                        var reader = await Run(service.FindNodesAsync(from, flowDirection, CodeGraphDetail.Procedural, limit == null ? null : FSharpOption<int>.Some(limit.Value), token), cancellationToken);
                        // The whole channel is read first and then sorted by id, so the output
                        // order does not depend on the order in which the service produced the
                        // nodes.
                        foreach (int node in (await reader.ReadAllAsync(cancellationToken).ToListAsync(cancellationToken)).OrderBy(n => n))
                        {
                            Console.WriteLine(Describe(node));
                        }
                        break;
                    }
                    case "path":
                    {
                        // The || short-circuits, so a missing origin stops before the target is
                        // looked up and only one message is printed.
                        if (await Method(origin, "origin") is not int from || await Method(target, "target") is not int to) return (int)PrismCmdExit.GenericError;
                        var reader = await Run(service.FindShortestPathAsync(from, to, CodeGraphDetail.Procedural, token), cancellationToken);
                        // Unlike the nodes query, this prints in the order read, without sorting.
                        await foreach (int node in reader.ReadAllAsync(cancellationToken))
                        {
                            Console.WriteLine(Describe(node));
                        }
                        break;
                    }
                    case "commits":
                    {
                        if (await Method(origin, "origin") is not int from) return (int)PrismCmdExit.GenericError;
                        var reader = await Run(service.FindCommitsAsync(from, token), cancellationToken);
                        await foreach (int node in reader.ReadAllAsync(cancellationToken))
                        {
                            Console.WriteLine(Describe(node));
                        }
                        break;
                    }
                    case "rimd":
                    {
                        if (await Method(origin, "origin") is not int from) return (int)PrismCmdExit.GenericError;
                        // The table must be an Object node whose Type is exactly "Table".
                        if (ObjectNode(table, "Table") is not int tableNode)
                        {
                            Console.Error.WriteLine($"The table \"{table}\" is not in the code graph.");
                            return (int)PrismCmdExit.GenericError;
                        }
                        var reader = await Run(service.FindRimdAsync(from, tableNode, token), cancellationToken);
                        await foreach (var site in reader.ReadAllAsync(cancellationToken))
                        {
                            // Each site is printed by its node alone.
                            Console.WriteLine(Describe(site.Node));
                        }
                        break;
                    }
                    case "onprem":
                    {
                        var reader = await Run(service.FindOnPremProcedureUsages(token), cancellationToken);
                        await foreach (var usage in reader.ReadAllAsync(cancellationToken))
                        {
                            // Each line reads like Procedure "A" -> Procedure "B", with " (object
                            // scope)" appended when IsObjectScope is set.
                            Console.WriteLine($"{Describe(usage.Usage)} -> {Describe(usage.Declaration)}{(usage.IsObjectScope ? " (object scope)" : "")}");
                        }
                        break;
                    }
                    case "insights":
                    {
                        // Left as None when no origin is given, which asks for the insights of all
                        // objects.
                        FSharpOption<int> symbol = null;
                        if (origin != null)
                        {
                            // This is a reverse lookup: it finds the keys of ObjectNodes whose
                            // value is the object's node and uses the first. An object that is not
                            // found gives no keys, and the error below.
                            int? objectNode = ObjectNode(origin, null);
                            var symbols = service.GraphIndex.Value.ObjectNodes.Where(o => o.Value == objectNode).Select(o => o.Key).ToList();
                            if (symbols.Count == 0)
                            {
                                Console.Error.WriteLine($"The object \"{origin}\" is not in the code graph.");
                                return (int)PrismCmdExit.GenericError;
                            }
                            symbol = FSharpOption<int>.Some(symbols[0]);
                        }
                        // The result arrives whole rather than through a channel reader.
                        var insights = await Run(service.FindImmediateInsightsAsync(symbol), cancellationToken);
                        foreach (var insight in insights.Insights.OrderBy(i => i.Key))
                        {
                            // Lines are sorted by node id; an item is printed as "Commit" when
                            // IsCommit is set, otherwise by its ToString.
                            Console.WriteLine($"{Describe(insight.Key)}: {string.Join(", ", insight.Value.Select(i => i.IsCommit ? "Commit" : i.ToString()))}");
                        }
                        break;
                    }
                    case "node-paths":
                    {
                        if (await Method(origin, "origin") is not int from) return (int)PrismCmdExit.GenericError;
                        var reached = await Run(service.FindNodesAsync(from, flowDirection, CodeGraphDetail.Procedural, limit == null ? null : FSharpOption<int>.Some(limit.Value), token), cancellationToken);
                        // The origin is appended so that it gets a path line too, and Distinct
                        // drops the copy if the reached set already held it.
                        var ids = (await reached.ReadAllAsync(cancellationToken).ToListAsync(cancellationToken)).Append(from).Distinct().OrderBy(n => n).ToImmutableArray();
                        // All ids are sent as one block.
                        var reader = await Run(service.ContextualizeNodesAsync(DataStream<int>.NewBlock(ids), token), cancellationToken);
                        foreach (var path in (await reader.ReadAllAsync(cancellationToken).ToListAsync(cancellationToken)).OrderBy(p => p.Node))
                        {
                            // Holder returns the first node along the path whose label is one of
                            // those given, described, or "-" when the path has none.
                            string Holder(params string[] labels) => path.Path.Where(n => nodes.TryGetValue(n, out var d) && labels.Contains(d.Label)).Select(Describe).FirstOrDefault() ?? "-";
                            // Each line holds three tab-separated fields: the node, its holding
                            // object, and its holding procedure, trigger or event.
                            Console.WriteLine($"{Describe(path.Node)}\tin {Holder(nameof(NodeLabel.Object))}\t{Holder(nameof(NodeLabel.Procedure), nameof(NodeLabel.Trigger), nameof(NodeLabel.Event))}");
                        }
                        break;
                    }
                }
                // Ok is also returned for a query name that matched no case.
                return (int)PrismCmdExit.Ok;
            }
            finally
            {
                // Stopping uses CancellationToken.None so that it still runs after the caller's
                // token has been cancelled.
                if (service.Status == CodeGraphStatus.Active)
                {
                    await Run(service.StopAsync(new Progress<ProgressInfo>()), CancellationToken.None);
                }
                // Disposal runs whatever status the service ended in.
                await ((IAsyncDisposable)service).DisposeAsync();
            }
        }

        /// <summary>Every node of the graph: its label, name and type (the last two when it has them).</summary>
        static async Task<Dictionary<int, (string Label, string Name, string Type)>> NodesAsync(ISparqlService sparql, CancellationToken cancellationToken)
        {
            // Name and type are OPTIONAL, so nodes lacking them still come back, with those values
            // null.
            string query = $"SELECT ?node ?label ?name ?type WHERE {{ ?node a ?label OPTIONAL {{ ?node <{RdfNamespaces.property.uri}Name> ?name }} OPTIONAL {{ ?node <{RdfNamespaces.property.uri}Type> ?type }} }}";
            using SparqlResultsStream results = await Run(sparql.ExecuteSparqlAsync(query, SetModule.Singleton(SparqlResultsFormat.Json)), cancellationToken);
            // Every row is collected into an array before any is processed.
            var rows = await Run(global::FSharp.Control.AsyncSeq.toArrayAsync(SparqlResultSetJsonParser.parseResultSetAsync(results)), cancellationToken);
            var nodes = new Dictionary<int, (string, string, string)>();
            // Only variable-binding rows are used; boolean results are ignored.
            foreach (var row in rows.OfType<SparqlResult.Variables>())
            {
                // A row is skipped unless its node is a URI that yields a resource id and its
                // label is also a URI.
                if (row.item.Item("node") is RdfValue.Uri node && RdfUriActivePatterns.Uri2NaturalResId(node.item.UriString) is { IsSome: true } id
                    && row.item.Item("label") is RdfValue.Uri label)
                {
                    string Literal(string name) => row.item.Item(name) is RdfValue.Literal l ? l.item.value : null;
                    // The label keeps only the part after the label namespace. A node matched by
                    // several label rows is stored once, and the last row read wins.
                    nodes[id.Value] = (label.item.UriString.Substring(RdfNamespaces.label.uri.Length), Literal("name"), Literal("type"));
                }
            }
            return nodes;
        }

        /// <summary>A node of the server's graph as the output shows it: its label and name, or its
        /// label and id when it has no name.</summary>
        internal static string Describe(Dictionary<int, (string Label, string Name, string Type)> nodes, int id) =>
            nodes.TryGetValue(id, out var n) ? (n.Name != null ? $"{n.Label} \"{n.Name}\"" : $"{n.Label} #{id}") : $"#{id}";
    }
}
