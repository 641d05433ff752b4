/*
 * Checks TelemetryEventKind.Name: each kind gives its dotted, hyphenated event name, and a tag
 * with no kind, such as 999, falls back to "ping".
 */
using Vallavan.Prism.Site.FeatureTelemetry;
using Xunit;

namespace Vallavan.Tests;

public class TelemetryEventKindTests
{
    [Fact]
    public void NameGivesTheDottedStringOfEachKindAndPingForAnUnknownTag()
    {
        Assert.Equal("ping", TelemetryEventKind.Ping.Name);
        Assert.Equal("open.workspace-window", TelemetryEventKind.OpenWorkspaceWindow.Name);
        Assert.Equal("open.save-object-dependencies-dialog", TelemetryEventKind.OpenSaveObjectDependenciesDialog.Name);
        Assert.Equal("ping", new TelemetryEventKind(999).Name);
    }
}
