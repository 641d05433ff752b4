/*
 * Turns calc formulas, sort orders, view expressions and page controls into code graph nodes and
 * edges. Every class here is an F# function object. Its Invoke takes the step path to the current
 * syntax node, that node's own values, and Folded accumulators whose Result already holds the
 * graph nodes made for its children. Children must therefore be translated before their parent,
 * and Invoke only reads their node ids. The builders write one node through the shared
 * ICodeGraphWriter, link it to the child nodes, and return a one-element list with the new node.
 * The concatenators and selectors only merge or pass on lists that are already built. Declarations
 * go into declarationIndex and identifierIndex, and expression ids into flowExpressionIndex; these
 * dictionaries are passed in and changed in place, while GraphDetailingOptions.Detail decides
 * whether calc formulas, sort orders, views and control expression edges are written at all.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Graph
{
    public static partial class WorkspaceCodeGraphTranslations{
        internal sealed partial class CalcFormulaDetailer : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.CalcMethod, bool, Folded<Vallavan.Syntax.QualifiedName, ImmutableList<SyntaxNode>>, Folded<FSharpList<Vallavan.Syntax.Condition>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Captures the object being translated, the writer, the build context, the detailing
            /// options and the flow index; the dictionary is a reference type, so entries added in
            /// Invoke land in the caller's index.
            /// </summary>
            [DebuggerNonUserCode]
            internal CalcFormulaDetailer(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, Dictionary<int, FSharpList<int>> flowExpressionIndex)
                : base()
            {
                // currentObject is only passed on, as the first argument of
                // ResolveObjectReference.
                this.currentObject = currentObject;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
                this.flowExpressionIndex = flowExpressionIndex;
            }

            /// <summary>
            /// cm.Table and cm.TryField both take destinationacc.Source to derive the table and
            /// optional field, destinationacc.Result holds the nodes already written for that
            /// destination, and conditionsacc.Result holds the condition nodes.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Vallavan.Syntax.CalcMethod cm, bool neg, Folded<Vallavan.Syntax.QualifiedName, ImmutableList<SyntaxNode>> destinationacc, Folded<FSharpList<Vallavan.Syntax.Condition>, ImmutableList<SyntaxNode>> conditionsacc)
            {
                // When Detail is false nothing is written and an empty result is returned. Callers
                // then see no node for the calc formula.
                if (detailingOptions.Detail)
                {
                    // The formula node is written first because its id is the source of every edge
                    // below; neg goes to the node write unchanged.
                    int calcFormulaId = CodeGraphWriterExtensions.WriteCalcFormula(graphWriter, cm, neg);
                    // The table name is derived from the formula together with the destination
                    // name, not from cm alone.
                    Vallavan.Syntax.QualifiedName tableName = cm.Table(destinationacc.Source);
                    // The table is looked up by name as a Table object reference, and
                    // TableSymbolEdgeWriter is given calcFormulaId so a resolved symbol is linked
                    // to this formula node.
                    WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, new Vallavan.Syntax.ObjectReference(ObjectType.Table, Vallavan.Syntax.Reference.NewNameReference(tableName)), new TableSymbolEdgeWriter(graphWriter, context, calcFormulaId));
                    // TryField yields a value option whose Tag 1 is ValueSome, so the block below
                    // runs only when the formula names a field.
                    FSharpValueOption<Vallavan.Syntax.Identifier> field = cm.TryField(destinationacc.Source);
                    if (field.Tag == 1)
                    {
                        // The field's node is taken as the last entry of destinationacc.Result, so
                        // the destination translation must put the field node at the end; an empty
                        // Result gives ValueNone.
                        FSharpValueOption<SyntaxNode> lastFieldNode = ResultCollection.tryLastOrNone(destinationacc.Result);
                        // Turns the optional node into an optional id without touching the list.
                        FSharpValueOption<int> fieldNodeId = lastFieldNode.Tag == 1
                            ? FSharpValueOption<int>.NewValueSome(lastFieldNode.Item.Id)
                            : FSharpValueOption<int>.ValueNone;
                        // A named field with nothing translated for the destination cannot be
                        // linked, so translation stops here instead of going on without the field
                        // edge.
                        if (fieldNodeId.Tag != 1)
                        {
                            throw new Exception("Expected translation of field");
                        }
                        int fieldId = fieldNodeId.Item;
                        // Edges are written as a StartWriteEdge and StopWriteEdge pair; here a
                        // Field edge runs from the formula node to the field node.
                        graphWriter.StartWriteEdge(calcFormulaId, EdgeLabel.Field, fieldId);
                        graphWriter.StopWriteEdge();
                        // The field id is added to flowExpressionIndex against the property that
                        // findProperty picks out of the step path ctx.
                        WorkspaceCodeGraphTranslations.AddFlowExpression(flowExpressionIndex, SyntaxTranslation.findProperty(ctx), fieldId);
                    }
                    // Filter edges run from the formula to each node in conditionsacc.Result, with
                    // SyntaxKind.Condition and FlowOptions.Skip passed through; the table edge,
                    // field edge and filter edges all share calcFormulaId as source.
                    WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, calcFormulaId, conditionsacc.Result, SyntaxKind.Condition, EdgeLabel.Filter, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                    SyntaxNode calcFormulaNode = new SyntaxNode(calcFormulaId, SyntaxKind.CalcFormula);
                    // A one-element list, so a parent sees exactly one node per calc formula when
                    // Detail is on.
                    return ImmutableList<SyntaxNode>.Empty.Add(calcFormulaNode);
                }
                // The same empty result that the other Detail-off paths in this file return.
                return ResultCollection.empty;
            }
        }

        /// <summary>
        /// Joins the nodes of the head order-by expression with those of the remaining list, head
        /// first, so nodes stay in source order. It has no state and writes nothing, so the single
        /// Instance is reused.
        /// </summary>
        [Serializable]
        internal sealed class OrderByConcatenator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.OrderByExpression, ImmutableList<SyntaxNode>>, Folded<FSharpList<Vallavan.Syntax.OrderByExpression>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            internal static readonly OrderByConcatenator Instance = new OrderByConcatenator();

            [DebuggerNonUserCode]
            internal OrderByConcatenator()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Vallavan.Syntax.OrderByExpression, ImmutableList<SyntaxNode>> cacc, Folded<FSharpList<Vallavan.Syntax.OrderByExpression>, ImmutableList<SyntaxNode>> csacc)
            {
                ImmutableList<SyntaxNode> first = cacc.Result;
                ImmutableList<SyntaxNode> rest = csacc.Result;
                // AddRange returns a new list and leaves both inputs as they were; for example [a]
                // followed by [b, c] gives [a, b, c].
                return first.AddRange(rest);
            }
        }

        /// <summary>
        /// Writes one sort-order node for a direction and its field list, but only when Detail is
        /// on.
        /// </summary>
        [Serializable]
        internal sealed class OrderByDirectionFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.SortDirection, Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Target of the node write and of the Field edges.
            /// </summary>
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            /// <summary>
            /// Maps an int key to a list of node ids; Invoke appends to it in place.
            /// </summary>
            public Dictionary<int, FSharpList<int>> flowExpressionIndex;

            /// <summary>
            /// Stores the three shared values as given; nothing is copied.
            /// </summary>
            [DebuggerNonUserCode]
            internal OrderByDirectionFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, FSharpList<int>> flowExpressionIndex)
                : base()
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.flowExpressionIndex = flowExpressionIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Vallavan.Syntax.SortDirection sd, Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>> fieldsacc)
            {
                if (detailingOptions.Detail)
                {
                    // WriteSortOrder gets the plain direction here, while ViewExpressionFolder
                    // calls the same writer with an optional one.
                    int orderById = CodeGraphWriterExtensions.WriteSortOrder(graphWriter, sd);
                    // A Field edge runs from the sort-order node to each field node, with
                    // SyntaxKind.Expression and FlowOptions.Skip passed through.
                    WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, orderById, fieldsacc.Result, SyntaxKind.Expression, EdgeLabel.Field, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                    // Every field node id is added to flowExpressionIndex against the property
                    // found in the step path, the same key the calc formula uses.
                    WorkspaceCodeGraphTranslations.AddFlowExpressions(flowExpressionIndex, SyntaxTranslation.findProperty(ctx), fieldsacc.Result);
                    // The node is tagged OrderByExpression, although the writer call is
                    // WriteSortOrder.
                    SyntaxNode orderByNode = new SyntaxNode(orderById, SyntaxKind.OrderByExpression);
                    return ImmutableList<SyntaxNode>.Empty.Add(orderByNode);
                }
                // With Detail off neither the node, the edges nor the flow entries are written.
                return ResultCollection.empty;
            }
        }

        /// <summary>
        /// Writes one view node from its fields, an optional sort direction and its conditions,
        /// only when Detail is on.
        /// </summary>
        [Serializable]
        internal sealed class ViewExpressionFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>>, FSharpOption<Vallavan.Syntax.SortDirection>, Folded<FSharpList<Vallavan.Syntax.Condition>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            /// <summary>
            /// Same shared flow index as in the other folders, filled in place by Invoke.
            /// </summary>
            public Dictionary<int, FSharpList<int>> flowExpressionIndex;

            [DebuggerNonUserCode]
            internal ViewExpressionFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, FSharpList<int>> flowExpressionIndex)
                : base()
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.flowExpressionIndex = flowExpressionIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Folded<FSharpList<Vallavan.Syntax.Identifier>, ImmutableList<SyntaxNode>> fieldsacc, FSharpOption<Vallavan.Syntax.SortDirection> sd, Folded<FSharpList<Vallavan.Syntax.Condition>, ImmutableList<SyntaxNode>> conditionsacc)
            {
                if (detailingOptions.Detail)
                {
                    // The view node itself comes from WriteSortOrder with the optional direction,
                    // so a view with no sort order passes None.
                    int viewId = CodeGraphWriterExtensions.WriteSortOrder(graphWriter, sd);
                    // Field edges are written first, then flow entries, then condition edges, all
                    // from the one view node.
                    WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, viewId, fieldsacc.Result, SyntaxKind.Expression, EdgeLabel.Field, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                    WorkspaceCodeGraphTranslations.AddFlowExpressions(flowExpressionIndex, SyntaxTranslation.findProperty(ctx), fieldsacc.Result);
                    // Conditions are linked with the Condition label here, whereas
                    // CalcFormulaDetailer links its conditions with Filter.
                    WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, viewId, conditionsacc.Result, SyntaxKind.Condition, EdgeLabel.Condition, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                    SyntaxNode viewNode = new SyntaxNode(viewId, SyntaxKind.ViewExpression);
                    // Only the view node is returned; the field and condition nodes stay with
                    // their own translations.
                    return ImmutableList<SyntaxNode>.Empty.Add(viewNode);
                }
                return ResultCollection.empty;
            }
        }

        /// <summary>
        /// Ignores the step path and always returns the empty result without writing anything; one
        /// shared Instance serves all calls.
        /// </summary>
        [Serializable]
        internal sealed class EmptyResultFunction6 : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
        {
            internal static readonly EmptyResultFunction6 Instance = new EmptyResultFunction6();

            [DebuggerNonUserCode]
            internal EmptyResultFunction6()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
            {
                return ResultCollection.empty;
            }
        }

        /// <summary>
        /// Appends the nodes of the second page control after those of the first, writing nothing;
        /// the step path is not read.
        /// </summary>
        [Serializable]
        internal sealed class PageControlConcatenator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.PageControl, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.PageControl, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            internal static readonly PageControlConcatenator Instance = new PageControlConcatenator();

            [DebuggerNonUserCode]
            internal PageControlConcatenator()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Vallavan.Syntax.PageControl, ImmutableList<SyntaxNode>> pc1acc, Folded<Vallavan.Syntax.PageControl, ImmutableList<SyntaxNode>> pc2acc)
            {
                ImmutableList<SyntaxNode> first = pc1acc.Result;
                ImmutableList<SyntaxNode> second = pc2acc.Result;
                // Neither input list changes; for example [x] and [y] give [x, y].
                return first.AddRange(second);
            }
        }

        /// <summary>
        /// Hands on the concrete control's nodes as they are; the positions array and step path
        /// play no part in the result.
        /// </summary>
        [Serializable]
        internal sealed class ConcretePageControlSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.ConcretePageControl, ImmutableList<SyntaxNode>>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            internal static readonly ConcretePageControlSelector Instance = new ConcretePageControlSelector();

            [DebuggerNonUserCode]
            internal ConcretePageControlSelector()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Vallavan.Syntax.ConcretePageControl, ImmutableList<SyntaxNode>> cpcacc, ImmutableArray<Vallavan.Syntax.Position> positions)
            {
                return cpcacc.Result;
            }
        }

        /// <summary>
        /// Hands on the page control's nodes as they are, with the same shape as
        /// ConcretePageControlSelector.
        /// </summary>
        [Serializable]
        internal sealed class PageControlSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Vallavan.Syntax.PageControl, ImmutableList<SyntaxNode>>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            internal static readonly PageControlSelector Instance = new PageControlSelector();

            [DebuggerNonUserCode]
            internal PageControlSelector()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Vallavan.Syntax.PageControl, ImmutableList<SyntaxNode>> pcacc, ImmutableArray<Vallavan.Syntax.Position> positions)
            {
                return pcacc.Result;
            }
        }

        /// <summary>
        /// Writes a label control for an identifier and its properties. It has no Detail check, so
        /// the node, its declaration and its property edges are always written.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierPageControlBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            /// <summary>
            /// declarationIndex and identifierIndex are always handed to IndexDeclaration together
            /// and filled in place.
            /// </summary>
            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal IdentifierPageControlBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
                : base()
            {
                this.graphWriter = graphWriter;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc)
            {
                // The control node is written first because its id is needed both for indexing and
                // as the source of the property edges.
                int controlId = CodeGraphWriterExtensions.WriteLabelControl(graphWriter, id);
                // Records id with the new control id in both indexes, using
                // IdentifierIndexing.Declaration.
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, controlId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                // Property edges run from the control to each node in pacc.Result.
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, controlId, pacc.Result);
                // Every control builder in this file tags its node PageControl, whichever writer
                // method made it.
                SyntaxNode controlNode = new SyntaxNode(controlId, SyntaxKind.PageControl);
                return ImmutableList<SyntaxNode>.Empty.Add(controlNode);
            }
        }

        /// <summary>
        /// Writes a field control that declares id, links it to its source expression when Detail
        /// is on, and adds property edges.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionPageControlBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>>, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, Vallavan.Syntax.Position, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            /// <summary>
            /// Receives the control's expression id keyed by the control's own identifier.
            /// </summary>
            public Dictionary<int, FSharpList<int>> flowExpressionIndex;

            [DebuggerNonUserCode]
            internal ExpressionPageControlBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Dictionary<int, FSharpList<int>> flowExpressionIndex)
                : base()
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                this.flowExpressionIndex = flowExpressionIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> eacc, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc, Vallavan.Syntax.Position position)
            {
                // A field control is written here, where the identifier-only builder writes a
                // label control.
                int controlId = CodeGraphWriterExtensions.WriteFieldControl(graphWriter, id);
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, controlId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                // Only the expression edge depends on Detail. The control node, its declaration and
                // its property edges are written either way, so page controls are always in the
                // graph.
                if (detailingOptions.Detail)
                {
                    // exactlyOne expects the expression translation to give a single node; it is
                    // read only inside the Detail branch.
                    SyntaxNode expressionNode = ResultCollection.exactlyOne(eacc.Result);
                    int expressionId = expressionNode.Id;
                    // The Expression edge points from the control to its source expression.
                    graphWriter.StartWriteEdge(controlId, EdgeLabel.Expression, expressionId);
                    graphWriter.StopWriteEdge();
                    // The key here is the control's identifier id, not a property from the step
                    // path as in the sort-order and calc-formula code.
                    WorkspaceCodeGraphTranslations.AddFlowExpression(flowExpressionIndex, id, expressionId);
                }
                // Property edges follow the expression edge, so the control's edges are written
                // expression first.
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, controlId, pacc.Result);
                SyntaxNode controlNode = new SyntaxNode(controlId, SyntaxKind.PageControl);
                return ImmutableList<SyntaxNode>.Empty.Add(controlNode);
            }
        }

        /// <summary>
        /// Writes a control that has both a name and a type identifier through
        /// WriteSystemPartControl, then indexes it and adds property edges like the other builders.
        /// </summary>
        [Serializable]
        internal sealed class TypedPageControlBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Vallavan.Syntax.Identifier, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal TypedPageControlBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
                : base()
            {
                this.graphWriter = graphWriter;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Vallavan.Syntax.Identifier typ, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc)
            {
                // Both identifiers go into the node write, but only id is indexed below as a
                // declaration.
                int controlId = CodeGraphWriterExtensions.WriteSystemPartControl(graphWriter, id, typ);
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, controlId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                // Properties are linked after indexing, in the same order as the other control
                // builders.
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, controlId, pacc.Result);
                SyntaxNode controlNode = new SyntaxNode(controlId, SyntaxKind.PageControl);
                return ImmutableList<SyntaxNode>.Empty.Add(controlNode);
            }
        }

        /// <summary>
        /// Takes the same inputs as TypedPageControlBuilder: a name, a type identifier and the
        /// folded properties.
        /// </summary>
        [Serializable]
        internal sealed class SecondTypedPageControlBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Vallavan.Syntax.Identifier, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal SecondTypedPageControlBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
                : base()
            {
                this.graphWriter = graphWriter;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Vallavan.Syntax.Identifier typ, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc)
            {
                // Same steps as TypedPageControlBuilder but written through WriteChartPartControl, so the two
                // control kinds get separate node writes.
                int controlId = CodeGraphWriterExtensions.WriteChartPartControl(graphWriter, id, typ);
                // Indexing uses the id returned by the chart write, so the declaration points at
                // this node; typ is not indexed.
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, controlId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, controlId, pacc.Result);
                SyntaxNode controlNode = new SyntaxNode(controlId, SyntaxKind.PageControl);
                return ImmutableList<SyntaxNode>.Empty.Add(controlNode);
            }
        }

        /// <summary>
        /// Callback for ResolveObjectReference: for each symbol id it is called with, it writes an
        /// Object edge from the fixed controlId.
        /// </summary>
        [Serializable]
        internal sealed class ObjectEdgeWriter : FSharpFunc<int, Unit>
        {
            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            /// <summary>
            /// Set once in the constructor, so every edge from this instance starts at the same
            /// control.
            /// </summary>
            public int controlId;

            [DebuggerNonUserCode]
            internal ObjectEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int controlId)
                : base()
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.controlId = controlId;
            }

            public override Unit Invoke(int posym)
            {
                // Writes an Object edge from the control to the resolved symbol, with context.SymbolNodes
                // passed along.
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, controlId, EdgeLabel.Object, posym, context.SymbolNodes);
                // F# unit is represented as null in .NET, so returning null is the unit result.
                return null;
            }
        }

        /// <summary>
        /// Writes a part control, declares its identifier, turns the object reference into Object
        /// edges, then adds property edges.
        /// </summary>
        [Serializable]
        internal sealed class ObjectReferencePageControlBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Vallavan.Syntax.ObjectReference, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public int currentObject;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal ObjectReferencePageControlBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
                : base()
            {
                this.currentObject = currentObject;
                this.graphWriter = graphWriter;
                this.context = context;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Syntax.Identifier id, Vallavan.Syntax.ObjectReference poref, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc)
            {
                // WritePartControl takes only the identifier; the referenced object shows up only
                // as the edges written below.
                int controlId = CodeGraphWriterExtensions.WritePartControl(graphWriter, id);
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, controlId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                // A new ObjectEdgeWriter bound to this controlId is made per call, so resolved
                // symbols link to the control just written and not to an earlier one.
                WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, poref, new ObjectEdgeWriter(graphWriter, context, controlId));
                // Property edges come last, after any object edges from the resolve step.
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, controlId, pacc.Result);
                SyntaxNode controlNode = new SyntaxNode(controlId, SyntaxKind.PageControl);
                return ImmutableList<SyntaxNode>.Empty.Add(controlNode);
            }
        }

        /// <summary>
        /// Does the same as ObjectEdgeWriter: writes an Object edge from controlId to each symbol
        /// id it receives.
        /// </summary>
        [Serializable]
        internal sealed class CoObjectEdgeWriter : FSharpFunc<int, Unit>
        {
            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public int controlId;

            [DebuggerNonUserCode]
            internal CoObjectEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int controlId)
                : base()
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.controlId = controlId;
            }

            public override Unit Invoke(int cosym)
            {
                // The edge goes through WriteSymbolEdge with context.SymbolNodes, as in
                // ObjectEdgeWriter.
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, controlId, EdgeLabel.Object, cosym, context.SymbolNodes);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class PageControlBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.Identifier, Vallavan.Syntax.ObjectReference, Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Holds the same five captured values as ObjectReferencePageControlBuilder, each set
            /// once by the constructor.
            /// </summary>
            public int currentObject;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            /// <summary>
            /// Stores its arguments as given; the two dictionaries are shared with the caller, not
            /// copied.
            /// </summary>
            [DebuggerNonUserCode]
            internal PageControlBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
                : base()
            {
                this.currentObject = currentObject;
                this.graphWriter = graphWriter;
                this.context = context;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }
        }
    }
}
