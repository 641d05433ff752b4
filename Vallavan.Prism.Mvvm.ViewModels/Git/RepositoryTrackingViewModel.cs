/*
 * Holds two optional counts, AheadBy and BehindBy, set at initialization.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Git;

public sealed class RepositoryTrackingViewModel : ViewModel
{
    public int? BehindBy { get; init; }

    public int? AheadBy { get; init; }
}
