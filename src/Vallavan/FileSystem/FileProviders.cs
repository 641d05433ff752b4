/*
 * Defines IFileProvider, an interface for reading, listing and deleting files relative to a root,
 * and four providers built on it. PhysicalFileProvider joins each relative path onto a folder on
 * disk. CompositeFileProvider asks its member providers in order. PathRestrictedFileProvider and
 * MemoryCachedFileProvider wrap another provider and forward to it, the first after checking scope
 * and the second after caching file bytes. A missing value is an F# None, which is null at run
 * time, so the wrappers pass nulls straight through.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Serilog;
using Serilog.Events;

namespace Vallavan.FileSystem;

/// <summary>
/// Reads (and deletes) files below a root. Paths are relative to that root; FilePath.Empty is the
/// root itself. Every provider is also IAsyncDisposable (callers cast to it).
/// </summary>
public interface IFileProvider : IAsyncDisposable {
    /// <summary>
    /// The string comparison this provider uses for paths and name patterns.
    /// </summary>
    PathComparison Comparison { get; }
    /// <summary>The physical folder the provider reads from, when it has one.</summary>
    FSharpOption<FilePath> RootPath { get; }
    /// <summary>
    /// The FileName kind matters: a File name never matches a directory, and a Directory name never
    /// matches a file.
    /// </summary>
    bool Exists(FileName name);
    void Delete(FileName name, PathRecursionDepth depth);
    /// <summary>The files below directory, down to depth, whose names match pattern.</summary>
    IEnumerable<FilePath> GetFiles(FilePath directory, PathRecursionDepth depth, FilePathPattern pattern);
    Stream OpenRead(FilePath path);
    /// <summary>
    /// None (null) when the file does not exist.
    /// </summary>
    FSharpOption<long> FileLength(FilePath path);
    FSharpOption<DateTimeOffset> LastWriteTime(FilePath path);
    /// <summary>The physical file or directory behind name, when there is one.</summary>
    FSharpOption<FileName> TryResolve(FileName name);
}

/// <summary>
/// One file reachable through a provider.
/// </summary>
public interface IFileAccessor {
    FilePath Path { get; }
    Stream OpenRead();
}

/// <summary>
/// Keeps the provider and the path, and asks the provider again on each OpenRead, so the current
/// contents are read.
/// </summary>
public sealed class FileProviderFileAccessor : IFileAccessor {
    readonly IFileProvider provider;

    public FileProviderFileAccessor(IFileProvider provider, FilePath path) {
        this.provider = provider;
        Path = path;
    }

    public FilePath Path { get; }
    public Stream OpenRead() => provider.OpenRead(Path);
}

/// <summary>
/// The files of a folder on disk.
/// </summary>
public sealed class PhysicalFileProvider : IFileProvider {
    readonly string root;

    /// <summary>
    /// An empty root means the current directory, made absolute once here, so later changes to the
    /// working directory do not move it.
    /// </summary>
    public PhysicalFileProvider(FilePath root) { this.root = System.IO.Path.GetFullPath(root.Name.Length == 0 ? "." : root.Name); }

    /// <summary>
    /// Path.Join only concatenates, so FilePath.Empty yields the root itself and "a/b.txt" yields
    /// "&lt;root&gt;/a/b.txt".
    /// </summary>
    string Full(FilePath path) => System.IO.Path.Join(root, path.Name);

    public PathComparison Comparison => PathComparison.Platform;
    public FSharpOption<FilePath> RootPath => FSharpOption<FilePath>.Some(new FilePath(root));

    public bool Exists(FileName name) => name.IsFile ? File.Exists(Full(name.Path)) : Directory.Exists(Full(name.Path));

    /// <summary>
    /// A directory is deleted recursively only at Bottom depth; for any Levels depth
    /// Directory.Delete removes only an empty directory and throws otherwise.
    /// </summary>
    public void Delete(FileName name, PathRecursionDepth depth) {
        if (name.IsFile)
            File.Delete(Full(name.Path));
        else
            Directory.Delete(Full(name.Path), depth.IsBottom);
    }

    /// <summary>
    /// A lazy iterator: a missing directory yields nothing. It lists the directory's own files
    /// first, then goes into each subdirectory depth-first. With Levels(1), the directory and its
    /// direct subdirectories are listed; Down gives Levels(0) there, where CanGoDown is false and
    /// the walk stops.
    /// </summary>
    public IEnumerable<FilePath> GetFiles(FilePath directory, PathRecursionDepth depth, FilePathPattern pattern) {
        string full = Full(directory);
        if (!Directory.Exists(full))
            yield break;
        foreach (string file in Directory.EnumerateFiles(full)) {
            string name = System.IO.Path.GetFileName(file);
            // Only the file name is matched, using the platform's case rule.
            if (pattern.IsMatch(name, Comparison))
                yield return directory.Combine(name);
        }
        if (!depth.CanGoDown)
            yield break;
        foreach (string dir in Directory.EnumerateDirectories(full))
            foreach (FilePath file in GetFiles(directory.Combine(System.IO.Path.GetFileName(dir)), depth.Down, pattern))
                yield return file;
    }

    public Stream OpenRead(FilePath path) => File.OpenRead(Full(path));

    /// <summary>
    /// FileInfo.Exists is false for a directory, so a directory also gives None.
    /// </summary>
    public FSharpOption<long> FileLength(FilePath path) {
        var info = new FileInfo(Full(path));
        return info.Exists ? FSharpOption<long>.Some(info.Length) : null;
    }

    public FSharpOption<DateTimeOffset> LastWriteTime(FilePath path) {
        var info = new FileInfo(Full(path));
        // LastWriteTimeUtc has UTC kind, so the resulting offset is zero.
        return info.Exists ? FSharpOption<DateTimeOffset>.Some(new DateTimeOffset(info.LastWriteTimeUtc)) : null;
    }

    public FSharpOption<FileName> TryResolve(FileName name) {
        var full = new FilePath(Full(name.Path));
        // Gives the absolute, root-joined path, with the same kind as name.
        return Exists(name) ? FSharpOption<FileName>.Some(name.IsFile ? FileName.NewFile(full) : FileName.NewDirectory(full)) : null;
    }

    public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    public override string ToString() => $"Physical [{root}]";
}

/// <summary>
/// Several providers seen as one: a file is read from the first provider that has it, and a
/// listing is the union of theirs.
/// </summary>
public sealed class CompositeFileProvider : IFileProvider {
    /// <summary>
    /// Replaced as a whole rather than changed in place, so a reader iterating the list sees a
    /// consistent snapshot.
    /// </summary>
    ImmutableList<IFileProvider> providers;

    public CompositeFileProvider(params IFileProvider[] providers) { this.providers = ImmutableList.CreateRange(providers); }

    /// <summary>
    /// ImmutableInterlocked.Update retries when another thread swaps the list in between, so
    /// concurrent adds are not lost.
    /// </summary>
    public void AddProvider(IFileProvider provider) => ImmutableInterlocked.Update(ref providers, ps => ps.Add(provider));

    /// <summary>
    /// The first provider, in constructor order and then in order of addition, that holds the path
    /// as a file; FileNotFoundException when none does.
    /// </summary>
    IFileProvider Owner(FilePath path) => providers.FirstOrDefault(p => p.Exists(FileName.NewFile(path))) ?? throw new FileNotFoundException("No provider holds the file.", path.Name);

    /// <summary>
    /// Always the platform rule, whatever the member providers report.
    /// </summary>
    public PathComparison Comparison => PathComparison.Platform;
    /// <summary>
    /// Because None is null, this gives the first Some, or null when no provider has a root.
    /// </summary>
    public FSharpOption<FilePath> RootPath => providers.Select(p => p.RootPath).FirstOrDefault(r => r != null);
    public bool Exists(FileName name) => providers.Any(p => p.Exists(name));

    public void Delete(FileName name, PathRecursionDepth depth) {
        // Deletes from every provider that has the name, not only the first.
        foreach (var p in providers.Where(p => p.Exists(name)))
            p.Delete(name, depth);
    }

    public IEnumerable<FilePath> GetFiles(FilePath directory, PathRecursionDepth depth, FilePathPattern pattern) =>
        providers.SelectMany(p => p.GetFiles(directory, depth, pattern)).Distinct();

    public Stream OpenRead(FilePath path) => Owner(path).OpenRead(path);
    /// <summary>
    /// The first provider that reports a value wins, and null means no provider knows the file.
    /// </summary>
    public FSharpOption<long> FileLength(FilePath path) => providers.Select(p => p.FileLength(path)).FirstOrDefault(l => l != null);
    public FSharpOption<DateTimeOffset> LastWriteTime(FilePath path) => providers.Select(p => p.LastWriteTime(path)).FirstOrDefault(t => t != null);
    public FSharpOption<FileName> TryResolve(FileName name) => providers.Select(p => p.TryResolve(name)).FirstOrDefault(r => r != null);

    public async ValueTask DisposeAsync() {
        // Members are disposed one after another, in list order.
        foreach (var p in providers)
            await p.DisposeAsync();
    }

    public override string ToString() => $"Composite [{string.Join(", ", providers)}]";
}

/// <summary>
/// Another provider, restricted to the files at or below one path. Paths keep the inner
/// provider's root.
/// </summary>
public sealed class PathRestrictedFileProvider : IFileProvider {
    readonly IFileProvider inner;
    readonly FilePath scope;

    public PathRestrictedFileProvider(IFileProvider inner, FilePath scope) {
        this.inner = inner;
        this.scope = scope;
    }

    /// <summary>
    /// An empty scope allows everything. With scope "src", "src", "src/a.cs" and "src" followed by
    /// the platform separator are in scope, but "srcx/a.cs" is not, because a separator must follow
    /// the prefix. Both the platform separator and "/" are accepted.
    /// </summary>
    bool InScope(FilePath path) {
        if (scope.Name.Length == 0 || string.Equals(path.Name, scope.Name, Comparison))
            return true;
        string prefix = scope.Name + System.IO.Path.DirectorySeparatorChar;
        return path.Name.StartsWith(prefix, Comparison) || path.Name.StartsWith(scope.Name + "/", Comparison);
    }

    /// <summary>
    /// Throws UnauthorizedAccessException for a path outside the scope.
    /// </summary>
    FilePath Checked(FilePath path) => InScope(path) ? path : throw new UnauthorizedAccessException($"{path} is outside {scope}.");

    public PathComparison Comparison => inner.Comparison;
    public FSharpOption<FilePath> RootPath => inner.RootPath;
    /// <summary>
    /// Out-of-scope names read as missing, while Delete and OpenRead throw for them instead.
    /// </summary>
    public bool Exists(FileName name) => InScope(name.Path) && inner.Exists(name);
    public void Delete(FileName name, PathRecursionDepth depth) {
        Checked(name.Path);
        inner.Delete(name, depth);
    }

    public IEnumerable<FilePath> GetFiles(FilePath directory, PathRecursionDepth depth, FilePathPattern pattern) =>
        inner.GetFiles(directory, depth, pattern).Where(InScope);

    public Stream OpenRead(FilePath path) => inner.OpenRead(Checked(path));
    public FSharpOption<long> FileLength(FilePath path) => InScope(path) ? inner.FileLength(path) : null;
    public FSharpOption<DateTimeOffset> LastWriteTime(FilePath path) => InScope(path) ? inner.LastWriteTime(path) : null;
    public FSharpOption<FileName> TryResolve(FileName name) => InScope(name.Path) ? inner.TryResolve(name) : null;
    /// <summary>
    /// Completes at once without disposing the inner provider.
    /// </summary>
    public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    public override string ToString() => $"Restricted [{scope}] of {inner}";
}

/// <summary>
/// Another provider whose file contents are kept in memory after the first read.
/// </summary>
public sealed class MemoryCachedFileProvider : IFileProvider {
    readonly IFileProvider inner;
    /// <summary>
    /// Keyed by FilePath's ordinal equality, so "a.txt" and "A.txt" are cached separately even
    /// where the platform treats them as the same file.
    /// </summary>
    readonly ConcurrentDictionary<FilePath, byte[]> contents = new();

    public MemoryCachedFileProvider(IFileProvider inner) { this.inner = inner; }

    public PathComparison Comparison => inner.Comparison;
    public FSharpOption<FilePath> RootPath => inner.RootPath;
    /// <summary>
    /// A cached file counts as existing even after the inner provider has lost it.
    /// </summary>
    public bool Exists(FileName name) => (name.IsFile && contents.ContainsKey(name.Path)) || inner.Exists(name);

    public void Delete(FileName name, PathRecursionDepth depth) {
        // Any delete empties the whole cache, not just the entries below name.
        contents.Clear();
        inner.Delete(name, depth);
    }

    public IEnumerable<FilePath> GetFiles(FilePath directory, PathRecursionDepth depth, FilePathPattern pattern) => inner.GetFiles(directory, depth, pattern);

    public Stream OpenRead(FilePath path) =>
        new MemoryStream(contents.GetOrAdd(path, p => {
            using var stream = inner.OpenRead(p);
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }), false);

    /// <summary>
    /// Length, time and resolution come from the inner provider, not from the cached bytes, so they
    /// can disagree with what OpenRead returns after the file changes.
    /// </summary>
    public FSharpOption<long> FileLength(FilePath path) => inner.FileLength(path);
    public FSharpOption<DateTimeOffset> LastWriteTime(FilePath path) => inner.LastWriteTime(path);
    public FSharpOption<FileName> TryResolve(FileName name) => inner.TryResolve(name);
    public ValueTask DisposeAsync() => inner.DisposeAsync();
    public override string ToString() => $"MemoryCached {inner}";
}

/// <summary>
/// The F# module mapping makes these methods appear to F# as module functions over IFileProvider.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class IFileProviderExtensions {
    public static void LogSummary(IFileProvider provider, ILogger logger, LogEventLevel level, FSharpOption<string> descriptor) =>
        logger.Write(level, "{agent:l} file provider: {provider:l}", descriptor == null ? "" : descriptor.Value, provider.ToString());

    public static FSharpOption<long> FileLength(IFileProvider provider, FilePath path) => provider.FileLength(path);
    public static FSharpOption<DateTimeOffset> LastWriteTime(IFileProvider provider, FilePath path) => provider.LastWriteTime(path);
    public static FSharpOption<FileName> TryResolve(IFileProvider provider, FileName name) => provider.TryResolve(name);
}
