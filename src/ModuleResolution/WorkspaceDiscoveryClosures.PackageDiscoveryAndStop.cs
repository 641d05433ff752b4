/*
 * Handles a workspace discovery agent's package files and its shutdown paths, built from F# async
 * pieces joined with Bind, TryWith and Delay. For one package path, a closure reads the file's
 * length and last write time and compares them with the entry stored in the agent's discoveryMap.
 * It then either skips the file or hands it to ProcessPackageFile. The stop path sets the agent to
 * Stopped, raises the Stopped discovery event, answers the caller's reply and then disposes the
 * event source. The critical-error path does the first steps but faults the agent's completion
 * instead of replying. A separate chain waits for both dataflow blocks to finish and then posts
 * ProcessDependencies back to the agent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Core;

namespace ModuleResolution
{
    internal static partial class WorkspaceDiscoveryClosures
    {
        internal sealed partial class PackageDiscoveryContext : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Reads both file facts synchronously when Invoke runs, before the returned async is
            /// started. The map lookup then decides whether any processing work is returned at all.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                long fileLength;
                Microsoft.FSharp.Core.FSharpOption<long> length;
                Exception error;
                try
                {
                    length = Vallavan.FileSystem.IFileProviderExtensions.FileLength(@this.Options.FileProvider, path);
                    // A provider answer of None becomes -1, kept apart from -2 for a read that
                    // threw. Both are compared below as ordinary lengths, so an entry stored with
                    // -1 counts as unchanged whenever the provider again answers None.
                    fileLength = length != null ? length.Value : -1L;
                }
                catch (Exception ex)
                {
                    error = ex;
                    Vallavan.Basis.ILoggerExtensions.LogException(@this.Options.Logger, error, "{agent:l} could not get file length during workspace package discovery for file: {path}.", new object[] {@this.agentDescriptor, path.Name});
                    // -2 marks a length read that failed. Two failed reads in a row therefore
                    // compare equal, and the length alone does not force reprocessing.
                    fileLength = -2L;
                }
                DateTimeOffset lastWrite;
                Microsoft.FSharp.Core.FSharpOption<DateTimeOffset> writeTime;
                DateTimeOffset today;
                try
                {
                    writeTime = Vallavan.FileSystem.IFileProviderExtensions.LastWriteTime(@this.Options.FileProvider, path);
                    today = new DateTimeOffset(DateTime.Today);
                    // When the provider has no write time, the current local date at midnight is
                    // used instead. For example, an entry stored this way matches again on the
                    // same day but differs once the date has moved on, so the file is processed
                    // again then.
                    lastWrite = writeTime != null ? writeTime.Value : today;
                }
                catch (Exception ex)
                {
                    error = ex;
                    Vallavan.Basis.ILoggerExtensions.LogException(@this.Options.Logger, error, "{agent:l} could not get file last write during workspace package discovery for file: {path}.", new object[] {@this.agentDescriptor, path.Name});
                    // A failed read falls back to the same date value as a missing write time, so
                    // the stored entry cannot tell the two cases apart.
                    lastWrite = new DateTimeOffset(DateTime.Today);
                }
                WorkspaceDiscovery.PackageModule packageModule;
                WorkspaceDiscovery discovery;
                Microsoft.FSharp.Core.FSharpResult<Vallavan.Workspace.Module, Exception> parseResult;
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> processing;
                // The path is the key here; an entry that parsed well is skipped only while the
                // measured length and write time match the stored ones.
                if (@this.discoveryMap.ContainsKey(path))
                {
                    discovery = @this.discoveryMap[path];
                    // Only PackageModule entries carry a length, a write time and a parse result.
                    // Any other kind stored under a package path is logged as an error and left as
                    // it is, without processing.
                    if (discovery.IsPackageModule)
                    {
                        packageModule = ((WorkspaceDiscovery.PackageModule)discovery);
                        // item7 is the stored parse result, while item2 and item3 hold the length
                        // and write time that the check below compares against the fresh readings.
                        parseResult = packageModule.item7;
                        // A stored entry is skipped only when its parse result is Ok and its length
                        // and write time are unchanged; otherwise the file is processed again so a
                        // failed parse can recover and a changed file is read anew.
                        if (!parseResult.IsError && packageModule.item2 == fileLength && packageModule.item3 == lastWrite)
                        {
                            @this.Options.Logger.Debug<string>("{agent:l} found existing workspace package discovery with a maching path last name and file length, so ignoring.", @this.agentDescriptor);
                            // The builder's Zero is an async that completes with unit at once, so
                            // callers can run a skipped file and a processed file the same way.
                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                        }
                        else
                        {
                            @this.Options.Logger.Debug<string>("{agent:l} found existing workspace package discovery with a maching path last name and file length but it had a parse error, so processing new file.", @this.agentDescriptor);
                            // Uses the same ProcessPackageFile call as the first-time branch. Only
                            // the wrapping closure differs: ZeroBinding here, UnitBinding for a
                            // path not yet in the map.
                            processing = WorkspaceDiscoveryClosures.ProcessPackageFile(@this, settingResolution, path, fileLength, lastWrite, null);
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.ZeroBinding(processing));
                        }
                    }
                    else
                    {
                        // The path is still looked up as a package file, but the stored discovery
                        // has another shape. Nothing is replaced, so later calls for this path
                        // reach this branch again.
                        @this.Options.Logger.Error<string, string>("{agent:l} had unexpected workspace discovery. Expected workspace package file: {path}.", @this.agentDescriptor, path.Name);
                        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                }
                else
                {
                    // The path has no entry yet, so the file is always processed, whatever its
                    // length or write time.
                    @this.Options.Logger.Verbose<string, string>("{agent:l} had new workspace package discovery: {path}.", @this.agentDescriptor, path.Name);
                    processing = WorkspaceDiscoveryClosures.ProcessPackageFile(@this, settingResolution, path, fileLength, lastWrite, null);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.UnitBinding(processing));
                }
            }
        }
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [SpecialName]
        internal sealed partial class PackageDiscoveryRequestHandler
        {
            /// <summary>
            /// The agent that owns the package discovery; it is passed straight through to
            /// HandlePackageDiscovery.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// Adapts a single tuple argument into the separate path and setting parameters that
            /// HandlePackageDiscovery takes. Invoke returns void, so the caller gets no result back
            /// from this call.
            /// </summary>
            internal void Invoke(Tuple<FilePath, PackagePathSettingResolution> delegateArg0)
            {
                FilePath path = delegateArg0.Item1;
                PackagePathSettingResolution settingResolution = delegateArg0.Item2;
                WorkspaceDiscoveryClosures.HandlePackageDiscovery(@this, path, settingResolution);
            }
        }
        [Serializable]
        internal sealed partial class CancellationCompletion : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Agent whose logger and descriptor are used for the warning.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// The caller's pending unit reply; this closure answers it with success.
            /// </summary>
            public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
            /// <summary>
            /// Runs only after the Stopped notification in the stop chain has finished. The caller
            /// waiting on stop is therefore released only once subscribers have been handed the
            /// Stopped event.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg16)
            {
                @this.Options.Logger.Warning<string>("{agent:l} completion with cancellation.", @this.agentDescriptor);
                // F# represents unit as null at run time, so this is a plain success answer
                // carrying no value.
                reply.Ok(null);
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        [Serializable]
        internal sealed partial class ReplyOnCompletion : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            public WorkspaceDiscoveryAgent @this;
            public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            /// <summary>
            /// Runs the notification and then CancellationCompletion. If the notification throws,
            /// the continuation is skipped and the exception reaches the try-with set up by
            /// ReplyTryWith.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, new WorkspaceDiscoveryClosures.CancellationCompletion(@this, reply));
            }
        }
        [Serializable]
        internal sealed partial class StopDiscovery : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// The same reply is also given to ReplyTryWith, so it is either answered here on
            /// success or failed by ReplyFailureHandler on error.
            /// </summary>
            public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The value of cancelCts is read and the result discarded. Whatever reading it
                // triggers happens before the state change below.
                _ = @this.cancelCts.Value;
                // The state is set to Stopped before the event is raised, so handlers of the
                // Stopped event already see the agent as stopped.
                @this.updateState(WorkspaceDiscoveryAgentState.Stopped);
                // The returned async is bound inside ReplyOnCompletion, so the reply is sent only
                // after this notification completes.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> stoppedNotification = @this.onDiscovery.TriggerAsync(WorkspaceDiscovery.Stopped, null);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.ReplyOnCompletion(@this, reply, stoppedNotification));
            }
        }
        /// <summary>
        /// Handles exceptions in the stop chain's try-with by failing the reply with the exception.
        /// It then returns Some of an empty async, which marks the exception as handled. The outer
        /// sequence therefore goes on to disposal instead of failing.
        /// </summary>
        [Serializable]
        internal sealed class ReplyFailureHandler : Microsoft.FSharp.Core.FSharpFunc<Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>>
        {
            public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
            [DebuggerNonUserCode]
            internal ReplyFailureHandler(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply)
            {
                this.reply = reply;
            }
            public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(Exception x)
            {
                // Whoever is waiting on the reply receives this exception as the reason the stop
                // failed.
                reply.Fail(x);
                return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }
        /// <summary>
        /// Wraps computation so that any exception it raises goes to ReplyFailureHandler together
        /// with the same reply. A normal completion passes through untouched.
        /// </summary>
        [Serializable]
        internal sealed class ReplyTryWith : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [DebuggerNonUserCode]
            internal ReplyTryWith(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
            {
                this.reply = reply;
                this.computation = computation;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new WorkspaceDiscoveryClosures.ReplyFailureHandler(reply));
            }
        }
        /// <summary>
        /// Async body that completes at once with unit. It holds no state, so the one shared
        /// Instance serves every use.
        /// </summary>
        [Serializable]
        internal sealed class ReturnSuccess : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal ReturnSuccess()
            {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
            }

            internal static readonly ReturnSuccess Instance = new ReturnSuccess();
        }
        /// <summary>
        /// Continuation that ignores its unit input and returns an async built on ReturnSuccess. It
        /// ends a bound chain with unit.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitAsync2 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [DebuggerNonUserCode]
            internal ReturnUnitAsync2()
            {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg18)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(WorkspaceDiscoveryClosures.ReturnSuccess.Instance);
            }

            internal static readonly ReturnUnitAsync2 Instance = new ReturnUnitAsync2();
        }
        /// <summary>
        /// Runs computation and then ReturnUnitAsync2, so the chain finishes with unit only after
        /// computation has finished.
        /// </summary>
        [Serializable]
        internal sealed class BindComputation2 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [DebuggerNonUserCode]
            internal BindComputation2(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
            {
                this.computation = computation;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, WorkspaceDiscoveryClosures.ReturnUnitAsync2.Instance);
            }
        }
        [Serializable]
        internal sealed partial class DisposeDiscoveryAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// Invoked through Delay, so DisposeAsync is called only when the chain reaches this
            /// step, not when the chain is built.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
                ValueTask disposal = @this.onDiscovery.DisposeAsync();
                // A ValueTask may be consumed only once. It is turned into a Task once here, and
                // that Task is what the async waits on.
                computation = Microsoft.FSharp.Control.FSharpAsync.AwaitTask(disposal.AsTask());
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.BindComputation2(computation));
            }
        }
        /// <summary>
        /// Continuation that discards its unit input and returns a computation built earlier.
        /// Because that computation was made with Delay, its body still runs only when this result
        /// is started.
        /// </summary>
        [Serializable]
        internal sealed class ComputationPassThrough : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2;
            [DebuggerNonUserCode]
            internal ComputationPassThrough(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return computation2;
            }
        }
        /// <summary>
        /// Runs computation1 to completion and then calls part2 and runs the async it returns. An
        /// exception raised by computation1 skips part2.
        /// </summary>
        [Serializable]
        internal sealed class SequentialComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2;
            [DebuggerNonUserCode]
            internal SequentialComputation(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation1, part2);
            }
        }
        [Serializable]
        internal sealed partial class StartDiscoveryActivity : Microsoft.FSharp.Core.FSharpFunc<Activity, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public WorkspaceDiscoveryAgent @this;
            public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
            /// <summary>
            /// The Activity argument is not used. Stop is composed as the stop steps inside a
            /// try-with that fails the reply on error, followed by disposal. Because the handler
            /// marks errors as handled, disposal runs whether stop succeeded or not. For example,
            /// if the Stopped notification throws, the reply is failed with that exception and
            /// onDiscovery is still disposed.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Activity _arg15)
            {
                // Delay keeps StopDiscovery's body, including the state change and the event
                // trigger, from running until the composed async is started.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation1 = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.StopDiscovery(@this, reply));
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.ReplyTryWith(reply, computation1));
                // Disposal is also delayed, so DisposeAsync is called only after the stop steps
                // and the reply have completed. Stopped subscribers are thus notified before the
                // event source is disposed.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> disposeComputation = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.DisposeDiscoveryAsync(@this));
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> continuation = new WorkspaceDiscoveryClosures.ComputationPassThrough(disposeComputation);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.SequentialComputation(computation, continuation));
            }
        }
        [Serializable]
        internal sealed partial class SetCompletionException : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// The critical exception that the agent's completion is faulted with.
            /// </summary>
            public Exception ex;
            /// <summary>
            /// Faults the agent's completion with the captured exception. It runs after the Stopped
            /// notification, so anyone awaiting completion sees the fault only after subscribers
            /// were told.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg20)
            {
                @this.completion.SetException(ex);
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        [Serializable]
        internal sealed partial class FailureCompletion : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            public WorkspaceDiscoveryAgent @this;
            public Exception ex;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            /// <summary>
            /// Binds the notification before SetCompletionException, so an exception from the
            /// notification skips the SetException call in this chain.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, new WorkspaceDiscoveryClosures.SetCompletionException(@this, ex));
            }
        }
        [Serializable]
        internal sealed partial class CriticalErrorHandler : Microsoft.FSharp.Core.FSharpFunc<Activity, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public WorkspaceDiscoveryAgent @this;
            public Exception ex;
            /// <summary>
            /// On a critical dataflow error, logs the exception, sets the agent to Stopped, raises
            /// Stopped and then faults completion. Unlike the stop path, there is no reply to
            /// answer and no try-with around these steps.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Activity _arg19)
            {
                Vallavan.Basis.ILoggerExtensions.LogException(@this.Options.Logger, ex, "{agent:l} completion with critical dataflow error.", new object[] {@this.agentDescriptor});
                @this.updateState(WorkspaceDiscoveryAgentState.Stopped);
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> stoppedNotification = @this.onDiscovery.TriggerAsync(WorkspaceDiscovery.Stopped, null);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.FailureCompletion(@this, ex, stoppedNotification));
            }
        }
        /// <summary>
        /// Projects a cache path resolution onto its setting resolution. It is stateless, so a
        /// single shared Instance is used.
        /// </summary>
        [Serializable]
        internal sealed class PathSettingSelector : Microsoft.FSharp.Core.FSharpFunc<PackageCachePathResolution, PackagePathSettingResolution>
        {
            [DebuggerNonUserCode]
            internal PathSettingSelector()
            {
            }
            public override PackagePathSettingResolution Invoke(PackageCachePathResolution x)
            {
                return x.SettingResolution;
            }

            internal static readonly PathSettingSelector Instance = new PathSettingSelector();
        }
        [Serializable]
        internal sealed partial class PostProcessDependencies : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public WorkspaceDiscoveryAgent @this;
            /// <summary>
            /// Sends ProcessDependencies to the agent's own message queue, so dependency processing
            /// runs as a separate message rather than inside this async.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg22)
            {
                @this.Post(WorkspaceDiscoveryAgentMessage.ProcessDependencies, null);
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        [Serializable]
        internal sealed partial class AwaitBlocksCompletion : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            public WorkspaceDiscoveryAgent @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            /// <summary>
            /// The post happens only after computation succeeds. If the awaited task faults, the
            /// bind passes the exception on and no message is posted.
            /// </summary>
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, new WorkspaceDiscoveryClosures.PostProcessDependencies(@this));
            }
        }
        [Serializable]
        internal sealed partial class AwaitBlockCompletions : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            public WorkspaceDiscoveryAgent @this;
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Task.WhenAll finishes only when both the module block and the package block have
                // completed. If either completes faulted or canceled, the combined task does too,
                // AwaitTask raises, and ProcessDependencies is never posted.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation = Microsoft.FSharp.Control.FSharpAsync.AwaitTask(Task.WhenAll(new Task[] {@this.processModuleBlock.Completion, @this.processPackageBlock.Completion}));
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new WorkspaceDiscoveryClosures.AwaitBlocksCompletion(@this, computation));
            }
        }
        [Serializable]
        internal sealed partial class ReplyContext : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Captures the agent together with a pending unit reply, the same pair that the stop
            /// closures carry.
            /// </summary>
            public WorkspaceDiscoveryAgent @this;
            public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
        }
    }
}
