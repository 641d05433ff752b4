using System.Runtime.CompilerServices;
using Vallavan.PrismCmd;
using Xunit;

namespace Vallavan.Tests;

/// <summary>
/// The index command, from the program's start, on copies of the sample workspace. The temporary
/// package caches go below a data folder of the test's own (XDG_DATA_HOME, which only the index
/// command reads).
/// </summary>
[Collection("Program output")]
public class IndexCommandTests : IDisposable
{
    readonly string dataHome = Directory.CreateTempSubdirectory("vallavan-data-").FullName;
    readonly string savedDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

    public IndexCommandTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", savedDataHome);
        Directory.Delete(dataHome, true);
    }

    static string SampleFolder([CallerFilePath] string file = "") => Path.Join(Path.GetDirectoryName(file), "Sample");

    /// <summary>A copy of the sample workspace with its dependency and the System app in .alpackages.</summary>
    internal static string SampleWorkspace()
    {
        string root = Directory.CreateTempSubdirectory("vallavan-index-").FullName;
        foreach (string file in Directory.GetFiles(SampleFolder(), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Join(root, Path.GetRelativePath(SampleFolder(), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        AppPackageBuilder.Write(Path.Join(root, ".alpackages"), AppPackageBuilder.BaseModule);
        AppPackageBuilder.Write(Path.Join(root, ".alpackages"), AppPackageBuilder.SystemApp);
        return root;
    }


    [Fact]
    public async Task IndexPrintsTheStatisticsAndRemovesItsPackageCache()
    {
        string root = SampleWorkspace();
        var (exit, statistics) = await IndexAsync(root);

        Assert.Equal(0, exit);
        Assert.Matches(@"Table\s+2\b", statistics);
        Assert.Matches(@"Codeunit\s+3\b", statistics);
        Assert.Matches(@"Files\s+20\b", statistics);
        Assert.Matches(@"Errors\s+0\b", statistics);
        Assert.Empty(Directory.GetDirectories(Path.Join(dataHome, "PackageCache")));
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task StrictIndexOfAFileThatDoesNotParseExitsMinus20()
    {
        string root = SampleWorkspace();
        File.WriteAllText(Path.Join(root, "src", "Broken.Codeunit.al"), "codeunit 50150 Broken { procedure P() begin end");

        Assert.Equal((int)PrismCmdExit.CompilationUnitParseError, await Program.Main(["index", root, "--strict"]));
        Assert.Empty(Directory.GetDirectories(Path.Join(dataHome, "PackageCache")));
        Directory.Delete(root, true);
    }

    /// <summary>The index command's exit code and output; a load that never ends fails the test.</summary>
    static async Task<(int Exit, string Output)> IndexAsync(string path)
    {
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            return (await Program.Main(["index", path]).WaitAsync(TimeSpan.FromMinutes(1)), output.ToString());
        }
        finally
        {
            Console.SetOut(stdout);
        }
    }

    /// <summary>An .app alone loads through the app.json made up for it, which depends on the package.</summary>
    [Fact]
    public async Task IndexOfAnAppPackageEndsWithItsStatisticsAndRemovesItsPackageCache()
    {
        string folder = Directory.CreateTempSubdirectory("vallavan-app-").FullName;
        var (exit, statistics) = await IndexAsync(AppPackageBuilder.Write(folder, AppPackageBuilder.BaseModule));

        Assert.Equal(0, exit);
        Assert.Matches(@"Files\s+0\b", statistics);
        Assert.Matches(@"Errors\s+0\b", statistics);
        Assert.Empty(Directory.GetDirectories(Path.Join(dataHome, "PackageCache")));
        Directory.Delete(folder, true);
    }

    /// <summary>An app.json that does not read leaves the workspace without modules: the load ends with nothing indexed.</summary>
    [Fact]
    public async Task IndexOfAWorkspaceWithoutModulesEnds()
    {
        string folder = Directory.CreateTempSubdirectory("vallavan-nomodules-").FullName;
        File.WriteAllText(Path.Join(folder, "app.json"), "{ not json");
        var (exit, statistics) = await IndexAsync(folder);

        Assert.Equal(0, exit);
        Assert.Matches(@"Objects\s+0\b", statistics);
        Directory.Delete(folder, true);
    }

    [Fact]
    public async Task IndexOfAPathThatIsNoWorkspaceExitsMinus10()
    {
        Assert.Equal((int)PrismCmdExit.UnrecognizedWorkspaceType, await Program.Main(["index", Path.Join(Path.GetTempPath(), "no-such-workspace-" + Guid.NewGuid())]));
    }
}
