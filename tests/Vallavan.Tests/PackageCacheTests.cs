/*
 * Checks package reading and the on-disk package cache, using packages built by AppPackageBuilder.
 * CacheWithBaseModule starts a cache, adds the Base Module and waits for the extraction to commit.
 * The other tests use that state to check deduplication, a fresh cache's rescan, and parsing of
 * the cached symbol files by a workspace module agent. They also check that start-up deletes an
 * uncommitted folder and that the temporary cache writes only while write access is granted.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using Xunit;

namespace Vallavan.Tests;

public class PackageCacheTests
{
    static readonly Serilog.ILogger log = Serilog.Core.Logger.None;

    /// <summary>
    /// Runs an F# async synchronously with a 30-second limit, so a hang fails the test instead of
    /// blocking it.
    /// </summary>
    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, FSharpOption<int>.Some(30000), null);

    /// <summary>
    /// Gets a new id on each run and is never added to any cache, so it also serves as a module the
    /// cache must not find.
    /// </summary>
    static readonly AppPackageBuilder.App dependent = new(Guid.NewGuid(), "Dependent", "Tester", "1.2.3.4",
        [new(AppPackageBuilder.BaseModule.Id, "Base Module", "Vallavan Samples", "2.0.0.0")], [new("Codeunits", 50200, "Worker")], Platform: "24.0.0.0");

    /// <summary>
    /// Splits a file path into a provider for its directory and the file's name inside it.
    /// </summary>
    static IFileAccessor Accessor(string path) => new FileProviderFileAccessor(new PhysicalFileProvider(new FilePath(Path.GetDirectoryName(path))), new FilePath(Path.GetFileName(path)));

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PackageManifestReadsIntoModule(bool readyToRun)
    {
        // The plain and ReadyToRun forms must yield the same module.
        var result = Run(Package.readManifestAsync(new MemoryStream(AppPackageBuilder.Build(dependent, readyToRun))));

        Assert.True(result.IsOk, result.IsError ? result.ErrorValue.ToString() : "");
        Module module = result.ResultValue.Item1;
        Assert.Equal((dependent.Id, "Dependent", "Tester", new Version(1, 2, 3, 4), new Version(24, 0, 0, 0)), (module.Id, module.Name, module.Publisher, module.Version, module.Platform.Value));
        ModuleDependency dependency = Assert.Single(module.Dependencies);
        Assert.Equal((AppPackageBuilder.BaseModule.Id, new Version(2, 0, 0, 0)), (dependency.id, dependency.Version));
        // The second item holds the manifest text itself.
        Assert.Contains("<App ", result.ResultValue.Item2);
    }

    /// <summary>A cache in root/cache holding the Base Module, committed.</summary>
    static (PackageCacheAgent Cache, IPackageCacheModuleAgent Added, string App) CacheWithBaseModule(string root)
    {
        string app = AppPackageBuilder.Write(Path.Join(root, "in"), AppPackageBuilder.BaseModule);
        var cache = PackageCacheAgent.New(new PhysicalFileProvider(new FilePath(Path.Join(root, "cache"))), log, null, null);
        Run(cache.StartAsync());
        IPackageCacheModuleAgent added = Run(cache.GetOrAddAsync(Accessor(app), null, null));
        // Wait returns false on timeout, so a cache that never commits fails here.
        Assert.True(added.Completion.Wait(30000));
        return (cache, added, app);
    }

    [Fact]
    public void CacheExtractsPackageAndANewCacheFindsItByScanning()
    {
        string root = Directory.CreateTempSubdirectory("vallavan-cache-").FullName;
        var (cache, added, app) = CacheWithBaseModule(root);
        string folder = Path.Join(root, "cache", added.LocalPath.Name);
        Assert.StartsWith("packages", added.LocalPath.Name);
        Assert.True(File.Exists(Path.Join(folder, "NavxManifest.xml")));
        // BaseModule declares six objects; after extraction the folder has six .symbols.json files
        // and no SymbolReference.json.
        Assert.Equal(6, Directory.GetFiles(folder, "*.symbols.json").Length);
        Assert.False(File.Exists(Path.Join(folder, "SymbolReference.json")));
        // Adding the same file a second time returns the agent created the first time.
        Assert.Same(added, Run(cache.GetOrAddAsync(Accessor(app), null, null)));
        // The first cache is disposed before a second one scans the same folder.
        cache.DisposeAsync().AsTask().Wait();

        var rescanned = PackageCacheAgent.New(new PhysicalFileProvider(new FilePath(Path.Join(root, "cache"))), log, null, null);
        Run(rescanned.StartAsync());
        IPackageCacheModuleAgent found = Assert.Single(rescanned.TryFindPackages(ModuleRef.NewModuleId(AppPackageBuilder.BaseModule.Id)));
        Assert.Equal(new Version(2, 0, 0, 0), found.Module.Version);
        // The rescanned package carries the same commit signature the first cache recorded.
        Assert.Equal(added.Completion.Result.Signature, found.Commit.Value.Signature);
        Assert.Empty(rescanned.TryFindPackages(ModuleRef.NewModuleId(dependent.Id)));
        Assert.Same(found, rescanned.TryGetPackage(added.LocalPath).Value);
        rescanned.DisposeAsync().AsTask().Wait();
    }

    sealed class EchoParser : ICompilationUnitParserAgent
    {
        /// <summary>
        /// Answers every request at once with a successful, empty SymbolReference unit, so the test
        /// counts files without parsing them.
        /// </summary>
        public void Parse(CompilationUnitParseRequest request) => request.Callback.Invoke(new CompilationUnitFile(
            new FileStamp(request.Path, null, DateTimeOffset.Now, 0, DateTimeOffset.Now), request.Id, CompilationUnitType.SymbolReference,
            FSharpResult<CompilationUnitInfo, Exception>.NewOk(new CompilationUnitInfo([]))));
    }

    [Fact]
    public void WorkspacePackageCacheModuleAgentParsesTheCachedSymbolFiles()
    {
        var (cache, added, _) = CacheWithBaseModule(Directory.CreateTempSubdirectory("vallavan-cache-").FullName);
        // A resolved module built by hand from the cached package's module, path and commit.
        var resolved = new ResolvedModule(added.Module.Version, 0, added.LocalPath, null, added.Module, null, added.Commit, ModuleSource.PackageCacheModule, null, ModuleRef.NewModuleId(added.Module.Id));
        var status = new RequiredModuleStatus(ResolvableVersionConstraints.Unconstrained, FSharpValueOption<ResolvedModule>.NewValueSome(resolved));
        IWorkspaceModuleAgent agent = WorkspacePackageCacheModuleAgent.New(new WorkspacePackageCacheModuleAgentOptions(cache, added, status, new EchoParser(), false, log, Vallavan.Basis.PrismReactors.Noop));

        Run(agent.StartAsync());

        Assert.True(agent.Completion.Wait(30000));
        // Seven files in all, one more than the six compilation-unit files.
        Assert.Equal(7u, agent.FileTally.Result);
        Assert.Equal(7, agent.Files.Length);
        Assert.Equal(6, agent.Files.Count(f => f is WorkspaceFile.CompilationUnitFile));
    }

    [Fact]
    public void CacheStartDeletesAnUncommittedPackageFolder()
    {
        string root = Directory.CreateTempSubdirectory("vallavan-cache-").FullName;
        // A package folder with a manifest but no commit.
        string broken = Path.Join(root, "packages", "broken");
        Directory.CreateDirectory(broken);
        File.WriteAllText(Path.Join(broken, "NavxManifest.xml"), "<Package/>");
        var cache = PackageCacheAgent.New(new PhysicalFileProvider(new FilePath(root)), log, null, null);

        Run(cache.StartAsync());

        Assert.False(Directory.Exists(broken));
        Assert.Empty(cache.Packages);
    }

    [Fact]
    public void TempPackageCacheWritesOnlyWhileWriteIsGranted()
    {
        string app = AppPackageBuilder.Write(Directory.CreateTempSubdirectory("vallavan-app-").FullName, AppPackageBuilder.BaseModule);
        string other = AppPackageBuilder.Write(Path.GetDirectoryName(app), dependent);
        var helper = TempPackageCacheHelper.FromTempDirectory(log, null, null);
        // The temporary directory exists as soon as the helper is created.
        Assert.True(Directory.Exists(helper.Directory.Name));
        Run(helper.Agent.StartAsync());
        // Until write access is granted, adding a package throws.
        Assert.Throws<UnauthorizedAccessException>(() => Run(helper.Agent.GetOrAddAsync(Accessor(app), null, null)));

        // Grants write access; adding the package succeeds and commits only while this grant
        // holds.
        helper.AccessControl.Grant(FSharpList<AccessControl>.Cons(AccessControl.Write, FSharpList<AccessControl>.Empty));
        Assert.True(Run(helper.Agent.GetOrAddAsync(Accessor(app), null, null)).Completion.Wait(30000));
        // Once the grant is released, another package is refused again.
        AccessControlTokenSourceExtensions.Release(helper.AccessControl);
        Assert.Throws<UnauthorizedAccessException>(() => Run(helper.Agent.GetOrAddAsync(Accessor(other), null, null)));

        helper.DisposeAsync().AsTask().Wait();
        // Disposing the helper removes its temporary directory.
        Assert.False(Directory.Exists(helper.Directory.Name));
    }
}
