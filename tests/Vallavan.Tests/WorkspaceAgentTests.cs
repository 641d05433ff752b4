/*
 * Drives the workspace pipeline end to end on the sample workspace: a package cache agent, a
 * discovery agent, and the workspace agent that indexing the discovery yields. It then checks the
 * files delivered through FileUpdated against the scope's tally, file list and maps. A second test
 * runs the compilation unit parser agent on a file that does not exist. Agents are started before
 * use and completed or disposed at the end, after which the temporary folders are deleted.
 */
using System.Collections.Concurrent;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;
using Xunit;

namespace Vallavan.Tests;

public class WorkspaceAgentTests
{
    /// <summary>
    /// Logger.None discards every event, so the agents log nothing during tests.
    /// </summary>
    static readonly Serilog.ILogger log = Serilog.Core.Logger.None;

    /// <summary>
    /// Blocks until the F# async completes; null for timeout and token means the defaults, so there
    /// is no time limit here.
    /// </summary>
    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, null, null);

    [Fact]
    public void WorkspaceAgentParsesTheSampleModuleAndReadsThePackageSymbols()
    {
        string root = WorkspaceDiscoveryTests.SampleWorkspace("2.0.0.0");
        string cacheFolder = Directory.CreateTempSubdirectory("vallavan-workspace-cache-").FullName;
        var cache = PackageCacheAgent.New(new PhysicalFileProvider(new FilePath(cacheFolder)), log, null, null);
        Run(cache.StartAsync());
        var discovery = WorkspaceDiscoveryAgent.New(new WorkspaceDiscoveryOptions(new WorkspaceSourceRef.AlProject(new FilePath(root)), new PhysicalFileProvider(new FilePath(root)), cache,
            PackageResolutionDepth.Transitive, true, WorkspacePriority.Any, log, log, PrismReactors.Noop));
        // The discovery agent must be running before the workspace is indexed from it.
        Run(((IProcessAgent<Unit>)discovery).StartAsync());

        IWorkspaceAgent workspace = IWorkspaceDiscoveryAgentExtensions.IndexWorkspaceAsync(discovery, log).Result;
        var scope = (IIndexedWorkspaceFileScope)workspace;
        var delivered = new ConcurrentBag<WorkspaceFile>();
        // Subscribing before StartAsync captures every update of the run; the bag accepts adds
        // from whichever thread delivers them.
        using (Run(scope.FileUpdated.SubscribeAsync(FuncConvert.FromAction<WorkspaceFile>(delivered.Add))))
        {
            Run(((IProcessAgent<Unit>)workspace).StartAsync());
            // Waits up to 60 seconds so a stuck agent fails the test instead of hanging it.
            Assert.True(((IProcessAgent<Unit>)workspace).Completion.Wait(60000));
        }

        var sampleId = new Guid("5a3d2f6e-1c4b-4e8a-9f10-2b7c6d5e4a31");
        var units = delivered.OfType<WorkspaceFile.CompilationUnitFile>().Select(f => f.Item).ToList();
        var sampleUnits = units.Where(u => u.ModuleId == sampleId).ToList();
        // GetFiles without a search option looks only at the top of src, so there is one
        // compilation unit per .al file there.
        Assert.Equal(Directory.GetFiles(Path.Join(root, "src"), "*.al").Length, sampleUnits.Count);
        Assert.All(sampleUnits, u => Assert.True(u.Info.IsOk, u.Stamp.Path.Name));
        // Units of the base module come from its package as symbol references, and their contents
        // must include the "Name" key.
        var symbols = units.Where(u => u.ModuleId == AppPackageBuilder.BaseModule.Id).ToList();
        Assert.NotEmpty(symbols);
        Assert.All(symbols, u => Assert.Equal(CompilationUnitType.SymbolReference, u.Type));
        Assert.All(symbols, u => Assert.Contains("\"Name\"", (string)u.Stamp.Contents));
        // The scope's tally and file list must match the number of files delivered.
        Assert.Equal((uint)delivered.Count, scope.FileTally.Result);
        Assert.Equal(delivered.Count, scope.Files.Length);
        Assert.Equal(sampleUnits.Count, scope.ObjectCompilationUnitMap.Values.Count(u => u.ModuleId == sampleId));
        Assert.Contains(sampleId, scope.ModuleDefinitionMap.Keys);
        // Three modules are expected: the sample app, the Base Module and System.
        Assert.Equal(3, workspace.ModuleMap.Count);

        Run(((IProcessAgent<Unit>)workspace).CompleteAsync());
        cache.DisposeAsync().AsTask().Wait();
        Directory.Delete(root, true);
        Directory.Delete(cacheFolder, true);
    }

    [Fact]
    public void ParserAgentGivesAnErrorEntryForAFileItCannotRead()
    {
        string root = Directory.CreateTempSubdirectory("vallavan-parser-").FullName;
        // The parse function throws if it is ever invoked; a missing file fails before parsing, so
        // it must not be reached.
        var parser = new CompilationUnitParserAgent(FuncConvert.FromFunc<Tuple<SourceFileInfo, Microsoft.FSharp.Collections.FSharpSet<Vallavan.Syntax.PreprocessorSymbol>, Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.CompilerDirective>>, CompilationUnitFile>(
            _ => throw new InvalidOperationException("not called")), log);
        var result = new TaskCompletionSource<CompilationUnitFile>();
        parser.Parse(new CompilationUnitParseRequest(new PhysicalFileProvider(new FilePath(root)), FilePath.New("missing.al"), Guid.Empty, null,
            FuncConvert.FromAction<CompilationUnitFile>(f => result.SetResult(f))));

        Assert.True(result.Task.Wait(30000));
        // An unreadable file still produces an entry, typed Al, with length -1 and a
        // FileNotFoundException as its error.
        Assert.Equal((CompilationUnitType.Al, -1L), (result.Task.Result.Type, result.Task.Result.Stamp.Length));
        Assert.IsType<FileNotFoundException>(result.Task.Result.Info.ErrorValue);
        Directory.Delete(root, true);
    }
}
