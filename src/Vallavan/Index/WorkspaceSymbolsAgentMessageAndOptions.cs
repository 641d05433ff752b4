using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.IO;
using global::System.Linq;
using global::System.Runtime;
using global::System.Runtime.CompilerServices;
using global::System.Text.RegularExpressions;
using global::Microsoft.FSharp.Collections;
using global::Microsoft.FSharp.Control;
using global::Microsoft.FSharp.Core;

namespace Vallavan.Index
{
  /// <summary>
  /// Message union for the workspace symbols agent. The case is held only in _tag (0 Start, 1
  /// HandleFileTotal, 2 HandleFileUpdated, 3 HandleFileUpdatesCompleted), and every switch below
  /// branches on it.
  /// </summary>
  [global::System.Serializable, global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
  [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class WorkspaceSymbolsAgentMessage : global::Vallavan.Basis.Agent.IAgentMessage
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// HandleFileUpdatesCompleted carries no data, so one shared instance with tag 3 serves every
    /// use. Each read of the property returns this same object.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Vallavan.Index.WorkspaceSymbolsAgentMessage _unique_HandleFileUpdatesCompleted = new global::Vallavan.Index.WorkspaceSymbolsAgentMessage(3);

    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicNestedTypes | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage))]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal WorkspaceSymbolsAgentMessage(int _tag)
    {
      // The tag must agree with the subclass: Start passes 0, HandleFileTotal 1 and
      // HandleFileUpdated 2. The casts in ReplyDroppedMessage and Reply rely on this.
      this._tag = _tag;
    }

    /// <summary>
    /// Wraps the reply that answers a start request; the message gets tag 0.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Index.WorkspaceSymbolsAgentMessage NewStart(global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> item)
    {
      return new global::Vallavan.Index.WorkspaceSymbolsAgentMessage.Start(item);
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsStart
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return Tag == 0;
      }
    }

    /// <summary>
    /// The count is unsigned, so a negative total cannot be expressed.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Index.WorkspaceSymbolsAgentMessage NewHandleFileTotal(uint item)
    {
      return new global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileTotal(item);
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsHandleFileTotal
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return Tag == 1;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Index.WorkspaceSymbolsAgentMessage NewHandleFileUpdated(global::Vallavan.Workspace.WorkspaceFile item)
    {
      return new global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileUpdated(item);
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsHandleFileUpdated
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return Tag == 2;
      }
    }

    /// <summary>
    /// Always returns the shared tag-3 instance; no new object is created per read.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Vallavan.Index.WorkspaceSymbolsAgentMessage HandleFileUpdatesCompleted
    {
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return _unique_HandleFileUpdatesCompleted;
      }
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsHandleFileUpdatesCompleted
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return Tag == 3;
      }
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
    public int Tag
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return _tag;
      }
    }

    [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      // Text the debugger shows through the DebuggerDisplay attributes on this type and its cases.
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Index.WorkspaceSymbolsAgentMessage, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Index.WorkspaceSymbolsAgentMessage, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Index.WorkspaceSymbolsAgentMessage>("%+0.8A")).Invoke(this);
    }

    public override string ToString()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Index.WorkspaceSymbolsAgentMessage, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Index.WorkspaceSymbolsAgentMessage, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Index.WorkspaceSymbolsAgentMessage>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Start and HandleFileUpdatesCompleted are marked critical, while the per-file messages are
    /// ordinary external events.
    /// </summary>
    public global::Vallavan.Basis.Agent.AgentMessageDescriptor Descriptor
    {
      get
      {
        // Tag 3 is reached only through default, so a new case added without its own branch would
        // be described as HandleFileUpdatesCompleted.
        switch (Tag)
        {
          case 0:
            {
              return global::Vallavan.Basis.Agent.AgentMessageDescriptor.CriticalExternalCommand("Start");
            }
          case 1:
            {
              return global::Vallavan.Basis.Agent.AgentMessageDescriptor.ExternalEvent("HandleFileTotal");
            }
          case 2:
            {
              return global::Vallavan.Basis.Agent.AgentMessageDescriptor.ExternalEvent("HandleFileUpdated");
            }
          default:
            {
              return global::Vallavan.Basis.Agent.AgentMessageDescriptor.CriticalExternalEvent("HandleFileUpdatesCompleted");
            }
        }
      }
    }

    /// <summary>
    /// Only Start holds a reply. When it is dropped, that reply is failed rather than left open;
    /// the other cases have nobody to answer.
    /// </summary>
    public void ReplyDroppedMessage()
    {
      switch (Tag)
      {
        case 0:
          {
            (this as global::Vallavan.Index.WorkspaceSymbolsAgentMessage.Start).item.Fail(new global::System.Exception("Dropped message."));
            break;
          }
        default:
          {
            break;
          }
      }
    }

    /// <summary>
    /// Some only for Start, whose reply is exposed as IReply. Null is the F# None for every other
    /// case.
    /// </summary>
    global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Basis.Agent.IReply> global::Vallavan.Basis.Agent.IAgentMessage.Reply
    {
      get
      {
        switch (Tag)
        {
          case 0:
            {
              // The cast holds because tag 0 is set only by the Start constructor.
              var message = (WorkspaceSymbolsAgentMessage.Start)this;
              return global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Basis.Agent.IReply>.Some((global::Vallavan.Basis.Agent.IReply)message.item);
            }
          default:
            {
              return null;
            }
        }
      }
    }

    /// <summary>
    /// Start case (tag 0). Item is the reply to complete or fail for this request.
    /// </summary>
    [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage.StartDebugView))]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Start : global::Vallavan.Index.WorkspaceSymbolsAgentMessage
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> item;

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage))]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal Start(global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> item) : base(0)
      {
        this.item = item;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0), global::System.Diagnostics.DebuggerNonUserCode]
      public global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
{
          return item;
        }
      }
    }

    /// <summary>
    /// HandleFileTotal case (tag 1), carrying one unsigned count.
    /// </summary>
    [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileTotalDebugView))]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class HandleFileTotal : global::Vallavan.Index.WorkspaceSymbolsAgentMessage
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly uint item;

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage))]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HandleFileTotal(uint item) : base(1)
      {
        this.item = item;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0), global::System.Diagnostics.DebuggerNonUserCode]
      public uint Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
{
          return item;
        }
      }
    }

    /// <summary>
    /// HandleFileUpdated case (tag 2), carrying the WorkspaceFile concerned.
    /// </summary>
    [global::System.Serializable, global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerTypeProxy(typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileUpdatedDebugView))]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class HandleFileUpdated : global::Vallavan.Index.WorkspaceSymbolsAgentMessage
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Vallavan.Workspace.WorkspaceFile item;

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage))]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal HandleFileUpdated(global::Vallavan.Workspace.WorkspaceFile item) : base(2)
      {
        this.item = item;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0), global::System.Diagnostics.DebuggerNonUserCode]
      public global::Vallavan.Workspace.WorkspaceFile Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
{
          return item;
        }
      }
    }

    /// <summary>
    /// Debugger proxy for Start that shows only Item; the backing field is hidden with
    /// DebuggerBrowsable.Never.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class StartDebugView
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Vallavan.Index.WorkspaceSymbolsAgentMessage.Start _obj;

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage))]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public StartDebugView(global::Vallavan.Index.WorkspaceSymbolsAgentMessage.Start obj)
      {
        _obj = obj;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0), global::System.Diagnostics.DebuggerNonUserCode]
      public global::Vallavan.Basis.Agent.Reply<global::Microsoft.FSharp.Core.Unit> Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
{
          return _obj.item;
        }
      }
    }

    /// <summary>
    /// Debugger proxy for HandleFileTotal that exposes its count as Item.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class HandleFileTotalDebugView
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileTotal _obj;

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage))]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public HandleFileTotalDebugView(global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileTotal obj)
      {
        _obj = obj;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0), global::System.Diagnostics.DebuggerNonUserCode]
      public uint Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
{
          return _obj.item;
        }
      }
    }

    /// <summary>
    /// Debugger proxy for HandleFileUpdated that exposes its file as Item.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal class HandleFileUpdatedDebugView
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileUpdated _obj;

      [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentMessage))]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public HandleFileUpdatedDebugView(global::Vallavan.Index.WorkspaceSymbolsAgentMessage.HandleFileUpdated obj)
      {
        _obj = obj;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0), global::System.Diagnostics.DebuggerNonUserCode]
      public global::Vallavan.Workspace.WorkspaceFile Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
{
          return _obj.item;
        }
      }
    }
  }

  /// <summary>
  /// Options record for the workspace symbols agent. Fields are set once in the constructor and
  /// exposed read-only.
  /// </summary>
  [global::System.Serializable, global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed class WorkspaceSymbolsAgentOptions
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::Vallavan.Workspace.IWorkspaceAgent workspaceAgent;

    /// <summary>
    /// Optional event. When present it is given an AlObjectInfo paired with a Guid; when None, no
    /// such event is available.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpEvent<global::System.Tuple<global::Vallavan.Workspace.AlObjectInfo, global::System.Guid>>> onObjectEvent;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::Serilog.ILogger diagnosticLogger;

    /// <summary>
    /// Takes an Operation of PrismEvent and returns the async work that handles it.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Basis.Operation<global::Vallavan.Basis.PrismEvent>, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> reactorHandler;

    [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Vallavan.Index.WorkspaceSymbolsAgentOptions))]
    public WorkspaceSymbolsAgentOptions(global::Vallavan.Workspace.IWorkspaceAgent workspace, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpEvent<global::System.Tuple<global::Vallavan.Workspace.AlObjectInfo, global::System.Guid>>> onObject, global::Serilog.ILogger logger, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Basis.Operation<global::Vallavan.Basis.PrismEvent>, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> reactor)
    {
      this.workspaceAgent = workspace;
      this.onObjectEvent = onObject;
      this.diagnosticLogger = logger;
      this.reactorHandler = reactor;
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public global::Vallavan.Workspace.IWorkspaceAgent Workspace
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return workspaceAgent;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Control.FSharpEvent<global::System.Tuple<global::Vallavan.Workspace.AlObjectInfo, global::System.Guid>>> OnObject
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return onObjectEvent;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public global::Serilog.ILogger Logger
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return diagnosticLogger;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Basis.Operation<global::Vallavan.Basis.PrismEvent>, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> Reactor
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
{
        return reactorHandler;
      }
    }

    public override string ToString()
    {
      return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Index.WorkspaceSymbolsAgentOptions, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Index.WorkspaceSymbolsAgentOptions, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Vallavan.Index.WorkspaceSymbolsAgentOptions>("%+A")).Invoke(this);
    }
  }
}
