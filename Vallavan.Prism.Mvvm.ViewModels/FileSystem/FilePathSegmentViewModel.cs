/*
 * The file segment of a path, adding nothing to the base segment.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.FileSystem;

public sealed class FilePathSegmentViewModel : FileSystemPathSegmentViewModel;
