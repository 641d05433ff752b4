/*
 * Tracks the lifecycle of a package cache module agent as a tagged value held in _tag. Initial,
 * Started and Completed are each served from one shared instance, while NewError makes a new Error
 * subclass carrying an exception for each failure. Equality and hashing compare the tag first and
 * look at the exception only when both sides are Error. IsTerminal marks Error and Completed as
 * final, and CanProcess uses it and the tag to decide which incoming message the current state may
 * accept.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace Vallavan.Workspace
{
  /// <summary>
  ///   Defines the states of a package cache module agent.
  /// </summary>
  [Serializable]
  [RequireQualifiedAccess]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  internal class WorkspacePackageCacheModuleAgentState
    : IEquatable<WorkspacePackageCacheModuleAgentState>
    , IStructuralEquatable
  {
    /// <summary>
    /// These values are the only discriminator; the Error subclass passes Tags.Error to the base
    /// constructor, and non-error states hash to their tag number.
    /// </summary>
    internal static class Tags
    {
      internal const int Initial = 0;
      internal const int Started = 1;
      internal const int Error = 2;
      internal const int Completed = 3;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// Sharing one instance per dataless state means Initial, Started and Completed never allocate,
    /// though equality still goes by tag rather than by reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly WorkspacePackageCacheModuleAgentState _unique_Initial =
      new WorkspacePackageCacheModuleAgentState(Tags.Initial);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly WorkspacePackageCacheModuleAgentState _unique_Started =
      new WorkspacePackageCacheModuleAgentState(Tags.Started);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly WorkspacePackageCacheModuleAgentState _unique_Completed =
      new WorkspacePackageCacheModuleAgentState(Tags.Completed);

    /// <summary>
    /// Any int is accepted; a tag outside the four constants matches no Is property, is not
    /// terminal, and so CanProcess accepts only the default messages for it.
    /// </summary>
    internal WorkspacePackageCacheModuleAgentState(int _tag)
    {
      this._tag = _tag;
    }

    internal static WorkspacePackageCacheModuleAgentState Initial => _unique_Initial;

    internal bool IsInitial => Tag == Tags.Initial;

    internal static WorkspacePackageCacheModuleAgentState Started => _unique_Started;

    internal bool IsStarted => Tag == Tags.Started;

    /// <summary>
    /// Each call allocates a new Error, yet two errors holding equal exceptions compare equal
    /// because Equals checks the item.
    /// </summary>
    internal static WorkspacePackageCacheModuleAgentState NewError(Exception item)
    {
      return new Error(item);
    }

    internal bool IsError => Tag == Tags.Error;

    internal static WorkspacePackageCacheModuleAgentState Completed => _unique_Completed;

    internal bool IsCompleted => Tag == Tags.Completed;

    internal int Tag => _tag;

    internal object __DebugDisplay()
    {
      return ExtraTopLevelOperators.PrintFormatToString(
        new PrintfFormat<FSharpFunc<WorkspacePackageCacheModuleAgentState, string>, Unit, string, string>("%+0.8A"))
        .Invoke(this);
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString(
        new PrintfFormat<FSharpFunc<WorkspacePackageCacheModuleAgentState, string>, Unit, string, string>("%+A"))
        .Invoke(this);
    }

    /// <summary>
    /// For Error the hash starts at 2, its tag, then (2 &lt;&lt; 6) + (2 &gt;&gt; 2) = 128 is added
    /// to the exception's hash and to -1640531527; for Started the result is simply 1.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (Tag == Tags.Error)
      {
        // The cast relies on Tags.Error being set only through the Error subclass.
        var error = (Error)this;
        var hash = 2;
        hash = -1640531527
          + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, error.item)
          + ((hash << 6) + (hash >> 2)));
        return hash;
      }

      return _tag;
    }

    public sealed override int GetHashCode()
    {
      // Routing through the comparer overload keeps both hash paths identical for the exception
      // part.
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Tags must match first, so an Error never equals a Completed even if neither holds data to
    /// compare.
    /// </summary>
    internal bool Equals(WorkspacePackageCacheModuleAgentState obj, IEqualityComparer comp)
    {
      if (obj == null)
        return false;

      if (_tag != obj._tag)
        return false;

      if (Tag == Tags.Error)
      {
        var self = (Error)this;
        var other = (Error)obj;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, self.item, other.item);
      }

      return true;
    }

    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (obj is WorkspacePackageCacheModuleAgentState state)
        return Equals(state, comp);

      return false;
    }

    /// <summary>
    ///   True if this is a terminal state.
    /// </summary>
    internal bool IsTerminal
    {
      get
      {
        // Example: Completed or any Error returns true, while Initial and Started fall through to
        // false.
        switch (Tag)
        {
          case Tags.Error:
          case Tags.Completed:
            return true;
        }

        return false;
      }
    }

    /// <summary>
    ///   Determines whether the specified message can be processed.
    /// </summary>
    /// <param name="message">
    ///   The message to consider.
    /// </param>
    internal bool CanProcess(WorkspacePackageCacheModuleAgentMessage message)
    {
      // Example: a parse result arriving in Initial is refused, an unlisted message in Started is
      // accepted, and any message in Completed or Error is refused.
      switch (message)
      {
        // Start is accepted from Initial alone, so a second Start after the agent has started is
        // refused.
        case WorkspacePackageCacheModuleAgentMessage.Start:
          if (Tag != Tags.Initial)
            return false;

          break;

        case WorkspacePackageCacheModuleAgentMessage.CompilationUnitParseResult:
          if (Tag != Tags.Started)
            return false;

          break;

        default:
          if (IsTerminal)
            return false;

          break;
      }

      return true;
    }

    /// <summary>
    /// Unlike the comparer overload, this compares the two exceptions with F# equality-relation
    /// semantics and no supplied comparer.
    /// </summary>
    public bool Equals(WorkspacePackageCacheModuleAgentState obj)
    {
      if (obj == null)
        return false;

      if (_tag != obj._tag)
        return false;

      if (Tag == Tags.Error)
      {
        var self = (Error)this;
        var other = (Error)obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(self.item, other.item);
      }

      return true;
    }

    public sealed override bool Equals(object obj)
    {
      if (obj is WorkspacePackageCacheModuleAgentState state)
        return Equals(state);

      return false;
    }

    /// <summary>
    /// The exception lives in a field hidden from the debugger; ErrorDebugView exposes it as Item
    /// instead.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(ErrorDebugView))]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class Error : WorkspacePackageCacheModuleAgentState
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Exception item;

      internal Error(Exception item)
        : base(Tags.Error)
      {
        this.item = item;
      }

      internal Exception Item => item;
    }

    internal class ErrorDebugView
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Error _obj;

      public ErrorDebugView(Error obj)
      {
        _obj = obj;
      }

      public Exception Item => _obj.item;
    }
  }
}
