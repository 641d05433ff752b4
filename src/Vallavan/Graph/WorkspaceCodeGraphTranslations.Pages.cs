/*
 * Turns the folded child results of AL object declarations into labelled graph edges, and joins
 * the child results of pages and page extensions into one list. The edge writers
 * (ProcedureTranslationFactory and PageEdgeWriter) first get the current object's node number from
 * ObjectNode. They then walk the folded SyntaxNode list and, for each child, write one edge from
 * that number to the child's Id, with a label chosen by the child's Kind. Each returns a
 * one-element list holding an Object node, so the enclosing fold sees the object as a single
 * result. The combiners are curried in two stages: the first Invoke captures the earlier
 * accumulators in a step object, and the step's Invoke receives the rest. Every edge is written as
 * a StartWriteEdge call followed at once by StopWriteEdge.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
namespace Vallavan.Graph
{
  
public static partial class WorkspaceCodeGraphTranslations
{
  internal sealed partial class ProcedureTranslationFactory : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, string, FSharpList<ObjectReference>, Folded<Tuple<Property, ProcedureDeclaration>, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
  {
    /// <summary>
    /// Of the arguments, only ibacc is read. Its Result list decides which edges are written. The
    /// other values come from instance fields.
    /// </summary>
    public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg10, string _arg9, FSharpList<ObjectReference> _arg8, Folded<Tuple<Property, ProcedureDeclaration>, ImmutableList<SyntaxNode>> ibacc, ImmutableArray<Position> _arg7)
    {
      // The node number is fetched before anything else because every edge below, including those
      // from the base-object pass, starts from it.
      int mappedNodeNr = WorkspaceCodeGraphTranslations.ObjectNode(
        graphWriter,
        context,
        alObject,
        currentObject);
      // ExtendsEdgeWriter is built around the same mappedNodeNr, so any edge it writes for a base
      // object leaves from this object's node. These are written before the child edges.
      WorkspaceCodeGraphTranslations.ForEachBaseObject(
        currentObject,
        context,
        new WorkspaceCodeGraphTranslations.ExtendsEdgeWriter(
          graphWriter,
          context,
          mappedNodeNr));
      SyntaxNode enumerator;
      {
        ImmutableList<SyntaxNode> enumerator_ =
          ibacc.Result;
        // Enumerating by hand with try/finally matches a foreach loop. The enumerator is disposed
        // even when the default case throws.
        ImmutableList<SyntaxNode>.Enumerator enumerator0 = enumerator_.GetEnumerator();
        try
        {
          while (enumerator0.MoveNext())
          {
            SyntaxNode current =
              enumerator0.Current;
            // Only Property and ProcedureDeclaration children are expected here. For example, with
            // mappedNodeNr 7, the children [Property 12, ProcedureDeclaration 15] give the edges
            // 7-Property->12 and 7-Procedure->15, in list order.
            switch (current.Kind)
            {
              case SyntaxKind.Property:
                {
                  int to_ =
                    current.Id;
                  // Each StartWriteEdge is closed by StopWriteEdge before the next edge begins, so
                  // edges never overlap in the writer.
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Property, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              case SyntaxKind.ProcedureDeclaration:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Procedure, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              default:
                {
                  // Any other kind ends the whole translation. Edges for earlier children in the
                  // list have already been passed to graphWriter by this point.
                  throw new UnmappedResultException(current);
                }
            }
          }
        }
        finally
        {
          enumerator0.Dispose();
        }
      }
      // Even when ibacc.Result is empty and no child edge was written, the object node is still
      // returned. The parent can then link to it through its Id, mappedNodeNr.
      enumerator = new SyntaxNode(mappedNodeNr, SyntaxKind.Object);
      return ImmutableList<SyntaxNode>.Empty.Add(enumerator);
    }

  }

  /// <summary>
  /// Holds no state. Its Invoke takes the first five curried arguments and returns a
  /// PageCombinerStep, which waits for the analysis-views and code-section accumulators.
  /// </summary>
  [Serializable]
  internal sealed class PageCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Property, ImmutableList<SyntaxNode>>, FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<PageViews, ImmutableList<SyntaxNode>>>, FSharpFunc<FSharpOption<Folded<AnalysisViews, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>>>
  {
    /// <summary>
    /// Because the combiner captures nothing, one shared instance is enough for all callers.
    /// </summary>
    internal static readonly PageCombiner Instance = new(
      );

    [DebuggerNonUserCode]
    internal PageCombiner()
    {
    }

    [DebuggerNonUserCode]
    public override FSharpFunc<FSharpOption<Folded<AnalysisViews, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>> Invoke(FSharpList<SyntaxTranslation.Step> _arg26, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>> placc, FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>> paacc, FSharpOption<Folded<PageViews, ImmutableList<SyntaxNode>>> pvacc)
    {
      // Every captured argument is passed by name into the step, which keeps them until the last
      // two arguments arrive.
      return new 
        PageCombinerStep(pageCombiner: this, _arg26: _arg26, pacc: pacc, placc: placc, paacc: paacc, pvacc: pvacc);
    }

  }

  /// <summary>
  /// Carries the property, layout, actions and views accumulators from PageCombiner.Invoke to the
  /// final call. Its fields are set only in the constructor.
  /// </summary>
  [Serializable]
  internal sealed class PageCombinerStep : OptimizedClosures.FSharpFunc<FSharpOption<Folded<AnalysisViews, ImmutableList<SyntaxNode>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
  {
    /// <summary>
    /// The back-reference to the combiner is hidden from debugger variable views. The captured
    /// accumulators stay visible.
    /// </summary>
    [DebuggerBrowsable(
      DebuggerBrowsableState.Never)]
    public PageCombiner pageCombiner;

    public FSharpList<SyntaxTranslation.Step> _arg26;

    public Folded<Property, ImmutableList<SyntaxNode>> pacc;

    public FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>> placc;

    public FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>> paacc;

    public FSharpOption<Folded<PageViews, ImmutableList<SyntaxNode>>> pvacc;

    [DebuggerNonUserCode]
    internal PageCombinerStep(PageCombiner pageCombiner, FSharpList<SyntaxTranslation.Step> _arg26, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageLayout, ImmutableList<SyntaxNode>>> placc, FSharpOption<Folded<PageActions, ImmutableList<SyntaxNode>>> paacc, FSharpOption<Folded<PageViews, ImmutableList<SyntaxNode>>> pvacc)
    {
      this.pageCombiner = pageCombiner;
      this._arg26 = _arg26;
      this.pacc = pacc;
      this.placc = placc;
      this.paacc = paacc;
      this.pvacc = pvacc;
    }

    /// <summary>
    /// Builds the page's child list in a fixed order: properties, layout, actions, views, analysis
    /// views, then the code section. Example: 2 property nodes, no layout, 1 action node, no views,
    /// no analysis views and 3 code nodes give 6 nodes in that order.
    /// </summary>
    public override ImmutableList<SyntaxNode> Invoke(FSharpOption<Folded<AnalysisViews, ImmutableList<SyntaxNode>>> pavacc, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>> cacc)
    {
      ImmutableList<SyntaxNode> withLayout;
      // An F# None option is represented as null, so a missing layout section adds nothing and the
      // property list passes through unchanged.
      if (placc != null)
      {
        withLayout =
          pacc.Result.AddRange(placc.Value.Result);
      }
      else
      {
        withLayout = pacc.Result;
      }
      ImmutableList<SyntaxNode> withActions;
      // Same None-as-null rule as for layout. Each stage builds on the previous stage's result,
      // whether or not a section was present.
      if (paacc != null)
      {
        withActions =
          withLayout.AddRange(paacc.Value.Result);
      }
      else
      {
        withActions = withLayout;
      }
      ImmutableList<SyntaxNode> withViews;
      if (pvacc != null)
      {
        withViews =
          withActions.AddRange(pvacc.Value.Result);
      }
      else
      {
        withViews = withActions;
      }
      ImmutableList<SyntaxNode> withAnalysisViews;
      // pavacc comes in on the final call rather than being captured, but it is added in its place
      // in the order, after the views.
      if (pavacc != null)
      {
        withAnalysisViews =
          withViews.AddRange(pavacc.Value.Result);
      }
      else
      {
        withAnalysisViews = withViews;
      }
      ImmutableList<SyntaxNode> mappedNode =
        cacc.Result;
      // The code-section accumulator is not optional, so its nodes are always appended, last. It
      // may still contribute nothing when its Result list is empty.
      return withAnalysisViews.AddRange(mappedNode);
    }

  }

  /// <summary>
  /// Writes the edges from a page object node to its folded children. Unlike the procedure writer,
  /// it does not walk base objects, and it accepts layout, actions, views, analysis views, triggers
  /// and variable sections.
  /// </summary>
  [Serializable]
  internal sealed class PageEdgeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, int, string, Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
  {
    /// <summary>
    /// Together with alObject, this is handed to ObjectNode to get the page's node number on each
    /// Invoke.
    /// </summary>
    public int currentObject;

    public AlObject alObject;

    public ICodeGraphWriter graphWriter;

    public BuildContext context;

    /// <summary>
    /// Read only for VariableDeclarations children, to decide whether variable edges are written.
    /// </summary>
    public GraphDetailingOptions detailingOptions;

    [DebuggerNonUserCode]
    internal PageEdgeWriter(int currentObject, AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions)
    {
      this.currentObject = currentObject;
      this.alObject = alObject;
      this.graphWriter = graphWriter;
      this.context = context;
      this.detailingOptions = detailingOptions;
    }

    /// <summary>
    /// Only pbacc's Result is read. Its contents are expected to be the list built by
    /// PageCombinerStep, so any kind PageCombinerStep can produce must have a case below.
    /// </summary>
    public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg25, int _arg24, string _arg23, Folded<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>, ImmutableList<SyntaxNode>> pbacc, ImmutableArray<Position> _arg22)
    {
      // Fetched once per call. All edges written in the loop share this source number.
      int mappedNodeNr = WorkspaceCodeGraphTranslations.ObjectNode(
        graphWriter,
        context,
        alObject,
        currentObject);
      SyntaxNode enumerator;
      {
        ImmutableList<SyntaxNode> enumerator_ =
          pbacc.Result;
        ImmutableList<SyntaxNode>.Enumerator enumerator0 = enumerator_.GetEnumerator();
        try
        {
          while (enumerator0.MoveNext())
          {
            SyntaxNode current =
              enumerator0.Current;
            // Maps each child kind to its edge label. Example: with mappedNodeNr 4, a PageLayout
            // node with Id 20 gives the edge 4-Layout->20.
            switch (current.Kind)
            {
              case SyntaxKind.Property:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Property, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              case SyntaxKind.Trigger:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Trigger, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              // Variable results are always accepted here, but an edge is written only when
              // Detail is set. Otherwise they are dropped without error, unlike
              // unknown kinds.
              case SyntaxKind.VariableDeclarations:
                {
                  // With Detail false, no edge is written for the variable child, but later
                  // children are still processed.
                  if (detailingOptions.Detail)
                  {
                    int to_ =
                      current.Id;
                    graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Variable, to_);
                    graphWriter.StopWriteEdge();
                  }
                  break;
                }
              case SyntaxKind.ProcedureDeclaration:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Procedure, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              // PageLayout, PageActions, PageViews and AnalysisViews map one-to-one onto the
              // Layout, Actions, Views and AnalysisViews labels.
              case SyntaxKind.PageLayout:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Layout, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              case SyntaxKind.PageActions:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Actions, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              case SyntaxKind.PageViews:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.Views, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              case SyntaxKind.AnalysisViews:
                {
                  int to_ =
                    current.Id;
                  graphWriter.StartWriteEdge(mappedNodeNr, EdgeLabel.AnalysisViews, to_);
                  graphWriter.StopWriteEdge();
                  break;
                }
              default:
                {
                  // Kinds not listed above stop the page translation. Edges for earlier children
                  // have already been written.
                  throw new UnmappedResultException(current);
                }
            }
          }
        }
        finally
        {
          enumerator0.Dispose();
        }
      }
      // As in the procedure writer, the caller gets back a single Object node carrying the page's
      // node number, not the child nodes.
      enumerator = new SyntaxNode(mappedNodeNr, SyntaxKind.Object);
      return ImmutableList<SyntaxNode>.Empty.Add(enumerator);
    }

  }

  /// <summary>
  /// Works like PageCombiner but with the page-extension section types. Its first Invoke captures
  /// the property, extension layout, extension actions and extension views accumulators in a
  /// PageExtensionCombinerStep.
  /// </summary>
  [Serializable]
  internal sealed class PageExtensionCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Property, ImmutableList<SyntaxNode>>, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>>, FSharpOption<Folded<PageExtensionViews, ImmutableList<SyntaxNode>>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>>>
  {
    /// <summary>
    /// Like PageCombiner.Instance, a single stateless instance is shared.
    /// </summary>
    internal static readonly PageExtensionCombiner Instance = new(
      );

    [DebuggerNonUserCode]
    internal PageExtensionCombiner()
    {
    }

    [DebuggerNonUserCode]
    public override FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, ImmutableList<SyntaxNode>>>, FSharpFunc<Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>> Invoke(FSharpList<SyntaxTranslation.Step> _arg32, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, ImmutableList<SyntaxNode>>> pvaccOpt)
    {
      // The combiner passes itself in as translator, and the step stores it in the Translator
      // field.
      return new 
        PageExtensionCombinerStep(translator: this, _arg32: _arg32, pacc: pacc, pelaccOpt: pelaccOpt, peaaccOpt: peaaccOpt, pvaccOpt: pvaccOpt);
    }

  }

  [Serializable]
  internal sealed partial class PageExtensionCombinerStep : OptimizedClosures.FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, ImmutableList<SyntaxNode>>>, Folded<Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
  {
    /// <summary>
    /// The back-reference is hidden from debugger variable views, as in PageCombinerStep.
    /// </summary>
    [DebuggerBrowsable(
      DebuggerBrowsableState.Never)]
    public PageExtensionCombiner Translator;

    public FSharpList<SyntaxTranslation.Step> _arg32;

    public Folded<Property, ImmutableList<SyntaxNode>> pacc;

    public FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>> pelaccOpt;

    public FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>> peaaccOpt;

    public FSharpOption<Folded<PageExtensionViews, ImmutableList<SyntaxNode>>> pvaccOpt;

    /// <summary>
    /// Only stores the captured arguments. The optional sections keep their None-as-null form for
    /// the step's final call to check.
    /// </summary>
    [DebuggerNonUserCode]
    internal PageExtensionCombinerStep(PageExtensionCombiner translator, FSharpList<SyntaxTranslation.Step> _arg32, Folded<Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Folded<PageExtensionLayout, ImmutableList<SyntaxNode>>> pelaccOpt, FSharpOption<Folded<PageExtensionActions, ImmutableList<SyntaxNode>>> peaaccOpt, FSharpOption<Folded<PageExtensionViews, ImmutableList<SyntaxNode>>> pvaccOpt)
    {
      Translator = translator;
      this._arg32 = _arg32;
      this.pacc = pacc;
      this.pelaccOpt = pelaccOpt;
      this.peaaccOpt = peaaccOpt;
      this.pvaccOpt = pvaccOpt;
    }
  }
}
}
