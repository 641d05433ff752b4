/*
 * Closure objects called by a fold over the syntax tree: each gets Folded values holding a syntax
 * Source and the Result node list already produced for that child, writes graph nodes and edges
 * through ICodeGraphWriter, and returns the node list its parent will see. Writers that create a
 * node return a one-element list carrying the new id and its kind, combiners join a head result to
 * a tail result, and the empty handlers return an empty list, so those constructs add nothing
 * upward. Most writers return an empty list when detailingOptions.Detail is false; the method
 * declaration writer still writes its trigger node and index entry. Condition writers record
 * linked field ids in a shared flowExpressionIndex under the property taken from the step list. In
 * each writer the node is written first, because every edge needs its id, and each StartWriteEdge
 * is closed by StopWriteEdge before the next edge starts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Vallavan.Semantics;

namespace Vallavan.Graph
{
  public static partial class WorkspaceCodeGraphTranslations
  {
    internal sealed partial class MethodDeclarationWriter : OptimizedClosures.FSharpFunc<Folder.Folded<FSharpOption<ReturnType>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Syntax.Statement, System.Collections.Immutable.ImmutableArray<Position>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      /// <summary>
      /// Turns a folded method declaration into one Trigger node: retOpt carries the return type
      /// and the nodes it produced, pbacc carries the folded body, and _arg183 is not read.
      /// Annotations, parameters, identifier and the graph writer come from the closure's fields
      /// rather than the arguments.
      /// </summary>
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(Folder.Folded<FSharpOption<ReturnType>, System.Collections.Immutable.ImmutableList<SyntaxNode>> retOpt, Folder.Folded<Tuple<FSharpOption<VariableDeclarations>, Syntax.Statement, System.Collections.Immutable.ImmutableArray<Position>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> pbacc, System.Collections.Immutable.ImmutableArray<Position> _arg183)
      {
        // context2 supplies the graph writer and detailing options used for every edge below,
        // while the trigger node itself is written through this.graphWriter.
        var factory = this.context2;
        var annotations = this.annosacc;
        var identifier = this.id;
        var parameters = this.paramsacc;
        {
          // The declaration node is written before the index entry so that IndexDeclaration can record the id
          // it was given; every edge below hangs off this same id.
          var id = CodeGraphWriterExtensions.WriteTrigger(this.graphWriter, identifier);
          WorkspaceCodeGraphTranslations.IndexDeclaration(this.declarationIndex, this.identifierIndex, identifier, id, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
          // Built before the Detail check, so the parent receives this Trigger node whether or not
          // any detail edges are written.
          var n = new SyntaxNode(id, SyntaxKind.Trigger);
          // When Detail is false nothing past this point is written, so annotations, parameters,
          // return type and body leave no trace in the graph, although the declaration node and
          // its index entry still exist.
          if (factory.detailingOptions.Detail)
          {
            // Annotations are linked without flow, and parameters are linked with FlowOptions.Skip
            // under the FormalParameter label, both from the trigger id.
            WorkspaceCodeGraphTranslations.WriteChildEdgesNoFlow(factory.graphWriter, id, annotations.Result, SyntaxKind.Annotation, EdgeLabel.Annotation);
            WorkspaceCodeGraphTranslations.WriteChildEdges(factory.graphWriter, factory.detailingOptions, id, parameters.Result, SyntaxKind.Parameter, EdgeLabel.FormalParameter, WorkspaceCodeGraphTranslations.FlowOptions.Skip);

            // The return part can yield several nodes, and each must be a Type or a Variable;
            // every node adds one edge from the trigger.
            foreach (var node in retOpt.Result)
            {
              switch (node.Kind)
              {
                case SyntaxKind.Type:
                {
                  // A Type edge takes its type from retOpt.Source.Value, so a Type node that
                  // arrives with no return type in Source cannot be written and throws instead.
                  if (Microsoft.FSharp.Core.FSharpOption<ReturnType>.get_IsNone(retOpt.Source))
                    throw new Exception("Expected a return type when node is of kind type");
                  else
                  {
                    CodeGraphWriterExtensions.WriteTypeEdge(factory.graphWriter, id, EdgeLabel.Type, retOpt.Source.Value.Type, node.Id);
                    break;
                  }
                }
                // A Variable node stands for a return variable and gets a plain ReturnVariable
                // edge from the trigger to that variable's id.
                case SyntaxKind.Variable:
                {
                  var variableId = node.Id;
                  {
                    factory.graphWriter.StartWriteEdge(id, EdgeLabel.ReturnVariable, variableId);
                    factory.graphWriter.StopWriteEdge();
                    break;
                  }
                }
                // Any other kind throws UnmappedResultException with the node, so the return-type
                // fold must produce only Type or Variable nodes.
                default:
                {
                  throw new WorkspaceCodeGraphTranslations.UnmappedResultException(node);
                }
              }
            }
            // Body edges come last, after the return edges; pbacc carries the optional variable
            // declarations, the statement and positions for WriteBodyEdges.
            WorkspaceCodeGraphTranslations.WriteBodyEdges(factory.graphWriter, factory.detailingOptions, pbacc, id);
          }

          // Returns a new one-element list holding the Trigger node built above.
          return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(n);
        }
      }
    }


    /// <summary>
    /// Passes a property's folded node list upward unchanged. It ignores the step list and
    /// positions and writes nothing to the graph.
    /// </summary>
    [Serializable]
    internal sealed class PropertyResultSelector : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal PropertyResultSelector() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg175, Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc, System.Collections.Immutable.ImmutableArray<Position> _arg174)
      {
        return pacc.Result;
      }
      /// <summary>
      /// The closure holds no state, so one shared instance serves every call.
      /// </summary>
      internal static readonly PropertyResultSelector Instance = new PropertyResultSelector();
    }


    /// <summary>
    /// Joins the node list of one table relation with the list for the relations after it, head
    /// first. For example, a head of [R1] and a tail of [R2, R3] give [R1, R2, R3]; when Detail is
    /// false each relation yields an empty list, so the joined list is empty too.
    /// </summary>
    [Serializable]
    internal sealed class TableRelationCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.TableRelation, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<Vallavan.Syntax.TableRelation>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal TableRelationCombiner() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg176, Folder.Folded<Vallavan.Syntax.TableRelation, System.Collections.Immutable.ImmutableList<SyntaxNode>> tracc, Folder.Folded<FSharpList<Vallavan.Syntax.TableRelation>, System.Collections.Immutable.ImmutableList<SyntaxNode>> trsacc)
      {
        var relation = tracc.Result;
        var relations = trsacc.Result;
        return relation.AddRange(relations);
      }
      internal static readonly TableRelationCombiner Instance = new TableRelationCombiner();
    }


    /// <summary>
    /// Writes one TableRelation node and links it to the related table field, its conditions and
    /// its filters.
    /// </summary>
    [Serializable]
    internal sealed class TableRelationWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Vallavan.Syntax.QualifiedName, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal TableRelationWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) : base()
      {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      /// <summary>
      /// The arguments arrive as conditions, related table field and filters, but the edges are
      /// written as identifier, then Condition, then Filter.
      /// </summary>
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg177, Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, System.Collections.Immutable.ImmutableList<SyntaxNode>> cacc, Folder.Folded<Vallavan.Syntax.QualifiedName, System.Collections.Immutable.ImmutableList<SyntaxNode>> relatedTableFieldAcc, Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, System.Collections.Immutable.ImmutableList<SyntaxNode>> facc)
      {
        if (this.detailingOptions.Detail)
        {
          // The node is opened and closed before any edge so that StopWriteNode can return the id
          // the three edge groups hang from.
          this.graphWriter.StartWriteNode(NodeLabel.TableRelation);
          var id = this.graphWriter.StopWriteNode();
          WorkspaceCodeGraphTranslations.WriteChildEdges(this.graphWriter, this.detailingOptions, id, relatedTableFieldAcc.Result, SyntaxKind.Expression, EdgeLabel.TableRelationIdentifier, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
          // Both condition lists expect Condition nodes; only the label tells where-conditions
          // from filters. All three groups use FlowOptions.Skip.
          WorkspaceCodeGraphTranslations.WriteChildEdges(this.graphWriter, this.detailingOptions, id, cacc.Result, SyntaxKind.Condition, EdgeLabel.Condition, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
          WorkspaceCodeGraphTranslations.WriteChildEdges(this.graphWriter, this.detailingOptions, id, facc.Result, SyntaxKind.Condition, EdgeLabel.Filter, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
          var n = new SyntaxNode(id, SyntaxKind.TableRelation);
          return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(n);
        }
        else
          return ResultCollection.empty;
      }
    }


    /// <summary>
    /// Joins one condition's node list with the lists of the conditions after it, head first, in
    /// the same way as TableRelationCombiner.
    /// </summary>
    [Serializable]
    internal sealed class ConditionCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Condition, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal ConditionCombiner() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg178, Folder.Folded<Vallavan.Syntax.Condition, System.Collections.Immutable.ImmutableList<SyntaxNode>> cacc, Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, System.Collections.Immutable.ImmutableList<SyntaxNode>> csacc)
      {
        var condition = cacc.Result;
        var conditions = csacc.Result;
        return condition.AddRange(conditions);
      }
      /// <summary>
      /// The combiner holds no state, so one shared instance serves every call.
      /// </summary>
      internal static readonly ConditionCombiner Instance = new ConditionCombiner();
    }


    /// <summary>
    /// Writes a Condition node that links one field to one value expression and records the field
    /// for flow.
    /// </summary>
    [Serializable]
    internal sealed class ConditionWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Vallavan.Syntax.ConditionExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      /// <summary>
      /// Maps an int key to a list of ints and is shared with the other condition writers;
      /// AddFlowExpression adds field ids under the key taken from the step list.
      /// </summary>
      public Dictionary<int, FSharpList<int>> flowExpressionIndex;
      internal ConditionWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, FSharpList<int>> flowExpressionIndex) : base()
      {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
        this.flowExpressionIndex = flowExpressionIndex;
      }
      /// <summary>
      /// ctx is the step list that leads to this condition; it is read only to find the enclosing
      /// property for the flow index.
      /// </summary>
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>> facc, Folder.Folded<Vallavan.Syntax.ConditionExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>> vacc)
      {
        if (this.detailingOptions.Detail)
        {
          this.graphWriter.StartWriteNode(NodeLabel.Condition);
          var id = this.graphWriter.StopWriteNode();
          // The field identifier must have folded to exactly one node, and its id becomes the
          // target of the Field edge.
          var f = ResultCollection.exactlyOne(facc.Result);
          var fieldId = f.Id;
          {
            this.graphWriter.StartWriteEdge(id, EdgeLabel.Field, fieldId);
            this.graphWriter.StopWriteEdge();
            // Records the field id under the property that SyntaxTranslation.findProperty picks
            // from ctx. Every condition that names a field adds one entry for it.
            WorkspaceCodeGraphTranslations.AddFlowExpression(this.flowExpressionIndex, SyntaxTranslation.findProperty(ctx), fieldId);
            // The value side must also fold to exactly one node. It is read only after the field
            // edge and flow entry are written, so the field edge always comes before the
            // Expression edge.
            var v = ResultCollection.exactlyOne(vacc.Result);
            var valueId = v.Id;
            {
              this.graphWriter.StartWriteEdge(id, EdgeLabel.Expression, valueId);
              this.graphWriter.StopWriteEdge();
              var expr = new SyntaxNode(id, SyntaxKind.Condition);
              return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(expr);
            }
          }
        }
        else
          return ResultCollection.empty;
      }
    }


    /// <summary>
    /// Writes a ConditionExpressionConst node whose constant expression is linked only if it
    /// produced a node.
    /// </summary>
    [Serializable]
    internal sealed class ConditionConstWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal ConditionConstWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) : base()
      {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg179, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> eacc)
      {
        if (this.detailingOptions.Detail)
        {
          this.graphWriter.StartWriteNode(NodeLabel.ConditionExpressionConst);
          var id = this.graphWriter.StopWriteNode();
          {
            // tryOneOrNone yields Some only when the expression folded to a single node. When the
            // expression handler returned an empty list, the const node is still written and
            // returned, only without an Expression edge.
            var single = ResultCollection.tryOneOrNone(eacc.Result);
            if (single.IsSome)
            {
              var node = single.Value;
              var e = node.Id;
              {
                this.graphWriter.StartWriteEdge(id, EdgeLabel.Expression, e);
                this.graphWriter.StopWriteEdge();
              }
            }

            var expr = new SyntaxNode(id, SyntaxKind.ConditionConst);
            return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(expr);
          }
        }
        else
          return ResultCollection.empty;
      }
    }


    /// <summary>
    /// Holds the writer and options used to write a filter condition node from a filter expression.
    /// </summary>
    [Serializable]
    internal sealed class ConditionFilterWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<FilterExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      internal ConditionFilterWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions) : base()
      {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
      }
      /// <summary>
      /// Filter conditions get their node id from WriteConditionFilter over the source filter expression rather than
      /// a plain start/stop pair; the expression edge is optional as for constants.
      /// </summary>
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg180, Folder.Folded<FilterExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>> feacc)
      {
        if (this.detailingOptions.Detail)
        {
          var id = CodeGraphWriterExtensions.WriteConditionFilter(this.graphWriter, feacc.Source);
          {
            var single = ResultCollection.tryOneOrNone(feacc.Result);
            if (single.IsSome)
            {
              var node = single.Value;
              var e = node.Id;
              {
                this.graphWriter.StartWriteEdge(id, EdgeLabel.Expression, e);
                this.graphWriter.StopWriteEdge();
              }
            }

            // The returned kind is ConditionFilter, which keeps filter conditions apart from field
            // conditions, whose kind is Condition.
            var expr = new SyntaxNode(id, SyntaxKind.ConditionFilter);
            return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(expr);
          }
        }
        else
          return ResultCollection.empty;
      }
    }


    /// <summary>
    /// Drops an expression: the parent receives an empty list, so a const condition over it gets no
    /// Expression edge.
    /// </summary>
    [Serializable]
    internal sealed class EmptyExpressionHandler : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal EmptyExpressionHandler() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _ctx, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> _eacc)
      {
        return ResultCollection.empty;
      }
      /// <summary>
      /// The handler holds no state, so one shared instance serves every call.
      /// </summary>
      internal static readonly EmptyExpressionHandler Instance = new EmptyExpressionHandler();
    }


    /// <summary>
    /// Drops a unary operator expression; the operator string and the operand's folded result are
    /// both ignored.
    /// </summary>
    [Serializable]
    internal sealed class EmptyOperatorHandler : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, string, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal EmptyOperatorHandler() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _ctx, string _op, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> _eacc)
      {
        return ResultCollection.empty;
      }
      internal static readonly EmptyOperatorHandler Instance = new EmptyOperatorHandler();
    }


    /// <summary>
    /// Drops an expression in the same way as EmptyExpressionHandler, returning an empty list
    /// whatever the operand produced.
    /// </summary>
    [Serializable]
    internal sealed class NullExpressionHandler : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal NullExpressionHandler() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _ctx, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> _eacc)
      {
        return ResultCollection.empty;
      }
      internal static readonly NullExpressionHandler Instance = new NullExpressionHandler();
    }


    /// <summary>
    /// Drops a binary expression: both operand results and the operator are discarded, so the
    /// parent sees no node even when the operands produced some.
    /// </summary>
    [Serializable]
    internal sealed class EmptyBinaryExpressionHandler : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, string, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal EmptyBinaryExpressionHandler() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _ctx, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> _fe1acc, string _op, Folder.Folded<Vallavan.Syntax.Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> _fe2acc)
      {
        return ResultCollection.empty;
      }
      internal static readonly EmptyBinaryExpressionHandler Instance = new EmptyBinaryExpressionHandler();
    }


    /// <summary>
    /// Drops a binary filter expression. When a filter condition's expression folds to this empty
    /// list, ConditionFilterWriter finds no single node and writes no Expression edge.
    /// </summary>
    [Serializable]
    internal sealed class EmptyFilterBinaryHandler : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<FilterExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, string, Folder.Folded<FilterExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      internal EmptyFilterBinaryHandler() : base()
      {
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _ctx, Folder.Folded<FilterExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>> _fe1acc, string _op, Folder.Folded<FilterExpression, System.Collections.Immutable.ImmutableList<SyntaxNode>> _fe2acc)
      {
        return ResultCollection.empty;
      }
      internal static readonly EmptyFilterBinaryHandler Instance = new EmptyFilterBinaryHandler();
    }


    [Serializable]
    internal sealed class FieldFilterConditionWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>>, FSharpOption<FieldFilterExpressionExtra>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      public Dictionary<int, FSharpList<int>> flowExpressionIndex;
      internal FieldFilterConditionWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, FSharpList<int>> flowExpressionIndex) : base()
      {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
        this.flowExpressionIndex = flowExpressionIndex;
      }
      /// <summary>
      /// Writes a field-filter condition whose node id comes from WriteConditionField over the optional extra data,
      /// then links the single field and records it against the enclosing property. The returned
      /// kind is Condition, the same as ConditionWriter's.
      /// </summary>
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>> fieldacc, FSharpOption<Vallavan.Syntax.FieldFilterExpressionExtra> extraOpt)
      {
        if (this.detailingOptions.Detail)
        {
          // extraOpt is passed on as is, Some or None; the extra data appears in the graph only
          // through the node WriteConditionField writes, because no edge is made for it.
          var id = CodeGraphWriterExtensions.WriteConditionField(this.graphWriter, extraOpt);
          {
            // Unlike ConditionWriter there is no value side: the single field edge and its flow
            // entry are the only links.
            var f = ResultCollection.exactlyOne(fieldacc.Result);
            var fieldId = f.Id;
            {
              this.graphWriter.StartWriteEdge(id, EdgeLabel.Field, fieldId);
              this.graphWriter.StopWriteEdge();
              WorkspaceCodeGraphTranslations.AddFlowExpression(this.flowExpressionIndex, SyntaxTranslation.findProperty(ctx), fieldId);
              var expr = new SyntaxNode(id, SyntaxKind.Condition);
              return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(expr);
            }
          }
        }
        else
          return ResultCollection.empty;
      }
    }


    /// <summary>
    /// Writes a condition that ties a data item to a field: the data item goes into the node itself
    /// and the field is linked by an edge.
    /// </summary>
    [Serializable]
    internal sealed class DataItemFieldConditionWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      public ICodeGraphWriter graphWriter;
      public GraphDetailingOptions detailingOptions;
      public Dictionary<int, FSharpList<int>> flowExpressionIndex;
      internal DataItemFieldConditionWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, FSharpList<int>> flowExpressionIndex) : base()
      {
        this.graphWriter = graphWriter;
        this.detailingOptions = detailingOptions;
        this.flowExpressionIndex = flowExpressionIndex;
      }
      public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> ctx, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>> diacc, Folder.Folded<Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>> fieldacc)
      {
        if (this.detailingOptions.Detail)
        {
          // Only diacc.Source is used, to build the node; diacc.Result is not read, so no edge is
          // written to any node the data item produced.
          var id = CodeGraphWriterExtensions.WriteConditionDataItemField(this.graphWriter, diacc.Source);
          {
            var f = ResultCollection.exactlyOne(fieldacc.Result);
            var fieldId = f.Id;
            {
              this.graphWriter.StartWriteEdge(id, EdgeLabel.Field, fieldId);
              this.graphWriter.StopWriteEdge();
              WorkspaceCodeGraphTranslations.AddFlowExpression(this.flowExpressionIndex, SyntaxTranslation.findProperty(ctx), fieldId);
              // The kind ConditionDataItemField, not Condition, lets the parent tell this form
              // apart from the other field conditions.
              var expr = new SyntaxNode(id, SyntaxKind.ConditionDataItemField);
              return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(expr);
            }
          }
        }
        else
          return ResultCollection.empty;
      }
    }


    /// <summary>
    /// Callback that links a calc formula node to one table symbol, using the build context's SymbolNodes
    /// value; it returns null because the F# unit value is represented as null.
    /// </summary>
    [Serializable]
    internal sealed class TableSymbolEdgeWriter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit>
    {
      public ICodeGraphWriter graphWriter;
      public BuildContext context;
      /// <summary>
      /// Fixed for the life of the closure, so each call for another table symbol adds one more
      /// Table edge from the same calc formula node.
      /// </summary>
      public int calcFormulaId;
      internal TableSymbolEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int calcFormulaId) : base()
      {
        this.graphWriter = graphWriter;
        this.context = context;
        this.calcFormulaId = calcFormulaId;
      }
      public override Microsoft.FSharp.Core.Unit Invoke(int tableSymbol)
      {
        // The target is the table symbol itself; WriteSymbolEdge receives context.SymbolNodes
        // along with it to resolve that symbol.
        CodeGraphWriterExtensions.WriteSymbolEdge(this.graphWriter, this.calcFormulaId, EdgeLabel.Table, tableSymbol, this.context.SymbolNodes);
        return null;
      }
    }

    [Serializable]
    internal sealed partial class CalcFormulaDetailer : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Syntax.CalcMethod, bool, Folder.Folded<Vallavan.Syntax.QualifiedName, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<FSharpList<Vallavan.Syntax.Condition>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
    {
      /// <summary>
      /// Closure state for the calc formula detailer, whose type arguments take the step list, a
      /// calc method, a flag, the folded qualified name and the folded conditions, and yield a node
      /// list. currentObject is kept next to the writer, build context, detailing options and the
      /// flow index shared with the condition writers.
      /// </summary>
      public int currentObject;
      public ICodeGraphWriter graphWriter;
      public BuildContext context;
      public GraphDetailingOptions detailingOptions;
      public Dictionary<int, FSharpList<int>> flowExpressionIndex;
    }
  }
}
