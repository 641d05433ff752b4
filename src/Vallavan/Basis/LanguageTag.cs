namespace Vallavan.Basis;

/// <summary>
/// A language by its tag, such as "da-DK" or "de"; equal when the names are equal.
/// </summary>
[Serializable]
public sealed record LanguageTag(string Name);
