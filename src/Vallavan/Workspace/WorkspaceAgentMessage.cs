/*
 * Messages for the workspace agent form a closed set of five nested cases, each with one payload
 * in Item. Descriptor classifies each case, Reply exposes the reply of the two commands, Start and
 * Complete, and ReplyDroppedMessage fails that reply when the message is discarded, so a waiting
 * caller gets an error. The three events have nothing to answer.
 */
using Vallavan.Basis.Agent;
namespace Vallavan.Workspace;

/// <summary>
/// <see cref="Vallavan.Basis.Agent.IAgentMessage"/> implementation for the message notification system of <see cref="Vallavan.Workspace.WorkspaceAgent"/>.
/// </summary>
public abstract partial class WorkspaceAgentMessage : Vallavan.Basis.Agent.IAgentMessage {
    /// <summary>
    /// The internal constructor keeps other assemblies from adding cases, so the switches below can
    /// match every case defined here.
    /// </summary>
    internal WorkspaceAgentMessage() { }

    public sealed class Start : WorkspaceAgentMessage {
        internal Start(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> item) { Item = item; }
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> Item { get; }
    }

    public sealed class Complete : WorkspaceAgentMessage {
        internal Complete(Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> item) { Item = item; }
        public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> Item { get; }
    }

    public sealed class ModuleCompletion : WorkspaceAgentMessage {
        internal ModuleCompletion(IWorkspaceModuleAgent item) { Item = item; }
        public IWorkspaceModuleAgent Item { get; }
    }


    public sealed class FileUpdated : WorkspaceAgentMessage {
        internal FileUpdated(WorkspaceFile item) { Item = item; }
        public WorkspaceFile Item { get; }
    }

    public sealed class FileTallyCompleted : WorkspaceAgentMessage {
        internal FileTallyCompleted(uint item) { Item = item; }
        public uint Item { get; }
    }

    /// <summary>
    /// Start and Complete are critical external commands, ModuleCompletion is a critical internal
    /// event, and the two file events are plain internal events. Any other subclass reaches the
    /// throwing arm.
    /// </summary>
    public AgentMessageDescriptor Descriptor => this switch {
        Start => AgentMessageDescriptor.CriticalExternalCommand(nameof(Start)),
        Complete => AgentMessageDescriptor.CriticalExternalCommand(nameof(Complete)),
        ModuleCompletion => AgentMessageDescriptor.CriticalInternalEvent(nameof(ModuleCompletion)),
        FileUpdated => AgentMessageDescriptor.InternalEvent(nameof(FileUpdated)),
        FileTallyCompleted => AgentMessageDescriptor.InternalEvent(nameof(FileTallyCompleted)),
        _ => throw new System.Diagnostics.UnreachableException(),
    };

    /// <summary>
    /// Only the two cases holding a Reply are failed, each with a new exception. Events are dropped
    /// without effect, as is any unlisted case, since this switch has no default.
    /// </summary>
    public void ReplyDroppedMessage() {
        switch (this) {
            case Start { Item: var item }:
                item.Fail(new System.Exception("Dropped message."));
                break;
            case Complete { Item: var item }:
                item.Fail(new System.Exception("Dropped message."));
                break;
            case ModuleCompletion:
            case FileUpdated:
            case FileTallyCompleted:
                break;
        }

        return;
    }


    /// <summary>
    /// Null is how F# represents None, so events report no reply while Start and Complete wrap
    /// their Item in Some.
    /// </summary>
    Microsoft.FSharp.Core.FSharpOption<Vallavan.Basis.Agent.IReply> IAgentMessage.Reply => this switch {
        Start { Item: var item } => new Microsoft.FSharp.Core.FSharpOption<Vallavan.Basis.Agent.IReply>(item),
        Complete { Item: var item } => new Microsoft.FSharp.Core.FSharpOption<Vallavan.Basis.Agent.IReply>(item),
        ModuleCompletion => null,
        FileUpdated => null,
        FileTallyCompleted => null,
        _ => throw new System.Diagnostics.UnreachableException(),
    };
}
