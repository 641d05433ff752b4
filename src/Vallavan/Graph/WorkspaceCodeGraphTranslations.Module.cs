using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using N = System.Collections.Immutable.ImmutableList<Vallavan.Graph.SyntaxNode>;
using Body = System.Tuple<Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

namespace Vallavan.Graph;

// The module's own functions, which the closures call. The slices were renamed one by one; of the
// names they gave one function, only WriteOptionalStatement still forwards (to WriteBlockBody).
public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>How an identifier enters the per-object indexes.</summary>
    public enum IdentifierIndexing { Declaration }

    /// <summary>An edge from src to each child node (whatever its kind; kind names what the caller
    /// expects), each followed by a Flow edge when flow is Write and the Flow option is on.</summary>
    internal static void WriteChildEdges(ICodeGraphWriter w, GraphDetailingOptions o, int src, N nodes, SyntaxKind kind, EdgeLabel label, FlowOptions flow)
    {
        foreach (var n in nodes)
        {
            w.StartWriteEdge(src, label, n.Id);
            w.StopWriteEdge();
            if (flow.IsWrite && o.Flow)
            {
                w.StartWriteEdge(src, EdgeLabel.Flow, n.Id);
                w.StopWriteEdge();
            }
        }
    }

    private static readonly GraphDetailingOptions NoFlow = new(false, false, false);

    /// <summary>An edge from src to each child node, never a Flow edge.</summary>
    internal static void WriteChildEdgesNoFlow(ICodeGraphWriter w, int src, N nodes, SyntaxKind kind, EdgeLabel label) => WriteChildEdges(w, NoFlow, src, nodes, kind, label, FlowOptions.Skip);

    /// <summary>A Property edge from src to each property node.</summary>
    internal static void WritePropertyEdges(ICodeGraphWriter w, int src, N propertyNodes) => WriteChildEdgesNoFlow(w, src, propertyNodes, SyntaxKind.Property, EdgeLabel.Property);

    /// <summary>Registers the node a declaration wrote, under the start of its name: the
    /// declarations by position, and the identifiers by position.</summary>
    internal static void IndexDeclaration(Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Identifier id, int node, IdentifierIndexing indexing)
    {
        declarationIndex[id.Position.StartIndex] = node;
        IndexIdentifierUse(identifierIndex, id, node);
    }

    /// <summary>Registers the node written for an identifier where it is used.</summary>
    internal static void IndexIdentifierUse(Dictionary<int, int> identifierIndex, Identifier id, int node) => identifierIndex[id.Position.StartIndex] = node;

    /// <summary>Adds a node to the flow expressions of an identifier (latest first).</summary>
    internal static void AddFlowExpression(Dictionary<int, FSharpList<int>> flowExpressionIndex, Identifier id, int node) =>
        flowExpressionIndex[id.Position.StartIndex] = FSharpList<int>.Cons(node,
            flowExpressionIndex.TryGetValue(id.Position.StartIndex, out var l) ? l : FSharpList<int>.Empty);

    internal static void AddFlowExpressions(Dictionary<int, FSharpList<int>> flowExpressionIndex, Identifier id, N nodes)
    {
        foreach (var n in nodes) AddFlowExpression(flowExpressionIndex, id, n.Id);
    }

    /// <summary>Calls back with the symbol an object reference names, when the workspace has it. A
    /// query data item or an xmlport instance names a table.</summary>
    internal static void ResolveObjectReference(int currentObject, BuildContext context, ObjectReference reference, FSharpFunc<int, Unit> onSymbol)
    {
        var type = reference.Type is ObjectType.DataItem or ObjectType.Instance ? ObjectType.Table : reference.Type;
        var found = reference.Reference switch
        {
            Reference.NameReference n when context.SymbolsByName.TryGetValue(type, out var names)
                && names.TryGetValue(n.Item.Identifiers[^1].Name, out var s) => s,
            Reference.IdReference i when context.SymbolsById.TryGetValue(new TypeId(type, i.Item), out var s) => s,
            _ => (int?)null,
        };
        if (found is int symbol) onSymbol.Invoke(symbol);
    }

    /// <summary>The graph node of the object being translated: its symbol's node, or a new one.</summary>
    internal static int ObjectNode(ICodeGraphWriter w, BuildContext context, AlObject alObject, int currentObject) =>
        context.SymbolNodes.TryGetValue(currentObject, out var node) ? node
            : CodeGraphWriterExtensions.Node(w, NodeLabel.Object, alObject.Name, alObject.Id?.Value.ToString(), Extensions.AlObjectType(alObject).ToString());

    private static void ForEach(IReadOnlyDictionary<int, ImmutableArray<int>> symbols, int currentObject, FSharpFunc<int, Unit> k)
    {
        if (symbols.TryGetValue(currentObject, out var l)) foreach (var s in l) k.Invoke(s);
    }

    /// <summary>Calls back with each object the current one extends or customizes.</summary>
    internal static void ForEachBaseObject(int currentObject, BuildContext context, FSharpFunc<int, Unit> k) => ForEach(context.BaseObjects, currentObject, k);

    /// <summary>Calls back with each interface the current object implements.</summary>
    internal static void ForEachInterface(int currentObject, BuildContext context, FSharpFunc<int, Unit> k) => ForEach(context.Interfaces, currentObject, k);

    /// <summary>The Statement edges from a block, a branch or a body to its statements, and a Flow
    /// edge to the first one (the statements flow on from one to the next).</summary>
    internal static void WriteBlockBody(ICodeGraphWriter w, GraphDetailingOptions o, Folded<Statement, N> statements, int node)
    {
        WriteChildEdgesNoFlow(w, node, statements.Result, SyntaxKind.Statement, EdgeLabel.Statement);
        if (o.Flow) WriteChildEdgesNoFlow(w, node, statements.Result.Take(1).ToImmutableList(), SyntaxKind.Statement, EdgeLabel.Flow);
    }

    internal static void WriteOptionalStatement(ICodeGraphWriter w, GraphDetailingOptions o, Folded<Statement, N> statement, int node) => WriteBlockBody(w, o, statement, node);

    /// <summary>Control flows on from a statement to the next one, unless it leaves the block.</summary>
    internal static void WriteStatementFlowDetails(ICodeGraphWriter w, GraphDetailingOptions o, Statement previous, int from, int to)
    {
        if (!o.Flow || previous is Statement.Exit or Statement.ExitWith or Statement.Break) return;
        w.StartWriteEdge(from, EdgeLabel.Flow, to);
        w.StopWriteEdge();
    }

    /// <summary>The edges from a procedure or trigger to its body: Variable edges to its local
    /// variables, and its statements as a block's.</summary>
    internal static void WriteBodyEdges(ICodeGraphWriter w, GraphDetailingOptions o, Folded<Body, N> body, int node)
    {
        WriteChildEdgesNoFlow(w, node, body.Result.RemoveAll(n => n.Kind != SyntaxKind.Variable), SyntaxKind.Variable, EdgeLabel.Variable);
        WriteBlockBody(w, o, new(body.Source.Item2, body.Result.RemoveAll(n => n.Kind == SyntaxKind.Variable)), node);
    }

    /// <summary>The Value nodes of an option list property, one per named value.</summary>
    internal static void WriteIdentifierValues(ICodeGraphWriter w, int node, FSharpList<FSharpOption<Identifier>> values)
    {
        foreach (var v in values)
        {
            if (v == null) continue;
            var value = CodeGraphWriterExtensions.Named(w, NodeLabel.OptionValue, v.Value);
            w.StartWriteEdge(node, EdgeLabel.Value, value);
            w.StopWriteEdge();
        }
    }

    /// <summary>The Type node of a type by name; an object type gets a Reference edge to the
    /// object when the workspace has it.</summary>
    internal static N WriteTypeNode(ICodeGraphWriter w, int currentObject, BuildContext context, TypeDefinition type, Unit unitVar)
    {
        var (name, reference) = type switch
        {
            TypeDefinition.Simple s => (s.Item1.Name, null),
            TypeDefinition.Object o => (o.Item1.Type.ToString(), o.Item1),
            _ => (type.GetType().Name, null),
        };
        var node = CodeGraphWriterExtensions.Node(w, NodeLabel.Type, name,
            reference == null ? null : ReferenceExtensions.TryName(reference.Reference) is { IsSome: true } n ? n.Value : null);
        if (reference != null)
            ResolveObjectReference(currentObject, context, reference, FuncConvert.FromAction<int>(s => CodeGraphWriterExtensions.WriteSymbolEdge(w, node, EdgeLabel.Reference, s, context.SymbolNodes)));
        return N.Empty.Add(new SyntaxNode(node, SyntaxKind.Type));
    }
}
