/*
 * Turns parsed property syntax into nodes and edges of a code graph, written through an
 * ICodeGraphWriter. Each builder is an F# function value: the five-argument builders take a step
 * list, a Property, its Identifier, a value of a kind-specific shape and positions, write a
 * property node, and return a one-element SyntaxNode list of kind Property, or
 * ResultCollection.empty when detailing is off. Builders that point at other objects pass small
 * edge-writer callbacks to ResolveObjectReference, which may call them with a target symbol id so
 * they can write an Interface, Implementation or Object edge through WriteSymbolEdge. The
 * object-reference and expression builders also record the property node in the declaration and
 * identifier indexes whatever the detail setting. The expression path is split in two: a factory
 * that captures the shared dictionaries, and a node builder that runs once positions are supplied.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Graph
{
    public static partial class WorkspaceCodeGraphTranslations
    {
        /// <summary>
        /// Deferred writer for a label-style property assignment, called with positions once they
        /// are known; it captures the identifier, its string value and optional label attributes
        /// when it is built.
        /// </summary>
        internal sealed class PropertyLabelNodeWriter : FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            /// <summary>
            /// Holds the writer and detail flag that Invoke actually reads, so the state object
            /// passed in must be set up before Invoke runs.
            /// </summary>
            internal WorkspaceCodeGraphTranslations.PropertyInvokeState InvokeState;
            internal FSharpList<SyntaxTranslation.Step> _arg121;
            internal Property _arg120;
            internal Identifier id;
            internal string value;
            /// <summary>
            /// Optional label attributes, passed unchanged to NewPropertyAssignmentNode.
            /// </summary>
            internal FSharpOption<LabelAttributes> attributes;
            internal PropertyLabelNodeWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, WorkspaceCodeGraphTranslations.PropertyInvokeState state, FSharpList<SyntaxTranslation.Step> _arg121, Property _arg120, Identifier id, string value, FSharpOption<LabelAttributes> attributes)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                InvokeState = state;
                this._arg121 = _arg121;
                this._arg120 = _arg120;
                this.id = id;
                this.value = value;
                this.attributes = attributes;
            }
            /// <summary>
            /// The positions argument is accepted only to fit the function shape; the result
            /// depends solely on the captured identifier, value and attributes.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> _arg119)
            {
                // Graph writer and detail flag are read from the captured invoke state rather than
                // from this object's own graphWriter and detailingOptions fields.
                WorkspaceCodeGraphTranslations.PropertyInvokeState state = InvokeState;
                // With detailing off nothing is written to the graph and no node is returned, so
                // callers get no Property node to link.
                if (state.detailingOptions.Detail)
                {
                    // A single call writes the whole assignment (identifier, string value,
                    // attributes) as one node and returns its id.
                    var nodeId = CodeGraphWriterExtensions.NewPropertyAssignmentNode(state.graphWriter, id, value, attributes);

                    // Wraps the new graph id as a Property-kind syntax node so the parent
                    // translation can connect edges to it.
                    var node = new SyntaxNode(nodeId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Builds a property node for a property whose value is a list of optional identifiers,
        /// taking the folded accumulator of that list.
        /// </summary>
        internal sealed class PropertyValuesBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, Folded<FSharpList<FSharpOption<Identifier>>, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            internal PropertyValuesBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }
            /// <summary>
            /// Of the five arguments, only id and valuesacc affect the output; the step list,
            /// Property and positions are unused here.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg124, Property _arg123, Identifier id, Folded<FSharpList<FSharpOption<Identifier>>, ImmutableList<SyntaxNode>> valuesacc, ImmutableArray<Position> _arg122)
            {
                if (detailingOptions.Detail)
                {
                    // The property node must exist before its values are written, because
                    // WriteIdentifierValues attaches them to propId.
                    var propId = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                    // Uses the accumulator's Source, the original list of optional identifiers,
                    // not its folded Result, so value nodes come straight from the syntax.
                    WorkspaceCodeGraphTranslations.WriteIdentifierValues(graphWriter, propId, valuesacc.Source);

                    var node = new SyntaxNode(propId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Builds a property node whose value is a list of identifier-equals-string pairs, linking
        /// each pair with a MultiLanguage edge.
        /// </summary>
        internal sealed class PropertyAliasBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, FSharpList<IdentifierEqualsString>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            internal PropertyAliasBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg127, Property _arg126, Identifier id, FSharpList<IdentifierEqualsString> iess, ImmutableArray<Position> _arg125)
            {
                if (detailingOptions.Detail)
                {
                    var propId = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                    // One node and one edge per pair; for two pairs the property node gets two
                    // MultiLanguage edges, and for an empty list it is written with no edges.
                    foreach (var item in iess)
                    {
                        // Each pair becomes its own node, whose id is the edge target below.
                        var language = CodeGraphWriterExtensions.NewIdentifierEqualsStringNode(graphWriter, item);

                        // Start and Stop calls come in pairs; an edge has to be stopped before the
                        // next node or edge is started.
                        graphWriter.StartWriteEdge(propId, EdgeLabel.MultiLanguage, language);

                        graphWriter.StopWriteEdge();
                    }

                    var node = new SyntaxNode(propId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Callback for ResolveObjectReference that links an interface-implementation node to the
        /// symbol of the interface named on the left of a pair.
        /// </summary>
        internal sealed class InterfaceLeftEdgeWriter : FSharpFunc<int, Unit>
        {
            internal ICodeGraphWriter graphWriter;
            internal BuildContext context;
            internal int interfaceImplId;
            internal InterfaceLeftEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int interfaceImplId)
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.interfaceImplId = interfaceImplId;
            }
            /// <summary>
            /// left is the symbol id handed in by ResolveObjectReference; context.SymbolNodes is
            /// passed along so WriteSymbolEdge can find that symbol's graph node.
            /// </summary>
            public override Unit Invoke(int left)
            {
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, interfaceImplId, EdgeLabel.Interface, left, context.SymbolNodes);

                // Unit is represented as null in F#, so returning null is the unit result the
                // function type expects.
                return null;
            }
        }

        /// <summary>
        /// Counterpart of InterfaceLeftEdgeWriter for the right side of a pair: it writes an
        /// Implementation edge from the same interface-implementation node.
        /// </summary>
        internal sealed class ImplementationRightEdgeWriter : FSharpFunc<int, Unit>
        {
            internal ICodeGraphWriter graphWriter;
            internal BuildContext context;
            internal int interfaceImplId;
            internal ImplementationRightEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int interfaceImplId)
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.interfaceImplId = interfaceImplId;
            }
            public override Unit Invoke(int right)
            {
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, interfaceImplId, EdgeLabel.Implementation, right, context.SymbolNodes);

                return null;
            }
        }

        /// <summary>
        /// Builds a property whose value lists interface-to-codeunit pairs; each pair becomes an
        /// InterfaceImplementation node hanging from the property by a Value edge.
        /// </summary>
        internal sealed class InterfaceImplementationsBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Id of the object that owns the property, passed to ResolveObjectReference as the
            /// context the names are resolved from.
            /// </summary>
            internal int currentObject;
            internal ICodeGraphWriter graphWriter;
            internal BuildContext context;
            internal GraphDetailingOptions detailingOptions;
            internal InterfaceImplementationsBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions)
            {
                this.currentObject = currentObject;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
            }
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg130, Property _arg129, Identifier id, FSharpList<QualifiedNameEqualsQualifiedName> impls, ImmutableArray<Position> _arg128)
            {
                if (detailingOptions.Detail)
                {
                    var propId = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                    // For two pairs this writes two InterfaceImplementation nodes, two Value edges
                    // from the property and up to two resolution callbacks per node.
                    foreach (var item in impls)
                    {
                        // The node is empty at this point; its meaning comes from the edges
                        // written after it.
                        graphWriter.StartWriteNode(NodeLabel.InterfaceImplementation);

                        // StopWriteNode returns the new node's id, which the Value edge and both
                        // callbacks need, so it has to be called before them.
                        var interfaceImplId = graphWriter.StopWriteNode();

                        graphWriter.StartWriteEdge(propId, EdgeLabel.Value, interfaceImplId);

                        graphWriter.StopWriteEdge();

                        // The left name is resolved as an Interface object; the callback captures
                        // interfaceImplId so the edge starts from this pair's node.
                        WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, new ObjectReference(ObjectType.Interface, Reference.NewNameReference(item.Left)), new InterfaceLeftEdgeWriter(graphWriter, context, interfaceImplId));

                        // The right name is resolved as a Codeunit object, and its callback writes
                        // the Implementation edge from the same pair node.
                        WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, new ObjectReference(ObjectType.Codeunit, Reference.NewNameReference(item.Right)), new ImplementationRightEdgeWriter(graphWriter, context, interfaceImplId));
                    }

                    var node = new SyntaxNode(propId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Builds a property assignment whose value is a 32-bit integer, written as a single node.
        /// </summary>
        internal sealed class PropertyNumberBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, int, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            internal PropertyNumberBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg133, Property _arg132, Identifier id, int value, ImmutableArray<Position> _arg131)
            {
                if (detailingOptions.Detail)
                {
                    // Identifier and value go into one node through
                    // NewInt32PropertyAssignmentNode, so no value edge is written separately.
                    var propId = CodeGraphWriterExtensions.NewInt32PropertyAssignmentNode(graphWriter, id, value);

                    var node = new SyntaxNode(propId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Boolean counterpart of PropertyNumberBuilder: it writes one assignment node that holds
        /// both identifier and flag value.
        /// </summary>
        internal sealed class PropertyFlagBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, bool, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            internal PropertyFlagBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg136, Property _arg135, Identifier id, bool value, ImmutableArray<Position> _arg134)
            {
                if (detailingOptions.Detail)
                {
                    var propId = CodeGraphWriterExtensions.NewBooleanPropertyAssignmentNode(graphWriter, id, value);

                    var node = new SyntaxNode(propId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Callback that writes an Object edge from a property node to a resolved object symbol;
        /// used by PropertyObjectReferenceBuilder.
        /// </summary>
        internal sealed class PropertyObjectEdgeWriter : FSharpFunc<int, Unit>
        {
            internal ICodeGraphWriter graphWriter;
            internal BuildContext context;
            internal int propId;
            internal PropertyObjectEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int propId)
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.propId = propId;
            }
            /// <summary>
            /// osym is the resolved symbol id; WriteSymbolEdge looks it up through
            /// context.SymbolNodes.
            /// </summary>
            public override Unit Invoke(int osym)
            {
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, propId, EdgeLabel.Object, osym, context.SymbolNodes);

                return null;
            }
        }

        /// <summary>
        /// Builds a property that refers to one object, indexes it as a declaration and, when
        /// detailing is on, resolves the reference to an Object edge.
        /// </summary>
        internal sealed class PropertyObjectReferenceBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, ObjectReference, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal int currentObject;
            internal ICodeGraphWriter graphWriter;
            internal BuildContext context;
            internal GraphDetailingOptions detailingOptions;
            /// <summary>
            /// Maps shared with IndexDeclaration; this builder adds an entry for each property node
            /// it writes.
            /// </summary>
            internal Dictionary<int, int> declarationIndex;
            internal Dictionary<int, int> identifierIndex;
            internal PropertyObjectReferenceBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
            {
                this.currentObject = currentObject;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }
            /// <summary>
            /// Unlike most builders here, the property node is written and returned even with
            /// detailing off, because the declaration index needs it.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg139, Property _arg138, Identifier id, ObjectReference oref, ImmutableArray<Position> _arg137)
            {
                var propId = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                // Indexing comes before the detail check, so lookups through declarationIndex and
                // identifierIndex find this property whatever the detail setting.
                WorkspaceCodeGraphTranslations.IndexDeclaration(declarationIndex, identifierIndex, id, propId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);

                if (detailingOptions.Detail)
                {
                    // Only reference resolution and its Object edge depend on detailing; the
                    // callback captures propId as the edge source.
                    WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, oref, new PropertyObjectEdgeWriter(graphWriter, context, propId));
                }

                var node = new SyntaxNode(propId, SyntaxKind.Property);

                // Always one Property node, so callers of this builder never get an empty result.
                return ImmutableList<SyntaxNode>.Empty.Add(node);
            }
        }

        /// <summary>
        /// Same job as PropertyObjectEdgeWriter, used for each entry of a reference list in
        /// PropertyObjectReferencesBuilder.
        /// </summary>
        internal sealed class ReferenceObjectEdgeWriter : FSharpFunc<int, Unit>
        {
            internal ICodeGraphWriter graphWriter;
            internal BuildContext context;
            internal int propId;
            internal ReferenceObjectEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int propId)
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.propId = propId;
            }
            public override Unit Invoke(int osym)
            {
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, propId, EdgeLabel.Object, osym, context.SymbolNodes);

                return null;
            }
        }

        /// <summary>
        /// Builds a property that refers to several objects, resolving each one to its own Object
        /// edge from a single property node.
        /// </summary>
        internal sealed class PropertyObjectReferencesBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, FSharpList<ObjectReference>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal int currentObject;
            internal ICodeGraphWriter graphWriter;
            internal BuildContext context;
            internal GraphDetailingOptions detailingOptions;
            internal PropertyObjectReferencesBuilder(int currentObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions)
            {
                this.currentObject = currentObject;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
            }
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg142, Property _arg141, Identifier id, FSharpList<ObjectReference> orefs, ImmutableArray<Position> _arg140)
            {
                if (detailingOptions.Detail)
                {
                    var propId = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                    // A new callback is made for each reference but all share propId, so three
                    // references can add up to three Object edges from one node.
                    foreach (var item in orefs)
                    {
                        WorkspaceCodeGraphTranslations.ResolveObjectReference(currentObject, context, item, new ReferenceObjectEdgeWriter(graphWriter, context, propId));
                    }

                    var node = new SyntaxNode(propId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Builds a permission property, linking the property node to permission nodes already
        /// written while the permission value was folded.
        /// </summary>
        internal sealed class PropertyPermissionBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, Folded<Permission, ImmutableList<SyntaxNode>>, ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            internal PropertyPermissionBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> _arg145, Property _arg144, Identifier id, Folded<Permission, ImmutableList<SyntaxNode>> pacc, ImmutableArray<Position> _arg143)
            {
                if (detailingOptions.Detail)
                {
                    var propId = CodeGraphWriterExtensions.WritePropertyNode(graphWriter, id);

                    // Walks the folded Result, the nodes from translating the permission value,
                    // and needs them all to exist already so their ids can be edge targets.
                    foreach (var item in pacc.Result)
                    {
                        switch (item.Kind)
                        {
                            // Only PermissionProperty nodes are expected; each one adds a
                            // Permission edge from the property to that node's id.
                            case SyntaxKind.PermissionProperty:

                                var valId = item.Id;

                                graphWriter.StartWriteEdge(propId, EdgeLabel.Permission, valId);

                                graphWriter.StopWriteEdge();

                                break;
                            default:

                                // Any other node kind stops the translation with
                                // UnmappedResultException carrying the offending node, so no edge
                                // is written for it.
                                throw new UnmappedResultException(item);
                        }
                    }

                    var node = new SyntaxNode(propId, SyntaxKind.Property);

                    return ImmutableList<SyntaxNode>.Empty.Add(node);
                }
                else
                {
                    return ResultCollection.empty;
                }
            }
        }

        /// <summary>
        /// Curried first stage of the expression property path: it takes the five syntax arguments
        /// and returns a function that still waits for the positions array.
        /// </summary>
        internal sealed class PropertyExpressionBuilderFactory : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Property, Identifier, Folded<Expression, ImmutableList<SyntaxNode>>, Position, FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            internal Dictionary<int, int> declarationIndex;
            internal Dictionary<int, int> identifierIndex;
            /// <summary>
            /// Maps each property identifier to its flow expression node ids; AddFlowExpression
            /// adds to it from the node builder.
            /// </summary>
            internal Dictionary<int, FSharpList<int>> flowExpressionIndex;
            internal PropertyExpressionBuilderFactory(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Dictionary<int, FSharpList<int>> flowExpressionIndex)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                this.flowExpressionIndex = flowExpressionIndex;
            }
            /// <summary>
            /// Nothing is written here; all graph output is deferred to the returned
            /// PropertyExpressionNodeBuilder.
            /// </summary>
            public override FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> _arg149, Property _arg148, Identifier id, Folded<Expression, ImmutableList<SyntaxNode>> eacc, Position _arg147)
            {
                // Passes itself in as the factory, so the node builder reads writer, options and
                // dictionaries from this shared instance.
                return new PropertyExpressionNodeBuilder(graphWriter, detailingOptions, declarationIndex, identifierIndex, flowExpressionIndex, this, _arg149, _arg148, id, eacc, _arg147);
            }
        }

        /// <summary>
        /// Second stage of the expression property path: writes the property node, indexes it and,
        /// with detailing on, links it to its expression node.
        /// </summary>
        internal sealed class PropertyExpressionNodeBuilder : FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        {
            internal ICodeGraphWriter graphWriter;
            internal GraphDetailingOptions detailingOptions;
            internal Dictionary<int, int> declarationIndex;
            internal Dictionary<int, int> identifierIndex;
            internal Dictionary<int, FSharpList<int>> flowExpressionIndex;
            /// <summary>
            /// The factory whose fields Invoke reads; the copies of writer, options and
            /// dictionaries kept here are not what Invoke uses.
            /// </summary>
            internal WorkspaceCodeGraphTranslations.PropertyExpressionBuilderFactory BuilderFactory;
            internal FSharpList<SyntaxTranslation.Step> _arg149;
            internal Property _arg148;
            internal Identifier id;
            /// <summary>
            /// Folded accumulator for the property's expression; its Result must hold the single
            /// node made for that expression.
            /// </summary>
            internal Folded<Expression, ImmutableList<SyntaxNode>> eacc;
            internal Position _arg147;
            internal PropertyExpressionNodeBuilder(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Dictionary<int, FSharpList<int>> flowExpressionIndex, WorkspaceCodeGraphTranslations.PropertyExpressionBuilderFactory factory, FSharpList<SyntaxTranslation.Step> _arg149, Property _arg148, Identifier id, Folded<Expression, ImmutableList<SyntaxNode>> eacc, Position _arg147)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                this.flowExpressionIndex = flowExpressionIndex;
                BuilderFactory = factory;
                this._arg149 = _arg149;
                this._arg148 = _arg148;
                this.id = id;
                this.eacc = eacc;
                this._arg147 = _arg147;
            }
            /// <summary>
            /// Returns the property node whatever the detail setting, because declaration indexing
            /// has to happen either way.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> _arg146)
            {
                WorkspaceCodeGraphTranslations.PropertyExpressionBuilderFactory factory = BuilderFactory;
                var propId = CodeGraphWriterExtensions.WritePropertyNode(factory.graphWriter, id);

                // Indexing comes before the detail check, so the declaration is recorded even when
                // no expression edges are written.
                WorkspaceCodeGraphTranslations.IndexDeclaration(factory.declarationIndex, factory.identifierIndex, id, propId, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);

                if (factory.detailingOptions.Detail)
                {
                    // exactlyOne takes the lone node from the folded result; an expression
                    // property is expected to produce one node.
                    var node = ResultCollection.exactlyOne(eacc.Result);

                    var eid = node.Id;

                    // The Expression edge goes from the property node to the expression's root
                    // node.
                    factory.graphWriter.StartWriteEdge(propId, EdgeLabel.Expression, eid);

                    factory.graphWriter.StopWriteEdge();

                    var v = node.Id;

                    // With flow tracking on, a second edge with the Flow label points to the same
                    // expression node, so a node with id 12 gets both an Expression and a Flow
                    // edge from the property.
                    if (factory.detailingOptions.Flow)
                    {
                        factory.graphWriter.StartWriteEdge(propId, EdgeLabel.Flow, v);

                        factory.graphWriter.StopWriteEdge();
                    }

                    // Records the expression node under the property identifier whenever detailing
                    // is on, even if the Flow edge above was skipped.
                    WorkspaceCodeGraphTranslations.AddFlowExpression(factory.flowExpressionIndex, id, node.Id);
                }

                // Wraps the property id as a Property-kind node; it is named node2 to keep it
                // apart from the expression node above.
                var node2 = new SyntaxNode(propId, SyntaxKind.Property);

                return ImmutableList<SyntaxNode>.Empty.Add(node2);
            }
        }
    }
}
