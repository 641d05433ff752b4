/*
 * Turns nodes of the semantic model into the segments of an XLIFF translation id, each segment a
 * kind paired with a name. Four families of input are mapped: AL objects, node path steps,
 * declaration references and links. Each mapper returns a value option that is none when the node
 * adds no segment. For node paths, the recursive helpers first climb to the root through TryUp and
 * then append on the way back down, so segments land outermost first; TranslationIdBuilder joins
 * them in that order with " - ". The appendToTranslationId overloads are the entry points that
 * feed a builder, while hasTranslatableContent is a separate yes/no test over node paths that
 * builds nothing.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;
using Vallavan.Workspace;

namespace Vallavan.Semantics.Xliff
{
    using NodePath = SemanticAnalysis.NodePath;
    using DeclarationReference = SemanticAnalysis.DeclarationReference;
    using Link = SemanticAnalysis.Link;
    using SourceIdOption = Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Syntax.Xliff.TranslationNodeSourceId>;

    /// <summary>
    /// A static class with no fields, so the only state its methods touch is the builder or array
    /// builder a caller passes in.
    /// </summary>
    [AutoOpen]
    public static class XliffSemanticsExtensions
    {
        /// <summary>
        /// Shared constructor for a present segment. TranslationNodeSourceId.ToString later renders
        /// it as the kind word plus the name, so (Procedure, "OnRun") prints as "Method OnRun".
        /// </summary>
        private static SourceIdOption sourceId(TranslationNodeKind kind, string name) =>
            SourceIdOption.NewValueSome(new TranslationNodeSourceId(kind, name));

        /// <summary>
        /// Maps an AL object to its object-level segment. Most object cases keep their name in
        /// Item2, but PageCustomization, Profile and ProfileExtension keep it in Item1, so moving a
        /// case between these groups changes which element is read. Any object case not listed
        /// falls to ValueNone, and that object then contributes no segment to a path.
        /// </summary>
        public static SourceIdOption tryAlObjectToSourceId(AlObject a)
        {
            switch (a)
            {
                case AlObject.Codeunit codeunit:                   return sourceId(TranslationNodeKind.Codeunit, codeunit.Item2);
                case AlObject.Table table:                         return sourceId(TranslationNodeKind.Table, table.Item2);
                case AlObject.TableExtension tableExtension:       return sourceId(TranslationNodeKind.TableExtension, tableExtension.Item2);
                case AlObject.Page page:                           return sourceId(TranslationNodeKind.Page, page.Item2);
                case AlObject.PageExtension pageExtension:         return sourceId(TranslationNodeKind.PageExtension, pageExtension.Item2);
                case AlObject.PageCustomization pageCustomization: return sourceId(TranslationNodeKind.PageCustomization, pageCustomization.Item1);
                case AlObject.Report report:                       return sourceId(TranslationNodeKind.Report, report.Item2);
                case AlObject.ReportExtension reportExtension:     return sourceId(TranslationNodeKind.ReportExtension, reportExtension.Item2);
                case AlObject.Query query:                         return sourceId(TranslationNodeKind.Query, query.Item2);
                case AlObject.XmlPort xmlPort:                     return sourceId(TranslationNodeKind.XmlPort, xmlPort.Item2);
                case AlObject.Enum enumObject:                     return sourceId(TranslationNodeKind.Enum, enumObject.Item2);
                case AlObject.EnumExtension enumExtension:         return sourceId(TranslationNodeKind.EnumExtension, enumExtension.Item2);
                case AlObject.Profile profile:                     return sourceId(TranslationNodeKind.Profile, profile.Item1);
                case AlObject.ProfileExtension profileExtension:   return sourceId(TranslationNodeKind.ProfileExtension, profileExtension.Item1);
                case AlObject.PermissionSet permissionSet:         return sourceId(TranslationNodeKind.PermissionSet, permissionSet.Item2);
                default:                                           return SourceIdOption.ValueNone;
            }
        }

        /// <summary>
        /// Answers whether a node path step is of a kind that can carry translatable text, without
        /// building a segment. Object steps defer to the object type table in
        /// TranslationObjectType, and variables and parameters count only when typed as text.
        /// View-change steps count only when the change names a view. Every other listed step kind
        /// answers true, and anything unlisted answers false.
        /// </summary>
        public static bool hasTranslatableContent(NodePath a)
        {
            switch (a)
            {
                case NodePath.ObjectStep objectStep:
                    // GetObjectType reduces the object to its ObjectType. The answer is true
                    // exactly when tryObjectTypeToTranslationNodeKind has a kind for that type, so
                    // an object type missing from that switch is never treated as translatable.
                    return TranslationObjectType.tryObjectTypeToTranslationNodeKind(Vallavan.Syntax.Extensions.GetObjectType(objectStep.Item.Value)).IsValueSome;
                case NodePath.VariableStep variableStep:
                    return variableStep.Item.Value.Variable.Type.IsText;
                case NodePath.ParameterStep parameterStep:
                    return parameterStep.Item.Value.Parameter.Type.IsText;
                case NodePath.ProcedureStep _:
                case NodePath.TriggerStep _:
                case NodePath.FieldStep _:
                case NodePath.FieldGroupStep _:
                case NodePath.PropertyStep _:
                    return true;
                // Request page steps are picked out by the IsRequestPageStep flag in a guard
                // rather than by a type pattern. Because the pattern NodePath _ accepts every
                // step, only the guard decides this arm.
                case NodePath _ when a.IsRequestPageStep:
                    return true;
                case NodePath.ReportDataItemStep _:
                case NodePath.ReportColumnStep _:
                case NodePath.ReportLayoutStep _:
                case NodePath.ReportLabelStep _:
                case NodePath.ReportAddColumnsStep _:
                case NodePath.ReportAddDataItemsStep _:
                    return true;
                case NodePath.QueryColumnStep _:
                case NodePath.QueryFilterStep _:
                    return true;
                case NodePath.XmlPortTableElementStep _:
                case NodePath.XmlPortTextElementStep _:
                case NodePath.XmlPortTextAttributeStep _:
                case NodePath.XmlPortFieldElementStep _:
                case NodePath.XmlPortFieldAttributeStep _:
                    return true;
                case NodePath.PageControlStep _:
                case NodePath.PageControlAreaStep _:
                case NodePath.PageControlChangeStep _:
                    return true;
                case NodePath.PageActionStep _:
                case NodePath.PageActionAreaStep _:
                case NodePath.PageActionChangeStep _:
                    return true;
                // Page action group steps are matched the same way, through the
                // IsPageActionGroupStep flag in a guard.
                case NodePath _ when a.IsPageActionGroupStep:
                    return true;
                case NodePath.PageViewStep _:
                    return true;
                case NodePath.PageViewChangeStep pageViewChangeStep:
                    // A view change counts only when GetChangedViewIdentifier yields an
                    // identifier. This null test mirrors the one in tryNodePathToSourceId, so both
                    // methods agree on which view changes give a segment.
                    return Vallavan.Syntax.Extensions.GetChangedViewIdentifier(pageViewChangeStep.Item.Value.Change) != null;
                case NodePath.AnalysisViewStep _:
                    return true;
                case NodePath.AnalysisViewChangeStep analysisViewChangeStep:
                    // Same rule as for page view changes, applied to analysis view changes through
                    // GetChangedAnalysisViewIdentifier.
                    return Vallavan.Syntax.Extensions.GetChangedAnalysisViewIdentifier(analysisViewChangeStep.Item.Value.Change) != null;
                case NodePath.EnumValueStep _:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives a Variable segment named after the identifier only for text-typed declarations.
        /// For any other type it returns ValueNone, so a non-text variable, parameter or return
        /// value leaves no segment in the id. The segment renders with the word "NamedType" because
        /// of KindText.
        /// </summary>
        private static SourceIdOption tryTextToVariableSourceId(TypedIdentifier identifier)
        {
            if (identifier.Type.IsText)
                return sourceId(TranslationNodeKind.Variable, identifier.Identifier.Name);
            return SourceIdOption.ValueNone;
        }

        /// <summary>
        /// Gives the segment that a single node path step contributes on its own, ignoring its
        /// ancestors. Several step kinds share one kind: procedures and triggers both become
        /// Procedure, every XmlPort element and attribute step becomes XmlPortElement, and control,
        /// action and view change steps become Change. Names come from different places per step;
        /// some are read directly and some are computed by helpers in Vallavan.Syntax.Extensions.
        /// </summary>
        public static SourceIdOption tryNodePathToSourceId(NodePath a)
        {
            switch (a)
            {
                case NodePath.ObjectStep objectStep:
                    return tryAlObjectToSourceId(objectStep.Item.Value);
                case NodePath.VariableStep variableStep:
                    return tryTextToVariableSourceId(variableStep.Item.Value.Variable);
                case NodePath.ParameterStep parameterStep:
                    return tryTextToVariableSourceId(parameterStep.Item.Value.Parameter);
                case NodePath.ProcedureStep procedureStep:
                    // The procedure name comes from SemanticAnalysis.procedureIdentifier rather
                    // than from a field on the step, while a trigger in the next arm reads its
                    // Identifier directly. Both land under the same Procedure kind, so a trigger
                    // named OnRun renders as "Method OnRun".
                    return sourceId(TranslationNodeKind.Procedure, SemanticAnalysis.procedureIdentifier(procedureStep.Item.Value).Name);
                case NodePath.TriggerStep triggerStep:
                    return sourceId(TranslationNodeKind.Procedure, triggerStep.Item.Value.Identifier.Name);
                case NodePath.FieldStep fieldStep:
                    // The field name is taken from the third element of the step's field value.
                    return sourceId(TranslationNodeKind.Field, fieldStep.Item.Value.Item3.Name);
                case NodePath.FieldGroupStep fieldGroupStep:
                    return sourceId(TranslationNodeKind.FieldGroup, fieldGroupStep.Item.Value.FieldGroup.Name);
                case NodePath.PropertyStep propertyStep:
                    // Only a label property yields a segment, named by the first element of the
                    // label. Any other property step returns ValueNone here, even though
                    // hasTranslatableContent answers true for every property step.
                    if (propertyStep.Item.Value is Property.LabelProperty labelProperty)
                        return sourceId(TranslationNodeKind.Property, labelProperty.Item.Item1.Name);
                    return SourceIdOption.ValueNone;
                case NodePath _ when a.IsRequestPageStep:
                    // The request page segment takes no name from the step; it always uses the
                    // fixed name RequestOptionsPage.
                    return sourceId(TranslationNodeKind.RequestPage, "RequestOptionsPage");
                case NodePath.ReportDataItemStep reportDataItemStep:
                    return sourceId(TranslationNodeKind.ReportDataItem, reportDataItemStep.Item.Value.DataItem.Name);
                case NodePath.ReportColumnStep reportColumnStep:
                    return sourceId(TranslationNodeKind.ReportColumn, reportColumnStep.Item.Value.Name);
                case NodePath.ReportLayoutStep reportLayoutStep:
                    return sourceId(TranslationNodeKind.ReportLayout, reportLayoutStep.Item.Value.Name);
                case NodePath.ReportLabelStep reportLabelStep:
                    return sourceId(TranslationNodeKind.ReportLabel, reportLabelStep.Item.Value.Name);
                case NodePath.ReportAddColumnsStep reportAddColumnsStep:
                    // Columns added by a report extension share the ReportColumn kind with
                    // ordinary columns, and data items added in the next arm share ReportDataItem.
                    // An id therefore does not show whether the node was declared or added.
                    return sourceId(TranslationNodeKind.ReportColumn, reportAddColumnsStep.Item.Value.Column.Name);
                case NodePath.ReportAddDataItemsStep reportAddDataItemsStep:
                    return sourceId(TranslationNodeKind.ReportDataItem, reportAddDataItemsStep.Item.Value.DataItem.Name);
                case NodePath.QueryColumnStep queryColumnStep:
                    return sourceId(TranslationNodeKind.QueryColumn, queryColumnStep.Item.Value.Column.Name);
                case NodePath.QueryFilterStep queryFilterStep:
                    return sourceId(TranslationNodeKind.QueryFilter, queryFilterStep.Item.Value.Name);
                case NodePath.XmlPortTableElementStep xmlPortTableElementStep:
                    // The table element, text element, text attribute, field element and field
                    // attribute steps all map to XmlPortElement, which renders as "XmlPortNode".
                    // An element and an attribute with the same name therefore give the same
                    // segment.
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortTableElementStep.Item.Value.Element.Name);
                case NodePath.XmlPortTextElementStep xmlPortTextElementStep:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortTextElementStep.Item.Value.Name);
                case NodePath.XmlPortTextAttributeStep xmlPortTextAttributeStep:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortTextAttributeStep.Item.Value.Name);
                case NodePath.XmlPortFieldElementStep xmlPortFieldElementStep:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortFieldElementStep.Item.Value.Name);
                case NodePath.XmlPortFieldAttributeStep xmlPortFieldAttributeStep:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortFieldAttributeStep.Item.Value.Name);
                case NodePath.PageControlStep pageControlStep:
                    // Controls and control areas both produce PageControl segments, while a
                    // control change produces a Change segment. The control name is computed by
                    // GetControlIdentifier from the control itself.
                    return sourceId(TranslationNodeKind.PageControl, Vallavan.Syntax.Extensions.GetControlIdentifier(pageControlStep.Item.Value.Control).Name);
                case NodePath.PageControlAreaStep pageControlAreaStep:
                    return sourceId(TranslationNodeKind.PageControl, pageControlAreaStep.Item.Value.Name);
                case NodePath.PageControlChangeStep pageControlChangeStep:
                    return sourceId(TranslationNodeKind.Change, Vallavan.Syntax.Extensions.GetControlChangeIdentifier(pageControlChangeStep.Item.Value.Change).Name);
                case NodePath.PageActionStep pageActionStep:
                    // Actions follow the same pattern as controls: actions and action areas give
                    // PageAction, and action changes give Change.
                    return sourceId(TranslationNodeKind.PageAction, Vallavan.Syntax.Extensions.GetActionIdentifier(pageActionStep.Item.Value.Action).Name);
                case NodePath.PageActionAreaStep pageActionAreaStep:
                    return sourceId(TranslationNodeKind.PageAction, pageActionAreaStep.Item.Value.Name);
                case NodePath.PageActionChangeStep pageActionChangeStep:
                    return sourceId(TranslationNodeKind.Change, Vallavan.Syntax.Extensions.GetActionChangeIdentifier(pageActionChangeStep.Item.Value.Change).Name);
                case NodePath.PageViewStep pageViewStep:
                    return sourceId(TranslationNodeKind.PageView, pageViewStep.Item.Value.Name);
                case NodePath.PageViewChangeStep pageViewChangeStep:
                {
                    // A view change may name no view; then the step gives no segment, which
                    // matches the false answer hasTranslatableContent gives for the same step.
                    var viewName = Vallavan.Syntax.Extensions.GetChangedViewIdentifier(pageViewChangeStep.Item.Value.Change);
                    if (viewName == null)
                        return SourceIdOption.ValueNone;
                    return sourceId(TranslationNodeKind.Change, viewName.Value.Name);
                }
                case NodePath.AnalysisViewStep analysisViewStep:
                    return sourceId(TranslationNodeKind.AnalysisView, analysisViewStep.Item.Value.Name);
                case NodePath.AnalysisViewChangeStep analysisViewChangeStep:
                {
                    // Same rule as for page view changes, applied to analysis view changes.
                    var viewName = Vallavan.Syntax.Extensions.GetChangedAnalysisViewIdentifier(analysisViewChangeStep.Item.Value.Change);
                    if (viewName == null)
                        return SourceIdOption.ValueNone;
                    return sourceId(TranslationNodeKind.Change, viewName.Value.Name);
                }
                case NodePath.EnumValueStep enumValueStep:
                    return sourceId(TranslationNodeKind.EnumValue, enumValueStep.Item.Value.Name);
                default:
                    return SourceIdOption.ValueNone;
            }
        }

        /// <summary>
        /// Fills an immutable array builder with the segments of the whole path from the root down
        /// to cursor. It recurses through TryUp before adding the current step, so the root's
        /// segment is added first; steps that give ValueNone are skipped without breaking the
        /// chain. Example: for a label property step whose parents are a field step and a table
        /// object step, the calls unwind as Table, Field, Property, and the builder holds those
        /// three segments in that order. Recursion depth equals the path depth.
        /// </summary>
        internal static void appendNodePathSegments(ImmutableArray<TranslationNodeSourceId>.Builder resultBuilder, NodePath cursor)
        {
            // TryUp is ValueNone at the root, which ends the recursion.
            var nextCtx = cursor.TryUp;
            if (nextCtx.IsValueSome)
                appendNodePathSegments(resultBuilder, nextCtx.Item);

            // Appending after the recursive call is what puts ancestors before descendants;
            // appending before it would reverse the order of the id.
            var source = tryNodePathToSourceId(cursor);
            if (source.IsValueSome)
                resultBuilder.Add(source.Item);
        }

        /// <summary>
        /// Builds an object-level segment from a qualified reference. The name must resolve to a
        /// qualified name and the object type must have a translation kind; otherwise the result is
        /// ValueNone. Only the last identifier is used, so a name made of the identifiers Base and
        /// Customer yields a segment named Customer.
        /// </summary>
        private static SourceIdOption tryQualifiedObjectToSourceId(QualifiedObjectReference qualifiedObject)
        {
            var qualifiedNameQ = ReferenceExtensions.getQualifiedName(qualifiedObject.Object.Reference);
            if (qualifiedNameQ.IsValueNone)
                return SourceIdOption.ValueNone;
            var qualifiedName = qualifiedNameQ.Item;

            var targetType = TranslationObjectType.tryObjectTypeToTranslationNodeKind(qualifiedObject.Object.Type);
            if (targetType.IsValueNone)
                return SourceIdOption.ValueNone;

            return sourceId(targetType.Item, qualifiedName.Identifiers[qualifiedName.Identifiers.Length - 1].Name);
        }

        /// <summary>
        /// Gives the segment a declaration reference points to, on its own and with no parents.
        /// Variables, parameters and return values pass through the text-type filter, and a field
        /// declaration is likewise kept only when its type is text. Object and external references
        /// are resolved through their qualified object names.
        /// </summary>
        public static SourceIdOption tryDeclarationReferenceToSourceId(DeclarationReference a)
        {
            switch (a)
            {
                case DeclarationReference.VariableDeclarationReference variable:
                    return tryTextToVariableSourceId(variable.Item1);
                case DeclarationReference.ParameterDeclarationReference parameter:
                    return tryTextToVariableSourceId(parameter.Item1);
                case DeclarationReference.ReturnDeclarationReference returns:
                    return tryTextToVariableSourceId(returns.Item1);
                case DeclarationReference.ProcedureDeclarationReference procedure:
                    // The procedure name is the third element of the reference tuple, and it
                    // shares the Procedure kind with triggers below.
                    return sourceId(TranslationNodeKind.Procedure, procedure.Item.Item3.Name);
                case DeclarationReference.FieldDeclarationReference field:
                    if (field.Item.Type.IsText)
                        return sourceId(TranslationNodeKind.Field, field.Item.Identifier.Name);
                    return SourceIdOption.ValueNone;
                case DeclarationReference.FieldGroupDeclarationReference fieldGroup:
                    return sourceId(TranslationNodeKind.FieldGroup, fieldGroup.Item.Name);
                case DeclarationReference.FieldGroupModificationDeclarationReference fieldGroupModification:
                    return sourceId(TranslationNodeKind.FieldGroup, fieldGroupModification.Item.Name);
                case DeclarationReference.PropertyDeclarationReference property:
                    return sourceId(TranslationNodeKind.Property, property.Item.Identifier.Name);
                case DeclarationReference.TriggerDeclarationReference trigger:
                    return sourceId(TranslationNodeKind.Procedure, trigger.Item2.Identifier.Name);
                case DeclarationReference.PageControlDeclarationReference pageControl:
                    return sourceId(TranslationNodeKind.PageControl, pageControl.Item.Identifier.Name);
                case DeclarationReference.PageControlChangeDeclarationReference pageControlChange:
                    // A page control change reference gives a PageControl segment named after the
                    // changed control. The node path step for a control change, by contrast, gives
                    // a Change segment.
                    return sourceId(TranslationNodeKind.PageControl, pageControlChange.Item.Identifier.Name);
                case DeclarationReference.PageActionDeclarationReference pageAction:
                    return sourceId(TranslationNodeKind.PageAction, pageAction.Item.Name);
                case DeclarationReference.PageActionChangeDeclarationReference pageActionChange:
                    // Only the action case of the changed node gives a segment; any other case of
                    // PageActionOrAreaNode returns ValueNone.
                    if (pageActionChange.Item is SemanticAnalysis.PageActionOrAreaNode.Action action)
                        return sourceId(TranslationNodeKind.PageAction, action.Item.Name);
                    return SourceIdOption.ValueNone;
                case DeclarationReference.PageViewDeclarationReference pageView:
                    return sourceId(TranslationNodeKind.PageView, pageView.Item.Name);
                case DeclarationReference.PageViewChangeDeclarationReference pageViewChange:
                    // A view change reference is filed under PageView with the view's name. The
                    // analysis view change below is filed under AnalysisView in the same way.
                    return sourceId(TranslationNodeKind.PageView, pageViewChange.Item.Name);
                case DeclarationReference.AnalysisViewDeclarationReference analysisView:
                    return sourceId(TranslationNodeKind.AnalysisView, analysisView.Item.Name);
                case DeclarationReference.AnalysisViewChangeDeclarationReference analysisViewChange:
                    return sourceId(TranslationNodeKind.AnalysisView, analysisViewChange.Item.Name);
                case DeclarationReference.RequestPageDeclarationReference requestPage:
                    return sourceId(TranslationNodeKind.RequestPage, requestPage.Item.Name);
                case DeclarationReference.ReportDataItemDeclarationReference reportDataItem:
                    return sourceId(TranslationNodeKind.ReportDataItem, reportDataItem.Item.Identifier.Name);
                case DeclarationReference.ReportColumnDeclarationReference reportColumn:
                    return sourceId(TranslationNodeKind.ReportColumn, reportColumn.Item.Name);
                case DeclarationReference.ReportLayoutDeclarationReference reportLayout:
                    return sourceId(TranslationNodeKind.ReportLayout, reportLayout.Item.Name);
                case DeclarationReference.ReportLabelDeclarationReference reportLabel:
                    return sourceId(TranslationNodeKind.ReportLabel, reportLabel.Item.Name);
                case DeclarationReference.ReportAddColumnsDeclarationReference reportAddColumns:
                    return sourceId(TranslationNodeKind.ReportColumn, reportAddColumns.Item.Identifier.Name);
                case DeclarationReference.ReportAddDataItemsDeclarationReference reportAddDataItems:
                    return sourceId(TranslationNodeKind.ReportDataItem, reportAddDataItems.Item.Name);
                case DeclarationReference.QueryColumnDeclarationReference queryColumn:
                    // The query column reference exposes its identifier through the named field
                    // name rather than through Item.
                    return sourceId(TranslationNodeKind.QueryColumn, queryColumn.name.Name);
                case DeclarationReference.QueryFilterDeclarationReference queryFilter:
                    return sourceId(TranslationNodeKind.QueryFilter, queryFilter.Item.Name);
                case DeclarationReference.XmlPortTableElementDeclarationReference xmlPortTableElement:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortTableElement.Item.Identifier.Name);
                case DeclarationReference.XmlPortTextElementDeclarationReference xmlPortTextElement:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortTextElement.Item.Name);
                case DeclarationReference.XmlPortTextAttributeDeclarationReference xmlPortTextAttribute:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortTextAttribute.Item.Name);
                case DeclarationReference.XmlPortFieldElementDeclarationReference xmlPortFieldElement:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortFieldElement.Item.Name);
                case DeclarationReference.XmlPortFieldAttributeDeclarationReference xmlPortFieldAttribute:
                    return sourceId(TranslationNodeKind.XmlPortElement, xmlPortFieldAttribute.Item.Name);
                case DeclarationReference.EnumValueDeclarationReference enumValue:
                    return sourceId(TranslationNodeKind.EnumValue, enumValue.Item.Name);
                // Should be okay as long as any enclosing object ref for a trigger is hit first
                case DeclarationReference.ObjectReference objectReference:
                    // The object reference wraps a qualified object directly, and the external
                    // reference in the next arm carries one as Item1. Both go through
                    // tryQualifiedObjectToSourceId.
                    return tryQualifiedObjectToSourceId(objectReference.Item);
                case DeclarationReference.ExternalReference externalReference:
                    return tryQualifiedObjectToSourceId(externalReference.Item1);
                default:
                    return SourceIdOption.ValueNone;
            }
        }

        /// <summary>
        /// Gives the same result as tryQualifiedObjectToSourceId for an object reference, but
        /// checks the type before the name. Since either failure gives ValueNone, the order of the
        /// two checks does not change the result.
        /// </summary>
        private static SourceIdOption tryLinkedObjectToSourceId(ObjectReference linkedObject)
        {
            var targetType = TranslationObjectType.tryObjectTypeToTranslationNodeKind(linkedObject.Type);
            if (targetType.IsValueNone)
                return SourceIdOption.ValueNone;

            var qualifiedNameQ = ReferenceExtensions.getQualifiedName(linkedObject.Reference);
            if (qualifiedNameQ.IsValueNone)
                return SourceIdOption.ValueNone;
            var qualifiedName = qualifiedNameQ.Item;

            return sourceId(targetType.Item, qualifiedName.Identifiers[qualifiedName.Identifiers.Length - 1].Name);
        }

        /// Returns None if no translation should be done on the node.
        /// Returns Some with the ID for the object to translate if translation should be done.
        public static SourceIdOption tryLinkToSource(Link a)
        {
            // Links map by kind with no type filter: variable and parameter links both give
            // Variable segments whatever the declared type. Change links are filed under the kind
            // of the thing changed rather than under Change. Some link cases expose their name
            // through declarationIdentifier instead of Item.
            switch (a)
            {
                case Link.FieldLink fld:                               return sourceId(TranslationNodeKind.Field, fld.Item.Name);
                case Link.FieldModificationLink fldmod:                return sourceId(TranslationNodeKind.Field, fldmod.Item.Name);
                case Link.FieldGroupLink fldgrp:                       return sourceId(TranslationNodeKind.FieldGroup, fldgrp.Item.Name);
                case Link.FieldGroupModificationLink fldgrpmod:        return sourceId(TranslationNodeKind.FieldGroup, fldgrpmod.Item.Name);
                case Link.TriggerLink trigger:                         return sourceId(TranslationNodeKind.Procedure, trigger.Item1.Name);
                case Link.VariableLink variable:                       return sourceId(TranslationNodeKind.Variable, variable.Item.Name);
                case Link.ProcedureLink procedure:                     return sourceId(TranslationNodeKind.Procedure, procedure.Item1.Name);
                case Link.ParameterLink parameter:                     return sourceId(TranslationNodeKind.Variable, parameter.Item.Name);
                case Link.EnumValueLink enumValue:                     return sourceId(TranslationNodeKind.EnumValue, enumValue.Item.Name);
                case Link.PropertyLink property:                       return sourceId(TranslationNodeKind.Property, property.declarationIdentifier.Name);
                case Link.PageControlLink pageControl:                 return sourceId(TranslationNodeKind.PageControl, pageControl.declarationIdentifier.Name);
                case Link.PageControlChangeLink pageControlChange:     return sourceId(TranslationNodeKind.PageControl, pageControlChange.Item.Name);
                case Link.PageActionLink pageAction:                   return sourceId(TranslationNodeKind.PageAction, pageAction.declarationIdentifier.Name);
                case Link.PageActionChangeLink pageActionChange:       return sourceId(TranslationNodeKind.PageAction, pageActionChange.Item.Name);
                case Link.PageViewLink pageView:                       return sourceId(TranslationNodeKind.PageView, pageView.Item.Name);
                case Link.PageViewChangeLink pageViewChange:           return sourceId(TranslationNodeKind.PageView, pageViewChange.Item.Name);
                case Link.AnalysisViewLink analysisView:               return sourceId(TranslationNodeKind.AnalysisView, analysisView.Item.Name);
                case Link.AnalysisViewChangeLink analysisViewChange:   return sourceId(TranslationNodeKind.AnalysisView, analysisViewChange.Item.Name);
                case Link.RequestPageLink requestPage:                 return sourceId(TranslationNodeKind.RequestPage, requestPage.Item.Name);
                case Link.ReportDataItemLink reportDataItem:           return sourceId(TranslationNodeKind.ReportDataItem, reportDataItem.Item.Name);
                case Link.ReportColumnLink reportColumn:               return sourceId(TranslationNodeKind.ReportColumn, reportColumn.declarationIdentifier.Name);
                case Link.ReportLayoutLink reportLayout:               return sourceId(TranslationNodeKind.ReportLayout, reportLayout.Item.Name);
                case Link.ReportLabelLink reportLabel:                 return sourceId(TranslationNodeKind.ReportLabel, reportLabel.Item.Name);
                case Link.ReportAddDataItemsLink reportAddDataItems:   return sourceId(TranslationNodeKind.ReportDataItem, reportAddDataItems.Item.Name);
                case Link.QueryColumnLink queryColumn:                 return sourceId(TranslationNodeKind.QueryColumn, queryColumn.Item.Name);
                case Link.QueryFilterLink queryFilter:                 return sourceId(TranslationNodeKind.QueryFilter, queryFilter.Item.Name);
                case Link.XmlPortTableElementLink tableElement:        return sourceId(TranslationNodeKind.XmlPortElement, tableElement.Item.Name);
                case Link.XmlPortTextElementLink textElement:          return sourceId(TranslationNodeKind.XmlPortElement, textElement.Item.Name);
                case Link.XmlPortFieldAttributeLink fieldAttribute:    return sourceId(TranslationNodeKind.XmlPortElement, fieldAttribute.Item.Name);
                case Link.XmlPortFieldElementLink fieldElement:        return sourceId(TranslationNodeKind.XmlPortElement, fieldElement.Item.Name);
                case Link.XmlPortTextAttributeLink textAttribute:      return sourceId(TranslationNodeKind.XmlPortElement, textAttribute.Item.Name);
                // Should be okay as long as any enclosing object ref for a trigger is hit first
                case Link.ExternalObjectLink externalObject:
                    // An external object link reaches its object through objectRef, and an
                    // external reference link through Item.ObjectReference. Both end in the same
                    // type-and-name check.
                    return tryLinkedObjectToSourceId(externalObject.objectRef.Object);
                case Link.ExternalReferenceLink externalReference:
                    return tryLinkedObjectToSourceId(externalReference.Item.ObjectReference.Object);
                default:
                    return SourceIdOption.ValueNone;
            }
        }

        /// <summary>
        /// Performs the same root-first walk as appendNodePathSegments but appends into a
        /// TranslationIdBuilder, whose ToString joins the segments with " - ". For a path of table
        /// Customer, field Name and label property Caption, the builder prints "Table Customer -
        /// Field Name - Property Caption".
        /// </summary>
        internal static void addNodePathSegmentsToId(TranslationIdBuilder builder, NodePath cursor)
        {
            var nextCtx = cursor.TryUp;
            if (nextCtx.IsValueSome)
                addNodePathSegmentsToId(builder, nextCtx.Item);

            var source = tryNodePathToSourceId(cursor);
            if (source.IsValueSome)
                builder.Append(source.Item);
        }

        /// <summary>
        /// Appends a node path to a builder. When contextualize is omitted (null) or true, the
        /// whole path from the root is appended; only an explicit false appends just the segment of
        /// ctx itself. A false on a step that gives ValueNone appends nothing at all.
        /// </summary>
        public static void appendToTranslationId(TranslationIdBuilder @this, NodePath ctx, FSharpOption<bool> contextualize = null)
        {
            // The null test has to come first, since an omitted contextualize is null and reading
            // Value on it would throw.
            if (contextualize != null && !contextualize.Value)
            {
                var source = tryNodePathToSourceId(ctx);
                if (source.IsValueSome)
                    @this.Append(source.Item);
                return;
            }
            addNodePathSegmentsToId(@this, ctx);
        }

        /// <summary>
        /// Declaration references are appended as a single segment with no ancestors. Any enclosing
        /// segments therefore have to be appended before this call for the id to read outermost
        /// first.
        /// </summary>
        public static void appendToTranslationId(TranslationIdBuilder @this, DeclarationReference declRef)
        {
            var source = tryDeclarationReferenceToSourceId(declRef);
            if (source.IsValueSome)
                @this.Append(source.Item);
        }

        /// <summary>
        /// Links also add at most one segment; a link that maps to ValueNone leaves the builder
        /// unchanged.
        /// </summary>
        public static void appendToTranslationId(TranslationIdBuilder @this, Link link)
        {
            var source = tryLinkToSource(link);
            if (source.IsValueSome)
                @this.Append(source.Item);
        }
    }
}
