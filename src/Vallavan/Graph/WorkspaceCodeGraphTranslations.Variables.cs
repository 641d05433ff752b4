/*
 * Turns folded syntax results into code-graph nodes and edges for in-expressions, literals, names,
 * variable declarations and parameter declarations. Each class is an F# closure whose Invoke
 * receives the step list, the folded child results and the source positions. Writer closures hold
 * the shared ICodeGraphWriter and GraphDetailingOptions. The declaration writers also hold the two
 * integer dictionaries that IndexDeclaration fills, so every closure built for one translation
 * needs those same instances. Each writer returns the nodes it created as an ImmutableList of
 * SyntaxNode, and parent folds combine these; the stateless merger, selector and empty closures
 * only concatenate or pass on child lists through one static Instance each.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Vallavan.Syntax;
using Vallavan.Folder;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Runtime.CompilerServices;

namespace Vallavan.Graph
{
    public static partial class WorkspaceCodeGraphTranslations
    {
        /// <summary>
        /// Writes an In node for an in-expression. The first folded operand becomes its Element
        /// target, and the second operand's nodes become its list elements. The first operand goes
        /// through exactlyOne, so its fold is expected to yield a single node. Only the first
        /// position's StartIndex is used, so p must hold at least one entry. The In node is
        /// returned alone, with kind Expression, so a parent sees the whole expression as one node.
        /// </summary>
        [Serializable]
        internal sealed class InExpressionWriter : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, Folded<global::Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>>, Folded<global::Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Shared graph writer; each edge here is written as an adjacent StartWriteEdge and
            /// StopWriteEdge pair on it.
            /// </summary>
            public ICodeGraphWriter graphWriter;
            /// <summary>
            /// Read at Invoke time for the Flow flag and passed on unchanged to WriteChildEdges.
            /// </summary>
            public GraphDetailingOptions detailingOptions;

            [DebuggerNonUserCode]
            internal InExpressionWriter(global::Vallavan.Graph.ICodeGraphWriter graphWriter, global::Vallavan.Graph.GraphDetailingOptions detailingOptions)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg233, Folded<global::Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e1acc, Folded<global::Vallavan.Syntax.Expression, ImmutableList<SyntaxNode>> e2acc, ImmutableArray<global::Vallavan.Syntax.Position> p)
            {
                // Only the first position is read, and its StartIndex becomes the In node's
                // location.
                Position fromRange = p[0];
                // The first operand's fold result is reduced through exactlyOne to the one node
                // that the Element and Flow edges point at.
                SyntaxNode source = ResultCollection.exactlyOne<SyntaxNode>(e1acc.Result);
                // The In node is created before any edge because every edge below uses its index
                // as the start.
                int item = CodeGraphWriterExtensions.CreateNode(graphWriter, NodeLabel.In, fromRange.StartIndex);
                int endIndex = source.Id;
                // Element edge from the In node to the first operand's node.
                graphWriter.StartWriteEdge(item, EdgeLabel.Element, endIndex);
                graphWriter.StopWriteEdge();
                endIndex = source.Id;
                // The extra Flow edge is written only when detailingOptions.Flow is set. The
                // Element edge above is written in either case.
                if (detailingOptions.Flow)
                {
                    graphWriter.StartWriteEdge(item, EdgeLabel.Flow, endIndex);
                    graphWriter.StopWriteEdge();
                }
                // The second operand's nodes are attached to the In node through WriteChildEdges with the
                // ListElement label and the Write flow option. WriteChildEdges receives the whole list,
                // whatever number of nodes it holds.
                WriteChildEdges(graphWriter, detailingOptions, item, e2acc.Result, SyntaxKind.Expression, EdgeLabel.ListElement, WorkspaceCodeGraphTranslations.FlowOptions.Write);
                // Returns a fresh one-element list; the operand nodes are not included, so a
                // parent links only to the In node.
                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(item, SyntaxKind.Expression));
            }
        }

        /// <summary>
        /// Writes a literal node for a string token at the first position's StartIndex and returns
        /// it as a single Expression node; p must hold at least one position.
        /// </summary>
        [Serializable]
        internal sealed class StringLiteralWriter : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, string, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            [DebuggerNonUserCode]
            internal StringLiteralWriter(global::Vallavan.Graph.ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg228, string s, ImmutableArray<global::Vallavan.Syntax.Position> p)
            {
                Position fromRange = p[0];
                // The string goes to WriteLiteral unchanged, with no quote trimming, unlike the
                // quoted-literal writer.
                int item = CodeGraphWriterExtensions.WriteLiteral(graphWriter, s, fromRange.StartIndex);
                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(item, SyntaxKind.Expression));
            }
        }

        /// <summary>
        /// Writes a quoted literal node after stripping single quotes from both ends of the text,
        /// and returns it as a single Expression node placed at the first position's StartIndex.
        /// </summary>
        [Serializable]
        internal sealed class QuotedLiteralWriter : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, string, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            [DebuggerNonUserCode]
            internal QuotedLiteralWriter(global::Vallavan.Graph.ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg218, string s, ImmutableArray<global::Vallavan.Syntax.Position> p)
            {
                Position fromRange = p[0];
                // Trim removes every leading and trailing apostrophe, not just one pair: 'abc'
                // becomes abc and ''x'' becomes x, while apostrophes inside the text stay.
                int item = CodeGraphWriterExtensions.WriteQuotedLiteral(graphWriter, s.Trim('\''), fromRange.StartIndex);
                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(item, SyntaxKind.Expression));
            }
        }

        /// <summary>
        /// Writes a name node for an identifier token at the first position's StartIndex and
        /// returns it as one Expression node. It touches neither the declaration index nor the
        /// identifier index; only the declaration writers call IndexDeclaration.
        /// </summary>
        [Serializable]
        internal sealed class NameWriter : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, string, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            [DebuggerNonUserCode]
            internal NameWriter(global::Vallavan.Graph.ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg223, string s, ImmutableArray<global::Vallavan.Syntax.Position> p)
            {
                Position fromRange = p[0];
                int item = CodeGraphWriterExtensions.WriteName(graphWriter, s, fromRange.StartIndex);
                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(item, SyntaxKind.Expression));
            }
        }

        /// <summary>
        /// Writes a boolean literal node at the first position's StartIndex and returns it as a
        /// single Expression node; apart from the steps, its only input is the position array.
        /// </summary>
        [Serializable]
        internal sealed class BooleanLiteralWriter : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Immutable.ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            [DebuggerNonUserCode]
            internal BooleanLiteralWriter(global::Vallavan.Graph.ICodeGraphWriter graphWriter)
            {
                this.graphWriter = graphWriter;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg226, ImmutableArray<global::Vallavan.Syntax.Position> p)
            {
                Position fromRange = p[0];
                int item = CodeGraphWriterExtensions.WriteBoolean(graphWriter, true, fromRange.StartIndex);
                return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(item, SyntaxKind.Expression));
            }
        }

        /// <summary>
        /// Ignores its step list and returns the shared empty result, for syntax that yields no
        /// graph nodes.
        /// </summary>
        [Serializable]
        internal sealed class EmptyResultFunction : FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal EmptyResultFunction()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg398)
            {
                // The shared empty list is returned rather than a new one; callers that add to it
                // get a new list and leave this one unchanged.
                return global::Vallavan.Graph.ResultCollection.empty;
            }

            /// <summary>
            /// The class has no fields, so one instance serves every use.
            /// </summary>
            internal static readonly EmptyResultFunction Instance = new EmptyResultFunction();
        }

        /// <summary>
        /// Joins the node lists of two folded declaration-and-scope pairs, with the first pair's
        /// nodes before the second's: [A] and [B, C] give [A, B, C]. Duplicates are kept, and an
        /// empty input simply adds nothing.
        /// </summary>
        [Serializable]
        internal sealed class ResultMerger : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, ImmutableList<SyntaxNode>>, Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal ResultMerger()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg399, Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, ImmutableList<SyntaxNode>> d1acc, Folded<Tuple<global::Vallavan.Syntax.VariableDeclaration, global::Vallavan.Syntax.VariableScope>, ImmutableList<SyntaxNode>> d2acc)
            {
                ImmutableList<SyntaxNode> result = d1acc.Result;
                ImmutableList<SyntaxNode> result2 = d2acc.Result;
                // AddRange returns a new list and leaves both inputs unchanged.
                return result.AddRange(result2);
            }

            internal static readonly ResultMerger Instance = new ResultMerger();
        }

        /// <summary>
        /// First stage of writing a variable declaration. It receives the folded annotations, the
        /// identifier, the folded type and the scope, and returns a VariableDeclarationWriter
        /// closure that holds them until the positions arrive. Nothing is written and no index is
        /// touched at this stage.
        /// </summary>
        [Serializable]
        internal sealed class VariableDeclarationBuilder : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, Folded<FSharpList<global::Vallavan.Syntax.Annotation>, ImmutableList<SyntaxNode>>, global::Vallavan.Syntax.Identifier, Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>>, global::Vallavan.Syntax.VariableScope, FSharpFunc<global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Position>, global::System.Collections.Immutable.ImmutableList<SyntaxNode>>>
        {
            /// <summary>
            /// Handed on to each VariableDeclarationWriter that this builder creates.
            /// </summary>
            public ICodeGraphWriter graphWriter;
            public GraphDetailingOptions detailingOptions;
            /// <summary>
            /// These dictionaries are mutated through IndexDeclaration during writes. The same instances must be
            /// passed to every writer so that declarations and uses resolve against one index.
            /// </summary>
            public Dictionary<int, int> declarationIndex;
            public Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal VariableDeclarationBuilder(global::Vallavan.Graph.ICodeGraphWriter graphWriter, global::Vallavan.Graph.GraphDetailingOptions detailingOptions, global::System.Collections.Generic.Dictionary<int, int> declarationIndex, global::System.Collections.Generic.Dictionary<int, int> identifierIndex)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }

            [DebuggerNonUserCode]
            public override FSharpFunc<ImmutableArray<global::Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg429, Folded<FSharpList<global::Vallavan.Syntax.Annotation>, ImmutableList<SyntaxNode>> annosacc, global::Vallavan.Syntax.Identifier id, Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>> tdacc, global::Vallavan.Syntax.VariableScope scope)
            {
                // Passes itself as Owner, along with its four shared references, so the returned
                // closure writes to the same graph writer and index dictionaries.
                return new VariableDeclarationWriter(graphWriter, detailingOptions, declarationIndex, identifierIndex, this, _arg429, annosacc, id, tdacc, scope);
            }
        }

        /// <summary>
        /// Second stage of a variable declaration. When invoked, it writes the variable node,
        /// registers it as a declaration, links each annotation node and then the type node, and
        /// returns the variable as a single Variable node. All the inputs it needs were captured by
        /// the builder.
        /// </summary>
        [Serializable]
        internal sealed class VariableDeclarationWriter : FSharpFunc<ImmutableArray<global::Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            /// <summary>
            /// The builder that created this closure; Invoke reads the graph writer, options and
            /// index dictionaries through it rather than through this object's own fields.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public VariableDeclarationBuilder Owner;

            public FSharpList<global::SyntaxTranslation.Step> _arg429;

            /// <summary>
            /// Folded annotations; every node in its result is expected to be of kind Annotation.
            /// </summary>
            public Folded<FSharpList<global::Vallavan.Syntax.Annotation>, ImmutableList<SyntaxNode>> annosacc;

            public global::Vallavan.Syntax.Identifier id;

            /// <summary>
            /// Folded type definition; its result is reduced to at most one node, which becomes the
            /// Reference edge target.
            /// </summary>
            public Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>> tdacc;

            public global::Vallavan.Syntax.VariableScope scope;

            [DebuggerNonUserCode]
            internal VariableDeclarationWriter(global::Vallavan.Graph.ICodeGraphWriter graphWriter, global::Vallavan.Graph.GraphDetailingOptions detailingOptions, global::System.Collections.Generic.Dictionary<int, int> declarationIndex, global::System.Collections.Generic.Dictionary<int, int> identifierIndex, global::Vallavan.Graph.WorkspaceCodeGraphTranslations.VariableDeclarationBuilder owner, FSharpList<global::SyntaxTranslation.Step> _arg429, Folded<FSharpList<global::Vallavan.Syntax.Annotation>, ImmutableList<SyntaxNode>> annosacc, global::Vallavan.Syntax.Identifier id, Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>> tdacc, global::Vallavan.Syntax.VariableScope scope)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
                Owner = owner;
                this._arg429 = _arg429;
                this.annosacc = annosacc;
                this.id = id;
                this.tdacc = tdacc;
                this.scope = scope;
            }

            /// <summary>
            /// Nothing is written unless detailingOptions.Detail is set. When it is clear, the
            /// declaration produces no node and this returns the empty result, so callers must
            /// accept an empty list here as well as a one-element one.
            /// </summary>
            public override ImmutableList<SyntaxNode> Invoke(ImmutableArray<global::Vallavan.Syntax.Position> _arg428)
            {
                VariableDeclarationBuilder builder = Owner;
                FSharpList<global::SyntaxTranslation.Step> arg = _arg429;
                Folded<FSharpList<global::Vallavan.Syntax.Annotation>, ImmutableList<SyntaxNode>> folded = annosacc;
                global::Vallavan.Syntax.Identifier identifier = id;
                Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>> folded2 = tdacc;
                Vallavan.Syntax.VariableScope scope = this.scope;
                if (builder.detailingOptions.Detail)
                {
                    // tryOneOrNone reduces the type's nodes to an optional single node. It is read
                    // before the variable node is written but used only after the annotations are
                    // linked.
                    FSharpValueOption<SyntaxNode> fSharpValueOption = ResultCollection.tryOneOrNone<SyntaxNode>(folded2.Result);
                    // WriteVariable takes only the identifier and scope, and the returned index is
                    // the start of every edge written below.
                    int item = CodeGraphWriterExtensions.WriteVariable(builder.graphWriter, identifier, scope);
                    // The new node is registered through IndexDeclaration as a Declaration before any edges are
                    // written, so the identifier indexes already hold it when annotation and type
                    // edges are added.
                    IndexDeclaration(builder.declarationIndex, builder.identifierIndex, identifier, item, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                    ImmutableList<SyntaxNode> result = folded.Result;
                    // Each annotation node gets one Annotation edge from the variable node, in
                    // list order; an empty annotation list writes no edges.
                    using (global::System.Collections.Immutable.ImmutableList<SyntaxNode>.Enumerator enumerator = result.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            SyntaxNode current = enumerator.Current;
                            switch (current.Kind)
                            {
                            case SyntaxKind.Annotation:
                                {
                                    int num2 = current.Id;
                                    builder.graphWriter.StartWriteEdge(item, EdgeLabel.Annotation, num2);
                                    builder.graphWriter.StopWriteEdge();
                                    break;
                                }
                            default:
                                // Any node that is not an annotation stops the write with
                                // UnmappedResultException. Edges already written for earlier
                                // annotations remain, and the type edge is not written.
                                throw new WorkspaceCodeGraphTranslations.UnmappedResultException(current);
                            }
                        }
                    }
                    // Tag 1 is ValueSome, so the type edge is written only when the type fold
                    // yielded a node; without one the variable is still returned.
                    if (fSharpValueOption.Tag == 1)
                    {
                        // The Reference edge passes folded2.Source along with the node index, so
                        // WriteTypeEdge receives the originating syntax as well as the target.
                        CodeGraphWriterExtensions.WriteTypeEdge(builder.graphWriter, item, EdgeLabel.Reference, folded2.Source, fSharpValueOption.Value.Id);
                    }
                    // Only the variable node is returned, tagged Variable, so the annotation and
                    // type nodes are not passed on to the parent.
                    return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(item, SyntaxKind.Variable));
                }
                return global::Vallavan.Graph.ResultCollection.empty;
            }
        }

        /// <summary>
        /// Passes the folded declaration's nodes through unchanged. The access modifier, steps and
        /// positions are ignored, so a modifier adds nothing to the graph.
        /// </summary>
        [Serializable]
        internal sealed class VariableResultSelector : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, FSharpOption<global::Vallavan.Syntax.VariableAccessModifier>, Folded<global::Vallavan.Syntax.VariableDeclaration, ImmutableList<SyntaxNode>>, ImmutableArray<global::Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal VariableResultSelector()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg402, FSharpOption<global::Vallavan.Syntax.VariableAccessModifier> _arg401, Folded<global::Vallavan.Syntax.VariableDeclaration, ImmutableList<SyntaxNode>> vacc, ImmutableArray<global::Vallavan.Syntax.Position> _arg400)
            {
                return vacc.Result;
            }

            internal static readonly VariableResultSelector Instance = new VariableResultSelector();
        }

        /// <summary>
        /// Puts the head declaration group's nodes ahead of those of the remaining groups, which
        /// yields one flat list as the fold walks the list: [V1] with [V2, V3] gives [V1, V2, V3].
        /// </summary>
        [Serializable]
        internal sealed class VariableDeclarationsMerger : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, Folded<global::Vallavan.Syntax.VariableDeclarations, ImmutableList<SyntaxNode>>, Folded<FSharpList<global::Vallavan.Syntax.VariableDeclarations>, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal VariableDeclarationsMerger()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg403, Folded<global::Vallavan.Syntax.VariableDeclarations, ImmutableList<SyntaxNode>> vdsacc, Folded<FSharpList<global::Vallavan.Syntax.VariableDeclarations>, ImmutableList<SyntaxNode>> vdssacc)
            {
                ImmutableList<SyntaxNode> result = vdsacc.Result;
                ImmutableList<SyntaxNode> result2 = vdssacc.Result;
                return result.AddRange(result2);
            }

            internal static readonly VariableDeclarationsMerger Instance = new VariableDeclarationsMerger();
        }

        /// <summary>
        /// Behaves the same as EmptyResultFunction: returns the shared empty result whatever the
        /// step list holds.
        /// </summary>
        [Serializable]
        internal sealed class EmptyStepResult : FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal EmptyStepResult()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg404)
            {
                return global::Vallavan.Graph.ResultCollection.empty;
            }

            internal static readonly EmptyStepResult Instance = new EmptyStepResult();
        }

        /// <summary>
        /// Concatenates the node lists of two folded parameter declarations, first before second,
        /// and ignores the positions. When Detail is off both lists are empty, so the result is
        /// empty too.
        /// </summary>
        [Serializable]
        internal sealed class ParameterResultMerger : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, Folded<global::Vallavan.Syntax.ParameterDeclaration, ImmutableList<SyntaxNode>>, Folded<global::Vallavan.Syntax.ParameterDeclaration, ImmutableList<SyntaxNode>>, ImmutableArray<global::Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal ParameterResultMerger()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg406, Folded<global::Vallavan.Syntax.ParameterDeclaration, ImmutableList<SyntaxNode>> pd1acc, Folded<global::Vallavan.Syntax.ParameterDeclaration, ImmutableList<SyntaxNode>> pd2acc, ImmutableArray<global::Vallavan.Syntax.Position> _arg405)
            {
                ImmutableList<SyntaxNode> result = pd1acc.Result;
                ImmutableList<SyntaxNode> result2 = pd2acc.Result;
                return result.AddRange(result2);
            }

            internal static readonly ParameterResultMerger Instance = new ParameterResultMerger();
        }

        /// <summary>
        /// Writes a parameter node from its identifier and evaluation mode and registers it as a
        /// declaration. It adds a Reference edge to the type when the type fold yields a node. The
        /// result is one Parameter node, or the empty result when Detail is off.
        /// </summary>
        [Serializable]
        internal sealed class ParameterDeclarationWriter : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, global::Vallavan.Syntax.ParameterEvaluation, global::Vallavan.Syntax.Identifier, Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>>, ImmutableArray<global::Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            public ICodeGraphWriter graphWriter;

            public GraphDetailingOptions detailingOptions;

            /// <summary>
            /// Shared with the other declaration writers of the same translation, because
            /// IndexDeclaration mutates it.
            /// </summary>
            public Dictionary<int, int> declarationIndex;

            public Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal ParameterDeclarationWriter(global::Vallavan.Graph.ICodeGraphWriter graphWriter, global::Vallavan.Graph.GraphDetailingOptions detailingOptions, global::System.Collections.Generic.Dictionary<int, int> declarationIndex, global::System.Collections.Generic.Dictionary<int, int> identifierIndex)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg408, global::Vallavan.Syntax.ParameterEvaluation pe, global::Vallavan.Syntax.Identifier id, Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>> tdacc, ImmutableArray<global::Vallavan.Syntax.Position> _arg407)
            {
                // As with variables, parameters produce nodes only when detailingOptions.Detail is
                // set. Otherwise the result is empty.
                if (detailingOptions.Detail)
                {
                    // The type's nodes are reduced to an optional single node before the parameter
                    // node is written.
                    FSharpValueOption<SyntaxNode> fSharpValueOption = ResultCollection.tryOneOrNone<SyntaxNode>(tdacc.Result);
                    // WriteParameter gets the identifier and evaluation mode, and the returned
                    // index is the start of the type edge.
                    int item = CodeGraphWriterExtensions.WriteParameter(graphWriter, id, pe);
                    // The parameter node is registered as a Declaration through IndexDeclaration, so later uses
                    // of the same identifier can be linked to it.
                    IndexDeclaration(declarationIndex, identifierIndex, id, item, WorkspaceCodeGraphTranslations.IdentifierIndexing.Declaration);
                    // Tag 1 means ValueSome. Without a type node the parameter is still written
                    // and returned, just with no Reference edge.
                    if (fSharpValueOption.Tag == 1)
                    {
                        CodeGraphWriterExtensions.WriteTypeEdge(graphWriter, item, EdgeLabel.Reference, tdacc.Source, fSharpValueOption.Value.Id);
                    }
                    return ImmutableList<SyntaxNode>.Empty.Add(new SyntaxNode(item, SyntaxKind.Parameter));
                }
                return global::Vallavan.Graph.ResultCollection.empty;
            }
        }

        /// <summary>
        /// Combines a statement's nodes with the nodes of its optional variable declarations. The
        /// statement's nodes come first, followed by the declarations' nodes when they are present.
        /// </summary>
        [Serializable]
        internal sealed class OptionalVariableResultAppender : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, FSharpOption<Folded<global::Vallavan.Syntax.VariableDeclarations, ImmutableList<SyntaxNode>>>, Folded<global::Vallavan.Syntax.Statement, ImmutableList<SyntaxNode>>, ImmutableArray<global::Vallavan.Syntax.Position>, ImmutableList<SyntaxNode>>
        {
            [DebuggerNonUserCode]
            internal OptionalVariableResultAppender()
            {
            }

            public override ImmutableList<SyntaxNode> Invoke(FSharpList<global::SyntaxTranslation.Step> _arg425, FSharpOption<Folded<global::Vallavan.Syntax.VariableDeclarations, ImmutableList<SyntaxNode>>> vaccOpt, Folded<global::Vallavan.Syntax.Statement, ImmutableList<SyntaxNode>> sacc, ImmutableArray<global::Vallavan.Syntax.Position> _arg424)
            {
                ImmutableList<SyntaxNode> result = sacc.Result;
                // F# represents None as null, so a null vaccOpt means there are no declarations,
                // and the statement's list is returned as it is.
                if (vaccOpt != null)
                {
                    FSharpOption<Folded<global::Vallavan.Syntax.VariableDeclarations, ImmutableList<SyntaxNode>>> fSharpOption = vaccOpt;
                    ImmutableList<SyntaxNode> result2 = fSharpOption.Value.Result;
                    // The statement [S] with declarations [V1, V2] gives [S, V1, V2], and neither
                    // input list is changed.
                    return result.AddRange(result2);
                }
                return result;
            }

            internal static readonly OptionalVariableResultAppender Instance = new OptionalVariableResultAppender();
        }

        [Serializable]
        internal sealed partial class OptionalIdentifierHandler : OptimizedClosures.FSharpFunc<FSharpList<global::SyntaxTranslation.Step>, FSharpOption<global::Vallavan.Syntax.Identifier>, Folded<global::Vallavan.Syntax.TypeDefinition, ImmutableList<SyntaxNode>>, ImmutableList<SyntaxNode>>
        {
            /// <summary>
            /// Like the declaration writers, this captures the graph writer, the options and both
            /// index dictionaries.
            /// </summary>
            public ICodeGraphWriter graphWriter;
            public GraphDetailingOptions detailingOptions;
            /// <summary>
            /// Shared with the other declaration writers so that identifiers resolve against one
            /// index.
            /// </summary>
            public Dictionary<int, int> declarationIndex;
            public Dictionary<int, int> identifierIndex;

            [DebuggerNonUserCode]
            internal OptionalIdentifierHandler(global::Vallavan.Graph.ICodeGraphWriter graphWriter, global::Vallavan.Graph.GraphDetailingOptions detailingOptions, global::System.Collections.Generic.Dictionary<int, int> declarationIndex, global::System.Collections.Generic.Dictionary<int, int> identifierIndex)
            {
                this.graphWriter = graphWriter;
                this.detailingOptions = detailingOptions;
                this.declarationIndex = declarationIndex;
                this.identifierIndex = identifierIndex;
            }
        }
    }
}
