/*
 * Constructors of the closure classes through which PackageCacheAgentClosures runs a
 * WorkspacePackageCacheModuleAgent's asynchronous steps, and the state machine behind that agent's
 * asynchronous dispose. Each constructor stores its parameters unchanged in same-named fields,
 * always including the agent as @this. Each Binding class holds another class's fields plus an
 * FSharpAsync computation. TranslationsStateMachine works on the agent's cts and translationsTask
 * fields directly. It cancels the source, waits until the translation task has ended in any state,
 * and only then disposes the source, reporting the outcome through its
 * AsyncValueTaskMethodBuilder.
 */
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace ModuleResolution;

internal static partial class PackageCacheAgentClosures
{
   partial class TranslationsLoadedContinuation
   {
      /// <summary>
      /// Unlike PackageAgentContinuations' class of the same name, this one keeps only the agent
      /// and the clock, with no options field.
      /// </summary>
      internal TranslationsLoadedContinuation(WorkspacePackageCacheModuleAgent @this, System.Diagnostics.Stopwatch clock)
      {
         this.@this = @this;
         this.clock = clock;
      }
   }

   partial class LoadTranslationsBinding
   {
      internal LoadTranslationsBinding(WorkspacePackageCacheModuleAgent @this, System.Diagnostics.Stopwatch clock, FSharpAsync< FSharpList< TranslationFileMetadata > > computation)
      {
         this.@this = @this;
         this.clock = clock;
         this.computation = computation;
      }
   }

   partial class LoadTranslationsComputation
   {
      internal LoadTranslationsComputation(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class SearchPathReporter
   {
      /// <summary>
      /// physicalSearchPath may be null, which is how F# represents None.
      /// </summary>
      internal SearchPathReporter(WorkspacePackageCacheModuleAgent @this, FilePath searchPath, FSharpOption< FileName > physicalSearchPath)
      {
         this.@this = @this;
         this.searchPath = searchPath;
         this.physicalSearchPath = physicalSearchPath;
      }
   }

   partial class SearchPathReporterBinding
   {
      internal SearchPathReporterBinding(WorkspacePackageCacheModuleAgent @this, FilePath searchPath, FSharpOption< FileName > physicalSearchPath, FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
      {
         this.@this = @this;
         this.searchPath = searchPath;
         this.physicalSearchPath = physicalSearchPath;
         this.computation = computation;
      }
   }

   partial class CompilationUnitParseRequester
   {
      internal CompilationUnitParseRequester(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class StartedLogger
   {
      internal StartedLogger(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class PackageFileDiscovery
   {
      internal PackageFileDiscovery(WorkspacePackageCacheModuleAgent @this, FilePath path)
      {
         this.@this = @this;
         this.path = path;
      }
   }

   partial class ManifestCheck
   {
      /// <summary>
      /// ManifestCheck, StartActivityHandler, StoppedHandler and CompleteActivityHandler are the
      /// classes here that carry a Reply&lt;Unit&gt;.
      /// </summary>
      internal ManifestCheck(WorkspacePackageCacheModuleAgent @this, Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply)
      {
         this.@this = @this;
         this.reply = reply;
      }
   }

   partial class StartErrorHandler
   {
      internal StartErrorHandler(WorkspacePackageCacheModuleAgent @this, System.Exception ex)
      {
         this.@this = @this;
         this.ex = ex;
      }
   }

   partial class StartErrorBinding
   {
      internal StartErrorBinding(WorkspacePackageCacheModuleAgent @this, System.Exception ex, FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
      {
         this.@this = @this;
         this.ex = ex;
         this.computation = computation;
      }
   }

   partial class ErrorFlushHandler
   {
      internal ErrorFlushHandler(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class TryWithStartAsync
   {
      /// <summary>
      /// Pairs the agent with a Unit computation; unlike StartErrorBinding, it holds no exception.
      /// </summary>
      internal TryWithStartAsync(WorkspacePackageCacheModuleAgent @this, FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
      {
         this.@this = @this;
         this.computation = computation;
      }
   }

   partial class StartActivityHandler
   {
      internal StartActivityHandler(WorkspacePackageCacheModuleAgent @this, Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply)
      {
         this.@this = @this;
         this.reply = reply;
      }
   }

   partial class StoppedHandler
   {
      internal StoppedHandler(WorkspacePackageCacheModuleAgent @this, Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply)
      {
         this.@this = @this;
         this.reply = reply;
      }
   }

   partial class CompleteActivityHandler
   {
      internal CompleteActivityHandler(WorkspacePackageCacheModuleAgent @this, Vallavan.Basis.Agent.Reply< Microsoft.FSharp.Core.Unit > reply)
      {
         this.@this = @this;
         this.reply = reply;
      }
   }

   partial class CompletionSetter
   {
      internal CompletionSetter(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class CompletionBinding
   {
      internal CompletionBinding(WorkspacePackageCacheModuleAgent @this, FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
      {
         this.@this = @this;
         this.computation = computation;
      }
   }

   partial class AwaitTranslationsTask
   {
      internal AwaitTranslationsTask(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class AwaitTranslationsBinding
   {
      internal AwaitTranslationsBinding(WorkspacePackageCacheModuleAgent @this, FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
      {
         this.@this = @this;
         this.computation = computation;
      }
   }

   partial class CompilationUnitUpdateHandler
   {
      internal CompilationUnitUpdateHandler(WorkspacePackageCacheModuleAgent @this, CompilationUnitFile file)
      {
         this.@this = @this;
         this.file = file;
      }
   }

   partial class MessageHandler
   {
      internal MessageHandler(WorkspacePackageCacheModuleAgent @this, WorkspacePackageCacheModuleAgentMessage msg)
      {
         this.@this = @this;
         this.msg = msg;
      }
   }

   partial class StartIfInitial
   {
      internal StartIfInitial(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class StartIfInitialBinding
   {
      internal StartIfInitialBinding(WorkspacePackageCacheModuleAgent @this, FSharpAsync< Microsoft.FSharp.Core.Unit > computation)
      {
         this.@this = @this;
         this.computation = computation;
      }
   }

   partial class StartedEventPublisher
   {
      internal StartedEventPublisher(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class StartAsyncHandler
   {
      internal StartAsyncHandler(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class StopEventPublisher
   {
      internal StopEventPublisher(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class CompleteAsyncHandler
   {
      internal CompleteAsyncHandler(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   partial class CompleteAsyncStarter
   {
      internal CompleteAsyncStarter(WorkspacePackageCacheModuleAgent @this)
      {
         this.@this = @this;
      }
   }

   /// <summary>
   /// The agent's dispose: cancels the translation loading and waits for it to stop, whatever
   /// way it ends, then releases the token source.
   /// </summary>
   internal struct TranslationsStateMachine : IAsyncStateMachine
   {
      public WorkspacePackageCacheModuleAgent @this;
      public IcedTasks.TaskBase.TaskBaseStateMachineData< Microsoft.FSharp.Core.Unit, AsyncValueTaskMethodBuilder > Data;
      /// <summary>
      /// Is 0 before the first run and 1 while suspended on the translation task; MoveNext uses it
      /// to skip the cancel and wait when it resumes.
      /// </summary>
      int step;
      /// <summary>
      /// Kept in a field so that GetResult is called on the same awaiter after the builder resumes
      /// the machine.
      /// </summary>
      ConfiguredTaskAwaitable.ConfiguredTaskAwaiter awaiter;

      public void MoveNext()
      {
         try
         {
            if (step == 0)
            {
               // Cancelling first lets any work observing the token stop before the wait below. If
               // Cancel throws, the catch hands the exception to the builder and Dispose below is
               // skipped.
               this.@this.cts.Cancel();
               // A null translationsTask is treated as finished, so the wait completes at once and
               // execution falls through to Dispose with step still 0.
               Task translations = this.@this.translationsTask ?? Task.CompletedTask;
               // The empty ContinueWith yields a task that completes successfully once the
               // translation task ends, whether it ran to completion, faulted or was cancelled.
               // Awaiting it therefore never rethrows the translation task's exception.
               // TaskScheduler.Default runs that empty continuation on the thread pool, and
               // ConfigureAwait(false) resumes without the captured context.
               awaiter = translations.ContinueWith(_ => { }, TaskScheduler.Default).ConfigureAwait(false).GetAwaiter();
               if (!awaiter.IsCompleted)
               {
                  step = 1;
                  // On first suspension the builder moves this struct to the heap and calls
                  // MoveNext again when the wait ends; with step 1, that call goes straight to
                  // GetResult.
                  Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                  return;
               }
            }
            awaiter.GetResult();
            // Disposed only after the translation task has ended, so that task never sees its
            // token source disposed while it is still running.
            this.@this.cts.Dispose();
         }
         catch (Exception ex)
         {
            // Any exception from Cancel, the wait or Dispose becomes the result of the dispose
            // task instead of escaping MoveNext.
            Data.MethodBuilder.SetException(ex);
            return;
         }
         Data.MethodBuilder.SetResult();
      }

      /// <summary>
      /// Forwards to the builder, which uses it to hold the boxed state machine.
      /// </summary>
      public void SetStateMachine(IAsyncStateMachine stateMachine) => Data.MethodBuilder.SetStateMachine(stateMachine);
   }
}
