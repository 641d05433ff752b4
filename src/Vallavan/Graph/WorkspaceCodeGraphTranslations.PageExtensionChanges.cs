/*
 * Turns folded page-extension syntax into code-graph nodes and edges. Each class is an F# closure
 * object that a syntax fold invokes once a construct's children have already been translated into
 * lists of SyntaxNode results. A writer opens and closes a node on the shared ICodeGraphWriter and
 * uses the returned id as the source of edges to the child ids in each Folded.Result. It then
 * returns a one-element list holding a SyntaxNode for itself, which the next fold level reads as
 * one of its own child results. Control and action changes feed the layout and actions levels, and
 * the request page writer links to their single results; the selectors and the merger only pass
 * lists along or join them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>
    /// Five-argument F# closure whose result is itself a function of an identifier and positions.
    /// Invoke captures the five folded inputs in a RequestPageWriter2, so nothing is written to the
    /// graph until that returned function is applied.
    /// </summary>
    internal sealed class RequestPageFactory : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Property, ImmutableList<SyntaxNode>>, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>>
    {
        /// <summary>
        /// Writer handed on to every RequestPageWriter2 built by this factory; the second stage
        /// reads it back through ParentFactory.
        /// </summary>
        public ICodeGraphWriter graphWriter;

        internal RequestPageFactory(ICodeGraphWriter graphWriter)
        {
            this.graphWriter = graphWriter;
        }

        public override FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>> pelacc, FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>> peaacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc)
        {
            // Passes this factory as well as its writer, so the second stage can reach the
            // factory's graphWriter field.
            return new RequestPageWriter2(graphWriter, this, steps, pacc, pelacc, peaacc, cacc);
        }
    }

    /// <summary>
    /// Second stage of the request page translation: holds the five inputs captured by
    /// RequestPageFactory and, when given the identifier and positions, writes the request page
    /// node and its edges.
    /// </summary>
    internal sealed class RequestPageWriter2 : OptimizedClosures.FSharpFunc<Identifier, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        /// <summary>
        /// Source of the writer used in Invoke; this class's own graphWriter field was set from the
        /// same factory field at construction.
        /// </summary>
        public RequestPageFactory ParentFactory;
        public FSharpList<SyntaxTranslation.Step> steps;
        /// <summary>
        /// Folded property results, the optional layout and actions results (an F# None arrives
        /// here as null), and the folded variable, procedure and event declarations.
        /// </summary>
        public Folded<Property, ImmutableList<SyntaxNode>> pacc;
        public FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>> pelacc;
        public FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>> peaacc;
        public Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc;

        internal RequestPageWriter2(ICodeGraphWriter graphWriter, RequestPageFactory parentFactory, FSharpList<SyntaxTranslation.Step> steps, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>> pelacc, FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>> peaacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc)
        {
            this.graphWriter = graphWriter;
            ParentFactory = parentFactory;
            this.steps = steps;
            this.pacc = pacc;
            this.pelacc = pelacc;
            this.peaacc = peaacc;
            this.cacc = cacc;
        }

        public override ImmutableList<SyntaxNode> Invoke(Identifier identifier, ImmutableArray<Position> positions)
        {
            ICodeGraphWriter writer = ParentFactory.graphWriter;

            // The node must be stopped before any edge is written, since StopWriteNode returns the
            // id that every edge below starts from.
            writer.StartWriteNode(NodeLabel.RequestPage);
            int requestPageDbx = writer.StopWriteNode();

            // Property edges come first, then the layout, actions and declaration edges, so the
            // writer receives this node's edges in that order.
            WritePropertyEdges(writer, requestPageDbx, pacc.Result);

            // F# represents None as null, so a request page without a layout section gets no
            // Layout edge.
            if (pelacc is not null)
            {
                Folded<PageExtensionLayout, ImmutableList<SyntaxNode>> pelacc_ = pelacc.Value;
                // The layout fold is expected to yield one node, such as the single
                // PageExtensionLayout node that PageExtensionLayoutWriter returns; exactlyOne
                // takes that node.
                SyntaxNode pel = ResultCollection.exactlyOne(pelacc_.Result);
                int pelDbx = pel.Id;
                writer.StartWriteEdge(requestPageDbx, EdgeLabel.Layout, pelDbx);
                writer.StopWriteEdge();
            }

            if (peaacc is not null)
            {
                Folded<PageExtensionActions, ImmutableList<SyntaxNode>> peaacc_ = peaacc.Value;
                // As with layout, the actions result is taken as a single node by exactlyOne
                // before the Actions edge is written.
                SyntaxNode pea = ResultCollection.exactlyOne(peaacc_.Result);
                int peaDbx = pea.Id;
                writer.StartWriteEdge(requestPageDbx, EdgeLabel.Actions, peaDbx);
                writer.StopWriteEdge();
            }

            ImmutableList<SyntaxNode> cs = cacc.Result;
            // Each declaration node becomes one edge from the request page, chosen by its kind.
            // For example, two variables and one procedure give two Variable edges and one
            // Procedure edge, in list order.
            foreach (SyntaxNode c in cs)
            {
                switch (c.Kind)
                {
                    case SyntaxKind.VariableDeclaration:
                        int variableDeclarationsDbx = c.Id;
                        writer.StartWriteEdge(requestPageDbx, EdgeLabel.Variable, variableDeclarationsDbx);
                        writer.StopWriteEdge();
                        break;
                    case SyntaxKind.ProcedureDeclaration:
                        int procedureDeclarationDbx = c.Id;
                        writer.StartWriteEdge(requestPageDbx, EdgeLabel.Procedure, procedureDeclarationDbx);
                        writer.StopWriteEdge();
                        break;
                    default:
                        // Any kind other than these two stops the translation with an
                        // UnmappedResultException that carries the node it could not map.
                        throw new UnmappedResultException(c);
                }
            }

            // The returned node carries the request page id under the RequestPageExtension kind,
            // which is how the enclosing fold level sees this request page.
            SyntaxNode self = new (requestPageDbx, SyntaxKind.RequestPageExtension);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Passes the already-built nodes of a concrete control change through unchanged; the steps and
    /// positions arguments do not affect the result.
    /// </summary>
    internal sealed class ControlChangeResultSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ConcreteControlChange, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        internal static readonly ControlChangeResultSelector Instance = new ControlChangeResultSelector();

        internal ControlChangeResultSelector()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ConcreteControlChange, ImmutableList<SyntaxNode>> cccacc, ImmutableArray<Position> positions)
        {
            return cccacc.Result;
        }
    }

    /// <summary>
    /// Writes a positioned control change. WriteControlChange builds the change node from the
    /// positioning and the identifier fold's source; the node is then linked to the identifier node
    /// and to the nested page control nodes.
    /// </summary>
    internal sealed class PageControlWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Positioning, Folded<Identifier, ImmutableList<SyntaxNode>>, Folded<PageControl, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal PageControlWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Positioning positioning, Folded<Identifier, ImmutableList<SyntaxNode>> aidacc, Folded<PageControl, ImmutableList<SyntaxNode>> pcacc)
        {
            // The change node is written whatever the detailing options say; only the Anchor edge
            // below depends on Detail.
            int pcDbx = CodeGraphWriterExtensions.WriteControlChange(graphWriter, positioning, aidacc.Source);

            // Anchor edges are written only when Detail is set. The anchor fold must then
            // hold exactly one node.
            if (detailingOptions.Detail)
            {
                // exactlyOne is reached only under Detail, so with Detail off the identifier
                // fold's result is never inspected.
                SyntaxNode aid = ResultCollection.exactlyOne(aidacc.Result);
                int aidDbx = aid.Id;
                graphWriter.StartWriteEdge(pcDbx, EdgeLabel.Anchor, aidDbx);
                graphWriter.StopWriteEdge();
            }

            // Links the change node to the folded page control nodes, passing PageControl as the
            // child kind, Control as the edge label and FlowOptions.Skip.
            WriteChildEdges(graphWriter,
                             detailingOptions,
                             pcDbx,
                             pcacc.Result,
                             SyntaxKind.PageControl,
                             EdgeLabel.Control,
                             FlowOptions.Skip);

            // Every control change writer returns its node under PageControlChange, the child kind
            // that PageExtensionLayoutWriter passes for its edges.
            SyntaxNode self = new (pcDbx, SyntaxKind.PageControlChange);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Writes a control property change. The node comes from WriteControlPropertyChange with the
    /// identifier fold's source, and the folded properties become its property edges.
    /// </summary>
    internal sealed class PageControlPropertyWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Identifier, ImmutableList<SyntaxNode>>, Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal PageControlPropertyWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Identifier, ImmutableList<SyntaxNode>> aidacc, Folded<Property, ImmutableList<SyntaxNode>> pacc)
        {
            // The change node is written first because both the identifier edge and the property
            // edges need its id.
            int pcDbx = CodeGraphWriterExtensions.WriteControlPropertyChange(graphWriter, aidacc.Source);

            if (detailingOptions.Detail)
            {
                SyntaxNode aid = ResultCollection.exactlyOne(aidacc.Result);
                int aidDbx = aid.Id;

                // Unlike the positioned writers, this writer labels the edge to the identifier
                // node Control rather than Anchor.
                graphWriter.StartWriteEdge(pcDbx, EdgeLabel.Control, aidDbx);
                graphWriter.StopWriteEdge();
            }

            WritePropertyEdges(graphWriter, pcDbx, pacc.Result);

            SyntaxNode self = new (pcDbx, SyntaxKind.PageControlChange);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Writes a positioned control change whose folded content is a list of identifiers. The anchor
    /// edge is handled as in PageControlWriter, and the identifier results go to WriteChildEdges
    /// with the Expression kind and the Control label.
    /// </summary>
    internal sealed class PageControlExpressionWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Positioning, Folded<Identifier, ImmutableList<SyntaxNode>>, Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal PageControlExpressionWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Positioning psng, Folded<Identifier, ImmutableList<SyntaxNode>> aidacc, Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>> cidsacc)
        {
            int pcDbx = CodeGraphWriterExtensions.WriteControlExpressionChange(graphWriter, psng, aidacc.Source);

            if (detailingOptions.Detail)
            {
                SyntaxNode aid = ResultCollection.exactlyOne(aidacc.Result);
                int aidDbx = aid.Id;
                graphWriter.StartWriteEdge(pcDbx, EdgeLabel.Anchor, aidDbx);
                graphWriter.StopWriteEdge();
            }

            WriteChildEdges(graphWriter,
                             detailingOptions,
                             pcDbx,
                             cidsacc.Result,
                             SyntaxKind.Expression,
                             EdgeLabel.Control,
                             FlowOptions.Skip);

            SyntaxNode self = new (pcDbx, SyntaxKind.PageControlChange);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Fold case that yields no graph nodes; it ignores the steps and returns the shared empty
    /// collection.
    /// </summary>
    internal sealed class EmptyResultProvider2 : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
        internal static readonly EmptyResultProvider2 Instance = new EmptyResultProvider2();

        internal EmptyResultProvider2()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
        {
            return ResultCollection.empty;
        }
    }

    /// <summary>
    /// Joins the results of two control change folds into one list.
    /// </summary>
    internal sealed class ControlChangeMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ControlChange, ImmutableList<SyntaxNode>>, Folded<ControlChange, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        internal static readonly ControlChangeMerger Instance = new ControlChangeMerger();

        internal ControlChangeMerger()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ControlChange, ImmutableList<SyntaxNode>> cc1acc, Folded<ControlChange, ImmutableList<SyntaxNode>> cc2acc)
        {
            ImmutableList<SyntaxNode> cc1 = cc1acc.Result;
            ImmutableList<SyntaxNode> cc2 = cc2acc.Result;
            // AddRange builds a new list with the first fold's nodes followed by the second's, so
            // [a, b] and [c] give [a, b, c]. Both inputs stay unchanged, and an empty side simply
            // yields the other side's nodes.
            return cc1.AddRange(cc2);
        }
    }

    /// <summary>
    /// Writes the Layout node of a page extension and links it with ControlChange edges to the
    /// folded control change nodes.
    /// </summary>
    internal sealed class PageExtensionLayoutWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ControlChange, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal PageExtensionLayoutWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ControlChange, ImmutableList<SyntaxNode>> ccacc)
        {
            graphWriter.StartWriteNode(NodeLabel.Layout);
            int layoutDbx = graphWriter.StopWriteNode();

            // Passes PageControlChange as the child kind, which matches the kind the control
            // change writers return.
            WriteChildEdges(graphWriter,
                             detailingOptions,
                             layoutDbx,
                             ccacc.Result,
                             SyntaxKind.PageControlChange,
                             EdgeLabel.ControlChange,
                             FlowOptions.Skip);

            // RequestPageWriter2 takes this single PageExtensionLayout node with exactlyOne when
            // it writes its Layout edge.
            SyntaxNode self = new (layoutDbx, SyntaxKind.PageExtensionLayout);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Action-side counterpart of ControlChangeResultSelector: it returns the concrete action
    /// change nodes unchanged and ignores the steps and positions.
    /// </summary>
    internal sealed class ActionChangeResultSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ConcreteActionChange, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        internal static readonly ActionChangeResultSelector Instance = new ActionChangeResultSelector();

        internal ActionChangeResultSelector()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ConcreteActionChange, ImmutableList<SyntaxNode>> cacacc, ImmutableArray<Position> positions)
        {
            return cacacc.Result;
        }
    }

    /// <summary>
    /// Writes a positioned action change with WriteActionChange. It then adds an Anchor edge when
    /// Detail is set, and Action edges to the folded page action nodes.
    /// </summary>
    internal sealed class PageActionWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Positioning, Folded<Identifier, ImmutableList<SyntaxNode>>, Folded<PageAction, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal PageActionWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Positioning psng, Folded<Identifier, ImmutableList<SyntaxNode>> aidacc, Folded<PageAction, ImmutableList<SyntaxNode>> paacc)
        {
            // As with controls, the action change node is written whether or not Detail is set,
            // and its id is the source of every edge that follows.
            int paDbx = CodeGraphWriterExtensions.WriteActionChange(graphWriter, psng, aidacc.Source);

            // As with controls, the anchor edge depends on Detail, and the anchor fold
            // must then hold exactly one node.
            if (detailingOptions.Detail)
            {
                SyntaxNode aid = ResultCollection.exactlyOne(aidacc.Result);
                int aidDbx = aid.Id;
                graphWriter.StartWriteEdge(paDbx, EdgeLabel.Anchor, aidDbx);
                graphWriter.StopWriteEdge();
            }

            WriteChildEdges(graphWriter,
                             detailingOptions,
                             paDbx,
                             paacc.Result,
                             SyntaxKind.PageAction,
                             EdgeLabel.Action,
                             FlowOptions.Skip);

            SyntaxNode self = new (paDbx, SyntaxKind.PageActionChange);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Writes an action property change. The node comes from WriteActionPropertyChange, the edge to
    /// the identifier node written under Detail is labelled Control, and the folded properties
    /// become property edges.
    /// </summary>
    internal sealed class PageActionControlWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Identifier, ImmutableList<SyntaxNode>>, Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal PageActionControlWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Identifier, ImmutableList<SyntaxNode>> aidacc, Folded<Property, ImmutableList<SyntaxNode>> pacc)
        {
            int paDbx = CodeGraphWriterExtensions.WriteActionPropertyChange(graphWriter, aidacc.Source);

            if (detailingOptions.Detail)
            {
                SyntaxNode aid = ResultCollection.exactlyOne(aidacc.Result);
                int aidDbx = aid.Id;
                graphWriter.StartWriteEdge(paDbx, EdgeLabel.Control, aidDbx);
                graphWriter.StopWriteEdge();
            }

            WritePropertyEdges(graphWriter, paDbx, pacc.Result);

            SyntaxNode self = new (paDbx, SyntaxKind.PageActionChange);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Action-side counterpart of PageControlExpressionWriter: identifier results become children
    /// of kind Expression under the Action label.
    /// </summary>
    internal sealed class PageActionExpressionWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Positioning, Folded<Identifier, ImmutableList<SyntaxNode>>, Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal PageActionExpressionWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Positioning psng, Folded<Identifier, ImmutableList<SyntaxNode>> aidacc, Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>> idsacc)
        {
            int paDbx = CodeGraphWriterExtensions.WriteActionExpressionChange(graphWriter, psng, aidacc.Source);

            if (detailingOptions.Detail)
            {
                SyntaxNode aid = ResultCollection.exactlyOne(aidacc.Result);
                int aidDbx = aid.Id;
                graphWriter.StartWriteEdge(paDbx, EdgeLabel.Anchor, aidDbx);
                graphWriter.StopWriteEdge();
            }

            WriteChildEdges(graphWriter,
                             detailingOptions,
                             paDbx,
                             idsacc.Result,
                             SyntaxKind.Expression,
                             EdgeLabel.Action,
                             FlowOptions.Skip);

            // All action change writers return their node under PageActionChange, just as the
            // control change writers use PageControlChange.
            SyntaxNode self = new (paDbx, SyntaxKind.PageActionChange);
            return ImmutableList<SyntaxNode>.Empty.Add(self);
        }
    }

    /// <summary>
    /// Action-side fold case with no nodes; it ignores the steps and returns the shared empty
    /// collection.
    /// </summary>
    internal sealed class EmptyActionResultProvider : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
        internal static readonly EmptyActionResultProvider Instance = new EmptyActionResultProvider();

        internal EmptyActionResultProvider()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
        {
            return ResultCollection.empty;
        }
    }
}
