/*
 * Tests the graph server service, and the graph command's server engine, on the sample workspace,
 * with the server program named through the server-command environment variable. The service test
 * parses the sample's .al files into a symbol index and starts the service at procedural detail.
 * It then checks the statuses and progress the service reported, and compares the service's node
 * and edge counts with SPARQL counts over the served graph. Finally it stops the service and
 * checks that the server process has exited and its triples folder is gone. The command test runs
 * the program's graph command and checks which status lines it prints, and in what order.
 */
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
/// (stubs/GraphServer) named by the server-command setting, as a user would set it. With the
/// other tests that start a server: the service probes its ports before the server binds one.</summary>
[Collection("Program output")]
public class GraphServerTests
{
    /// <summary>
    /// A 120,000 ms timeout, two minutes, makes a stalled server fail the test instead of hanging
    /// it.
    /// </summary>
    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, FSharpOption<int>.Some(120_000), null);

    [Fact]
    public void ServiceStartsTheServerOnTheTranslatedGraphAnswersSparqlAndStopsIt()
    {
        // The variable is process-wide: it runs GraphServer.dll from the test output folder under
        // dotnet.
        Environment.SetEnvironmentVariable(GraphServerEnv.ServerCommandVariable, $"dotnet {Path.Combine(AppContext.BaseDirectory, "GraphServer.dll")}");
        string sample = SamplePath();
        // Files are sorted by path so the objects come out in a stable order; each file is parsed
        // with no preprocessor symbols and no directives.
        var objects = Directory.GetFiles(Path.Combine(sample, "src"), "*.al").OrderBy(f => f)
            .SelectMany(f => AlObjectParser.Parse(File.ReadAllText(f), SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty)).ToList();
        var options = new GraphServerServiceOptions(new Vallavan.PrismCmd.GraphCommand.WorkspaceFolder(sample, Serilog.Core.Logger.None), new WorkspaceSymbolIndex(objects), null, null, Serilog.Core.Logger.None);
        var service = (GraphServerService)GraphServerService.New(options, null);
        ICodeGraphService graph = service;
        var statuses = new List<CodeGraphStatus>();
        // Both handlers lock their list, so reports raised off the test thread are added one at a
        // time.
        graph.StatusChanged += (_, e) => { lock (statuses) statuses.Add(e.Status); };
        var progress = new List<int>();

        // SyncProgress reports at once on the reporting thread, so every tag is in the list when
        // Run returns; Progress<T> would post the reports to run later.
        Run(graph.StartAsync(CodeGraphDetail.Procedural, new SyncProgress<CodeGraphStartProgressInfo>(p => { lock (progress) progress.Add(p.Tag); })));

        Assert.Equal([CodeGraphStatus.Provisioning, CodeGraphStatus.Activating, CodeGraphStatus.Active], statuses);
        Assert.Equal(CodeGraphStatus.Active, graph.Status);
        Assert.Contains(CodeGraphStartProgressInfo.Tags.Activating, progress);
        // The graph the server answers from is the translation: one typed node per node written.
        var nodes = Query(graph.Sparql.Value, "SELECT (COUNT(DISTINCT ?n) AS ?count) WHERE { ?n a ?label }");
        Assert.True(graph.NodeCount > 0);
        // The count comes back as a text literal and is compared with NodeCount as text; for
        // example, a NodeCount of 57 needs the single row's "count" to be "57".
        Assert.Equal(graph.NodeCount.ToString(), ((RdfValue.Literal)nodes.Single().item.Item("count")).item.value);
        // Only triples whose object is a node IRI (urn:al:node:) are counted, which leaves out
        // property triples with literal objects; their total must equal EdgeCount.
        var edges = Query(graph.Sparql.Value, "SELECT (COUNT(*) AS ?count) WHERE { ?s ?p ?o FILTER(STRSTARTS(STR(?o), \"urn:al:node:\")) }");
        Assert.Equal(graph.EdgeCount.ToString(), ((RdfValue.Literal)edges.Single().item.Item("count")).item.value);
        var names = Query(graph.Sparql.Value, "SELECT ?name WHERE { ?o a <urn:al:label:Object> ; <urn:al:property:Name> ?name }");
        Assert.Contains("Sample Customer", names.Select(r => ((RdfValue.Literal)r.item.Item("name")).item.value));

        // The process is taken before the stop so that its exit can be checked afterwards.
        Process server = service.serverProcessToken.Value.Process;
        // The triples folder lies under the data path resolved from the service's Id and must
        // exist while the service is active.
        string triples = Path.Combine(GraphServerEnv.resolveServiceDataPath(graph.Id), "triples");
        Assert.True(Directory.Exists(triples));
        Run(graph.StopAsync(new SyncProgress<ProgressInfo>(_ => { })));

        Assert.Equal(CodeGraphStatus.Inactive, graph.Status);
        Assert.True(server.HasExited);
        // The stop ends once the files are deleted.
        Assert.False(Directory.Exists(triples));
        // This test is synchronous, so it blocks on the asynchronous disposal.
        service.DisposeAsync().AsTask().Wait();
    }

    static string SamplePath([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Sample");

    /// <summary>
    /// Asks for JSON results only, parses the result set, and keeps its variable-binding rows; the
    /// results stream is disposed when the method returns.
    /// </summary>
    static List<SparqlResult.Variables> Query(ISparqlService sparql, string query)
    {
        using SparqlResultsStream results = Run(sparql.ExecuteSparqlAsync(query, SetModule.Singleton(SparqlResultsFormat.Json)));
        return Run(FSharp.Control.AsyncSeq.toArrayAsync(SparqlResultSetJsonParser.parseResultSetAsync(results))).Cast<SparqlResult.Variables>().ToList();
    }

    /// <summary>
    /// Calls its action directly on the thread that reports, unlike Progress&lt;T&gt;; other test
    /// classes use it too.
    /// </summary>
    internal sealed class SyncProgress<T>(Action<T> report) : IProgress<T>
    {
        public void Report(T value) => report(value);
    }
}

/// <summary>The graph command on the server engine from the program's start.</summary>
[Collection("Program output")]
public class GraphServerCommandTests
{
    [Fact]
    public async Task GraphFlowsOnTheServerEngineStartsTheServiceAnswersTheRawQueryAndStops()
    {
        Environment.SetEnvironmentVariable(GraphServerEnv.ServerCommandVariable, $"dotnet {Path.Combine(AppContext.BaseDirectory, "GraphServer.dll")}");
        var (exit, output) = await GraphCommandTests.Prism("--origin", "SampleHelper.WriteLog", "--direction", "in", "--depth", "1", "--engine", "server",
            "--sparql", "SELECT ?name WHERE { ?o a <urn:al:label:Object> ; <urn:al:property:Name> ?name }");
        output = output.Replace("\r", "");
        Assert.Equal(0, exit);
        // Each status must end a line, and sorting the statuses by their position in the output
        // must give back this order: Provisioning, Activating, Active, Inactive.
        string[] statuses = ["status Provisioning", "status Activating", "status Active", "status Inactive"];
        Assert.All(statuses, s => Assert.Contains(s + "\n", output));
        Assert.Equal(statuses.OrderBy(s => output.IndexOf(s + "\n")), statuses);
        Assert.Contains("progress Code graph database is prepared", output);
        // The summary line needs both counts to be at least 1, since neither may start with 0.
        Assert.Matches(@"\n[1-9]\d* nodes, [1-9]\d* edges\n", output);
        Assert.Contains("name=Sample Customer\n", output);
        // Nodes by label and name, as the procedural engine prints them.
        Assert.Contains("flows in from Procedure \"WriteLog\"\n", output);
        Assert.Contains("\n1\tInvocation \"WriteLog\" -> Procedure \"WriteLog\"\n", output);
        // The semantic detail ran on the server through the supervisor's adaptive service.
        Assert.Matches(@"(?m)^service (\w{26}) Provisioning -> Activating\n(.*\n)*service \1 Deactivating -> Inactive\n", output);
    }
}
