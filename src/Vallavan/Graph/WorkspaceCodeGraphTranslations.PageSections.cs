/*
 * Turns folded page-section syntax results into nodes and edges of a code graph. Each nested class
 * is an F# function object that a fold calls with the already-translated results of a construct's
 * parts. The writer classes open a node through the ICodeGraphWriter, use the id it returns,
 * optionally record that id in the declaration and identifier dictionaries, then link the node to
 * the child node ids found in the folded results, and return a one-element list with the new node.
 * The Concat classes join two result lists, so a sequence of areas or views reaches its container
 * writer as one flat list. Request pages take two calls: RequestPageWriterFactory captures the
 * folded parts and returns a RequestPageWriter, which writes the node when it is later given an
 * identifier and positions.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Vallavan.Folder;

using Vallavan.Syntax;

namespace Vallavan.Graph
{
  public static partial class WorkspaceCodeGraphTranslations
  {
    internal sealed partial class EmptyFallbackResult : global::Microsoft.FSharp.Core.FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
      /// <summary>
      /// Shared instance created once by the static constructor below; callers use this instead of
      /// constructing new objects.
      /// </summary>
      internal static readonly global::Vallavan.Graph.WorkspaceCodeGraphTranslations.EmptyFallbackResult Instance;

      static EmptyFallbackResult()
      {
        Instance = new global::Vallavan.Graph.WorkspaceCodeGraphTranslations.EmptyFallbackResult();
      }
    }

    /// <summary>
    /// Merges the node lists of two folded PageActionArea results into one list, keeping the first
    /// argument's nodes ahead of the second's.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConcatNodeListsFunction : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<PageActionArea, ImmutableList<SyntaxNode>>, Folded<PageActionArea, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
      /// <summary>
      /// The class has no fields of its own, so a single instance serves every call.
      /// </summary>
      internal static readonly global::Vallavan.Graph.WorkspaceCodeGraphTranslations.ConcatNodeListsFunction Instance;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ConcatNodeListsFunction()
      {
      }

      /// <summary>
      /// The steps argument is part of the fold's function shape and plays no part in the merge.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<PageActionArea, ImmutableList<SyntaxNode>> paa1cc, Folded<PageActionArea, ImmutableList<SyntaxNode>> paa2cc)
      {
        var first = paa1cc.Result;
        var second = paa2cc.Result;
        // ImmutableList.AddRange returns a new list and leaves both inputs unchanged; for example
        // first [A] and second [B, C] give [A, B, C].
        return first.AddRange(second);
      }

      static ConcatNodeListsFunction()
      {
        Instance = new global::Vallavan.Graph.WorkspaceCodeGraphTranslations.ConcatNodeListsFunction();
      }
    }

    /// <summary>
    /// Writes one action area node. It runs after the area's actions and properties have been
    /// folded, because it links to the node ids already held in those results.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PageActionAreaWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<PageAction, ImmutableList<SyntaxNode>>, Folded<Property, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
      /// <summary>
      /// Graph writer that receives every node and edge this closure writes.
      /// </summary>
      public ICodeGraphWriter graphWriter;

      /// <summary>
      /// Dictionary supplied by the constructor caller; passed unchanged to IndexDeclaration
      /// together with identifierIndex.
      /// </summary>
      public Dictionary<int, int> declarationIndex;

      public Dictionary<int, int> identifierIndex;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PageActionAreaWriter(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
      {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      /// <summary>
      /// Writes the area node first so its id exists before any edge uses it as the source, then
      /// indexes it, then adds the edges.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<PageAction, ImmutableList<SyntaxNode>> paacc, Folded<Property, ImmutableList<SyntaxNode>> pacc)
      {
        var nodeId = PageCodeGraphWriter.WriteActionArea(graphWriter, id);
        // Records the new node id under this area's identifier using the Declaration indexing
        // mode, so later lookups of the identifier can reach this node.
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, nodeId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        // Links the area to each folded action node with an Action edge, passing PageAction as the
        // child kind.
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, nodeId, paacc.Result, SyntaxKind.PageAction, EdgeLabel.Action);
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, nodeId, pacc.Result);
        var node = new SyntaxNode(nodeId, SyntaxKind.PageActionArea);
        // The one-element list is what the parent fold step receives as this area's Folded result.
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
      }
    }

    /// <summary>
    /// Writes one page view node, with an optional Layout edge and its property edges, and indexes
    /// it as a declaration.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PageViewWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Property, ImmutableList<SyntaxNode>>, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;

      public Dictionary<int, int> declarationIndex;

      public Dictionary<int, int> identifierIndex;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PageViewWriter(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
      {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      /// <summary>
      /// The positions argument is accepted to match the fold's function shape and is not read
      /// here.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>> laccOpt, ImmutableArray<Position> positions)
      {
        var nodeId = PageCodeGraphWriter.WriteView(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, nodeId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        int layoutId;
        SyntaxNode layoutNode;
        Folded<PageExtensionLayout, ImmutableList<SyntaxNode>> layoutAcc;
        // An F# option value of None is represented as null, so a view without a layout skips this
        // block and gets no Layout edge.
        if (laccOpt != null)
        {
          layoutAcc = laccOpt.Value;
          // The layout's folded result is handed to ResultCollection.exactlyOne to obtain the
          // single layout node, whose id becomes the edge target.
          layoutNode = ResultCollection.exactlyOne(layoutAcc.Result);
          layoutId = layoutNode.Id;
          // Each edge is bracketed by StartWriteEdge and StopWriteEdge, and that pair completes
          // before the property edges are written.
          graphWriter.StartWriteEdge(nodeId, EdgeLabel.Layout, layoutId);
          graphWriter.StopWriteEdge();
        }
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, nodeId, pacc.Result);
        var node = new SyntaxNode(nodeId, SyntaxKind.PageView);
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
      }
    }

    /// <summary>
    /// Joins the result of one page view tuple with the result of the remaining list of tuples, so
    /// a list of views folds into one flat node list.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConcatPageViewListsFunction : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<global::System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, Folded<FSharpList<global::System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
      internal static readonly global::Vallavan.Graph.WorkspaceCodeGraphTranslations.ConcatPageViewListsFunction Instance;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ConcatPageViewListsFunction()
      {
      }

      /// <summary>
      /// For example, a head view result [V1] and a tail result [V2, V3] give [V1, V2, V3]; the
      /// order of views is kept.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<global::System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> pv1acc, Folded<FSharpList<global::System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>> pv2acc)
      {
        var first = pv1acc.Result;
        var second = pv2acc.Result;
        return first.AddRange(second);
      }

      static ConcatPageViewListsFunction()
      {
        Instance = new global::Vallavan.Graph.WorkspaceCodeGraphTranslations.ConcatPageViewListsFunction();
      }
    }

    /// <summary>
    /// Writes one analysis view node with its property edges. Unlike PageViewWriter it has no
    /// layout part.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AnalysisViewWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folded<Property, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;

      public Dictionary<int, int> declarationIndex;

      public Dictionary<int, int> identifierIndex;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal AnalysisViewWriter(ICodeGraphWriter graphWriter, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
      {
        this.graphWriter = graphWriter;
        this.declarationIndex = declarationIndex;
        this.identifierIndex = identifierIndex;
      }

      /// <summary>
      /// The identifier is indexed as a declaration in the same way as page views and action areas.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folded<Property, ImmutableList<SyntaxNode>> pacc, ImmutableArray<Position> positions)
      {
        var nodeId = PageCodeGraphWriter.WriteAnalysisView(graphWriter, id);
        WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, nodeId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
        // Property edges come from the folded property result, whose nodes were written before
        // this call.
        WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, nodeId, pacc.Result);
        var node = new SyntaxNode(nodeId, SyntaxKind.AnalysisView);
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
      }
    }

    /// <summary>
    /// Joins the result of one analysis view with the result of the rest of the list, with the
    /// head's nodes first.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ConcatAnalysisViewListsFunction : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<AnalysisView, ImmutableList<SyntaxNode>>, Folded<FSharpList<AnalysisView>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
      internal static readonly global::Vallavan.Graph.WorkspaceCodeGraphTranslations.ConcatAnalysisViewListsFunction Instance;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ConcatAnalysisViewListsFunction()
      {
      }

      /// <summary>
      /// Only the two Result lists matter; av1acc covers a single AnalysisView and av2acc covers an
      /// FSharpList of them.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<AnalysisView, ImmutableList<SyntaxNode>> av1acc, Folded<FSharpList<AnalysisView>, ImmutableList<SyntaxNode>> av2acc)
      {
        var first = av1acc.Result;
        var second = av2acc.Result;
        return first.AddRange(second);
      }

      static ConcatAnalysisViewListsFunction()
      {
        Instance = new global::Vallavan.Graph.WorkspaceCodeGraphTranslations.ConcatAnalysisViewListsFunction();
      }
    }

    /// <summary>
    /// Writes the Actions container node and links it to every folded action area. It does not
    /// index anything, so it needs only the graph writer.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PageActionsNodeWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<PageActionArea, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PageActionsNodeWriter(ICodeGraphWriter graphWriter)
      {
        this.graphWriter = graphWriter;
      }

      /// <summary>
      /// The positions argument is not read; the node carries only its label and edges.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<PageActionArea, ImmutableList<SyntaxNode>> paaacc, ImmutableArray<Position> positions)
      {
        // StopWriteNode completes the node opened by StartWriteNode and returns the id used for
        // every edge below.
        graphWriter.StartWriteNode(NodeLabel.Actions);
        var nodeId = graphWriter.StopWriteNode();
        // Each area node in the folded list becomes the target of an Areas edge from the
        // container, with PageActionArea passed as the expected child kind.
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, nodeId, paaacc.Result, SyntaxKind.PageActionArea, EdgeLabel.Areas);
        var node = new SyntaxNode(nodeId, SyntaxKind.PageActions);
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
      }
    }

    /// <summary>
    /// Writes the Layout container node for a page and links it to each folded control area.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PageLayoutNodeWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<PageControlArea, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PageLayoutNodeWriter(ICodeGraphWriter graphWriter)
      {
        this.graphWriter = graphWriter;
      }

      /// <summary>
      /// Writes the layout container node and links each control area to it with Area edges. A
      /// child of a different kind is passed to WriteChildEdgesNoFlow along with the PageControlArea kind.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<PageControlArea, ImmutableList<SyntaxNode>> pcaacc, ImmutableArray<Position> positions)
      {
        // The container node is written before its edges, so its id exists when those edges use it
        // as their source.
        graphWriter.StartWriteNode(NodeLabel.Layout);
        var nodeId = graphWriter.StopWriteNode();
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, nodeId, pcaacc.Result, SyntaxKind.PageControlArea, EdgeLabel.Area);
        var node = new SyntaxNode(nodeId, SyntaxKind.PageLayout);
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
      }
    }

    /// <summary>
    /// Writes the Views container node. Its input is the folded list of view tuples, which
    /// ConcatPageViewListsFunction has already flattened into one node list.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PageViewsNodeWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<FSharpList<global::System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal PageViewsNodeWriter(ICodeGraphWriter graphWriter)
      {
        this.graphWriter = graphWriter;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<FSharpList<global::System.Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>> pv1acc)
      {
        graphWriter.StartWriteNode(NodeLabel.Views);
        var nodeId = graphWriter.StopWriteNode();
        // Each view node gets a View edge from the container, with PageView passed as the expected
        // child kind.
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, nodeId, pv1acc.Result, SyntaxKind.PageView, EdgeLabel.View);
        var node = new SyntaxNode(nodeId, SyntaxKind.PageViews);
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
      }
    }

    /// <summary>
    /// Writes the AnalysisViews container node and links it to every analysis view in the folded
    /// list.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AnalysisViewsNodeWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<FSharpList<AnalysisView>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal AnalysisViewsNodeWriter(ICodeGraphWriter graphWriter)
      {
        this.graphWriter = graphWriter;
      }

      public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<FSharpList<AnalysisView>, ImmutableList<SyntaxNode>> avlacc)
      {
        graphWriter.StartWriteNode(NodeLabel.AnalysisViews);
        var nodeId = graphWriter.StopWriteNode();
        // The child list comes from ConcatAnalysisViewListsFunction results, so it holds the
        // analysis view nodes in source order.
        WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(graphWriter, nodeId, avlacc.Result, SyntaxKind.AnalysisView, EdgeLabel.AnalysisView);
        var node = new SyntaxNode(nodeId, SyntaxKind.AnalysisViews);
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
      }
    }

    /// <summary>
    /// First stage of request page translation. It holds only the graph writer and returns a
    /// RequestPageWriter that captures the folded properties, optional layout and actions, and the
    /// code section result.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RequestPageWriterFactory : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Property, ImmutableList<SyntaxNode>>, FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>>, Folded<global::System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>>
    {
      public ICodeGraphWriter graphWriter;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RequestPageWriterFactory(ICodeGraphWriter graphWriter)
      {
        this.graphWriter = graphWriter;
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public override FSharpFunc<Identifier, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>> placc, FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>> paacc, Folded<global::System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc)
      {
        // Passing this factory as owner lets the returned writer use the owner's graph writer. No
        // graph output happens at this stage; it is deferred until the returned function is
        // called.
        return new WorkspaceCodeGraphTranslations.RequestPageWriter(graphWriter, this, steps, pacc, placc, paacc, cacc);
      }
    }

    /// <summary>
    /// Second stage of request page translation. It holds the parts captured by the factory and
    /// writes the request page node when called with an identifier and positions.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RequestPageWriter : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Identifier, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;

      /// <summary>
      /// Hidden from the debugger's variable view; Invoke reads the graph writer through this
      /// owner.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Graph.WorkspaceCodeGraphTranslations.RequestPageWriterFactory owner;

      /// <summary>
      /// Fold steps captured by the factory; Invoke does not read them.
      /// </summary>
      public FSharpList<SyntaxTranslation.Step> steps;

      public Folded<Property, ImmutableList<SyntaxNode>> pacc;

      public FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>> placc;

      public FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>> paacc;

      /// <summary>
      /// Folded result of the code section (variable declarations, procedure and event
      /// declarations). Invoke expects its nodes to be only Variable or Procedure kinds.
      /// </summary>
      public Folded<global::System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RequestPageWriter(ICodeGraphWriter graphWriter, WorkspaceCodeGraphTranslations.RequestPageWriterFactory owner, FSharpList<SyntaxTranslation.Step> steps, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>> placc, FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>> paacc, Folded<global::System.Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc)
      {
        this.graphWriter = graphWriter;
        this.owner = owner;
        this.steps = steps;
        this.pacc = pacc;
        this.placc = placc;
        this.paacc = paacc;
        this.cacc = cacc;
      }

      /// <summary>
      /// Writes the node, then its property edges, then the optional Layout and Actions edges, then
      /// one edge per code child. Unlike the view writers it does not call IndexDeclaration.
      /// </summary>
      public override ImmutableList<SyntaxNode> Invoke(Identifier identifier, ImmutableArray<Position> positions)
      {
        int nodeId, targetId;
        SyntaxNode layoutNode;
        Folded<PageLayout, ImmutableList<SyntaxNode>> layoutAcc;
        SyntaxNode actionsNode;
        Folded<PageActions, ImmutableList<SyntaxNode>> actionsAcc;
        ImmutableList<SyntaxNode> children;
        ImmutableList<SyntaxNode>.Enumerator enumerator;
        SyntaxNode child;
        SyntaxKind kind;
        // Copies the captured fields into locals; every graph write below goes through
        // factory.graphWriter.
        var factory = this.owner;
        var properties = this.pacc;
        var layoutOpt = this.placc;
        var actionsOpt = this.paacc;
        var childrenAcc = this.cacc;
        // The request page node has to exist before the edges below, because each one uses nodeId
        // as its source.
        factory.graphWriter.StartWriteNode(NodeLabel.RequestPage);
        nodeId = factory.graphWriter.StopWriteNode();
        WorkspaceCodeGraphTranslations.WritePropertyEdges(factory.graphWriter, nodeId, properties.Result);
        // Null means the option is None; with no layout block, no Layout edge is written.
        if (layoutOpt != null)
        {
          layoutAcc = layoutOpt.Value;
          layoutNode = ResultCollection.exactlyOne(layoutAcc.Result);
          targetId = layoutNode.Id;
          factory.graphWriter.StartWriteEdge(nodeId, EdgeLabel.Layout, targetId);
          factory.graphWriter.StopWriteEdge();
        }
        // The actions part is optional in the same way; if present, its single node becomes the
        // target of an Actions edge.
        if (actionsOpt != null)
        {
          actionsAcc = actionsOpt.Value;
          actionsNode = ResultCollection.exactlyOne(actionsAcc.Result);
          targetId = actionsNode.Id;
          factory.graphWriter.StartWriteEdge(nodeId, EdgeLabel.Actions, targetId);
          factory.graphWriter.StopWriteEdge();
        }
        // Walks the code section's nodes in order; for example children [Variable 7, Procedure 9]
        // give a Variable edge to 7 and then a Procedure edge to 9.
        children = childrenAcc.Result;
        enumerator = children.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            child = enumerator.Current;
            kind = child.Kind;
            // Only Variable and Procedure kinds get an edge; each of those cases continues to the
            // next child, so only other kinds reach the throw.
            switch (kind)
            {
              case SyntaxKind.Variable:
                targetId = child.Id;
                factory.graphWriter.StartWriteEdge(nodeId, EdgeLabel.Variable, targetId);
                factory.graphWriter.StopWriteEdge();
                continue;
              case SyntaxKind.Procedure:
                targetId = child.Id;
                factory.graphWriter.StartWriteEdge(nodeId, EdgeLabel.Procedure, targetId);
                factory.graphWriter.StopWriteEdge();
                continue;
            }

            // Any other kind, such as an event node, stops the loop with UnmappedResultException;
            // edges already written for earlier children stay in the graph writer.
            throw new UnmappedResultException(child);
          }
        }
        finally
        {
          // The finally block disposes the enumerator even when the loop ends with the exception
          // above.
          enumerator.Dispose();
        }

        // The node is tagged RequestPage so the parent fold step can route it by kind.
        var result = new SyntaxNode(nodeId, SyntaxKind.RequestPage);
        return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(result);
      }
    }
  }
}
