/*
 * Builds the workspace translation index agent from a symbol index and a logger. The set of
 * language mappings is derived once, at construction, from the symbols' translation files. The
 * events and both object-agent maps start empty. New is the public way to create the agent.
 */
namespace Vallavan.Index.Xliff;

using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Control;
using Serilog;

public sealed partial class WorkspaceLanguageTranslationIndexAgent
{
    internal WorkspaceLanguageTranslationIndexAgent(WorkspaceSymbolIndex symbols, ILogger logger)
    {
        this.symbols = symbols;
        this.logger = logger;
        // Because LanguageToLanguage is a record, equal pairs collapse into one entry. Three files
        // translating the same source to the same target give a single mapping.
        languageMappings = symbols.TranslationFiles.Select(file => file.Languages).ToImmutableHashSet();
        objectTranslationIndexCreated = new FSharpEvent<ImmutableArray<ObjectLanguageTranslationKey>>();
        objectTranslationIndexDestroyed = new FSharpEvent<ImmutableArray<ObjectLanguageTranslationKey>>();
        objectsAgentsSnapshot = ImmutableDictionary<ObjectLanguageTranslationKey, ObjectLanguageTranslationIndexAgent>.Empty;
        objectAgentsUnsafe = new Dictionary<ObjectLanguageTranslationKey, ObjectLanguageTranslationIndexAgent>();
    }

    /// <summary>The translation index of a workspace's symbols, over the language mappings of its translation files.</summary>
    public static WorkspaceLanguageTranslationIndexAgent New(WorkspaceSymbolIndex symbols, ILogger logger) => new WorkspaceLanguageTranslationIndexAgent(symbols, logger);
}
