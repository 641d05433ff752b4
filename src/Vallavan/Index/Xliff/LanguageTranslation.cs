namespace Vallavan.Index.Xliff;

using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;

/// <summary>A translation direction: from a source language to a target language.</summary>
[Serializable]
public sealed record LanguageToLanguage(LanguageTag Source, LanguageTag Target)
{
    public override string ToString() => $"{Source.Name} -> {Target.Name}";
}

/// <summary>A translation file in the context of the module it lies in, read through that module's files.</summary>
[Serializable]
public sealed record ContextualizedXliffFile(Guid ModuleId, IFileProvider FileProvider, TranslationFileMetadata Metadata)
{
    public LanguageToLanguage Languages => new LanguageToLanguage(new LanguageTag(Metadata.SourceLanguage), new LanguageTag(Metadata.TargetLanguage));
}

/// <summary>Whether a translation file applies to an object's module and language mapping, or why not.</summary>
[Serializable]
public sealed class TranslationFileMatch
{
    TranslationFileMatch(int tag) { Tag = tag; }

    public int Tag { get; }

    public static TranslationFileMatch Match { get; } = new TranslationFileMatch(0);
    public static TranslationFileMatch OtherModule { get; } = new TranslationFileMatch(1);
    public static TranslationFileMatch OtherLanguages { get; } = new TranslationFileMatch(2);

    public bool IsMatch => Tag == 0;

    public override string ToString() => Tag switch { 0 => "Match", 1 => "OtherModule", _ => "OtherLanguages" };
}

/// <summary>The key of an object's translation index: the object's symbol and the language mapping.</summary>
[Serializable]
public sealed record ObjectLanguageTranslationKey(int Object, LanguageToLanguage Mapping);

public enum ObjectLanguageTranslationIndexStatus { Empty, Indexing, Ready, Disposed }

[Serializable]
public sealed class ObjectLanguageTranslationIndexAgentStatus
{
    ObjectLanguageTranslationIndexAgentStatus(int tag) { Tag = tag; }

    public int Tag { get; }

    public static ObjectLanguageTranslationIndexAgentStatus Empty { get; } = new ObjectLanguageTranslationIndexAgentStatus(0);
    public static ObjectLanguageTranslationIndexAgentStatus Indexing { get; } = new ObjectLanguageTranslationIndexAgentStatus(1);
    public static ObjectLanguageTranslationIndexAgentStatus Ready { get; } = new ObjectLanguageTranslationIndexAgentStatus(2);
    public static ObjectLanguageTranslationIndexAgentStatus Disposed { get; } = new ObjectLanguageTranslationIndexAgentStatus(3);

    public bool IsReady => Tag == 2;
}

/// <summary>Index: read the translation units of the object from the files that apply to it.</summary>
[Serializable]
public abstract class ObjectLanguageTranslationIndexAgentMessage : IAgentMessage
{
    public int Tag => 0;

    public static ObjectLanguageTranslationIndexAgentMessage NewIndex(Reply<Unit> item) => new Index(item);

    public sealed class Index : ObjectLanguageTranslationIndexAgentMessage
    {
        internal Index(Reply<Unit> item) { Item = item; }
        public Reply<Unit> Item { get; }
    }

    public FSharpOption<IReply> Reply => FSharpOption<IReply>.Some(((Index)this).Item);
}

/// <summary>Create: make the object agents of the keys that have none; the reply holds the agents made.</summary>
[Serializable]
public abstract class WorkspaceLanguageTranslationIndexAgentMessage : IAgentMessage
{
    public int Tag => 0;

    public static WorkspaceLanguageTranslationIndexAgentMessage NewCreate(ImmutableArray<ObjectLanguageTranslationKey> item1, Reply<ImmutableArray<ObjectLanguageTranslationIndexAgent>> item2) => new Create(item1, item2);

    public sealed class Create : WorkspaceLanguageTranslationIndexAgentMessage
    {
        internal Create(ImmutableArray<ObjectLanguageTranslationKey> item1, Reply<ImmutableArray<ObjectLanguageTranslationIndexAgent>> item2) { Item1 = item1; Item2 = item2; }
        public ImmutableArray<ObjectLanguageTranslationKey> Item1 { get; }
        public Reply<ImmutableArray<ObjectLanguageTranslationIndexAgent>> Item2 { get; }
    }

    public FSharpOption<IReply> Reply => FSharpOption<IReply>.Some(((Create)this).Item2);
}

[CompilationMapping(SourceConstructFlags.Module)]
public static class LanguageTranslation
{
    /// <summary>The translation files the module agents of a workspace found, each in its module's context (none without a workspace, as for an index made from objects alone).</summary>
    public static ImmutableArray<ContextualizedXliffFile> workspaceTranslationFiles(IWorkspaceAgent workspace) =>
        workspace is null ? ImmutableArray<ContextualizedXliffFile>.Empty : workspace.Modules.SelectMany(module => module.TranslationFileMetadata.Select(metadata => new ContextualizedXliffFile(module.Id, module.FileProvider, metadata))).ToImmutableArray();

    /// <summary>Every translation file of the workspace, paired with whether it lies in the module.</summary>
    public static ImmutableArray<Tuple<ContextualizedXliffFile, TranslationFileMatch>> matchTranslationFilesToModule(WorkspaceSymbolIndex symbols, Guid targetModuleId, ILogger logger)
    {
        var matches = symbols.TranslationFiles.Select(file => Tuple.Create(file, file.ModuleId == targetModuleId ? TranslationFileMatch.Match : TranslationFileMatch.OtherModule)).ToImmutableArray();
        logger.Debug("{count} of {total} translation files lie in module {module}.", matches.Count(m => m.Item2.IsMatch), matches.Length, targetModuleId);
        return matches;
    }

    public static ImmutableArray<ContextualizedXliffFile> translationFilesApplicableToModule(WorkspaceSymbolIndex symbols, Guid targetModuleId, ILogger logger) =>
        matchTranslationFilesToModule(symbols, targetModuleId, logger).Where(m => m.Item2.IsMatch).Select(m => m.Item1).ToImmutableArray();

    /// <summary>The language mappings of the translation files of the object's module; none for an object not in the index.</summary>
    public static ImmutableHashSet<LanguageToLanguage> getObjectTranslationLanguageMappings(WorkspaceSymbolIndex symbols, QualifiedObjectReference targetObjectRef, ILogger logger)
    {
        var found = symbols.TryFindObject(targetObjectRef.Object);
        if (found == null)
            return ImmutableHashSet<LanguageToLanguage>.Empty;
        return translationFilesApplicableToModule(symbols, found.Value.ModuleId, logger).Select(file => file.Languages).ToImmutableHashSet();
    }
}
