using System.Runtime.CompilerServices;
using Vallavan.PrismCmd;
using Xunit;

namespace Vallavan.Tests;

/// <summary>The index command, from the program's start, on copies of the sample workspace.</summary>
[Collection("Program output")]
public class IndexCommandTests
{
    static string SampleFolder([CallerFilePath] string file = "") => Path.Join(Path.GetDirectoryName(file), "Sample");

    /// <summary>A copy of the sample workspace with its dependency and the System app in .alpackages.</summary>
    static string SampleWorkspace()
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

    static string[] TempPackageCaches() =>
        Directory.Exists(Path.Join(Vallavan.Basis.PrismEnv.LocalApplicationDataPath, "PackageCache"))
            ? Directory.GetDirectories(Path.Join(Vallavan.Basis.PrismEnv.LocalApplicationDataPath, "PackageCache"), "prism-*")
            : [];

    [Fact]
    public async Task IndexPrintsTheStatisticsAndRemovesItsPackageCache()
    {
        string root = SampleWorkspace();
        string[] cachesBefore = TempPackageCaches();
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        int exit;
        try
        {
            exit = await Program.Main(["index", root]);
        }
        finally
        {
            Console.SetOut(stdout);
        }

        Assert.Equal(0, exit);
        string statistics = output.ToString();
        Assert.Matches(@"Table\s+2\b", statistics);
        Assert.Matches(@"Codeunit\s+3\b", statistics);
        Assert.Matches(@"Files\s+20\b", statistics);
        Assert.Matches(@"Errors\s+0\b", statistics);
        Assert.Equal(cachesBefore, TempPackageCaches());
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task StrictIndexOfAFileThatDoesNotParseExitsMinus20()
    {
        string root = SampleWorkspace();
        File.WriteAllText(Path.Join(root, "src", "Broken.Codeunit.al"), "codeunit 50150 Broken { procedure P() begin end");

        Assert.Equal((int)PrismCmdExit.CompilationUnitParseError, await Program.Main(["index", root, "--strict"]));
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task IndexOfAPathThatIsNoWorkspaceExitsMinus10()
    {
        Assert.Equal((int)PrismCmdExit.UnrecognizedWorkspaceType, await Program.Main(["index", Path.Join(Path.GetTempPath(), "no-such-workspace-" + Guid.NewGuid())]));
    }
}
