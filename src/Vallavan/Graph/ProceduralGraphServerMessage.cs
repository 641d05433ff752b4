/*
 * Defines the three messages an agent serving a procedural code graph accepts: Start with a graph
 * detail and a progress reporter, Stop with its own progress reporter, and FindGraphAsync, which
 * asks for a search from an origin node and is answered with a channel reader of search steps.
 * Callers build messages only through the static New* factories, because every constructor is
 * internal and the type cannot be extended outside its assembly. Consumers tell the cases apart
 * through the Is* properties, Tag or type tests. Every case carries a Reply, and
 * IAgentMessage.Reply exposes it without a match on the case, so generic agent code can answer any
 * message. Equality compares case tags first and hands same-case pairs to
 * CodeGraphServiceAsync.ProceduralGraphServerMessageEquality.
 */
namespace Vallavan.Graph
{
    /// <summary>
    /// The SumType mapping marks this abstract class as a closed union of the nested case classes.
    /// RequireQualifiedAccess means union-aware consumers must name a case together with this type.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
    public abstract class ProceduralGraphServerMessage : global::System.IEquatable<global::Vallavan.Graph.ProceduralGraphServerMessage>, global::System.Collections.IStructuralEquatable, global::Vallavan.Basis.Agent.IAgentMessage
    {
        /// <summary>
        /// The DynamicDependency attribute keeps this type's fields, properties and nested case
        /// types when the assembly is trimmed, so reflection-based printing and debugger views
        /// still find them. The internal constructor stops code outside the assembly from adding
        /// cases, which Tag and the Reply getter rely on.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.ProceduralGraphServerMessage))]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ProceduralGraphServerMessage() { }
        /// <summary>
        /// Case 0 of the union. The reply carries Unit, so the agent's answer only signals
        /// completion or failure and returns no data.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static global::Vallavan.Graph.ProceduralGraphServerMessage NewStart(global::Vallavan.Graph.CodeGraphDetail _detail, global::System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> _progress, global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> _reply) => new global::Vallavan.Graph.ProceduralGraphServerMessage.Start(_detail, _progress, _reply);
        /// <summary>
        /// This is true exactly when the instance is the Start subclass. It is hidden from debugger
        /// views because the proxy shows the fields instead.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsStart
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => this is global::Vallavan.Graph.ProceduralGraphServerMessage.Start;
        }

        /// <summary>
        /// Case 1 of the union. Its progress reporter takes the general ProgressInfo, not the
        /// start-specific info type that Start uses.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static global::Vallavan.Graph.ProceduralGraphServerMessage NewStop(global::System.IProgress<global::Vallavan.Basis.ProgressInfo> _progress, global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> _reply) => new global::Vallavan.Graph.ProceduralGraphServerMessage.Stop(_progress, _reply);
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsStop
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => this is global::Vallavan.Graph.ProceduralGraphServerMessage.Stop;
        }

        /// <summary>
        /// Case 2 of the union. The reply hands back a ChannelReader, so search steps can be read
        /// as they are produced and do not arrive as one finished result. The limit and the reader
        /// stop token are both optional.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static global::Vallavan.Graph.ProceduralGraphServerMessage NewFindGraphAsync(int _originNode, global::Vallavan.License.FlowDirection _direction, global::Microsoft.FSharp.Core.FSharpOption<int> _limit, global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.GraphSearchStep>> _reply, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> _readerStopToken) => new global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync(_originNode, _direction, _limit, _reply, _readerStopToken);
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsFindGraphAsync
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => this is global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync;
        }

        /// <summary>
        /// The numbers match the case indices in the CompilationMapping attributes: Start is 0,
        /// Stop is 1 and FindGraphAsync is 2.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public int Tag
        {
            // FindGraphAsync is tested first and Stop second, and everything else falls through to
            // 0. A Start message therefore gets 0 without its own test, because the internal
            // constructor admits no other subclass.
            [global::System.Diagnostics.DebuggerNonUserCode]
            get => this is global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync ? 2 :
                   this is global::Vallavan.Graph.ProceduralGraphServerMessage.Stop ? 1 :
                   0;
        }

        /// <summary>
        /// The debugger shows a message through the DebuggerDisplay attribute with this string. It
        /// uses a different format string from ToString, so a message can look different in the
        /// debugger than in logs.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.ProceduralGraphServerMessage, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.ProceduralGraphServerMessage, string>, global::Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        /// <summary>
        /// The message is printed with structured "%+A" formatting, which renders the case name and
        /// its fields.
        /// </summary>
        public override string ToString() => global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.ProceduralGraphServerMessage, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.ProceduralGraphServerMessage, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Graph.ProceduralGraphServerMessage>("%+A")).Invoke(this);
        /// <summary>
        /// This is the IStructuralEquatable hash. The comparer is passed through to the shared
        /// equality helper, so field hashing follows the caller's comparer.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this is null) return 0;
            else return global::CodeGraphServiceAsync.ProceduralGraphServerMessageEquality.GetHashCodeWithComparer(comp, this, null);
        }
        /// <summary>
        /// The plain hash routes through the comparer overload with the generic equality comparer.
        /// Because the override is sealed, the case classes cannot replace it.
        /// </summary>
        public sealed override int GetHashCode() => this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        /// <summary>
        /// The comparer-aware equality that IStructuralEquatable uses. The tag expression is the
        /// same one Tag computes, written out for both operands.
        /// </summary>
        public bool Equals(global::Vallavan.Graph.ProceduralGraphServerMessage obj, global::System.Collections.IEqualityComparer comp)
        {
            // If obj is null or the two messages are different cases, the result is false at once.
            // Only same-case pairs reach the helper. For example, a Stop (tag 1) compared with a
            // FindGraphAsync (tag 2) returns false here.
            if (this is null) return obj is null;
            else if ((obj is null) || (((this is global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync) ? 2 : ((this is global::Vallavan.Graph.ProceduralGraphServerMessage.Stop) ? 1 : 0)) != ((obj is global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync) ? 2 : ((obj is global::Vallavan.Graph.ProceduralGraphServerMessage.Stop) ? 1 : 0)))) return false;
            else return global::CodeGraphServiceAsync.ProceduralGraphServerMessageEquality.EqualsWithComparer(this, obj, comp, null);
        }
        /// <summary>
        /// The object overload accepts only ProceduralGraphServerMessage instances. Any other type,
        /// null included, yields false.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (obj is global::Vallavan.Graph.ProceduralGraphServerMessage e) return this.Equals(e, comp);
            else return false;
        }
        /// <summary>
        /// IAgentMessage.Reply lets agent infrastructure reach a message's reply through the IReply
        /// interface without knowing the case. Every branch returns Some, so for these messages the
        /// option is never None.
        /// </summary>
        global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Basis.Agent.IReply> global::Vallavan.Basis.Agent.IAgentMessage.Reply
        {
            get
            {
                // Stop and FindGraphAsync are matched explicitly. Their replies differ in payload
                // type, Unit or ChannelReader, but both are returned as IReply.
                if (this is global::Vallavan.Graph.ProceduralGraphServerMessage.Stop stop)
                {
                    return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Basis.Agent.IReply>.Some(stop._reply);
                }
                else if (this is global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync findGraph)
                {
                    return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Basis.Agent.IReply>.Some(findGraph._reply);
                }
                else
                {
                    // Anything that is not Stop or FindGraphAsync is cast to Start. If a new case
                    // were added without its own branch here, this cast would throw
                    // InvalidCastException.
                    return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Basis.Agent.IReply>.Some(((Start)this)._reply);
                }
            }
        }
        /// <summary>
        /// IEquatable equality follows the same tag-first rule as the comparer overload but asks
        /// the helper for default-comparer semantics.
        /// </summary>
        public bool Equals(global::Vallavan.Graph.ProceduralGraphServerMessage obj)
        {
            if (this is null) return obj is null;
            else if ((obj is null) || (((this is global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync) ? 2 : ((this is global::Vallavan.Graph.ProceduralGraphServerMessage.Stop) ? 1 : 0)) != ((obj is global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync) ? 2 : ((obj is global::Vallavan.Graph.ProceduralGraphServerMessage.Stop) ? 1 : 0)))) return false;
            else return global::CodeGraphServiceAsync.ProceduralGraphServerMessageEquality.EqualsWithDefaultComparer(this, obj, null);
        }
        /// <summary>
        /// The object override is sealed and delegates to the typed Equals, so every case shares
        /// one definition of equality and hashing.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            if (obj is global::Vallavan.Graph.ProceduralGraphServerMessage e) return this.Equals(e);
            else return false;
        }

        /// <summary>
        /// The DebuggerTypeProxy replaces the raw view of Start with StartDebugProxy, which lists
        /// the three fields under their public names.
        /// </summary>
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Graph.ProceduralGraphServerMessage.StartDebugProxy))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        public class Start : global::Vallavan.Graph.ProceduralGraphServerMessage
        {
            /// <summary>
            /// This is the graph detail the Start case carries. It is readonly and set only in the
            /// constructor, so a message cannot change after it is queued.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Vallavan.Graph.CodeGraphDetail _detail;
            /// <summary>
            /// This reporter takes the start-specific progress info type while the start runs.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> _progress;
            /// <summary>
            /// This reply is answered with Unit. It is the same object that IAgentMessage.Reply
            /// returns for this case.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> _reply;
            /// <summary>
            /// The constructor is internal, so Start messages come only from NewStart.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.ProceduralGraphServerMessage))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Start(global::Vallavan.Graph.CodeGraphDetail _detail, global::System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> _progress, global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> _reply)
                : base()
            {
                // The fields are stored as given, with no null checks. Any validation of the
                // detail, progress or reply happens in whatever consumes the message.
                this._detail = _detail;
                this._progress = _progress;
                this._reply = _reply;
            }
            /// <summary>
            /// The Field mapping (case 0, field 0) ties this property to the first field of the
            /// Start case, for union-aware printing and reflection.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Graph.CodeGraphDetail detail
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._detail;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._progress;
            }

            /// <summary>
            /// The Field mapping (case 0, field 2) marks this as Start's third field.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._reply;
            }
        }

        /// <summary>
        /// The DebuggerTypeProxy shows Stop through StopDebugProxy.
        /// </summary>
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Graph.ProceduralGraphServerMessage.StopDebugProxy))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        public class Stop : global::Vallavan.Graph.ProceduralGraphServerMessage
        {
            /// <summary>
            /// This reporter takes the general ProgressInfo type.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::System.IProgress<global::Vallavan.Basis.ProgressInfo> _progress;
            /// <summary>
            /// The agent answers this reply once it has handled the stop. IAgentMessage.Reply
            /// exposes it through its first branch.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> _reply;
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.ProceduralGraphServerMessage))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Stop(global::System.IProgress<global::Vallavan.Basis.ProgressInfo> _progress, global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> _reply)
                : base()
            {
                this._progress = _progress;
                this._reply = _reply;
            }
            /// <summary>
            /// The Field mapping (case 1, field 0) makes this Stop's first field.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::System.IProgress<global::Vallavan.Basis.ProgressInfo> progress
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._progress;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._reply;
            }
        }

        /// <summary>
        /// The DebuggerTypeProxy shows FindGraphAsync through FindGraphAsyncDebugProxy.
        /// </summary>
        [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsyncDebugProxy))]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Serializable]
        public class FindGraphAsync : global::Vallavan.Graph.ProceduralGraphServerMessage
        {
            /// <summary>
            /// The origin node is identified by a plain int.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _originNode;
            /// <summary>
            /// The direction of the search is a FlowDirection value.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Vallavan.License.FlowDirection _direction;
            /// <summary>
            /// The limit is an F# option. None means the message sets no limit, and Some n passes n
            /// along.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Core.FSharpOption<int> _limit;
            /// <summary>
            /// The reply's payload is a ChannelReader of GraphSearchStep. The agent answers with a
            /// reader, and the caller reads steps from it after the answer arrives, not inside the
            /// agent's message handling.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<GraphSearchStep>> _reply;
            /// <summary>
            /// This token is optional. When present, it is a CancellationToken the message carries
            /// for stopping the reader side.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> _readerStopToken;
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.ProceduralGraphServerMessage))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal FindGraphAsync(int _originNode, global::Vallavan.License.FlowDirection _direction, global::Microsoft.FSharp.Core.FSharpOption<int> _limit, global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<GraphSearchStep>> _reply, global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> _readerStopToken)
                : base()
            {
                // The five fields are stored in factory argument order. This order matches the
                // Field mapping indices 0 to 4 on the properties below.
                this._originNode = _originNode;
                this._direction = _direction;
                this._limit = _limit;
                this._reply = _reply;
                this._readerStopToken = _readerStopToken;
            }
            /// <summary>
            /// The Field mapping (case 2, field 0) makes this the first field of FindGraphAsync.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public int originNode
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._originNode;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.License.FlowDirection direction
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._direction;
            }

            /// <summary>
            /// This returns the stored option unchanged. Callers must handle None themselves.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<int> limit
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._limit;
            }

            /// <summary>
            /// The reply property exposes the same object that IAgentMessage.Reply returns in its
            /// FindGraphAsync branch.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 3)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.GraphSearchStep>> reply
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._reply;
            }

            /// <summary>
            /// The Field mapping (case 2, field 4) makes this the last field of FindGraphAsync. It
            /// is an option, so an absent token is None rather than CancellationToken.None.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 4)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> readerStopToken
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._readerStopToken;
            }
        }

        /// <summary>
        /// This debugger-only view of Start holds the message and reads its internal fields
        /// directly.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class StartDebugProxy
        {
            /// <summary>
            /// The wrapped message is hidden in the debugger, so only the proxy's named properties
            /// appear.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Vallavan.Graph.ProceduralGraphServerMessage.Start _obj;
            /// <summary>
            /// The DynamicDependency attribute keeps the union's members for trimming, because the
            /// debugger creates this proxy by reflection.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.ProceduralGraphServerMessage))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public StartDebugProxy(global::Vallavan.Graph.ProceduralGraphServerMessage.Start obj) { this._obj = obj; }
            /// <summary>
            /// These Field mappings repeat those of Start itself, so the proxy's properties line up
            /// with the case's fields.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Graph.CodeGraphDetail detail
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._detail;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._progress;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._reply;
            }
        }

        /// <summary>
        /// This debugger-only view of Stop exposes its progress reporter and reply.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class StopDebugProxy
        {
            /// <summary>
            /// This holds the Stop message being displayed. The debugger hides it so that only the
            /// two named properties appear.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Vallavan.Graph.ProceduralGraphServerMessage.Stop _obj;
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.ProceduralGraphServerMessage))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public StopDebugProxy(global::Vallavan.Graph.ProceduralGraphServerMessage.Stop obj) { this._obj = obj; }
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::System.IProgress<global::Vallavan.Basis.ProgressInfo> progress
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._progress;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> reply
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._reply;
            }
        }

        /// <summary>
        /// This debugger-only view of FindGraphAsync shows all five fields in case order.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class FindGraphAsyncDebugProxy
        {
            /// <summary>
            /// This holds the FindGraphAsync message being displayed, and the debugger hides it.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync _obj;
            [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Graph.ProceduralGraphServerMessage))]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public FindGraphAsyncDebugProxy(global::Vallavan.Graph.ProceduralGraphServerMessage.FindGraphAsync obj) { this._obj = obj; }
            /// <summary>
            /// Each getter reads the message's internal field directly. The proxy stores no copy,
            /// so what it shows always matches the message.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public int originNode
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._originNode;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.License.FlowDirection direction
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._direction;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 2)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<int> limit
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._limit;
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 3)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Vallavan.Basis.Agent.Reply<global::System.Threading.Channels.ChannelReader<global::Vallavan.Graph.GraphSearchStep>> reply
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._reply;
            }

            /// <summary>
            /// This property shows the optional reader stop token, and in the debugger an absent
            /// token shows as None.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 4)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public global::Microsoft.FSharp.Core.FSharpOption<global::System.Threading.CancellationToken> readerStopToken
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get => this._obj._readerStopToken;
            }
        }
    }
}
