/*
 * Parses the value of an AL object property. The property token's raw text is lexed again into its
 * own token stream by ValueCursor, with positions placed at that token. PropertyValue then picks a
 * parser by the token's kind. The helpers are small recursive-descent readers for lists, labels,
 * references, conditions, filters and calc formulas, and they share only the one TokenCursor. Each
 * helper expects the cursor on its first token and leaves it just past its last token. A kind with
 * no parser keeps its raw text. A parsed value must use up every token of the value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using T = Vallavan.Syntax.Parser.token;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;

namespace Vallavan.Syntax
{
    /// <summary>
    /// The property-value parsers: the raw value a property token carries is lexed on its own (with
    /// its place in the source) and parsed by the kind of the token.
    /// </summary>
    public static partial class AlObjectParser
    {
        /// <summary>Name = value; the cursor stands on the name.</summary>
        private static Property ParseProperty(TokenCursor c)
        {
            // The whole value arrives as the single token taken by c.Next() below. PropertyValue
            // reads that token's text as a string, so the lexer must have produced a valued
            // property token there.
            var name = CodeParser.ParseIdentifier(c);
            c.Expect(T.T_EQUAL, "'='");
            var value = c.Next();
            c.Expect(T.T_SEMICOLON, "';'");
            return PropertyValue(name, value, Span(c, name.Position));
        }

        /// <summary>The property of this name with this raw value (a property token).</summary>
        internal static Property PropertyValue(Identifier name, LexToken value, Ps ps)
        {
            // The raw text is kept so that a kind with no parser can still return it unchanged as
            // a LiteralProperty.
            var raw = ((T.Valued<string>)value.Token).Item;
            var v = ValueCursor(value);
            var at = value.Position;
            // Arm order matters because a guarded arm must come before the plain arm for the same
            // token. For LABELORENUMLITERAL, 'Total' becomes a label and Total becomes an enum
            // literal. For CLIENTSIDEBOOLEANEXPRESSION, a lone true becomes a BooleanProperty,
            // while true and x becomes an ExpressionProperty. A STRINGLITERAL value that does not
            // start with a string has no later arm, so it reaches the default arm.
            Property p = value.Token switch
            {
                T.T_PROPERTYTYPE_LABEL => Label(name, v, ps),
                T.T_PROPERTYTYPE_LABELORENUMLITERAL when v.Token is T.T_STRING => Label(name, v, ps),
                T.T_PROPERTYTYPE_MULTILANGUAGE or T.T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST =>
                    new Property.MultiLanguageProperty(name, MultiLanguage(v), ps),
                T.T_PROPERTYTYPE_BOOLEAN => new Property.BooleanProperty(name, Bool(v), ps),
                T.T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION when (v.Is(T.T_TRUE) || v.Is(T.T_FALSE)) && v.At(1).Token == T.T_EOF =>
                    new Property.BooleanProperty(name, Bool(v), ps),
                T.T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION or T.T_PROPERTYTYPE_STYLEEXPRESSION or T.T_PROPERTYTYPE_TEXTEXPRESSION
                    or T.T_PROPERTYTYPE_INTEGEREXPRESSION or T.T_PROPERTYTYPE_MEMBERREFERENCE =>
                    new Property.ExpressionProperty(name, CodeParser.ParseExpression(v), at, ps),
                T.T_PROPERTYTYPE_PAGEFIELDREFERENCE => new Property.PageFieldReferenceProperty(name, CodeParser.ParseExpression(v), at, ps),
                T.T_PROPERTYTYPE_INT32LITERAL => new Property.IntegerProperty(name, Int(v), ps),
                T.T_PROPERTYTYPE_ENUMLITERAL or T.T_PROPERTYTYPE_IMAGE or T.T_PROPERTYTYPE_LABELORENUMLITERAL =>
                    new Property.EnumLiteralProperty(name, Word(v), ps),
                T.T_PROPERTYTYPE_STRINGLITERAL when v.Token is T.T_STRING => new Property.StringLiteralProperty(name, ((T.T_STRING)v.Next().Token).Item, ps),
                T.T_PROPERTYTYPE_COMMASEPARATEDSTRINGS => new Property.StringListProperty(name, List(v, () => String(v)), ps),
                T.T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL => new Property.StringListProperty(name, List(v, () => v.Token is T.T_STRING ? String(v) : v.Token is T.T_INT ? Int(v).ToString() : Word(v).Name), ps),
                T.T_PROPERTYTYPE_OPTIONVALUES => new Property.OptionValuesProperty(name, OptionValues(v), ps),
                T.T_PROPERTYTYPE_COMMASEPARATEDFIELDS or T.T_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS =>
                    new Property.FieldListProperty(name, List(v, () => Word(v)), ps),
                T.T_PROPERTYTYPE_REFERENCE => new Property.ObjectReferenceProperty(name, new ObjectReference(Properties.ReferencedType(name.Name), CodeParser.ParseReference(v)), ps),
                T.T_PROPERTYTYPE_COMMASEPARATEDREFERENCES => new Property.ObjectReferencesProperty(name,
                    List(v, () => new ObjectReference(Properties.ReferencedType(name.Name), CodeParser.ParseReference(v))), ps),
                T.T_PROPERTYTYPE_OBJECTREFERENCE => new Property.ObjectReferenceProperty(name, TypedReference(v), ps),
                T.T_PROPERTYTYPE_PERMISSION => new Property.PermissionsProperty(name, Permissions(v), ps),
                T.T_PROPERTYTYPE_ORDERBY => new Property.OrderByProperty(name, List(v, () => OrderBy(v)), ps),
                T.T_PROPERTYTYPE_TABLERELATION => new Property.TableRelationProperty(name, TableRelations(v), ps),
                T.T_PROPERTYTYPE_TABLEVIEW => new Property.ViewProperty(name, TableView(v), ps),
                T.T_PROPERTYTYPE_TABLEFILTER or T.T_PROPERTYTYPE_FILTERS or T.T_PROPERTYTYPE_DATAITEMLINK =>
                    new Property.ConditionProperty(name, v.Is(T.T_WHERE) ? Where(v) : Conditions(v), ps),
                T.T_PROPERTYTYPE_CALCFORMULA => new Property.CalcFormulaProperty(name, CalcFormula(v), ps),
                T.T_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS => new Property.InterfaceImplementationsProperty(name,
                    List(v, () => new QualifiedNameEqualsQualifiedName(CodeParser.ParseQualifiedName(v), Equal(v, () => CodeParser.ParseQualifiedName(v)))), ps),
                _ => null,
            };
            // A null result means no parser applies, so the raw text is returned and the end check
            // below is skipped.
            if (p == null) return new Property.LiteralProperty(name, raw, ps);
            // Every parsed value must reach the end of its own tokens. Editable = true false reads
            // true and then fails here on false.
            if (!v.Is(T.T_EOF)) throw v.Error($"end of the {name.Name} value expected");
            return p;
        }

        /// <summary>A cursor over the tokens of a property token's raw value.</summary>
        private static TokenCursor ValueCursor(LexToken value) =>
            new(Lexer.TokenizeSpan(((T.Valued<string>)value.Token).Item, value.Position), value.Position with { StartIndex = value.Position.StopIndex + 1 });

        /// <summary>A name in a property value, where any keyword is a name too (Access = Internal).</summary>
        private static Identifier Word(TokenCursor c)
        {
            // For a keyword, the keyword's name is used with its first letter upper-cased, so the
            // keyword internal yields the name Internal. The position is that of the consumed
            // keyword token. A non-keyword goes to the normal identifier parser.
            var keyword = Lexer.KeywordName(c.Token);
            if (keyword == null) return CodeParser.ParseIdentifier(c);
            return new Identifier(char.ToUpperInvariant(keyword[0]) + keyword.Substring(1), c.Next().Position);
        }

        /// <summary>
        /// Reads '=' and then whatever the given parser reads. Used for the right side of name =
        /// value pairs.
        /// </summary>
        private static X Equal<X>(TokenCursor c, Func<X> value)
        {
            c.Expect(T.T_EQUAL, "'='");
            return value();
        }

        /// <summary>
        /// Reads one or more items separated by commas. An empty value still calls item once, on
        /// the end token, so item decides whether that is an error. A, B gives [A; B].
        /// </summary>
        private static FSharpList<X> List<X>(TokenCursor c, Func<X> item)
        {
            var list = new List<X>();
            do list.Add(item()); while (c.Accept(T.T_COMMA));
            return ListModule.OfSeq(list);
        }

        /// <summary>
        /// Takes only a string token. Anything else raises an error and leaves the cursor where it
        /// is.
        /// </summary>
        private static string String(TokenCursor c) =>
            c.Token is T.T_STRING ? ((T.T_STRING)c.Next().Token).Item : throw c.Error("string expected");

        private static int Int(TokenCursor c)
        {
            // A leading minus is folded into the number, so -5 gives -5 rather than a negation
            // node.
            var negative = c.Accept(T.T_MINUS);
            var i = c.Token is T.T_INT ? ((T.T_INT)c.Next().Token).Item : throw c.Error("integer expected");
            return negative ? -i : i;
        }

        /// <summary>
        /// Accepts the keywords true and false, or the words yes and no in any case. Yes gives
        /// true. Any other token raises an error before the cursor moves.
        /// </summary>
        private static bool Bool(TokenCursor c)
        {
            if (c.Accept(T.T_TRUE)) return true;
            if (c.Accept(T.T_FALSE)) return false;
            var word = c.Token is T.T_ID id ? id.Item.ToLowerInvariant() : "";
            if (word != "yes" && word != "no") throw c.Error("true or false expected");
            c.Next();
            return word == "yes";
        }

        /// <summary>'text'[, Comment = '…'][, Locked = true][, MaxLength = n] (also used for report labels).</summary>
        private static Property Label(Identifier name, TokenCursor c, Ps ps)
        {
            // The text must come first; the optional attributes follow, each one after a comma.
            var text = String(c);
            return new Property.LabelProperty(Tuple.Create(name, text, LabelAttributes(c), ps));
        }

        /// <summary>
        /// Attribute names match in any case. A repeated attribute keeps its last value.
        /// </summary>
        private static FSharpOption<LabelAttributes> LabelAttributes(TokenCursor c)
        {
            FSharpOption<string> comment = null;
            FSharpOption<bool> locked = null;
            FSharpOption<int> maxLength = null;
            while (c.Accept(T.T_COMMA))
            {
                var attribute = CodeParser.ParseIdentifier(c);
                c.Expect(T.T_EQUAL, "'='");
                switch (attribute.Name.ToLowerInvariant())
                {
                    case "comment": comment = String(c); break;
                    case "locked": locked = Bool(c); break;
                    case "maxlength": maxLength = Int(c); break;
                    // An unknown attribute name is reported at the name, after the name and its
                    // '=' have already been read.
                    default: throw new SyntaxErrorException("Comment, Locked or MaxLength expected", attribute.Position);
                }
            }
            // If no attribute was given, the result is none rather than an attribute record with
            // every field empty. 'Total', Locked = true gives some attributes with only Locked
            // set.
            return comment == null && locked == null && maxLength == null ? null : FSharpOption<LabelAttributes>.Some(new LabelAttributes(comment, locked, maxLength));
        }

        /// <summary>ENU='…', DEU='…'.</summary>
        private static FSharpList<IdentifierEqualsString> MultiLanguage(TokenCursor c) =>
            List(c, () => new IdentifierEqualsString(CodeParser.ParseIdentifier(c), Equal(c, () => String(c))));

        /// <summary>A,,"B C": a blank value is none.</summary>
        private static FSharpList<FSharpOption<Identifier>> OptionValues(TokenCursor c)
        {
            var list = new List<FSharpOption<Identifier>>();
            // A comma or the end token where a value should be counts as a blank entry. A,,B gives
            // [A; none; B]. A trailing comma in A, gives [A; none]. An empty value gives [none].
            do list.Add(c.Is(T.T_COMMA) || c.Is(T.T_EOF) ? null : FSharpOption<Identifier>.Some(Word(c))); while (c.Accept(T.T_COMMA));
            return ListModule.OfSeq(list);
        }

        /// <summary>An object kind keyword and the object: page "Customer Card".</summary>
        private static ObjectReference TypedReference(TokenCursor c)
        {
            // The object kind comes first and is then followed by the reference to the object.
            var type = ObjectTypeKeyword(c);
            return new ObjectReference(type, CodeParser.ParseReference(c));
        }

        /// <summary>
        /// table, tabledata and record all map to Table. The keyword system, or an identifier
        /// spelled system in any case, maps to Codeunit.
        /// </summary>
        private static ObjectType ObjectTypeKeyword(TokenCursor c)
        {
            var t = c.Token;
            ObjectType? type = t == T.T_TABLE || t == T.T_TABLEDATA || t == T.T_RECORD ? ObjectType.Table : t == T.T_PAGE ? ObjectType.Page
                : t == T.T_REPORT ? ObjectType.Report : t == T.T_CODEUNIT ? ObjectType.Codeunit : t == T.T_QUERY ? ObjectType.Query
                : t == T.T_XMLPORT ? ObjectType.XmlPort : t == T.T_ENUM ? ObjectType.Enum : t == T.T_INTERFACE ? ObjectType.Interface
                : t is T.T_ID id && id.Item.Equals("system", StringComparison.OrdinalIgnoreCase) || t == T.T_SYSTEM ? ObjectType.Codeunit : null;
            // The cursor advances only when a kind was recognised, so a failure points at the
            // offending token.
            if (type == null) throw c.Error("object type expected");
            c.Next();
            return type.Value;
        }

        /// <summary>tabledata Customer = RIMD, codeunit * = X, …</summary>
        private static Permission Permissions(TokenCursor c)
        {
            // Each entry is an object kind, then either * for every object of that kind (target
            // none) or a reference, then '=' and the permission letters. The letters are read as
            // one identifier, so RIMD stays a single name.
            var entries = List(c, () =>
            {
                var first = c.Position;
                var type = ObjectTypeKeyword(c);
                var target = c.Accept(T.T_MULT) ? null : FSharpOption<Reference>.Some(CodeParser.ParseReference(c));
                c.Expect(T.T_EQUAL, "'='");
                var letters = CodeParser.ParseIdentifier(c).Name;
                return (Permission)new Permission.Entry(new PermissionInfo(type, target, letters), Span(c, first));
            });
            // The entry list is combined through Nest into one Permission, with Empty as the base
            // value and Seq as the join.
            return Nest(entries.ToList(), new Permission.Empty(), (a, b) => new Permission.Seq(a, b, Ps.Empty));
        }

        /// <summary>ascending(A, B) or descending(C).</summary>
        private static OrderByExpression OrderBy(TokenCursor c)
        {
            // The direction keyword is required and comes before the parenthesized field list.
            var direction = Direction(c);
            return new OrderByExpression(direction, Parenthesized(c, () => List(c, () => CodeParser.ParseIdentifier(c))));
        }

        private static SortDirection Direction(TokenCursor c)
        {
            // Anything other than descending must be ascending, or the error names both choices.
            if (c.Accept(T.T_DESCENDING)) return SortDirection.Descending;
            c.Expect(T.T_ASCENDING, "ascending or descending");
            return SortDirection.Ascending;
        }

        /// <summary>
        /// Wraps a parser in required '(' and ')'. The inner parser must stop exactly at the
        /// closing parenthesis.
        /// </summary>
        private static X Parenthesized<X>(TokenCursor c, Func<X> inner)
        {
            c.Expect(T.T_LPAR, "'('");
            var x = inner();
            c.Expect(T.T_RPAR, "')'");
            return x;
        }

        /// <summary>[if (conditions)] Table[.Field] [where (conditions)] [else …].</summary>
        private static FSharpList<TableRelation> TableRelations(TokenCursor c)
        {
            // Alternatives are separated by else. Each alternative has an optional if
            // (conditions), a table or table.field name, and an optional where clause. if (Type =
            // const(Item)) Item else Resource gives two relations, and the second has no
            // condition.
            var list = new List<TableRelation>();
            do
            {
                var condition = c.Accept(T.T_IF) ? Parenthesized(c, () => Conditions(c)) : FSharpList<Condition>.Empty;
                var target = CodeParser.ParseQualifiedName(c);
                list.Add(new TableRelation(condition, target, c.Is(T.T_WHERE) ? Where(c) : FSharpList<Condition>.Empty));
            } while (c.Accept(T.T_ELSE));
            return ListModule.OfSeq(list);
        }

        /// <summary>sorting(fields) order(direction) where(conditions), each part optional.</summary>
        private static ViewExpression TableView(TokenCursor c)
        {
            // The parts are optional but are read only in the order sorting, order, where.
            // where(...) sorting(...) reads the where clause and leaves sorting unread, so the end
            // check in PropertyValue fails.
            var sorting = c.Accept(T.T_SORTING) ? Parenthesized(c, () => List(c, () => CodeParser.ParseIdentifier(c))) : FSharpList<Identifier>.Empty;
            FSharpOption<SortDirection> order = null;
            if (c.Accept(T.T_ORDER))
                order = Parenthesized(c, () => Direction(c));
            return new ViewExpression(sorting, order, c.Is(T.T_WHERE) ? Where(c) : FSharpList<Condition>.Empty);
        }

        private static FSharpList<Condition> Where(TokenCursor c)
        {
            // Callers test for where themselves before calling, except for the condition
            // properties, which check for it in PropertyValue.
            c.Expect(T.T_WHERE, "where");
            return Parenthesized(c, () => Conditions(c));
        }

        /// <summary>Field = const(v) | filter(f) | field([upperlimit|filter](Field)) | DataItem.Field, separated by commas.</summary>
        private static FSharpList<Condition> Conditions(TokenCursor c) => List(c, () =>
        {
            // Each condition is a field name, then '=', then one of four right sides chosen by its
            // first token.
            var field = CodeParser.ParseIdentifier(c);
            c.Expect(T.T_EQUAL, "'='");
            ConditionExpression e;
            if (c.Accept(T.T_CONST)) e = new ConditionExpression.Const(Parenthesized(c, () => FilterValue(c)));
            else if (c.Accept(T.T_FILTER)) e = new ConditionExpression.Filter(Parenthesized(c, () => Filter(c)));
            else if (c.Accept(T.T_FIELD))
                e = Parenthesized(c, () =>
                {
                    // Inner parentheses are read only when upperlimit or filter is given.
                    // field(No) reads No directly. field(upperlimit(No)) reads the modifier and
                    // then (No).
                    FieldFilterExpressionExtra? extra = c.Accept(T.T_UPPERLIMIT) ? FieldFilterExpressionExtra.UpperLimit : c.Accept(T.T_FILTER) ? FieldFilterExpressionExtra.Filter : null;
                    var name = extra == null ? CodeParser.ParseIdentifier(c) : Parenthesized(c, () => CodeParser.ParseIdentifier(c));
                    return new ConditionExpression.Field(name, extra == null ? null : FSharpOption<FieldFilterExpressionExtra>.Some(extra.Value));
                });
            else
            {
                // Any other right side is read as DataItem.Field. A lone name such as Foo
                // therefore fails when '.' is expected.
                var dataItem = CodeParser.ParseIdentifier(c);
                c.Expect(T.T_DOT, "'.'");
                e = new ConditionExpression.DataItemField(dataItem, CodeParser.ParseIdentifier(c));
            }
            return new Condition(field, e);
        });

        /// <summary>A filter: terms joined by | and &amp;; a term is [&lt;&gt;|&lt;|&gt;|&lt;=|&gt;=|=] value, or a range a..b, ..b, a...</summary>
        private static FilterExpression Filter(TokenCursor c)
        {
            // Terms join left to right, with no precedence between | and &. A|B&C gives
            // Binary(Binary(A, |, B), &, C).
            var left = FilterTerm(c);
            while (c.Is(T.T_BAR) || c.Is(T.T_AMPERSAND))
            {
                var op = c.Next().Token == T.T_BAR ? "|" : "&";
                left = new FilterExpression.Binary(left, op, FilterTerm(c));
            }
            return left;
        }

        /// <summary>
        /// A term that starts with one of these tokens is a unary term, such as &lt;&gt;0 or ..10.
        /// A token that is not in this table gives the default tuple, whose Text is null.
        /// </summary>
        private static readonly (T Token, string Text)[] FilterOperators =
            [(T.T_NOTEQUAL, "<>"), (T.T_LE, "<="), (T.T_GE, ">="), (T.T_LT, "<"), (T.T_GT, ">"), (T.T_EQUAL, "="), (T.T_DOTDOT, "..")];

        private static FilterExpression FilterTerm(TokenCursor c)
        {
            var op = FilterOperators.FirstOrDefault(o => c.Is(o.Token));
            if (op.Text != null)
            {
                c.Next();
                return new FilterExpression.Unary(op.Text, FilterValue(c));
            }
            // A term may be empty, as in A| or an empty filter(). It then becomes a Null term
            // holding an empty expression.
            if (c.Is(T.T_BAR) || c.Is(T.T_AMPERSAND) || c.Is(T.T_RPAR) || c.Is(T.T_EOF))
                return new FilterExpression.Null(new Expression.Empty());
            var value = FilterValue(c);
            // A value followed by .. is a range. An upper bound that is missing, as in 10.., gives
            // a range with an empty expression as its upper end.
            if (!c.Accept(T.T_DOTDOT)) return new FilterExpression.Value(value);
            return c.Is(T.T_BAR) || c.Is(T.T_AMPERSAND) || c.Is(T.T_RPAR) || c.Is(T.T_EOF)
                ? new FilterExpression.Range(value, "..", new Expression.Empty())
                : new FilterExpression.Range(value, "..", FilterValue(c));
        }

        /// <summary>A constant in a filter or const(…): a literal or a name (an option or enum value).</summary>
        private static Expression FilterValue(TokenCursor c)
        {
            // The position recorded is that of the first token of the value, even for a negated
            // value.
            var t = c.Current;
            var ps = ImmutableArray.Create(t.Position);
            switch (t.Token)
            {
                case T.T_STRING s: c.Next(); return new Expression.StringLiteral(s.Item, ps);
                case T.T_INT i: c.Next(); return new Expression.Integer(i.Item, ps);
                case T.T_BIGINT b: c.Next(); return new Expression.Literal(b.Item.ToString(), ps);
                // Reals are formatted with the invariant culture, so 1.5 stays 1.5 whatever the
                // current culture is.
                case T.T_REAL r: c.Next(); return new Expression.Literal(r.Item.ToString(System.Globalization.CultureInfo.InvariantCulture), ps);
                case T.T_DATE d: c.Next(); return new Expression.Literal(d.Item, ps);
                case T.T_TIME tm: c.Next(); return new Expression.Literal(tm.Item, ps);
                case T.T_DATETIME dt: c.Next(); return new Expression.Literal(dt.Item, ps);

            }
            // Unlike Int, a minus here builds a negation node around the value that follows. -5
            // gives Unary(Negate, Integer 5).
            if (c.Accept(T.T_MINUS)) return new Expression.Unary(UnaryOperator.Negate, FilterValue(c), ps);
            if (c.Accept(T.T_TRUE)) return new Expression.True(ps);
            if (c.Accept(T.T_FALSE)) return new Expression.False(ps);
            // Any other token is read as an identifier, which stands for an option or enum value.
            return new Expression.IdentifierReference(CodeParser.ParseIdentifier(c));
        }

        /// <summary>
        /// The tokens accepted as aggregation methods in a calc formula, each paired with its
        /// method.
        /// </summary>
        private static readonly (T Token, CalcMethod Method)[] CalcMethods =
        [
            (T.T_AVERAGE, CalcMethod.Average), (T.T_COUNT, CalcMethod.Count), (T.T_EXIST, CalcMethod.Exist), (T.T_LOOKUP, CalcMethod.Lookup),
            (T.T_MAX, CalcMethod.Max), (T.T_MIN, CalcMethod.Min), (T.T_SUM, CalcMethod.Sum),
        ];

        /// <summary>[-]method(Table[.Field] [where (conditions)]).</summary>
        private static CalcFormula CalcFormula(TokenCursor c)
        {
            // An optional leading minus sets the negate flag and is not parsed as an expression.
            // -sum(Ledger.Amount where(No = field(No))) gives negate true, Sum, Ledger.Amount and
            // one condition.
            var negate = c.Accept(T.T_MINUS);
            var method = CalcMethods.FirstOrDefault(m => c.Is(m.Token));
            // No matching method leaves the default tuple, whose Method is null, so no method
            // token was found.
            if (method.Method == null) throw c.Error("sum, count, exist, lookup, average, min or max expected");
            c.Next();
            return Parenthesized(c, () =>
            {
                // The target is a table or table.field name, with an optional where clause inside
                // the same parentheses.
                var destination = CodeParser.ParseQualifiedName(c);
                return new CalcFormula(method.Method, negate, destination, c.Is(T.T_WHERE) ? Where(c) : FSharpList<Condition>.Empty);
            });
        }
    }
}
