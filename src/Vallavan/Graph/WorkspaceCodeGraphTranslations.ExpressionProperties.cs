/*
 * Turns a folded property, together with its identifier and the nodes already built for its value,
 * into a property node in the code graph. Each class is a curried F# function object that captures
 * the graph writer and detailing options, plus any index dictionaries it updates. Each builder
 * writes the property node with WritePropertyNode and then, only when Detail is on, links it by
 * labelled edges to the folded child nodes. It returns a one-element list holding a Property
 * SyntaxNode. The table-relation builder and the expression declaration writer always write the
 * node; every other builder returns an empty list when Detail is off.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>
    /// A five-argument curried closure for a property whose value is an expression. Invoke writes
    /// nothing itself: it packs its arguments and its own shared state into a
    /// PropertyDeclarationWriter, so graph writes are put off until that returned function receives
    /// the positions. Several writers created by one factory share the same dictionary instances,
    /// so their index updates build up in one place.
    /// </summary>
    [Serializable]
    internal sealed class PropertyDeclarationFactory : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<Expression, ImmutableList<SyntaxNode>>,
        Position,
        FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        /// <summary>
        /// Passed to IndexDeclaration together with identifierIndex. The same instances are shared
        /// by every writer this factory creates.
        /// </summary>
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;
        /// <summary>
        /// Maps an int key to a list of node ints. It is filled through AddFlowExpression only on
        /// the Detail path of PropertyDeclarationWriter.Invoke.
        /// </summary>
        public Dictionary<int, FSharpList<int>> flowExpressionIndex;

        internal PropertyDeclarationFactory(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions,
            Dictionary<int, int> declarationIndex,
            Dictionary<int, int> identifierIndex,
            Dictionary<int, FSharpList<int>> flowExpressionIndex)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
            this.flowExpressionIndex = flowExpressionIndex;
        }

        /// <summary>
        /// This is the first stage of the curried call. The returned writer receives this factory
        /// as well as copies of its fields, and its Invoke reads the shared state back through the
        /// factory reference.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier id,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc,
            Position position) =>
            new PropertyDeclarationWriter(graphWriter, detailingOptions, declarationIndex, identifierIndex, flowExpressionIndex, this, steps, property, id, eacc, position);
    }

    /// <summary>
    /// The second stage of a property declaration. It holds everything the first stage captured,
    /// and it performs the graph writes once it is applied to the positions.
    /// </summary>
    [Serializable]
    internal sealed class PropertyDeclarationWriter : FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;
        public Dictionary<int, FSharpList<int>> flowExpressionIndex;
        /// <summary>
        /// The factory that created this writer. Invoke reads the writer, the options and the
        /// indexes through this reference rather than through the copied fields; both refer to the
        /// same objects.
        /// </summary>
        public PropertyDeclarationFactory factory;
        public FSharpList<SyntaxTranslation.Step> steps;
        public Property property;
        public Identifier id;
        public Folded<Expression, ImmutableList<SyntaxNode>> eacc;
        public Position position;

        internal PropertyDeclarationWriter(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions,
            Dictionary<int, int> declarationIndex,
            Dictionary<int, int> identifierIndex,
            Dictionary<int, FSharpList<int>> flowExpressionIndex,
            PropertyDeclarationFactory factory,
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier id,
            Folded<Expression, ImmutableList<SyntaxNode>> eacc,
            Position position)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
            this.flowExpressionIndex = flowExpressionIndex;
            this.factory = factory;
            this.steps = steps;
            this.property = property;
            this.id = id;
            this.eacc = eacc;
            this.position = position;
        }

        /// <summary>
        /// The order matters here. The property node must exist before it can be indexed or used as
        /// the source of the Value and Flow edges, so WritePropertyNode runs first.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> positions)
        {
            // The factory passes its own field values to this writer's constructor, so reading
            // them through context yields the same writer, options and dictionaries.
            var context = factory;

            // Reserve an expression space for the declaration to resolve to.
            var declaration = CodeGraphWriterExtensions.WritePropertyNode(context.graphWriter, id);

            // Insight for the declared expression, so that it links to this declaration of the property.
            IndexDeclaration(
                context.declarationIndex,
                context.identifierIndex,
                id,
                declaration,
                IdentifierIndexing.Declaration);

            // Indexing the declaration happens whatever the options are; the edges and the flow
            // index entry depend on Detail.
            if (context.detailingOptions.Detail)
            {
                // Expects the folded expression to have produced a single node and takes that
                // node's Id as the target of the edges below.
                var expression = ResultCollection.exactlyOne(eacc.Result);
                // Each edge is written as a StartWriteEdge and StopWriteEdge pair, and the pair is
                // closed before the next edge starts. The edge runs from the property node to the
                // value node.
                context.graphWriter.StartWriteEdge(declaration, EdgeLabel.Value, expression.Id);
                context.graphWriter.StopWriteEdge();

                // The Flow edge repeats the Value edge's endpoints with a different label; it is
                // written only when both Detail and Flow are on.
                if (context.detailingOptions.Flow)
                {
                    context.graphWriter.StartWriteEdge(declaration, EdgeLabel.Flow, expression.Id);
                    context.graphWriter.StopWriteEdge();
                }

                // Records the value's node under the property identifier, so later flow analysis
                // can follow from the property to what it is set to. This runs only when
                // Detail is set, so without it the flow index has no entry for this
                // property.
                AddFlowExpression(context.flowExpressionIndex, id, expression.Id);
            }

            // Even when Detail is off, the caller gets the property node, because the declaration
            // was already written and indexed above.
            var node = new SyntaxNode(declaration, SyntaxKind.Property);
            return ImmutableList<SyntaxNode>.Empty.Add(node);
        }
    }

    /// <summary>
    /// The General GraphDetailing of a property follows its given table relations without stepping.
    /// </summary>
    [Serializable]
    internal sealed class TableRelationPropertyBuilder : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<FSharpList<TableRelation>, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// The builder for properties whose value is a list of table relations. Apart from the
        /// graph, it also records the relations in a shared dictionary.
        /// </summary>
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        /// <summary>
        /// Keyed by the StartIndex of a table field's position. It holds the unprocessed relation
        /// list (Source) of the last property found for that field.
        /// </summary>
        public Dictionary<int, FSharpList<TableRelation>> tableRelationIndex;

        internal TableRelationPropertyBuilder(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions,
            Dictionary<int, FSharpList<TableRelation>> tableRelationIndex)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.tableRelationIndex = tableRelationIndex;
        }

        /// <summary>
        /// The graph node is written first, the index is updated next, and edges come last. The
        /// index update does not depend on Detail, so the relation index is filled even when the
        /// graph is kept shallow.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> ctx,
            Property property,
            Identifier id,
            Folded<FSharpList<TableRelation>, ImmutableList<SyntaxNode>> trsacc,
            ImmutableArray<Position> positions)
        {
            // The declaration is reserved even when Detail is off, unlike the other
            // builders, so this builder always returns one Property node.
            var declaration = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

            // Searches the translation steps for an enclosing table field. The relation list is
            // recorded only when such a field is found.
            var field = SyntaxTranslation.tryFindTableField(ctx);
            if (field.IsSome)
            {
                // The indexer assignment replaces any earlier entry. For example, if two
                // properties resolve to a field whose position starts at 120, the second
                // property's relation list replaces the first one under key 120.
                tableRelationIndex[field.Item.Position.StartIndex] = trsacc.Source;
            }

            if (detailingOptions.Detail)
            {
                // Hands the folded relation nodes to WriteChildEdges, which labels the edges
                // TableRelation and skips flow edges.
                WriteChildEdges(graphWriter, detailingOptions, declaration, trsacc.Result, SyntaxKind.TableRelation, EdgeLabel.TableRelation, FlowOptions.Skip);
            }

            var node = new SyntaxNode(declaration, SyntaxKind.Property);
            return ImmutableList<SyntaxNode>.Empty.Add(node);
        }
    }

    /// <summary>
    /// The general GraphDetailing of a property follows its view expression 1:1 without stepping
    /// </summary>
    [Serializable]
    internal sealed class ViewExpressionPropertyBuilder : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<ViewExpression, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Holds only the writer and the options: this builder updates no index.
        /// </summary>
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal ViewExpressionPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Connects a property to its single view expression node. The steps, the property and the
        /// positions are not read here.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier id,
            Folded<ViewExpression, ImmutableList<SyntaxNode>> veacc,
            ImmutableArray<Position> positions)
        {
            // With Detail off, no declaration is reserved and an empty list is returned, so
            // the property leaves no node in the graph.
            if (detailingOptions.Detail)
            {
                // The declaration is written only inside the Detail branch. With Detail off, the
                // graph gains no property node at all for this property.
                var declaration = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);
                // The folded view expression must have produced a single node, and its Id becomes
                // the target of the Value edge.
                var expressionNode = ResultCollection.exactlyOne(veacc.Result).Id;

                // Only a Value edge is written; unlike PropertyDeclarationWriter, no Flow edge is
                // added, even when Flow is on.
                graphWriter.StartWriteEdge(declaration, EdgeLabel.Value, expressionNode);
                graphWriter.StopWriteEdge();

                var node = new SyntaxNode(declaration, SyntaxKind.Property);
                return ImmutableList<SyntaxNode>.Empty.Add(node);
            }

            // Callers must handle an empty result, since no Property node comes back when Detail
            // is off.
            return ResultCollection.empty;
        }
    }

    /// <summary>
    /// The general GraphDetailing of a property follows its given order-by expressions without stepping
    /// </summary>
    [Serializable]
    internal sealed class OrderByPropertyBuilder : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<FSharpList<OrderByExpression>, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal OrderByPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Connects a property to every order-by expression node that the fold produced, in the
        /// order WriteChildEdges receives them.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier id,
            Folded<FSharpList<OrderByExpression>, ImmutableList<SyntaxNode>> obesacc,
            ImmutableArray<Position> positions)
        {
            // Like the other Detail-gated builders, this one writes the property node only when
            // Detail is on.
            if (detailingOptions.Detail)
            {
                var declaration = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                // The child nodes are passed as OrderByExpression, but the edges carry the Value
                // label rather than a label of their own, and flow edges are skipped.
                WriteChildEdges(graphWriter, detailingOptions, declaration, obesacc.Result, SyntaxKind.OrderByExpression, EdgeLabel.Value, FlowOptions.Skip);

                var node = new SyntaxNode(declaration, SyntaxKind.Property);
                return ImmutableList<SyntaxNode>.Empty.Add(node);
            }

            return ResultCollection.empty;
        }
    }

    /// <summary>
    /// The general GraphDetailing of a property follows its given conditions without stepping
    /// </summary>
    [Serializable]
    internal sealed class ConditionPropertyBuilder : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<FSharpList<Condition>, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal ConditionPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Connects a property to each condition node that the fold produced.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier id,
            Folded<FSharpList<Condition>, ImmutableList<SyntaxNode>> leacc,
            ImmutableArray<Position> positions)
        {
            // When Detail is off, nothing is written and the empty list is returned.
            if (detailingOptions.Detail)
            {
                var declaration = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                // The edges carry the Condition label and the children are typed as Condition.
                // FlowOptions.Skip keeps flow edges out, as it does for the other list-valued
                // builders.
                WriteChildEdges(graphWriter, detailingOptions, declaration, leacc.Result, SyntaxKind.Condition, EdgeLabel.Condition, FlowOptions.Skip);

                var node = new SyntaxNode(declaration, SyntaxKind.Property);
                return ImmutableList<SyntaxNode>.Empty.Add(node);
            }

            return ResultCollection.empty;
        }
    }

    /// <summary>
    /// The general GraphDetailing of a property follows its calc formula without stepping
    /// </summary>
    [Serializable]
    internal sealed class CalcFormulaPropertyBuilder : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<CalcFormula, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal CalcFormulaPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Connects a property to the single node built for its calc formula.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier id,
            Folded<CalcFormula, ImmutableList<SyntaxNode>> cfacc,
            ImmutableArray<Position> positions)
        {
            // The property node and its edge exist only when Detail is on.
            if (detailingOptions.Detail)
            {
                var declaration = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);
                // The calc formula fold must yield a single node, whose Id is the Value edge's
                // target.
                var expressionNode = ResultCollection.exactlyOne(cfacc.Result).Id;

                // Only a Value edge is written, with no flow edge; the effect is the same as for a
                // view expression property.
                graphWriter.StartWriteEdge(declaration, EdgeLabel.Value, expressionNode);
                graphWriter.StopWriteEdge();

                var node = new SyntaxNode(declaration, SyntaxKind.Property);
                return ImmutableList<SyntaxNode>.Empty.Add(node);
            }

            return ResultCollection.empty;
        }
    }

    /// <summary>
    /// Connects a property to each field it lists. When Detail is off it returns an empty
    /// list and reserves no declaration.
    /// </summary>
    [Serializable]
    internal sealed class FieldListPropertyBuilder : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal FieldListPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Here the property identifier is named pid, to keep it apart from the listed field
        /// identifiers that arrive in fieldsacc.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier pid,
            Folded<FSharpList<Identifier>, ImmutableList<SyntaxNode>> fieldsacc,
            ImmutableArray<Position> positions)
        {
            if (detailingOptions.Detail)
            {
                var prop = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, pid);

                // Each listed field's node is passed as an Expression and linked with a Field
                // edge; flow edges are skipped.
                WriteChildEdges(graphWriter, detailingOptions, prop, fieldsacc.Result, SyntaxKind.Expression, EdgeLabel.Field, FlowOptions.Skip);

                var node = new SyntaxNode(prop, SyntaxKind.Property);
                return ImmutableList<SyntaxNode>.Empty.Add(node);
            }

            return ResultCollection.empty;
        }
    }

    /// <summary>
    /// Connects a property to a single identifier operand. When Detail is off it returns an
    /// empty list and reserves no declaration.
    /// </summary>
    [Serializable]
    internal sealed class IdentifierPropertyBuilder : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Identifier,
        Folded<Identifier, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;

        internal IdentifierPropertyBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// The identifier operand's node must be the fold's single result.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Identifier id,
            Folded<Identifier, ImmutableList<SyntaxNode>> idacc,
            ImmutableArray<Position> positions)
        {
            if (detailingOptions.Detail)
            {
                var paramop = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);
                var expressionNode = ResultCollection.exactlyOne(idacc.Result).Id;

                // Unlike the other single-child builders, which use Value, this edge carries the
                // Control label, from the property node to the operand node.
                graphWriter.StartWriteEdge(paramop, EdgeLabel.Control, expressionNode);
                graphWriter.StopWriteEdge();

                var node = new SyntaxNode(paramop, SyntaxKind.Property);
                return ImmutableList<SyntaxNode>.Empty.Add(node);
            }

            return ResultCollection.empty;
        }
    }

    /// <summary>
    /// A five-argument curried closure for a property whose value is a method. It takes the steps,
    /// the property, the folded annotations, the identifier and the folded parameters. It returns a
    /// further curried function that waits for the folded optional return type, then the folded
    /// body tuple (optional variable declarations, statement and positions), and finally the
    /// positions.
    /// </summary>
    [Serializable]
    internal sealed class MethodDeclarationFactory : OptimizedClosures.FSharpFunc<
        FSharpList<SyntaxTranslation.Step>,
        Property,
        Folded<FSharpList<Annotation>, ImmutableList<SyntaxNode>>,
        Identifier,
        Folded<ParameterDeclaration, ImmutableList<SyntaxNode>>,
        FSharpFunc<Folded<FSharpOption<ReturnType>, ImmutableList<SyntaxNode>>,
            FSharpFunc<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>,
                FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>>>
    {
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        /// <summary>
        /// Passed on unchanged to every MethodDeclarationWriter that this factory creates, so all
        /// method properties share one pair of index dictionaries.
        /// </summary>
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;

        internal MethodDeclarationFactory(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions,
            Dictionary<int, int> declarationIndex,
            Dictionary<int, int> identifierIndex)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
        }

        /// <summary>
        /// The first stage only captures the arguments. No graph write happens here; the returned
        /// MethodDeclarationWriter carries the annotations and parameters until the remaining
        /// stages arrive.
        /// </summary>
        public override FSharpFunc<Folded<FSharpOption<ReturnType>, ImmutableList<SyntaxNode>>,
            FSharpFunc<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>,
                FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Folded<FSharpList<Annotation>, ImmutableList<SyntaxNode>> annosacc,
            Identifier id,
            Folded<ParameterDeclaration, ImmutableList<SyntaxNode>> paramsacc) =>
            new MethodDeclarationWriter(graphWriter, detailingOptions, declarationIndex, identifierIndex, this, steps, property, annosacc, id, paramsacc);
    }

    [Serializable]
    internal sealed partial class MethodDeclarationWriter : OptimizedClosures.FSharpFunc<
        Folded<FSharpOption<ReturnType>, ImmutableList<SyntaxNode>>,
        Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, ImmutableArray<Position>>, ImmutableList<SyntaxNode>>,
        ImmutableArray<Position>,
        ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// These shared fields are copies of the factory's values, held so the later stages can
        /// reach the writer and the indexes.
        /// </summary>
        public ICodeGraphWriter graphWriter;
        public GraphDetailingOptions detailingOptions;
        public Dictionary<int, int> declarationIndex;
        public Dictionary<int, int> identifierIndex;
        /// <summary>
        /// The factory that created this writer. It is kept alongside the copied fields, as
        /// PropertyDeclarationWriter keeps its factory.
        /// </summary>
        public MethodDeclarationFactory context2;
        public FSharpList<SyntaxTranslation.Step> steps;
        public Property property;
        /// <summary>
        /// The folded annotations from the first stage, held until the final stage runs.
        /// </summary>
        public Folded<FSharpList<Annotation>, ImmutableList<SyntaxNode>> annosacc;
        public Identifier id;
        /// <summary>
        /// The folded parameter declaration from the first stage. Its nodes are available to the
        /// later stages together with the annotations.
        /// </summary>
        public Folded<ParameterDeclaration, ImmutableList<SyntaxNode>> paramsacc;

        /// <summary>
        /// The constructor only stores the captured values. The class is a partial class and
        /// derives from a three-argument closure over return type, body and positions.
        /// </summary>
        internal MethodDeclarationWriter(
            ICodeGraphWriter graphWriter,
            GraphDetailingOptions detailingOptions,
            Dictionary<int, int> declarationIndex,
            Dictionary<int, int> identifierIndex,
            MethodDeclarationFactory context,
            FSharpList<SyntaxTranslation.Step> steps,
            Property property,
            Folded<FSharpList<Annotation>, ImmutableList<SyntaxNode>> annosacc,
            Identifier id,
            Folded<ParameterDeclaration, ImmutableList<SyntaxNode>> paramsacc)
        {
            this.graphWriter = graphWriter;
            this.detailingOptions = detailingOptions;
            this.declarationIndex = declarationIndex;
            this.identifierIndex = identifierIndex;
            // The constructor parameter named context is stored under the field context2.
            context2 = context;
            this.steps = steps;
            this.property = property;
            this.annosacc = annosacc;
            this.id = id;
            this.paramsacc = paramsacc;
        }
    }
}
