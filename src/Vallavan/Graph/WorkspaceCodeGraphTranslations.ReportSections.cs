/*
 * Turns the folded report sections (data items, columns, layouts and labels) into nodes and edges
 * of the code graph through ICodeGraphWriter. Each class is an F# function object handed to a
 * fold. Builder classes write one node, register it in declarationIndex and identifierIndex, and
 * link it to the child results already folded below it. Merger classes concatenate the results of
 * two siblings, and the empty-result classes give the value for an empty list. Every builder
 * returns a one-element list holding the new node id and its SyntaxKind, which the parent fold
 * uses to write its own edges. ElementFolder and ExpressionFolder write nothing themselves: they
 * return a builder that writes only when it is applied to positions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>Folds a report data item (Declaration indexing).</summary>
    internal sealed partial class ElementFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, ObjectReference, Folded<ReportDataItemElement, ImmutableList<SyntaxNode>>, Folded<Property, ImmutableList<SyntaxNode>>, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>
    {
        /// <summary>
        /// Captures the state shared by every data item this folder handles; the builders it
        /// creates read the writer, context and both indexes back through their Owner field.
        /// </summary>
        internal ElementFolder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
        {
            this.currentObject = currentObject;
            this.graphWriter = graphWriter;
            this.context = context;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
        }

        /// <summary>
        /// Writes nothing: it packs the identifier, table reference and already-folded elements and
        /// properties into an ElementNodeBuilder, so graph writes happen only when the caller
        /// applies the returned function to positions.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, ObjectReference tref, Folded<ReportDataItemElement, ImmutableList<SyntaxNode>> eltacc, Folded<Property, ImmutableList<SyntaxNode>> pacc)
        {
            return new ElementNodeBuilder(currentObject, graphWriter, context, declarationIndex, identifierIndex, this, steps, id, tref, eltacc, pacc);
        }
    }

    /// <summary>Writes the node of a report data item, its elements and properties.</summary>
    [Serializable]
    internal sealed class ElementNodeBuilder : FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Copies of the owner's state; Invoke reads the writer, context and indexes through Owner
        /// and takes only steps, id, tref, eltacc and pacc from this object.
        /// </summary>
        public int currentObject;
        public ICodeGraphWriter graphWriter;
        public BuildContext context;
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;
        /// <summary>
        /// The folder that created this builder, and the source of the shared writer, context and
        /// indexes used in Invoke.
        /// </summary>
        public ElementFolder Owner;
        public FSharpList<SyntaxTranslation.Step> steps;
        public Vallavan.Syntax.Identifier id;
        public ObjectReference tref;
        public Folded<ReportDataItemElement, ImmutableList<SyntaxNode>> eltacc;
        public Folded<Property, ImmutableList<SyntaxNode>> pacc;

        internal ElementNodeBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, ElementFolder owner, FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, ObjectReference tref, Folded<ReportDataItemElement, ImmutableList<SyntaxNode>> eltacc, Folded<Property, ImmutableList<SyntaxNode>> pacc)
        {
            this.currentObject = currentObject;
            this.graphWriter = graphWriter;
            this.context = context;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
            Owner = owner;
            this.steps = steps;
            this.id = id;
            this.tref = tref;
            this.eltacc = eltacc;
            this.pacc = pacc;
        }

        /// <summary>
        /// Writes the data item node first, because its id is the source of the table link, the
        /// element edges and the property edges that follow.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> positions)
        {
            ElementFolder owner = Owner;
            // WriteDataItem gives the new node id that every later call uses. The table link below
            // builds a fresh ObjectReference with ObjectType.Table and reuses only tref.Reference,
            // so the link always targets a table, whatever type tref carried.
            int declId = CodeGraphWriterExtensions.WriteDataItem(owner.graphWriter, id);

            // Register with Declaration indexing
            IndexDeclaration(owner.declarationIndex, owner.identifierIndex, id, declId, IdentifierIndexing.Declaration);

            // Link to the referenced table
            ResolveObjectReference(owner.currentObject, owner.context, new ObjectReference(ObjectType.Table, tref.Reference), new TableEdgeWriter2(owner.graphWriter, owner.context, declId));

            // Element nodes:
            WriteChildEdgesNoFlow(owner.graphWriter, declId, eltacc.Result, SyntaxKind.ReportElement, EdgeLabel.Element);

            // Properties:
            WritePropertyEdges(owner.graphWriter, declId, pacc.Result);

            // The node is reported as SyntaxKind.ReportElement, the same kind
            // ExpressionNodeBuilder reports for a column, so a parent can handle data items and
            // columns alike.
            var reportElementShape = new SyntaxNode(declId, SyntaxKind.ReportElement);
            return ImmutableList<SyntaxNode>.Empty.Add(reportElementShape);
        }
    }

    /// <summary>Empty result for a list of data item elements.</summary>
    [Serializable]
    internal sealed class EmptyResultFunction7 : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
        internal EmptyResultFunction7()
        {
        }

        /// <summary>
        /// Ignores the steps and returns ResultCollection.empty, the fold's value when there are no
        /// data item elements to combine.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
        {
            return ResultCollection.empty;
        }

        /// <summary>
        /// The function holds no state, so one shared instance serves every fold.
        /// </summary>
        internal static readonly EmptyResultFunction7 Instance = new EmptyResultFunction7();
    }

    /// <summary>Merges two report column results.</summary>
    [Serializable]
    internal sealed class ColumnsMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ReportColumns, ImmutableList<SyntaxNode>>, Folded<ReportColumns, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        internal ColumnsMerger()
        {
        }

        /// <summary>
        /// Concatenates left then right without changing either input, since ImmutableList.AddRange
        /// returns a new list; for example, [A] merged with [B, C] gives [A, B, C], so the left
        /// sibling's nodes always come first.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ReportColumns, ImmutableList<SyntaxNode>> dsi1acc, Folded<ReportColumns, ImmutableList<SyntaxNode>> dsi2acc)
        {
            ImmutableList<SyntaxNode> additions = dsi1acc.Result;
            ImmutableList<SyntaxNode> computed = dsi2acc.Result;
            return additions.AddRange(computed);
        }

        /// <summary>
        /// Stateless, so a single shared instance is enough.
        /// </summary>
        internal static readonly ColumnsMerger Instance = new ColumnsMerger();
    }

    /// <summary>Folds a report column with an expression (Declaration indexing).</summary>
    [Serializable]
    internal sealed class ExpressionFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Property, ImmutableList<SyntaxNode>>, Position, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>
    {
        /// <summary>
        /// Shared by every column this folder handles. flowExpressionIndex maps an int key to a
        /// list of ints and is filled by AddFlowExpression with expression node ids.
        /// </summary>
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;
        public Dictionary<int, FSharpList<int>> flowExpressionIndex;

        internal ExpressionFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Dictionary<int, FSharpList<int>> flowExpressionIndex)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
            this.flowExpressionIndex = flowExpressionIndex;
        }

        /// <summary>
        /// Like ElementFolder, this only captures its arguments, including the column's own
        /// position, in an ExpressionNodeBuilder; the column node is written when that builder is
        /// applied to positions.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Folded<Expression, ImmutableList<SyntaxNode>> eacc, Folded<Property, ImmutableList<SyntaxNode>> pacc, Position position)
        {
            return new ExpressionNodeBuilder(graphWriter, detailingOptions, declarationIndex, identifierIndex, flowExpressionIndex, this, steps, id, eacc, pacc, position);
        }
    }

    /// <summary>Writes the node of a report column, its expression and properties.</summary>
    [Serializable]
    internal sealed class ExpressionNodeBuilder : FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;
        public Dictionary<int, FSharpList<int>> flowExpressionIndex;
        public ExpressionFolder Owner;
        public FSharpList<SyntaxTranslation.Step> steps;
        public Vallavan.Syntax.Identifier id;
        public Folded<Expression, ImmutableList<SyntaxNode>> eacc;
        public Folded<Property, ImmutableList<SyntaxNode>> pacc;
        public Position position;

        internal ExpressionNodeBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Dictionary<int, FSharpList<int>> flowExpressionIndex, ExpressionFolder owner, FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Folded<Expression, ImmutableList<SyntaxNode>> eacc, Folded<Property, ImmutableList<SyntaxNode>> pacc, Position position)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
            this.flowExpressionIndex = flowExpressionIndex;
            Owner = owner;
            this.steps = steps;
            this.id = id;
            this.eacc = eacc;
            this.pacc = pacc;
            this.position = position;
        }

        /// <summary>
        /// Writes the column node, indexes it, optionally links its expression, then writes its
        /// property edges. The column is indexed and gets its properties whether or not detail is
        /// on.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> positions)
        {
            ExpressionFolder owner = Owner;
            // WriteColumn gives the column's node id, which is the source of the Expression edge
            // and of every property edge below.
            int declId = CodeGraphWriterExtensions.WriteColumn(owner.graphWriter, id);

            // Register with Declaration indexing
            IndexDeclaration(owner.declarationIndex, owner.identifierIndex, id, declId, IdentifierIndexing.Declaration);

            // With Detail off, no Expression edge and no flow entry are written, and eacc.Result
            // is never read, so the folded expression nodes are not linked to the column.
            if (owner.detailingOptions.Detail)
            {
                // The folded expression is expected to contribute a single node, whose id becomes
                // the target of the Expression edge and the value stored in flowExpressionIndex.
                SyntaxNode expNode = ResultCollection.exactlyOne(eacc.Result);
                int expId = expNode.Id;
                // Every StartWriteEdge is paired with StopWriteEdge before the next write, so the
                // edge is closed here before AddFlowExpression and the property edges are written.
                owner.graphWriter.StartWriteEdge(declId, EdgeLabel.Expression, expId);
                owner.graphWriter.StopWriteEdge();

                // Records the expression node id under the column's identifier, after the edge has
                // been closed.
                AddFlowExpression(owner.flowExpressionIndex, id, expId);
            }

            // Properties:
            WritePropertyEdges(owner.graphWriter, declId, pacc.Result);

            // Reported as SyntaxKind.ReportElement, the kind ElementNodeBuilder passes to
            // WriteChildEdgesNoFlow for its element edges.
            var reportItemNameShape = new SyntaxNode(declId, SyntaxKind.ReportElement);
            return ImmutableList<SyntaxNode>.Empty.Add(reportItemNameShape);
        }
    }

    /// <summary>Empty result for a report element.</summary>
    [Serializable]
    internal sealed class EmptyElementResultFunction : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
        internal EmptyElementResultFunction()
        {
        }

        /// <summary>
        /// Returns ResultCollection.empty for a report element that contributes no nodes, whatever
        /// the steps hold.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
        {
            return ResultCollection.empty;
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly EmptyElementResultFunction Instance = new EmptyElementResultFunction();
    }

    /// <summary>Merges two data item element results.</summary>
    [Serializable]
    internal sealed class ElementsMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ReportDataItemElement, ImmutableList<SyntaxNode>>, Folded<ReportDataItemElement, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        internal ElementsMerger()
        {
        }

        /// <summary>
        /// Same concatenation as ColumnsMerger: the first data item element's nodes come before the
        /// second's, and neither input list is changed.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ReportDataItemElement, ImmutableList<SyntaxNode>> di1acc, Folded<ReportDataItemElement, ImmutableList<SyntaxNode>> di2acc)
        {
            ImmutableList<SyntaxNode> additions = di1acc.Result;
            ImmutableList<SyntaxNode> computed = di2acc.Result;
            return additions.AddRange(computed);
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly ElementsMerger Instance = new ElementsMerger();
    }

    /// <summary>Passes on the result of a report element.</summary>
    [Serializable]
    internal sealed class ElementResultSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ReportElement, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        internal ElementResultSelector()
        {
        }

        /// <summary>
        /// Adds no node of its own: a report element contributes exactly what its folded content
        /// produced, such as the one-node list from a column builder.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ReportElement, ImmutableList<SyntaxNode>> reacc)
        {
            return reacc.Result;
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly ElementResultSelector Instance = new ElementResultSelector();
    }

    /// <summary>Writes the rendering node that holds the report layouts.</summary>
    [Serializable]
    internal sealed class LayoutNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ReportLayout, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;

        internal LayoutNodeBuilder(ICodeGraphWriter graphWriter)
        {
            this.graphWriter = graphWriter;
        }

        /// <summary>
        /// Writes one ReportRendering wrapper node and gives it a Layout edge to each folded layout
        /// node. The wrapper is written even when rlacc.Result is empty; it then simply has no
        /// Layout edges.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ReportLayout, ImmutableList<SyntaxNode>> rlacc)
        {
            // Create wrapper node for the list of layouts
            graphWriter.StartWriteNode(NodeLabel.ReportRendering);
            // StartWriteNode followed at once by StopWriteNode writes the wrapper with nothing
            // inside it, and gives back its id for the Layout edges.
            int rendering = graphWriter.StopWriteNode();

            // Each node in rlacc.Result, such as those returned by LayoutDeclarationBuilder, gets
            // one Layout edge from the wrapper.
            WriteChildEdgesNoFlow(graphWriter, rendering, rlacc.Result, SyntaxKind.ReportLayout, EdgeLabel.Layout);

            // The parent sees only the wrapper as a ReportRendering node, not the individual
            // layouts.
            var renderingShape = new SyntaxNode(rendering, SyntaxKind.ReportRendering);
            return ImmutableList<SyntaxNode>.Empty.Add(renderingShape);
        }
    }

    /// <summary>Empty result for a list of report layouts.</summary>
    [Serializable]
    internal sealed class EmptyLayoutResultFunction : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
        internal EmptyLayoutResultFunction()
        {
        }

        /// <summary>
        /// Returns ResultCollection.empty when a report has no layouts to combine.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
        {
            return ResultCollection.empty;
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly EmptyLayoutResultFunction Instance = new EmptyLayoutResultFunction();
    }

    /// <summary>Merges two report layout results.</summary>
    [Serializable]
    internal sealed class LayoutsMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ReportLayout, ImmutableList<SyntaxNode>>, Folded<ReportLayout, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        internal LayoutsMerger()
        {
        }

        /// <summary>
        /// Keeps the first layout's nodes before the second's; for example, [L1] and [L2] give [L1,
        /// L2], and both inputs stay unchanged.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ReportLayout, ImmutableList<SyntaxNode>> rl1acc, Folded<ReportLayout, ImmutableList<SyntaxNode>> rl2acc)
        {
            ImmutableList<SyntaxNode> additions = rl1acc.Result;
            ImmutableList<SyntaxNode> computed = rl2acc.Result;
            return additions.AddRange(computed);
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly LayoutsMerger Instance = new LayoutsMerger();
    }

    /// <summary>Writes a report layout node with outgoing edges to its properties (Declaration indexing).</summary>
    [Serializable]
    internal sealed class LayoutDeclarationBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Shared by every layout; both indexes are filled through IndexDeclaration.
        /// </summary>
        public ICodeGraphWriter graphWriter;
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;

        internal LayoutDeclarationBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
        {
            this.graphWriter = graphWriter;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
        }

        /// <summary>
        /// Unlike the column and data item paths, this writes at once, with no deferred step. It
        /// writes the node, indexes it, then links its properties.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc)
        {
            // WriteReportLayout gives the layout's node id, which is the source of the property
            // edges below.
            int declId = CodeGraphWriterExtensions.WriteReportLayout(graphWriter, id);

            // Register with Declaration indexing
            IndexDeclaration(declarationIndex, identifierIndex, id, declId, IdentifierIndexing.Declaration);

            // Outgoing edges to its properties:
            WritePropertyEdges(graphWriter, declId, pacc.Result);

            // Tagged SyntaxKind.ReportLayout, the kind LayoutNodeBuilder passes to
            // WriteChildEdgesNoFlow when it links layouts to the rendering wrapper.
            var reportLayoutShape = new SyntaxNode(declId, SyntaxKind.ReportLayout);
            return ImmutableList<SyntaxNode>.Empty.Add(reportLayoutShape);
        }
    }

    /// <summary>Writes the wrapper node that holds the report labels.</summary>
    [Serializable]
    internal sealed class LabelsNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ReportLabel, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;

        internal LabelsNodeBuilder(ICodeGraphWriter graphWriter)
        {
            this.graphWriter = graphWriter;
        }

        /// <summary>
        /// Writes one ReportLabels wrapper node with a Label edge to each folded label. As with the
        /// rendering wrapper, the node is written even when there are no labels.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ReportLabel, ImmutableList<SyntaxNode>> rlacc, ImmutableArray<Position> positions)
        {
            // Create wrapper node for the list of labels
            graphWriter.StartWriteNode(NodeLabel.ReportLabels);
            // The wrapper has nothing between start and stop, so it carries no data of its own and
            // only groups the labels.
            int wrapperId = graphWriter.StopWriteNode();

            // ReportLabels → ReportLabel edges
            WriteChildEdgesNoFlow(graphWriter, wrapperId, rlacc.Result, SyntaxKind.ReportLabel, EdgeLabel.Label);

            // The parent sees one ReportLabels node, not the labels themselves.
            var wrappedNode = new SyntaxNode(wrapperId, SyntaxKind.ReportLabels);
            return ImmutableList<SyntaxNode>.Empty.Add(wrappedNode);
        }
    }

    /// <summary>Empty result for a list of report labels.</summary>
    [Serializable]
    internal sealed class EmptyLabelResultFunction : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
        internal EmptyLabelResultFunction()
        {
        }

        /// <summary>
        /// Returns ResultCollection.empty when there are no report labels to combine.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
        {
            return ResultCollection.empty;
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly EmptyLabelResultFunction Instance = new EmptyLabelResultFunction();
    }

    /// <summary>Merges two report label results.</summary>
    [Serializable]
    internal sealed class LabelsMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ReportLabel, ImmutableList<SyntaxNode>>, Folded<ReportLabel, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        internal LabelsMerger()
        {
        }

        /// <summary>
        /// Concatenates the two label results, first before second, without changing either input.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ReportLabel, ImmutableList<SyntaxNode>> rl1acc, Folded<ReportLabel, ImmutableList<SyntaxNode>> rl2acc)
        {
            ImmutableList<SyntaxNode> additions = rl1acc.Result;
            ImmutableList<SyntaxNode> computed = rl2acc.Result;
            return additions.AddRange(computed);
        }

        /// <summary>
        /// Stateless, so one shared instance is reused.
        /// </summary>
        internal static readonly LabelsMerger Instance = new LabelsMerger();
    }

    /// <summary>Writes a report label node (Declaration indexing).</summary>
    [Serializable]
    internal sealed class LabelDeclarationBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, string, FSharpOption<LabelAttributes>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Shared by every label this builder writes; both indexes are filled through
        /// IndexDeclaration.
        /// </summary>
        public ICodeGraphWriter graphWriter;
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;

        internal LabelDeclarationBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
        {
            this.graphWriter = graphWriter;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
        }

        /// <summary>
        /// Writes the label node at once and indexes it. It writes no edges: the label is linked
        /// only later, by LabelsNodeBuilder.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, string str, FSharpOption<LabelAttributes> attrs, ImmutableArray<Position> positions)
        {
            // The label text is always passed wrapped in ValueSome, so the writer gets a value
            // even for an empty string, while attrs is passed on as an option and may be None.
            int declId = CodeGraphWriterExtensions.WriteLabel(graphWriter, id, FSharpValueOption<string>.NewValueSome(str), attrs);

            // Register with Declaration indexing
            IndexDeclaration(declarationIndex, identifierIndex, id, declId, IdentifierIndexing.Declaration);

            // Tagged SyntaxKind.ReportLabel, the kind LabelsNodeBuilder uses when it writes Label
            // edges from its wrapper.
            var nameLabelShape = new SyntaxNode(declId, SyntaxKind.ReportLabel);
            return ImmutableList<SyntaxNode>.Empty.Add(nameLabelShape);
        }
    }
}
