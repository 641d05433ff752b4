/*
 * Holds one resolved package cache path, giving its relative and physical forms and how it was
 * resolved, and offers a command that opens the physical path in the file explorer.
 */
using CommunityToolkit.Mvvm.Input;
using Vallavan.Basis;
using Vallavan.Workspace;

namespace Vallavan.Prism.Mvvm.ViewModels.PackageCache;

public sealed partial class PackageCachePathSettingViewModel : ViewModel
{
    public required String                           RelativePath  { get; init; }
    public required String                           PhysicalPath  { get; init; }
    public required PackagePathSettingResolutionKind Kind          { get; init; }

    /// <summary>
    /// RelayCommand generates a bindable command from this method.
    /// </summary>
    [RelayCommand]
    public void RevealInExplorer() => Shell.revealInFileExplorer(PhysicalPath);
}
