/*
 * Turns the folded syntax results of a page extension into code-graph nodes and edges, using F#
 * closure objects that take their arguments in stages. The collector and combiner closures join
 * the node lists built for properties, layout, actions, views and analysis views into one list, in
 * a fixed order. ObjectEdgesFactory captures the writer, build context and detailing options, then
 * returns an ObjectEdgeWriter2. That writer creates the object node, links it to its base objects
 * with Extends edges and to each member node by kind, and returns the object node.
 * CustomizesEdgeWriter does the same base-symbol linking with a Customizes label.
 */
using System;
using System.Diagnostics;
using Vallavan.Folder;
using Vallavan.Syntax;
using Vallavan.Workspace;
using static SyntaxTranslation;

namespace Vallavan.Graph {
    public static partial class WorkspaceCodeGraphTranslations {
        internal sealed partial class PageExtensionCombinerStep : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionAnalysisViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>>, Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> {
            /// <summary>
            /// Two-argument step that joins the property node list with each section list that is
            /// present, then appends the node list from cacc. Example: properties [p1], layout
            /// None, actions [a1], views None, analysis views [v1] and cacc [c1] give [p1, a1, v1,
            /// c1].
            /// </summary>
            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionAnalysisViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pavaccOpt, Vallavan.Folder.Folded<System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> cacc) {
                // Starts from the property list, which always exists; the optional sections below
                // are added only when present.
                System.Collections.Immutable.ImmutableList<SyntaxNode> result = pacc.Result;
                // An F# None option is null at run time, so this null test selects only the Some
                // case. AddRange returns a new immutable list, so the result must be reassigned.
                if (pelaccOpt is not null) {
                    result = result.AddRange(pelaccOpt.Value.Result);
                }
                if (peaaccOpt is not null) {
                    result = result.AddRange(peaaccOpt.Value.Result);
                }
                if (pvaccOpt is not null) {
                    result = result.AddRange(pvaccOpt.Value.Result);
                }
                // Analysis views come last among the page sections, just before the nodes carried
                // in cacc.
                if (pavaccOpt is not null) {
                    result = result.AddRange(pavaccOpt.Value.Result);
                }
                // The cacc nodes always come last, whatever sections were present.
                return result.AddRange(cacc.Result);
            }
        }

        /// <summary>
        /// Callback passed to ForEachBaseObject. It runs once per base symbol of a page extension
        /// and writes an Extends edge from the extension's node to that symbol.
        /// </summary>
        [Serializable]
        internal sealed class ExtendsEdgeWriter2 : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Writer and context are captured when the closure is built. Every call writes through
            /// the same graph and resolves symbols against the same SymbolNodes table.
            /// </summary>
            public ICodeGraphWriter graphWriter;
            public BuildContext context;
            /// <summary>
            /// Source node of every edge this closure writes. It is the graph node id of the page
            /// extension, not its symbol id.
            /// </summary>
            public int pageExtensionId;
            [DebuggerNonUserCode]
            internal ExtendsEdgeWriter2(ICodeGraphWriter graphWriter, BuildContext context, int pageExtensionId) {
                this.graphWriter = graphWriter;
                this.context = context;
                this.pageExtensionId = pageExtensionId;
            }
            /// <summary>
            /// baseSymbol is a symbol id. WriteSymbolEdge receives context.SymbolNodes so it can
            /// match that symbol to a graph node when writing the edge.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(int baseSymbol) {
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, pageExtensionId, EdgeLabel.Extends, baseSymbol, context.SymbolNodes);
                // F# represents unit as null, so returning null is the normal result for this
                // side-effect-only function.
                return null;
            }
        }

        /// <summary>
        /// Curried stage of the object translation. Its five-argument Invoke only captures its
        /// inputs and returns an ObjectEdgeWriter2, and nothing is written to the graph until that
        /// writer gets the position array.
        /// </summary>
        [Serializable]
        internal sealed class ObjectEdgesFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, int, string, Vallavan.Syntax.ObjectReference, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>>> {
            /// <summary>
            /// Symbol id of the object being translated. It is passed to ObjectNode and
            /// ForEachBaseObject later.
            /// </summary>
            public int currentObject;
            public Vallavan.Syntax.AlObject ObjectDefinition;
            public ICodeGraphWriter graphWriter;
            public BuildContext context;
            /// <summary>
            /// Read later by ObjectEdgeWriter2 to decide whether variable edges are written.
            /// </summary>
            public GraphDetailingOptions detailingOptions;
            [DebuggerNonUserCode]
            internal ObjectEdgesFactory(int currentObject, Vallavan.Syntax.AlObject objectDefinition, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions) {
                this.currentObject = currentObject;
                this.ObjectDefinition = objectDefinition;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
            }
            /// <summary>
            /// Passes itself as the factory owner, so the returned writer reads writer, context,
            /// definition and options through this instance.
            /// </summary>
            [DebuggerNonUserCode]
            public override Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>> Invoke(Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName, Vallavan.Syntax.ObjectReference targetReference, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> pebacc) {
                return new WorkspaceCodeGraphTranslations.ObjectEdgeWriter2(currentObject, ObjectDefinition, graphWriter, context, detailingOptions, this, steps, objectId, objectName, targetReference, pebacc);
            }
        }

        /// <summary>
        /// Final stage of the object translation. When it gets the position array it writes the
        /// object node and all its outgoing edges, then returns a one-element node list.
        /// </summary>
        [Serializable]
        internal sealed class ObjectEdgeWriter2 : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>> {
            public int currentObject;
            public Vallavan.Syntax.AlObject ObjectDefinition;
            public ICodeGraphWriter graphWriter;
            public BuildContext context;
            public GraphDetailingOptions detailingOptions;
            /// <summary>
            /// Back-reference to the factory that created this writer. Invoke reads the shared
            /// writer, context, definition, current object and options from here, and they match
            /// the copies passed to the constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphTranslations.ObjectEdgesFactory FactoryOwner;
            public Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> steps;
            public int objectId;
            public string objectName;
            public Vallavan.Syntax.ObjectReference targetReference;
            /// <summary>
            /// Folded page-extension body. Its Result is the combined list of member nodes:
            /// properties, triggers, variables, procedures and page sections.
            /// </summary>
            public Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> pebacc;
            [DebuggerNonUserCode]
            internal ObjectEdgeWriter2(int currentObject, Vallavan.Syntax.AlObject objectDefinition, ICodeGraphWriter graphWriter, BuildContext context, GraphDetailingOptions detailingOptions, WorkspaceCodeGraphTranslations.ObjectEdgesFactory factoryOwner, Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> steps, int objectId, string objectName, Vallavan.Syntax.ObjectReference targetReference, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> pebacc) {
                this.currentObject = currentObject;
                this.ObjectDefinition = objectDefinition;
                this.graphWriter = graphWriter;
                this.context = context;
                this.detailingOptions = detailingOptions;
                FactoryOwner = factoryOwner;
                this.steps = steps;
                this.objectId = objectId;
                this.objectName = objectName;
                this.targetReference = targetReference;
                this.pebacc = pebacc;
            }
            /// <summary>
            /// Order matters: the object node is created first because its id is the source of
            /// every Extends and member edge written after it.
            /// </summary>
            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position> positions) {
                WorkspaceCodeGraphTranslations.ObjectEdgesFactory owner = FactoryOwner;
                // Creates or looks up the graph node for this object definition and returns its
                // id. That id is then used for all edges below.
                int objectNodeId = WorkspaceCodeGraphTranslations.ObjectNode(owner.graphWriter, owner.context, owner.ObjectDefinition, owner.currentObject);
                // Writes one Extends edge from the object node to each base object that the
                // context holds for currentObject, using the callback defined earlier in this
                // file.
                WorkspaceCodeGraphTranslations.ForEachBaseObject(owner.currentObject, owner.context, new WorkspaceCodeGraphTranslations.ExtendsEdgeWriter2(owner.graphWriter, owner.context, objectNodeId));
                // Each member node gets exactly one edge from the object node, and the label is
                // chosen by the node's kind. Each edge is opened and closed at once, with nothing
                // written between.
                foreach (SyntaxNode node in pebacc.Result) {
                    switch (node.Kind) {
                        case SyntaxKind.Property:
                            owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.Property, node.Id);
                            owner.graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Trigger:
                            owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.Trigger, node.Id);
                            owner.graphWriter.StopWriteEdge();
                            break;
                        // Variable edges appear only at the detailed level. Without Detail the
                        // variable node is skipped here, and no edge or error is produced.
                        case SyntaxKind.Variable:
                            if (owner.detailingOptions.Detail) {
                                owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.Variable, node.Id);
                                owner.graphWriter.StopWriteEdge();
                            }
                            break;
                        case SyntaxKind.Procedure:
                            owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.Procedure, node.Id);
                            owner.graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Layout:
                            owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.Layout, node.Id);
                            owner.graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Actions:
                            owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.Actions, node.Id);
                            owner.graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.Views:
                            owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.Views, node.Id);
                            owner.graphWriter.StopWriteEdge();
                            break;
                        case SyntaxKind.AnalysisViews:
                            owner.graphWriter.StartWriteEdge(objectNodeId, EdgeLabel.AnalysisViews, node.Id);
                            owner.graphWriter.StopWriteEdge();
                            break;
                        // Any kind not listed here, such as an object node, stops the translation
                        // with an exception that carries the node. A new member kind needs its own
                        // case here.
                        default:
                            throw new UnmappedResultException(node);
                    }
                }
                // Callers get only the object node. The member nodes are reachable through the
                // edges just written.
                return System.Collections.Immutable.ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(objectNodeId, SyntaxKind.Object));
            }
        }

        /// <summary>
        /// Stateless five-argument stage that bundles the property list and the optional layout,
        /// actions and views lists into an ExtensionNodesCollector. The collector then waits for
        /// the analysis-views option.
        /// </summary>
        [Serializable]
        internal sealed class ExtensionNodesFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionLayout, System.Collections.Immutable.ImmutableList<SyntaxNode>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionActions, System.Collections.Immutable.ImmutableList<SyntaxNode>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionAnalysisViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>> {
            /// <summary>
            /// No state is captured, so one shared Instance is enough.
            /// </summary>
            [DebuggerNonUserCode] internal ExtensionNodesFactory() {}
            [DebuggerNonUserCode]
            public override Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionAnalysisViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> Invoke(Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionLayout, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pelaccOpt, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionActions, System.Collections.Immutable.ImmutableList<SyntaxNode>>> peaaccOpt, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pvaccOpt) {
                return new WorkspaceCodeGraphTranslations.ExtensionNodesCollector(this, steps, pacc, pelaccOpt, peaaccOpt, pvaccOpt);
            }
            /// <summary>
            /// Shared single instance, since every call produces its collector only from its
            /// arguments.
            /// </summary>
            internal static readonly WorkspaceCodeGraphTranslations.ExtensionNodesFactory Instance = new WorkspaceCodeGraphTranslations.ExtensionNodesFactory();
        }

        /// <summary>
        /// Last stage of the extension-node fold. It concatenates the section node lists into the
        /// list later read as pebacc.Result.
        /// </summary>
        [Serializable]
        internal sealed class ExtensionNodesCollector : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionAnalysisViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>>, System.Collections.Immutable.ImmutableList<SyntaxNode>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceCodeGraphTranslations.ExtensionNodesFactory Factory;
            public Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> steps;
            /// <summary>
            /// Property nodes are required and form the head of the combined list.
            /// </summary>
            public Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc;
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionLayout, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pelaccOpt;
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionActions, System.Collections.Immutable.ImmutableList<SyntaxNode>>> peaaccOpt;
            public Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pvaccOpt;
            [DebuggerNonUserCode]
            internal ExtensionNodesCollector(WorkspaceCodeGraphTranslations.ExtensionNodesFactory factory, Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step> steps, Vallavan.Folder.Folded<Vallavan.Syntax.Property, System.Collections.Immutable.ImmutableList<SyntaxNode>> pacc, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionLayout, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pelaccOpt, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionActions, System.Collections.Immutable.ImmutableList<SyntaxNode>>> peaaccOpt, Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pvaccOpt) {
                Factory = factory;
                this.steps = steps;
                this.pacc = pacc;
                this.pelaccOpt = pelaccOpt;
                this.peaaccOpt = peaaccOpt;
                this.pvaccOpt = pvaccOpt;
            }
            /// <summary>
            /// Same joining order as PageExtensionCombinerStep, but without a trailing list.
            /// Example: properties [p1, p2], layout None, actions [a1], views None, analysis views
            /// Some [v1] give [p1, p2, a1, v1].
            /// </summary>
            public override System.Collections.Immutable.ImmutableList<SyntaxNode> Invoke(Microsoft.FSharp.Core.FSharpOption<Vallavan.Folder.Folded<Vallavan.Syntax.PageExtensionAnalysisViews, System.Collections.Immutable.ImmutableList<SyntaxNode>>> pavaccOpt) {
                // Each AddRange yields a new immutable list. The captured accumulators are not
                // changed, so the collector can be invoked more than once with the same inputs.
                System.Collections.Immutable.ImmutableList<SyntaxNode> result = pacc.Result;
                if (pelaccOpt is not null) {
                    result = result.AddRange(pelaccOpt.Value.Result);
                }
                if (peaaccOpt is not null) {
                    result = result.AddRange(peaaccOpt.Value.Result);
                }
                if (pvaccOpt is not null) {
                    result = result.AddRange(pvaccOpt.Value.Result);
                }
                // A present analysis-views list is appended and returned at once; otherwise the
                // list built so far is returned.
                if (pavaccOpt is not null) {
                    return result.AddRange(pavaccOpt.Value.Result);
                }
                // With every option None, this is just the property node list.
                return result;
            }
        }

        /// <summary>
        /// Counterpart of ExtendsEdgeWriter2 for page customizations. It is invoked once per base
        /// symbol and writes a Customizes edge from the customization's node.
        /// </summary>
        [Serializable]
        internal sealed class CustomizesEdgeWriter : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.Unit> {
            public ICodeGraphWriter graphWriter;
            public BuildContext context;
            /// <summary>
            /// Graph node id used as the source of every Customizes edge this closure writes.
            /// </summary>
            public int pageCustomizationId;
            [DebuggerNonUserCode]
            internal CustomizesEdgeWriter(ICodeGraphWriter graphWriter, BuildContext context, int pageCustomizationId) {
                this.graphWriter = graphWriter;
                this.context = context;
                this.pageCustomizationId = pageCustomizationId;
            }
            /// <summary>
            /// Resolves baseSymbol through context.SymbolNodes in WriteSymbolEdge, the same way the
            /// Extends writer does.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(int baseSymbol) {
                // Only the edge label differs from the Extends writer, so graph readers can tell
                // customizations from extensions.
                CodeGraphWriterExtensions.WriteSymbolEdge(graphWriter, pageCustomizationId, EdgeLabel.Customizes, baseSymbol, context.SymbolNodes);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ObjectTranslationFunction : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>, string, Vallavan.Syntax.ObjectReference, Vallavan.Folder.Folded<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>>, System.Collections.Immutable.ImmutableList<SyntaxNode>>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>, System.Collections.Immutable.ImmutableList<SyntaxNode>> {
            /// <summary>
            /// Symbol id of the object being translated, kept together with its definition, graph
            /// writer and context for this function's invocation.
            /// </summary>
            public int currentObject;
            public Vallavan.Syntax.AlObject ObjectDefinition;
            /// <summary>
            /// Graph writer and build context captured here are shared by every call of this
            /// function.
            /// </summary>
            public ICodeGraphWriter graphWriter;
            public BuildContext context;
            [DebuggerNonUserCode]
            internal ObjectTranslationFunction(int currentObject, Vallavan.Syntax.AlObject objectDefinition, ICodeGraphWriter graphWriter, BuildContext context) {
                this.currentObject = currentObject;
                this.ObjectDefinition = objectDefinition;
                this.graphWriter = graphWriter;
                this.context = context;
            }
        }
    }
}
