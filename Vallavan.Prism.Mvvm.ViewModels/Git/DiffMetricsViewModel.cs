/*
 * Holds per-status counts from a Git diff plus a dirty flag, and formats six of the counts into a
 * compact summary.
 */
using System.Globalization;

namespace Vallavan.Prism.Mvvm.ViewModels.Git;

public sealed class DiffMetricsViewModel : ViewModel
{
    public int AddedCount { get; init; }
    public int ModifiedCount { get; init; }
    public int DeletedCount { get; init; }
    public int ConflictedCount { get; init; }
    public int CopiedCount { get; init; }
    public int IgnoredCount { get; init; }
    public int RenamedCount { get; init; }
    public int TypeChangedCount { get; init; }
    public int UnmodifiedCount { get; init; }
    public int UnreadableCount { get; init; }
    public int UntrackedCount { get; init; }
    public int DirtyCount { get; init; }
    public bool IsDirty { get; init; }

    /// <summary>
    /// The invariant culture keeps the numbers unlocalized. For example, 3 added, 1 modified, 0
    /// deleted, 2 type changes and no renames or copies give "+3 ~1 -0 ±2 R0 C0".
    /// </summary>
    public string Descriptor => string.Format(CultureInfo.InvariantCulture, "+{0} ~{1} -{2} ±{3} R{4} C{5}",
        AddedCount, ModifiedCount, DeletedCount, TypeChangedCount, RenamedCount, CopiedCount);

    /// <summary>
    /// A shared instance with every count zero and IsDirty false; its init-only properties keep it
    /// from being changed.
    /// </summary>
    public static DiffMetricsViewModel Empty { get; } = new DiffMetricsViewModel();
}
