/*
 * Turns a folded page syntax tree into code-graph nodes and edges. Each builder class is an F#
 * function object that a fold calls for one kind of page element, after that element's properties,
 * controls and actions have already been folded into lists of SyntaxNode. A builder first writes
 * its own node through PageCodeGraphWriter to get a node id. It then records that id against the
 * element's identifier in the declarationIndex and identifierIndex dictionaries, writes edges from
 * that id to the folded children and properties, and returns a one-item list holding the new node.
 * Merger classes join the lists from two sibling results, and the empty-result singletons return
 * the empty list for cases that add no node.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Folder;
using Vallavan.Syntax;
namespace Vallavan.Graph {
  public static partial class WorkspaceCodeGraphTranslations {

    internal sealed partial class PageControlBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>,
                      Identifier, ObjectReference,
                      Folded<Property, ImmutableList<SyntaxNode>>,
            ImmutableList<SyntaxNode>> {
      /// <summary>
      /// Writes the node for a page control that refers to an object, then links it to whatever the
      /// object reference resolves to. The node must be written first because its id is the source
      /// of every edge that follows. The resolved-object edges go through a CoObjectEdgeWriter
      /// bound to that id, and property edges come after them. If the writer hands back id 12, the
      /// result is [SyntaxNode(12, PageControl)].
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, ObjectReference coref, Folded<Property, ImmutableList<SyntaxNode>> pacc) {
        int currentEdgeSourceNode;
        currentEdgeSourceNode = PageCodeGraphWriter.WriteReferencingPageControlNode(graphWriter, id);
        // Registers the control's identifier with the new node id in both index dictionaries,
        // marked as a declaration rather than a use.
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        // currentObject and context are fields of this builder. The edge writer is given the node
        // id so that any edge it writes starts at this control.
        WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, coref, new WorkspaceCodeGraphTranslations.CoObjectEdgeWriter(graphWriter, context, currentEdgeSourceNode));
        // pacc.Result is the list produced by folding this control's properties; those nodes are
        // linked from this node as property edges.
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageControl);
        // A fresh one-element immutable list is returned, so mergers can concatenate results
        // without altering this one.
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// First stage of a page group. When called with the steps, kind, identifier, folded properties
    /// and folded controls, it writes nothing to the graph. Instead it returns a
    /// PageGroupActionsBuilder that waits for the folded actions, which matches the curried F# type
    /// whose last argument is the action fold.
    /// </summary>
    [Serializable]
    internal sealed class PageGroupBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, PageGroupKind, Identifier,
                              Folded<Property, ImmutableList<SyntaxNode>>,
                        Folded<PageControl, ImmutableList<SyntaxNode>>,
                    FSharpFunc<Folded<PageAction, ImmutableList<SyntaxNode>>,
                          ImmutableList<SyntaxNode>>> {
      /// <summary>
      /// Writer handed on to the second-stage builder, which reads it back through Parent.
      /// </summary>
      public ICodeGraphWriter graphWriter;
      /// <summary>
      /// The indexes are passed in rather than created here, so the caller decides which builders
      /// share one declaration map.
      /// </summary>
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal PageGroupBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override FSharpFunc<Folded<PageAction, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, PageGroupKind groupKind, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc, Folded<PageControl, ImmutableList<SyntaxNode>> pcacc) {
        // Every argument is captured in the returned object. No node is written and nothing is
        // indexed until that object is invoked with the actions.
        return new PageGroupActionsBuilder(graphWriter, declarationIndex, identifierIndex, this, steps, groupKind, id, pacc, pcacc);
      }
    }

    /// <summary>
    /// Second stage of a page group. It carries every argument of the first stage plus a Parent
    /// link, and its Invoke does all of the graph writing for the group.
    /// </summary>
    [Serializable]
    internal sealed class PageGroupActionsBuilder
      : FSharpFunc<Folded<PageAction, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;
      /// <summary>
      /// Kept out of the debugger's variable view. Parent is the PageGroupBuilder that created this
      /// instance.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public PageGroupBuilder Parent;
      public FSharpList<SyntaxTranslation.Step> steps;
      public PageGroupKind groupKind;
      public Identifier id;
      public Folded<Property, ImmutableList<SyntaxNode>> pacc;
      public Folded<PageControl, ImmutableList<SyntaxNode>> pcacc;

      internal PageGroupActionsBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, PageGroupBuilder parent, FSharpList<SyntaxTranslation.Step> steps, PageGroupKind groupKind, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc, Folded<PageControl, ImmutableList<SyntaxNode>> pcacc) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
        Parent = parent;
        this.steps = steps;
        this.groupKind = groupKind;
        this.id = id;
        this.pacc = pacc;
        this.pcacc = pcacc;
      }

      /// <summary>
      /// Writes the group node and indexes it. It then writes Control edges to the folded controls,
      /// Action edges to the folded actions, and finally property edges, all starting at the
      /// group's node id. The writer and indexes are read from Parent, which holds the same
      /// references that were copied into this object's own fields.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(Folded<PageAction, ImmutableList<SyntaxNode>> paacc) {
        var parent = Parent;
        int currentEdgeSourceNode;
        // The group's node id must exist before any of the three edge groups below can be written
        // from it.
        currentEdgeSourceNode = PageCodeGraphWriter.WritePageGroupNode(parent.graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(parent.declarationIndex, parent.identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        // pcacc comes from the first stage and paacc from this call, so both the controls and the
        // actions are linked from the same node.
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(parent.graphWriter, currentEdgeSourceNode, pcacc.Result, SyntaxKind.PageControl, EdgeLabel.Control);
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(parent.graphWriter, currentEdgeSourceNode, paacc.Result, SyntaxKind.PageAction, EdgeLabel.Action);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(parent.graphWriter, currentEdgeSourceNode, pacc.Result);
        // The group is returned with kind PageControl, the same kind PageControlBuilder returns,
        // so a group's result looks like a control's result to the caller.
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageControl);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Result for a step case that yields no graph nodes. The steps argument does not affect the
    /// result.
    /// </summary>
    [Serializable]
    internal sealed class EmptyStepResult4 : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>> {
      internal EmptyStepResult4() {
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
        return ResultCollection.empty;
      }

      /// <summary>
      /// One shared instance is enough because the class keeps no state.
      /// </summary>
      internal static readonly EmptyStepResult4 Instance = new EmptyStepResult4();
    }

    /// <summary>
    /// Combines two sibling control-area results into one list, keeping the first result's nodes
    /// ahead of the second's.
    /// </summary>
    [Serializable]
    internal sealed class PageControlAreaMerger
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<PageControlArea, ImmutableList<SyntaxNode>>, Folded<PageControlArea, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
      internal PageControlAreaMerger() {
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<PageControlArea, ImmutableList<SyntaxNode>> pca1acc, Folded<PageControlArea, ImmutableList<SyntaxNode>> pca2acc) {
        var pca1 = pca1acc.Result;
        var pca2 = pca2acc.Result;
        // AddRange on an ImmutableList returns a new list and leaves both inputs unchanged. For
        // example, [3] and [7, 8] give [3, 7, 8], and two empty lists give an empty list.
        return pca1.AddRange(pca2);
      }

      /// <summary>
      /// A stateless singleton, shared by every use.
      /// </summary>
      internal static readonly PageControlAreaMerger Instance = new PageControlAreaMerger();
    }

    /// <summary>
    /// Writes a page area node, links it with Control edges to the controls folded inside it, then
    /// adds property edges. Unlike the control and action builders, its result node carries
    /// SyntaxKind.PageControlArea, which is the element type that PageControlAreaMerger combines.
    /// </summary>
    [Serializable]
    internal sealed class PageControlAreaBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<PageControl, ImmutableList<SyntaxNode>>,
                               Folded<Property, ImmutableList<SyntaxNode>>,
                           ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal PageControlAreaBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<PageControl, ImmutableList<SyntaxNode>> pcacc, Folded<Property, ImmutableList<SyntaxNode>> pacc) {
        int currentEdgeSourceNode;
        // Writing the area node first supplies the id used as the source of both edge groups
        // below.
        currentEdgeSourceNode = PageCodeGraphWriter.WritePageAreaNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, currentEdgeSourceNode, pcacc.Result, SyntaxKind.PageControl, EdgeLabel.Control);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageControlArea);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Returns the shared empty list for an action case that adds nothing to the graph. It behaves
    /// like EmptyStepResult4 but is a separate type.
    /// </summary>
    [Serializable]
    internal sealed class EmptyActionResult : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>> {
      internal EmptyActionResult() {
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
        return ResultCollection.empty;
      }

      internal static readonly EmptyActionResult Instance = new EmptyActionResult();
    }

    /// <summary>
    /// Joins two folded action lists in order, first list then second, so a run of sibling actions
    /// becomes one list. As with the control-area merger, [1] and [2] give [1, 2].
    /// </summary>
    [Serializable]
    internal sealed class PageActionMerger
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<PageAction, ImmutableList<SyntaxNode>>, Folded<PageAction, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>> {
      internal PageActionMerger() {
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<PageAction, ImmutableList<SyntaxNode>> pa1acc, Folded<PageAction, ImmutableList<SyntaxNode>> pa2acc) {
        var pa1 = pa1acc.Result;
        var pa2 = pa2acc.Result;
        // Both inputs stay unchanged; the joined list is a new immutable list.
        return pa1.AddRange(pa2);
      }

      internal static readonly PageActionMerger Instance = new PageActionMerger();
    }

    /// <summary>
    /// Builds an action that has properties but no child actions. It writes the node, adds the
    /// declaration index entry, then writes property edges from the node, and returns one
    /// PageAction node.
    /// </summary>
    [Serializable]
    internal sealed class PropertyActionBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Property, ImmutableList<SyntaxNode>>,
                               ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal PropertyActionBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc) {
        int currentEdgeSourceNode;
        // The node id returned here becomes both the indexed declaration target and the source of
        // the property edges.
        currentEdgeSourceNode = PageCodeGraphWriter.WritePropertyActionNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageAction);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// The smallest action case: it takes only an identifier, so it writes the node and indexes it
    /// without writing any edges.
    /// </summary>
    [Serializable]
    internal sealed class SimpleActionBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier,
                         ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal SimpleActionBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id) {
        int currentEdgeSourceNode;
        currentEdgeSourceNode = PageCodeGraphWriter.WriteSimpleActionNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        // Even without edges the node is returned, so an enclosing fold can still link to it as an
        // action.
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageAction);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Builds an action that contains other actions. Its child actions arrive already folded in
    /// paacc and are linked with Action edges before the properties are written.
    /// </summary>
    [Serializable]
    internal sealed class NestedActionBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Property, ImmutableList<SyntaxNode>>,
                              Folded<PageAction, ImmutableList<SyntaxNode>>,
                      ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal NestedActionBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc, Folded<PageAction, ImmutableList<SyntaxNode>> paacc) {
        int currentEdgeSourceNode;
        currentEdgeSourceNode = PageCodeGraphWriter.WriteNestedActionNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        // The children are written as nodes by their own builders, so here only the Action edges
        // from this node to their ids are added.
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, currentEdgeSourceNode, paacc.Result, SyntaxKind.PageAction, EdgeLabel.Action);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        // For example, if WriteNestedActionNode returned 15, the result is [SyntaxNode(15,
        // PageAction)]. An enclosing builder sees this as one action, however many children it
        // has.
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageAction);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Builds an action that names another identifier. The Reference edge to the referenced node is
    /// written only when detailingOptions.Detail is set. Otherwise ridacc is not read, and only the
    /// node, the index entry and the property edges are produced.
    /// </summary>
    [Serializable]
    internal sealed class ReferencingActionBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Identifier, ImmutableList<SyntaxNode>>,
                                Folded<Property, ImmutableList<SyntaxNode>>,
                            ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      /// <summary>
      /// Decides whether the Reference edge is written.
      /// </summary>
      public GraphDetailingOptions detailingOptions;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal ReferencingActionBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Identifier, ImmutableList<SyntaxNode>> ridacc, Folded<Property, ImmutableList<SyntaxNode>> pacc) {
        int currentEdgeSourceNode;
        currentEdgeSourceNode = PageCodeGraphWriter.WriteReferencingActionNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        if (detailingOptions.Detail) {
          // The referenced identifier's fold is expected to produce exactly one node, and
          // exactlyOne is used to take it out of the list. Its id becomes the edge target.
          var it = ResultCollection.exactlyOne(ridacc.Result);
          var itId = it.Id;
          // Edges are written as a start and stop pair, and this edge is closed before the
          // property edges begin.
          graphWriter.StartWriteEdge(currentEdgeSourceNode, EdgeLabel.Reference, itId);
          graphWriter.StopWriteEdge();
        }
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageAction);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Same steps as PropertyActionBuilder. The only difference is the PageCodeGraphWriter method
    /// that writes the node.
    /// </summary>
    [Serializable]
    internal sealed class PlainActionBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Property, ImmutableList<SyntaxNode>>,
                         ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal PlainActionBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc) {
        int currentEdgeSourceNode;
        currentEdgeSourceNode = PageCodeGraphWriter.WritePlainActionNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageAction);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Same node, index and property-edge sequence as PlainActionBuilder. Only the node-writing
    /// call differs.
    /// </summary>
    [Serializable]
    internal sealed class DefaultActionBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Property, ImmutableList<SyntaxNode>>,
                         ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal DefaultActionBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc) {
        int currentEdgeSourceNode;
        currentEdgeSourceNode = PageCodeGraphWriter.WriteDefaultActionNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageAction);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Follows the same sequence as the other property-carrying actions. The node is written
    /// through WriteValueActionNode.
    /// </summary>
    [Serializable]
    internal sealed class ValueActionBuilder
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Property, ImmutableList<SyntaxNode>>,
                         ImmutableList<SyntaxNode>> {
      public ICodeGraphWriter graphWriter;
      public Dictionary<int, int> declarationIndex;
      public Dictionary<int, int> identifierIndex;

      internal ValueActionBuilder(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc) {
        int currentEdgeSourceNode;
        currentEdgeSourceNode = PageCodeGraphWriter.WriteValueActionNode(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, currentEdgeSourceNode, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, currentEdgeSourceNode, pacc.Result);
        var node = new SyntaxNode(currentEdgeSourceNode, SyntaxKind.PageAction);
        var nodes = ImmutableList<SyntaxNode>.Empty;
        return nodes.Add(node);
      }
    }

    /// <summary>
    /// Handles a concrete action whose inner fold has already produced the action's nodes. It
    /// writes nothing itself.
    /// </summary>
    [Serializable]
    internal sealed class ConcreteActionPassthrough
      : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<ConcretePageAction, ImmutableList<SyntaxNode>>,
                                 ImmutableArray<Position>,
                             ImmutableList<SyntaxNode>> {
      internal ConcreteActionPassthrough() {
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<ConcretePageAction, ImmutableList<SyntaxNode>> cpaacc, ImmutableArray<Position> positions) {
        // The inner list is handed up unchanged. For example, [SyntaxNode(20, PageAction)] comes
        // back as the same list.
        return cpaacc.Result;
      }

      /// <summary>
      /// A stateless singleton, like the other empty and merge helpers in this class.
      /// </summary>
      internal static readonly ConcreteActionPassthrough Instance = new ConcreteActionPassthrough();
    }

    [Serializable]
    internal sealed partial class EmptyFallbackResult : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>> {
      internal EmptyFallbackResult() {
      }

      /// <summary>
      /// Returns the shared empty list, whatever steps are passed, in the same way as
      /// EmptyStepResult4 and EmptyActionResult.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
        return ResultCollection.empty;
      }
    }
  }
}
