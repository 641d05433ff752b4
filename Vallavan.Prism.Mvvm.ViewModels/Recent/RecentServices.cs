using Microsoft.FSharp.Core;
using Vallavan.Workspace;

namespace Vallavan.Prism.Mvvm.ViewModels.Recent
{
    /// <summary>
    /// Opens a recent item's workspace.
    /// </summary>
    public interface IRecentItemService
    {
        /// <summary>
        /// download: null leaves the choice to the service; true downloads again, false not at all.
        /// </summary>
        Task OpenAsync(FSharpResult<WorkspaceSourceRef, FSharpOption<WorkspaceSourceType>> sourceRef, bool? download);
    }

    /// <summary>
    /// Splits a path into the segments shown for a recent item, aliased where a common alias applies.
    /// </summary>
    public interface IPathSegmentsGenerator
    {
        IEnumerable<AbstractRecentPathSegmentViewModel> GetSegments(string path, bool includeName);
    }
}
