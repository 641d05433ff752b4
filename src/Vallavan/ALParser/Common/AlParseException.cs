using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Vallavan.Syntax;

namespace Vallavan.ALParser.Common
{
    /// <summary>One error found while parsing a compilation unit.</summary>
    public interface IParseError
    {
        /// <summary>The character index in the source where the error stands.</summary>
        int Position();

        /// <summary>The line, column and reason, e.g. "(3,5): ';' expected".</summary>
        string ShortMessage();

        /// <summary>The header, the short message and the source line with a caret under the column.</summary>
        string LongMessage(string header);
    }

    /// <summary>A syntax error at a place in a source text.</summary>
    public sealed class ParseError : IParseError
    {
        public ParseError(Syntax.Position position, string reason, string text)
        {
            At = position;
            Reason = reason;
            Text = text;
        }

        public Syntax.Position At { get; }

        public string Reason { get; }

        public string Text { get; }

        public int Position() => At.StartIndex;

        public string ShortMessage() => $"({At.Line},{At.Column}): {Reason}";

        public string LongMessage(string header)
        {
            var line = (Text ?? "").Split('\n').ElementAtOrDefault(At.Line - 1)?.TrimEnd('\r') ?? "";
            return $"{header}\n{ShortMessage()}\n{line}\n{new string(' ', Math.Max(0, At.Column - 1))}^";
        }
    }

    /// <summary>A compilation unit that does not parse, with its errors.</summary>
    public sealed class AlParseException : Exception
    {
        public AlParseException(FSharpList<IParseError> parseErrors)
            : base("AL parse error " + string.Join("; ", parseErrors.Select(e => e.ShortMessage())))
        {
            ParseErrors = parseErrors;
        }

        public FSharpList<IParseError> ParseErrors { get; }
    }
}
