/*
 * Abstract root of the translation item view models; it adds nothing to ViewModel.
 */
namespace Vallavan.Prism.Mvvm.ViewModels.Al.Translation;

public abstract class TranslationItemViewModel : ViewModel
{
}
