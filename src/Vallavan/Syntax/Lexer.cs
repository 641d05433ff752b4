/*
 * Converts AL source into a flat array of tokens in one forward pass. Tokenize seeds a Scanner
 * with a case-insensitive symbol set and any directive strings. Run then repeatedly skips trivia
 * and dispatches on the next character to the word, quoted-name, string, number or operator
 * reader. Preprocessor lines are handled while skipping trivia: they switch the Scanner's active
 * flag and condition stack, and text in a branch not taken is consumed one character at a time. A
 * name that begins an element and is followed by '=' switches into property mode, which captures
 * the raw value text and passes it to a converter chosen by that name. TokenizeSpan lexes such a
 * value again later, with property and preprocessor handling off and positions offset into the
 * whole text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.FSharp.Collections;

namespace Vallavan.Syntax
{
    /// <summary>
    /// Turns AL source text into tokens. Keywords are case-insensitive; "quoted" names are T_ID;
    /// 'strings' are T_STRING with '' unescaped. A property (Name = value; at the start of an
    /// element, after {, } or ;) is lexed as T_ID, T_EQUAL and one property token carrying the raw
    /// value up to its ';', made by the converter of that property (see Properties). Preprocessor
    /// lines (#if/#elif/#else/#endif, #define/#undef, #region/#endregion, #pragma) are read against
    /// the symbols given; the text of a branch not taken yields no tokens.
    /// </summary>
    public static class Lexer
    {
        /// <summary>
        /// The symbol set uses OrdinalIgnoreCase, so '#if Debug' matches a symbol named DEBUG. A
        /// null symbol set or a null directive list counts as empty. The result ends with the last
        /// real token: Run adds no T_EOF, and EndOf gives the position where one belongs.
        /// </summary>
        public static ImmutableArray<LexToken> Tokenize(string text, FSharpSet<PreprocessorSymbol> symbols, FSharpList<CompilerDirective> directives)
        {
            var defined = new HashSet<string>((symbols ?? SetModule.Empty<PreprocessorSymbol>()).Select(s => s.Name), StringComparer.OrdinalIgnoreCase);
            // A leading U+FEFF byte-order mark is skipped by starting at index 1. Token StartIndex
            // values still count it, while line and column start at 1 after it.
            var start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
            var scanner = new Scanner(text, start, text.Length, 1, 1, defined, properties: true);
            foreach (var directive in directives ?? FSharpList<CompilerDirective>.Empty)
                if (directive.Text.TrimStart().StartsWith('#')) scanner.Directive(directive.Text.TrimStart().Substring(1), new Position(0, 0, 1, 1));
            return scanner.Run();
        }

        /// <summary>The tokens of a stretch of text (a property value), with positions in the whole text; no property or preprocessor lexing.</summary>
        internal static ImmutableArray<LexToken> TokenizeSpan(string value, Position at) =>
            new Scanner(value, 0, value.Length, at.Line, at.Column, null, properties: false) { shift = at.StartIndex }.Run();

        /// <summary>The position just past the text, where T_EOF stands.</summary>
        public static Position EndOf(string text)
        {
            int line = 1, column = 1;
            foreach (var c in text) { if (c == '\n') { line++; column = 1; } else column++; }
            return new Position(text.Length, text.Length, line, column);
        }

        /// <summary>The keywords by lower-case spelling: each nullary T_ keyword token is its name.</summary>
        internal static readonly Dictionary<string, Parser.token> Keywords =
            typeof(Parser.token).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(Parser.token) && f.Name != "T_EOF")
                .Select(f => (Name: f.Name.Substring(2).ToLowerInvariant(), Token: (Parser.token)f.GetValue(null)))
                .Where(k => k.Token.Tag >= (int)Parser.tokenId.TOKEN_T_XOR)
                .ToDictionary(k => k.Name, k => k.Token, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reverse of Keywords, keyed by Tag. It needs every keyword token to have a distinct tag,
        /// because ToDictionary throws on a repeated key.
        /// </summary>
        private static readonly Dictionary<int, string> KeywordNames = Keywords.ToDictionary(k => k.Value.Tag, k => k.Key);

        /// <summary>The spelling of a keyword token (lower case), or null.</summary>
        public static string KeywordName(Parser.token token) => KeywordNames.TryGetValue(token.Tag, out var name) ? name : null;

        /// <summary>
        /// FirstOrDefault searches this table in order, so each two-character operator is listed
        /// before any one-character operator that is its prefix. Thus ":=" lexes as T_ASSIGN rather
        /// than T_COLON then T_EQUAL, and ".." as T_DOTDOT rather than two T_DOT.
        /// </summary>
        private static readonly (string Text, Parser.token Token)[] Operators =
        [
            (":=", Parser.token.T_ASSIGN), ("+=", Parser.token.T_PLUSEQ), ("-=", Parser.token.T_MINUSEQ), ("*=", Parser.token.T_MULTEQ),
            ("/=", Parser.token.T_DIVEQ), ("::", Parser.token.T_COLONCOLON), ("<>", Parser.token.T_NOTEQUAL), ("<=", Parser.token.T_LE),
            (">=", Parser.token.T_GE), ("..", Parser.token.T_DOTDOT), (":", Parser.token.T_COLON), ("|", Parser.token.T_BAR),
            ("&", Parser.token.T_AMPERSAND), ("?", Parser.token.T_QUESTIONMARK), ("{", Parser.token.T_LCURLY), ("}", Parser.token.T_RCURLY),
            ("=", Parser.token.T_EQUAL), ("<", Parser.token.T_LT), (">", Parser.token.T_GT), (";", Parser.token.T_SEMICOLON),
            ("(", Parser.token.T_LPAR), (")", Parser.token.T_RPAR), ("[", Parser.token.T_LBRACK), ("]", Parser.token.T_RBRACK),
            ("+", Parser.token.T_PLUS), ("-", Parser.token.T_MINUS), ("*", Parser.token.T_MULT), ("/", Parser.token.T_FSLASH),
            (",", Parser.token.T_COMMA), (".", Parser.token.T_DOT),
        ];

        /// <summary>
        /// Holds the mutable cursor for one lexing pass: the window [pos, end), the 1-based line
        /// and column of pos, the token builder and the preprocessor state.
        /// </summary>
        private sealed class Scanner
        {
            private readonly string text;
            private readonly int end;
            /// <summary>
            /// Symbols tested by #if. Null turns preprocessor handling off entirely, which is how
            /// TokenizeSpan lexes a value.
            /// </summary>
            private readonly HashSet<string> defined;
            /// <summary>
            /// When false, a name followed by '=' is lexed as ordinary tokens instead of starting a
            /// property value.
            /// </summary>
            private readonly bool properties;
            private readonly ImmutableArray<LexToken>.Builder tokens = ImmutableArray.CreateBuilder<LexToken>();
            // One entry per open #if: whether its enclosing text is read, and whether a branch was taken.
            private readonly Stack<(bool Outer, bool Taken)> conditions = new();
            /// <summary>
            /// False inside an #if branch not taken. SkipTrivia then consumes every character
            /// without producing tokens until a directive turns it back on.
            /// </summary>
            private bool active = true;
            private int pos, line, column;
            // Where the text starts in the whole source (a property value is lexed on its own).
            internal int shift;
            /// <summary>
            /// True from the start or a newline until the first non-whitespace character. Only
            /// while it is true does '#' begin a preprocessor line.
            /// </summary>
            private bool lineStart = true;

            /// <summary>
            /// start and end bound the window. line and column belong to start, and for
            /// TokenizeSpan they are the value's place in the whole source.
            /// </summary>
            public Scanner(string text, int start, int end, int line, int column, HashSet<string> defined, bool properties)
            {
                this.text = text;
                this.end = end;
                this.defined = defined;
                this.properties = properties;
                pos = start;
                this.line = line;
                this.column = column;
            }

            /// <summary>
            /// Lookahead that returns '\0' past the window, so callers can test At(1) or At(2) near
            /// the end without bounds checks. '\0' is neither a letter, a digit nor the start of
            /// any operator.
            /// </summary>
            private char At(int offset) => pos + offset < end ? text[pos + offset] : '\0';

            /// <summary>
            /// Start of the current character, with StartIndex and StopIndex both shifted into the
            /// whole source. Add later widens StopIndex.
            /// </summary>
            private Position Here => new(pos + shift, pos + shift, line, column);

            private void Advance(int count = 1)
            {
                // Moves up to count characters but never past end, keeping line, column and
                // lineStart in step. '\n' starts a new line at column 1, and any other character,
                // '\r' included, adds one column.
                for (var i = 0; i < count && pos < end; i++, pos++)
                {
                    if (text[pos] == '\n') { line++; column = 1; lineStart = true; }
                    else { column++; if (!char.IsWhiteSpace(text[pos])) lineStart = false; }
                }
            }

            /// <summary>
            /// Ends the token at its last consumed character, inclusive. For "begin" at index 10,
            /// pos is 15 after reading it, so StopIndex is 14. Math.Max keeps StopIndex at
            /// StartIndex when nothing was consumed.
            /// </summary>
            private void Add(Parser.token token, Position start) =>
                tokens.Add(new LexToken(token, start with { StopIndex = Math.Max(start.StartIndex, pos + shift - 1) }));

            public ImmutableArray<LexToken> Run()
            {
                while (true)
                {
                    // Trivia skipping also runs directives and consumes inactive text. So when it
                    // returns with pos < end, the scanner is active and at the first character of
                    // a token.
                    SkipTrivia();
                    if (pos >= end) break;
                    var start = Here;
                    var c = At(0);
                    // char.IsLetter accepts any Unicode letter, so non-ASCII names lex as words.
                    // Digits may follow the first character but cannot lead.
                    if (char.IsLetter(c) || c == '_') Word(start);
                    else if (c == '"')
                    {
                        // A quoted name runs to the next '"', may span lines and has no escape for
                        // an inner quote. The quotes are dropped, so "Begin" gives T_ID Begin,
                        // never a keyword.
                        var close = text.IndexOf('"', pos + 1, end - pos - 1);
                        if (close < 0) throw new SyntaxErrorException("unterminated quoted identifier", start);
                        var name = text.Substring(pos + 1, close - pos - 1);
                        Advance(close + 1 - pos);
                        Add(Parser.token.NewT_ID(name), start);
                        // A quoted name can start a property just as a bare word can.
                        MaybeProperty(name);
                    }
                    else if (c == '\'') { var s = ReadString(start); Add(Parser.token.NewT_STRING(s), start); }
                    else if (char.IsDigit(c)) Number(start);
                    else
                    {
                        // Takes the first Operators entry whose text occurs at pos and lies wholly
                        // inside the window. A character with no entry, such as '@' or a '#' that
                        // is not at a line start, is a syntax error.
                        var op = Operators.FirstOrDefault(o => string.CompareOrdinal(text, pos, o.Text, 0, o.Text.Length) == 0 && pos + o.Text.Length <= end);
                        if (op.Text == null) throw new SyntaxErrorException($"unexpected character '{c}'", start);
                        Advance(op.Text.Length);
                        Add(op.Token, start);
                    }
                }
                // Every #if must be closed by the end of the text. A condition still open here is
                // reported at the end position.
                if (conditions.Count > 0) throw new SyntaxErrorException("#endif expected", Here);
                return tokens.ToImmutable();
            }

            private void SkipTrivia()
            {
                while (pos < end)
                {
                    var c = At(0);
                    // A '#' opens a directive only at the start of a line and only when symbols
                    // were given. It is checked before the active test, so #elif, #else and #endif
                    // inside a skipped branch still switch lexing back on.
                    if (c == '#' && lineStart && defined != null)
                    {
                        var start = Here;
                        // The directive runs to the next '\n' or to the window end. The newline is
                        // left for the whitespace branch. A trailing '\r' stays in the directive
                        // text, where Directive's Trim removes it.
                        var eol = text.IndexOf('\n', pos);
                        if (eol < 0 || eol > end) eol = end;
                        var directive = text.Substring(pos + 1, eol - pos - 1);
                        Advance(eol - pos);
                        Directive(directive, start);
                    }
                    else if (!active) Advance();
                    else if (char.IsWhiteSpace(c)) Advance();
                    else if (c == '/' && At(1) == '/') { while (pos < end && At(0) != '\n') Advance(); }
                    else if (c == '/' && At(1) == '*')
                    {
                        var start = Here;
                        var close = text.IndexOf("*/", pos + 2, end - pos - 2, StringComparison.Ordinal);
                        if (close < 0) throw new SyntaxErrorException("unterminated comment", start);
                        Advance(close + 2 - pos);
                    }
                    else return;
                }
            }

            /// <summary>A preprocessor line (without its '#').</summary>
            public void Directive(string line, Position at)
            {
                // Splits the line into the directive word and the rest at the first run of
                // whitespace. The word is lower-cased, so #IF and #if are the same.
                var parts = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                var word = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
                var rest = parts.Length > 1 ? parts[1] : "";
                switch (word)
                {
                    case "if":
                        // Pushes the enclosing activity with no branch taken yet. The condition is
                        // evaluated only when the enclosing text is active, so a malformed
                        // condition inside a skipped block raises no error. If the branch is
                        // taken, the top entry is replaced to record that.
                        conditions.Push((active, false));
                        active = active && Condition(rest, at);
                        if (active) conditions.Push((conditions.Pop().Outer, true));
                        break;
                    case "elif":
                    case "else":
                        if (conditions.Count == 0) throw new SyntaxErrorException($"#{word} without #if", at);
                        var (outer, taken) = conditions.Pop();
                        // A later branch becomes active only if the enclosing text is active, no
                        // earlier branch was taken and, for #elif, its condition holds. Trace with
                        // A undefined and B defined: '#if A' leaves (true,false); '#elif B'
                        // activates and pushes (true,true); a following '#else' computes true &&
                        // !true and is skipped.
                        active = outer && !taken && (word == "else" || Condition(rest, at));
                        conditions.Push((outer, taken || active));
                        break;
                    case "endif":
                        if (conditions.Count == 0) throw new SyntaxErrorException("#endif without #if", at);
                        // Restores the activity that held before the matching #if.
                        active = conditions.Pop().Outer;
                        break;
                    case "define":
                        // Symbols change only in active text. The change affects #if lines from
                        // here on, not earlier ones.
                        if (active) defined.Add(rest.Trim());
                        break;
                    case "undef":
                        if (active) defined.Remove(rest.Trim());
                        break;
                    case "region":
                    case "endregion":
                    case "pragma":
                        // Accepted and ignored, even in active text.
                        break;
                    default:
                        // An unknown word is an error only in active text, so skipped branches may
                        // hold any '#' line.
                        if (active) throw new SyntaxErrorException($"unknown preprocessor directive #{word}", at);
                        break;
                }
            }

            /// <summary>Evaluates a #if condition: symbols, not, and, or, parentheses (also !, &amp;&amp;, ||).</summary>
            private bool Condition(string expression, Position at)
            {
                // Splits the condition into words: names made of letters, digits and '_'; '&&' as
                // and, '||' as or, '!' as not; and every other character on its own. '//' ends the
                // condition. Example: "A && !(B || C)" gives A, and, not, (, B, or, C, ).
                var words = new List<string>();
                for (var i = 0; i < expression.Length;)
                {
                    var c = expression[i];
                    if (c == '/' && i + 1 < expression.Length && expression[i + 1] == '/') break;
                    if (char.IsWhiteSpace(c)) { i++; continue; }
                    if (char.IsLetterOrDigit(c) || c == '_')
                    {
                        var j = i;
                        while (j < expression.Length && (char.IsLetterOrDigit(expression[j]) || expression[j] == '_')) j++;
                        words.Add(expression.Substring(i, j - i));
                        i = j;
                    }
                    else if ((c == '&' || c == '|') && i + 1 < expression.Length && expression[i + 1] == c) { words.Add(c == '&' ? "and" : "or"); i += 2; }
                    else { words.Add(c == '!' ? "not" : c.ToString()); i++; }
                }
                // Recursive descent over the words, with k as the shared cursor. Peek lower-cases,
                // so AND, Or and NOT also act as operators, and a symbol named and, or or not
                // cannot be tested. not binds tightest, then and, then or.
                var k = 0;
                string Peek() => k < words.Count ? words[k].ToLowerInvariant() : "";
                bool Or()
                {
                    var v = And();
                    // And() is always called before it is combined with v, so its words are
                    // consumed even when v already decides the result. Skipping that call would
                    // leave k short and trip the end check.
                    while (Peek() == "or") { k++; v = And() | v; }
                    return v;
                }
                bool And()
                {
                    var v = Not();
                    while (Peek() == "and") { k++; v = Not() & v; }
                    return v;
                }
                bool Not()
                {
                    if (Peek() == "not") { k++; return !Not(); }
                    if (Peek() == "(")
                    {
                        k++;
                        var v = Or();
                        if (Peek() != ")") throw new SyntaxErrorException("')' expected in preprocessor condition", at);
                        k++;
                        return v;
                    }
                    // A symbol must start with a letter, digit or '_'. Running out of words, or
                    // meeting ')' or another character, is an error. The lookup uses the set's own
                    // comparer, which ignores case for a set built by Tokenize.
                    if (k >= words.Count || !(char.IsLetterOrDigit(words[k][0]) || words[k][0] == '_'))
                        throw new SyntaxErrorException("symbol expected in preprocessor condition", at);
                    return defined.Contains(words[k++]);
                }
                // With A defined and B, C undefined, "A or B and C" is A or (B and C), which is
                // true.
                var result = Or();
                // Leftover words, as in "A B" or "A)", mean the condition did not end where the
                // grammar does.
                if (k < words.Count) throw new SyntaxErrorException("end of preprocessor condition expected", at);
                return result;
            }

            /// <summary>
            /// Reads a '...' literal from its opening quote and leaves pos after the closing one.
            /// Newlines are kept. Reaching the end first is an error reported at the opening quote.
            /// </summary>
            private string ReadString(Position start)
            {
                var sb = new System.Text.StringBuilder();
                Advance();
                while (true)
                {
                    if (pos >= end) throw new SyntaxErrorException("unterminated string", start);
                    if (At(0) == '\'')
                    {
                        // A lone quote closes the string. For a pair, the first quote is skipped
                        // here and the second is appended below as text, so 'it''s' yields it's.
                        if (At(1) != '\'') { Advance(); return sb.ToString(); }
                        Advance();
                    }
                    sb.Append(At(0));
                    Advance();
                }
            }

            private void Word(Position start)
            {
                var begin = pos;
                while (pos < end && (char.IsLetterOrDigit(At(0)) || At(0) == '_')) Advance();
                var word = text.Substring(begin, pos - begin);
                // Keywords compares case-insensitively, so BEGIN and Begin both give T_BEGIN. Any
                // other word keeps its source spelling in T_ID.
                Add(Keywords.TryGetValue(word, out var keyword) ? keyword : Parser.token.NewT_ID(word), start);
                MaybeProperty(word);
            }

            /// <summary>After a name that starts an element (after {, } or ;) and is followed by '=': the property value.</summary>
            private void MaybeProperty(string name)
            {
                if (!properties) return;
                var n = tokens.Count;
                // n counts the name token just added, so tokens[n-2] is the token before it. The
                // name may start a property only as the first token or right after {, } or ;.
                if (n > 1 && !(tokens[n - 2].Token.Tag is (int)Parser.tokenId.TOKEN_T_LCURLY or (int)Parser.tokenId.TOKEN_T_RCURLY or (int)Parser.tokenId.TOKEN_T_SEMICOLON)) return;
                var i = pos;
                while (i < end && (text[i] == ' ' || text[i] == '\t' || text[i] == '\r' || text[i] == '\n')) i++;
                if (i >= end || text[i] != '=') return;
                // A keyword used as a property name becomes T_ID, so after '{' the text "Value =
                // 1;" gives T_ID Value, not T_VALUE.
                if (n > 0 && tokens[n - 1].Token.Tag != (int)Parser.tokenId.TOKEN_T_ID)
                    tokens[n - 1] = tokens[n - 1] with { Token = Parser.token.NewT_ID(name) };
                // Only whitespace lies before '=' (checked above). After '=', SkipTrivia also
                // steps over comments before the value starts.
                SkipTrivia();
                var eq = Here;
                Advance();
                Add(Parser.token.T_EQUAL, eq);
                SkipTrivia();
                var valueStart = Here;
                var depth = 0;
                // Scans to the first ';' outside parentheses and brackets. Strings, quoted names
                // and '//' comments are stepped over so that a ';' inside them does not end the
                // value, but they stay in the raw text.
                while (pos < end && !(At(0) == ';' && depth == 0))
                {
                    var c = At(0);
                    // ReadString is used only to move past the string; its result is dropped
                    // because the value keeps the raw source.
                    if (c == '\'') { ReadString(Here); continue; }
                    if (c == '"')
                    {
                        var close = text.IndexOf('"', pos + 1, end - pos - 1);
                        if (close < 0) throw new SyntaxErrorException("unterminated quoted identifier", Here);
                        Advance(close + 1 - pos);
                        continue;
                    }
                    if (c == '/' && At(1) == '/') { while (pos < end && At(0) != '\n') Advance(); continue; }
                    if (c == '(' || c == '[') depth++;
                    else if (c == ')' || c == ']') depth--;
                    else if (c == '{' || c == '}') break;
                    Advance();
                }
                if (At(0) != ';') throw new SyntaxErrorException($"';' expected after the value of {name}", Here);
                // The value is the raw source from its first character to just before the ';',
                // with trailing whitespace trimmed. The ';' is left for Run to emit as
                // T_SEMICOLON. Example: "{ Caption = 'a;b'; }" gives T_LCURLY, T_ID Caption,
                // T_EQUAL, the converter's token holding 'a;b' with its quotes, T_SEMICOLON,
                // T_RCURLY.
                var value = text.Substring(valueStart.StartIndex, pos - valueStart.StartIndex).TrimEnd();
                // The token kind comes from the converter chosen by the property name. An empty
                // value still gets a one-character span, placed at the ';'.
                tokens.Add(new LexToken(Properties.Converter(name).Invoke(value),
                    valueStart with { StopIndex = valueStart.StartIndex + Math.Max(value.Length, 1) - 1 }));
            }

            private void Number(Position start)
            {
                var begin = pos;
                while (char.IsDigit(At(0))) Advance();
                // A '.' counts as a decimal point only before a digit, so "1..5" lexes as T_INT 1,
                // T_DOTDOT, T_INT 5.
                var isDecimal = At(0) == '.' && char.IsDigit(At(1));
                if (isDecimal) { Advance(); while (char.IsDigit(At(0))) Advance(); }
                // Digits that fit int give T_INT and those that fit long give T_BIGINT, so
                // 3000000000, which exceeds 2147483647, is T_BIGINT. Longer runs become T_REAL.
                var digits = text.Substring(begin, pos - begin);
                // Suffixes are tested before the decimal case. They are case-insensitive but
                // stored upper-case: "123dt" gives T_DATETIME 123DT and "123t" gives T_TIME 123T.
                // A suffix letter followed by a letter, digit or '_' is no suffix, so "12Dx" is
                // T_INT 12 and then the word Dx.
                var suffix = char.ToUpperInvariant(At(0));
                if (suffix == 'D' && char.ToUpperInvariant(At(1)) == 'T' && !IsWordChar(At(2))) { Advance(2); Add(Parser.token.NewT_DATETIME(digits + "DT"), start); }
                else if (suffix == 'D' && !IsWordChar(At(1))) { Advance(); Add(Parser.token.NewT_DATE(digits + "D"), start); }
                else if (suffix == 'T' && !IsWordChar(At(1))) { Advance(); Add(Parser.token.NewT_TIME(digits + "T"), start); }
                else if (isDecimal) Add(Parser.token.NewT_REAL(decimal.Parse(digits, CultureInfo.InvariantCulture)), start);
                else if (int.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out var i)) Add(Parser.token.NewT_INT(i), start);
                else if (long.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out var l)) Add(Parser.token.NewT_BIGINT(l), start);
                else Add(Parser.token.NewT_REAL(decimal.Parse(digits, CultureInfo.InvariantCulture)), start);
            }

            private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';
        }
    }
}
