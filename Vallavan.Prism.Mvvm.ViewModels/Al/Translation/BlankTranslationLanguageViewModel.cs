/*
 * Marks the empty choice in a language list; IsBlank is true for it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Translation;

public sealed class BlankTranslationLanguageViewModel : SelectableTranslationLanguageViewModel;
