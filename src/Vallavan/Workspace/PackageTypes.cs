/*
 * Data types for opening .app packages and running a package cache. They cover the archive handles
 * that must stay open together, the manifest read from readytorun.json, and progress reports for
 * opening and caching. They also cover the states, messages, failures and events of the cache
 * agent and of the agents for single packages that the env's CreateProcessor makes. Each status,
 * state and message hierarchy has a Tag numbered in declaration order, and its cases are built
 * through static New* factories or shared singleton properties. A module agent begins from an
 * InitialPackageCacheModuleState, and its state's CanProcess decides which messages it accepts.
 */
using System.IO.Compression;
using System.Text.Json.Serialization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

/// <summary>
/// An opened .app package. For a ReadyToRun package, archive is the embedded package and the
/// context holds the outer archive and the embedded stream, which must stay open with it.
/// </summary>
public sealed class PackageArchive : IDisposable {
    public readonly ZipArchive archive;
    /// <summary>
    /// null (F#'s None) for a plain package; Some only when archive was taken out of a ReadyToRun
    /// package's outer archive.
    /// </summary>
    public readonly FSharpOption<ReadyToRunArchiveContext> readyToRunContext;

    public PackageArchive(ZipArchive archive, FSharpOption<ReadyToRunArchiveContext> readyToRunContext) {
        this.archive = archive;
        this.readyToRunContext = readyToRunContext;
    }

    /// <summary>
    /// Disposal is handed to ArchiveDisposer with this whole instance, so the context's outer
    /// archive and embedded stream are within its reach alongside archive. The null argument is
    /// F#'s unit value.
    /// </summary>
    public void Dispose() => new ModuleResolution.PackageHelpers.ArchiveDisposer(this).Invoke(null);
}

/// <summary>The outer archive of a ReadyToRun package (outerArchive), the embedded package's stream (embeddedStream) and the manifest (manifest).</summary>
public sealed class ReadyToRunArchiveContext {
    public readonly ZipArchive outerArchive;
    /// <summary>
    /// The stream the embedded archive is read through; it has to outlive that archive, or reads of
    /// the embedded package fail.
    /// </summary>
    public readonly Stream embeddedStream;
    public readonly ReadyToRunManifest manifest;

    public ReadyToRunArchiveContext(ZipArchive outerArchive, Stream embeddedStream, ReadyToRunManifest manifest) {
        this.outerArchive = outerArchive;
        this.embeddedStream = embeddedStream;
        this.manifest = manifest;
    }
}

/// <summary>The ReadyToRun manifest entry of an archive and its contents (manifest).</summary>
public sealed class ReadyToRunArchiveEntry {
    public readonly ZipArchiveEntry entry;
    public readonly ReadyToRunManifest manifest;

    public ReadyToRunArchiveEntry(ZipArchiveEntry entry, ReadyToRunManifest manifest) {
        this.entry = entry;
        this.manifest = manifest;
    }
}

/// <summary>readytorun.json of a ReadyToRun package: the entry that holds the embedded .app.</summary>
public sealed class ReadyToRunManifest {
    /// <summary>
    /// Entry name the manifest is stored under inside an archive.
    /// </summary>
    public const string EntryName = "readytorun.json";

    /// <summary>
    /// Deserialization fills this from the key embeddedApp; the property has no default, so it
    /// stays null when the key is absent.
    /// </summary>
    [JsonPropertyName("embeddedApp")]
    public string EmbeddedApp { get; set; }
}

/// <summary>Progress of opening a package.</summary>
public abstract class PackageProcessingStatus {
    /// <summary>
    /// Tag numbers the cases in declaration order, Opening 0 and CopyingEmbeddedPackage 1, so
    /// callers can switch on a number instead of testing types.
    /// </summary>
    public abstract int Tag { get; }
    public static PackageProcessingStatus NewOpening(int item) => new Opening(item);
    public static PackageProcessingStatus NewCopyingEmbeddedPackage(string item) => new CopyingEmbeddedPackage(item);

    /// <summary>Opening a package at nesting depth item.</summary>
    public sealed class Opening(int item) : PackageProcessingStatus {
        public readonly int item = item;
        public override int Tag => 0;
        /// <summary>
        /// For item 2 this reads "Opening package (depth 2)".
        /// </summary>
        public override string ToString() => $"Opening package (depth {item})";
    }

    /// <summary>
    /// Reported while the embedded package named item is copied; the text is "Copying embedded
    /// package " followed by item.
    /// </summary>
    public sealed class CopyingEmbeddedPackage(string item) : PackageProcessingStatus {
        public readonly string item = item;
        public override int Tag => 1;
        public override string ToString() => $"Copying embedded package {item}";
    }
}

/// <summary>Progress of putting a package into the cache.</summary>
public abstract class PackageCacheProcessingStatus {
    public abstract int Tag { get; }
    /// <summary>
    /// Nesting a PackageProcessingStatus lets one progress stream report both opening and caching.
    /// </summary>
    public static PackageCacheProcessingStatus NewPackageProcessing(PackageProcessingStatus item) => new PackageProcessing(item);
    public static PackageCacheProcessingStatus NewExtractionStarted(string item) => new ExtractionStarted(item);
    public static PackageCacheProcessingStatus NewPartitioningStarted(string item) => new PartitioningStarted(item);
    public static PackageCacheProcessingStatus NewExtractingPackageFile(string item1, ProgressIndex item2) => new ExtractingPackageFile(item1, item2);
    public static PackageCacheProcessingStatus NewPartitioningSymbolFile(string item1, ProgressIndex item2) => new PartitioningSymbolFile(item1, item2);
    /// <summary>
    /// The case carries no data, so one shared instance stands for every completion; its Tag is 5.
    /// </summary>
    public static PackageCacheProcessingStatus Completed { get; } = new _Completed();

    /// <summary>
    /// ToString passes straight through, so a wrapped opening step reads exactly like the status it
    /// wraps.
    /// </summary>
    public sealed class PackageProcessing(PackageProcessingStatus item) : PackageCacheProcessingStatus {
        public readonly PackageProcessingStatus item = item;
        public override int Tag => 0;
        public override string ToString() => item.ToString();
    }

    /// <summary>Extraction of package file item begins.</summary>
    public sealed class ExtractionStarted(string item) : PackageCacheProcessingStatus {
        public readonly string item = item;
        public override int Tag => 1;
        public override string ToString() => $"Extracting {item}";
    }

    /// <summary>Splitting of symbol file item begins.</summary>
    public sealed class PartitioningStarted(string item) : PackageCacheProcessingStatus {
        public readonly string item = item;
        public override int Tag => 2;
        public override string ToString() => $"Partitioning {item}";
    }

    /// <summary>
    /// Per-file extraction progress: item1 names the file and item2 is its position, printed after
    /// it in parentheses using ProgressIndex's own text.
    /// </summary>
    public sealed class ExtractingPackageFile(string item1, ProgressIndex item2) : PackageCacheProcessingStatus {
        public readonly string item1 = item1;
        public readonly ProgressIndex item2 = item2;
        public override int Tag => 3;
        public override string ToString() => $"Extracting {item1} ({item2})";
    }

    /// <summary>
    /// Same shape as ExtractingPackageFile, tagged 4, for symbol files being partitioned.
    /// </summary>
    public sealed class PartitioningSymbolFile(string item1, ProgressIndex item2) : PackageCacheProcessingStatus {
        public readonly string item1 = item1;
        public readonly ProgressIndex item2 = item2;
        public override int Tag => 4;
        public override string ToString() => $"Partitioning {item1} ({item2})";
    }

    /// <summary>
    /// The underscore keeps the class name apart from the static Completed property, since C#
    /// forbids a nested type and a member with the same name.
    /// </summary>
    public sealed class _Completed : PackageCacheProcessingStatus {
        public override int Tag => 5;
        public override string ToString() => "Completed";
    }
}

/// <summary>A package folder found in the cache: its commit, and its files written after the commit.</summary>
public sealed class PackageCacheScanResult(FilePath path, FSharpResult<PackageCommit, Exception> commit, FSharpList<FilePath> changes) {
    public readonly FilePath path = path;
    /// <summary>
    /// Ok holds the commit read from the folder; Error holds the exception raised while reading it,
    /// so a folder with an unreadable commit is still reported.
    /// </summary>
    public readonly FSharpResult<PackageCommit, Exception> commit = commit;
    /// <summary>
    /// Empty when nothing in the folder was written after the commit.
    /// </summary>
    public readonly FSharpList<FilePath> changes = changes;
}

/// <summary>A package already extracted into the cache folder path.</summary>
public sealed record InitialPackageDirectoryOptions(IFileProvider FileSystem, FilePath Path, FSharpList<FilePath> Changes, ILogger Log, FSharpOption<IProgress<ProgressInfo>> WorkTracker);

/// <summary>A package file to extract into the cache folder Path.</summary>
public sealed record InitialPackageFileOptions(IFileProvider FileSystem, FilePath Path, IFileAccessor Package, PackageSignature Signature, FSharpOption<Module> Module, ILogger Log, FSharpOption<IProgress<ProgressInfo>> WorkTracker);

/// <summary>What a package cache module agent starts from.</summary>
public abstract class InitialPackageCacheModuleState {
    public static InitialPackageCacheModuleState NewDirectory(InitialPackageDirectoryOptions item) => new Directory(item);
    public static InitialPackageCacheModuleState NewPackageFile(InitialPackageFileOptions item) => new PackageFile(item);

    public sealed class Directory(InitialPackageDirectoryOptions item) : InitialPackageCacheModuleState {
        public readonly InitialPackageDirectoryOptions item = item;
    }

    public sealed class PackageFile(InitialPackageFileOptions item) : InitialPackageCacheModuleState {
        public readonly InitialPackageFileOptions item = item;
    }
}

/// <summary>
/// Exception gives the cause whichever case this is, so code that only logs the failure needs no
/// type test.
/// </summary>
public abstract class PackageCacheModuleAgentFailure {
    public abstract Exception Exception { get; }
    public static PackageCacheModuleAgentFailure NewPackageCommitError(Exception item) => new PackageCommitError(item);
    public static PackageCacheModuleAgentFailure NewPackageReadError(Exception item) => new PackageReadError(item);

    /// <summary>
    /// Carries the exception raised by the commit step.
    /// </summary>
    public sealed class PackageCommitError(Exception item) : PackageCacheModuleAgentFailure {
        public readonly Exception item = item;
        public override Exception Exception => item;
    }

    /// <summary>The package file or the cached folder could not be read.</summary>
    public sealed class PackageReadError(Exception item) : PackageCacheModuleAgentFailure {
        public readonly Exception item = item;
        public override Exception Exception => item;
    }
}

/// <summary>
/// Tag numbers the four states: Initial 0, Extracting 1, Committed 2, Failed 3. Initial and
/// Extracting are shared instances, while Committed and Failed carry their commit or failure.
/// </summary>
public abstract class PackageCacheModuleAgentState {
    public abstract int Tag { get; }
    public static PackageCacheModuleAgentState Initial { get; } = new _Initial();
    public static PackageCacheModuleAgentState Extracting { get; } = new _Extracting();
    public static PackageCacheModuleAgentState NewCommitted(PackageCommit item) => new Committed(item);
    public static PackageCacheModuleAgentState NewFailed(PackageCacheModuleAgentFailure item) => new Failed(item);

    public sealed class _Initial : PackageCacheModuleAgentState { public override int Tag => 0; }
    public sealed class _Extracting : PackageCacheModuleAgentState { public override int Tag => 1; }
    public sealed class Committed(PackageCommit item) : PackageCacheModuleAgentState {
        public readonly PackageCommit item = item;
        public override int Tag => 2;
    }
    public sealed class Failed(PackageCacheModuleAgentFailure item) : PackageCacheModuleAgentState {
        public readonly PackageCacheModuleAgentFailure item = item;
        public override int Tag => 3;
    }

    /// <summary>
    /// Start is accepted only in Initial (tag 0). Every other message, which among these messages
    /// means ProcessDirectory, is accepted only in Extracting (tag 1). Committed and Failed accept
    /// nothing.
    /// </summary>
    public bool CanProcess(PackageCacheModuleAgentMessage msg) => msg switch {
        PackageCacheModuleAgentMessage.Start => Tag == 0,
        _ => Tag == 1,
    };

    /// <summary>
    /// Strips the leading underscore of the singleton classes, so _Extracting prints as Extracting
    /// while Committed is unchanged.
    /// </summary>
    public override string ToString() => GetType().Name.TrimStart('_');
}

/// <summary>
/// Each message describes itself to the agent framework through Descriptor and, where a caller is
/// waiting, exposes its reply channel through Reply.
/// </summary>
public abstract class PackageCacheModuleAgentMessage : IAgentMessage {
    public static PackageCacheModuleAgentMessage NewStart(Reply<Unit> item) => new Start(item);
    /// <summary>
    /// Carries no data, so one shared instance serves every send.
    /// </summary>
    public static PackageCacheModuleAgentMessage ProcessDirectory { get; } = new _ProcessDirectory();

    public abstract AgentMessageDescriptor Descriptor { get; }
    public abstract FSharpOption<IReply> Reply { get; }

    public sealed class Start(Reply<Unit> item) : PackageCacheModuleAgentMessage {
        public readonly Reply<Unit> item = item;
        /// <summary>
        /// Marked as an external command; the caller's Reply&lt;Unit&gt; is exposed through Reply
        /// so the framework can answer it.
        /// </summary>
        public override AgentMessageDescriptor Descriptor { get; } = AgentMessageDescriptor.CriticalExternalCommand("Start");
        public override FSharpOption<IReply> Reply => FSharpOption<IReply>.Some(item);
    }

    /// <summary>Read the package's folder in the cache: its manifest and its commit.</summary>
    public sealed class _ProcessDirectory : PackageCacheModuleAgentMessage {
        /// <summary>
        /// Marked internal rather than external, and no caller waits on it: Reply is null, which is
        /// F#'s None.
        /// </summary>
        public override AgentMessageDescriptor Descriptor { get; } = AgentMessageDescriptor.CriticalInternalCommand("ProcessDirectory");
        public override FSharpOption<IReply> Reply => null;
    }
}

/// <summary>
/// Cache agent states carry no data, so each is a single shared instance.
/// </summary>
public abstract class PackageCacheAgentState {
    public static PackageCacheAgentState Initial { get; } = new _Initial();
    public static PackageCacheAgentState Started { get; } = new _Started();
    public sealed class _Initial : PackageCacheAgentState { }
    public sealed class _Started : PackageCacheAgentState { }
}

/// <summary>
/// Carries the agent made for one package that the cache agent found.
/// </summary>
public abstract class PackageCacheAgentEvent {
    public static PackageCacheAgentEvent NewFoundPackage(IPackageCacheModuleAgent item) => new FoundPackage(item);

    public sealed class FoundPackage(IPackageCacheModuleAgent item) : PackageCacheAgentEvent {
        public readonly IPackageCacheModuleAgent item = item;
    }
}

public abstract class PackageCacheAgentMessage : IAgentMessage {
    public static PackageCacheAgentMessage NewStart(Reply<Unit> item) => new Start(item);
    /// <summary>
    /// GetOrAdd takes the package file (item1), an optional Module (item2, null when absent) and
    /// the reply that receives the package's module agent (item3).
    /// </summary>
    public static PackageCacheAgentMessage NewGetOrAdd(IFileAccessor item1, FSharpOption<Module> item2, Reply<IPackageCacheModuleAgent> item3) => new GetOrAdd(item1, item2, item3);

    public abstract AgentMessageDescriptor Descriptor { get; }
    public abstract FSharpOption<IReply> Reply { get; }

    public sealed class Start(Reply<Unit> item) : PackageCacheAgentMessage {
        public readonly Reply<Unit> item = item;
        public override AgentMessageDescriptor Descriptor { get; } = AgentMessageDescriptor.CriticalExternalCommand("Start");
        public override FSharpOption<IReply> Reply => FSharpOption<IReply>.Some(item);
    }

    public sealed class GetOrAdd(IFileAccessor item1, FSharpOption<Module> item2, Reply<IPackageCacheModuleAgent> item3) : PackageCacheAgentMessage {
        public readonly IFileAccessor item1 = item1;
        public readonly FSharpOption<Module> item2 = item2;
        public readonly Reply<IPackageCacheModuleAgent> item3 = item3;
        public override AgentMessageDescriptor Descriptor { get; } = AgentMessageDescriptor.CriticalExternalCommand("GetOrAdd");
        /// <summary>
        /// Reply exposes item3, the channel on which the package's module agent is returned.
        /// </summary>
        public override FSharpOption<IReply> Reply => FSharpOption<IReply>.Some(item3);
    }
}

/// <summary>
/// What a package cache agent works with: the cache folder, the log, who follows the work, who may
/// write, and how an agent for one package is made.
/// </summary>
public sealed record PackageCacheAgentEnv(
    IFileProvider PackageFileSystem,
    ILogger Log,
    FSharpOption<IProgress<ProgressInfo>> WorkTracker,
    FSharpOption<AccessControlTokenSource> AccessControl,
    FSharpFunc<InitialPackageCacheModuleState, IPackageCacheModuleAgent> CreateProcessor);
