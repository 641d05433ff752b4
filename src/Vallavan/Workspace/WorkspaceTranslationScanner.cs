using System.Collections.Immutable;
using System.Xml;
using System.Xml.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;
using Vallavan.Syntax.Xliff;

namespace Vallavan.Workspace;

/// <summary>Finds the translation (XLIFF) files of a module.</summary>
public static class WorkspaceTranslationScanner {
    public enum LoadKind {
        /// <summary>Only what the file element says: its source and target language.</summary>
        Metadata,
    }

    public static FilePathPattern TranslationFilePathPattern { get; } = new("*.xlf");

    /// <summary>
    /// The translation files below the module's path, read one by one when the sequence is
    /// iterated; a file that cannot be read is logged and left out.
    /// </summary>
    public static global::FSharp.Control.IAsyncEnumerable<TranslationFileMetadata> loadTranslationFilesFromModuleAgentAsync(IWorkspaceModuleAgent agent, LoadKind kind, Vallavan.Syntax.Xliff.AcceptedLanguages sourceLanguages, Vallavan.Syntax.Xliff.AcceptedLanguages targetLanguages, FSharpOption<CancellationToken> cancellationToken, ILogger logger) {
        IWorkspaceFileScope scope = agent;
        var files = scope.FileProvider.GetFiles(scope.Path, PathRecursionDepth.Bottom, TranslationFilePathPattern);
        return global::FSharp.Control.AsyncSeq.choose(
            FuncConvert.FromFunc<FSharpOption<TranslationFileMetadata>, FSharpOption<TranslationFileMetadata>>(m => m),
            global::FSharp.Control.AsyncSeq.ofSeqAsync(files.Select(path => Asyncs.FromTask(ct => readMetadataAsync(scope.FileProvider, path, logger, ct)))));
    }

    static async Task<FSharpOption<TranslationFileMetadata>> readMetadataAsync(IFileProvider provider, FilePath path, ILogger logger, CancellationToken ct) {
        try {
            await using Stream s = provider.OpenRead(path);
            using var reader = XmlReader.Create(s, new XmlReaderSettings { Async = true, DtdProcessing = DtdProcessing.Ignore });
            while (await reader.ReadAsync()) {
                ct.ThrowIfCancellationRequested();
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "file")
                    return new TranslationFileMetadata(path, reader.GetAttribute("source-language"), reader.GetAttribute("target-language"));
            }
            logger.Warning("Translation file {path} has no file element.", path.Name);
        } catch (Exception ex) when (ex is not OperationCanceledException) {
            logger.Warning(ex, "Could not read translation file {path}.", path.Name);
        }
        return null;
    }

    /// <summary>
    /// The trans-units of a translation file, each under the translation id its Xliff Generator
    /// note gives; a unit without such a note is left out, and a file that cannot be read gives none.
    /// </summary>
    public static async Task<ImmutableArray<ContextualizedXliffTranslationUnit>> readTranslationUnitsAsync(IFileProvider provider, FilePath path, ILogger logger, CancellationToken ct) {
        var units = ImmutableArray.CreateBuilder<ContextualizedXliffTranslationUnit>();
        try {
            await using Stream s = provider.OpenRead(path);
            XDocument document = await XDocument.LoadAsync(s, LoadOptions.None, ct);
            foreach (XElement unit in document.Descendants().Where(e => e.Name.LocalName == "trans-unit")) {
                string note = unit.Elements().FirstOrDefault(e => e.Name.LocalName == "note" && (string)e.Attribute("from") == "Xliff Generator")?.Value;
                var id = note == null ? null : TranslationId.TryParse(note);
                if (id == null) {
                    logger.Debug("Trans-unit {id} of {path} has no translation id.", (string)unit.Attribute("id"), path.Name);
                    continue;
                }
                units.Add(new ContextualizedXliffTranslationUnit(id.Value, unit.Elements().FirstOrDefault(e => e.Name.LocalName == "source")?.Value,
                    unit.Elements().FirstOrDefault(e => e.Name.LocalName == "target")?.Value));
            }
        } catch (Exception ex) when (ex is not OperationCanceledException) {
            logger.Warning(ex, "Could not read translation file {path}.", path.Name);
        }
        return units.ToImmutable();
    }
}
