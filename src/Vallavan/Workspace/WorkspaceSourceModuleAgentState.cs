using System;
using System.Collections;

namespace Vallavan.Workspace
{
  /// <summary>
  ///   The states of a source module agent: Initial 0, Started 1, Completed 2, Error 3 (the same
  ///   four as the package cache module agent's), with only what the workflows read.
  /// </summary>
  [Serializable]
  internal class WorkspaceSourceModuleAgentState
  {
    internal WorkspaceSourceModuleAgentState(int tag) { Tag = tag; }

    public int Tag { get; }

    public static WorkspaceSourceModuleAgentState Initial { get; } = new(0);
    public static WorkspaceSourceModuleAgentState Started { get; } = new(1);
    public static WorkspaceSourceModuleAgentState Completed { get; } = new(2);

    public static WorkspaceSourceModuleAgentState NewError(Exception item) => new Error(item);

    public bool Equals(WorkspaceSourceModuleAgentState other, IEqualityComparer comparer) =>
      other is not null && Tag == other.Tag && (this is not Error e || comparer.Equals(e.item, ((Error)other).item));

    /// <summary>
    ///   Start only from Initial, parse results only while Started, anything else until Completed
    ///   or Error.
    /// </summary>
    internal bool CanProcess(WorkspaceSourceModuleAgentMessage message) => message switch
    {
      WorkspaceSourceModuleAgentMessage.Start => Tag == 0,
      WorkspaceSourceModuleAgentMessage.CompilationUnitParseResult => Tag == 1,
      _ => Tag < 2,
    };

    public override string ToString() => this is Error e ? $"Error {e.item.Message}" : new[] { "Initial", "Started", "Completed" }[Tag];

    internal sealed class Error : WorkspaceSourceModuleAgentState
    {
      internal readonly Exception item;

      internal Error(Exception item) : base(3) { this.item = item; }
    }
  }
}
