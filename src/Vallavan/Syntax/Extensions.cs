/*
 * Reads names and kinds off parsed AL syntax nodes through pure pattern switches over F# union
 * cases. Most switches throw when given a case they do not list, so adding a union case means
 * adding an arm here. Optional results are FSharpOption values in which null stands for None,
 * which lets the `?.` and `??` operators chain lookups. Each alias method forwards to its
 * first-named counterpart, so both names behave identically. The `…Info` methods first ask the
 * matching `GetChanged…Identifier` method and fall back to the change's keyword.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Syntax
{
    /// <summary>
    /// Reading names and kinds off syntax nodes. Some operations carry two names (the callers were
    /// renamed one by one): the second name forwards to the first.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Reads Name straight off the base type without a case switch, so it works for every
        /// AlObject case, including ones the switch below does not list.
        /// </summary>
        public static string AlObjectName(AlObject o) => o.Name;

        /// <summary>
        /// A one-to-one mapping from union case to ObjectType. A case with no arm, or a null
        /// argument (type patterns never match null), reaches the discard arm and throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static ObjectType AlObjectType(AlObject o) => o switch
        {
            AlObject.Codeunit => ObjectType.Codeunit,
            AlObject.Interface => ObjectType.Interface,
            AlObject.Table => ObjectType.Table,
            AlObject.TableExtension => ObjectType.TableExtension,
            AlObject.Page => ObjectType.Page,
            AlObject.PageExtension => ObjectType.PageExtension,
            AlObject.PageCustomization => ObjectType.PageCustomization,
            AlObject.Report => ObjectType.Report,
            AlObject.ReportExtension => ObjectType.ReportExtension,
            AlObject.Query => ObjectType.Query,
            AlObject.XmlPort => ObjectType.XmlPort,
            AlObject.ControlAddIn => ObjectType.ControlAddIn,
            AlObject.Enum => ObjectType.Enum,
            AlObject.EnumExtension => ObjectType.EnumExtension,
            AlObject.Profile => ObjectType.Profile,
            AlObject.ProfileExtension => ObjectType.ProfileExtension,
            AlObject.Entitlement => ObjectType.Entitlement,
            AlObject.PermissionSet => ObjectType.PermissionSet,
            AlObject.PermissionSetExtension => ObjectType.PermissionSetExtension,
            AlObject.DotNet => ObjectType.DotNet,
            _ => throw new ArgumentOutOfRangeException(nameof(o)),
        };

        /// <summary>
        /// Alias of AlObjectType, with the same results and exceptions.
        /// </summary>
        public static ObjectType GetObjectType(AlObject o) => AlObjectType(o);

        /// <summary>The name of a single property (not of a Seq/Block/Empty bag).</summary>
        public static Identifier PropertyKey(Property p) => p switch
        {
            Property.LabelProperty x => x.Item.Item1,
            Property.OptionValuesProperty x => x.Item1,
            Property.MultiLanguageProperty x => x.Item1,
            Property.InterfaceImplementationsProperty x => x.Item1,
            Property.IntegerProperty x => x.Item1,
            Property.BooleanProperty x => x.Item1,
            Property.ObjectReferenceProperty x => x.Item1,
            Property.ObjectReferencesProperty x => x.Item1,
            Property.PermissionsProperty x => x.Item1,
            Property.ExpressionProperty x => x.Item1,
            Property.PageFieldReferenceProperty x => x.Item1,
            Property.TableRelationProperty x => x.Item1,
            Property.ViewProperty x => x.Item1,
            Property.OrderByProperty x => x.Item1,
            Property.ConditionProperty x => x.Item1,
            Property.CalcFormulaProperty x => x.Item1,
            Property.FieldListProperty x => x.Item1,
            Property.EnumLiteralProperty x => x.Item1,
            Property.LiteralProperty x => x.Item1,
            Property.StringLiteralProperty x => x.Item1,
            Property.StringListProperty x => x.Item1,
            Property.NameProperty x => x.Item1,
            Property.TriggerProperty x => x.Item2,
            _ => throw new ArgumentException("a property bag has no name", nameof(p)),
        };

        /// <summary>The value of the first boolean property with this name (AL names ignore case) in the bag.</summary>
        public static FSharpOption<bool> tryGetBoolProperty(Property p, string name) => p switch
        {
            Property.BooleanProperty b when string.Equals(b.Item1.Name, name, StringComparison.OrdinalIgnoreCase) => FSharpOption<bool>.Some(b.Item2),
            Property.Seq s => tryGetBoolProperty(s.Item1, name) ?? tryGetBoolProperty(s.Item2, name),
            Property.Block b => tryGetBoolProperty(b.Item1, name),
            _ => null,
        };

        /// <summary>
        /// Group keeps its name in the second tuple element, while every other listed case keeps it
        /// in the first. Moving a field in the Group case means changing this arm. A case not
        /// listed throws ArgumentOutOfRangeException.
        /// </summary>
        public static Identifier PageControlName(ConcretePageControl c) => c switch
        {
            ConcretePageControl.Label x => x.Item1,
            ConcretePageControl.Field x => x.Item1,
            ConcretePageControl.SystemPart x => x.Item1,
            ConcretePageControl.ChartPart x => x.Item1,
            ConcretePageControl.Part x => x.Item1,
            ConcretePageControl.UserControl x => x.Item1,
            ConcretePageControl.Group x => x.Item2,
            _ => throw new ArgumentOutOfRangeException(nameof(c)),
        };

        /// <summary>
        /// Alias of PageControlName.
        /// </summary>
        public static Identifier GetControlIdentifier(ConcretePageControl c) => PageControlName(c);

        /// <summary>
        /// Every listed action case, Separator and ActionRef included, keeps its name in the first
        /// element. Any other case throws ArgumentOutOfRangeException.
        /// </summary>
        public static Identifier PageActionName(ConcretePageAction a) => a switch
        {
            ConcretePageAction.Action x => x.Item1,
            ConcretePageAction.CustomAction x => x.Item1,
            ConcretePageAction.FileUploadAction x => x.Item1,
            ConcretePageAction.SystemAction x => x.Item1,
            ConcretePageAction.Separator x => x.Item1,
            ConcretePageAction.Group x => x.Item1,
            ConcretePageAction.ActionRef x => x.Item1,
            _ => throw new ArgumentOutOfRangeException(nameof(a)),
        };

        /// <summary>
        /// Alias of PageActionName.
        /// </summary>
        public static Identifier GetActionIdentifier(ConcretePageAction a) => PageActionName(a);

        /// <summary>The anchor of an add or move, or the modified control.</summary>
        public static Identifier ControlChangeName(ConcreteControlChange c) => c switch
        {
            ConcreteControlChange.Add x => x.Item.Item2,
            ConcreteControlChange.Move x => x.Item.Item2,
            ConcreteControlChange.Modify x => x.Item.Item1,
            _ => throw new ArgumentOutOfRangeException(nameof(c)),
        };

        /// <summary>
        /// Alias of ControlChangeName.
        /// </summary>
        public static Identifier GetControlChangeIdentifier(ConcreteControlChange c) => ControlChangeName(c);

        /// <summary>
        /// Mirrors ControlChangeName for actions. Add and Move read the second element of the
        /// wrapped tuple, and Modify reads the first. Any other case throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Identifier ActionChangeName(ConcreteActionChange c) => c switch
        {
            ConcreteActionChange.Add x => x.Item.Item2,
            ConcreteActionChange.Move x => x.Item.Item2,
            ConcreteActionChange.Modify x => x.Item.Item1,
            _ => throw new ArgumentOutOfRangeException(nameof(c)),
        };

        /// <summary>
        /// Alias of ActionChangeName.
        /// </summary>
        public static Identifier GetActionChangeIdentifier(ConcreteActionChange c) => ActionChangeName(c);

        /// <summary>The view a change names: the modified view, or the anchor of an add or move (none for first/last).</summary>
        public static FSharpOption<Identifier> GetChangedViewIdentifier(ConcreteViewChange c) => c switch
        {
            ConcreteViewChange.Modify x => FSharpOption<Identifier>.Some(x.view),
            ConcreteViewChange.Add x => x.anchor,
            ConcreteViewChange.Move x => x.anchor,
            _ => throw new ArgumentOutOfRangeException(nameof(c)),
        };

        /// <summary>
        /// Same rule as GetChangedViewIdentifier, applied to analysis views. Modify always wraps
        /// its view in Some, while Add and Move pass their anchor option through unchanged. As a
        /// result, a None result can only come from an Add or Move with no anchor.
        /// </summary>
        public static FSharpOption<Identifier> GetChangedAnalysisViewIdentifier(AnalysisViewChange c) => c switch
        {
            AnalysisViewChange.Modify x => FSharpOption<Identifier>.Some(x.view),
            AnalysisViewChange.Add x => x.anchor,
            AnalysisViewChange.Move x => x.anchor,
            _ => throw new ArgumentOutOfRangeException(nameof(c)),
        };

        /// <summary>The name a view change goes by in a node path: the changed view, else the views keyword.</summary>
        public static Identifier viewChangeInfo(ConcreteViewChange c) => GetChangedViewIdentifier(c)?.Value ?? c switch
        {
            ConcreteViewChange.Add x => x.keyword,
            ConcreteViewChange.Move x => x.keyword,
            _ => throw new ArgumentOutOfRangeException(nameof(c)),
        };

        /// <summary>
        /// Gets the identifier from GetChangedAnalysisViewIdentifier. When that returns None
        /// (null), `?.Value` yields null and `??` falls through to the keyword switch, which only
        /// Add and Move reach. For example, an Add with anchor Some(v) returns v, while an Add with
        /// anchor None returns its keyword. A Modify always returns its view, because its option is
        /// never None.
        /// </summary>
        public static Identifier analysisViewChangeInfo(AnalysisViewChange c) => GetChangedAnalysisViewIdentifier(c)?.Value ?? c switch
        {
            AnalysisViewChange.Add x => x.keyword,
            AnalysisViewChange.Move x => x.keyword,
            _ => throw new ArgumentOutOfRangeException(nameof(c)),
        };

        /// <summary>The name of the receiver of a member access (Rec in Rec.Field or Rec.Modify()).</summary>
        public static FSharpOption<Identifier> TryReceiverName(Expression e) =>
            e is Expression.Binary { Item2: BinaryOperator.Member, Item1: Expression.IdentifierReference receiver }
                ? FSharpOption<Identifier>.Some(receiver.Item)
                : null;

        /// <summary>The object a permission names; none for a wildcard permission.</summary>
        public static FSharpOption<ObjectReference> TryPermissionObject(PermissionInfo pi) =>
            pi.Object == null ? null : FSharpOption<ObjectReference>.Some(new ObjectReference(pi.ObjectType, pi.Object.Value));
    }
}
