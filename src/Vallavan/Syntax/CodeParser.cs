/*
 * Turns a stream of AL tokens into syntax-tree nodes by recursive descent. Every method reads and
 * advances one shared TokenCursor, and stops on the first token that belongs to its caller, so
 * callers check or expect the closing token themselves. Declarations go from annotations through
 * parameters, return type and body. Bodies go through blocks and statements, and statements go
 * down the expression chain: conditional, binary levels, unary, postfix, call or name, primary.
 * Each node gets its span from Span once its last token is consumed. Lists become right-nested Seq
 * or Sequence nodes, and syntax errors are thrown through c.Error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using T = Vallavan.Syntax.Parser.token;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Body = System.Tuple<Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

namespace Vallavan.Syntax
{
    /// <summary>
    /// The recursive-descent parser for AL code: var sections, annotations, procedure, trigger and
    /// event declarations, statements and expressions (precedence climbing). Each node's positions
    /// hold one span, from its first token to its last.
    /// </summary>
    public static class CodeParser
    {
        // Keywords that never stand for a name in code; any other keyword (Page, Report, Value, …) does.
        private static readonly HashSet<int> Reserved = new[]
        {
            T.T_BEGIN, T.T_END, T.T_IF, T.T_THEN, T.T_ELSE, T.T_CASE, T.T_OF, T.T_WHILE, T.T_DO, T.T_REPEAT,
            T.T_UNTIL, T.T_FOR, T.T_TO, T.T_DOWNTO, T.T_FOREACH, T.T_IN, T.T_WITH, T.T_EXIT, T.T_BREAK,
            T.T_ASSERTERROR, T.T_VAR, T.T_PROCEDURE, T.T_TRIGGER, T.T_EVENT, T.T_LOCAL, T.T_INTERNAL, T.T_PROTECTED,
            T.T_NOT, T.T_AND, T.T_OR, T.T_XOR, T.T_DIV, T.T_MOD, T.T_TRUE, T.T_FALSE, T.T_EOF,
        }.Select(t => t.Tag).ToHashSet();

        // The keyword tokens carry no text: a keyword used as a name is named after its token (T_PAGE: Page).
        private static readonly Dictionary<int, string> KeywordNames = typeof(T)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.GetValue(null) is T t && t.Tag >= 65 && t.Tag <= 205)
            .ToDictionary(f => ((T)f.GetValue(null)).Tag, f => f.Name[2] + f.Name[3..].ToLowerInvariant());

        /// <summary>
        /// Call this after the node's tokens are consumed. The span runs from first's start to the
        /// stop of the last consumed token, and keeps first's line and column. Example: first spans
        /// 10..14 and the last consumed token stops at 30, which gives 10..30.
        /// </summary>
        private static Ps Span(TokenCursor c, Position first)
        {
            // With no token consumed yet there is no previous token to read, so the node ends
            // where it starts.
            var last = c.Index > 0 ? c.At(-1).Position : first;
            // Math.Max covers the case where nothing was consumed since first: c.At(-1) then ends
            // before first, and the span must not stop before its start.
            return ImmutableArray.Create(new Position(first.StartIndex, Math.Max(first.StopIndex, last.StopIndex), first.Line, first.Column));
        }

        /// <summary>
        /// F# options: Some wraps a value, and null is used everywhere in this class for None.
        /// </summary>
        private static FSharpOption<A> Some<A>(A a) => FSharpOption<A>.Some(a);

        /// <summary>
        /// Looks ahead by offset without consuming. &amp;&amp; binds tighter than ||, so a keyword
        /// counts as a name only when it has an entry in KeywordNames and is not in Reserved.
        /// </summary>
        private static bool IsName(TokenCursor c, int offset = 0) =>
            c.At(offset).Token is T.T_ID || KeywordNames.ContainsKey(c.At(offset).Token.Tag) && !Reserved.Contains(c.At(offset).Token.Tag);

        /// <summary>A name: an identifier, quoted or not, or a keyword that is not reserved in code.</summary>
        public static Identifier ParseIdentifier(TokenCursor c)
        {
            // Throws before consuming, so the cursor still stands on the token that is not a name.
            if (!IsName(c)) throw c.Error("identifier expected");
            var t = c.Next();
            // A T_ID carries its own text. A keyword carries none, so its name comes from
            // KeywordNames.
            return new Identifier(t.Token is T.T_ID id ? id.Item : KeywordNames[t.Token.Tag], t.Position);
        }

        /// <summary>A dotted name, e.g. Microsoft.Sales.Customer.</summary>
        public static QualifiedName ParseQualifiedName(TokenCursor c)
        {
            var ids = ImmutableArray.CreateBuilder<Identifier>();
            // c.Next() inside the condition consumes the dot, but only after IsName at offset 1
            // has confirmed a name follows. A dot without a name after it is left for the caller.
            // Microsoft.Sales.Customer yields three identifiers.
            do ids.Add(ParseIdentifier(c)); while (c.Is(T.T_DOT) && IsName(c, 1) && c.Next() != null);
            return new QualifiedName(ids.ToImmutable());
        }

        /// <summary>An object named by number or by (qualified) name.</summary>
        public static Reference ParseReference(TokenCursor c) =>
            c.Token is T.T_INT ? Reference.NewIdReference(((T.T_INT)c.Next().Token).Item) : Reference.NewNameReference(ParseQualifiedName(c));

        /// <summary>
        /// Consumes only a matching token; otherwise throws with the cursor unmoved.
        /// </summary>
        private static int ParseInt(TokenCursor c) =>
            c.Token is T.T_INT ? ((T.T_INT)c.Next().Token).Item : throw c.Error("integer expected");

        /// <summary>
        /// Same pattern as ParseInt, for a string token.
        /// </summary>
        private static string ParseString(TokenCursor c) =>
            c.Token is T.T_STRING ? ((T.T_STRING)c.Next().Token).Item : throw c.Error("string expected");

        // Annotations.

        /// <summary>Zero or more attributes: [Name] or [Name(arguments)], e.g. [Scope('OnPrem')].</summary>
        public static FSharpList<Annotation> ParseAnnotations(TokenCursor c)
        {
            // Annotations are collected in source order, and an input with no '[' gives an empty
            // list.
            var list = new List<Annotation>();
            // One pass per bracket group. Several groups in a row, such as [A][B], each take their
            // own pass.
            while (c.Is(T.T_LBRACK))
            {
                // The '[' position is read to consume the token only; each annotation's span
                // starts at its name.
                var first = c.Next().Position;
                // One bracket may hold several attributes separated by commas, so [A, B(1)] gives
                // two annotations.
                do
                {
                    var start = c.Position;
                    var name = ParseIdentifier(c);
                    // Without parentheses the arguments are Empty. With them, "()" also gives
                    // Empty, one argument gives itself, and several give a Sequence.
                    Expression args = new Expression.Empty();
                    if (c.Accept(T.T_LPAR))
                    {
                        args = ParseExpressionList(c, T.T_RPAR);
                        c.Expect(T.T_RPAR, "')'");
                    }
                    // The span runs from the name to the ')' or the name itself, without the
                    // brackets.
                    list.Add(new Annotation(name, args, Span(c, start)));
                } while (c.Accept(T.T_COMMA));
                c.Expect(T.T_RBRACK, "']'");
            }
            // Converts to an immutable F# list, keeping the order.
            return ListModule.OfSeq(list);
        }

        // Variables and types.

        /// <summary>Zero or more var sections ([protected] var …) at object level.</summary>
        public static FSharpList<VariableDeclarations> ParseVarSections(TokenCursor c)
        {
            // The loop looks two tokens ahead, so a 'protected' that does not begin a var section
            // is left unconsumed for the caller.
            var list = new List<VariableDeclarations>();
            while (c.Is(T.T_VAR) || c.Is(T.T_PROTECTED) && c.Is(T.T_VAR, 1)) list.Add(ParseVarSection(c, VariableScope.Global));
            return ListModule.OfSeq(list);
        }

        /// <summary>One var section: [protected] var, then declarations up to the next keyword that is no name.</summary>
        public static VariableDeclarations ParseVarSection(TokenCursor c, VariableScope scope)
        {
            var first = c.Position;
            // 'protected' is optional. Without it the access modifier is None (null).
            var access = c.Accept(T.T_PROTECTED) ? Some(VariableAccessModifier.Protected) : null;
            c.Expect(T.T_VAR, "'var'");
            var vars = new List<VariableDeclaration>();
            // Declarations continue while the lookahead sees [annotations] name followed by ':' or
            // ','. A reserved word such as begin, procedure or trigger ends the section.
            while (AtVariable(c))
            {
                var start = c.Position;
                var annotations = ParseAnnotations(c);
                // Several names share one type: "a, b: Integer" gives two Variable nodes with the
                // same annotations, type, scope and span.
                var names = new List<Identifier> { ParseIdentifier(c) };
                while (c.Accept(T.T_COMMA)) names.Add(ParseIdentifier(c));
                c.Expect(T.T_COLON, "':'");
                var type = ParseType(c);
                c.Expect(T.T_SEMICOLON, "';'");
                // The span covers the whole declaration, from its annotations to the ';', for
                // every name in it.
                var ps = Span(c, start);
                vars.AddRange(names.Select(n => new VariableDeclaration.Variable(annotations, n, type, scope, ps)));
            }
            // Right fold: [v1, v2, v3] gives Seq(v1, Seq(v2, v3)). One variable gives itself, and
            // none gives Empty. Each side of a Seq is tagged with the section's scope.
            VariableDeclaration decl = new VariableDeclaration.Empty();
            for (var i = vars.Count - 1; i >= 0; i--)
                decl = i == vars.Count - 1 ? vars[i] : new VariableDeclaration.Seq(Tuple.Create(vars[i], scope), Tuple.Create(decl, scope));
            // The section span runs from 'protected' or 'var' to the last declaration's ';'.
            return new VariableDeclarations(access, decl, Span(c, first));
        }

        // A variable declaration starts here: [annotations] then a name followed by ':' or ','.
        private static bool AtVariable(TokenCursor c)
        {
            // Pure lookahead. k moves past leading bracket groups by counting depth, so nested
            // brackets inside an attribute's arguments are skipped whole.
            var k = 0;
            for (var depth = 0; c.Is(T.T_LBRACK, k) || depth > 0; k++)
            {
                // Stops at end of input when a '[' is never closed, so the scan cannot run past
                // the tokens.
                if (c.Is(T.T_EOF, k)) return false;
                // Trace for "[Obsolete('x')] Name: Integer": depth rises to 1 at k=0 and falls to
                // 0 at k=5 on ']'. The loop then ends with k=6 on Name.
                depth += c.Is(T.T_LBRACK, k) ? 1 : c.Is(T.T_RBRACK, k) ? -1 : 0;
            }
            // Requiring ':' or ',' after the name keeps a statement like "Name := 1" or a call
            // from being taken as a declaration.
            return IsName(c, k) && (c.Is(T.T_COLON, k + 1) || c.Is(T.T_COMMA, k + 1));
        }

        /// <summary>
        /// Keywords that begin an object type. Record maps to Table, TestPage to Page and
        /// TestRequestPage to Report.
        /// </summary>
        private static readonly Dictionary<int, ObjectType> ObjectTypes = new()
        {
            [T.T_RECORD.Tag] = ObjectType.Table, [T.T_CODEUNIT.Tag] = ObjectType.Codeunit, [T.T_PAGE.Tag] = ObjectType.Page,
            [T.T_REPORT.Tag] = ObjectType.Report, [T.T_QUERY.Tag] = ObjectType.Query, [T.T_XMLPORT.Tag] = ObjectType.XmlPort,
            [T.T_ENUM.Tag] = ObjectType.Enum, [T.T_INTERFACE.Tag] = ObjectType.Interface, [T.T_DOTNET.Tag] = ObjectType.DotNet,
            [T.T_CONTROLADDIN.Tag] = ObjectType.ControlAddIn, [T.T_TESTPAGE.Tag] = ObjectType.Page, [T.T_TESTREQUESTPAGE.Tag] = ObjectType.Report,
        };

        /// <summary>A type: Integer, Code[20], Text, Label '…', Record X temporary, Option a,b, array[n] of T, Dictionary/List of [T].</summary>
        public static TypeDefinition ParseType(TokenCursor c)
        {
            // Branches are tried in order: object types, Label, TextConst, Option, array,
            // Dictionary/List, and last any other name.
            var first = c.Position;
            // Object types take a keyword, a reference by number or name, and an optional
            // 'temporary'.
            if (ObjectTypes.TryGetValue(c.Token.Tag, out var objectType))
            {
                c.Next();
                var reference = ParseReference(c);
                var temporary = c.Accept(T.T_TEMPORARY);
                return new TypeDefinition.Object(new ObjectReference(objectType, reference), temporary, Span(c, first));
            }
            if (c.Accept(T.T_LABEL)) return ParseLabel(c, first);
            // TextConst is read as "Name = 'text'" pairs separated by commas and turned into a
            // Label without attributes; the names are discarded.
            if (c.Accept(T.T_TEXTCONST))
            {
                var text = "";
                do
                {
                    ParseIdentifier(c);
                    c.Expect(T.T_EQUAL, "'='");
                    var value = ParseString(c);
                    // Keeps the first non-empty value; the later values are only parsed.
                    if (text.Length == 0) text = value;
                } while (c.Accept(T.T_COMMA));
                return new TypeDefinition.Label(text, null, Span(c, first));
            }
            if (c.Accept(T.T_OPTION))
            {
                var values = new List<FSharpOption<Identifier>>();
                // Blank positions are allowed: "Option ,A,B" gives [None; Some A; Some B]. At
                // least one entry is always added, even when no name follows.
                do values.Add(IsName(c) ? Some(ParseIdentifier(c)) : null); while (c.Accept(T.T_COMMA));
                return new TypeDefinition.Option(ListModule.OfSeq(values), Span(c, first));
            }
            if (c.Accept(T.T_ARRAY))
            {
                c.Expect(T.T_LBRACK, "'['");
                // array[2,3] of Integer gives dims [2; 3]. The element type is parsed recursively,
                // so it can itself be any type.
                var dims = new List<int> { ParseInt(c) };
                while (c.Accept(T.T_COMMA)) dims.Add(ParseInt(c));
                c.Expect(T.T_RBRACK, "']'");
                c.Expect(T.T_OF, "'of'");
                var element = ParseType(c);
                return new TypeDefinition.Array(element, ListModule.OfSeq(dims), Span(c, first));
            }
            var name = ParseIdentifier(c);
            // Names are compared case-insensitively, so LIST and list both match.
            var generic = name.Name.ToLowerInvariant();
            // Dictionary or List becomes generic only when 'of' follows. Otherwise it falls
            // through to a Simple type.
            if ((generic == "dictionary" || generic == "list") && c.Accept(T.T_OF))
            {
                c.Expect(T.T_LBRACK, "'['");
                var key = ParseType(c);
                // c.Expect sits inside the condition, so the comma is demanded only for
                // Dictionary. For List, value stays null and a List node results.
                var value = generic == "dictionary" && c.Expect(T.T_COMMA, "','") != null ? ParseType(c) : null;
                c.Expect(T.T_RBRACK, "']'");
                return value == null ? new TypeDefinition.List(key, Span(c, first)) : new TypeDefinition.Dictionary(key, value, Span(c, first));
            }
            // The optional bracketed length, as in Code[20], is None (null) when absent.
            FSharpOption<int> length = null;
            if (c.Accept(T.T_LBRACK))
            {
                length = Some(ParseInt(c));
                c.Expect(T.T_RBRACK, "']'");
            }
            // Text gets its own node. Any other name becomes Simple, so Code[20] gives
            // Simple(Code, Some 20).
            return generic == "text" ? new TypeDefinition.Text(length, Span(c, first)) : new TypeDefinition.Simple(name, length, Span(c, first));
        }

        // Label 'text', Comment = '…', Locked = true, MaxLength = 10
        private static TypeDefinition ParseLabel(TokenCursor c, Position first)
        {
            // The label text is required, and attributes follow after commas.
            var text = ParseString(c);
            FSharpOption<string> comment = null;
            FSharpOption<bool> locked = null;
            FSharpOption<int> maxLength = null;
            // Records whether any attribute was written, so a bare label gets None and not an
            // empty attribute set.
            var any = false;
            while (c.Accept(T.T_COMMA))
            {
                any = true;
                // Attribute names are case-insensitive.
                var attribute = ParseIdentifier(c).Name.ToLowerInvariant();
                c.Expect(T.T_EQUAL, "'='");
                // Locked takes only the literals true or false; anything else throws.
                if (attribute == "locked") locked = Some(c.Accept(T.T_TRUE) ? true : c.Accept(T.T_FALSE) ? false : throw c.Error("true or false expected"));
                else if (attribute == "maxlength") maxLength = Some(ParseInt(c));
                else if (attribute == "comment") comment = Some(ParseString(c));
                else ParseString(c);
            }
            // Label 'Hi', Locked = true gives Some(LabelAttributes(None, Some true, None)).
            return new TypeDefinition.Label(text, any ? Some(new LabelAttributes(comment, locked, maxLength)) : null, Span(c, first));
        }

        // Procedures, triggers and events.

        /// <summary>(var a: T; b: U): parameters in parentheses; Empty for none.</summary>
        public static ParameterDeclaration ParseParameters(TokenCursor c)
        {
            // The span covers the parentheses as well as the parameters.
            var first = c.Position;
            c.Expect(T.T_LPAR, "'('");
            var ps = new List<ParameterDeclaration>();
            // "()" skips the loop and ends up as Empty.
            if (!c.Is(T.T_RPAR))
                do
                {
                    var start = c.Position;
                    // A leading 'var' marks a by-reference parameter; otherwise it is by value.
                    var evaluation = c.Accept(T.T_VAR) ? ParameterEvaluation.ByReference : ParameterEvaluation.ByValue;
                    var name = ParseIdentifier(c);
                    c.Expect(T.T_COLON, "':'");
                    // Parameters are separated by ';'. Each one's span runs from 'var' or its name
                    // to the end of its type.
                    ps.Add(new ParameterDeclaration.Parameter(evaluation, name, ParseType(c), Span(c, start)));
                } while (c.Accept(T.T_SEMICOLON));
            c.Expect(T.T_RPAR, "')'");
            // One span for the whole list, shared by every Seq node.
            var all = Span(c, first);
            ParameterDeclaration result = new ParameterDeclaration.Empty();
            // Same right fold as for variables. (a; b; c) gives Seq(a, Seq(b, c, all), all), and
            // one parameter gives itself.
            for (var i = ps.Count - 1; i >= 0; i--) result = i == ps.Count - 1 ? ps[i] : new ParameterDeclaration.Seq(ps[i], result, all);
            return result;
        }

        // [: T] or [Name: T] after the parameters.
        private static FSharpOption<ReturnType> ParseReturnType(TokenCursor c)
        {
            // ": T" is an unnamed return type.
            if (c.Accept(T.T_COLON)) return Some(new ReturnType(null, ParseType(c)));
            // A named return needs a name followed by ':'. Otherwise there is no return type
            // (null). 'var' and 'begin' are reserved, so a body is not mistaken for a return name.
            if (!IsName(c) || !c.Is(T.T_COLON, 1)) return null;
            var name = ParseIdentifier(c);
            // Consumes the ':' already checked at offset 1.
            c.Next();
            return Some(new ReturnType(Some(name), ParseType(c)));
        }

        // [var …] begin … end[;]; a declaration without a body (interfaces, control add-ins) ends with ';'.
        private static Body ParseBody(TokenCursor c)
        {
            var first = c.Position;
            // An optional ';' may follow the header before the var section or begin.
            c.Accept(T.T_SEMICOLON);
            // With neither var nor begin there is no body. The result is no locals, an Empty
            // statement and no positions, as in interface or add-in declarations.
            if (!c.Is(T.T_VAR) && !c.Is(T.T_BEGIN)) return Tuple.Create<FSharpOption<VariableDeclarations>, Statement, Ps>(null, new Statement.Empty(), Ps.Empty);
            // The local section is parsed with Local scope; later sections are not read here.
            var locals = c.Is(T.T_VAR) ? Some(ParseVarSection(c, VariableScope.Local)) : null;
            var block = ParseBlock(c);
            // The ';' after 'end' is optional.
            c.Accept(T.T_SEMICOLON);
            return Tuple.Create(locals, block, Span(c, first));
        }

        /// <summary>[annotations] [local|internal|protected] procedure Name(parameters)[: T] [var …] begin … end;</summary>
        public static ProcedureDeclaration ParseProcedure(TokenCursor c) => ParseProcedure(c, ParseAnnotations(c));

        /// <summary>
        /// For callers that have already consumed the annotations. The span starts at the modifier
        /// or 'procedure', so it leaves the annotations out.
        /// </summary>
        public static ProcedureDeclaration ParseProcedure(TokenCursor c, FSharpList<Annotation> annotations)
        {
            var first = c.Position;
            // At most one scope keyword is read; none means Global.
            var scope = c.Accept(T.T_LOCAL) ? ProcedureScope.Local : c.Accept(T.T_INTERNAL) ? ProcedureScope.Internal
                : c.Accept(T.T_PROTECTED) ? ProcedureScope.Protected : ProcedureScope.Global;
            c.Expect(T.T_PROCEDURE, "'procedure'");
            var name = ParseIdentifier(c);
            var parameters = ParseParameters(c);
            var returnType = ParseReturnType(c);
            var body = ParseBody(c);
            return new ProcedureDeclaration.Procedure(scope, annotations, name, parameters, returnType, body, Span(c, first));
        }

        /// <summary>[annotations] trigger Name(parameters)[: T] [var …] begin … end;</summary>
        public static Property ParseTrigger(TokenCursor c) => ParseTrigger(c, ParseAnnotations(c));

        /// <summary>
        /// Mirrors ParseProcedure without a scope keyword. The result is a trigger property whose
        /// span leaves out the annotations.
        /// </summary>
        public static Property ParseTrigger(TokenCursor c, FSharpList<Annotation> annotations)
        {
            var first = c.Position;
            c.Expect(T.T_TRIGGER, "'trigger'");
            var name = ParseIdentifier(c);
            var parameters = ParseParameters(c);
            var returnType = ParseReturnType(c);
            var body = ParseBody(c);
            return new Property.TriggerProperty(annotations, name, parameters, returnType, body, Span(c, first));
        }

        /// <summary>[annotations] event Name(parameters); (control add-ins).</summary>
        public static EventDeclaration ParseEvent(TokenCursor c) => ParseEvent(c, ParseAnnotations(c));

        /// <summary>
        /// Events have parameters but no return type or body. The trailing ';' is optional.
        /// </summary>
        public static EventDeclaration ParseEvent(TokenCursor c, FSharpList<Annotation> annotations)
        {
            var first = c.Position;
            c.Expect(T.T_EVENT, "'event'");
            var name = ParseIdentifier(c);
            var parameters = ParseParameters(c);
            c.Accept(T.T_SEMICOLON);
            return new EventDeclaration.Event(annotations, name, parameters, Span(c, first));
        }

        /// <summary>Folds a list into a right-nested Seq; none gives Empty, one gives itself.</summary>
        private static X Nest<X>(List<X> items, X empty, Func<X, X, X> seq)
        {
            // Example: [a, b, c] gives seq(a, seq(b, c)). One item gives itself and none gives
            // empty.
            var result = empty;
            // The last item is taken as is, and each earlier one wraps the result built so far.
            for (var i = items.Count - 1; i >= 0; i--) result = i == items.Count - 1 ? items[i] : seq(items[i], result);
            return result;
        }

        // Statements.

        /// <summary>begin statements end.</summary>
        public static Statement ParseBlock(TokenCursor c)
        {
            // The span starts at 'begin'. It is taken after 'end' is consumed, so it includes
            // 'end'.
            var first = c.Expect(T.T_BEGIN, "'begin'").Position;
            var body = ParseStatements(c, T.T_END);
            c.Expect(T.T_END, "'end'");
            return new Statement.Block(body, Span(c, first));
        }

        // Statements separated by ';' up to (not past) one of the given end tokens.
        private static Statement ParseStatements(TokenCursor c, params T[] ends)
        {
            // Stops before the end token without consuming it; the caller expects it.
            var first = c.Position;
            var list = new List<Statement>();
            while (true)
            {
                // Checked before each statement, so an empty section such as "begin end" gives
                // Empty.
                if (ends.Any(e => c.Is(e))) break;
                var s = ParseStatement(c);
                // Empty statements, as in ";;", are dropped, so "a := 1; ; b := 2" gives Seq(a,
                // b).
                if (s is not Statement.Empty) list.Add(s);
                // Each statement must be followed by ';' or an end token, so the last ';' is
                // optional. If ParseStatement returns Empty without consuming, for example at a
                // stray 'end' inside repeat, this check throws and the loop does not spin.
                if (!c.Accept(T.T_SEMICOLON) && !ends.Any(e => c.Is(e))) throw c.Error("';' expected");
            }
            // One span covering all statements, shared by every Seq node.
            var ps = Span(c, first);
            return Nest<Statement>(list, new Statement.Empty(), (a, b) => new Statement.Seq(a, b, ps));
        }

        /// <summary>
        /// Assignment operators, checked after a statement's leading expression.
        /// </summary>
        private static readonly Dictionary<int, AssignOperator> Assignments = new()
        {
            [T.T_ASSIGN.Tag] = AssignOperator.Assign, [T.T_PLUSEQ.Tag] = AssignOperator.AddAssign, [T.T_MINUSEQ.Tag] = AssignOperator.SubtractAssign,
            [T.T_MULTEQ.Tag] = AssignOperator.MultiplyAssign, [T.T_DIVEQ.Tag] = AssignOperator.DivideAssign,
        };

        /// <summary>One statement; Empty where none is written (before ';', else, end, until).</summary>
        public static Statement ParseStatement(TokenCursor c)
        {
            var first = c.Position;
            // Returns Empty without consuming, so ';', else, end and until stay for the caller.
            if (c.Is(T.T_SEMICOLON) || c.Is(T.T_ELSE) || c.Is(T.T_END) || c.Is(T.T_UNTIL)) return new Statement.Empty();
            if (c.Is(T.T_BEGIN)) return ParseBlock(c);
            if (c.Accept(T.T_IF))
            {
                var condition = ParseExpression(c);
                c.Expect(T.T_THEN, "'then'");
                // The inner ParseStatement takes any 'else' first, so an else binds to the nearest
                // if.
                var then = ParseStatement(c);
                // Without 'else' the node is IfThen; with it, If.
                if (!c.Accept(T.T_ELSE)) return new Statement.IfThen(condition, then, Span(c, first));
                var otherwise = ParseStatement(c);
                return new Statement.If(condition, then, otherwise, Span(c, first));
            }
            if (c.Accept(T.T_CASE))
            {
                var subject = ParseExpression(c);
                c.Expect(T.T_OF, "'of'");
                var branches = new List<Case>();
                // Branches run until 'else' or 'end'.
                while (!c.Is(T.T_ELSE) && !c.Is(T.T_END))
                {
                    var start = c.Position;
                    // Values up to ':' are parsed as a list, so "1, 2..5: x" gives Sequence(1,
                    // 2..5) as the branch values.
                    var values = ParseExpressionList(c, T.T_COLON);
                    c.Expect(T.T_COLON, "':'");
                    var s = ParseStatement(c);
                    branches.Add(new Case.Branch(values, s, Span(c, start)));
                    // A ';' is needed between branches but optional before 'else' or 'end'.
                    if (!c.Accept(T.T_SEMICOLON) && !c.Is(T.T_ELSE) && !c.Is(T.T_END)) throw c.Error("';' expected");
                }
                CaseElse caseElse = new CaseElse.Empty();
                if (c.Is(T.T_ELSE))
                {
                    // The case else part is a statement list up to 'end', not a single statement.
                    var start = c.Next().Position;
                    caseElse = new CaseElse.Else(ParseStatements(c, T.T_END), Span(c, start));
                }
                c.Expect(T.T_END, "'end'");
                var ps = Span(c, first);
                // Branches nest like statements, and every Case.Seq shares the whole case span.
                return new Statement.CaseOf(subject, Nest<Case>(branches, new Case.Empty(), (a, b) => new Case.Seq(a, b, ps)), caseElse, ps);
            }
            if (c.Accept(T.T_WHILE))
            {
                // Loop condition, then 'do' and a single statement as the body.
                var condition = ParseExpression(c);
                c.Expect(T.T_DO, "'do'");
                return new Statement.While(condition, ParseStatement(c), Span(c, first));
            }
            if (c.Accept(T.T_REPEAT))
            {
                // The repeat body is a statement list that ends at 'until'.
                var body = ParseStatements(c, T.T_UNTIL);
                c.Expect(T.T_UNTIL, "'until'");
                // The condition comes after 'until' and closes the statement.
                return new Statement.Repeat(body, ParseExpression(c), Span(c, first));
            }
            if (c.Accept(T.T_FOR))
            {
                // The loop variable is a full expression, so a field like Rec.No can be the
                // target.
                var variable = ParseExpression(c);
                c.Expect(T.T_ASSIGN, "':='");
                var from = ParseExpression(c);
                // Expect inside the condition demands 'to' whenever 'downto' is absent.
                var direction = c.Accept(T.T_DOWNTO) ? ForDirection.DownTo : c.Expect(T.T_TO, "'to' or 'downto'") != null ? ForDirection.To : default;
                var to = ParseExpression(c);
                c.Expect(T.T_DO, "'do'");
                return new Statement.For(variable, from, direction, to, ParseStatement(c), Span(c, first));
            }
            if (c.Accept(T.T_FOREACH))
            {
                // Parsing at InPrecedence + 1 stops before 'in', and also before comparisons and
                // '..'. Without it, "x in List" would become an In expression and the required
                // 'in' would be gone.
                var variable = ParseExpression(c, InPrecedence + 1);
                c.Expect(T.T_IN, "'in'");
                var collection = ParseExpression(c);
                c.Expect(T.T_DO, "'do'");
                return new Statement.ForEach(variable, collection, ParseStatement(c), Span(c, first));
            }
            if (c.Accept(T.T_WITH))
            {
                var subject = ParseExpression(c);
                c.Expect(T.T_DO, "'do'");
                return new Statement.With(subject, ParseStatement(c), Span(c, first));
            }
            if (c.Accept(T.T_EXIT))
            {
                // Both "exit" and "exit()" give a plain Exit.
                if (!c.Accept(T.T_LPAR)) return new Statement.Exit(Span(c, first));
                if (c.Accept(T.T_RPAR)) return new Statement.Exit(Span(c, first));
                var value = ParseExpression(c);
                c.Expect(T.T_RPAR, "')'");
                // "exit(x)" gives ExitWith carrying x.
                return new Statement.ExitWith(value, Span(c, first));
            }
            if (c.Accept(T.T_BREAK)) return new Statement.Break(Span(c, first));
            // asserterror wraps the single statement that follows.
            if (c.Accept(T.T_ASSERTERROR)) return new Statement.AssertError(ParseStatement(c), Span(c, first));
            // Anything else starts with an expression: an assignment target or a call standing
            // alone.
            var target = ParseExpression(c);
            // Without an assignment operator the expression is the statement, and it keeps the
            // expression's own position.
            if (!Assignments.TryGetValue(c.Token.Tag, out var op)) return new Statement.ExpressionStatement(target);
            c.Next();
            // The right side is a full expression, including ?: conditionals.
            return new Statement.Assign(target, op, ParseExpression(c), Span(c, first));
        }

        // Expressions, by precedence climbing: ?: lowest, then .., then comparisons and in, then
        // + - or xor, then * / div mod and; unary not - + bind tightest, then member access, calls
        // and indexing.

        private const int InPrecedence = 2;

        /// <summary>
        /// Levels 1 to 4; a higher level binds tighter. 'in' is handled apart at InPrecedence, the
        /// level of comparisons. Example: "a + b * c = d" gives (a + (b * c)) = d.
        /// </summary>
        private static readonly Dictionary<int, (int Precedence, BinaryOperator Operator)> Binaries = new()
        {
            [T.T_DOTDOT.Tag] = (1, BinaryOperator.Range),
            [T.T_EQUAL.Tag] = (2, BinaryOperator.Equal), [T.T_NOTEQUAL.Tag] = (2, BinaryOperator.NotEqual),
            [T.T_LT.Tag] = (2, BinaryOperator.Less), [T.T_LE.Tag] = (2, BinaryOperator.LessOrEqual),
            [T.T_GT.Tag] = (2, BinaryOperator.Greater), [T.T_GE.Tag] = (2, BinaryOperator.GreaterOrEqual),
            [T.T_PLUS.Tag] = (3, BinaryOperator.Add), [T.T_MINUS.Tag] = (3, BinaryOperator.Subtract),
            [T.T_OR.Tag] = (3, BinaryOperator.Or), [T.T_XOR.Tag] = (3, BinaryOperator.Xor),
            [T.T_MULT.Tag] = (4, BinaryOperator.Multiply), [T.T_FSLASH.Tag] = (4, BinaryOperator.Divide),
            [T.T_DIV.Tag] = (4, BinaryOperator.IntegerDivide), [T.T_MOD.Tag] = (4, BinaryOperator.Modulo),
            [T.T_AND.Tag] = (4, BinaryOperator.And),
        };

        /// <summary>An expression, including the conditional a ? b : c.</summary>
        public static Expression ParseExpression(TokenCursor c)
        {
            // The conditional sits above every binary level, so its condition is parsed from level
            // 1.
            var first = c.Position;
            var condition = ParseExpression(c, 1);
            if (!c.Accept(T.T_QUESTIONMARK)) return condition;
            // The then-branch is a full expression, so conditionals may nest inside it.
            var then = ParseExpression(c);
            c.Expect(T.T_COLON, "':'");
            // The else-branch re-enters ParseExpression, so "a ? b : c ? d : e" groups as a ? b :
            // (c ? d : e).
            return new Expression.Conditional(condition, then, ParseExpression(c), Span(c, first));
        }

        /// <summary>
        /// Precedence climbing. An operator is taken only at or above minPrecedence, and its right
        /// operand is parsed one level higher, so equal levels associate to the left.
        /// </summary>
        private static Expression ParseExpression(TokenCursor c, int minPrecedence)
        {
            var first = c.Position;
            // The left operand is a unary expression, so prefix operators bind tighter than any
            // binary one.
            var left = ParseUnary(c);
            while (true)
            {
                if (c.Is(T.T_IN) && InPrecedence >= minPrecedence)
                {
                    c.Next();
                    // The right side of 'in' is parsed at level 3, so "x in [1, 2] = y" groups as
                    // (x in [1, 2]) = y.
                    left = new Expression.In(left, ParseExpression(c, InPrecedence + 1), Span(c, first));
                }
                else if (Binaries.TryGetValue(c.Token.Tag, out var op) && op.Precedence >= minPrecedence)
                {
                    c.Next();
                    // Trace for "a - b - c": the right side at level 4 stops at the second '-',
                    // giving a - b; the loop then adds c, giving (a - b) - c.
                    var right = ParseExpression(c, op.Precedence + 1);
                    // Each node's span starts at the leftmost operand of the chain.
                    left = new Expression.Binary(left, op.Operator, right, Span(c, first));
                }
                else return left;
            }
        }

        private static Expression ParseUnary(TokenCursor c)
        {
            var first = c.Position;
            // Tokens that begin a prefix operator: not, - or +.
            UnaryOperator? op = c.Is(T.T_NOT) ? UnaryOperator.Not : c.Is(T.T_MINUS) ? UnaryOperator.Negate : c.Is(T.T_PLUS) ? UnaryOperator.Plus : null;
            // With no prefix operator the operand comes straight from the postfix level.
            if (op == null) return ParsePostfix(c);
            c.Next();
            // Recurses, so "not not x" and "- -x" nest. "-a * b" groups as (-a) * b, and "not a =
            // b" as (not a) = b.
            return new Expression.Unary(op.Value, ParseUnary(c), Span(c, first));
        }

        // A primary followed by .member, .member(args), ::value, [index] and (args) on a name.
        private static Expression ParsePostfix(TokenCursor c)
        {
            // Postfix steps loop so they chain left to right.
            var first = c.Position;
            // The loop starts from a call, a name or a literal.
            var e = ParseCallOrPrimary(c);
            while (true)
            {
                if (c.Is(T.T_DOT) || c.Is(T.T_COLONCOLON))
                {
                    // '.' gives Member (Rec.Field) and '::' gives Scope (Enum::Value).
                    var op = c.Next().Token == T.T_DOT ? BinaryOperator.Member : BinaryOperator.Scope;
                    // After '.' or '::' only a name may follow.
                    if (!IsName(c)) throw c.Error("member name expected");
                    // The member can itself be a call, as in Rec.Get(1). Chains nest to the left:
                    // a.b.c gives Binary(Binary(a, Member, b), Member, c).
                    e = new Expression.Binary(e, op, ParseCallOrPrimary(c), Span(c, first));
                }
                else if (c.Accept(T.T_LBRACK))
                {
                    // a[1, 2] gives an ArrayLookup whose index is Sequence(1, 2).
                    var index = ParseExpressionList(c, T.T_RBRACK);
                    c.Expect(T.T_RBRACK, "']'");
                    e = new Expression.ArrayLookup(e, index, Span(c, first));
                }
                else return e;
            }
        }

        /// <summary>
        /// An argument list is read only directly after a name.
        /// </summary>
        private static Expression ParseCallOrPrimary(TokenCursor c)
        {
            var first = c.Position;
            // A token that is not a name goes to the literal and bracket forms.
            if (!IsName(c)) return ParsePrimary(c);
            var name = ParseIdentifier(c);
            // A name without '(' is a plain reference; no argument list is parsed.
            if (!c.Accept(T.T_LPAR)) return new Expression.IdentifierReference(name);
            // "f()" gives Empty arguments, and several give a Sequence.
            var args = ParseExpressionList(c, T.T_RPAR);
            c.Expect(T.T_RPAR, "')'");
            // The invocation span covers the name through ')'.
            return new Expression.Invocation(name, args, Span(c, first));
        }

        private static Expression ParsePrimary(TokenCursor c)
        {
            var first = c.Position;
            // The index is saved so the cursor can be put back before an error is thrown.
            var index = c.Index;
            var t = c.Next().Token;
            switch (t)
            {
                // Integer tokens get their own node carrying the value.
                case T.T_INT i: return new Expression.Integer(i.Item, Span(c, first));
                // Big integers and reals become literal text in the invariant culture, so the
                // decimal point is always '.'.
                case T.T_BIGINT b: return new Expression.Literal(b.Item.ToString(System.Globalization.CultureInfo.InvariantCulture), Span(c, first));
                case T.T_REAL r: return new Expression.Literal(r.Item.ToString(System.Globalization.CultureInfo.InvariantCulture), Span(c, first));
                // Date, time and datetime tokens pass their text through unchanged.
                case T.T_DATE d: return new Expression.Literal(d.Item, Span(c, first));
                case T.T_TIME d: return new Expression.Literal(d.Item, Span(c, first));
                case T.T_DATETIME d: return new Expression.Literal(d.Item, Span(c, first));
                case T.T_STRING s: return new Expression.StringLiteral(s.Item, Span(c, first));
            }
            // true and false are matched by comparing the consumed token.
            if (t == T.T_TRUE) return new Expression.True(Span(c, first));
            if (t == T.T_FALSE) return new Expression.False(Span(c, first));
            // Parentheses are kept as a node and may hold a full conditional.
            if (t == T.T_LPAR)
            {
                var inner = ParseExpression(c);
                c.Expect(T.T_RPAR, "')'");
                return new Expression.Parenthesized(inner, Span(c, first));
            }
            // A '[' here is a list literal. The list itself is returned with no wrapper, so [1, 2]
            // gives Sequence(1, 2) and [] gives Empty.
            if (t == T.T_LBRACK)
            {
                var elements = ParseExpressionList(c, T.T_RBRACK);
                c.Expect(T.T_RBRACK, "']'");
                return elements;
            }
            // Rewinds, so the cursor stands on the token that could not start an expression when
            // the error is raised.
            c.Index = index;
            throw c.Error("expression expected");
        }

        /// <summary>Comma-separated expressions up to (not past) the end token: Empty, one, or a right-nested Sequence.</summary>
        public static Expression ParseExpressionList(TokenCursor c, T end)
        {
            // Elements are full expressions separated by commas.
            var first = c.Position;
            var list = new List<Expression>();
            // At the end token right away the list is Empty, as in "f()".
            if (!c.Is(end))
                do list.Add(ParseExpression(c)); while (c.Accept(T.T_COMMA));
            // One span shared by every Sequence node.
            var ps = Span(c, first);
            // Right fold: (a, b, c) gives Sequence(a, Sequence(b, c)), and one element gives
            // itself.
            return Nest<Expression>(list, new Expression.Empty(), (a, b) => new Expression.Sequence(a, b, ps));
        }
    }
}
