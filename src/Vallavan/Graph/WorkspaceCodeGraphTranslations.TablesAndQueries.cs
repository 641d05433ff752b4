/*
 * Writes code-graph edges from an object's node to member nodes already gathered in folded
 * results, using classes derived from FSharpFunc so they can be passed wherever an F# function is
 * expected. The factory closures capture the current object, the writer, the build context and the
 * detailing options. When invoked with steps, object id and name, and accumulators, they return a
 * writer closure bound to those values, and applying that closure to positions writes the edges.
 * Each writer maps a node's SyntaxKind to an edge label, skips variable, key and field-group kinds
 * unless Detail is set, and throws UnmappedResultException for any kind it does not map. The
 * extension writer first writes Extends edges to its base objects, and the two combiner classes
 * only concatenate node lists in a fixed order.
 */
namespace Vallavan.Graph;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Graph;
using Vallavan.Syntax;
using System;
using System.Collections.Immutable;
using System.Linq;

#nullable enable

/// <summary>
/// Handle the translation of <see cref="SyntaxTranslation.Step"/> instances
/// into <see cref="ICodeGraphWriter"/> operations.
/// </summary>
public static partial class WorkspaceCodeGraphTranslations
{
    internal sealed partial class ObjectNodeAggregator
        : FSharpFunc<
            Folded<
                Tuple<FSharpList<VariableDeclarations>,
                      ProcedureDeclaration,
                      EventDeclaration,
                      ImmutableArray<Position>>,
                ImmutableList<SyntaxNode>
            >,
            ImmutableList<SyntaxNode>
        >
    {
        /// <summary>
        /// Concatenates the accumulated node lists in a fixed order: pacc, facc, kacc, then gacc
        /// when it is not null, then cacc from the argument. ImmutableList.AddRange returns a new
        /// list rather than changing the receiver, so each step rebinds accumulator and none of the
        /// input lists is modified.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            Folded<
                Tuple<FSharpList<VariableDeclarations>,
                      ProcedureDeclaration,
                      EventDeclaration,
                      ImmutableArray<Position>>,
                ImmutableList<SyntaxNode>
            > cacc)
        {
            var accumulator =
                pacc.Result.AddRange(facc.Result)
                           .AddRange(kacc.Result);

            // gacc is optional: when it is null its nodes are left out and the others keep their
            // order. Example: pacc with 2 nodes, facc with 3, kacc with 1, no gacc and cacc with 4
            // gives one 10-node list in that order.
            if (gacc != null)
            {
                accumulator = accumulator.AddRange(gacc.Value.Result);
            }

            return accumulator.AddRange(cacc.Result);
        }
    }

    /// <summary>
    /// A five-argument F# closure holding per-object state. Its Invoke does not write anything
    /// itself; it returns an ObjectEdgeWriter4, so edges are written only when that returned
    /// function is later applied to positions.
    /// </summary>
    internal sealed class ObjectEdgeWriterFactory
        : OptimizedClosures.FSharpFunc<
            FSharpList<SyntaxTranslation.Step>, int, string,
            Folded<
                Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                    Tuple<FSharpList<VariableDeclarations>,
                          ProcedureDeclaration,
                          EventDeclaration,
                          ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            >,
            Folded<FSharpList<SystemField>,           ImmutableList<SyntaxNode>>,
            FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        >
    {
        /// <summary>
        /// The object being translated and the services used to write it; Invoke passes these
        /// values on to every ObjectEdgeWriter4 it creates.
        /// </summary>
        public int                   currentObject;
        public AlObject              alObject;
        public ICodeGraphWriter      graphWriter;
        public BuildContext          context;
        public GraphDetailingOptions detailingOptions;

        internal ObjectEdgeWriterFactory(
            int                   currentObject,  AlObject     alObject,
            ICodeGraphWriter      graphWriter,    BuildContext context,
            GraphDetailingOptions detailingOptions)
        {
            this.currentObject    = currentObject;
            this.alObject         = alObject;
            this.graphWriter      = graphWriter;
            this.context          = context;
            this.detailingOptions = detailingOptions;
        }

        public override FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(
            FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName,
            Folded<
                Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                    Tuple<FSharpList<VariableDeclarations>,
                          ProcedureDeclaration,
                          EventDeclaration,
                          ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            > tbacc,
            Folded<FSharpList<SystemField>, ImmutableList<SyntaxNode>> sfsacc)
        {
            // The new writer receives the captured state, all of this call's arguments, and a
            // reference to this factory as ParentFactory.
            return new ObjectEdgeWriter4(currentObject, alObject, graphWriter, context, detailingOptions,
                                         this, steps, objectId, objectName, tbacc, sfsacc);
        }
    }

    /// <summary>
    /// Carries everything one object's edge pass needs; applying it to positions writes the edges
    /// from that object's node and returns the object as a single node.
    /// </summary>
    internal sealed class ObjectEdgeWriter4
        : FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public int                                currentObject;
        public AlObject                           alObject;
        public ICodeGraphWriter                   graphWriter;
        public BuildContext                       context;
        public GraphDetailingOptions              detailingOptions;
        public ObjectEdgeWriterFactory            ParentFactory;
        public FSharpList<SyntaxTranslation.Step> steps;
        public int                                objectId;
        public string                             objectName;
        public Folded<
            Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                Tuple<FSharpList<VariableDeclarations>,
                      ProcedureDeclaration,
                      EventDeclaration,
                      ImmutableArray<Position>>>,
            ImmutableList<SyntaxNode>
        > tbacc;
        /// <summary>
        /// The folded system-field nodes given to the factory as its last argument.
        /// </summary>
        public Folded<FSharpList<SystemField>, ImmutableList<SyntaxNode>> SystemFieldNodes;

        internal ObjectEdgeWriter4(
            int                   currentObject,  AlObject     alObject,
            ICodeGraphWriter      graphWriter,    BuildContext context,
            GraphDetailingOptions detailingOptions,
            ObjectEdgeWriterFactory parentFactory,
            FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName,
            Folded<
                Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                    Tuple<FSharpList<VariableDeclarations>,
                          ProcedureDeclaration,
                          EventDeclaration,
                          ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            > tbacc,
            Folded<FSharpList<SystemField>, ImmutableList<SyntaxNode>> systemFieldNodes)
        {
            this.currentObject    = currentObject;
            this.alObject         = alObject;
            this.graphWriter      = graphWriter;
            this.context          = context;
            this.detailingOptions = detailingOptions;
            this.ParentFactory    = parentFactory;
            this.steps            = steps;
            this.objectId         = objectId;
            this.objectName       = objectName;
            this.tbacc            = tbacc;
            this.SystemFieldNodes = systemFieldNodes;
        }

        /// <summary>
        /// Gets the object's symbol from ObjectNode and writes one edge from it to each node in
        /// tbacc.Result, in list order, labelled by the node's kind. Example: for Result kinds
        /// Property, VariableReference and KeyReference, one Property edge is written when Detail
        /// is false and three edges when it is true.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> positions)
        {
            // Every edge in this pass uses this symbol as its source.
            int srcSymbol =
                WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, alObject, currentObject);

            // Each case starts and stops its edge before the loop moves on, so at most one edge is
            // open at a time.
            foreach (var node in tbacc.Result)
            {
                switch (node.Kind)
                {
                    case SyntaxKind.Property:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Property,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    case SyntaxKind.PropertyTriggerReference:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Trigger,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    case SyntaxKind.VariableReference:
                        // Variable edges are written only when Detail is set; otherwise the node
                        // is skipped quietly, unlike an unknown kind, which throws.
                        if (detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Variable,
                                                       node.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;
                    case SyntaxKind.ProcedureDeclaration:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Procedure,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    case SyntaxKind.FieldReference:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Field,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    // Key edges depend on the same Detail flag as variables, not
                    // on a flag of their own.
                    case SyntaxKind.KeyReference:
                        if(detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Key,
                                                       node.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;
                    // Field-group edges are also gated by Detail.
                    case SyntaxKind.FieldGroupReference:
                        if(detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.FieldGroup,
                                                       node.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;
                    // Any kind not listed above, such as FieldModificationReference or
                    // QueryElementReference, ends the pass with UnmappedResultException; this
                    // method does not remove edges already written for earlier nodes.
                    default:
                        throw new UnmappedResultException(node);
                }
            }

            // The returned list always holds exactly one Object node keyed by srcSymbol, however
            // many edges were written, so the caller receives the object itself as the subtree
            // root rather than its member nodes.
            var subroot =
                new SyntaxNode(srcSymbol,SyntaxKind.Object);

            return ImmutableList.Create(subroot);
        }
    }

    /// <summary>
    /// An F# function from a base object's symbol to unit that writes one Extends edge ending at
    /// that symbol.
    /// </summary>
    internal sealed class ExtendsEdgeWriter4 : FSharpFunc<int, Unit>
    {
        public ICodeGraphWriter graphWriter;
        public BuildContext     context;
        /// <summary>
        /// Source of the Extends edge; ObjectReferenceEdgeWriter passes its own object's node
        /// symbol here.
        /// </summary>
        public int              tableExtensionId;

        internal ExtendsEdgeWriter4(ICodeGraphWriter graphWriter, BuildContext context, int tableExtensionId)
        {
            this.graphWriter      = graphWriter;
            this.context          = context;
            this.tableExtensionId = tableExtensionId;
        }

        /// <summary>
        /// Writes the edge through WriteSymbolEdge with the definition edge map taken from the build
        /// context.
        /// </summary>
        public override Unit Invoke(int baseSymbol)
        {
            CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, tableExtensionId, EdgeLabel.Extends, baseSymbol, context.SymbolNodes);
            // F# represents the unit value as null at runtime, so returning null is how this
            // function returns unit.
            return null!;
        }
    }

    /// <summary>
    /// Like ObjectEdgeWriterFactory, but its fourth argument is an ObjectReference to the extended
    /// object and it takes no system-field accumulator. Invoke again only builds the writer;
    /// nothing is written until that writer is applied to positions.
    /// </summary>
    internal sealed class ObjectReferenceEdgeWriterFactory
        : OptimizedClosures.FSharpFunc<
            FSharpList<SyntaxTranslation.Step>, int, string, ObjectReference,
            Folded<
                Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                      Tuple<
                          FSharpList<VariableDeclarations>,
                          ProcedureDeclaration,
                          EventDeclaration,
                          ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            >,
            FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
        >
    {
        /// <summary>
        /// Captured per-object state, passed on unchanged to each ObjectReferenceEdgeWriter created
        /// by Invoke.
        /// </summary>
        public int                   currentObject;
        public AlObject              alObject;
        public ICodeGraphWriter      graphWriter;
        public BuildContext          context;
        public GraphDetailingOptions detailingOptions;

        internal ObjectReferenceEdgeWriterFactory(
            int                   currentObject,  AlObject     alObject,
            ICodeGraphWriter      graphWriter,    BuildContext context,
            GraphDetailingOptions detailingOptions)
        {
            this.currentObject    = currentObject;
            this.alObject         = alObject;
            this.graphWriter      = graphWriter;
            this.context          = context;
            this.detailingOptions = detailingOptions;
        }

        public override FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>> Invoke(
            FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName,
            ObjectReference extendedObject,
            Folded<
                Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                      Tuple<
                          FSharpList<VariableDeclarations>,
                          ProcedureDeclaration,
                          EventDeclaration,
                          ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            > tbacc)
        {
            // The writer receives the captured state, this call's arguments including
            // extendedObject, and this factory as ParentFactory.
            return new ObjectReferenceEdgeWriter(currentObject, alObject, graphWriter, context, detailingOptions,
                                                 this, steps, objectId, objectName, extendedObject, tbacc);
        }
    }

    /// <summary>
    /// Writes an extending object's edges: Extends edges to its base objects first, then one edge
    /// per member node from its folded result.
    /// </summary>
    internal sealed class ObjectReferenceEdgeWriter
        : FSharpFunc<ImmutableArray<Position>, ImmutableList<SyntaxNode>>
    {
        public int                                currentObject;
        public AlObject                           alObject;
        public ICodeGraphWriter                   graphWriter;
        public BuildContext                       context;
        public GraphDetailingOptions              detailingOptions;
        public ObjectReferenceEdgeWriterFactory   ParentFactory;
        public FSharpList<SyntaxTranslation.Step> steps;
        public int                                objectId;
        public string                             objectName;
        public ObjectReference                    extendedObject;
        public Folded<
            Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                  Tuple<
                      FSharpList<VariableDeclarations>,
                      ProcedureDeclaration,
                      EventDeclaration,
                      ImmutableArray<Position>>>,
            ImmutableList<SyntaxNode>
        > tbacc;

        internal ObjectReferenceEdgeWriter(
            int                   currentObject,  AlObject     alObject,
            ICodeGraphWriter      graphWriter,    BuildContext context,
            GraphDetailingOptions detailingOptions,
            ObjectReferenceEdgeWriterFactory parentFactory,
            FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName,
            ObjectReference extendedObject,
            Folded<
                Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>,
                      Tuple<
                          FSharpList<VariableDeclarations>,
                          ProcedureDeclaration,
                          EventDeclaration,
                          ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            > tbacc)
        {
            this.currentObject    = currentObject;
            this.alObject         = alObject;
            this.graphWriter      = graphWriter;
            this.context          = context;
            this.detailingOptions = detailingOptions;
            this.ParentFactory    = parentFactory;
            this.steps            = steps;
            this.objectId         = objectId;
            this.objectName       = objectName;
            this.extendedObject   = extendedObject;
            this.tbacc            = tbacc;
        }

        /// <summary>
        /// Returns the same single Object node as ObjectEdgeWriter4, but its member edges include
        /// field modifications and field-group extensions.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<Position> positions)
        {
            // Source symbol for both the Extends edges and the member edges below.
            int srcSymbol = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, alObject, currentObject);

            // ForEachBaseObject receives an ExtendsEdgeWriter4 bound to srcSymbol, so for each
            // base symbol it is given an Extends edge is written from this object to that base.
            // This happens before the loop, so those edges are already written even if a member
            // node later throws.
            WorkspaceCodeGraphTranslations.ForEachBaseObject(currentObject, context,
                new ExtendsEdgeWriter4(graphWriter, context, srcSymbol));

            foreach (var node in tbacc.Result)
            {
                // Same label mapping as ObjectEdgeWriter4 for properties, triggers, variables,
                // procedures, fields and keys.
                var nodeKind = node.Kind;
                switch (nodeKind)
                {
                    case SyntaxKind.Property:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Property,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    case SyntaxKind.PropertyTriggerReference:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Trigger,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    case SyntaxKind.VariableReference:
                        if (detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Variable,
                                                       node.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;
                    case SyntaxKind.ProcedureDeclaration:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Procedure,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    case SyntaxKind.FieldReference:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Field,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    // Key edges on an extension are also gated by Detail.
                    case SyntaxKind.KeyReference:
                        if(detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Key,
                                                       node.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;
                    // Field modification edges are written whatever the Detail setting.
                    case SyntaxKind.FieldModificationReference:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.FieldModification,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    // An extension's field-group changes use the FieldGroupModification label and
                    // are gated by Detail.
                    case SyntaxKind.FieldGroupExtensionReference:
                        if(detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.FieldGroupModification,
                                                       node.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;
                    // Kinds handled only by ObjectEdgeWriter4, such as FieldGroupReference or
                    // SystemField-derived kinds, reach this case and throw, leaving earlier edges
                    // in place.
                    default:
                        throw new UnmappedResultException(node);
                }
            }

            // The result holds only the object's own node, keyed by srcSymbol.
            var subroot =
                new SyntaxNode(srcSymbol,SyntaxKind.Object);

            return ImmutableList.Create(subroot);
        }
    }

    /// <summary>
    /// Stateless four-argument closure that joins already-folded node lists; it writes no edges.
    /// </summary>
    internal sealed class ElementNodeCombiner
        : OptimizedClosures.FSharpFunc<
            FSharpList<SyntaxTranslation.Step>,
            Folded<Property, ImmutableList<SyntaxNode>>,
            Folded<QueryElements, ImmutableList<SyntaxNode>>,
            Folded<
                Tuple<FSharpList<VariableDeclarations>,
                      ProcedureDeclaration,
                      EventDeclaration,
                      ImmutableArray<Position>>,
                ImmutableList<SyntaxNode>
            >,
            ImmutableList<SyntaxNode>
        >
    {
        /// <summary>
        /// With no fields to capture, a single shared instance serves every call.
        /// </summary>
        internal static readonly ElementNodeCombiner Instance = new ElementNodeCombiner();

        internal ElementNodeCombiner()
        {
        }

        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps,
            Folded<Property, ImmutableList<SyntaxNode>> pacc,
            Folded<QueryElements, ImmutableList<SyntaxNode>> eacc,
            Folded<
                Tuple<FSharpList<VariableDeclarations>,
                      ProcedureDeclaration,
                      EventDeclaration,
                      ImmutableArray<Position>>,
                ImmutableList<SyntaxNode>
            > cacc)
        {
            // Result order is pacc, then eacc, then cacc. Example: 1 node in pacc, 2 in eacc and
            // none in cacc give a 3-node list with the pacc node first. AsEnumerable only changes
            // the static type passed to AddRange.
            var accumulator =
                pacc.Result.AddRange(eacc.Result.AsEnumerable())
                           .AddRange(cacc.Result.AsEnumerable());

            return accumulator;
        }
    }

    /// <summary>
    /// Unlike the table writers, this closure is not a factory: positions is its fifth argument, so
    /// a single call writes the edges and returns the result.
    /// </summary>
    internal sealed class QueryElementEdgeWriter
        : OptimizedClosures.FSharpFunc<
            FSharpList<SyntaxTranslation.Step>, int, string,
            Folded<
                Tuple<Property,QueryElements,
                      Tuple<FSharpList<VariableDeclarations>,
                            ProcedureDeclaration,
                            EventDeclaration,
                            ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            >,
            ImmutableArray<Position>,
            ImmutableList<SyntaxNode>
        >
    {
        /// <summary>
        /// Captured per-object state, read on each call to Invoke.
        /// </summary>
        public int                   currentObject;
        public AlObject              alObject;
        public ICodeGraphWriter      graphWriter;
        public BuildContext          context;
        public GraphDetailingOptions detailingOptions;

        internal QueryElementEdgeWriter(
            int                   currentObject,  AlObject     alObject,
            ICodeGraphWriter      graphWriter,    BuildContext context,
            GraphDetailingOptions detailingOptions)
        {
            this.currentObject    = currentObject;
            this.alObject         = alObject;
            this.graphWriter      = graphWriter;
            this.context          = context;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Writes one edge from the object's node to each node in qbacc.Result, in list order, and
        /// returns that object as a single node.
        /// </summary>
        public override ImmutableList<SyntaxNode> Invoke(
            FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName,
            Folded<
                Tuple<Property,QueryElements,
                      Tuple<FSharpList<VariableDeclarations>,
                            ProcedureDeclaration,
                            EventDeclaration,
                            ImmutableArray<Position>>>,
                ImmutableList<SyntaxNode>
            > qbacc,
            ImmutableArray<Position> positions)
        {
            // Every edge in this pass starts at this symbol.
            int srcSymbol = WorkspaceCodeGraphTranslations.ObjectNode(graphWriter, context, alObject, currentObject);

            foreach (var node in qbacc.Result)
            {
                var nodeKind = node.Kind;
                switch (nodeKind)
                {
                    case SyntaxKind.Property:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Property,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;

                    case SyntaxKind.PropertyTriggerReference:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Trigger,
                                                 node.Id);
                        graphWriter.StopWriteEdge();
                        break;

                    // Variable edges for a query follow the same Detail rule as
                    // tables and extensions.
                    case SyntaxKind.VariableReference:
                        if (detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Variable,
                                                       node.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;

                    case SyntaxKind.ProcedureDeclaration:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Procedure,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;

                    // Query elements are linked with the Elements label and are never gated by
                    // Detail.
                    case SyntaxKind.QueryElementReference:
                        graphWriter.StartWriteEdge(srcSymbol,EdgeLabel.Elements,
                                                   node.Id);
                        graphWriter.StopWriteEdge();
                        break;

                    // Field, key and field-group kinds have no case here, so any of them in
                    // qbacc.Result throws UnmappedResultException after earlier edges are written.
                    default:
                        throw new UnmappedResultException(node);
                }
            }

            // As with the other writers, the result is a one-element list with an Object node for
            // srcSymbol.
            var subroot =
                new SyntaxNode(srcSymbol,SyntaxKind.Object);

            return ImmutableList.Create(subroot);
        }
    }
}
