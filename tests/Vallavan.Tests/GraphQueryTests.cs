using System.Threading.Channels;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.Index;
using Vallavan.Syntax;
using Xunit;

namespace Vallavan.Tests;

public class GraphQueryTests
{
    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, FSharpOption<int>.Some(120_000), null);

    [Fact]
    public void Scratch()
    {
        Environment.SetEnvironmentVariable("PRISM_AL_DELETE_TEMP_GRAPH_FILES", "false");
        Environment.SetEnvironmentVariable(GraphServerEnv.ServerCommandVariable, $"dotnet {Path.Combine(AppContext.BaseDirectory, "GraphServer.dll")}");
        string sample = SamplePath();
        var objects = Directory.GetFiles(Path.Combine(sample, "src"), "*.al").OrderBy(f => f)
            .SelectMany(f => AlObjectParser.Parse(File.ReadAllText(f), SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty)).ToList();
        var options = new GraphServerServiceOptions(new Vallavan.PrismCmd.GraphCommand.WorkspaceFolder(sample, Serilog.Core.Logger.None), new WorkspaceSymbolIndex(objects), null, null, Serilog.Core.Logger.None);
        ICodeGraphService graph = GraphServerService.New(options, null);
        Run(graph.StartAsync(CodeGraphDetail.Procedural, new Progress<CodeGraphStartProgressInfo>()));
        var o = new System.Text.StringBuilder();
        void Read<T>(string what, ChannelReader<T> reader) { o.Append(what + ": "); foreach (var x in reader.ReadAllAsync().ToBlockingEnumerable()) o.Append(x + "; "); o.AppendLine(); }
        try {
        Read("nodes 333", Run(graph.FindNodesAsync(333, Vallavan.License.FlowDirection.Out, CodeGraphDetail.Procedural, null, null)));
        Read("path 133-340", Run(graph.FindShortestPathAsync(133, 340, CodeGraphDetail.Procedural, null)));
        Read("commits 133", Run(graph.FindCommitsAsync(133, null)));
        Read("rimd 333 16", Run(graph.FindRimdAsync(333, 16, null)));
        Read("rimd 461 16", Run(graph.FindRimdAsync(461, 16, null)));
        Read("rimd 333 7", Run(graph.FindRimdAsync(333, 7, null)));
        Read("onprem", Run(graph.FindOnPremProcedureUsages(null)));
        Read("paths", Run(graph.ContextualizeNodesAsync(DataStream<int>.NewBlock(System.Collections.Immutable.ImmutableArray.Create(311, 238, 14)), null)));
        Read("graph", Run(graph.FindGraphAsync(333, Vallavan.License.FlowDirection.Out, FSharpOption<int>.Some(5), null)));
        foreach (var sym in graph.GraphIndex.Value.ObjectNodes) o.AppendLine($"objnode {sym.Key} -> {sym.Value}");
        var ins = Run(graph.FindImmediateInsightsAsync(null));
        o.AppendLine("insights all: " + string.Join(",", ins.Nodes) + " | " + string.Join(",", ins.Insights.Select(k => k.Key + ":" + string.Join("/", k.Value))));
        } catch (Exception e) { o.AppendLine(e.ToString()); }
        File.WriteAllText("/tmp/i17/out.txt", o.ToString());
        Run(graph.StopAsync(new Progress<Vallavan.Basis.ProgressInfo>()));
    }

    static string SamplePath([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Sample");
}
