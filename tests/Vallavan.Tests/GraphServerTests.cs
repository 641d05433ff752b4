using System.Diagnostics;
using System.Threading.Channels;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Graph.Sparql;
using Vallavan.Index;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Xunit;

namespace Vallavan.Tests;

/// <summary>The graph server service on the sample workspace, its server being the stand-in
/// (stubs/GraphServer) named by the server-command setting, as a user would set it.</summary>
public class GraphServerTests
{
    /// <summary>The workspace as the service reads it: the folder its name comes from.</summary>
    sealed class SampleWorkspace(string root) : IWorkspaceAgent, IWorkspaceFileScope
    {
        public IFileProvider FileProvider { get; } = new PhysicalFileProvider(new FilePath(root));
        public FilePath Path { get; } = new FilePath(root);
        public FSharpList<WorkspaceFile> Files => throw new NotSupportedException();
        public IEventAgent<WorkspaceFile> FileUpdated => throw new NotSupportedException();
        public Task<uint> FileTally => throw new NotSupportedException();
        public Serilog.ILogger Logger => Serilog.Core.Logger.None;
        public IWorkspaceDiscoveryAgent Discovery => throw new NotSupportedException();
        public IPackageCacheAgent PackageCache => throw new NotSupportedException();
        public ICompilationUnitParserAgent Parser => throw new NotSupportedException();
        public Task ScanningCompletion => Task.CompletedTask;
        public FSharpList<IWorkspaceModuleAgent> Modules => FSharpList<IWorkspaceModuleAgent>.Empty;
        public System.Collections.Immutable.IImmutableDictionary<Guid, IWorkspaceModuleAgent> ModuleMap => throw new NotSupportedException();
        public IEventAgent<IWorkspaceModuleAgent> OnNewModule => throw new NotSupportedException();
    }

    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, FSharpOption<int>.Some(120_000), null);

    [Fact]
    public void ServiceStartsTheServerOnTheTranslatedGraphAnswersSparqlAndStopsIt()
    {
        Environment.SetEnvironmentVariable(GraphServerEnv.ServerCommandVariable, $"dotnet {Path.Combine(AppContext.BaseDirectory, "GraphServer.dll")}");
        string sample = SamplePath();
        var objects = Directory.GetFiles(Path.Combine(sample, "src"), "*.al").OrderBy(f => f)
            .SelectMany(f => AlObjectParser.Parse(File.ReadAllText(f), SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty)).ToList();
        var options = new GraphServerServiceOptions(new SampleWorkspace(sample), new WorkspaceSymbolIndex(objects), null, null, Serilog.Core.Logger.None);
        var service = (GraphServerService)GraphServerService.New(options, null);
        ICodeGraphService graph = service;
        var statuses = new List<CodeGraphStatus>();
        graph.StatusChanged += (_, e) => { lock (statuses) statuses.Add(e.Status); };
        var progress = new List<int>();

        Run(graph.StartAsync(CodeGraphDetail.Procedural, new SyncProgress<CodeGraphStartProgressInfo>(p => { lock (progress) progress.Add(p.Tag); })));

        Assert.Equal([CodeGraphStatus.Provisioning, CodeGraphStatus.Activating, CodeGraphStatus.Active], statuses);
        Assert.Equal(CodeGraphStatus.Active, graph.Status);
        Assert.Contains(CodeGraphStartProgressInfo.Tags.Activating, progress);
        // The graph the server answers from is the translation: one typed node per node written.
        var nodes = Query(graph.Sparql.Value, "SELECT (COUNT(DISTINCT ?n) AS ?count) WHERE { ?n a ?label }");
        Assert.True(graph.NodeCount > 0);
        Assert.Equal(graph.NodeCount.ToString(), ((RdfValue.Literal)nodes.Single().item.Item("count")).item.value);
        var edges = Query(graph.Sparql.Value, "SELECT (COUNT(*) AS ?count) WHERE { ?s ?p ?o FILTER(STRSTARTS(STR(?o), \"urn:al:node:\")) }");
        Assert.Equal(graph.EdgeCount.ToString(), ((RdfValue.Literal)edges.Single().item.Item("count")).item.value);
        var names = Query(graph.Sparql.Value, "SELECT ?name WHERE { ?o a <urn:al:label:Object> ; <urn:al:property:Name> ?name }");
        Assert.Contains("Sample Customer", names.Select(r => ((RdfValue.Literal)r.item.Item("name")).item.value));

        Process server = service.serverProcessToken.Value.Process;
        string triples = Path.Combine(GraphServerEnv.resolveServiceDataPath(graph.Id), "triples");
        Assert.True(Directory.Exists(triples));
        Run(graph.StopAsync(new SyncProgress<ProgressInfo>(_ => { })));

        Assert.Equal(CodeGraphStatus.Inactive, graph.Status);
        Assert.True(server.HasExited);
        Assert.False(Directory.Exists(triples));
        ((IAsyncDisposable)service).DisposeAsync().AsTask().Wait();
    }

    static string SamplePath([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Sample");

    static List<SparqlResult.Variables> Query(ISparqlService sparql, string query)
    {
        using SparqlResultsStream results = Run(sparql.ExecuteSparqlAsync(query, SetModule.Singleton(SparqlResultsFormat.Json)));
        return Run(FSharp.Control.AsyncSeq.toArrayAsync(SparqlResultSetJsonParser.parseResultSetAsync(results))).Cast<SparqlResult.Variables>().ToList();
    }

    sealed class SyncProgress<T>(Action<T> report) : IProgress<T>
    {
        public void Report(T value) => report(value);
    }
}
