/*
 * Pairs a feature card with a feature group, both set once at initialization.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Services.FeatureTelemetry;

namespace Vallavan.Prism.Mvvm.ViewModels.Pages.FeatureDashboard;

public sealed class GroupedFeatureCardViewModel : ObservableObject
{
    public required FeatureCardViewModel Card { get; init; }
    public required FeatureGroup         Group { get; init; }
}
