/*
 * Turns already-translated child results into code-graph nodes and edges for break and assert
 * statements and for expressions: identifier references, invocations, named values, literals,
 * unary and binary operations, conditionals and array lookups. Each nested class is a function
 * object derived from FSharpFunc or OptimizedClosures.FSharpFunc. Its Invoke takes the step list
 * first, then the children's results as Folded values whose Result is a list of SyntaxNode, and
 * often a position array. Most Invoke methods write nodes and edges through the ICodeGraphWriter
 * given at construction and return a short SyntaxNode list that an enclosing translation reads as
 * its own child result, so children are translated before their parent. The classes without fields
 * expose one static shared instance each.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Vallavan.Graph;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace Vallavan.Graph
{
    /// <summary>A module (in F# sense).</summary>
    public static partial class WorkspaceCodeGraphTranslations
    {
        /// <summary>
        /// Produces a single Break node for a break statement. It has no child results, so it takes
        /// only the step list and the positions.
        /// </summary>
        [Serializable]
        internal sealed class BreakStatementTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          /// <summary>
          /// Writer that receives every node this instance creates. It is set once by the
          /// constructor and read on each Invoke.
          /// </summary>
          public ICodeGraphWriter graphWriter;
          [DebuggerNonUserCode]
          internal BreakStatementTranslation(ICodeGraphWriter graphWriter)
          {
            this.graphWriter = graphWriter;
          }
          /// <summary>
          /// The step list is not read and only the first position matters. The result is a
          /// one-element list, so a parent can fold it like any other child result.
          /// </summary>
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg208,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            // Needs at least one position, because an empty ImmutableArray makes the indexer throw
            // before any node is written. Its StartIndex becomes the node's position.
            Vallavan.Syntax.Position a = p[0];
            int b = CodeGraphWriterExtensions.CreateNode(graphWriter, NodeLabel.Break, a.StartIndex);
            // Tagged as Statement, not Expression, unlike every expression translation below.
            SyntaxNode c = new SyntaxNode(b, SyntaxKind.Statement);
            return ImmutableList<SyntaxNode>.Empty.Add(c);
          }
        }
        /// <summary>
        /// Produces an AssertError node and links it to the translated child statement when the
        /// child result yields one.
        /// </summary>
        [Serializable]
        internal sealed class AssertStatementTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Folder.Folded<Vallavan.Syntax.Statement,ImmutableList<SyntaxNode>>,
          ImmutableArray<Vallavan.Syntax.Position>,ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          /// <summary>
          /// Only its Flow flag is read here. It decides whether a Flow edge accompanies the
          /// Statement edge.
          /// </summary>
          public GraphDetailingOptions detailingOptions;
          [DebuggerNonUserCode]
          internal AssertStatementTranslation(ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
          {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg209,
            Vallavan.Folder.Folded<Vallavan.Syntax.Statement,ImmutableList<SyntaxNode>> sacc,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            // The position is read before the child result is inspected, so a missing position
            // throws before the node is created.
            Vallavan.Syntax.Position a = p[0];
            // tryOneOrNone turns the child's result list into an optional single node. When the
            // option has no value, the assert node is returned with no outgoing edges.
            FSharpValueOption<SyntaxNode> b = ResultCollection.tryOneOrNone(sacc.Result);
            // The node is created before either edge so that its id can be the source of both.
            int c = CodeGraphWriterExtensions.CreateNode(graphWriter, NodeLabel.AssertError,
              a.StartIndex);
            // The Statement edge is written whenever a child node exists. A Flow edge to the same
            // child follows only when detailingOptions.Flow is set.
            if (b.IsSome)
            {
              SyntaxNode e = b.Value;
              int d = e.Id;
              // Each StartWriteEdge is closed by StopWriteEdge before the next edge begins, and
              // every edge in this file keeps that pairing.
              graphWriter.StartWriteEdge(c, EdgeLabel.Statement, d);
              graphWriter.StopWriteEdge();
              SyntaxNode f = b.Value;
              d = f.Id;
              if (detailingOptions.Flow)
              {
                graphWriter.StartWriteEdge(c, EdgeLabel.Flow, d);
                graphWriter.StopWriteEdge();
              }
            }
            // Example: with child node id 7 and Flow set, node c gets Statement→7 and then Flow→7,
            // and the caller receives a list holding c as a Statement.
            SyntaxNode k = new SyntaxNode(c, SyntaxKind.Statement);
            return ImmutableList<SyntaxNode>.Empty.Add(k);
          }
        }
        /// <summary>
        /// Ignores its input and yields ResultCollection.empty, writing nothing to any graph.
        /// </summary>
        [Serializable]
        internal sealed class EmptyStepsTranslation : FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,ImmutableList<SyntaxNode>>
        {
          [DebuggerNonUserCode]
          internal EmptyStepsTranslation() {}
          /// <summary>
          /// The step list is not read, so every call returns the same empty result.
          /// </summary>
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg210)
          {
            return ResultCollection.empty;
          }
          /// <summary>
          /// Single shared instance. The class has no fields, so sharing it between callers changes
          /// nothing.
          /// </summary>
          internal static readonly WorkspaceCodeGraphTranslations.EmptyStepsTranslation EmptyStepsInstance = new WorkspaceCodeGraphTranslations.EmptyStepsTranslation();
        }
        /// <summary>
        /// Joins the node list of a leading identifier with the list for the identifiers after it,
        /// writing no nodes or edges.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierListConcatenation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Folder.Folded<Vallavan.Syntax.Identifier,ImmutableList<SyntaxNode>>,
          Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Identifier>,ImmutableList<SyntaxNode>>,ImmutableList<SyntaxNode>>
        {
          [DebuggerNonUserCode]
          internal IdentifierListConcatenation() {}
          /// <summary>
          /// The result is the first list followed by the second, with order kept. Example: [n1]
          /// and [n2, n3] give [n1, n2, n3]. An empty side contributes nothing, so two empty lists
          /// give an empty list.
          /// </summary>
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg215,
            Vallavan.Folder.Folded<Vallavan.Syntax.Identifier,
            ImmutableList<SyntaxNode>> id1acc,
            Vallavan.Folder.Folded<FSharpList<Vallavan.Syntax.Identifier>,
            ImmutableList<SyntaxNode>> id2acc)
          {
            ImmutableList<SyntaxNode> a = id1acc.Result;
            ImmutableList<SyntaxNode> b = id2acc.Result;
            return a.AddRange(b);
          }
          /// <summary>
          /// Shared instance of this stateless concatenator.
          /// </summary>
          internal static readonly WorkspaceCodeGraphTranslations.IdentifierListConcatenation IdentifierConcatenator = new WorkspaceCodeGraphTranslations.IdentifierListConcatenation();
        }
        /// <summary>
        /// Joins the results of two expressions into one list, first before second. The positions
        /// and the step list are ignored, and nothing is written to the graph.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionListConcatenation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Folder.Folded<Vallavan.Syntax.Expression,
          ImmutableList<SyntaxNode>>,Vallavan.Folder.Folded<Vallavan.Syntax.Expression,
          ImmutableList<SyntaxNode>>,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          [DebuggerNonUserCode]
          internal ExpressionListConcatenation() {}
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg212,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e1acc,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e2acc,
            ImmutableArray<Vallavan.Syntax.Position> _arg211)
          {
            // Either input may already hold zero, one or several nodes, so the result is not
            // limited to two. Example: [] plus [n5] gives [n5].
            return e1acc.Result.AddRange(e2acc.Result);
          }
          /// <summary>
          /// Shared instance of this stateless expression concatenator.
          /// </summary>
          internal static readonly WorkspaceCodeGraphTranslations.ExpressionListConcatenation ExpressionConcatenator = new WorkspaceCodeGraphTranslations.ExpressionListConcatenation();
        }
        /// <summary>
        /// Translates an identifier reference into an Expression node, but only when
        /// detailingOptions.Detail is set.
        /// </summary>
        [Serializable]
        internal sealed class IdentifierReferenceTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Syntax.Identifier,ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          public GraphDetailingOptions detailingOptions;
          /// <summary>
          /// Passed to IndexIdentifierUse together with each new identifier node id. This class
          /// never reads it directly.
          /// </summary>
          public Dictionary<int,int> identifierIndex;
          [DebuggerNonUserCode]
          internal IdentifierReferenceTranslation(ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions,
            Dictionary<int,int> identifierIndex)
          {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.identifierIndex = identifierIndex;
          }
          /// <summary>
          /// No position array is taken, so whatever position the node gets comes from the
          /// identifier through WriteIdentifierNode.
          /// </summary>
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg213,
            Vallavan.Syntax.Identifier id)
          {
            // With Detail unset, an identifier reference writes nothing and returns an empty list, so
            // it adds no nodes to any list it is concatenated into.
            if (detailingOptions.Detail)
            {
              // The node id from WriteIdentifierNode is passed to IndexIdentifierUse together with identifierIndex before the
              // node is returned.
              int a = CodeGraphWriterExtensions.WriteIdentifierNode(graphWriter, id);
              WorkspaceCodeGraphTranslations.IndexIdentifierUse(identifierIndex, id, a);
              // Expression kind lets this node serve as an operand or argument of an enclosing
              // expression translation.
              SyntaxNode b = new SyntaxNode(a, SyntaxKind.Expression);
              return ImmutableList<SyntaxNode>.Empty.Add(b);
            }
            else
            {
              return ResultCollection.empty;
            }
          }
        }
        /// <summary>
        /// Joins a first identifier's node list with the list for the rest of a qualified name,
        /// keeping order. It writes nothing itself.
        /// </summary>
        [Serializable]
        internal sealed class QualifiedNameConcatenation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Folder.Folded<Vallavan.Syntax.Identifier,
          ImmutableList<SyntaxNode>>,Vallavan.Folder.Folded<Vallavan.Syntax.QualifiedName,
          ImmutableList<SyntaxNode>>,ImmutableList<SyntaxNode>>
        {
          [DebuggerNonUserCode]
          internal QualifiedNameConcatenation() {}
          /// <summary>
          /// Example: [n1] and [n2] give [n1, n2]. If both inputs are empty, the result is empty
          /// too.
          /// </summary>
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg214,
            Vallavan.Folder.Folded<Vallavan.Syntax.Identifier,
            ImmutableList<SyntaxNode>> id1acc,
            Vallavan.Folder.Folded<Vallavan.Syntax.QualifiedName,
            ImmutableList<SyntaxNode>> id2acc)
          {
            ImmutableList<SyntaxNode> a = id1acc.Result;
            ImmutableList<SyntaxNode> b = id2acc.Result;
            return a.AddRange(b);
          }
          /// <summary>
          /// Shared instance of this stateless qualified-name concatenator.
          /// </summary>
          internal static readonly WorkspaceCodeGraphTranslations.QualifiedNameConcatenation QualifiedNameConcatenator = new WorkspaceCodeGraphTranslations.QualifiedNameConcatenation();
        }
        /// <summary>
        /// Produces one Expression node from a name string and the first position, using
        /// WriteNamedNode.
        /// </summary>
        [Serializable]
        internal sealed class NamedExpressionTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,string,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          [DebuggerNonUserCode]
          internal NamedExpressionTranslation(ICodeGraphWriter graphWriter)
          {
            this.graphWriter = graphWriter;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg219,
            string n,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            // Needs at least one position. Its StartIndex is handed to WriteNamedNode along with
            // the name, and any further positions are ignored.
            Vallavan.Syntax.Position a = p[0];
            int b = CodeGraphWriterExtensions.WriteNamedNode(graphWriter, n, a.StartIndex);
            SyntaxNode c = new SyntaxNode(b, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(c);
          }
        }
        /// <summary>
        /// Passes a single child expression's result through without adding a node of its own. The
        /// positions are ignored.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionResultSelector : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Folder.Folded<Vallavan.Syntax.Expression,
          ImmutableList<SyntaxNode>>,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          [DebuggerNonUserCode]
          internal ExpressionResultSelector() {}
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg217,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> eacc,
            ImmutableArray<Vallavan.Syntax.Position> _arg216)
          {
            // The child's list is returned as is, so whatever count it holds, zero or several,
            // reaches the parent unchanged.
            return eacc.Result;
          }
          /// <summary>
          /// Shared instance of this stateless pass-through.
          /// </summary>
          internal static readonly WorkspaceCodeGraphTranslations.ExpressionResultSelector ExpressionSelector = new WorkspaceCodeGraphTranslations.ExpressionResultSelector();
        }
        /// <summary>
        /// Produces an invocation node for the called identifier and connects it to the argument
        /// results.
        /// </summary>
        [Serializable]
        internal sealed class InvocationTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Syntax.Identifier,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          ImmutableArray<Vallavan.Syntax.Position>,ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          public GraphDetailingOptions detailingOptions;
          /// <summary>
          /// Serves the same purpose as in the identifier reference translation: each new
          /// invocation node id is recorded through IndexIdentifierUse.
          /// </summary>
          public Dictionary<int,int> identifierIndex;
          [DebuggerNonUserCode]
          internal InvocationTranslation(ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions,
            Dictionary<int,int> identifierIndex)
          {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.identifierIndex = identifierIndex;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg221,
            Vallavan.Syntax.Identifier id,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>> eacc,
            ImmutableArray<Vallavan.Syntax.Position> _arg220)
          {
            // Unlike an identifier reference, an invocation node is written regardless of Detail. The
            // position array is never read.
            int a = CodeGraphWriterExtensions.WriteInvocationNode(graphWriter, id);
            // The use is indexed right after the node is created and before any argument edge is
            // written.
            WorkspaceCodeGraphTranslations.IndexIdentifierUse(identifierIndex, id, a);
            // The whole argument result list, not a single node, is passed to WriteChildEdges under the
            // ActualParameter label, with the invocation node as source.
            WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, a,
              eacc.Result, SyntaxKind.Expression,
              EdgeLabel.ActualParameter, WorkspaceCodeGraphTranslations.FlowOptions.Write);
            // Returned as an Expression, so an invocation can itself be an operand or argument of
            // an enclosing expression.
            SyntaxNode b = new SyntaxNode(a, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(b);
          }
        }
        /// <summary>
        /// Translates a string literal into one node built from its text and start position, using
        /// WriteStringLiteral.
        /// </summary>
        [Serializable]
        internal sealed class StringLiteralTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,string,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          [DebuggerNonUserCode]
          internal StringLiteralTranslation(ICodeGraphWriter graphWriter)
          {
            this.graphWriter = graphWriter;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg222,
            string d,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            // Needs at least one position. Only element 0 is read, even if more are present.
            Vallavan.Syntax.Position a = p[0];
            int b = CodeGraphWriterExtensions.WriteStringLiteral(graphWriter, d, a.StartIndex);
            SyntaxNode c = new SyntaxNode(b, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(c);
          }
        }
        /// <summary>
        /// Translates a string constant into one node using WriteStringConstant. It differs from the literal
        /// translation only in that call.
        /// </summary>
        [Serializable]
        internal sealed class StringConstantTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,string,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          [DebuggerNonUserCode]
          internal StringConstantTranslation(ICodeGraphWriter graphWriter)
          {
            this.graphWriter = graphWriter;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg224,
            string d,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            Vallavan.Syntax.Position a = p[0];
            // Same shape as the literal case: the text and the first position's StartIndex go to
            // the writer, and the returned id becomes an Expression node.
            int b = CodeGraphWriterExtensions.WriteStringConstant(graphWriter, d, a.StartIndex);
            SyntaxNode c = new SyntaxNode(b, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(c);
          }
        }
        /// <summary>
        /// Produces a Boolean node whose value is false, at the first position. It takes no child
        /// results.
        /// </summary>
        [Serializable]
        internal sealed class FalseLiteralTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          [DebuggerNonUserCode]
          internal FalseLiteralTranslation(ICodeGraphWriter graphWriter)
          {
            this.graphWriter = graphWriter;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg225,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            Vallavan.Syntax.Position a = p[0];
            // The false value is fixed here, and nothing in the input affects it.
            int b = CodeGraphWriterExtensions.WriteBoolean(graphWriter, false, a.StartIndex);
            SyntaxNode c = new SyntaxNode(b, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(c);
          }
        }
        /// <summary>
        /// Produces one Expression node for an int value at the first position.
        /// </summary>
        [Serializable]
        internal sealed class IntegerLiteralTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,int,ImmutableArray<Vallavan.Syntax.Position>,
          ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          [DebuggerNonUserCode]
          internal IntegerLiteralTranslation(ICodeGraphWriter graphWriter)
          {
            this.graphWriter = graphWriter;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg227,
            int n, ImmutableArray<Vallavan.Syntax.Position> p)
          {
            Vallavan.Syntax.Position a = p[0];
            // The int is handed to WriteInteger as received. No range check or conversion is done
            // here.
            int b = CodeGraphWriterExtensions.WriteInteger(graphWriter, n, a.StartIndex);
            SyntaxNode c = new SyntaxNode(b, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(c);
          }
        }
        /// <summary>
        /// Produces a node for a unary operator applied to one operand and links it to that
        /// operand.
        /// </summary>
        [Serializable]
        internal sealed class UnaryOperationTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,Vallavan.Syntax.UnaryOperator,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          ImmutableArray<Vallavan.Syntax.Position>,ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          /// <summary>
          /// Read only for its Flow flag.
          /// </summary>
          public GraphDetailingOptions detailingOptions;
          [DebuggerNonUserCode]
          internal UnaryOperationTranslation(ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
          {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
          }
          /// <summary>
          /// Example: with operand node 4 and Flow unset, one node N is created with Expression→4.
          /// With Flow set, Flow→4 follows. In both cases [N] is returned.
          /// </summary>
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg229,
            Vallavan.Syntax.UnaryOperator op,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>> eacc,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            Vallavan.Syntax.Position a = p[0];
            // The operand result passes through ResultCollection.exactlyOne, so a single operand
            // node is expected. That node is the target of the Expression edge and, with Flow set,
            // of the Flow edge too.
            SyntaxNode b = ResultCollection.exactlyOne(eacc.Result);
            // The node label is derived from the operator through AlSyntaxExtensions.UnaryOperatorLabel. No label is
            // chosen here.
            NodeLabel c = AlSyntaxExtensions.UnaryOperatorLabel(op);
            // The operator node takes p[0].StartIndex as its position. The operand's own position
            // is not consulted.
            int d = CodeGraphWriterExtensions.CreateNode(graphWriter, c, a.StartIndex);
            int e = b.Id;
            graphWriter.StartWriteEdge(d, EdgeLabel.Expression, e);
            graphWriter.StopWriteEdge();
            e = b.Id;
            if (detailingOptions.Flow)
            {
              graphWriter.StartWriteEdge(d, EdgeLabel.Flow, e);
              graphWriter.StopWriteEdge();
            }
            SyntaxNode f = new SyntaxNode(d, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(f);
          }
        }
        /// <summary>
        /// Produces a node for a binary operator and links it to its left and right operands.
        /// </summary>
        [Serializable]
        internal sealed class BinaryOperationTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,
          ImmutableList<SyntaxNode>>,Vallavan.Syntax.BinaryOperator,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          ImmutableArray<Vallavan.Syntax.Position>,ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          /// <summary>
          /// Only its Flow flag is read. It doubles the edges written per operand.
          /// </summary>
          public GraphDetailingOptions detailingOptions;
          [DebuggerNonUserCode]
          internal BinaryOperationTranslation(ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
          {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg230,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e1acc,
            Vallavan.Syntax.BinaryOperator op,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e2acc,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            Vallavan.Syntax.Position a = p[0];
            // Both operand results are narrowed to one node each, left from e1acc and right from
            // e2acc, before the operation node is created.
            SyntaxNode b = ResultCollection.exactlyOne(e1acc.Result);
            SyntaxNode c = ResultCollection.exactlyOne(e2acc.Result);
            // As in the unary case, the label comes from BinaryOperatorLabel, so no
            // operator-to-label choice is made in this class.
            NodeLabel d = AlSyntaxExtensions.BinaryOperatorLabel(op);
            int e = CodeGraphWriterExtensions.CreateNode(graphWriter, d, a.StartIndex);
            int f = b.Id;
            // Left is written before Right, so the writer receives operand edges in source order.
            // Each is followed by its optional Flow edge, giving 2 edges per operation, or 4 with
            // Flow set.
            graphWriter.StartWriteEdge(e, EdgeLabel.Left, f);
            graphWriter.StopWriteEdge();
            f = b.Id;
            if (detailingOptions.Flow)
            {
              graphWriter.StartWriteEdge(e, EdgeLabel.Flow, f);
              graphWriter.StopWriteEdge();
            }
            f = c.Id;
            graphWriter.StartWriteEdge(e, EdgeLabel.Right, f);
            graphWriter.StopWriteEdge();
            f = c.Id;
            if (detailingOptions.Flow)
            {
              graphWriter.StartWriteEdge(e, EdgeLabel.Flow, f);
              graphWriter.StopWriteEdge();
            }
            // Example: with operands 10 and 11 and Flow set, node N gets Left→10, Flow→10,
            // Right→11 and Flow→11 in that order, and [N] is returned.
            SyntaxNode k = new SyntaxNode(e, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(k);
          }
        }
        /// <summary>
        /// Produces a Conditional node from three single-node operands: the condition, the
        /// then-branch and the else-branch.
        /// </summary>
        [Serializable]
        internal sealed class ConditionalTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          ImmutableArray<Vallavan.Syntax.Position>,ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          /// <summary>
          /// Only its Flow flag is read. It adds one Flow edge after each of the three branch
          /// edges.
          /// </summary>
          public GraphDetailingOptions detailingOptions;
          [DebuggerNonUserCode]
          internal ConditionalTranslation(ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
          {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg231,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> conditionAcc,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> ifTrueAcc,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> ifFalseAcc,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            Vallavan.Syntax.Position a = p[0];
            // All three results are narrowed to one node each before the Conditional node exists,
            // in condition, then, else order.
            SyntaxNode b =
              ResultCollection.exactlyOne(conditionAcc.Result);
            SyntaxNode c = ResultCollection.exactlyOne(ifTrueAcc.Result);
            SyntaxNode d = ResultCollection.exactlyOne(ifFalseAcc.Result);
            int e = CodeGraphWriterExtensions.CreateNode(graphWriter, NodeLabel.Conditional,
              a.StartIndex);
            int f = b.Id;
            // Edges go out in Condition, Then, Else order, each optionally followed by a Flow edge
            // to the same child. One conditional therefore yields 3 edges, or 6 with Flow set.
            graphWriter.StartWriteEdge(e, EdgeLabel.Condition, f);
            graphWriter.StopWriteEdge();
            f = b.Id;
            if (detailingOptions.Flow)
            {
              graphWriter.StartWriteEdge(e, EdgeLabel.Flow, f);
              graphWriter.StopWriteEdge();
            }
            f = c.Id;
            graphWriter.StartWriteEdge(e, EdgeLabel.Then, f);
            graphWriter.StopWriteEdge();
            f = c.Id;
            if (detailingOptions.Flow)
            {
              graphWriter.StartWriteEdge(e, EdgeLabel.Flow, f);
              graphWriter.StopWriteEdge();
            }
            f = d.Id;
            graphWriter.StartWriteEdge(e, EdgeLabel.Else, f);
            graphWriter.StopWriteEdge();
            f = d.Id;
            if (detailingOptions.Flow)
            {
              graphWriter.StartWriteEdge(e, EdgeLabel.Flow, f);
              graphWriter.StopWriteEdge();
            }
            // Example: with condition 1, then 2, else 3 and Flow unset, node N gets Condition→1,
            // Then→2 and Else→3, and [N] is returned.
            SyntaxNode k = new SyntaxNode(e, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(k);
          }
        }
        /// <summary>
        /// Produces an ArrayLookup node from one array operand and the index expression results.
        /// </summary>
        [Serializable]
        internal sealed class ArrayLookupTranslation : OptimizedClosures.FSharpFunc<
          FSharpList<SyntaxTranslation.Step>,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          Vallavan.Folder.Folded<Vallavan.Syntax.Expression,ImmutableList<SyntaxNode>>,
          ImmutableArray<Vallavan.Syntax.Position>,ImmutableList<SyntaxNode>>
        {
          public ICodeGraphWriter graphWriter;
          /// <summary>
          /// Its Flow flag controls the Flow edge to the array operand. The options are also passed
          /// on to WriteChildEdges for the index edges.
          /// </summary>
          public GraphDetailingOptions detailingOptions;
          [DebuggerNonUserCode]
          internal ArrayLookupTranslation(ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
          {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
          }
          public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg232,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e1acc,
            Vallavan.Folder.Folded<Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e2acc,
            ImmutableArray<Vallavan.Syntax.Position> p)
          {
            Vallavan.Syntax.Position a = p[0];
            // Only the array operand is narrowed to one node. The index result is passed whole to
            // WriteChildEdges further down.
            SyntaxNode b =
              ResultCollection.exactlyOne(e1acc.Result);
            // The node's position is p[0].StartIndex, as in the other translations here.
            int c = CodeGraphWriterExtensions.CreateNode(graphWriter, NodeLabel.ArrayLookup,
              a.StartIndex);
            int d = b.Id;
            graphWriter.StartWriteEdge(c, EdgeLabel.Array, d);
            graphWriter.StopWriteEdge();
            d = b.Id;
            if (detailingOptions.Flow)
            {
              graphWriter.StartWriteEdge(c, EdgeLabel.Flow, d);
              graphWriter.StopWriteEdge();
            }
            // The complete index result list goes to WriteChildEdges under the ArrayIndex label, together with
            // detailingOptions and FlowOptions.Write.
            WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, c,
              e2acc.Result, SyntaxKind.Expression,
              EdgeLabel.ArrayIndex, WorkspaceCodeGraphTranslations.FlowOptions.Write);
            // Example: with array node 8, index result [9] and Flow set, node N gets Array→8 and
            // Flow→8 here, then WriteChildEdges handles the ArrayIndex edges for [9], and [N] is
            // returned.
            SyntaxNode e = new SyntaxNode(c, SyntaxKind.Expression);
            return ImmutableList<SyntaxNode>.Empty.Add(e);
          }
        }
    }
}
