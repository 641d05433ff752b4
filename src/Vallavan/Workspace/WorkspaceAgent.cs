/*
 * Defines the options bundle for a workspace agent and the agent itself, a channel-based agent
 * whose interface members hand out its internal state. WorkspaceAgentOptions stores the eight
 * collaborators passed to its constructor and returns them through read-only properties.
 * WorkspaceAgent.New wraps construction and returns the agent typed as IWorkspaceAgent. Every
 * explicit interface member and the internal StartAsync first check initializationStage and call
 * FSharp.Core's IntrinsicFunctions.FailInit when it is below 1, so nothing may be used before that
 * stage is reached. Start, message, error, shutdown and process handling are delegated to
 * WorkspaceAgentSteps bodies wrapped in delayed F# asyncs, while disposal runs a value-task state
 * machine.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Syntax;
using ModuleResolution;

using FilePath = Vallavan.FileSystem.FilePath;

namespace Vallavan.Workspace
{
    /// <summary>
    /// Options used to create a workspace agent.
    /// </summary>
    [Serializable]
    [Resource(ResourceOptions.Workspace)]
    public sealed class WorkspaceAgentOptions
    {
        /// <summary>
        /// The backing fields are internal so code in the same assembly can read them directly, as
        /// WorkspaceAgent does with logSink, discoveryAgent and packageCacheAgent.
        /// </summary>
        internal Vallavan.FileSystem.IFileProvider fileProviderSource;
        /// <summary>
        /// An F# function taking one tuple of source file info, the active preprocessor symbol set
        /// and the compiler directive list, and returning the parsed compilation unit.
        /// </summary>
        internal FSharpFunc<Tuple<SourceFileInfo, FSharpSet<PreprocessorSymbol>, FSharpList<CompilerDirective>>, CompilationUnitFile> parserFunction;
        internal IPackageCacheAgent packageCacheAgent;
        internal IWorkspaceDiscoveryAgent discoveryAgent;
        internal bool keepInMemory;
        internal Synchronicity loadingMode;
        internal ILogger logSink;
        /// <summary>
        /// Maps each PrismEvent operation to an F# async; an F# async is cold, so nothing runs
        /// until the returned computation is started.
        /// </summary>
        internal FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> reactorHandler;

        /// <summary>
        /// Gets the file provider for accessing source files.
        /// </summary>
        public Vallavan.FileSystem.IFileProvider FileProvider => fileProviderSource;

        /// <summary>
        /// Gets the compilation unit parser function.
        /// </summary>
        public FSharpFunc<Tuple<SourceFileInfo, FSharpSet<PreprocessorSymbol>, FSharpList<CompilerDirective>>, CompilationUnitFile> CompilationUnitParser => parserFunction;

        /// <summary>
        /// Gets the package cache agent.
        /// </summary>
        public IPackageCacheAgent PackageCache => packageCacheAgent;

        /// <summary>
        /// Gets the workspace discovery agent.
        /// </summary>
        public IWorkspaceDiscoveryAgent Discovery => discoveryAgent;

        /// <summary>
        /// Gets whether to keep compiled objects in memory.
        /// </summary>
        public bool KeepObjectsInMemory => keepInMemory;

        /// <summary>
        /// Gets the loading synchronicity setting.
        /// </summary>
        public Synchronicity Loading => loadingMode;

        /// <summary>
        /// Gets the logger instance.
        /// </summary>
        public ILogger Logger => logSink;

        /// <summary>
        /// Gets the reactor function for handling operations.
        /// </summary>
        public FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> Reactor => reactorHandler;

        /// <summary>
        /// Tells the trimmer to keep this type's public and non-public fields and properties, which
        /// the reflection-based "%+A" printing in ToString can read.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceAgentOptions))]
        public WorkspaceAgentOptions(Vallavan.FileSystem.IFileProvider fileProvider, FSharpFunc<Tuple<SourceFileInfo, FSharpSet<PreprocessorSymbol>, FSharpList<CompilerDirective>>, CompilationUnitFile> compilationUnitParser, IPackageCacheAgent packageCache, IWorkspaceDiscoveryAgent discovery, bool keepObjectsInMemory, Synchronicity loading, ILogger logger, FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> reactor)
        {
            // Arguments are stored exactly as given, with no checks or copies.
            fileProviderSource = fileProvider;
            parserFunction = compilationUnitParser;
            packageCacheAgent = packageCache;
            discoveryAgent = discovery;
            keepInMemory = keepObjectsInMemory;
            loadingMode = loading;
            logSink = logger;
            reactorHandler = reactor;
        }

        /// <summary>
        /// Uses F# structured "%+A" formatting, so the text reflects the object's members rather
        /// than a hand-written layout.
        /// </summary>
        public override string ToString() => PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspaceAgentOptions, string>, Unit, string, string, WorkspaceAgentOptions>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Agent responsible for managing a workspace of source files, modules, and compilation units.
    /// </summary>
    [Serializable]
    [Resource(ResourceOptions.Workspace)]
    public sealed partial class WorkspaceAgent : ChannelAgent<WorkspaceAgentMessage>, IWorkspaceAgent, IProcessAgent<Unit>, IIndexedWorkspaceFileScope, IWorkspaceFileScope, IAgentProtocol<WorkspaceAgentMessage>
    {
        /// <summary>
        /// The only construction path shown here; callers get the agent through IWorkspaceAgent
        /// rather than the concrete class.
        /// </summary>
        public static IWorkspaceAgent New(WorkspaceAgentOptions options)
        {
            return new WorkspaceAgent(options);
        }

        static WorkspaceAgent()
        {
            // Sets the counter on WorkspaceAgentSteps, not this class's own StaticInitState field,
            // when the type is first used.
            WorkspaceAgentSteps.StaticInitState = 0;
        }

        /// <summary>
        /// Static, so a single trace is shared by all agent instances.
        /// </summary>
        internal static Trace<WorkspaceAgent> trace;

        internal string agentDescriptor;
        internal WorkspaceAgentOptions workspaceOptions;
        /// <summary>
        /// A composite provider; IWorkspaceFileScope.FileProvider returns this rather than the
        /// options' single fileProviderSource.
        /// </summary>
        internal Vallavan.FileSystem.CompositeFileProvider fileProvider;
        internal CompilationUnitParserAgent parser;

        internal EventAgent<WorkspaceFile> fileUpdated;

        internal EventAgent<IWorkspaceModuleAgent> newModule;

        /// <summary>
        /// Its Task is exposed as the non-generic ScanningCompletion.
        /// </summary>
        internal SafeTaskCompletionSource<Unit> scanningCompletion;

        /// <summary>
        /// Its Task backs IProcessAgent.Completion.
        /// </summary>
        internal TaskCompletionSource<Unit> completion;

        /// <summary>
        /// Exposed as ObjectReferenceEqualityComparer so callers can compare
        /// QualifiedObjectReference keys the same way the agent does.
        /// </summary>
        internal IEqualityComparer<QualifiedObjectReference> qualifiedObjectRefEqComparer;

        internal WorkspaceAgentState state;

        internal FSharpList<IWorkspaceModuleAgent> modules;

        internal FSharpList<WorkspaceFile> files;

        /// <summary>
        /// The immutable maps are replaced rather than mutated, so a map a caller obtained from a
        /// getter stays a fixed snapshot.
        /// </summary>
        internal ImmutableDictionary<Guid, IWorkspaceModuleAgent> moduleMap;

        internal ImmutableDictionary<Guid, ModuleFile> moduleDefinitionMap;

        internal ImmutableDictionary<FilePath, WorkspaceFile> fileMap;

        internal ImmutableDictionary<QualifiedObjectReference, CompilationUnitFile> objectCompilationUnitMap;

        internal int fileTalliesCompleted;

        internal uint fileTallyAggregate;

        /// <summary>
        /// Its Task backs IWorkspaceFileScope.FileTally.
        /// </summary>
        internal SafeTaskCompletionSource<uint> fileTally;

        internal ProgressIndex progress;

        /// <summary>
        /// IProcessAgent.Progress returns this field, not progress.
        /// </summary>
        internal ProgressIndex aggregateProgress;

        internal Dictionary<FilePath, IWorkspaceModuleAgent> moduleAgents;

        internal FSharpAsync<Unit> completeDependentModules;

        /// <summary>
        /// StaticInitState is static and shared by all instances, while initializationStage belongs to
        /// each instance; only initializationStage is checked by the guards below.
        /// </summary>
        internal static int StaticInitState;
        internal int initializationStage;

        /// <summary>
        /// The initialization check runs when the async is created; the body itself runs only when
        /// the returned async is started.
        /// </summary>
        internal FSharpAsync<Unit> StartAsync(Reply<Unit> reply)
        {
            if (initializationStage < 1)
                IntrinsicFunctions.FailInit();
            // Delay wraps a step object holding this agent and the reply channel, so the reply is
            // handled inside the deferred body.
            return DefaultAsyncBuilder.Delay(new WorkspaceAgentSteps.StartAsyncBody(this, reply));
        }

        FSharpAsync<Unit> IAgentProtocol<WorkspaceAgentMessage>.OnMessageAsync(WorkspaceAgentMessage msg)
        {
            if (initializationStage < 1)
                IntrinsicFunctions.FailInit();
            // Each message gets a fresh body object capturing the agent and that message.
            return DefaultAsyncBuilder.Delay(new WorkspaceAgentSteps.MessageHandlerBody(this, msg));
        }

        FSharpAsync<ErrorDirective> IAgentProtocol<WorkspaceAgentMessage>.OnErrorAsync(WorkspaceAgentMessage msg, Exception ex)
        {
            if (initializationStage < 1)
                IntrinsicFunctions.FailInit();
            // Neither msg nor ex is passed on: a shared singleton body produces the directive, so
            // it is the same whatever message or exception failed.
            return DefaultAsyncBuilder.Delay(WorkspaceAgentSteps.ErrorHandlerBody.Instance);
        }

        FSharpAsync<Unit> IAgentProtocol<WorkspaceAgentMessage>.OnShutdownAsync()
        {
            if (initializationStage < 1)
                IntrinsicFunctions.FailInit();
            // Shutdown also uses a shared singleton body that captures no per-agent argument.
            return DefaultAsyncBuilder.Delay(WorkspaceAgentSteps.ShutdownHandlerBody.Instance);
        }

        ValueTask IAgentProtocol<WorkspaceAgentMessage>.OnDisposeAsync()
        {
            if (initializationStage < 1)
                IntrinsicFunctions.FailInit();
            // The struct state machine starts zeroed, gets the agent and a fresh builder, and the
            // builder must exist before Start because Start drives the machine through it.
            var sp = default(WorkspaceAgentSteps.DisposeStateMachine);
            sp.@this = this;
            sp.Data.MethodBuilder = AsyncValueTaskMethodBuilder.Create();
            // Start runs the machine synchronously up to its first incomplete await; the rest
            // continues asynchronously.
            sp.Data.MethodBuilder.Start(ref sp);
            // The returned ValueTask completes when the state machine finishes.
            return sp.Data.MethodBuilder.Task;
        }

        /// <summary>
        /// Returns the composite provider built for the agent, not the provider stored in the
        /// options.
        /// </summary>
        Vallavan.FileSystem.IFileProvider IWorkspaceFileScope.FileProvider
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return fileProvider;
            }
        }

        /// <summary>
        /// Unlike the other scope members this is not backed by a field; the workspace scope always
        /// reports FilePath.Empty.
        /// </summary>
        Vallavan.FileSystem.FilePath IWorkspaceFileScope.Path
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return Vallavan.FileSystem.FilePath.Empty;
            }
        }

        /// <summary>
        /// An immutable F# list, so callers cannot alter the agent's file list through it.
        /// </summary>
        FSharpList<WorkspaceFile> IWorkspaceFileScope.Files
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return files;
            }
        }

        IEventAgent<WorkspaceFile> IWorkspaceFileScope.FileUpdated
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return fileUpdated;
            }
        }

        /// <summary>
        /// Callers await this task to obtain the tally as a uint once it is set.
        /// </summary>
        Task<uint> IWorkspaceFileScope.FileTally
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return fileTally.Task;
            }
        }

        IEqualityComparer<QualifiedObjectReference> IIndexedWorkspaceFileScope.ObjectReferenceEqualityComparer
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return qualifiedObjectRefEqComparer;
            }
        }

        /// <summary>
        /// The immutable dictionary is returned through the interface type; it cannot be modified
        /// through this reference.
        /// </summary>
        System.Collections.Immutable.IImmutableDictionary<FilePath, WorkspaceFile> IIndexedWorkspaceFileScope.WorkspaceFileMap
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return fileMap;
            }
        }

        System.Collections.Immutable.IImmutableDictionary<Guid, ModuleFile> IIndexedWorkspaceFileScope.ModuleDefinitionMap
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return moduleDefinitionMap;
            }
        }

        /// <summary>
        /// Keys are matched using the dictionary's own comparer, which may differ from the one
        /// exposed as ObjectReferenceEqualityComparer.
        /// </summary>
        System.Collections.Immutable.IImmutableDictionary<QualifiedObjectReference, CompilationUnitFile> IIndexedWorkspaceFileScope.ObjectCompilationUnitMap
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return objectCompilationUnitMap;
            }
        }

        string IProcessAgent<Unit>.Descriptor
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return agentDescriptor;
            }
        }

        /// <summary>
        /// Backed by a plain TaskCompletionSource, unlike the Safe variants used for scanning and
        /// file tally.
        /// </summary>
        Task<Unit> IProcessAgent<Unit>.Completion
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return completion.Task;
            }
        }

        /// <summary>
        /// Reports aggregateProgress; the separate progress field is not exposed here.
        /// </summary>
        Vallavan.Basis.ProgressIndex IProcessAgent<Unit>.Progress
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return aggregateProgress;
            }
        }

        /// <summary>
        /// This parameterless start uses StartProcessBody, a different body from the internal
        /// StartAsync that takes a reply.
        /// </summary>
        FSharpAsync<Unit> IProcessAgent<Unit>.StartAsync()
        {
            if (initializationStage < 1)
                IntrinsicFunctions.FailInit();
            return DefaultAsyncBuilder.Delay(new WorkspaceAgentSteps.StartProcessBody(this));
        }

        /// <summary>
        /// Completion work is deferred to CompleteProcessBody and starts only when the returned
        /// async runs.
        /// </summary>
        FSharpAsync<Unit> IProcessAgent<Unit>.CompleteAsync()
        {
            if (initializationStage < 1)
                IntrinsicFunctions.FailInit();
            return DefaultAsyncBuilder.Delay(new WorkspaceAgentSteps.CompleteProcessBody(this));
        }

        /// <summary>
        /// Read straight from the options, so the logger is whatever was supplied at construction.
        /// </summary>
        ILogger IWorkspaceAgent.Logger
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return workspaceOptions.logSink;
            }
        }

        IWorkspaceDiscoveryAgent IWorkspaceAgent.Discovery
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return workspaceOptions.discoveryAgent;
            }
        }

        IPackageCacheAgent IWorkspaceAgent.PackageCache
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return workspaceOptions.packageCacheAgent;
            }
        }

        /// <summary>
        /// The internal parser agent is exposed only through its interface.
        /// </summary>
        ICompilationUnitParserAgent IWorkspaceAgent.Parser
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return parser;
            }
        }

        /// <summary>
        /// Exposed as a non-generic Task, so callers can await scanning but receive no result
        /// value.
        /// </summary>
        Task IWorkspaceAgent.ScanningCompletion
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return scanningCompletion.Task;
            }
        }

        /// <summary>
        /// An immutable F# list; each read returns whatever list the field holds at that moment.
        /// </summary>
        FSharpList<IWorkspaceModuleAgent> IWorkspaceAgent.Modules
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return modules;
            }
        }

        System.Collections.Immutable.IImmutableDictionary<Guid, IWorkspaceModuleAgent> IWorkspaceAgent.ModuleMap
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return moduleMap;
            }
        }

        /// <summary>
        /// Subscribers receive module agents as new modules are announced through this event agent.
        /// </summary>
        IEventAgent<IWorkspaceModuleAgent> IWorkspaceAgent.OnNewModule
        {
            get
            {
                if (initializationStage < 1)
                    IntrinsicFunctions.FailInit();
                return newModule;
            }
        }
    }
}
