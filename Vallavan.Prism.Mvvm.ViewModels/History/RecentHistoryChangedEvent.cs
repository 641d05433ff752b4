/*
 * Carries a history item and the kind of change made to it.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.History;

public sealed record RecentHistoryChangedEvent(HistoryItem Item, HistoryChangeKind Kind);
