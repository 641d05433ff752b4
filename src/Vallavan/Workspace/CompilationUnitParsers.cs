using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.ALParser.Common;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Workspace;

/// <summary>Turns a read source file into a compilation unit: the objects it declares, or why it does not parse.</summary>
public static class CompilationUnitParsers {
    /// <summary>
    /// Parses an .al file into its objects (type, name, and the span from the object keyword to its
    /// closing brace). A syntax error gives an Error holding an AlParseException with one error that
    /// names the line and column.
    /// </summary>
    public static CompilationUnitFile defaultParser(PathComparison comparison, Serilog.ILogger logger, SourceFileInfo file, FSharpSet<PreprocessorSymbol> symbols, FSharpList<CompilerDirective> directives) {
        var detected = WorkspaceFileExtensions.TryGetCompilationUnitType(file.Stamp.Path, comparison);
        var type = detected.IsValueSome ? detected.Item : CompilationUnitType.Al;
        FSharpResult<CompilationUnitInfo, Exception> Result(Exception e) => FSharpResult<CompilationUnitInfo, Exception>.NewError(e);
        if (type != CompilationUnitType.Al)
            return new CompilationUnitFile(file.Stamp, file.ModuleId, type, Result(new NotSupportedException($"{file.Stamp.Path}: only .al compilation units are parsed")));
        try {
            var objects = AlObjectParser.Parse(file.Text, symbols, directives).Select(o => {
                var span = (ImmutableArray<Position>)o.GetType().GetProperties().Single(p => p.PropertyType == typeof(ImmutableArray<Position>)).GetValue(o);
                return new AlObjectInfo(new ObjectReference(Extensions.AlObjectType(o), o.NameReference), span[0], At(file.Text, span[0].StopIndex));
            });
            return new CompilationUnitFile(file.Stamp, file.ModuleId, type, FSharpResult<CompilationUnitInfo, Exception>.NewOk(new CompilationUnitInfo(objects.ToImmutableArray())));
        }
        catch (SyntaxErrorException e) {
            var error = new ParseError(e.Position, e.Reason, file.Text);
            logger.Debug("{path}: {error}", file.Stamp.Path, error.ShortMessage());
            return new CompilationUnitFile(file.Stamp, file.ModuleId, type, Result(new AlParseException(ListModule.OfSeq(new IParseError[] { error }))));
        }
    }

    /// <summary>The position of one character of the text, with its line and column.</summary>
    static Position At(string text, int index) {
        var lineStart = text.LastIndexOf('\n', Math.Max(0, Math.Min(index, text.Length) - 1)) + 1;
        var line = 1 + text.Take(lineStart).Count(c => c == '\n');
        return new Position(index, index, line, index - lineStart + 1);
    }
}
