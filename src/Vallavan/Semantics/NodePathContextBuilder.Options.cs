using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Semantics
{
  /// <summary>
  /// What the NodePathContextBuilder closures record. recordViewsInFull: record page views, analysis views and
  /// request page extensions in full; recordRequestPageExtensionsWithoutVariables: record request page extensions without their variables;
  /// onNewPath: told each new path (none: nobody is told).
  /// </summary>
  public sealed class NodePathContextBuilderOptions
  {
    public readonly bool recordViewsInFull;
    public readonly bool recordRequestPageExtensionsWithoutVariables;
    public readonly FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> onNewPath;

    public NodePathContextBuilderOptions(bool recordViewsInFull, bool recordRequestPageExtensionsWithoutVariables, FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> onNewPath)
    {
      this.recordViewsInFull = recordViewsInFull;
      this.recordRequestPageExtensionsWithoutVariables = recordRequestPageExtensionsWithoutVariables;
      this.onNewPath = onNewPath;
    }
  }

  public static partial class NodePathContextBuilder
  {
    internal sealed partial class PageActionChangePath
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PageActionChangePath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }
    }

    internal sealed partial class ReportColumnPath
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal ReportColumnPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Appends a report column step, named by the column, on every call, and tells the callback.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.ReportColumn rc, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result = SemanticAnalysis.NodePath.NewReportColumnStep(new SemanticAnalysis.Step<Syntax.Identifier>(rc.Name, nodePath));

        FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> onNewPath = this.options.onNewPath;
        if (onNewPath == null)
        { }
        else
        {
          FSharpFunc<SemanticAnalysis.NodePath, Unit> tlp = onNewPath.Value;
          if (nodePath == result)
          { }
          else
          {
            tlp.Invoke(result);
          }
        }

        return result;
      }
    }
  }
}
