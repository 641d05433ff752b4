/*
 * Checks workspace module files and package manifests during discovery, and decides whether a file
 * has to be parsed. DiscoverWorkspaceFile measures a file and compares that length with the
 * agent's discoveryMap entry for the path. It starts DiscoverWorkspaceModuleAsync only for a new
 * path, a stored error or a changed length. PackageManifestBinding awaits manifest extraction and
 * passes the outcome to PackageManifestResultHandler, which posts one OnDiscovery message whether
 * extraction succeeded or failed. The remaining small classes are continuations that wrap a step's
 * value, exception or cancellation as a three-way choice and hand it to a dispatch helper, with or
 * without a compensation async.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace ModuleResolution {
  internal static partial class WorkspaceDiscoveryClosures {
    /// <summary>
    /// Binds the stored computation to the context and then hands its unit result to the shared
    /// ReturnUnitContinuation instance, so one object can serve as the body passed to MakeAsync.
    /// </summary>
    [Serializable]
    internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerNonUserCode]
      internal AsyncBindStep(FSharpAsync<Unit> computation) {
        this.computation = computation;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, WorkspaceDiscoveryClosures.ReturnUnitContinuation.ReturnUnitContinuationInstance);
      }
    }

    [Serializable]
    internal sealed partial class DiscoverWorkspaceFile : FSharpFunc<Unit, FSharpAsync<Unit>> {
      /// <summary>
      /// This path is both the discoveryMap key and the file whose length is read, and only its
      /// Name goes into log messages.
      /// </summary>
      public FilePath path;
      /// <summary>
      /// Passed unchanged to DiscoverWorkspaceModuleAsync on both parse branches and not read
      /// otherwise.
      /// </summary>
      public FSharpList<PackagePathSettingResolution> settingResolution;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WorkspaceDiscoveryAgent @this;
      public Activity span;
      /// <summary>
      /// Returns either a completed async from Zero, when the file is skipped or has an unexpected
      /// entry, or an async that runs DiscoverWorkspaceModuleAsync with the length measured here.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar) {
        long len;
        try {
          // FileLength yields an option, and None (null) marks a file the provider cannot measure.
          FSharpOption<long> fSharpOption = Vallavan.FileSystem.IFileProviderExtensions.FileLength(this.@this.Options.fileProvider, this.path);
          if (fSharpOption != null) {
            len = fSharpOption.Value;
          } else {
            // The value -1 stands for no length and -2 below for a failed lookup. These negative
            // values flow into the span tag and the stored-length check like real lengths: an Ok
            // entry stored with -1 that still measures -1 is skipped.
            len = -1L;
          }
        } catch (Exception exn) {
          // The exception is logged and does not propagate, so discovery of this file continues
          // with the sentinel length.
          ILoggerExtensions.LogException(this.@this.Options.logger, exn, "{agent:l} could not get file length during workspace discovery for file: {path}.", new object[]
          {
            this.@this.agentDescriptor,
            this.path.Name
          });
          len = -2L;
        }
        long len2 = len;
        // The tag is set on every outcome, including both sentinels, before the map is consulted.
        OTelExtensions.SetTag(this.span, "file.length", len2);
        // A path with no entry yet is always discovered, with no length comparison.
        if (!this.@this.discoveryMap.ContainsKey(this.path)) {
          this.@this.Options.logger.Debug<string, string>("{agent:l} had new workspace discovery: {path}.", this.@this.agentDescriptor, this.path.Name);
          FSharpAsync<Unit> computation = WorkspaceDiscoveryClosures.DiscoverWorkspaceModuleAsync(this.@this, this.settingResolution, this.path, len2, null);
          // This branch completes through AsyncBindStep and the shared unit continuation, while
          // the re-parse branch below uses SequenceUnitAsync instead.
          return AsyncPrimitives.MakeAsync<Unit>(new WorkspaceDiscoveryClosures.AsyncBindStep(computation));
        }
        // This line is reached only after ContainsKey found the path just above.
        WorkspaceDiscovery workspaceDiscovery = this.@this.discoveryMap[this.path];
        // Any kind other than WorkspaceModule stored under a module file's path is logged as an
        // error, and the file is left alone rather than re-parsed.
        if (!workspaceDiscovery.IsWorkspaceModule) {
          this.@this.Options.logger.Error<string, string>("{agent:l} had unexpected workspace discovery. Expected workspace module file: {path}.", this.@this.agentDescriptor, this.path.Name);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        WorkspaceDiscovery.WorkspaceModule workspaceModule = (WorkspaceDiscovery.WorkspaceModule)workspaceDiscovery;
        // item5 holds the earlier parse outcome, and item2, compared below, holds the length
        // recorded with it.
        FSharpResult<Module, Exception> item = workspaceModule.item5;
        // An Ok result with the same stored length means the earlier parse still holds, so the
        // file is skipped. A changed length causes the file to be parsed again.
        if (!item.IsError && workspaceModule.item2 == len2) {
          this.@this.Options.logger.Debug<string>("{agent:l} found existing workspace discovery with a matching path last name and file length, so ignoring.", this.@this.agentDescriptor);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // Only a stored error reaches handleMemoryIssue. An Ok entry with a different length skips
        // this step and goes straight to the re-parse. For example, an Ok entry stored at 1024
        // bytes and now measured at 2048 gets a new parse with len 2048 and no handleMemoryIssue
        // call.
        if (item.IsError) {
          Exception errorValue = item.ErrorValue;
          this.@this.handleMemoryIssue(errorValue);
        }
        // This message is logged on both paths that reach here, a stored error and an Ok entry
        // whose length differs.
        this.@this.Options.logger.Debug<string>("{agent:l} found existing workspace discovery with a matching path last name and file length but it had a parse error, so parsing new file.", this.@this.agentDescriptor);
        FSharpAsync<Unit> computation2 = WorkspaceDiscoveryClosures.DiscoverWorkspaceModuleAsync(this.@this, this.settingResolution, this.path, len2, null);
        // Same discovery call as for a new path, with the freshly measured length, but wrapped in
        // SequenceUnitAsync rather than AsyncBindStep.
        return AsyncPrimitives.MakeAsync<Unit>(new WorkspaceDiscoveryClosures.SequenceUnitAsync(computation2));
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class DiscoveryRequestHandler {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// Unpacks the path and setting resolutions from the tuple and passes them, with the captured
      /// agent, to DiscoverWorkspacePath. This method itself returns void.
      /// </summary>
      internal void Invoke(Tuple<FilePath, FSharpList<PackagePathSettingResolution>> delegateArg0) {
        WorkspaceDiscoveryClosures.DiscoverWorkspacePath(this.@this, delegateArg0.Item1, delegateArg0.Item2);
      }
    }

    /// <summary>
    /// Forwards each status unchanged to the agent's extractPackageManifestProgress and returns
    /// that async as is.
    /// </summary>
    [Serializable]
    internal sealed class PackageProgressForwarder : FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WorkspaceDiscoveryAgent @this;
      public override FSharpAsync<Unit> Invoke(PackageProcessingStatus _arg1) {
        return this.@this.extractPackageManifestProgress<PackageProcessingStatus>(_arg1);
      }
    }

    [Serializable]
    internal sealed partial class PackageManifestResultHandler : FSharpFunc<FSharpResult<Tuple<Module, string>, Exception>, FSharpAsync<Unit>> {
      /// <summary>
      /// These fields are copied in by PackageManifestBinding and used, unchanged, to build the
      /// PackageModule entry on either branch.
      /// </summary>
      public PackagePathSettingResolution settingResolution;
      public FilePath path;
      public long len;
      public DateTimeOffset timestamp;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// Used only on the success branch; the failure entry records no signature.
      /// </summary>
      public FSharpOption<PackageSignature> signature;
      /// <summary>
      /// Each branch posts one OnDiscovery message keyed by path and returns a completed async.
      /// Neither branch writes discoveryMap directly, so the result reaches the agent only through
      /// the posted message.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(FSharpResult<Tuple<Module, string>, Exception> manifestResult) {
        // This branch handles an Ok pair of the parsed module and the manifest text.
        if (!manifestResult.IsError) {
          Tuple<Module, string> resultValue = manifestResult.ResultValue;
          string item = resultValue.Item2;
          Module item2 = resultValue.Item1;
          this.@this.Options.logger.Verbose<string, string>("{agent:l} package manifest extracted ok from package file: {path}.", this.@this.agentDescriptor, this.path.Name);
          // The manifest text is kept as an XmlString source, so the successful entry carries the
          // manifest alongside the parsed module.
          NavxManifestSource originSource = NavxManifestSource.NewXmlString(item);
          WorkspaceDiscovery value = WorkspaceDiscovery.NewPackageModule(this.path, this.len, this.timestamp, FSharpOption<NavxManifestSource>.Some(originSource), this.signature, this.settingResolution, FSharpResult<Module, Exception>.NewOk(item2));
          LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.@this.contents).Post(WorkspaceDiscoveryAgentMessage.NewOnDiscovery(this.path, value), null);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        Exception errorValue = manifestResult.ErrorValue;
        // handleMemoryIssue sees the error before it is logged, the same order
        // DiscoverWorkspaceFile uses for stored errors.
        this.@this.handleMemoryIssue(errorValue);
        ILoggerExtensions.LogException(this.@this.Options.logger, errorValue, "{agent:l} package manifest extraction failed from package file: {path}.", new object[]
        {
          this.@this.agentDescriptor,
          this.path.Name
        });
        FSharpResult<Module, Exception> fsharpResult = FSharpResult<Module, Exception>.NewError(errorValue);
        FSharpResult<Module, Exception> moduleResult = fsharpResult;
        // The failure entry keeps path, len, timestamp and settingResolution but passes null
        // (None) for both the manifest source and the signature, even when a signature was
        // captured, and stores the exception as an Error result.
        WorkspaceDiscovery failedValue = WorkspaceDiscovery.NewPackageModule(this.path, this.len, this.timestamp, null, null, this.settingResolution, moduleResult);
        LanguagePrimitives.IntrinsicFunctions.CheckThis(this.@this.@this.contents).Post(WorkspaceDiscoveryAgentMessage.NewOnDiscovery(this.path, failedValue), null);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed partial class PackageManifestBinding : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      public PackagePathSettingResolution settingResolution;
      public FilePath path;
      public long len;
      public DateTimeOffset timestamp;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public WorkspaceDiscoveryAgent @this;
      public FSharpOption<PackageSignature> signature;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<FSharpResult<Tuple<Module, string>, Exception>> computation;
      /// <summary>
      /// Binds the extraction and builds a fresh PackageManifestResultHandler from the captured
      /// values to receive its result, so each run gets its own handler carrying the same path,
      /// length and timestamp.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit, FSharpResult<Tuple<Module, string>, Exception>>(ctxt, this.computation, new WorkspaceDiscoveryClosures.PackageManifestResultHandler(this.settingResolution, this.path, this.len, this.timestamp, this.@this, this.signature));
      }
    }

    /// <summary>
    /// Completes the context at once with a unit (null) result and does no work. Having no state,
    /// it is shared through the static Instance.
    /// </summary>
    [Serializable]
    internal sealed class CompletedAsyncStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
      [DebuggerNonUserCode]
      internal CompletedAsyncStep() {
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
        return AsyncActivation<Unit>.Success(ctxt, null);
      }
      internal static readonly WorkspaceDiscoveryClosures.CompletedAsyncStep Instance = new WorkspaceDiscoveryClosures.CompletedAsyncStep();
    }

    [Serializable]
    internal sealed partial class PackageStreamStep : FSharpFunc<Unit, FSharpAsync<Unit>> {
      /// <summary>
      /// The constructor only stores the stream; nothing here opens, reads or disposes it.
      /// </summary>
      public Stream packageStream;
      [DebuggerNonUserCode]
      internal PackageStreamStep(Stream packageStream) {
        this.packageStream = packageStream;
      }
    }

    /// <summary>
    /// Success continuation: Invoke tags the outcome as Choice1Of3 with unit and passes it, along
    /// with compResult and the three handlers, to DispatchChoice. The two sibling classes below do
    /// the same for an exception as Choice2Of3 and a cancellation as Choice3Of3, so one instance of
    /// each covers every way an async step can end.
    /// </summary>
    [Serializable]
    internal sealed class ChoiceResultContinuation<TNext, TError, TCancel> : FSharpFunc<Unit, Unit> where TError : Exception {
      /// <summary>
      /// The earlier outcome, given to DispatchChoice alongside the new choice.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpChoice<TNext, TError, TCancel> compResult;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<TNext, Unit> tupledArg0;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> tupledArg1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<TCancel, Unit> tupledArg2;
      [DebuggerNonUserCode]
      internal ChoiceResultContinuation(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
        this.compResult = compResult;
        this.tupledArg0 = tupledArg0;
        this.tupledArg1 = tupledArg1;
        this.tupledArg2 = tupledArg2;
      }
      public override Unit Invoke(Unit unitVar0) {
        WorkspaceDiscoveryClosures.DispatchChoice<TNext, TError, TCancel, Exception, Exception>(this.compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3(null), this.tupledArg0, this.tupledArg1, this.tupledArg2);
        return null;
      }
    }

    /// <summary>
    /// Error counterpart of ChoiceResultContinuation: it wraps the caught exception as Choice2Of3
    /// and passes the same four values to DispatchChoice.
    /// </summary>
    [Serializable]
    internal sealed class ExceptionContinuation<TNext, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpChoice<TNext, TError, TCancel> compResult;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<TNext, Unit> tupledArg0;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> tupledArg1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<TCancel, Unit> tupledArg2;
      [DebuggerNonUserCode]
      internal ExceptionContinuation(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
        this.compResult = compResult;
        this.tupledArg0 = tupledArg0;
        this.tupledArg1 = tupledArg1;
        this.tupledArg2 = tupledArg2;
      }
      public override Unit Invoke(Exception exn) {
        WorkspaceDiscoveryClosures.DispatchChoice<TNext, TError, TCancel, Exception, Exception>(this.compResult, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), this.tupledArg0, this.tupledArg1, this.tupledArg2);
        return null;
      }
    }

    /// <summary>
    /// Cancellation counterpart: it wraps the OperationCanceledException as Choice3Of3, which is
    /// why DispatchChoice's last type argument here is OperationCanceledException rather than
    /// Exception.
    /// </summary>
    [Serializable]
    internal sealed class CancellationContinuation<TNext, TError, TCancel> : FSharpFunc<OperationCanceledException, Unit> where TError : Exception {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpChoice<TNext, TError, TCancel> compResult;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<TNext, Unit> tupledArg0;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> tupledArg1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<TCancel, Unit> tupledArg2;
      [DebuggerNonUserCode]
      internal CancellationContinuation(FSharpChoice<TNext, TError, TCancel> compResult, FSharpFunc<TNext, Unit> tupledArg0, FSharpFunc<Exception, Unit> tupledArg1, FSharpFunc<TCancel, Unit> tupledArg2) {
        this.compResult = compResult;
        this.tupledArg0 = tupledArg0;
        this.tupledArg1 = tupledArg1;
        this.tupledArg2 = tupledArg2;
      }
      public override Unit Invoke(OperationCanceledException exn) {
        WorkspaceDiscoveryClosures.DispatchChoice<TNext, TError, TCancel, Exception, OperationCanceledException>(this.compResult, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), this.tupledArg0, this.tupledArg1, this.tupledArg2);
        return null;
      }
    }

    /// <summary>
    /// Success continuation for a step with a compensation async: it passes the compensation, the
    /// unit value as Choice1Of3 and all three handlers to DispatchAfterCompensation.
    /// </summary>
    [Serializable]
    internal sealed class CompensatedContinuation : FSharpFunc<Unit, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> onNext;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> onError;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<OperationCanceledException, Unit> onCancel;
      [DebuggerNonUserCode]
      internal CompensatedContinuation(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
        this.compensation = compensation;
        this.onNext = onNext;
        this.onError = onError;
        this.onCancel = onCancel;
      }
      public override Unit Invoke(Unit x) {
        WorkspaceDiscoveryClosures.DispatchAfterCompensation<Unit, Exception, OperationCanceledException>(this.compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice1Of3(x), this.onNext, this.onError, this.onCancel);
        return null;
      }
    }

    /// <summary>
    /// Error counterpart: it passes the exception as Choice2Of3 to DispatchAfterCompensation with
    /// the same compensation and handlers.
    /// </summary>
    [Serializable]
    internal sealed class CompensatedErrorContinuation : FSharpFunc<Exception, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> onNext;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> onError;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<OperationCanceledException, Unit> onCancel;
      [DebuggerNonUserCode]
      internal CompensatedErrorContinuation(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
        this.compensation = compensation;
        this.onNext = onNext;
        this.onError = onError;
        this.onCancel = onCancel;
      }
      public override Unit Invoke(Exception exn) {
        WorkspaceDiscoveryClosures.DispatchAfterCompensation<Unit, Exception, OperationCanceledException>(this.compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice2Of3(exn), this.onNext, this.onError, this.onCancel);
        return null;
      }
    }

    /// <summary>
    /// Cancellation counterpart: it passes the OperationCanceledException as Choice3Of3 to
    /// DispatchAfterCompensation with the same compensation and handlers.
    /// </summary>
    [Serializable]
    internal sealed class CompensatedCancelContinuation : FSharpFunc<OperationCanceledException, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> compensation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> onNext;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Exception, Unit> onError;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<OperationCanceledException, Unit> onCancel;
      [DebuggerNonUserCode]
      internal CompensatedCancelContinuation(FSharpAsync<Unit> compensation, FSharpFunc<Unit, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
        this.compensation = compensation;
        this.onNext = onNext;
        this.onError = onError;
        this.onCancel = onCancel;
      }
      public override Unit Invoke(OperationCanceledException exn) {
        WorkspaceDiscoveryClosures.DispatchAfterCompensation<Unit, Exception, OperationCanceledException>(this.compensation, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), this.onNext, this.onError, this.onCancel);
        return null;
      }
    }
  }
}
