/*
 * Feeds parsed AL code to the graph translation and checks what it writes through RecordingWriter.
 * Node ids are indexes in the Nodes list, and edges are kept in the order they were written, so
 * the assertions check edge order as well as edge targets. Translate folds a single statement or
 * procedure through codeFold. TranslateWorkspace runs the whole workspace translator over the
 * sample sources and hands it the same writer through the object pool.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Xunit;
using Steps = Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>;

namespace Vallavan.Tests;

public class CodeGraphTranslationTests
{
    /// <summary>Keeps what the translation writes: nodes (label and properties) and edges, in order.</summary>
    private sealed class RecordingWriter : ICodeGraphWriter
    {
        /// <summary>
        /// A node's id is its index here, and it is the value StopWriteNode returns.
        /// </summary>
        public readonly List<(NodeLabel Label, Dictionary<NodePropertyName, string> Properties)> Nodes = new();
        public readonly List<(int From, EdgeLabel Label, int To)> Edges = new();
        /// <summary>
        /// Holds the edge between StartWriteEdge and StopWriteEdge. StopWriteEdge without a
        /// preceding start throws, because Value is read on a null nullable.
        /// </summary>
        private (int, EdgeLabel, int)? edge;

        public void StartWriteNode(NodeLabel label) => Nodes.Add((label, new()));
        /// <summary>
        /// The property goes to the most recently started node. Writing the same name again
        /// overwrites the earlier value.
        /// </summary>
        public void WriteProperty(NodePropertyName name, string value) => Nodes[^1].Properties[name] = value;
        /// <summary>
        /// For example, the third node started gets id 2.
        /// </summary>
        public int StopWriteNode() => Nodes.Count - 1;
        public void StartWriteEdge(int from1, EdgeLabel label, int to1) => edge = (from1, label, to1);
        public void StopWriteEdge() { Edges.Add(edge.Value); edge = null; }

        /// <summary>
        /// Returns the first node with the label, and with that Name when a name is given, or -1 if
        /// there is none. With name null, any node with the label matches.
        /// </summary>
        public int Node(NodeLabel label, string name = null) =>
            Nodes.FindIndex(n => n.Label == label && (name == null || n.Properties.GetValueOrDefault(NodePropertyName.Name) == name));

        /// <summary>
        /// The node's outgoing edges in write order, without the source id.
        /// </summary>
        public List<(EdgeLabel Label, int To)> From(int node) => Edges.Where(e => e.From == node).Select(e => (e.Label, e.To)).ToList();
    }

    private static TokenCursor Cursor(string text) => new(Lexer.Tokenize(text, null, null), Lexer.EndOf(text));

    /// <summary>
    /// The fold callback chooses which Fold overload runs. Its result is discarded and only what
    /// the writer recorded matters.
    /// </summary>
    private static RecordingWriter Translate(GraphDetailingOptions options, Func<CodeFold<System.Collections.Immutable.ImmutableList<SyntaxNode>>, object> fold)
    {
        var writer = new RecordingWriter();
        fold(WorkspaceCodeGraphTranslations.codeFold(writer, options, new BuildContext(), 1, new(), new()));
        return writer;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void IfElseWritesConditionBranchesAndFlowInEvaluationOrder(bool flow)
    {
        var statement = CodeParser.ParseStatement(Cursor("if Amount > 0 then Sign := 1 else Sign := -1"));
        // The first option turns Flow edges on or off, and the test runs once each way.
        var w = Translate(new GraphDetailingOptions(flow, true, false), f => f.Fold(Steps.Empty, statement));
        var ifNode = w.Node(NodeLabel.If);
        var condition = w.Node(NodeLabel.Greater);
        // Assignment nodes in write order: the then-branch assignment comes before the else-branch
        // assignment.
        var assignments = Enumerable.Range(0, w.Nodes.Count).Where(i => w.Nodes[i].Label == NodeLabel.Assign).ToList();
        var expected = new List<(EdgeLabel, int)> { (EdgeLabel.Condition, condition), (EdgeLabel.Then, assignments[0]), (EdgeLabel.Else, assignments[1]) };
        // With flow on, each structural edge is followed by a Flow edge to the same target:
        // Condition, Flow, Then, Flow, Else, Flow.
        if (flow) expected = [expected[0], (EdgeLabel.Flow, condition), expected[1], (EdgeLabel.Flow, assignments[0]), expected[2], (EdgeLabel.Flow, assignments[1])];
        Assert.Equal(expected, w.From(ifNode));
    }

    [Fact]
    public void ProcedureWritesDeclarationParameterVariableAssignmentAndCall()
    {
        var procedure = CodeParser.ParseProcedure(Cursor("""
            procedure Post(Amount: Decimal)
            var
                Total: Decimal;
            begin
                Total := Amount;
                Notify(Total);
            end;
            """));
        var w = Translate(new GraphDetailingOptions(false, true, false), f => f.Fold(Steps.Empty, procedure));
        int post = w.Node(NodeLabel.Procedure, "Post"), amount = w.Node(NodeLabel.Parameter, "Amount"), total = w.Node(NodeLabel.Variable, "Total");
        int block = w.Node(NodeLabel.Block), assign = w.Node(NodeLabel.Assign), call = w.Node(NodeLabel.Invocation, "Notify");
        // The procedure's edges follow declaration order: parameter, then variable, then the body
        // block.
        Assert.Equal([(EdgeLabel.FormalParameter, amount), (EdgeLabel.Variable, total), (EdgeLabel.Statement, block)], w.From(post));
        Assert.Equal([(EdgeLabel.Statement, assign), (EdgeLabel.Statement, call)], w.From(block));
        Assert.Equal([EdgeLabel.Reference], w.From(amount).Select(e => e.Label));
        Assert.Equal(NodeLabel.Type, w.Nodes[w.From(total).Single(e => e.Label == EdgeLabel.Reference).To].Label);
        // After Left and Right, the assignment also links to the statement after it, which here is
        // the call.
        Assert.Equal([(EdgeLabel.Left, w.Node(NodeLabel.Identifier, "Total")), (EdgeLabel.Right, w.Node(NodeLabel.Identifier, "Amount")), (EdgeLabel.NextStatement, call)], w.From(assign));
        // The call's argument is written as an Identifier node.
        Assert.Equal(NodeLabel.Identifier, w.Nodes[w.From(call).Single(e => e.Label == EdgeLabel.ActualParameter).To].Label);
    }

    /// <summary>Hands out the one recording writer (the translation runs on one thread).</summary>
    private sealed class OneWriterPolicy(ICodeGraphWriter writer) : PooledObjectPolicy<ICodeGraphWriter>
    {
        /// <summary>
        /// Every Create returns the same writer, and Return accepts it back, so all translation
        /// output lands in one recorder.
        /// </summary>
        public override ICodeGraphWriter Create() => writer;
        public override bool Return(ICodeGraphWriter obj) => true;
    }

    private static WorkspaceCodeGraphIndex TranslateWorkspace(ICodeGraphWriter writer, IEnumerable<AlObject> objects, out WorkspaceSymbolIndex index)
    {
        index = new WorkspaceSymbolIndex(objects);
        // The predicate accepts every object reference.
        var options = new WorkspaceCodeGraphTranslatorOptions(new GraphDetailingOptions(false, true, false), index,
            FuncConvert.FromFunc<QualifiedObjectReference, bool>(_ => true), new DefaultObjectPool<ICodeGraphWriter>(new OneWriterPolicy(writer)),
            1, 1, null, WorkspaceCodeGraphTranslatorOptions.DefaultExceptionHandler, Serilog.Core.Logger.None, CancellationToken.None);
        // Reading Value starts the translation, and GetResult blocks until it finishes. A failure
        // surfaces as the original exception rather than an AggregateException, which the last
        // test depends on.
        return new WorkspaceCodeGraphTranslator(options).startDataflowLazy.Value.GetAwaiter().GetResult();
    }

    /// <summary>
    /// CallerFilePath finds the Sample/src folder next to this source file. Files are sorted so
    /// objects reach the index in a fixed order, and they are parsed with no preprocessor symbols
    /// or directives.
    /// </summary>
    private static IEnumerable<AlObject> SampleObjects([System.Runtime.CompilerServices.CallerFilePath] string here = "") =>
        Directory.GetFiles(Path.Combine(Path.GetDirectoryName(here), "Sample", "src"), "*.al").OrderBy(f => f)
            .SelectMany(f => AlObjectParser.Parse(File.ReadAllText(f), SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty));

    [Fact]
    public void WorkspaceTranslatorWritesEveryObjectWithItsPartsAndReferencesAsEdgesToTheirTargets()
    {
        var w = new RecordingWriter();
        var graph = TranslateWorkspace(w, SampleObjects(), out var index);
        // Maps an object name to its node id through the symbol the index assigned it.
        int Object(string name) => graph.ObjectNodes[index.Objects.Single(n => n.Name == name).Symbol];
        // Every indexed object must have at least one outgoing edge.
        Assert.All(index.Objects, n => Assert.NotEmpty(w.From(graph.ObjectNodes[n.Symbol])));
        Assert.Equal(20, graph.ObjectNodes.Count);
        int page = Object("Sample Customer Card"), table = Object("Sample Customer");
        // The page's SourceTable property node must point at the table's object node.
        var sourceTable = w.From(page).Single(e => e.Label == EdgeLabel.Property && w.Nodes[e.To].Properties[NodePropertyName.Name] == "SourceTable").To;
        Assert.Contains((EdgeLabel.Object, table), w.From(sourceTable));
        Assert.Contains((EdgeLabel.Reference, w.Node(NodeLabel.Procedure, "WriteLog")), w.From(w.Node(NodeLabel.Invocation, "WriteLog")));
        Assert.Contains((EdgeLabel.Reference, w.Node(NodeLabel.Procedure, "ResetCounters")), w.From(w.Node(NodeLabel.Invocation, "ResetCounters")));
        Assert.Contains((EdgeLabel.Customizes, page), w.From(Object("Sample Card Customization")));
        Assert.Contains((EdgeLabel.Table, table), w.From(w.Node(NodeLabel.Field, "Customer No.")));
        // The page extension's addafter(Description) keeps its placement.
        Assert.Equal("AddAfter", w.Nodes[w.Node(NodeLabel.ControlChange, "Description")].Properties[NodePropertyName.Type]);
    }

    [Fact]
    public void WorkspaceTranslationFailsWithTheUnmappedResultOfAnObject()
    {
        // A codeunit holds no event declarations: its writer has no edge for an Event node.
        var none = ImmutableArray<Position>.Empty;
        // A codeunit built by hand with one event declaration and nothing else, which its
        // translation has no mapping for.
        var codeunit = new AlObject.Codeunit(50190, "Broken", FSharpList<ObjectReference>.Empty, Tuple.Create<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>(
            new Property.Empty(), Tuple.Create(FSharpList<VariableDeclarations>.Empty, (ProcedureDeclaration)new ProcedureDeclaration.Empty(),
                (EventDeclaration)new EventDeclaration.Event(FSharpList<Annotation>.Empty, new Identifier("OnBroken", new Position(0, 0, 0, 0)), new ParameterDeclaration.Empty(), none), none)), none);
        Assert.Throws<WorkspaceCodeGraphTranslations.UnmappedResultException>(() => TranslateWorkspace(new RecordingWriter(), [codeunit], out _));
    }
}
