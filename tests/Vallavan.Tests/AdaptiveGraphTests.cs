using System;
using System.IO;
using System.Threading.Tasks;
using Vallavan.Graph.Server;
using Xunit;

namespace Vallavan.Tests;

/// <summary>The graph command runs through the supervisor's adaptive service: the procedural
/// detail on the procedural service, the full detail on the graph server; the supervisor's
/// service changes are printed.</summary>
[Collection("Program output")]
public class AdaptiveGraphTests
{
    [Fact]
    public async Task GraphFlowsRunsEachDetailOnItsServiceAndPrintsTheServiceChanges()
    {
        var (exit, output) = await GraphCommandTests.Prism("--origin", "SampleHelper.WriteLog", "--direction", "in", "--depth", "1");
        output = output.Replace("\r", "");
        Assert.Equal(0, exit);
        Assert.Matches(@"(?m)^service (\w{26}) Inactive -> Provisioning\n(.*\n)*service \1 Active -> Deactivating\nstatus Deactivating\n", output);
        Assert.Contains("1\tInvocation \"WriteLog\" -> Procedure \"WriteLog\"", output);

        Environment.SetEnvironmentVariable(GraphServerEnv.ServerCommandVariable, $"dotnet {Path.Combine(AppContext.BaseDirectory, "GraphServer.dll")}");
        (exit, output) = await GraphCommandTests.Prism("--origin", "SampleHelper.WriteLog", "--direction", "in", "--depth", "1", "--engine", "server");
        output = output.Replace("\r", "");
        Assert.Equal(0, exit);
        Assert.Contains("progress Code graph database is prepared", output);
        Assert.Matches(@"(?m)^service (\w{26}) Provisioning -> Activating\n(.*\n)*service \1 Deactivating -> Inactive\n", output);
        Assert.Matches(@"\n1\t#\d+ -> #\d+\n", output);
    }
}
