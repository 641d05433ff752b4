/*
 * Defines an immutable options record (workspace agent, symbol index, logger) and a code-graph
 * service that runs as a message-driven channel agent. Reads of status, node and edge counts, and
 * status-change subscriptions go straight to shared objects on the server, and they do not wait
 * for the agent. StartAsync and StopAsync post messages and wait for replies. Incoming messages,
 * handler errors and shutdown are each handed to a deferred workflow that gets the server
 * instance. Every server member first checks initStage and fails if it is below 1.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using CodeGraphServiceAsync;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Graph.Procedural2;
using Vallavan.Index;
using Vallavan.Workspace;
using CancellationToken = System.Threading.CancellationToken;

namespace Vallavan.Graph
{
    /// <summary>
    /// Immutable bundle of the dependencies the server needs, with value equality over all three
    /// fields so two options objects built from the same instances compare equal and hash alike.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class ProceduralGraphServerOptions : IEquatable<ProceduralGraphServerOptions>, IStructuralEquatable
    {
        /// <summary>
        /// The field index in the mapping attribute fixes this property's position among the
        /// record's fields.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public IWorkspaceAgent Workspace
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.workspaceAgent;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public WorkspaceSymbolIndex Symbols
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.symbolIndex;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public ILogger Logger
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this.logger;
            }
        }
        /// <summary>
        /// Stores the references as given and checks none of them for null.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ProceduralGraphServerOptions))]
        public ProceduralGraphServerOptions(IWorkspaceAgent workspace, WorkspaceSymbolIndex symbols, ILogger logger)
        {
            workspaceAgent = workspace;
            symbolIndex = symbols;
            this.logger = logger;
        }
        /// <summary>
        /// Backing fields are internal so code in the same assembly can read them directly, as the
        /// equality and hashing members below do.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IWorkspaceAgent workspaceAgent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal WorkspaceSymbolIndex symbolIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ILogger logger;
        /// <summary>
        /// Formats with the "%+A" pattern, which prints the record with its field names and values.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProceduralGraphServerOptions, string>>(new PrintfFormat<FSharpFunc<ProceduralGraphServerOptions, string>, Unit, string, string, ProceduralGraphServerOptions>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Folds the three field hashes into one accumulator, starting at 0 and taking logger, then
        /// symbolIndex, then workspaceAgent. Each step adds the constant, the field's hash and
        /// (hash &lt;&lt; 6) + (hash &gt;&gt; 2) of the previous value. For example, the first step
        /// yields the constant plus the logger's hash, because both shifts of 0 are 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int hash = 0;
                // Integer overflow wraps here instead of throwing, because C# arithmetic is
                // unchecked by default.
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.logger) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.symbolIndex) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this.workspaceAgent) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            return 0;
        }
        /// <summary>
        /// Uses the generic equality comparer so hashing stays consistent with the parameterless
        /// Equals below.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Compares the fields in declaration order with the supplied comparer and stops at the
        /// first mismatch. A null argument gives false.
        /// </summary>
        public bool Equals(ProceduralGraphServerOptions obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                return obj != null
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.workspaceAgent, obj.workspaceAgent)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.symbolIndex, obj.symbolIndex)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.logger, obj.logger);
            }
            return obj == null;
        }
        /// <summary>
        /// An argument that is not a ProceduralGraphServerOptions, including null, gives false
        /// before any field is compared.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            ProceduralGraphServerOptions other = obj as ProceduralGraphServerOptions;
            return other != null && this.Equals(other, comp);
        }
        /// <summary>
        /// Same field-by-field comparison as the comparer overload, using the language's default
        /// equality for each field.
        /// </summary>
        public bool Equals(ProceduralGraphServerOptions obj)
        {
            if (this != null)
            {
                return obj != null
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.workspaceAgent, obj.workspaceAgent)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.symbolIndex, obj.symbolIndex)
                    && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.logger, obj.logger);
            }
            return obj == null;
        }
        public sealed override bool Equals(object obj)
        {
            ProceduralGraphServerOptions other = obj as ProceduralGraphServerOptions;
            return other != null && this.Equals(other);
        }
    }
    [System.Serializable]
    [Microsoft.FSharp.Core.Sealed]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public sealed partial class ProceduralGraphServer : ChannelAgent<ProceduralGraphServerMessage>, ICodeGraphService, IAgentProtocol<ProceduralGraphServerMessage>
    {
        /// <summary>
        /// Identity of this service instance, taken from the caller or generated in New.
        /// </summary>
        internal CodeGraphServiceId serviceId;
        internal ProceduralGraphServerOptions options;
        /// <summary>
        /// Holds the current status and the event that status-change subscribers attach to.
        /// </summary>
        internal CodeGraphStatusRelay status;
        internal FSharpOption<WorkspaceCodeGraphIndex> codeGraphIndex;
        /// <summary>
        /// Shared node and edge totals read by NodeCount and EdgeCount.
        /// </summary>
        internal CodeGraphCounter counter;
        internal FSharpOption<CodeGraphDetail> detail;
        internal FSharpOption<ProceduralModel> proceduralModel;
        /// <summary>
        /// Initialization marker that every interface member checks. Any value below 1 makes the
        /// call fail before it does any work.
        /// </summary>
        internal int initStage;
        /// <summary>
        /// Creates the server with the given id. If the optional id is omitted, it creates a fresh
        /// id from a new Ulid, so every such call gets a distinct identity.
        /// </summary>
        public static ICodeGraphService New(ProceduralGraphServerOptions options, [Microsoft.FSharp.Core.OptionalArgument] FSharpOption<CodeGraphServiceId> serviceId)
        {
            CodeGraphServiceId id = ((serviceId != null) ? serviceId.Value : CodeGraphServiceId.NewCodeGraphServiceId(Ulid.NewUlid()));
            return new ProceduralGraphServer(id, options);
        }
        /// <summary>
        /// Wraps dispatch in Delay, so nothing about the message runs until the agent starts the
        /// returned async. Each run of it rebuilds the dispatch for the same message.
        /// </summary>
        FSharpAsync<Unit> IAgentProtocol<ProceduralGraphServerMessage>.OnMessageAsync(ProceduralGraphServerMessage msg)
        {
            if (this.initStage < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ProceduralGraphServerMessageEquality.ServerMessageDispatcher(this, msg));
        }
        /// <summary>
        /// Builds a deferred workflow from the exception that yields an ErrorDirective, which tells
        /// the agent how to continue after a handler throws. The message argument is not passed on.
        /// </summary>
        FSharpAsync<ErrorDirective> IAgentProtocol<ProceduralGraphServerMessage>.OnErrorAsync(ProceduralGraphServerMessage msg, Exception ex)
        {
            if (this.initStage < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ErrorDirective>(new ProceduralGraphServerMessageEquality.FailureStatusWorkflow(this, ex));
        }
        /// <summary>
        /// Returns a deferred exit workflow that is run when the agent shuts down.
        /// </summary>
        FSharpAsync<Unit> IAgentProtocol<ProceduralGraphServerMessage>.OnShutdownAsync()
        {
            if (this.initStage < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ProceduralGraphServerMessageEquality.ExitStatusWorkflow(this));
        }
        /// <summary>
        /// Returns the relay's current status directly, without posting a message, so the value can
        /// change while queued messages are still pending.
        /// </summary>
        CodeGraphStatus ICodeGraphService.Status
        {
            get
            {
                if (this.initStage < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                return this.status.Current;
            }
        }
        /// <summary>
        /// Attaches and detaches handlers on the relay's published event. A handler added here
        /// receives status changes only from then on.
        /// </summary>
        event FSharpHandler<CodeGraphStatusChangedEvent> ICodeGraphService.StatusChanged
        {
            add
            {
                if (this.initStage < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphStatusRelay relay = this.status;
                relay.statusChanged.Publish.AddHandler(value);
            }
            remove
            {
                if (this.initStage < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphStatusRelay relay = this.status;
                relay.statusChanged.Publish.RemoveHandler(value);
            }
        }
        /// <summary>
        /// Volatile.Read makes sure the count is a fresh read and not a cached one, since other
        /// code may update it while this runs.
        /// </summary>
        int ICodeGraphService.NodeCount
        {
            get
            {
                if (this.initStage < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphCounter counter = this.counter;
                return System.Threading.Volatile.Read(ref counter.nodeCount);
            }
        }
        int ICodeGraphService.EdgeCount
        {
            get
            {
                if (this.initStage < 1)
                {
                    LanguagePrimitives.IntrinsicFunctions.FailInit();
                }
                CodeGraphCounter counter = this.counter;
                return System.Threading.Volatile.Read(ref counter.edgeCount);
            }
        }
        /// <summary>
        /// Posts a start message that carries the detail level and progress sink, then completes
        /// when the agent replies. The post uses the ambient cancellation token.
        /// </summary>
        FSharpAsync<Unit> ICodeGraphService.StartAsync(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress)
        {
            if (this.initStage < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            return this.PostAndAsyncReply<Unit>(new ProceduralGraphServerMessageEquality.StartMessageFactory(detail, progress), AgentCancellation.AmbientPostToken);
        }
        /// <summary>
        /// Unlike StartAsync, this passes no cancellation token (an empty option) for the stop
        /// request.
        /// </summary>
        FSharpAsync<Unit> ICodeGraphService.StopAsync(IProgress<ProgressInfo> progress)
        {
            if (this.initStage < 1)
            {
                LanguagePrimitives.IntrinsicFunctions.FailInit();
            }
            FSharpOption<CancellationToken> noToken = null;
            return this.PostAndAsyncReply<Unit>(new ProceduralGraphServerMessageEquality.StopMessageFactory(progress), noToken);
        }
    }
}
