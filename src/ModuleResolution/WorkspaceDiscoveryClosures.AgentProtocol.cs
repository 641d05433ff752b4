/*
 * Handles the messages of a workspace discovery agent and runs its start and stop steps, all built
 * as F# async function objects. AgentMessageStep first asks the agent state whether a message may
 * be handled. It then opens a trace activity for the message kind and passes the rest of the work
 * to a continuation object inside Using, so the activity is disposed whenever that work ends.
 * StartAsyncBody opens an activity and broadcasts a Started operation, then posts a Start message
 * and waits for its reply only if the state still equals Initial. NotifyStopped broadcasts
 * Stopped, and CancelCompletionStateMachine cancels the agent's completion source. The small
 * singletons build messages, return unit or the Fail directive, and bind one computation to the
 * next.
 */
namespace ModuleResolution
{
    internal static partial class WorkspaceDiscoveryClosures
    {
        internal sealed partial class AgentMessageStep : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Produces the async work for one message, which sits in the captured msg. A message
            /// the current state rejects is logged and turned into an empty async. An accepted
            /// message gets a traced activity, and a per-kind continuation holds the real handling.
            /// The continuation is built here but not started; it runs only when the returned async
            /// is run.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The state decides acceptance before any tracing happens, so rejected messages
                // never open an activity.
                if (!@this.state.CanProcess(msg))
                {
                    // The rejected message's descriptor is written to the AgentControl log along
                    // with the agent's own descriptor. No reply is sent from this branch, even for
                    // Start or Complete messages that carry a reply channel.
                    msg.Descriptor.LogTo(@this.Options.AgentControl, @this.agentDescriptor, false);
                    // Zero is an async that finishes at once with unit, so the dropped message
                    // ends its handling here.
                    return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // Each case below assigns this one variable. Using then owns the activity and
                // disposes it when the continuation's async completes or fails.
                global::System.Diagnostics.Activity activity;
                // There are four explicit tags: Start, CriticalDataflowError, OnDiscovery and
                // ProcessDependencies. Every other tag falls into the default branch, which treats
                // the message as Complete.
                switch (msg.Tag)
                {
                    case global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Tags.Start:
                    {
                        // The cast matches the Start tag checked by this case, so it unpacks the
                        // reply channel that the Start handler must answer.
                        global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Start start = (global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Start)msg;
                        global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply = start.item;
                        // The agent's static fields, trace among them, may be read only after its
                        // static initialization has reached stage 3. FailStaticInit raises an
                        // error instead of letting this code read an uninitialized trace.
                        if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3)
                        {
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                        }

                        // The Start handling is recorded as a Debug-level activity named
                        // HandleMessage.Start.
                        activity = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Debug("HandleMessage.Start");
                        // DiscoveryRunner gets the agent and the reply. Using ties the activity's
                        // lifetime to DiscoveryRunner's async, whether that async succeeds or
                        // throws.
                        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(activity, new DiscoveryRunner(@this, reply));
                    }

                    case global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Tags.CriticalDataflowError:
                    {
                        global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.CriticalDataflowError criticalDataflowError = (global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.CriticalDataflowError)msg;
                        // The exception carried by the message is passed on whole to
                        // CriticalErrorHandler.
                        global::System.Exception error = criticalDataflowError.item;
                        if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3)
                        {
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                        }

                        // This is the only branch that traces at Error level, so critical dataflow
                        // failures stand apart in the trace output.
                        activity = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Error("HandleMessage.CriticalDataflowError");
                        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(activity, new CriticalErrorHandler(@this, error));
                    }

                    case global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Tags.OnDiscovery:
                    {
                        global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.OnDiscovery onDiscovery = (global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.OnDiscovery)msg;
                        // OnDiscovery carries two items, a file path and the discovery found for
                        // it, and both go to ProcessDiscoveryClosure.
                        global::Vallavan.FileSystem.FilePath filePath = onDiscovery.item1;
                        global::Vallavan.Workspace.WorkspaceDiscovery discovery = onDiscovery.item2;
                        if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3)
                        {
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                        }

                        // OnDiscovery is traced at Verbose level, a lower level than the other
                        // kinds.
                        activity = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Verbose("HandleMessage.OnDiscovery");
                        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(activity, new ProcessDiscoveryClosure(@this, filePath, discovery));
                    }

                    case global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Tags.ProcessDependencies:
                    {
                        // ProcessDependencies carries no payload, so this case only checks static
                        // init and builds the activity before continuing.
                        if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3)
                        {
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                        }

                        activity = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Debug("HandleMessage.ProcessDependencies");
                        // TriggerModuleDiscoveryCompletedStep receives only the agent, because the
                        // message has nothing else to pass.
                        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(activity, new TriggerModuleDiscoveryCompletedStep(@this));
                    }

                    default:
                    {
                        // Any tag not matched above is cast to Complete. A new message kind added
                        // without its own case would fail this cast with an InvalidCastException.
                        global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Complete complete = (global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Complete)msg;
                        global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply = complete.item;
                        if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3)
                        {
                            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                        }

                        // The activity is named HandleMessage.Stop even though the message is
                        // Complete. Search the traces for Stop, not Complete.
                        activity = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Debug("HandleMessage.Stop");
                        // StartDiscoveryActivity receives the reply channel, so any answer to the
                        // Complete sender comes from that continuation.
                        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(activity, new StartDiscoveryActivity(@this, reply));
                    }
                }
            }
        }

        /// <summary>
        /// An async body that succeeds at once with the directive stored at construction, with no
        /// waiting and no side effects.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ErrorDirectiveReturn : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Basis.Agent.ErrorDirective>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Vallavan.Basis.Agent.ErrorDirective value;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ErrorDirectiveReturn(global::Vallavan.Basis.Agent.ErrorDirective value)
            {
                // The value is fixed when the object is built, so every run of the async yields
                // the same directive.
                this.value = value;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Basis.Agent.ErrorDirective> ctxt)
            {
                // Success passes the value straight to the activation's success continuation,
                // which completes the async synchronously.
                return global::Microsoft.FSharp.Control.AsyncActivation<global::Vallavan.Basis.Agent.ErrorDirective>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// A delayed async that yields ErrorDirective.Fail. Each call builds a fresh async around a
        /// new ErrorDirectiveReturn.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FailDirectiveAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Basis.Agent.ErrorDirective>>
        {
            /// <summary>
            /// The class holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly FailDirectiveAsync Instance = new FailDirectiveAsync();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FailDirectiveAsync()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Basis.Agent.ErrorDirective> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // MakeAsync wraps the body, and that body does nothing until the async is run.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Vallavan.Basis.Agent.ErrorDirective>(new WorkspaceDiscoveryClosures.ErrorDirectiveReturn(global::Vallavan.Basis.Agent.ErrorDirective.Fail));
            }
        }

        /// <summary>
        /// A delayed no-op: each call returns an async that completes with unit and does nothing
        /// else.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EmptyAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            internal static readonly EmptyAsync Instance = new EmptyAsync();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal EmptyAsync()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Zero is the completed unit async, so running the result has no effect beyond
                // completing.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// A state machine for a ValueTask task with no await points. A single MoveNext call runs
        /// it from start to finish, so it never suspends.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal struct CancelCompletionStateMachine : global::System.Runtime.CompilerServices.IAsyncStateMachine, global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::IcedTasks.TaskBase.TaskBaseStateMachineData<global::Microsoft.FSharp.Core.Unit, global::System.Runtime.CompilerServices.AsyncValueTaskMethodBuilder>>
        {
            /// <summary>
            /// This holds the AsyncValueTaskMethodBuilder, which produces the ValueTask awaited by
            /// callers and receives its result or exception.
            /// </summary>
            public global::IcedTasks.TaskBase.TaskBaseStateMachineData<global::Microsoft.FSharp.Core.Unit, global::System.Runtime.CompilerServices.AsyncValueTaskMethodBuilder> Data;

            public int ResumptionPoint;

            /// <summary>
            /// The agent whose completion source is cancelled and whose cancelCts is read in
            /// MoveNext.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// MoveNext cancels the agent's completion source, reads cancelCts.Value, and then
            /// completes the task. An exception from either step faults the task instead of
            /// escaping to the caller.
            /// </summary>
            public void MoveNext()
            {
                global::System.Exception result = null;
                try
                {
                    // TrySetCanceled does not throw if the completion source has already finished;
                    // it returns false instead, and that result is ignored here.
                    @this.completion.TrySetCanceled();
                    // The value is read only for the effect of reading it, and the result is
                    // thrown away.
                    _ = @this.cancelCts.Value;
                    // SetResult completes the ValueTask with unit, and the return skips the
                    // SetException path below.
                    Data.MethodBuilder.SetResult();
                    return;
                }
                catch (global::System.Exception ex)
                {
                    // A RuntimeWrappedException is unwrapped so the task reports the object that
                    // was actually thrown rather than the wrapper.
                    object ex2 = ((ex is global::System.Runtime.CompilerServices.RuntimeWrappedException) ? ((global::System.Runtime.CompilerServices.RuntimeWrappedException)(object)ex).WrappedException : ex);
                    result = (global::System.Exception)ex2;
                }

                // This line runs only after a catch, so the task is faulted with the captured
                // exception.
                Data.MethodBuilder.SetException(result);
            }

            /// <summary>
            /// The method builder needs the boxed copy of this struct so it can call MoveNext on
            /// the right instance.
            /// </summary>
            public void SetStateMachine(global::System.Runtime.CompilerServices.IAsyncStateMachine state)
            {
                Data.MethodBuilder.SetStateMachine(state);
            }

            /// <summary>
            /// This exposes ResumptionPoint through the resumable state machine interface; MoveNext
            /// itself never reads it.
            /// </summary>
            int global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::IcedTasks.TaskBase.TaskBaseStateMachineData<global::Microsoft.FSharp.Core.Unit, global::System.Runtime.CompilerServices.AsyncValueTaskMethodBuilder>>.ResumptionPoint
            {
                get { return ResumptionPoint; }
            }

            /// <summary>
            /// This gives the interface read and write access to the Data field.
            /// </summary>
            global::IcedTasks.TaskBase.TaskBaseStateMachineData<global::Microsoft.FSharp.Core.Unit, global::System.Runtime.CompilerServices.AsyncValueTaskMethodBuilder> global::Microsoft.FSharp.Core.CompilerServices.IResumableStateMachine<global::IcedTasks.TaskBase.TaskBaseStateMachineData<global::Microsoft.FSharp.Core.Unit, global::System.Runtime.CompilerServices.AsyncValueTaskMethodBuilder>>.Data
            {
                get { return Data; }
                set { Data = value; }
            }
        }

        /// <summary>
        /// Wraps a reply channel into a Start message. StartIfInitial passes this to
        /// PostAndAsyncReply, which provides the channel.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StartMessageFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit>, global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage>
        {
            internal static readonly StartMessageFactory Instance = new StartMessageFactory();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal StartMessageFactory()
            {
            }

            public override global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage Invoke(global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> Item)
            {
                // NewStart builds the Start case that AgentMessageStep matches in its first
                // branch.
                return global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.NewStart(Item);
            }
        }

        /// <summary>
        /// An async body that succeeds at once with unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompleteUnitReturn : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            internal static readonly CompleteUnitReturn Instance = new CompleteUnitReturn();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompleteUnitReturn()
            {
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Null is the runtime value of unit, so this is a plain successful unit result.
                return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
            }
        }

        /// <summary>
        /// A delayed async that returns unit. BindThenReturnUnit uses it as the continuation that
        /// discards the first computation's result.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnUnitAsync3 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            internal static readonly ReturnUnitAsync3 Instance = new ReturnUnitAsync3();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnUnitAsync3()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg57)
            {
                // The shared CompleteUnitReturn instance is reused for every async built here.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(WorkspaceDiscoveryClosures.CompleteUnitReturn.Instance);
            }
        }

        /// <summary>
        /// Runs the stored computation, then continues with ReturnUnitAsync3. The caller sees unit
        /// only once the stored computation has finished.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindThenReturnUnit : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindThenReturnUnit(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.computation = computation;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // If the stored computation fails, Bind sends the error to the activation's error
                // path and ReturnUnitAsync3 never runs.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, WorkspaceDiscoveryClosures.ReturnUnitAsync3.Instance);
            }
        }

        [global::System.Serializable]
        internal sealed partial class StartIfInitial : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// The agent whose state is checked and to which Start is posted.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// Posts Start and waits for its reply only while the agent is still in its Initial
            /// state. In any other state it returns an empty async, so starting twice does not post
            /// Start twice.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg56)
            {
                // The state is read once, at the moment the async runs, not when the closure is
                // created.
                global::Vallavan.Workspace.WorkspaceDiscoveryAgentState state = @this.state;
                global::Vallavan.Workspace.WorkspaceDiscoveryAgentState initial = global::Vallavan.Workspace.WorkspaceDiscoveryAgentState.Initial;
                // The comparison uses structural equality through GenericEqualityComparer rather
                // than reference equality with the Initial value.
                if (state.Equals(initial, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
                {
                    // PostAndAsyncReply hands StartMessageFactory a reply channel and posts the
                    // resulting message with the ambient post token. The async completes when the
                    // Start handler replies.
                    global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = @this.PostAndAsyncReply<global::Microsoft.FSharp.Core.Unit>(WorkspaceDiscoveryClosures.StartMessageFactory.Instance, global::Vallavan.Basis.Agent.AgentCancellation.AmbientPostToken);
                    // Wrapping the post in BindThenReturnUnit makes this async finish only after
                    // the reply comes back.
                    return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindThenReturnUnit(computation));
                }

                // Any state other than Initial skips the post and completes at once.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [global::System.Serializable]
        internal sealed partial class StartEventBind : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// The agent, carried forward so StartIfInitial can be built after the broadcast.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // The broadcast runs first, and only then does StartIfInitial check the state. A
                // broadcast that fails stops Start from being posted.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, new StartIfInitial(@this));
            }
        }

        [global::System.Serializable]
        internal sealed partial class NotifyStarted : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// The agent whose options supply BroadcastOperation.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// The activity argument opened by StartAsyncBody is not used here; Using in
            /// StartAsyncBody still owns and disposes it.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::System.Diagnostics.Activity _arg55)
            {
                // This builds the broadcast of a Started operation for the WorkspaceDiscoveryAgent
                // event. Building it does not run it; it runs when StartEventBind binds it.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = @this.Options.BroadcastOperation.Invoke(global::Vallavan.Basis.Operation<global::Vallavan.Basis.PrismEvent>.NewStarted(global::Vallavan.Basis.PrismEvent.WorkspaceDiscoveryAgent));
                // StartEventBind holds the broadcast and the agent, so together they form the
                // sequence broadcast, then start if Initial.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new StartEventBind(@this, computation));
            }
        }

        [global::System.Serializable]
        internal sealed partial class StartAsyncBody : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// The agent being started.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// This is the start sequence: open an Info activity, broadcast Started, then post
            /// Start if the state is Initial. The activity stays open until the whole chain has
            /// finished.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // The agent's static initialization must reach stage 3 before its static trace
                // field is read.
                if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3)
                {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
                }

                // Info is a higher level than the per-message Debug and Verbose activities, so a
                // start shows up at coarser trace settings.
                global::System.Diagnostics.Activity item = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Info("StartAsync");
                // Using hands the activity to NotifyStarted and disposes it once the broadcast and
                // the optional Start post are complete.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<global::System.Diagnostics.Activity, global::Microsoft.FSharp.Core.Unit>(item, new NotifyStarted(@this));
            }
        }

        /// <summary>
        /// Wraps a reply channel into a Complete message, the kind that AgentMessageStep handles in
        /// its default branch.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CompleteMessageFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit>, global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage>
        {
            internal static readonly CompleteMessageFactory Instance = new CompleteMessageFactory();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal CompleteMessageFactory()
            {
            }

            public override global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage Invoke(global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> Item)
            {
                // NewComplete builds the case whose handler passes the reply to
                // StartDiscoveryActivity.
                return global::Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.NewComplete(Item);
            }
        }

        /// <summary>
        /// An async body that succeeds at once with unit; the Lazy variant below uses it.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UnitSuccessReturn : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            internal static readonly UnitSuccessReturn Instance = new UnitSuccessReturn();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UnitSuccessReturn()
            {
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
            }
        }

        /// <summary>
        /// A delayed async returning unit, used as the continuation in BindThenReturnUnitLazy.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnUnitAsyncLazy : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            internal static readonly ReturnUnitAsyncLazy Instance = new ReturnUnitAsyncLazy();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnUnitAsyncLazy()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg59)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(WorkspaceDiscoveryClosures.UnitSuccessReturn.Instance);
            }
        }

        /// <summary>
        /// Runs the stored computation and then yields unit through ReturnUnitAsyncLazy, so any
        /// result is discarded.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindThenReturnUnitLazy : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindThenReturnUnitLazy(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.computation = computation;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // Bind sends a failure of the computation to the error path, so the unit
                // continuation runs only after success.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, WorkspaceDiscoveryClosures.ReturnUnitAsyncLazy.Instance);
            }
        }

        /// <summary>
        /// An async body that succeeds at once with unit; the Alt variant below uses it.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UnitSuccessReturnAlt : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            internal static readonly UnitSuccessReturnAlt Instance = new UnitSuccessReturnAlt();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal UnitSuccessReturnAlt()
            {
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
            }
        }

        /// <summary>
        /// A delayed async returning unit, used as the continuation in BindThenReturnUnitAlt.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnUnitAsyncAlt : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            internal static readonly ReturnUnitAsyncAlt Instance = new ReturnUnitAsyncAlt();

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnUnitAsyncAlt()
            {
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit _arg60)
            {
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(WorkspaceDiscoveryClosures.UnitSuccessReturnAlt.Instance);
            }
        }

        /// <summary>
        /// Runs the stored computation and then yields unit through ReturnUnitAsyncAlt.
        /// NotifyStopped wraps its broadcast in this.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BindThenReturnUnitAlt : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal BindThenReturnUnitAlt(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
            {
                this.computation = computation;
            }

            public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
            {
                // The continuation runs only after the computation succeeds; a failure goes to the
                // activation's error path instead.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>(ctxt, computation, WorkspaceDiscoveryClosures.ReturnUnitAsyncAlt.Instance);
            }
        }

        [global::System.Serializable]
        internal sealed partial class NotifyStopped : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// The agent whose options supply BroadcastOperation.
            /// </summary>
            public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;

            /// <summary>
            /// Broadcasts a Stopped operation for the WorkspaceDiscoveryAgent event and completes
            /// with unit once the broadcast has finished.
            /// </summary>
            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
            {
                // Calling Invoke only builds the broadcast async; it runs when the returned async
                // is run.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = @this.Options.BroadcastOperation.Invoke(global::Vallavan.Basis.Operation<global::Vallavan.Basis.PrismEvent>.NewStopped(global::Vallavan.Basis.PrismEvent.WorkspaceDiscoveryAgent));
                // Wrapping the broadcast makes the caller wait for it and see unit, or see the
                // broadcast's failure.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<global::Microsoft.FSharp.Core.Unit>(new BindThenReturnUnitAlt(computation));
            }
        }

        /// <summary>
        /// A continuation that ignores its unit argument and returns a computation fixed at
        /// construction. It lets an existing async stand as the second step of a sequence.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ReturnComputation3 : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal ReturnComputation3(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
            {
                // The same computation object is returned on every call, so running it twice runs
                // the same async twice.
                return computation2;
            }
        }

        [global::System.Serializable]
        internal sealed partial class SequentialPartialState : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// The computation that runs first in the sequence.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation1;

            /// <summary>
            /// A function that takes unit and supplies the computation to run after computation1.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> part2;
        }
    }
}
