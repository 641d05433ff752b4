using Microsoft.FSharp.Collections;
using Vallavan.Folder;
using Vallavan.Graph;
using Vallavan.Syntax;
using Xunit;
using Steps = Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>;

namespace Vallavan.Tests;

public class CodeGraphTranslationTests
{
    /// <summary>Keeps what the translation writes: nodes (label and properties) and edges, in order.</summary>
    private sealed class RecordingWriter : ICodeGraphWriter
    {
        public readonly List<(NodeLabel Label, Dictionary<NodePropertyName, string> Properties)> Nodes = new();
        public readonly List<(int From, EdgeLabel Label, int To)> Edges = new();
        private (int, EdgeLabel, int)? edge;

        public void StartWriteNode(NodeLabel label) => Nodes.Add((label, new()));
        public void WriteProperty(NodePropertyName name, string value) => Nodes[^1].Properties[name] = value;
        public int StopWriteNode() => Nodes.Count - 1;
        public void StartWriteEdge(int from1, EdgeLabel label, int to1) => edge = (from1, label, to1);
        public void StopWriteEdge() { Edges.Add(edge.Value); edge = null; }

        public int Node(NodeLabel label, string name = null) =>
            Nodes.FindIndex(n => n.Label == label && (name == null || n.Properties[NodePropertyName.Name] == name));

        public List<(EdgeLabel Label, int To)> From(int node) => Edges.Where(e => e.From == node).Select(e => (e.Label, e.To)).ToList();
    }

    private static TokenCursor Cursor(string text) => new(Lexer.Tokenize(text, null, null), Lexer.EndOf(text));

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
        var w = Translate(new GraphDetailingOptions(flow, true, false), f => f.Fold(Steps.Empty, statement));
        var ifNode = w.Node(NodeLabel.If);
        var condition = w.Node(NodeLabel.Greater);
        var assignments = Enumerable.Range(0, w.Nodes.Count).Where(i => w.Nodes[i].Label == NodeLabel.Assign).ToList();
        var expected = new List<(EdgeLabel, int)> { (EdgeLabel.Condition, condition), (EdgeLabel.Then, assignments[0]), (EdgeLabel.Else, assignments[1]) };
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
        Assert.Equal([(EdgeLabel.FormalParameter, amount), (EdgeLabel.Variable, total), (EdgeLabel.Statement, block)], w.From(post));
        Assert.Equal([(EdgeLabel.Statement, assign), (EdgeLabel.Statement, call)], w.From(block));
        Assert.Equal([EdgeLabel.Reference], w.From(amount).Select(e => e.Label));
        Assert.Equal(NodeLabel.Type, w.Nodes[w.From(total).Single(e => e.Label == EdgeLabel.Reference).To].Label);
        Assert.Equal([(EdgeLabel.Left, w.Node(NodeLabel.Identifier, "Total")), (EdgeLabel.Right, w.Node(NodeLabel.Identifier, "Amount")), (EdgeLabel.NextStatement, call)], w.From(assign));
        Assert.Equal(NodeLabel.Identifier, w.Nodes[w.From(call).Single(e => e.Label == EdgeLabel.ActualParameter).To].Label);
    }
}
