/*
 * Tears down a GraphServerService as a chain of F# async steps, each an FSharpFunc object that
 * reads or clears fields of the one service instance it holds. DeactivateAndResetAsync opens a
 * trace activity and hands off to StopGraphServerBody. That body clears the activation data and
 * configuration, then runs computations built from ServerProcessCancel, SparqlClientDispose,
 * GraphClientDispose, the commit-analysis cancellation source, ClearCommitAnalysis and
 * CleanupTempGraphFiles, in that order. Stages are joined by a Bind class plus a class that
 * returns the prebuilt next computation, so each step's field clearing and progress message run
 * only after the previous stage has finished. DeactivateWithProgress runs
 * DeactivateAndResetStateAsync with progress relabelled as recovering, then sets the status to
 * Inactive.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Vallavan.Basis;
using Vallavan.Graph;

namespace CodeGraphServiceAsync {
    internal static partial class AsyncClosures {
        /// <summary>
        /// Sequences the commit-analysis teardown with the temporary-file cleanup that follows it;
        /// built at the end of CancelCommitAnalysisStep.Invoke.
        /// </summary>
        [Serializable]
        internal sealed class BindFirstAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
            /// <summary>
            /// First stage to run: either an empty Zero computation or the cancel-then-clear pair
            /// for commit analysis.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;

            /// <summary>
            /// Continuation called with unit once computation1 completes; it returns the
            /// computation that runs next.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindFirstAsync(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// AsyncPrimitives.Bind runs computation1 in the caller's activation context, then
            /// calls part2 and runs the async it returns in that same context. If computation1
            /// fails or is cancelled, part2 is not called, so later stages are skipped.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Last step of the teardown chain, started after the graph-client dispose stage. It clears
        /// graphClient, stops any running commit analysis, then runs the temp-file cleanup.
        /// </summary>
        [Serializable]
        internal sealed class CancelCommitAnalysisStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            /// <summary>
            /// Service whose graphClient and commitAnalysis fields this step reads and clears.
            /// </summary>
            public global::Vallavan.Graph.Server.GraphServerService @this;

            /// <summary>
            /// Stopwatch timestamp from the start of StopGraphServerBody, passed on unchanged to
            /// CleanupTempGraphFiles.
            /// </summary>
            public long timestamp;

            /// <summary>
            /// Shared progress object that StopGraphServerBody created; each step adds its own Step
            /// message to it.
            /// </summary>
            public ObservableProgressInfo progress;
            internal CancelCommitAnalysisStep(global::Vallavan.Graph.Server.GraphServerService @this, long timestamp, ObservableProgressInfo progress) { this.@this = @this; this.timestamp = timestamp; this.progress = progress; }

            /// <summary>
            /// Builds the rest of the chain lazily. Because Delay defers each Invoke, the
            /// cancellation source is read here but only cancelled or disposed when the returned
            /// async actually runs.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // Cleared before reporting the step; the dispose stage that ran just before this
                // step has already finished with the old client.
                @this.graphClient = null;
                progress.Step("Canceling background commit analysis task");
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
                // commitAnalysis is an F# option pairing the background task with its
                // CancellationTokenSource; None is represented as null.
                global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.Threading.Tasks.Task<ImmutableArray<CommitAnalysisResult>>, global::System.Threading.CancellationTokenSource>> fSharpOption = @this.commitAnalysis;
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2;
                // With no commit analysis recorded, an empty Zero computation stands in so the
                // temp-file cleanup still runs afterwards.
                if (fSharpOption == null) {
                    computation2 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                } else {
                    global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.Threading.Tasks.Task<ImmutableArray<CommitAnalysisResult>>, global::System.Threading.CancellationTokenSource>> fSharpOption2 = fSharpOption;
                    // Item2 of the tuple is the CancellationTokenSource handed to the cancel
                    // stage.
                    global::System.Threading.CancellationTokenSource cancellationTokenSource = fSharpOption2.Value.Item2;
                    global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation3;
                    // Deferred stage built around the captured cancellation source; it is wrapped
                    // by CommitAnalysisDisposeTry on the next line.
                    global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation4 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new UsingCancellationSource(cancellationTokenSource));
                    // CommitAnalysisDisposeTry receives the service and the deferred cancel
                    // computation; the result is the first half of the commit-analysis pair.
                    computation3 = global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new CommitAnalysisDisposeTry(@this, computation4));
                    // computation4 is reused to hold the deferred ClearCommitAnalysis stage. The
                    // earlier value is already captured inside computation3, so overwriting the
                    // variable does not change that stage.
                    computation4 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new ClearCommitAnalysis(@this));
                    global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part = new ReturnComputation2(computation4);
                    // BindSequence runs the cancel stage, then ClearCommitAnalysis, so
                    // commitAnalysis is only cleared after the cancel stage completes.
                    computation2 = global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindSequence(computation3, part));
                }
                computation = computation2;
                // Temp-file cleanup gets the start timestamp and the progress object, and runs
                // whether or not commit analysis was present.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation5 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new CleanupTempGraphFiles(@this, timestamp, progress));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2 = new ReturnAfter(computation5);
                // Whichever commit-analysis branch was chosen runs first; the cleanup runs only
                // after it completes.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindFirstAsync(computation, part2));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit argument and returns the deferred
        /// CancelCommitAnalysisStep computation captured at construction.
        /// </summary>
        [Serializable]
        internal sealed class ReturnComputation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnComputation(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2) {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Returns the same stored computation object each time; since it is built with Delay,
            /// the step's body runs anew whenever it is started.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
                return computation2;
            }
        }

        /// <summary>
        /// Runs the graph-client dispose guard, then continues into CancelCommitAnalysisStep; it is
        /// built by RemoveCustomClientStep.
        /// </summary>
        [Serializable]
        internal sealed class BindSecondAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindSecondAsync(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Same Bind pattern as BindFirstAsync. An exception in the dispose guard skips
            /// CancelCommitAnalysisStep and everything after it.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Third stage of the teardown, reached after the SPARQL dispose guard finishes. It clears
        /// sparqlClient, then disposes the graph client before moving on to commit analysis.
        /// </summary>
        [Serializable]
        internal sealed class RemoveCustomClientStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Graph.Server.GraphServerService @this;

            public long timestamp;

            public ObservableProgressInfo progress;
            internal RemoveCustomClientStep(global::Vallavan.Graph.Server.GraphServerService @this, long timestamp, ObservableProgressInfo progress) { this.@this = @this; this.timestamp = timestamp; this.progress = progress; }

            /// <summary>
            /// The field is nulled and the step reported as soon as this body starts, before the
            /// graph-client dispose computation has run.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // Cleared here, after SparqlDisposeGuard from the previous step has completed.
                @this.sparqlClient = null;
                // Second of the three Step messages shown in this file; the total of five was set
                // by StopGraphServerBody.
                progress.Step("Removing custom graph client");
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
                // Deferred GraphClientDispose computation for this service; it is wrapped in a
                // guard on the next line.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new GraphClientDispose(@this));
                // CommitAnalysisDisposeGuard takes the service and the deferred dispose; its
                // result is the first stage of this step.
                computation = global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new CommitAnalysisDisposeGuard(@this, computation2));
                // Variable reused for the deferred next step; the earlier dispose computation is
                // already captured in the guard built above.
                computation2 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new CancelCommitAnalysisStep(@this, timestamp, progress));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2 = new ReturnComputation(computation2);
                // The dispose guard runs first, then the returned CancelCommitAnalysisStep
                // computation.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindSecondAsync(computation, part2));
            }
        }

        /// <summary>
        /// Continuation that returns the deferred RemoveCustomClientStep computation unchanged,
        /// ignoring its unit argument.
        /// </summary>
        [Serializable]
        internal sealed class ReturnSavedComputation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnSavedComputation(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2) {
                this.computation2 = computation2;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
                return computation2;
            }
        }

        /// <summary>
        /// Runs the SPARQL dispose guard, then RemoveCustomClientStep; it is built by
        /// RemoveSparqlClientStep.
        /// </summary>
        [Serializable]
        internal sealed class BindRemoveClientStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindRemoveClientStep(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// If the guard throws or the workflow is cancelled, RemoveCustomClientStep never runs,
            /// so sparqlClient keeps its value.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Second stage of the teardown, reached after the server-process cancel guard completes.
        /// It clears serverProcessToken, reports a step, then disposes the SPARQL client.
        /// </summary>
        [Serializable]
        internal sealed class RemoveSparqlClientStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Graph.Server.GraphServerService @this;

            public long timestamp;

            public ObservableProgressInfo progress;
            internal RemoveSparqlClientStep(global::Vallavan.Graph.Server.GraphServerService @this, long timestamp, ObservableProgressInfo progress) { this.@this = @this; this.timestamp = timestamp; this.progress = progress; }

            /// <summary>
            /// Field clearing and the Step message happen at the start of this body; the dispose
            /// work is only scheduled here.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // Cleared only after CancelTokenGuard from StopGraphServerBody has finished, so
                // that stage still had the token available.
                @this.serverProcessToken = null;
                // First of the three Step messages shown in this file.
                progress.Step("Removing SPARQL client");
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
                // Deferred SparqlClientDispose computation for this service.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new SparqlClientDispose(@this));
                // SparqlDisposeGuard wraps the deferred dispose; the guard is what actually runs
                // first in this step.
                computation = global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new SparqlDisposeGuard(@this, computation2));
                // Next step gets the same timestamp and progress object, so all steps report into
                // one progress count.
                computation2 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new RemoveCustomClientStep(@this, timestamp, progress));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2 = new ReturnSavedComputation(computation2);
                // The SPARQL dispose guard runs before RemoveCustomClientStep starts.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindRemoveClientStep(computation, part2));
            }
        }

        /// <summary>
        /// Continuation returning the deferred RemoveSparqlClientStep computation captured by
        /// StopGraphServerBody.
        /// </summary>
        [Serializable]
        internal sealed class ReturnAfterSparqlStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnAfterSparqlStep(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2) {
                this.computation2 = computation2;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
                return computation2;
            }
        }

        /// <summary>
        /// Joins the cancel-token guard to RemoveSparqlClientStep; this is the outermost Bind of
        /// the teardown chain.
        /// </summary>
        [Serializable]
        internal sealed class BindRemoveSparqlStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindRemoveSparqlStep(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Runs the cancel guard in the caller's context; only a normal completion continues
            /// into the SPARQL stage.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Body of the traced deactivation, run inside the activity opened by
        /// DeactivateAndResetAsync. It sets up shared progress, clears configuration state and
        /// starts the stage chain.
        /// </summary>
        [Serializable]
        internal sealed class StopGraphServerBody : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Graph.Server.GraphServerService @this;

            public global::System.IProgress<ProgressInfo> progress;
            internal StopGraphServerBody(global::Vallavan.Graph.Server.GraphServerService @this, global::System.IProgress<ProgressInfo> progress) { this.@this = @this; this.progress = progress; }

            /// <summary>
            /// The activity parameter is not read here; the enclosing Using ties its disposal to
            /// this workflow.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Diagnostics.Activity activity) {
                // Taken once at the start and threaded unchanged through every step down to
                // CleanupTempGraphFiles.
                long timestamp = Stopwatch.GetTimestamp();
                // One ObservableProgressInfo is shared by every later step, so their Step calls
                // report to the same caller progress.
                ObservableProgressInfo observableProgressInfo = new ObservableProgressInfo {
                    Progress = progress
                };
                // Fixes the expected step count at five before any step is reported.
                observableProgressInfo.SetTotal(5u);
                // activationData and configuration are cleared synchronously when the body starts,
                // before any stage of the async chain runs.
                @this.activationData = null;
                @this.configuration = null;
                // Title is set before the first Step message, so callers see it with every step.
                observableProgressInfo.Title = "Stopping graph server process";
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
                // Deferred ServerProcessCancel computation for this service.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new ServerProcessCancel(@this));
                // CancelTokenGuard wraps that computation and is the first stage to run in the
                // whole chain.
                computation = global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new CancelTokenGuard(@this, computation2));
                // Variable reused for the deferred RemoveSparqlClientStep; the cancel computation
                // is already captured in the guard above.
                computation2 = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new RemoveSparqlClientStep(@this, timestamp, observableProgressInfo));
                global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2 = new ReturnAfterSparqlStep(computation2);
                // Returns the chain without starting it; the caller's async runtime runs the
                // cancel guard, then the SPARQL stage.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindRemoveSparqlStep(computation, part2));
            }
        }

        /// <summary>
        /// Entry point for the reset: it opens a trace activity named DeactivateAndResetStateAsync
        /// and runs StopGraphServerBody within it.
        /// </summary>
        [Serializable]
        internal sealed class DeactivateAndResetAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Graph.Server.GraphServerService @this;

            public global::System.IProgress<ProgressInfo> progress;
            internal DeactivateAndResetAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::System.IProgress<ProgressInfo> progress) { this.@this = @this; this.progress = progress; }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // If the static counter CreationCount is below 2, FailStaticInit raises an
                // exception and the rest of this method does not run.
                if (global::Vallavan.Graph.Server.GraphServerService.CreationCount < 2) {
                    global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }
                // Started before the body is built, so the activity covers the whole teardown
                // chain.
                global::System.Diagnostics.Activity act = global::Vallavan.Graph.Server.GraphServerService.trace.Info("DeactivateAndResetStateAsync");
                // Using disposes the activity when the body's workflow ends, whether it completes,
                // throws or is cancelled.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(act, new StopGraphServerBody(@this, progress));
            }
        }

        /// <summary>
        /// Adapter holding the caller's start-progress sink; its Invoke is the callback behind the
        /// Progress instance made in DeactivateWithProgress.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class RecoveringProgressReporter {
            public global::System.IProgress<CodeGraphStartProgressInfo> progress;

            public RecoveringProgressReporter(global::System.IProgress<CodeGraphStartProgressInfo> progress) {
                this.progress = progress;
            }

            /// <summary>
            /// Wraps each plain ProgressInfo in the Recovering case of CodeGraphStartProgressInfo,
            /// so teardown steps appear to the caller as recovery progress.
            /// </summary>
            internal void Invoke(ProgressInfo x) {
                progress.Report(CodeGraphStartProgressInfo.NewRecovering(x));
            }
        }

        /// <summary>
        /// Continuation run after a successful deactivation: it marks the service Inactive and
        /// finishes with an empty result.
        /// </summary>
        [Serializable]
        internal sealed class SetInactiveStatus : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Graph.Server.GraphServerService @this;
            internal SetInactiveStatus(global::Vallavan.Graph.Server.GraphServerService @this) { this.@this = @this; }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // Both extra arguments are passed as null when setting the Inactive status.
                @this.status.Set(CodeGraphStatus.Inactive, null, null);
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Runs the deactivation computation, then SetInactiveStatus for the same service.
        /// </summary>
        [Serializable]
        internal sealed class BindSetInactiveStatus : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
            public global::Vallavan.Graph.Server.GraphServerService @this;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;
            internal BindSetInactiveStatus(global::Vallavan.Graph.Server.GraphServerService @this, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }

            /// <summary>
            /// Because this uses Bind, the status is set to Inactive only if the deactivation
            /// completes; an exception or cancellation leaves the status unchanged.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new SetInactiveStatus(@this));
            }
        }

        /// <summary>
        /// Runs a full deactivate-and-reset with progress translated for the start-progress sink,
        /// then sets the status to Inactive.
        /// </summary>
        [Serializable]
        internal sealed class DeactivateWithProgress : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            public global::Vallavan.Graph.Server.GraphServerService @this;

            public global::System.IProgress<CodeGraphStartProgressInfo> progress;
            internal DeactivateWithProgress(global::Vallavan.Graph.Server.GraphServerService @this, global::System.IProgress<CodeGraphStartProgressInfo> progress) { this.@this = @this; this.progress = progress; }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar) {
                // System.Progress posts each report through the SynchronizationContext captured
                // when it is constructed, so the Recovering reports reach the sink on that
                // context.
                global::System.Progress<ProgressInfo> recoveringProgress = new global::System.Progress<ProgressInfo>(new RecoveringProgressReporter(progress).Invoke);
                // Only builds the deactivation computation; nothing runs until the async returned
                // below is started.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = @this.DeactivateAndResetStateAsync(recoveringProgress);
                // Deactivation runs first, then the Inactive status is set.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindSetInactiveStatus(@this, computation));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit argument and returns the stored computation
        /// unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ReturnAfterDeactivate : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnAfterDeactivate(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2) {
                this.computation2 = computation2;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar0) {
                return computation2;
            }
        }

        /// <summary>
        /// Generic two-stage sequence: computation1 runs, then the computation returned by part2.
        /// </summary>
        [Serializable]
        internal sealed class BindAfterDeactivate : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn> {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindAfterDeactivate(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2) {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Like the other Bind classes, part2 is called only after computation1 completes
            /// normally.
            /// </summary>
            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt) {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }
    }
}
