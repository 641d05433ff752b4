/*
 * Defines the settings record and the message union for a workspace package-module agent.
 * WorkspacePackageModuleAgentOptions holds eight values that are set once in its constructor and
 * then only read: a package cache agent and its scope path, a required-module status, a file
 * provider, a compilation-unit parser agent, a keep-in-memory flag, a Serilog logger and an async
 * reactor over Operation<PrismEvent>. WorkspacePackageModuleAgentMessage is a three-case union
 * that implements IAgentMessage. Start and Complete each carry a Reply<Unit> that must be
 * answered, while CompilationUnitParseResult carries a parsed CompilationUnitFile and has no
 * reply. Through Descriptor, Reply and ReplyDroppedMessage, each message tells how it is
 * classified and how a pending reply is failed if the message is discarded.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;

namespace Vallavan.Workspace
{
    /// <summary>
    /// An F# record type: the CompilationMapping attribute and the field indices on the properties
    /// let F# reflection and "%A" formatting see it as a record with eight fields in the order 0 to
    /// 7.
    /// </summary>
    [Serializable]
    [ResourceAttribute(ResourceOptions.Workspace)]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class WorkspacePackageModuleAgentOptions
    {
        /// <summary>
        /// The backing fields are hidden from the debugger because the public properties below show
        /// the same values. Nothing in this type writes them after construction.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal IPackageCacheAgent packageCacheAgent;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal FilePath packageCacheScopePath;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal RequiredModuleStatus moduleStatus;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal IFileProvider fileProvider;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ICompilationUnitParserAgent compilationUnitParserAgent;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal bool keepObjectsInMemory;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal ILogger logger;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> reactor;
        
        /// <summary>
        /// Each property returns its backing field without copying it. The index gives the field's
        /// position in the F# record, so changing an index changes the declared field order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public IPackageCacheAgent PackageCache => packageCacheAgent;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public FilePath PackageCacheScopePath => packageCacheScopePath;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public RequiredModuleStatus Status => moduleStatus;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public IFileProvider WorkspaceFileProvider => fileProvider;
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public ICompilationUnitParserAgent CompilationUnitParser => compilationUnitParserAgent;
        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public bool KeepObjectsInMemory => keepObjectsInMemory;
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public ILogger Logger => logger;
        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> Reactor => reactor;
        
        /// <summary>
        /// The DynamicDependency attribute keeps this type's fields and properties when the app is
        /// trimmed, so reflection-based formatting still finds them. The constructor only assigns
        /// its arguments and checks none of them, so null references are stored as they are passed.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentOptions))]
        public WorkspacePackageModuleAgentOptions(IPackageCacheAgent packageCache, FilePath packageCacheScopePath, RequiredModuleStatus status, IFileProvider workspaceFileProvider, ICompilationUnitParserAgent compilationUnitParser, bool keepObjectsInMemory, ILogger logger, FSharpFunc<Operation<PrismEvent>, FSharpAsync<Unit>> reactor)
        {
            packageCacheAgent = packageCache;
            this.packageCacheScopePath = packageCacheScopePath;
            moduleStatus = status;
            fileProvider = workspaceFileProvider;
            compilationUnitParserAgent = compilationUnitParser;
            this.keepObjectsInMemory = keepObjectsInMemory;
            this.logger = logger;
            this.reactor = reactor;
        }
        
        /// <summary>
        /// Uses the F# "%+A" structured format, which lists every record field and its value. A
        /// field's value appears only as far as its own formatting shows it.
        /// </summary>
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspacePackageModuleAgentOptions, string>, Unit, string, string, WorkspacePackageModuleAgentOptions>("%+A")).Invoke(this);
    }

    /// <summary>
    /// An F# discriminated union. The constructor is internal and the three nested case classes are
    /// the only subclasses, so type tests against Start and Complete cover every case that carries
    /// a reply.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [Serializable]
    [RequireQualifiedAccess]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class WorkspacePackageModuleAgentMessage : IAgentMessage
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot add new cases. Callers
        /// create messages through the NewStart, NewComplete and NewCompilationUnitParseResult
        /// factories.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentMessage))]
        internal WorkspacePackageModuleAgentMessage() {}
        
        /// <summary>
        /// Each factory returns the base type, which keeps callers working with the union rather
        /// than a specific case class. The UnionCase index matches the value that Tag returns for
        /// the same case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static WorkspacePackageModuleAgentMessage NewStart(Reply<Unit> item) => new Start(item);
        
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsStart => this is Start;
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static WorkspacePackageModuleAgentMessage NewComplete(Reply<Unit> item) => new Complete(item);
        
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsComplete => this is Complete;
        
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static WorkspacePackageModuleAgentMessage NewCompilationUnitParseResult(CompilationUnitFile item) => new CompilationUnitParseResult(item);
        
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public bool IsCompilationUnitParseResult => this is CompilationUnitParseResult;
        
        /// <summary>
        /// Case number for each case: Start is 0, Complete is 1 and CompilationUnitParseResult is
        /// 2. Start has no explicit test and is reached as the final fallback, so any other
        /// instance would also report 0.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag =>
            this is CompilationUnitParseResult ? 2 :
            this is Complete ? 1 : 0;
        
        /// <summary>
        /// DebuggerDisplay calls this to show a message in the debugger. It uses the same
        /// structured format as ToString, with extra width and precision flags.
        /// </summary>
        internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspacePackageModuleAgentMessage, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        
        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<WorkspacePackageModuleAgentMessage, string>, Unit, string, string, WorkspacePackageModuleAgentMessage>("%+A")).Invoke(this);
        
        /// <summary>
        /// Called for a message that is discarded without being handled. Start and Complete both
        /// map to case 0, and case 0 fails their Reply&lt;Unit&gt; with an exception whose text is
        /// "Message dropped".
        /// </summary>
        public void ReplyDroppedMessage() { var @this = this; var matchResult = @this is Start ? 0 : @this is Complete ? 0 : 1;
        switch (matchResult)
        {
        // If the message is not Start, the cast to Complete is taken. This is correct only because
        // case 0 was chosen for Start or Complete alone.
        case 0:
            {var r = @this is Start ? ((Start)@this).item : ((Complete)@this).item; r.Fail(new Exception("Message dropped")); return;}
        // CompilationUnitParseResult has no reply to fail, so dropping it does nothing.
        default: return;
        } }
        
        /// <summary>
        /// Start and Complete are classed as critical external commands and the parse result as an
        /// internal event. Each descriptor is given the case name as its label.
        /// </summary>
        public AgentMessageDescriptor Descriptor => this is Start ? AgentMessageDescriptor.CriticalExternalCommand("Start") : this is Complete ? AgentMessageDescriptor.CriticalExternalCommand("Complete") : AgentMessageDescriptor.InternalEvent("CompilationUnitParseResult");
        
        /// <summary>
        /// Returns Some with the pending reply for Start and Complete. For a parse result it
        /// returns null, which is how F# represents None for FSharpOption.
        /// </summary>
        FSharpOption<IReply> IAgentMessage.Reply => this is Start ? FSharpOption<IReply>.Some(((Start)this).item) : this is Complete ? FSharpOption<IReply>.Some(((Complete)this).item) : null;
        
        /// <summary>
        /// The case that carries the Reply&lt;Unit&gt; for a start request. The reply is stored in
        /// a readonly field and exposed through Item.
        /// </summary>
        [System.Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(StartDebugView))]
        public class Start : WorkspacePackageModuleAgentMessage
        {
            /// <summary>
            /// A readonly field set once by the constructor. ReplyDroppedMessage and
            /// IAgentMessage.Reply both read it directly.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Reply<Unit> item;
            
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentMessage))]
            internal Start(Reply<Unit> item)
                {
                this.item = item;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Reply<Unit> Item => item;
        }
        
        [System.Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(CompleteDebugView))]
        public class Complete : WorkspacePackageModuleAgentMessage
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Reply<Unit> item;
            
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentMessage))]
            internal Complete(Reply<Unit> item)
                {
                this.item = item;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public Reply<Unit> Item => item;
        }
        
        /// <summary>
        /// The case that delivers one parsed compilation unit. Because it holds no reply,
        /// Descriptor marks it as an internal event and Reply returns None.
        /// </summary>
        [System.Serializable]
        [System.Runtime.CompilerServices.SpecialName]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [System.Diagnostics.DebuggerTypeProxy(typeof(CompilationUnitParseResultDebugView))]
        public class CompilationUnitParseResult : WorkspacePackageModuleAgentMessage
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly CompilationUnitFile item;
            
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentMessage))]
            internal CompilationUnitParseResult(CompilationUnitFile item)
                {
                this.item = item;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public CompilationUnitFile Item => item;
        }
        
        /// <summary>
        /// A debugger type proxy: instead of the case object itself, the debugger shows the case's
        /// Item through this view. CompleteDebugView and CompilationUnitParseResultDebugView do the
        /// same for the other two cases.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal class StartDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Start _obj;
            
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentMessage))]
            public StartDebugView(Start obj)
            {
                _obj = obj;
            }
            
            /// <summary>
            /// Reads the wrapped case's internal field directly, so the debugger shows the same
            /// reply object that the message holds.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public Reply<Unit> Item => _obj.item;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal class CompleteDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Complete _obj;
            
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentMessage))]
            public CompleteDebugView(Complete obj)
            {
                _obj = obj;
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public Reply<Unit> Item => _obj.item;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal class CompilationUnitParseResultDebugView
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal CompilationUnitParseResult _obj;
            
            [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspacePackageModuleAgentMessage))]
            public CompilationUnitParseResultDebugView(CompilationUnitParseResult obj)
            {
                _obj = obj;
            }
            
            /// <summary>
            /// Field index 2 matches the UnionCase index and the Tag value of
            /// CompilationUnitParseResult.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public CompilationUnitFile Item => _obj.item;
        }
    }
}
