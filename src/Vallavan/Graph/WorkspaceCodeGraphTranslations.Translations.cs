/*
 * Turns the folded results of field accesses, field groups and query elements into graph nodes and
 * edges through ICodeGraphWriter. Each closure gets the traversal steps plus Folded accumulators
 * whose Result lists hold SyntaxNodes already written for child elements. The writing closures
 * create a node for the current element, link it to those children and properties, and return a
 * one-element list with the new node id and kind, or the empty list when they write nothing.
 * Concatenation closures join sibling results in order, and selector closures pass a child result
 * through unchanged. Field-group declaration and modification are split into a builder that
 * captures the element parts and a returned closure that writes only once positions are applied.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using S = Vallavan.Syntax;


namespace Vallavan.Graph;

#pragma warning disable CS1591

#pragma warning disable
public static partial class WorkspaceCodeGraphTranslations
{
/// <summary>
/// Translates a field modification into one FieldModification node, whose id is written for the
/// field access source. The Field edge is written only when detailingOptions.Detail is true, while the
/// property children are always attached.
/// </summary>
internal sealed class FieldAccessTranslation : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Identifier, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Property, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
  /// <summary>
  /// Writer that receives every node and edge this closure emits; it is captured once at
  /// construction and shared by all calls.
  /// </summary>
  public ICodeGraphWriter graphWriter;
  /// <summary>
  /// Its Detail flag decides only whether the Field edge is written; the FieldModification node and
  /// its property edges do not depend on it.
  /// </summary>
  public GraphDetailingOptions detailingOptions;

  internal FieldAccessTranslation(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
    this.graphWriter = graphWriter;
    this.detailingOptions = detailingOptions;
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.Identifier, ImmutableList<SyntaxNode>> fieldacc, Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc, ImmutableArray<Position> positions) {
    // The node is written first because its returned id is the source of every edge written below.
    var subject = CodeGraphWriterExtensions.WriteFieldModification(graphWriter, (fieldacc).Source);
    var subject_1 = detailingOptions.Detail;
    SyntaxNode subject_2;
    int fieldEdgeTarget;


    switch (subject_1){
      case true: ;
        // When Detail is true, the identifier's result must hold exactly one node, since that
        // node's id becomes the Field edge target.
        subject_2 = ResultCollection.exactlyOne<SyntaxNode>((fieldacc).Result);
        fieldEdgeTarget = subject_2.Id;
        // Each edge is bracketed by StartWriteEdge and StopWriteEdge; the edge runs from the new
        // modification node to the field identifier's node.
        graphWriter.StartWriteEdge(subject, EdgeLabel.Field, fieldEdgeTarget);
        graphWriter.StopWriteEdge();
        break;
      default: ;
        break;
    }
    // Property edges are attached outside the switch, so they are written for both values of
    // Detail.
    WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, subject, (pacc).Result);
    // The single returned node carries kind FieldModification, which lets the enclosing
    // translation link it as one child.
    return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(subject, SyntaxKind.FieldModification));
  }
}
/// <summary>
/// Returns the field's already-built result unchanged; steps and positions are ignored, so one
/// stateless Shared instance serves every call.
/// </summary>
internal sealed class FieldResultSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Field, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
  internal static readonly FieldResultSelector Shared = new FieldResultSelector();

  internal FieldResultSelector() {
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.Field, ImmutableList<SyntaxNode>> facc, ImmutableArray<Position> positions) {
    return (facc).Result;
  }
}
/// <summary>
/// Yields ResultCollection.empty for any steps, giving a starting value of no nodes; it holds no
/// state, so the Shared instance is reused.
/// </summary>
internal sealed class EmptyStepNodesFunction : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>> {
  internal static readonly EmptyStepNodesFunction Shared = new EmptyStepNodesFunction();

  internal EmptyStepNodesFunction() {
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
    return ResultCollection.empty;
  }
}
/// <summary>
/// Joins the results of two adjacent field groups so sibling groups end up in one flat list.
/// </summary>
internal sealed class FieldGroupConcatenation : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<FieldGroup, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<FieldGroup, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
  internal static readonly FieldGroupConcatenation Shared = new FieldGroupConcatenation();

  internal FieldGroupConcatenation() {
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.FieldGroup, ImmutableList<SyntaxNode>> fg1acc, Vallavan.Folder.Folded<S.FieldGroup, ImmutableList<SyntaxNode>> fg2acc) {
    var fieldGroupTarget1 = (fg1acc).Result;
    var fieldGroupTarget2 = (fg2acc).Result;
    // AddRange returns a new list with the first group's nodes before the second's, leaving both
    // inputs unchanged; for example [a] and [b, c] give [a, b, c].
    return fieldGroupTarget1.AddRange(fieldGroupTarget2);
  }
}
/// <summary>
/// Writes nothing itself: it captures the declaration's parts and returns a FieldGroupDeclaration,
/// so writing waits until positions are applied to that closure.
/// </summary>
internal sealed class FieldGroupDeclarationBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, FSharpOption<int>, Identifier, Vallavan.Folder.Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Property, ImmutableList<SyntaxNode>>, Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>> {
  public ICodeGraphWriter graphWriter;
  public GraphDetailingOptions detailingOptions;
  /// <summary>
  /// Shared with IndexDeclaration so a declared field group can be looked up by its identifier
  /// later; both dictionaries are passed through unchanged to the returned closure.
  /// </summary>
  public Dictionary<int, int> declarationIndex;
  public Dictionary<int, int> identifierIndex;

  internal FieldGroupDeclarationBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
    this.graphWriter = graphWriter;
    this.detailingOptions = detailingOptions;
    this.declarationIndex = declarationIndex;
    this.identifierIndex = identifierIndex;
  }

  /// <summary>
  /// no is an optional number passed to WriteFieldGroup along with id; this builder passes itself
  /// as parentClosure.
  /// </summary>
  public sealed override Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, FSharpOption<int> no, S.Identifier id, Vallavan.Folder.Folded<FSharpList<S.Identifier>, ImmutableList<SyntaxNode>> fieldsacc, Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc) {
    return new FieldGroupDeclaration(graphWriter, detailingOptions, declarationIndex, identifierIndex, this, steps, no, id, fieldsacc, pacc);
  }
}
  
/// <summary>
/// Writes the field-group declaration once positions are supplied. When detailingOptions.Detail is
/// false, it writes nothing, records no declaration and returns an empty result, so that identifier
/// lookup won't find this group.
/// </summary>
internal sealed class FieldGroupDeclaration : Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
  public ICodeGraphWriter graphWriter;
  public GraphDetailingOptions detailingOptions;
  public Dictionary<int, int> declarationIndex;
  public Dictionary<int, int> identifierIndex;
  public FieldGroupDeclarationBuilder parentClosure;
  /// <summary>
  /// The arguments of the builder call are kept here so the deferred Invoke can use them once
  /// positions arrive.
  /// </summary>
  public FSharpList<SyntaxTranslation.Step> steps;
  public FSharpOption<int> no;
  public S.Identifier id;
  public Vallavan.Folder.Folded<FSharpList<S.Identifier>, ImmutableList<SyntaxNode>> fieldsacc;
  public Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc;

  internal FieldGroupDeclaration(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, FieldGroupDeclarationBuilder parentClosure, FSharpList<SyntaxTranslation.Step> steps, FSharpOption<int> no, S.Identifier id, Vallavan.Folder.Folded<FSharpList<S.Identifier>, ImmutableList<SyntaxNode>> fieldsacc, Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc) {
    this.graphWriter = graphWriter;
    this.detailingOptions = detailingOptions;
    this.declarationIndex = declarationIndex;
    this.identifierIndex = identifierIndex;
    this.parentClosure = parentClosure;
    this.steps = steps;
    this.no = no;
    this.id = id;
    this.fieldsacc = fieldsacc;
    this.pacc = pacc;
  }

  /// <summary>
  /// Reads Detail only at this point, so the options in force when positions are applied decide the
  /// outcome, not those in force when the builder ran.
  /// </summary>
  public sealed override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> positions) {
    var subject = detailingOptions.Detail;
    if (subject == true){
      var declarableEdgeTarget = CodeGraphWriterExtensions.WriteFieldGroup(graphWriter, id, no);
      // The declaration must be recorded right after the node is created, before the children are
      // linked, so that identifierIndex maps id to the node id returned by WriteFieldGroup.
      WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, declarableEdgeTarget, IdentifierIndexing.Declaration);
      // Each field identifier's node is linked by a Field edge, with FlowOptions.Skip passed so no
      // flow is recorded for these links.
      WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, declarableEdgeTarget, fieldsacc.Result, SyntaxKind.Expression, EdgeLabel.Field, FlowOptions.Skip);
      WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, declarableEdgeTarget, pacc.Result);
      // Returns one node of kind FieldGroup so the parent can link the group as a single child.
      return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(declarableEdgeTarget, SyntaxKind.FieldGroup));
    }
    else{
      // Returns the shared empty collection instead of a new list, so no node reaches the parent.
      return ResultCollection.empty;
    }
  }
}
/// <summary>
/// Like the declaration builder, this only captures aidacc, the modification value, fieldsacc and
/// pacc, and returns a FieldGroupAppend that writes later.
/// </summary>
internal sealed class FieldGroupModificationBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Identifier, ImmutableList<SyntaxNode>>, FieldGroupModification, Vallavan.Folder.Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Property, ImmutableList<SyntaxNode>>, Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>> {
  public ICodeGraphWriter graphWriter;
  public GraphDetailingOptions detailingOptions;

  internal FieldGroupModificationBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) {
    this.graphWriter = graphWriter;
    this.detailingOptions = detailingOptions;
  }

  public sealed override Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.Identifier, ImmutableList<SyntaxNode>> aidacc, S.FieldGroupModification fieldGroupModification, Vallavan.Folder.Folded<FSharpList<S.Identifier>, ImmutableList<SyntaxNode>> fieldsacc, Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc) {
    // The builder passes itself as parentClosure and forwards its writer and options unchanged.
    return new FieldGroupAppend(graphWriter, detailingOptions, this, steps, aidacc, fieldGroupModification, fieldsacc, pacc);
  }
}
  
/// <summary>
/// Writes a FieldGroupModification node with Type "addLast" and a Modifies edge to the targeted
/// group. The value "addLast" is always written, whatever fieldGroupModification holds. When detailingOptions.Detail is
/// false, nothing is written and the result is empty.
/// </summary>
internal sealed class FieldGroupAppend : Microsoft.FSharp.Core.FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
  public ICodeGraphWriter graphWriter;
  public GraphDetailingOptions detailingOptions;
  public FieldGroupModificationBuilder parentClosure;
  public FSharpList<SyntaxTranslation.Step> steps;
  public Vallavan.Folder.Folded<S.Identifier, ImmutableList<SyntaxNode>> aidacc;
  /// <summary>
  /// Kept for the deferred call; Invoke writes the Type property from a fixed string, not from this
  /// value.
  /// </summary>
  public S.FieldGroupModification fieldGroupModification;
  public Vallavan.Folder.Folded<FSharpList<S.Identifier>, ImmutableList<SyntaxNode>> fieldsacc;
  public Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc;

  internal FieldGroupAppend(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, FieldGroupModificationBuilder parentClosure, FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.Identifier, ImmutableList<SyntaxNode>> aidacc, S.FieldGroupModification fieldGroupModification, Vallavan.Folder.Folded<FSharpList<S.Identifier>, ImmutableList<SyntaxNode>> fieldsacc, Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc) {
    this.graphWriter = graphWriter;
    this.detailingOptions = detailingOptions;
    this.parentClosure = parentClosure;
    this.steps = steps;
    this.aidacc = aidacc;
    this.fieldGroupModification = fieldGroupModification;
    this.fieldsacc = fieldsacc;
    this.pacc = pacc;
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> positions) {
    var subject = detailingOptions.Detail;
    if (subject == true){
      // The identifier of the group being modified must have produced exactly one node; its id is
      // the Modifies edge target.
      var aid = ResultCollection.exactlyOne<SyntaxNode>((aidacc).Result);
      var edgeTarget = aid.Id;
      // Properties must be written between StartWriteNode and StopWriteNode; StopWriteNode closes
      // the node and returns its id.
      graphWriter.StartWriteNode(NodeLabel.FieldGroupModification);
      graphWriter.WriteProperty(NodePropertyName.Type, "addLast");
      var subject_1 = graphWriter.StopWriteNode();
      // The Modifies edge goes from the new modification node to the existing group node, so the
      // group itself is not rewritten.
      graphWriter.StartWriteEdge(subject_1, EdgeLabel.Modifies, edgeTarget);
      graphWriter.StopWriteEdge();
      // The appended fields are linked with Field edges and FlowOptions.Skip, the same way a
      // declaration links its own fields.
      WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, subject_1, (fieldsacc).Result, SyntaxKind.Expression, EdgeLabel.Field, FlowOptions.Skip);
      WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, subject_1, (pacc).Result);
      // The kind FieldGroupModification lets the parent tell this node apart from a FieldGroup
      // declaration.
      return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(subject_1, SyntaxKind.FieldGroupModification));
    }
    else{
      return ResultCollection.empty;
    }
  }
}
/// <summary>
/// Passes a field group's built result straight through, ignoring steps and positions; the Shared
/// instance is stateless.
/// </summary>
internal sealed class FieldGroupResultSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<FieldGroup, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
  internal static readonly FieldGroupResultSelector Shared = new FieldGroupResultSelector();

  internal FieldGroupResultSelector() {
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.FieldGroup, ImmutableList<SyntaxNode>> fgacc, ImmutableArray<Position> positions) {
    return (fgacc).Result;
  }
}
/// <summary>
/// Wraps a sequence of query elements under one QueryElements node that has no properties of its
/// own.
/// </summary>
internal sealed class QueryElementsTranslation : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<QueryElement, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
  public ICodeGraphWriter graphWriter;

  internal QueryElementsTranslation(ICodeGraphWriter graphWriter) {
    this.graphWriter = graphWriter;
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.QueryElement, ImmutableList<SyntaxNode>> eacc, ImmutableArray<Position> positions) {
    graphWriter.StartWriteNode(NodeLabel.QueryElements);
    // The container node is closed before any child edge is written, so it exists even when
    // eacc.Result is empty.
    var elementsEdgeSource = graphWriter.StopWriteNode();
    // Each element node is linked by an Element edge with no flow information, in the order the
    // elements appear in the result list.
    WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, elementsEdgeSource, (eacc).Result, SyntaxKind.QueryElement, EdgeLabel.Element);
    return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(elementsEdgeSource, SyntaxKind.QueryElements));
  }
}
/// <summary>
/// Same behaviour as EmptyStepNodesFunction: any steps map to ResultCollection.empty, and the
/// Shared instance is reused.
/// </summary>
internal sealed class EmptyStepNodesList : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>> {
  internal static readonly EmptyStepNodesList Shared = new EmptyStepNodesList();

  internal EmptyStepNodesList() {
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
    return ResultCollection.empty;
  }
}
/// <summary>
/// Joins two adjacent query-element results so a sequence of elements folds into one list for
/// QueryElementsTranslation.
/// </summary>
internal sealed class QueryElementConcatenation : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<QueryElement, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<QueryElement, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
  internal static readonly QueryElementConcatenation Shared = new QueryElementConcatenation();

  internal QueryElementConcatenation() {
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.QueryElement, ImmutableList<SyntaxNode>> e1acc, Vallavan.Folder.Folded<S.QueryElement, ImmutableList<SyntaxNode>> e2acc) {
    var seqTarget1 = (e1acc).Result;
    var seqTarget2 = (e2acc).Result;
    // The first element's nodes stay before the second's, so edge order follows source order; the
    // inputs are not changed.
    return seqTarget1.AddRange(seqTarget2);
  }
}
/// <summary>
/// Passes an abstract query element's result through unchanged, ignoring steps and positions.
/// </summary>
internal sealed class AbstractQueryElementResultSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<S.AbstractQueryElement, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>> {
  internal static readonly AbstractQueryElementResultSelector Shared = new AbstractQueryElementResultSelector();

  internal AbstractQueryElementResultSelector() {
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<S.AbstractQueryElement, ImmutableList<SyntaxNode>> aqeacc, ImmutableArray<Position> positions) {
    return (aqeacc).Result;
  }
}
/// <summary>
/// Callback that writes a Table edge from one data item to a resolved table symbol. It is invoked
/// with that symbol id, and context.SymbolNodes is passed along with the edge.
/// </summary>
internal sealed class TableEdgeWriter3 : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> {
  public ICodeGraphWriter graphWriter;
  public BuildContext context;
  /// <summary>
  /// Id of the data item node written before this callback was created; it is the source of the
  /// Table edge.
  /// </summary>
  public int dataItemId;

  internal TableEdgeWriter3(ICodeGraphWriter graphWriter, BuildContext context, int dataItemId) {
    this.graphWriter = graphWriter;
    this.context = context;
    this.dataItemId = dataItemId;
  }

  public sealed override Microsoft.FSharp.Core.Unit Invoke(int tsym) {
    CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, dataItemId, EdgeLabel.Table, tsym, context.SymbolNodes);
    // F# unit is represented as null in compiled code, so returning null gives the unit value the
    // callback signature requires.
    return null;
  }
}
/// <summary>
/// Translates a query data item at once, without a positions stage: it writes the item node,
/// records its declaration, resolves its table and links child elements and properties.
/// </summary>
internal sealed class QueryElementDeclaration : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, ObjectReference, Vallavan.Folder.Folded<QueryElement, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
  /// <summary>
  /// Passed to ResolveObjectReference with the context when the table reference of each data item
  /// is resolved.
  /// </summary>
  public int currentObject;
  public ICodeGraphWriter graphWriter;
  public BuildContext context;
  public Dictionary<int, int> declarationIndex;
  public Dictionary<int, int> identifierIndex;

  internal QueryElementDeclaration(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
    this.currentObject = currentObject;
    this.graphWriter = graphWriter;
    this.context = context;
    this.declarationIndex = declarationIndex;
    this.identifierIndex = identifierIndex;
  }

  public sealed override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Vallavan.Syntax.ObjectReference tref, Vallavan.Folder.Folded<S.QueryElement, ImmutableList<SyntaxNode>> qeacc, Vallavan.Folder.Folded<S.Property, ImmutableList<SyntaxNode>> pacc) {
    // The data item node is written first so its id can serve as the declaration target, the Table
    // edge source and the parent of the child edges.
    var dataItemId = CodeGraphWriterExtensions.WriteQueryDataItem(graphWriter, id);
    WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, dataItemId, IdentifierIndexing.Declaration);
    // The table reference is re-tagged as ObjectType.DataItem before ResolveObjectReference resolves it. When a
    // symbol is found, TableEdgeWriter3 writes the Table edge from this data item.
    WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, new ObjectReference(ObjectType.DataItem, (tref).Reference), new TableEdgeWriter3(graphWriter, context, dataItemId));
    // Nested query elements become Element children of this data item, written without flow in
    // result order.
    WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, dataItemId, (qeacc).Result, SyntaxKind.QueryElement, EdgeLabel.Element);
    WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, dataItemId, (pacc).Result);
    // Returns one node of kind QueryElement, matching what QueryElementsTranslation expects when
    // it links elements.
    return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(dataItemId, SyntaxKind.QueryElement));
  }
}
internal sealed partial class FieldDeclarationWithOptionBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Vallavan.Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
  public ICodeGraphWriter graphWriter;
  public GraphDetailingOptions detailingOptions;
  public Dictionary<int, int> declarationIndex;
  public Dictionary<int, int> identifierIndex;
  /// <summary>
  /// Unlike the two single-int indexes, this one maps an int key to a list of ints, so one key can
  /// hold several entries.
  /// </summary>
  public Dictionary<int, FSharpList<int>> flowExpressionIndex;

  internal FieldDeclarationWithOptionBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Dictionary<int, FSharpList<int>> flowExpressionIndex) {
    this.graphWriter = graphWriter;
    this.detailingOptions = detailingOptions;
    this.declarationIndex = declarationIndex;
    this.identifierIndex = identifierIndex;
    this.flowExpressionIndex = flowExpressionIndex;
  }
}
  
}
