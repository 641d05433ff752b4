/*
 * Turns the folded results for an object's properties, enum values and .NET assemblies into edges
 * of the code graph, through closures that the translation pipeline calls. Each edge-writing
 * closure first resolves the object's graph node with ObjectNode. Some variants then write an
 * Extends edge to each base object that ForEachBaseObject reports. The closure then walks the
 * child nodes its fold produced and writes a Property, EnumValue or DotNetAssembly edge from the
 * object node to each, throwing UnmappedResultException on any other kind. Most variants skip
 * child edges when GraphDetailingOptions.Detail is off, and each returns a one-element list
 * holding only the object's node. Helper types merge folded lists, build frozen case-insensitive
 * name indexes, and lazily map index nodes to object descriptors.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Vallavan.Index;

namespace Vallavan.Graph;

public static partial class WorkspaceCodeGraphTranslations
{
    internal sealed partial class EnumExtensionEdgeWriter : FSharpFunc<ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>
    {
        /// <summary>
        /// Holds the object being translated, the writer, the build context, the detailing options,
        /// the factory that created it and the earlier curried arguments. Invoke takes the writer,
        /// context, source object and object id from OuterState, and only bacc, the fold over
        /// (property, enum value) pairs, from this instance.
        /// </summary>
        internal EnumExtensionEdgeWriter(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, EnumExtensionEdgeWriterFactory outerState, FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName, Syntax.ObjectReference extendedObject, Folder.Folded<Tuple<Syntax.Property, Syntax.EnumValue>, ImmutableList<SyntaxNode>> bacc)
        {
            this.currentObject = currentObject;
            Source = alObject;
            this.graphWriter = graphWriter;
            this.context = context;
            this.detailingOptions = detailingOptions;
            OuterState = outerState;
            _arg73 = steps;
            _arg72 = objectId;
            _arg71 = objectName;
            _arg70 = extendedObject;
            this.bacc = bacc;
        }

        /// <summary>
        /// Runs when the last curried argument, the positions, is applied. It resolves the object
        /// node, writes Extends edges to the base objects, then writes one edge for each folded
        /// child that qualifies, and returns the object node alone.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Syntax.Position> positions)
        {
            var factory = OuterState;
            // ObjectNode maps the source object id to the id of its node in the graph. Every edge
            // below starts at that returned id, not at currentObject.
            int currentObject_ = WorkspaceCodeGraphTranslations.ObjectNode(factory.graphWriter, factory.context, factory.Source, factory.currentObject);
            // ForEachBaseObject is looked up with the source id and calls the writer once for each
            // base object. The writer is given currentObject_, so the Extends edges start at the
            // graph node.
            WorkspaceCodeGraphTranslations.ForEachBaseObject(factory.currentObject, factory.context, new ExtendsEdgeWriter5(factory.graphWriter, factory.context, currentObject_));
            // The list built by the fold over the object's children. If it is empty, no child
            // edges are written, but the object node is still returned.
            ImmutableList<SyntaxNode> flattened = bacc.Result;

            foreach (SyntaxNode flattened_ in flattened)
            {
                SyntaxKind _switch_gen_2 = flattened_.Kind;

                switch (_switch_gen_2)
                {
                    // Property bags get an edge at every detail level here, unlike in the
                    // Detail-gated folders below.
                    case SyntaxKind.SyntaxNodePropertyBag:
                        {
                            int retNodeId_1 = flattened_.Id;
                            // Each edge is a StartWriteEdge followed at once by StopWriteEdge,
                            // with nothing written between them. Every edge in this file keeps
                            // that pairing.
                            factory.graphWriter.StartWriteEdge(currentObject_, EdgeLabel.Property, retNodeId_1);
                            factory.graphWriter.StopWriteEdge();
                            break;
                        }


                    // Any kind other than a property bag or an enum value aborts the translation
                    // with UnmappedResultException. Edges already written for earlier children
                    // stay written.
                    default:
                        // Enum values reach the default branch and are matched here. They get an
                        // EnumValue edge only in detailed mode; otherwise they are passed over
                        // without error.
                        if (_switch_gen_2 == SyntaxKind.SyntaxNodeEnumValue)
                        {
                            if (factory.detailingOptions.Detail)
                            {
                                int retNodeId = flattened_.Id;
                                factory.graphWriter.StartWriteEdge(currentObject_, EdgeLabel.EnumValue, retNodeId);
                                factory.graphWriter.StopWriteEdge();
                                break;
                            }
                            break;
                        }
                        else
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(flattened_);
                }
            }

            // The object comes back as a single Object-kind node carrying its graph id, so the
            // parent fold sees one result per object whatever its children were.
            var newObject = new SyntaxNode(currentObject_, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(newObject);
        }
    }
    /// <summary>
    /// Four-argument closure for objects whose fold yields only property bags. It writes a Property
    /// edge for each one without checking Detail, and writes no Extends edges.
    /// </summary>
    internal sealed class PropertyEdgeFolder(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context) : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, string, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>
    {
        public int currentObject = currentObject;
        public Syntax.AlObject SourceObject = alObject;
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;

        /// <summary>
        /// The edges come from pbacc and the captured object only. For an object whose fold holds
        /// three property bags, three Property edges leave currentObject_, and the result is a
        /// one-node list.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, string objectName, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pbacc, ImmutableArray<Syntax.Position> positions)
        {
            int currentObject_ = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, SourceObject, currentObject);
            ImmutableList<SyntaxNode> flattened = pbacc.Result;

            foreach (SyntaxNode flattened_ in flattened)
            {
                switch (flattened_.Kind)
                {
                    case SyntaxKind.SyntaxNodePropertyBag:
                        int retNodeId_1 = flattened_.Id;
                        graphWriter.StartWriteEdge(currentObject_, EdgeLabel.Property, retNodeId_1);
                        graphWriter.StopWriteEdge();
                        break;
                    default:
                        // Only property bags are expected from this fold. An enum value or
                        // assembly node in pbacc throws here.
                        throw new WorkspaceCodeGraphTranslations.UnmappedResultException(flattened_);
                }
            }

            var newObject = new SyntaxNode(currentObject_, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(newObject);
        }
    }
    /// <summary>
    /// Callback for ForEachBaseObject that writes one Extends edge from the captured extension node
    /// to each base symbol id it receives.
    /// </summary>
    internal sealed class BaseSymbolExtendsWriter(ICodeGraphWriter graphWriter, BuildContext context, int profileExtensionId) : FSharpFunc<int, Unit>
    {
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public int profileExtensionId = profileExtensionId;

        public override Unit Invoke(int baseSymbol)
        {
            // The edge runs from profileExtensionId to the base symbol id. The symbol node table
            // of the build context is passed along with them.
            CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, profileExtensionId, EdgeLabel.Extends, baseSymbol, context.SymbolNodes);
            // F# represents unit as null at runtime, so returning null satisfies FSharpFunc<int,
            // Unit>.
            return null;
        }
    }
    /// <summary>
    /// Five-argument closure for objects that extend another object. Extends edges are written at
    /// every detail level; Property edges are written only in detailed mode.
    /// </summary>
    internal sealed class ConditionalPropertyFolder(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, string, Syntax.ObjectReference, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>
    {
        public int currentObject = currentObject;
        public Syntax.AlObject SourceObject = alObject;
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public GraphDetailingOptions detailingOptions = detailingOptions;

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, string objectName, Syntax.ObjectReference extendedObject, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pacc, ImmutableArray<Syntax.Position> positions)
        {
            int currentObject_ = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, SourceObject, currentObject);
            // The lookup uses the source id currentObject, while the edges use currentObject_, the
            // id from ObjectNode.
            WorkspaceCodeGraphTranslations.ForEachBaseObject(currentObject, context, new BaseSymbolExtendsWriter(graphWriter, context, currentObject_));

            // With Detail off, pacc.Result is never read, so an unexpected node kind in it raises
            // no exception.
            if (detailingOptions.Detail)
            {
                ImmutableList<SyntaxNode> flattened = pacc.Result;

                foreach (SyntaxNode flattened_ in flattened)
                {
                    switch (flattened_.Kind)
                    {
                        case SyntaxKind.SyntaxNodePropertyBag:
                            int retNodeId_1 = flattened_.Id;
                            graphWriter.StartWriteEdge(currentObject_, EdgeLabel.Property, retNodeId_1);
                            graphWriter.StopWriteEdge();
                            break;
                        default:
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(flattened_);
                    }
                }
            }

            var newObject = new SyntaxNode(currentObject_, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(newObject);
        }
    }
    /// <summary>
    /// Follows the same steps as ConditionalPropertyFolder, but takes an object id instead of an
    /// extended object reference and writes no Extends edges.
    /// </summary>
    internal sealed class OptionalPropertyFolder(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, int, string, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>
    {
        public int currentObject = currentObject;
        public Syntax.AlObject SourceObject = alObject;
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public GraphDetailingOptions detailingOptions = detailingOptions;

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pacc, ImmutableArray<Syntax.Position> positions)
        {
            int currentObject_ = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, SourceObject, currentObject);

            // With Detail on and two property bags in pacc, two Property edges are written. With
            // Detail off none are, yet the object node is still returned.
            if (detailingOptions.Detail)
            {
                ImmutableList<SyntaxNode> flattened = pacc.Result;

                foreach (SyntaxNode flattened_ in flattened)
                {
                    switch (flattened_.Kind)
                    {
                        case SyntaxKind.SyntaxNodePropertyBag:
                            int retNodeId_1 = flattened_.Id;
                            graphWriter.StartWriteEdge(currentObject_, EdgeLabel.Property, retNodeId_1);
                            graphWriter.StopWriteEdge();
                            break;
                        default:
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(flattened_);
                    }
                }
            }

            var newObject = new SyntaxNode(currentObject_, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(newObject);
        }
    }
    /// <summary>
    /// Writes the same kind of edge as BaseSymbolExtendsWriter, from the node id captured as
    /// permissionSetExtensionId; ConditionalPropertyEdgeWriter creates it.
    /// </summary>
    internal sealed class PermissionSetExtendsWriter(ICodeGraphWriter graphWriter, BuildContext context, int permissionSetExtensionId) : FSharpFunc<int, Unit>
    {
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public int permissionSetExtensionId = permissionSetExtensionId;

        public override Unit Invoke(int baseSymbol)
        {
            // One Extends edge per base symbol id ForEachBaseObject supplies; zero base objects
            // means no call and no edge.
            CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, permissionSetExtensionId, EdgeLabel.Extends, baseSymbol, context.SymbolNodes);
            return null;
        }
    }
    /// <summary>
    /// Takes the first five curried arguments and returns a closure still waiting for the
    /// positions, so no edge is written until that last argument is applied.
    /// </summary>
    internal sealed class PropertyFolderFactory(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, int, string, Syntax.ObjectReference, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>>, FSharpFunc<ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>>
    {
        public int currentObject = currentObject;
        public Syntax.AlObject SourceObject = alObject;
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public GraphDetailingOptions detailingOptions = detailingOptions;

        public override FSharpFunc<ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName, Syntax.ObjectReference extendedObject, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pacc)
        {
            // Each call builds a new writer. The factory passes itself along so the writer can
            // read the writer, context and options captured here, while pacc travels with the
            // writer.
            return new ConditionalPropertyEdgeWriter(currentObject, SourceObject, graphWriter, context, detailingOptions, this, steps, objectId, objectName, extendedObject, pacc);
        }
    }
    internal sealed class ConditionalPropertyEdgeWriter(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, PropertyFolderFactory outerFactory, FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName, Syntax.ObjectReference extendedObject, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pacc) : FSharpFunc<ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>
    {
        public int currentObject = currentObject;
        public Syntax.AlObject SourceObject = alObject;
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public GraphDetailingOptions detailingOptions = detailingOptions;
        /// <summary>
        /// Hidden from debugger displays. It points back to the factory whose fields Invoke reads.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public PropertyFolderFactory OuterFactory = outerFactory;
        public FSharpList<SyntaxTranslation.Step> steps = steps;
        public int objectId = objectId;
        public string objectName = objectName;
        public Syntax.ObjectReference extendedObject = extendedObject;
        public Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pacc = pacc;

        /// <summary>
        /// Same steps as ConditionalPropertyFolder, run one stage later. The node is resolved only
        /// when the positions arrive.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Syntax.Position> positions)
        {
            // The writer, context, source object, object id and detail flag all come from the
            // factory; only pacc is read from this instance.
            var factory = OuterFactory;
            int currentObject_ = WorkspaceCodeGraphTranslations.ObjectNode(factory.graphWriter, factory.context, factory.SourceObject, factory.currentObject);
            // Extends edges are written even when details are off. Only the property edges below
            // depend on Detail.
            WorkspaceCodeGraphTranslations.ForEachBaseObject(factory.currentObject, factory.context, new PermissionSetExtendsWriter(factory.graphWriter, factory.context, currentObject_));

            if (factory.detailingOptions.Detail)
            {
                ImmutableList<SyntaxNode> flattened = pacc.Result;

                foreach (SyntaxNode flattened_ in flattened)
                {
                    switch (flattened_.Kind)
                    {
                        case SyntaxKind.SyntaxNodePropertyBag:
                            int retNodeId_1 = flattened_.Id;
                            factory.graphWriter.StartWriteEdge(currentObject_, EdgeLabel.Property, retNodeId_1);
                            factory.graphWriter.StopWriteEdge();
                            break;
                        default:
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(flattened_);
                    }
                }
            }

            var newObject = new SyntaxNode(currentObject_, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(newObject);
        }
    }
    /// <summary>
    /// Same steps as OptionalPropertyFolder with no object id argument: Property edges gated on
    /// Detail and no Extends edges.
    /// </summary>
    internal sealed class DetailedPropertyFolder(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, string, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>>, ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>
    {
        public int currentObject = currentObject;
        public Syntax.AlObject SourceObject = alObject;
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public GraphDetailingOptions detailingOptions = detailingOptions;

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, string objectName, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pacc, ImmutableArray<Syntax.Position> positions)
        {
            int currentObject_ = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, SourceObject, currentObject);

            if (detailingOptions.Detail)
            {
                ImmutableList<SyntaxNode> flattened = pacc.Result;

                foreach (SyntaxNode flattened_ in flattened)
                {
                    switch (flattened_.Kind)
                    {
                        case SyntaxKind.SyntaxNodePropertyBag:
                            int retNodeId_1 = flattened_.Id;
                            graphWriter.StartWriteEdge(currentObject_, EdgeLabel.Property, retNodeId_1);
                            graphWriter.StopWriteEdge();
                            break;
                        default:
                            throw new WorkspaceCodeGraphTranslations.UnmappedResultException(flattened_);
                    }
                }
            }

            var newObject = new SyntaxNode(currentObject_, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(newObject);
        }
    }
    /// <summary>
    /// Joins the folded results of an object's properties and of its .NET assemblies into one list,
    /// with the properties first. No edges are written here.
    /// </summary>
    internal sealed class ObjectListMerger : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>>, Folder.Folded<Syntax.DotNetAssembly, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
    {
        internal ObjectListMerger()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folder.Folded<Syntax.Property, ImmutableList<SyntaxNode>> pacc, Folder.Folded<Syntax.DotNetAssembly, ImmutableList<SyntaxNode>> dnaacc)
        {
            ImmutableList<SyntaxNode> a = pacc.Result;
            // AddRange returns a new immutable list and leaves pacc.Result unchanged. With
            // properties [p1, p2] and assemblies [a1], the result is [p1, p2, a1]; if both are
            // empty, the result is empty.
            ImmutableList<SyntaxNode> b = (a).AddRange(dnaacc.Result);
            return b;
        }

        /// <summary>
        /// The merger holds no state, so this one shared instance can serve every call.
        /// </summary>
        internal static readonly ObjectListMerger Instance = new ObjectListMerger();
    }
    /// <summary>
    /// Folder for objects whose children are (property, .NET assembly) pairs. In detailed mode it
    /// writes a Property edge for each property bag and a DotNetAssembly edge for each assembly
    /// node.
    /// </summary>
    internal sealed class DotNetAssemblyEdgeFolder(int currentObject, Syntax.AlObject alObject, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, string, Folder.Folded<Tuple<Syntax.Property, Syntax.DotNetAssembly>, ImmutableList<SyntaxNode>>, ImmutableArray<Syntax.Position>, ImmutableList<SyntaxNode>>
    {
        public int currentObject = currentObject;
        public Syntax.AlObject SourceObject = alObject;
        public ICodeGraphWriter graphWriter = graphWriter;
        public BuildContext context = context;
        public GraphDetailingOptions detailingOptions = detailingOptions;

        public override ImmutableList<SyntaxNode> Invoke(FSharpList<SyntaxTranslation.Step> steps, string objectName, Folder.Folded<Tuple<Syntax.Property, Syntax.DotNetAssembly>, ImmutableList<SyntaxNode>> dnpbacc, ImmutableArray<Syntax.Position> positions)
        {
            int currentObject_ = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, SourceObject, currentObject);

            // Unlike EnumExtensionEdgeWriter, both kinds of child edge are skipped when Detail is
            // off, and no Extends edges are written.
            if (detailingOptions.Detail)
            {
                ImmutableList<SyntaxNode> flattened = dnpbacc.Result;

                foreach (SyntaxNode flattened_ in flattened)
                {
                    SyntaxKind _switch_gen_2 = flattened_.Kind;

                    switch (_switch_gen_2)
                    {
                        case SyntaxKind.SyntaxNodePropertyBag:
                            {
                                int retNodeId_1 = flattened_.Id;
                                graphWriter.StartWriteEdge(currentObject_, EdgeLabel.Property, retNodeId_1);
                                graphWriter.StopWriteEdge();
                                break;
                            }


                        default:
                            // Assembly nodes are matched in the default branch. Any kind that is
                            // neither an assembly nor a property bag throws, as in the other
                            // folders.
                            if (_switch_gen_2 == SyntaxKind.SyntaxNodeDotNetAssembly)
                            {
                                int retNodeId = flattened_.Id;
                                graphWriter.StartWriteEdge(currentObject_, EdgeLabel.DotNetAssembly, retNodeId);
                                graphWriter.StopWriteEdge();
                                break;
                            }
                            else
                                throw new WorkspaceCodeGraphTranslations.UnmappedResultException(flattened_);
                    }
                }
            }

            var newObject = new SyntaxNode(currentObject_, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(newObject);
        }
    }
    /// <summary>
    /// Takes one entry of a dictionary from TypeId to a name-to-int map and returns its TypeId
    /// unchanged.
    /// </summary>
    internal static class TypeIdKeySelector
    {
        internal static Vallavan.Syntax.TypeId Invoke(KeyValuePair<Vallavan.Syntax.TypeId, Dictionary<string, int>> kv)
        {
            return kv.Key;
        }
    }
    internal static class FrozenNameIndexSelector
    {
        internal static IReadOnlyDictionary<string, int> Invoke(KeyValuePair<Vallavan.Syntax.TypeId, Dictionary<string, int>> kv)
        {
            // Copies the entry's name map into a frozen dictionary that compares names with
            // OrdinalIgnoreCase. A lookup of "customer" then finds a key stored as "Customer". The
            // frozen copy is read-only and does not follow later changes to kv.Value.
            return FrozenDictionary.ToFrozenDictionary<string, int>(kv.Value, StringComparer.OrdinalIgnoreCase);
        }
    }
    internal sealed partial class ObjectDescriptorSequence(IEnumerable<ObjectSymbolIndexNode> items, IEnumerator<ObjectSymbolIndexNode> @enum, int stateIndex, ObjectDescriptor current) : GeneratedSequenceBase<ObjectDescriptor>
    {
        /// <summary>
        /// Hidden from debugger displays. Together with the three fields below, it holds the
        /// iteration state: the source items, the live enumerator, the state number and the last
        /// descriptor yielded.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerable<ObjectSymbolIndexNode> items = items;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IEnumerator<ObjectSymbolIndexNode> @enum = @enum;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int StateIndex = stateIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectDescriptor current = current;

        /// <summary>
        /// A return of 1 yields current and a return of 0 ends the sequence. States: 1 means
        /// enumerating, 2 means a descriptor was just yielded, 3 means finished, and any other
        /// value means not started. A call that finds state 1 finishes at once; state 1 survives
        /// between calls only when the previous call did not return, such as when
        /// toObjectDescriptor threw.
        /// </summary>
        public override int GenerateNext(ref IEnumerable<ObjectDescriptor> next)
        {
            switch (StateIndex)
            {
                case 1:
                    break;
                case 3:
                    current = null;
                    return 0;
                default:
                    // State 2 resumes the existing enumerator after the item just yielded. A
                    // not-started state opens a fresh enumerator over items.
                    if (StateIndex != 2)
                    {
                        @enum = items.GetEnumerator();
                        StateIndex = 1;
                    }

                    while (@enum.MoveNext())
                    {
                        // Items that toObjectDescriptor maps to ValueNone are skipped. With items
                        // [a, b, c] where only b maps to no descriptor, the first call yields a's
                        // descriptor, the second yields c's, and the third finds MoveNext false
                        // and ends.
                        FSharpValueOption<ObjectDescriptor> descriptor = WorkspaceCodeGraphTranslations.toObjectDescriptor(@enum.Current);
                        if (descriptor.IsValueSome)
                        {
                            StateIndex = 2;
                            current = descriptor.Item;
                            return 1;
                        }
                    }
                    break;
            }

            // Finishing disposes the enumerator and clears it and current. State 3 then makes
            // later calls return 0 at once without touching items again.
            StateIndex = 3;
            @enum?.Dispose();
            @enum = null;
            current = null;
            return 0;
        }
    }
}
