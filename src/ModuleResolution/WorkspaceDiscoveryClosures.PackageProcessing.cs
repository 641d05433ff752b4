/*
 * Builds the asynchronous pipeline that processes one package file for the workspace discovery
 * agent, written out as F# async closure objects. ProcessPackageDelayed delays ProcessPackageBody
 * and wraps it in ProcessPackageTryWith. ProcessPackageBody runs a Zero step and then
 * ProcessPackageFileStep, and any exception raised along that path reaches PackageErrorHandler.
 * PackageErrorHandler logs the exception, posts an error discovery for the file to the agent and
 * marks the exception handled. Separately, WithCancellation reads the ambient async cancellation
 * token when it runs and hands it to CancellableAsyncBody, which pairs a computation with a
 * compensation computation. The remaining singleton and binding types run a computation and then
 * finish with unit.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Threading;
using System.Threading.Channels;
namespace ModuleResolution
{
    internal static partial class WorkspaceDiscoveryClosures
    {
        /// <summary>
        /// Callback in the shape FSharpAsync.FromContinuations expects. It receives success, error
        /// and cancel continuations and starts computation under ct, wrapping each continuation
        /// together with compensation.
        /// </summary>
        [Serializable]
        internal sealed class RunWithContinuations : FSharpFunc<Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>
        {
            
            /// <summary>
            /// The async that is started each time Invoke runs, so invoking this closure twice
            /// starts it twice.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            
            /// <summary>
            /// Passed to every one of the three wrapping continuations; this type never runs it
            /// directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> compensation;
            
            /// <summary>
            /// Passed as Some to StartWithContinuations, so computation observes this token rather
            /// than the default one.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CancellationToken ct;
            
            [DebuggerNonUserCode()]
            
            internal RunWithContinuations(global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation, global::Microsoft.FSharp.Control.FSharpAsync<Unit> compensation, CancellationToken ct) : base()
            {
                // The constructor only stores values; Invoke reads these fields later when
                // FromContinuations calls it.
                this.computation = computation;
                this.compensation = compensation;
                this.ct = ct;
            }
            
            /// <summary>
            /// Unpacks the continuation tuple in FSharpAsync order: success, error, cancellation.
            /// </summary>
            public override Unit Invoke(Tuple<FSharpFunc<Unit, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg)
            {
                var onSuccess = tupledArg.Item1;
                var onError = tupledArg.Item2;
                var onCancel = tupledArg.Item3;
                // Each wrapper is built from the same compensation and all three continuations.
                // Starting here, rather than returning a deferred async, means computation begins
                // as soon as this closure is invoked.
                global::Microsoft.FSharp.Control.FSharpAsync.StartWithContinuations(computation, new CompensatedContinuation(compensation, onSuccess, onError, onCancel), new CompensatedErrorContinuation(compensation, onSuccess, onError, onCancel), new CompensatedCancelContinuation(compensation, onSuccess, onError, onCancel), FSharpOption<CancellationToken>.Some(ct));
                
                // null is the compiled F# unit value, so the callback returns unit once the start
                // call returns.
                return null;
            }
        }
        
        /// <summary>
        /// Maps a cancellation token to an async built by FSharpAsync.FromContinuations from the
        /// runner that CreateContinuationRunner produces for the stored computation, compensation
        /// and that token.
        /// </summary>
        [Serializable]
        internal sealed class CancellableAsyncBody : FSharpFunc<CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> compensation;
            
            [DebuggerNonUserCode()]
            
            internal CancellableAsyncBody(global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation, global::Microsoft.FSharp.Control.FSharpAsync<Unit> compensation) : base()
            {
                this.computation = computation;
                this.compensation = compensation;
            }
            
            /// <summary>
            /// Builds a fresh async on every call, so each token gets its own runner and nothing is
            /// shared between runs.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(CancellationToken ct)
            {
                return global::Microsoft.FSharp.Control.FSharpAsync.FromContinuations(CreateContinuationRunner(computation, compensation, ct));
            }
        }
        
        /// <summary>
        /// Activation step that runs computation to obtain a CancellationToken, passes that token
        /// to binder and continues with the async that binder returns.
        /// </summary>
        [Serializable]
        internal sealed class BindCancellationToken : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<CancellationToken> computation;
            
            /// <summary>
            /// Receives the token produced by computation; in WithCancellation this is a
            /// CancellableAsyncBody.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public FSharpFunc<CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<Unit>> binder;
            
            [DebuggerNonUserCode()]
            
            internal BindCancellationToken(global::Microsoft.FSharp.Control.FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, global::Microsoft.FSharp.Control.FSharpAsync<Unit>> binder) : base()
            {
                this.computation = computation;
                this.binder = binder;
            }
            
            /// <summary>
            /// Bind threads ctxt through both stages, so cancellation and exceptions from either
            /// stage reach the same continuations.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, computation, this.binder);
            }
        }
        
        /// <summary>
        /// Defers picking the token until run time. FSharpAsync.CancellationToken yields the token
        /// of whichever async run executes it, so a caller running under token T gets T passed to
        /// CancellableAsyncBody, not a token fixed when this closure is built.
        /// </summary>
        [Serializable]
        internal sealed class WithCancellation : FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> compensation;
            
            [DebuggerNonUserCode()]
            
            internal WithCancellation(global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation, global::Microsoft.FSharp.Control.FSharpAsync<Unit> compensation) : base()
            {
                this.computation = computation;
                this.compensation = compensation;
            }
            
            public override global::Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // This is an async that has not run yet, not the token itself; its value is known
                // only inside the Bind below.
                var cancellationToken = global::Microsoft.FSharp.Control.FSharpAsync.CancellationToken;
                var body = new CancellableAsyncBody(this.computation, this.compensation);
                var binding = new BindCancellationToken(cancellationToken, body);
                // MakeAsync only wraps the activation function, so no token is read and no
                // computation starts until the returned async is started.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(binding);
            }
        }
        
        /// <summary>
        /// Constant continuation that ignores its unit argument and yields computation2, letting
        /// computation2 serve as the second half of a Bind.
        /// </summary>
        [Serializable]
        internal sealed class ReturnComputation : FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation2;
            
            [DebuggerNonUserCode()]
            
            internal ReturnComputation(global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation2) : base()
            {
                this.computation2 = computation2;
            }
            
            public override global::Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Returns the same stored instance on every call, so the work happens each time
                // the result is run, not here.
                return this.computation2;
            }
        }
        
        /// <summary>
        /// Sequencing step: runs computation1 to completion, then runs the async that part2 returns
        /// for its unit result.
        /// </summary>
        [Serializable]
        internal sealed class BindComputation : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation1;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>> part2;
            
            [DebuggerNonUserCode()]
            
            internal BindComputation(global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation1, FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>> part2) : base()
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                // If computation1 fails or is cancelled, part2 is never invoked.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, this.part2);
            }
        }
        
        [Serializable]
        internal sealed partial class ProcessPackageBody : FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            /// <summary>
            /// Forwarded unchanged to ProcessPackageFileStep, which receives the same four values
            /// and agent.
            /// </summary>
            public global::Vallavan.Workspace.PackagePathSettingResolution settingResolution;
            
            public global::Vallavan.FileSystem.FilePath path;
            
            /// <summary>
            /// File length, forwarded unchanged together with timestamp.
            /// </summary>
            public long len;
            public DateTimeOffset timestamp;
            
            /// <summary>
            /// The agent on whose behalf the file is processed.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            
            /// <summary>
            /// Composes Zero followed by Delay(ProcessPackageFileStep). Zero completes at once, so
            /// the result in effect runs the file step, but Delay ensures the step is invoked only
            /// when the async runs. That keeps failures inside the surrounding TryWith.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var zero = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                var delayed = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ProcessPackageFileStep(this.settingResolution, this.path, this.len, this.timestamp, this.@this));
                var next = new ReturnComputation(delayed);
                var binding = new BindComputation(zero, next);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(binding);
            }
        }
        
        [Serializable]
        internal sealed partial class PackageErrorHandler : FSharpFunc<Exception, FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<Unit>>>
        {
            /// <summary>
            /// Same values as the other package closures, so the error discovery describes exactly
            /// the file that failed.
            /// </summary>
            public global::Vallavan.Workspace.PackagePathSettingResolution settingResolution;
            
            public global::Vallavan.FileSystem.FilePath path;
            
            public long len;
            public DateTimeOffset timestamp;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            
            /// <summary>
            /// Catch handler for any exception escaping package processing. It always reports the
            /// failure to the agent and never rethrows.
            /// </summary>
            public override FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<Unit>> Invoke(Exception ex)
            {
                {
                    // Called with the raw exception before any logging or posting; its effect
                    // belongs to the agent.
                    this.@this.handleMemoryIssue(ex);
                    // Logs the agent descriptor and only the file name from path, not the full
                    // path.
                    global::Vallavan.Basis.ILoggerExtensions.LogError(this.@this.Options.Logger, ex, "{agent:l} failed processing package file: {path}.", new object[] { this.@this.agentDescriptor, this.path.Name });
                    // Builds a PackageModule discovery with the file's path, length and timestamp,
                    // null for the two values that processing would have produced, and Error(ex)
                    // as the module result. This way the file still gets a recorded outcome.
                    var discovery = global::Vallavan.Workspace.WorkspaceDiscovery.NewPackageModule(this.path, this.len, this.timestamp, null, null, this.settingResolution, FSharpResult<global::Vallavan.Workspace.Module, Exception>.NewError(ex));
                    // Reports the failure through the agent's own message queue. CheckThis checks
                    // that the self reference held in contents has been initialised before Post is
                    // called.
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<global::Vallavan.Workspace.WorkspaceDiscoveryAgent>(this.@this.@this.contents).Post(global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.NewOnDiscovery(this.path, discovery), null);
                    // Returning Some tells TryWith the exception is handled, so the async
                    // completes with unit through the Zero async instead of failing. Returning
                    // None would let the exception propagate.
                    return FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<Unit>>.Some(global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
                }
            }
        }
        
        [Serializable]
        internal sealed partial class ProcessPackageTryWith : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Copied into a new PackageErrorHandler on each activation.
            /// </summary>
            public global::Vallavan.Workspace.PackagePathSettingResolution settingResolution;
            
            public global::Vallavan.FileSystem.FilePath path;
            
            public long len;
            public DateTimeOffset timestamp;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            
            /// <summary>
            /// The delayed ProcessPackageBody that TryWith guards.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            
            /// <summary>
            /// Exceptions raised while computation runs go to a handler built with this closure's
            /// file values.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Unit>(ctxt, computation, new PackageErrorHandler(this.settingResolution, this.path, this.len, this.timestamp, this.@this));
            }
        }
        
        [Serializable]
        internal sealed partial class ProcessPackageDelayed : FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            /// <summary>
            /// These five values are copied into both ProcessPackageBody and ProcessPackageTryWith,
            /// so the body and its handler refer to the same file.
            /// </summary>
            public global::Vallavan.Workspace.PackagePathSettingResolution settingResolution;
            
            public global::Vallavan.FileSystem.FilePath path;
            
            public long len;
            public DateTimeOffset timestamp;
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
            
            /// <summary>
            /// Entry point of the package pipeline, which assembles Delay(ProcessPackageBody)
            /// inside a try/with. Because of the Delay, nothing is built or run until the returned
            /// async starts, and exceptions from the body reach PackageErrorHandler.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var delayed = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ProcessPackageBody(this.settingResolution, this.path, this.len, this.timestamp, this.@this));
                var tryWith = new ProcessPackageTryWith(this.settingResolution, this.path, this.len, this.timestamp, this.@this, delayed);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(tryWith);
            }
        }
        
        /// <summary>
        /// Activation that completes immediately with unit. It holds no state, so one shared
        /// Instance serves every use.
        /// </summary>
        [Serializable]
        internal sealed class SuccessActivation : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            
            [DebuggerNonUserCode()]
            
            internal SuccessActivation() : base()
            {
            }
            
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncActivation<Unit>.Success(ctxt, null);
            }
            
            /// <summary>
            /// Shared instance used by ZeroAsync.
            /// </summary>
            internal static readonly SuccessActivation Instance = new SuccessActivation();
        }
        
        /// <summary>
        /// Unit-to-async continuation producing an async that finishes at once with unit.
        /// </summary>
        [Serializable]
        internal sealed class ZeroAsync : FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            
            [DebuggerNonUserCode()]
            
            internal ZeroAsync() : base()
            {
            }
            
            public override global::Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Each call wraps the shared activation in a new async object.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(SuccessActivation.Instance);
            }
            
            internal static readonly ZeroAsync Instance = new ZeroAsync();
        }
        
        /// <summary>
        /// Runs computation, then continues with ZeroAsync, so the combined async finishes with
        /// unit after computation succeeds. Failure or cancellation of computation skips the
        /// continuation.
        /// </summary>
        [Serializable]
        internal sealed class ZeroBinding : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            
            [DebuggerNonUserCode()]
            
            internal ZeroBinding(global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation) : base()
            {
                this.computation = computation;
            }
            
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, ZeroAsync.Instance);
            }
        }
        
        /// <summary>
        /// Same behaviour as SuccessActivation: succeeds immediately with unit through a shared
        /// stateless Instance.
        /// </summary>
        [Serializable]
        internal sealed class UnitActivation : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            
            [DebuggerNonUserCode()]
            
            internal UnitActivation() : base()
            {
            }
            
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncActivation<Unit>.Success(ctxt, null);
            }
            
            /// <summary>
            /// Shared instance used by UnitAsync.
            /// </summary>
            internal static readonly UnitActivation Instance = new UnitActivation();
        }
        
        /// <summary>
        /// Continuation yielding an immediately completing unit async built from UnitActivation.
        /// </summary>
        [Serializable]
        internal sealed class UnitAsync : FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            
            [DebuggerNonUserCode()]
            
            internal UnitAsync() : base()
            {
            }
            
            public override global::Microsoft.FSharp.Control.FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(UnitActivation.Instance);
            }
            
            /// <summary>
            /// Shared instance used by UnitBinding.
            /// </summary>
            internal static readonly UnitAsync Instance = new UnitAsync();
        }
        
        /// <summary>
        /// Runs computation and then UnitAsync, completing with unit once computation succeeds.
        /// </summary>
        [Serializable]
        internal sealed class UnitBinding : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation;
            
            [DebuggerNonUserCode()]
            
            internal UnitBinding(global::Microsoft.FSharp.Control.FSharpAsync<Unit> computation) : base()
            {
                this.computation = computation;
            }
            
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
            {
                // Bind passes ctxt through, so errors and cancellation from computation go
                // straight to its continuations.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, UnitAsync.Instance);
            }
        }
        
        [Serializable]
        internal sealed partial class PackageDiscoveryContext : FSharpFunc<Unit, global::Microsoft.FSharp.Control.FSharpAsync<Unit>>
        {
            
            /// <summary>
            /// Path of the package file this closure works on.
            /// </summary>
            public global::Vallavan.FileSystem.FilePath path;
            
            /// <summary>
            /// Package path setting resolution carried with the file.
            /// </summary>
            public global::Vallavan.Workspace.PackagePathSettingResolution settingResolution;
            
            /// <summary>
            /// Agent on whose behalf the package is discovered.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
        }
    }
}
