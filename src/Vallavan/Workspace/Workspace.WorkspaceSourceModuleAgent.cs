/*
 * Runs one workspace source module as a message-driven channel agent. When a Start message is
 * accepted, a background task parses every file and collects translation metadata for snapshots
 * with issues. It broadcasts each issue through fileUpdated and writes each file's Parsed or
 * ParsedWithIssues status back into files. At the same time, the expression snapshots of files
 * that already hold a parse result are read into byte arrays in parallel and merged into
 * translations. Both paths report into the shared progress index, and fileTally and completion are
 * resolved from it and from the parallel results.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Agent = Vallavan.Basis.Agent;
using Seq = System.Collections.Generic.IEnumerable<object>;
using Tasks = System.Threading.Tasks;
namespace Vallavan.Workspace;

[Serializable]
[Resource(ResourceOptions.Workspace)]
public sealed partial class WorkspaceSourceModuleAgent :
Agent.ChannelAgent<WorkspaceSourceModuleAgentMessage>,
IWorkspaceModuleAgent,
IProcessAgent<Unit>,
IWorkspaceFileScope,
Agent.IAgentProtocol<WorkspaceSourceModuleAgentMessage>
{
    /// <summary>
    /// Reference to this agent, passed as the state argument of the task continuations set up in
    /// the Start handler.
    /// </summary>
    FSharpRef<WorkspaceSourceModuleAgent> self = null!;
    WorkspaceSourceModuleAgentOptions Options = null!;

    static Trace<WorkspaceSourceModuleAgent> trace = null!;

    public static IWorkspaceModuleAgent New(WorkspaceSourceModuleAgentOptions options) {
        return new WorkspaceSourceModuleAgent(options);
    }

    ResolvedModule resolution = null!;
    Guid moduleId;
    string agentDescriptor = null!;
    SafeTaskCompletionSource<Unit> completion = null!;
    /// <summary>
    /// Gate for incoming messages. OnMessageAsync does work only when state.CanProcess accepts the
    /// message, and CompilationUnitParseResult stops posting once the tag is 2 or 3.
    /// </summary>
    WorkspaceSourceModuleAgentState state;
    FSharpList<WorkspaceFile> files;
    /// <summary>
    /// Written from the parse task and from parallel finalizers at the same time. Every write
    /// therefore goes through ImmutableInterlocked.Update, which retries instead of overwriting a
    /// concurrent AddRange.
    /// </summary>
    ImmutableArray<TranslationFileMetadata> translations;
    Tasks::Task translationsTask = null!;
    /// <summary>
    /// Resolved per Start with the number of completed parallel items, or with 1 when there are no
    /// files.
    /// </summary>
    SafeTaskCompletionSource<uint> fileTally = null!;
    ProgressIndex progress = null!;
    EventAgent<WorkspaceFile> fileUpdated = null!;

    /// <summary>
    /// Delays the body so its Task is created only when the FSharpAsync is started, and created
    /// again on each start, rather than when Defer is called.
    /// </summary>
    static FSharpAsync<T> Defer<T>(Func<Task<T>> body) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<T>>(_ => FSharpAsync.AwaitTask(body())));

    FSharpAsync<Unit> Agent.IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnMessageAsync(WorkspaceSourceModuleAgentMessage msg) => Defer(async () => {
        // Forces the rest of the handler to continue asynchronously instead of running
        // synchronously on the thread that started the async.
        await Task.Yield();

        Unit OnMessage() {
            // ManageFiles runs for every accepted message, before the work that only Start
            // triggers.
            ManageFiles(msg);

            if (msg is WorkspaceSourceModuleAgentMessage.Start) {
                // File count taken once; the parallel source below feeds exactly this many
                // indexes.
                uint total = (uint)files.Length;

                // The scheduler is limited to one concurrent task. StartNew returns a Task<Task>
                // whose inner value is null, so only the outer task's fault state matters to the
                // OnlyOnFaulted continuation.
                translationsTask = new TaskFactory(new ConcurrentExclusiveSchedulerPair(
                    TaskScheduler.Default,
                    maxConcurrencyLevel: 1,
                    maxItemsPerTask: Environment.ProcessorCount
                ).ConcurrentScheduler).StartNew(() => {
                    try {
                        foreach (var file in files) {
                            var unit = CompilationUnitParseResult(CompilationUnitFile.New(file.SyntaxTree));

                            ImmutableInterlocked.Update(
                                ref translations,
                                existing => existing.AddRange(
                                    unit.ExpressionSnapshotsWithIssuesQ.Select(TranslationFileMetadata.New)
                                )
                            );

                            if (unit.Issues.Count > 0) {
                                // Total grows by the issue count, and each issue then adds 1 to
                                // Current. For example, a file with 3 issues raises Total by 3 and
                                // Current by 3, plus 1 more for the file at the end of the loop
                                // body.
                                lock (progress.Incrementer)
                                    progress.Incrementer.Total += (uint)unit.Issues.Count;

                                // The ref cell accumulates issues into one WorkspaceFile value, so
                                // each broadcast carries every issue added so far: the second
                                // broadcast for a file holds two issues in Batch.
                                var fileR = new FSharpRef<WorkspaceFile>(file);

                                foreach (var issue in unit.Issues) {
                                    lock (progress.Incrementer)
                                        progress.Incrementer.Current++;

                                    // The issue position is taken from the start cursor of its
                                    // source span, with line and column cast to uint.
                                    var delivered = new WorkspaceFileIssue(
                                        Source: issue.Source.Start.Cursor.File,
                                        (uint)issue.Source.Start.Cursor.Ln,
                                        (uint)issue.Source.Start.Cursor.Col,
                                        issue.Message
                                    );

                                    fileR.Value = fileR.Value with {
                                        Batch = fileR.Value.Batch.Add(delivered)
                                    };

                                    fileUpdated.Broadcast(fileR.Value);
                                }

                                // Status is set only after every issue has been added, so the file
                                // written into the list carries its full Batch.
                                fileR.Value = fileR.Value with { Status = WorkspaceFileStatus.ParsedWithIssues };

                                // Replaces the matching entry by FileInfo equality, atomically,
                                // so a list replaced meanwhile by a later message is not lost. If
                                // several entries share a FileInfo, all of them receive this
                                // file's result.
                                ImmutableInterlocked.Update(ref files, list => ListModule.Map(
                                    mapping: FuncConvert.FromFunc<WorkspaceFile, WorkspaceFile>(i => i.FileInfo() == file.FileInfo() ? fileR.Value : i),
                                    list: list
                                ));
                            }
                            else {
                                // Files without issues only get Parsed status, and nothing is
                                // broadcast for them.
                                var fileR = new FSharpRef<WorkspaceFile>(file);

                                fileR.Value = fileR.Value with { Status = WorkspaceFileStatus.Parsed };

                                ImmutableInterlocked.Update(ref files, list => ListModule.Map(
                                    mapping: FuncConvert.FromFunc<WorkspaceFile, WorkspaceFile>(i => i.FileInfo() == file.FileInfo() ? fileR.Value : i),
                                    list: list
                                ));
                            }

                            lock (progress.Incrementer)
                                progress.Incrementer.Current++;
                        }

                        // Map preserves order, so the list stays reversed internally.
                        // IWorkspaceFileScope.Files reverses it for callers.
                    }
                    catch (Exception ex) {
                        // Failures are thrown so the outer task faults. The OnlyOnFaulted
                        // continuation below picks them up through Translation.
                        throw new WorkspaceSourceModuleAgentException(
                            core: ex,
                            context: $"Unable to process compilation unit summaries."
                        );
                    }
                    return default(Task)!;
                });

                uint count = 0;
                // With no files, progress is forced to 1 of 1 and count to 1. Completion therefore
                // still takes the later else branch that waits for progress to go idle.
                if (total == 0) {
                    progress.Incrementer.Current = progress.Incrementer.Total = 1;
                    Interlocked.Increment(ref count);
                }
                else {
                    // Each worker keeps its own List buffer with capacity 100, and its finalizer
                    // merges that buffer into translations.
                    var processed = ParallelUtilities.Process(
                        initializer: _ => new List<TranslationFileMetadata>(capacity: 100),
                        iteration: static (_, state, iterator) => {
                            // Files without a parse result add no metadata and no per-file
                            // progress step here.
                            if (state.file.UnitParseResult is { } unit) {
                                foreach (var snapshotRef in unit.ExpressionSnapshotsQ) {
                                    var snapshot = snapshotRef.TargetI;

                                    byte[]? snapshotData = null;
                                    using var openedStream = state.self.Files.Open(snapshot);
                                    var snapshotStream = openedStream;

                                    // Seekable streams get a buffer of their exact length. Other
                                    // streams get a 10240-byte buffer and are wrapped in
                                    // DataCaptureReading, so at most 10240 bytes of such a
                                    // snapshot are kept.
                                    if (snapshotStream.CanSeek)
                                        snapshotData = new byte[snapshotStream.Length];
                                    else {
                                        snapshotData = new byte[1024 * 10];
                                        snapshotStream = new DataCaptureReading(snapshotStream);
                                    }

                                    using var readStream = snapshotStream;
                                    int read = 0, chunk;
                                    // A single Read may return fewer bytes than asked, so the loop
                                    // repeats until the buffer is full or a read returns 0.
                                    // Example: a non-seekable 3000-byte stream fills 3000 of 10240
                                    // bytes, and the array is then trimmed to 3000.
                                    while (read < snapshotData.Length && (chunk = readStream.Read(snapshotData.AsSpan(read))) > 0)
                                        read += chunk;
                                    if (read < snapshotData.Length)
                                        Array.Resize(ref snapshotData, read);

                                    TranslationFileMetadata metadata = new(
                                        snapshot, snapshotData!
                                    );
                                    iterator.buffer.Add(metadata);
                                }

                                lock (state.self.progress.Incrementer)
                                    state.self.progress.Incrementer.Current++;
                            }
                        },
                        finalizer: (_, state) => {
                            // Merges this worker's buffer atomically, then clears it so the list
                            // can be reused.
                            ImmutableInterlocked.Update(
                                ref state.self.translations,
                                existing => existing.AddRange(state.buffer)
                            );
                            state.buffer.Clear();
                        },
                        source: new ParallelOptionsSourceReducer<(
                            WorkspaceSourceModuleAgent self, uint weight,
                            List<TranslationFileMetadata> buffer, WorkspaceFile file
                        ), List<TranslationFileMetadata>> {
                            methodReduceSource = iterator => {
                                // Feeds one state per file index and adds weight 15 to Total for
                                // each. Three files raise Total by 45.
                                for (int index = 0; index < total; ++index) {
                                    var state = iterator.finalState;

                                    state.self = this;
                                    state.weight = 15;
                                    state.file = files[index];
                                    lock (progress.Incrementer)
                                        progress.Incrementer.Total += state.weight;

                                    iterator.methodReduceFeed(state);
                                }
                            },
                            methodSourceErrorCallback = ex => {
                                return new ParallelErrorContinuation<List<TranslationFileMetadata>>(
                                    Directive: ParallelErrorDirective.Complete,
                                    Fallback: null
                                );
                            }
                        }
                    );

                    // Each completed state advances Current by the weight its feed added to
                    // Total. Count becomes the number of completed items.
                    foreach (var state in processed.Completed.Addition) {
                        lock (state.self.progress.Incrementer)
                            state.self.progress.Incrementer.Current += state.weight;
                        Interlocked.Increment(ref count);
                    }
                }

                // TrySetResult leaves an earlier tally in place if the source was already
                // resolved.
                fileTally.TrySetResult(count);

                // With no completed items, completion is set once progress goes idle.
                if (count == 0)
                    _ = progress.Incrementer.WaitForIdleAsync(onIdle: _ => completion.TrySetResult());
                else {
                    // Translation runs only if the parse task faults, with the agent as state.
                    // Unwrap flattens the task it returns, and the result is discarded.
                    _ = translationsTask.ContinueWith(
                        Translation,
                        self.Value,
                        default(CancellationToken),
                        TaskContinuationOptions.OnlyOnFaulted,
                        TaskScheduler.Default
                    ).Unwrap();
                    // Once progress goes idle, completion is set. GeneralCloseContinuation is then
                    // attached and runs only if completion ended canceled.
                    _ = progress.Incrementer.WaitForIdleAsync(onIdle: _ => {
                        completion.TrySetResult();
                        _ = completion.Task.ContinueWith(
                            GeneralCloseContinuation,
                            self.Value,
                            default(CancellationToken),
                            TaskContinuationOptions.OnlyOnCanceled | TaskContinuationOptions.NotOnFaulted,
                            TaskScheduler.Default
                        ).Unwrap();
                    });
                }
            }
            return default!;
        }

        // A message the state rejects completes with the default Unit and triggers no work.
        return state.CanProcess(msg) switch {
            true => OnMessage(),
            false => default
        };
    });

    FSharpAsync<Agent.ErrorDirective> Agent.IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnErrorAsync(WorkspaceSourceModuleAgentMessage msg, Exception ex) => Defer(async () => {
        await Task.Yield();

        // Every failed message is answered with Restart, whatever the exception.
        return Agent.ErrorDirective.Restart;
    });

    FSharpAsync<Unit> Agent.IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnShutdownAsync() => Defer<Unit>(async () => {
        await Task.Yield();
        return default;
    });

    async Tasks::ValueTask Agent.IAgentProtocol<WorkspaceSourceModuleAgentMessage>.OnDisposeAsync() {
        await Task.Yield();
    }

    IFileProvider IWorkspaceFileScope.FileProvider => Options.fileProvider;

    FilePath IWorkspaceFileScope.Path => Options.scopePath;

    FSharpList<WorkspaceFile> IWorkspaceFileScope.Files => ListModule.Reverse(files);

    Tasks::Task<uint> IWorkspaceFileScope.FileTally => fileTally.Task;

    IEventAgent<WorkspaceFile> IWorkspaceFileScope.FileUpdated => fileUpdated;

    string IProcessAgent<Unit>.Descriptor => agentDescriptor;

    Tasks::Task<Unit> IProcessAgent<Unit>.Completion => completion.Task;

    ProgressIndex IProcessAgent<Unit>.Progress => progress;

    FSharpAsync<Unit> IProcessAgent<Unit>.StartAsync() => Defer<Unit>(async () => {
        await Task.Yield();
        // base.Start begins the channel agent's processing, and messages then reach
        // OnMessageAsync.
        base.Start();

        return default(Unit);
    });

    /// <summary>
    /// Does nothing itself; completion follows progress going idle in the Start handler.
    /// </summary>
    FSharpAsync<Unit> IProcessAgent<Unit>.CompleteAsync() => Defer<Unit>(async () => {
        await Task.Yield();
        return default(Unit);
    });

    Guid IWorkspaceModuleAgent.Id => moduleId;

    RequiredModuleStatus IWorkspaceModuleAgent.Module => Options.status;

    /// <summary>
    /// null is how F# represents None, so this agent reports no package cache.
    /// </summary>
    FSharpOption<IPackageCacheModuleAgent> IWorkspaceModuleAgent.Cache => null;

    /// <summary>
    /// Drops the result once the state tag is 2 or 3; otherwise the file is posted to the agent's
    /// channel as a message.
    /// </summary>
    void IWorkspaceModuleAgent.CompilationUnitParseResult(CompilationUnitFile file) {
        var tag = state.Tag;
        var closed = tag switch { 2 or 3 => true, _ => false };
        if (closed) return;
        base.Post(WorkspaceSourceModuleAgentMessage.NewCompilationUnitParseResult(file), null);
    }

    /// <summary>
    /// Returns whatever has been merged so far. While Start work is still running, the array can
    /// grow between reads.
    /// </summary>
    ImmutableArray<TranslationFileMetadata> IWorkspaceModuleAgent.TranslationFileMetadata => translations;
}
