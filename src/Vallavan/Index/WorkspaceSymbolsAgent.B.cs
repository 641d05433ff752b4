/*
 * Builds a workspace's symbol index through an agent whose protocol callbacks are handed to
 * closure objects in WorkspaceSymbolsAgentLambdas. State and stage are tagged classes that work
 * like unions: 0, 1 and 3 are shared singletons, and 2 is a Resolve subclass that carries a
 * resolution phase. Stage is worked out from the private state each time it is read, so callers
 * never see the state directly. Each callback wraps its closure in DefaultAsyncBuilder.Delay, so
 * no work runs until the agent runtime starts the returned async. The static constructor makes
 * sure the closures' type is set up before the first agent exists.
 */
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SymbolIndexing;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Workspace;

namespace Vallavan.Index;

/// <summary>Builds the symbol index of a workspace from its file updates.</summary>
public interface IWorkspaceSymbolsAgent : IProcessAgent<ResetRef<WorkspaceSymbolIndex>> {
    int ObjectCount { get; }
    WorkspaceSymbolsAgentStage Stage { get; }
    void HandleFileTotal(uint total);
    void HandleFileUpdated(WorkspaceFile file);
    void HandleFileUpdatesCompleted();
}

/// <summary>
/// The symbols agent's state: Initial takes only Start; Started takes the file messages until the
/// updates are completed; Resolve (turning the builder into the index) and Stopped take nothing.
/// </summary>
[Serializable]
public class WorkspaceSymbolsAgentState {
    WorkspaceSymbolsAgentState(int tag) { Tag = tag; }
    public int Tag { get; }
    public static WorkspaceSymbolsAgentState Initial { get; } = new(0);
    public static WorkspaceSymbolsAgentState Started { get; } = new(1);
    public static WorkspaceSymbolsAgentState NewResolve(WorkspaceSymbolIndexResolutionPhase item) => new Resolve(item);
    public static WorkspaceSymbolsAgentState Stopped { get; } = new(3);

    public sealed class Resolve : WorkspaceSymbolsAgentState {
        internal Resolve(WorkspaceSymbolIndexResolutionPhase item) : base(2) { Item = item; }
        public WorkspaceSymbolIndexResolutionPhase Item { get; }
    }

    /// <summary>
    /// Tag 0 accepts only Start and tag 1 accepts everything except Start. Resolve (2), Stopped (3)
    /// and any other tag reject every message.
    /// </summary>
    public bool CanProcess(WorkspaceSymbolsAgentMessage msg) => Tag switch {
        0 => msg.IsStart,
        1 => !msg.IsStart,
        _ => false,
    };

    /// <summary>
    /// Tags must match first. Only for Resolve are the phases compared as well, and the cast of
    /// other is safe because equal tags mean other is a Resolve too.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comparer) =>
        obj is WorkspaceSymbolsAgentState other && other.Tag == Tag && (this is not Resolve r || r.Item == ((Resolve)other).Item);

    /// <summary>
    /// Any tag outside 0 to 2 prints as Stopped.
    /// </summary>
    public override string ToString() => Tag switch { 0 => "Initial", 1 => "Started", 2 => $"Resolve {((Resolve)this).Item}", _ => "Stopped" };
}

/// <summary>How far the symbols agent is, as callers see it.</summary>
[Serializable]
public class WorkspaceSymbolsAgentStage {
    WorkspaceSymbolsAgentStage(int tag) { Tag = tag; }
    public int Tag { get; }
    public static WorkspaceSymbolsAgentStage Initial { get; } = new(0);
    public static WorkspaceSymbolsAgentStage Indexing { get; } = new(1);
    public static WorkspaceSymbolsAgentStage NewResolve(WorkspaceSymbolIndexResolutionPhase item) => new Resolve(item);
    public static WorkspaceSymbolsAgentStage Completed { get; } = new(3);

    public sealed class Resolve : WorkspaceSymbolsAgentStage {
        internal Resolve(WorkspaceSymbolIndexResolutionPhase item) : base(2) { Item = item; }
        public WorkspaceSymbolIndexResolutionPhase Item { get; }
    }

    public override string ToString() => Tag switch { 0 => "Initial", 1 => "Indexing", 2 => $"Resolve {((Resolve)this).Item}", _ => "Completed" };
}

// Version B's glue: the agent's members hand over to the closures of WorkspaceSymbolsAgentLambdas.
public sealed partial class WorkspaceSymbolsAgent {
    internal static int StaticInitState;

    /// <summary>The closures' static part sets the trace; it runs before the first agent.</summary>
    static WorkspaceSymbolsAgent() {
        // RunClassConstructor runs WorkspaceSymbolsAgentLambdas' type initializer if it has not
        // run yet. Calling it here ties that setup to this type's own initialization.
        RuntimeHelpers.RunClassConstructor(typeof(WorkspaceSymbolsAgentLambdas).TypeHandle);
    }

    WorkspaceSymbolsAgent(WorkspaceSymbolsAgentOptions options) {
        this.options = options;
        // The shared counter is incremented atomically, so agents built at the same time on
        // different threads still get distinct descriptor numbers.
        agentDescriptor = $"WorkspaceSymbolsAgent[{Interlocked.Increment(ref lastId)}]";
        usage = new Vallavan.Basis.Cleanup.ResourceTracker<WorkspaceSymbolsAgent>();
        completion = new SafeTaskCompletionSource<ResetRef<WorkspaceSymbolIndex>>();
        state = WorkspaceSymbolsAgentState.Initial;
        // Progress starts at zero with no known total, matching fileTally, which is also empty
        // until a total is known.
        progress = new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);
        fileTally = FSharpValueOption<uint>.ValueNone;
        // The builder is created up front from the workspace and logger in options and is held in
        // a ResetRef.
        indexBuilderRef = ResetRef<WorkspaceSymbolIndexBuilder>.From(new WorkspaceSymbolIndexBuilder(options.Workspace, options.Logger));
    }

    /// <summary>
    /// Tag 1 maps to Indexing, a Resolve state maps to a Resolve stage with the same phase, and tag
    /// 3 maps to Completed. Everything else, meaning Initial, falls through to Initial.
    /// </summary>
    WorkspaceSymbolsAgentStage IWorkspaceSymbolsAgent.Stage => state switch {
        { Tag: 1 } => WorkspaceSymbolsAgentStage.Indexing,
        WorkspaceSymbolsAgentState.Resolve resolve => WorkspaceSymbolsAgentStage.NewResolve(resolve.Item),
        { Tag: 3 } => WorkspaceSymbolsAgentStage.Completed,
        _ => WorkspaceSymbolsAgentStage.Initial,
    };

    /// <summary>
    /// A new dispatcher holding this agent and the message is made for each message. Delay
    /// postpones its work until the runtime runs the async.
    /// </summary>
    FSharpAsync<Unit> IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnMessageAsync(WorkspaceSymbolsAgentMessage msg) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new WorkspaceSymbolsAgentLambdas.MessageDispatcher(this, msg));

    /// <summary>
    /// The message and exception are ignored. Every error gets the same shared
    /// FailDirectiveComputation instance.
    /// </summary>
    FSharpAsync<ErrorDirective> IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnErrorAsync(WorkspaceSymbolsAgentMessage msg, Exception ex) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(WorkspaceSymbolsAgentLambdas.FailDirectiveComputation.Instance);

    FSharpAsync<Unit> IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnShutdownAsync() =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(WorkspaceSymbolsAgentLambdas.ZeroComputation.Instance);

    ValueTask IAgentProtocol<WorkspaceSymbolsAgentMessage>.OnDisposeAsync() {
        // The state machine is a struct, so it is started by reference. This lets the builder take
        // it over if it suspends before finishing.
        WorkspaceSymbolsAgentLambdas.StoppedStateMachine stateMachine = default;
        stateMachine.@this = this;
        stateMachine.Data.MethodBuilder = AsyncValueTaskMethodBuilder.Create();
        stateMachine.Data.MethodBuilder.Start(ref stateMachine);
        // The task has to be read after Start, because Start runs the machine synchronously up to
        // its first suspension.
        return stateMachine.Data.MethodBuilder.Task;
    }

    FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.StartAsync() =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new WorkspaceSymbolsAgentLambdas.StartAsyncHandler(this));

    /// <summary>
    /// Completing the agent just delays the shared NoopComputation. It touches no state here.
    /// </summary>
    FSharpAsync<Unit> IProcessAgent<ResetRef<WorkspaceSymbolIndex>>.CompleteAsync() =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(WorkspaceSymbolsAgentLambdas.NoopComputation.Instance);
}
