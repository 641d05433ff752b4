/*
 * Writes a graph edge for a named access expression. When the expression's source yields a
 * receiver name, it forwards the index, writer, dispatch, detailing and resolution context to the
 * receiver reference edge writer.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Folder;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>
    /// Only the folded expression's Source is inspected. When TryReceiverName returns null, no edge
    /// is written and the method ends without effect.
    /// </summary>
    internal static void WriteNamedAccessEdges(System.Collections.Generic.IReadOnlyDictionary<int, System.Collections.Generic.IReadOnlyDictionary<int, FSharpList<Vallavan.Syntax.TableRelation>>> tableRelationIndex, Vallavan.Index.WorkspaceSymbolIndex symbolIndex, Vallavan.Graph.ICodeGraphWriter graphWriter, Vallavan.Graph.DispatchIndex dispatchIndex, Vallavan.Graph.GraphDetailingOptions detailingOptions, System.Collections.Generic.IReadOnlyDictionary<int, System.Collections.Generic.IReadOnlyDictionary<int, int>> declarationIndex, int currentObject, System.Collections.Generic.Dictionary<int, Vallavan.Semantics.SemanticAnalysis.DeclarationReference> resolutions, Vallavan.Semantics.SemanticAnalysis.NodePath ctx, Vallavan.Syntax.Identifier controlId, Vallavan.Folder.Folded<Vallavan.Syntax.Expression, Unit> eacc, Unit unitVar0)
    {
        { var scrutinee = Extensions.TryReceiverName(eacc.Source); if (scrutinee == null) {} else {
        // The found receiver name is passed on, with null as the final argument.
        WriteReceiverReferenceEdge(tableRelationIndex, symbolIndex, graphWriter, dispatchIndex, detailingOptions, declarationIndex, currentObject, resolutions, ctx, controlId, scrutinee, null);
        return;
        }}
    }
}
