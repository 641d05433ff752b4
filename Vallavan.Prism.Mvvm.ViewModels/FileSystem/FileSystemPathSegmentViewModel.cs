/*
 * Base for path segments, each carrying a required Name set at initialization.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Basis;
using Vallavan.FileSystem;

namespace Vallavan.Prism.Mvvm.ViewModels.FileSystem;

public abstract class FileSystemPathSegmentViewModel : ViewModel
{
    public required string Name { get; init; }
}
