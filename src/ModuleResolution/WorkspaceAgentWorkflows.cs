/*
 * Drives one source module agent through its life as chains of F# async steps: a start request
 * checks the module file, scans the scope for compilation unit files and sends each one to the
 * parser; parse results are collected as they come back, translation metadata loads in the
 * background, and a stop request winds the agent down. Each class is a function object that
 * captures the agent, and sometimes a reply channel, a trace activity or an earlier computation.
 * Bind, TryWith, Delay, For and Using join these objects into larger workflows.
 * HandleMessageWorkflow is where messages enter: it checks the agent state and routes Start,
 * CompilationUnitParseResult and Complete messages to their workflows, each inside a trace
 * activity. StartAsyncWorkflow and CompleteAsyncWorkflow are the outer entry points: they raise
 * reactor events and post Start or Complete messages. All steps read and write the agent's state,
 * files, progress, translations, translationsTask, fileTally and completion fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Serilog;
using Serilog.Events;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace ModuleResolution;

internal static partial class WorkspaceAgentWorkflows
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int StaticInitState;

    /// <summary>
    /// Sets up the shared trace for all agent instances and then marks static initialisation done
    /// by setting StaticInitState to 3, the value every later guard checks for.
    /// </summary>
    static WorkspaceAgentWorkflows()
    {
        // The trace is held in a static field of the agent type, so every agent instance uses it.
        // Each message handler below opens its Debug, Verbose or Info activity through this trace.
        Vallavan.Workspace.WorkspaceSourceModuleAgent.trace = new Trace<Vallavan.Workspace.WorkspaceSourceModuleAgent>(PrismActivitySources.activitySource);
        Vallavan.Workspace.WorkspaceSourceModuleAgent.StaticInitState = 3;
    }

    [Serializable]
    internal sealed partial class MetadataLoadedHandler : FSharpFunc<FSharpList<TranslationFileMetadata>, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        /// <summary>
        /// This stopwatch was started in LoadTranslationsWorkflow just before the scan began. This
        /// handler only stops it and reads it.
        /// </summary>
        public Stopwatch clock;

        /// <summary>
        /// Runs once the whole translation metadata scan has finished. It copies the collected F#
        /// list into an immutable array on the agent, so later readers see a fixed snapshot. The
        /// debug line is written only when at least one translation file was found, so a module
        /// with no translations logs nothing here.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(
            FSharpList<TranslationFileMetadata> translationsList)
        {
            this.@this.translations = System.Collections.Immutable.ImmutableArray.CreateRange<TranslationFileMetadata>(translationsList);
            // The stopwatch is stopped before Elapsed is read, so the logged time covers the scan
            // and the array copy and nothing after them.
            clock.Stop();
            if (this.@this.translations.Length > 0)
                this.@this.Options.Logger.Debug<string, int, TimeSpan>("{agent:l} loaded metadata from {N} translation files in {Elapsed}", this.@this.agentDescriptor, this.@this.translations.Length, clock.Elapsed);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class LoadMetadataActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Stopwatch clock;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpList<TranslationFileMetadata>> computation;

        /// <summary>
        /// Nothing runs when this object is built. The metadata list is produced only when the
        /// async is started, and then it flows into MetadataLoadedHandler together with the same
        /// agent and stopwatch.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, new MetadataLoadedHandler(this.@this, clock));
    }

    [Serializable]
    internal sealed partial class LoadTranslationsWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        /// <summary>
        /// The agent whose translations field receives the loaded metadata.
        /// </summary>
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        /// <summary>
        /// Delay calls this when translationsTask is started, so the stopwatch measures from the
        /// real start of the scan and not from when the workflow was built.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            var stopwatch = Stopwatch.StartNew();
            // Loads only metadata, with the accepted-language filter set to All in both places,
            // and passes the agent's logger. toListAsync drains the whole async sequence into one
            // list before anything is stored. CheckThis throws if the self reference still holds
            // null, so this must not run before the agent is fully built.
            FSharpAsync<FSharpList<TranslationFileMetadata>> computation = FSharp.Control.AsyncSeq.toListAsync<TranslationFileMetadata>(WorkspaceTranslationScanner.loadTranslationFilesFromModuleAgentAsync(LanguagePrimitives.IntrinsicFunctions.CheckThis<Vallavan.Workspace.WorkspaceSourceModuleAgent>(this.@this.self.contents), WorkspaceTranslationScanner.LoadKind.Metadata, Vallavan.Syntax.Xliff.AcceptedLanguages.All, Vallavan.Syntax.Xliff.AcceptedLanguages.All, null, this.@this.Options.Logger));
            // The stopwatch and the pending list computation are handed on, so the handler can
            // stop the clock after the list has arrived.
            return AsyncPrimitives.MakeAsync<Unit>(new LoadMetadataActivation(this.@this, stopwatch, computation));
        }
    }

    [Serializable]
    internal sealed partial class ReportEmptySearchWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        /// <summary>
        /// The scope path that was searched. It is used only in the log message.
        /// </summary>
        public FilePath searchPath;
        /// <summary>
        /// None when the file provider could not resolve the scope to a physical directory.
        /// </summary>
        public FSharpOption<FileName> physicalSearchPath;

        /// <summary>
        /// Used when the scan found zero compilation unit files. No parse result will ever arrive
        /// to finish the agent, so this step moves the state from Started to Completed in one go,
        /// logs the empty search, logs the file provider summary at Verbose level, and resolves the
        /// completion itself.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg3)
        {
            this.@this.state = WorkspaceSourceModuleAgentState.Started;
            this.@this.Options.Logger.Information<string>("{agent:l} started.", this.@this.agentDescriptor);
            // If no physical directory was resolved, the placeholder text "<not-applicable>" is
            // logged in place of a path.
            this.@this.Options.Logger.Information<string, FilePath, string>("{agent:l} zero compilation unit files at {path} which corresponds to the physical path {physPath}.", this.@this.agentDescriptor, searchPath, physicalSearchPath == null ? "<not-applicable>" : physicalSearchPath.Value.Name);
            Vallavan.FileSystem.IFileProviderExtensions.LogSummary(this.@this.Options.FileProvider, @this.Options.Logger, LogEventLevel.Verbose, FSharpOption<string>.Some(this.@this.agentDescriptor));
            this.@this.state = WorkspaceSourceModuleAgentState.Completed;
            // For a non-empty scan, ParseResultWorkflow resolves completion once progress is done.
            // Here it has to be done directly, or waiters on completion would never be released.
            this.@this.completion.SetResult(null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class ReportEmptySearchActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public FilePath searchPath;
        public FSharpOption<FileName> physicalSearchPath;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // The computation is the await on translationsTask. Binding it first means an empty
            // module reports completion only after its translation metadata has loaded.
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, new ReportEmptySearchWorkflow(this.@this, searchPath, physicalSearchPath));
        }
    }

    /// <summary>
    /// Given to the parser with each parse request. Each parsed file goes back to the agent through
    /// IWorkspaceModuleAgent.CompilationUnitParseResult; nothing is handled here.
    /// </summary>
    [Serializable]
    internal sealed class ParseResultCallback : FSharpFunc<CompilationUnitFile, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkspaceModuleAgent objectArg;

        [DebuggerNonUserCode]
        internal ParseResultCallback(IWorkspaceModuleAgent objectArg) => this.objectArg = objectArg;

        public override Unit Invoke(CompilationUnitFile arg00)
        {
            this.objectArg.CompilationUnitParseResult(arg00);
            // Returns null because F# unit is represented by null.
            return null;
        }
    }

    [Serializable]
    internal sealed partial class ParseCompilationUnitWorkflow : FSharpFunc<FilePath, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        /// <summary>
        /// Called by For once for each discovered path, in list order. It builds a request from the
        /// agent's file provider, the path, the agent's module id and the resolved module's
        /// preprocessor symbols, plus a callback. This step returns Zero right after Parse is
        /// called and does not wait for any result.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(FilePath compilationUnitPath)
        {
            IFileProvider fileProvider = this.@this.Options.FileProvider;
            FilePath compilationUnitPath1 = compilationUnitPath;
            Guid moduleId = this.@this.moduleId;
            FSharpSet<PreprocessorSymbol> preprocessorSymbols = this.@this.resolution.Module.PreprocessorSymbols;
            // CheckThis throws if the self reference still holds null; the callback needs the
            // finished agent object.
            CompilationUnitParseRequest compilationUnitParseRequest = new CompilationUnitParseRequest(fileProvider, compilationUnitPath1, moduleId, preprocessorSymbols, new ParseResultCallback(LanguagePrimitives.IntrinsicFunctions.CheckThis<Vallavan.Workspace.WorkspaceSourceModuleAgent>(this.@this.self.contents)));
            this.@this.Options.CompilationUnitParser.Parse(compilationUnitParseRequest);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class LogStartedWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        /// <summary>
        /// Runs after every parse request has been issued. Until then the agent keeps whatever
        /// state it had before this step, even while parse requests are going out.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            this.@this.state = WorkspaceSourceModuleAgentState.Started;
            this.@this.Options.Logger.Information<string>("{agent:l} started.", this.@this.agentDescriptor);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// A continuation that ignores its unit input and returns the stored computation. Bound after
    /// another computation, it makes the two run one after the other.
    /// </summary>
    [Serializable]
    internal sealed class ConstantContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal ConstantContinuation(FSharpAsync<Unit> computation2) => this.computation2 = computation2;

        /// <summary>
        /// The same computation2 instance is returned on every call. It is not rebuilt.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar0) => this.computation2;
    }

    [Serializable]
    internal sealed class SequenceActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal SequenceActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        /// <summary>
        /// Runs computation1 to the end, then passes control to part2. In this file part2 is a
        /// ConstantContinuation that leads to LogStartedWorkflow.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
    }

    [Serializable]
    internal sealed partial class ScanCompilationUnitsWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        /// <summary>
        /// The module definition path from ValidateModuleWorkflow. It is used only to stamp the
        /// module file, not for the search.
        /// </summary>
        public FilePath path;

        /// <summary>
        /// Records the module file as the agent's first file, then searches the scope for
        /// compilation units. It starts the translation load as a separate task before choosing
        /// between two paths: an empty search goes to the report path, otherwise each found file is
        /// sent to the parser.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The module file entry has the file stamp of the definition path and an Ok result
            // holding the resolved module. It counts toward progress like any parsed file.
            WorkspaceFile moduleFile = WorkspaceFile.NewModuleFile(new ModuleFile(Vallavan.Workspace.IFileProviderExtensions.GetFileStamp(this.@this.Options.FileProvider, this.path), FSharpResult<Module, Exception>.NewOk(this.@this.resolution.Module)));
            // Cons puts the new entry at the front, so the files list runs from newest to oldest.
            this.@this.files = FSharpList<WorkspaceFile>.Cons(moduleFile, this.@this.files);
            this.@this.progress = this.@this.progress.Increment;
            // Subscribers see the module file before any compilation unit file.
            this.@this.fileUpdated.Trigger(moduleFile, null);
            // The search root is the ScopePath option, which can differ from the directory of the
            // definition file.
            FilePath path = this.@this.Options.ScopePath;
            // The resolved directory is used only in the empty-search log message.
            FSharpOption<FileName> directory = Vallavan.FileSystem.IFileProviderExtensions.TryResolve(this.@this.Options.FileProvider, FileName.NewDirectory(path));
            this.@this.Options.Logger.Debug<string, string, FilePathPattern>("{agent:l} searching {searchPath} recursively using {searchPattern}.", this.@this.agentDescriptor, path.Name, WorkspaceFilePatterns.CompilationUnitFilePathPattern);
            // PathRecursionDepth.Bottom makes the search reach all levels below the scope. The
            // results are turned into a list, so the count is fixed before any parsing starts.
            FSharpList<FilePath> list = SeqModule.ToList<FilePath>(Vallavan.Workspace.IFileProviderExtensions.GetFilesWithPattern(this.@this.Options.FileProvider, path, PathRecursionDepth.Bottom, WorkspaceFilePatterns.CompilationUnitFilePathPattern));
            // The extra one is the module file recorded above. Example: 4 compilation units give a
            // total of 5. Progress already stands at 1 from the module file, so the 4 parse
            // results bring it to 5.
            uint total = (uint) (list.Length + 1);
            this.@this.progress = this.@this.progress.WithTotal(total);
            // The total goes to fileTally before any parse request is made, so waiters on the
            // tally learn the count up front.
            this.@this.fileTally.SetResult(total);
            Vallavan.Workspace.WorkspaceSourceModuleAgent @this = this.@this;
            FSharpAsync<Unit> fsharpAsync1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LoadTranslationsWorkflow(this.@this));
            // StartAsTask is given no task options and no cancellation token. The translation scan
            // starts at once and runs alongside the parse requests below; translationsTask keeps
            // it so it can be awaited later.
            @this.translationsTask = FSharpAsync.StartAsTask<Unit>(fsharpAsync1, null, null);
            // No compilation units were found. The translation task is awaited and then the empty
            // search is reported, which also finishes the agent.
            if (list.Length == 0)
            {
                FSharpAsync<Unit> fsharpAsync2 = FSharpAsync.AwaitTask(this.@this.translationsTask);
                return AsyncPrimitives.MakeAsync<Unit>(new ReportEmptySearchActivation(this.@this, path, directory, fsharpAsync2));
            }
            IEnumerable<FilePath> source = list;
            // For sends the parse requests one at a time, in the order the search returned the
            // files.
            FSharpAsync<Unit> fsharpAsync3 = ExtraTopLevelOperators.DefaultAsyncBuilder.For<FilePath>(source, new ParseCompilationUnitWorkflow(this.@this));
            FSharpAsync<Unit> fsharpAsync4 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LogStartedWorkflow(this.@this));
            FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ConstantContinuation(fsharpAsync4);
            // After the last parse request, LogStartedWorkflow marks the agent Started. Completion
            // comes later, from ParseResultWorkflow.
            return AsyncPrimitives.MakeAsync<Unit>(new SequenceActivation(fsharpAsync3, part2));
        }
    }

    /// <summary>
    /// Same role as ConstantContinuation: it ignores its unit input and returns the stored
    /// follow-up computation.
    /// </summary>
    [Serializable]
    internal sealed class ContinueWithComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal ContinueWithComputation(FSharpAsync<Unit> computation2) => this.computation2 = computation2;

        public override FSharpAsync<Unit> Invoke(Unit unitVar0) => this.computation2;
    }

    [Serializable]
    internal sealed class SequenceBindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal SequenceBindActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        /// <summary>
        /// Runs the module-file check first and then the delayed scan.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
    }

    [Serializable]
    internal sealed partial class ValidateModuleWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        /// <summary>
        /// The reply channel of the Start message. It is answered right away in Invoke.
        /// </summary>
        public Reply<Unit> reply;

        /// <summary>
        /// Answers the Start caller with Ok before any file work is done. After this point,
        /// failures reach the caller only through the agent state, fileTally and completion. It
        /// then checks that the module definition file exists and continues into the scan.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            reply.Ok(null);
            // Reads Resolution.Value. This assumes the status already holds a resolution; if it
            // holds none, the exception is caught by the TryWith in StartTryWithActivation.
            FilePath filePath = this.@this.Options.Status.Resolution.Value.DefinitionPath;
            FSharpAsync<Unit> fsharpAsync1;
            // A missing definition file is only logged as an error. Both branches give Zero, so
            // the scan continues either way.
            if (!this.@this.Options.FileProvider.Exists(FileName.NewFile(filePath)))
            {
                this.@this.Options.Logger.Error<string>("Unexpected missing module; expected to find {path}", filePath.Name);
                fsharpAsync1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            else
                fsharpAsync1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            FSharpAsync<Unit> computation1 = fsharpAsync1;
            // Delay keeps the scan from running until the check step has finished.
            FSharpAsync<Unit> fsharpAsync2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ScanCompilationUnitsWorkflow(this.@this, filePath));
            FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new ContinueWithComputation(fsharpAsync2);
            return AsyncPrimitives.MakeAsync<Unit>(new SequenceBindActivation(computation1, part2));
        }
    }

    [Serializable]
    internal sealed partial class StartErrorHandler : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Exception ex;

        /// <summary>
        /// The last step of a failed start. It records the exception as the Error state, logs it,
        /// and passes it to both fileTally and completion, so anyone awaiting either one sees the
        /// failure rather than waiting forever.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg7)
        {
            this.@this.state = WorkspaceSourceModuleAgentState.NewError(this.ex);
            Vallavan.Basis.ILoggerExtensions.LogException(this.@this.Options.Logger, this.ex, "{agent:l} start error.", new object[1]
            {
                @this.agentDescriptor
            });
            // The Try form is used because a failure after the scan set the tally would find the
            // tally already resolved.
            bool flag = this.@this.fileTally.TrySetException(this.ex);
            this.@this.completion.SetException(this.ex);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class StartErrorActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Exception ex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        /// <summary>
        /// Flushes the fileUpdated events that are still pending before the error is recorded, so
        /// subscribers get every file that was announced before the failure.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new StartErrorHandler(this.@this, this.ex));
    }

    [Serializable]
    internal sealed partial class StartFailureRecovery : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Activity handleStartSpan;

        /// <summary>
        /// The catch handler for the whole start pipeline. It records the exception on the start
        /// span and returns Some, which handles the exception instead of rethrowing it. The
        /// recovery it returns flushes the fileUpdated events and then runs StartErrorHandler.
        /// </summary>
        public override FSharpOption<FSharpAsync<Unit>> Invoke(
            Exception ex)
        {
            Vallavan.Basis.OTelExtensions.RecordException(this.handleStartSpan, ex);
            var fileUpdated = this.@this.fileUpdated;
            FSharpAsync<Unit> flushAsync = fileUpdated.FlushAsync;
            return FSharpOption<FSharpAsync<Unit>>.Some(AsyncPrimitives.MakeAsync<Unit>(new StartErrorActivation(this.@this, ex, flushAsync)));
        }
    }

    [Serializable]
    internal sealed partial class StartTryWithActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Activity handleStartSpan;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            // The protected part covers the module-file check, the scan and the parse requests,
            // but not the later parse results, which arrive as their own messages.
            return AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new StartFailureRecovery(this.@this, this.handleStartSpan));
        }
    }

    [Serializable]
    internal sealed partial class StartMessageWorkflow : FSharpFunc<Activity, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Reply<Unit> reply;

        /// <summary>
        /// Delay builds ValidateModuleWorkflow only when the async runs, which puts any exception
        /// it throws inside the TryWith handler.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Activity handleStartSpan)
        {
            var a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ValidateModuleWorkflow(this.@this, this.reply));
            return AsyncPrimitives.MakeAsync<Unit>(new StartTryWithActivation(this.@this, handleStartSpan, a));
        }
    }

    [Serializable]
    internal sealed partial class StoppedLogWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Reply<Unit> reply;

        /// <summary>
        /// Marks the agent Completed, logs the stop and answers the Complete caller. It does not
        /// touch the completion field, which is set only by the start and parse-result paths.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            this.@this.state = WorkspaceSourceModuleAgentState.Completed;
            this.@this.Options.Logger.Information<string>("{agent:l} stopped.", this.@this.agentDescriptor);
            this.reply.Ok(null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed class StopFailureHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
        public Reply<Unit> reply;
        public Activity handleStopSpan;

        [DebuggerNonUserCode]
        internal StopFailureHandler(Reply<Unit> reply, Activity handleStopSpan)
        {
            this.reply = reply;
            this.handleStopSpan = handleStopSpan;
        }

        /// <summary>
        /// Records the exception on the stop span and fails the reply, so the Complete caller
        /// receives the error. Returning Some swallows the exception, so the message loop goes on.
        /// </summary>
        public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
        {
            Vallavan.Basis.OTelExtensions.RecordException(this.handleStopSpan, ex);
            this.reply.Fail(ex);
            return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
        }
    }

    [Serializable]
    internal sealed class StopTryWithActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Reply<Unit> reply;
        public Activity handleStopSpan;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal StopTryWithActivation(Reply<Unit> reply, Activity handleStopSpan, FSharpAsync<Unit> computation)
        {
            this.reply = reply;
            this.handleStopSpan = handleStopSpan;
            this.computation = computation;
        }

        /// <summary>
        /// Only the stop logging is protected. Any exception in it goes to StopFailureHandler
        /// instead of the message loop.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, new StopFailureHandler(this.reply, this.handleStopSpan));
    }

    [Serializable]
    internal sealed partial class StopMessageWorkflow : FSharpFunc<Activity, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public Reply<Unit> reply;

        public override FSharpAsync<Unit> Invoke(Activity handleStopSpan)
        {
            // Delay lets exceptions thrown while StoppedLogWorkflow is being built reach the
            // TryWith handler too.
            var a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new StoppedLogWorkflow(this.@this, this.reply));
            return AsyncPrimitives.MakeAsync<Unit>(new StopTryWithActivation(this.reply, handleStopSpan, a));
        }
    }

    [Serializable]
    internal sealed partial class CompletionWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        /// <summary>
        /// The last step after the final parse result: once events are flushed and translations are
        /// loaded, the agent is marked Completed and completion is resolved.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg12)
        {
            this.@this.state = WorkspaceSourceModuleAgentState.Completed;
            this.@this.completion.SetResult(null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class AwaitTranslationsActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new CompletionWorkflow(this.@this));
    }

    [Serializable]
    internal sealed partial class AwaitTranslationsWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        /// <summary>
        /// Waits for the translation metadata task started during the scan, so completion is never
        /// signalled while translations are still loading.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg11)
        {
            FSharpAsync<Unit> computation = FSharpAsync.AwaitTask(this.@this.translationsTask);
            return AsyncPrimitives.MakeAsync<Unit>(new AwaitTranslationsActivation(this.@this, computation));
        }
    }

    [Serializable]
    internal sealed partial class CompletionBindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        /// <summary>
        /// The flush of fileUpdated events comes first. Then the translation await runs, and then
        /// completion is set.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new AwaitTranslationsWorkflow(this.@this));
    }

    [Serializable]
    internal sealed partial class ParseResultWorkflow : FSharpFunc<Activity, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        /// <summary>
        /// The parsed file carried by the CompilationUnitParseResult message.
        /// </summary>
        public CompilationUnitFile file;

        /// <summary>
        /// Handles one parse result: it stores the file, counts it toward progress and announces
        /// it. Once HasCompleted reports that progress is done, it flushes events, awaits
        /// translations and completes the agent. Any earlier result returns Zero straight away.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Activity _arg10)
        {
            WorkspaceFile fileInput = WorkspaceFile.NewCompilationUnitFile(this.file);
            // The stored entry and the announced entry can differ: when the KeepObjectsInMemory option is off, the
            // list receives the transformed file while the event still carries the untransformed
            // one.
            WorkspaceFile workspaceFile = !this.@this.Options.KeepObjectsInMemory ? Vallavan.Workspace.WorkspaceFileExtensions.WithoutContents(fileInput) : fileInput;
            this.@this.files = FSharpList<WorkspaceFile>.Cons(workspaceFile, this.@this.files);
            this.@this.progress = this.@this.progress.Increment;
            // The event always carries fileInput with its full contents, whatever
            // KeepObjectsInMemory is set to.
            this.@this.fileUpdated.Trigger(fileInput, null);
            // HasCompleted is checked only after the increment, so the result that reaches the
            // total is the one that triggers completion.
            if (!this.@this.progress.HasCompleted)
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            var fileUpdated = this.@this.fileUpdated;
            FSharpAsync<Unit> flushAsync = fileUpdated.FlushAsync;
            return AsyncPrimitives.MakeAsync<Unit>(new CompletionBindActivation(this.@this, flushAsync));
        }
    }

    [Serializable]
    internal sealed partial class HandleMessageWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public WorkspaceSourceModuleAgentMessage msg;

        /// <summary>
        /// Decides whether the agent's current state accepts this message. A refused message gets
        /// its dropped-message reply and is logged, and no state changes. Accepted messages each
        /// run inside a Using block, which disposes their trace activity when the handler finishes
        /// or fails.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
        {
            if (!this.@this.state.CanProcess(this.msg))
            {
                this.msg.ReplyDroppedMessage();
                // The descriptor writes itself to the agent's logger, tagged with the agent
                // description and with false as the flag.
                this.msg.Descriptor.LogTo(@this.Options.Logger, this.@this.agentDescriptor, false);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            WorkspaceSourceModuleAgentMessage msg = this.msg;
            FSharpAsync<Unit> fsharpAsync;
            Reply<Unit> reply;
            Activity activity;
            if (!(msg is WorkspaceSourceModuleAgentMessage.Complete))
            {
                if (!(msg is WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult))
                {
                    // Any message that is neither Complete nor CompilationUnitParseResult is cast
                    // to Start. A message of any other case would make this cast throw.
                    WorkspaceSourceModuleAgentMessage.Start start = (WorkspaceSourceModuleAgentMessage.Start) this.msg;
                    reply = start.item;
                    // These checks guard against using the static trace before the static
                    // constructor, which sets StaticInitState to 3, has run.
                    if (Vallavan.Workspace.WorkspaceSourceModuleAgent.StaticInitState < 3)
                        LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                    activity = Vallavan.Workspace.WorkspaceSourceModuleAgent.trace.Debug("HandleMessage.Start");
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new StartMessageWorkflow(this.@this, reply));
                }
                WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult unitParseResult = (WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult) this.msg;
                CompilationUnitFile item = unitParseResult.item;
                if (Vallavan.Workspace.WorkspaceSourceModuleAgent.StaticInitState < 3)
                    LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                // Parse results use the Verbose level, while Start and Stop use Debug, since a
                // scan can produce one result for every file it found.
                activity = Vallavan.Workspace.WorkspaceSourceModuleAgent.trace.Verbose("HandleMessage.CompilationUnitParseResult");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new ParseResultWorkflow(this.@this, item));
            }
            WorkspaceSourceModuleAgentMessage.Complete complete = (WorkspaceSourceModuleAgentMessage.Complete) this.msg;
            reply = complete.item;
            if (Vallavan.Workspace.WorkspaceSourceModuleAgent.StaticInitState < 3)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            activity = Vallavan.Workspace.WorkspaceSourceModuleAgent.trace.Debug("HandleMessage.Stop");
            // A Complete message is handled by the stop workflow under an activity named
            // HandleMessage.Stop.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(activity, new StopMessageWorkflow(this.@this, reply));
        }
    }

    [Serializable]
    internal sealed class ErrorDirectiveActivation : FSharpFunc<AsyncActivation<ErrorDirective>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ErrorDirective value;

        [DebuggerNonUserCode]
        internal ErrorDirectiveActivation(ErrorDirective value) => this.value = value;

        /// <summary>
        /// Succeeds at once with the stored directive value and does no other work.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<ErrorDirective> ctxt) => AsyncActivation<ErrorDirective>.Success(ctxt, this.value);
    }

    [Serializable]
    internal sealed class FailDirectiveWorkflow : FSharpFunc<Unit, FSharpAsync<ErrorDirective>>
    {
        [DebuggerNonUserCode]
        internal FailDirectiveWorkflow()
        {
        }

        /// <summary>
        /// Gives an async that yields ErrorDirective.Fail without waiting. The shared Instance is
        /// stateless, so one object is enough.
        /// </summary>
        public override FSharpAsync<ErrorDirective> Invoke(Unit unitVar)
        {
            ErrorDirective value = ErrorDirective.Fail;
            return AsyncPrimitives.MakeAsync<ErrorDirective>(new ErrorDirectiveActivation(value));
        }

        internal static readonly FailDirectiveWorkflow Instance = new FailDirectiveWorkflow();
    }

    [Serializable]
    internal sealed class EmptyWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal EmptyWorkflow()
        {
        }

        /// <summary>
        /// An async that does nothing and returns unit. Instance is shared because the class has no
        /// state.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        internal static readonly EmptyWorkflow Instance = new EmptyWorkflow();
    }

    [CompilationMapping(SourceConstructFlags.Closure)]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    internal partial struct ResumableTaskStateMachine : IAsyncStateMachine, IResumableStateMachine<IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>
    {
        /// <summary>
        /// State for a resumable ValueTask computation from IcedTasks. Data carries the
        /// AsyncValueTaskMethodBuilder, and ResumptionPoint is the value the resumable-code
        /// machinery reads through the interface below.
        /// </summary>
        public IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder> Data;
        public int ResumptionPoint;
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        public ValueTaskAwaiter awaiter;
        public FSharpOption<Exception> savedExn;

        /// <summary>
        /// Forwards to the method builder, which needs the boxed state machine when an await
        /// suspends.
        /// </summary>
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine state) => this.Data.MethodBuilder.SetStateMachine(state);

        int IResumableStateMachine<IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>.ResumptionPoint => this.ResumptionPoint;

        IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder> IResumableStateMachine<IcedTasks.TaskBase.TaskBaseStateMachineData<Unit, AsyncValueTaskMethodBuilder>>.Data
        {
            get => this.Data;
            set => this.Data = value;
        }
    }

    [Serializable]
    internal sealed class StartMessageFactory : FSharpFunc<Reply<Unit>, WorkspaceSourceModuleAgentMessage>
    {
        [DebuggerNonUserCode]
        internal StartMessageFactory()
        {
        }

        public override WorkspaceSourceModuleAgentMessage Invoke(
          Reply<Unit> Item)
        {
            // PostAndAsyncReply calls this with the reply channel it creates, which wraps that
            // channel in a Start message.
            return WorkspaceSourceModuleAgentMessage.NewStart(Item);
        }

        internal static readonly StartMessageFactory Instance = new StartMessageFactory();
    }

    [Serializable]
    internal sealed class UnitSuccessActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal UnitSuccessActivation()
        {
        }

        /// <summary>
        /// Completes at once with unit, which is represented by null.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly UnitSuccessActivation Instance = new UnitSuccessActivation();
    }

    [Serializable]
    internal sealed class UnitReturnWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal UnitReturnWorkflow()
        {
        }

        /// <summary>
        /// Gives an async that completes at once with unit, so the chain ends without waiting.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Microsoft.FSharp.Core.Unit _arg16) => AsyncPrimitives.MakeAsync<Unit>(UnitSuccessActivation.Instance);

        internal static readonly UnitReturnWorkflow Instance = new UnitReturnWorkflow();
    }

    [Serializable]
    internal sealed class UnitReturnBindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal UnitReturnBindActivation(FSharpAsync<Unit> computation) => this.computation = computation;

        /// <summary>
        /// Binds the reply computation and then returns unit, so the outer async ends only after
        /// the posted message has been answered.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, UnitReturnWorkflow.Instance);
    }

    [Serializable]
    internal sealed partial class StartPostWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        /// <summary>
        /// Posts Start and waits for its reply only when the agent state equals Initial. In any
        /// other state this step does nothing, so a repeated StartAsync does not post a second
        /// Start.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg15)
        {
            WorkspaceSourceModuleAgentState state = this.@this.state;
            WorkspaceSourceModuleAgentState initial = WorkspaceSourceModuleAgentState.Initial;
            if (state.Equals(initial, LanguagePrimitives.GenericEqualityComparer))
            {
                // The agent's ambient post cancellation token is used, so cancelling it can
                // abandon the wait for the reply.
                FSharpAsync<Unit> computation = this.@this.PostAndAsyncReply<Microsoft.FSharp.Core.Unit>(StartMessageFactory.Instance, AgentCancellation.AmbientPostToken);
                return AsyncPrimitives.MakeAsync<Unit>(new UnitReturnBindActivation(computation));
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    [Serializable]
    internal sealed partial class StartedEventActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        /// <summary>
        /// The Started event from the reactor is awaited first, then the Start message is posted.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new StartPostWorkflow(this.@this));
    }

    [Serializable]
    internal sealed partial class StartedEventWorkflow : FSharpFunc<Activity, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        public override FSharpAsync<Unit> Invoke(Activity _arg14)
        {
            // Reports the Started operation for the WorkspaceSourceModuleAgent event to the
            // reactor. The async it returns is awaited before the post.
            var value = this.@this.Options.Reactor.Invoke(Operation<PrismEvent>.NewStarted(PrismEvent.WorkspaceSourceModuleAgent));
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = value;
            return AsyncPrimitives.MakeAsync<Unit>(new StartedEventActivation(this.@this, computation));
        }
    }

    [Serializable]
    internal sealed partial class StartAsyncWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            if (Vallavan.Workspace.WorkspaceSourceModuleAgent.StaticInitState < 3)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            // One Info activity named StartAsync covers both the reactor event and the Start post,
            // and Using disposes it when they finish.
            Activity activity = Vallavan.Workspace.WorkspaceSourceModuleAgent.trace.Info("StartAsync");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Microsoft.FSharp.Core.Unit>(activity, new StartedEventWorkflow(this.@this));
        }
    }

    [Serializable]
    internal sealed class CompleteMessageFactory : FSharpFunc<Reply<Unit>, WorkspaceSourceModuleAgentMessage>
    {
        [DebuggerNonUserCode]
        internal CompleteMessageFactory()
        {
        }

        public override WorkspaceSourceModuleAgentMessage Invoke(
          Reply<Unit> Item)
        {
            // PostAndAsyncReply calls this with its reply channel, which is wrapped in a Complete
            // message.
            return WorkspaceSourceModuleAgentMessage.NewComplete(Item);
        }

        internal static readonly CompleteMessageFactory Instance = new CompleteMessageFactory();
    }

    [Serializable]
    internal sealed class ImmediateUnitActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal ImmediateUnitActivation()
        {
        }

        /// <summary>
        /// Completes at once with unit.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly ImmediateUnitActivation Instance = new ImmediateUnitActivation();
    }

    [Serializable]
    internal sealed class ImmediateUnitWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal ImmediateUnitWorkflow()
        {
        }

        /// <summary>
        /// Ends the chain right after the reply computation, with nothing else to run.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Microsoft.FSharp.Core.Unit _arg18) => AsyncPrimitives.MakeAsync<Unit>(ImmediateUnitActivation.Instance);

        internal static readonly ImmediateUnitWorkflow Instance = new ImmediateUnitWorkflow();
    }

    [Serializable]
    internal sealed class ImmediateUnitBindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal ImmediateUnitBindActivation(FSharpAsync<Unit> computation) => this.computation = computation;

        /// <summary>
        /// Waits for the Complete reply and then returns unit.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, ImmediateUnitWorkflow.Instance);
    }

    [Serializable]
    internal sealed class UnitCompletionActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal UnitCompletionActivation()
        {
        }

        /// <summary>
        /// Completes at once with unit, in the same way as the other unit activations in this file.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly UnitCompletionActivation Instance = new UnitCompletionActivation();
    }

    [Serializable]
    internal sealed class UnitCompletionWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal UnitCompletionWorkflow()
        {
        }

        public override FSharpAsync<Unit> Invoke(
          Microsoft.FSharp.Core.Unit _arg19)
        {
            // Ends the stop chain once the reactor's Stopped notification has finished.
            return AsyncPrimitives.MakeAsync<Unit>(UnitCompletionActivation.Instance);
        }

        internal static readonly UnitCompletionWorkflow Instance = new UnitCompletionWorkflow();
    }

    [Serializable]
    internal sealed class UnitCompletionBindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal UnitCompletionBindActivation(FSharpAsync<Unit> computation) => this.computation = computation;

        /// <summary>
        /// Awaits the reactor's Stopped computation and then returns unit.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, UnitCompletionWorkflow.Instance);
    }

    [Serializable]
    internal sealed partial class StoppedEventWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // Reports the Stopped operation to the reactor only after the Complete message has
            // been answered, or skipped.
            var value = this.@this.Options.Reactor.Invoke(Operation<PrismEvent>.NewStopped(PrismEvent.WorkspaceSourceModuleAgent));
            FSharpAsync<Microsoft.FSharp.Core.Unit> computation = value;
            return AsyncPrimitives.MakeAsync<Unit>(new UnitCompletionBindActivation(computation));
        }
    }

    /// <summary>
    /// Holds the delayed Stopped-event computation, so it runs only after the Complete step has
    /// finished.
    /// </summary>
    [Serializable]
    internal sealed class DeferredContinuation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation2;

        [DebuggerNonUserCode]
        internal DeferredContinuation(FSharpAsync<Unit> computation2) => this.computation2 = computation2;

        public override FSharpAsync<Unit> Invoke(Unit unitVar0) => this.computation2;
    }

    [Serializable]
    internal sealed class StopSequenceActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

        [DebuggerNonUserCode]
        internal StopSequenceActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
        {
            this.computation1 = computation1;
            this.part2 = part2;
        }

        /// <summary>
        /// Runs the Complete step (a post or Zero) and then the Stopped event.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
    }

    [Serializable]
    internal sealed partial class CompleteMessageWorkflow : FSharpFunc<Activity, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        /// <summary>
        /// For state tags 2 and 3 no Complete message is posted and that step is Zero. For any
        /// other tag, a Complete message is posted and its reply awaited. In every case the Stopped
        /// event is raised afterwards.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Activity _arg17)
        {
            WorkspaceSourceModuleAgentState state = this.@this.state;
            FSharpAsync<Unit> computation1;
            switch (state.Tag)
            {
                case 2:
                case 3:
                    computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    break;
                default:
                    FSharpAsync<Unit> computation = this.@this.PostAndAsyncReply<Microsoft.FSharp.Core.Unit>(CompleteMessageFactory.Instance, AgentCancellation.AmbientPostToken);
                    computation1 = AsyncPrimitives.MakeAsync<Unit>(new ImmediateUnitBindActivation(computation));
                    break;
            }
            var computation2 = computation1;
            var a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new StoppedEventWorkflow(this.@this));
            FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new DeferredContinuation(a);
            return AsyncPrimitives.MakeAsync<Unit>(new StopSequenceActivation(computation2, part2));
        }
    }

    [Serializable]
    internal sealed partial class CompleteAsyncWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Workspace.WorkspaceSourceModuleAgent @this;

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            if (Vallavan.Workspace.WorkspaceSourceModuleAgent.StaticInitState < 3)
                LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            // One Info activity named CompleteAsync covers the Complete post and the Stopped
            // event, and Using disposes it when they finish.
            Activity activity = Vallavan.Workspace.WorkspaceSourceModuleAgent.trace.Info("CompleteAsync");
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Microsoft.FSharp.Core.Unit>(activity, new CompleteMessageWorkflow(this.@this));
        }
    }
}
