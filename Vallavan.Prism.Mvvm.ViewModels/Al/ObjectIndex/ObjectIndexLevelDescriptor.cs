namespace Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;

/// <summary>
/// An enabled level and how it is sorted.
/// </summary>
public sealed record ObjectIndexLevelDescriptor
{
    public required ObjectIndexLevel Level { get; init; }
    public required ObjectIndexSortDescriptor Sort { get; init; }
}
