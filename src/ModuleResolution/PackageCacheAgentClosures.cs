/*
 * Runs a package cache module agent through start, file discovery, parse-result collection and
 * completion as chained F# async steps, each step a small function object, most of which capture
 * the agent in @this. MessageHandler checks the agent state and dispatches Start,
 * CompilationUnitParseResult and Complete messages. Start replies at once, records the manifest,
 * counts compilation unit files, launches a translation metadata load and sends one parse request
 * per file. Each parse result is stored and advances progress, and the result that completes
 * progress flushes fileUpdated, awaits the translation task and resolves completion.
 * StartAsyncHandler and CompleteAsyncStarter wrap the public start and stop paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace ModuleResolution;

internal static partial class PackageCacheAgentClosures
{
   [DebuggerBrowsable( DebuggerBrowsableState.Never)]
   internal static int StaticInitState;
   /// <summary>
   /// Assigns the shared trace that every HandleMessage, StartAsync and CompleteAsync activity
   /// uses, then raises WorkspacePackageCacheModuleAgent.StaticInitState to 2. Each handler below
   /// that reads trace first checks that this value has reached 2, and calls FailStaticInit if it
   /// has not.
   /// </summary>
   static PackageCacheAgentClosures()
   {
      WorkspacePackageCacheModuleAgent.trace = new Trace< WorkspacePackageCacheModuleAgent >( Vallavan.Basis.PrismActivitySources.activitySource );
      // Must follow the trace assignment, because any reader that sees 2 relies on trace already
      // being set.
      WorkspacePackageCacheModuleAgent.StaticInitState = 2;
   }
   [Serializable]
   internal sealed partial class TranslationsLoadedContinuation: FSharpFunc< FSharpList< TranslationFileMetadata >, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent whose translations field and logger this continuation uses. The clock is the
      /// stopwatch started in LoadTranslationsComputation, so the logged elapsed time covers the
      /// whole scan.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public System.Diagnostics.Stopwatch clock;
      /// <summary>
      /// Receives the list collected by toListAsync and stores it on the agent as an immutable
      /// array. The clock stops before the count is checked, so the logged time does not include
      /// the logging. An empty list is stored as an empty array.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(FSharpList< TranslationFileMetadata > translationsList)
      {
         this.@this.translations = ImmutableArray.CreateRange< TranslationFileMetadata >(translationsList);
         clock.Stop();
         // Both branches end with an empty async, so the count only decides whether the Debug line
         // is written; with zero translation files nothing is logged.
         if (this.@this.translations.Length > 0)
         {
            this.@this.options.Logger.Debug< string, int, global::System.TimeSpan >("{agent:l} loaded metadata from {N} translation files in {Elapsed}", this.@this.agentDescriptor, this.@this.translations.Length, clock.Elapsed);
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
         }
         
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   [Serializable]
   internal sealed partial class LoadTranslationsBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      /// <summary>
      /// Holds the scan computation built in LoadTranslationsComputation, together with the agent
      /// and the running clock, so that they reach TranslationsLoadedContinuation once the scan
      /// finishes.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public System.Diagnostics.Stopwatch clock;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< FSharpList< TranslationFileMetadata > > computation;
      /// <summary>
      /// Binds the scan to the continuation in the caller's activation context. If the scan throws,
      /// the exception flows through ctxt, the continuation does not run, and translations keep
      /// their earlier value.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, FSharpList< TranslationFileMetadata > >( ctxt, computation, new TranslationsLoadedContinuation(this.@this, clock) );
      
   }
   
   [Serializable]
   internal sealed partial class LoadTranslationsComputation: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Starts timing, builds the metadata scan of this agent's translation files and returns it
      /// wrapped in LoadTranslationsBinding. This body runs only when PackageFileDiscovery starts
      /// the delayed computation as a task.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
         // Scans with LoadKind.Metadata and AcceptedLanguages.All for both language arguments,
         // then collects the asynchronous sequence into one list so the continuation gets every
         // entry at once. CheckThis raises an error when self.contents is still null, so the scan
         // cannot start on a half-built agent.
         FSharpAsync< FSharpList< TranslationFileMetadata > > computation = global::FSharp.Control.AsyncSeq.toListAsync< TranslationFileMetadata >( WorkspaceTranslationScanner.loadTranslationFilesFromModuleAgentAsync( LanguagePrimitives.IntrinsicFunctions.CheckThis< WorkspacePackageCacheModuleAgent >(this.@this.self.contents), WorkspaceTranslationScanner.LoadKind.Metadata, Vallavan.Syntax.Xliff.AcceptedLanguages.All, Vallavan.Syntax.Xliff.AcceptedLanguages.All, null, this.@this.options.Logger ) );
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new LoadTranslationsBinding(this.@this, clock, computation) );
      }
      
   }
   
   [Serializable]
   internal sealed partial class SearchPathReporter: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent finished by this last step of a start that found no compilation unit files.
      /// searchPath is the local package path that was searched.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public FilePath searchPath;
      /// <summary>
      /// The physical location that the file provider resolved for searchPath, or null when
      /// TryResolve found none.
      /// </summary>
      public FSharpOption< FileName > physicalSearchPath;
      /// <summary>
      /// Runs after the translation task has finished. It does in one step what the normal path
      /// spreads over StartedLogger and CompilationUnitUpdateHandler: it marks the agent Started
      /// and logs that, then marks it Completed and resolves completion, because no parse result
      /// will arrive to do so.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg3)
      {
         this.@this.state = WorkspacePackageCacheModuleAgentState.Started;
         this.@this.options.Logger.Information< string >("{agent:l} started.", this.@this.agentDescriptor);
         // Maps the optional physical path to its name; with no resolution, the log line shows
         // <not-applicable> instead.
         FSharpOption< string > physicalName = physicalSearchPath != null ? FSharpOption< string >.Some(physicalSearchPath.Value.Name) : null;
         this.@this.options.Logger.Information< string, FilePath, string >("{agent:l} zero compilation unit files at {path} which corresponds to the physical path {physPath}.", this.@this.agentDescriptor, searchPath, physicalName != null ? physicalName.Value : "<not-applicable>");
         // Writes the file provider summary at Verbose level, labelled with the agent descriptor,
         // next to the zero-files line above.
         Vallavan.FileSystem.IFileProviderExtensions.LogSummary(this.@this.options.PackageCacheModule.FileProvider, this.@this.options.Logger, Serilog.Events.LogEventLevel.Verbose, FSharpOption< string >.Some(this.@this.agentDescriptor));
         // State reaches Completed before completion is resolved, so code that resumes on
         // completion already sees the final state.
         this.@this.state = WorkspacePackageCacheModuleAgentState.Completed;
         this.@this.completion.SetResult(null);
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   [Serializable]
   internal sealed partial class SearchPathReporterBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      /// <summary>
      /// Carries the awaited translation task and the search path details into SearchPathReporter.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public FilePath searchPath;
      public FSharpOption< FileName > physicalSearchPath;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      /// <summary>
      /// Awaits the translation task first. If that task faults or is cancelled, the exception goes
      /// to the TryWith around the whole Start sequence and SearchPathReporter does not run.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, new SearchPathReporter(this.@this, searchPath, physicalSearchPath) );
      
   }
   
   /// <summary>
   /// Adapts the agent's CompilationUnitParseResult method into the callback that a
   /// CompilationUnitParseRequest carries, so the parser hands each parsed file back to the agent.
   /// </summary>
   [Serializable]
   internal sealed class ParseResultForwarder: FSharpFunc< CompilationUnitFile, Microsoft.FSharp.Core.Unit >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public IWorkspaceModuleAgent objectArg;
      [DebuggerNonUserCode]
      internal ParseResultForwarder(IWorkspaceModuleAgent objectArg)
         {this.objectArg = objectArg;}
      
      public override Microsoft.FSharp.Core.Unit Invoke(CompilationUnitFile arg00)
      {
         objectArg.CompilationUnitParseResult(arg00);
         // null is the F# unit value, returned after the file is handed over.
         return null;
      }
      
   }
   
   [Serializable]
   internal sealed partial class CompilationUnitParseRequester: FSharpFunc< FilePath, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent whose file provider, module id and preprocessor symbols go into each request.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Called once for each compilation unit path by the For loop in PackageFileDiscovery. It
      /// builds a request from the package file provider, the path, the agent's moduleId and the
      /// module's preprocessor symbols, gives it to the parser and completes at once. The parsed
      /// file returns later through ParseResultForwarder, not through this async.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(FilePath compilationUnitPath)
      {
         IFileProvider arg0 = this.@this.options.PackageCacheModule.FileProvider;
         FilePath arg1 = compilationUnitPath;
         Guid arg2 = this.@this.moduleId;
         FSharpSet< PreprocessorSymbol > arg3 = this.@this.resolution.Module.PreprocessorSymbols;
         // CheckThis raises an error when self.contents is still null, so the callback is only
         // built around a fully constructed agent.
         IWorkspaceModuleAgent agent = LanguagePrimitives.IntrinsicFunctions.CheckThis< WorkspacePackageCacheModuleAgent >(this.@this.self.contents);
         CompilationUnitParseRequest arg = new CompilationUnitParseRequest( arg0, arg1, arg2, arg3, new ParseResultForwarder(agent) );
         this.@this.options.CompilationUnitParser.Parse(arg);
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   [Serializable]
   internal sealed partial class StartedLogger: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Marks the agent Started and logs it after every parse request has been sent. Completion is
      /// left to the parse results.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         this.@this.state = WorkspacePackageCacheModuleAgentState.Started;
         this.@this.options.Logger.Information< string >("{agent:l} started.", this.@this.agentDescriptor);
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   /// <summary>
   /// Returns the same captured async whatever unit argument it gets, so an already built
   /// computation can serve as the second half of a Bind.
   /// </summary>
   [Serializable]
   internal sealed class ConstantComputation: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation2;
      [DebuggerNonUserCode]
      internal ConstantComputation(FSharpAsync< Microsoft.FSharp.Core.Unit > computation2)
         {this.computation2 = computation2;}
      
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar0) => computation2;
   }
   
   /// <summary>
   /// Runs computation1, then the async that part2 returns, joined through AsyncPrimitives.Bind. An
   /// exception in computation1 skips part2.
   /// </summary>
   [Serializable]
   internal sealed class SequentialComputation: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation1;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2;
      [DebuggerNonUserCode]
      internal SequentialComputation(FSharpAsync< Microsoft.FSharp.Core.Unit > computation1, FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2)
      {
         this.computation1 = computation1;
         this.part2 = part2;
      }
      
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation1, part2 );
   }
   
   [Serializable]
   internal sealed partial class PackageFileDiscovery: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent that receives the discovered files. path is the manifest file path that
      /// ManifestCheck built.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public FilePath path;
      /// <summary>
      /// Records the manifest as the first workspace file, finds the compilation unit files under
      /// the package's local path, fixes the progress total and launches the translation scan. It
      /// then finishes at once when no files were found, or requests a parse of each file. The
      /// translation task runs beside the parse requests and is awaited only on the zero-files
      /// branch here, or after the completing parse result in CompilationUnitUpdateHandler.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         // The manifest entry is a ModuleFile that pairs the provider's stamp for the manifest
         // path with an Ok result holding the resolved module.
         WorkspaceFile arg00 = WorkspaceFile.NewModuleFile( new ModuleFile( Vallavan.Workspace.IFileProviderExtensions.GetFileStamp( this.@this.options.PackageCacheModule.FileProvider, path ), FSharpResult< Module, Exception >.NewOk( this.@this.resolution.Module ) ) );
         // Prepends, so files lists its entries newest first.
         this.@this.files = FSharpList< WorkspaceFile >.Cons(arg00, this.@this.files);
         // Counts the manifest toward progress before any total is set; the total below includes
         // it.
         this.@this.progress = this.@this.progress.Increment;
         this.@this.fileUpdated.Trigger( arg00, null );
         FilePathPattern objectArg;
         // With ShowMyCode set the search uses ALFilePathPattern; otherwise it uses
         // MountableSymbolReferenceFilePathPattern.
         objectArg = this.@this.resolution.Module.ShowMyCode ? WorkspaceFilePatterns.ALFilePathPattern : WorkspaceFilePatterns.MountableSymbolReferenceFilePathPattern;
         FilePathPattern searchPattern = objectArg;
         FilePath pathLocal = this.@this.options.PackageCacheModule.LocalPath;
         // Resolves the local path to a physical location, which only the zero-files log line
         // uses. The value is null when the provider cannot resolve the path.
         FSharpOption< FileName > physicalPath = Vallavan.FileSystem.IFileProviderExtensions.TryResolve( this.@this.options.PackageCacheModule.FileProvider, FileName.NewDirectory( pathLocal ) );
         this.@this.options.Logger.Debug< string, string, FilePathPattern >("{agent:l} searching {searchPath} recursively using {searchPattern}.", this.@this.agentDescriptor, pathLocal.Name, searchPattern);
         // Searches down to PathRecursionDepth.Bottom and turns the results into a list, so the
         // count and the later loop use the same set of paths.
         FSharpList< FilePath > compilationUnitPaths = SeqModule.ToList< FilePath >( Vallavan.Workspace.IFileProviderExtensions.GetFilesWithPattern( this.@this.options.PackageCacheModule.FileProvider, pathLocal, PathRecursionDepth.Bottom, searchPattern ));
         // The extra one is the manifest entry counted above. Example: 3 compilation unit paths
         // give a fileCount of 4, made up of the manifest increment plus one increment per parse
         // result.
         uint fileCount = (uint)(compilationUnitPaths.Length + 1);
         this.@this.progress = this.@this.progress.WithTotal(fileCount);
         // Publishes the total through fileTally. StartErrorHandler later uses TrySetException
         // because this result may already be set by then.
         this.@this.fileTally.SetResult( fileCount );
         WorkspacePackageCacheModuleAgent @this = this.@this;
         // Delay keeps the scan from starting until StartAsTask below runs it.
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay< Microsoft.FSharp.Core.Unit >( new LoadTranslationsComputation(this.@this) );
         // Started as a task with the agent's cts token, so it runs beside the parse requests and
         // ends with the agent's cancellation. translationsTask must be assigned before any path
         // that awaits it.
         @this.translationsTask = FSharpAsync.StartAsTask< Microsoft.FSharp.Core.Unit >( computation, null, FSharpOption< CancellationToken >.Some(this.@this.cts.Token) );
         // With no compilation unit files, no parse result will ever complete progress. This
         // branch therefore waits for the translations and completes the agent itself through
         // SearchPathReporter.
         if (compilationUnitPaths.Length == 0)
         {
            computation = FSharpAsync.AwaitTask(this.@this.translationsTask);
            return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new SearchPathReporterBinding(this.@this, pathLocal, physicalPath, computation) );
         }
         
         IEnumerable< FilePath > compilationUnitPathSequence = compilationUnitPaths;
         // Sends one parse request per path, in list order. Each step completes as soon as its
         // request has been handed to the parser.
         computation = ExtraTopLevelOperators.DefaultAsyncBuilder.For< FilePath >( compilationUnitPathSequence, new CompilationUnitParseRequester(this.@this) );
         FSharpAsync< Microsoft.FSharp.Core.Unit > workflow = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay< Microsoft.FSharp.Core.Unit >( new StartedLogger(this.@this) );
         // Runs all the requests first and only then marks the agent Started through
         // StartedLogger.
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new SequentialComputation(computation, new ConstantComputation(workflow)) );
      }
      
   }
   
   /// <summary>
   /// Same constant-result pattern as ConstantComputation, used by ManifestCheck to hand over the
   /// delayed discovery.
   /// </summary>
   [Serializable]
   internal sealed class ConstantComputationSecond: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation2;
      [DebuggerNonUserCode]
      internal ConstantComputationSecond(FSharpAsync< Microsoft.FSharp.Core.Unit > computation2)
         {this.computation2 = computation2;}
      
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar0) => computation2;
   }
   
   /// <summary>
   /// Same shape as SequentialComputation, used to join the manifest check to PackageFileDiscovery.
   /// </summary>
   [Serializable]
   internal sealed class SequentialComputationSecond: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation1;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2;
      [DebuggerNonUserCode]
      internal SequentialComputationSecond(FSharpAsync< Microsoft.FSharp.Core.Unit > computation1, FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2)
      {
         this.computation1 = computation1;
         this.part2 = part2;
      }
      
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation1, part2 );
   }
   
   [Serializable]
   internal sealed partial class ManifestCheck: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent being started, and the reply of the Start message that triggered this run.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply;
      /// <summary>
      /// Acknowledges the Start request first, then checks for the package manifest and continues
      /// into PackageFileDiscovery whichever way the check turns out.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         // Because the reply is sent first, the sender of Start is released before discovery runs.
         // Later failures reach completion and fileTally through StartErrorHandler, not through
         // this reply.
         reply.Ok(null);
         FilePath localManifestFilePath = this.@this.options.PackageCacheModule.LocalPath.Combine(new string[]{ "NavxManifest.xml" });
         FSharpAsync< Microsoft.FSharp.Core.Unit > manifestCheck;
         // A missing manifest is only logged. Both branches yield an empty async, and discovery
         // still records the manifest path as a file.
         if (this.@this.options.PackageCacheModule.FileProvider.Exists( FileName.NewFile( localManifestFilePath ) ))
         {
            manifestCheck = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
         }
         else
         {
            this.@this.options.Logger.Error< string >( "Unexpected missing package manifest in package cache module agent; expected to find {path}", localManifestFilePath.Name );
            manifestCheck = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
         }
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation1 = manifestCheck;
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay< Microsoft.FSharp.Core.Unit >( new PackageFileDiscovery(this.@this, localManifestFilePath) );
         FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2 = new ConstantComputationSecond(computation);
         // Delay makes PackageFileDiscovery build its work only after manifestCheck has completed.
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new SequentialComputationSecond(computation1, part2) );
      }
      
   }
   
   [Serializable]
   internal sealed partial class StartErrorHandler: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent to move into the Error state, and ex, the exception caught by the TryWith in
      /// TryWithStartAsync.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public System.Exception ex;
      /// <summary>
      /// Runs after fileUpdated has been flushed. It records the exception as the Error state and
      /// logs it, then faults fileTally and completion so that waiters on either one see the same
      /// exception.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg7)
      {
         this.@this.state = WorkspacePackageCacheModuleAgentState.NewError(ex);
         Vallavan.Basis.ILoggerExtensions.LogException(this.@this.options.Logger, ex, "{agent:l} start error.", new object[]{ this.@this.agentDescriptor });
         // Uses TrySetException because fileTally may already hold the count set during discovery.
         bool tallyFaulted = this.@this.fileTally.TrySetException( ex );
         this.@this.completion.SetException( ex );
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   [Serializable]
   internal sealed partial class StartErrorBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      /// <summary>
      /// Carries the flush computation and the caught exception into the next step.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public System.Exception ex;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      /// <summary>
      /// Awaits fileUpdated.FlushAsync, then runs StartErrorHandler with the same exception.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, new StartErrorHandler(this.@this, ex) );
      
   }
   
   [Serializable]
   internal sealed partial class ErrorFlushHandler: FSharpFunc< System.Exception, FSharpOption< FSharpAsync< Microsoft.FSharp.Core.Unit > > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Handles any exception raised while a Start is processed. Returning Some marks it as
      /// handled: the async finishes normally after the flush and the error bookkeeping, so the
      /// exception goes no further than this handler.
      /// </summary>
      public override FSharpOption< FSharpAsync< Microsoft.FSharp.Core.Unit > > Invoke(System.Exception ex)
      {
         // Reads FlushAsync once and passes it on, so events already triggered during discovery
         // are flushed before the error is recorded.
         FSharpAsync< Microsoft.FSharp.Core.Unit > item = this.@this.fileUpdated.FlushAsync;
         return FSharpOption< FSharpAsync< Microsoft.FSharp.Core.Unit > >.Some(AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new StartErrorBinding(this.@this, ex, item) ));
      }
      
   }
   
   [Serializable]
   internal sealed partial class TryWithStartAsync: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      public WorkspacePackageCacheModuleAgent @this;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      /// <summary>
      /// Wraps the whole Start sequence, from the reply through discovery and the parse requests,
      /// in TryWith with ErrorFlushHandler.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.TryWith< Microsoft.FSharp.Core.Unit >( ctxt, computation, new ErrorFlushHandler(this.@this) );
      
   }
   
   [Serializable]
   internal sealed partial class StartActivityHandler: FSharpFunc< Activity, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      public Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply;
      /// <summary>
      /// Body run inside the HandleMessage.Start activity. It ignores the activity argument, which
      /// the Using that supplied it disposes.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Activity _arg1)
      {
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay< Microsoft.FSharp.Core.Unit >( new ManifestCheck(this.@this, reply) );
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new TryWithStartAsync(this.@this, computation) );
      }
      
   }
   
   [Serializable]
   internal sealed partial class StoppedHandler: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      public Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply;
      /// <summary>
      /// Marks the agent Completed, logs the stop and acknowledges the Complete request. It does
      /// not touch completion, which is resolved by the parse-result and zero-files paths.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         this.@this.state = WorkspacePackageCacheModuleAgentState.Completed;
         this.@this.options.Logger.Information< string >("{agent:l} stopped.", this.@this.agentDescriptor);
         reply.Ok(null);
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   /// <summary>
   /// Turns an exception from StoppedHandler into a failed reply and then finishes normally, so the
   /// exception reaches the sender of Complete through its reply and goes no further.
   /// </summary>
   [Serializable]
   internal sealed class ReplyFailureHandler: FSharpFunc< System.Exception, FSharpOption< FSharpAsync< Microsoft.FSharp.Core.Unit > > >
   {
      public Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply;
      [DebuggerNonUserCode]
      internal ReplyFailureHandler(Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply)
         {this.reply = reply;}
      
      public override FSharpOption< FSharpAsync< Microsoft.FSharp.Core.Unit > > Invoke(System.Exception x)
      {
         reply.Fail(x);
         return FSharpOption< FSharpAsync< Microsoft.FSharp.Core.Unit > >.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
   }
   
   [Serializable]
   internal sealed class TryWithReplyHandler: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      public Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      [DebuggerNonUserCode]
      internal TryWithReplyHandler(Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply, FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
      {
         this.reply = reply;
         this.computation = computation;
      }
      
      /// <summary>
      /// Runs the Complete body under TryWith, with ReplyFailureHandler as the handler.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.TryWith< Microsoft.FSharp.Core.Unit >( ctxt, computation, new ReplyFailureHandler(reply) );
      
   }
   
   [Serializable]
   internal sealed partial class CompleteActivityHandler: FSharpFunc< Activity, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      public Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply;
      /// <summary>
      /// Body of the HandleMessage.Complete activity. It runs StoppedHandler under
      /// TryWithReplyHandler.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Activity _arg8)
      {
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay< Microsoft.FSharp.Core.Unit >( new StoppedHandler(this.@this, reply) );
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new TryWithReplyHandler(reply, computation) );
      }
      
   }
   
   [Serializable]
   internal sealed partial class CompletionSetter: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Last step of a start that found files. It marks the agent Completed and resolves
      /// completion once the files are flushed and the translation task has finished.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg12)
      {
         this.@this.state = WorkspacePackageCacheModuleAgentState.Completed;
         this.@this.completion.SetResult(null);
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   [Serializable]
   internal sealed partial class CompletionBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      public WorkspacePackageCacheModuleAgent @this;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      /// <summary>
      /// Awaits the flush, then runs AwaitTranslationsTask.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, new CompletionSetter(this.@this) );
      
   }
   
   [Serializable]
   internal sealed partial class AwaitTranslationsTask: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg11)
      {
         // Waits for the translation scan started in PackageFileDiscovery. If that scan faults,
         // CompletionSetter is skipped, and the exception leaves this message's handling, because
         // parse results are not inside the Start TryWith.
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation = FSharpAsync.AwaitTask(this.@this.translationsTask);
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new CompletionBinding(this.@this, computation) );
      }
      
   }
   
   [Serializable]
   internal sealed partial class AwaitTranslationsBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      public WorkspacePackageCacheModuleAgent @this;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      /// <summary>
      /// Awaits the fileUpdated flush, then continues with AwaitTranslationsTask.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, new AwaitTranslationsTask(this.@this) );
      
   }
   
   [Serializable]
   internal sealed partial class CompilationUnitUpdateHandler: FSharpFunc< Activity, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent that stores the parse result, and file, the parsed compilation unit carried by
      /// the message.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public CompilationUnitFile file;
      /// <summary>
      /// Stores one parse result, advances progress and raises fileUpdated. When this result
      /// completes progress, it also flushes fileUpdated, waits for the translation task and
      /// resolves completion; otherwise it finishes at once.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Activity _arg10)
      {
         WorkspaceFile file = WorkspaceFile.NewCompilationUnitFile(this.file);
         // When KeepObjectsInMemory is false the file is passed through a conversion before being stored; when it
         // is true it is stored as received.
         WorkspaceFile arg00 = this.@this.options.KeepObjectsInMemory ? file : Vallavan.Workspace.WorkspaceFileExtensions.WithoutContents( file );
         // Prepended like the manifest entry, so the newest entry comes first.
         this.@this.files = FSharpList< WorkspaceFile >.Cons(arg00, this.@this.files);
         this.@this.progress = this.@this.progress.Increment;
         // The event carries the unconverted file even when the stored entry was converted by the
         // KeepObjectsInMemory option.
         this.@this.fileUpdated.Trigger( file, null );
         // With a total of 4 (the manifest plus 3 files), the manifest supplied the first
         // increment and the three results supply the rest. This branch runs when progress reports
         // HasCompleted.
         if (this.@this.progress.HasCompleted)
         {
            FSharpAsync< Microsoft.FSharp.Core.Unit > item = this.@this.fileUpdated.FlushAsync;
            return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new AwaitTranslationsBinding(this.@this, item) );
         }
         
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   [Serializable]
   internal sealed partial class MessageHandler: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      /// <summary>
      /// The agent receiving the message, and the message itself.
      /// </summary>
      public WorkspacePackageCacheModuleAgent @this;
      public WorkspacePackageCacheModuleAgentMessage msg;
      /// <summary>
      /// Entry point for one agent message. It drops the message when the current state cannot
      /// process it; otherwise it runs the matching handler inside a trace activity.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         // A dropped message still gets a reply through ReplyToDroppedMessage, and its descriptor
         // is logged with false as the last argument.
         if (this.@this.state.CanProcess(msg)) {} else
         {
            msg.ReplyToDroppedMessage();
            msg.Descriptor.LogTo(this.@this.options.Logger, this.@this.agentDescriptor, false);
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
         }
         
         WorkspacePackageCacheModuleAgentMessage message = this.msg;
         Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply;
         Activity activation;
         // Complete and Start are traced at Debug level and parse results at Verbose level.
         if (message is WorkspacePackageCacheModuleAgentMessage.Complete complete)
         {
            reply = complete.item;
            // Guards the read of trace, which is only assigned once StaticInitState reaches 2.
            if (WorkspacePackageCacheModuleAgent.StaticInitState < 2)
            {
               LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }
            activation = WorkspacePackageCacheModuleAgent.trace.Debug("HandleMessage.Complete");
            // Using keeps the activity open for the whole Complete handling and disposes it when
            // the async ends.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using< Activity, Microsoft.FSharp.Core.Unit >(activation, new CompleteActivityHandler(this.@this, reply));
         }
         
         if (message is WorkspacePackageCacheModuleAgentMessage.CompilationUnitParseResult parseResult)
         {
            CompilationUnitFile file = parseResult.item;
            if (WorkspacePackageCacheModuleAgent.StaticInitState < 2)
            {
               LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }
            activation = WorkspacePackageCacheModuleAgent.trace.Verbose("HandleMessage.CompilationUnitParseResult");
            // Unlike Start and Complete, this case carries no reply. The handler only stores the
            // file and may complete the agent.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using< Activity, Microsoft.FSharp.Core.Unit >(activation, new CompilationUnitUpdateHandler(this.@this, file));
         }
         
         // Any message that is neither Complete nor CompilationUnitParseResult is cast to Start.
         // The cast throws InvalidCastException for any other case.
         WorkspacePackageCacheModuleAgentMessage.Start start = (WorkspacePackageCacheModuleAgentMessage.Start)message;
         reply = start.item;
         if (WorkspacePackageCacheModuleAgent.StaticInitState < 2)
         {
            LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
         }
         activation = WorkspacePackageCacheModuleAgent.trace.Debug("HandleMessage.Start");
         // The Start handling, including its error handling, runs inside the HandleMessage.Start
         // activity.
         return ExtraTopLevelOperators.DefaultAsyncBuilder.Using< Activity, Microsoft.FSharp.Core.Unit >(activation, new StartActivityHandler(this.@this, reply));
      }
      
   }
   
   /// <summary>
   /// Completes an async activation with the captured ErrorDirective value.
   /// </summary>
   [Serializable]
   internal sealed class ErrorDirectiveSuccess: FSharpFunc< AsyncActivation< Vallavan.Basis.Agent.ErrorDirective >, AsyncReturn >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public Vallavan.Basis.Agent.ErrorDirective value;
      [DebuggerNonUserCode]
      internal ErrorDirectiveSuccess(Vallavan.Basis.Agent.ErrorDirective value)
         {this.value = value;}
      
      public override AsyncReturn Invoke(AsyncActivation< Vallavan.Basis.Agent.ErrorDirective > ctxt) => AsyncActivation< Vallavan.Basis.Agent.ErrorDirective >.Success( ctxt, value );
   }
   
   [Serializable]
   internal sealed class ErrorDirectiveFail: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Vallavan.Basis.Agent.ErrorDirective > >
   {
      [DebuggerNonUserCode]
      internal ErrorDirectiveFail()
      {
      }
      
      /// <summary>
      /// Produces an async that yields ErrorDirective.Fail. The object has no state, so
      /// FailInstance serves as the one shared instance.
      /// </summary>
      public override FSharpAsync< Vallavan.Basis.Agent.ErrorDirective > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         Vallavan.Basis.Agent.ErrorDirective arg00 = Vallavan.Basis.Agent.ErrorDirective.Fail;
         return AsyncPrimitives.MakeAsync< Vallavan.Basis.Agent.ErrorDirective >( new ErrorDirectiveSuccess(arg00) );
      }
      
      internal static readonly ErrorDirectiveFail FailInstance = new ErrorDirectiveFail();
   }
   
   [Serializable]
   internal sealed class ZeroComputation: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      [DebuggerNonUserCode]
      internal ZeroComputation()
      {
      }
      
      /// <summary>
      /// Returns an empty async; ZeroInstance is the one shared instance.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar) => Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      internal static readonly ZeroComputation ZeroInstance = new ZeroComputation();
   }
   
   [Serializable]
   internal sealed class StartMessageFactory: FSharpFunc< Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit >, WorkspacePackageCacheModuleAgentMessage >
   {
      [DebuggerNonUserCode]
      internal StartMessageFactory()
      {
      }
      
      /// <summary>
      /// Wraps a reply channel into a Start message in the form PostAndAsyncReply expects.
      /// </summary>
      public override WorkspacePackageCacheModuleAgentMessage Invoke(Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > Item) => WorkspacePackageCacheModuleAgentMessage.NewStart(Item);
      internal static readonly StartMessageFactory StartMessageInstance = new StartMessageFactory();
   }
   
   [Serializable]
   internal sealed class UnitSuccess: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerNonUserCode]
      internal UnitSuccess()
      {
      }
      
      /// <summary>
      /// Completes the activation with unit.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt) => AsyncActivation< Microsoft.FSharp.Core.Unit >.Success( ctxt, null);
      internal static readonly UnitSuccess UnitSuccessInstance = new UnitSuccess();
   }
   
   [Serializable]
   internal sealed class UnitComputation: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      [DebuggerNonUserCode]
      internal UnitComputation()
      {
      }
      
      /// <summary>
      /// Wraps UnitSuccess as an async, so a Bind can end by yielding unit.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg17) => AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( UnitSuccess.UnitSuccessInstance );
      internal static readonly UnitComputation UnitComputationInstance = new UnitComputation();
   }
   
   [Serializable]
   internal sealed class UnitComputationBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      [DebuggerNonUserCode]
      internal UnitComputationBinding(FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
         {this.computation = computation;}
      
      /// <summary>
      /// Binds a computation to UnitComputation, dropping its result and yielding unit.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, UnitComputation.UnitComputationInstance );
      
   }
   
   [Serializable]
   internal sealed partial class StartIfInitial: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Posts a Start message and awaits its reply only when the agent is still Initial. In any
      /// other state it does nothing, so a repeated StartAsync does not restart discovery.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg16)
      {
         WorkspacePackageCacheModuleAgentState state = this.@this.state;
         WorkspacePackageCacheModuleAgentState obj00 = WorkspacePackageCacheModuleAgentState.Initial;
         // Compared with F# generic equality against the Initial case.
         if (state.Equals(obj00, LanguagePrimitives.GenericEqualityComparer))
         {
            // The ambient post token from AgentCancellation goes with the post.
            FSharpAsync< Microsoft.FSharp.Core.Unit > computation = this.@this.PostAndAsyncReply< Microsoft.FSharp.Core.Unit >( StartMessageFactory.StartMessageInstance, Vallavan.Basis.Agent.AgentCancellation.AmbientPostToken );
            return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new UnitComputationBinding(computation) );
         }
         
         return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
   }
   
   [Serializable]
   internal sealed partial class StartIfInitialBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      public WorkspacePackageCacheModuleAgent @this;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      /// <summary>
      /// Runs the Reactor's Started notification first and only then checks the state.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, new StartIfInitial(this.@this) );
      
   }
   
   [Serializable]
   internal sealed partial class StartedEventPublisher: FSharpFunc< Activity, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Activity _arg15)
      {
         // Reports the start to the Reactor before any Start message is posted.
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation = this.@this.options.Reactor.Invoke(Operation< PrismEvent >.NewStarted(PrismEvent.WorkspacePackageCacheModuleAgent));
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new StartIfInitialBinding(this.@this, computation) );
      }
      
   }
   
   [Serializable]
   internal sealed partial class StartAsyncHandler: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Public start path. It opens the StartAsync trace activity at Info level and runs
      /// StartedEventPublisher inside it.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         // Checked before trace is read, for the same reason as in MessageHandler.
         if (WorkspacePackageCacheModuleAgent.StaticInitState < 2)
         {
            LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
         }
         Activity activation = WorkspacePackageCacheModuleAgent.trace.Info("StartAsync");
         return ExtraTopLevelOperators.DefaultAsyncBuilder.Using< Activity, Microsoft.FSharp.Core.Unit >(activation, new StartedEventPublisher(this.@this));
      }
      
   }
   
   [Serializable]
   internal sealed class CompleteMessageFactory: FSharpFunc< Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit >, WorkspacePackageCacheModuleAgentMessage >
   {
      [DebuggerNonUserCode]
      internal CompleteMessageFactory()
      {
      }
      
      /// <summary>
      /// Wraps a reply channel into a Complete message for PostAndAsyncReply.
      /// </summary>
      public override WorkspacePackageCacheModuleAgentMessage Invoke(Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > Item) => WorkspacePackageCacheModuleAgentMessage.NewComplete(Item);
      internal static readonly CompleteMessageFactory CompleteMessageInstance = new CompleteMessageFactory();
   }
   
   [Serializable]
   internal sealed class SuccessResult: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerNonUserCode]
      internal SuccessResult()
      {
      }
      
      /// <summary>
      /// Completes the activation with unit for CompleteAsyncHandler's wait on the Complete reply.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt) => AsyncActivation< Microsoft.FSharp.Core.Unit >.Success( ctxt, null);
      internal static readonly SuccessResult SuccessResultInstance = new SuccessResult();
   }
   
   [Serializable]
   internal sealed class ZeroResultComputation: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      [DebuggerNonUserCode]
      internal ZeroResultComputation()
      {
      }
      
      /// <summary>
      /// Wraps SuccessResult as an async used after the Complete reply.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg19) => AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( SuccessResult.SuccessResultInstance );
      internal static readonly ZeroResultComputation ZeroResultComputationInstance = new ZeroResultComputation();
   }
   
   [Serializable]
   internal sealed class ZeroResultBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      [DebuggerNonUserCode]
      internal ZeroResultBinding(FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
         {this.computation = computation;}
      
      /// <summary>
      /// Awaits the Complete reply, drops its value and yields unit.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, ZeroResultComputation.ZeroResultComputationInstance );
      
   }
   
   [Serializable]
   internal sealed class SuccessResultSecond: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerNonUserCode]
      internal SuccessResultSecond()
      {
      }
      
      /// <summary>
      /// Completes the activation with unit after the Reactor's Stopped notification.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt) => AsyncActivation< Microsoft.FSharp.Core.Unit >.Success( ctxt, null);
      internal static readonly SuccessResultSecond SuccessResultSecondInstance = new SuccessResultSecond();
   }
   
   [Serializable]
   internal sealed class ZeroResultSecond: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      [DebuggerNonUserCode]
      internal ZeroResultSecond()
      {
      }
      
      /// <summary>
      /// Wraps SuccessResultSecond as an async used by StopEventPublisher.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit _arg20) => AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( SuccessResultSecond.SuccessResultSecondInstance );
      internal static readonly ZeroResultSecond ZeroResultSecondInstance = new ZeroResultSecond();
   }
   
   [Serializable]
   internal sealed class ZeroResultSecondBinding: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation;
      [DebuggerNonUserCode]
      internal ZeroResultSecondBinding(FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
         {this.computation = computation;}
      
      /// <summary>
      /// Awaits the Reactor call, drops its value and yields unit.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation, ZeroResultSecond.ZeroResultSecondInstance );
      
   }
   
   [Serializable]
   internal sealed partial class StopEventPublisher: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Reports the stop to the Reactor and yields unit once the Reactor call finishes.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation = this.@this.options.Reactor.Invoke(Operation< PrismEvent >.NewStopped(PrismEvent.WorkspacePackageCacheModuleAgent));
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new ZeroResultSecondBinding(computation) );
      }
      
   }
   
   [Serializable]
   internal sealed class ConstantComputationThird: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation2;
      [DebuggerNonUserCode]
      internal ConstantComputationThird(FSharpAsync< Microsoft.FSharp.Core.Unit > computation2)
         {this.computation2 = computation2;}
      
      /// <summary>
      /// Returns the captured stop-event computation whatever unit argument it gets.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar0) => computation2;
   }
   
   [Serializable]
   internal sealed class SequentialComputationThird: FSharpFunc< AsyncActivation< Microsoft.FSharp.Core.Unit >, AsyncReturn >
   {
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpAsync< Microsoft.FSharp.Core.Unit > computation1;
      [DebuggerBrowsable( DebuggerBrowsableState.Never)]
      public FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2;
      [DebuggerNonUserCode]
      internal SequentialComputationThird(FSharpAsync< Microsoft.FSharp.Core.Unit > computation1, FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2)
      {
         this.computation1 = computation1;
         this.part2 = part2;
      }
      
      /// <summary>
      /// Runs the optional Complete request, then the stop-event computation; an exception in the
      /// first skips the second.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation< Microsoft.FSharp.Core.Unit > ctxt)
         => AsyncPrimitives.Bind< Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit >( ctxt, computation1, part2 );
   }
   
   [Serializable]
   internal sealed partial class CompleteAsyncHandler: FSharpFunc< Activity, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Posts Complete and waits for its reply unless the agent is already Completed or in Error.
      /// It then reports the stop to the Reactor in every case.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Activity _arg18)
      {
         bool alreadyFinished;
         // Any other state, such as Initial or Started, posts Complete; whether the state accepts
         // that message is decided by CanProcess in MessageHandler.
         switch (this.@this.state.Tag)
         {
         case WorkspacePackageCacheModuleAgentState.Tags.Completed:
         case WorkspacePackageCacheModuleAgentState.Tags.Error:
            alreadyFinished = true;
            break;
         default:
            alreadyFinished = false;
            break;
         }
         
         FSharpAsync< Microsoft.FSharp.Core.Unit > computation1;
         if (alreadyFinished)
         {
            computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
         }
         else
         {
            FSharpAsync< Microsoft.FSharp.Core.Unit > completeRequest = this.@this.PostAndAsyncReply< Microsoft.FSharp.Core.Unit >( CompleteMessageFactory.CompleteMessageInstance, Vallavan.Basis.Agent.AgentCancellation.AmbientPostToken );
            computation1 = AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new ZeroResultBinding(completeRequest) );
         }
         // The stop event runs after the Complete reply, or straight away when the agent had
         // already finished.
         FSharpAsync< Microsoft.FSharp.Core.Unit > item = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay< Microsoft.FSharp.Core.Unit >( new StopEventPublisher(this.@this) );
         FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > > part2 = new ConstantComputationThird(item);
         return AsyncPrimitives.MakeAsync< Microsoft.FSharp.Core.Unit >( new SequentialComputationThird(computation1, part2) );
      }
      
   }
   
   [Serializable]
   internal sealed partial class CompleteAsyncStarter: FSharpFunc< Microsoft.FSharp.Core.Unit, FSharpAsync< Microsoft.FSharp.Core.Unit > >
   {
      public WorkspacePackageCacheModuleAgent @this;
      /// <summary>
      /// Public completion path. It opens the CompleteAsync trace activity at Info level and runs
      /// CompleteAsyncHandler inside it.
      /// </summary>
      public override FSharpAsync< Microsoft.FSharp.Core.Unit > Invoke(Microsoft.FSharp.Core.Unit unitVar)
      {
         // Checked before trace is read, so an uninitialised trace raises FailStaticInit and is
         // never used.
         if (WorkspacePackageCacheModuleAgent.StaticInitState < 2)
         {
            LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
         }
         Activity activation = WorkspacePackageCacheModuleAgent.trace.Info("CompleteAsync");
         return ExtraTopLevelOperators.DefaultAsyncBuilder.Using< Activity, Microsoft.FSharp.Core.Unit >(activation, new CompleteAsyncHandler(this.@this));
      }
      
   }
   
}
