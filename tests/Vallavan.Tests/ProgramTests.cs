/*
 * Runs Program.Main directly: an unknown command must exit nonzero, while --help exits zero.
 */
using Vallavan.PrismCmd;
using Xunit;

namespace Vallavan.Tests;

public class ProgramTests
{
    [Fact]
    public async Task AnUnknownCommandExitsNonZero()
    {
        Assert.NotEqual(0, await Program.Main(new[] { "no-such-command" }));
        Assert.Equal(0, await Program.Main(new[] { "--help" }));
    }
}
