/*
 * Part of the per-object translation agent. The static constructor creates the type's trace. The
 * instance constructor stores the object's translation node id and options, then starts with empty
 * file lists, an empty index and Empty status. The three Print methods turn what the agent holds
 * into readable text: the accepted files, the rejected files with the reason for each, and the
 * indexed translation units. Each printout starts with a header naming the target object and
 * mapping, followed by one indented line per item.
 */
namespace Vallavan.Index.Xliff;

using System.Collections.Immutable;
using System.Linq;
using System.Text;
using Vallavan.Basis;
using Vallavan.Syntax.Xliff;

public sealed partial class ObjectLanguageTranslationIndexAgent
{
    /// <summary>The first segment of the translation ids of the target object's texts.</summary>
    internal TranslationNodeSourceId translationNodeId;

    static ObjectLanguageTranslationIndexAgent()
    {
        // The trace is made once per type and shared by all instances.
        trace = Trace.create<ObjectLanguageTranslationIndexAgent>();
    }

    internal ObjectLanguageTranslationIndexAgent(TranslationNodeSourceId translationNodeId, ObjectLanguageTranslationIndexAgentOptions options)
    {
        this.translationNodeId = translationNodeId;
        this.options = options;
        logger = options.Logger;
        matchTranslationFiles = ImmutableArray<System.Tuple<ContextualizedXliffFile, TranslationFileMatch>>.Empty;
        mismatchingTranslationFiles = ImmutableArray<System.Tuple<ContextualizedXliffFile, TranslationFileMatch>>.Empty;
        matchingTranslationFiles = ImmutableArray<ContextualizedXliffFile>.Empty;
        index = createEmptyMap();
        status = ObjectLanguageTranslationIndexAgentStatus.Empty;
        // The live-instance counter is incremented atomically, so agents created concurrently are
        // all counted.
        System.Threading.Interlocked.Increment(ref instanceCount);
        initLevel = 1;
    }

    public string PrintAcceptedTranslationFiles()
    {
        var text = new StringBuilder($"Translation files accepted for {fmtQref(options.TargetObject)} ({options.Mapping}):");
        // AppendLine comes before each name, so the text never ends with a newline and an empty
        // list prints just the header.
        foreach (var file in matchingTranslationFiles)
            text.AppendLine().Append("  ").Append(file.Metadata.Path.Name);
        return text.ToString();
    }

    public string PrintRejectedTranslationFiles()
    {
        var text = new StringBuilder($"Translation files rejected for {fmtQref(options.TargetObject)} ({options.Mapping}):");
        // Each System.Tuple is deconstructed into the file and its match. The match prints through
        // its ToString, for example "Foo.xlf: OtherModule".
        foreach (var (file, match) in mismatchingTranslationFiles)
            text.AppendLine().Append("  ").Append(file.Metadata.Path.Name).Append(": ").Append(match);
        return text.ToString();
    }

    public string PrintTranslations(bool includeSourceText)
    {
        var text = new StringBuilder($"Translations of {fmtQref(options.TargetObject)} ({options.Mapping}):");
        // Sorting by the key's string form keeps the output order stable whatever order the map
        // holds. A key with two units produces two lines, each repeating the key.
        foreach (var entry in index.OrderBy(e => e.Key.ToString()))
            foreach (var unit in entry.Value)
            {
                text.AppendLine().Append("  ").Append(entry.Key).Append(": ");
                // With includeSourceText false, a line reads "  key: target"; with it true, it
                // reads "  key: source -> target".
                if (includeSourceText)
                    text.Append(unit.Source).Append(" -> ");
                text.Append(unit.Target);
            }
        return text.ToString();
    }
}
