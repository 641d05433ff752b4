/*
 * Folder closures that turn folded statement syntax into graph nodes and edges through an
 * ICodeGraphWriter. Each folder receives the results already produced for its children as
 * ImmutableList<SyntaxNode>. Most of them (block, assignment, if and case) create one node
 * labelled for their construct at the start index of their first position. They link it to the
 * child nodes with structural edges, add a Flow edge after each such edge when
 * detailingOptions.Flow is set, and return a one-element list tagging the new node as a Statement.
 * SequenceStatementsFolder chains two folded runs with a NextStatement edge, and
 * ExpressionStatementFolder writes nothing and reuses the expression's node id. Every edge here is
 * written as StartWriteEdge immediately followed by StopWriteEdge.
 */
using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Vallavan;
using Vallavan.Folder;
using Vallavan.Graph;
using Vallavan.Syntax;
using Vallavan.Workspace;
using AssignOperator = Vallavan.Syntax.AssignOperator;
using Expression = Vallavan.Syntax.Expression;
using Statement = Vallavan.Syntax.Statement;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>
    /// Raised for a syntax node whose folding result has no mapping; it carries the node so the
    /// message can name its Id and Kind.
    /// </summary>
    [Serializable]
    public class UnmappedResultException : Exception
    {
        /// <summary>
        /// Kept only to build the ToString text; no other member here reads it.
        /// </summary>
        internal SyntaxNode syntaxNode;
        public UnmappedResultException(SyntaxNode syntaxNode) { this.syntaxNode = syntaxNode; }
        /// <summary>
        /// Kind is printed by its enum member name, so a value with no named member prints as an
        /// empty name.
        /// </summary>
        public override string ToString() => $"Folding result of SyntaxNode {{ Id = {syntaxNode.Id}; Kind = {Enum.GetName(typeof(SyntaxKind), syntaxNode.Kind)}}} was not mapped";
    }

    /// <summary>
    /// Two-valued tag (Write = 0, Skip = 1) handed to WriteChildEdges, as CaseStatementFolder does
    /// with Write. Equality, hashing and ordering all depend only on the tag.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public readonly struct FlowOptions : IEquatable<FlowOptions>, IStructuralEquatable, IComparable<FlowOptions>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The only state; every comparison and hash below reads this field and nothing else.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Each access builds a new value, but equality is by tag, so FlowOptions.Write ==
        /// FlowOptions.Write holds.
        /// </summary>
        public static FlowOptions Write => new FlowOptions(0);
        public bool IsWrite => Tag == 0;
        public static FlowOptions Skip => new FlowOptions(1);
        public bool IsSkip => Tag == 1;
        [DynamicDependency(
            DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields
            | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
            typeof(global::Vallavan.Graph.WorkspaceCodeGraphTranslations.FlowOptions)
           )]
        internal FlowOptions(int _tag) { this._tag = _tag; }
        public int Tag => _tag;
        /// <summary>
        /// Backs the DebuggerDisplay attribute, formatting the value with F# structured printing.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowOptions, string>>(
                new PrintfFormat<FSharpFunc<FlowOptions, string>, Unit, string, string, string>(
                    "%+0.8A"
                   ))
           .Invoke(this);
        /// <summary>
        /// Uses F# "%+A" structured formatting, so the text follows F# printing of the value and
        /// not a hand-written name.
        /// </summary>
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowOptions, string>>(
                new PrintfFormat<FSharpFunc<FlowOptions, string>, Unit, string, string, FlowOptions>(
                    "%+A"
                   ))
           .Invoke(this);
        /// <summary>
        /// Orders by tag difference: Write (0) compared with Skip (1) gives 0 - 1 = -1, so Write
        /// sorts first.
        /// </summary>
        public int CompareTo(FlowOptions obj) {
            int thisTag = this._tag;
            int otherTag = obj._tag;
            if (thisTag == otherTag) { return 0; }
            return thisTag - otherTag; }
        /// <summary>
        /// Casts straight to FlowOptions, so passing any other type throws an InvalidCastException
        /// instead of returning a comparison.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((FlowOptions)obj);
        /// <summary>
        /// The comparer argument is ignored; the result matches the single-argument CompareTo.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            FlowOptions other = (FlowOptions)obj;
            int thisTag = this._tag;
            int otherTag = other._tag;
            if (thisTag == otherTag) { return 0; }
            return thisTag - otherTag; }
        /// <summary>
        /// The tag itself is the hash, so Write hashes to 0 and Skip to 1 whatever comparer is
        /// passed.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) { return this._tag; }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(FlowOptions obj, IEqualityComparer comp) { return this._tag == obj._tag; }
        /// <summary>
        /// A non-FlowOptions or null argument fails the pattern test and yields false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) => (obj is FlowOptions i) && Equals(i, comp);
        public bool Equals(FlowOptions obj) { return this._tag == obj._tag; }
        public override bool Equals(object obj) => (obj is FlowOptions i) && Equals(i);
    }

    /// <summary>
    /// Key selector for a pair whose value is a string-to-int dictionary; it returns the int key
    /// unchanged.
    /// </summary>
    [Serializable]
    internal static class PairKeySelector
    {
        internal static int Invoke(KeyValuePair<int, Dictionary<string, int>> kv) {
            return kv.Key; }
    }

    /// <summary>
    /// Converts a pair's inner dictionary into a read-only FrozenDictionary whose lookups ignore
    /// case under ordinal rules, so "Name" and "NAME" find the same entry.
    /// </summary>
    [Serializable]
    internal static class PairToFrozenDictionary
    {
        internal static FrozenDictionary<string, int> Invoke(KeyValuePair<int, Dictionary<string, int>> kv) {
            return
            global::System.Collections.Frozen.FrozenDictionary.ToFrozenDictionary<string,
                int>(kv.Value, StringComparer.OrdinalIgnoreCase); }
    }

    /// <summary>
    /// Joins the folded results of two consecutive statement runs and links them with a
    /// NextStatement edge.
    /// </summary>
    [Serializable]
    internal sealed class SequenceStatementsFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Statement,
            ImmutableList<SyntaxNode>>, Folded<Statement, ImmutableList<SyntaxNode>>, ImmutableArray<Position>,
            ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal SequenceStatementsFolder(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
        { this.graphWriter = graphWriter;
          this.detailingOptions = detailingOptions; }
        /// <summary>
        /// The returned list is always the first run's results followed by the second's, whether or
        /// not an edge was written.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps,
            Folded<Statement, ImmutableList<SyntaxNode>> s1acc,
            Folded<Statement, ImmutableList<SyntaxNode>> s2acc,
            ImmutableArray<Position> positions) {
            // An option over the first run's results; the edge below needs it to hold a value.
            FSharpValueOption<SyntaxNode> result =
                ResultCollection.tryOneOrNone<SyntaxNode>(s1acc.Result);
            // An option over the second run's results, the target of the NextStatement edge.
            FSharpValueOption<SyntaxNode> result1 =
                ResultCollection.tryFirstOrNone<SyntaxNode>(s2acc.Result);
            // Tag 1 is ValueSome for an F# value option. If either side is ValueNone, no edge or
            // flow detail is written, and the results are still concatenated.
            if (result.Tag == 1 && result1.Tag == 1) {
                SyntaxNode result2 = result1.Item;
                SyntaxNode result3 = result.Item;
                int id = result3.Id;
                int id1 = result2.Id;
                // The edge runs from the first run's node to the second's, so a chain of sequences
                // links statements in source order.
                graphWriter.StartWriteEdge(
                    id,
                    EdgeLabel.NextStatement,
                    id1);
                graphWriter.StopWriteEdge();
                // Extra flow edges between the same two nodes are left to
                // WriteStatementFlowDetails. It gets the first run's source statement, so it can
                // tell what kind of statement precedes the link.
                WriteStatementFlowDetails(graphWriter,
                    detailingOptions,
                    s1acc.Source,
                    result3.Id,
                    result2.Id);
            }
            else { }
            ImmutableList<SyntaxNode> result4 = s1acc.Result;
            ImmutableList<SyntaxNode> result5 = s2acc.Result;
            // Example: first results [node 5], second results [node 9, node 12] give [5, 9, 12].
            // The first run's nodes come first, so later folds see them in source order.
            return result4.AddRange(
                result5);
        }
    }

    /// <summary>
    /// Folds an empty step list to the shared empty result, writing nothing to the graph.
    /// </summary>
    [Serializable]
    internal sealed class EmptyStepListFolder : FSharpFunc<FSharpList<SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Stateless, so one shared instance serves every call.
        /// </summary>
        internal static readonly EmptyStepListFolder Instance = new EmptyStepListFolder();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal EmptyStepListFolder()
        { }
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps) {
            return ResultCollection.empty; }
    }

    /// <summary>
    /// Writes a Block node and hands its body to WriteBlockBody; the caller gets back only the
    /// block node.
    /// </summary>
    [Serializable]
    internal sealed class BlockStatementFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>,
            Folded<Statement, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal BlockStatementFolder(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
        { this.graphWriter = graphWriter;
          this.detailingOptions = detailingOptions; }
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps,
            Folded<Statement, ImmutableList<SyntaxNode>> sacc,
            ImmutableArray<Position> p) {
            // Positions must hold at least one entry; an empty array makes this index throw.
            Position position = p[0];
            // The new node's id comes from the writer and is the id every edge below and the
            // returned SyntaxNode use.
            int num = CodeGraphWriterExtensions.CreateNode(graphWriter,
                NodeLabel.Block,
                position.StartIndex);
            // The folded body statements are attached to the block node here; their ids are not
            // returned, so outer folds see just the block.
            WriteBlockBody(graphWriter, detailingOptions, sacc, num);
            // Tagging the block as a Statement lets an enclosing SequenceStatementsFolder chain it
            // like any other statement.
            SyntaxNode item = new SyntaxNode(num, SyntaxKind.Statement);
            return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(item);
        }
    }

    /// <summary>
    /// Writes an assignment node whose label depends on the operator, with edges to the left and
    /// right operand nodes.
    /// </summary>
    [Serializable]
    internal sealed class AssignmentFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>,
            Folded<Expression, ImmutableList<SyntaxNode>>, AssignOperator, Folded<Expression, ImmutableList<SyntaxNode>>,
            ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal AssignmentFolder(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
        { this.graphWriter = graphWriter;
          this.detailingOptions = detailingOptions; }
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> e1acc,
            AssignOperator op,
            Folded<Expression, ImmutableList<SyntaxNode>> e2acc,
            ImmutableArray<Position> p) {
            Position position = p[0];
            // Each operand must fold to exactly one node, since a single Left or Right edge is
            // written per side.
            SyntaxNode syntaxNode =
                ResultCollection.exactlyOne<SyntaxNode>(e1acc.Result);
            SyntaxNode syntaxNode1 =
                ResultCollection.exactlyOne<SyntaxNode>(e2acc.Result);
            // The node label is derived from the operator, so different assignment operators yield
            // differently labelled nodes.
            int num = CodeGraphWriterExtensions.CreateNode(graphWriter,
                AlSyntaxExtensions.AssignOperator(op),
                position.StartIndex);
            // The Left edge is written before the Right edge.
            int id = syntaxNode.Id;
            graphWriter.StartWriteEdge(
                num,
                EdgeLabel.Left,
                id);
            graphWriter.StopWriteEdge();
            id = syntaxNode.Id;
            // With Flow on, a Flow edge is added after each structural edge;
            // the left operand's Flow edge is written before the right one's, and that write order
            // is what records evaluation order.
            if (detailingOptions.Flow) {
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Flow,
                    id);
                graphWriter.StopWriteEdge();
            }
            else { }
            // The right operand's edges follow all of the left operand's, so the per-node edge
            // order stays Left, Flow, Right, Flow.
            id = syntaxNode1.Id;
            graphWriter.StartWriteEdge(
                num,
                EdgeLabel.Right,
                id);
            graphWriter.StopWriteEdge();
            id = syntaxNode1.Id;
            if (detailingOptions.Flow) {
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Flow,
                    id);
                graphWriter.StopWriteEdge();
            }
            else { }
            // The assignment node, not either operand, is what an enclosing sequence links with
            // NextStatement.
            SyntaxNode item = new SyntaxNode(num, SyntaxKind.Statement);
            return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(item);
        }
    }

    /// <summary>
    /// Turns an expression used as a statement into a statement result without writing a node or
    /// edge.
    /// </summary>
    [Serializable]
    internal sealed class ExpressionStatementFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Expression,
        ImmutableList<SyntaxNode>>,
        ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Stateless, so one shared instance serves every call.
        /// </summary>
        internal static readonly ExpressionStatementFolder Instance = new ExpressionStatementFolder();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal ExpressionStatementFolder()
        { }
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc) {
            SyntaxNode syntaxNode = ResultCollection.exactlyOne<SyntaxNode>(eacc.Result);
            // Reuses the expression's node id under the Statement kind, so NextStatement edges
            // attach straight to the expression's own node.
            SyntaxNode item = new SyntaxNode(syntaxNode.Id, SyntaxKind.Statement);
            return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(item);
        }
    }

    /// <summary>
    /// Writes an If node with a Condition edge and optional Then and Else edges.
    /// </summary>
    [Serializable]
    internal sealed class IfElseStatementFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>,
            Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Statement, ImmutableList<SyntaxNode>>,
            Folded<Statement, ImmutableList<SyntaxNode>>, ImmutableArray<Position>,
            ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal IfElseStatementFolder(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
        { this.graphWriter = graphWriter;
          this.detailingOptions = detailingOptions; }
        /// <summary>
        /// The condition must fold to exactly one node; each branch may fold to nothing, in which
        /// case its edge is left out.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc,
            Folded<Statement, ImmutableList<SyntaxNode>> s1acc,
            Folded<Statement, ImmutableList<SyntaxNode>> s2acc,
            ImmutableArray<Position> p) {
            Position position = p[0];
            SyntaxNode syntaxNode =
                ResultCollection.exactlyOne<SyntaxNode>(eacc.Result);
            // An option over the then branch's results; the Then edge below is written only when
            // it holds a value.
            FSharpValueOption<SyntaxNode> result =
                ResultCollection.tryOneOrNone<SyntaxNode>(s1acc.Result);
            FSharpValueOption<SyntaxNode> result1 =
                ResultCollection.tryOneOrNone<SyntaxNode>(s2acc.Result);
            // Both if-then and if-else statements get the same If node label; the two shapes
            // differ only in whether an Else edge exists.
            int num = CodeGraphWriterExtensions.CreateNode(graphWriter,
                NodeLabel.If,
                position.StartIndex);
            int id = syntaxNode.Id;
            graphWriter.StartWriteEdge(
                num,
                EdgeLabel.Condition,
                id);
            graphWriter.StopWriteEdge();
            id = syntaxNode.Id;
            if (detailingOptions.Flow) {
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Flow,
                    id);
                graphWriter.StopWriteEdge();
            }
            else { }
            // Tag 1 is ValueSome. An empty then branch leaves the If node with just its Condition
            // edge.
            if (result.Tag == 1) {
                SyntaxNode value = result.Value;
                id = value.Id;
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Then,
                    id);
                graphWriter.StopWriteEdge();
                SyntaxNode value1 = result.Value;
                id = value1.Id;
                if (detailingOptions.Flow) {
                    graphWriter.StartWriteEdge(
                        num,
                        EdgeLabel.Flow,
                        id);
                    graphWriter.StopWriteEdge();
                }
                else { }
            }
            else { }
            // The Else edge is written only after the condition and then edges, so the node's edge
            // order mirrors the source order.
            if (result1.Tag == 1) {
                SyntaxNode value2 = result1.Value;
                id = value2.Id;
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Else,
                    id);
                graphWriter.StopWriteEdge();
                SyntaxNode value3 = result1.Value;
                id = value3.Id;
                if (detailingOptions.Flow) {
                    graphWriter.StartWriteEdge(
                        num,
                        EdgeLabel.Flow,
                        id);
                    graphWriter.StopWriteEdge();
                }
                else { }
            }
            else { }
            // The If node stands for the whole statement in the returned one-element list.
            SyntaxNode item = new SyntaxNode(num, SyntaxKind.Statement);
            return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(item);
        }
    }

    /// <summary>
    /// Writes an If node for an if without an else: a Condition edge and an optional Then edge.
    /// </summary>
    [Serializable]
    internal sealed class IfThenStatementFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>,
            Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Statement, ImmutableList<SyntaxNode>>,
            ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal IfThenStatementFolder(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
        { this.graphWriter = graphWriter;
          this.detailingOptions = detailingOptions; }
        /// <summary>
        /// The same steps as IfElseStatementFolder with the else part removed, so the resulting If
        /// node never has an Else edge.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc,
            Folded<Statement, ImmutableList<SyntaxNode>> sacc,
            ImmutableArray<Position> p) {
            Position position = p[0];
            SyntaxNode syntaxNode =
                ResultCollection.exactlyOne<SyntaxNode>(eacc.Result);
            // An option over the then branch's results; when it is ValueNone no Then edge is
            // written.
            FSharpValueOption<SyntaxNode> result =
                ResultCollection.tryOneOrNone<SyntaxNode>(sacc.Result);
            int num = CodeGraphWriterExtensions.CreateNode(graphWriter,
                NodeLabel.If,
                position.StartIndex);
            int id = syntaxNode.Id;
            graphWriter.StartWriteEdge(
                num,
                EdgeLabel.Condition,
                id);
            graphWriter.StopWriteEdge();
            id = syntaxNode.Id;
            if (detailingOptions.Flow) {
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Flow,
                    id);
                graphWriter.StopWriteEdge();
            }
            else { }
            // Tag 1 is ValueSome; the Flow edge to the branch follows its Then edge, as elsewhere
            // in this file.
            if (result.Tag == 1) {
                SyntaxNode value = result.Value;
                id = value.Id;
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Then,
                    id);
                graphWriter.StopWriteEdge();
                SyntaxNode value1 = result.Value;
                id = value1.Id;
                if (detailingOptions.Flow) {
                    graphWriter.StartWriteEdge(
                        num,
                        EdgeLabel.Flow,
                        id);
                    graphWriter.StopWriteEdge();
                }
                else { }
            }
            else { }
            // Returns the If node tagged as a Statement for sequencing by the enclosing fold.
            SyntaxNode item = new SyntaxNode(num, SyntaxKind.Statement);
            return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(item);
        }
    }

    /// <summary>
    /// Writes a Case node with an optional selector Expression edge, one edge per case clause, and
    /// an optional Else edge.
    /// </summary>
    [Serializable]
    internal sealed class CaseStatementFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>,
            Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Case, ImmutableList<SyntaxNode>>,
            Folded<CaseElse, ImmutableList<SyntaxNode>>, ImmutableArray<Position>,
            ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        internal CaseStatementFolder(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions)
        { this.graphWriter = graphWriter;
          this.detailingOptions = detailingOptions; }
        /// <summary>
        /// Unlike the if folders, the selector expression here is optional: it is read with
        /// tryOneOrNone rather than exactlyOne.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc,
            Folded<Case, ImmutableList<SyntaxNode>> cacc,
            Folded<CaseElse, ImmutableList<SyntaxNode>> ceacc,
            ImmutableArray<Position> p) {
            Position position = p[0];
            // An option over the selector's results; ValueNone means no Expression edge.
            FSharpValueOption<SyntaxNode> result =
                ResultCollection.tryOneOrNone<SyntaxNode>(eacc.Result);
            // An option over the else part's results; ValueNone means no Else edge.
            FSharpValueOption<SyntaxNode> result1 =
                ResultCollection.tryOneOrNone<SyntaxNode>(ceacc.Result);
            int num = CodeGraphWriterExtensions.CreateNode(graphWriter,
                NodeLabel.Case,
                position.StartIndex);
            // Tag 1 is ValueSome; the selector edge and its Flow edge are written before any case
            // clause edges.
            if (result.Tag == 1) {
                SyntaxNode value = result.Value;
                int id = value.Id;
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Expression,
                    id);
                graphWriter.StopWriteEdge();
                SyntaxNode value1 = result.Value;
                int id1 = value1.Id;
                if (detailingOptions.Flow) {
                    graphWriter.StartWriteEdge(
                        num,
                        EdgeLabel.Flow,
                        id1);
                    graphWriter.StopWriteEdge();
                }
                else { }
            }
            else { }
            // Each case clause node is attached through WriteChildEdges with EdgeLabel.Case and
            // the Case kind, passing FlowOptions.Write where an option is needed.
            WriteChildEdges(graphWriter,
                detailingOptions,
                num,
                cacc.Result,
                SyntaxKind.Case,
                EdgeLabel.Case,
                WorkspaceCodeGraphTranslations.FlowOptions.Write);
            // The else part's edges come after all case clause edges, so the write order follows
            // the statement's source layout.
            if (result1.Tag == 1) {
                SyntaxNode value2 = result1.Value;
                int id2 = value2.Id;
                graphWriter.StartWriteEdge(
                    num,
                    EdgeLabel.Else,
                    id2);
                graphWriter.StopWriteEdge();
                SyntaxNode value3 = result1.Value;
                int id3 = value3.Id;
                if (detailingOptions.Flow) {
                    graphWriter.StartWriteEdge(
                        num,
                        EdgeLabel.Flow,
                        id3);
                    graphWriter.StopWriteEdge();
                }
                else { }
            }
            else { }
            // The Case node is the statement's single result for the enclosing fold.
            SyntaxNode item = new SyntaxNode(num, SyntaxKind.Statement);
            return global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(item);
        }
    }
}
