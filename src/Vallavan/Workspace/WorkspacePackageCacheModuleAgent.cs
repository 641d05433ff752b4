/*
 * Holds the settings for one workspace module agent and defines the messages that agent accepts.
 * The options record bundles the package cache services, the module status, the compilation unit
 * parser, a logger, an in-memory flag and a reactor callback behind read-only properties. The
 * message union has three cases. Start and Complete each carry a Reply<Unit> that the sender waits
 * on. CompilationUnitParseResult carries a parsed file and has no reply. Through IAgentMessage,
 * each case reports its kind, exposes its reply, and fails that reply if the message is dropped.
 */
namespace Vallavan.Workspace;

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

/// <summary>
/// An immutable record of agent dependencies: the fields are set once in the constructor and
/// exposed only through getters, so a new instance is needed to change any value.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class WorkspacePackageCacheModuleAgentOptions
{
    /// <summary>
    /// The internal fields back the public properties and are hidden from the debugger, so each
    /// value shows once, under its property name.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal IPackageCacheAgent cacheAgent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal IPackageCacheModuleAgent cacheModuleAgent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal RequiredModuleStatus moduleStatus;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ICompilationUnitParserAgent unitParserAgent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool keepInMemory;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ILogger logSink;

    /// <summary>
    /// A callback invoked with an Operation&lt;PrismEvent&gt; that returns an async computation
    /// yielding unit; nothing here runs it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> reactorHandler;

    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public IPackageCacheAgent PackageCache => cacheAgent;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public IPackageCacheModuleAgent PackageCacheModule => cacheModuleAgent;

    /// <summary>
    /// The status object is stored by reference, so the derived Id always reflects whatever module
    /// it currently resolves to.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public RequiredModuleStatus Status => moduleStatus;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public ICompilationUnitParserAgent CompilationUnitParser => unitParserAgent;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public bool KeepObjectsInMemory => keepInMemory;

    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public ILogger Logger => logSink;

    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> Reactor => reactorHandler;

    /// <summary>
    /// Arguments are stored as given with no null checks, so a missing service surfaces only when
    /// the agent first uses it.
    /// </summary>
    // Id is the resolved module's.
    internal Guid Id => moduleStatus.Module.Value.Module.Id;

    /// <summary>
    /// DynamicDependency keeps this type's fields and properties from being trimmed, because the
    /// %+A printer in ToString reads them by reflection.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentOptions))]
    public WorkspacePackageCacheModuleAgentOptions(IPackageCacheAgent packageCache, IPackageCacheModuleAgent packageCacheModule, RequiredModuleStatus status, ICompilationUnitParserAgent compilationUnitParser, bool keepObjectsInMemory, ILogger logger, FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> reactor)
    {
        cacheAgent = packageCache;
        cacheModuleAgent = packageCacheModule;
        moduleStatus = status;
        unitParserAgent = compilationUnitParser;
        keepInMemory = keepObjectsInMemory;
        logSink = logger;
        reactorHandler = reactor;
    }

    public override string ToString()
    {
        // %+A prints the record structurally, field by field, including the service objects, so
        // the output can be long.
        return PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspacePackageCacheModuleAgentOptions, string>, Unit, string, string, WorkspacePackageCacheModuleAgentOptions>("%+A")).Invoke(this);
    }
}

/// <summary>
/// A closed union of agent messages: the base constructor is internal, so the only cases are the
/// three nested classes below, and Tag, Descriptor and Reply each dispatch on the runtime type.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
[RequireQualifiedAccess]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public abstract class WorkspacePackageCacheModuleAgentMessage : IAgentMessage
{
    /// <summary>
    /// Internal so code outside the assembly cannot add cases that Tag, Descriptor and the reply
    /// logic would not recognize.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentMessage))]
    [DebuggerNonUserCode]
    internal WorkspacePackageCacheModuleAgentMessage() { }

    /// <summary>
    /// Factory for the Start case. The reply passed in is what ReplyToDroppedMessage fails and what
    /// IAgentMessage.Reply exposes.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [DebuggerNonUserCode]
    public static WorkspacePackageCacheModuleAgentMessage NewStart(Reply<Unit> item) => new Start(item);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsStart
    {
        [DebuggerNonUserCode]
        get { return this is Start; }
    }

    /// <summary>
    /// Factory for the Complete case, which carries its own Reply&lt;Unit&gt; in the same way as
    /// Start.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [DebuggerNonUserCode]
    public static WorkspacePackageCacheModuleAgentMessage NewComplete(Reply<Unit> item) => new Complete(item);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsComplete
    {
        [DebuggerNonUserCode]
        get { return this is Complete; }
    }

    /// <summary>
    /// Factory for the parse-result case, which carries only the parsed file and no reply channel.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [DebuggerNonUserCode]
    public static WorkspacePackageCacheModuleAgentMessage NewCompilationUnitParseResult(CompilationUnitFile item) => new CompilationUnitParseResult(item);

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsCompilationUnitParseResult
    {
        [DebuggerNonUserCode]
        get { return this is CompilationUnitParseResult; }
    }

    /// <summary>
    /// Case index: 0 for Start, 1 for Complete, 2 for CompilationUnitParseResult, matching the
    /// UnionCase numbers on the factory methods.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag
    {
        [DebuggerNonUserCode]
        get
        {
            // Start is not tested directly; it is whatever falls through the two checks, so any
            // new case must get its own branch here or it would report 0.
            if (this is CompilationUnitParseResult)
            {
                return 2;
            }
            else if (this is Complete)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Used by the DebuggerDisplay attribute; it applies a precision to %A so that debugger
    /// tooltips stay short.
    /// </summary>
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        return PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspacePackageCacheModuleAgentMessage, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
        return PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspacePackageCacheModuleAgentMessage, string>, Unit, string, string, WorkspacePackageCacheModuleAgentMessage>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Request to start the agent; the sender waits on item until the agent replies or the message
    /// is dropped.
    /// </summary>
    [DebuggerTypeProxy(typeof(StartDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    [Serializable]
    public class Start : WorkspacePackageCacheModuleAgentMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Reply<Unit> item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentMessage))]
        [DebuggerNonUserCode]
        internal Start(Reply<Unit> item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Reply<Unit> Item => item;
    }

    /// <summary>
    /// Request to complete the agent, answered through item just like Start.
    /// </summary>
    [DebuggerTypeProxy(typeof(CompleteDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    [Serializable]
    public class Complete : WorkspacePackageCacheModuleAgentMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Reply<Unit> item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentMessage))]
        [DebuggerNonUserCode]
        internal Complete(Reply<Unit> item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Reply<Unit> Item => item;
    }

    /// <summary>
    /// Carries one parsed compilation unit back to the agent; it has no reply, so nothing waits on
    /// it.
    /// </summary>
    [DebuggerTypeProxy(typeof(CompilationUnitParseResultDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [SpecialName]
    [Serializable]
    public class CompilationUnitParseResult : WorkspacePackageCacheModuleAgentMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly CompilationUnitFile item;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentMessage))]
        [DebuggerNonUserCode]
        internal CompilationUnitParseResult(CompilationUnitFile item)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public CompilationUnitFile Item => item;
    }

    /// <summary>
    /// The three debug views let the debugger's type proxy show each case's payload as an Item
    /// property in place of the hidden field.
    /// </summary>
    [SpecialName]
    internal class StartDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Start _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentMessage))]
        [DebuggerNonUserCode]
        public StartDebugView(Start obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public Reply<Unit> Item => _obj.item;
    }

    [SpecialName]
    internal class CompleteDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Complete _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentMessage))]
        [DebuggerNonUserCode]
        public CompleteDebugView(Complete obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public Reply<Unit> Item => _obj.item;
    }

    [SpecialName]
    internal class CompilationUnitParseResultDebugView
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CompilationUnitParseResult _obj;

        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageCacheModuleAgentMessage))]
        [DebuggerNonUserCode]
        public CompilationUnitParseResultDebugView(CompilationUnitParseResult obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public CompilationUnitFile Item => _obj.item;
    }

    /// <summary>
    /// Start and Complete are marked as critical external commands, while a parse result is an
    /// internal event; the string names the case.
    /// </summary>
    public AgentMessageDescriptor Descriptor
    {
        get
        {
            switch (this)
            {
                case Complete: return AgentMessageDescriptor.CriticalExternalCommand("Complete");
                case CompilationUnitParseResult: return AgentMessageDescriptor.InternalEvent("CompilationUnitParseResult");
                // Only Start reaches the default branch, because the base constructor is internal
                // and the other two cases are matched above.
                default: return AgentMessageDescriptor.CriticalExternalCommand("Start");
            }
        }
    }

    /// <summary>
    /// Fails the waiting reply with a "Dropped message." exception so a sender of Start or Complete
    /// is not left waiting; a parse result has no reply and is ignored.
    /// </summary>
    public void ReplyToDroppedMessage()
    {
        switch (this)
        {
            case Start start: start.item.Fail(new Exception("Dropped message.")); break;
            case Complete complete: complete.item.Fail(new Exception("Dropped message.")); break;
            default: break;
        }
    }

    /// <summary>
    /// Exposes the reply channel in its untyped IReply form so generic agent code can reach it
    /// without knowing the case.
    /// </summary>
    FSharpOption<IReply> IAgentMessage.Reply
    {
        get
        {
            switch (this)
            {
                case Start start: return FSharpOption<IReply>.Some(start.item);
                case Complete complete: return FSharpOption<IReply>.Some(complete.item);
                // In F#, null is the representation of None, so a parse result reports that it has
                // no reply.
                default: return null;
            }
        }
    }
}
