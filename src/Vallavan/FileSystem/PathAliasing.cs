using Microsoft.FSharp.Core;

namespace Vallavan.FileSystem;

/// <summary>
/// A full path with the common folders it lies in written as aliases: "~" for the home folder on
/// Linux and macOS; %LOCALAPPDATA%, %APPDATA% and %USERPROFILE% on Windows.
/// </summary>
public static class PathAliasing
{
    public sealed record Rewritten(string AliasedPath);

    static IEnumerable<(string Alias, string Folder)> CommonAliases() =>
        (OperatingSystem.IsWindows()
            ? new[] {
                ("%LOCALAPPDATA%", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)),
                ("%APPDATA%", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)),
                ("%USERPROFILE%", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)) }
            : new[] { ("~", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)) })
        .Select(a => (a.Item1, a.Item2.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)))
        .Where(a => a.Item2.Length > 0)
        .OrderByDescending(a => a.Item2.Length);

    /// <summary>
    /// The path with the longest matching folder replaced by its alias, or unchanged when none
    /// matches. Error (the path as given) when the path is not fully qualified.
    /// </summary>
    public static FSharpResult<Rewritten, string> rewritePathWithCommonAliasing(string path, StringComparison comparison)
    {
        if (!Path.IsPathFullyQualified(path))
            return FSharpResult<Rewritten, string>.NewError(path);
        foreach (var (alias, folder) in CommonAliases())
        {
            if (path.Equals(folder, comparison))
                return FSharpResult<Rewritten, string>.NewOk(new Rewritten(alias));
            if (path.StartsWith(folder, comparison) && (path[folder.Length] == Path.DirectorySeparatorChar || path[folder.Length] == Path.AltDirectorySeparatorChar))
                return FSharpResult<Rewritten, string>.NewOk(new Rewritten(alias + path.Substring(folder.Length)));
        }
        return FSharpResult<Rewritten, string>.NewOk(new Rewritten(path));
    }
}
