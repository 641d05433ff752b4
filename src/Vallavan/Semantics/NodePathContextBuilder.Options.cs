using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Semantics
{
  /// <summary>
  /// What the NodePathContextBuilder closures record. dwd: record page views, analysis views and
  /// request page extensions in full; dwe: record request page extensions without their variables;
  /// dwg: told each new path (none: nobody is told).
  /// </summary>
  public sealed class NodePathContextBuilderOptions
  {
    public readonly bool dwd;
    public readonly bool dwe;
    public readonly FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> dwg;

    public NodePathContextBuilderOptions(bool dwd, bool dwe, FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> dwg)
    {
      this.dwd = dwd;
      this.dwe = dwe;
      this.dwg = dwg;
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

        FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> dwg = this.options.dwg;
        if (dwg == null)
        { }
        else
        {
          FSharpFunc<SemanticAnalysis.NodePath, Unit> tlp = dwg.Value;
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
