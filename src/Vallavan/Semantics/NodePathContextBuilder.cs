/*
 * Builds SemanticAnalysis.NodePath chains from syntax nodes. Each nested class is a two-argument
 * F# closure that takes one syntax node and the current path, and returns either a new path (one
 * step that holds the chosen parts of the node and the incoming path as its parent) or the
 * incoming path itself. The node variant and the flags in the NodePathContextBuilderOptions held
 * by each closure decide whether a step is added and which parts of the node it keeps. Each Invoke
 * below then checks options.onNewPath and calls it with the result only when == says the result
 * differs from the incoming path, so pass-through calls are not reported. Because every step keeps
 * its parent, passing a returned path back in as the next nodePath grows the chain one level per
 * call.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Vallavan.Semantics
{
  public static partial class NodePathContextBuilder
  {
    [SerializableAttribute]
    internal sealed partial class PageActionChangePath : OptimizedClosures.FSharpFunc<Syntax.ConcreteActionChange, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      /// <summary>
      /// Builds a step on every call, whatever kind of change cac is. Only the Move variant
      /// supplies an identifier list. Every other variant gets an empty list, so an empty list
      /// alone does not show whether the change was a Move with no subjects or some other kind.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.ConcreteActionChange cac, SemanticAnalysis.NodePath nodePath)
      {
        FSharpList<Syntax.Identifier> fSharpList;
        if (cac is Syntax.ConcreteActionChange.Move)
        {
          // The Move payload is a (Positioning, Identifier, list) tuple, and only its third item
          // is taken. The positioning and anchor identifier are not copied out, but they stay
          // reachable because the step stores cac whole.
          ValueTuple<Syntax.Positioning, Syntax.Identifier, FSharpList<Syntax.Identifier>> item = ((Syntax.ConcreteActionChange.Move)cac).Item;
          fSharpList = item.Item3;
        }
        else
        {
          // Uses the shared empty list rather than null, so readers of the step can walk the list
          // without a null check.
          fSharpList = FSharpList<Syntax.Identifier>.Empty;
        }
        FSharpList<Syntax.Identifier> pl = fSharpList;

        // The step keeps both the original change and the extracted list. Consumers can read the
        // subjects without matching on the change variant again.
        SemanticAnalysis.PageActionChangeStep tT = new SemanticAnalysis.PageActionChangeStep(cac, pl);

        // Step<T> pairs the payload with nodePath as parent. The NewPageActionChangeStep case tag
        // is what lets later code tell this step apart from the other step kinds built below.
        SemanticAnalysis.NodePath result = SemanticAnalysis.NodePath.NewPageActionChangeStep(new SemanticAnalysis.Step<SemanticAnalysis.PageActionChangeStep>(tT, nodePath));

        // onNewPath is an F# option, and F# represents None as null at runtime. A null test is
        // therefore the "no callback configured" check, and no callback is the normal quiet case.
        var onNewPath = this.options.onNewPath;
        if (onNewPath == null)
        { }
        else
        {
          FSharpFunc<SemanticAnalysis.NodePath, Unit> tlp = onNewPath.Value;
          // Report only when == says the path changed. Every class below repeats this check, and
          // it is what stops a call that returns nodePath unchanged from firing the callback.
          if (nodePath == result)
          { }
          else
          {
            // The callback gets the new path after the step is built and before it is returned.
            // Any side effect it has happens before the caller sees the result.
            tlp.Invoke(result);
          }
        }

        return result;
      }
    }

    [SerializableAttribute]
    internal sealed class PageViewPath : OptimizedClosures.FSharpFunc<Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>>, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      /// <summary>
      /// Carries the flags (recordViewsInFull, recordRequestPageExtensionsWithoutVariables) and the
      /// optional onNewPath callback read by Invoke. It is assigned only by the constructor here,
      /// although the field is public.
      /// </summary>
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PageViewPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Appends a page view step, named by the view identifier in the first tuple item, only when
      /// options.recordViewsInFull is set. Otherwise the path comes back unchanged, the == check sees no change,
      /// and the callback is not told.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Tuple<Syntax.Identifier, Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, ImmutableArray<Syntax.Position>> pv, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result;
        if (this.options.recordViewsInFull)
        {
          // Of the view tuple (Identifier, Property, layout option, positions), only the
          // identifier is used. The property, layout and positions do not reach the step.
          Syntax.Identifier id = pv.Item1;

          result = SemanticAnalysis.NodePath.NewPageViewStep(new SemanticAnalysis.Step<Syntax.Identifier>(id, nodePath));
        }
        else
        {
          // Returning nodePath itself, not a copy, is what makes the later == check report no
          // change.
          result = nodePath;
        }

        var onNewPath = this.options.onNewPath;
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

    [SerializableAttribute]
    internal sealed class AnalysisViewPath : OptimizedClosures.FSharpFunc<Syntax.AnalysisView, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      /// <summary>
      /// Same role as in PageViewPath: recordViewsInFull decides whether analysis views produce
      /// steps, and onNewPath receives each new path.
      /// </summary>
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal AnalysisViewPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Works like PageViewPath but for analysis views. Only the view name goes into the step, and
      /// only when options.recordViewsInFull is set.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.AnalysisView av, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result;
        if (this.options.recordViewsInFull)
        {
          // Only av.Name is stored, so two analysis views with the same name give equal step
          // payloads.
          result = SemanticAnalysis.NodePath.NewAnalysisViewStep(new SemanticAnalysis.Step<Syntax.Identifier>(av.Name, nodePath));
        }
        else
        {
          result = nodePath;
        }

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

    [SerializableAttribute]
    internal sealed class PageViewChangePath : OptimizedClosures.FSharpFunc<Syntax.ConcreteViewChange, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      /// <summary>
      /// Flags are not consulted in this class. Only onNewPath is read from the options.
      /// </summary>
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal PageViewChangePath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Mirrors PageActionChangePath for view changes. A step is always built, and only the Move
      /// variant contributes its subjects list. The difference is that the step also stores
      /// information derived from the change.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.ConcreteViewChange cvc, SemanticAnalysis.NodePath nodePath)
      {
        FSharpList<Syntax.Identifier> fSharpList;
        
        if (cvc is Syntax.ConcreteViewChange.Move)
        {
          fSharpList = ((Syntax.ConcreteViewChange.Move)cvc).subjects;
        }
        else
        {
          fSharpList = FSharpList<Syntax.Identifier>.Empty;
        }

        FSharpList<Syntax.Identifier> pl = fSharpList;

        // Syntax.Extensions.viewChangeInfo is evaluated once, at the moment the step is built, and
        // its result travels with the step next to the raw change and subject list.
        SemanticAnalysis.PageViewChangeStep tT = new SemanticAnalysis.PageViewChangeStep(cvc, pl, Syntax.Extensions.viewChangeInfo(cvc));

        SemanticAnalysis.NodePath result = SemanticAnalysis.NodePath.NewPageViewChangeStep(new SemanticAnalysis.Step<SemanticAnalysis.PageViewChangeStep>(tT, nodePath));

        var onNewPath = this.options.onNewPath;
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

    [SerializableAttribute]
    internal sealed class AnalysisViewChangePath : OptimizedClosures.FSharpFunc<Syntax.AnalysisViewChange, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      /// <summary>
      /// Only onNewPath is read from these options. Like PageViewChangePath, this class ignores
      /// recordViewsInFull.
      /// </summary>
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal AnalysisViewChangePath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Same pattern as PageViewChangePath for analysis view changes. A Move contributes its
      /// subjects, every other variant an empty list, and a step is always added.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.AnalysisViewChange avc, SemanticAnalysis.NodePath nodePath)
      {
        FSharpList<Syntax.Identifier> fSharpList;
        if (avc is Syntax.AnalysisViewChange.Move)
        {
          fSharpList = ((Syntax.AnalysisViewChange.Move)avc).subjects;
        }
        else
        {
          fSharpList = FSharpList<Syntax.Identifier>.Empty;
        }

        FSharpList<Syntax.Identifier> pl = fSharpList;

        // analysisViewChangeInfo is computed at build time from the full change, so the step
        // carries it without later code having to derive it again.
        SemanticAnalysis.AnalysisViewChangeStep tT = new SemanticAnalysis.AnalysisViewChangeStep(avc, pl, Syntax.Extensions.analysisViewChangeInfo(avc));

        SemanticAnalysis.NodePath result = SemanticAnalysis.NodePath.NewAnalysisViewChangeStep(new SemanticAnalysis.Step<SemanticAnalysis.AnalysisViewChangeStep>(tT, nodePath));

        var onNewPath = this.options.onNewPath;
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

    [SerializableAttribute]
    internal sealed class KeyPath : OptimizedClosures.FSharpFunc<Syntax.Key, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal KeyPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Three outcomes. A KeySequence and any variant that is neither KeySequence nor _Key pass
      /// nodePath through untouched, with no callback. Only a _Key adds a KeyStep.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.Key k, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result;

        Syntax.Key key = k;
        // KeySequence is tested first and yields no step of its own.
        if (!(key is Syntax.Key.KeySequence))
        {
          if (!(key is Syntax.Key._Key))
          {
            result = nodePath;
          }
          else
          {
            Syntax.Key._Key item = (Syntax.Key._Key)k;
            Syntax.Identifier subject;
            // The _Key payload is a (bool, Identifier, list, Property, positions) tuple. Only
            // Item2 and Item3 are used. For example, a key whose payload is (flag, subject, [a;
            // b], prop, pos) becomes KeyStep(subject, [a; b]), and the flag, property and
            // positions are dropped.
            ValueTuple<bool, Syntax.Identifier, FSharpList<Syntax.Identifier>, Syntax.Property, ImmutableArray<Syntax.Position>> item2 = item.Item;
            subject = item2.Item2;
            FSharpList<Syntax.Identifier> keyList;
            ValueTuple<bool, Syntax.Identifier, FSharpList<Syntax.Identifier>, Syntax.Property, ImmutableArray<Syntax.Position>> item3 = item.Item;
            keyList = item3.Item3;
            SemanticAnalysis.KeyStep t = new SemanticAnalysis.KeyStep(subject, keyList);
            result = SemanticAnalysis.NodePath.NewKeyStep(new SemanticAnalysis.Step<SemanticAnalysis.KeyStep>(t, nodePath));
          }
        }
        else
        {
          result = nodePath;
        }

        // result2 is the value the callback check compares with nodePath and the value returned.
        // In both pass-through branches it is the same object as nodePath.
        SemanticAnalysis.NodePath result2 = result;
        FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> onNewPath = this.options.onNewPath;
        if (onNewPath == null)
        { }
        else
        {
          FSharpFunc<SemanticAnalysis.NodePath, Unit> tlp = onNewPath.Value;
          if (nodePath == result2)
          { }
          else
          {
            tlp.Invoke(result2);
          }
        }

        return result2;
      }
    }

    [SerializableAttribute]
    internal sealed class FieldPath : OptimizedClosures.FSharpFunc<Syntax.Field, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal FieldPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// _Field and FieldModification each produce a different step kind. Any other Field variant
      /// leaves the path unchanged and does not fire the callback.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.Field f, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result;
        if (f is Syntax.Field._Field item)
        {
          // The _Field payload is ((int, bool, Identifier, TypeDefinition), Property, positions).
          ValueTuple<Tuple<int, bool, Syntax.Identifier, Syntax.TypeDefinition>, Syntax.Property, ImmutableArray<Syntax.Position>> item3 = item.Item;
          Tuple<int, bool, Syntax.Identifier, Syntax.TypeDefinition> item2 = item3.Item1;
          // The whole inner 4-tuple becomes the payload. The field's property and positions are
          // not carried into the path.
          result = SemanticAnalysis.NodePath.NewFieldStep(new SemanticAnalysis.Step<Tuple<int, bool, Syntax.Identifier, Syntax.TypeDefinition>>(item2, nodePath));
        }
        else if (f is Syntax.Field.FieldModification item4)
        {
          // A FieldModification payload is (Identifier, Property, positions), and only the
          // identifier of the modified field is kept.
          ValueTuple<Syntax.Identifier, Syntax.Property, ImmutableArray<Syntax.Position>> item5 = item4.Item;
          Syntax.Identifier subject = item5.Item1;
          result = SemanticAnalysis.NodePath.NewFieldModificationStep(new SemanticAnalysis.Step<Syntax.Identifier>(subject, nodePath));
        }
        else
        {
          result = nodePath;
        }

        SemanticAnalysis.NodePath result2 = result;
        FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> onNewPath = this.options.onNewPath;
        if (onNewPath == null)
        { }
        else
        {
          FSharpFunc<SemanticAnalysis.NodePath, Unit> tlp = onNewPath.Value;
          if (nodePath == result2)
          { }
          else
          {
            tlp.Invoke(result2);
          }
        }

        return result2;
      }
    }

    [SerializableAttribute]
    internal sealed class SystemFieldPath : OptimizedClosures.FSharpFunc<Syntax.SystemField, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SystemFieldPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Adds a step for every system field with no variant test and no flag check, storing the
      /// SystemField value whole as the payload.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.SystemField sf, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result = SemanticAnalysis.NodePath.NewSystemFieldStep(new SemanticAnalysis.Step<Syntax.SystemField>(sf, nodePath));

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

    [SerializableAttribute]
    internal sealed class FieldGroupPath : OptimizedClosures.FSharpFunc<Syntax.FieldGroup, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal FieldGroupPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// The plain group and the modification produce distinct step types with the same
      /// (identifier, field list) shape. Any other variant passes the path through.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Syntax.FieldGroup fg, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result;
        if (fg is Syntax.FieldGroup._FieldGroup item)
        {
          Syntax.Identifier name = item.Name;
          FSharpList<Syntax.Identifier> fields = item.Fields;

          SemanticAnalysis.FieldGroupStep t = new SemanticAnalysis.FieldGroupStep(name, fields);

          result = SemanticAnalysis.NodePath.NewFieldGroupStep(new SemanticAnalysis.Step<SemanticAnalysis.FieldGroupStep>(t, nodePath));
        }
        else if (fg is Syntax.FieldGroup.FieldGroupModification item2)
        {
          // For a modification, Anchor fills the slot that Name fills for a plain group. Only the
          // step type tells the two meanings apart.
          Syntax.Identifier name = item2.Anchor;
          FSharpList<Syntax.Identifier> fields = item2.Fields;
          SemanticAnalysis.FieldGroupModificationStep t2 = new SemanticAnalysis.FieldGroupModificationStep(name, fields);
          result = SemanticAnalysis.NodePath.NewFieldGroupModificationStep(new SemanticAnalysis.Step<SemanticAnalysis.FieldGroupModificationStep>(t2, nodePath));
        }
        else
        {
          result = nodePath;
        }

        SemanticAnalysis.NodePath result2 = result;
        FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> onNewPath = this.options.onNewPath;
        if (onNewPath == null)
        { }
        else
        {
          FSharpFunc<SemanticAnalysis.NodePath, Unit> tlp = onNewPath.Value;
          if (nodePath == result2)
          { }
          else
          {
            tlp.Invoke(result2);
          }
        }

        return result2;
      }
    }

    [SerializableAttribute]
    internal sealed class RequestPagePath : OptimizedClosures.FSharpFunc<Tuple<Syntax.Property, FSharpOption<Syntax.PageLayout>, FSharpOption<Syntax.PageActions>, Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, Syntax.Identifier, ImmutableArray<Syntax.Position>>, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal RequestPagePath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// Unconditional, unlike RequestPageExtensionPath. The tuple is (Property, layout option,
      /// actions option, (variable declarations, procedure, event, positions), Identifier,
      /// positions), and only Item1, Item5 and the first item of Item4 are used.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Tuple<Syntax.Property, FSharpOption<Syntax.PageLayout>, FSharpOption<Syntax.PageActions>, Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, Syntax.Identifier, ImmutableArray<Syntax.Position>> rp, SemanticAnalysis.NodePath nodePath)
      {
        FSharpList<Syntax.VariableDeclarations> item = rp.Item4.Item1;
        Syntax.Property pl = rp.Item1;
        Syntax.Identifier subject = rp.Item5;
 
        // The constructor takes subject, variables, property, which is not the order they sit in
        // the tuple. Keep this order if the tuple shape changes.
        SemanticAnalysis.RequestPageStep tT = new SemanticAnalysis.RequestPageStep(subject, item, pl);

        SemanticAnalysis.NodePath result = SemanticAnalysis.NodePath.NewRequestPageStep(new SemanticAnalysis.Step<SemanticAnalysis.RequestPageStep>(tT, nodePath));

        var onNewPath = this.options.onNewPath;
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

    [SerializableAttribute]
    internal sealed class RequestPageExtensionPath : OptimizedClosures.FSharpFunc<Tuple<Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, FSharpOption<Syntax.PageExtensionActions>, Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, Syntax.Identifier, ImmutableArray<Syntax.Position>>, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal RequestPageExtensionPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      /// <summary>
      /// options.recordViewsInFull is checked before options.recordRequestPageExtensionsWithoutVariables. When both are set, the full step with variable
      /// declarations wins.
      /// </summary>
      public override SemanticAnalysis.NodePath Invoke(Tuple<Syntax.Property, FSharpOption<Syntax.PageExtensionLayout>, FSharpOption<Syntax.PageExtensionActions>, Tuple<FSharpList<Syntax.VariableDeclarations>, Syntax.ProcedureDeclaration, Syntax.EventDeclaration, ImmutableArray<Syntax.Position>>, Syntax.Identifier, ImmutableArray<Syntax.Position>> rpe, SemanticAnalysis.NodePath nodePath)
      {
        SemanticAnalysis.NodePath result;
        if (this.options.recordViewsInFull)
        {
          // Same extraction as RequestPagePath. With recordViewsInFull set, an extension's step
          // has the same form as a base request page's step, including its variable declarations.
          FSharpList<Syntax.VariableDeclarations> item = rpe.Item4.Item1;
          Syntax.Property pl = rpe.Item1;
          Syntax.Identifier subject = rpe.Item5;
          SemanticAnalysis.RequestPageStep t = new SemanticAnalysis.RequestPageStep(subject, item, pl);
          // The extension uses the same NewRequestPageStep case as RequestPagePath, so the path
          // does not record whether a request page step came from an extension.
          result = SemanticAnalysis.NodePath.NewRequestPageStep(new SemanticAnalysis.Step<SemanticAnalysis.RequestPageStep>(t, nodePath));
        }
        else if (this.options.recordRequestPageExtensionsWithoutVariables)
        {
          // Under recordRequestPageExtensionsWithoutVariables alone the step still records subject and property, but its variable
          // declaration list is always empty.
          Syntax.Property pl = rpe.Item1;
          Syntax.Identifier subject = rpe.Item5;
          SemanticAnalysis.RequestPageStep t = new SemanticAnalysis.RequestPageStep(subject, FSharpList<Syntax.VariableDeclarations>.Empty, pl);
          result = SemanticAnalysis.NodePath.NewRequestPageStep(new SemanticAnalysis.Step<SemanticAnalysis.RequestPageStep>(t, nodePath));
        }
        else
        {
          // With neither flag set, request page extensions add nothing to the path and the
          // callback stays silent.
          result = nodePath;
        }

        SemanticAnalysis.NodePath result2 = result;
        FSharpOption<FSharpFunc<SemanticAnalysis.NodePath, Unit>> onNewPath = this.options.onNewPath;
        if (onNewPath == null)
        { }
        else
        {
          FSharpFunc<SemanticAnalysis.NodePath, Unit> tlp = onNewPath.Value;
          if (nodePath == result2)
          { }
          else
          {
            tlp.Invoke(result2);
          }
        }

        return result2;
      }
    }

    [SerializableAttribute]
    internal sealed class ReportDataItemPath : OptimizedClosures.FSharpFunc<Syntax.ReportDataItem, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      public NodePathContextBuilderOptions options;

      [System.Diagnostics.DebuggerNonUserCode]
      internal ReportDataItemPath(NodePathContextBuilderOptions options)
      {
        this.options = options;
      }

      public override SemanticAnalysis.NodePath Invoke(Syntax.ReportDataItem rdi, SemanticAnalysis.NodePath nodePath)
      {
        FSharpValueOption<bool> valueOption;

        // Looks up the boolean property named "UseTemporary" on the data item. F# represents a
        // None result as null, hence the null test.
        FSharpOption<bool> option = Syntax.Extensions.tryGetBoolProperty(rdi.Properties, "UseTemporary");
        if (option != null)
        {
          FSharpOption<bool> fSharpOption = option;
          // Converts the reference option into a value option for the step. The result means the
          // same: present with its bool value, or absent.
          valueOption = FSharpValueOption<bool>.NewValueSome(fSharpOption.Value);
        }
        else
        {
          // An absent property becomes ValueNone, which stays distinct from an explicit false
          // (ValueSome false).
          valueOption = FSharpValueOption<bool>.ValueNone;
        }

        FSharpValueOption<bool> useTemporary = valueOption;

        // Always appends a step, whatever the options. The step records name, table and the
        // three-state useTemporary value taken from rdi.
        SemanticAnalysis.NodePath result = SemanticAnalysis.NodePath.NewReportDataItemStep(new SemanticAnalysis.Step<SemanticAnalysis.ReportDataItemStep>(new SemanticAnalysis.ReportDataItemStep(rdi.Name, rdi.Table, useTemporary), nodePath));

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

    [SerializableAttribute]
    internal sealed partial class ReportColumnPath : OptimizedClosures.FSharpFunc<Syntax.ReportColumn, SemanticAnalysis.NodePath, SemanticAnalysis.NodePath>
    {
      /// <summary>
      /// Same role as options in the other closures: it supplies onNewPath and the flags to the
      /// ReportColumnPath logic.
      /// </summary>
      public NodePathContextBuilderOptions options;
    }
  }
}
