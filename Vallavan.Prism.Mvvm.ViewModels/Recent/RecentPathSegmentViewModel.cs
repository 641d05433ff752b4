namespace Vallavan.Prism.Mvvm.ViewModels.Recent
{
    /// <summary>
    /// Plain path segment shown as it stands.
    /// </summary>
    public sealed class RecentPathSegmentViewModel : AbstractRecentPathSegmentViewModel
    {
        public required string Path { get; init; }
    }
}
