using System.Threading.Tasks;
using Xunit;

namespace Vallavan.Tests;

/// <summary>The graph command runs through the supervisor's adaptive service and prints the
/// supervisor's service changes (the full detail on the graph server: GraphServerCommandTests).</summary>
[Collection("Program output")]
public class AdaptiveGraphTests
{
    [Fact]
    public async Task GraphFlowsRunsTheProceduralDetailOnTheProceduralServiceAndPrintsTheServiceChanges()
    {
        var (exit, output) = await GraphCommandTests.Prism("--origin", "SampleHelper.WriteLog", "--direction", "in", "--depth", "1");
        output = output.Replace("\r", "");
        Assert.Equal(0, exit);
        Assert.Matches(@"(?m)^service (\w{26}) Inactive -> Provisioning\n(.*\n)*service \1 Active -> Deactivating\nstatus Deactivating\n", output);
        Assert.Contains("1\tInvocation \"WriteLog\" -> Procedure \"WriteLog\"", output);
    }
}
