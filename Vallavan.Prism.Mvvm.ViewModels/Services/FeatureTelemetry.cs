using Serilog;
using Vallavan.Prism.Site.FeatureTelemetry;

namespace Vallavan.Services.FeatureTelemetry;

/// <summary>
/// Records that a feature was used.
/// </summary>
public static class FeatureTelemetry
{
    /// <summary>
    /// Writes the event under its dotted name (e.g. "object-index.change-setting") to the log.
    /// </summary>
    public static void Trigger2(TelemetryEventKind kind) => Log.Information("Telemetry {Event}", kind.Name);
}

/// <summary>
/// A card of the feature dashboard.
/// </summary>
public sealed class FeatureCardViewModel : Vallavan.Prism.Mvvm.ViewModels.ViewModel
{
}

/// <summary>
/// A group the dashboard's cards are shown under.
/// </summary>
public sealed class FeatureGroup
{
}
