/*
 * Sets a workspace agent's starting state and disposes its child agents. The constructor leaves
 * every list and map empty, creates the parser agent and two event agents, and starts progress at
 * zero with no known total. Disposal runs concurrently over every module agent that implements
 * IAsyncDisposable, plus the parser, and faults if any of them fails.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ModuleResolution;
using Vallavan.Basis;

using FilePath = Vallavan.FileSystem.FilePath;

namespace Vallavan.Workspace
{
    public sealed partial class WorkspaceAgent
    {
        /// <summary>
        /// Private by C# default, so instances are created only from inside WorkspaceAgent.
        /// </summary>
        WorkspaceAgent(WorkspaceAgentOptions options)
        {
            workspaceOptions = options;
            agentDescriptor = "WorkspaceAgent";
            fileProvider = new Vallavan.FileSystem.CompositeFileProvider();
            parser = new CompilationUnitParserAgent(options.parserFunction, options.logSink);
            fileUpdated = new EventAgent<WorkspaceFile>();
            newModule = new EventAgent<IWorkspaceModuleAgent>();
            scanningCompletion = new SafeTaskCompletionSource<Unit>();
            // Continuations awaiting this completion run asynchronously rather than inline on the
            // thread that completes it.
            completion = new TaskCompletionSource<Unit>(TaskCreationOptions.RunContinuationsAsynchronously);
            qualifiedObjectRefEqComparer = EqualityComparer<QualifiedObjectReference>.Default;
            state = WorkspaceAgentState.Initial;
            modules = FSharpList<IWorkspaceModuleAgent>.Empty;
            files = FSharpList<WorkspaceFile>.Empty;
            moduleMap = ImmutableDictionary<Guid, IWorkspaceModuleAgent>.Empty;
            moduleDefinitionMap = ImmutableDictionary<Guid, ModuleFile>.Empty;
            fileMap = ImmutableDictionary<FilePath, WorkspaceFile>.Empty;
            // Uses the default comparer stored just above, so keys match by
            // QualifiedObjectReference's own equality.
            objectCompilationUnitMap = ImmutableDictionary.Create<QualifiedObjectReference, CompilationUnitFile>(qualifiedObjectRefEqComparer);
            fileTally = new SafeTaskCompletionSource<uint>();
            // Zero done and a ValueNone total, because no total is known yet.
            progress = new ProgressIndex(0, FSharpValueOption<uint>.ValueNone);
            aggregateProgress = progress;
            moduleAgents = new Dictionary<FilePath, IWorkspaceModuleAgent>();
            // Built once but run lazily: Delay calls CompleteDependentModulesScope.Invoke each
            // time this async is started.
            completeDependentModules = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new WorkspaceAgentSteps.CompleteDependentModulesScope(this));
            initializationStage = 1;
        }
    }
}

namespace ModuleResolution
{
    internal static partial class WorkspaceAgentSteps
    {
        /// <summary>Disposes the module agents and then the parser agent.</summary>
        internal struct DisposeStateMachine : IAsyncStateMachine
        {
            public global::Vallavan.Workspace.WorkspaceAgent @this;
            public IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder> Data;
            /// <summary>
            /// Zero until the first await suspends, then 1, which tells the resumed MoveNext to
            /// skip straight to GetResult.
            /// </summary>
            int step;
            ConfiguredTaskAwaitable.ConfiguredTaskAwaiter awaiter;

            public void MoveNext()
            {
                try
                {
                    if (step == 0)
                    {
                        // Module agents without IAsyncDisposable are skipped, the parser is always
                        // included, and all disposals start before any is awaited. A DisposeAsync
                        // that throws at once lands in the catch below.
                        Task modules = Task.WhenAll(this.@this.moduleAgents.Values.OfType<IAsyncDisposable>().Append(this.@this.parser).Select(agent => agent.DisposeAsync().AsTask()));
                        awaiter = modules.ConfigureAwait(false).GetAwaiter();
                        // If disposal is still running, step 1 records where to resume, and the
                        // builder calls MoveNext again when it finishes.
                        if (!awaiter.IsCompleted)
                        {
                            step = 1;
                            Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                    }
                    // For a faulted WhenAll this throws only the first inner exception.
                    awaiter.GetResult();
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
}
