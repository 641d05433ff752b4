using Vallavan.Graph.Server;
using Xunit;

namespace Vallavan.Tests;

/// <summary>The graph server engine's queries from the program's start (graph nodes, path, commits,
/// rimd, onprem, insights, node-paths) on the sample workspace, the server being the stand-in.</summary>
[Collection("Program output")]
public class GraphQueryTests
{
    [Fact]
    public async Task GraphQueriesOnTheServerEngineAnswerWhatTheSampleCodeImplies()
    {
        Environment.SetEnvironmentVariable(GraphServerEnv.ServerCommandVariable, $"dotnet {Path.Combine(AppContext.BaseDirectory, "GraphServer.dll")}");
        string root = IndexCommandTests.SampleWorkspace();
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        async Task<string> Prism(params string[] args)
        {
            output.GetStringBuilder().Clear();
            Assert.Equal(0, await Vallavan.PrismCmd.Program.Main(["graph", args[0], root, .. args[1..]]));
            return output.ToString().Replace("\r", "");
        }
        try
        {
            // Calls are followed: the page action reaches ResetCounters through PostCustomer and WriteLog.
            Assert.Equal("Trigger \"OnAction\"|Block|Member|Invocation \"PostCustomer\"|Procedure \"PostCustomer\"|Block|Member|Invocation \"WriteLog\"|Procedure \"WriteLog\"|Block|If|Member|Invocation \"ResetCounters\"|Procedure \"ResetCounters\"",
                string.Join("|", Lines(await Prism("path", "--origin", "OnAction", "--target", "ResetCounters")).Select(l => l.Split(" #")[0])));
            // WriteLog and ResetCounters are reached too, but do not commit.
            Assert.Equal(["Procedure \"PostCustomer\"", "Trigger \"OnAction\""], Lines(await Prism("commits", "--origin", "OnAction")).Order());
            Assert.Equal(["Invocation \"Delete\"", "Invocation \"FindSet\"", "Invocation \"Next\""], Lines(await Prism("rimd", "--origin", "PostCustomer", "--table", "Sample Order")).Order());
            Assert.Equal(["Invocation \"Modify\""], Lines(await Prism("rimd", "--origin", "PostCustomer", "--table", "Sample Customer")));
            Assert.Equal(["Invocation \"Insert\""], Lines(await Prism("rimd", "--origin", "OnAfterInsertCustomer", "--table", "Sample Order")));
            Assert.Equal(["Invocation \"ResetCounters\" -> Procedure \"ResetCounters\""], Lines(await Prism("onprem")));
            // The server's Commit invocation and the commit analysis' committing method.
            Assert.Equal(["Invocation \"Commit\": Commit", "Procedure \"PostCustomer\": Commit"], Lines(await Prism("insights", "--origin", "Sample Management")).Order());
            var paths = Lines(await Prism("node-paths", "--origin", "PostCustomer"));
            Assert.Contains("Invocation \"Commit\"\tin Object \"Sample Management\"\tProcedure \"PostCustomer\"", paths);
            Assert.Contains("Invocation \"ResetCounters\"\tin Object \"SampleHelper\"\tProcedure \"WriteLog\"", paths);
            Assert.Contains("Procedure \"ResetCounters\"\tin Object \"Sample Management\"\tProcedure \"ResetCounters\"", paths);
            Assert.DoesNotContain(paths, p => p.Contains("CreateOrder") || p.Contains("Insert"));
        }
        finally
        {
            Console.SetOut(stdout);
            Directory.Delete(root, true);
        }
    }

    /// <summary>The answer's lines, without the loading display's.</summary>
    static List<string> Lines(string output) => output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Where(l => !l.Contains('\u001b')).ToList();
}
