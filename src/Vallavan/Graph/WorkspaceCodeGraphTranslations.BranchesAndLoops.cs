/*
 * Provides the fold callbacks that turn branch, loop, with and exit constructs into graph nodes
 * and edges. Each callback is invoked with the already-folded results of its child expressions and
 * statements plus the construct's positions. Node-creating callbacks make one node at the first
 * position's start index through the shared ICodeGraphWriter, link it to the child node ids with
 * labeled edges, and return a one-element list holding the new node so the enclosing construct can
 * link to it in turn. When GraphDetailingOptions.Flow is set, most direct child edges are followed
 * by a Flow edge to the same child. For loops are curried in two stages: a factory captures the
 * header parts and returns a closure that later receives the body and positions.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Graph;

using static ResultCollection;
using static SyntaxTranslation;

public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>
    /// Joins the node lists of two folded case groups by appending the second group's nodes after
    /// the first's, so [a, b] and [c] give [a, b, c]; it writes nothing to the graph and ignores
    /// the steps and positions.
    /// </summary>
    internal sealed class ConcatResultsFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Case, ImmutableList<SyntaxNode>>, Folded<Case, ImmutableList<SyntaxNode>>, ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// The folder has no state, so one shared instance serves every call.
        /// </summary>
        internal static readonly ConcatResultsFolder Instance = new ConcatResultsFolder();

        internal ConcatResultsFolder()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Case, ImmutableList<SyntaxNode>> c1acc, Folded<Case, ImmutableList<SyntaxNode>> c2acc,
            ImmutableArray<Position> positions)
        {
            return c1acc.Result.AddRange(c2acc.Result);
        }
    }

    /// <summary>
    /// Returns the `empty` list whatever steps it receives and writes nothing to the graph.
    /// </summary>
    internal sealed class EmptyResultFunction4 : FSharpFunc<FSharpList<Step>, ImmutableList<SyntaxNode>>
    {
        internal static readonly EmptyResultFunction4 Instance = new EmptyResultFunction4();

        internal EmptyResultFunction4()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps)
        {
            return empty;
        }
    }

    /// <summary>
    /// Builds the node for one case branch: its values are linked as Value edges and its optional
    /// branch statement as a Then edge. The result is tagged SyntaxKind.Case rather than Statement.
    /// </summary>
    internal sealed class CaseFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Statement, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// The writer that receives every node and edge this folder creates; detailingOptions.Flow
        /// decides whether extra Flow edges are written.
        /// </summary>
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal CaseFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc, Folded<Statement, ImmutableList<SyntaxNode>> sacc,
            ImmutableArray<Position> p)
        {
            // Only the first position is read; an empty position array would make the indexer
            // throw.
            var startIndex = p[0].StartIndex;
            // s is None when the branch has no statement, in which case only the Value edges are
            // written.
            var s = tryOneOrNone(sacc.Result);
            // The node has to exist before any edge, because every edge below needs its id as the
            // source.
            var caseLabel = graphWriter.CreateNode(NodeLabel.Of, startIndex);
            // Unlike the loop folders, a case branch may carry several values, so all of them go
            // through WriteChildEdges instead of being reduced to exactly one.
            WriteChildEdges(graphWriter, detailingOptions, caseLabel, eacc.Result, SyntaxKind.Expression, EdgeLabel.Value,
                FlowOptions.Write);
            // The Then edge names the branch statement; with Flow enabled a second edge to the
            // same statement records control flow into it.
            if (s.IsSome)
            {
                graphWriter.StartWriteEdge(caseLabel, EdgeLabel.Then, s.Value.Id);
                graphWriter.StopWriteEdge();
                if (detailingOptions.Flow)
                {
                    graphWriter.StartWriteEdge(caseLabel, EdgeLabel.Flow, s.Value.Id);
                    graphWriter.StopWriteEdge();
                }
            }

            return ImmutableList<SyntaxNode>.Empty.Add(new(caseLabel, SyntaxKind.Case));
        }
    }

    /// <summary>
    /// Returns the `empty` list for any steps without touching the graph.
    /// </summary>
    internal sealed class EmptyResultFallback : FSharpFunc<FSharpList<Step>, ImmutableList<SyntaxNode>>
    {
        internal static readonly EmptyResultFallback Instance = new EmptyResultFallback();

        internal EmptyResultFallback()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps)
        {
            return empty;
        }
    }

    /// <summary>
    /// Builds the CaseElse node for a default branch and links its statement, if any, through
    /// WriteOptionalStatement. Unlike CaseFolder it tags the result as a Statement.
    /// </summary>
    internal sealed class CaseElseFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Statement, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal CaseElseFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Statement, ImmutableList<SyntaxNode>> sacc, ImmutableArray<Position> p)
        {
            var startIndex = p[0].StartIndex;
            // Created before WriteOptionalStatement so that helper has a source node to attach the
            // statement edge to.
            var defaultLabel = graphWriter.CreateNode(NodeLabel.CaseElse, startIndex);
            WriteOptionalStatement(graphWriter, detailingOptions, sacc, defaultLabel);
            return ImmutableList<SyntaxNode>.Empty.Add(new(defaultLabel, SyntaxKind.Statement));
        }
    }

    /// <summary>
    /// Builds a While node from one condition expression and an optional body statement. The
    /// condition edge is always written first, then the body edge when a body exists.
    /// </summary>
    internal sealed class WhileFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Statement, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal WhileFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc, Folded<Statement, ImmutableList<SyntaxNode>> sacc,
            ImmutableArray<Position> p)
        {
            var startIndex = p[0].StartIndex;
            // The condition must fold to exactly one node, while the body may fold to none; a
            // missing body only drops the Statement edges.
            var e = exactlyOne(eacc.Result);
            var s = tryOneOrNone(sacc.Result);
            var whileLabel = graphWriter.CreateNode(NodeLabel.While, startIndex);
            // Each edge is written as a StartWriteEdge immediately followed by StopWriteEdge, so
            // every edge is closed before the next one starts.
            graphWriter.StartWriteEdge(whileLabel, EdgeLabel.Condition, e.Id);
            graphWriter.StopWriteEdge();
            // With Flow on, the condition gets both a Condition edge and a Flow edge, which is two
            // edges to the same target with different labels.
            if (detailingOptions.Flow)
            {
                graphWriter.StartWriteEdge(whileLabel, EdgeLabel.Flow, e.Id);
                graphWriter.StopWriteEdge();
            }

            if (s.IsSome)
            {
                graphWriter.StartWriteEdge(whileLabel, EdgeLabel.Statement, s.Value.Id);
                graphWriter.StopWriteEdge();
                if (detailingOptions.Flow)
                {
                    graphWriter.StartWriteEdge(whileLabel, EdgeLabel.Flow, s.Value.Id);
                    graphWriter.StopWriteEdge();
                }
            }

            return ImmutableList<SyntaxNode>.Empty.Add(new(whileLabel, SyntaxKind.Statement));
        }
    }

    /// <summary>
    /// Builds a Repeat node; its parameters take the statement before the expression, and the edges
    /// are written in that same order, body first and condition last.
    /// </summary>
    internal sealed class RepeatFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Statement, ImmutableList<SyntaxNode>>, Folded<Expression, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal RepeatFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Statement, ImmutableList<SyntaxNode>> sacc, Folded<Expression, ImmutableList<SyntaxNode>> eacc,
            ImmutableArray<Position> p)
        {
            var startIndex = p[0].StartIndex;
            // The condition is resolved to its single node before the Repeat node is created.
            var e = exactlyOne(eacc.Result);
            var repeatLabel = graphWriter.CreateNode(NodeLabel.Repeat, startIndex);
            // Body edges go out before the Condition edge, so in the writer's output a repeat's
            // body precedes its condition, the reverse of WhileFolder.
            WriteOptionalStatement(graphWriter, detailingOptions, sacc, repeatLabel);
            graphWriter.StartWriteEdge(repeatLabel, EdgeLabel.Condition, e.Id);
            graphWriter.StopWriteEdge();
            if (detailingOptions.Flow)
            {
                graphWriter.StartWriteEdge(repeatLabel, EdgeLabel.Flow, e.Id);
                graphWriter.StopWriteEdge();
            }

            return ImmutableList<SyntaxNode>.Empty.Add(new(repeatLabel, SyntaxKind.Statement));
        }
    }

    /// <summary>
    /// First stage of the for-loop fold: it receives the steps, the variable, start and end
    /// expressions and the direction, and returns a new ForFolder holding them, which the fold then
    /// calls with the body and positions.
    /// </summary>
    internal sealed class ForFolderFactory : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Expression, ImmutableList<SyntaxNode>>, ForDirection,
        Folded<Expression, ImmutableList<SyntaxNode>>,
        FSharpFunc<Folded<Statement, ImmutableList<SyntaxNode>>, FSharpFunc<ImmutableArray<Position>,
            ImmutableList<SyntaxNode>>>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal ForFolderFactory(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override FSharpFunc<Folded<Statement, ImmutableList<SyntaxNode>>,
            FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>> Invoke(FSharpList<Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> e1acc, Folded<Expression, ImmutableList<SyntaxNode>> e2acc,
            ForDirection d, Folded<Expression, ImmutableList<SyntaxNode>> e3acc)
        {
            // Passes itself along so the returned closure can read the writer and options through
            // Factory.
            return new ForFolder(graphWriter, detailingOptions, this, steps, e1acc, e2acc, d, e3acc);
        }
    }

    /// <summary>
    /// Second stage of the for-loop fold, holding the header captured by ForFolderFactory until the
    /// body and positions arrive.
    /// </summary>
    internal sealed class ForFolder : OptimizedClosures.FSharpFunc<Folded<Statement, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        /// <summary>
        /// Back-reference to the creating factory; Invoke reads the writer and options from it, and
        /// they come from the same arguments as this instance's own fields.
        /// </summary>
        public ForFolderFactory Factory;
        public FSharpList<Step> Steps;
        /// <summary>
        /// Holds the folded loop variable; it becomes the target of the Variable edge.
        /// </summary>
        public Folded<Expression, ImmutableList<SyntaxNode>> VariableAccumulator;
        public Folded<Expression, ImmutableList<SyntaxNode>> StartAccumulator;
        public ForDirection Direction;
        public Folded<Expression, ImmutableList<SyntaxNode>> EndAccumulator;

        internal ForFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions,
            ForFolderFactory factory, FSharpList<Step> steps, Folded<Expression, ImmutableList<SyntaxNode>> e1acc,
            Folded<Expression, ImmutableList<SyntaxNode>> e2acc, ForDirection d,
            Folded<Expression, ImmutableList<SyntaxNode>> e3acc)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            Factory = factory;
            Steps = steps;
            VariableAccumulator = e1acc;
            StartAccumulator = e2acc;
            Direction = d;
            EndAccumulator = e3acc;
        }

        public override ImmutableList<SyntaxNode> Invoke(Folded<Statement, ImmutableList<SyntaxNode>> sacc,
            ImmutableArray<Position> p)
        {
            // Writer and options are read from the factory; they are the same values the factory
            // passed into this instance's constructor.
            var writer = Factory.graphWriter;
            var options = Factory.detailingOptions;
            var startIndex = p[0].StartIndex;
            // Variable, start and end must each fold to exactly one node, and all three are
            // resolved before the loop node is created.
            var e1 = exactlyOne(VariableAccumulator.Result);
            var e2 = exactlyOne(StartAccumulator.Result);
            var e3 = exactlyOne(EndAccumulator.Result);
            var s = tryOneOrNone(sacc.Result);
            // The node label is derived from Direction rather than being fixed. The variable holds
            // the for-loop node despite its name.
            var repeatLabel = writer.CreateNode(AlSyntaxExtensions.ForDirection(Direction), startIndex);
            // Edges go out in the order Variable, Start, End, Statement. For example, with Flow on
            // and a body present, eight edges are written; with Flow off and no body, three.
            writer.StartWriteEdge(repeatLabel, EdgeLabel.Variable, e1.Id);
            writer.StopWriteEdge();
            if (options.Flow)
            {
                writer.StartWriteEdge(repeatLabel, EdgeLabel.Flow, e1.Id);
                writer.StopWriteEdge();
            }

            writer.StartWriteEdge(repeatLabel, EdgeLabel.Start, e2.Id);
            writer.StopWriteEdge();
            if (options.Flow)
            {
                writer.StartWriteEdge(repeatLabel, EdgeLabel.Flow, e2.Id);
                writer.StopWriteEdge();
            }

            writer.StartWriteEdge(repeatLabel, EdgeLabel.End, e3.Id);
            writer.StopWriteEdge();
            if (options.Flow)
            {
                writer.StartWriteEdge(repeatLabel, EdgeLabel.Flow, e3.Id);
                writer.StopWriteEdge();
            }

            // Only the body is optional; a for loop without a statement still gets its three
            // header edges.
            if (s.IsSome)
            {
                writer.StartWriteEdge(repeatLabel, EdgeLabel.Statement, s.Value.Id);
                writer.StopWriteEdge();
                if (options.Flow)
                {
                    writer.StartWriteEdge(repeatLabel, EdgeLabel.Flow, s.Value.Id);
                    writer.StopWriteEdge();
                }
            }

            return ImmutableList<SyntaxNode>.Empty.Add(new(repeatLabel, SyntaxKind.Statement));
        }
    }

    /// <summary>
    /// Builds a ForEach node from a loop variable, the expression iterated over and an optional
    /// body, written as Variable, In and Statement edges in that order.
    /// </summary>
    internal sealed class ForEachFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Expression, ImmutableList<SyntaxNode>>,
        Folded<Statement, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal ForEachFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> e1acc, Folded<Expression, ImmutableList<SyntaxNode>> e2acc,
            Folded<Statement, ImmutableList<SyntaxNode>> sacc, ImmutableArray<Position> p)
        {
            var startIndex = p[0].StartIndex;
            // Both the variable and the iterated expression must fold to a single node each.
            var e1 = exactlyOne(e1acc.Result);
            var e2 = exactlyOne(e2acc.Result);
            var s = tryOneOrNone(sacc.Result);
            var forEachLabel = graphWriter.CreateNode(NodeLabel.ForEach, startIndex);
            graphWriter.StartWriteEdge(forEachLabel, EdgeLabel.Variable, e1.Id);
            graphWriter.StopWriteEdge();
            if (detailingOptions.Flow)
            {
                graphWriter.StartWriteEdge(forEachLabel, EdgeLabel.Flow, e1.Id);
                graphWriter.StopWriteEdge();
            }

            // The In edge points at the iterated expression; with Flow on and a body present the
            // loop writes six edges in total.
            graphWriter.StartWriteEdge(forEachLabel, EdgeLabel.In, e2.Id);
            graphWriter.StopWriteEdge();
            if (detailingOptions.Flow)
            {
                graphWriter.StartWriteEdge(forEachLabel, EdgeLabel.Flow, e2.Id);
                graphWriter.StopWriteEdge();
            }

            if (s.IsSome)
            {
                graphWriter.StartWriteEdge(forEachLabel, EdgeLabel.Statement, s.Value.Id);
                graphWriter.StopWriteEdge();
                if (detailingOptions.Flow)
                {
                    graphWriter.StartWriteEdge(forEachLabel, EdgeLabel.Flow, s.Value.Id);
                    graphWriter.StopWriteEdge();
                }
            }

            return ImmutableList<SyntaxNode>.Empty.Add(new(forEachLabel, SyntaxKind.Statement));
        }
    }

    /// <summary>
    /// Builds a With node whose Expression edge points at the single subject expression and whose
    /// Statement edge points at the optional body.
    /// </summary>
    internal sealed class WithFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Expression, ImmutableList<SyntaxNode>>, Folded<Statement, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal WithFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc, Folded<Statement, ImmutableList<SyntaxNode>> sacc,
            ImmutableArray<Position> p)
        {
            var startIndex = p[0].StartIndex;
            // The subject must fold to exactly one node; the body may be absent, which leaves only
            // the Expression edges.
            var e = exactlyOne(eacc.Result);
            var s = tryOneOrNone(sacc.Result);
            var withLabel = graphWriter.CreateNode(NodeLabel.With, startIndex);
            graphWriter.StartWriteEdge(withLabel, EdgeLabel.Expression, e.Id);
            graphWriter.StopWriteEdge();
            if (detailingOptions.Flow)
            {
                graphWriter.StartWriteEdge(withLabel, EdgeLabel.Flow, e.Id);
                graphWriter.StopWriteEdge();
            }

            if (s.IsSome)
            {
                graphWriter.StartWriteEdge(withLabel, EdgeLabel.Statement, s.Value.Id);
                graphWriter.StopWriteEdge();
                if (detailingOptions.Flow)
                {
                    graphWriter.StartWriteEdge(withLabel, EdgeLabel.Flow, s.Value.Id);
                    graphWriter.StopWriteEdge();
                }
            }

            return ImmutableList<SyntaxNode>.Empty.Add(new(withLabel, SyntaxKind.Statement));
        }
    }

    /// <summary>
    /// Handles an exit with no value: it only creates an Exit node and writes no edges, so it needs
    /// no detailing options.
    /// </summary>
    internal sealed class ExitFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>, ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;

        internal ExitFolder(ICodeGraphWriter graphWriter)
        {
            this.graphWriter = graphWriter;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps, ImmutableArray<Position> p)
        {
            var startIndex = p[0].StartIndex;
            var exitLabel = graphWriter.CreateNode(NodeLabel.Exit, startIndex);
            return ImmutableList<SyntaxNode>.Empty.Add(new(exitLabel, SyntaxKind.Statement));
        }
    }

    /// <summary>
    /// Handles an exit that carries a value: it creates the same Exit node label as ExitFolder and
    /// links the value through an Expression edge.
    /// </summary>
    internal sealed class ExitExpressionFolder : OptimizedClosures.FSharpFunc<FSharpList<Step>,
        Folded<Expression, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal ExitExpressionFolder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<Step> steps,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc, ImmutableArray<Position> p)
        {
            var startIndex = p[0].StartIndex;
            // The exit value must fold to exactly one node before the Exit node is created.
            var e = exactlyOne(eacc.Result);
            var exitLabel = graphWriter.CreateNode(NodeLabel.Exit, startIndex);
            graphWriter.StartWriteEdge(exitLabel, EdgeLabel.Expression, e.Id);
            graphWriter.StopWriteEdge();
            if (detailingOptions.Flow)
            {
                graphWriter.StartWriteEdge(exitLabel, EdgeLabel.Flow, e.Id);
                graphWriter.StopWriteEdge();
            }

            // Like the other statement folders, the result is a single Statement-kind node, which
            // lets the enclosing construct link to the exit as one statement.
            return ImmutableList<SyntaxNode>.Empty.Add(new(exitLabel, SyntaxKind.Statement));
        }
    }
}
