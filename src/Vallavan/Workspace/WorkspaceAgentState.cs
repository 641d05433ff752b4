/*
 * Models a workspace agent's lifecycle as three singleton states (Initial, Started, Stopped) that
 * differ only by an integer tag, and decides which message kinds each state may accept. Equality,
 * hashing and ordering all come down to the tag, so states sort Initial < Started < Stopped and
 * two references to the same state always compare equal.
 */
using Microsoft.FSharp.Core;
using System.Diagnostics;

namespace Vallavan.Workspace;

[DebuggerDisplay("{__DebugDisplay(),nq}"),
 Serializable]
[CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
internal sealed class WorkspaceAgentState :
  System.IEquatable<WorkspaceAgentState>,
  System.Collections.IStructuralEquatable,
  IComparable<WorkspaceAgentState>,
  System.IComparable,
  System.Collections.IStructuralComparable {
  internal static class Tags {
    public const int Initial = 0;
    public const int Started = 1;
    public const int Stopped = 2;
  }

  readonly int _tag;

  /// <summary>
  /// Each state is built once here; the constructor is private, so these three instances are the
  /// only ones that can exist.
  /// </summary>
  static readonly WorkspaceAgentState _unique_Initial = new WorkspaceAgentState(Tags.Initial);
  static readonly WorkspaceAgentState _unique_Started = new WorkspaceAgentState(Tags.Started);
  static readonly WorkspaceAgentState _unique_Stopped = new WorkspaceAgentState(Tags.Stopped);

  WorkspaceAgentState(int tag) {
    _tag = tag;
  }

  public static WorkspaceAgentState Initial => _unique_Initial;
  public bool IsInitial => Tag == WorkspaceAgentState.Tags.Initial;
  public static WorkspaceAgentState Started => _unique_Started;
  public bool IsStarted => Tag == WorkspaceAgentState.Tags.Started;
  public static WorkspaceAgentState Stopped => _unique_Stopped;
  public bool IsStopped => Tag == WorkspaceAgentState.Tags.Stopped;

  public int Tag => _tag;

  internal bool IsTerminal => Tag == WorkspaceAgentState.Tags.Stopped;

  /// <summary>
  /// The message tag is matched against the current state: tag 0 is accepted only in Initial, tags
  /// 2 to 4 only in Started, and any other tag in either Initial or Started; a Stopped state
  /// accepts nothing.
  /// </summary>
  internal bool CanProcess(WorkspaceAgentMessage message) {
    switch (message.Tag) {
      case 0:
        return IsInitial;
      case 2:
      case 3:
      case 4:
        return IsStarted;
      default:
        return !IsStopped;
    }
  }

  internal object __DebugDisplay() {
    return ToString();
  }

  public override string ToString() {
    switch (Tag) {
      case Tags.Initial:
        return "Initial";
      case Tags.Started:
        return "Started";
      default:
        return "Stopped";
    }
  }

  public int CompareTo(WorkspaceAgentState obj) {
    if (obj == null) {
      return 1;
    }
    // Tags run from 0 to 2, so the subtraction cannot overflow; for example Stopped compared with
    // Initial gives 2 - 0 = 2. A null argument sorts below every state.
    return _tag - obj._tag;
  }

  public int CompareTo(object obj) {
    return CompareTo((WorkspaceAgentState)obj);
  }

  public int CompareTo(object obj, System.Collections.IComparer comp) {
    // The comparer is ignored, and an argument that is not a WorkspaceAgentState makes the cast
    // throw.
    return CompareTo((WorkspaceAgentState)obj);
  }

  public int GetHashCode(System.Collections.IEqualityComparer comp) {
    // The hash is the tag itself, which keeps it consistent with the tag-only Equals.
    return _tag;
  }

  public override int GetHashCode() {
    return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
  }

  internal bool Equals(WorkspaceAgentState obj, System.Collections.IEqualityComparer comp) {
    return obj != null && _tag == obj._tag;
  }

  public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
    return obj is WorkspaceAgentState other && Equals(other, comp);
  }

  public bool Equals(WorkspaceAgentState obj) {
    return obj != null && _tag == obj._tag;
  }

  public override bool Equals(object obj) {
    return obj is WorkspaceAgentState other && Equals(other);
  }
}
