/*
 * Checks the AL code parser by printing each parsed tree as compact text and comparing it with an
 * expected string, and checks the default compilation-unit parser's object spans and error
 * messages. Cursor feeds lexer tokens to the CodeParser entry points. Show walks any result by
 * reflection and leaves out every Position, so the expected strings do not depend on layout.
 * ParseFile wraps source text in a SourceFileInfo and runs the default parser, whose result
 * carries either the found objects or an AlParseException.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Reflection;
using System.Runtime.CompilerServices;
using Vallavan.ALParser.Common;
using Vallavan.FileSystem;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Xunit;

namespace Vallavan.Tests;

public class AlParserCodeTests
{
    /// <summary>
    /// The cursor's end position comes from Lexer.EndOf on the same text; both lexer context
    /// arguments are passed as null.
    /// </summary>
    private static TokenCursor Cursor(string text) => new(Lexer.Tokenize(text, null, null), Lexer.EndOf(text));

    /// <summary>A tree as text without its positions: Case(field, …); a name reference is its name.</summary>
    internal static string Show(object o)
    {
        // For a null o, type is null, but the next line returns before it is used.
        var type = o?.GetType();
        if (o is null) return "None";
        // Booleans, numbers and enum members print through ToString, which is why the expected
        // strings read True, 20 or Global.
        if (o is string or int or bool or Enum) return o.ToString();
        // Identifiers and name references print as the bare name, so a variable shows as Customer
        // rather than a nested case.
        if (o is Identifier id) return id.Name;
        if (o is Expression.IdentifierReference r) return r.Item.Name;
        // Some prints its value directly; F# represents None as null at runtime, so it reaches the
        // null check above and prints None.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Microsoft.FSharp.Core.FSharpOption<>)) return Show(type.GetProperty("Value").GetValue(o));
        // Tuples print in parentheses with Position items left out, which gives forms such as
        // (Empty, …).
        if (o is ITuple t) return "(" + string.Join(", ", Enumerable.Range(0, t.Length).Select(i => t[i]).Where(Shown).Select(Show)) + ")";
        // Strings were handled above, so they are not split into characters here; F# lists and
        // arrays print in brackets.
        if (o is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        // A value that is reference-equal to a public static field of its own type prints as that
        // field's name, for example Empty for a shared instance of a case with no fields.
        var constant = type.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.FieldType == type && f.GetValue(null) == o);
        if (constant != null) return constant.Name;
        // Reads the property named after each parameter of the first constructor, in parameter
        // order, so every parameter needs a property with the same name; type.Name is the case's
        // class name, for example Assign.
        var fields = type.GetConstructors().First().GetParameters().Select(p => type.GetProperty(p.Name).GetValue(o)).Where(Shown).Select(Show);
        // A case whose fields are all positions prints as its bare name, for example Exit or
        // Break.
        return type.Name + (fields.Any() ? "(" + string.Join(", ", fields) + ")" : "");
    }

    private static bool Shown(object o) => o is not Position and not ImmutableArray<Position>;

    private static string Expr(string text) => Show(CodeParser.ParseExpression(Cursor(text)));

    [Fact]
    public void ParsesCodeunitMembers()
    {
        var codeunit = Assert.Single(AlObjectParser.Parse("""
            codeunit 50100 "Sales Helper"
            {
                var
                    Customer: Record Customer temporary;
                    Count, Total: Integer;
                    Msg: Label 'Hello %1', Comment = '%1 = name', Locked = true;

                [Scope('OnPrem')]
                internal procedure Sum(var Values: List of [Decimal]; Limit: Code[20]) Result: Decimal
                var
                    i: Integer;
                begin
                end;

                [EventSubscriber(ObjectType::Codeunit, Codeunit::"Sales-Post", 'OnAfterPostSalesDoc', '', false, false)]
                local procedure OnAfterPost()
                begin
                end;
            }
            """, null, null));
        // The two-name declaration Count, Total becomes two Variable entries, and the declarations
        // nest as right-leaning Seq pairs.
        Assert.Equal(
            "Codeunit(50100, Sales Helper, [], (Empty, ([VariableDeclarations(None, "
            + "Seq((Variable([], Customer, Object(ObjectReference(Table, NameReference(QualifiedName([Customer]))), True), Global), Global), "
            + "(Seq((Variable([], Count, Simple(Integer, None), Global), Global), (Seq((Variable([], Total, Simple(Integer, None), Global), Global), "
            + "(Variable([], Msg, Label(Hello %1, LabelAttributes(%1 = name, True, None)), Global), Global)), Global)), Global)))], "
            + "Seq(Procedure(Internal, [Annotation(Scope, StringLiteral(OnPrem))], Sum, "
            + "Seq(Parameter(ByReference, Values, List(Simple(Decimal, None))), Parameter(ByValue, Limit, Simple(Code, 20))), "
            + "ReturnType(Result, Simple(Decimal, None)), (VariableDeclarations(None, Variable([], i, Simple(Integer, None), Local)), Block(Empty))), "
            + "Procedure(Local, [Annotation(EventSubscriber, Sequence(Binary(ObjectType, Scope, Codeunit), Sequence(Binary(Codeunit, Scope, Sales-Post), "
            + "Sequence(StringLiteral(OnAfterPostSalesDoc), Sequence(StringLiteral(), Sequence(False, False))))))], OnAfterPost, Empty, None, (None, Block(Empty)))), "
            + "Empty)))",
            Show(codeunit));
    }

    [Fact]
    public void ParsesEachStatementKind()
    {
        var block = CodeParser.ParseBlock(Cursor("""
            begin
                x := 1; x += 2; x -= 3; x *= 4; x /= 5;
                Rec.Modify(true);
                if a then b else c;
                if a then begin end;
                case x of 1, 2: a; 3..5: begin end; else b; c; end;
                while a do b;
                repeat a; b until c;
                for i := 10 downto 1 do a;
                foreach s in List do a;
                with Rec do a;
                exit; exit(x); break;
                asserterror a;
            end
            """));
        // Statements nest to the right, so the nth statement sits n−1 Seq levels deep, and the
        // string ends in one closing parenthesis per level.
        Assert.Equal(
            "Block(Seq(Assign(x, Assign, Integer(1)), Seq(Assign(x, AddAssign, Integer(2)), Seq(Assign(x, SubtractAssign, Integer(3)), "
            + "Seq(Assign(x, MultiplyAssign, Integer(4)), Seq(Assign(x, DivideAssign, Integer(5)), "
            + "Seq(ExpressionStatement(Binary(Rec, Member, Invocation(Modify, True))), Seq(If(a, ExpressionStatement(b), ExpressionStatement(c)), "
            + "Seq(IfThen(a, Block(Empty)), Seq(CaseOf(x, Seq(Branch(Sequence(Integer(1), Integer(2)), ExpressionStatement(a)), "
            + "Branch(Binary(Integer(3), Range, Integer(5)), Block(Empty))), Else(Seq(ExpressionStatement(b), ExpressionStatement(c)))), "
            + "Seq(While(a, ExpressionStatement(b)), Seq(Repeat(Seq(ExpressionStatement(a), ExpressionStatement(b)), c), "
            + "Seq(For(i, Integer(10), DownTo, Integer(1), ExpressionStatement(a)), Seq(ForEach(s, List, ExpressionStatement(a)), "
            + "Seq(With(Rec, ExpressionStatement(a)), Seq(Exit, Seq(ExitWith(x), Seq(Break, AssertError(ExpressionStatement(a))))))))))))))))))))",
            Show(block));
    }

    [Fact]
    public void BindsOperatorsByAlPrecedence()
    {
        // Here or binds tighter than =, and comparison is the loosest level, so the expression
        // groups as (a + (b * c)) = (d or e).
        Assert.Equal("Binary(Binary(a, Add, Binary(b, Multiply, c)), Equal, Binary(d, Or, e))", Expr("a + b * c = d or e"));
        Assert.Equal("Binary(Unary(Not, a), And, Unary(Negate, b))", Expr("not a and -b"));
        // Equal operators associate to the left: (a − b) − c.
        Assert.Equal("Binary(Binary(a, Subtract, b), Subtract, c)", Expr("a - b - c"));
        Assert.Equal("In(x, Sequence(Binary(Integer(1), Range, Integer(3)), Integer(7)))", Expr("x in [1..3, 7]"));
        Assert.Equal("Binary(Parenthesized(Binary(a, Add, b)), IntegerDivide, Binary(Binary(Rec, Member, Field), Member, Invocation(Count, Empty)))",
            Expr("(a + b) div Rec.Field.Count()"));
        Assert.Equal("Binary(ArrayLookup(Values, Sequence(i, Integer(2))), Modulo, Binary(Page, Scope, Customer Card))", Expr("Values[i, 2] mod Page::\"Customer Card\""));
        Assert.Equal("Conditional(Binary(a, Greater, Literal(1.5)), StringLiteral(x), Invocation(Format, a))", Expr("a > 1.5 ? 'x' : Format(a)"));
    }

    /// <summary>
    /// The file is always named Objects.al, with an empty Guid and the text's length as its size.
    /// </summary>
    private static CompilationUnitFile ParseFile(string text) =>
        CompilationUnitParsers.defaultParser(PathComparison.Platform, Serilog.Core.Logger.None,
            new SourceFileInfo(new FileStamp(new FilePath("Objects.al"), null, DateTimeOffset.Now, text.Length, DateTimeOffset.Now), Guid.Empty, text), null, null);

    [Fact]
    public void DefaultParserFindsEachObjectWithItsSpan()
    {
        // Worked spans: the codeunit runs from index 0 to its closing brace at index 23, position
        // (3,1); two newlines then put table at index 26, position (5,1), and its brace at index
        // 70, position (8,1).
        var text = "codeunit 50100 First\n{\n}\n\ntable 50101 \"Second Table\"\n{\n    fields { }\n}\n";
        var unit = ParseFile(text);
        Assert.Equal(CompilationUnitType.Al, unit.Type);
        Assert.Equal(["Codeunit First 0 (1,1) 23 (3,1)", "Table Second Table 26 (5,1) 70 (8,1)"], unit.Info.ResultValue.Objects.Select(o =>
            $"{o.Object.Type} {ReferenceExtensions.TryName(o.Object.Reference).Item} {o.Start.StartIndex} ({o.Start.Line},{o.Start.Column}) {o.Stop.StopIndex} ({o.Stop.Line},{o.Stop.Column})"));
    }

    [Fact]
    public void DefaultParserTurnsASyntaxErrorIntoAnAlParseException()
    {
        // The line "        x := ;" has eight spaces, so x is in column 9, := in columns 11–12 and
        // the semicolon in column 14, where an expression was expected.
        var unit = ParseFile("codeunit 50100 Broken\n{\n    procedure P()\n    begin\n        x := ;\n    end;\n}\n");
        var error = Assert.Single(Assert.IsType<AlParseException>(unit.Info.ErrorValue).ParseErrors);
        Assert.Equal("(5,14): expression expected", error.ShortMessage());
        // The long message ends with the source line and a caret under column 14, which is 13
        // spaces followed by ^.
        Assert.EndsWith("        x := ;\n             ^", error.LongMessage("Compilation unit error."));
    }

    [Fact]
    public void ReportsWhereAStatementBreaks()
    {
        var error = Assert.Throws<SyntaxErrorException>(() => CodeParser.ParseBlock(Cursor("begin\n  x := 1\n  y := 2;\nend")));
        Assert.Equal((3, 3), (error.Position.Line, error.Position.Column));
    }
}
