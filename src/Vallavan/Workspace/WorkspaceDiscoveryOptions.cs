/*
 * Holds the settings and small value types of workspace discovery and reads app.json files into
 * Module values. WorkspaceDiscoveryOptions bundles what a discovery agent is built with.
 * WorkspaceDiscoveryAgentState and its CanProcess decide which messages the agent handles at each
 * stage. ChangeModuleStatus carries the four kinds of change that changeRequiredModuleStatus
 * applies to required modules. ModuleParser turns an app.json's text into a ModuleFile whose
 * definition is either the parsed Module or a FormatException naming the file.
 */
using System.Collections;
using System.Text.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Workspace;

/// <summary>
/// Which candidates may resolve a required module: only workspace ones (0), also those a
/// workspace module constrains (1), also those reached through a propagated constraint of such a
/// module (2), or any (3).
/// </summary>
[Serializable]
public sealed class WorkspacePriority {
    /// <summary>
    /// The constructor is private, so the four static instances are the only values and can be
    /// compared by reference or by Tag.
    /// </summary>
    WorkspacePriority(int tag) { Tag = tag; }
    public int Tag { get; }
    public static WorkspacePriority WorkspaceOnly { get; } = new(0);
    public static WorkspacePriority WorkspaceConstrained { get; } = new(1);
    public static WorkspacePriority PropagatedWorkspaceConstrained { get; } = new(2);
    public static WorkspacePriority Any { get; } = new(3);
}

/// <summary>
/// What the discovery agent walks (FileProvider, from its root), where it resolves packages from
/// and how far; AgentControl logs the agent's message handling, BroadcastOperation tells of its
/// start and stop.
/// </summary>
public sealed class WorkspaceDiscoveryOptions {
    public WorkspaceDiscoveryOptions(FSharpOption<WorkspaceSourceRef> sourceRef, IFileProvider fileProvider, IPackageCacheAgent packageCache, PackageResolutionDepth packageResolutionDepth, bool usePackageCache, WorkspacePriority workspacePriority, ILogger logger, ILogger agentControl, FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> broadcastOperation) {
        SourceRef = sourceRef;
        FileProvider = fileProvider;
        PackageCache = packageCache;
        PackageResolutionDepth = packageResolutionDepth;
        UsePackageCache = usePackageCache;
        WorkspacePriority = workspacePriority;
        Logger = logger;
        AgentControl = agentControl;
        BroadcastOperation = broadcastOperation;
    }

    public FSharpOption<WorkspaceSourceRef> SourceRef { get; }
    public IFileProvider FileProvider { get; }
    public IPackageCacheAgent PackageCache { get; }
    public PackageResolutionDepth PackageResolutionDepth { get; }
    public bool UsePackageCache { get; }
    public WorkspacePriority WorkspacePriority { get; }
    public ILogger Logger { get; }
    public ILogger AgentControl { get; }
    public FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> BroadcastOperation { get; }

    /// <summary>
    /// Aliases: each returns the property above it unchanged.
    /// </summary>
    public bool IsResolvingModulesUsingPackageCache => UsePackageCache;
    public ILogger logger => Logger;
    public IFileProvider fileProvider => FileProvider;
}

/// <summary>The discovery agent's stage: before Start, walking and resolving, done.</summary>
[Serializable]
public sealed class WorkspaceDiscoveryAgentState {
    public static class Tags {
        public const int Initial = 0;
        public const int StartedDiscovery = 1;
        public const int Stopped = 2;
    }

    /// <summary>
    /// Only the three static instances exist, so states compare by reference.
    /// </summary>
    WorkspaceDiscoveryAgentState(int tag) { Tag = tag; }
    public int Tag { get; }
    public static WorkspaceDiscoveryAgentState Initial { get; } = new(Tags.Initial);
    public static WorkspaceDiscoveryAgentState StartedDiscovery { get; } = new(Tags.StartedDiscovery);
    public static WorkspaceDiscoveryAgentState Stopped { get; } = new(Tags.Stopped);

    /// <summary>Start only before the walk; discoveries and resolution only during it; Complete and errors until stopped.</summary>
    public bool CanProcess(WorkspaceDiscoveryAgentMessage msg) => Tag switch {
        Tags.Initial => msg.IsStart || msg.IsComplete || msg.IsCriticalDataflowError,
        Tags.StartedDiscovery => !msg.IsStart,
        _ => false,
    };

    /// <summary>
    /// Ignores comp and calls Equals(object), which this class does not override, so two states are
    /// equal only when they are the same instance.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
    /// <summary>
    /// Any tag other than the two named ones prints as Initial.
    /// </summary>
    public override string ToString() => Tag switch { Tags.StartedDiscovery => "StartedDiscovery", Tags.Stopped => "Stopped", _ => "Initial" };
}

/// <summary>A change to the required modules: a version constraint on one, or a resolution.</summary>
[Serializable]
public abstract class ChangeModuleStatus {
    /// <summary>
    /// The base constructor is private, so only the nested cases below can derive from it, and Tags
    /// 0 to 3 cover every instance.
    /// </summary>
    internal readonly int _tag;
    ChangeModuleStatus(int tag) { _tag = tag; }
    public int Tag => _tag;

    public static ChangeModuleStatus NewAddVersionConstraint(ModuleRef targetModuleRef, TraceableVersionConstraint versionConstraint) => new AddVersionConstraint(targetModuleRef, versionConstraint);
    public static ChangeModuleStatus NewAddApplicationMagicVersionContraint(ModuleRef targetModuleRef, VersionConstraint versionConstraint) => new AddApplicationMagicVersionContraint(targetModuleRef, versionConstraint);
    public static ChangeModuleStatus NewAddApplicationMagicVersionContraint2(ModuleRef targetModuleRef, Module application, VersionConstraint versionConstraint) => new AddApplicationMagicVersionContraint2(targetModuleRef, application, versionConstraint);
    public static ChangeModuleStatus NewAddResolution(ResolvedModule item) => new AddResolution(item);

    public sealed class AddVersionConstraint : ChangeModuleStatus {
        internal readonly ModuleRef _targetModuleRef;
        internal readonly TraceableVersionConstraint _versionConstraint;
        internal AddVersionConstraint(ModuleRef targetModuleRef, TraceableVersionConstraint versionConstraint) : base(0) { _targetModuleRef = targetModuleRef; _versionConstraint = versionConstraint; }
        public ModuleRef targetModuleRef => _targetModuleRef;
        public TraceableVersionConstraint versionConstraint => _versionConstraint;
    }

    public sealed class AddApplicationMagicVersionContraint : ChangeModuleStatus {
        internal readonly ModuleRef _targetModuleRef;
        internal readonly VersionConstraint _versionConstraint;
        internal AddApplicationMagicVersionContraint(ModuleRef targetModuleRef, VersionConstraint versionConstraint) : base(1) { _targetModuleRef = targetModuleRef; _versionConstraint = versionConstraint; }
        public ModuleRef targetModuleRef => _targetModuleRef;
        public VersionConstraint versionConstraint => _versionConstraint;
    }

    public sealed class AddApplicationMagicVersionContraint2 : ChangeModuleStatus {
        internal readonly ModuleRef _targetModuleRef;
        internal readonly Module _application;
        internal readonly VersionConstraint _versionConstraint;
        internal AddApplicationMagicVersionContraint2(ModuleRef targetModuleRef, Module application, VersionConstraint versionConstraint) : base(2) { _targetModuleRef = targetModuleRef; _application = application; _versionConstraint = versionConstraint; }
        public ModuleRef targetModuleRef => _targetModuleRef;
        public Module application => _application;
        public VersionConstraint versionConstraint => _versionConstraint;
    }

    public sealed class AddResolution : ChangeModuleStatus {
        internal readonly ResolvedModule item;
        internal AddResolution(ResolvedModule item) : base(3) { this.item = item; }
        public ResolvedModule Item => item;
    }

    /// <summary>
    /// Equality is delegated to ChangeModuleStatusEquals with a null comparer argument; the hash is
    /// delegated to its own helper with F#'s GenericEqualityComparer.
    /// </summary>
    public override bool Equals(object obj) => obj is ChangeModuleStatus other && global::ModuleResolution.WorkspaceDiscoveryClosures.ChangeModuleStatusEquals(this, other, null);
    public override int GetHashCode() => global::ModuleResolution.WorkspaceDiscoveryClosures.ChangeModuleStatusHashCode(LanguagePrimitives.GenericEqualityComparer, this, null);
}

/// <summary>A package path setting as the package cache path resolver gives it.</summary>
[Serializable]
public sealed record PackageCachePathResolution(FilePath Path, PackagePathSettingResolution SettingResolution);

/// <summary>Reads app.json into a Module.</summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class ModuleParser {
    /// <summary>
    /// The module file of an app.json: its id, name, publisher, version, dependencies, platform,
    /// application, preprocessor symbols and flags; what does not parse is the Error.
    /// </summary>
    public static FSharpAsync<ModuleFile> parseAsync(SourceFileInfo source) {
        // Parsing runs synchronously here; the returned async only wraps the finished ModuleFile.
        FSharpResult<Module, Exception> definition;
        // Only JSON, format, argument, missing-key and invalid-operation exceptions become an
        // Error. Any other exception escapes parseAsync itself, before an async is returned.
        try {
            definition = FSharpResult<Module, Exception>.NewOk(parse(source.Text));
        } catch (Exception ex) when (ex is JsonException or FormatException or ArgumentException or KeyNotFoundException or InvalidOperationException) {
            // The message starts with the file's path so the error points to the bad app.json, and
            // ex is kept as the inner exception.
            definition = FSharpResult<Module, Exception>.NewError(new FormatException($"{source.Stamp.Path} is not a valid app.json: {ex.Message}", ex));
        }
        // Task.FromResult is already complete, so awaiting this async yields the ModuleFile with
        // no further work.
        return FSharpAsync.AwaitTask(Task.FromResult(new ModuleFile(source.Stamp, definition)));
    }

    static Module parse(string json) {
        using var document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
        JsonElement app = document.RootElement;
        // Property names match ignoring case and the first match wins, so "ID" and "id" both
        // resolve. EnumerateObject throws InvalidOperationException on a non-object, which
        // parseAsync turns into an Error.
        JsonElement? get(JsonElement e, string name) => e.EnumerateObject().Where(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Select(p => (JsonElement?)p.Value).FirstOrDefault();
        // A key that is present but not a string, such as a number, reads as null just like a
        // missing key.
        string text(JsonElement e, string name) => get(e, name) is { ValueKind: JsonValueKind.String } v ? v.GetString() : null;
        FSharpOption<Version> version(JsonElement e, string name) => text(e, name) is { Length: > 0 } v ? FSharpOption<Version>.Some(Version.Parse(v)) : null;
        // True only for an actual JSON true inside an object; the string "true" or a missing
        // parent object counts as false.
        bool flag(JsonElement? e, string name) => e is { ValueKind: JsonValueKind.Object } o && get(o, name) is { ValueKind: JsonValueKind.True };
        // A missing key or a non-array value gives an empty sequence rather than an error.
        IEnumerable<JsonElement> array(string name) => get(app, name) is { ValueKind: JsonValueKind.Array } a ? a.EnumerateArray() : [];
        // The id falls back to appId when id is absent; with neither, Guid.Parse gets null and
        // throws ArgumentNullException, reported as an Error. A dependency without a version gets
        // null.
        var dependencies = array("dependencies").Select(d => new ModuleDependency(
            Guid.Parse(text(d, "id") ?? text(d, "appId")), text(d, "name"), text(d, "publisher"), version(d, "version")?.Value, null));
        // GetString throws InvalidOperationException for a non-string item such as a number, which
        // is also reported as an Error.
        var symbols = array("preprocessorSymbols").Select(s => new PreprocessorSymbol(s.GetString()));
        // Sets are built with SetModule.OfSeq, so repeated dependencies or symbols collapse to
        // one. Source is marked as exposed when resourceExposurePolicy.includeSourceInSymbolFile
        // is true, or otherwise when the top-level showMyCode is true.
        return new Module(
            Guid.Parse(text(app, "id")), text(app, "name"), text(app, "publisher"), version(app, "version").Value,
            SetModule.OfSeq(dependencies), version(app, "platform"), version(app, "application"), SetModule.OfSeq(symbols),
            flag(app, "propagateDependencies"), flag(get(app, "resourceExposurePolicy"), "includeSourceInSymbolFile") || flag(app, "showMyCode"));
    }
}
