namespace Vallavan.Prism.Mvvm.ViewModels.Windows;

/// <summary>
/// What the view models ask of the desktop shell: open an address in the browser, ask the user
/// to confirm.
/// </summary>
public interface IDialogService
{
    void Browse(Uri uri);

    /// <summary>
    /// True when the user confirms.
    /// </summary>
    bool ConfirmDialog(string title, string message);
}
