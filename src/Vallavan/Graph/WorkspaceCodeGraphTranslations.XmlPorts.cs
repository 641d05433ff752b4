/*
 * Builds the code graph for XmlPort syntax. Each nested class is an F# function object that is
 * called with Folded values, whose Result holds the nodes already built for a node's children, and
 * that returns the graph nodes for that node as an ImmutableList<SyntaxNode>. The element builders
 * write a node through ICodeGraphWriter and register declaring identifiers in the shared
 * declaration and identifier dictionaries. They link children with Node edges and write property
 * edges, and they add a Field or Expression edge plus a flow-expression entry only when
 * GraphDetailingOptions.Detail is set. The writer and dictionaries are captured in fields at
 * construction, so builders created from the same state write into one graph and one set of
 * indexes. The stateless helpers are shared singletons: empty-result functions, list concatenators
 * and a pass-through.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Graph
{
    public static partial class WorkspaceCodeGraphTranslations
    {
        internal sealed partial class FieldDeclarationWithOptionBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folder.Folded<FSharpOption<Identifier>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Writes a query column for id and returns it as a single QueryElement node.
            /// fieldacc.Source is an F# option, and None is represented as null. For a column
            /// without a source, the Field edge and flow entry are skipped even in detail mode. Its
            /// declaration is still indexed and its properties still written.
            /// </summary>
            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folder.Folded<FSharpOption<Identifier>, System.Collections.Immutable.ImmutableList<SyntaxNode>> fieldacc, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
            {
                // qeId is the graph id of the new column node. Every later edge from this element
                // starts at it, so the node must be written before any edge.
                var qeId = CodeGraphWriterExtensions.WriteQueryColumn(graphWriter, id);
                // Records id against qeId in declarationIndex and identifierIndex with Declaration
                // indexing. This happens on every call, whatever the detail level.
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, qeId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                SyntaxNode item;
                if (detailingOptions.Detail)
                {
                    // Only a present source has a folded field expression. With None,
                    // fieldacc.Result has no node to take.
                    if (fieldacc.Source != null)
                    {
                        // exactlyOne takes the single node the folded field produced. Its id
                        // becomes the target of the Field edge.
                        item = ResultCollection.exactlyOne(fieldacc.Result);
                        var fieldExpressionId = item.Id;
                        // Edges are written as a Start/Stop pair. StopWriteEdge closes the Field
                        // edge begun here before anything else is written.
                        graphWriter.StartWriteEdge(qeId, EdgeLabel.Field, fieldExpressionId);
                        graphWriter.StopWriteEdge();
                        // Links id to the field expression node in flowExpressionIndex. The field
                        // and expression element builders below take the same step.
                        WorkspaceCodeGraphTranslations.AddFlowExpression(flowExpressionIndex, id, fieldExpressionId);
                    }
                }
                // Property edges are written at both detail levels, after the optional Field edge.
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, qeId, pacc.Result);
                var element = new SyntaxNode(qeId, SyntaxKind.QueryElement);
                // A one-element list lets a parent combine this result with its siblings' results
                // in the same way.
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(element);
            }
        }

        /// <summary>
        /// Follows the same sequence as FieldDeclarationWithOptionBuilder, but writes a query
        /// filter instead of a column. Its field source is a plain Identifier rather than an
        /// option, so in detail mode the Field edge is written on every call.
        /// </summary>
        [Serializable]
        internal sealed class FieldDeclarationBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folder.Folded<Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Receives every node and edge this builder writes.
            /// </summary>
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            /// <summary>
            /// Updated by IndexDeclaration on each Invoke. Builders constructed with the same
            /// dictionary instance share these entries.
            /// </summary>
            public System.Collections.Generic.Dictionary<int, int> declarationIndex;

            public System.Collections.Generic.Dictionary<int, int> identifierIndex;

            /// <summary>
            /// Gains entries through AddFlowExpression only when Detail is set.
            /// </summary>
            public System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex;

            [DebuggerNonUserCode]
            internal FieldDeclarationBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, System.Collections.Generic.Dictionary<int, int> declarationIndex, System.Collections.Generic.Dictionary<int, int> identifierIndex, System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                this.flowExpressionIndex = flowExpressionIndex;
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folder.Folded<Identifier, System.Collections.Immutable.ImmutableList<SyntaxNode>> fieldacc, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
            {
                // The filter node comes from WriteQueryFilter. Indexing, the Field edge and
                // property edges then follow as in the column case.
                var qeId = CodeGraphWriterExtensions.WriteQueryFilter(graphWriter, id);
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, qeId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                if (detailingOptions.Detail)
                {
                    // No Source check here: with Detail on, fieldacc.Result is expected to hold
                    // exactly one node, the field expression.
                    var item = ResultCollection.exactlyOne(fieldacc.Result);
                    var fieldExpressionId = item.Id;
                    graphWriter.StartWriteEdge(qeId, EdgeLabel.Field, fieldExpressionId);
                    graphWriter.StopWriteEdge();
                    WorkspaceCodeGraphTranslations.AddFlowExpression(flowExpressionIndex, id, fieldExpressionId);
                }
                // Written after the Field edge and independent of Detail.
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, qeId, pacc.Result);
                var element = new SyntaxNode(qeId, SyntaxKind.QueryElement);
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(element);
            }
        }

        /// <summary>
        /// Builds the root Schema node of an XmlPort. The node is written first to obtain schemaId,
        /// and each folded child node is then attached to it with a Node edge.
        /// </summary>
        [Serializable]
        internal sealed class XmlPortSchemaBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            [DebuggerNonUserCode]
            internal XmlPortSchemaBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> nacc, System.Collections.Immutable.ImmutableArray<Position> positions)
            {
                // No identifier is passed when opening this node. StopWriteNode closes it and
                // returns the id used by the edges below.
                graphWriter.StartWriteNode(NodeLabel.Schema);
                var schemaId = graphWriter.StopWriteNode();
                // Child nodes of kind XmlPortNode are linked with Node edges. FlowOptions.Skip is
                // passed here and in every other WriteChildEdges call in this class group.
                WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, schemaId, nacc.Result, SyntaxKind.XmlPortNode, EdgeLabel.Node, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                // The returned node has kind XmlPortSchema, not the XmlPortNode kind used for the
                // elements beneath it.
                var node = new SyntaxNode(schemaId, SyntaxKind.XmlPortSchema);
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(node);
            }
        }

        /// <summary>
        /// Handles node kinds that contribute nothing to the graph. It returns
        /// ResultCollection.empty for any steps and writes nothing.
        /// </summary>
        [Serializable]
        internal sealed class EmptyResultFunction2 : FSharpFunc<FSharpList<SyntaxTranslation.Step>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Single shared instance created by the static constructor. The class holds no state,
            /// so one instance serves every caller.
            /// </summary>
            internal static readonly EmptyResultFunction2 Instance;

            [DebuggerNonUserCode]
            internal EmptyResultFunction2()
            {
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
            {
                return ResultCollection.empty;
            }

            static EmptyResultFunction2()
            {
                Instance = new EmptyResultFunction2();
            }
        }

        /// <summary>
        /// Joins the results of two sibling XmlPort nodes into one list. The nodes from n1acc come
        /// first, then those from n2acc.
        /// </summary>
        [Serializable]
        internal sealed class XmlPortNodeConcatenator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            internal static readonly XmlPortNodeConcatenator Instance;

            [DebuggerNonUserCode]
            internal XmlPortNodeConcatenator()
            {
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> n1acc, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> n2acc)
            {
                var value = n1acc.Result;
                var n = n2acc.Result;
                // AddRange on an ImmutableList returns a new list and leaves both inputs
                // unchanged. For example, [A, B] joined with [C] gives [A, B, C], and an empty
                // second list returns the first list's nodes.
                return value.AddRange(n);
            }

            static XmlPortNodeConcatenator()
            {
                Instance = new XmlPortNodeConcatenator();
            }
        }

        /// <summary>
        /// Returns the nodes already built for an AbstractXmlPortNode unchanged. No graph node or
        /// edge of its own is written.
        /// </summary>
        [Serializable]
        internal sealed class XmlPortNodePassThrough : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<AbstractXmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            internal static readonly XmlPortNodePassThrough Instance;

            [DebuggerNonUserCode]
            internal XmlPortNodePassThrough()
            {
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folder.Folded<AbstractXmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> nacc, System.Collections.Immutable.ImmutableArray<Position> positions)
            {
                return nacc.Result;
            }

            static XmlPortNodePassThrough()
            {
                Instance = new XmlPortNodePassThrough();
            }
        }

        /// <summary>
        /// Callback handed to ResolveObjectReference by XmlPortObjectBuilder. Each time it is
        /// invoked with a resolved symbol id, it writes a Table edge from the table element
        /// captured at construction.
        /// </summary>
        [Serializable]
        internal sealed class TableEdgeWriter : FSharpFunc<int, Unit>
        {
            public ICodeGraphWriter graphWriter;

            /// <summary>
            /// Only SymbolNodes is read from this context, and it is passed on to WriteSymbolEdge.
            /// </summary>
            public BuildContext context;

            /// <summary>
            /// Source of every Table edge this callback writes. XmlPortObjectBuilder sets it to the
            /// id of the table element it just wrote.
            /// </summary>
            public int tableElementId;

            [DebuggerNonUserCode]
            internal TableEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int tableElementId)
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.tableElementId = tableElementId;
            }

            public override Unit Invoke(int tsym)
            {
                // Writes one Table edge from the captured element to tsym, passing context.SymbolNodes
                // through.
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, tableElementId, EdgeLabel.Table, tsym, context.SymbolNodes);
                // null is how F# represents the unit value, so this is the normal return for a
                // function typed to return Unit.
                return null;
            }
        }

        [Serializable]
        internal sealed class XmlPortObjectBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, ObjectReference, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Passed unchanged to ResolveObjectReference as its first argument, alongside context.
            /// </summary>
            public int currentObject;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public GraphDetailingOptions detailingOptions;

            public System.Collections.Generic.Dictionary<int, int> declarationIndex;

            public System.Collections.Generic.Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal XmlPortObjectBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, System.Collections.Generic.Dictionary<int, int> declarationIndex, System.Collections.Generic.Dictionary<int, int> identifierIndex)
            {
                this.currentObject = currentObject;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }

            /// <summary>
            /// Writes a table element for id and indexes it as a declaration. It then resolves the
            /// table reference into Table edges, links child XmlPort nodes and writes property
            /// edges. It returns one XmlPortNode.
            /// </summary>
            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, ObjectReference tref, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> nacc, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
            {
                // The element is written first so pnId exists before the Table edge callback and
                // the child edges need it.
                var pnId = CodeGraphWriterExtensions.WriteXmlPortTableElement(graphWriter, id);
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, pnId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                // The reference is rebuilt with ObjectType.Instance while keeping tref.Reference,
                // so resolution always asks for Instance, whatever object type tref carried. Each
                // symbol it resolves is handed to TableEdgeWriter, which links it to pnId.
                WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, new ObjectReference(ObjectType.Instance, tref.Reference), new TableEdgeWriter(graphWriter, context, pnId));
                // Child elements were built before this call and are attached with Node edges, as
                // in the schema builder.
                WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, pnId, nacc.Result, SyntaxKind.XmlPortNode, EdgeLabel.Node, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, pnId, pacc.Result);
                // Kind XmlPortNode is the kind that the parent builders in this class group pass
                // to WriteChildEdges.
                var element = new SyntaxNode(pnId, SyntaxKind.XmlPortNode);
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(element);
            }
        }

        /// <summary>
        /// Builds a text element for an XmlPort node that has children and properties.
        /// </summary>
        [Serializable]
        internal sealed class XmlPortNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            [DebuggerNonUserCode]
            internal XmlPortNodeBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            /// <summary>
            /// Text elements get no IndexDeclaration call and no Expression edge. Only the element,
            /// its Node edges to children and its property edges are written.
            /// </summary>
            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> nacc, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
            {
                var pnId = CodeGraphWriterExtensions.WriteXmlPortTextElement(graphWriter, id);
                WorkspaceCodeGraphTranslations.WriteChildEdges(graphWriter, detailingOptions, pnId, nacc.Result, SyntaxKind.XmlPortNode, EdgeLabel.Node, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, pnId, pacc.Result);
                var element = new SyntaxNode(pnId, SyntaxKind.XmlPortNode);
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(element);
            }
        }

        /// <summary>
        /// Curried builder. The five-argument Invoke writes nothing and returns a
        /// PositionedXmlPortExpressionBuilder closure. Graph writes happen only when that closure
        /// is applied to a Position, so calling Invoke without applying the result leaves the graph
        /// and indexes unchanged.
        /// </summary>
        [Serializable]
        internal sealed class XmlPortExpressionBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folder.Folded<Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, FSharpFunc<Position, System.Collections.Immutable.ImmutableList<SyntaxNode>>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            public System.Collections.Generic.Dictionary<int, int> declarationIndex;

            public System.Collections.Generic.Dictionary<int, int> identifierIndex;

            public System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex;

            [DebuggerNonUserCode]
            internal XmlPortExpressionBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, System.Collections.Generic.Dictionary<int, int> declarationIndex, System.Collections.Generic.Dictionary<int, int> identifierIndex, System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                this.flowExpressionIndex = flowExpressionIndex;
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<Position, System.Collections.Immutable.ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folder.Folded<Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> eacc, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> nacc, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
            {
                // Passes this as owner together with copies of the writer, options, dictionaries
                // and the folded arguments. When the closure runs, it reads writer, options and
                // dictionaries through owner.
                return new PositionedXmlPortExpressionBuilder(graphWriter, detailingOptions, declarationIndex, identifierIndex, flowExpressionIndex, this, steps, id, eacc, nacc, pacc);
            }
        }

        /// <summary>
        /// Holds the arguments of one XmlPortExpressionBuilder call until a Position is supplied.
        /// Applying it builds a field element with children and an optional Expression edge.
        /// </summary>
        [Serializable]
        internal sealed class PositionedXmlPortExpressionBuilder : FSharpFunc<Position, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            public System.Collections.Generic.Dictionary<int, int> declarationIndex;

            public System.Collections.Generic.Dictionary<int, int> identifierIndex;

            public System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphTranslations.XmlPortExpressionBuilder owner;

            /// <summary>
            /// Kept from the curried call together with id and the three folded results. Each
            /// application of this closure reads them again.
            /// </summary>
            public FSharpList<SyntaxTranslation.Step> steps;

            public Identifier id;

            public Folder.Folded<Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> eacc;

            public Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> nacc;

            public Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc;

            [DebuggerNonUserCode]
            internal PositionedXmlPortExpressionBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, System.Collections.Generic.Dictionary<int, int> declarationIndex, System.Collections.Generic.Dictionary<int, int> identifierIndex, System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex, WorkspaceCodeGraphTranslations.XmlPortExpressionBuilder owner, FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folder.Folded<Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> eacc, Folder.Folded<XmlPortNode, System.Collections.Immutable.ImmutableList<SyntaxNode>> nacc, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                this.flowExpressionIndex = flowExpressionIndex;
                this.owner = owner;
                this.steps = steps;
                this.id = id;
                this.eacc = eacc;
                this.nacc = nacc;
                this.pacc = pacc;
            }

            /// <summary>
            /// Applying the closure twice writes a second field element and indexes id again,
            /// because nothing records that it already ran. Steps run in this order: element,
            /// declaration index, child Node edges, Expression edge in detail mode, then property
            /// edges.
            /// </summary>
            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(Position position)
            {
                var owner = this.owner;
                var id = this.id;
                var eacc = this.eacc;
                var nacc = this.nacc;
                var pacc = this.pacc;
                // Field elements are written with WriteXmlPortFieldElement, unlike the text
                // elements of XmlPortNodeBuilder.
                var pnId = CodeGraphWriterExtensions.WriteXmlPortFieldElement(owner.graphWriter, id);
                WorkspaceCodeGraphTranslations.IndexDeclaration(owner.declarationIndex, owner.identifierIndex, id, pnId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                // Children are linked before the Expression edge, so their Node edges precede it
                // in the writer's output.
                WorkspaceCodeGraphTranslations.WriteChildEdges(owner.graphWriter, owner.detailingOptions, pnId, nacc.Result, SyntaxKind.XmlPortNode, EdgeLabel.Node, WorkspaceCodeGraphTranslations.FlowOptions.Skip);
                SyntaxNode item;
                int expressionId;
                // Without Detail, the folded expression is not linked and no flow entry is added.
                // The element, its children and its properties are still written.
                if (owner.detailingOptions.Detail)
                {
                    // The folded source expression is expected to yield exactly one node, whose id
                    // is the target of the Expression edge.
                    item = ResultCollection.exactlyOne(eacc.Result);
                    expressionId = item.Id;
                    owner.graphWriter.StartWriteEdge(pnId, EdgeLabel.Expression, expressionId);
                    owner.graphWriter.StopWriteEdge();
                    // Records the link from id to the expression node, as the field-declaration
                    // builders do for their Field edges.
                    WorkspaceCodeGraphTranslations.AddFlowExpression(owner.flowExpressionIndex, id, expressionId);
                }
                WorkspaceCodeGraphTranslations.WritePropertyEdges(owner.graphWriter, pnId, pacc.Result);
                var element = new SyntaxNode(pnId, SyntaxKind.XmlPortNode);
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(element);
            }
        }

        /// <summary>
        /// Builds an XmlPort text node that carries only property edges. It has no children, no
        /// declaration indexing and no edge that depends on Detail.
        /// </summary>
        [Serializable]
        internal sealed class PropertyDeclarationBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            [DebuggerNonUserCode]
            internal PropertyDeclarationBuilder(ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc)
            {
                // WriteXmlPortTextNode, not the text-element writer used by XmlPortNodeBuilder,
                // creates this node.
                var pnId = CodeGraphWriterExtensions.WriteXmlPortTextNode(graphWriter, id);
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, pnId, pacc.Result);
                var element = new SyntaxNode(pnId, SyntaxKind.XmlPortNode);
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(element);
            }
        }

        /// <summary>
        /// Non-curried counterpart for field nodes that takes the Position as a fifth argument. It
        /// writes a field node with WriteXmlPortFieldNode and has no folded children, so no Node
        /// edges are written.
        /// </summary>
        [Serializable]
        internal sealed class ExpressionXmlPortBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Identifier, Folder.Folded<Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Position, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            public System.Collections.Generic.Dictionary<int, int> declarationIndex;

            public System.Collections.Generic.Dictionary<int, int> identifierIndex;

            public System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex;

            [DebuggerNonUserCode]
            internal ExpressionXmlPortBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, System.Collections.Generic.Dictionary<int, int> declarationIndex, System.Collections.Generic.Dictionary<int, int> identifierIndex, System.Collections.Generic.Dictionary<int, FSharpList<int>> flowExpressionIndex)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                this.flowExpressionIndex = flowExpressionIndex;
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Identifier id, Folder.Folded<Expression, System.Collections.Immutable.ImmutableList<SyntaxNode>> eacc, Folder.Folded<Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc, Position position)
            {
                // pnId is needed by the index call and by every edge that follows, so the node is
                // written first.
                var pnId = CodeGraphWriterExtensions.WriteXmlPortFieldNode(graphWriter, id);
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, pnId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                SyntaxNode item;
                int expressionId;
                // As in the positioned builder, the Expression edge and flow entry exist only in
                // detail mode.
                if (detailingOptions.Detail)
                {
                    // The folded expression must have produced one node; its id is the target of
                    // the Expression edge.
                    item = ResultCollection.exactlyOne(eacc.Result);
                    expressionId = item.Id;
                    graphWriter.StartWriteEdge(pnId, EdgeLabel.Expression, expressionId);
                    graphWriter.StopWriteEdge();
                    WorkspaceCodeGraphTranslations.AddFlowExpression(flowExpressionIndex, id, expressionId);
                }
                // Property edges follow the optional Expression edge at both detail levels.
                WorkspaceCodeGraphTranslations.WritePropertyEdges(graphWriter, pnId, pacc.Result);
                var element = new SyntaxNode(pnId, SyntaxKind.XmlPortNode);
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(element);
            }
        }

        /// <summary>
        /// Behaves like EmptyResultFunction2, with its own singleton. It returns
        /// ResultCollection.empty for any steps and writes nothing.
        /// </summary>
        [Serializable]
        internal sealed class EmptyListFunction : FSharpFunc<FSharpList<SyntaxTranslation.Step>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            internal static readonly EmptyListFunction Instance;

            [DebuggerNonUserCode]
            internal EmptyListFunction()
            {
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps)
            {
                return ResultCollection.empty;
            }

            static EmptyListFunction()
            {
                Instance = new EmptyListFunction();
            }
        }

        /// <summary>
        /// Joins two folded enum-value results in operand order, the way XmlPortNodeConcatenator
        /// joins XmlPort nodes. For example, [X] joined with [Y, Z] gives [X, Y, Z].
        /// </summary>
        [Serializable]
        internal sealed class EnumValueConcatenator : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<EnumValue, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Folder.Folded<EnumValue, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            internal static readonly EnumValueConcatenator Instance;

            [DebuggerNonUserCode]
            internal EnumValueConcatenator()
            {
            }

            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folder.Folded<EnumValue, System.Collections.Immutable.ImmutableList<SyntaxNode>> ev1acc, Folder.Folded<EnumValue, System.Collections.Immutable.ImmutableList<SyntaxNode>> ev2acc)
            {
                var value = ev1acc.Result;
                var ev = ev2acc.Result;
                // Neither input list is modified; AddRange on an ImmutableList returns a new list.
                return value.AddRange(ev);
            }

            static EnumValueConcatenator()
            {
                Instance = new EnumValueConcatenator();
            }
        }
    }
}
