/*
 * Folds a syntax tree bottom-up into values of a caller-chosen type R. Each Fold overload pushes
 * its node onto the Steps path, folds the node's children first on that longer path, and then
 * calls the handler field for the node's case. The handler receives the path, each child as a
 * Folded pair of source node and result, any leaf values and the positions. The handlers are
 * public closure fields that the caller fills in. SyntaxTranslation reads a path from the
 * innermost node outward to find the property or table field that encloses the node being folded.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Steps = Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Body = System.Tuple<Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

/// <summary>The path of the fold: the syntax parts from the one being folded (head) out to the root.</summary>
public static class SyntaxTranslation
{
    /// <summary>
    /// Holds any node boxed as object, so nodes of every syntax kind fit in one list.
    /// </summary>
    public sealed record Step(object Node);

    /// <summary>The name of the nearest property around the part being folded.</summary>
    public static Identifier findProperty(Steps steps)
    {
        // The head is the innermost node, so the nearest enclosing property wins; Seq, Empty and
        // Block nodes are passed over, and InvalidOperationException is thrown when no property
        // remains.
        foreach (var s in steps)
            if (s.Node is Property p && p is not (Property.Seq or Property.Empty or Property.Block)) return Extensions.PropertyKey(p);
        throw new InvalidOperationException("not inside a property");
    }

    /// <summary>The name of the table field around the part being folded, if any.</summary>
    public static FSharpValueOption<Identifier> tryFindTableField(Steps steps)
    {
        // The nearest Field._Field from the head; its identifier is taken from Item.Item1.Item3.
        // ValueNone when none encloses the node.
        foreach (var s in steps)
            if (s.Node is Field._Field f) return FSharpValueOption<Identifier>.NewValueSome(f.Item.Item1.Item3);
        return FSharpValueOption<Identifier>.ValueNone;
    }
}

namespace Vallavan.Folder
{
    /// <summary>A syntax part and what the fold made of it.</summary>
    public sealed record Folded<TSource, TResult>(TSource Source, TResult Result);

    /// <summary>
    /// The bottom-up fold over AL code (statements, expressions, declarations, types, procedures and
    /// events): one handler per case, called with the path, the folded children, the leaves and the
    /// positions. A list folds as cons/nil, an absent option as Nothing.
    /// </summary>
    public sealed class CodeFold<R>
    {
        /// <summary>
        /// Called for an absent return type (a null, that is None, option).
        /// </summary>
        public FSharpFunc<Steps, R> Nothing;
        // Statements.
        public OptimizedClosures.FSharpFunc<Steps, Folded<Statement, R>, Folded<Statement, R>, Ps, R> StatementSeq;
        /// <summary>
        /// The handlers for childless cases receive only the path.
        /// </summary>
        public FSharpFunc<Steps, R> StatementEmpty;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Statement, R>, Ps, R> Block;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, AssignOperator, Folded<Expression, R>, Ps, R> Assign;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, R> ExpressionStatement;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Statement, R>, Folded<Statement, R>, Ps, R> If;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Statement, R>, Ps, R> IfThen;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Case, R>, Folded<CaseElse, R>, Ps, R> CaseOf;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Statement, R>, Ps, R> While;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Statement, R>, Folded<Expression, R>, Ps, R> Repeat;
        /// <summary>
        /// Too many parameters for one optimized closure, so Invoke takes the first five arguments
        /// and returns a curried function; Fold then passes the body and the positions through
        /// Apply.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Expression, R>, ForDirection, Folded<Expression, R>, FSharpFunc<Folded<Statement, R>, FSharpFunc<Ps, R>>> For;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Expression, R>, Folded<Statement, R>, Ps, R> ForEach;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Statement, R>, Ps, R> With;
        public OptimizedClosures.FSharpFunc<Steps, Ps, R> Exit;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Ps, R> ExitWith;
        public OptimizedClosures.FSharpFunc<Steps, Ps, R> Break;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Statement, R>, Ps, R> AssertError;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Case, R>, Folded<Case, R>, Ps, R> CaseSeq;
        public FSharpFunc<Steps, R> CaseEmpty;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Statement, R>, Ps, R> CaseBranch;
        public FSharpFunc<Steps, R> CaseElseEmpty;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Statement, R>, Ps, R> CaseElse;
        // Expressions.
        public OptimizedClosures.FSharpFunc<Steps, Identifier, R> IdentifierReference;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Expression, R>, Ps, R> ExpressionSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Expression, R>, Ps, R> In;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Ps, R> Parenthesized;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Expression, R>, Ps, R> Invocation;
        /// <summary>
        /// One closure type serves every string leaf; each field is a separate handler.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, string, Ps, R> Named, StringLiteral, StringConstant, QuotedLiteral, Literal, Name;
        public OptimizedClosures.FSharpFunc<Steps, int, Ps, R> Integer;
        public OptimizedClosures.FSharpFunc<Steps, Ps, R> True, False;
        public OptimizedClosures.FSharpFunc<Steps, UnaryOperator, Folded<Expression, R>, Ps, R> Unary;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, BinaryOperator, Folded<Expression, R>, Ps, R> Binary;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Expression, R>, Folded<Expression, R>, Ps, R> Conditional;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, Folded<Expression, R>, Ps, R> ArrayLookup;
        public FSharpFunc<Steps, R> ExpressionEmpty;
        // Attributes and types.
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Expression, R>, Ps, R> Annotation;
        /// <summary>
        /// Lists fold as cons/nil: the cons handler gets the folded head and the folded tail.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Annotation, R>, Folded<FSharpList<Annotation>, R>, R> AnnotationsCons;
        public FSharpFunc<Steps, R> AnnotationsNil;
        public OptimizedClosures.FSharpFunc<Steps, TypeDefinition, R> Type;
        /// <summary>
        /// Type handlers also receive the unfolded TypeDefinition alongside its folded parts.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, TypeDefinition, Folded<FSharpList<FSharpOption<Identifier>>, R>, Ps, R> OptionType;
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpOption<Identifier>, R>, Folded<FSharpList<FSharpOption<Identifier>>, R>, R> OptionValuesCons;
        public FSharpFunc<Steps, R> OptionValuesNil;
        public OptimizedClosures.FSharpFunc<Steps, OptionValue, R> OptionValue;
        public OptimizedClosures.FSharpFunc<Steps, TypeDefinition, FSharpList<int>, Folded<TypeDefinition, R>, Ps, R> ArrayType;
        public OptimizedClosures.FSharpFunc<Steps, TypeDefinition, Folded<TypeDefinition, R>, Folded<TypeDefinition, R>, Ps, R> DictionaryType;
        public OptimizedClosures.FSharpFunc<Steps, TypeDefinition, Folded<TypeDefinition, R>, Ps, R> ListType;
        // Declarations.
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<Annotation>, R>, Identifier, Folded<TypeDefinition, R>, VariableScope, FSharpFunc<Ps, R>> Variable;
        /// <summary>
        /// The handler for Variable has five arguments and returns a function of the positions,
        /// which Fold then calls.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Tuple<VariableDeclaration, VariableScope>, R>, Folded<Tuple<VariableDeclaration, VariableScope>, R>, R> VariableSeq;
        public FSharpFunc<Steps, R> VariableEmpty;
        public OptimizedClosures.FSharpFunc<Steps, FSharpOption<VariableAccessModifier>, Folded<VariableDeclaration, R>, Ps, R> VariableSection;
        public OptimizedClosures.FSharpFunc<Steps, Folded<VariableDeclarations, R>, Folded<FSharpList<VariableDeclarations>, R>, R> VariableSectionsCons;
        public FSharpFunc<Steps, R> VariableSectionsNil;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ParameterDeclaration, R>, Folded<ParameterDeclaration, R>, Ps, R> ParameterSeq;
        public FSharpFunc<Steps, R> ParameterEmpty;
        public OptimizedClosures.FSharpFunc<Steps, ParameterEvaluation, Identifier, Folded<TypeDefinition, R>, Ps, R> Parameter;
        public OptimizedClosures.FSharpFunc<Steps, FSharpOption<Identifier>, Folded<TypeDefinition, R>, R> ReturnType;
        /// <summary>
        /// The variable section is Some(folded) when present and null (None) otherwise.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, FSharpOption<Folded<VariableDeclarations, R>>, Folded<Statement, R>, Ps, R> Body;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ProcedureDeclaration, R>, Folded<ProcedureDeclaration, R>, R> ProcedureSeq;
        public FSharpFunc<Steps, R> ProcedureEmpty;
        /// <summary>
        /// Eight arguments: after the first five, the folded return type, the folded body and the
        /// positions follow as curried calls through Apply.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, ProcedureScope, Folded<FSharpList<Annotation>, R>, Identifier, Folded<ParameterDeclaration, R>, FSharpFunc<Folded<FSharpOption<ReturnType>, R>, FSharpFunc<Folded<Body, R>, FSharpFunc<Ps, R>>>> Procedure;
        public OptimizedClosures.FSharpFunc<Steps, Folded<EventDeclaration, R>, Folded<EventDeclaration, R>, R> EventSeq;
        public FSharpFunc<Steps, R> EventEmpty;
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<Annotation>, R>, Identifier, Folded<ParameterDeclaration, R>, Ps, R> Event;

        /// <summary>
        /// Consing onto an immutable F# list lets sibling children share the parent's path without
        /// copying it.
        /// </summary>
        private static Steps Push(Steps path, object node) => FSharpList<SyntaxTranslation.Step>.Cons(new SyntaxTranslation.Step(node), path);

        /// <summary>
        /// InvokeFast passes both arguments in one call when the closure supports it, and one at a
        /// time otherwise.
        /// </summary>
        private static R Apply<A, B>(FSharpFunc<A, FSharpFunc<B, R>> f, A a, B b) => FSharpFunc<A, B>.InvokeFast(f, a, b);

        private static R Apply<A, B, C>(FSharpFunc<A, FSharpFunc<B, FSharpFunc<C, R>>> f, A a, B b, C c) => FSharpFunc<A, B>.InvokeFast(f, a, b, c);

        /// <summary>
        /// Handlers with side effects see children folded in argument order, left to right; for If,
        /// that is the condition, then the then-branch, then the else-branch, all before If itself
        /// runs.
        /// </summary>
        public Folded<Statement, R> Fold(Steps path, Statement s)
        {
            // p starts with s itself, so s's handler sees s at the head, and each child's path
            // starts with the child, followed by s.
            var p = Push(path, s);
            // A case not listed here throws ArgumentOutOfRangeException, so a new statement kind
            // must be added to this switch.
            return new(s, s switch
            {
                Statement.Seq x => StatementSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Statement.Empty => StatementEmpty.Invoke(p),
                Statement.Block x => Block.Invoke(p, Fold(p, x.Item1), x.Item2),
                Statement.Assign x => Assign.Invoke(p, Fold(p, x.Item1), x.Item2, Fold(p, x.Item3), x.Item4),
                Statement.ExpressionStatement x => ExpressionStatement.Invoke(p, Fold(p, x.Item)),
                Statement.If x => If.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), Fold(p, x.Item3), x.Item4),
                Statement.IfThen x => IfThen.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Statement.CaseOf x => CaseOf.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), Fold(p, x.Item3), x.Item4),
                Statement.While x => While.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Statement.Repeat x => Repeat.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Statement.For x => Apply(For.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3, Fold(p, x.Item4)), Fold(p, x.Item5), x.Item6),
                Statement.ForEach x => ForEach.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), Fold(p, x.Item3), x.Item4),
                Statement.With x => With.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Statement.Exit x => Exit.Invoke(p, x.Item),
                Statement.ExitWith x => ExitWith.Invoke(p, Fold(p, x.Item1), x.Item2),
                Statement.Break x => Break.Invoke(p, x.Item),
                Statement.AssertError x => AssertError.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => throw new ArgumentOutOfRangeException(nameof(s)),
            });
        }

        public Folded<Case, R> Fold(Steps path, Case c)
        {
            var p = Push(path, c);
            // Case lists are Seq pairs ending in Empty, and each Branch folds its match expression
            // and then its statement.
            return new(c, c switch
            {
                Case.Seq x => CaseSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Case.Empty => CaseEmpty.Invoke(p),
                Case.Branch x => CaseBranch.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                _ => throw new ArgumentOutOfRangeException(nameof(c)),
            });
        }

        public Folded<CaseElse, R> Fold(Steps path, CaseElse c)
        {
            var p = Push(path, c);
            // Anything other than Else goes to CaseElseEmpty.
            return new(c, c is CaseElse.Else x ? CaseElse.Invoke(p, Fold(p, x.Item1), x.Item2) : CaseElseEmpty.Invoke(p));
        }

        public Folded<Expression, R> Fold(Steps path, Expression e)
        {
            var p = Push(path, e);
            // Leaves such as identifiers, literals, integers and booleans pass raw values and have
            // no folded children.
            return new(e, e switch
            {
                Expression.IdentifierReference x => IdentifierReference.Invoke(p, x.Item),
                Expression.Sequence x => ExpressionSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Expression.In x => In.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Expression.Parenthesized x => Parenthesized.Invoke(p, Fold(p, x.Item1), x.Item2),
                Expression.Invocation x => Invocation.Invoke(p, x.Item1, Fold(p, x.Item2), x.Item3),
                Expression.Named x => Named.Invoke(p, x.Item1, x.Item2),
                Expression.StringLiteral x => StringLiteral.Invoke(p, x.Item1, x.Item2),
                Expression.StringConstant x => StringConstant.Invoke(p, x.Item1, x.Item2),
                Expression.QuotedLiteral x => QuotedLiteral.Invoke(p, x.Item1, x.Item2),
                Expression.Literal x => Literal.Invoke(p, x.Item1, x.Item2),
                Expression.Name x => Name.Invoke(p, x.Item1, x.Item2),
                Expression.Integer x => Integer.Invoke(p, x.Item1, x.Item2),
                Expression.True x => True.Invoke(p, x.Item),
                Expression.False x => False.Invoke(p, x.Item),
                Expression.Unary x => Unary.Invoke(p, x.Item1, Fold(p, x.Item2), x.Item3),
                Expression.Binary x => Binary.Invoke(p, Fold(p, x.Item1), x.Item2, Fold(p, x.Item3), x.Item4),
                Expression.Conditional x => Conditional.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), Fold(p, x.Item3), x.Item4),
                Expression.ArrayLookup x => ArrayLookup.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Expression.Empty => ExpressionEmpty.Invoke(p),
                _ => throw new ArgumentOutOfRangeException(nameof(e)),
            });
        }

        /// <summary>
        /// Each tail is folded as its own list node, so the path nests. For [a; b] under parent P,
        /// a's handler sees a, [a; b], P; b's sees b, [b], [a; b], P; and nil sees [], [b], [a; b],
        /// P. The arguments of an annotation are folded under the annotation's own step.
        /// </summary>
        public Folded<FSharpList<Annotation>, R> Fold(Steps path, FSharpList<Annotation> l)
        {
            var p = Push(path, l);
            if (l.IsEmpty) return new(l, AnnotationsNil.Invoke(p));
            var a = l.Head;
            var ap = Push(p, a);
            return new(l, AnnotationsCons.Invoke(p, new(a, Annotation.Invoke(ap, a.Name, Fold(ap, a.Arguments), a.Positions)), Fold(p, l.Tail)));
        }

        public Folded<TypeDefinition, R> Fold(Steps path, TypeDefinition t)
        {
            var p = Push(path, t);
            // Any type other than Option, Array, Dictionary and List goes to Type, with no
            // children folded; Array passes its dimension list raw and folds only its element
            // type.
            return new(t, t switch
            {
                TypeDefinition.Option x => OptionType.Invoke(p, t, Fold(p, x.Item1), x.Item2),
                TypeDefinition.Array x => ArrayType.Invoke(p, t, x.Item2, Fold(p, x.Item1), x.Item3),
                TypeDefinition.Dictionary x => DictionaryType.Invoke(p, t, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                TypeDefinition.List x => ListType.Invoke(p, t, Fold(p, x.Item1), x.Item2),
                _ => Type.Invoke(p, t),
            });
        }

        public Folded<FSharpList<FSharpOption<Identifier>>, R> Fold(Steps path, FSharpList<FSharpOption<Identifier>> l)
        {
            var p = Push(path, l);
            if (l.IsEmpty) return new(l, OptionValuesNil.Invoke(p));
            // Each raw option value is wrapped in an OptionValue, which is pushed and handed to
            // its handler, while the Folded source stays the raw option.
            var v = new OptionValue(l.Head);
            return new(l, OptionValuesCons.Invoke(p, new(l.Head, OptionValue.Invoke(Push(p, v), v)), Fold(p, l.Tail)));
        }

        /// <summary>
        /// Seq items are (declaration, scope) pairs: only the declaration is folded, and the pair
        /// becomes the Folded source. Variable takes five arguments and then its positions in a
        /// second call; any other case goes to VariableEmpty.
        /// </summary>
        public Folded<VariableDeclaration, R> Fold(Steps path, VariableDeclaration d)
        {
            var p = Push(path, d);
            return new(d, d switch
            {
                VariableDeclaration.Seq x => VariableSeq.Invoke(p, new(x.Item1, Fold(p, x.Item1.Item1).Result), new(x.Item2, Fold(p, x.Item2.Item1).Result)),
                VariableDeclaration.Variable x => Variable.Invoke(p, Fold(p, x.Item1), x.Item2, Fold(p, x.Item3), x.Item4).Invoke(x.Item5),
                _ => VariableEmpty.Invoke(p),
            });
        }

        public Folded<VariableDeclarations, R> Fold(Steps path, VariableDeclarations d)
        {
            var p = Push(path, d);
            // Every section, with or without an access modifier, goes to the single
            // VariableSection handler.
            return new(d, VariableSection.Invoke(p, d.AccessModifier, Fold(p, d.Declaration), d.Positions));
        }

        public Folded<FSharpList<VariableDeclarations>, R> Fold(Steps path, FSharpList<VariableDeclarations> l)
        {
            var p = Push(path, l);
            // Cons/nil again, with each tail pushed as its own list step.
            return new(l, l.IsEmpty ? VariableSectionsNil.Invoke(p) : VariableSectionsCons.Invoke(p, Fold(p, l.Head), Fold(p, l.Tail)));
        }

        public Folded<ParameterDeclaration, R> Fold(Steps path, ParameterDeclaration d)
        {
            var p = Push(path, d);
            // Any case that is neither Seq nor Parameter goes to ParameterEmpty.
            return new(d, d switch
            {
                ParameterDeclaration.Seq x => ParameterSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                ParameterDeclaration.Parameter x => Parameter.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                _ => ParameterEmpty.Invoke(p),
            });
        }

        public Folded<FSharpOption<ReturnType>, R> Fold(Steps path, FSharpOption<ReturnType> r)
        {
            var p = Push(path, r);
            // A null option is None and goes to Nothing; otherwise only the declared type is
            // folded, and the name passes through raw.
            return new(r, r == null ? Nothing.Invoke(p) : ReturnType.Invoke(p, r.Value.Name, Fold(p, r.Value.Type)));
        }

        public Folded<Body, R> Fold(Steps path, Body b)
        {
            var p = Push(path, b);
            // The variable section is folded only when present, and it is folded before the
            // statement.
            var variables = b.Item1 == null ? null : FSharpOption<Folded<VariableDeclarations, R>>.Some(Fold(p, b.Item1.Value));
            return new(b, Body.Invoke(p, variables, Fold(p, b.Item2), b.Item3));
        }

        public Folded<ProcedureDeclaration, R> Fold(Steps path, ProcedureDeclaration d)
        {
            var p = Push(path, d);
            return new(d, d switch
            {
                ProcedureDeclaration.Seq x => ProcedureSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                ProcedureDeclaration.Procedure x => Apply(Procedure.Invoke(p, x.Item1, Fold(p, x.Item2), x.Item3, Fold(p, x.Item4)), Fold(p, x.Item5), Fold(p, x.Item6), x.Item7),
                _ => ProcedureEmpty.Invoke(p),
            });
        }

        public Folded<EventDeclaration, R> Fold(Steps path, EventDeclaration d)
        {
            var p = Push(path, d);
            // Events mirror procedures, with no body: annotations, name, parameters and positions;
            // any other case goes to EventEmpty.
            return new(d, d switch
            {
                EventDeclaration.Seq x => EventSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                EventDeclaration.Event x => Event.Invoke(p, Fold(p, x.Item1), x.Item2, Fold(p, x.Item3), x.Item4),
                _ => EventEmpty.Invoke(p),
            });
        }
    }
}
