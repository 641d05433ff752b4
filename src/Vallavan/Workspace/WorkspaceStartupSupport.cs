/*
 * Builds two things the startup agent needs. The first turns package cache path settings into a
 * function from a workspace path to package cache resolutions. The second is an in-memory provider
 * holding a generated app.json. The setting resolver is called once per augmentation and its
 * result is captured by the returned function. The artificial module reads every .app manifest
 * below the provider root, keeps the highest version of each module id, and serializes those as
 * the dependencies of a new app.json.
 */
using System.Text;
using System.Text.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;

// What the workspace startup agent (011) asks of the workspace: where package caches are looked
// for and the app.json made up for a folder without modules.
namespace Vallavan.Workspace;

/// <summary>Where a workspace's package cache path setting comes from.</summary>
public interface IPackageCachePathSettingResolver {
    /// <summary>
    /// A list lets one resolver yield several settings; CreateWorkspaceAugmentation turns each into
    /// one resolution per path.
    /// </summary>
    FSharpList<PackagePathSettingResolution> Resolve(IFileProvider workspace);
}

/// <summary>The same setting for every workspace.</summary>
public sealed class ConstantPackageCachePathSettingResolver : IPackageCachePathSettingResolver {
    readonly PackagePathSettingResolution resolution;

    ConstantPackageCachePathSettingResolver(PackagePathSettingResolution resolution) { this.resolution = resolution; }

    public static IPackageCachePathSettingResolver New(PackagePathSettingResolution resolution) => new ConstantPackageCachePathSettingResolver(resolution);

    /// <summary>
    /// Always a one-element list holding the stored resolution, whatever provider is passed.
    /// </summary>
    public FSharpList<PackagePathSettingResolution> Resolve(IFileProvider workspace) => FSharpList<PackagePathSettingResolution>.Cons(resolution, FSharpList<PackagePathSettingResolution>.Empty);
}

/// <summary>The file provider to add to a workspace (if any) and where its package caches are.</summary>
public sealed record PackageCachePathWorkspaceAugmentation(FSharpOption<IFileProvider> FileProvider, FSharpFunc<FilePath, FSharpList<PackageCachePathResolution>> PackageCachePathResolver);

public static class PackageCachePathResolvers {
    /// <summary>The .alpackages folder of the workspace, searched to the bottom.</summary>
    public static IPackageCachePathSettingResolver DefaultSettingResolver { get; } =
        ConstantPackageCachePathSettingResolver.New(PackagePathSettingResolution.NewPrismSpecial(".alpackages", PathRecursionDepth.Bottom));

    /// <summary>Resolves the package cache paths of the workspace below a path from its setting.</summary>
    public static PackageCachePathWorkspaceAugmentation CreateWorkspaceAugmentation(IPackageCachePathSettingResolver settingResolver, IFileProvider provider, ModuleFormats formats, Synchronicity loading, ILogger logger) {
        // Resolved once here and captured by the returned function, so every later call reuses the
        // same settings.
        var settings = settingResolver.Resolve(provider);
        logger.Debug("Package cache path settings: {settings}", string.Join(", ", settings));
        // No extra provider is added (None). For path "src" and the default setting, the function
        // yields one resolution at src joined with ".alpackages" that carries the setting; a
        // setting of any other case would keep path unchanged.
        return new PackageCachePathWorkspaceAugmentation(null, FuncConvert.FromFunc<FilePath, FSharpList<PackageCachePathResolution>>(path =>
            ListModule.Map(FuncConvert.FromFunc<PackagePathSettingResolution, PackageCachePathResolution>(setting =>
                new PackageCachePathResolution(setting is PackagePathSettingResolution.PrismSpecial s ? FilePath.New(path.Name, s.item1) : path, setting)), settings)));
    }
}

public static class ArtificialModuleAugmentation {
    /// <summary>
    /// An app.json, in memory, for a folder without one: it depends on the latest version of each
    /// package (.app) found in the folder.
    /// </summary>
    public static FSharpAsync<IFileProvider> CreateAppJsonFileWithDepencenciesAsync(IFileProvider provider, WorkspaceSourceType sourceType, ILogger logger) =>
        FSharpAsync.AwaitTask(CreateAsync(provider, sourceType, logger));

    static async Task<IFileProvider> CreateAsync(IFileProvider provider, WorkspaceSourceType sourceType, ILogger logger) {
        var modules = new List<Module>();
        // Searches from the root to any depth, and only for "*.app", because AppPackage alone maps
        // to that pattern.
        foreach (var path in provider.GetFiles(FilePath.Empty, PathRecursionDepth.Bottom, WorkspaceFilePatterns.GetModulePattern(ModuleFormats.AppPackage))) {
            // Each stream is disposed before the next file is opened.
            await using var stream = provider.OpenRead(path);
            var manifest = await FSharpAsync.StartAsTask(Package.readManifestAsync(stream), null, null);
            // A manifest that fails to read is logged and skipped rather than stopping the build.
            // With no readable packages, the dependencies list is empty.
            if (manifest.IsOk)
                modules.Add(manifest.ResultValue.Item1);
            else
                logger.Warning(manifest.ErrorValue, "{path} is not a package.", path.Name);
        }
        // Duplicate ids collapse to the highest version: A 1.0 and A 2.0 give one dependency on A
        // 2.0.
        var dependencies = modules.GroupBy(m => m.Id).Select(g => g.MaxBy(m => m.Version))
            .Select(m => new { id = m.Id, name = m.Name, publisher = m.Publisher, version = m.Version.ToString() });
        // A new Guid on each call, so two artificial app.jsons for the same folder differ in id.
        // The name carries the source type, e.g. "Artificial WORKSPACE".
        string json = JsonSerializer.Serialize(new {
            id = Guid.NewGuid(), name = $"Artificial {sourceType}", publisher = "Prism", version = "1.0.0.0", dependencies,
        }, new JsonSerializerOptions { WriteIndented = true });
        logger.Debug("Artificial app.json: {json}", json);
        // The provider takes the original's path comparison, so name matching follows the same
        // rules.
        return new AppJsonFileProvider(json, provider.Comparison);
    }

    /// <summary>A provider holding one file, app.json, in memory.</summary>
    sealed class AppJsonFileProvider : IFileProvider {
        static readonly FilePath appJson = new("app.json");
        /// <summary>
        /// Encoded once. Each OpenRead wraps these bytes in a fresh read-only MemoryStream, so
        /// readers never share a position.
        /// </summary>
        readonly byte[] contents;
        /// <summary>
        /// Fixed at construction, so repeated stamps report the same last write time.
        /// </summary>
        readonly DateTimeOffset created = DateTimeOffset.UtcNow;

        internal AppJsonFileProvider(string json, PathComparison comparison) {
            contents = Encoding.UTF8.GetBytes(json);
            Comparison = comparison;
        }

        public PathComparison Comparison { get; }
        public FSharpOption<FilePath> RootPath => null;
        /// <summary>
        /// Only the root-level name app.json matches, compared under Comparison.
        /// </summary>
        bool Holds(FilePath path) => string.Equals(path.Name, appJson.Name, Comparison);
        /// <summary>
        /// The only directory that exists is the root, which has an empty name.
        /// </summary>
        public bool Exists(FileName name) => name.IsFile ? Holds(name.Item) : name.Item.Name.Length == 0;
        public void Delete(FileName name, PathRecursionDepth depth) => throw new NotSupportedException("The artificial app.json cannot be deleted.");
        /// <summary>
        /// Depth is not consulted; app.json is listed only for the root and a pattern that matches
        /// it. A "*.app" pattern yields nothing.
        /// </summary>
        public IEnumerable<FilePath> GetFiles(FilePath directory, PathRecursionDepth depth, FilePathPattern pattern) =>
            directory.Name.Length == 0 && pattern.IsMatch(appJson.Name, Comparison) ? [appJson] : [];
        public Stream OpenRead(FilePath path) => Holds(path) ? new MemoryStream(contents, false) : throw new FileNotFoundException("Only app.json is here.", path.Name);
        /// <summary>
        /// The UTF-8 byte count, not the JSON's character count.
        /// </summary>
        public FSharpOption<long> FileLength(FilePath path) => Holds(path) ? FSharpOption<long>.Some(contents.Length) : null;
        public FSharpOption<DateTimeOffset> LastWriteTime(FilePath path) => Holds(path) ? FSharpOption<DateTimeOffset>.Some(created) : null;
        public FSharpOption<FileName> TryResolve(FileName name) => Exists(name) ? FSharpOption<FileName>.Some(name) : null;
        /// <summary>
        /// Nothing to release.
        /// </summary>
        public ValueTask DisposeAsync() => ValueTask.CompletedTask;
        public override string ToString() => "artificial app.json";
    }
}
