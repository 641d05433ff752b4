using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

/// <summary>A kind of access to a package cache folder.</summary>
[Serializable]
public sealed class AccessControl {
    AccessControl(int tag) { Tag = tag; }
    public int Tag { get; }
    public static AccessControl Write { get; } = new AccessControl(0);
    public override string ToString() => "Write";
}

/// <summary>
/// The accesses granted on a package cache; released, it grants nothing any more, and its token
/// tells those registered on it.
/// </summary>
public sealed class AccessControlTokenSource {
    ImmutableHashSet<AccessControl> granted = ImmutableHashSet<AccessControl>.Empty;
    readonly CancellationTokenSource released = new();

    public CancellationToken Token => released.Token;

    public void Grant(FSharpList<AccessControl> access) => ImmutableInterlocked.Update(ref granted, g => g.Union(access));

    public bool IsGranted(AccessControl access) => granted.Contains(access);

    internal void Release() {
        granted = ImmutableHashSet<AccessControl>.Empty;
        released.Cancel();
    }
}

public static class AccessControlTokenSourceExtensions {
    /// <summary>Takes back every access granted by source.</summary>
    public static void Release(AccessControlTokenSource source) => source.Release();
}

public static class TempPackageCache {
    /// <summary>A folder name of its own for one temporary package cache.</summary>
    public static string NewTempDirectoryName() => $"prism-{DateTime.UtcNow:yyyyMMddHHmmss}-{Guid.NewGuid():N}";
}

/// <summary>
/// A package cache in a temporary folder, for one run: made on creation, its agent writing only
/// once Write is granted, and deleted with what it holds on dispose.
/// </summary>
public sealed class TempPackageCacheHelper : IAsyncDisposable {
    readonly ILogger logger;

    TempPackageCacheHelper(ILogger logger, FilePath directory) {
        this.logger = logger;
        Directory = directory;
        System.IO.Directory.CreateDirectory(directory.Name);
        Agent = PackageCacheAgent.New(new PhysicalFileProvider(directory), logger, FSharpOption<AccessControlTokenSource>.Some(AccessControl), null);
        // Released on dispose, and by the loaders when they fail: either way the folder goes.
        AccessControl.Token.Register(DeleteFolder);
    }

    /// <summary>
    /// A cache in directory (by default a new folder under the system's temporary folder); the
    /// folder is deleted on dispose, or when its access is released, unless keep.
    /// </summary>
    public static TempPackageCacheHelper FromTempDirectory(ILogger logger, FSharpOption<FilePath> directory, FSharpOption<bool> keep) =>
        new TempPackageCacheHelper(logger, directory?.Value ?? FilePath.New(Path.GetTempPath(), "PackageCache", TempPackageCache.NewTempDirectoryName())) {
            Keep = keep != null && keep.Value,
        };

    public FilePath Directory { get; }
    public AccessControlTokenSource AccessControl { get; } = new AccessControlTokenSource();
    public IPackageCacheAgent Agent { get; }
    bool Keep { get; init; }

    public async ValueTask DisposeAsync() {
        AccessControlTokenSourceExtensions.Release(AccessControl);
        await ((PackageCacheAgent)Agent).DisposeAsync();
        DeleteFolder();
    }

    void DeleteFolder() {
        if (!Keep && System.IO.Directory.Exists(Directory.Name)) {
            logger.Debug("Deleting the temporary package cache {path}.", Directory.Name);
            System.IO.Directory.Delete(Directory.Name, true);
        }
    }
}
