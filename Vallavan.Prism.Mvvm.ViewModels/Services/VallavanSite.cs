namespace Vallavan.Services;

/// <summary>
/// The product web site. Its address is not built in: it comes from the VALLAVAN_SITE_HOME
/// environment variable (Home is null when that is not set).
/// </summary>
public sealed class VallavanSite
{
    public sealed record SiteEnvironment(Uri Home);

    VallavanSite(SiteEnvironment environment) { Environment = environment; }

    public SiteEnvironment Environment { get; }

    public static VallavanSite Current { get; } = new(new SiteEnvironment(
        Uri.TryCreate(System.Environment.GetEnvironmentVariable("VALLAVAN_SITE_HOME"), UriKind.Absolute, out var home) ? home : null));
}
