/*
 * Defines the settings record and the message type for an agent that works on a workspace source
 * module. WorkspaceSourceModuleAgentOptions bundles everything the agent is given when it is
 * built: status, file provider, scope path, parser agent, memory flag, logger and reactor.
 * WorkspaceSourceModuleAgentMessage is a closed, union-style hierarchy with three cases: Start,
 * Complete and CompilationUnitParseResult. Start and Complete carry a Reply<Unit> the sender waits
 * on, while a parse result carries a CompilationUnitFile and expects no answer. Through
 * IAgentMessage, each message reports its descriptor and its reply so the agent runtime can route
 * it and fail it if it is dropped.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Workspace
{
    /// <summary>
    /// Immutable options record: every field is set once in the constructor and exposed only
    /// through read-only getters, so an instance can be shared without copying.
    /// </summary>
    [Serializable]
    [ResourceAttribute(ResourceOptions.Workspace)]
    public sealed class WorkspaceSourceModuleAgentOptions
    {
        /// <summary>
        /// The fields are hidden from the debugger because the matching public properties below
        /// show the same values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal RequiredModuleStatus status;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Vallavan.FileSystem.IFileProvider fileProvider;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Vallavan.FileSystem.FilePath scopePath;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ICompilationUnitParserAgent compilationUnitParser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool keepObjectsInMemory;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Serilog.ILogger logger;
        /// <summary>
        /// Function that maps an Operation of PrismEvent to an F# async computation that returns
        /// unit.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Microsoft.FSharp.Core.FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, Microsoft.FSharp.Control.FSharpAsync<Unit>> reactor;

        /// <summary>
        /// Getters return the stored fields unchanged; nothing is validated or computed.
        /// </summary>
        public RequiredModuleStatus Status => status;
        public Vallavan.FileSystem.IFileProvider FileProvider => fileProvider;
        public Vallavan.FileSystem.FilePath ScopePath => scopePath;
        public ICompilationUnitParserAgent CompilationUnitParser => compilationUnitParser;
        public bool KeepObjectsInMemory => keepObjectsInMemory;
        public Serilog.ILogger Logger => logger;
        public Microsoft.FSharp.Core.FSharpFunc<Vallavan.Basis.Operation<Vallavan.Basis.PrismEvent>, Microsoft.FSharp.Control.FSharpAsync<Unit>> Reactor => reactor;

        /// <summary>
        /// DynamicDependency keeps this type's fields and properties from being removed by
        /// trimming, because the reflection-based "%+A" printer in ToString reads them at run time.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                           typeof(WorkspaceSourceModuleAgentOptions))]
        public WorkspaceSourceModuleAgentOptions(
            RequiredModuleStatus status,
            Vallavan.FileSystem.IFileProvider fileProvider,
            Vallavan.FileSystem.FilePath scopePath,
            ICompilationUnitParserAgent compilationUnitParser,
            bool keepObjectsInMemory,
            Serilog.ILogger logger,
            FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> reactor
        )
        {
            // Arguments are stored as given with no null checks, so a null logger or provider is
            // only noticed when it is used.
            this.status = status;
            this.fileProvider = fileProvider;
            this.scopePath = scopePath;
            this.compilationUnitParser = compilationUnitParser;
            this.keepObjectsInMemory = keepObjectsInMemory;
            this.logger = logger;
            this.reactor = reactor;
        }

        /// <summary>
        /// Formats the whole record with F# structured printing; "%+A" also prints non-public
        /// members, so all fields appear in the text.
        /// </summary>
        public override string ToString() =>
            PrintFormatToString(new PrintfFormat<
                Microsoft.FSharp.Core.FSharpFunc<WorkspaceSourceModuleAgentOptions, string>,
                Microsoft.FSharp.Core.Unit, string, string, WorkspaceSourceModuleAgentOptions
            >(
                "%+A"
            )).Invoke(this);
    }

    /// <summary>
    /// Base of the agent's message union; RequireQualifiedAccess forces F# callers to write
    /// WorkspaceSourceModuleAgentMessage.Start rather than Start alone.
    /// </summary>
    [Serializable]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class WorkspaceSourceModuleAgentMessage : IAgentMessage
    {
        /// <summary>
        /// The internal constructor stops code outside this assembly from adding cases, so the
        /// three nested classes below are the only ones outside code can create or match on.
        /// </summary>
        [method: DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                           typeof(WorkspaceSourceModuleAgentMessage))]
        internal WorkspaceSourceModuleAgentMessage()
        { }
        /// <summary>
        /// Factory methods and Is* tests let callers build and test cases without naming the nested
        /// classes.
        /// </summary>
        public static WorkspaceSourceModuleAgentMessage NewStart(Vallavan.Basis.Agent.Reply<Unit> item) => new WorkspaceSourceModuleAgentMessage.Start(item);
        public bool IsStart => this is WorkspaceSourceModuleAgentMessage.Start;
        public static WorkspaceSourceModuleAgentMessage NewComplete(Vallavan.Basis.Agent.Reply<Unit> item) => new WorkspaceSourceModuleAgentMessage.Complete(item);
        public bool IsComplete => this is WorkspaceSourceModuleAgentMessage.Complete;
        public static WorkspaceSourceModuleAgentMessage NewCompilationUnitParseResult(CompilationUnitFile item) => new WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult(item);
        public bool IsCompilationUnitParseResult => this is WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult;
        /// <summary>
        /// Numbers the cases in declaration order: Start is 0, Complete is 1 and
        /// CompilationUnitParseResult is 2. Start falls to the default arm, so a Start message
        /// yields 0.
        /// </summary>
        public int Tag => this switch
        {
            WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult _ => 2,
            WorkspaceSourceModuleAgentMessage.Complete _ => 1,
            _ => 0
        };
        /// <summary>
        /// Backs the DebuggerDisplay attributes; it uses the same structured printer as ToString
        /// with a different format string.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal object __DebugDisplay() { return PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspaceSourceModuleAgentMessage, string>, Unit, string, string, string>("%+0.8A")).Invoke(this); }
        public override string ToString() { return PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspaceSourceModuleAgentMessage, string>, Unit, string, string, WorkspaceSourceModuleAgentMessage>("%+A")).Invoke(this); }

        /// <summary>
        /// Called for a message that will never be handled. Cases that carry a reply are failed so
        /// their senders stop waiting instead of hanging.
        /// </summary>
        public void ReplyDroppedMessage()
        {
            var match = this;
            switch (match)
            {
                case WorkspaceSourceModuleAgentMessage.Start tmp0:
                    // Start and Complete each get their own exception with the same text.
                    tmp0.item.Fail(new System.Exception("Dropped message."));
                    break;
                case WorkspaceSourceModuleAgentMessage.Complete tmp1:
                    tmp1.item.Fail(new System.Exception("Dropped message."));
                    break;
                // CompilationUnitParseResult has no reply to fail, so it is ignored.
                default:
                    break;
            }
        }
        /// <summary>
        /// Start and Complete are critical external commands, and a parse result is an internal
        /// event. The descriptor name string matches the case name.
        /// </summary>
        public AgentMessageDescriptor Descriptor
        {
            get
            {
                var match = this;
                if (match is WorkspaceSourceModuleAgentMessage.Complete)
                {
                    return AgentMessageDescriptor.CriticalExternalCommand("Complete");
                }
                else if (match is WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult)
                {
                    return AgentMessageDescriptor.InternalEvent("CompilationUnitParseResult");
                }
                else
                {
                    // Only Start can reach this branch, because Complete and
                    // CompilationUnitParseResult are tested above.
                    return AgentMessageDescriptor.CriticalExternalCommand("Start");
                }
            }
        }
        /// <summary>
        /// Explicit implementation, so the reply is only visible through the IAgentMessage
        /// interface.
        /// </summary>
        FSharpOption<Vallavan.Basis.Agent.IReply> Vallavan.Basis.Agent.IAgentMessage.Reply
        {
            get
            {
                var match = this;
                switch (match)
                {
                    case WorkspaceSourceModuleAgentMessage.Complete tmp0:
                        return FSharpOption<Vallavan.Basis.Agent.IReply>.Some(tmp0.item);
                    case WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult _:
                        // In F#, null is how FSharpOption represents None, so a parse result
                        // reports that there is no reply.
                        return null;
                    default:
                        // The earlier cases handle Complete and CompilationUnitParseResult, so the
                        // default arm casts to Start.
                        var tmp1 = (WorkspaceSourceModuleAgentMessage.Start)this;
                        return FSharpOption<Vallavan.Basis.Agent.IReply>.Some(tmp1.item);
                }
            }
        }

        /// <summary>
        /// Start case: asks the agent to begin its work, and its reply is completed or failed to
        /// report the outcome.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(StartDebugView))]
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        public class Start : WorkspaceSourceModuleAgentMessage
        {
            /// <summary>
            /// Reply handle for this Start request; ReplyDroppedMessage and IAgentMessage.Reply
            /// both read this field directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Vallavan.Basis.Agent.Reply<Unit> item;

            [method: DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                           typeof(WorkspaceSourceModuleAgentMessage))]
            internal Start(Vallavan.Basis.Agent.Reply<Unit> item) : base()
            {
                this.item = item;
            }
            /// <summary>
            /// CompilationMapping tells F# reflection this is field 0 of the case with tag 0,
            /// matching the value Tag returns for Start.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Vallavan.Basis.Agent.Reply<Unit> Item => item;
        }
        /// <summary>
        /// Complete case: a critical external command whose Reply&lt;Unit&gt; is exposed through
        /// IAgentMessage.Reply and failed by ReplyDroppedMessage.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(CompleteDebugView))]
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        public class Complete : WorkspaceSourceModuleAgentMessage
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal readonly Vallavan.Basis.Agent.Reply<Unit> item;

            [method: DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                           typeof(WorkspaceSourceModuleAgentMessage))]
            internal Complete(Vallavan.Basis.Agent.Reply<Unit> item) : base()
            {
                this.item = item;
            }
            /// <summary>
            /// Marks field 0 of case 1, which matches Tag for Complete.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public Vallavan.Basis.Agent.Reply<Unit> Item => item;
        }
        /// <summary>
        /// CompilationUnitParseResult case: carries one parsed CompilationUnitFile. It is an
        /// internal event with no reply, so dropping it fails nothing.
        /// </summary>
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(CompilationUnitParseResultDebugView))]
        [Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        public class CompilationUnitParseResult : WorkspaceSourceModuleAgentMessage
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly CompilationUnitFile item;

            [method: DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties,
                           typeof(WorkspaceSourceModuleAgentMessage))]
            internal CompilationUnitParseResult(CompilationUnitFile item) : base()
            {
                this.item = item;
            }
            /// <summary>
            /// Marks field 0 of case 2, which matches Tag for CompilationUnitParseResult.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public CompilationUnitFile Item => item;
        }
        /// <summary>
        /// Debugger proxy for each case shows only the Item property. It reads the hidden field
        /// through the wrapped instance, so what the debugger shows is always the same as the
        /// case's data.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class StartDebugView { [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal Start _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceSourceModuleAgentMessage))] public StartDebugView(Start obj) { _obj = obj; } [CompilationMapping(SourceConstructFlags.Field, 0, 0)] public Vallavan.Basis.Agent.Reply<Unit> Item => _obj.item; }
        [System.Runtime.CompilerServices.SpecialName]
        internal class CompleteDebugView { [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal Complete _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceSourceModuleAgentMessage))] public CompleteDebugView(Complete obj) { _obj = obj; } [CompilationMapping(SourceConstructFlags.Field, 1, 0)] public Vallavan.Basis.Agent.Reply<Unit> Item => _obj.item; }
        [System.Runtime.CompilerServices.SpecialName]
        internal class CompilationUnitParseResultDebugView { [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal CompilationUnitParseResult _obj; [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceSourceModuleAgentMessage))] public CompilationUnitParseResultDebugView(CompilationUnitParseResult obj) { _obj = obj; } [CompilationMapping(SourceConstructFlags.Field, 2, 0)] public CompilationUnitFile Item => _obj.item; }
    }
}
