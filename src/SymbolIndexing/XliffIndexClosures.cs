/*
 * Implements the message handlers and dispose logic of two translation index agents. The object
 * agent handles Index. It picks the translation files that match its module and language mapping,
 * then reads their units. It keeps only units under its own translation node, and publishes the
 * resulting map before moving from Indexing to Ready. The workspace agent keeps a dictionary of
 * object agents, guarded by a lock on that dictionary, plus an immutable snapshot that is replaced
 * in the same locked section. Create, destroy and dispose all update both tables together.
 * CreateAsyncBody sends Create and then Index to each new agent. DestroyKeyBody closures share one
 * counter, so the destroyed event fires once per batch.
 */
namespace SymbolIndexing;

using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Index.Xliff;
using Vallavan.Workspace;
using StateMachineData = IcedTasks.TaskBase.TaskBaseStateMachineData<Microsoft.FSharp.Core.Unit, System.Runtime.CompilerServices.AsyncValueTaskMethodBuilder>;

/// <summary>The closures of ObjectLanguageTranslationIndexAgent.</summary>
internal static partial class AgentClosures
{
    /// <summary>Index: reads the units of the object from the files of its module and mapping; the agent is Ready after.</summary>
    internal sealed class OnMessageHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public ObjectLanguageTranslationIndexAgent agent;
        public ObjectLanguageTranslationIndexAgentMessage msg;

        internal OnMessageHandler(ObjectLanguageTranslationIndexAgent agent, ObjectLanguageTranslationIndexAgentMessage msg)
        {
            this.agent = agent;
            this.msg = msg;
        }

        /// <summary>
        /// Fetches the async's own cancellation token first and passes it to IndexAsync, so
        /// cancelling the async also cancels the file reads. The cast requires `msg` to be the
        /// Index case; any other case throws InvalidCastException.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<Unit>>(token =>
                FSharpAsync.AwaitTask(IndexAsync(agent, ((ObjectLanguageTranslationIndexAgentMessage.Index)msg).Item, token))));

        static async Task IndexAsync(ObjectLanguageTranslationIndexAgent agent, Reply<Unit> reply, CancellationToken token)
        {
            // `using var` ends the span when the method exits, whether it returns or throws.
            using var span = ObjectLanguageTranslationIndexAgent.trace.Debug("Index");
            // Status becomes Indexing before any work. If anything below throws, status stays
            // Indexing, the old index is kept, and `reply.Ok` is not reached.
            agent.status = ObjectLanguageTranslationIndexAgentStatus.Indexing;
            var options = agent.options;
            var found = options.Symbols.TryFindObject(options.TargetObject.Object);
            // A file that matches the module but whose Languages differ from `options.Mapping` is
            // re-tagged as OtherLanguages. Every other pair passes through unchanged.
            // ToImmutableArray materializes the sequence, so the filters below work on one fixed
            // list.
            var matches = LanguageTranslation.matchTranslationFilesToModule(options.Symbols, found == null ? Guid.Empty : found.Value.ModuleId, agent.logger)
                .Select(m => m.Item2.IsMatch && !m.Item1.Languages.Equals(options.Mapping) ? Tuple.Create(m.Item1, TranslationFileMatch.OtherLanguages) : m)
                .ToImmutableArray();
            agent.matchTranslationFiles = matches;
            // Both lists come from the same `matches` array, so they split it exactly on IsMatch.
            // The matching list holds just the files; the mismatching list keeps each file with
            // its match value.
            agent.matchingTranslationFiles = matches.Where(m => m.Item2.IsMatch).Select(m => m.Item1).ToImmutableArray();
            agent.mismatchingTranslationFiles = matches.Where(m => !m.Item2.IsMatch).ToImmutableArray();
            // A fresh map is made on every run, so re-indexing rebuilds the index instead of
            // adding to the previous one.
            var map = agent.createMap();
            foreach (var file in agent.matchingTranslationFiles)
            {
                // Files are read one at a time, each awaited before the next, with the same
                // cancellation token.
                foreach (var unit in await WorkspaceTranslationScanner.readTranslationUnitsAsync(file.FileProvider, file.Metadata.Path, agent.logger, token))
                {
                    // The length check comes first, so an id with no segments is skipped instead
                    // of failing on index 0. For example, ids [node, a] and [node, b] are kept,
                    // while [other, a] and [] are dropped.
                    if (unit.Id.Segments.Length > 0 && unit.Id.Segments[0].Equals(agent.translationNodeId))
                        map.Add(unit.Id, unit);
                }
            }
            // The index is assigned only after every file is read. Until this line, the previous
            // index stays in place.
            agent.index = MapExtensions.ToMultiValueDictionary(map);
            agent.status = ObjectLanguageTranslationIndexAgentStatus.Ready;
            reply.Ok(null);
        }
    }

    internal sealed class OnErrorHandler : FSharpFunc<Unit, FSharpAsync<ErrorDirective>>
    {
        /// <summary>
        /// The class has no fields, so one shared instance serves every use.
        /// </summary>
        internal static readonly OnErrorHandler Instance = new OnErrorHandler();

        /// <summary>
        /// Returns Fail whatever the error was; the handler never inspects it.
        /// </summary>
        public override FSharpAsync<ErrorDirective> Invoke(Unit _) => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ErrorDirective.Fail);
    }

    internal sealed class OnShutdownHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        internal static readonly OnShutdownHandler Instance = new OnShutdownHandler();

        public override FSharpAsync<Unit> Invoke(Unit _) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    /// <summary>The agent's dispose: it is Disposed and its index empty.</summary>
    internal struct DisposeStateMachine : IAsyncStateMachine
    {
        public ObjectLanguageTranslationIndexAgent @this;
        public StateMachineData Data;

        /// <summary>
        /// The whole dispose runs in one synchronous step. An exception goes to the method builder
        /// through SetException, so the awaiting caller sees a faulted task rather than MoveNext
        /// throwing.
        /// </summary>
        public void MoveNext()
        {
            try
            {
                this.@this.status = ObjectLanguageTranslationIndexAgentStatus.Disposed;
                this.@this.index = this.@this.createEmptyMap();
            }
            catch (Exception ex)
            {
                Data.MethodBuilder.SetException(ex);
                return;
            }
            Data.MethodBuilder.SetResult();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine) => Data.MethodBuilder.SetStateMachine(stateMachine);
    }
}

/// <summary>The closures of WorkspaceLanguageTranslationIndexAgent.</summary>
internal static partial class WorkspaceAgentClosures
{
    /// <summary>Create: an object agent for each key of an object in the index that has none yet.</summary>
    internal sealed class HandleMessageBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceLanguageTranslationIndexAgent agent;
        public WorkspaceLanguageTranslationIndexAgentMessage msg;

        internal HandleMessageBody(WorkspaceLanguageTranslationIndexAgent agent, WorkspaceLanguageTranslationIndexAgentMessage msg)
        {
            this.agent = agent;
            this.msg = msg;
        }

        /// <summary>
        /// The cast requires the Create case. Item1 is the list of keys and Item2 the reply that
        /// receives the agents made.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _)
        {
            var create = (WorkspaceLanguageTranslationIndexAgentMessage.Create)msg;
            var made = ImmutableArray.CreateBuilder<ObjectLanguageTranslationIndexAgent>();
            var keys = ImmutableArray.CreateBuilder<ObjectLanguageTranslationKey>();
            // The check-and-add on the dictionary and the snapshot refresh happen under one lock.
            // A concurrent creator or destroyer therefore never sees a key in one table but not
            // the other.
            lock (agent.objectAgentsUnsafe)
            {
                foreach (var key in create.Item1)
                {
                    var found = agent.symbols.TryGetObject(key.Object);
                    // Skips keys that already have an agent and keys whose object is not in the
                    // symbols. A duplicate key is also skipped, because the first occurrence is
                    // added before the second is checked. For example, [k1, k1, k2] with k2
                    // unknown makes one agent, for k1.
                    if (agent.objectAgentsUnsafe.ContainsKey(key) || found == null)
                        continue;
                    var options = new ObjectLanguageTranslationIndexAgentOptions(key.Mapping, new QualifiedObjectReference(found.Value.Path, found.Value.Reference), agent.symbols, agent.logger);
                    var objectAgent = ObjectLanguageTranslationIndexAgent.TryCreate(options);
                    // A key whose agent cannot be created is left out of all three collections, so
                    // a later Create can try it again.
                    if (objectAgent == null)
                        continue;
                    agent.objectAgentsUnsafe.Add(key, objectAgent.Value);
                    made.Add(objectAgent.Value);
                    keys.Add(key);
                }
                // The snapshot is rebuilt even when nothing was added.
                agent.objectsAgentsSnapshot = agent.objectAgentsUnsafe.ToImmutableDictionary();
            }
            // The event is raised outside the lock and only when at least one agent was made.
            if (keys.Count > 0)
                agent.objectTranslationIndexCreated.Trigger(keys.ToImmutable());
            // The reply lists only the agents created by this message. Keys that already had an
            // agent are not included.
            create.Item2.Ok(made.ToImmutable());
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    internal sealed class HandleErrorBody : FSharpFunc<Unit, FSharpAsync<ErrorDirective>>
    {
        public override FSharpAsync<ErrorDirective> Invoke(Unit _) => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(ErrorDirective.Fail);
    }

    internal sealed class ShutdownBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }

    internal sealed class CreateObjectKeyMapper : FSharpFunc<int, ObjectLanguageTranslationKey>
    {
        public WorkspaceLanguageTranslationIndexAgent agent;
        public LanguageToLanguage languageMapping;

        internal CreateObjectKeyMapper(WorkspaceLanguageTranslationIndexAgent agent, LanguageToLanguage languageMapping)
        {
            this.agent = agent;
            this.languageMapping = languageMapping;
        }

        /// <summary>
        /// Pairs the object id with the mapping captured at construction.
        /// </summary>
        public override ObjectLanguageTranslationKey Invoke(int @object) => new ObjectLanguageTranslationKey(@object, languageMapping);
    }

    internal sealed class IsKeyReadyPredicate : FSharpFunc<ObjectLanguageTranslationKey, bool>
    {
        public WorkspaceLanguageTranslationIndexAgent agent;

        internal IsKeyReadyPredicate(WorkspaceLanguageTranslationIndexAgent agent)
        {
            this.agent = agent;
        }

        public override bool Invoke(ObjectLanguageTranslationKey key) => agent.HasObjectTranslationsReady(key);
    }

    internal sealed class TryFindAgentMapper : FSharpFunc<ObjectLanguageTranslationKey, FSharpOption<ObjectLanguageTranslationIndexAgent>>
    {
        public WorkspaceLanguageTranslationIndexAgent agent;

        internal TryFindAgentMapper(WorkspaceLanguageTranslationIndexAgent agent)
        {
            this.agent = agent;
        }

        public override FSharpOption<ObjectLanguageTranslationIndexAgent> Invoke(ObjectLanguageTranslationKey key) => agent.TryFind(key);
    }

    /// <summary>Creates the missing object agents of the keys, then waits until each has indexed.</summary>
    internal sealed class CreateAsyncBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceLanguageTranslationIndexAgent agent;
        public int @object;
        public LanguageToLanguage languageMapping;
        public bool isExtended;

        internal CreateAsyncBody(WorkspaceLanguageTranslationIndexAgent agent, int @object, LanguageToLanguage languageMapping, bool isExtended)
        {
            this.agent = agent;
            this.@object = @object;
            this.languageMapping = languageMapping;
            this.isExtended = isExtended;
        }

        public override FSharpAsync<Unit> Invoke(Unit _)
        {
            // Keys are computed before posting, and the Create handler then drops any that already
            // have an agent.
            var keys = agent.CreateObjectKeys(@object, languageMapping, isExtended);
            var created = agent.PostAndAsyncReply(FuncConvert.FromFunc<Reply<ImmutableArray<ObjectLanguageTranslationIndexAgent>>, WorkspaceLanguageTranslationIndexAgentMessage>(
                reply => WorkspaceLanguageTranslationIndexAgentMessage.NewCreate(keys, reply)), null);
            // Only agents newly made by Create are sent Index, all in parallel, with their Unit
            // results ignored. If `made` is empty, the parallel step has nothing to run and
            // completes at once.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(created, FuncConvert.FromFunc<ImmutableArray<ObjectLanguageTranslationIndexAgent>, FSharpAsync<Unit>>(made =>
                FSharpAsync.Ignore(FSharpAsync.Parallel(made.Select(objectAgent => objectAgent.PostAndAsyncReply(
                    FuncConvert.FromFunc<Reply<Unit>, ObjectLanguageTranslationIndexAgentMessage>(ObjectLanguageTranslationIndexAgentMessage.NewIndex), null))))));
        }
    }

    /// <summary>Disposes one object agent and removes its key; the last of the keys raises the destroyed event.</summary>
    internal sealed class DestroyKeyBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public WorkspaceLanguageTranslationIndexAgent agent;
        public ImmutableArray<ObjectLanguageTranslationKey> keys;
        public FSharpRef<int> i;
        public ObjectLanguageTranslationKey key;
        public ObjectLanguageTranslationIndexAgent objectAgent;

        internal DestroyKeyBody(WorkspaceLanguageTranslationIndexAgent agent, ImmutableArray<ObjectLanguageTranslationKey> keys, FSharpRef<int> i, ObjectLanguageTranslationKey key, ObjectLanguageTranslationIndexAgent objectAgent)
        {
            this.agent = agent;
            this.keys = keys;
            this.i = i;
            this.key = key;
            this.objectAgent = objectAgent;
        }

        /// <summary>
        /// The agent's DisposeAsync is awaited before its key is removed, so the key stays in both
        /// tables while disposal runs.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.AwaitTask(objectAgent.DisposeAsync().AsTask()), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(__ =>
            {
                bool last;
                lock (agent.objectAgentsUnsafe)
                {
                    agent.objectAgentsUnsafe.Remove(key);
                    agent.objectsAgentsSnapshot = agent.objectsAgentsSnapshot.Remove(key);
                    // `i` is an FSharpRef, shared by reference among the closures of one batch.
                    // The decrement and the zero test happen under the same lock, so exactly one
                    // closure sees zero. For example, if `i` starts at 3 for three closures, the
                    // third to finish raises the event with the whole `keys` array.
                    i.contents = i.contents - 1;
                    last = i.contents == 0;
                }
                if (last)
                    agent.objectTranslationIndexDestroyed.Trigger(keys);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));
    }

    /// <summary>The agent's dispose: disposes every object agent, then empties the tables.</summary>
    internal struct DisposeStateMachine2 : IAsyncStateMachine
    {
        public WorkspaceLanguageTranslationIndexAgent @this;
        public StateMachineData Data;
        int step;
        ConfiguredTaskAwaitable.ConfiguredTaskAwaiter awaiter;

        public void MoveNext()
        {
            try
            {
                if (step == 0)
                {
                    Task objects;
                    // ToList runs inside the lock, so every DisposeAsync call is started while the
                    // dictionary is held. The lock is released before the wait, because a Monitor
                    // lock cannot be held across a resumption that may run on another thread.
                    lock (this.@this.objectAgentsUnsafe)
                        objects = Task.WhenAll(this.@this.objectAgentsUnsafe.Values.Select(agent => agent.DisposeAsync().AsTask()).ToList());
                    awaiter = objects.ConfigureAwait(false).GetAwaiter();
                    // If all disposals have already finished, execution falls through at once,
                    // without suspending.
                    if (!awaiter.IsCompleted)
                    {
                        step = 1;
                        // Records step 1 and suspends. When resumed, MoveNext skips the step 0
                        // block and goes straight to GetResult.
                        Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                        return;
                    }
                }
                // GetResult rethrows a disposal failure. The catch then faults the task, and the
                // tables are not cleared.
                awaiter.GetResult();
                // After every disposal has finished, both tables are emptied together under the
                // lock.
                lock (this.@this.objectAgentsUnsafe)
                {
                    this.@this.objectAgentsUnsafe.Clear();
                    this.@this.objectsAgentsSnapshot = ImmutableDictionary<ObjectLanguageTranslationKey, ObjectLanguageTranslationIndexAgent>.Empty;
                }
            }
            catch (Exception ex)
            {
                Data.MethodBuilder.SetException(ex);
                return;
            }
            Data.MethodBuilder.SetResult();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine) => Data.MethodBuilder.SetStateMachine(stateMachine);
    }
}
