namespace Vallavan.FileSystem;

/// <summary>
/// Whether a path names a file or a directory.
/// </summary>
public enum FileKind {
    File,
    Directory,
}
