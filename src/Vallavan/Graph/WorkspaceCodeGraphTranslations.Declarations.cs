/*
 * Handlers for the fold that turns one object's syntax into graph nodes and edges, plus the
 * object-descriptor sequence and a second-pass edge writer. codeFold wires each syntax case to a
 * closure. Each closure receives its children's already-folded results as Folded values (a Result
 * node list and its Source) and returns the nodes it contributes as an immutable list. The
 * declaration writers share the declarationIndex and identifierIndex dictionaries and fill them
 * through IndexDeclaration as they write nodes, so every handler must get the same instances.
 * Procedures are folded in two stages: a factory captures scope, attributes, name and parameters,
 * and the writer it returns finishes once the return value, body and positions are folded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index;
using Vallavan.Semantics;
using Vallavan.Syntax;
using N = System.Collections.Immutable.ImmutableList<Vallavan.Graph.SyntaxNode>;
using Steps = Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Body = System.Tuple<Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

namespace Vallavan.Graph;

// The pieces lost between the slices: the return value, procedure and event declarations, the end of
// the object descriptor sequence, the second pass, and the fold over code wired to the closures.
public static partial class WorkspaceCodeGraphTranslations
{
    internal sealed partial class OptionalIdentifierHandler
    {
        /// <summary>An unnamed return value is its type's node; a named one is a Variable node
        /// (written with detail only) with a Reference edge to its type's node.</summary>
        public override N Invoke(Steps steps, FSharpOption<Identifier> name, Folded<TypeDefinition, N> tdacc)
        {
            // With no name, the type's folded nodes pass through unchanged. The unnamed return
            // value then stands as its type's nodes, which ProcedureDeclarationWriter links with a
            // Type edge when they are of kind Type.
            if (name == null) return tdacc.Result;
            // A named return value without detail contributes nothing: no Variable node is written
            // and the name is not indexed.
            if (!detailingOptions.Detail) return ResultCollection.empty;
            // The Reference edge below is written only when the type folded to a node; otherwise
            // the variable has no edge to a type.
            var type = ResultCollection.tryOneOrNone(tdacc.Result);
            var node = CodeGraphWriterExtensions.WriteVariable(graphWriter, name.Value, VariableScope.Local);
            // The name is indexed as a declaration in the same identifierIndex that codeFold hands
            // to the identifier reference and invocation handlers, so uses of the return name can
            // find this node.
            IndexDeclaration(declarationIndex, identifierIndex, name.Value, node, IdentifierIndexing.Declaration);
            // tdacc.Source is the type definition itself, passed alongside the type node's id.
            if (type.IsSome) CodeGraphWriterExtensions.WriteTypeEdge(graphWriter, node, EdgeLabel.Reference, tdacc.Source, type.Value.Id);
            // The result has kind Variable, which makes ProcedureDeclarationWriter write a
            // ReturnVariable edge to it rather than a Type edge.
            return N.Empty.Add(new SyntaxNode(node, SyntaxKind.Variable));
        }
    }

    internal sealed partial class ObjectDescriptorSequence
    {
        /// <summary>
        /// Each new enumeration gets its own sequence over the same items, starting from state 0
        /// with no inner enumerator, so it does not share progress with this instance.
        /// </summary>
        public override IEnumerator<ObjectDescriptor> GetFreshEnumerator() => new ObjectDescriptorSequence(items, null, 0, null);
        /// <summary>
        /// F# generated sequences ask for Close only while CheckClose holds, here only in state 2.
        /// </summary>
        public override bool CheckClose => StateIndex == 2;
        public override ObjectDescriptor LastGenerated => current;

        public override void Close()
        {
            // Close moves to state 3 and drops the inner enumerator after disposing it. A repeated
            // Close skips disposal because @enum is then null.
            StateIndex = 3;
            @enum?.Dispose();
            @enum = null;
        }
    }

    /// <summary>The descriptor of an object in the symbol index; none for the kinds declared
    /// without a number.</summary>
    internal static FSharpValueOption<ObjectDescriptor> toObjectDescriptor(ObjectSymbolIndexNode node) =>
        node.Number == null ? FSharpValueOption<ObjectDescriptor>.ValueNone
            : FSharpValueOption<ObjectDescriptor>.NewValueSome(new ObjectDescriptor(node.Symbol, new TypeId(node.Type, node.Number.Value), node.Name));

    /// <summary>Second pass: a Reference edge from the node declared under controlId to the node of
    /// the declaration its source expression's receiver resolves to, in the same object.</summary>
    internal static void WriteReceiverReferenceEdge(IReadOnlyDictionary<int, IReadOnlyDictionary<int, FSharpList<TableRelation>>> tableRelationIndex, WorkspaceSymbolIndex symbolIndex, ICodeGraphWriter graphWriter, DispatchIndex dispatchIndex, GraphDetailingOptions detailingOptions, IReadOnlyDictionary<int, IReadOnlyDictionary<int, int>> declarationIndex, int currentObject, Dictionary<int, SemanticAnalysis.DeclarationReference> resolutions, SemanticAnalysis.NodePath ctx, Identifier controlId, FSharpOption<Identifier> receiver, Unit unitVar)
    {
        // Nothing is written when access edges are off, when the current object has no
        // declarations indexed, or when the receiver's start index has no resolution. receiver
        // must be Some, since its Value is read directly.
        if (!detailingOptions.AccessEdges || !declarationIndex.TryGetValue(currentObject, out var declarations)
            || !resolutions.TryGetValue(receiver.Value.Position.StartIndex, out var resolution)) return;
        // Only variable, parameter, return and field resolutions yield a declaring identifier. Any
        // other kind gives null and no edge.
        var declared = resolution switch
        {
            SemanticAnalysis.DeclarationReference.VariableDeclarationReference v => v.Item1.Identifier,
            SemanticAnalysis.DeclarationReference.ParameterDeclarationReference p => p.Item1.Identifier,
            SemanticAnalysis.DeclarationReference.ReturnDeclarationReference r => r.Item1.Identifier,
            SemanticAnalysis.DeclarationReference.FieldDeclarationReference f => f.Item.Identifier,
            _ => null,
        };
        // Both ends are looked up by start position among the current object's declarations. For
        // example, with controlId starting at 120 mapped to node 7 and the resolved variable
        // declared at 45 mapped to node 3, the edge runs from node 7 to node 3. If either position
        // is missing, no edge is written.
        if (declared != null && declarations.TryGetValue(controlId.Position.StartIndex, out var from)
            && declarations.TryGetValue(declared.Position.StartIndex, out var to))
        {
            // Each edge is opened and closed as a pair; nothing is attached between the two calls.
            graphWriter.StartWriteEdge(from, EdgeLabel.Reference, to);
            graphWriter.StopWriteEdge();
        }
    }

    /// <summary>Joins two results, the first one's nodes first.</summary>
    internal sealed class Concatenation<T> : OptimizedClosures.FSharpFunc<Steps, Folded<T, N>, Folded<T, N>, N>
    {
        /// <summary>
        /// The closure is stateless, so one instance per T serves every fold; codeFold uses it for
        /// both procedure and event sequences.
        /// </summary>
        internal static readonly Concatenation<T> Instance = new();
        /// <summary>
        /// AddRange returns a new immutable list and leaves both inputs unchanged, so [a, b] joined
        /// with [c] gives [a, b, c]. steps is ignored.
        /// </summary>
        public override N Invoke(Steps steps, Folded<T, N> first, Folded<T, N> second) => first.Result.AddRange(second.Result);
    }

    /// <summary>First stage of a procedure: its scope, attributes, name and parameters.</summary>
    internal sealed class ProcedureDeclarationFactory(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
        : OptimizedClosures.FSharpFunc<Steps, ProcedureScope, Folded<FSharpList<Annotation>, N>, Identifier, Folded<ParameterDeclaration, N>, FSharpFunc<Folded<FSharpOption<ReturnType>, N>, FSharpFunc<Folded<Body, N>, FSharpFunc<Ps, N>>>>
    {
        /// <summary>
        /// Nothing is written yet. The returned writer keeps the first-stage values until the fold
        /// supplies the return value, body and positions.
        /// </summary>
        public override FSharpFunc<Folded<FSharpOption<ReturnType>, N>, FSharpFunc<Folded<Body, N>, FSharpFunc<Ps, N>>> Invoke(Steps steps, ProcedureScope scope, Folded<FSharpList<Annotation>, N> annosacc, Identifier id, Folded<ParameterDeclaration, N> paramsacc) =>
            new ProcedureDeclarationWriter(graphWriter, detailingOptions, declarationIndex, identifierIndex, scope, annosacc, id, paramsacc);
    }

    /// <summary>Writes a procedure's node and, with detail, its attribute, parameter, return value
    /// and body edges (as the trigger writer does for triggers).</summary>
    internal sealed class ProcedureDeclarationWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, ProcedureScope scope, Folded<FSharpList<Annotation>, N> annosacc, Identifier id, Folded<ParameterDeclaration, N> paramsacc)
        : OptimizedClosures.FSharpFunc<Folded<FSharpOption<ReturnType>, N>, Folded<Body, N>, Ps, N>
    {
        /// <summary>
        /// The procedure node is written only in this second stage, after every child has been
        /// folded, so all the nodes its edges point to already exist.
        /// </summary>
        public override N Invoke(Folded<FSharpOption<ReturnType>, N> retOpt, Folded<Body, N> pbacc, Ps positions)
        {
            // scope.Tag picks the type text: 0 gives Global, 1 Local, 2 Internal and 3 Protected.
            var node = CodeGraphWriterExtensions.Named(graphWriter, NodeLabel.Procedure, id, type: new[] { "Global", "Local", "Internal", "Protected" }[scope.Tag]);
            // The declaration is indexed whether or not detail is on; only the edges below depend
            // on detail.
            IndexDeclaration(declarationIndex, identifierIndex, id, node, IdentifierIndexing.Declaration);
            if (detailingOptions.Detail)
            {
                // Attributes are linked without flow, and parameters with FlowOptions.Skip.
                WriteChildEdgesNoFlow(graphWriter, node, annosacc.Result, SyntaxKind.Annotation, EdgeLabel.Annotation);
                WriteChildEdges(graphWriter, detailingOptions, node, paramsacc.Result, SyntaxKind.Parameter, EdgeLabel.FormalParameter, FlowOptions.Skip);
                // retOpt.Result is empty when there is no return value. A Type node gets a Type
                // edge that carries the source's type, and a Variable node gets a ReturnVariable
                // edge. Any other kind throws UnmappedResultException.
                foreach (var r in retOpt.Result)
                {
                    if (r.Kind == SyntaxKind.Type) CodeGraphWriterExtensions.WriteTypeEdge(graphWriter, node, EdgeLabel.Type, retOpt.Source.Value.Type, r.Id);
                    else if (r.Kind == SyntaxKind.Variable) { graphWriter.StartWriteEdge(node, EdgeLabel.ReturnVariable, r.Id); graphWriter.StopWriteEdge(); }
                    else throw new UnmappedResultException(r);
                }
                // The body edges come last, after the attribute, parameter and return edges.
                WriteBodyEdges(graphWriter, detailingOptions, pbacc, node);
            }
            // Exactly one Procedure node is returned, which the procedure sequence joins to its
            // siblings' nodes in order.
            return N.Empty.Add(new SyntaxNode(node, SyntaxKind.Procedure));
        }
    }

    /// <summary>Writes an event's node and, with detail, its attribute and parameter edges.</summary>
    internal sealed class EventDeclarationWriter(ICodeGraphWriter graphWriter, GraphDetailingOptions detailingOptions, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex)
        : OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<Annotation>, N>, Identifier, Folded<ParameterDeclaration, N>, Ps, N>
    {
        /// <summary>
        /// Events have no return value or body, so this writes in one stage; steps and positions
        /// are not used.
        /// </summary>
        public override N Invoke(Steps steps, Folded<FSharpList<Annotation>, N> annosacc, Identifier id, Folded<ParameterDeclaration, N> paramsacc, Ps positions)
        {
            // Unlike procedures, no scope type is passed for events.
            var node = CodeGraphWriterExtensions.Named(graphWriter, NodeLabel.Event, id);
            IndexDeclaration(declarationIndex, identifierIndex, id, node, IdentifierIndexing.Declaration);
            if (detailingOptions.Detail)
            {
                WriteChildEdgesNoFlow(graphWriter, node, annosacc.Result, SyntaxKind.Annotation, EdgeLabel.Annotation);
                WriteChildEdges(graphWriter, detailingOptions, node, paramsacc.Result, SyntaxKind.Parameter, EdgeLabel.FormalParameter, FlowOptions.Skip);
            }
            // The single Event node is joined to its siblings' nodes by the event sequence's
            // Concatenation.
            return N.Empty.Add(new SyntaxNode(node, SyntaxKind.Event));
        }
    }

    /// <summary>The fold over the code of one object, its handlers the translation's closures.</summary>
    internal static CodeFold<N> codeFold(ICodeGraphWriter w, GraphDetailingOptions o, BuildContext context, int currentObject, Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex) => new()
    {
        Nothing = EmptyStepListFolder.Instance,
        StatementSeq = new SequenceStatementsFolder(w, o), StatementEmpty = EmptyStepListFolder.Instance,
        Block = new BlockStatementFolder(w, o), Assign = new AssignmentFolder(w, o), ExpressionStatement = ExpressionStatementFolder.Instance,
        If = new IfElseStatementFolder(w, o), IfThen = new IfThenStatementFolder(w, o), CaseOf = new CaseStatementFolder(w, o),
        While = new WhileFolder(w, o), Repeat = new RepeatFolder(w, o), For = new ForFolderFactory(w, o), ForEach = new ForEachFolder(w, o),
        With = new WithFolder(w, o), Exit = new ExitFolder(w), ExitWith = new ExitExpressionFolder(w, o), Break = new BreakStatementTranslation(w),
        AssertError = new AssertStatementTranslation(w, o),
        CaseSeq = ConcatResultsFolder.Instance, CaseEmpty = EmptyResultFunction4.Instance, CaseBranch = new CaseFolder(w, o),
        CaseElseEmpty = EmptyResultFallback.Instance, CaseElse = new CaseElseFolder(w, o),
        IdentifierReference = new IdentifierReferenceTranslation(w, o, identifierIndex), ExpressionSeq = new ExpressionListConcatenation(),
        In = new InExpressionWriter(w, o), Parenthesized = new ExpressionResultSelector(), Invocation = new InvocationTranslation(w, o, identifierIndex),
        Named = new NamedExpressionTranslation(w), StringLiteral = new StringLiteralTranslation(w), StringConstant = new StringConstantTranslation(w),
        QuotedLiteral = new QuotedLiteralWriter(w), Literal = new StringLiteralWriter(w), Name = new NameWriter(w),
        Integer = new IntegerLiteralTranslation(w), True = new BooleanLiteralWriter(w), False = new FalseLiteralTranslation(w),
        Unary = new UnaryOperationTranslation(w, o), Binary = new BinaryOperationTranslation(w, o), Conditional = new ConditionalTranslation(w, o),
        ArrayLookup = new ArrayLookupTranslation(w, o), ExpressionEmpty = new EmptyStepsTranslation(),
        Annotation = new AnnotationNodeWriter(w, o), AnnotationsCons = AnnotationListMerger.Instance, AnnotationsNil = EmptyStepResult3.Instance,
        Type = new TypeDefinitionNodeBuilder(currentObject, w, context, o), OptionType = IdentifierOptionCollector.Instance,
        OptionValuesCons = IdentifierListMerger.Instance, OptionValuesNil = EmptyResultFunction5.Instance, OptionValue = EmptyOptionValue.Instance,
        ArrayType = TypeListPassthrough.Instance, DictionaryType = new DictionaryNodeWriter(w, o), ListType = new ListNodeWriter(w, o),
        Variable = new VariableDeclarationBuilder(w, o, declarationIndex, identifierIndex), VariableSeq = ResultMerger.Instance,
        VariableEmpty = EmptyResultFunction.Instance, VariableSection = VariableResultSelector.Instance,
        VariableSectionsCons = VariableDeclarationsMerger.Instance, VariableSectionsNil = EmptyStepResult.Instance,
        ParameterSeq = ParameterResultMerger.Instance, ParameterEmpty = EmptyStepResult.Instance,
        Parameter = new ParameterDeclarationWriter(w, o, declarationIndex, identifierIndex),
        ReturnType = new OptionalIdentifierHandler(w, o, declarationIndex, identifierIndex), Body = OptionalVariableResultAppender.Instance,
        ProcedureSeq = Concatenation<ProcedureDeclaration>.Instance, ProcedureEmpty = EmptyStepListFolder.Instance,
        Procedure = new ProcedureDeclarationFactory(w, o, declarationIndex, identifierIndex),
        EventSeq = Concatenation<EventDeclaration>.Instance, EventEmpty = EmptyStepListFolder.Instance,
        Event = new EventDeclarationWriter(w, o, declarationIndex, identifierIndex),
    };
}
