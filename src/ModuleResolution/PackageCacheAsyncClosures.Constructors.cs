/*
 * Builds the closure objects that run as steps of a package cache module agent's async workflows,
 * each holding the agent plus the values its step needs. Most types here gain only a constructor.
 * Two are complete: one logs a processing status with the agent's progress and reports it to an
 * optional work tracker, and the other hands back a computation it was given. The save step links
 * the rest: it builds the extraction workflow with a ForwardCacheProgress callback, turns any
 * failure other than cancellation into false, and passes that bool computation to BindCommitResult
 * with the same accessor, agent and code flag.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace ModuleResolution {
  static partial class PackageCacheAsyncClosures {
    partial class ApplyProgressStatus {
      /// <summary>
      /// Only stores the agent and the status; creating the closure changes no agent state.
      /// </summary>
      internal ApplyProgressStatus(PackageCacheModuleAgent @this, PackageCacheProcessingStatus status) {
        this.@this = @this;
        this.status = status;
      }
    }

    /// <summary>
    /// Tells the log and the work tracker of a status, with the agent's progress as it stands
    /// after the status was applied.
    /// </summary>
    internal sealed class NotifyProgressStatus : FSharpFunc<Unit, FSharpAsync<Unit>> {
      public PackageCacheModuleAgent @this;
      public PackageCacheProcessingStatus status;
      internal NotifyProgressStatus(PackageCacheModuleAgent @this, PackageCacheProcessingStatus status) {
        this.@this = @this;
        this.status = status;
      }
      /// <summary>
      /// The work happens while Invoke runs, and the returned async only completes, so the log and
      /// the report happen when the closure is called, not when its result is awaited.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        this.@this.options.Logger.Verbose("{agent:l} {status:l} ({progress}).", this.@this.agentDescriptor, this.status.ToString(), this.@this.Progress);
        // With no work tracker set, only the log line is written.
        if (this.@this.options.WorkTracker != null) {
          this.@this.options.WorkTracker.Value.Report(new ProgressInfo($"{this.@this.agentDescriptor}: {this.status}", this.@this.Progress));
        }
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>Ignores its unit argument and returns the stored computation.</summary>
    internal sealed class ReturnStatusComputation : FSharpFunc<Unit, FSharpAsync<Unit>> {
      public FSharpAsync<Unit> computation;
      internal ReturnStatusComputation(FSharpAsync<Unit> computation) {
        this.computation = computation;
      }
      /// <summary>
      /// Hands back the same instance on every call; F# async values are cold, so each start runs
      /// the computation again.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar) => computation;
    }

    partial class HandlePackageProcessingAsync {
      /// <summary>
      /// Holds a PackageProcessingStatus, not the PackageCacheProcessingStatus kept by the two
      /// status closures above.
      /// </summary>
      internal HandlePackageProcessingAsync(PackageCacheModuleAgent @this, PackageProcessingStatus status) {
        this.@this = @this;
        this.status = status;
      }
    }

    partial class PackageProcessingDelay {
      internal PackageProcessingDelay(PackageCacheModuleAgent @this) {
        this.@this = @this;
      }
    }

    partial class ForwardCacheProgress {
      internal ForwardCacheProgress(PackageCacheModuleAgent @this) {
        this.@this = @this;
      }
    }

    partial class ForwardPackageProgress {
      internal ForwardPackageProgress(PackageCacheModuleAgent @this) {
        this.@this = @this;
      }
    }

    partial class HandleCommitResult {
      internal HandleCommitResult(PackageCacheModuleAgent @this, IFileAccessor packageAccessor, ChannelAgent<PackageCacheModuleAgentMessage> agent, bool allowCode) {
        this.@this = @this;
        this.packageAccessor = packageAccessor;
        this.agent = agent;
        this.allowCode = allowCode;
      }
    }

    partial class BindCommitResult {
      /// <summary>
      /// The computation is the bool workflow built in PackageSaveContext.Invoke: true when
      /// extraction finished, false when it failed and was logged.
      /// </summary>
      internal BindCommitResult(PackageCacheModuleAgent @this, IFileAccessor packageAccessor, ChannelAgent<PackageCacheModuleAgentMessage> agent, bool allowCode, FSharpAsync<bool> computation) {
        this.@this = @this;
        this.packageAccessor = packageAccessor;
        this.agent = agent;
        this.allowCode = allowCode;
        this.computation = computation;
      }
    }

    partial class PackageSaveContext {
      internal PackageSaveContext(PackageCacheModuleAgent @this, IFileAccessor packageAccessor, ChannelAgent<PackageCacheModuleAgentMessage> agent, PackageSignature signature, PackageArchive packageArchive, bool allowCode, FileName specificPackageCacheDir) {
        this.@this = @this;
        this.packageAccessor = packageAccessor;
        this.agent = agent;
        this.signature = signature;
        this.packageArchive = packageArchive;
        this.allowCode = allowCode;
        this.specificPackageCacheDir = specificPackageCacheDir;
      }

      /// <summary>
      /// Extracts the package into its cache folder and commits it; whether that worked goes on
      /// to HandleCommitResult.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        // Only builds the extraction workflow; nothing is extracted until it is started inside the
        // task below.
        FSharpAsync<PackageCommit> extraction = PackageCache.extractPackageAsync(this.@this.options.FileSystem, this.specificPackageCacheDir.Path, this.packageArchive, this.signature, this.allowCode, new ForwardCacheProgress(this.@this), this.@this.options.Logger);
        // The agent and the package path are read into locals now, so the lambda sees their values
        // as of this call.
        PackageCacheModuleAgent self = this.@this;
        FilePath package = this.packageAccessor.Path;
        FSharpAsync<bool> computation = Asyncs.FromTask<bool>(async ct => {
          try {
            // Runs under the token the lambda receives; the PackageCommit result is discarded,
            // because only success matters here.
            await FSharpAsync.StartAsTask(extraction, null, ct);
            return true;
          } catch (Exception ex) when (ex is not OperationCanceledException) {
            self.options.Logger.Error(ex, "{agent:l} could not cache package file {package}.", self.agentDescriptor, package.Name);
            return false;
          }
        });
        // Returns without running anything; when started, the async hands its activation to
        // BindCommitResult.
        return AsyncPrimitives.MakeAsync<Unit>(new BindCommitResult(this.@this, this.packageAccessor, this.agent, this.allowCode, computation));
      }
    }
  }
}
