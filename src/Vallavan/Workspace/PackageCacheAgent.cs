/*
 * Keeps one module agent per package folder in an immutable map keyed by folder name, and does its
 * work through the agent message handler. A Start message is accepted only in the initial state
 * and is handed to a closure. GetOrAdd is accepted only once started. Any other message, or one
 * arriving in the wrong state, has its reply failed. GetOrAdd hashes the package file into a
 * signature, derives its folder, and either returns the agent already in the map or creates,
 * starts, registers and announces a new one. CompleteAsync and disposal settle the cache's own
 * Completion after its packages have settled or been disposed.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ModuleResolution;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;

namespace Vallavan.Workspace;

/// <summary>
/// The package cache: a folder whose packages/ holds one folder per package. Start scans it and
/// starts an agent for each package found (see PackageCacheClosures); GetOrAdd extracts a new
/// package file into it. Packages are known by their folder name.
/// </summary>
public sealed class PackageCacheAgent : ChannelAgent<PackageCacheAgentMessage>, IAgentProtocol<PackageCacheAgentMessage>, IPackageCacheAgent
{
    internal static readonly Trace<PackageCacheAgent> trace = new Trace<PackageCacheAgent>(PrismActivitySources.activitySource);

    internal readonly PackageCacheAgentEnv env;
    internal readonly string agentDescriptor;
    internal PackageCacheAgentState state = PackageCacheAgentState.Initial;
    /// <summary>
    /// Keyed by the last name of each package folder. FSharpMap is immutable, so each Add produces
    /// a new map that is then assigned here, and an enumeration already running through Packages
    /// keeps walking the old map.
    /// </summary>
    internal FSharpMap<FilePath, IPackageCacheModuleAgent> packageAgentsByFilePath = MapModule.Empty<FilePath, IPackageCacheModuleAgent>();
    internal readonly EventAgent<PackageCacheAgentEvent> onEvent = new EventAgent<PackageCacheAgentEvent>();
    readonly TaskCompletionSource<Unit> completion = new TaskCompletionSource<Unit>(TaskCreationOptions.RunContinuationsAsynchronously);

    public PackageCacheAgent(PackageCacheAgentEnv env)
    {
        this.env = env;
        // Falls back to the file system's ToString when there is no root path, so the descriptor
        // used in every log line and error message is still built.
        agentDescriptor = $"PackageCacheAgent[{env.PackageFileSystem.RootPath?.Value.Name ?? env.PackageFileSystem.ToString()}]";
    }

    /// <summary>A cache on the folder of packageFileSystem; writes need Write from accessControl when one is given.</summary>
    public static PackageCacheAgent New(IFileProvider packageFileSystem, ILogger log, FSharpOption<AccessControlTokenSource> accessControl, FSharpOption<IProgress<ProgressInfo>> workTracker) =>
        new PackageCacheAgent(new PackageCacheAgentEnv(packageFileSystem, log, workTracker, accessControl,
            FuncConvert.FromFunc<InitialPackageCacheModuleState, IPackageCacheModuleAgent>(PackageCacheModuleAgent.New)));

    public IEventAgent<PackageCacheAgentEvent> OnEvent => onEvent;
    public IEnumerable<IPackageCacheModuleAgent> Packages => packageAgentsByFilePath.Select(kv => kv.Value);
    public IFileProvider FileProvider => env.PackageFileSystem;
    public string Descriptor => agentDescriptor;
    public Task<Unit> Completion => completion.Task;
    /// <summary>
    /// Recomputed on each read from whichever packages are registered at that moment.
    /// </summary>
    public ProgressIndex Progress => ProgressIndex.Sum(Packages.Select(p => p.Progress));

    public FSharpAsync<Unit> StartAsync() =>
        PostAndAsyncReply(FuncConvert.FromFunc<Reply<Unit>, PackageCacheAgentMessage>(PackageCacheAgentMessage.NewStart), AgentCancellation.AmbientPostToken);

    /// <summary>Waits for every package to be committed (or to fail), then completes the cache.</summary>
    public FSharpAsync<Unit> CompleteAsync() =>
        Asyncs.FromTask(async _ =>
        {
            // The continuation swallows faults and cancellations of the packages, so one failed
            // package does not stop the cache from completing. The awaited set is the packages
            // registered when this runs; packages added afterwards are not awaited.
            await Task.WhenAll(Packages.Select(p => p.Completion)).ContinueWith(_ => { }, TaskScheduler.Default);
            // TrySetResult has no effect if disposal already cancelled the task, or if an earlier
            // call already completed it.
            completion.TrySetResult(null);
        });

    /// <summary>
    /// Falls back to the ambient post token when the caller passes no token.
    /// </summary>
    public FSharpAsync<IPackageCacheModuleAgent> GetOrAddAsync(IFileAccessor package, FSharpOption<Module> module, FSharpOption<CancellationToken> cancellationToken) =>
        PostAndAsyncReply(FuncConvert.FromFunc<Reply<IPackageCacheModuleAgent>, PackageCacheAgentMessage>(reply => PackageCacheAgentMessage.NewGetOrAdd(package, module, reply)),
            cancellationToken ?? AgentCancellation.AmbientPostToken);

    /// <summary>
    /// Only the last name of path is used as the key, so any path ending in a package's folder name
    /// finds that package.
    /// </summary>
    public FSharpOption<IPackageCacheModuleAgent> TryGetPackage(FilePath path) => packageAgentsByFilePath.TryFind(path.LastNameAsPath);

    /// <summary>The packages of the module moduleRef names, highest version first.</summary>
    public IEnumerable<IPackageCacheModuleAgent> TryFindPackages(ModuleRef moduleRef) =>
        Packages.Where(p => p.Module != null && ModuleExtensions.MatchesModuleRef(p.Module, moduleRef)).OrderByDescending(p => p.Module.Version).ToList();

    FSharpAsync<Unit> getOrAddAsync(IFileAccessor package, FSharpOption<Module> module, Reply<IPackageCacheModuleAgent> reply) =>
        Asyncs.FromTask(async ct =>
        {
            try
            {
                PackageSignature signature = await PackageCache.signatureAsync(package, ct);
                FilePath local = PackageCache.packageFolder(package, signature);
                // The folder comes from the package and its signature. When that folder is already
                // in the map, the existing agent is returned before any access check or write.
                FSharpOption<IPackageCacheModuleAgent> known = TryGetPackage(local);
                if (known != null)
                {
                    reply.Ok(known.Value);
                    return;
                }
                // Write access is checked only when a new package must be written; without an
                // access control source every write is allowed.
                if (env.AccessControl != null && !env.AccessControl.Value.IsGranted(AccessControl.Write))
                {
                    throw new UnauthorizedAccessException($"{agentDescriptor} may not write to the package cache.");
                }
                env.Log.Information("{agent:l} adding package file {package} as {path}.", agentDescriptor, package.Path.Name, local.Name);
                IPackageCacheModuleAgent agent = env.CreateProcessor.Invoke(InitialPackageCacheModuleState.NewPackageFile(
                    new InitialPackageFileOptions(env.PackageFileSystem, local, package, signature, module, env.Log, env.WorkTracker)));
                // Awaits only the start reply. A package-file agent answers before extracting, so
                // this returns while extraction continues, and Completion reports its end. If
                // starting throws, the agent is never registered.
                await FSharpAsync.StartAsTask(agent.StartAsync(), null, ct);
                // Registered before the event fires, so handlers of FoundPackage that call
                // TryGetPackage find it.
                packageAgentsByFilePath = packageAgentsByFilePath.Add(local.LastNameAsPath, agent);
                // Only a faulted Completion runs the commit error recovery on this package's
                // folder and commit file; a cancelled one does not. The continuation is not
                // awaited.
                _ = agent.Completion.ContinueWith(done => FSharpAsync.StartAsTask(
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PackageCacheClosures.CommitErrorRecovery(this, local, FileName.NewFile(PackageCache.commitFilePath(local)))), null, null),
                    CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);
                await FSharpAsync.StartAsTask(onEvent.TriggerAsync(PackageCacheAgentEvent.NewFoundPackage(agent), null), null, ct);
                reply.Ok(agent);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Cancellation is not caught here and leaves the handler instead of becoming a
                // failed reply.
                env.Log.Error(ex, "{agent:l} could not add package file {package}.", agentDescriptor, package.Path.Name);
                reply.Fail(ex);
            }
        });

    FSharpAsync<Unit> IAgentProtocol<PackageCacheAgentMessage>.OnMessageAsync(PackageCacheAgentMessage msg)
    {
        switch (msg)
        {
            // Start is accepted only from the initial state; any later Start falls to the default
            // case and is refused.
            case PackageCacheAgentMessage.Start start when state is PackageCacheAgentState._Initial:
                msg.Descriptor.LogTo(env.Log, agentDescriptor, true);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new PackageCacheClosures.HandleMessageAsync(this, start.item));
            // GetOrAdd is served only in the started state; before that it is refused, not
            // deferred.
            case PackageCacheAgentMessage.GetOrAdd add when state is PackageCacheAgentState._Started:
                msg.Descriptor.LogTo(env.Log, agentDescriptor, true);
                return getOrAddAsync(add.item1, add.item2, add.item3);
            default:
                msg.Descriptor.LogTo(env.Log, agentDescriptor, false);
                // A message without a reply is only logged.
                msg.Reply?.Value.Fail(new InvalidOperationException($"{agentDescriptor} cannot process {msg.Descriptor} now."));
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    FSharpAsync<ErrorDirective> IAgentProtocol<PackageCacheAgentMessage>.OnErrorAsync(PackageCacheAgentMessage msg, Exception error)
    {
        msg.Descriptor.LogErrorTo(env.Log, agentDescriptor, error);
        // Resume keeps the cache handling later messages after one handler fails.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ErrorDirective.Resume);
    }

    FSharpAsync<Unit> IAgentProtocol<PackageCacheAgentMessage>.OnShutdownAsync() => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

    async ValueTask IAgentProtocol<PackageCacheAgentMessage>.OnDisposeAsync()
    {
        // Packages are disposed one after another, in map order.
        foreach (IPackageCacheModuleAgent package in Packages)
        {
            await package.DisposeAsync();
        }
        // Has no effect if CompleteAsync already completed the task; otherwise waiters on
        // Completion see a cancellation.
        completion.TrySetCanceled();
    }

    public override string ToString() => agentDescriptor;
}
