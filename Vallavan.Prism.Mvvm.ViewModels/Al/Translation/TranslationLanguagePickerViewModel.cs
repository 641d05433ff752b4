/*
 * Holds an observable IsOpen flag that starts false; the toolkit generates the property from the
 * field.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Translation;

public sealed partial class TranslationLanguagePickerViewModel : ViewModel
{
    [ObservableProperty] private bool isOpen = false;
}
