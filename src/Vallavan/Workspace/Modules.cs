using System.Collections.Immutable;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Syntax;

namespace Vallavan.Workspace;

/// <summary>
/// Names a required module: the application (whatever module is named "Application") or one
/// module by id.
/// </summary>
[Serializable]
public abstract record ModuleRef : IComparable<ModuleRef>, IComparable {
    public static ModuleRef Application { get; } = new _Application();
    public static ModuleRef NewModuleId(Guid item) => new ModuleId(item);

    public abstract int Tag { get; }
    public abstract string Name { get; }

    public sealed record _Application : ModuleRef {
        public override int Tag => 0;
        public override string Name => "Application";
    }

    public sealed record ModuleId(Guid Item) : ModuleRef {
        public override int Tag => 1;
        public override string Name => Item.ToString();
    }

    public bool Equals(ModuleRef other, IEqualityComparer comp) => Equals(other);
    public int GetHashCode(IEqualityComparer comp) => GetHashCode();

    public int CompareTo(ModuleRef other) =>
        other is null ? 1 : Tag != other.Tag ? Tag.CompareTo(other.Tag) : this is ModuleId a ? a.Item.CompareTo(((ModuleId)other).Item) : 0;
    public int CompareTo(object obj) => CompareTo(obj as ModuleRef);
    public override string ToString() => Name;
}

/// <summary>
/// A dependency marked as propagated: it reaches the modules that depend on PropagatedBy.
/// </summary>
[Serializable]
public sealed record DependencyMagic(Guid PropagatedBy);

/// <summary>
/// A dependency of a module on another module (by id) at a minimum version.
/// </summary>
[Serializable]
public sealed class ModuleDependency : IEquatable<ModuleDependency>, IComparable<ModuleDependency>, IComparable {
    public ModuleDependency(Guid id, string name, string publisher, Version version, FSharpOption<DependencyMagic> magic) {
        this.id = id;
        Name = name;
        Publisher = publisher;
        Version = version;
        Magic = magic;
    }

    public readonly Guid id;
    public string Name { get; }
    public string Publisher { get; }
    public Version Version { get; }
    public FSharpOption<DependencyMagic> Magic { get; }

    public bool Equals(ModuleDependency other) =>
        other is not null && id == other.id && Name == other.Name && Publisher == other.Publisher && Equals(Version, other.Version) && Equals(Magic, other.Magic);
    public override bool Equals(object obj) => Equals(obj as ModuleDependency);
    public override int GetHashCode() => HashCode.Combine(id, Version);

    public int CompareTo(ModuleDependency other) {
        if (other is null) return 1;
        int c = id.CompareTo(other.id);
        if (c == 0) c = Comparer<Version>.Default.Compare(Version, other.Version);
        if (c == 0) c = string.CompareOrdinal(Name, other.Name);
        if (c == 0) c = string.CompareOrdinal(Publisher, other.Publisher);
        if (c == 0) c = (Magic?.Value.PropagatedBy ?? Guid.Empty).CompareTo(other.Magic?.Value.PropagatedBy ?? Guid.Empty);
        return c;
    }
    public int CompareTo(object obj) => CompareTo(obj as ModuleDependency);
    public override string ToString() => $"{Publisher} {Name} {Version} ({id})";
}

/// <summary>
/// An AL app manifest: app.json of a project, NavxManifest.xml of a package. Platform and
/// Application are the "platform" and "application" versions the module asks for;
/// PropagateDependencies and ShowMyCode are the manifest flags of those names.
/// </summary>
[Serializable]
public sealed record Module(
    Guid Id,
    string Name,
    string Publisher,
    Version Version,
    FSharpSet<ModuleDependency> Dependencies,
    FSharpOption<Version> Platform,
    FSharpOption<Version> Application,
    FSharpSet<PreprocessorSymbol> PreprocessorSymbols,
    bool PropagateDependencies,
    bool ShowMyCode) {
    public Guid Identity => Id;
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
    public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    public override string ToString() => $"{Publisher} {Name} {Version} ({Id})";
}

/// <summary>
/// A version requirement: at least Version, or exactly Version.
/// </summary>
[Serializable]
public sealed record VersionConstraint(Version Version, bool IsExact) {
    public static VersionConstraint Minimum(Version version) => new(version, false);
    public static VersionConstraint Exact(Version version) => new(version, true);

    /// <summary>True when version meets the constraint; exact asks for the very version even of a minimum.</summary>
    public bool IsSatisfiedBy(Version version, bool exact) =>
        IsExact || exact ? version == Version : version >= Version;

    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
    public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    public override string ToString() => (IsExact ? "= " : ">= ") + Version;
}

/// <summary>
/// Where a module (or a constraint's origin) comes from.
/// </summary>
[Serializable]
public abstract record ModuleSource {
    public static ModuleSource Workspace { get; } = new _Workspace();
    public static ModuleSource PackageCacheModule { get; } = new _PackageCacheModule();
    public abstract int Tag { get; }
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

    public sealed record _Workspace : ModuleSource { public override int Tag => 0; public override string ToString() => "Workspace"; }
    public sealed record _PackageCacheModule : ModuleSource { public override int Tag => 1; public override string ToString() => "PackageCacheModule"; }
}

/// <summary>
/// A version constraint with the place it came from.
/// </summary>
[Serializable]
public abstract record TraceableVersionConstraint {
    /// <summary>Declared by item2 (read from item1) as its dependency item3.</summary>
    public sealed record Dependency(FilePath item1, Module item2, ModuleDependency item3, VersionConstraint item4, ModuleSource item5) : TraceableVersionConstraint;
    /// <summary>The "application" version of module item2 (read from item1).</summary>
    public sealed record Application(FilePath item1, Module item2, VersionConstraint item3, ModuleSource item4) : TraceableVersionConstraint;
    /// <summary>Module item2 itself: its own version, exactly.</summary>
    public sealed record Intrinsic(FilePath item1, Module item2) : TraceableVersionConstraint;
    /// <summary>An application version given with no module behind it.</summary>
    public sealed record ApplicationMagic(VersionConstraint item1) : TraceableVersionConstraint;

    public static FSharpOption<TraceableVersionConstraint> FromApplication(FilePath path, Module module, ModuleSource source) =>
        module.Application == null ? null : FSharpOption<TraceableVersionConstraint>.Some(new Application(path, module, VersionConstraint.Minimum(module.Application.Value), source));
    public static TraceableVersionConstraint FromIntrinsic(FilePath path, Module module) => new Intrinsic(path, module);
    public static TraceableVersionConstraint FromDependency(FilePath path, Module module, ModuleDependency dependency, ModuleSource source) =>
        new Dependency(path, module, dependency, VersionConstraint.Minimum(dependency.Version), source);

    public VersionConstraint Constraint => this switch {
        Dependency d => d.item4,
        Application a => a.item3,
        Intrinsic i => VersionConstraint.Exact(i.item2.Version),
        ApplicationMagic m => m.item1,
        _ => throw new System.Diagnostics.UnreachableException(),
    };

    /// <summary>The module that asked for the constraint; null for ApplicationMagic.</summary>
    public Module SourceModule => this switch {
        Dependency d => d.item2,
        Application a => a.item2,
        Intrinsic i => i.item2,
        _ => null,
    };

    public FSharpOption<ModuleSource> Origin => this switch {
        Dependency d => FSharpOption<ModuleSource>.Some(d.item5),
        Application a => FSharpOption<ModuleSource>.Some(a.item4),
        _ => null,
    };

    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
    public int GetHashCode(IEqualityComparer comp) => GetHashCode();
}

/// <summary>
/// All the constraints on one required module.
/// </summary>
[Serializable]
public sealed class ResolvableVersionConstraints : IEquatable<ResolvableVersionConstraints> {
    readonly ImmutableList<TraceableVersionConstraint> items;

    ResolvableVersionConstraints(ImmutableList<TraceableVersionConstraint> items) { this.items = items; }

    public static ResolvableVersionConstraints Unconstrained { get; } = new(ImmutableList<TraceableVersionConstraint>.Empty);

    public IEnumerable<TraceableVersionConstraint> Item => items;

    public ResolvableVersionConstraints Add(FSharpOption<TraceableVersionConstraint> constraint) =>
        constraint == null || items.Contains(constraint.Value) ? this : new(items.Add(constraint.Value));

    internal ResolvableVersionConstraints AddAll(ResolvableVersionConstraints other) =>
        other.items.Aggregate(this, (acc, c) => acc.Add(c));

    /// <summary>
    /// The one constraint that meets them all: the exact version when there is one (it must be at
    /// least every minimum), else the highest minimum. Error tells why there is none.
    /// </summary>
    public FSharpResult<VersionConstraint, string> Resolve {
        get {
            var exact = items.Select(c => c.Constraint).Where(c => c.IsExact).Select(c => c.Version).Distinct().ToList();
            var minimum = items.Select(c => c.Constraint).Where(c => !c.IsExact).Select(c => c.Version).DefaultIfEmpty(new Version(0, 0)).Max();
            if (exact.Count > 1)
                return FSharpResult<VersionConstraint, string>.NewError($"Conflicting exact versions {string.Join(", ", exact)}.");
            if (exact.Count == 1 && exact[0] < minimum)
                return FSharpResult<VersionConstraint, string>.NewError($"Version {exact[0]} is below the required minimum {minimum}.");
            return FSharpResult<VersionConstraint, string>.NewOk(exact.Count == 1 ? VersionConstraint.Exact(exact[0]) : VersionConstraint.Minimum(minimum));
        }
    }

    /// <summary>The minimum constraint with the highest version, if any.</summary>
    public FSharpOption<TraceableVersionConstraint> TopMinimumVersion =>
        items.Where(c => !c.Constraint.IsExact).OrderByDescending(c => c.Constraint.Version).FirstOrDefault() is { } top ? FSharpOption<TraceableVersionConstraint>.Some(top) : null;

    public bool HasModuleSource(ModuleSource source) => items.Any(c => c.Origin != null && c.Origin.Value.Equals(source));

    /// <summary>True when a constraint comes from a propagated dependency.</summary>
    public bool HasPropagatorConstraintSource => items.Any(c => c is TraceableVersionConstraint.Dependency { item3.Magic: not null });

    public bool Equals(ResolvableVersionConstraints other) => other is not null && items.Count == other.items.Count && items.All(other.items.Contains);
    public override bool Equals(object obj) => Equals(obj as ResolvableVersionConstraints);
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
    public override int GetHashCode() => items.Aggregate(0, (h, c) => h ^ c.GetHashCode());
    public override string ToString() => Resolve.IsOk ? Resolve.ResultValue.ToString() : Resolve.ErrorValue;
}

/// <summary>
/// A required module: its constraints and, once found, its resolution.
/// </summary>
[Serializable]
public sealed record RequiredModuleStatus(ResolvableVersionConstraints VersionConstraints, FSharpValueOption<ResolvedModule> Resolution) {
    public FSharpValueOption<ResolvedModule> Module => Resolution;

    /// <summary>
    /// True when module is the one moduleRef names and its version meets the constraints
    /// (exactly, when exact).
    /// </summary>
    public bool Matches(ModuleRef moduleRef, Module module, bool exact) {
        bool named = ModuleExtensions.MatchesModuleRef(module, moduleRef);
        var resolved = VersionConstraints.Resolve;
        return named && resolved.IsOk && resolved.ResultValue.IsSatisfiedBy(module.Version, exact);
    }

    public RequiredModuleStatus AddVersionConstraint(ModuleRef moduleRef, TraceableVersionConstraint constraint) =>
        this with { VersionConstraints = VersionConstraints.Add(constraint) };

    public RequiredModuleStatus AddVersionConstraints(ModuleRef moduleRef, ResolvableVersionConstraints constraints) =>
        this with { VersionConstraints = VersionConstraints.AddAll(constraints) };

    public RequiredModuleStatus AddApplicationMagic(VersionConstraint constraint) =>
        this with { VersionConstraints = VersionConstraints.Add(new TraceableVersionConstraint.ApplicationMagic(constraint)) };

    /// <summary>Throws when the resolved module does not match moduleRef and the constraints.</summary>
    public RequiredModuleStatus AddResolution(ModuleRef moduleRef, ResolvedModule resolution) =>
        Matches(moduleRef, resolution.Module, false)
            ? this with { Resolution = FSharpValueOption<ResolvedModule>.NewValueSome(resolution) }
            : throw new InvalidOperationException($"{resolution.Module} does not resolve {moduleRef} ({VersionConstraints}).");

    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
}

/// <summary>
/// How a module's definition file is reached: source (app.json), package (.app in the
/// workspace) or package cache.
/// </summary>
public sealed class FileScopeRef {
    FileScopeRef(int tag) { Tag = tag; }
    public int Tag { get; }
    public static FileScopeRef Source { get; } = new(0);
    public static FileScopeRef Package { get; } = new(1);
    public static FileScopeRef PackageCache { get; } = new(2);
    public bool IsSource => Tag == 0;
    public bool IsPackage => Tag == 1;
    public bool IsPackageCache => Tag == 2;
}

/// <summary>
/// A module found for a required module: the definition's path (app.json, .app file or package
/// cache folder), the package file if any, and where it came from.
/// </summary>
[Serializable]
public sealed record ResolvedModule(
    Version Version,
    uint Order,
    FilePath DefinitionPath,
    FSharpOption<FilePath> PackagePath,
    Module Module,
    FSharpOption<PackageSignature> Signature,
    FSharpOption<PackageCommit> Commit,
    ModuleSource ModuleSource,
    FSharpOption<WorkspaceDiscovery> PrimaryPackageDiscovery,
    ModuleRef RequiredModuleRef) {
    public FilePath Path => DefinitionPath;
    public FSharpOption<PackageCommit> PackageResolution => Commit;
    public string VersionRange => Version.ToString();
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
    public int GetHashCode(IEqualityComparer comp) => GetHashCode();

    public FileScopeRef DefinitionFileScopeRef =>
        ModuleSource.Equals(ModuleSource.PackageCacheModule) ? FileScopeRef.PackageCache
        : DefinitionPath.Name.EndsWith(".app", StringComparison.OrdinalIgnoreCase) ? FileScopeRef.Package
        : FileScopeRef.Source;
}

/// <summary>A required module that could not be resolved.</summary>
[Serializable]
public sealed record ModuleError(ModuleRef ModuleRef, RequiredModuleStatus Status);

/// <summary>A module definition that could not be read.</summary>
[Serializable]
public sealed record CriticalModuleError(FilePath Path, Exception Error);

/// <summary>The signature of a package, kept apart in the cache by a suffix on its folder name.</summary>
[Serializable]
public sealed record PackageSignature(string Value) {
    public FilePath AppendToLastName(FilePath path) => path.Parent.Combine(path.LastName + "-" + Value);
}

[Serializable]
public abstract record PackageCommitVersion {
    public sealed record At(Version Item) : PackageCommitVersion;
    /// <summary>A commit written before commits carried a version.</summary>
    public sealed record Unversioned : PackageCommitVersion;
}

public static class PrismCommitVersions {
    public static Version AtOrBefore_2_1 { get; } = new(2, 1);
}

/// <summary>A package extracted completely into the cache.</summary>
[Serializable]
public sealed record PackageCommit(PackageSignature Signature, PackageCommitVersion CommitVersion, DateTimeOffset LastModified);

[CompilationMapping(SourceConstructFlags.Module)]
public static class ModuleExtensions {
    public static Version GetVersion(Module module) => module.Version;
    public static bool IsSome(Module module) => module != null;

    /// <summary>The platform (Microsoft System) version the module asks for.</summary>
    public static FSharpOption<VersionConstraint> getMicrosoftSystemDependency(Module module) =>
        module.Platform == null ? null : FSharpOption<VersionConstraint>.Some(VersionConstraint.Minimum(module.Platform.Value));

    public static FSharpOption<VersionConstraint> getApplicationDependency(Module module) =>
        module.Application == null ? null : FSharpOption<VersionConstraint>.Some(VersionConstraint.Minimum(module.Application.Value));

    /// <summary>True for a dependency the module declares itself (not one propagated to it).</summary>
    public static bool isModuleImport(ModuleDependency dependency) => dependency.Magic == null;

    public static bool hasPropagatedDependencies(Module module) => module.PropagateDependencies;

    /// <summary>True when module is the one moduleRef names.</summary>
    public static bool MatchesModuleRef(Module module, ModuleRef moduleRef) =>
        moduleRef is ModuleRef.ModuleId m ? m.Item == module.Id : string.Equals(module.Name, "Application", StringComparison.OrdinalIgnoreCase);
    public static FSharpOption<VersionConstraint> MinimumVersionConstraint(ModuleDependency dependency) =>
        dependency.Version == null ? null : FSharpOption<VersionConstraint>.Some(VersionConstraint.Minimum(dependency.Version));
}
