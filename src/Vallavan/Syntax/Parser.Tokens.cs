/*
 * Defines the lexer's token vocabulary: an abstract token class whose cases are shared singletons
 * for operators and keywords or small subclasses carrying a value, plus a tokenId enum that names
 * the same numbers. The Lexer builds its keyword table by reflecting over the public static token
 * fields here. It takes operators from its own table and makes valued tokens through the New…
 * factories. It compares tokens by Tag against tokenId values, so each case's tag and its enum
 * member must stay equal. Tags fall into bands: 0–29 operators, 30–64 property values, 65–205
 * keywords, 206 identifiers, 207 end of input and 208–214 literals.
 */
using System;

namespace Vallavan.Syntax
{
    public static partial class Parser
    {
        /// <summary>
        /// The AL tokens. Tag is the token's place in the parser's numbering (the tag that
        /// tokenTagToTokenId decodes). Property-value tokens carry the raw property text; keywords
        /// and operators carry nothing and are shared singletons.
        /// </summary>
        [Serializable]
        public abstract class token
        {
            /// <summary>
            /// Tag is what the lexer compares: it tests Tag against (int)tokenId values and keys
            /// KeywordNames by it, so two cases must not share a tag.
            /// </summary>
            public int Tag { get; }

            /// <summary>
            /// The private constructor leaves the nested Nullary and Valued&lt;T&gt; as the only
            /// direct subclasses, so every token is one or the other.
            /// </summary>
            private token(int tag) { Tag = tag; }

            /// <summary>
            /// Each Nullary is created once, in a static field below, so tokens of the same kind
            /// are the same object. The T_EQUAL that MaybeProperty inserts is the same instance as
            /// an '=' lexed by Run.
            /// </summary>
            private sealed class Nullary : token { internal Nullary(int tag) : base(tag) { } }

            /// <summary>
            /// Valued&lt;T&gt; cases carry an Item: identifier text, string text, literal text, a
            /// number, or the raw text of a property value. The private protected constructor
            /// limits new cases to this assembly.
            /// </summary>
            public abstract class Valued<T> : token
            {
                public T Item { get; }

                private protected Valued(int tag, T item) : base(tag) { Item = item; }
            }

            /// <summary>
            /// Each of tags 0 to 29 has exactly one spelling in the lexer's Operators table.
            /// T_PLUSEQ is '+=', T_MINUSEQ '-=', T_MULTEQ '*=' and T_DIVEQ '/='; each is matched
            /// before its one-character prefix.
            /// </summary>
            public static readonly token T_PLUSEQ = new Nullary(0);
            public static readonly token T_MINUSEQ = new Nullary(1);
            public static readonly token T_MULTEQ = new Nullary(2);
            public static readonly token T_DIVEQ = new Nullary(3);
            /// <summary>
            /// T_COLON is ':' and T_COLONCOLON is '::'. ':=' is neither of them but T_ASSIGN,
            /// because the lexer tries ':=' and '::' before ':'.
            /// </summary>
            public static readonly token T_COLON = new Nullary(4);
            public static readonly token T_COLONCOLON = new Nullary(5);
            /// <summary>
            /// '|' and '&amp;' are single characters. In code text '||' lexes as two T_BAR. Doubled
            /// forms mean and/or only inside #if conditions, which never produce tokens.
            /// </summary>
            public static readonly token T_BAR = new Nullary(6);
            public static readonly token T_AMPERSAND = new Nullary(7);
            public static readonly token T_QUESTIONMARK = new Nullary(8);
            /// <summary>
            /// '{' and '}', together with ';', mark where an element can start: a name right after
            /// one of them and followed by '=' is lexed as a property. A brace inside a property
            /// value ends the value scan with a syntax error.
            /// </summary>
            public static readonly token T_LCURLY = new Nullary(9);
            public static readonly token T_RCURLY = new Nullary(10);
            /// <summary>
            /// '=' in expressions, and also the token the lexer inserts between a property name and
            /// its value token.
            /// </summary>
            public static readonly token T_EQUAL = new Nullary(11);
            /// <summary>
            /// '&lt;' and '&gt;' alone. '&lt;&gt;', '&lt;=' and '&gt;=' come out as T_NOTEQUAL,
            /// T_LE and T_GE.
            /// </summary>
            public static readonly token T_LT = new Nullary(12);
            public static readonly token T_GT = new Nullary(13);
            public static readonly token T_SEMICOLON = new Nullary(14);
            /// <summary>
            /// '(' ')' and '[' ']'. Inside a property value they nest, so a ';' between them does
            /// not end the value.
            /// </summary>
            public static readonly token T_LPAR = new Nullary(15);
            public static readonly token T_RPAR = new Nullary(16);
            public static readonly token T_LBRACK = new Nullary(17);
            public static readonly token T_RBRACK = new Nullary(18);
            /// <summary>
            /// '+', '-', '*' and '/'. Number literals carry no sign, so "-5" is T_MINUS then T_INT
            /// 5. A '/' followed by '/' or '*' starts a comment, and '/=' is T_DIVEQ, so T_FSLASH
            /// is only a lone slash.
            /// </summary>
            public static readonly token T_PLUS = new Nullary(19);
            public static readonly token T_MINUS = new Nullary(20);
            public static readonly token T_MULT = new Nullary(21);
            public static readonly token T_FSLASH = new Nullary(22);
            public static readonly token T_COMMA = new Nullary(23);
            /// <summary>
            /// T_ASSIGN ':=', T_NOTEQUAL '&lt;&gt;', T_LE '&lt;=' and T_GE '&gt;=' are
            /// two-character spellings. They are found before ':', '&lt;' and '&gt;' because of the
            /// order of the Operators table.
            /// </summary>
            public static readonly token T_ASSIGN = new Nullary(24);
            public static readonly token T_NOTEQUAL = new Nullary(25);
            public static readonly token T_LE = new Nullary(26);
            public static readonly token T_GE = new Nullary(27);
            /// <summary>
            /// T_DOT is '.' and T_DOTDOT is '..'. A '.' followed by a digit belongs to a number, so
            /// "1.5" is one T_REAL while "1..5" is T_INT, T_DOTDOT, T_INT.
            /// </summary>
            public static readonly token T_DOT = new Nullary(28);
            public static readonly token T_DOTDOT = new Nullary(29);
            /// <summary>
            /// Tags from 65 upward are keywords. Lexer.Keywords takes every public static token
            /// field with a tag of at least 65, except T_EOF. It spells each as the field name
            /// without "T_", lower-cased, so xor, XOR and Xor all give T_XOR. Renaming a field
            /// changes the word the lexer recognises. The keyword fields run in reverse
            /// alphabetical order from here to T_ACTION at 205.
            /// </summary>
            public static readonly token T_XOR = new Nullary(65);
            public static readonly token T_XMLPORT = new Nullary(66);
            public static readonly token T_WITH = new Nullary(67);
            public static readonly token T_WHILE = new Nullary(68);
            public static readonly token T_WHERE = new Nullary(69);
            public static readonly token T_VIEWS = new Nullary(70);
            public static readonly token T_VIEW = new Nullary(71);
            public static readonly token T_VAR = new Nullary(72);
            /// <summary>
            /// Like any keyword, 'value' at the start of an element and followed by '=' is lexed as
            /// T_ID instead of this token.
            /// </summary>
            public static readonly token T_VALUE = new Nullary(73);
            public static readonly token T_USING = new Nullary(74);
            public static readonly token T_USERCONTROL = new Nullary(75);
            public static readonly token T_UPPERLIMIT = new Nullary(76);
            public static readonly token T_UNTIL = new Nullary(77);
            public static readonly token T_TYPE = new Nullary(78);
            /// <summary>
            /// T_TRUE and T_FALSE are keyword tokens; the lexer has no separate boolean literal
            /// case.
            /// </summary>
            public static readonly token T_TRUE = new Nullary(79);
            public static readonly token T_TRIGGER = new Nullary(80);
            public static readonly token T_TO = new Nullary(81);
            public static readonly token T_THEN = new Nullary(82);
            public static readonly token T_TEXTELEMENT = new Nullary(83);
            public static readonly token T_TEXTCONST = new Nullary(84);
            public static readonly token T_TEXTATTRIBUTE = new Nullary(85);
            public static readonly token T_TESTREQUESTPAGE = new Nullary(86);
            public static readonly token T_TESTPAGE = new Nullary(87);
            public static readonly token T_TEMPORARY = new Nullary(88);
            public static readonly token T_TABLEEXTENSION = new Nullary(89);
            public static readonly token T_TABLEELEMENT = new Nullary(90);
            public static readonly token T_TABLEDATA = new Nullary(91);
            /// <summary>
            /// A keyword inside a quoted name, as in "Table X", stays part of a T_ID.
            /// </summary>
            public static readonly token T_TABLE = new Nullary(92);
            public static readonly token T_SYSTEMPART = new Nullary(93);
            public static readonly token T_SYSTEMACTION = new Nullary(94);
            public static readonly token T_SYSTEM = new Nullary(95);
            public static readonly token T_SUM = new Nullary(96);
            public static readonly token T_SORTING = new Nullary(97);
            public static readonly token T_SEPARATOR = new Nullary(98);
            public static readonly token T_SCHEMA = new Nullary(99);
            public static readonly token T_REQUESTPAGE = new Nullary(100);
            public static readonly token T_REPORTEXTENSION = new Nullary(101);
            public static readonly token T_REPORT = new Nullary(102);
            public static readonly token T_REPEATER = new Nullary(103);
            public static readonly token T_REPEAT = new Nullary(104);
            public static readonly token T_RENDERING = new Nullary(105);
            public static readonly token T_RECORD = new Nullary(106);
            public static readonly token T_QUERY = new Nullary(107);
            public static readonly token T_PROTECTED = new Nullary(108);
            public static readonly token T_PROFILEEXTENSION = new Nullary(109);
            public static readonly token T_PROFILE = new Nullary(110);
            public static readonly token T_PROCEDURE = new Nullary(111);
            public static readonly token T_PERMISSIONSETEXTENSION = new Nullary(112);
            public static readonly token T_PERMISSIONSET = new Nullary(113);
            public static readonly token T_PART = new Nullary(114);
            public static readonly token T_PAGEEXTENSION = new Nullary(115);
            public static readonly token T_PAGECUSTOMIZATION = new Nullary(116);
            /// <summary>
            /// Keyword matching is on the whole word, because Word reads every letter, digit and
            /// '_' first. So 'pageextension' is T_PAGEEXTENSION and 'Page1' is T_ID, never T_PAGE
            /// followed by more.
            /// </summary>
            public static readonly token T_PAGE = new Nullary(117);
            public static readonly token T_ORDER = new Nullary(118);
            /// <summary>
            /// The word operators or, not, and, xor, mod and div reach the parser through the
            /// keyword table, not the Operators table. The preprocessor's and, or and not are
            /// separate words inside #if lines and never become these tokens.
            /// </summary>
            public static readonly token T_OR = new Nullary(119);
            public static readonly token T_OPTION = new Nullary(120);
            public static readonly token T_OF = new Nullary(121);
            public static readonly token T_NOT = new Nullary(122);
            public static readonly token T_NAMESPACE = new Nullary(123);
            public static readonly token T_MOVELAST = new Nullary(124);
            public static readonly token T_MOVEFIRST = new Nullary(125);
            public static readonly token T_MOVEBEFORE = new Nullary(126);
            public static readonly token T_MOVEAFTER = new Nullary(127);
            public static readonly token T_MODIFY = new Nullary(128);
            public static readonly token T_MOD = new Nullary(129);
            public static readonly token T_MIN = new Nullary(130);
            public static readonly token T_MAX = new Nullary(131);
            public static readonly token T_LOOKUP = new Nullary(132);
            public static readonly token T_LOCAL = new Nullary(133);
            public static readonly token T_LAYOUT = new Nullary(134);
            public static readonly token T_LABELS = new Nullary(135);
            public static readonly token T_LABEL = new Nullary(136);
            public static readonly token T_KEYS = new Nullary(137);
            public static readonly token T_KEY = new Nullary(138);
            public static readonly token T_IS = new Nullary(139);
            public static readonly token T_INTERNAL = new Nullary(140);
            public static readonly token T_INTERFACE = new Nullary(141);
            public static readonly token T_IN = new Nullary(142);
            public static readonly token T_IMPLEMENTS = new Nullary(143);
            /// <summary>
            /// 'if' in code gives this token; '#if' at the start of a line is a directive and gives
            /// no token.
            /// </summary>
            public static readonly token T_IF = new Nullary(144);
            public static readonly token T_GROUP = new Nullary(145);
            public static readonly token T_GRID = new Nullary(146);
            public static readonly token T_FOREACH = new Nullary(147);
            public static readonly token T_FOR = new Nullary(148);
            public static readonly token T_FIXED = new Nullary(149);
            public static readonly token T_FILTER = new Nullary(150);
            public static readonly token T_FILEUPLOADACTION = new Nullary(151);
            public static readonly token T_FIELDS = new Nullary(152);
            public static readonly token T_FIELDGROUPS = new Nullary(153);
            public static readonly token T_FIELDGROUP = new Nullary(154);
            public static readonly token T_FIELDELEMENT = new Nullary(155);
            public static readonly token T_FIELDATTRIBUTE = new Nullary(156);
            public static readonly token T_FIELD = new Nullary(157);
            public static readonly token T_FALSE = new Nullary(158);
            public static readonly token T_EXTENDS = new Nullary(159);
            public static readonly token T_EXIT = new Nullary(160);
            public static readonly token T_EXIST = new Nullary(161);
            public static readonly token T_EVENT = new Nullary(162);
            public static readonly token T_ENUMEXTENSION = new Nullary(163);
            public static readonly token T_ENUM = new Nullary(164);
            public static readonly token T_ENTITLEMENT = new Nullary(165);
            public static readonly token T_END = new Nullary(166);
            public static readonly token T_ELSE = new Nullary(167);
            public static readonly token T_ELEMENTS = new Nullary(168);
            public static readonly token T_DOWNTO = new Nullary(169);
            public static readonly token T_DOTNET = new Nullary(170);
            public static readonly token T_DO = new Nullary(171);
            public static readonly token T_DIV = new Nullary(172);
            public static readonly token T_DESCENDING = new Nullary(173);
            public static readonly token T_DATASET = new Nullary(174);
            public static readonly token T_DATAITEM = new Nullary(175);
            public static readonly token T_CUSTOMIZES = new Nullary(176);
            public static readonly token T_CUSTOMACTION = new Nullary(177);
            public static readonly token T_CUEGROUP = new Nullary(178);
            public static readonly token T_COUNT = new Nullary(179);
            public static readonly token T_CONTROLADDIN = new Nullary(180);
            public static readonly token T_CONST = new Nullary(181);
            public static readonly token T_COLUMN = new Nullary(182);
            public static readonly token T_CODEUNIT = new Nullary(183);
            public static readonly token T_CHARTPART = new Nullary(184);
            public static readonly token T_CASE = new Nullary(185);
            public static readonly token T_BREAK = new Nullary(186);
            public static readonly token T_BEGIN = new Nullary(187);
            public static readonly token T_AVERAGE = new Nullary(188);
            public static readonly token T_ASSERTERROR = new Nullary(189);
            public static readonly token T_ASSEMBLY = new Nullary(190);
            public static readonly token T_ASCENDING = new Nullary(191);
            public static readonly token T_AS = new Nullary(192);
            public static readonly token T_ARRAY = new Nullary(193);
            public static readonly token T_AREA = new Nullary(194);
            public static readonly token T_AND = new Nullary(195);
            public static readonly token T_ANALYSISVIEWS = new Nullary(196);
            public static readonly token T_ANALYSISVIEW = new Nullary(197);
            public static readonly token T_ADDLAST = new Nullary(198);
            public static readonly token T_ADDFIRST = new Nullary(199);
            public static readonly token T_ADDBEFORE = new Nullary(200);
            public static readonly token T_ADDAFTER = new Nullary(201);
            public static readonly token T_ADD = new Nullary(202);
            public static readonly token T_ACTIONS = new Nullary(203);
            public static readonly token T_ACTIONREF = new Nullary(204);
            public static readonly token T_ACTION = new Nullary(205);
            /// <summary>
            /// Tag 207 would pass the keyword filter, so Keywords drops T_EOF by name; otherwise
            /// the word 'eof' would lex as end of input. Run never adds this token itself;
            /// Lexer.EndOf gives the position where it stands.
            /// </summary>
            public static readonly token T_EOF = new Nullary(207);

            /// <summary>
            /// Tags 30 to 64 are property-value kinds, in reverse alphabetical order from
            /// TEXTEXPRESSION to BOOLEAN. Each carries the raw value text as a string: everything
            /// after the property's '=' up to its ';', trailing whitespace removed, quotes and
            /// comments kept. The lexer creates them through the converter it picks by property
            /// name.
            /// </summary>
            public sealed class T_PROPERTYTYPE_TEXTEXPRESSION : Valued<string> { internal T_PROPERTYTYPE_TEXTEXPRESSION(string item) : base(30, item) { } }
            /// <summary>
            /// Each valued case pairs a sealed class that has an internal constructor with a New…
            /// factory. Code outside the assembly gets instances only through these factories,
            /// typed as token.
            /// </summary>
            public static token NewT_PROPERTYTYPE_TEXTEXPRESSION(string item) => new T_PROPERTYTYPE_TEXTEXPRESSION(item);
            public sealed class T_PROPERTYTYPE_TABLEVIEW : Valued<string> { internal T_PROPERTYTYPE_TABLEVIEW(string item) : base(31, item) { } }
            public static token NewT_PROPERTYTYPE_TABLEVIEW(string item) => new T_PROPERTYTYPE_TABLEVIEW(item);
            public sealed class T_PROPERTYTYPE_TABLERELATION : Valued<string> { internal T_PROPERTYTYPE_TABLERELATION(string item) : base(32, item) { } }
            public static token NewT_PROPERTYTYPE_TABLERELATION(string item) => new T_PROPERTYTYPE_TABLERELATION(item);
            public sealed class T_PROPERTYTYPE_TABLEFILTER : Valued<string> { internal T_PROPERTYTYPE_TABLEFILTER(string item) : base(33, item) { } }
            public static token NewT_PROPERTYTYPE_TABLEFILTER(string item) => new T_PROPERTYTYPE_TABLEFILTER(item);
            public sealed class T_PROPERTYTYPE_STYLEEXPRESSION : Valued<string> { internal T_PROPERTYTYPE_STYLEEXPRESSION(string item) : base(34, item) { } }
            public static token NewT_PROPERTYTYPE_STYLEEXPRESSION(string item) => new T_PROPERTYTYPE_STYLEEXPRESSION(item);
            public sealed class T_PROPERTYTYPE_STRINGLITERAL : Valued<string> { internal T_PROPERTYTYPE_STRINGLITERAL(string item) : base(35, item) { } }
            public static token NewT_PROPERTYTYPE_STRINGLITERAL(string item) => new T_PROPERTYTYPE_STRINGLITERAL(item);
            public sealed class T_PROPERTYTYPE_REFERENCE : Valued<string> { internal T_PROPERTYTYPE_REFERENCE(string item) : base(36, item) { } }
            public static token NewT_PROPERTYTYPE_REFERENCE(string item) => new T_PROPERTYTYPE_REFERENCE(item);
            public sealed class T_PROPERTYTYPE_PERMISSION : Valued<string> { internal T_PROPERTYTYPE_PERMISSION(string item) : base(37, item) { } }
            public static token NewT_PROPERTYTYPE_PERMISSION(string item) => new T_PROPERTYTYPE_PERMISSION(item);
            public sealed class T_PROPERTYTYPE_PAGEFIELDREFERENCE : Valued<string> { internal T_PROPERTYTYPE_PAGEFIELDREFERENCE(string item) : base(38, item) { } }
            public static token NewT_PROPERTYTYPE_PAGEFIELDREFERENCE(string item) => new T_PROPERTYTYPE_PAGEFIELDREFERENCE(item);
            public sealed class T_PROPERTYTYPE_ORDERBY : Valued<string> { internal T_PROPERTYTYPE_ORDERBY(string item) : base(39, item) { } }
            public static token NewT_PROPERTYTYPE_ORDERBY(string item) => new T_PROPERTYTYPE_ORDERBY(item);
            public sealed class T_PROPERTYTYPE_OPTIONVALUES : Valued<string> { internal T_PROPERTYTYPE_OPTIONVALUES(string item) : base(40, item) { } }
            public static token NewT_PROPERTYTYPE_OPTIONVALUES(string item) => new T_PROPERTYTYPE_OPTIONVALUES(item);
            public sealed class T_PROPERTYTYPE_OBJECTREFERENCE : Valued<string> { internal T_PROPERTYTYPE_OBJECTREFERENCE(string item) : base(41, item) { } }
            public static token NewT_PROPERTYTYPE_OBJECTREFERENCE(string item) => new T_PROPERTYTYPE_OBJECTREFERENCE(item);
            public sealed class T_PROPERTYTYPE_MULTILANGUAGE : Valued<string> { internal T_PROPERTYTYPE_MULTILANGUAGE(string item) : base(42, item) { } }
            public static token NewT_PROPERTYTYPE_MULTILANGUAGE(string item) => new T_PROPERTYTYPE_MULTILANGUAGE(item);
            public sealed class T_PROPERTYTYPE_MEMBERREFERENCE : Valued<string> { internal T_PROPERTYTYPE_MEMBERREFERENCE(string item) : base(43, item) { } }
            public static token NewT_PROPERTYTYPE_MEMBERREFERENCE(string item) => new T_PROPERTYTYPE_MEMBERREFERENCE(item);
            public sealed class T_PROPERTYTYPE_LITERALORENUMLITERAL : Valued<string> { internal T_PROPERTYTYPE_LITERALORENUMLITERAL(string item) : base(44, item) { } }
            public static token NewT_PROPERTYTYPE_LITERALORENUMLITERAL(string item) => new T_PROPERTYTYPE_LITERALORENUMLITERAL(item);
            public sealed class T_PROPERTYTYPE_LITERAL : Valued<string> { internal T_PROPERTYTYPE_LITERAL(string item) : base(45, item) { } }
            public static token NewT_PROPERTYTYPE_LITERAL(string item) => new T_PROPERTYTYPE_LITERAL(item);
            public sealed class T_PROPERTYTYPE_LABELORENUMLITERAL : Valued<string> { internal T_PROPERTYTYPE_LABELORENUMLITERAL(string item) : base(46, item) { } }
            public static token NewT_PROPERTYTYPE_LABELORENUMLITERAL(string item) => new T_PROPERTYTYPE_LABELORENUMLITERAL(item);
            public sealed class T_PROPERTYTYPE_LABEL : Valued<string> { internal T_PROPERTYTYPE_LABEL(string item) : base(47, item) { } }
            public static token NewT_PROPERTYTYPE_LABEL(string item) => new T_PROPERTYTYPE_LABEL(item);
            public sealed class T_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS : Valued<string> { internal T_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS(string item) : base(48, item) { } }
            public static token NewT_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS(string item) => new T_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS(item);
            public sealed class T_PROPERTYTYPE_INTEGEREXPRESSION : Valued<string> { internal T_PROPERTYTYPE_INTEGEREXPRESSION(string item) : base(49, item) { } }
            public static token NewT_PROPERTYTYPE_INTEGEREXPRESSION(string item) => new T_PROPERTYTYPE_INTEGEREXPRESSION(item);
            public sealed class T_PROPERTYTYPE_INT32LITERAL : Valued<string> { internal T_PROPERTYTYPE_INT32LITERAL(string item) : base(50, item) { } }
            public static token NewT_PROPERTYTYPE_INT32LITERAL(string item) => new T_PROPERTYTYPE_INT32LITERAL(item);
            public sealed class T_PROPERTYTYPE_IMAGE : Valued<string> { internal T_PROPERTYTYPE_IMAGE(string item) : base(51, item) { } }
            public static token NewT_PROPERTYTYPE_IMAGE(string item) => new T_PROPERTYTYPE_IMAGE(item);
            public sealed class T_PROPERTYTYPE_FILTERS : Valued<string> { internal T_PROPERTYTYPE_FILTERS(string item) : base(52, item) { } }
            public static token NewT_PROPERTYTYPE_FILTERS(string item) => new T_PROPERTYTYPE_FILTERS(item);
            public sealed class T_PROPERTYTYPE_ENUMLITERAL : Valued<string> { internal T_PROPERTYTYPE_ENUMLITERAL(string item) : base(53, item) { } }
            public static token NewT_PROPERTYTYPE_ENUMLITERAL(string item) => new T_PROPERTYTYPE_ENUMLITERAL(item);
            public sealed class T_PROPERTYTYPE_DECIMALPLACES : Valued<string> { internal T_PROPERTYTYPE_DECIMALPLACES(string item) : base(54, item) { } }
            public static token NewT_PROPERTYTYPE_DECIMALPLACES(string item) => new T_PROPERTYTYPE_DECIMALPLACES(item);
            public sealed class T_PROPERTYTYPE_DATAITEMLINK : Valued<string> { internal T_PROPERTYTYPE_DATAITEMLINK(string item) : base(55, item) { } }
            public static token NewT_PROPERTYTYPE_DATAITEMLINK(string item) => new T_PROPERTYTYPE_DATAITEMLINK(item);
            public sealed class T_PROPERTYTYPE_COMMASEPARATEDSTRINGS : Valued<string> { internal T_PROPERTYTYPE_COMMASEPARATEDSTRINGS(string item) : base(56, item) { } }
            public static token NewT_PROPERTYTYPE_COMMASEPARATEDSTRINGS(string item) => new T_PROPERTYTYPE_COMMASEPARATEDSTRINGS(item);
            public sealed class T_PROPERTYTYPE_COMMASEPARATEDREFERENCES : Valued<string> { internal T_PROPERTYTYPE_COMMASEPARATEDREFERENCES(string item) : base(57, item) { } }
            public static token NewT_PROPERTYTYPE_COMMASEPARATEDREFERENCES(string item) => new T_PROPERTYTYPE_COMMASEPARATEDREFERENCES(item);
            public sealed class T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL : Valued<string> { internal T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL(string item) : base(58, item) { } }
            public static token NewT_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL(string item) => new T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL(item);
            public sealed class T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST : Valued<string> { internal T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST(string item) : base(59, item) { } }
            public static token NewT_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST(string item) => new T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST(item);
            public sealed class T_PROPERTYTYPE_COMMASEPARATEDFIELDS : Valued<string> { internal T_PROPERTYTYPE_COMMASEPARATEDFIELDS(string item) : base(60, item) { } }
            public static token NewT_PROPERTYTYPE_COMMASEPARATEDFIELDS(string item) => new T_PROPERTYTYPE_COMMASEPARATEDFIELDS(item);
            public sealed class T_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS : Valued<string> { internal T_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS(string item) : base(61, item) { } }
            public static token NewT_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS(string item) => new T_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS(item);
            public sealed class T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION : Valued<string> { internal T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(string item) : base(62, item) { } }
            public static token NewT_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(string item) => new T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION(item);
            public sealed class T_PROPERTYTYPE_CALCFORMULA : Valued<string> { internal T_PROPERTYTYPE_CALCFORMULA(string item) : base(63, item) { } }
            public static token NewT_PROPERTYTYPE_CALCFORMULA(string item) => new T_PROPERTYTYPE_CALCFORMULA(item);
            /// <summary>
            /// The boolean property kind keeps its value as text as well. Only T_INT, T_BIGINT and
            /// T_REAL carry numbers already parsed.
            /// </summary>
            public sealed class T_PROPERTYTYPE_BOOLEAN : Valued<string> { internal T_PROPERTYTYPE_BOOLEAN(string item) : base(64, item) { } }
            public static token NewT_PROPERTYTYPE_BOOLEAN(string item) => new T_PROPERTYTYPE_BOOLEAN(item);
            /// <summary>
            /// T_ID holds a bare word that is not a keyword, in its source spelling, or a quoted
            /// name without its quotes. A keyword word that starts a property is also rewritten to
            /// T_ID.
            /// </summary>
            public sealed class T_ID : Valued<string> { internal T_ID(string item) : base(206, item) { } }
            public static token NewT_ID(string item) => new T_ID(item);
            /// <summary>
            /// Date and time literals keep their digits plus an upper-case suffix as text: "123dt"
            /// gives T_DATETIME 123DT, "123d" gives T_DATE 123D and "123t" gives T_TIME 123T. The
            /// suffix counts only when no letter, digit or '_' follows it.
            /// </summary>
            public sealed class T_DATETIME : Valued<string> { internal T_DATETIME(string item) : base(208, item) { } }
            public static token NewT_DATETIME(string item) => new T_DATETIME(item);
            public sealed class T_TIME : Valued<string> { internal T_TIME(string item) : base(209, item) { } }
            public static token NewT_TIME(string item) => new T_TIME(item);
            public sealed class T_DATE : Valued<string> { internal T_DATE(string item) : base(210, item) { } }
            public static token NewT_DATE(string item) => new T_DATE(item);
            /// <summary>
            /// Holds the unescaped text without the enclosing quotes: the source 'it''s' gives
            /// it's.
            /// </summary>
            public sealed class T_STRING : Valued<string> { internal T_STRING(string item) : base(211, item) { } }
            public static token NewT_STRING(string item) => new T_STRING(item);
            /// <summary>
            /// The lexer sizes integer literals: T_INT when the digits fit int, otherwise T_BIGINT
            /// when they fit long, otherwise T_REAL.
            /// </summary>
            public sealed class T_BIGINT : Valued<long> { internal T_BIGINT(long item) : base(212, item) { } }
            public static token NewT_BIGINT(long item) => new T_BIGINT(item);
            public sealed class T_INT : Valued<int> { internal T_INT(int item) : base(213, item) { } }
            public static token NewT_INT(int item) => new T_INT(item);
            /// <summary>
            /// Holds a decimal parsed with the invariant culture. It comes from a literal with a
            /// fractional part, such as 1.5, or from an integer too long for long.
            /// </summary>
            public sealed class T_REAL : Valued<decimal> { internal T_REAL(decimal item) : base(214, item) { } }
            public static token NewT_REAL(decimal item) => new T_REAL(item);
        }

        /// <summary>The token ids: one per token case, plus the parser's error and end-of-input ids.</summary>
        public enum tokenId
        {
            /// <summary>
            /// Each TOKEN_T_ value must equal the Tag of the token with the same name. The lexer
            /// tests tokens with comparisons such as Tag == (int)tokenId.TOKEN_T_ID.
            /// </summary>
            TOKEN_T_PLUSEQ = 0,
            TOKEN_T_MINUSEQ = 1,
            TOKEN_T_MULTEQ = 2,
            TOKEN_T_DIVEQ = 3,
            TOKEN_T_COLON = 4,
            TOKEN_T_COLONCOLON = 5,
            TOKEN_T_BAR = 6,
            TOKEN_T_AMPERSAND = 7,
            TOKEN_T_QUESTIONMARK = 8,
            /// <summary>
            /// TOKEN_T_LCURLY, TOKEN_T_RCURLY and TOKEN_T_SEMICOLON are the three ids MaybeProperty
            /// accepts before a property name.
            /// </summary>
            TOKEN_T_LCURLY = 9,
            TOKEN_T_RCURLY = 10,
            TOKEN_T_EQUAL = 11,
            TOKEN_T_LT = 12,
            TOKEN_T_GT = 13,
            TOKEN_T_SEMICOLON = 14,
            TOKEN_T_LPAR = 15,
            TOKEN_T_RPAR = 16,
            TOKEN_T_LBRACK = 17,
            TOKEN_T_RBRACK = 18,
            TOKEN_T_PLUS = 19,
            TOKEN_T_MINUS = 20,
            TOKEN_T_MULT = 21,
            TOKEN_T_FSLASH = 22,
            TOKEN_T_COMMA = 23,
            TOKEN_T_ASSIGN = 24,
            TOKEN_T_NOTEQUAL = 25,
            TOKEN_T_LE = 26,
            TOKEN_T_GE = 27,
            TOKEN_T_DOT = 28,
            TOKEN_T_DOTDOT = 29,
            /// <summary>
            /// 30–64 are the property-value kinds, in the same order as their token classes.
            /// </summary>
            TOKEN_T_PROPERTYTYPE_TEXTEXPRESSION = 30,
            TOKEN_T_PROPERTYTYPE_TABLEVIEW = 31,
            TOKEN_T_PROPERTYTYPE_TABLERELATION = 32,
            TOKEN_T_PROPERTYTYPE_TABLEFILTER = 33,
            TOKEN_T_PROPERTYTYPE_STYLEEXPRESSION = 34,
            TOKEN_T_PROPERTYTYPE_STRINGLITERAL = 35,
            TOKEN_T_PROPERTYTYPE_REFERENCE = 36,
            TOKEN_T_PROPERTYTYPE_PERMISSION = 37,
            TOKEN_T_PROPERTYTYPE_PAGEFIELDREFERENCE = 38,
            TOKEN_T_PROPERTYTYPE_ORDERBY = 39,
            TOKEN_T_PROPERTYTYPE_OPTIONVALUES = 40,
            TOKEN_T_PROPERTYTYPE_OBJECTREFERENCE = 41,
            TOKEN_T_PROPERTYTYPE_MULTILANGUAGE = 42,
            TOKEN_T_PROPERTYTYPE_MEMBERREFERENCE = 43,
            TOKEN_T_PROPERTYTYPE_LITERALORENUMLITERAL = 44,
            TOKEN_T_PROPERTYTYPE_LITERAL = 45,
            TOKEN_T_PROPERTYTYPE_LABELORENUMLITERAL = 46,
            TOKEN_T_PROPERTYTYPE_LABEL = 47,
            TOKEN_T_PROPERTYTYPE_INTERFACEIMPLEMENTATIONS = 48,
            TOKEN_T_PROPERTYTYPE_INTEGEREXPRESSION = 49,
            TOKEN_T_PROPERTYTYPE_INT32LITERAL = 50,
            TOKEN_T_PROPERTYTYPE_IMAGE = 51,
            TOKEN_T_PROPERTYTYPE_FILTERS = 52,
            TOKEN_T_PROPERTYTYPE_ENUMLITERAL = 53,
            TOKEN_T_PROPERTYTYPE_DECIMALPLACES = 54,
            TOKEN_T_PROPERTYTYPE_DATAITEMLINK = 55,
            TOKEN_T_PROPERTYTYPE_COMMASEPARATEDSTRINGS = 56,
            TOKEN_T_PROPERTYTYPE_COMMASEPARATEDREFERENCES = 57,
            TOKEN_T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIERORLITERAL = 58,
            TOKEN_T_PROPERTYTYPE_COMMASEPARATEDIDENTIFIEREQUALSSTRINGLIST = 59,
            TOKEN_T_PROPERTYTYPE_COMMASEPARATEDFIELDS = 60,
            TOKEN_T_PROPERTYTYPE_COMMASEPARATEDENUMLITERALS = 61,
            TOKEN_T_PROPERTYTYPE_CLIENTSIDEBOOLEANEXPRESSION = 62,
            TOKEN_T_PROPERTYTYPE_CALCFORMULA = 63,
            TOKEN_T_PROPERTYTYPE_BOOLEAN = 64,
            /// <summary>
            /// Lexer.Keywords uses this value as its threshold. Any nullary token field with a tag
            /// at or above it, other than T_EOF, becomes a keyword.
            /// </summary>
            TOKEN_T_XOR = 65,
            TOKEN_T_XMLPORT = 66,
            TOKEN_T_WITH = 67,
            TOKEN_T_WHILE = 68,
            TOKEN_T_WHERE = 69,
            TOKEN_T_VIEWS = 70,
            TOKEN_T_VIEW = 71,
            TOKEN_T_VAR = 72,
            TOKEN_T_VALUE = 73,
            TOKEN_T_USING = 74,
            TOKEN_T_USERCONTROL = 75,
            TOKEN_T_UPPERLIMIT = 76,
            TOKEN_T_UNTIL = 77,
            TOKEN_T_TYPE = 78,
            TOKEN_T_TRUE = 79,
            TOKEN_T_TRIGGER = 80,
            TOKEN_T_TO = 81,
            TOKEN_T_THEN = 82,
            TOKEN_T_TEXTELEMENT = 83,
            TOKEN_T_TEXTCONST = 84,
            TOKEN_T_TEXTATTRIBUTE = 85,
            TOKEN_T_TESTREQUESTPAGE = 86,
            TOKEN_T_TESTPAGE = 87,
            TOKEN_T_TEMPORARY = 88,
            TOKEN_T_TABLEEXTENSION = 89,
            TOKEN_T_TABLEELEMENT = 90,
            TOKEN_T_TABLEDATA = 91,
            TOKEN_T_TABLE = 92,
            TOKEN_T_SYSTEMPART = 93,
            TOKEN_T_SYSTEMACTION = 94,
            TOKEN_T_SYSTEM = 95,
            TOKEN_T_SUM = 96,
            TOKEN_T_SORTING = 97,
            TOKEN_T_SEPARATOR = 98,
            TOKEN_T_SCHEMA = 99,
            TOKEN_T_REQUESTPAGE = 100,
            TOKEN_T_REPORTEXTENSION = 101,
            TOKEN_T_REPORT = 102,
            TOKEN_T_REPEATER = 103,
            TOKEN_T_REPEAT = 104,
            TOKEN_T_RENDERING = 105,
            TOKEN_T_RECORD = 106,
            TOKEN_T_QUERY = 107,
            TOKEN_T_PROTECTED = 108,
            TOKEN_T_PROFILEEXTENSION = 109,
            TOKEN_T_PROFILE = 110,
            TOKEN_T_PROCEDURE = 111,
            TOKEN_T_PERMISSIONSETEXTENSION = 112,
            TOKEN_T_PERMISSIONSET = 113,
            TOKEN_T_PART = 114,
            TOKEN_T_PAGEEXTENSION = 115,
            TOKEN_T_PAGECUSTOMIZATION = 116,
            TOKEN_T_PAGE = 117,
            TOKEN_T_ORDER = 118,
            TOKEN_T_OR = 119,
            TOKEN_T_OPTION = 120,
            TOKEN_T_OF = 121,
            TOKEN_T_NOT = 122,
            TOKEN_T_NAMESPACE = 123,
            TOKEN_T_MOVELAST = 124,
            TOKEN_T_MOVEFIRST = 125,
            TOKEN_T_MOVEBEFORE = 126,
            TOKEN_T_MOVEAFTER = 127,
            TOKEN_T_MODIFY = 128,
            TOKEN_T_MOD = 129,
            TOKEN_T_MIN = 130,
            TOKEN_T_MAX = 131,
            TOKEN_T_LOOKUP = 132,
            TOKEN_T_LOCAL = 133,
            TOKEN_T_LAYOUT = 134,
            TOKEN_T_LABELS = 135,
            TOKEN_T_LABEL = 136,
            TOKEN_T_KEYS = 137,
            TOKEN_T_KEY = 138,
            TOKEN_T_IS = 139,
            TOKEN_T_INTERNAL = 140,
            TOKEN_T_INTERFACE = 141,
            TOKEN_T_IN = 142,
            TOKEN_T_IMPLEMENTS = 143,
            TOKEN_T_IF = 144,
            TOKEN_T_GROUP = 145,
            TOKEN_T_GRID = 146,
            TOKEN_T_FOREACH = 147,
            TOKEN_T_FOR = 148,
            TOKEN_T_FIXED = 149,
            TOKEN_T_FILTER = 150,
            TOKEN_T_FILEUPLOADACTION = 151,
            TOKEN_T_FIELDS = 152,
            TOKEN_T_FIELDGROUPS = 153,
            TOKEN_T_FIELDGROUP = 154,
            TOKEN_T_FIELDELEMENT = 155,
            TOKEN_T_FIELDATTRIBUTE = 156,
            TOKEN_T_FIELD = 157,
            TOKEN_T_FALSE = 158,
            TOKEN_T_EXTENDS = 159,
            TOKEN_T_EXIT = 160,
            TOKEN_T_EXIST = 161,
            TOKEN_T_EVENT = 162,
            TOKEN_T_ENUMEXTENSION = 163,
            TOKEN_T_ENUM = 164,
            TOKEN_T_ENTITLEMENT = 165,
            TOKEN_T_END = 166,
            TOKEN_T_ELSE = 167,
            TOKEN_T_ELEMENTS = 168,
            TOKEN_T_DOWNTO = 169,
            TOKEN_T_DOTNET = 170,
            TOKEN_T_DO = 171,
            TOKEN_T_DIV = 172,
            TOKEN_T_DESCENDING = 173,
            TOKEN_T_DATASET = 174,
            TOKEN_T_DATAITEM = 175,
            TOKEN_T_CUSTOMIZES = 176,
            TOKEN_T_CUSTOMACTION = 177,
            TOKEN_T_CUEGROUP = 178,
            TOKEN_T_COUNT = 179,
            TOKEN_T_CONTROLADDIN = 180,
            TOKEN_T_CONST = 181,
            TOKEN_T_COLUMN = 182,
            TOKEN_T_CODEUNIT = 183,
            TOKEN_T_CHARTPART = 184,
            TOKEN_T_CASE = 185,
            TOKEN_T_BREAK = 186,
            TOKEN_T_BEGIN = 187,
            TOKEN_T_AVERAGE = 188,
            TOKEN_T_ASSERTERROR = 189,
            TOKEN_T_ASSEMBLY = 190,
            TOKEN_T_ASCENDING = 191,
            TOKEN_T_AS = 192,
            TOKEN_T_ARRAY = 193,
            TOKEN_T_AREA = 194,
            TOKEN_T_AND = 195,
            TOKEN_T_ANALYSISVIEWS = 196,
            TOKEN_T_ANALYSISVIEW = 197,
            TOKEN_T_ADDLAST = 198,
            TOKEN_T_ADDFIRST = 199,
            TOKEN_T_ADDBEFORE = 200,
            TOKEN_T_ADDAFTER = 201,
            TOKEN_T_ADD = 202,
            TOKEN_T_ACTIONS = 203,
            TOKEN_T_ACTIONREF = 204,
            TOKEN_T_ACTION = 205,
            /// <summary>
            /// The id MaybeProperty checks before rewriting a keyword name to an identifier.
            /// </summary>
            TOKEN_T_ID = 206,
            TOKEN_T_EOF = 207,
            TOKEN_T_DATETIME = 208,
            TOKEN_T_TIME = 209,
            TOKEN_T_DATE = 210,
            TOKEN_T_STRING = 211,
            TOKEN_T_BIGINT = 212,
            TOKEN_T_INT = 213,
            TOKEN_T_REAL = 214,
            /// <summary>
            /// TOKEN_error and TOKEN_end_of_input have no case in token; their numbers follow the
            /// last token tag, 214.
            /// </summary>
            TOKEN_error = 215,
            TOKEN_end_of_input = 217,
        }
    }
}
