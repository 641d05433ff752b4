using System.Diagnostics;

namespace Vallavan.Basis;

public static class Shell
{
    /// <summary>
    /// Shows path in the platform's file manager: selected in Explorer on Windows and in Finder on
    /// macOS; elsewhere its folder is opened with xdg-open.
    /// </summary>
    public static void revealInFileExplorer(string path)
    {
        using var process = OperatingSystem.IsWindows() ? Process.Start("explorer.exe", $"/select,\"{path}\"")
            : OperatingSystem.IsMacOS() ? Process.Start("open", ["-R", path])
            : Process.Start("xdg-open", [Directory.Exists(path) ? path : Path.GetDirectoryName(path) ?? path]);
    }
}
