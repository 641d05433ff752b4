/*
 * A directory segment of a path; IsAlias is true when AliasedPath is set.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.FileSystem;

public sealed class DirectoryPathSegmentViewModel : FileSystemPathSegmentViewModel
{
    public string? AliasedPath { get; init; }
    public bool IsAlias => AliasedPath is not null;
}
