/*
 * Turns folded syntax into graph nodes and edges through a set of callback objects, each derived
 * from an F# function type so a fold can call it. Each callback receives child results as
 * Folder.Folded values, where Source is the syntax value and Result is the list of SyntaxNode
 * values already built for it. Concatenators join two child lists, and empty providers return
 * ResultCollection.empty. Node builders write a new node or view change on the shared
 * ICodeGraphWriter, add edges from it to the child nodes, and return a one-element list naming the
 * new id. Each node is closed before edges start from it, and each edge is stopped before the next
 * write.
 */
namespace Vallavan.Graph
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using Identifier = Vallavan.Syntax.Identifier;
    using ActionChange = Vallavan.Syntax.ActionChange;
    using AnalysisView = Vallavan.Syntax.AnalysisView;
    using AnalysisViewChange = Vallavan.Syntax.AnalysisViewChange;
    using ViewChange = Vallavan.Syntax.ViewChange;
    using ConcreteViewChange = Vallavan.Syntax.ConcreteViewChange;
    using ReportDataItems = Vallavan.Syntax.ReportDataItems;
    using ReportDataItemElement = Vallavan.Syntax.ReportDataItemElement;
    using ObjectReference = Vallavan.Syntax.ObjectReference;
    using Property = Vallavan.Syntax.Property;
    using Position = Vallavan.Syntax.Position;
    using Positioning = Vallavan.Syntax.Positioning;
    using PageExtensionLayout = Vallavan.Syntax.PageExtensionLayout;
    using Step = SyntaxTranslation.Step;

    public static partial class WorkspaceCodeGraphTranslations
    {
        /// <summary>
        /// Joins the node lists of two folded ActionChange values, keeping the first list's nodes
        /// ahead of the second's. For example, results [a, b] and [c] give [a, b, c].
        /// ImmutableList.AddRange returns a new list, so neither input list is changed.
        /// </summary>
        [Serializable]
        internal sealed class ConcatNodeListsFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<ActionChange, ImmutableList<SyntaxNode>>, Folder.Folded<ActionChange, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// The class holds no fields, so one shared instance can serve every call.
            /// </summary>
            internal static readonly ConcatNodeListsFolder Instance = new ConcatNodeListsFolder();

            internal ConcatNodeListsFolder()
            {
            }

            /// <summary>
            /// The step list is not read. Only the two Result lists decide the output, and neither
            /// Source is used.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<ActionChange, ImmutableList<SyntaxNode>> cc1acc, Folder.Folded<ActionChange, ImmutableList<SyntaxNode>> cc2acc)
            {
                var result = cc1acc.Result;
                var toAppend = cc2acc.Result;
                return result.AddRange(toAppend);
            }
        }

        /// <summary>
        /// Groups all folded action changes under one new Actions node and reports that node upward
        /// as a single PageExtensionActions syntax node.
        /// </summary>
        [Serializable]
        internal sealed class ActionsNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<ActionChange, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Shared writer that this builder uses to create the Actions node and its outgoing
            /// edges.
            /// </summary>
            public ICodeGraphWriter graphWriter;
            /// <summary>
            /// Passed unchanged to WriteChildEdges. This builder does not read it.
            /// </summary>
            public GraphDetailingOptions detailingOptions;

            internal ActionsNodeBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<ActionChange, ImmutableList<SyntaxNode>> acacc)
            {
                graphWriter.StartWriteNode(NodeLabel.Actions);
                // The node id exists only once StopWriteNode returns. The Actions node must
                // therefore be closed before WriteChildEdges writes edges that start from it.
                var aid = graphWriter.StopWriteNode();
                // Each child node in acacc.Result is linked from the Actions node with
                // EdgeLabel.ActionChange, tagged as SyntaxKind.PageActionChange, with
                // FlowOptions.Skip.
                WriteChildEdges(graphWriter, detailingOptions, aid, acacc.Result, SyntaxKind.PageActionChange, EdgeLabel.ActionChange, FlowOptions.Skip);
                // The returned kind is PageExtensionActions, not the node label Actions. The
                // parent sees this kind when it writes its own edges.
                var syntaxNode = new SyntaxNode(aid, SyntaxKind.PageExtensionActions);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Passes a folded ConcreteViewChange's built nodes through unchanged. It writes nothing to
        /// the graph and drops the step list and the position array.
        /// </summary>
        [Serializable]
        internal sealed class ConcreteViewChangeResultSelector : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<ConcreteViewChange, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal static readonly ConcreteViewChangeResultSelector Instance = new ConcreteViewChangeResultSelector();

            internal ConcreteViewChangeResultSelector()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<ConcreteViewChange, ImmutableList<SyntaxNode>> cvcacc, ImmutableArray<Position> positions)
            {
                return cvcacc.Result;
            }
        }

        /// <summary>
        /// Builds the graph entry for a page view that is added at a given positioning. It writes
        /// the add-view change, then links it to the folded views.
        /// </summary>
        [Serializable]
        internal sealed class PageViewChangeBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Positioning, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>>, Identifier, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Shared writer for the view change node and its child edges. This builder has no
            /// detailing options and so always uses the edge writer that takes none.
            /// </summary>
            public ICodeGraphWriter graphWriter;

            internal PageViewChangeBuilder(ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Positioning psng, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>> idOptacc, Folder.Folded<FSharpList<Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>> viewacc, Identifier keywordId)
            {
                // WriteAddViewChange gets the optional identifier's Source syntax, not its built
                // nodes, together with the positioning and keyword identifier. The id it returns
                // is the anchor for every edge below.
                var viewId = CodeGraphWriterExtensions.WriteAddViewChange(graphWriter, psng, idOptacc.Source, keywordId);
                // Each node in viewacc.Result gets an edge labeled View, tagged
                // SyntaxKind.PageView, through the no-flow edge writer.
                WriteChildEdgesNoFlow(graphWriter, viewId, viewacc.Result, SyntaxKind.PageView, EdgeLabel.View);
                // Add, modify and move builders for page views all report their result as
                // PageViewChange, so parents treat the three forms alike.
                var syntaxNode = new SyntaxNode(viewId, SyntaxKind.PageViewChange);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Builds a page view modification. It writes the modify-view change for the identifier,
        /// optionally links the identifier's node, and then attaches the folded properties.
        /// </summary>
        [Serializable]
        internal sealed class PageViewPropertyBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<Identifier, ImmutableList<SyntaxNode>>, Folder.Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;
            /// <summary>
            /// Only its Detail flag is read. That flag decides whether the View edge to the
            /// identifier node is written.
            /// </summary>
            public GraphDetailingOptions detailingOptions;

            internal PageViewPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<Identifier, ImmutableList<SyntaxNode>> aidacc, Folder.Folded<Property, ImmutableList<SyntaxNode>> pacc)
            {
                // The change is keyed by the identifier's Source syntax. Its built nodes are only
                // consulted in detailed mode.
                var viewId = CodeGraphWriterExtensions.WriteModifyViewChange(graphWriter, aidacc.Source);
                if (detailingOptions.Detail)
                {
                    // ResultCollection.exactlyOne is applied to the identifier's built nodes, and
                    // the node it returns is the edge target.
                    var targetNode = ResultCollection.exactlyOne(aidacc.Result);
                    graphWriter.StartWriteEdge(viewId, EdgeLabel.View, targetNode.Id);
                    // The edge is closed here, before WritePropertyEdges writes properties through the same
                    // writer, so each StartWriteEdge has its StopWriteEdge before the next write
                    // begins.
                    graphWriter.StopWriteEdge();
                }
                // Properties are written whether or not Detail is set. Without Detail the change
                // node has property edges but no View edge to its identifier.
                WritePropertyEdges(graphWriter, viewId, pacc.Result);
                var syntaxNode = new SyntaxNode(viewId, SyntaxKind.PageViewChange);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Builds a page view move. It writes the move change at the given positioning and links it
        /// to each moved identifier's node, treated as an expression.
        /// </summary>
        [Serializable]
        internal sealed class PageViewExpressionBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Positioning, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>>, Identifier, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;
            /// <summary>
            /// Passed unchanged to WriteChildEdges along with FlowOptions.Skip.
            /// </summary>
            public GraphDetailingOptions detailingOptions;

            internal PageViewExpressionBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Positioning psng, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>> idOptacc, Folder.Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>> viewacc, Identifier keywordId)
            {
                var viewId = CodeGraphWriterExtensions.WriteMoveViewChange(graphWriter, psng, idOptacc.Source, keywordId);
                // Each node in viewacc.Result gets an edge labeled View, tagged
                // SyntaxKind.Expression. Unlike the add builder, this call goes through the edge
                // writer that takes detailing options.
                WriteChildEdges(graphWriter, detailingOptions, viewId, viewacc.Result, SyntaxKind.Expression, EdgeLabel.View, FlowOptions.Skip);
                var syntaxNode = new SyntaxNode(viewId, SyntaxKind.PageViewChange);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Supplies the result for a syntax part with nothing to build. It ignores the step list
        /// and returns ResultCollection.empty.
        /// </summary>
        [Serializable]
        internal sealed class EmptyNodeListProvider : FSharpFunc<FSharpList<Step>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Stateless, so one shared instance serves every fold.
            /// </summary>
            internal static readonly EmptyNodeListProvider Instance = new EmptyNodeListProvider();

            internal EmptyNodeListProvider()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps)
            {
                return ResultCollection.empty;
            }
        }

        /// <summary>
        /// Joins the built nodes of two folded ViewChange values in order, first then second. For
        /// example, [v1] and [v2, v3] give [v1, v2, v3].
        /// </summary>
        [Serializable]
        internal sealed class ViewChangeListConcatenator : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<ViewChange, ImmutableList<SyntaxNode>>, Folder.Folded<ViewChange, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            internal static readonly ViewChangeListConcatenator Instance = new ViewChangeListConcatenator();

            internal ViewChangeListConcatenator()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<ViewChange, ImmutableList<SyntaxNode>> view1acc, Folder.Folded<ViewChange, ImmutableList<SyntaxNode>> view2acc)
            {
                var result = view1acc.Result;
                var toAppend = view2acc.Result;
                return result.AddRange(toAppend);
            }
        }

        /// <summary>
        /// Groups all folded view changes under a new Views node and returns it as one
        /// PageExtensionViews syntax node. It follows the same write order as the Actions builder.
        /// </summary>
        [Serializable]
        internal sealed class PageExtensionViewsNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<ViewChange, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;
            public GraphDetailingOptions detailingOptions;

            internal PageExtensionViewsNodeBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<ViewChange, ImmutableList<SyntaxNode>> vcacc)
            {
                graphWriter.StartWriteNode(NodeLabel.Views);
                // The Views node is closed first, because its id only becomes available here and
                // the child edges below start from that id.
                var aid = graphWriter.StopWriteNode();
                // Every child node is linked with EdgeLabel.ViewChange and tagged PageViewChange.
                // These are the kinds that the three page view builders return.
                WriteChildEdges(graphWriter, detailingOptions, aid, vcacc.Result, SyntaxKind.PageViewChange, EdgeLabel.ViewChange, FlowOptions.Skip);
                var syntaxNode = new SyntaxNode(aid, SyntaxKind.PageExtensionViews);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Builds the graph entry for an added analysis view at a given positioning, then links it
        /// to each folded analysis view node.
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Positioning, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<AnalysisView>, ImmutableList<SyntaxNode>>, Identifier, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            internal AnalysisViewBuilder(ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            /// <summary>
            /// This class calls its step list ctx. Like the other builders, it does not read it.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> ctx, Positioning psng, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>> idOptacc, Folder.Folded<FSharpList<AnalysisView>, ImmutableList<SyntaxNode>> avsacc, Identifier keywordId)
            {
                var viewId = CodeGraphWriterExtensions.WriteAddAnalysisViewChange(graphWriter, psng, idOptacc.Source, keywordId);
                // The no-flow edge writer is used here, labeled AnalysisView and tagged
                // SyntaxKind.AnalysisView.
                WriteChildEdgesNoFlow(graphWriter, viewId, avsacc.Result, SyntaxKind.AnalysisView, EdgeLabel.AnalysisView);
                var syntaxNode = new SyntaxNode(viewId, SyntaxKind.AnalysisViewChange);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Builds an analysis view modification. It mirrors the page view property builder, using
        /// the AnalysisView edge label and returning an AnalysisViewChange node.
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewPropertyBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<Identifier, ImmutableList<SyntaxNode>>, Folder.Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;
            public GraphDetailingOptions detailingOptions;

            internal AnalysisViewPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> ctx, Folder.Folded<Identifier, ImmutableList<SyntaxNode>> idacc, Folder.Folded<Property, ImmutableList<SyntaxNode>> pacc)
            {
                var viewId = CodeGraphWriterExtensions.WriteModifyAnalysisViewChange(graphWriter, idacc.Source);
                // In detailed mode the change is linked to its identifier's node. The edge is
                // stopped right away so the property writes below start on a closed writer.
                if (detailingOptions.Detail)
                {
                    var targetNode = ResultCollection.exactlyOne(idacc.Result);
                    graphWriter.StartWriteEdge(viewId, EdgeLabel.AnalysisView, targetNode.Id);
                    graphWriter.StopWriteEdge();
                }
                // Properties are attached whether or not detailing is on.
                WritePropertyEdges(graphWriter, viewId, pacc.Result);
                var syntaxNode = new SyntaxNode(viewId, SyntaxKind.AnalysisViewChange);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Builds an analysis view move. It writes the move change and links each moved
        /// identifier's node as an Expression under the AnalysisView label.
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewExpressionBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Positioning, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>>, Identifier, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;
            public GraphDetailingOptions detailingOptions;

            internal AnalysisViewExpressionBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> ctx, Positioning psng, Folder.Folded<FSharpOption<Identifier>, ImmutableList<SyntaxNode>> idOptacc, Folder.Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>> avsacc, Identifier keywordId)
            {
                var viewId = CodeGraphWriterExtensions.WriteMoveAnalysisViewChange(graphWriter, psng, idOptacc.Source, keywordId);
                WriteChildEdges(graphWriter, detailingOptions, viewId, avsacc.Result, SyntaxKind.Expression, EdgeLabel.AnalysisView, FlowOptions.Skip);
                var syntaxNode = new SyntaxNode(viewId, SyntaxKind.AnalysisViewChange);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Joins a single folded AnalysisViewChange with a folded list of further changes, putting
        /// the single change's nodes first. For example, head [h] and tail [t1, t2] give [h, t1,
        /// t2].
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewChangeListConcatenator : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<AnalysisViewChange, ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<AnalysisViewChange>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            internal static readonly AnalysisViewChangeListConcatenator Instance = new AnalysisViewChangeListConcatenator();

            internal AnalysisViewChangeListConcatenator()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> ctx, Folder.Folded<AnalysisViewChange, ImmutableList<SyntaxNode>> aview1acc, Folder.Folded<FSharpList<AnalysisViewChange>, ImmutableList<SyntaxNode>> aview2acc)
            {
                var result = aview1acc.Result;
                var toAppend = aview2acc.Result;
                return result.AddRange(toAppend);
            }
        }

        /// <summary>
        /// Groups folded analysis view changes under a new AnalysisViews node and returns it as a
        /// PageExtensionAnalysisViews syntax node.
        /// </summary>
        [Serializable]
        internal sealed class AnalysisViewsNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<FSharpList<AnalysisViewChange>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;
            public GraphDetailingOptions detailingOptions;

            internal AnalysisViewsNodeBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<FSharpList<AnalysisViewChange>, ImmutableList<SyntaxNode>> avcacc)
            {
                graphWriter.StartWriteNode(NodeLabel.AnalysisViews);
                var aid = graphWriter.StopWriteNode();
                // The child edges use EdgeLabel.AnalysisViewChange and
                // SyntaxKind.AnalysisViewChange, the kind returned by each analysis view builder
                // above.
                WriteChildEdges(graphWriter, detailingOptions, aid, avcacc.Result, SyntaxKind.AnalysisViewChange, EdgeLabel.AnalysisViewChange, FlowOptions.Skip);
                var syntaxNode = new SyntaxNode(aid, SyntaxKind.PageExtensionAnalysisViews);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Builds a ReportDataSet node over the folded report data items and links each item node
        /// with an Element edge. The position array is not used.
        /// </summary>
        [Serializable]
        internal sealed class ReportDataSetBuilder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<ReportDataItems, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            internal ReportDataSetBuilder(ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<ReportDataItems, ImmutableList<SyntaxNode>> dsiacc, ImmutableArray<Position> positions)
            {
                graphWriter.StartWriteNode(NodeLabel.ReportDataSet);
                var aid = graphWriter.StopWriteNode();
                // The children are tagged ReportElement and written through the no-flow edge
                // writer, since this builder holds no detailing options.
                WriteChildEdgesNoFlow(graphWriter, aid, dsiacc.Result, SyntaxKind.ReportElement, EdgeLabel.Element);
                var syntaxNode = new SyntaxNode(aid, SyntaxKind.ReportDataSet);
                return ImmutableList<SyntaxNode>.Empty.Add(syntaxNode);
            }
        }

        /// <summary>
        /// Stateless empty provider for the report data path. It ignores the step list and returns
        /// ResultCollection.empty.
        /// </summary>
        [Serializable]
        internal sealed class EmptyReportDataProvider : FSharpFunc<FSharpList<Step>, ImmutableList<SyntaxNode>>
        {
            internal static readonly EmptyReportDataProvider Instance = new EmptyReportDataProvider();

            internal EmptyReportDataProvider()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps)
            {
                return ResultCollection.empty;
            }
        }

        /// <summary>
        /// Joins the built nodes of two folded ReportDataItems values in order, first then second.
        /// This lets a sequence of data items fold into one flat list for the data set node.
        /// </summary>
        [Serializable]
        internal sealed class ReportDataItemsListConcatenator : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folder.Folded<ReportDataItems, ImmutableList<SyntaxNode>>, Folder.Folded<ReportDataItems, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            internal static readonly ReportDataItemsListConcatenator Instance = new ReportDataItemsListConcatenator();

            internal ReportDataItemsListConcatenator()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, Folder.Folded<ReportDataItems, ImmutableList<SyntaxNode>> dsi1acc, Folder.Folded<ReportDataItems, ImmutableList<SyntaxNode>> dsi2acc)
            {
                var result = dsi1acc.Result;
                var toAppend = dsi2acc.Result;
                return result.AddRange(toAppend);
            }
        }

        /// <summary>
        /// Writes a Table edge from a fixed data item node to a symbol. The data item id and build
        /// context are captured at construction, and only the symbol id is passed to each call.
        /// </summary>
        [Serializable]
        internal sealed class TableEdgeWriter2 : FSharpFunc<int, Unit>
        {
            public ICodeGraphWriter graphWriter;
            public BuildContext context;
            /// <summary>
            /// Source id for every edge this callback writes. It stays fixed for the life of the
            /// callback.
            /// </summary>
            public int dataItemId;

            internal TableEdgeWriter2(ICodeGraphWriter graphWriter, BuildContext context, int dataItemId)
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.dataItemId = dataItemId;
            }

            public override Unit Invoke(int tsym)
            {
                // The symbol is resolved against context.SymbolNodes by WriteSymbolEdge. This
                // callback performs no lookup of its own.
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, dataItemId, EdgeLabel.Table, tsym, context.SymbolNodes);
                // F# represents the unit value as null to .NET code, so returning null is the unit
                // result.
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ElementFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>, Identifier, ObjectReference, Folder.Folded<ReportDataItemElement, ImmutableList<SyntaxNode>>, Folder.Folded<Property, ImmutableList<SyntaxNode>>, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>
        {
            /// <summary>
            /// ElementFolder is curried. Given the step list, identifier, object reference, folded
            /// element and folded property, it returns a further function that waits for the
            /// position array before producing the node list. This field holds an int value
            /// captured for that work.
            /// </summary>
            public int currentObject;
            /// <summary>
            /// Shared writer captured for element building, the same kind that the other builders
            /// here write through.
            /// </summary>
            public ICodeGraphWriter graphWriter;
            /// <summary>
            /// Build context captured alongside the writer. TableEdgeWriter2 reads its SymbolNodes
            /// from the same kind of context.
            /// </summary>
            public BuildContext context;
            /// <summary>
            /// Int-to-int dictionary captured by reference. Any changes made through it are visible
            /// to other holders of the same dictionary.
            /// </summary>
            public Dictionary<int, int> declarationIndex;
            /// <summary>
            /// A second int-to-int dictionary, kept apart from declarationIndex and also captured
            /// by reference.
            /// </summary>
            public Dictionary<int, int> identifierIndex;
        }
    }
}
