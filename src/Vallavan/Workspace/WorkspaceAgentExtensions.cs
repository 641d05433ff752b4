using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Syntax;

namespace Vallavan.Workspace;

[CompilationMapping(SourceConstructFlags.Module)]
public static class IWorkspaceDiscoveryAgentExtensions {
    /// <summary>
    /// Once discovery has completed, the workspace agent that loads its resolved modules, parsing
    /// .al files with the default parser. The agent is not started, so a caller can subscribe to
    /// its file updates first.
    /// </summary>
    public static async Task<IWorkspaceAgent> IndexWorkspaceAsync(IWorkspaceDiscoveryAgent agent, ILogger logger) {
        await ((IProcessAgent<Unit>)agent).Completion;
        var comparison = agent.FileProvider.Comparison;
        var parser = FuncConvert.FromFunc<Tuple<SourceFileInfo, FSharpSet<PreprocessorSymbol>, FSharpList<CompilerDirective>>, CompilationUnitFile>(
            unit => CompilationUnitParsers.defaultParser(comparison, logger, unit.Item1, unit.Item2, unit.Item3));
        logger.Debug("Indexing the workspace's {count} resolved modules.", agent.Modules.Count);
        return WorkspaceAgent.New(new WorkspaceAgentOptions(agent.FileProvider, parser, agent.PackageCache, agent, false, Synchronicity.Asynchronous, logger, PrismReactors.Noop));
    }
}

[CompilationMapping(SourceConstructFlags.Module)]
public static class IWorkspaceAgentExtensions {
    /// <summary>The artifacts the module agents found beside the compilation units: their translation (XLIFF) files.</summary>
    public static ImmutableArray<TranslationFileMetadata> DiscoverArtifactFiles(IWorkspaceAgent agent, ILogger logger) {
        var translations = agent.Modules.SelectMany(module => module.TranslationFileMetadata).ToImmutableArray();
        foreach (var translation in translations)
            logger.Debug("Translation file {path} ({source} to {target}).", translation.Path.Name, translation.SourceLanguage, translation.TargetLanguage);
        return translations;
    }
}
