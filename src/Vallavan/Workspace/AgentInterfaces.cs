using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Workspace;

/// <summary>
/// An agent that does one piece of work: started, then told to complete; Completion gives the
/// result.
/// </summary>
public interface IProcessAgent<T> {
    string Descriptor { get; }
    Task<T> Completion { get; }
    ProgressIndex Progress { get; }
    FSharpAsync<Unit> StartAsync();
    FSharpAsync<Unit> CompleteAsync();
}

/// <summary>The files below one path, as they are found.</summary>
public interface IWorkspaceFileScope {
    IFileProvider FileProvider { get; }
    FilePath Path { get; }
    FSharpList<WorkspaceFile> Files { get; }
    IEventAgent<WorkspaceFile> FileUpdated { get; }
    /// <summary>The number of files, once it is known.</summary>
    Task<uint> FileTally { get; }
}

/// <summary>A file scope with its files indexed by path, module and declared object.</summary>
public interface IIndexedWorkspaceFileScope : IWorkspaceFileScope {
    IEqualityComparer<QualifiedObjectReference> ObjectReferenceEqualityComparer { get; }
    IImmutableDictionary<FilePath, WorkspaceFile> WorkspaceFileMap { get; }
    IImmutableDictionary<Guid, ModuleFile> ModuleDefinitionMap { get; }
    IImmutableDictionary<QualifiedObjectReference, CompilationUnitFile> ObjectCompilationUnitMap { get; }
}

/// <summary>The files of one resolved module.</summary>
public interface IWorkspaceModuleAgent : IProcessAgent<Unit>, IWorkspaceFileScope {
    Guid Id { get; }
    RequiredModuleStatus Module { get; }
    FSharpOption<IPackageCacheModuleAgent> Cache { get; }
    void CompilationUnitParseResult(CompilationUnitFile file);
    ImmutableArray<TranslationFileMetadata> TranslationFileMetadata { get; }
}

/// <summary>A compilation unit to parse, and where its result goes.</summary>
public sealed record CompilationUnitParseRequest(IFileProvider FileProvider, FilePath Path, Guid Id, FSharpSet<PreprocessorSymbol> Symbols, FSharpFunc<CompilationUnitFile, Unit> Callback);

public interface ICompilationUnitParserAgent {
    void Parse(CompilationUnitParseRequest request);
}

/// <summary>Finds the modules of a workspace and resolves what they require.</summary>
public interface IWorkspaceDiscoveryAgent {
    FSharpOption<WorkspaceSourceRef> SourceRef { get; }
    PackageResolutionDepth PackageResolutionDepth { get; }
    bool IsResolvingModulesUsingPackageCache { get; }
    IPackageCacheAgent PackageCache { get; }
    IFileProvider FileProvider { get; }
    FSharpList<WorkspaceDiscovery> Discoveries { get; }
    bool IsDiscoveryUsed(FilePath path);
    FSharpMap<ModuleRef, RequiredModuleStatus> Modules { get; }
    FSharpList<ModuleError> ModuleErrors { get; }
    FSharpList<CriticalModuleError> CriticalModuleErrors { get; }
    FSharpMap<int, WorkspaceResolutionStep> CausalChain { get; }
    IEventAgent<WorkspaceDiscovery> OnDiscovery { get; }
}

/// <summary>Loads the files of every resolved module of a workspace.</summary>
public interface IWorkspaceAgent {
    ILogger Logger { get; }
    IWorkspaceDiscoveryAgent Discovery { get; }
    IPackageCacheAgent PackageCache { get; }
    ICompilationUnitParserAgent Parser { get; }
    Task ScanningCompletion { get; }
    FSharpList<IWorkspaceModuleAgent> Modules { get; }
    IImmutableDictionary<Guid, IWorkspaceModuleAgent> ModuleMap { get; }
    IEventAgent<IWorkspaceModuleAgent> OnNewModule { get; }
}

/// <summary>One package extracted into the cache; Completion gives its commit.</summary>
public interface IPackageCacheModuleAgent : IProcessAgent<PackageCommit>, IAsyncDisposable {
    FilePath LocalPath { get; }
    IFileProvider FileProvider { get; }
    Module Module { get; }
    FSharpOption<PackageCommit> Commit { get; }
}

/// <summary>The package cache: a folder of extracted packages.</summary>
public interface IPackageCacheAgent : IProcessAgent<Unit> {
    IEnumerable<IPackageCacheModuleAgent> Packages { get; }
    IFileProvider FileProvider { get; }
    /// <summary>The cache's agent for the package file, added (and extracted) when new.</summary>
    FSharpAsync<IPackageCacheModuleAgent> GetOrAddAsync(IFileAccessor package, FSharpOption<Module> module, FSharpOption<CancellationToken> cancellationToken);
    /// <summary>The agent of the package cached under path (its folder name).</summary>
    FSharpOption<IPackageCacheModuleAgent> TryGetPackage(FilePath path);
    IEnumerable<IPackageCacheModuleAgent> TryFindPackages(ModuleRef moduleRef);
}
