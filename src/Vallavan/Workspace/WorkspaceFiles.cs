using System.Collections.Immutable;
using System.Text;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Workspace;

/// <summary>
/// When and how a file was read. Contents holds the text when it was kept (else null); a length
/// of -1 means unknown.
/// </summary>
[Serializable]
public sealed record FileStamp(FilePath Path, object Contents, DateTimeOffset LastWriteTime, long Length, DateTimeOffset ReadTime) {
}

/// <summary>A source file read for parsing.</summary>
[Serializable]
public sealed record SourceFileInfo(FileStamp Stamp, Guid ModuleId, string Text);

/// <summary>A module definition file (app.json or NavxManifest.xml) and what it parsed into.</summary>
[Serializable]
public sealed record ModuleFile(FileStamp Stamp, FSharpResult<Module, Exception> Definition) {
}

[Serializable]
public enum CompilationUnitType {
    /// <summary>An .al source file.</summary>
    Al,
    /// <summary>The symbols of one object, split from a package's SymbolReference.json.</summary>
    SymbolReference,
}

/// <summary>What a compilation unit holds.</summary>
[Serializable]
public sealed record CompilationUnitInfo(ImmutableArray<AlObjectInfo> Objects);

/// <summary>A compilation unit of module ModuleId and what it parsed into.</summary>
[Serializable]
public sealed record CompilationUnitFile(FileStamp Stamp, Guid ModuleId, CompilationUnitType Type, FSharpResult<CompilationUnitInfo, Exception> Info) {
    /// <summary>The path the unit's objects are qualified with: the unit's own file.</summary>
    public FilePath ScopePath => Stamp.Path;
}

/// <summary>
/// A file of the workspace: a module definition or a compilation unit.
/// </summary>
[Serializable]
public abstract record WorkspaceFile {
    public static class Tags {
        public const int ModuleFile = 0;
        public const int CompilationUnitFile = 1;
    }

    public static WorkspaceFile NewModuleFile(global::Vallavan.Workspace.ModuleFile item) => new ModuleFile(item);
    public static WorkspaceFile NewCompilationUnitFile(global::Vallavan.Workspace.CompilationUnitFile item) => new CompilationUnitFile(item);

    public abstract int Tag { get; }
    public bool IsModuleFile => Tag == Tags.ModuleFile;
    public bool IsCompilationUnitFile => Tag == Tags.CompilationUnitFile;

    public sealed record ModuleFile(global::Vallavan.Workspace.ModuleFile Item) : WorkspaceFile {
        public override int Tag => Tags.ModuleFile;
    }

    public sealed record CompilationUnitFile(global::Vallavan.Workspace.CompilationUnitFile Item) : WorkspaceFile {
        public override int Tag => Tags.CompilationUnitFile;
    }
}

[CompilationMapping(SourceConstructFlags.Module)]
public static class WorkspaceFileExtensions {
    /// <summary>The stamp of the file (its path and read times).</summary>
    public static FileStamp FileRef(WorkspaceFile file) => file switch {
        WorkspaceFile.ModuleFile m => m.Item.Stamp,
        WorkspaceFile.CompilationUnitFile c => c.Item.Stamp,
        _ => throw new System.Diagnostics.UnreachableException(),
    };

    public static FileStamp Document(WorkspaceFile file) => FileRef(file);

    /// <summary>The file with its text dropped from the stamp.</summary>
    public static WorkspaceFile WithoutContents(WorkspaceFile file) => file switch {
        WorkspaceFile.ModuleFile m => WorkspaceFile.NewModuleFile(m.Item with { Stamp = m.Item.Stamp with { Contents = null } }),
        WorkspaceFile.CompilationUnitFile c => WorkspaceFile.NewCompilationUnitFile(c.Item with { Stamp = c.Item.Stamp with { Contents = null } }),
        _ => throw new System.Diagnostics.UnreachableException(),
    };

    /// <summary>The kind of compilation unit path names, by its file name.</summary>
    public static FSharpValueOption<CompilationUnitType> TryGetCompilationUnitType(FilePath path, StringComparison comparison) =>
        WorkspaceFilePatterns.MountableSymbolReferenceFilePathPattern.IsMatch(path.LastName, comparison) ? FSharpValueOption<CompilationUnitType>.NewValueSome(CompilationUnitType.SymbolReference)
        : WorkspaceFilePatterns.ALFilePathPattern.IsMatch(path.LastName, comparison) ? FSharpValueOption<CompilationUnitType>.NewValueSome(CompilationUnitType.Al)
        : FSharpValueOption<CompilationUnitType>.ValueNone;
}

/// <summary>The metadata of one translation (XLIFF) file of a module.</summary>
[Serializable]
public sealed record TranslationFileMetadata(FilePath Path, string SourceLanguage, string TargetLanguage);

/// <summary>Which module definition files a workspace may hold; Default is app.json (a workspace without one gets an artificial app.json that depends on its packages).</summary>
[Flags]
public enum ModuleFormats {
    Default = 0,
    AppJson = 1,
    AppPackage = 2,
}

public static class WorkspaceFilePatterns {
    public static FilePathPattern ALFilePathPattern { get; } = new("*.al");
    /// <summary>The per-object symbol files split from a package's SymbolReference.json.</summary>
    public static FilePathPattern MountableSymbolReferenceFilePathPattern { get; } = new("*.symbols.json");
    public static FilePathPattern CompilationUnitFilePathPattern { get; } = new("*.al", "*.symbols.json");

    public static FilePathPattern GetModulePattern(ModuleFormats formats) =>
        formats switch {
            ModuleFormats.AppPackage => new("*.app"),
            ModuleFormats.AppJson | ModuleFormats.AppPackage => new("app.json", "*.app"),
            _ => new("app.json"),
        };
}

/// <summary>Whether a workspace loads its files before or while it is used.</summary>
public enum Synchronicity {
    Synchronous,
    Asynchronous,
}

/// <summary>A result given at once (Sync) or after some work (Async).</summary>
public abstract class Synchronicity<T> {
    public static Synchronicity<T> NewSync(T item) => new Sync(item);
    public static Synchronicity<T> NewAsync(FSharpAsync<T> item) => new Async(item);

    public sealed class Sync : Synchronicity<T> {
        internal Sync(T item) { Item = item; }
        public T Item { get; }
    }

    public sealed class Async : Synchronicity<T> {
        internal Async(FSharpAsync<T> item) { Item = item; }
        public FSharpAsync<T> Item { get; }
    }
}

/// <summary>How far dependencies are resolved through packages.</summary>
public enum PackageResolutionDepth {
    RootDependencies,
    DependenciesDependencies,
    Transitive,
}

/// <summary>Where the packages of a workspace are looked for.</summary>
[Serializable]
public abstract record PackagePathSettingResolution {
    public static PackagePathSettingResolution NewPrismSpecial(string item1, PathRecursionDepth item2) => new PrismSpecial(item1, item2);
    public sealed record PrismSpecial(string item1, PathRecursionDepth item2) : PackagePathSettingResolution;
}

/// <summary>The cases of PackagePathSettingResolution.</summary>
public enum PackagePathSettingResolutionKind { PrismSpecial }

/// <summary>The text of a package's manifest.</summary>
[Serializable]
public abstract record NavxManifestSource {
    public static NavxManifestSource NewXmlString(string item) => new XmlString(item);
    public sealed record XmlString(string Item) : NavxManifestSource;
}

/// <summary>
/// What the discovery agent found or did: a module in source (app.json), a package, or a stage.
/// </summary>
[Serializable]
public abstract record WorkspaceDiscovery {
    public static class Tags {
        public const int WorkspaceModule = 0;
        public const int PackageModule = 1;
        public const int ModuleDiscoveryCompleted = 2;
        public const int ModuleResolutionCompleted = 3;
        public const int Stopped = 4;
    }

    public static WorkspaceDiscovery NewWorkspaceModule(FilePath item1, long item2, DateTimeOffset item3, FSharpList<PackagePathSettingResolution> item4, FSharpResult<Module, Exception> item5) =>
        new WorkspaceModule(item1, item2, item3, item4, item5);
    public static WorkspaceDiscovery NewPackageModule(FilePath item1, long item2, DateTimeOffset item3, FSharpOption<NavxManifestSource> item4, FSharpOption<PackageSignature> item5, PackagePathSettingResolution item6, FSharpResult<Module, Exception> item7) =>
        new PackageModule(item1, item2, item3, item4, item5, item6, item7);
    public static WorkspaceDiscovery ModuleDiscoveryCompleted { get; } = new Stage(Tags.ModuleDiscoveryCompleted);
    public static WorkspaceDiscovery ModuleResolutionCompleted { get; } = new Stage(Tags.ModuleResolutionCompleted);
    public static WorkspaceDiscovery Stopped { get; } = new Stage(Tags.Stopped);

    public abstract int Tag { get; }
    public bool IsWorkspaceModule => Tag == Tags.WorkspaceModule;
    public bool IsPackageModule => Tag == Tags.PackageModule;

    public sealed record WorkspaceModule(FilePath item1, long item2, DateTimeOffset item3, FSharpList<PackagePathSettingResolution> item4, FSharpResult<Module, Exception> item5) : WorkspaceDiscovery {
        public override int Tag => Tags.WorkspaceModule;
    }

    public sealed record PackageModule(FilePath item1, long item2, DateTimeOffset item3, FSharpOption<NavxManifestSource> item4, FSharpOption<PackageSignature> item5, PackagePathSettingResolution item6, FSharpResult<Module, Exception> item7) : WorkspaceDiscovery {
        public override int Tag => Tags.PackageModule;
    }

    sealed record Stage(int tag) : WorkspaceDiscovery {
        public override int Tag => tag;
    }

    public FSharpOption<FilePath> Path => this switch {
        WorkspaceModule w => FSharpOption<FilePath>.Some(w.item1),
        PackageModule p => FSharpOption<FilePath>.Some(p.item1),
        _ => null,
    };

    public FSharpOption<Module> TryGetModule => this switch {
        WorkspaceModule { item5.IsOk: true } w => FSharpOption<Module>.Some(w.item5.ResultValue),
        PackageModule { item7.IsOk: true } p => FSharpOption<Module>.Some(p.item7.ResultValue),
        _ => null,
    };

    /// <summary>What select makes of a workspace module's path, length, timestamp and module; None for anything else.</summary>
    public FSharpOption<T> TryGetWorkspaceModuleDetail<T>(FSharpFunc<Tuple<FilePath, long, DateTimeOffset, Module>, FSharpOption<T>> select) =>
        this is WorkspaceModule { item5.IsOk: true } w ? select.Invoke(Tuple.Create(w.item1, w.item2, w.item3, w.item5.ResultValue)) : null;

    public bool Equals(object obj, System.Collections.IEqualityComparer comp) => Equals(obj);
    public int GetHashCode(System.Collections.IEqualityComparer comp) => GetHashCode();
}

/// <summary>What one resolution step did.</summary>
[Serializable]
public abstract record WorkspaceResolutionEvent {
    public static WorkspaceResolutionEvent NewDependency(ResolvedModule item) => new Dependency(item);
    public sealed record Dependency(ResolvedModule Item) : WorkspaceResolutionEvent;
}

/// <summary>The required modules after one resolution step, and the step.</summary>
[Serializable]
public sealed record WorkspaceResolutionStep(FSharpMap<ModuleRef, RequiredModuleStatus> Modules, WorkspaceResolutionEvent Event);

/// <summary>The kinds of workspace a path can name.</summary>
public enum WorkspaceSourceType {
    /// <summary>A folder with an app.json.</summary>
    AL_PROJECT,
    /// <summary>A folder without an app.json at its top (its modules and packages are searched below).</summary>
    WORKSPACE,
    SERVICE,
    APP_JSON,
    APP_PACKAGE,
    FILE_PROVIDER,
    /// <summary>A VS Code .code-workspace file: recognised, not supported.</summary>
    CODE_WORKSPACE,
}

/// <summary>
/// What a workspace is loaded from. Tags 0, 1, 3, 4 and 5 are read through a file provider; tag 2
/// stands for a Business Central service.
/// </summary>
[Serializable]
public abstract record WorkspaceSourceRef {
    public abstract int Tag { get; }
    public abstract WorkspaceSourceType Type { get; }
    public bool IsService => Tag == 2;

    public sealed record AlProject(FilePath Item) : WorkspaceSourceRef {
        public override int Tag => 0;
        public override WorkspaceSourceType Type => WorkspaceSourceType.AL_PROJECT;
    }

    public sealed record Folder(FilePath Item) : WorkspaceSourceRef {
        public override int Tag => 1;
        public override WorkspaceSourceType Type => WorkspaceSourceType.WORKSPACE;
    }

    public sealed record Service(Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo serviceInfo) : WorkspaceSourceRef {
        public override int Tag => 2;
        public override WorkspaceSourceType Type => WorkspaceSourceType.SERVICE;
    }

    public sealed record AppJson(FilePath Item) : WorkspaceSourceRef {
        public override int Tag => 3;
        public override WorkspaceSourceType Type => WorkspaceSourceType.APP_JSON;
    }

    public sealed record AppPackage(FilePath Item) : WorkspaceSourceRef {
        public override int Tag => 4;
        public override WorkspaceSourceType Type => WorkspaceSourceType.APP_PACKAGE;
    }

    public sealed record FileProvider(IFileProvider Item) : WorkspaceSourceRef {
        public override int Tag => 5;
        public override WorkspaceSourceType Type => WorkspaceSourceType.FILE_PROVIDER;
    }

    /// <summary>The folder or file the workspace is loaded from; None for a file provider.</summary>
    public FSharpOption<FileName> WorkspaceFileName => this switch {
        AlProject p => FileName.NewDirectory(p.Item),
        Folder f => FileName.NewDirectory(f.Item),
        AppJson j => FileName.NewFile(j.Item),
        AppPackage a => FileName.NewFile(a.Item),
        _ => null,
    } is { } name ? FSharpOption<FileName>.Some(name) : null;

    /// <summary>
    /// Tells what path names: a folder (with or without app.json), an app.json or an .app file.
    /// Error Some is a kind recognised but not supported; Error None is anything else.
    /// </summary>
    public static FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> FromFilePath(FilePath path) {
        static FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> Ok(WorkspaceSourceRef r) => FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewOk(r);
        static FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> Error(FSharpOption<WorkspaceSourceType> t) => FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>>.NewError(t);
        if (Directory.Exists(path.Name))
            return Ok(File.Exists(System.IO.Path.Join(path.Name, "app.json")) ? new AlProject(path) : new Folder(path));
        if (!File.Exists(path.Name))
            return Error(null);
        if (string.Equals(path.LastName, "app.json", StringComparison.OrdinalIgnoreCase))
            return Ok(new AppJson(path));
        return System.IO.Path.GetExtension(path.Name).ToLowerInvariant() switch {
            ".app" => Ok(new AppPackage(path)),
            ".code-workspace" => Error(WorkspaceSourceType.CODE_WORKSPACE),
            _ => Error(null),
        };
    }
}

[CompilationMapping(SourceConstructFlags.Module)]
public static class IFileProviderExtensions {
    /// <summary>The stamp of path, without its contents.</summary>
    public static FileStamp GetFileStamp(IFileProvider provider, FilePath path) {
        var now = DateTimeOffset.Now;
        var lastWrite = provider.LastWriteTime(path);
        var length = provider.FileLength(path);
        return new FileStamp(path, null, lastWrite == null ? now : lastWrite.Value, length == null ? -1L : length.Value, now);
    }

    /// <summary>The files below directory, down to depth, that match pattern.</summary>
    public static IEnumerable<FilePath> GetFilesWithPattern(IFileProvider provider, FilePath directory, PathRecursionDepth depth, FilePathPattern pattern) =>
        provider.GetFiles(directory, depth, pattern);

    /// <summary>Reads path as text for module moduleId; the stamp keeps the text when keepContents is Some true.</summary>
    public static FSharpAsync<SourceFileInfo> ReadSourceFileInfoAsync(IFileProvider provider, FilePath path, Guid moduleId, FSharpOption<bool> keepContents) =>
        FSharpAsync.AwaitTask(ReadSourceFileAsync(provider, path, moduleId, keepContents != null && keepContents.Value));

    static async Task<SourceFileInfo> ReadSourceFileAsync(IFileProvider provider, FilePath path, Guid moduleId, bool keepContents) {
        var stamp = GetFileStamp(provider, path);
        string text;
        using (var reader = new StreamReader(provider.OpenRead(path), Encoding.UTF8, true))
            text = await reader.ReadToEndAsync();
        return new SourceFileInfo(keepContents ? stamp with { Contents = text } : stamp, moduleId, text);
    }
}

/// <summary>An object declared in a compilation unit, with its source span.</summary>
[Serializable]
public sealed record AlObjectInfo(ObjectReference Object, Position Start, Position Stop) {
    public ObjectReference ObjectReference => Object;
}

/// <summary>An object reference qualified by the scope (compilation unit path) it is declared in.</summary>
[Serializable]
public sealed record QualifiedObjectReference(FilePath ScopePath, ObjectReference Object);

[CompilationMapping(SourceConstructFlags.Module)]
public static class WorkspaceSourceRefExtensions {
    /// <summary>
    /// The provider a workspace is read through: its folder (for app.json, the file's folder; for
    /// an .app, that one file), kept in memory after the first read when memoryCacheFiles is Some
    /// true.
    /// </summary>
    public static FSharpAsync<IFileProvider> CreateDefaultFileProviderAsync(WorkspaceSourceRef sourceRef, Serilog.ILogger logger, FSharpOption<Synchronicity> loading, FSharpOption<bool> memoryCacheFiles, FSharpOption<CancellationToken> cancellationToken) {
        IFileProvider provider = sourceRef switch {
            WorkspaceSourceRef.AlProject p => new PhysicalFileProvider(p.Item),
            WorkspaceSourceRef.Folder f => new PhysicalFileProvider(f.Item),
            WorkspaceSourceRef.AppJson j => new PhysicalFileProvider(j.Item.Parent),
            WorkspaceSourceRef.AppPackage a => new PathRestrictedFileProvider(new PhysicalFileProvider(a.Item.Parent), a.Item.LastNameAsPath),
            WorkspaceSourceRef.FileProvider p => p.Item,
            _ => throw new NotSupportedException($"{sourceRef.Type} has no file provider."),
        };
        if (memoryCacheFiles != null && memoryCacheFiles.Value)
            provider = new MemoryCachedFileProvider(provider);
        FileSystem.IFileProviderExtensions.LogSummary(provider, logger, Serilog.Events.LogEventLevel.Debug, FSharpOption<string>.Some(sourceRef.Type.ToString()));
        return FSharpAsync.AwaitTask(Task.FromResult(provider));
    }
}
