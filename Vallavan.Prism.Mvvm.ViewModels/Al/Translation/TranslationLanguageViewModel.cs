/*
 * A language entry built from a LanguageTag, with a source or target role and an observable
 * applicability flag. Culture details come from a CultureInfo that is looked up by the tag's name
 * on first use. The flag emoji is derived from that culture's region and cached once found.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Translation;

public sealed partial class TranslationLanguageViewModel : SelectableTranslationLanguageViewModel
{
    private readonly Lazy<CultureInfo> culture;
    private string? flag;

    public TranslationLanguageViewModel(
        LanguageTag language, 
        bool isSource,
        bool isApplicable = true)
    {
        LanguageTag = language;
        IsSource = isSource;
        // Deferred so that building an entry does no culture lookup; an unknown name throws from
        // GetCultureInfo only when Culture, EnglishName, NativeName or Flag is first read.
        culture = new Lazy<CultureInfo>(() => CultureInfo.GetCultureInfo(language.Name));
        IsApplicable = isApplicable;
    }

    [ObservableProperty] private bool isApplicable;

    public LanguageTag LanguageTag { get; }

    public bool IsSource { get; }

    public bool IsTarget => !IsSource;

    public string Role => IsSource ? "Source" : "Target";

    public new string EnglishName => culture.Value.EnglishName;

    public new string NativeName => culture.Value.NativeName;

    public string Language => LanguageTag.Name;

    public CultureInfo Culture => culture.Value;

    /// <summary>
    /// flag stays null until GetFlag finds a region, so an entry without a flag recomputes on every
    /// read.
    /// </summary>
    public string? Flag => flag ?? GetFlag();

    private string? GetFlag()
    {
        // Region comes from the culture LCID; a neutral culture has no region and so no flag.
        if (culture.Value.IsNeutralCulture)
            return null;
        RegionInfo ri;
        try
        {
            // The RegionInfo constructor throws ArgumentException for an LCID it cannot map to a
            // region; that case gives no flag instead of propagating.
            ri = new RegionInfo(culture.Value.LCID);
        }
        catch (ArgumentException)
        {
            return null;
        }
        // Each letter is shifted into the Unicode regional indicator symbols: 'A' (65) + 127397 =
        // U+1F1E6, so "US" becomes two symbols that fonts with flag support render as one flag.
        string? fl = String.IsNullOrEmpty(ri.TwoLetterISORegionName) ? 
            null : String.Concat(ri.TwoLetterISORegionName.Select(x => char.ConvertFromUtf32(x + 127397)));

        flag = fl;

        return fl;
    }
}
