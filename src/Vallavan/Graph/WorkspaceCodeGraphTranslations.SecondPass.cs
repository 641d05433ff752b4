using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Graph;

// The second pass, once every object has its nodes: the edges that cross objects or need the
// declarations in scope (table relations to their tables, calls to the called procedures, and the
// named access edges of controls).
public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>The procedures and triggers of an object with the names in scope in each (the
    /// object's variables, then the member's parameters and locals, later ones shadowing).</summary>
    private static IEnumerable<(object Body, Dictionary<string, SemanticAnalysis.DeclarationReference> Scope)> CodeScopes(AlObject alObject)
    {
        var globals = Globals(alObject);
        foreach (var member in Nodes(alObject).Where(n => n is ProcedureDeclaration.Procedure or Property.TriggerProperty))
        {
            var scope = new Dictionary<string, SemanticAnalysis.DeclarationReference>(globals, StringComparer.OrdinalIgnoreCase);
            var (parameters, body) = member switch
            {
                ProcedureDeclaration.Procedure p => (p.Item4, p.Item6),
                Property.TriggerProperty t => (t.Item3, t.Item5),
                _ => throw new ArgumentOutOfRangeException(nameof(member)),
            };
            foreach (var p in Nodes(parameters).OfType<ParameterDeclaration.Parameter>())
                scope[p.Item2.Name] = new SemanticAnalysis.DeclarationReference.ParameterDeclarationReference(new TypedIdentifier(p.Item2, p.Item3), p.Item1);
            foreach (var v in Nodes(body.Item1).OfType<VariableDeclaration.Variable>())
                scope[v.Item2.Name] = new SemanticAnalysis.DeclarationReference.VariableDeclarationReference(new TypedIdentifier(v.Item2, v.Item3), VariableScope.Local);
            yield return (body.Item2, scope);
        }
    }

    /// <summary>The variables an object declares, by name.</summary>
    private static Dictionary<string, SemanticAnalysis.DeclarationReference> Globals(AlObject alObject)
    {
        var globals = new Dictionary<string, SemanticAnalysis.DeclarationReference>(StringComparer.OrdinalIgnoreCase);
        foreach (var v in Nodes(alObject).OfType<VariableDeclarations>().SelectMany(d => Nodes(d).OfType<VariableDeclaration.Variable>()))
            globals[v.Item2.Name] = new SemanticAnalysis.DeclarationReference.VariableDeclarationReference(new TypedIdentifier(v.Item2, v.Item3), VariableScope.Global);
        return globals;
    }

    /// <summary>The syntax nodes under a node (itself first), depth first; a procedure or trigger
    /// is not entered from outside, so the object's own parts come without the members' code.</summary>
    private static IEnumerable<object> Nodes(object node, bool root = true)
    {
        if (node == null || node is string || node.GetType().IsPrimitive || node.GetType().IsEnum) yield break;
        yield return node;
        if (!root && node is ProcedureDeclaration.Procedure or Property.TriggerProperty) yield break;
        var children = node switch
        {
            IEnumerable e and not ImmutableArray<Position> => e.Cast<object>(),
            ITuple t => Enumerable.Range(0, t.Length).Select(i => t[i]),
            _ when node.GetType().Namespace == typeof(AlObject).Namespace && node is not Position =>
                node.GetType().GetProperties().Where(p => p.DeclaringType == node.GetType() && p.GetIndexParameters().Length == 0).Select(p => p.GetValue(node)),
            _ when node.GetType().IsGenericType && node.GetType().GetGenericTypeDefinition() == typeof(FSharpOption<>) => [node.GetType().GetProperty("Value").GetValue(node)],
            _ => [],
        };
        foreach (var c in children.ToList())
            foreach (var n in Nodes(c, false)) yield return n;
    }

    internal static IEnumerable<object> Nodes(object node) => Nodes(node, true);

    /// <summary>The object a declared name's type names, if it names one.</summary>
    private static ObjectReference TypeObject(SemanticAnalysis.DeclarationReference d) => d switch
    {
        SemanticAnalysis.DeclarationReference.VariableDeclarationReference { Item1.Type: TypeDefinition.Object o } => o.Item1,
        SemanticAnalysis.DeclarationReference.ParameterDeclarationReference { Item1.Type: TypeDefinition.Object o } => o.Item1,
        _ => null,
    };

    /// <summary>The nodes of the procedures an object declares, by name (the first of a name).</summary>
    internal static Dictionary<string, int> ProcedureNodes(AlObject alObject, ObjectTranslation translation)
    {
        var procedures = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in Nodes(alObject).OfType<ProcedureDeclaration.Procedure>())
            if (translation.Declarations.TryGetValue(p.Item3.Position.StartIndex, out var node)) procedures.TryAdd(p.Item3.Name, node);
        return procedures;
    }

    /// <summary>
    /// The second pass over one object: a Table edge from each field with a table relation to the
    /// related table; a Reference edge from each call to the called procedure, in the object itself
    /// or, through a variable of an object type, in another object (the procedures by object and name
    /// are the context's ObjectIdentifiers); and the named access edges of
    /// the page field controls.
    /// </summary>
    internal static void writeReferenceEdges(ICodeGraphWriter w, GraphDetailingOptions o, BuildContext context, WorkspaceSymbolIndex symbolIndex, IReadOnlyDictionary<int, ObjectTranslation> translations, int currentObject)
    {
        var alObject = symbolIndex.GetObject(currentObject);
        var own = translations[currentObject];
        foreach (var (fieldStart, relations) in own.TableRelations)
        {
            if (!own.Declarations.TryGetValue(fieldStart, out var field)) continue;
            foreach (var relation in relations)
            {
                var table = relation.Target.Identifiers.Reverse().Select(id => context.SymbolsByName.TryGetValue(ObjectType.Table, out var tables) && tables.TryGetValue(id.Name, out var s) ? s : (int?)null)
                    .FirstOrDefault(s => s != null);
                if (table is int symbol) CodeGraphWriterExtensions.WriteSymbolEdge(w, field, EdgeLabel.Table, symbol, context.SymbolNodes);
            }
        }
        foreach (var (body, scope) in CodeScopes(alObject))
        {
            var calls = Nodes(body).OfType<Expression>().SelectMany(e => e switch
            {
                Expression.Binary { Item2: BinaryOperator.Member, Item1: Expression.IdentifierReference r, Item3: Expression.Invocation i } => [(r.Item, i.Item1)],
                Expression.Invocation i => [(null, i.Item1)],
                _ => Array.Empty<(Identifier, Identifier)>(),
            }).DistinctBy(c => c.Item2.Position.StartIndex).ToList();
            foreach (var (receiver, name) in calls)
            {
                if (!own.Identifiers.TryGetValue(name.Position.StartIndex, out var call)) continue;
                var targets = new List<int>();
                if (receiver == null) targets.Add(currentObject);
                else if (scope.TryGetValue(receiver.Name, out var declared) && TypeObject(declared) is { } reference)
                    ResolveObjectReference(currentObject, context, reference, FuncConvert.FromAction<int>(targets.Add));
                foreach (var t in targets)
                    if (context.ObjectIdentifiers.TryGetValue(t, out var procedures) && procedures.TryGetValue(name.Name, out var procedure))
                    {
                        w.StartWriteEdge(call, EdgeLabel.Reference, procedure);
                        w.StopWriteEdge();
                    }
            }
        }
        var declarationIndex = translations.ToDictionary(t => t.Key, t => (IReadOnlyDictionary<int, int>)t.Value.Declarations);
        var tableRelationIndex = translations.ToDictionary(t => t.Key, t => (IReadOnlyDictionary<int, FSharpList<TableRelation>>)t.Value.TableRelations);
        var globals = Globals(alObject);
        var path = SemanticAnalysis.NodePath.NewObjectStep(new SemanticAnalysis.Step<AlObject>(alObject, null));
        foreach (var control in Nodes(alObject).OfType<ConcretePageControl.Field>())
        {
            var resolutions = new Dictionary<int, SemanticAnalysis.DeclarationReference>();
            if (Extensions.TryReceiverName(control.Item2) is { } receiver && globals.TryGetValue(receiver.Value.Name, out var declared))
                resolutions[receiver.Value.Position.StartIndex] = declared;
            WriteNamedAccessEdges(tableRelationIndex, symbolIndex, w, new DispatchIndex(), o, declarationIndex, currentObject, resolutions, path, control.Item1, new Folded<Expression, Unit>(control.Item2, null), null);
        }
    }
}
