/*
 * Keeps an on-disk cache of packages, each extracted into its own folder named from its file name
 * and a hash-based signature. A commit file written last marks the folder as complete.
 * extractPackageAsync clears the target folder, writes each zip entry through extractEntryAsync
 * while a timer logs progress, and then calls writeCommitAsync.
 * splitSymbolObjectsIntoSeparateFilesAsync breaks a symbol file into per-object files. scan reads
 * each folder's commit back with readCommitAsync and lists the files written after it. Files are
 * created through physicalPath and createFile, so the provider needs a root folder on disk, while
 * reads and listings go through the provider.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

/// <summary>
/// The package cache folder: packages/&lt;package name&gt;-&lt;signature&gt; holds a package's files, with
/// SymbolReference.json split into one *.symbols.json file per object, and a commit file written
/// last, once everything else is in place.
/// </summary>
public static partial class PackageCache
{
    /// <summary>
    /// A relative path, which physicalPath and the provider's own calls resolve against the
    /// provider's root.
    /// </summary>
    public static FilePath PackagesFolder { get; } = new FilePath("packages");

    /// <summary>
    /// scan and readCommitAsync look for this file; extractPackageAsync writes it only after every
    /// entry.
    /// </summary>
    public const string CommitFileName = "prism.commit.json";

    /// <summary>The commit version this code writes.</summary>
    public static Version CurrentCommitVersion { get; } = new Version(2, 2);

    /// <summary>A mutable progress shared between the extraction and its progress reporter.</summary>
    internal sealed class ProgressCell
    {
        /// <summary>
        /// The timer thread reads this while the extraction loop replaces it; each Increment gives
        /// a new value, which is stored back here.
        /// </summary>
        public ProgressIndex Progress;
    }

    internal sealed partial class ExtractionProgressReporter
    {
        /// <summary>
        /// The same cell the extraction loop advances, so each timer tick sees the latest count.
        /// </summary>
        public ProgressCell packageExtractionProgress;
        public ILogger logger;
        /// <summary>
        /// The entry count, fixed when extraction starts.
        /// </summary>
        public uint total;

        internal ExtractionProgressReporter(ProgressCell packageExtractionProgress, ILogger logger, uint total)
        {
            this.packageExtractionProgress = packageExtractionProgress;
            this.logger = logger;
            this.total = total;
        }
    }

    /// <summary>Logs how far an extraction of total files has come.</summary>
    internal static void LogExtractionProgress(ILogger logger, uint total, ProgressCell progress, FSharpOption<string> label) =>
        logger.Information("{label:l} {index} of {total} files.", label == null ? "Extracting package:" : label.Value, progress.Progress.Index, total);

    /// <summary>
    /// Completes a step after its compensation ran: the step's outcome, unless the compensation
    /// failed or was cancelled (then an error; both errors when the step failed too).
    /// </summary>
    internal static void CompleteAfterCompensation<TResult, TError, TCancel, TCompensationError, TCompensationCancel>(FSharpChoice<TResult, TError, TCancel> compResult, FSharpChoice<Unit, TCompensationError, TCompensationCancel> compensation, FSharpFunc<TResult, Unit> onResult, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
        where TError : Exception where TCompensationError : Exception where TCompensationCancel : Exception
    {
        // A cancelled compensation overrides everything, even a successful step, and becomes an
        // error whose inner exception is that cancellation.
        if (compensation is FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice3Of3 cancelled)
        {
            onError.Invoke(new Exception("Unexpected cancellation.", cancelled.Item));
            return;
        }
        // Null when the compensation succeeded.
        Exception compensationError = (compensation as FSharpChoice<Unit, TCompensationError, TCompensationCancel>.Choice2Of3)?.Item;
        switch (compResult)
        {
            case FSharpChoice<TResult, TError, TCancel>.Choice2Of3 failed:
                // For example, if the step threw an IOException and the compensation an
                // ObjectDisposedException, onError gets one AggregateException holding both, the
                // step's first.
                onError.Invoke(compensationError == null ? failed.Item : new AggregateException(failed.Item, compensationError));
                break;
            case FSharpChoice<TResult, TError, TCancel>.Choice3Of3 c:
                // A failed compensation turns a cancelled step into that error, so the
                // cancellation itself is not reported.
                if (compensationError == null) onCancel.Invoke(c.Item); else onError.Invoke(compensationError);
                break;
            case FSharpChoice<TResult, TError, TCancel>.Choice1Of3 ok:
                // A successful step still fails when its compensation failed, and the step's value
                // is dropped.
                if (compensationError == null) onResult.Invoke(ok.Item); else onError.Invoke(compensationError);
                break;
        }
    }

    /// <summary>Runs body, then compensation, however body ended; the outcome goes through CompleteAfterCompensation.</summary>
    internal static FSharpAsync<T> tryFinallyAsync<T>(FSharpAsync<T> body, FSharpAsync<Unit> compensation) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<T>>(ct =>
            FSharpAsync.FromContinuations(FuncConvert.FromFunc<Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>(k =>
            {
                // Compensation starts with no token, and each of its three continuation objects
                // gets the recorded outcome and the caller's continuations.
                void finish(FSharpChoice<T, Exception, OperationCanceledException> outcome) =>
                    FSharpAsync.StartWithContinuations(compensation,
                        new SuccessContinuation<T, Exception, OperationCanceledException>(outcome, k.Item1, k.Item2, k.Item3),
                        new ExceptionContinuation<T, Exception, OperationCanceledException>(outcome, k.Item1, k.Item2, k.Item3),
                        new CancellationContinuation<T, Exception, OperationCanceledException>(outcome, k.Item1, k.Item2, k.Item3), null);
                // body runs under the workflow's token, and each ending is captured so that
                // compensation runs once afterwards.
                FSharpAsync.StartWithContinuations(body,
                    FuncConvert.FromAction<T>(v => finish(FSharpChoice<T, Exception, OperationCanceledException>.NewChoice1Of3(v))),
                    FuncConvert.FromAction<Exception>(e => finish(FSharpChoice<T, Exception, OperationCanceledException>.NewChoice2Of3(e))),
                    FuncConvert.FromAction<OperationCanceledException>(c => finish(FSharpChoice<T, Exception, OperationCanceledException>.NewChoice3Of3(c))),
                    FSharpOption<CancellationToken>.Some(ct));
                // From C#, Unit is written as null.
                return null;
            }))));

    internal sealed partial class InputStreamHolder
    {
        /// <summary>Releases the entry's input stream once the entry is written.</summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar) => FSharpAsync.AwaitTask(instream.DisposeAsync().AsTask());
    }

    /// <summary>The file on disk behind path; the cache is written through the folder under its provider.</summary>
    internal static string physicalPath(IFileProvider fs, FilePath path)
    {
        // A provider without a root folder is refused, because cache files are written with
        // FileStream and Directory rather than through the provider.
        FSharpOption<FilePath> root = fs.RootPath ?? throw new NotSupportedException($"The package cache needs a folder on disk; {fs} has none.");
        // For example, a root of /work and a path of packages/x/prism.commit.json give
        // /work/packages/x/prism.commit.json.
        return Path.Combine(root.Value.Name, path.Name);
    }

    static Stream createFile(IFileProvider fs, FilePath path)
    {
        string full = physicalPath(fs, path);
        // Missing parent folders are created first, so nested entry paths can be written directly.
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        // FileMode.Create truncates an existing file, FileShare.None keeps other openers out while
        // it is open, and the last argument asks for asynchronous I/O.
        return new FileStream(full, FileMode.Create, FileAccess.Write, FileShare.None, 81920, true);
    }

    /// <summary>A package's signature: the start of the SHA-256 of its bytes.</summary>
    public static async Task<PackageSignature> signatureAsync(IFileAccessor package, CancellationToken ct)
    {
        // The whole package is read to hash it, and the stream is disposed afterwards.
        await using Stream s = package.OpenRead();
        byte[] hash = await SHA256.HashDataAsync(s, ct);
        // Only the first 8 of the 32 hash bytes are kept, as lowercase hex, so every signature is
        // 16 characters long.
        return new PackageSignature(Convert.ToHexStringLower(hash, 0, 8));
    }

    /// <summary>The folder a package file is cached in.</summary>
    public static FilePath packageFolder(IFileAccessor package, PackageSignature signature) =>
        signature.AppendToLastName(PackagesFolder.Combine(Path.GetFileNameWithoutExtension(package.Path.LastName)));

    internal static FilePath commitFilePath(FilePath packageDirectory) => packageDirectory.Combine(CommitFileName);

    /// <summary>
    /// Written with default JsonSerializer options, so the property names are exactly Signature,
    /// Version and LastModified, and the version is stored as text such as "2.2".
    /// </summary>
    sealed record CommitFile(string Signature, string Version, DateTimeOffset LastModified);

    internal static async Task<PackageCommit> writeCommitAsync(IFileProvider fs, FilePath packageDirectory, PackageSignature signature, CancellationToken ct)
    {
        // LastModified is taken before the file is written; scan later counts files written more
        // than a second after it as changes.
        var commit = new PackageCommit(signature, new PackageCommitVersion.At(CurrentCommitVersion), DateTimeOffset.UtcNow);
        // createFile uses FileMode.Create, so any earlier commit in the folder is overwritten.
        await using Stream s = createFile(fs, commitFilePath(packageDirectory));
        await JsonSerializer.SerializeAsync(s, new CommitFile(signature.Value, CurrentCommitVersion.ToString(), commit.LastModified), cancellationToken: ct);
        return commit;
    }

    /// <summary>The commit of a cached package; an error when it has none or it cannot be read.</summary>
    internal static async Task<FSharpResult<PackageCommit, Exception>> readCommitAsync(IFileProvider fs, FilePath packageDirectory, CancellationToken ct)
    {
        try
        {
            FilePath path = commitFilePath(packageDirectory);
            // A missing commit is an expected state, returned as a FileNotFoundException result
            // rather than thrown.
            if (!fs.Exists(FileName.NewFile(path)))
            {
                return FSharpResult<PackageCommit, Exception>.NewError(new FileNotFoundException("The package was never committed to the cache.", path.Name));
            }
            await using Stream s = fs.OpenRead(path);
            CommitFile file = await JsonSerializer.DeserializeAsync<CommitFile>(s, cancellationToken: ct);
            // An empty or missing Version means Unversioned. A malformed one throws in
            // Version.Parse and ends up as an error in the catch below.
            PackageCommitVersion version = file.Version is { Length: > 0 } v ? new PackageCommitVersion.At(Version.Parse(v)) : new PackageCommitVersion.Unversioned();
            return FSharpResult<PackageCommit, Exception>.NewOk(new PackageCommit(new PackageSignature(file.Signature), version, file.LastModified));
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Any read or parse failure becomes an error, while cancellation still propagates.
            return FSharpResult<PackageCommit, Exception>.NewError(ex);
        }
    }

    /// <summary>
    /// The package folders of the cache (those holding a manifest or a commit), each with its
    /// commit and the files changed after it.
    /// </summary>
    public static global::FSharp.Control.IAsyncEnumerable<PackageCacheScanResult> scanPackageCacheAsync(IFileProvider fs, ILogger log) =>
        global::FSharp.Control.AsyncSeq.ofSeqAsync(scan(fs, log));

    static IEnumerable<FSharpAsync<PackageCacheScanResult>> scan(IFileProvider fs, ILogger log)
    {
        // Files named like the manifest or the commit are listed with recursion limited to one
        // level. Their parent folders are the package folders; a folder holding both files appears
        // once, and sorting fixes the order.
        var directories = fs.GetFiles(PackagesFolder, PathRecursionDepth.NewLevels(1), new FilePathPattern(Package.ManifestEntryName, CommitFileName))
            .Select(f => f.Parent).Distinct().OrderBy(d => d).ToList();
        log.Debug("Package cache scan found {count} package folders.", directories.Count);
        // Each folder yields its own cold async, so nothing in it is read until the sequence is
        // consumed.
        foreach (FilePath directory in directories)
        {
            yield return Asyncs.FromTask(async ct =>
            {
                var commit = await readCommitAsync(fs, directory, ct);
                // A folder without a readable commit reports no changes. Otherwise, every file
                // below it whose write time is more than one second after LastModified counts, and
                // files with no write time are skipped. For example, with LastModified at T, a
                // file written at T+0.4s is ignored and one written at T+3s is a change.
                var changes = commit.IsOk
                    ? fs.GetFiles(directory, PathRecursionDepth.Bottom, new FilePathPattern("*"))
                        .Where(f => fs.LastWriteTime(f) is { } t && t.Value > commit.ResultValue.LastModified.AddSeconds(1))
                    : Enumerable.Empty<FilePath>();
                return new PackageCacheScanResult(directory, commit, ListModule.OfSeq(changes));
            });
        }
    }

    /// <summary>
    /// Writes every file of the package into targetDirectory (its .al files only when
    /// showMyCode), splitting SymbolReference.json when the code is not shown, then the commit.
    /// </summary>
    internal static FSharpAsync<PackageCommit> extractPackageAsync(IFileProvider fs, FilePath targetDirectory, PackageArchive archive, PackageSignature signature, bool showMyCode, FSharpFunc<PackageCacheProcessingStatus, FSharpAsync<Unit>> progress, ILogger logger) =>
        Asyncs.FromTask(async ct =>
        {
            // An earlier extraction, complete or not, is removed whole first, so no stale file or
            // old commit carries over into the new one.
            if (fs.Exists(FileName.NewDirectory(targetDirectory)))
            {
                fs.Delete(FileName.NewDirectory(targetDirectory), PathRecursionDepth.Bottom);
            }
            await FSharpAsync.StartAsTask(progress.Invoke(PackageCacheProcessingStatus.NewExtractionStarted(targetDirectory.LastName)), null, ct);
            // Directory entries (names ending in /) are skipped, and so are .al files unless
            // showMyCode is set. For example, 120 entries with 5 folders and 30 .al files give 85
            // files to extract when showMyCode is false.
            var entries = archive.archive.Entries
                .Where(e => !e.FullName.EndsWith('/') && (showMyCode || !e.FullName.EndsWith(".al", StringComparison.OrdinalIgnoreCase)))
                .ToList();
            // Progress starts at 0 of that count and goes up by one after each entry.
            var cell = new ProgressCell { Progress = new ProgressIndex(0, FSharpValueOption<uint>.NewValueSome((uint)entries.Count)) };
            var reporter = new ExtractionProgressReporter(cell, logger, (uint)entries.Count);
            // One flag shared by every entry's extraction and handed to each entry's write step.
            var symbolFileWritten = new FSharpRef<bool>(false);
            // The timer calls the reporter every two seconds, starting two seconds in, until the
            // using disposes it after the loop; a short extraction may never log.
            using (new Timer(reporter.Invoke, null, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2)))
            {
                // Entries are written one at a time, in archive order.
                foreach (ZipArchiveEntry entry in entries)
                {
                    await FSharpAsync.StartAsTask(extractEntryAsync(fs, targetDirectory, entry, showMyCode, progress, logger, symbolFileWritten, ct), null, ct);
                    cell.Progress = cell.Progress.Increment;
                    // Reported after the increment, so the first file shows as 1 of the total.
                    await FSharpAsync.StartAsTask(progress.Invoke(PackageCacheProcessingStatus.NewExtractingPackageFile(entry.FullName, cell.Progress)), null, ct);
                }
            }
            // Reached only when every entry was written, so a folder with a commit holds a
            // complete extraction, and a failure before this point leaves the folder without one.
            return await writeCommitAsync(fs, targetDirectory, signature, ct);
        });

    static FSharpAsync<Unit> extractEntryAsync(IFileProvider fs, FilePath targetDirectory, ZipArchiveEntry entry, bool showMyCode, FSharpFunc<PackageCacheProcessingStatus, FSharpAsync<Unit>> progress, ILogger logger, FSharpRef<bool> symbolFileWritten, CancellationToken ct)
    {
        // Only a SymbolReference.json at the archive root is flagged, whatever its letter case.
        bool isSymbolReference = string.Equals(entry.FullName, Package.SymbolReferenceEntryName, StringComparison.OrdinalIgnoreCase);
        // Delay means the entry is opened only when this async runs, not when it is built.
        FSharpAsync<Stream> open = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new OpenZipEntryStream(ct, entry, isSymbolReference));
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(open, FuncConvert.FromFunc<Stream, FSharpAsync<Unit>>(instream =>
        {
            // The entry's slash-separated name becomes nested path segments under targetDirectory,
            // and createFile makes the folders.
            Stream outstream = createFile(fs, targetDirectory.Combine(entry.FullName.Split('/')));
            FSharpAsync<Unit> copy = FSharpAsync.AwaitTask(instream.CopyToAsync(outstream, ct));
            // The write step is given the output stream and the pending copy, along with the
            // options and the shared flag.
            FSharpAsync<Unit> write = AsyncPrimitives.MakeAsync(new BindDisposeStream(fs, targetDirectory, showMyCode, progress, logger, symbolFileWritten, isSymbolReference, outstream, copy));
            // release disposes the output file first, and only then the input stream.
            FSharpAsync<Unit> release = ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
                Asyncs.FromTask(_ => outstream.DisposeAsync().AsTask()), new InputStreamHolder(instream));
            // tryFinallyAsync runs release whether write succeeds, fails or is cancelled, so
            // neither stream is left open when writing fails.
            return tryFinallyAsync(write, release);
        }));
    }

    /// <summary>
    /// Splits dir/file (a SymbolReference.json) into one *.symbols.json file per object, beside
    /// it. Each keeps the file's own properties (app id, name, publisher, version) and the object
    /// in its namespaces. deleteSource removes the split file afterwards.
    /// </summary>
    public static FSharpAsync<Unit> splitSymbolObjectsIntoSeparateFilesAsync(IFileProvider fs, FilePath dir, string file, bool deleteSource, FSharpFunc<PackageCacheProcessingStatus, FSharpAsync<Unit>> progress, ILogger logger) =>
        Asyncs.FromTask(async ct =>
        {
            FilePath source = dir.Combine(file);
            await FSharpAsync.StartAsTask(progress.Invoke(PackageCacheProcessingStatus.NewPartitioningStarted(file)), null, ct);
            JsonObject root;
            await using (Stream s = fs.OpenRead(source))
            {
                // The whole file is parsed into memory; if the root is not a JSON object, the cast
                // throws.
                root = (JsonObject)await JsonNode.ParseAsync(s, cancellationToken: ct);
            }
            // Each item records the namespace path to an object, the name of the array it came
            // from, and the object itself.
            var objects = new List<(string[] Namespaces, string Kind, JsonObject Object)>();
            void collect(JsonObject scope, string[] namespaces)
            {
                foreach (var (key, value) in scope)
                {
                    // Only array-valued properties are examined. Non-object items in those arrays
                    // are skipped, and plain nested objects are not searched.
                    if (value is not JsonArray array) continue;
                    foreach (JsonObject item in array.OfType<JsonObject>())
                    {
                        // Items of a Namespaces array are namespaces, searched again with their
                        // Name appended to the path; items of any other array are objects of that
                        // kind.
                        if (key == "Namespaces") collect(item, [.. namespaces, (string)item["Name"]]);
                        else objects.Add((namespaces, key, item));
                    }
                }
            }
            // The walk starts at the root with an empty path, so top-level objects get no
            // namespace.
            collect(root, []);
            // Shared by all the files of this split, so names are unique within this run
            // regardless of letter case.
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < objects.Count; i++)
            {
                var (namespaces, kind, obj) = objects[i];
                JsonObject content = new JsonObject();
                foreach (var (key, value) in root)
                {
                    // Only scalar top-level properties of the root are copied. Each is cloned
                    // because a JsonNode can have only one parent, and assigning root's own node
                    // would throw.
                    if (value is JsonValue) content[key] = value.DeepClone();
                }
                // The object is wrapped in a one-item array under its kind, and cloned because it
                // still belongs to root.
                JsonNode holder = new JsonObject { [kind] = new JsonArray(obj.DeepClone()) };
                // Wrapping goes from the innermost namespace outward. For example, with path [A,
                // B] and kind Tables, {Tables:[obj]} gains Name B and is wrapped in Namespaces,
                // then gains Name A and is wrapped again, giving {Namespaces:[{Name:A,
                // Namespaces:[{Name:B, Tables:[obj]}]}]}.
                foreach (string ns in namespaces.Reverse())
                {
                    ((JsonObject)holder)["Name"] = ns;
                    holder = new JsonObject { ["Namespaces"] = new JsonArray(holder) };
                }
                // Moves the outermost holder's properties into content, cloned under the same
                // one-parent rule; with no namespaces, this is just the kind array.
                foreach (var (key, value) in (JsonObject)holder) content[key] = value.DeepClone();
                string name = symbolFileName(namespaces, kind, obj, used);
                // createFile overwrites any earlier file of that name.
                await using (Stream s = createFile(fs, dir.Combine(name)))
                {
                    await JsonSerializer.SerializeAsync(s, content, cancellationToken: ct);
                }
                // Counting starts at 1, so the third of 40 objects reports 3 of 40.
                await FSharpAsync.StartAsTask(progress.Invoke(PackageCacheProcessingStatus.NewPartitioningSymbolFile(name, new ProgressIndex((uint)i + 1, FSharpValueOption<uint>.NewValueSome((uint)objects.Count)))), null, ct);
            }
            logger.Debug("Split {file} into {count} symbol files in {dir}.", file, objects.Count, dir.Name);
            if (deleteSource)
            {
                // The source is deleted directly on disk through physicalPath, and only after
                // every object file has been written.
                File.Delete(physicalPath(fs, source));
            }
        });

    /// <summary>Kind.Id.Name (namespace first when there is one), unique within the folder.</summary>
    static string symbolFileName(string[] namespaces, string kind, JsonObject obj, HashSet<string> used)
    {
        // A missing Id or Name is dropped below rather than left as an empty segment.
        string[] parts = [.. namespaces, kind, obj["Id"]?.ToString(), obj["Name"]?.ToString()];
        string stem = string.Join(".", parts.Where(p => !string.IsNullOrEmpty(p)));
        // Characters that are invalid in file names, and both slashes, become underscores.
        stem = string.Concat(stem.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '/' || c == '\\' ? '_' : c));
        string name = stem;
        // The plain stem is tried first; on a clash, .2, .3 and so on are appended, so a second
        // "Tables.18.Customer" becomes "Tables.18.Customer.2".
        for (int n = 2; !used.Add(name); n++) name = $"{stem}.{n}";
        // For example, "Tables.18.Customer" becomes "Tables.18.Customer.symbols.json".
        return name + ".symbols.json";
    }
}
