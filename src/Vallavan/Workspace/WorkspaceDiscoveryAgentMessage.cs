/*
 * Defines the messages a workspace discovery agent receives, as a tagged union with five cases.
 * Start and Complete each carry a Reply<Unit>, CriticalDataflowError carries an Exception, and
 * OnDiscovery pairs a FilePath with a WorkspaceDiscovery. ProcessDependencies carries nothing and
 * is one shared instance. Each case is a nested subclass that passes a fixed integer tag to the
 * base constructor, and every Is* test, switch and equality check reads that tag rather than the
 * runtime type. Through IAgentMessage each message reports a descriptor of its kind and, for Start
 * and Complete, the reply channel; equality, hashing and text go through FSharp.Core and
 * ModuleResolution.WorkspaceDiscoveryClosures helpers.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Microsoft.FSharp.Core;

namespace Vallavan.Workspace;

/// <summary>
/// The constructor is internal and each nested case has an internal constructor. Code outside this
/// assembly therefore obtains messages through the New* factories and the ProcessDependencies
/// property.
/// </summary>
[Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[RequireQualifiedAccess]
[System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
[CompilationMapping(SourceConstructFlags.SumType)]
public class WorkspaceDiscoveryAgentMessage : IEquatable<WorkspaceDiscoveryAgentMessage>, System.Collections.IStructuralEquatable, IAgentMessage
{
    /// <summary>
    /// Case discriminator, fixed at construction and matching Tags: 0 Start, 1 Complete, 2
    /// CriticalDataflowError, 3 OnDiscovery, 4 ProcessDependencies. The Is* properties, the
    /// Descriptor and Reply switches and Equals all rely on this value agreeing with the concrete
    /// subclass. A new case needs its own tag and an entry in each of those places.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// Preserves this type's fields, properties and nested types for reflection, which the
    /// structured %A printing used by ToString and __DebugDisplay relies on.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.DynamicDependency(
        System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
        | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
        | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes
        | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes
        | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
        | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
    )]
    [System.Diagnostics.DebuggerNonUserCode]
    internal WorkspaceDiscoveryAgentMessage(int tag)
    {
        // Each case constructor passes its own constant here, and the ProcessDependencies
        // singleton passes 4. Nothing checks that a tag matches the subclass it is stored in.
        _tag = tag;
    }

    /// <summary>
    /// Factory for case 0. The reply is stored as given and is what IAgentMessage.Reply later
    /// returns for a Start message.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static WorkspaceDiscoveryAgentMessage NewStart(Reply<Unit> item)
    {
        return new WorkspaceDiscoveryAgentMessage.Start(item);
    }

    /// <summary>
    /// Factory for case 1, built the same way as Start; its reply is likewise returned by
    /// IAgentMessage.Reply.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static WorkspaceDiscoveryAgentMessage NewComplete(Reply<Unit> item)
    {
        return new WorkspaceDiscoveryAgentMessage.Complete(item);
    }

    /// <summary>
    /// Factory for case 2. The exception is stored without inspection, and equality for this case
    /// compares two exceptions with FSharp.Core generic equality.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static WorkspaceDiscoveryAgentMessage NewCriticalDataflowError(Exception item)
    {
        return new WorkspaceDiscoveryAgentMessage.CriticalDataflowError(item);
    }

    /// <summary>
    /// Factory for case 3. Argument order matters: the path becomes Item1 and the discovery becomes
    /// Item2.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static WorkspaceDiscoveryAgentMessage NewOnDiscovery(FilePath item1, WorkspaceDiscovery item2)
    {
        return new WorkspaceDiscoveryAgentMessage.OnDiscovery(item1, item2);
    }

    /// <summary>
    /// The one instance for case 4. Because the case holds no data, every read of
    /// ProcessDependencies returns this same object instead of allocating. Two ProcessDependencies
    /// values are therefore the same reference, and Equals also reports them equal.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly WorkspaceDiscoveryAgentMessage _unique_ProcessDependencies = new WorkspaceDiscoveryAgentMessage(4);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static WorkspaceDiscoveryAgentMessage ProcessDependencies
    {
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        [System.Diagnostics.DebuggerNonUserCode]
        get
        { return _unique_ProcessDependencies; }
    }
    /// <summary>
    /// Each Is* test compares Tag with a fixed constant. For example, IsStart is true only when the
    /// tag is 0, which only the Start subclass passes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsStart
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 0;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsComplete
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 1;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsCriticalDataflowError
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 2;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsOnDiscovery
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 3;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public bool IsProcessDependencies
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return this.Tag == 4;
        }
    }

    /// <summary>
    /// Public view of _tag for switches outside the class. The Tags constants give names to its
    /// five values.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return _tag;
        }
    }

    /// <summary>
    /// Named tag values, identical to the constants the case constructors pass to the base. For
    /// example, Tags.OnDiscovery is 3, the value OnDiscovery passes and IsOnDiscovery tests.
    /// </summary>
    public static class Tags
    {
        public const int Start = 0;
        public const int Complete = 1;
        public const int CriticalDataflowError = 2;
        public const int OnDiscovery = 3;
        public const int ProcessDependencies = 4;
    }

    /// <summary>
    /// Case 0 holds a Reply&lt;Unit&gt;. Descriptor classes it as a critical external command named
    /// Start.
    /// </summary>
    [Serializable]
    [SpecialName]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(StartDebugProxy))]
    public class Start : WorkspaceDiscoveryAgentMessage
    {
        /// <summary>
        /// Read directly by Equals, the Reply switch and StartDebugProxy, which bypass the Item
        /// property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Reply<Unit> item;

        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        internal Start(Reply<Unit> item) : base(0)
        {
            this.item = item;
        }

        /// <summary>
        /// Read-only access to the stored reply; the mapping marks it as field 0 of case 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public Reply<Unit> Item
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this.item; }
        }
    }

    /// <summary>
    /// Case 1, shaped exactly like Start. Descriptor classes it as a critical external command
    /// named Complete, and Reply returns its item.
    /// </summary>
    [Serializable]
    [SpecialName]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(CompleteDebugProxy))]
    public class Complete : WorkspaceDiscoveryAgentMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Reply<Unit> item;

        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        internal Complete(Reply<Unit> item) : base(1)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public Reply<Unit> Item
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this.item; }
        }
    }

    /// <summary>
    /// Case 2 carries an Exception. Descriptor classes it as an internal event named
    /// CriticalDataflowError, and Reply gives None for it.
    /// </summary>
    [Serializable]
    [SpecialName]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(CriticalDataflowErrorDebugProxy))]
    public class CriticalDataflowError : WorkspaceDiscoveryAgentMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Exception item;

        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        internal CriticalDataflowError(Exception item) : base(2)
        {
            this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public Exception Item
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this.item; }
        }
    }

    /// <summary>
    /// Case 3 holds a path and a WorkspaceDiscovery. Two OnDiscovery messages are equal only when
    /// both parts compare equal through their own Equals.
    /// </summary>
    [Serializable]
    [SpecialName]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(OnDiscoveryDebugProxy))]
    public class OnDiscovery : WorkspaceDiscoveryAgentMessage
    {
        /// <summary>
        /// Field 0 of case 3, exposed as Item1 and compared first in Equals.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FilePath item1;

        /// <summary>
        /// Field 1 of case 3, exposed as Item2. Equals calls Equals on the left-hand message's
        /// value, so that value must be non-null whenever two OnDiscovery messages are compared.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly WorkspaceDiscovery item2;

        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        internal OnDiscovery(FilePath item1, WorkspaceDiscovery item2) : base(3)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        /// <summary>
        /// Returns the path exactly as passed to NewOnDiscovery.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public FilePath Item1
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this.item1; }
        }
        /// <summary>
        /// Returns the discovery exactly as passed to NewOnDiscovery.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        [System.Diagnostics.DebuggerNonUserCode]
        public WorkspaceDiscovery Item2
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this.item2; }
        }
    }

    /// <summary>
    /// Debugger view for Start, selected by the DebuggerTypeProxy on that class. It reads the
    /// hidden field so the debugger shows it under the name Item.
    /// </summary>
    [SpecialName]
    internal class StartDebugProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Start _obj;
        /// <summary>
        /// The debugger supplies the Start instance being inspected; the proxy keeps a reference to
        /// it and copies nothing.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        public StartDebugProxy(Start obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public Reply<Unit> Item
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._obj.item; }
        }
    }

    [SpecialName]
    internal class CompleteDebugProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Complete _obj;
        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        public CompleteDebugProxy(Complete obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public Reply<Unit> Item
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._obj.item; }
        }
    }

    [SpecialName]
    internal class CriticalDataflowErrorDebugProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal CriticalDataflowError _obj;
        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        public CriticalDataflowErrorDebugProxy(CriticalDataflowError obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public Exception Item
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._obj.item; }
        }
    }

    [SpecialName]
    internal class OnDiscoveryDebugProxy
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal OnDiscovery _obj;
        [System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties
            | System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(WorkspaceDiscoveryAgentMessage)
        )]
        [System.Diagnostics.DebuggerNonUserCode]
        public OnDiscoveryDebugProxy(OnDiscovery obj)
        {
            _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [System.Diagnostics.DebuggerNonUserCode]
        public FilePath Item1
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._obj.item1; }
        }
        [CompilationMapping(SourceConstructFlags.Field, 3, 1)]
        [System.Diagnostics.DebuggerNonUserCode]
        public WorkspaceDiscovery Item2
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get { return this._obj.item2; }
        }
    }
    /// <summary>
    /// Text the debugger shows for any case through the DebuggerDisplay attributes; the nq
    /// specifier drops the surrounding quotes.
    /// </summary>
    [SpecialName]
    [System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
        // Builds an FSharp.Core printf formatter for this type and applies it to the current
        // instance. The result is the structured %A rendering of the case and its fields.
        global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<WorkspaceDiscoveryAgentMessage, string>, Unit, string, string, string> format1 = new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<WorkspaceDiscoveryAgentMessage, string>, Unit, string, string, string>("%+0.8A");
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(format1).Invoke(this);
    }

    /// <summary>
    /// Uses the same structured printing as the debugger text but with the plain "%+A" format. A
    /// case without fields, such as ProcessDependencies, prints as its case name.
    /// </summary>
    public override string ToString()
    {
        global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<WorkspaceDiscoveryAgentMessage, string>, Unit, string, string, WorkspaceDiscoveryAgentMessage> format1 = new global::Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<WorkspaceDiscoveryAgentMessage, string>, Unit, string, string, WorkspaceDiscoveryAgentMessage>("%+A");
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(format1).Invoke(this);
    }
    /// <summary>
    /// Hashing is delegated to ModuleResolution.WorkspaceDiscoveryClosures.AgentMessageHashCode
    /// together with the caller's comparer.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp)
    {
        return (this != null) ? ModuleResolution.WorkspaceDiscoveryClosures.AgentMessageHashCode(comp, this, null) : 0;
    }

    /// <summary>
    /// Supplies LanguagePrimitives.GenericEqualityComparer, so the default hash follows the same
    /// path as the comparer overload.
    /// </summary>
    public sealed override int GetHashCode()
    {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Comparer-aware equality, delegated to
    /// ModuleResolution.WorkspaceDiscoveryClosures.AgentMessageEquals with the caller's comparer.
    /// </summary>
    public bool Equals(WorkspaceDiscoveryAgentMessage obj, System.Collections.IEqualityComparer comp)
    {
        return ((this != null)) ? ModuleResolution.WorkspaceDiscoveryClosures.AgentMessageEquals(this, obj, comp, null) : obj == null;
    }
    /// <summary>
    /// An argument that is null or of another type compares unequal before the typed overload is
    /// reached.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp)
    {
        var other = obj as WorkspaceDiscoveryAgentMessage;
        return other != null && this.Equals(other, comp);
    }
    public void ReplyToDroppedMessage()
    { }

    /// <summary>
    /// Classifies each case for the agent runtime by name and kind. Start and Complete are critical
    /// external commands, and ProcessDependencies is a critical internal command.
    /// CriticalDataflowError and OnDiscovery are internal events.
    /// </summary>
    public AgentMessageDescriptor Descriptor
    {
        get
        {
            switch (this.Tag)
            {
                case 1:
                    { return AgentMessageDescriptor.CriticalExternalCommand("Complete"); }
                case 2:
                    { return AgentMessageDescriptor.InternalEvent("CriticalDataflowError"); }
                case 3:
                    { return AgentMessageDescriptor.InternalEvent("OnDiscovery"); }
                case 4:
                    { return AgentMessageDescriptor.CriticalInternalCommand("ProcessDependencies"); }
                // Tag 0 lands here, so Start has no explicit case label. Any tag outside 1 to 4
                // would also be described as Start.
                default:
                    { return AgentMessageDescriptor.CriticalExternalCommand("Start"); }
            }
        }
    }

    /// <summary>
    /// Start and Complete return Some of their stored Reply&lt;Unit&gt;, viewed as IReply. The
    /// other three cases return null, which FSharpOption uses to represent None.
    /// </summary>
    FSharpOption<IReply> IAgentMessage.Reply
    {
        get
        {
            switch (this.Tag)
            {
                case 1:
                    {
                        return FSharpOption<IReply>.Some(((WorkspaceDiscoveryAgentMessage.Complete)this).item);
                    }
                // The three cases with no reply field share one None result.
                case 2:
                case 3:
                case 4:
                    { return null; }
                // Reached by tag 0. The cast relies on tag 0 being passed only by the Start
                // constructor.
                default:
                    {
                        return FSharpOption<IReply>.Some(((WorkspaceDiscoveryAgentMessage.Start)this).item);
                    }
            }
        }
    }
    /// <summary>
    /// Typed equality. A null argument gives false; otherwise the tags must match before the case's
    /// fields are compared.
    /// </summary>
    public bool Equals(WorkspaceDiscoveryAgentMessage obj)
    {
        if (this != null)
        {
            if (!(obj == null))
            {
                var tag1 = this._tag;
                var tag2 = obj._tag;
                // Different tags mean different cases. For example, a Start and a Complete
                // wrapping the same Reply instance still compare unequal.
                if (tag1 == tag2)
                    switch (this.Tag)
                    {
                        case 0:
                            {
                                var tmp0 = (WorkspaceDiscoveryAgentMessage.Start)this;
                                var tmp1 = (WorkspaceDiscoveryAgentMessage.Start)obj;
                                // Compares the replies with FSharp.Core generic equality, which
                                // dispatches to the values' own equality.
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<Unit>>(tmp0.item, tmp1.item);
                            }
                        case 1:
                            {
                                var tmp0 = (WorkspaceDiscoveryAgentMessage.Complete)this;
                                var tmp1 = (WorkspaceDiscoveryAgentMessage.Complete)obj;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Reply<Unit>>(tmp0.item, tmp1.item);
                            }
                        case 2:
                            {
                                var tmp0 = (WorkspaceDiscoveryAgentMessage.CriticalDataflowError)this;
                                var tmp1 = (WorkspaceDiscoveryAgentMessage.CriticalDataflowError)obj;
                                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Exception>(tmp0.item, tmp1.item);
                            }
                        case 3:
                            {
                                var tmp0 = (WorkspaceDiscoveryAgentMessage.OnDiscovery)this;
                                var tmp1 = (WorkspaceDiscoveryAgentMessage.OnDiscovery)obj;
                                // Both parts must match. The path is compared first, so a path
                                // mismatch returns false without comparing the discoveries.
                                return tmp0.item1.Equals(tmp1.item1) && tmp0.item2.Equals(tmp1.item2);
                            }
                        // Only ProcessDependencies reaches here, since tags 0 to 3 are handled
                        // above. It has no fields, so any two such values are equal.
                        default:
                            return true;
                    }
                // Reached when the tags differ.
                return false;
            }
            return false;
        }
        return obj == null;
    }
    /// <summary>
    /// Object override. It returns false for null or a non-message argument and otherwise defers to
    /// the typed Equals.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
        var other = obj as WorkspaceDiscoveryAgentMessage;
        return ((other != null)) && this.Equals(other);
    }
}
