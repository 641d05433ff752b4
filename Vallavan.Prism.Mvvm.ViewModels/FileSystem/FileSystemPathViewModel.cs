/*
 * A path as an observable list of segments, initially empty, plus an optional file kind.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Basis;
using Vallavan.FileSystem;

namespace Vallavan.Prism.Mvvm.ViewModels.FileSystem;

public class FileSystemPathViewModel : ViewModel
{
    public FileKind? Kind { get; init; }

    public ObservableCollection<FileSystemPathSegmentViewModel> Segments { get; } = [];
}
