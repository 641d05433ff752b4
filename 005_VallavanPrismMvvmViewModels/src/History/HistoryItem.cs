using Vallavan.Workspace;

namespace Vallavan.Prism.Mvvm.ViewModels.History;

/// <summary>
/// One entry of the recent history: the workspace source and when it was opened.
/// </summary>
public sealed record HistoryItem(WorkspaceSourceRef SourceRef, DateTime Time);

/// <summary>
/// How the recent history changed.
/// </summary>
public enum HistoryChangeKind
{
    Added,
    Removed,
    Cleared,
}
