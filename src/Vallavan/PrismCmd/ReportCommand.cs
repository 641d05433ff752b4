/*
 * Four report commands share RunAsync. It resolves the workspace, loads the temporary symbol
 * index, and translates the index into a ReportGraph. It then opens the output, either a file or
 * standard output, and passes the graph and stream to a writer callback whose PrismCmdExit becomes
 * the exit code. ReportGraph gathers every node and edge the translator emits into a single
 * Recorder. From these it gives each node an owning object, links nodes inside a procedure or
 * trigger to that procedure, and derives the uses: cross-object edges plus invocation references
 * within one object. Each report filters, deduplicates and orders those uses before writing its
 * XML.
 */
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Spectre.Console;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Prism.Reporting;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.PrismCmd
{
    /// <summary>
    /// The report commands: index the workspace, translate it into the code graph (kept in memory),
    /// and write the report through its XML writer to the output file or to standard output.
    /// </summary>
    internal static class ReportCommand
    {
        /// <summary>
        /// Self-uses are dropped. Each (source, type, target) triple is written once, ordered by
        /// source symbol, then target, then type. For example, two calls and one plain reference
        /// from object 5 to object 9 give one Call row and one Reference row.
        /// </summary>
        internal static Task<int> DependenciesAsync(string workspace, string output, string systemName, CancellationToken cancellationToken) =>
            RunAsync(workspace, output, systemName, cancellationToken, (graph, stream) =>
            {
                var writer = new ObjectDependencyXmlWriter(stream, systemName);
                writer.WriteHeader(Header(workspace, systemName));
                foreach (var use in graph.Uses.Where(u => u.SourceObject != u.TargetObject)
                    .Select(u => (u.SourceObject, Type: graph.DependencyType(u), u.TargetObject)).Distinct().OrderBy(d => d.SourceObject).ThenBy(d => d.TargetObject).ThenBy(d => d.Type))
                    writer.WriteObjectDependency(new Triple<ObjectGraphNode, ObjectDependencyType>(graph.Node(use.SourceObject), use.Type, graph.Node(use.TargetObject)));
                writer.WriteTrailer();
                return PrismCmdExit.Ok;
            });

        internal static Task<int> UnreferencedAsync(string workspace, string output, string systemName, CancellationToken cancellationToken) =>
            RunAsync(workspace, output, systemName, cancellationToken, (graph, stream) =>
            {
                var writer = new UnreferencedObjectXmlWriter(stream, systemName);
                writer.WriteHeader(Header(workspace, systemName));
                // Only uses coming from another object count, so an object that is used only by
                // itself is still reported as unreferenced. Objects are written in symbol order.
                var referenced = graph.Uses.Where(u => u.SourceObject != u.TargetObject).Select(u => u.TargetObject).ToHashSet();
                foreach (var symbol in graph.Graph.ObjectNodes.Keys.Where(s => !referenced.Contains(s)).Order())
                    writer.WriteUnreferencedObject(graph.Node(symbol));
                writer.WriteTrailer();
                return PrismCmdExit.Ok;
            });

        internal static Task<int> OnPremAsync(string workspace, string output, string systemName, CancellationToken cancellationToken) =>
            RunAsync(workspace, output, systemName, cancellationToken, (graph, stream) =>
            {
                var writer = new OnPremProcedureUsageXmlWriter(stream, systemName);
                writer.WriteHeader(Header(workspace, systemName));
                foreach (var symbol in graph.Graph.ObjectNodes.Keys.Order())
                {
                    // Procedures carrying Scope('OnPrem') are mapped to their graph node through
                    // the start index of their name. A procedure without a recorded declaration
                    // node gets -1 and is dropped.
                    var onPrem = WorkspaceCodeGraphTranslations.Nodes(graph.Symbols.GetObject(symbol)).OfType<ProcedureDeclaration.Procedure>().Where(IsOnPrem)
                        .Select(p => graph.Graph.Declarations.TryGetValue(symbol, out var declarations) && declarations.TryGetValue(p.Item3.Position.StartIndex, out int node) ? node : -1)
                        .Where(node => node >= 0).ToList();
                    // An object with no such procedures is skipped, so no empty target element is
                    // written.
                    if (onPrem.Count == 0)
                        continue;
                    writer.WriteTargetObjectStart(graph.Reference(symbol));
                    foreach (int node in onPrem)
                        WriteTargetSite(writer, graph, symbol, node);
                    writer.WriteTargetObjectStop();
                }
                writer.WriteTrailer();
                return PrismCmdExit.Ok;
            });

        internal static Task<int> UsagesAsync(string workspace, string target, string output, string systemName, CancellationToken cancellationToken) =>
            RunAsync(workspace, output, systemName, cancellationToken, (graph, stream) =>
            {
                // When the name is not found, the report returns GenericError before writing
                // anything. The output stream is already open by then, so a file output is created
                // but left empty.
                if (graph.Find(target) is not int symbol)
                {
                    Log.Error("The object {target} is not in the workspace.", target);
                    return PrismCmdExit.GenericError;
                }
                var writer = new UsageXmlWriter(stream, systemName);
                writer.WriteHeader(Header(workspace, systemName));
                writer.WriteTargetObjectStart(graph.Reference(symbol));
                // Each distinct node targeted in this object is written once, in node order; this
                // includes the object's own node when uses point at the object directly.
                foreach (int node in graph.Uses.Where(u => u.TargetObject == symbol).Select(u => u.TargetNode).Distinct().Order())
                    WriteTargetSite(writer, graph, symbol, node);
                writer.WriteTargetObjectStop();
                writer.WriteTrailer();
                return PrismCmdExit.Ok;
            });

        /// <summary>
        /// Uses the full workspace path and the current UTC time.
        /// </summary>
        static PrismReportHeader Header(string workspace, string systemName) => new(Path.GetFullPath(workspace), systemName, DateTimeOffset.UtcNow);

        /// <summary>[Scope('OnPrem')] on a procedure.</summary>
        static bool IsOnPrem(ProcedureDeclaration.Procedure procedure) =>
            procedure.Item2.Any(a => string.Equals(a.Name.Name, "Scope", StringComparison.OrdinalIgnoreCase)
                && WorkspaceCodeGraphTranslations.Nodes(a.Arguments).OfType<Expression.StringLiteral>().Any(s => string.Equals(s.Item1.Trim('\''), "OnPrem", StringComparison.OrdinalIgnoreCase)));

        /// <summary>A declaration of an object and the places that use it, each once.</summary>
        static void WriteTargetSite(IUsageWriter writer, ReportGraph graph, int symbol, int node)
        {
            // Source sites are deduplicated, so several uses from the same procedure of one object
            // produce a single site.
            writer.WriteTargetSiteStart(graph.Declaration(symbol, node));
            foreach (var site in graph.Uses.Where(u => u.TargetNode == node).Select(graph.SourceSite).Distinct())
                writer.WriteSourceSite(site);
            writer.WriteTargetSiteStop();
        }

        /// <summary>
        /// The outer catch also catches OperationCanceledException. A cancellation during loading
        /// or translation therefore ends in GenericError, while a translation failure of any other
        /// kind gives GraphTranslationError.
        /// </summary>
        static async Task<int> RunAsync(string workspace, string output, string systemName, CancellationToken cancellationToken, Func<ReportGraph, Stream, PrismCmdExit> write)
        {
            var sourceRef = WorkspaceSourceRef.FromFilePath(new FilePath(Path.GetFullPath(workspace)));
            if (sourceRef.IsError)
            {
                Log.Error("{path} is {what} workspace.", workspace, sourceRef.ErrorValue == null ? "no" : $"an unsupported ({sourceRef.ErrorValue.Value})");
                return (int)(sourceRef.ErrorValue == null ? PrismCmdExit.UnrecognizedWorkspaceType : PrismCmdExit.UnsupportedWorkspaceType);
            }
            // A report on standard output keeps it to itself: the progress display goes to standard error.
            if (output == null)
                AnsiConsole.Console = AnsiConsole.Create(new AnsiConsoleSettings { Out = new AnsiConsoleOutput(Console.Error) });
            try
            {
                // The stream declared later is disposed first, and the index is disposed after the
                // report is written.
                await using TempWorkspaceSymbolIndex index = await FSharpAsync.StartAsTask(
                    Report.LoadTempWorkspaceSymbolIndexAsync(sourceRef.ResultValue, Log.Logger, false), null, FSharpOption<CancellationToken>.Some(cancellationToken));
                ReportGraph graph;
                try
                {
                    graph = await ReportGraph.TranslateAsync(index.Symbols, cancellationToken);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    Log.Error(ex, "The code graph of {path} could not be built.", workspace);
                    return (int)PrismCmdExit.GraphTranslationError;
                }
                // File.Create overwrites any existing file at the output path.
                await using Stream stream = output == null ? Console.OpenStandardOutput() : File.Create(output);
                return (int)write(graph, stream);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "The report on {path} failed.", workspace);
                return (int)PrismCmdExit.GenericError;
            }
        }
    }

    /// <summary>A use in the code graph: a node of one object refers to a node (a declaration, or the object itself) of another or the same object.</summary>
    internal sealed record ReportUse(int SourceObject, int SourceNode, EdgeLabel Label, int TargetObject, int TargetNode);

    /// <summary>
    /// The code graph of a workspace as the reports read it: each node's object (reached from the
    /// object's node without crossing into another object's node or declarations), each node's
    /// procedure or trigger, and the uses: edges from one object into another, and calls.
    /// </summary>
    internal sealed class ReportGraph
    {
        /// <summary>Keeps the labels, names and edges the translation writes (one writer, one object at a time).</summary>
        sealed class Recorder : ICodeGraphWriter
        {
            /// <summary>
            /// Node ids are positions in Labels. StopWriteNode returns the index of the last label
            /// added, so ids run 0, 1, 2… in the order nodes are started; property values are
            /// discarded.
            /// </summary>
            public readonly List<NodeLabel> Labels = new();
            public readonly List<(int From, EdgeLabel Label, int To)> Edges = new();
            (int, EdgeLabel, int) edge;

            public void StartWriteNode(NodeLabel label) => Labels.Add(label);
            public void WriteProperty(NodePropertyName name, string value) { }
            public int StopWriteNode() => Labels.Count - 1;
            /// <summary>
            /// Each edge is held from StartWriteEdge until StopWriteEdge appends it, so an edge is
            /// recorded only once its stop call arrives.
            /// </summary>
            public void StartWriteEdge(int from1, EdgeLabel label, int to1) => edge = (from1, label, to1);
            public void StopWriteEdge() => Edges.Add(edge);
        }

        /// <summary>
        /// Create always returns the same recorder, and Return always keeps it, so every rent from
        /// the pool yields that single Recorder.
        /// </summary>
        sealed class OneWriterPolicy(ICodeGraphWriter writer) : PooledObjectPolicy<ICodeGraphWriter>
        {
            public override ICodeGraphWriter Create() => writer;
            public override bool Return(ICodeGraphWriter obj) => true;
        }

        public readonly WorkspaceSymbolIndex Symbols;
        public readonly WorkspaceCodeGraphIndex Graph;
        readonly Recorder recorder;
        /// <summary>
        /// The object symbol owning each node, or -1 when none does.
        /// </summary>
        readonly int[] owner;
        /// <summary>
        /// The procedure or trigger node each node belongs to, or -1 when none; a procedure or
        /// trigger node is its own member.
        /// </summary>
        readonly int[] member;
        /// <summary>
        /// Maps a declaration node to its object symbol and declaration start index. DistinctBy
        /// keeps the first entry when a node appears more than once.
        /// </summary>
        readonly Dictionary<int, (int Symbol, int Start)> declarations;
        public readonly List<ReportUse> Uses = new();

        ReportGraph(WorkspaceSymbolIndex symbols, WorkspaceCodeGraphIndex graph, Recorder recorder)
        {
            Symbols = symbols;
            Graph = graph;
            this.recorder = recorder;
            declarations = graph.Declarations.SelectMany(o => o.Value.Select(d => (Node: d.Value, o.Key, Start: d.Key)))
                .DistinctBy(d => d.Node).ToDictionary(d => d.Node, d => (d.Key, d.Start));
            // Groups edges by source node, so Visit can read a node's outgoing edges.
            var edges = recorder.Edges.ToLookup(e => e.From);
            owner = Enumerable.Repeat(-1, recorder.Labels.Count).ToArray();
            member = Enumerable.Repeat(-1, recorder.Labels.Count).ToArray();
            // First pass: each object node owns itself and floods into nodes that are neither
            // object nodes nor declarations of another object. A node already owned is not
            // re-marked, so a node reachable from two objects keeps the first one in ObjectNodes
            // order.
            foreach (var (symbol, objectNode) in graph.ObjectNodes)
            {
                owner[objectNode] = symbol;
                Visit(objectNode, edges, n => !graph.ObjectSymbols.ContainsKey(n) && (!declarations.TryGetValue(n, out var d) || d.Symbol == symbol), n => owner[n] = symbol, n => owner[n] >= 0);
            }
            // Second pass: from each owned procedure or trigger, the flood stays within its object
            // and stops at other procedures, triggers and objects. Reference edges are not
            // followed, so a reference does not pull the referenced declaration's nodes into the
            // procedure.
            for (int node = 0; node < recorder.Labels.Count; node++)
                if (recorder.Labels[node] is NodeLabel.Procedure or NodeLabel.Trigger && owner[node] >= 0)
                {
                    int procedure = node, symbol = owner[node];
                    member[node] = node;
                    Visit(node, edges, n => owner[n] == symbol && recorder.Labels[n] is not (NodeLabel.Procedure or NodeLabel.Trigger or NodeLabel.Object),
                        n => member[n] = procedure, n => member[n] >= 0, EdgeLabel.Reference);
                }
            // Third pass: an edge's target object is the object itself for an object node, the
            // declaring object for a declaration node, and otherwise the owner of the target node.
            // Edges whose source or target has no owner are dropped.
            foreach (var (from, label, to) in recorder.Edges)
            {
                int source = owner[from];
                int target = graph.ObjectSymbols.TryGetValue(to, out int o) ? o : declarations.TryGetValue(to, out var d) ? d.Symbol : owner[to];
                if (source < 0 || target < 0)
                    continue;
                // Cross-object edges are kept, and so are same-object Reference edges from an
                // Invocation node. For example, a call in object 3 to a procedure of object 3 is
                // kept with source and target both 3, and the dependency report then drops it as a
                // self-use.
                if (source != target || (label == EdgeLabel.Reference && recorder.Labels[from] == NodeLabel.Invocation))
                    Uses.Add(new ReportUse(source, from, label, target, to));
            }
        }

        /// <summary>Marks every node reached from start over edges (but those labelled skip) into nodes that may be entered.</summary>
        static void Visit(int start, ILookup<int, (int From, EdgeLabel Label, int To)> edges, Func<int, bool> enter, Action<int> mark, Func<int, bool> marked, EdgeLabel? skip = null)
        {
            // Depth-first over a stack; the start node itself is left for the caller to mark. Each
            // node is marked before it is pushed, so it is pushed at most once. A null skip
            // matches no label, so every edge is followed.
            var pending = new Stack<int>();
            pending.Push(start);
            while (pending.Count > 0)
                foreach (var e in edges[pending.Pop()])
                    if (e.Label != skip && !marked(e.To) && enter(e.To))
                    {
                        mark(e.To);
                        pending.Push(e.To);
                    }
        }

        internal static async Task<ReportGraph> TranslateAsync(WorkspaceSymbolIndex symbols, CancellationToken cancellationToken)
        {
            var recorder = new Recorder();
            // The object predicate accepts every object, and the pool hands the translator the
            // single recorder.
            var options = new WorkspaceCodeGraphTranslatorOptions(new GraphDetailingOptions(false, true, true), symbols,
                FuncConvert.FromFunc<QualifiedObjectReference, bool>(_ => true), new DefaultObjectPool<ICodeGraphWriter>(new OneWriterPolicy(recorder)),
                1, 1, null, WorkspaceCodeGraphTranslatorOptions.DefaultExceptionHandler, Log.Logger, cancellationToken);
            // Once the translation task completes, the recorder holds every node and edge that the
            // constructor's three passes need.
            var graph = await new WorkspaceCodeGraphTranslator(options).startDataflowLazy.Value;
            return new ReportGraph(symbols, graph, recorder);
        }

        /// <summary>
        /// A Reference that targets a Procedure node becomes Call; a Reference to anything else, a
        /// Trigger included, stays Reference.
        /// </summary>
        public ObjectDependencyType DependencyType(ReportUse use) => use.Label switch
        {
            EdgeLabel.Extends => ObjectDependencyType.Extends,
            EdgeLabel.Customizes => ObjectDependencyType.Customizes,
            EdgeLabel.Implements or EdgeLabel.Interface => ObjectDependencyType.Implements,
            EdgeLabel.Table => ObjectDependencyType.TableRelation,
            EdgeLabel.Reference when recorder.Labels[use.TargetNode] == NodeLabel.Procedure => ObjectDependencyType.Call,
            _ => ObjectDependencyType.Reference,
        };

        public ObjectGraphNode Node(int symbol)
        {
            // Reads .Value of the lookup directly, so the symbol must be an indexed object.
            var o = Symbols.TryGetObject(symbol).Value;
            return new ObjectGraphNode(o.Reference.Type, o.Number, o.Name);
        }

        public QualifiedObjectReference Reference(int symbol)
        {
            var o = Symbols.TryGetObject(symbol).Value;
            return new QualifiedObjectReference(o.Path, o.Reference);
        }

        /// <summary>An object by name ("Name", "Type Name" or "Type Number"), names without regard to case.</summary>
        public int? Find(string text)
        {
            // "Table Customer" restricts to tables and matches the name. "Table 18" also matches
            // the object number 18. "Sales Header" fails the type parse, so the whole text is the
            // name. Numbers match only when a type is given, and the first match in ObjectNodes
            // order wins.
            text = text.Trim();
            int space = text.IndexOf(' ');
            ObjectType? type = space > 0 && Enum.TryParse(text.Substring(0, space), true, out ObjectType t) ? t : null;
            string name = (type == null ? text : text.Substring(space + 1)).Trim().Trim('"');
            foreach (var o in Symbols.ObjectNodes)
                if ((type == null || o.Type == type) && (string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase) || (type != null && o.Number?.Value.ToString() == name)))
                    return o.Symbol;
            return null;
        }

        /// <summary>The declaration a node of an object stands for: a procedure, a field, or else the object as a whole.</summary>
        public SemanticAnalysis.DeclarationReference Declaration(int symbol, int node)
        {
            // Matches the declaration's recorded start index against a procedure's name position
            // or a field's identifier position. When the node is not a declaration, or no syntax
            // node matches, the result is the whole object.
            if (declarations.TryGetValue(node, out var d))
                foreach (var syntax in WorkspaceCodeGraphTranslations.Nodes(Symbols.GetObject(symbol)))
                    switch (syntax)
                    {
                        case ProcedureDeclaration.Procedure p when p.Item3.Position.StartIndex == d.Start:
                            return new SemanticAnalysis.DeclarationReference.ProcedureDeclarationReference(p);
                        case Field._Field f when f.Item.Item1.Item3.Position.StartIndex == d.Start:
                            return new SemanticAnalysis.DeclarationReference.FieldDeclarationReference(new TypedIdentifier(f.Item.Item1.Item3, f.Item.Item1.Item4));
                    }
            return new SemanticAnalysis.DeclarationReference.ObjectReference(Reference(symbol));
        }

        /// <summary>Where a use stands: the procedure or trigger of its object it is in, or its object.</summary>
        public SemanticAnalysis.Link SourceSite(ReportUse use)
        {
            // A node outside any procedure has member -1 and yields an object link. Likewise, when
            // Declaration returns anything other than a procedure reference for the member, the
            // site falls back to the object.
            int procedure = member[use.SourceNode];
            var declaration = procedure >= 0 ? Declaration(use.SourceObject, procedure) : null;
            return declaration is SemanticAnalysis.DeclarationReference.ProcedureDeclarationReference
                ? new SemanticAnalysis.Link.ExternalReferenceLink(new SemanticAnalysis.ExternalLinkTarget(Reference(use.SourceObject), declaration))
                : new SemanticAnalysis.Link.ExternalObjectLink(Reference(use.SourceObject));
        }
    }
}
