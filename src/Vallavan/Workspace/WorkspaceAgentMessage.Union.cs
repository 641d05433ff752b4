/*
 * Gives WorkspaceAgentMessage an integer Tag and a static factory for each of its five cases:
 * Start, Complete, ModuleCompletion, FileUpdated and FileTallyCompleted, numbered 0 to 4 in that
 * order. Tag is worked out by matching the instance's case type, so no field stores it.
 */
using Microsoft.FSharp.Core;
using Vallavan.Basis.Agent;

namespace Vallavan.Workspace;

/// <summary>
/// The F# union surface of the message: Tag in case order, and the case constructors.
/// </summary>
public abstract partial class WorkspaceAgentMessage {
    public static class Tags {
        public const int Start = 0;
        public const int Complete = 1;
        public const int ModuleCompletion = 2;
        public const int FileUpdated = 3;
        public const int FileTallyCompleted = 4;
    }

    /// <summary>
    /// Any instance that is none of the first four case types falls to the last arm and reports 4.
    /// </summary>
    public int Tag => this switch {
        Start => Tags.Start,
        Complete => Tags.Complete,
        ModuleCompletion => Tags.ModuleCompletion,
        FileUpdated => Tags.FileUpdated,
        _ => Tags.FileTallyCompleted,
    };

    public static WorkspaceAgentMessage NewStart(Reply<Unit> item) => new Start(item);
    public static WorkspaceAgentMessage NewComplete(Reply<Unit> item) => new Complete(item);
    public static WorkspaceAgentMessage NewModuleCompletion(IWorkspaceModuleAgent item) => new ModuleCompletion(item);
    public static WorkspaceAgentMessage NewFileUpdated(WorkspaceFile item) => new FileUpdated(item);
    public static WorkspaceAgentMessage NewFileTallyCompleted(uint item) => new FileTallyCompleted(item);
}
