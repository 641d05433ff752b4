/*
 * Holds the helpers of GraphCommand's queries. RowsAsync runs any SPARQL query and renders each
 * result row as a line, using Text for each value. FindOriginAsync turns a name, optionally
 * qualified by its object, into a node id through one case-insensitive SPARQL query.
 * WorkspaceFolder gives the graph server service the folder, file provider and logger it reads,
 * and throws on every other workspace member. ConsoleProgress prints each step of the service's
 * start as a line.
 */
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
using Vallavan.FileSystem;
using Vallavan.Workspace;
using System.IO;

namespace Vallavan.PrismCmd
{
    public static partial class GraphCommand
    {
        /// <summary>The rows of a query's results, one line each: its variables' values, tab-separated
        /// (a URI in angle brackets); an ASK query gives its truth value.</summary>
        static async Task<List<string>> RowsAsync(ISparqlService sparql, string query, CancellationToken cancellationToken)
        {
            using SparqlResultsStream results = await Run(sparql.ExecuteSparqlAsync(query, SetModule.Singleton(SparqlResultsFormat.Json)), cancellationToken);
            // All result rows are collected before any is formatted.
            var rows = await Run(global::FSharp.Control.AsyncSeq.toArrayAsync(SparqlResultSetJsonParser.parseResultSetAsync(results)), cancellationToken);
            // An ASK result gives "true" or "false", a binding row gives name=value pairs joined
            // by tabs (for example, method=<…>\tname=Run), and any other kind gives an empty line.
            return rows.Select(row => row switch
            {
                SparqlResult.Boolean b => b.item ? "true" : "false",
                SparqlResult.Variables v => string.Join("\t", v.item.Variables.Select(name => $"{name}={Text(v.item.Item(name))}")),
                _ => "",
            }).ToList();
        }

        /// <summary>
        /// A literal is rendered as its value alone, with no language or datatype; a blank node is
        /// rendered as _: followed by its label.
        /// </summary>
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
            // The text is lowercased to match the LCASE in the filters. Backslashes are escaped
            // before quotes, so the backslashes added in front of quotes are not doubled; for
            // example, "Sales" becomes "sales".
            static string Literal(string text) => "\"" + text.Trim('"').ToLowerInvariant().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            // Splitting at the last dot makes "Sales Post.Run" mean object "Sales Post" and method
            // "Run". A dot at index 0, or no dot, means the whole text is the method name.
            int dot = origin.LastIndexOf('.');
            // When an object part is present, the object must link directly to the method by some
            // edge and carry the given name.
            string owner = dot > 0 ? $"?object a <{RdfNamespaces.label.uri}Object> ; <{RdfNamespaces.property.uri}Name> ?objectName ; ?edge ?method . FILTER(LCASE(STR(?objectName)) = {Literal(origin.Substring(0, dot))}) " : "";
            // Only Procedure, Trigger and Event nodes can be matched as the method.
            string query = $"SELECT ?method WHERE {{ ?method a ?label ; <{RdfNamespaces.property.uri}Name> ?name . " +
                $"FILTER(?label IN (<{RdfNamespaces.label.uri}Procedure>, <{RdfNamespaces.label.uri}Trigger>, <{RdfNamespaces.label.uri}Event>)) " +
                $"FILTER(LCASE(STR(?name)) = {Literal(dot > 0 ? origin.Substring(dot + 1) : origin)}) {owner}}}";
            using SparqlResultsStream results = await Run(sparql.ExecuteSparqlAsync(query, SetModule.Singleton(SparqlResultsFormat.Json)), cancellationToken);
            var rows = await Run(global::FSharp.Control.AsyncSeq.toArrayAsync(SparqlResultSetJsonParser.parseResultSetAsync(results)), cancellationToken);
            // Rows whose method is not a URI holding a resource id are dropped.
            var ids = rows.OfType<SparqlResult.Variables>()
                .Select(r => r.item.Item("method") is RdfValue.Uri u ? RdfUriActivePatterns.Uri2NaturalResId(u.item.UriString) : FSharpValueOption<int>.ValueNone)
                .Where(id => id.IsSome).Select(id => id.Value).ToList();
            // Taking the smallest id means the same input gives the same node whatever order the
            // rows come in.
            return ids.Count == 0 ? null : ids.Min();
        }

        /// <summary>The workspace as the graph server service reads it: its folder, which names the
        /// graph. The service reads nothing else of the workspace agent (the index has been built).</summary>
        internal sealed class WorkspaceFolder(string folder, ILogger logger) : IWorkspaceAgent, IWorkspaceFileScope
        {
            /// <summary>
            /// File access is rooted at the workspace folder.
            /// </summary>
            public IFileProvider FileProvider { get; } = new PhysicalFileProvider(new FilePath(folder));
            public FilePath Path { get; } = new FilePath(folder);
            /// <summary>
            /// This member and the others below that throw NotSupportedException fail on any
            /// access; only FileProvider, Path and Logger return values.
            /// </summary>
            public FSharpList<WorkspaceFile> Files => throw new NotSupportedException();
            public IEventAgent<WorkspaceFile> FileUpdated => throw new NotSupportedException();
            public Task<uint> FileTally => throw new NotSupportedException();
            public ILogger Logger => logger;
            public IWorkspaceDiscoveryAgent Discovery => throw new NotSupportedException();
            public IPackageCacheAgent PackageCache => throw new NotSupportedException();
            public ICompilationUnitParserAgent Parser => throw new NotSupportedException();
            public Task ScanningCompletion => throw new NotSupportedException();
            public FSharpList<IWorkspaceModuleAgent> Modules => throw new NotSupportedException();
            public System.Collections.Immutable.IImmutableDictionary<Guid, IWorkspaceModuleAgent> ModuleMap => throw new NotSupportedException();
            public IEventAgent<IWorkspaceModuleAgent> OnNewModule => throw new NotSupportedException();
        }

        /// <summary>The start's progress, printed as it comes: the translation's count, then the
        /// loading and activation steps.</summary>
        sealed class ConsoleProgress : IProgress<CodeGraphStartProgressInfo>
        {
            /// <summary>
            /// Each known start step prints one line; any other kind of progress value prints
            /// nothing.
            /// </summary>
            public void Report(CodeGraphStartProgressInfo value)
            {
                switch (value)
                {
                    case CodeGraphStartProgressInfo.Provisioning1 p:
                        // For example: progress translated 10 of 200 objects.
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
