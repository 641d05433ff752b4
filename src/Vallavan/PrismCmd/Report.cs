/*
 * Builds the temporary workspace symbol index that a report runs against, as a chain of F# async
 * steps, along with continuation objects that pass each step's outcome onward.
 * StartupComputationBody starts the workspace under a Spectre.Console progress display and awaits
 * the resulting symbol index reference. BindResetRef then feeds that reference to
 * StrictIndexBuilder, which may reject it in strict mode before deferring to TempIndexFactory for
 * the construction. Each class stores its inputs in public fields when constructed and does its
 * work only when Invoke runs, so nothing happens until the composed async is started. The
 * continuation classes forward success, exception or cancellation into DispatchChoice or
 * DispatchAfterCompensation.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Spectre.Console;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Workspace;

namespace Vallavan.PrismCmd;

public static partial class Report {

  internal sealed partial class TempIndexFactory : FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>> {
    /// <summary>
    /// Reads symbols.Value when this step runs, not when the factory is created, so the index wraps
    /// whatever the reference holds at that point. The finished index is returned as an async that
    /// completes immediately through SuccessResult.
    /// </summary>
    public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(Unit unitVar) {
      var index = new TempWorkspaceSymbolIndex(symbols.Value, packageCacheHelper);
      return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new SuccessResult(index));
    }
  }

  /// <summary>
  /// Wraps an already built async as a function taking unit, which is the shape Bind needs for the
  /// step that follows a unit-producing one.
  /// </summary>
  internal sealed class ComputationReturner : FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>> {
    public FSharpAsync<TempWorkspaceSymbolIndex> computation;

    internal ComputationReturner(FSharpAsync<TempWorkspaceSymbolIndex> computation) {
      this.computation = computation;
    }

    public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(Unit unitVar) {
      return computation;
    }
  }

  /// <summary>
  /// Runs first, and once it yields unit, calls rest to get and run the async whose index becomes
  /// the result of the whole bind.
  /// </summary>
  internal sealed class BindComputation : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn> {
    public FSharpAsync<Unit> first;
    public FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>> rest;

    internal BindComputation(FSharpAsync<Unit> first, FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>> rest) {
      this.first = first;
      this.rest = rest;
    }

    public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt) {
      return AsyncPrimitives.Bind<TempWorkspaceSymbolIndex, Unit>(ctxt, first, rest);
    }
  }

  /// <summary>
  /// Receives the workspace symbol reference once startup has finished and turns it into the
  /// temporary index, refusing in strict mode a workspace that has compilation-unit errors.
  /// </summary>
  internal sealed class StrictIndexBuilder : FSharpFunc<ResetRef<WorkspaceSymbolIndex>, FSharpAsync<TempWorkspaceSymbolIndex>> {
    public bool isStrict;
    public TempPackageCacheHelper packageCacheHelper;

    internal StrictIndexBuilder(bool isStrict, TempPackageCacheHelper packageCacheHelper) {
      this.isStrict = isStrict;
      this.packageCacheHelper = packageCacheHelper;
    }

    public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(ResetRef<WorkspaceSymbolIndex> symbols) {
      // With isStrict true, a count of 3 throws and no temporary index is built. A count of 0, or
      // any count with isStrict false, goes on to the build step.
      if (isStrict && symbols.Value.CompilationUnitErrorCount > 0) {
        throw new StrictSymbolIndexingException(symbols.Value, null);
      }

      // Zero completes at once with unit, so binding it first adds no work. The index itself is
      // created only when the delayed factory runs after it.
      FSharpAsync<Unit> check = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      // Delay keeps TempIndexFactory from running here. It is invoked when the bound async reaches
      // this step, with the same helper and reference this builder received.
      FSharpAsync<TempWorkspaceSymbolIndex> build =
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<TempWorkspaceSymbolIndex>(new TempIndexFactory(packageCacheHelper, symbols));
      return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new BindComputation(check, new ComputationReturner(build)));
    }
  }

  /// <summary>
  /// Runs the awaited startup computation before StrictIndexBuilder, so the strict check sees the
  /// reference that startup produced.
  /// </summary>
  internal sealed class BindResetRef : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn> {
    public bool isStrict;
    public TempPackageCacheHelper packageCacheHelper;
    public FSharpAsync<ResetRef<WorkspaceSymbolIndex>> computation;

    internal BindResetRef(bool isStrict, TempPackageCacheHelper packageCacheHelper, FSharpAsync<ResetRef<WorkspaceSymbolIndex>> computation) {
      this.isStrict = isStrict;
      this.packageCacheHelper = packageCacheHelper;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt) {
      return AsyncPrimitives.Bind<TempWorkspaceSymbolIndex, ResetRef<WorkspaceSymbolIndex>>(
        ctxt, computation, new StrictIndexBuilder(isStrict, packageCacheHelper));
    }
  }

  /// <summary>
  /// Body of the index startup async. The three fields are passed on unchanged to BindResetRef and
  /// from there to StrictIndexBuilder.
  /// </summary>
  internal sealed class StartupComputationBody : FSharpFunc<Unit, FSharpAsync<TempWorkspaceSymbolIndex>> {
    public bool isStrict;
    public TempPackageCacheHelper packageCacheHelper;
    public IWorkspaceStartupAgent workspaceStartupAgent;

    internal StartupComputationBody(bool isStrict, TempPackageCacheHelper packageCacheHelper, IWorkspaceStartupAgent workspaceStartupAgent) {
      this.isStrict = isStrict;
      this.packageCacheHelper = packageCacheHelper;
      this.workspaceStartupAgent = workspaceStartupAgent;
    }

    public override FSharpAsync<TempWorkspaceSymbolIndex> Invoke(Unit unitVar) {
      // Each invocation creates a new progress display, using the columns from ProgressColumns.
      Progress progress = AnsiConsole.Progress().Columns(ProgressColumns());
      // StartAsync runs the workspace startup task while the progress display is live. AwaitTask
      // turns the resulting Task into an F# async so it can be bound to the rest of the chain.
      FSharpAsync<ResetRef<WorkspaceSymbolIndex>> symbols =
        FSharpAsync.AwaitTask<ResetRef<WorkspaceSymbolIndex>>(
          progress.StartAsync<ResetRef<WorkspaceSymbolIndex>>(new StartWorkspaceTask(workspaceStartupAgent).Invoke));
      return AsyncPrimitives.MakeAsync<TempWorkspaceSymbolIndex>(new BindResetRef(isStrict, packageCacheHelper, symbols));
    }
  }

  /// <summary>
  /// Completes an activation immediately with the value stored at construction. TempIndexFactory
  /// uses it to return the index it has just created.
  /// </summary>
  internal sealed class SuccessResult : FSharpFunc<AsyncActivation<TempWorkspaceSymbolIndex>, AsyncReturn> {
    public TempWorkspaceSymbolIndex value;

    internal SuccessResult(TempWorkspaceSymbolIndex value) {
      this.value = value;
    }

    public override AsyncReturn Invoke(AsyncActivation<TempWorkspaceSymbolIndex> ctxt) {
      return AsyncActivation<TempWorkspaceSymbolIndex>.Success(ctxt, value);
    }
  }

  /// <summary>
  /// Shared stateless instance that completes a unit activation at once. Unit is represented by
  /// null, so null here is the normal success value.
  /// </summary>
  internal sealed class UnitSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn> {
    internal static readonly UnitSuccess Instance = new UnitSuccess();

    internal UnitSuccess() {
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) {
      return AsyncActivation<Unit>.Success(ctxt, null);
    }
  }

  internal sealed partial class PackageCacheDelay : FSharpFunc<Unit, FSharpAsync<Unit>> {
    /// <summary>
    /// Helper stored for the delayed package-cache step and held until this function is invoked.
    /// </summary>
    public TempPackageCacheHelper packageCacheHelper;

    internal PackageCacheDelay(TempPackageCacheHelper packageCacheHelper) {
      this.packageCacheHelper = packageCacheHelper;
    }
  }

  /// <summary>
  /// Sends a normal completion into DispatchChoice. The stored result and handlers pass through
  /// unchanged, and the extra choice is set to its first case carrying unit, which marks the step
  /// in between as having succeeded.
  /// </summary>
  internal sealed class Choice1Continuation<TResult, TError, TCancel> : FSharpFunc<Unit, Unit> where TError : Exception {
    public FSharpChoice<TResult, TError, TCancel> result;
    public FSharpFunc<TResult, Unit> onSuccess;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<TCancel, Unit> onCancel;

    internal Choice1Continuation(FSharpChoice<TResult, TError, TCancel> result, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel) {
      this.result = result;
      this.onSuccess = onSuccess;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(Unit unitVar) {
      DispatchChoice<TResult, TError, TCancel, Exception, Exception>(
        result, FSharpChoice<Unit, Exception, Exception>.NewChoice1Of3(null), onSuccess, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Works like Choice1Continuation, but marks the outcome of the step in between as the second
  /// case, carrying the caught exception, while result keeps its original case.
  /// </summary>
  internal sealed class ExceptionContinuation<TResult, TError, TCancel> : FSharpFunc<Exception, Unit> where TError : Exception {
    public FSharpChoice<TResult, TError, TCancel> result;
    public FSharpFunc<TResult, Unit> onSuccess;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<TCancel, Unit> onCancel;

    internal ExceptionContinuation(FSharpChoice<TResult, TError, TCancel> result, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel) {
      this.result = result;
      this.onSuccess = onSuccess;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(Exception exn) {
      DispatchChoice<TResult, TError, TCancel, Exception, Exception>(
        result, FSharpChoice<Unit, Exception, Exception>.NewChoice2Of3(exn), onSuccess, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Cancellation counterpart. The outcome is the third case holding the
  /// OperationCanceledException, and DispatchChoice uses that exception type for the third slot
  /// instead of Exception.
  /// </summary>
  internal sealed class CancelContinuation<TResult, TError, TCancel> : FSharpFunc<OperationCanceledException, Unit> where TError : Exception {
    public FSharpChoice<TResult, TError, TCancel> result;
    public FSharpFunc<TResult, Unit> onSuccess;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<TCancel, Unit> onCancel;

    internal CancelContinuation(FSharpChoice<TResult, TError, TCancel> result, FSharpFunc<TResult, Unit> onSuccess, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel) {
      this.result = result;
      this.onSuccess = onSuccess;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(OperationCanceledException exn) {
      DispatchChoice<TResult, TError, TCancel, Exception, OperationCanceledException>(
        result, FSharpChoice<Unit, Exception, OperationCanceledException>.NewChoice3Of3(exn), onSuccess, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Wraps a produced index as the first case of the outcome choice and passes it, with
  /// compensation and the three handlers, to DispatchAfterCompensation. A successful result
  /// therefore takes the same route as the failure cases.
  /// </summary>
  internal sealed class ContinuationOnSuccess : FSharpFunc<TempWorkspaceSymbolIndex, Unit> {
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<TempWorkspaceSymbolIndex, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal ContinuationOnSuccess(FSharpAsync<Unit> compensation, FSharpFunc<TempWorkspaceSymbolIndex, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(TempWorkspaceSymbolIndex x) {
      DispatchAfterCompensation<TempWorkspaceSymbolIndex, Exception, OperationCanceledException>(
        compensation, FSharpChoice<TempWorkspaceSymbolIndex, Exception, OperationCanceledException>.NewChoice1Of3(x), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Error case of this set of three. The exception becomes the second case before
  /// DispatchAfterCompensation receives it along with compensation.
  /// </summary>
  internal sealed class ContinuationOnException : FSharpFunc<Exception, Unit> {
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<TempWorkspaceSymbolIndex, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal ContinuationOnException(FSharpAsync<Unit> compensation, FSharpFunc<TempWorkspaceSymbolIndex, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(Exception exn) {
      DispatchAfterCompensation<TempWorkspaceSymbolIndex, Exception, OperationCanceledException>(
        compensation, FSharpChoice<TempWorkspaceSymbolIndex, Exception, OperationCanceledException>.NewChoice2Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }

  /// <summary>
  /// Cancellation case of this set of three. The OperationCanceledException is wrapped as the third
  /// case, and onCancel stays among the handlers DispatchAfterCompensation can choose from.
  /// </summary>
  internal sealed class CancelledContinuation : FSharpFunc<OperationCanceledException, Unit> {
    public FSharpAsync<Unit> compensation;
    public FSharpFunc<TempWorkspaceSymbolIndex, Unit> onNext;
    public FSharpFunc<Exception, Unit> onError;
    public FSharpFunc<OperationCanceledException, Unit> onCancel;

    internal CancelledContinuation(FSharpAsync<Unit> compensation, FSharpFunc<TempWorkspaceSymbolIndex, Unit> onNext, FSharpFunc<Exception, Unit> onError, FSharpFunc<OperationCanceledException, Unit> onCancel) {
      this.compensation = compensation;
      this.onNext = onNext;
      this.onError = onError;
      this.onCancel = onCancel;
    }

    public override Unit Invoke(OperationCanceledException exn) {
      DispatchAfterCompensation<TempWorkspaceSymbolIndex, Exception, OperationCanceledException>(
        compensation, FSharpChoice<TempWorkspaceSymbolIndex, Exception, OperationCanceledException>.NewChoice3Of3(exn), onNext, onError, onCancel);
      return null;
    }
  }
}
