/*
 * Turns report, report-extension and page-customization results into code-graph nodes and edges.
 * The combiners work in two curried stages. The first stage captures the property, data-set,
 * request-page and rendering results. The second stage receives the labels and code-block results
 * and joins all six lists into one. The edge writers then create the object node and write one
 * edge per child node, picking the label from the node's kind. They return a single Object node
 * carrying the new id, so the parent sees the whole object as one child. Each edge is written as a
 * StartWriteEdge call directly followed by StopWriteEdge, and variable and labels edges depend on
 * the detailing option.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using static SyntaxTranslation;
using System.Collections.Immutable;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
    internal sealed partial class ObjectTranslationFunction : OptimizedClosures.FSharpFunc<FSharpList<Step>, string, ObjectReference, Folded<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Page-customization counterpart of ReportEdgeWriter. It writes the object node, then a
        /// customizes edge, then one edge from the object to each property, layout, actions, views
        /// or analysis-views child.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> _arg36, string _arg35, ObjectReference _arg34, Folded<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>>, ImmutableList<SyntaxNode>> pcbacc, ImmutableArray<Position> _arg33)
        {
            // ObjectNode must run before any StartWriteEdge call, because its return value is the
            // source id used by every edge below, including the customizes edges.
            int source = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, ObjectDefinition, currentObject);
            // The CustomizesEdgeWriter is bound to the same writer, context and source id, so the
            // customizes edges start at the object node written just above.
            WorkspaceCodeGraphTranslations.ForEachBaseObject(currentObject, context, new CustomizesEdgeWriter(graphWriter, context, source));
            // pcbacc.Result holds the child nodes already produced for the property, layout,
            // actions, views and analysis-views sections; only each node's Kind and Id are read
            // here.
            ImmutableList<SyntaxNode> result = pcbacc.Result;
            // The enumerator is held explicitly so the finally block below can dispose it even
            // when an unmapped kind throws partway through the loop.
            ImmutableList<SyntaxNode>.Enumerator enumerator = result.GetEnumerator();
            SyntaxNode current;
            try
            {
                // Edges are written in list order, one per child; an empty Result writes no child
                // edges, yet the object node is still returned.
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    SyntaxKind kind = current.Kind;
                    int num;
                    // Each mapped case writes a complete edge, a StartWriteEdge then StopWriteEdge
                    // pair, before continuing, so no edge is left open when the next node is
                    // handled. For example, a Views node with Id 12 under source 7 yields the edge
                    // 7 to 12 labelled Views.
                    switch (kind)
                    {
                        case SyntaxKind.Property:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Property, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.Layout:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Layout, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.Actions:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Actions, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.Views:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Views, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.AnalysisViews:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.AnalysisViews, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        default:
                            // Any other kind, for example Trigger or Variable, is rejected with
                            // the offending node attached; edges already written for earlier nodes
                            // are not undone here.
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(current);
                    }
                }
            }
            finally
            {
                // Disposal runs on both the normal path and the exception path.
                enumerator.Dispose();
            }

            // Collapses the children into a single object node for the parent, the same way
            // ReportEdgeWriter does.
            current = new SyntaxNode(source, SyntaxKind.Object);
            // The returned list always has exactly one element whatever the number of children,
            // and its Id equals the source id from ObjectNode.
            return ImmutableList<SyntaxNode>.Empty.Add(current);
        }
    }

    /// <summary>
    /// Stateless first stage of the report-body combiner, so one shared Instance serves every call.
    /// It returns a ReportCombinerStep that waits for the labels and code-block results.
    /// </summary>
    [System.Serializable]
    internal sealed class ReportCombiner : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folded<Property, ImmutableList<SyntaxNode>>, FSharpOption<Folded<DataSet, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<Rendering, ImmutableList<SyntaxNode>>>, FSharpFunc<FSharpOption<Folded<Labels, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>>>
    {
        /// <summary>
        /// One shared instance is enough because Invoke reads no field of this class; all per-call
        /// data goes into the step object it returns.
        /// </summary>
        internal static readonly ReportCombiner Instance = new ReportCombiner();

        public override FSharpFunc<FSharpOption<Folded<Labels, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>> Invoke(FSharpList<Step> _arg42, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<DataSet, ImmutableList<SyntaxNode>>> dsacc, FSharpOption<Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>> rpacc, FSharpOption<Folded<Rendering, ImmutableList<SyntaxNode>>> reacc)
        {
            // Each call allocates a fresh step that captures these four results, so two reports
            // combined one after the other never share captured state.
            return new ReportCombinerStep(this, _arg42, pacc, dsacc, rpacc, reacc);
        }
    }

    /// <summary>
    /// Curried second stage of ReportCombiner: holds the property, data set, request page and
    /// rendering results until the labels and code-block results arrive, then concatenates all six
    /// into one list.
    /// </summary>
    [System.Serializable]
    internal sealed class ReportCombinerStep : OptimizedClosures.FSharpFunc<FSharpOption<Folded<Labels, ImmutableList<SyntaxNode>>>, Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Factory refers back to the ReportCombiner that created this step.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ReportCombiner Factory;

        public FSharpList<Step> _arg42;

        /// <summary>
        /// pacc is the only captured result that is not optional, so its list always starts the
        /// combined output.
        /// </summary>
        public Folded<Property, ImmutableList<SyntaxNode>> pacc;

        /// <summary>
        /// dsacc, rpacc and reacc are F# options; None is represented as null, which Invoke tests
        /// for directly.
        /// </summary>
        public FSharpOption<Folded<DataSet, ImmutableList<SyntaxNode>>> dsacc;

        public FSharpOption<Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>> rpacc;

        public FSharpOption<Folded<Rendering, ImmutableList<SyntaxNode>>> reacc;

        [System.Diagnostics.DebuggerNonUserCode]
        internal ReportCombinerStep(
          ReportCombiner factory,
          FSharpList<Step> _arg42,
          Folded<Property, ImmutableList<SyntaxNode>> pacc,
          FSharpOption<Folded<DataSet, ImmutableList<SyntaxNode>>> dsacc,
          FSharpOption<Folded<System.Tuple<Property,
            FSharpOption<PageLayout>,
            FSharpOption<PageActions>,
            System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>,
            Identifier,
            ImmutableArray<Position>>, ImmutableList<SyntaxNode>>> rpacc,
          FSharpOption<Folded<Rendering, ImmutableList<SyntaxNode>>> reacc)
        {
            // The constructor only copies its arguments into fields; nothing is combined until
            // Invoke receives the remaining two results.
            Factory = factory;
            this._arg42 = _arg42;
            this.pacc = pacc;
            this.dsacc = dsacc;
            this.rpacc = rpacc;
            this.reacc = reacc;
        }

        /// <summary>
        /// Results are appended in a fixed order: property, data set, request page, rendering,
        /// labels, then code block. For example, property [P], no data set, request page [R1, R2],
        /// no rendering, labels [L] and code block [T, V] give [P, R1, R2, L, T, V].
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpOption<Folded<Labels, ImmutableList<SyntaxNode>>> lsacc, Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc)
        {
            Folded<Property, ImmutableList<SyntaxNode>> folded = this.pacc;
            FSharpOption<Folded<DataSet, ImmutableList<SyntaxNode>>> folded2 = this.dsacc;
            FSharpOption<Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>> folded3 = this.rpacc;
            FSharpOption<Folded<Rendering, ImmutableList<SyntaxNode>>> folded4 = this.reacc;
            // The property list is the starting point; each later section either extends it or
            // passes it through unchanged.
            ImmutableList<SyntaxNode> immutableList = folded.Result;
            ImmutableList<SyntaxNode> immutableList2;
            // A null option means the data set is absent, and the list is carried forward as it
            // is.
            if (folded2 != null)
            {
                Folded<DataSet, ImmutableList<SyntaxNode>> folded5 = folded2.Value;
                ImmutableList<SyntaxNode> result = folded5.Result;
                // ImmutableList.AddRange returns a new list and leaves the captured property
                // result itself unchanged.
                immutableList2 = immutableList.AddRange(result);
            }
            else
            {
                immutableList2 = immutableList;
            }

            ImmutableList<SyntaxNode> immutableList3 = immutableList2;
            ImmutableList<SyntaxNode> result2;
            ImmutableList<SyntaxNode> result3;
            // The request-page nodes are appended after the data-set nodes, so their edges follow
            // the data-set edges when ReportEdgeWriter walks the list in order.
            if (folded3 != null)
            {
                Folded<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> folded6 = folded3.Value;
                // result2 is reused later for the labels list; the two uses do not overlap,
                // because this value has already been appended by then.
                result2 = folded6.Result;
                result3 = immutableList3.AddRange(result2);
            }
            else
            {
                result3 = immutableList3;
            }

            ImmutableList<SyntaxNode> immutableList4 = result3;
            ImmutableList<SyntaxNode> result4;
            ImmutableList<SyntaxNode> result5;
            // The rendering result follows the same rule: appended when present, skipped when
            // null.
            if (folded4 != null)
            {
                Folded<Rendering, ImmutableList<SyntaxNode>> folded7 = folded4.Value;
                result4 = folded7.Result;
                result5 = immutableList4.AddRange(result4);
            }
            else
            {
                result5 = immutableList4;
            }

            ImmutableList<SyntaxNode> immutableList5 = result5;
            ImmutableList<SyntaxNode> immutableList6;
            // Labels arrive as the first argument of this second stage rather than as a captured
            // field, yet they are still placed before the code-block nodes.
            if (lsacc != null)
            {
                Folded<Labels, ImmutableList<SyntaxNode>> folded8 = lsacc.Value;
                result2 = folded8.Result;
                immutableList6 = immutableList5.AddRange(result2);
            }
            else
            {
                immutableList6 = immutableList5;
            }

            ImmutableList<SyntaxNode> immutableList7 = immutableList6;
            // The code-block result is required rather than optional, so it is always appended
            // last; its nodes are the triggers, variables and procedures that ReportEdgeWriter then
            // links.
            result4 = cacc.Result;
            return immutableList7.AddRange(result4);
        }
    }

    /// <summary>
    /// Edge writer for a whole report body. Unlike the combiners it is built per object, carrying
    /// the object id, target object, writer, build context and detailing options it needs.
    /// </summary>
    [System.Serializable]
    internal sealed class ReportEdgeWriter : OptimizedClosures.FSharpFunc<FSharpList<Step>, int, string, Folded<System.Tuple<Property, FSharpOption<DataSet>, FSharpOption<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// currentObject is passed to ObjectNode together with TargetObject to produce the source
        /// id for every edge.
        /// </summary>
        public int currentObject;

        public AlObject TargetObject;

        public ICodeGraphWriter graphWriter;

        public BuildContext context;

        /// <summary>
        /// Only detailingOptions.Detail is read here, and it decides whether variable and labels
        /// edges are written.
        /// </summary>
        public GraphDetailingOptions detailingOptions;

        [System.Diagnostics.DebuggerNonUserCode]
        internal ReportEdgeWriter(
          int currentObject,
          AlObject targetObject,
          ICodeGraphWriter graphWriter,
          BuildContext context,
          GraphDetailingOptions detailingOptions)
        {
            // The constructor only stores its arguments; no graph output happens until Invoke
            // runs.
            this.currentObject = currentObject;
            this.TargetObject = targetObject;
            this.graphWriter = graphWriter;
            this.context = context;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Creates the object node first, so every edge written below has a valid source id. Each
        /// child node's kind picks the edge label, and its Id value is the edge target.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> _arg41, int _arg40, string _arg39, Folded<System.Tuple<Property, FSharpOption<DataSet>, FSharpOption<System.Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>> rbacc, ImmutableArray<Position> _arg38)
        {
            int source = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, TargetObject, currentObject);
            // Only the kinds handled below are accepted; layout, actions, views or analysis-views
            // nodes, which ObjectTranslationFunction accepts, would raise UnmappedResultException
            // here.
            ImmutableList<SyntaxNode> result = rbacc.Result;
            ImmutableList<SyntaxNode>.Enumerator enumerator = result.GetEnumerator();
            SyntaxNode current;
            try
            {
                // Edge order follows list order, so with ReportCombinerStep's output the property
                // edges come first and the code-block edges last.
                while (enumerator.MoveNext())
                {
                    current = enumerator.Current;
                    SyntaxKind kind = current.Kind;
                    int num;
                    switch (kind)
                    {
                        // Example: with Detail unset, a list [Property 3, Variable 4, Procedure 5]
                        // under source 9 writes only 9 to 3 labelled Property and 9 to 5 labelled
                        // Procedure.
                        case SyntaxKind.Property:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Property, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.Trigger:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Trigger, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.Variable:
                            // Variable edges are written only when detailingOptions.Detail is set.
                            // Otherwise the variable node is skipped without an edge and without
                            // an error, unlike an unmapped kind.
                            if (detailingOptions.Detail)
                            {
                                num = current.Id;
                                graphWriter.StartWriteEdge(source, EdgeLabel.Variable, num);
                                graphWriter.StopWriteEdge();
                            }

                            continue;
                        case SyntaxKind.Procedure:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Procedure, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.DataSet:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.DataSet, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.RequestPage:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.RequestPage, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.Rendering:
                            num = current.Id;
                            graphWriter.StartWriteEdge(source, EdgeLabel.Rendering, num);
                            graphWriter.StopWriteEdge();
                            continue;
                        case SyntaxKind.Labels:
                            // Labels follow the same detailing rule as variables: they are
                            // silently dropped unless Detail is set.
                            if (detailingOptions.Detail)
                            {
                                num = current.Id;
                                graphWriter.StartWriteEdge(source, EdgeLabel.Labels, num);
                                graphWriter.StopWriteEdge();
                            }

                            continue;
                        default:
                            // An unexpected kind stops the walk at that node; edges for earlier
                            // nodes have already been passed to the writer.
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(current);
                    }
                }
            }
            finally
            {
                // The finally block disposes the enumerator whether the loop ends normally or by
                // the exception above.
                enumerator.Dispose();
            }

            current = new SyntaxNode(source, SyntaxKind.Object);
            // As in ObjectTranslationFunction, one Object node with the new source id is returned,
            // however many edges were written or skipped.
            return ImmutableList<SyntaxNode>.Empty.Add(current);
        }
    }

    /// <summary>
    /// Report-extension form of ReportCombiner. It takes DataSetChanges in place of DataSet and
    /// a request page built from extension layout and actions, and is likewise shared through a
    /// single Instance.
    /// </summary>
    [System.Serializable]
    internal sealed class ReportExtensionCombiner : OptimizedClosures.FSharpFunc<FSharpList<Step>, Folded<Property, ImmutableList<SyntaxNode>>, FSharpOption<Folded<DataSetChanges, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<Rendering, ImmutableList<SyntaxNode>>>, FSharpFunc<FSharpOption<Folded<Labels, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>>>
    {
        /// <summary>
        /// Shared for the same reason as ReportCombiner.Instance: Invoke reads no field of this
        /// class.
        /// </summary>
        internal static readonly ReportExtensionCombiner Instance = new ReportExtensionCombiner();

        public override FSharpFunc<FSharpOption<Folded<Labels, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>> Invoke(FSharpList<Step> _arg48, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<DataSetChanges, ImmutableList<SyntaxNode>>> dscacc, FSharpOption<Folded<System.Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>> rpeacc, FSharpOption<Folded<Rendering, ImmutableList<SyntaxNode>>> reacc)
        {
            // The four arguments are passed on in the same order ReportCombiner uses, so the
            // data-set changes occupy the slot where ReportCombinerStep receives the data set.
            return new ReportExtensionCombinerStep(this, _arg48, pacc, dscacc, rpeacc, reacc);
        }
    }
}
