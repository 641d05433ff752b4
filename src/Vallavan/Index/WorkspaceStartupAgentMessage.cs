using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Workspace;
using System;
using System.Collections;
using System.Diagnostics;

namespace Vallavan.Index;

/// <summary>
/// Control-channel messages for driving a <see cref="WorkspaceStartupAgent"/>:
/// external <see cref="Start"/>/<see cref="Stop"/> lifecycle commands, the
/// caller's <see cref="StartIndexing"/> go-signal, and the startup task's
/// <see cref="InternalComplete"/>/<see cref="InternalStop"/> feedback.
/// </summary>
[Serializable]
[DebuggerDisplay("{__DebugDisplay(),nq}")]
public class WorkspaceStartupAgentMessage : IEquatable<WorkspaceStartupAgentMessage>, IStructuralEquatable, IAgentMessage
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// StartIndexing has no payload, so a single shared instance with tag 1 stands for every such
    /// message. Reference and structural equality therefore agree for it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly WorkspaceStartupAgentMessage _unique_StartIndexing = new WorkspaceStartupAgentMessage(1);

    /// <summary>
    /// Tags fix the case order (0 Start, 1 StartIndexing, 2 InternalComplete, 3 InternalStop, 4
    /// Stop). Is*, Descriptor, hashing and equality all rely on these numbers, so they must stay
    /// unchanged.
    /// </summary>
    internal WorkspaceStartupAgentMessage(int tag) =>
        this._tag = tag;

    /// <summary>
    /// <see cref="Start"/> variant: carries the reply for the start command.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Start : WorkspaceStartupAgentMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Reply<Unit> item;

        internal Start(Reply<Unit> item) : base(0) =>
            this.item = item;

        /// <summary>The reply for the start command.</summary>
        public Reply<Unit> Item => this.item;
    }

    /// <summary>
    /// <see cref="InternalComplete"/> variant: carries the shared index handle from a successful startup.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class InternalComplete : WorkspaceStartupAgentMessage
    {
        /// <summary>
        /// The shared index handle. Equality and hashing for this case go through the handle's own
        /// structural Equals and GetHashCode with the comparer.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ResetRef<WorkspaceSymbolIndex> item;

        internal InternalComplete(ResetRef<WorkspaceSymbolIndex> item) : base(2) =>
            this.item = item;

        /// <summary>A <see cref="ResetRef{T}"/> handle to the published index.</summary>
        public ResetRef<WorkspaceSymbolIndex> Item => this.item;
    }

    /// <summary>
    /// <see cref="InternalStop"/> variant: carries the exception that stopped startup, if any.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class InternalStop : WorkspaceStartupAgentMessage
    {
        /// <summary>
        /// None when startup stopped without an exception.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpOption<Exception> item;

        internal InternalStop(FSharpOption<Exception> item) : base(3) =>
            this.item = item;

        /// <summary>The exception that stopped startup, or <c>None</c>.</summary>
        public FSharpOption<Exception> Item => this.item;
    }

    /// <summary>
    /// <see cref="Stop"/> variant: carries the reply for the stop command.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Stop : WorkspaceStartupAgentMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly Reply<Unit> item;

        internal Stop(Reply<Unit> item) : base(4) =>
            this.item = item;

        /// <summary>The reply for the stop command.</summary>
        public Reply<Unit> Item => this.item;
    }

    /// <summary>Creates a <see cref="Start"/> message.</summary>
    [DebuggerNonUserCode]
    public static WorkspaceStartupAgentMessage NewStart(Reply<Unit> item) =>
        new Start(item);

    /// <summary>Whether this message is <see cref="Start"/>.</summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsStart => this.Tag == 0;

    /// <summary>
    /// Caller's request that the agent start the actual indexing. Carries no reply.
    /// </summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static WorkspaceStartupAgentMessage StartIndexing =>
        _unique_StartIndexing;

    /// <summary>Whether this message is <see cref="StartIndexing"/>.</summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsStartIndexing => this.Tag == 1;

    /// <summary>Creates an <see cref="InternalComplete"/> message.</summary>
    [DebuggerNonUserCode]
    public static WorkspaceStartupAgentMessage NewInternalComplete(ResetRef<WorkspaceSymbolIndex> item) =>
        new InternalComplete(item);

    /// <summary>Whether this message is <see cref="InternalComplete"/>.</summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsInternalComplete => this.Tag == 2;

    /// <summary>Creates an <see cref="InternalStop"/> message.</summary>
    [DebuggerNonUserCode]
    public static WorkspaceStartupAgentMessage NewInternalStop(FSharpOption<Exception> item) =>
        new InternalStop(item);

    /// <summary>Whether this message is <see cref="InternalStop"/>.</summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsInternalStop => this.Tag == 3;

    /// <summary>Creates a <see cref="Stop"/> message.</summary>
    [DebuggerNonUserCode]
    public static WorkspaceStartupAgentMessage NewStop(Reply<Unit> item) =>
        new Stop(item);

    /// <summary>Whether this message is <see cref="Stop"/>.</summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsStop => this.Tag == 4;

    /// <summary>The case number of this message.</summary>
    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag => this._tag;

    /// <summary>
    /// "%+0.8A" shows the message with public and private members and limits the output depth,
    /// which keeps debugger tooltips short.
    /// </summary>
    [DebuggerNonUserCode]
    internal object __DebugDisplay() =>
        ExtraTopLevelOperators.PrintFormatToString(
            new PrintfFormat<FSharpFunc<WorkspaceStartupAgentMessage, string>, Unit, string, string, string>("%+0.8A"))
            .Invoke(this);

    /// <summary>
    /// "%+A" prints the full structured form, so the text depends on how the payload types format
    /// themselves.
    /// </summary>
    public override string ToString() =>
        ExtraTopLevelOperators.PrintFormatToString(
            new PrintfFormat<FSharpFunc<WorkspaceStartupAgentMessage, string>, Unit, string, string, WorkspaceStartupAgentMessage>("%+A"))
            .Invoke(this);

    /// <summary>
    /// Golden-ratio mixing constant plus shifted tag, so that equal payloads under different cases
    /// usually hash apart. Example: tag 2, item hash 0 gives -1640531527 + 128 + 0 = -1640531399.
    /// Overflow wraps silently because of unchecked.
    /// </summary>
    private static int CombineHash(int tag, int itemHash) =>
        unchecked(-1640531527 + (itemHash + ((tag << 6) + (tag >> 2))));

    /// <summary>
    /// Hashes must stay consistent with Equals: the same case and comparer-equal payloads give the
    /// same value. StartIndexing has no payload, so it hashes to its tag, 1.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) => this switch
    {
        Start start => CombineHash(0, LanguagePrimitives.GenericHashWithComparer(comp, start.item)),
        InternalComplete complete => CombineHash(2, complete.item.GetHashCode(comp)),
        InternalStop stop => CombineHash(3, LanguagePrimitives.GenericHashWithComparer(comp, stop.item)),
        Stop stop => CombineHash(4, LanguagePrimitives.GenericHashWithComparer(comp, stop.item)),
        _ => this._tag,
    };

    public sealed override int GetHashCode() =>
        this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

    public bool Equals(WorkspaceStartupAgentMessage obj, IEqualityComparer comp)
    {
        // The tag check comes before the type pattern, so messages of different cases are never
        // equal, and a null argument returns false instead of throwing.
        if (obj == null || this._tag != obj._tag)
        {
            return false;
        }

        // Once the tags match, both sides are the same subclass. The fallback arm can therefore
        // only be StartIndexing, which carries no data, so it is always equal.
        return (this, obj) switch
        {
            (Start x, Start y) => LanguagePrimitives.GenericEqualityWithComparer(comp, x.item, y.item),
            (InternalComplete x, InternalComplete y) => x.item.Equals(y.item, comp),
            (InternalStop x, InternalStop y) => LanguagePrimitives.GenericEqualityWithComparer(comp, x.item, y.item),
            (Stop x, Stop y) => LanguagePrimitives.GenericEqualityWithComparer(comp, x.item, y.item),
            _ => true,
        };
    }

    public bool Equals(object obj, IEqualityComparer comp) =>
        obj is WorkspaceStartupAgentMessage other && this.Equals(other, comp);

    /// <summary>How the agent classifies this message.</summary>
    public AgentMessageDescriptor Descriptor => this.Tag switch
    {
        1 => AgentMessageDescriptor.CriticalExternalCommand("StartIndexing"),
        2 => AgentMessageDescriptor.InternalCommand("InternalComplete"),
        3 => AgentMessageDescriptor.InternalCommand("InternalStop"),
        4 => AgentMessageDescriptor.CriticalExternalCommand("Stop"),
        _ => AgentMessageDescriptor.CriticalExternalCommand("Start"),
    };

    /// <summary>Fails the pending reply of a message that is dropped.</summary>
    public void ReplyDroppedMessage()
    {
        // Only Start and Stop carry a reply. Other cases fall through with nothing to do, which
        // keeps this method callable on every message.
        switch (this)
        {
            case Start start:
                // Failing the reply, rather than leaving it pending, means a caller waiting on the
                // start command receives an exception instead of waiting forever.
                start.item.Fail(new Exception("Message dropped (invalid state)."));
                break;
            case Stop stop:
                stop.item.Fail(new Exception("Message dropped (invalid state)."));
                break;
        }
    }

    /// <summary>
    /// Returns None (null) for messages without a reply, so the agent can tell which dropped
    /// messages need a reply failed.
    /// </summary>
    FSharpOption<IReply> IAgentMessage.Reply => this switch
    {
        Start start => FSharpOption<IReply>.Some(start.item),
        Stop stop => FSharpOption<IReply>.Some(stop.item),
        _ => null,
    };

    /// <summary>
    /// This is the comparer-free overload. It uses F# ER equality for the payloads, while the
    /// overload taking IEqualityComparer passes the given comparer through.
    /// </summary>
    public bool Equals(WorkspaceStartupAgentMessage obj)
    {
        if (obj == null || this._tag != obj._tag)
        {
            return false;
        }

        return (this, obj) switch
        {
            (Start x, Start y) => LanguagePrimitives.GenericEqualityER(x.item, y.item),
            (InternalComplete x, InternalComplete y) => x.item.Equals(y.item),
            (InternalStop x, InternalStop y) => LanguagePrimitives.GenericEqualityER(x.item, y.item),
            (Stop x, Stop y) => LanguagePrimitives.GenericEqualityER(x.item, y.item),
            _ => true,
        };
    }

    /// <summary>
    /// Sealed so that subclasses cannot break the symmetry between this override, GetHashCode and
    /// the IEquatable overload.
    /// </summary>
    public sealed override bool Equals(object obj) =>
        obj is WorkspaceStartupAgentMessage other && this.Equals(other);
}
