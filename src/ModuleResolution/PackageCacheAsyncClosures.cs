/*
 * Closure objects that carry a package cache agent's progress updates and package-commit outcome
 * through F# async workflows. Each class wraps one step as an FSharpFunc: some build an
 * FSharpAsync from captured values, others are activation bodies that MakeAsync turns into an
 * FSharpAsync and that chain steps with AsyncPrimitives.Bind. Progress statuses are first written
 * into the agent's packageExtractionProgress and symbolPartitionProgress fields, and then a
 * notification step runs. After a commit, a false result moves the agent into a Failed state. A
 * true result logs the cached file and then posts ProcessDirectory to the agent's channel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Numerics;
using Microsoft.FSharp;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Unit = Microsoft.FSharp.Core.Unit;
using Operators = Microsoft.FSharp.Core.Operators;
using ExtraTopLevelOperators = Microsoft.FSharp.Core.ExtraTopLevelOperators;


namespace ModuleResolution {
  static partial class PackageCacheAsyncClosures {
    /// <summary>
    /// Activation body that runs computation1 and, once it completes with unit, calls part2 and
    /// continues with the async part2 returns, all under the same activation context.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindThenAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      /// <summary>
      /// First step; it must complete before part2 is called, so its side effects are visible to
      /// whatever part2 builds.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;
      /// <summary>
      /// Continuation that gets the unit result of computation1 and returns the next computation to
      /// run.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;
      [DebuggerNonUserCodeAttribute]
      internal BindThenAsync(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }
      /// <summary>
      /// Bind passes ctxt through, so cancellation and the success, error and cancel continuations
      /// of the caller also apply to both steps.
      /// </summary>
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
      }
      
    }
    
    [global::System.Serializable]
    internal sealed partial class ApplyProgressStatus : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Agent whose progress fields this closure mutates; several closures share it, so writes
      /// here are seen by later notification steps.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Status whose Tag picks which agent field, if any, is updated before the notification runs.
      /// </summary>
      public global::Vallavan.Workspace.PackageCacheProcessingStatus status;
      /// <summary>
      /// Runs when the delayed async starts, so the field writes in the switch happen at run time
      /// rather than when the async was built. It then returns a workflow that does nothing more
      /// for the chosen case and runs NotifyProgressStatus afterwards.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> a;
        // Only tags 3, 4 and 5 change agent state; every other tag goes straight to the
        // notification with the fields left as they were.
        switch (this.status.Tag) {
          // Tag 3 carries the extraction progress in item2, which replaces
          // packageExtractionProgress outright.
          case 3: {
            global::Vallavan.Workspace.PackageCacheProcessingStatus.ExtractingPackageFile extractingPackageFile = (global::Vallavan.Workspace.PackageCacheProcessingStatus.ExtractingPackageFile)this.status;
            global::Vallavan.Basis.ProgressIndex progressIndex0 = extractingPackageFile.item2;
            this.@this.packageExtractionProgress = progressIndex0;
            a = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            break;
          }
          // Tag 4 carries symbol partition progress; the field is a value option, so storing it
          // turns a previous ValueNone into ValueSome.
          case 4: {
            global::Vallavan.Workspace.PackageCacheProcessingStatus.PartitioningSymbolFile partitioningSymbolFile = (global::Vallavan.Workspace.PackageCacheProcessingStatus.PartitioningSymbolFile)this.status;
            global::Vallavan.Basis.ProgressIndex progressIndex0 = partitioningSymbolFile.item2;
            // After this write, symbolPartitionProgress stays ValueSome until something outside
            // these shown paths resets it; case 5 keeps it Some.
            this.@this.symbolPartitionProgress = global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Basis.ProgressIndex>.NewValueSome(progressIndex0);
            a = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            break;
          }
          // Tag 5 carries no progress value. Instead it moves both stored progress values to their
          // Completed form.
          case 5: {
            // Extraction progress is a plain value, so it is always replaced by its Completed
            // form.
            this.@this.packageExtractionProgress = this.@this.packageExtractionProgress.Completed;
            global::Vallavan.Workspace.PackageCacheModuleAgent self = this.@this;
            // Partition progress may never have been reported. For example, ValueNone stays
            // ValueNone, while ValueSome p becomes ValueSome p.Completed, so no completed
            // partition is invented.
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Basis.ProgressIndex> partitionProgress = this.@this.symbolPartitionProgress;
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Basis.ProgressIndex> completedProgress;
            if (partitionProgress.IsSome) {
              completedProgress = global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Basis.ProgressIndex>.NewValueSome(partitionProgress.Item.Completed);
            }
            else {
              completedProgress = global::Microsoft.FSharp.Core.FSharpValueOption<global::Vallavan.Basis.ProgressIndex>.ValueNone;
            }
            self.symbolPartitionProgress = completedProgress;
            a = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            break;
          }
          // Unmatched tags yield a no-op step, so the same notification chain below runs for every
          // status.
          default:
            a = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            break;
        }
        // a0 holds the already-applied state change; its async only completes with unit.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> a0 = a;
        // Delay means NotifyProgressStatus is not invoked until a0 has finished, so it observes
        // the fields as updated above.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> a1 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheAsyncClosures.NotifyProgressStatus(this.@this, this.status));
        global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> a2 = new global::ModuleResolution.PackageCacheAsyncClosures.ReturnStatusComputation(a1);
        // The result runs a0 and then a1 in order, as a single FSharpAsync.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheAsyncClosures.BindThenAsync(a0, a2));
      }
      
    }
    
    /// <summary>
    /// Activation body that completes at once with the unit result; F# represents unit as null,
    /// which is why null is passed to Success.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SucceedUnitActivation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [DebuggerNonUserCodeAttribute]
      internal SucceedUnitActivation() { }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
      }
      /// <summary>
      /// Shared instance; the class captures nothing, so one object serves every use.
      /// </summary>
      internal static readonly global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitActivation Instance = new global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitActivation();
    }
    
    /// <summary>
    /// Continuation that ignores its unit argument and returns an async that succeeds immediately,
    /// used as the tail of a Bind.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SucceedUnitAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      [DebuggerNonUserCodeAttribute]
      internal SucceedUnitAsync() { }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg10) {
        // Wraps the shared activation body rather than allocating a new one per call.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitActivation.Instance);
      }
      internal static readonly global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitAsync Instance = new global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitAsync();
    }
    
    /// <summary>
    /// Activation body that runs computation and then finishes with unit through SucceedUnitAsync,
    /// so the caller sees completion only after computation ends.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AwaitThenReturnUnit : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [DebuggerNonUserCodeAttribute]
      internal AwaitThenReturnUnit(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) {
        this.computation = computation;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // Any exception or cancellation raised by computation flows to ctxt through Bind, and the
        // unit continuation is then skipped.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitAsync.Instance);
      }
      
    }
    
    [global::System.Serializable]
    internal sealed partial class HandlePackageProcessingAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Agent whose handlePackageProgressAsync receives the wrapped status.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Package-level status that is lifted into the agent's cache status type before being
      /// handled.
      /// </summary>
      public global::Vallavan.Workspace.PackageProcessingStatus status;
      /// <summary>
      /// Called by Delay when the workflow starts, so handlePackageProgressAsync is called at run
      /// time and not when the closure is created.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        // NewPackageProcessing wraps the package status as one case of the cache status union, so
        // a single handler serves both kinds of update.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> a = this.@this.handlePackageProgressAsync(global::Vallavan.Workspace.PackageCacheProcessingStatus.NewPackageProcessing(this.status));
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheAsyncClosures.AwaitThenReturnUnit(a));
      }
      
    }
    
    [global::System.Serializable]
    internal sealed partial class PackageProcessingDelay : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Agent captured for each status this function receives.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Maps a status to a deferred workflow; nothing touches the agent until the returned async
      /// is run.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Workspace.PackageProcessingStatus status) {
        // Capturing status in a fresh HandlePackageProcessingAsync per call keeps each run bound
        // to its own status.
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheAsyncClosures.HandlePackageProcessingAsync(this.@this, status));
      }
    }
    
    /// <summary>
    /// Activation body that succeeds with unit (null) as soon as it is invoked.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CompleteUnitActivation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [DebuggerNonUserCodeAttribute]
      internal CompleteUnitActivation() { }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
      }
      /// <summary>
      /// Single shared instance, since the body holds no state.
      /// </summary>
      internal static readonly global::ModuleResolution.PackageCacheAsyncClosures.CompleteUnitActivation Instance = new global::ModuleResolution.PackageCacheAsyncClosures.CompleteUnitActivation();
    }
    
    /// <summary>
    /// Unit continuation that yields an immediately completing async; it is the tail used by
    /// AwaitThenCompleteUnit.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CompleteUnitAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      [DebuggerNonUserCodeAttribute]
      internal CompleteUnitAsync() { }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg12) {
        // Reuses CompleteUnitActivation.Instance instead of allocating per call.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(global::ModuleResolution.PackageCacheAsyncClosures.CompleteUnitActivation.Instance);
      }
      internal static readonly global::ModuleResolution.PackageCacheAsyncClosures.CompleteUnitAsync Instance = new global::ModuleResolution.PackageCacheAsyncClosures.CompleteUnitAsync();
    }
    
    /// <summary>
    /// Activation body that runs computation to the end and then completes with unit through
    /// CompleteUnitAsync.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AwaitThenCompleteUnit : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [DebuggerNonUserCodeAttribute]
      internal AwaitThenCompleteUnit(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) {
        this.computation = computation;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // If computation fails, Bind reports the error to ctxt and CompleteUnitAsync is never
        // called.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, global::ModuleResolution.PackageCacheAsyncClosures.CompleteUnitAsync.Instance);
      }
      
    }
    
    [global::System.Serializable]
    internal sealed partial class ForwardCacheProgress : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Agent whose progress handler receives each status.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Passes the cache status straight to the agent, without wrapping or deferring it.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Workspace.PackageCacheProcessingStatus status) {
        // The handler is called as soon as Invoke runs; only the async it returns is left for the
        // caller to run.
        return this.@this.handlePackageProgressAsync(status);
      }
    }
    
    [global::System.Serializable]
    internal sealed partial class ForwardPackageProgress : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Agent whose progress handler receives each status.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Behaves the same as ForwardCacheProgress.Invoke: a direct call to
      /// handlePackageProgressAsync with the given status.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Workspace.PackageCacheProcessingStatus status) {
        return this.@this.handlePackageProgressAsync(status);
      }
    }
    
    /// <summary>
    /// Activation body that succeeds with unit (null) at once; AwaitThenSucceedUnitAlt reaches it
    /// through SucceedUnitAsyncAlt.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SucceedUnitActivationAlt : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [DebuggerNonUserCodeAttribute]
      internal SucceedUnitActivationAlt() { }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
      }
      /// <summary>
      /// Stateless, so one shared instance is used.
      /// </summary>
      internal static readonly global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitActivationAlt Instance = new global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitActivationAlt();
    }
    
    /// <summary>
    /// Unit continuation returning an async that completes at once, built from the shared
    /// SucceedUnitActivationAlt body.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SucceedUnitAsyncAlt : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      [DebuggerNonUserCodeAttribute]
      internal SucceedUnitAsyncAlt() { }
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg16) {
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitActivationAlt.Instance);
      }
      internal static readonly global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitAsyncAlt Instance = new global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitAsyncAlt();
    }
    
    /// <summary>
    /// Activation body that awaits computation and then completes with unit; the failed-commit path
    /// uses it to wait for the state update.
    /// </summary>
    [global::System.Serializable]
    internal sealed class AwaitThenSucceedUnitAlt : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
      [DebuggerNonUserCodeAttribute]
      internal AwaitThenSucceedUnitAlt(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) {
        this.computation = computation;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // The unit result is only produced after computation ends, and any error in computation
        // goes to ctxt instead.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, global::ModuleResolution.PackageCacheAsyncClosures.SucceedUnitAsyncAlt.Instance);
      }
      
    }
    
    /// <summary>
    /// Deferred step that posts a ProcessDirectory message to the captured agent channel when it
    /// runs.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PostProcessDirectoryMessage : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Channel the message is posted to; it is set once by the constructor.
      /// </summary>
      public global::Vallavan.Basis.Agent.ChannelAgent<global::Vallavan.Workspace.PackageCacheModuleAgentMessage> agent;
      [DebuggerNonUserCodeAttribute]
      internal PostProcessDirectoryMessage(global::Vallavan.Basis.Agent.ChannelAgent<global::Vallavan.Workspace.PackageCacheModuleAgentMessage> agent) {
        this.agent = agent;
      }
      /// <summary>
      /// Runs only when the surrounding Delay is started, so the post happens after the earlier
      /// steps of the chain.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
        // Posting does not wait for the message to be handled; this step finishes once Post
        // returns.
        this.agent.Post(global::Vallavan.Workspace.PackageCacheModuleAgentMessage.ProcessDirectory, null);
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    
    /// <summary>
    /// Continuation that ignores its unit argument and always returns the same captured
    /// computation.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ReturnComputation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2;
      [DebuggerNonUserCodeAttribute]
      internal ReturnComputation(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2) {
        this.computation2 = computation2;
      }
      /// <summary>
      /// The captured async is returned as is, so each run of the outer chain runs the same
      /// computation2 object.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
        return computation2;
      }
    }
    
    /// <summary>
    /// Activation body that sequences computation1 and then the async from part2, in the same way
    /// as BindThenAsync; HandleCommitResult uses it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class BindSequentialAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;
      [DebuggerNonUserCodeAttribute]
      internal BindSequentialAsync(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2) {
        this.computation1 = computation1;
        this.part2 = part2;
      }
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // Errors in computation1 reach ctxt, and part2 is not called.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
      }
      
    }
    
    [global::System.Serializable]
    internal sealed partial class HandleCommitResult : global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Agent whose state, options and descriptor are used to report the commit outcome.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Accessor of the package file; only its Path.Name is used, in the log text.
      /// </summary>
      public global::Vallavan.FileSystem.IFileAccessor packageAccessor;
      /// <summary>
      /// Channel that receives ProcessDirectory after a successful commit.
      /// </summary>
      public global::Vallavan.Basis.Agent.ChannelAgent<global::Vallavan.Workspace.PackageCacheModuleAgentMessage> agent;
      /// <summary>
      /// Only chooses which debug message is written; both branches go on to the same
      /// ProcessDirectory step.
      /// </summary>
      public bool allowCode;
      /// <summary>
      /// Continuation for the commit's boolean result. It turns false into a Failed agent state,
      /// and true into a log entry followed by a ProcessDirectory post.
      /// </summary>
      public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(bool commitOk) {
        // On failure the method returns early, so no ProcessDirectory message is posted for this
        // package.
        if (!(commitOk)) {
          // A new Exception is built to carry into the failure value; nothing throws it here.
          global::Vallavan.Workspace.PackageCacheModuleAgentFailure failure = global::Vallavan.Workspace.PackageCacheModuleAgentFailure.NewPackageCommitError(new global::System.Exception("Package commit error."));
          // updateWorkStateAsync is called right away, and its async is run by the wrapper below,
          // which completes with unit once the update finishes.
          global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> failed = this.@this.updateWorkStateAsync(global::Vallavan.Workspace.PackageCacheModuleAgentState.NewFailed(failure));
          return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheAsyncClosures.AwaitThenSucceedUnitAlt(failed));
        }
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> a;
        // The log call runs immediately inside Invoke, when the commit result arrives and before
        // ProcessDirectory is posted.
        if (this.allowCode) {
          // The two template placeholders take, in order, the agent's descriptor and the package
          // file name.
          this.@this.options.Logger.Debug<string, string>("{agent:l} cached package file {package}.", this.@this.agentDescriptor, this.packageAccessor.Path.Name);
          {
            a = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
        else {
          // Same placeholders as the other branch; only the message text differs.
          this.@this.options.Logger.Debug<string, string>("{agent:l} cached package file (with ShowMyCode=false) {package}.", this.@this.agentDescriptor, this.packageAccessor.Path.Name);
          {
            a = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
        // a0 is a no-op whose only role is to be the first step of the Bind.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> a0 = a;
        // Delay keeps the post from happening until the chain reaches this step.
        global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> a1 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheAsyncClosures.PostProcessDirectoryMessage(this.agent));
        global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> a2 = new global::ModuleResolution.PackageCacheAsyncClosures.ReturnComputation(a1);
        // Runs a0 and then the posting step, so ProcessDirectory is posted once for each
        // successful commit result.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheAsyncClosures.BindSequentialAsync(a0, a2));
      }
      
    }
    
    [global::System.Serializable]
    internal sealed partial class BindCommitResult : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
      /// <summary>
      /// Agent handed on to HandleCommitResult for logging and state updates.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Values handed on unchanged to the HandleCommitResult built in Invoke.
      /// </summary>
      public global::Vallavan.FileSystem.IFileAccessor packageAccessor;
      public global::Vallavan.Basis.Agent.ChannelAgent<global::Vallavan.Workspace.PackageCacheModuleAgentMessage> agent;
      public bool allowCode;
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Microsoft.FSharp.Control.FSharpAsync<bool> computation;
      /// <summary>
      /// Runs computation, then feeds its result to a new HandleCommitResult that holds copies of
      /// this closure's fields at the moment Invoke runs.
      /// </summary>
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
        // Errors or cancellation in computation reach ctxt directly, and then HandleCommitResult
        // is never invoked.
        return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, bool>(ctxt, computation, new global::ModuleResolution.PackageCacheAsyncClosures.HandleCommitResult(this.@this, this.packageAccessor, this.agent, this.allowCode));
      }
      
    }
    
    [global::System.Serializable]
    internal sealed partial class PackageSaveContext : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Agent for which the package is saved into the cache.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public global::Vallavan.Workspace.PackageCacheModuleAgent @this;
      /// <summary>
      /// Accessor for the package file; the same kind of value is passed on into the commit
      /// closures.
      /// </summary>
      public global::Vallavan.FileSystem.IFileAccessor packageAccessor;
      /// <summary>
      /// Channel later used to post ProcessDirectory after a successful commit.
      /// </summary>
      public global::Vallavan.Basis.Agent.ChannelAgent<global::Vallavan.Workspace.PackageCacheModuleAgentMessage> agent;
      /// <summary>
      /// Signature of the package, held with the other values of the save step.
      /// </summary>
      public global::Vallavan.Workspace.PackageSignature signature;
      /// <summary>
      /// Package archive held with the other values of the save step.
      /// </summary>
      public global::Vallavan.Workspace.PackageArchive packageArchive;
      /// <summary>
      /// Flag of the same kind that HandleCommitResult uses to choose its log message.
      /// </summary>
      public bool allowCode;
      /// <summary>
      /// Cache directory name specific to this package.
      /// </summary>
      public global::Vallavan.FileSystem.FileName specificPackageCacheDir;
    }
  }
}
