namespace Vallavan.Prism.Mvvm.ViewModels.History;

/// <summary>
/// One entry of the recent history.
/// </summary>
public sealed class HistoryItem
{
}

/// <summary>
/// How the recent history changed.
/// </summary>
public enum HistoryChangeKind
{
    Added,
    Removed,
    Cleared,
}
