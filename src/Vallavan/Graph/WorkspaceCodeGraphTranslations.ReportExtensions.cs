/*
 * Closures that fold a report extension's parsed parts into graph nodes and write the extension's
 * object node and its edges. ReportExtensionCombinerStep joins the node lists of the extension's
 * sections into one list. ObjectNodeBuilder takes a folded result and returns an
 * ObjectEdgeWriter3. When that writer is called with positions, it writes the object node, one
 * Extends edge per base symbol through ExtendsEdgeWriter3, and one labeled edge per child node.
 * SectionFolderFactory is a shared instance that captures property, field, key and field-group
 * results into an ObjectNodeAggregator. These closures derive from F# function types so they can
 * be curried and passed as F# functions.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;

namespace Vallavan.Graph;

using Nodes = ImmutableList<SyntaxNode>;
using ProcedureMembers = Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>;
using RequestPageExtension = Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>;
using ReportExtensionParts = Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>>, FSharpOption<Rendering>, FSharpOption<Labels>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>>;

public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>
    /// Last stage of the report extension fold. It is built with the already folded property,
    /// dataset-change, request-page and rendering results, then invoked with the labels and
    /// procedure-member results to join every section's nodes into one list.
    /// </summary>
    internal sealed class ReportExtensionCombinerStep : OptimizedClosures.FSharpFunc<FSharpOption<Folded<Labels, Nodes>>, Folded<ProcedureMembers, Nodes>, Nodes>
    {
        public ReportExtensionCombiner Parent;
        public FSharpList<SyntaxTranslation.Step> steps;
        /// <summary>
        /// The property result is mandatory and seeds the list. The three optional accumulators
        /// after it are null when the extension has no such section, because F# represents None as
        /// a null FSharpOption.
        /// </summary>
        public Folded<Property, Nodes> pacc;
        public FSharpOption<Folded<DataSetChanges, Nodes>> dscacc;
        public FSharpOption<Folded<RequestPageExtension, Nodes>> rpeacc;
        public FSharpOption<Folded<Rendering, Nodes>> reacc;

        internal ReportExtensionCombinerStep(ReportExtensionCombiner parent, FSharpList<SyntaxTranslation.Step> steps, Folded<Property, Nodes> pacc, FSharpOption<Folded<DataSetChanges, Nodes>> dscacc, FSharpOption<Folded<RequestPageExtension, Nodes>> rpeacc, FSharpOption<Folded<Rendering, Nodes>> reacc)
        {
            Parent = parent;
            this.steps = steps;
            this.pacc = pacc;
            this.dscacc = dscacc;
            this.rpeacc = rpeacc;
            this.reacc = reacc;
        }

        /// <summary>
        /// The output order is fixed: properties, dataset changes, request page, rendering, labels,
        /// then procedure members. For example, 2 property nodes, no dataset changes, 1 request
        /// page node, no rendering, no labels and 3 member nodes give a 6-node list in that order.
        /// </summary>
        public override Nodes Invoke(FSharpOption<Folded<Labels, Nodes>> lsacc, Folded<ProcedureMembers, Nodes> cacc)
        {
            // ImmutableList.AddRange returns a new list, so each step reassigns nodes. The folded
            // results themselves stay unchanged.
            var nodes = pacc.Result;
            // A null option is None, so a missing section adds nothing and never throws here.
            if (dscacc != null)
                nodes = nodes.AddRange(dscacc.Value.Result);
            if (rpeacc != null)
                nodes = nodes.AddRange(rpeacc.Value.Result);
            if (reacc != null)
                nodes = nodes.AddRange(reacc.Value.Result);
            if (lsacc != null)
                nodes = nodes.AddRange(lsacc.Value.Result);
            // The procedure-member result is always present and always goes last.
            return nodes.AddRange(cacc.Result);
        }
    }

    /// <summary>
    /// Callback handed to ForEachBaseObject. Each call writes one Extends edge from the report
    /// extension's node to the given base symbol, so two supplied base symbols give two edges.
    /// </summary>
    internal sealed class ExtendsEdgeWriter3 : FSharpFunc<int, Unit>
    {
        public ICodeGraphWriter graphWriter;
        public BuildContext context;
        /// <summary>
        /// Node id of the report extension, which is the source of every Extends edge written here.
        /// </summary>
        public int reportExtensionId;

        internal ExtendsEdgeWriter3(ICodeGraphWriter graphWriter, BuildContext context, int reportExtensionId)
        {
            this.graphWriter = graphWriter;
            this.context = context;
            this.reportExtensionId = reportExtensionId;
        }

        /// <summary>
        /// Returns null because F#'s Unit value is represented as null.
        /// </summary>
        public override Unit Invoke(int baseSymbol)
        {
            CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, reportExtensionId, EdgeLabel.Extends, baseSymbol, context.SymbolNodes);
            return null;
        }
    }

    /// <summary>
    /// First stage of writing the report extension object. Its five-argument call captures the
    /// folded report extension parts and returns an ObjectEdgeWriter3, which does the writing once
    /// it receives positions.
    /// </summary>
    internal sealed class ObjectNodeBuilder : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, int, string, Vallavan.Syntax.ObjectReference, Folded<ReportExtensionParts, Nodes>, FSharpFunc<ImmutableArray<Position>, Nodes>>
    {
        /// <summary>
        /// These fields hold the current object, its definition, the writer, the build context and
        /// the detailing options. ObjectEdgeWriter3 reads them back through Parent.
        /// </summary>
        public int currentObject;
        public AlObject ObjectDefinition;
        public ICodeGraphWriter graphWriter;
        public BuildContext context;
        public GraphDetailingOptions detailingOptions;

        internal ObjectNodeBuilder(int currentObject, AlObject objectDefinition, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions)
        {
            this.currentObject = currentObject;
            ObjectDefinition = objectDefinition;
            this.graphWriter = graphWriter;
            this.context = context;
            this.detailingOptions = detailingOptions;
        }

        /// <summary>
        /// Nothing is written to the graph here. The call only captures its arguments, so all
        /// output is deferred until the returned function is invoked.
        /// </summary>
        public override FSharpFunc<ImmutableArray<Position>, Nodes> Invoke(FSharpList<SyntaxTranslation.Step> steps, int id, string name, Vallavan.Syntax.ObjectReference objectReference, Folded<ReportExtensionParts, Nodes> rebacc)
        {
            return new ObjectEdgeWriter3(currentObject, ObjectDefinition, graphWriter, context, detailingOptions, this, steps, id, name, objectReference, rebacc);
        }
    }

    /// <summary>
    /// Second stage: writes the report extension's object node, its Extends edges and one edge per
    /// child node, then returns the object node to the enclosing fold.
    /// </summary>
    internal sealed class ObjectEdgeWriter3 : FSharpFunc<ImmutableArray<Position>, Nodes>
    {
        public int currentObject;
        public AlObject ObjectDefinition;
        public ICodeGraphWriter graphWriter;
        public BuildContext context;
        public GraphDetailingOptions detailingOptions;
        public ObjectNodeBuilder Parent;
        public FSharpList<SyntaxTranslation.Step> steps;
        public int id;
        public string name;
        public Vallavan.Syntax.ObjectReference objectReference;
        public Folded<ReportExtensionParts, Nodes> rebacc;

        internal ObjectEdgeWriter3(int currentObject, AlObject objectDefinition, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, ObjectNodeBuilder parent, FSharpList<SyntaxTranslation.Step> steps, int id, string name, Vallavan.Syntax.ObjectReference objectReference, Folded<ReportExtensionParts, Nodes> rebacc)
        {
            this.currentObject = currentObject;
            ObjectDefinition = objectDefinition;
            this.graphWriter = graphWriter;
            this.context = context;
            this.detailingOptions = detailingOptions;
            Parent = parent;
            this.steps = steps;
            this.id = id;
            this.name = name;
            this.objectReference = objectReference;
            this.rebacc = rebacc;
        }

        public override Nodes Invoke(ImmutableArray<Position> positions)
        {
            // Reads from Parent rather than from the copies captured on this instance.
            // ObjectNodeBuilder creates this writer from its own fields, so both hold the same
            // values.
            var graphWriter = Parent.graphWriter;
            // The object node is written first so its id exists as the source of the Extends edges
            // and the child edges that follow.
            var definitionNodeId = ObjectNode(graphWriter, Parent.context, Parent.ObjectDefinition, Parent.currentObject);

            // The extends edge is written only through the callback, so it is emitted only when
            // ForEachBaseObject supplies a base symbol for the current object.
            ForEachBaseObject(Parent.currentObject, Parent.context, new ExtendsEdgeWriter3(graphWriter, Parent.context, definitionNodeId));

            // Each child node carries its kind in Kind and its node id in Id; the kind decides the
            // edge label.
            var rebnodes = rebacc.Result;
            // Edges are written in the order of the folded child list.
            foreach (var element in rebnodes)
            {
                switch (element.Kind)
                {
                    case SyntaxKind.Property:
                    {
                        // Each StartWriteEdge is closed by StopWriteEdge right away, so at most
                        // one edge is open at a time in this loop.
                        graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.Property, element.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    }
                    case SyntaxKind.Trigger:
                    {
                        graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.Trigger, element.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    }
                    case SyntaxKind.Variable:
                    {
                        // Variable edges depend on the Detail detailing option; when it is off, the
                        // variable node is skipped with no edge.
                        if (Parent.detailingOptions.Detail)
                        {
                            graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.Variable, element.Id);
                            graphWriter.StopWriteEdge();
                        }
                        break;
                    }
                    case SyntaxKind.Procedure:
                    {
                        graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.Procedure, element.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    }
                    case SyntaxKind.SourceTable:
                    {
                        // SourceTable is the one kind here whose edge label differs from the kind
                        // name; it is written with the DataSet label.
                        graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.DataSet, element.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    }
                    case SyntaxKind.RequestPage:
                    {
                        graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.RequestPage, element.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    }
                    case SyntaxKind.Rendering:
                    {
                        graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.Rendering, element.Id);
                        graphWriter.StopWriteEdge();
                        break;
                    }
                    case SyntaxKind.Labels:
                        {
                            // Label edges follow the same Detail option as variables.
                            if (Parent.detailingOptions.Detail)
                            {
                                graphWriter.StartWriteEdge(definitionNodeId, EdgeLabel.Labels, element.Id);
                                graphWriter.StopWriteEdge();
                            }
                            break;
                        }
                    // Any kind without a case stops the whole write with UnmappedResultException
                    // instead of silently dropping the node. Edges already written for earlier
                    // children stay written.
                    default: throw new UnmappedResultException(element);
                }
            }
            // Only the new object node is returned, so the enclosing fold sees a single Object
            // node per report extension. Its children are reachable through the edges just
            // written.
            var element_ = new SyntaxNode(definitionNodeId, SyntaxKind.Object);
            return ImmutableList<SyntaxNode>.Empty.Add(element_);
        }
    }

    /// <summary>
    /// Factory for another section fold. Its five-argument call captures the property, field, key
    /// and optional field-group results and returns an ObjectNodeAggregator that still awaits the
    /// procedure-member result.
    /// </summary>
    internal sealed class SectionFolderFactory : OptimizedClosures.FSharpFunc<FSharpList<SyntaxTranslation.Step>, Folded<Property, Nodes>, Folded<Fields, Nodes>, Folded<Keys, Nodes>, FSharpOption<Folded<FieldGroups, Nodes>>, FSharpFunc<Folded<ProcedureMembers, Nodes>, Nodes>>
    {
        internal SectionFolderFactory()
        {
        }

        public override FSharpFunc<Folded<ProcedureMembers, Nodes>, Nodes> Invoke(FSharpList<SyntaxTranslation.Step> steps, Folded<Property, Nodes> pacc, Folded<Fields, Nodes> facc, Folded<Keys, Nodes> kacc, FSharpOption<Folded<FieldGroups, Nodes>> gacc)
        {
            return new ObjectNodeAggregator(this, steps, pacc, facc, kacc, gacc);
        }

        /// <summary>
        /// The factory holds no state, so one shared instance serves every call.
        /// </summary>
        internal static readonly SectionFolderFactory Instance = new SectionFolderFactory();
    }

    internal sealed partial class ObjectNodeAggregator : FSharpFunc<Folded<ProcedureMembers, Nodes>, Nodes>
    {
        /// <summary>
        /// Folded results captured by SectionFolderFactory. gacc is null when there is no
        /// field-group section.
        /// </summary>
        public SectionFolderFactory OuterFolder;
        public FSharpList<SyntaxTranslation.Step> steps;
        public Folded<Property, Nodes> pacc;
        public Folded<Fields, Nodes> facc;
        public Folded<Keys, Nodes> kacc;
        public FSharpOption<Folded<FieldGroups, Nodes>> gacc;

        internal ObjectNodeAggregator(SectionFolderFactory outerFolder, FSharpList<SyntaxTranslation.Step> steps, Folded<Property, Nodes> pacc, Folded<Fields, Nodes> facc, Folded<Keys, Nodes> kacc, FSharpOption<Folded<FieldGroups, Nodes>> gacc)
        {
            OuterFolder = outerFolder;
            this.steps = steps;
            this.pacc = pacc;
            this.facc = facc;
            this.kacc = kacc;
            this.gacc = gacc;
        }
    }
}
