/*
 * A path segment that carries an alias together with the path it is paired with.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Recent
{
    public sealed class AliasedRecentPathSegmentViewModel : AbstractRecentPathSegmentViewModel
    {
        public required string Alias { get; init; }
        public required string AliasedPath { get; init; }
    }
}
