using System.Collections;
using System.IO.Enumeration;
using Microsoft.FSharp.Core;

namespace Vallavan.FileSystem;

/// <summary>
/// A path as text. Relative paths are read against the root of a file provider (Empty is that
/// root); absolute paths stand for themselves. Name is the whole path text.
/// </summary>
[Serializable]
public sealed class FilePath : IEquatable<FilePath>, IComparable<FilePath>, IComparable, IStructuralEquatable {
    public FilePath(string name) { Name = name ?? ""; }

    public string Name { get; }

    /// <summary>The path as a file URI when it is absolute, else its text.</summary>
    public string FileUri => Uri.TryCreate(Name, UriKind.Absolute, out Uri uri) ? uri.AbsoluteUri : Name;

    public static FilePath Empty { get; } = new FilePath("");

    public static FilePath New(params string[] parts) =>
        new FilePath(Path.Join(parts).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

    public FilePath Combine(params string[] parts) => New([Name, .. parts]);

    public FilePath Parent => new FilePath(Path.GetDirectoryName(Name) ?? "");

    public string LastName => Path.GetFileName(Name);

    public FilePath LastNameAsPath => new FilePath(LastName);

    public bool Equals(FilePath other) => other is not null && string.Equals(Name, other.Name, StringComparison.Ordinal);
    public override bool Equals(object obj) => Equals(obj as FilePath);
    public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as FilePath);
    public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Name);
    public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    public int CompareTo(FilePath other) => other is null ? 1 : string.CompareOrdinal(Name, other.Name);
    public int CompareTo(object obj) => CompareTo(obj as FilePath);
    public override string ToString() => Name;
}

/// <summary>
/// A file or a directory, by path.
/// </summary>
[Serializable]
public abstract class FileName : IEquatable<FileName> {
    public static class Tags {
        public const int File = 0;
        public const int Directory = 1;
    }

    FileName(FilePath item) { Item = item; }

    public FilePath Item { get; }
    public FilePath Path => Item;
    public string Name => Item.Name;
    public abstract int Tag { get; }
    public bool IsFile => Tag == Tags.File;
    public bool IsDirectory => Tag == Tags.Directory;

    public static FileName NewFile(FilePath item) => new File(item);
    public static FileName NewDirectory(FilePath item) => new Directory(item);
    public static FileName FromFileName(string name) => NewFile(new FilePath(name));
    public static FileName FromDirectoryName(string name) => NewDirectory(new FilePath(name));

    public sealed class File : FileName {
        internal File(FilePath item) : base(item) { }
        public override int Tag => Tags.File;
    }

    public sealed class Directory : FileName {
        internal Directory(FilePath item) : base(item) { }
        public override int Tag => Tags.Directory;
    }

    public bool Equals(FileName other) => other is not null && Tag == other.Tag && Item.Equals(other.Item);
    public override bool Equals(object obj) => Equals(obj as FileName);
    public override int GetHashCode() => Item.GetHashCode() * 2 + Tag;
    public override string ToString() => (IsFile ? "File " : "Directory ") + Name;
}

/// <summary>
/// How paths compare on this platform: case-sensitive on Linux, insensitive on Windows and macOS.
/// </summary>
[Serializable]
public sealed class PathComparison {
    PathComparison(StringComparison comparison) { StringComparison = comparison; }

    public StringComparison StringComparison { get; }

    public static PathComparison Platform { get; } =
        new PathComparison(OperatingSystem.IsLinux() ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);

    public static implicit operator StringComparison(PathComparison comparison) => comparison.StringComparison;
}

/// <summary>
/// How deep a search or delete goes below a directory: Bottom is all the way down, Levels(0) is
/// the directory's own entries only.
/// </summary>
[Serializable]
public abstract class PathRecursionDepth {
    public static PathRecursionDepth Bottom { get; } = new BottomCase();
    public static PathRecursionDepth NewLevels(uint item) => new Levels(item);
    public bool IsBottom => this is BottomCase;

    sealed class BottomCase : PathRecursionDepth { }

    public sealed class Levels : PathRecursionDepth {
        internal Levels(uint item) { Item = item; }
        public uint Item { get; }
    }

    /// <summary>The depth one directory further down.</summary>
    internal PathRecursionDepth Down => this is Levels { Item: var n } ? NewLevels(n - 1) : this;
    internal bool CanGoDown => this is not Levels { Item: 0 };

    public override string ToString() => this is Levels l ? $"Levels {l.Item}" : "Bottom";
}

/// <summary>
/// File name patterns (wildcards * and ?); a name matches when it matches any of them.
/// </summary>
[Serializable]
public sealed class FilePathPattern {
    public FilePathPattern(params string[] patterns) { Patterns = patterns; }

    public string[] Patterns { get; }

    public bool IsMatch(string fileName, StringComparison comparison) {
        bool ignoreCase = comparison is StringComparison.OrdinalIgnoreCase or StringComparison.CurrentCultureIgnoreCase or StringComparison.InvariantCultureIgnoreCase;
        return Patterns.Any(p => FileSystemName.MatchesSimpleExpression(p, fileName, ignoreCase));
    }

    public override string ToString() => string.Join("|", Patterns);
}
