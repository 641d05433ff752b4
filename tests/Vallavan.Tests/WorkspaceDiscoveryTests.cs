using System.Runtime.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using Xunit;

namespace Vallavan.Tests;

public class WorkspaceDiscoveryTests
{
    static readonly Serilog.ILogger log = Serilog.Core.Logger.None;

    /// <summary>
    /// Package description for the System app, using its known module id, reused by other tests.
    /// </summary>
    internal static readonly AppPackageBuilder.App system = new(Vallavan.Syntax.KnownModules.Microsoft.System.Id, "System", "Microsoft", "24.0.0.0", [], [new("Tables", 2000000000, "Date")]);

    /// <summary>
    /// CallerFilePath fills in this source file's compile-time path, so Sample is found in the
    /// source tree rather than in the build output.
    /// </summary>
    static string SampleFolder([CallerFilePath] string file = "") => Path.Join(Path.GetDirectoryName(file), "Sample");

    /// <summary>A copy of the sample workspace whose dependency asks for baseVersion, with the Base Module 2.0.0.0 and the System app in .alpackages.</summary>
    internal static string SampleWorkspace(string baseVersion)
    {
        string root = Directory.CreateTempSubdirectory("vallavan-discovery-").FullName;
        // Copies recursively, recreating each file's folder at the same relative path under the
        // new root.
        foreach (string file in Directory.GetFiles(SampleFolder(), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Join(root, Path.GetRelativePath(SampleFolder(), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string appJson = Path.Join(root, "app.json");
        File.WriteAllText(appJson, File.ReadAllText(appJson).Replace("\"version\": \"2.0.0.0\"", $"\"version\": \"{baseVersion}\""));
        AppPackageBuilder.Write(Path.Join(root, ".alpackages"), AppPackageBuilder.BaseModule);
        AppPackageBuilder.Write(Path.Join(root, ".alpackages"), system);
        return root;
    }

    [Theory]
    [InlineData("2.0.0.0", true)]
    [InlineData("3.0.0.0", false)]
    public void DiscoveryFindsTheSampleModuleAndPackagesAndResolvesItsDependency(string baseVersion, bool resolvable)
    {
        string root = SampleWorkspace(baseVersion);
        string cacheFolder = Directory.CreateTempSubdirectory("vallavan-discovery-cache-").FullName;
        var cache = PackageCacheAgent.New(new PhysicalFileProvider(new FilePath(cacheFolder)), log, null, null);
        FSharpAsync.RunSynchronously(cache.StartAsync(), null, null);
        var options = new WorkspaceDiscoveryOptions(new WorkspaceSourceRef.AlProject(new FilePath(root)), new PhysicalFileProvider(new FilePath(root)), cache,
            PackageResolutionDepth.Transitive, true, WorkspacePriority.Any, log, log, PrismReactors.Noop);
        var discovery = WorkspaceDiscoveryAgent.New(options);
        var process = (IProcessAgent<Unit>)discovery;

        FSharpAsync.RunSynchronously(process.StartAsync(), null, null);

        // Waits up to 30 seconds so a stuck discovery fails instead of hanging.
        Assert.True(process.Completion.Wait(30000));
        Assert.Equal(["Sample App"], discovery.Discoveries.Where(d => d.IsWorkspaceModule).Select(d => d.TryGetModule.Value.Name));
        // Ordering the names makes the check independent of the order in which packages were
        // discovered.
        Assert.Equal(["Base Module", "System"], discovery.Discoveries.Where(d => d.IsPackageModule).Select(d => d.TryGetModule.Value.Name).Order());
        var baseModule = ModuleRef.NewModuleId(AppPackageBuilder.BaseModule.Id);
        if (resolvable)
        {
            // A resolvable run picks the Base Module package from .alpackages at version 2.0.0.0.
            ResolvedModule resolution = discovery.Modules[baseModule].Resolution.Value;
            Assert.Equal((Path.Join(".alpackages", AppPackageBuilder.BaseModule.FileName), new Version(2, 0, 0, 0)), (resolution.Path.Name, resolution.Version));
            Assert.True(resolution.DefinitionFileScopeRef.IsPackage);
            Assert.True(discovery.Modules[ModuleRef.NewModuleId(system.Id)].Resolution.IsSome);
            Assert.True(discovery.IsDiscoveryUsed(resolution.Path));
            Assert.Contains(discovery.CausalChain, step => step.Value.Event is WorkspaceResolutionEvent.Dependency d && d.Item.RequiredModuleRef.Equals(baseModule));
            Assert.Empty(discovery.ModuleErrors);
        }
        else
        {
            Assert.Equal([baseModule], discovery.ModuleErrors.Select(e => e.ModuleRef));
        }
        cache.DisposeAsync().AsTask().Wait();
        Directory.Delete(root, true);
        Directory.Delete(cacheFolder, true);
    }
}
