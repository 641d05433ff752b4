/*
 * Tests the procedural graph's breadth-first flow search on small hand-built models, and the
 * procedural graph service on the parsed sample source. Diamond writes nodes and edges through the
 * same writer interface the translation uses, then builds a model. Flows runs the client's search
 * from a named node and renders each traversal as "source-target@depth". The file also declares
 * the "Program output" collection, which turns off parallel runs for the classes that join it. It
 * also holds the graph command tests, which run the program's graph flows command on a fresh copy
 * of the sample workspace with console output captured.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Procedural2;
using Vallavan.Graph.Server;
using Vallavan.Index;
using Vallavan.Syntax;
using Vallavan.License;
using Xunit;

namespace Vallavan.Tests;

public class ProceduralGraphTests
{
    /// <summary>a → b, a → c, b → d, c → d and the extra edges, written as the translation writes.</summary>
    private static ProceduralModel Diamond(params (string From, string To)[] extra)
    {
        // The writer takes the builder's node ids and fills the builder, so ToModel returns what
        // was written.
        var builder = new ProceduralModelBuilder(new NodeIdGenerator(null));
        ICodeGraphWriter writer = new ProceduralGraphWriter(builder.nodeIds, builder);
        var nodes = new Dictionary<string, int>();
        // Each name is written once, as a Procedure node, and its id is cached, so a name that
        // appears in several edges maps to one node.
        int Node(string name)
        {
            if (nodes.TryGetValue(name, out int id)) return id;
            writer.StartWriteNode(NodeLabel.Procedure);
            writer.WriteProperty(NodePropertyName.Name, name);
            return nodes[name] = writer.StopWriteNode();
        }
        // The four diamond edges are written first and the extra edges after them, all as
        // Reference edges, in list order.
        foreach (var (from, to) in new[] { ("a", "b"), ("a", "c"), ("b", "d"), ("c", "d") }.Concat(extra))
        {
            writer.StartWriteEdge(Node(from), EdgeLabel.Reference, Node(to));
            writer.StopWriteEdge();
        }
        return builder.ToModel();
    }

    private static List<string> Flows(ProceduralModel model, string origin, FlowDirection direction, FSharpOption<int> limit)
    {
        using var client = new ProceduralGraphClient(model, null);
        // Single throws if no node or more than one node has the name.
        int Id(string name) => Enumerable.Range(0, model.nodes.Length).Single(i => model.nodes[i].Name == name);
        var steps = AsyncSeq.toBlock(client.FindProceduralGraphAsync(Id(origin), direction, limit));
        // Every step is cast to Traversal; a step of any other kind would throw
        // InvalidCastException.
        return FSharpAsync.RunSynchronously(steps, null, null)
            .Select(s => (GraphSearchStep.Traversal)s)
            .Select(t => $"{model.nodes[t.Source].Name}-{model.nodes[t.Target].Name}@{t.Depth}").ToList();
    }

    [Fact]
    public void FlowsGoBreadthFirstAndBackwardStepsKeepTheGraphsDirection()
    {
        var model = Diamond();
        // Forward from a: b and c at depth 1, then d once through b, because c-d reaches a node
        // already seen. Backward from d, each step still reads source to target as in the graph,
        // so b-d rather than d-b, and a is reached once, at depth 2.
        Assert.Equal(new[] { "a-b@1", "a-c@1", "b-d@2" }, Flows(model, "a", FlowDirection.Forward, null));
        Assert.Equal(new[] { "b-d@1", "c-d@1", "a-b@2" }, Flows(model, "d", FlowDirection.Backward, null));
    }

    [Fact]
    public void TheLimitStopsOnlyAfterANodesLastEdge()
    {
        // The limit of 1 is met after a-b, but a-c is still listed because it is another of a's
        // edges.
        Assert.Equal(new[] { "a-b@1", "a-c@1" }, Flows(Diamond(), "a", FlowDirection.Forward, FSharpOption<int>.Some(1)));
        // b's last edge leads to e, already seen: b's last queued edge, to d, ends its edges.
        Assert.Equal(new[] { "a-b@1", "a-c@1", "a-e@1", "b-d@2" }, Flows(Diamond(("a", "e"), ("b", "e"), ("d", "f")), "a", FlowDirection.Forward, FSharpOption<int>.Some(4)));
    }

    /// <summary>
    /// CallerFilePath resolves Sample/src beside this source file, not beside the test binaries.
    /// </summary>
    internal static string SampleSource([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Sample", "src");

    private static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, null, null);

    [Fact]
    public void TheServiceBuildsTheSampleGraphAndFindsTheFlowsOfAProcedureUntilStopped()
    {
        // Parsed with no preprocessor symbols and no directives.
        var objects = Directory.GetFiles(SampleSource(), "*.al")
            .SelectMany(f => AlObjectParser.Parse(File.ReadAllText(f), Microsoft.FSharp.Collections.SetModule.Empty<PreprocessorSymbol>(), Microsoft.FSharp.Collections.FSharpList<CompilerDirective>.Empty));
        var service = ProceduralGraphServer.New(new ProceduralGraphServerOptions(null, new WorkspaceSymbolIndex(objects), Serilog.Core.Logger.None), null);
        var statuses = new List<CodeGraphStatus>();
        service.StatusChanged += (_, e) => statuses.Add(e.Status);
        // A plain Progress<T> is enough here because the reports are not checked.
        Run(service.StartAsync(CodeGraphDetail.Procedural, new Progress<CodeGraphStartProgressInfo>()));
        Assert.True(service.NodeCount > 0 && service.EdgeCount > 0);
        // The built model maps node indexes to labels and names for the search results below.
        var model = ((ProceduralGraphServer)service).proceduralModel.Value;
        // Restricting to Procedure nodes keeps Single from failing on invocation nodes that share
        // the procedure's name.
        int Method(string name) => Enumerable.Range(0, model.nodes.Length).Single(i => model.nodes[i].label == NodeLabel.Procedure && model.nodes[i].Name == name);
        // For Out the reached node is each traversal's target, and for In its source; only
        // procedure names are kept.
        List<string> Reached(string origin, FlowDirection direction) =>
            Run(ChannelExtensions.ToBlock(Run(service.FindGraphAsync(Method(origin), direction, null, null))))
                .Cast<GraphSearchStep.Traversal>().Select(t => direction == FlowDirection.Out ? t.Target : t.Source)
                .Where(n => model.nodes[n].label == NodeLabel.Procedure).Select(n => model.nodes[n].Name).ToList();
        Assert.Contains("WriteLog", Reached("PostCustomer", FlowDirection.Out));
        Assert.Contains("PostCustomer", Reached("WriteLog", FlowDirection.In));
        Run(service.StopAsync(new Progress<ProgressInfo>()));
        Assert.Equal(new[] { CodeGraphStatus.Provisioning, CodeGraphStatus.Activating, CodeGraphStatus.Active, CodeGraphStatus.Deactivating, CodeGraphStatus.Inactive }, statuses);
        // Once the service has stopped, a search fails its status check instead of returning
        // steps.
        Assert.Throws<CodeGraphServiceStatusAssertionException>(() => Run(service.FindGraphAsync(Method("WriteLog"), FlowDirection.Out, null, null)));
    }
}

/// <summary>
/// The classes in this collection swap Console.Out and set process environment variables, so they
/// must not run at the same time.
/// </summary>
[CollectionDefinition("Program output", DisableParallelization = true)]
public class ProgramOutputCollection { }

/// <summary>The graph command from the program's start, on a copy of the sample workspace with its packages.</summary>
[Collection("Program output")]
public class GraphCommandTests
{
    /// <summary>
    /// Runs "graph flows" on a new copy of the sample workspace with console output captured. The
    /// finally block restores the console and deletes the copy even when the command throws.
    /// </summary>
    internal static async Task<(int Exit, string Output)> Prism(params string[] args)
    {
        string root = IndexCommandTests.SampleWorkspace();
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            return (await Vallavan.PrismCmd.Program.Main(["graph", "flows", root, .. args]), output.ToString());
        }
        finally
        {
            Console.SetOut(stdout);
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public async Task GraphFlowsPrintsTheTraversalsIntoAProcedureAndFailsOnAnUnknownOrigin()
    {
        var (exit, output) = await Prism("--origin", "SampleHelper.WriteLog", "--direction", "in", "--depth", "4");
        Assert.Equal(0, exit);
        Assert.Contains("status Active", output);
        Assert.Contains("1\tInvocation \"WriteLog\" -> Procedure \"WriteLog\"", output);
        Assert.Contains("4\tProcedure \"PostCustomer\" -> Variable \"SampleHelper\"", output);
        // With depth 4, no traversal line may begin with depth 5.
        Assert.DoesNotContain("\n5\t", output);
        Assert.Contains("status Inactive", output);

        (exit, output) = await Prism("--origin", "NoSuchProcedure");
        Assert.NotEqual(0, exit);
    }
}
