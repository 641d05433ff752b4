/*
 * Common base for the entries in a translation language list, which are either a real language or
 * the blank choice. Each accessor tests the runtime type. Language data is read from a
 * TranslationLanguageViewModel instance and is null or None for any other entry, so callers can
 * read it without casting.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Translation;

public partial class SelectableTranslationLanguageViewModel : TranslationItemViewModel
{
    [ObservableProperty] private bool isDefaultTranslationLanguage;
    [ObservableProperty] private TranslationLanguagePickerViewModel? picker;
    
    public bool IsLanguage(LanguageTag tag) =>
        this is TranslationLanguageViewModel d && tag.Equals(d.LanguageTag);

    public FSharpValueOption<LanguageTag> TryLanguageTag => this is TranslationLanguageViewModel d
        ? FSharpValueOption<LanguageTag>.Some(d.LanguageTag)
        : FSharpValueOption<LanguageTag>.None;
    
    /// <summary>
    /// The cast makes the compiler pick the derived class's new EnglishName, so this reads the
    /// culture and does not call itself again; NativeName works the same way.
    /// </summary>
    public string? EnglishName => (this as TranslationLanguageViewModel)?.EnglishName;
    
    public string? NativeName => (this as TranslationLanguageViewModel)?.NativeName;

    public string? TagName => this is TranslationLanguageViewModel tl ? tl.LanguageTag.Name : null;

    public bool IsBlank => this is BlankTranslationLanguageViewModel;
}
