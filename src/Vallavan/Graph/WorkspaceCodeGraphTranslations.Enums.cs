/*
 * Closures used during a syntax fold turn folded member lists into code-graph edges. Combiners
 * concatenate the `ImmutableList<SyntaxNode>` results of member folds, such as properties, schema,
 * request page, procedures, events and enum values, into one list for the enclosing object. Edge
 * writers take that combined list and get the object's node id from `ObjectNode`. They write one
 * labelled edge from the object to each member node and return a one-item list holding only the
 * object node. The enum and enum-extension writers work in two stages: a factory captures the
 * object, writer, context and options, and receives the folded members. It then returns a second
 * closure that writes edges only when it is given positions. Small `int -> Unit` callbacks write
 * Implements and Extends edges through `WriteSymbolEdge` using `context.SymbolNodes`.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Graph
{
    public static partial class WorkspaceCodeGraphTranslations
    {
        /// <summary>
        /// Joins the member lists for an object that may have an XML port schema and a request
        /// page. It has no captured state, so the single shared `Instance` serves every call.
        /// </summary>
        [Serializable]
        internal sealed class ObjectMembersFolder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.XmlPortSchema, ImmutableList<SyntaxNode>>>, FSharpOption<Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, FSharpOption<Vallavan.Syntax.PageLayout>, FSharpOption<Vallavan.Syntax.PageActions>, Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, ImmutableArray<Vallavan.Syntax.Position>>, ImmutableList<SyntaxNode>>>, Vallavan.Folder.Folded<Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// The result order is property nodes, then schema nodes, then request page nodes, then
            /// the `cacc` nodes. For example, 2 properties, no schema, a request page folded to 1
            /// node and 3 `cacc` nodes give a 6-node list in that order. Edge writers iterate in
            /// this order, so edges come out the same way.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc, FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.XmlPortSchema, ImmutableList<SyntaxNode>>> sacc, FSharpOption<Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, FSharpOption<Vallavan.Syntax.PageLayout>, FSharpOption<Vallavan.Syntax.PageActions>, Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, ImmutableArray<Vallavan.Syntax.Position>>, ImmutableList<SyntaxNode>>> rpacc, Vallavan.Folder.Folded<Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>, ImmutableList<SyntaxNode>> cacc)
            {
                // The fold results are immutable lists, so each `AddRange` below builds a new list
                // and leaves `pacc.Result` and the others unchanged.
                ImmutableList<SyntaxNode> properties = pacc.Result;
                // At runtime an F# option `None` is `null`, so a null check here means the object
                // has no schema. The property list then passes through unchanged.
                ImmutableList<SyntaxNode> withSchema = sacc == null ? properties : properties.AddRange(sacc.Value.Result);
                // The same absence test applies to the request page. When it is absent,
                // `withSchema` is reused as it is.
                ImmutableList<SyntaxNode> withRequestPage = rpacc == null ? withSchema : withSchema.AddRange(rpacc.Value.Result);
                // `cacc` is not optional, so its nodes are always appended last, even when its
                // list is empty.
                return withRequestPage.AddRange(cacc.Result);
            }

            [DebuggerNonUserCode]
            internal ObjectMembersFolder()
            {
            }

            /// <summary>
            /// This is the stateless shared instance. Callers use it instead of allocating a new
            /// combiner per object.
            /// </summary>
            internal static readonly WorkspaceCodeGraphTranslations.ObjectMembersFolder Instance = new WorkspaceCodeGraphTranslations.ObjectMembersFolder();
        }

        /// <summary>
        /// Writes edges from an object node to each member node folded by `ObjectMembersFolder`.
        /// The constructor captures the object, the writer, the build context and the detailing
        /// options.
        /// </summary>
        [Serializable]
        internal sealed class ObjectEdgeWriter5 : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, int, string, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, FSharpOption<Vallavan.Syntax.XmlPortSchema>, FSharpOption<Tuple<Vallavan.Syntax.Property, FSharpOption<Vallavan.Syntax.PageLayout>, FSharpOption<Vallavan.Syntax.PageActions>, Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, ImmutableArray<Vallavan.Syntax.Position>>>, Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>>, ImmutableList<SyntaxNode>>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// This is the object index passed to `ObjectNode` together with `Source` when the node
            /// id is looked up.
            /// </summary>
            public int currentObject;

            public Vallavan.Syntax.AlObject Source;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            /// <summary>
            /// Its `Detail` flag decides whether `Variable` members get an edge.
            /// </summary>
            public GraphDetailingOptions detailingOptions;

            /// <summary>
            /// The node id is taken from the captured fields, and the edge targets come from the
            /// `Id` of each `SyntaxNode` in `xpbacc.Result`.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, int objectNumber, string objectName, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, FSharpOption<Vallavan.Syntax.XmlPortSchema>, FSharpOption<Tuple<Vallavan.Syntax.Property, FSharpOption<Vallavan.Syntax.PageLayout>, FSharpOption<Vallavan.Syntax.PageActions>, Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, ImmutableArray<Vallavan.Syntax.Position>>>, Tuple<FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, ImmutableArray<Vallavan.Syntax.Position>>>, ImmutableList<SyntaxNode>> xpbacc, ImmutableArray<Vallavan.Syntax.Position> positions)
            {
                // Every edge in the loop uses this id as its source, so it is obtained once,
                // before any member is visited.
                int objectNode = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, Source, currentObject);
                // Members are visited in the order the combiner built them, so edges are written
                // in that same order.
                foreach (SyntaxNode member in xpbacc.Result)
                {
                    switch (member.Kind)
                    {
                        case SyntaxKind.Property:
                            // Each edge is a Start/Stop pair with nothing written in between. The
                            // Stop call must follow its Start before the next edge begins.
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.Property, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Trigger:
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.Trigger, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Variable:
                            // Without `Detail`, variable nodes still pass through the fold but get
                            // no edge from the object. The loop then moves on to the next member.
                            if (detailingOptions.Detail)
                            {
                                graphWriter.StartWriteEdge(objectNode, EdgeLabel.Variable, member.Id);
                                graphWriter.StopWriteEdge();
                            }

                            break;
                        case SyntaxKind.Procedure:
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.Procedure, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Schema:
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.Schema, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.RequestPage:
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.RequestPage, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        // Any kind not listed above, for example `Event` or `EnumValue`, throws
                        // here. Edges already written for earlier members are not undone by this
                        // method.
                        default:
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(member);
                    }
                }

                // The enclosing fold sees this object as a single `Object` node whose id is
                // `objectNode`, not as its members.
                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(objectNode, SyntaxKind.Object));
            }

            [DebuggerNonUserCode]
            internal ObjectEdgeWriter5(int currentObject, Vallavan.Syntax.AlObject source, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : base()
            {
                this.currentObject = currentObject;
                this.Source = source;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
            }
        }

        /// <summary>
        /// Joins the property, procedure and event lists of one object. It is stateless and shared
        /// through `Instance`.
        /// </summary>
        [Serializable]
        internal sealed class MemberCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Vallavan.Syntax.ProcedureDeclaration, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Vallavan.Syntax.EventDeclaration, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal MemberCombiner()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc, Vallavan.Folder.Folded<Vallavan.Syntax.ProcedureDeclaration, ImmutableList<SyntaxNode>> pdacc, Vallavan.Folder.Folded<Vallavan.Syntax.EventDeclaration, ImmutableList<SyntaxNode>> edacc)
            {
                // The order is properties, then procedures, then events. For example, 1 property,
                // 2 procedures and 0 events give 3 nodes, with the property first.
                return pacc.Result.AddRange(pdacc.Result).AddRange(edacc.Result);
            }

            internal static readonly WorkspaceCodeGraphTranslations.MemberCombiner Instance = new WorkspaceCodeGraphTranslations.MemberCombiner();
        }

        /// <summary>
        /// Writes Property, Procedure and Event edges from an object node, using the list built by
        /// `MemberCombiner`. It has no detailing options, so every accepted member gets an edge.
        /// </summary>
        [Serializable]
        internal sealed class EventEdgeWriter : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, string, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration>, ImmutableList<SyntaxNode>>, ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            public int currentObject;

            public Vallavan.Syntax.AlObject Source;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, string objectName, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration>, ImmutableList<SyntaxNode>> bacc, ImmutableArray<Vallavan.Syntax.Position> positions)
            {
                // The node id comes from the captured `Source` and `currentObject`, in the same
                // way as in `ObjectEdgeWriter5`.
                int objectNode = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, Source, currentObject);
                foreach (SyntaxNode member in bacc.Result)
                {
                    switch (member.Kind)
                    {
                        case SyntaxKind.Property:
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.Property, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Procedure:
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.Procedure, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Event:
                            graphWriter.StartWriteEdge(objectNode, EdgeLabel.Event, member.Id);
                            graphWriter.StopWriteEdge();
                            break;
                        // Only the three kinds `MemberCombiner` joins are accepted, so a
                        // `Variable` or `Schema` node reaching this list throws.
                        default:
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(member);
                    }
                }

                // The return has the same shape as the other writers: one `Object` node carrying
                // the object's id.
                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(objectNode, SyntaxKind.Object));
            }

            [DebuggerNonUserCode]
            internal EventEdgeWriter(int currentObject, Vallavan.Syntax.AlObject source, ICodeGraphWriter graphWriter, BuildContext context) : base()
            {
                this.currentObject = currentObject;
                this.Source = source;
                this.graphWriter = graphWriter;
                this.context = context;
            }
        }

        /// <summary>
        /// Joins the property and enum value lists of an enum or enum extension. It is stateless
        /// and shared through `Instance`.
        /// </summary>
        [Serializable]
        internal sealed class EnumMemberCombiner : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>>, Vallavan.Folder.Folded<Vallavan.Syntax.EnumValue, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal EnumMemberCombiner()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<Vallavan.Syntax.Property, ImmutableList<SyntaxNode>> pacc, Vallavan.Folder.Folded<Vallavan.Syntax.EnumValue, ImmutableList<SyntaxNode>> vacc)
            {
                // Property nodes come first and enum value nodes follow. With 1 property and 4
                // values, the list has 5 nodes and the property is at index 0.
                return pacc.Result.AddRange(vacc.Result);
            }

            internal static readonly WorkspaceCodeGraphTranslations.EnumMemberCombiner Instance = new WorkspaceCodeGraphTranslations.EnumMemberCombiner();
        }

        /// <summary>
        /// A per-symbol callback that captures a graph writer, the context and a source node id.
        /// `ForEachInterface` calls it once for each interface symbol.
        /// </summary>
        [Serializable]
        internal sealed class ImplementsEdgeWriter2 : FSharpFunc<int, Unit>
        {
            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            /// <summary>
            /// `EnumValueEdgeWriter` fills this with the object node id from `ObjectNode`, so it is
            /// a graph node id rather than the `currentObject` index.
            /// </summary>
            public int enumId;

            public override Unit Invoke(int interfaceSymbol)
            {
                // The enum node is the source and the interface symbol is the target, together
                // with the context value SymbolNodes.
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, enumId, EdgeLabel.Implements, interfaceSymbol, context.SymbolNodes);
                // A `null` result stands for the F# unit value.
                return null;
            }

            [DebuggerNonUserCode]
            internal ImplementsEdgeWriter2(ICodeGraphWriter graphWriter, BuildContext context, int enumId) : base()
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.enumId = enumId;
            }
        }

        /// <summary>
        /// The first stage of the enum edge writer. It captures the object and the graph state, and
        /// its `Invoke` only builds the second stage. No edge is written until that returned
        /// closure is called with positions.
        /// </summary>
        [Serializable]
        internal sealed class EnumValueEdgeWriterFactory : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, int, string, FSharpList<Vallavan.Syntax.ObjectReference>, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.EnumValue>, ImmutableList<SyntaxNode>>, FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>>
        {
            public int currentObject;

            public Vallavan.Syntax.AlObject Source;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public GraphDetailingOptions detailingOptions;

            [DebuggerNonUserCode]
            public override FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, int objectNumber, string objectName, FSharpList<Vallavan.Syntax.ObjectReference> implementedInterfaces, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.EnumValue>, ImmutableList<SyntaxNode>> bacc)
            {
                // It passes itself as `Parent`. The returned writer reads the writer, context,
                // source, object index and options through `Parent` rather than through its own
                // copies.
                return new WorkspaceCodeGraphTranslations.EnumValueEdgeWriter(currentObject, Source, graphWriter, context, detailingOptions, this, steps, objectNumber, objectName, implementedInterfaces, bacc);
            }

            [DebuggerNonUserCode]
            internal EnumValueEdgeWriterFactory(int currentObject, Vallavan.Syntax.AlObject source, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : base()
            {
                this.currentObject = currentObject;
                this.Source = source;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
            }
        }

        /// <summary>
        /// The second stage of the enum edge writer. Given positions, it writes Implements edges
        /// and then member edges, and returns the object node.
        /// </summary>
        [Serializable]
        internal sealed class EnumValueEdgeWriter : FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            public int currentObject;

            public Vallavan.Syntax.AlObject Source;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public GraphDetailingOptions detailingOptions;

            /// <summary>
            /// Because `Invoke` reads its graph state from here, changing these public fields on
            /// the factory after this closure is created changes where and how it writes.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphTranslations.EnumValueEdgeWriterFactory Parent;

            public FSharpList<SyntaxTranslation.Step> steps;

            public int objectNumber;

            public string objectName;

            public FSharpList<Vallavan.Syntax.ObjectReference> implementedInterfaces;

            /// <summary>
            /// This holds the folded property and enum value nodes from `EnumMemberCombiner`, which
            /// are the targets of the member edges.
            /// </summary>
            public Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.EnumValue>, ImmutableList<SyntaxNode>> bacc;

            /// <summary>
            /// It works in three steps: resolve the object node, let `ForEachInterface` drive the
            /// `ImplementsEdgeWriter2` callback, then walk `bacc.Result`. The returned list holds
            /// only the object node.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Vallavan.Syntax.Position> positions)
            {
                // Each lookup below goes through this local copy of `Parent`.
                WorkspaceCodeGraphTranslations.EnumValueEdgeWriterFactory parent = Parent;
                // The object node is resolved first because the Implements callback needs it as
                // its edge source.
                int objectNode = WorkspaceCodeGraphTranslations.ObjectNode(parent.graphWriter, parent.context, parent.Source, parent.currentObject);
                // Implements edges are written before member edges. ForEachInterface receives a callback that
                // adds one Implements edge per symbol it reports.
                WorkspaceCodeGraphTranslations.ForEachInterface(parent.currentObject, parent.context, new WorkspaceCodeGraphTranslations.ImplementsEdgeWriter2(parent.graphWriter, parent.context, objectNode));
                foreach (SyntaxNode member in bacc.Result)
                {
                    switch (member.Kind)
                    {
                        case SyntaxKind.Property:
                            parent.graphWriter.StartWriteEdge(objectNode, EdgeLabel.Property, member.Id);
                            parent.graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.EnumValue:
                            // Enum value edges are written only when `Detail` is set. Property
                            // edges below do not depend on it.
                            if (parent.detailingOptions.Detail)
                            {
                                parent.graphWriter.StartWriteEdge(objectNode, EdgeLabel.EnumValue, member.Id);
                                parent.graphWriter.StopWriteEdge();
                            }

                            break;
                        // Kinds other than Property and EnumValue throw. Any Implements edges and
                        // earlier member edges already written stay as written by this method.
                        default:
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(member);
                    }
                }

                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(objectNode, SyntaxKind.Object));
            }

            /// <summary>
            /// All captured values are stored here. The graph fields are duplicates of those on
            /// `parent`, and `Invoke` reads the parent's copies.
            /// </summary>
            [DebuggerNonUserCode]
            internal EnumValueEdgeWriter(int currentObject, Vallavan.Syntax.AlObject source, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, WorkspaceCodeGraphTranslations.EnumValueEdgeWriterFactory parent, FSharpList<SyntaxTranslation.Step> steps, int objectNumber, string objectName, FSharpList<Vallavan.Syntax.ObjectReference> implementedInterfaces, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.EnumValue>, ImmutableList<SyntaxNode>> bacc) : base()
            {
                this.currentObject = currentObject;
                this.Source = source;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
                this.Parent = parent;
                this.steps = steps;
                this.objectNumber = objectNumber;
                this.objectName = objectName;
                this.implementedInterfaces = implementedInterfaces;
                this.bacc = bacc;
            }
        }

        /// <summary>
        /// Per-symbol callback for enum extensions. It writes an Extends edge from the extension's
        /// node to each base symbol it receives.
        /// </summary>
        [Serializable]
        internal sealed class ExtendsEdgeWriter5 : FSharpFunc<int, Unit>
        {
            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            /// <summary>
            /// This is the node id used as the source of the Extends edge.
            /// </summary>
            public int enumExtensionId;

            public override Unit Invoke(int baseSymbol)
            {
                // The extension node is the source and the base symbol is the target, with the
                // context value SymbolNodes.
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, enumExtensionId, EdgeLabel.Extends, baseSymbol, context.SymbolNodes);
                // The `null` result is the F# unit value, as in `ImplementsEdgeWriter2`.
                return null;
            }

            [DebuggerNonUserCode]
            internal ExtendsEdgeWriter5(ICodeGraphWriter graphWriter, BuildContext context, int enumExtensionId) : base()
            {
                this.graphWriter = graphWriter;
                this.context = context;
                this.enumExtensionId = enumExtensionId;
            }
        }

        /// <summary>
        /// The first stage of the enum extension edge writer. It differs from the enum factory by
        /// taking a single extended `ObjectReference` instead of a list of implemented interfaces,
        /// and it also returns a closure that still waits for positions.
        /// </summary>
        [Serializable]
        internal sealed class EnumExtensionEdgeWriterFactory : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, int, string, Vallavan.Syntax.ObjectReference, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.EnumValue>, ImmutableList<SyntaxNode>>, FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>>
        {
            public int currentObject;

            public Vallavan.Syntax.AlObject Source;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public GraphDetailingOptions detailingOptions;

            [DebuggerNonUserCode]
            public override FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, int objectNumber, string objectName, Vallavan.Syntax.ObjectReference extendedObject, Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.EnumValue>, ImmutableList<SyntaxNode>> bacc)
            {
                // The factory hands itself to the new writer along with every argument it
                // received. The returned closure holds those arguments until it is invoked.
                return new WorkspaceCodeGraphTranslations.EnumExtensionEdgeWriter(currentObject, Source, graphWriter, context, detailingOptions, this, steps, objectNumber, objectName, extendedObject, bacc);
            }

            [DebuggerNonUserCode]
            internal EnumExtensionEdgeWriterFactory(int currentObject, Vallavan.Syntax.AlObject source, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : base()
            {
                this.currentObject = currentObject;
                this.Source = source;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
            }
        }

        [Serializable]
        internal sealed partial class EnumExtensionEdgeWriter : FSharpFunc<ImmutableArray<Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// These captured values match the ones held by the factory that creates this writer.
            /// </summary>
            public int currentObject;

            public Vallavan.Syntax.AlObject Source;

            public ICodeGraphWriter graphWriter;

            public BuildContext context;

            public GraphDetailingOptions detailingOptions;

            /// <summary>
            /// This is the factory that produced this writer and is kept with it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphTranslations.EnumExtensionEdgeWriterFactory OuterState;

            public FSharpList<SyntaxTranslation.Step> _arg73;

            public int _arg72;

            public string _arg71;

            public Vallavan.Syntax.ObjectReference _arg70;

            /// <summary>
            /// The folded property and enum value nodes of the extension are combined in the same
            /// order as for an enum, with properties first.
            /// </summary>
            public Vallavan.Folder.Folded<Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.EnumValue>, ImmutableList<SyntaxNode>> bacc;
        }
    }
}
