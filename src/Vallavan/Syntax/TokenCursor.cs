using System;
using System.Collections.Immutable;

namespace Vallavan.Syntax
{
    /// <summary>A token with the span of source text it was read from.</summary>
    public sealed record LexToken(Parser.token Token, Position Position);

    /// <summary>A syntax error at a place in the source.</summary>
    public sealed class SyntaxErrorException : Exception
    {
        public SyntaxErrorException(string message, Position position)
            : base($"({position.Line},{position.Column}): {message}")
        {
            Position = position;
            Reason = message;
        }

        public Position Position { get; }

        public string Reason { get; }
    }

    /// <summary>
    /// Reads a lexed token stream front to back for the recursive-descent parsers. Past the last
    /// token it answers T_EOF at the end of the text.
    /// </summary>
    public sealed class TokenCursor
    {
        private readonly ImmutableArray<LexToken> tokens;
        private readonly LexToken end;

        public TokenCursor(ImmutableArray<LexToken> tokens, Position end)
        {
            this.tokens = tokens;
            this.end = new LexToken(Parser.token.T_EOF, end);
        }

        public int Index { get; set; }

        public LexToken Current => At(0);

        public Parser.token Token => Current.Token;

        public Position Position => Current.Position;

        public bool AtEnd => Index >= tokens.Length;

        public LexToken At(int offset) => Index + offset < tokens.Length ? tokens[Index + offset] : end;

        public bool Is(Parser.token token, int offset = 0) => At(offset).Token.Tag == token.Tag;

        public LexToken Next()
        {
            var current = Current;
            if (Index < tokens.Length) Index++;
            return current;
        }

        /// <summary>Consumes the token if it is the one given.</summary>
        public bool Accept(Parser.token token)
        {
            if (!Is(token)) return false;
            Next();
            return true;
        }

        public LexToken Expect(Parser.token token, string what) =>
            Is(token) ? Next() : throw Error($"{what} expected");

        public SyntaxErrorException Error(string message) => new(message, Position);
    }
}
