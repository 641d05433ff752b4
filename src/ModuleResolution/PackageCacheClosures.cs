/*
 * Handles one start message for the package cache agent as a chain of F# async steps. A trace span
 * wraps a guarded scan of the package cache. Each scan result is either deleted, when its commit
 * is in error, or turned into a module agent that is started, registered and announced. Finally
 * the agent is marked started and the caller's reply is completed. Each class is a function object
 * whose fields carry the agent and the values captured for its step, and one FSharpRef counter is
 * shared by the per-entry steps and the final step. Failures while deleting a bad package are
 * logged and swallowed, while any other failure in the scan ends in reply.Fail instead of the
 * Started state.
 */
namespace ModuleResolution
{
    internal static partial class PackageCacheClosures
    {
        [global::System.Serializable()]
        internal sealed partial class CommitErrorGuard
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// The agent whose environment, logger and descriptor the steps read; the same agent is
            /// handed to the step each Invoke builds.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            /// <summary>
            /// The async step to run under the handler; any exception it raises goes to
            /// PackageRemovalFailureHandler.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // TryWith runs the computation with ctxt's continuations and routes any exception
                // to the handler built from the same agent, so a failing removal step is dealt
                // with there rather than passing straight to the caller.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.TryWith<global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new global::ModuleResolution.PackageCacheClosures.PackageRemovalFailureHandler(@this));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class CommitErrorRecovery
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            /// <summary>
            /// The path and commit file name are only passed on to RemoveFailedCommitPackage
            /// together with the agent.
            /// </summary>
            public global::Vallavan.FileSystem.FilePath path;

            public global::Vallavan.FileSystem.FileName commitFileName;

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Delay defers building the removal step until the returned async runs, so an
                // exception thrown while building it is raised inside the guard below rather than
                // from this Invoke.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> body = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.RemoveFailedCommitPackage(@this, path, commitFileName));
                // Wrapping the delayed body in CommitErrorGuard puts a try-with around the whole
                // removal.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.CommitErrorGuard(@this, body));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class DeletePackageDirectoryAsync
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            /// <summary>
            /// The scan entry whose commit is in error; only its path is used here.
            /// </summary>
            public Vallavan.Workspace.PackageCacheScanResult result;

            /// <summary>
            /// The exception from the failed commit, attached to the log entry so the cause is kept
            /// with the deletion notice.
            /// </summary>
            public global::System.Exception commitError;

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Logged before the delete, so the reason is recorded even if the delete then
                // throws.
                @this.env.Log.Information<string, string>(
                  commitError, "{agent:l} detected package with commit error; deleting package cache directory {path}.",
                  this.@this.agentDescriptor, result.path.Name
                );
                // Deletes the entry's directory with recursion depth Bottom; an exception here
                // goes to DeletePackageDirectoryGuard and from there to DeleteFailureHandler.
                this.@this.env.PackageFileSystem.Delete(
                  Vallavan.FileSystem.FileName.NewDirectory(result.path), Vallavan.FileSystem.PathRecursionDepth.Bottom
                );

                // Zero is an async that completes with unit, so this step ends as soon as the log
                // and delete above have returned.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [global::System.Serializable()]
        internal sealed partial class DeleteFailureHandler
          : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Workspace.PackageCacheScanResult result;

            /// <summary>
            /// Handles exceptions from the deletion step of a single scan entry.
            /// </summary>
            public override global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Invoke(global::System.Exception dex)
            {
                // Logged as a warning with the exception, so a directory that cannot be removed is
                // reported but does not stop the scan.
                @this.env.Log.Warning<string, string>(
                  dex, "{agent:l} could not delete invalid package cache directory.",
                  this.@this.agentDescriptor, result.path.Name
                );

                // Returning Some with an empty async tells TryWith the exception is handled, so
                // the step completes normally and iterAsync moves on to the next scan entry.
                return global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>.Some(global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        [global::System.Serializable()]
        internal sealed partial class DeletePackageDirectoryGuard
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Workspace.PackageCacheScanResult result;

            /// <summary>
            /// The deletion computation built by ProcessScanResult for the same entry.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Attaches DeleteFailureHandler to this one deletion only, so other failures in
                // the scan still reach ScanGuard.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.TryWith<global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new global::ModuleResolution.PackageCacheClosures.DeleteFailureHandler(@this, result));
            }
        }

        /// <summary>
        /// Shared step that completes at once with unit; it captures nothing, so the one static
        /// Instance is reused.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class CompletedActivation
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal CompletedActivation()
            { }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // The unit value is represented by null, so this completes the async with unit.
                return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
            }

            internal static readonly PackageCacheClosures.CompletedActivation Instance = new PackageCacheClosures.CompletedActivation();
        }

        /// <summary>
        /// Continuation that ignores its unit argument and returns an async that finishes
        /// immediately, used to close a Bind.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ReturnUnitAsync
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnUnitAsync()
            { }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Wraps the shared CompletedActivation, so no new step object is created per call.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(CompletedActivation.Instance);
            }

            internal static readonly PackageCacheClosures.ReturnUnitAsync Instance = new PackageCacheClosures.ReturnUnitAsync();
        }

        /// <summary>
        /// Turns a unit async into a step that runs it and then finishes through ReturnUnitAsync;
        /// RegisterPackageAgent uses it for the event trigger.
        /// </summary>
        [global::System.Serializable()]
        internal sealed class ContinueWithUnit
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ContinueWithUnit(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.computation = computation;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Bind runs the computation first and calls ReturnUnitAsync only on success; an
                // exception or cancellation skips the continuation and flows to ctxt's handlers.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, ReturnUnitAsync.Instance);
            }
        }

        [global::System.Serializable()]
        internal sealed partial class RegisterPackageAgent
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Workspace.PackageCacheScanResult result;

            /// <summary>
            /// The module agent that ProcessScanResult created for this entry and whose start has
            /// already completed.
            /// </summary>
            public Vallavan.Workspace.IPackageCacheModuleAgent newInstance;

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Keys the agent by the last name of the entry's path, replacing the field with
                // the value Add returns. This runs only after StartAsync succeeded, because
                // RegisterPackageAgentGuard binds this step after the start.
                this.@this.packageAgentsByFilePath = this.@this.packageAgentsByFilePath.Add(result.path.LastNameAsPath, newInstance);

                // The FoundPackage event is triggered after the map update, so a listener reacting
                // to it can already find the agent under its path.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> triggerEvent =
                  this.@this.onEvent.TriggerAsync(Vallavan.Workspace.PackageCacheAgentEvent.NewFoundPackage(newInstance), null);

                // Wrapping the trigger makes this step complete only after TriggerAsync's async
                // has finished.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.ContinueWithUnit(triggerEvent));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class RegisterPackageAgentGuard
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Workspace.PackageCacheScanResult result;

            public Vallavan.Workspace.IPackageCacheModuleAgent newInstance;

            /// <summary>
            /// The StartAsync computation of newInstance.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Bind makes registration wait for the start to succeed; if the start throws,
                // registration and the event are skipped and the exception reaches ScanGuard.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new global::ModuleResolution.PackageCacheClosures.RegisterPackageAgent(@this, result, newInstance));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class ProcessScanResult
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            /// <summary>
            /// The same FSharpRef object as in ScanResultHandler and MarkStartedAndReply, so
            /// increments made here are seen by the final log.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpRef<int> packageCount;

            public Vallavan.Workspace.PackageCacheScanResult result;

            /// <summary>
            /// Chooses by the entry's commit: an error leads to deleting the directory, while a
            /// readable commit leads to creating, starting and registering a module agent.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The scan result carries either a PackageCommit or the exception recorded for the
                // commit.
                global::Microsoft.FSharp.Core.FSharpResult<Vallavan.Workspace.PackageCommit, global::System.Exception> commitWithExceptionMaybe = result.commit;

                if (commitWithExceptionMaybe.IsError)
                {
                    global::System.Exception commitError = commitWithExceptionMaybe.ErrorValue;

                    // The error branch leaves the count unchanged, so rejected directories are not
                    // counted. For example, three entries with one commit error end with a count
                    // of 2.
                    packageCount.contents = packageCount.contents + 0;

                    // Delayed so the log and delete run inside DeletePackageDirectoryGuard's
                    // try-with.
                    global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> deletion = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.DeletePackageDirectoryAsync(@this, result, commitError));

                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.DeletePackageDirectoryGuard(@this, result, deletion));
                }
                else
                {
                    // Counted before the agent is created and started; if either then throws, the
                    // scan aborts through ScanGuard and the count is never logged.
                    packageCount.contents = packageCount.contents + 1;

                    // The new agent starts from the directory on disk, given the file system, the
                    // entry's path, the changes found by the scan, the logger and the work tracker
                    // from the environment.
                    Vallavan.Workspace.InitialPackageCacheModuleState coldDirectoryStartState = Vallavan.Workspace.InitialPackageCacheModuleState.NewDirectory(
                      new Vallavan.Workspace.InitialPackageDirectoryOptions(
                        this.@this.env.PackageFileSystem, result.path, result.changes, this.@this.env.Log, this.@this.env.WorkTracker
                      )
                    );
                    // CreateProcessor runs synchronously inside the delayed step, so an exception
                    // from it still travels through iterAsync to ScanGuard.
                    Vallavan.Workspace.IPackageCacheModuleAgent newInstance = this.@this.env.CreateProcessor.Invoke(coldDirectoryStartState);
                    // The returned async is run by RegisterPackageAgentGuard before the agent is
                    // put in the map.
                    global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> start = newInstance.StartAsync();

                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.RegisterPackageAgentGuard(@this, result, newInstance, start));
                }
            }
        }

        [global::System.Serializable()]
        internal sealed partial class ScanResultHandler
          : global::Microsoft.FSharp.Core.FSharpFunc<Vallavan.Workspace.PackageCacheScanResult, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            /// <summary>
            /// The shared counter, passed unchanged to each per-entry step.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpRef<int> packageCount;

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(Vallavan.Workspace.PackageCacheScanResult result)
            {
                // Delay builds a fresh ProcessScanResult for each entry and defers its work until
                // iterAsync runs that entry's async.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.ProcessScanResult(@this, packageCount, result));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class MarkStartedAndReply
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            /// <summary>
            /// The caller's reply; it is completed with Ok here and with Fail in
            /// ScanFailureHandler.
            /// </summary>
            public Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply;

            public global::Microsoft.FSharp.Core.FSharpRef<int> packageCount;

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The state is set to Started before replying, so a caller woken by the reply
                // already sees the agent started.
                this.@this.state = Vallavan.Workspace.PackageCacheAgentState.Started;
                // Read after iterAsync has finished every entry, so the counter holds its final
                // value.
                @this.env.Log.Information<string, int>(
                  "{agent:l} found {count} packages and is now started",
                  this.@this.agentDescriptor, packageCount.contents
                );
                // Unit is passed as null.
                reply.Ok(null);

                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [global::System.Serializable()]
        internal sealed partial class MarkStartedContinuation
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply;

            public global::Microsoft.FSharp.Core.FSharpRef<int> packageCount;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Bind runs the whole scan iteration first; the state change, log and reply happen
                // only if every entry was processed without an unhandled exception.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new global::ModuleResolution.PackageCacheClosures.MarkStartedAndReply(@this, reply, packageCount));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class ScanPackagesAsync
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply;

            /// <summary>
            /// Starts the scan and returns an async that ends with the Started state and an Ok
            /// reply.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                @this.env.Log.Information<string>("{agent:l} scanning for packages", this.@this.agentDescriptor);
                // An async sequence over the package file system; entries are produced as
                // iterAsync pulls them.
                global::FSharp.Control.IAsyncEnumerable<Vallavan.Workspace.PackageCacheScanResult> scan =
                  Vallavan.Workspace.PackageCache.scanPackageCacheAsync(this.@this.env.PackageFileSystem, this.@this.env.Log);
                // Created per message, so each scan counts from 0.
                global::Microsoft.FSharp.Core.FSharpRef<int> packageCount = new global::Microsoft.FSharp.Core.FSharpRef<int>(0);
                // iterAsync awaits each entry's step before pulling the next, so entries are
                // handled one at a time and the counter is never updated concurrently.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> iteration = global::FSharp.Control.AsyncSeq.iterAsync<Vallavan.Workspace.PackageCacheScanResult>(new global::ModuleResolution.PackageCacheClosures.ScanResultHandler(@this, packageCount), scan);

                // Binding the iteration inside MarkStartedContinuation fixes the order: finish the
                // scan, then mark the agent started and reply.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.MarkStartedContinuation(@this, reply, packageCount, iteration));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class ScanFailureHandler
          : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply;

            /// <summary>
            /// The trace activity opened by HandleMessageAsync; failures are recorded on it.
            /// </summary>
            public global::System.Diagnostics.Activity handleSpan;

            public override global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Invoke(global::System.Exception ex)
            {
                // Records on the span, then logs, then fails the reply, so the span and the log
                // hold the error by the time the caller is told.
                Vallavan.Basis.OTelExtensions.RecordException(this.handleSpan, ex);

                Vallavan.Basis.ILoggerExtensions.LogException(this.@this.env.Log, ex, "{agent:l} failed processing.", new object[] { this.@this.agentDescriptor });
                // The caller receives the exception through the reply rather than through this
                // async.
                reply.Fail(ex);

                // Some with an empty async marks the exception as handled, so handling the message
                // completes normally while the state stays short of Started.
                return global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>.Some(global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        [global::System.Serializable()]
        internal sealed partial class ScanGuard
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply;

            public global::System.Diagnostics.Activity handleSpan;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Everything in the scan, including agent creation, start and registration, runs
                // under this try-with; only deletion failures are caught earlier by
                // DeleteFailureHandler.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.TryWith<global::Microsoft.FSharp.Core.Unit>(ctxt, this.computation, new global::ModuleResolution.PackageCacheClosures.ScanFailureHandler(@this, reply, handleSpan));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class ScanPackagesWithSpan
          : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply;

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Diagnostics.Activity handleSpan)
            {
                // Delayed so that exceptions raised while setting up the scan, such as from
                // scanPackageCacheAsync, are raised inside ScanGuard's try-with.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> scan = global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.ScanPackagesAsync(@this, reply));
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new global::ModuleResolution.PackageCacheClosures.ScanGuard(@this, reply, handleSpan, scan));
            }
        }

        [global::System.Serializable()]
        internal sealed partial class HandleMessageAsync
          : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public Vallavan.Workspace.PackageCacheAgent @this;

            public Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply;

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The activity started for this message, which Using disposes when the guarded
                // scan finishes or is cancelled.
                global::System.Diagnostics.Activity activitySpanMaybe = global::Vallavan.Workspace.PackageCacheAgent.trace.Debug("HandleMessage.Start");

                // Using hands the same activity to ScanPackagesWithSpan, so ScanFailureHandler can
                // record exceptions on it before it is disposed.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(activitySpanMaybe, new global::ModuleResolution.PackageCacheClosures.ScanPackagesWithSpan(@this, reply));
            }
        }
    }
}
