/*
 * A snapshot of one Git repository's state for display, combining tracking, tip commit and diff
 * metrics view models.
 */
using System;

namespace Vallavan.Prism.Mvvm.ViewModels.Git;

public sealed class RepositoryViewModel : ViewModel
{
    /// <summary>
    /// Defaults to the local time of construction unless set in the initializer.
    /// </summary>
    public DateTimeOffset DateTimeOffset { get; init; } = DateTimeOffset.Now;

    public required string Path { get; init; }

    public required string FriendlyName { get; init; }
    
    public required string CanonicalName { get; init; }

    public required string RemoteName { get; init; }
    
    public required int IndexConflictCount { get; init; }

    public required bool IsHeadDetached { get; init; }

    public required bool IsTracked { get; init; }
    
    public required RepositoryTrackingViewModel Tracking { get; init; }

    public CommitViewModel? Tip { get; init; }

    public bool HasTip => Tip is not null;

    public required DiffMetricsViewModel DiffMetrics { get; init; }
    
    public required bool HasDiffMetrics { get; init; }

    /// <summary>
    /// The only settable property; all the others are fixed once the object is initialized.
    /// </summary>
    public bool IsCommon { get; set; }
}
