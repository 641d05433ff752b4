/*
 * Common base for the segment types that a recent item's path is split into.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Recent
{
    public abstract class AbstractRecentPathSegmentViewModel : ObservableObject
    {
    }
}
