/*
 * Runs one package's lifecycle as a message-driven agent whose Completion yields the package's
 * commit or fails. Its initial state is either a folder found on disk or a package file to
 * extract. The constructor reduces both to common options and a file provider restricted to the
 * package folder. On Start, the folder case reads the manifest and commit before answering, while
 * the file case answers first and then opens the archive and hands it to a save closure. Failures
 * go through updateWorkStateAsync, which records the Failed state and faults Completion; disposal
 * cancels Completion if nothing settled it.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ModuleResolution;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

public sealed record PackageCacheModuleAgentOptions(IFileProvider FileSystem, FilePath LocalPath, ILogger Logger, FSharpOption<IProgress<ProgressInfo>> WorkTracker);

/// <summary>
/// One package in the cache. Started on a package file, it extracts the package into its folder
/// and commits it; started on a folder found by a scan, it reads that folder. Either way it ends
/// by reading the folder's manifest and commit: Completion gives the commit.
/// </summary>
public sealed class PackageCacheModuleAgent : ChannelAgent<PackageCacheModuleAgentMessage>, IAgentProtocol<PackageCacheModuleAgentMessage>, IPackageCacheModuleAgent
{
    internal static readonly Trace<PackageCacheModuleAgent> trace = new Trace<PackageCacheModuleAgent>(PrismActivitySources.activitySource);

    readonly InitialPackageCacheModuleState initialState;
    internal readonly PackageCacheModuleAgentOptions options;
    internal readonly string agentDescriptor;
    internal PackageCacheModuleAgentState state = PackageCacheModuleAgentState.Initial;
    internal ProgressIndex packageExtractionProgress = new ProgressIndex(0, FSharpValueOption<uint>.ValueNone);
    internal FSharpValueOption<ProgressIndex> symbolPartitionProgress = FSharpValueOption<ProgressIndex>.ValueNone;
    readonly TaskCompletionSource<PackageCommit> completion = new TaskCompletionSource<PackageCommit>(TaskCreationOptions.RunContinuationsAsynchronously);
    Module module;
    FSharpOption<PackageCommit> commit;

    public PackageCacheModuleAgent(InitialPackageCacheModuleState initialState)
    {
        this.initialState = initialState;
        options = initialState switch
        {
            InitialPackageCacheModuleState.Directory d => new PackageCacheModuleAgentOptions(d.item.FileSystem, d.item.Path, d.item.Log, d.item.WorkTracker),
            InitialPackageCacheModuleState.PackageFile p => new PackageCacheModuleAgentOptions(p.item.FileSystem, p.item.Path, p.item.Log, p.item.WorkTracker),
            _ => throw new ArgumentOutOfRangeException(nameof(initialState)),
        };
        // A module supplied with the package file is used as is. Otherwise it stays null until a
        // manifest is read, and the cache's TryFindPackages skips this package meanwhile.
        module = initialState is InitialPackageCacheModuleState.PackageFile { item.Module: { } m } ? m.Value : null;
        agentDescriptor = $"PackageCacheModuleAgent[{options.LocalPath.LastName}]";
        // Reads through FileProvider are confined to this package's folder.
        FileProvider = new PathRestrictedFileProvider(options.FileSystem, options.LocalPath);
    }

    public static IPackageCacheModuleAgent New(InitialPackageCacheModuleState initialState) => new PackageCacheModuleAgent(initialState);

    public FilePath LocalPath => options.LocalPath;
    public IFileProvider FileProvider { get; }
    public Module Module => module;
    public FSharpOption<PackageCommit> Commit => commit;
    public string Descriptor => agentDescriptor;
    public Task<PackageCommit> Completion => completion.Task;
    /// <summary>
    /// Symbol partition progress is added only once it has a value; until then Progress is the
    /// extraction progress alone.
    /// </summary>
    public ProgressIndex Progress => symbolPartitionProgress.IsValueSome ? packageExtractionProgress + symbolPartitionProgress.Value : packageExtractionProgress;

    public FSharpAsync<Unit> StartAsync() =>
        PostAndAsyncReply(FuncConvert.FromFunc<Reply<Unit>, PackageCacheModuleAgentMessage>(PackageCacheModuleAgentMessage.NewStart), AgentCancellation.AmbientPostToken);

    /// <summary>Waits for the package to be committed (or to fail).</summary>
    public FSharpAsync<Unit> CompleteAsync() => Asyncs.FromTask(async _ => { await completion.Task; });

    internal FSharpAsync<Unit> handlePackageProgressAsync(PackageCacheProcessingStatus status) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PackageCacheAsyncClosures.ApplyProgressStatus(this, status));

    /// <summary>Moves to state; a failure fails Completion.</summary>
    internal FSharpAsync<Unit> updateWorkStateAsync(PackageCacheModuleAgentState newState) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
        {
            // The state is replaced before a failure is handled, so CanProcess judges later
            // messages against Failed.
            state = newState;
            if (newState is PackageCacheModuleAgentState.Failed failed)
            {
                options.Logger.Error(failed.item.Exception, "{agent:l} failed: {failure:l}.", agentDescriptor, failed.item.GetType().Name);
                // TrySetException leaves an already settled Completion unchanged, so only the
                // first outcome is reported.
                completion.TrySetException(failed.item.Exception);
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));

    /// <summary>Reads the folder's manifest and commit; the package is then committed.</summary>
    FSharpAsync<Unit> processDirectoryAsync() =>
        Asyncs.FromTask(async ct =>
        {
            FSharpResult<PackageCommit, Exception> read;
            try
            {
                // The manifest is parsed before the commit is read, so Module can be set even when
                // the commit then fails to read.
                await using (Stream s = options.FileSystem.OpenRead(options.LocalPath.Combine(Package.ManifestEntryName)))
                using (var reader = new StreamReader(s))
                {
                    module = Package.parseNavxManifest(await reader.ReadToEndAsync(ct));
                }
                read = await PackageCache.readCommitAsync(options.FileSystem, options.LocalPath, ct);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Any failure to open or parse the manifest, other than cancellation, becomes the
                // same error result as an unreadable commit.
                read = FSharpResult<PackageCommit, Exception>.NewError(ex);
            }
            if (read.IsError)
            {
                await FSharpAsync.StartAsTask(updateWorkStateAsync(PackageCacheModuleAgentState.NewFailed(PackageCacheModuleAgentFailure.NewPackageReadError(read.ErrorValue))), null, ct);
                return;
            }
            // Commit and state are set before Completion is resolved, so a waiter on Completion
            // finds Commit and Module already filled.
            commit = FSharpOption<PackageCommit>.Some(read.ResultValue);
            state = PackageCacheModuleAgentState.NewCommitted(read.ResultValue);
            await FSharpAsync.StartAsTask(new PackageCacheAsyncClosures.ForwardPackageProgress(this).Invoke(PackageCacheProcessingStatus.Completed), null, ct);
            options.Logger.Debug("{agent:l} holds {module} committed at {time}.", agentDescriptor, module, read.ResultValue.LastModified);
            completion.TrySetResult(read.ResultValue);
        });

    /// <summary>Opens the package file and hands it to PackageSaveContext, which extracts and commits it.</summary>
    FSharpAsync<Unit> extractPackageAsync(InitialPackageFileOptions package) =>
        Asyncs.FromTask(async ct =>
        {
            // If the archive cannot be opened, the agent fails and there is no archive to close.
            var opened = await FSharpAsync.StartAsTask(Package.openPackageAsync(package.Package.OpenRead(), new PackageCacheAsyncClosures.PackageProcessingDelay(this)), null, ct);
            if (opened.IsError)
            {
                await FSharpAsync.StartAsTask(updateWorkStateAsync(PackageCacheModuleAgentState.NewFailed(PackageCacheModuleAgentFailure.NewPackageReadError(opened.ErrorValue))), null, ct);
                return;
            }
            PackageArchive archive = opened.ResultValue;
            try
            {
                // The archive's manifest is read only when no module came with the package file.
                module ??= Package.parseNavxManifest(await Package.readManifestTextAsync(archive, ct));
                // The package's signature, the module's ShowMyCode flag, the opened archive and
                // the package folder go into the save closure, which this method awaits.
                var save = new PackageCacheAsyncClosures.PackageSaveContext(this, package.Package, this, package.Signature, archive, module.ShowMyCode, FileName.NewDirectory(package.Path));
                await FSharpAsync.StartAsTask(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(save), null, ct);
            }
            finally
            {
                // Closes the archive whether saving succeeds, fails or is cancelled.
                await new PackageHelpers.ArchiveCloseAsync(archive).Invoke(null);
            }
        });

    FSharpAsync<Unit> IAgentProtocol<PackageCacheModuleAgentMessage>.OnMessageAsync(PackageCacheModuleAgentMessage msg)
    {
        // The current state decides which messages are allowed. A refused message fails its reply,
        // if it has one, and leaves the state unchanged.
        if (!state.CanProcess(msg))
        {
            msg.Reply?.Value.Fail(new InvalidOperationException($"{agentDescriptor} cannot process {msg.Descriptor} when {state}."));
            msg.Descriptor.LogTo(options.Logger, agentDescriptor, false);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        msg.Descriptor.LogTo(options.Logger, agentDescriptor, true);
        if (msg is PackageCacheModuleAgentMessage.Start start)
        {
            // Leaves the initial state before any work starts, so CanProcess judges a repeated
            // Start against Extracting.
            state = PackageCacheModuleAgentState.Extracting;
            return initialState switch
            {
                // A scanned folder is read before the start is answered, so its module is known
                // to whoever waited for the start.
                InitialPackageCacheModuleState.Directory d => Asyncs.FromTask(async ct =>
                {
                    // Files changed after the commit are only reported as a warning; the folder is
                    // still read as it is.
                    if (!d.item.Changes.IsEmpty)
                    {
                        options.Logger.Warning("{agent:l} has {count} files changed after its commit.", agentDescriptor, d.item.Changes.Length);
                    }
                    await FSharpAsync.StartAsTask(processDirectoryAsync(), null, ct);
                    start.item.Ok(null);
                }),
                InitialPackageCacheModuleState.PackageFile p => Asyncs.FromTask(async ct =>
                {
                    // A package file answers at once, so the cache's GetOrAdd can register and
                    // return this agent while extraction runs.
                    start.item.Ok(null);
                    await FSharpAsync.StartAsTask(extractPackageAsync(p.item), null, ct);
                }),
                _ => throw new ArgumentOutOfRangeException(nameof(initialState)),
            };
        }
        // Any other allowed message re-reads the folder's manifest and commit.
        return processDirectoryAsync();
    }

    /// <summary>
    /// Any exception escaping a handler becomes a PackageReadError failure, which faults
    /// Completion, and the Fail directive is returned instead of resuming.
    /// </summary>
    FSharpAsync<ErrorDirective> IAgentProtocol<PackageCacheModuleAgentMessage>.OnErrorAsync(PackageCacheModuleAgentMessage msg, Exception error) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
            updateWorkStateAsync(PackageCacheModuleAgentState.NewFailed(PackageCacheModuleAgentFailure.NewPackageReadError(error))),
            FuncConvert.FromFunc<Unit, FSharpAsync<ErrorDirective>>(_ => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ErrorDirective.Fail)));

    FSharpAsync<Unit> IAgentProtocol<PackageCacheModuleAgentMessage>.OnShutdownAsync() => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

    ValueTask IAgentProtocol<PackageCacheModuleAgentMessage>.OnDisposeAsync()
    {
        // Cancelled rather than faulted, so the cache's commit error recovery, which runs only on
        // a faulted Completion, is not started by disposal.
        completion.TrySetCanceled();
        return ValueTask.CompletedTask;
    }

    public override string ToString() => agentDescriptor;
}
