using System.Diagnostics;
using Vallavan.ALParser.Common;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Workspace;

namespace Vallavan.Index;

/// <summary>
/// This agent provides access to an exhaustive index of symbols in a <see cref="Workspace"/>.
/// </summary>
[Serializable]
[Resource(ResourceOptions.AutoStartForWorkspace)]
public sealed partial class WorkspaceSymbolsAgent : ChannelAgent<WorkspaceSymbolsAgentMessage>, IWorkspaceSymbolsAgent, IProcessAgent<ResetRef<WorkspaceSymbolIndex>>, IAgentProtocol<WorkspaceSymbolsAgentMessage>
{
    internal WorkspaceSymbolsAgentOptions options;

    internal static Trace<WorkspaceSymbolsAgent> trace;

    internal static int lastId;
    internal string agentDescriptor;
    internal Vallavan.Basis.Cleanup.ResourceTracker<WorkspaceSymbolsAgent> usage;

    internal SafeTaskCompletionSource<ResetRef<WorkspaceSymbolIndex>> completion;

    internal WorkspaceSymbolsAgentState state;
    internal ProgressIndex progress;
    internal FSharpValueOption<uint> fileTally;

    internal int objectCount;

    internal ResetRef<WorkspaceSymbolIndexBuilder> indexBuilderRef;

    public static IWorkspaceSymbolsAgent New(WorkspaceSymbolsAgentOptions options)
    {
        return new WorkspaceSymbolsAgent(options);
    }

    int IWorkspaceSymbolsAgent.ObjectCount => objectCount;

#if VERSION_A // version A's stage over its own state cases; version B's is in WorkspaceSymbolsAgent.B.cs
    WorkspaceSymbolsAgentStage IWorkspaceSymbolsAgent.Stage
    {
        get
        {
            // The state is read once into a local so that every check below tests the same value.
            WorkspaceSymbolsAgentState current = state;
            if (current.IsIndexing)
            {
                return WorkspaceSymbolsAgentStage.Indexing;
            }
            if (current is WorkspaceSymbolsAgentState.Resolve resolve)
            {
                return WorkspaceSymbolsAgentStage.NewResolve(resolve.item);
            }
            if (current.IsCompleted)
            {
                return WorkspaceSymbolsAgentStage.Completed;
            }
            // Any state not matched above is reported as Initial.
            return WorkspaceSymbolsAgentStage.Initial;
        }
    }

#endif

    void IWorkspaceSymbolsAgent.HandleFileTotal(uint total)
    {
        this.Post(WorkspaceSymbolsAgentMessage.NewHandleFileTotal(total), FSharpOption<CancellationToken>.None);
    }

    void IWorkspaceSymbolsAgent.HandleFileUpdated(WorkspaceFile file)
    {
        this.Post(WorkspaceSymbolsAgentMessage.NewHandleFileUpdated(file), FSharpOption<CancellationToken>.None);
    }

    void IWorkspaceSymbolsAgent.HandleFileUpdatesCompleted()
    {
        this.Post(WorkspaceSymbolsAgentMessage.HandleFileUpdatesCompleted, FSharpOption<CancellationToken>.None);
    }

#if VERSION_A // version A's message handling and start; version B (SymbolIndexing/WorkspaceSymbolsAgentLambdas.cs) is built
    #region IAgentProtocol

    FSharpAsync<Unit> IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnMessageAsync(WorkspaceSymbolsAgentMessage msg)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
        {
            HandleMessage(msg);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }));
    }

    /// <summary>
    /// Messages are handled one at a time on the agent's channel, so the state, tally, progress and
    /// builder fields are changed here without locking.
    /// </summary>
    void HandleMessage(WorkspaceSymbolsAgentMessage msg)
    {
        switch (msg)
        {
            case { IsHandleFileUpdatesCompleted: true }:
            {
                // The index is finished only from Indexing. A completion that arrives before any
                // file update, or a second one after Completed, is logged and ignored, so the
                // completion source is set at most once.
                if (state.IsIndexing)
                {
                    // Warmup runs before the index is read out, so the published index already
                    // holds the warmed builder state.
                    WorkspaceSymbolIndexChange warmerChange = indexBuilderRef.Value.Warmup();
                    indexBuilderRef = indexBuilderRef.EndMutate(warmerChange);

                    WorkspaceSymbolIndex index = indexBuilderRef.Value.Value;
                    ResetRef<WorkspaceSymbolIndex> resetRef = new ResetRef<WorkspaceSymbolIndex>(index, FSharpOption<IDisposable>.None);

                    // The state becomes Completed before the result is published, so a
                    // continuation of the completion task that reads Stage sees Completed rather
                    // than Indexing.
                    this.state = WorkspaceSymbolsAgentState.Completed;
                    completion.SetResult(resetRef);

                    StopObserving();
                }
                else
                {
                    trace.Error("Argument error");
                }

                break;
            }
            case WorkspaceSymbolsAgentMessage.HandleFileUpdated updated:
            {
                WorkspaceFile file = updated.Item;

                // A tally equal to the repository count is cleared on the next file update and is
                // not carried forward.
                if (fileTally.ValueEquals(options.Repository.Count))
                {
                    this.fileTally = FSharpValueOption<uint>.None;
                }

                // The first file update moves the agent out of Initial. The Indexing check below
                // then adds that same file rather than dropping it.
                if (state.IsInitial)
                {
                    this.state = WorkspaceSymbolsAgentState.Indexing;
                }

                // Updates that arrive in Resolve or Completed are not added to the index, but they
                // still raise the progress maximum below.
                if (state.IsIndexing)
                {
                    WorkspaceSymbolIndexChange change = indexBuilderRef.Value.Add(file.Raw);
                    this.indexBuilderRef = indexBuilderRef.EndMutate(change);
                }
                else if (state.IsResolve)
                {
                }
                else if (state.IsCompleted)
                {
                }
                else
                {
                    trace.Error("Argument error");
                }
                
                // Every update raises the progress maximum by one, whatever the state, including
                // updates that are never indexed.
                progress = progress.IncrementMax();
                break;
            }
            case WorkspaceSymbolsAgentMessage.HandleFileTotal total:
            {
                var newTally = total.Item;

                // The same total reported twice in a row clears the tally; a different total
                // replaces it. For example, 5 then 5 leaves None, and 5 then 6 leaves 6.
                if (fileTally.ValueEquals(newTally))
                {
                    this.fileTally = FSharpValueOption<uint>.None;
                }
                else
                {
                    this.fileTally = FSharpValueOption<uint>.NewValueSome(newTally);
                }

                break;
            }
            // Only the three message cases above are expected here.
            default:
                throw new UnreachableException();
        }
    }

    /// <summary>
    /// A message that throws is ignored and the agent keeps processing later messages; the state
    /// stays as the failed handler left it.
    /// </summary>
    FSharpAsync<ErrorDirective> IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnErrorAsync(WorkspaceSymbolsAgentMessage msg, Exception ex)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<ErrorDirective>>.FromConverter(_ =>
            FSharpAsync.AwaitTask(ErrorDirective.IgnoreTask)));
    }

    FSharpAsync<Unit> IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnShutdownAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()));
    }

    ValueTask IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnDisposeAsync()
    {
        return DisposeAsyncCore();

        async ValueTask DisposeAsyncCore()
        {
            trace.Info("disposing");
        }
    }

    #endregion

#endif

    #region IProcessAgent

    string IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.Descriptor => agentDescriptor;

    Task<ResetRef<WorkspaceSymbolIndex>> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.Completion => this.completion.Task;

    ProgressIndex IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.Progress => this.progress;
    
#if VERSION_A // version A's start and complete; version B's is in WorkspaceSymbolsAgent.B.cs
    /// <summary>
    /// This waits on a task source that is completed at once, so awaiting StartAsync returns
    /// immediately.
    /// </summary>
    FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.StartAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
        {
            TaskCompletionSource currentTcs = new TaskCompletionSource();
            currentTcs.SetResult();
            return FSharpAsync.AwaitTask(currentTcs.Task);
        }));
    }

    FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.CompleteAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Zero()));
    }

#endif
    #endregion
}
