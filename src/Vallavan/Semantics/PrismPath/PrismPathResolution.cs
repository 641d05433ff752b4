/*
 * Turns one segment of a semantic node path into the prism path steps that name it, as a lazily
 * produced sequence driven by the integer counter pc. On the first call pc is 0. The segment's Tag
 * picks a step kind and a name, which become the current element, and pc moves to a nonzero value
 * for that case. On the next call only a procedure segment (pc 4) with an overloadIndex yields a
 * second, OverloadIndex step; every other path sets pc to 57, clears current and ends. So each
 * segment gives zero, one or two steps, and an object name may be qualified with a namespace
 * looked up in the symbol table.
 */
namespace Vallavan.Semantics.PrismPath {
    public static partial class PrismPathResolution
    {
        internal sealed partial class SubpathSteps : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::Vallavan.Syntax.PrismPath.PrismPathStep>
        {
            /// <summary>
            /// Returning 1 means current holds a newly produced step; returning 0 means the
            /// sequence has ended. The next parameter is never assigned on any path here. Each call
            /// resumes from the value pc was left at, so elements come out in order: the segment's
            /// own step first, then the optional overload index.
            /// </summary>
            public override int GenerateNext(
                ref global::System.Collections.Generic.IEnumerable<global::Vallavan.Syntax.PrismPath.PrismPathStep> next)
            {
                // pc is 0 only before anything has been produced, so the whole switch runs at most
                // once per enumeration. Any later call skips it and cannot yield the first step
                // again.
                if (this.pc == 0)
                {
                    // Tag selects the union case of subpath; each handled case casts subpath to
                    // the matching NodePath case class before reading item.node. A Tag with no
                    // case here, such as 2 or 7, reaches default and produces an empty sequence.
                    switch (this.subpath.Tag)
                    {
                        case 1:
                        {
                            // Object segments carry the object declaration itself; its name and
                            // its object type both come from this node.
                            SemanticAnalysis.Step<global::Vallavan.Syntax.AlObject> objectStep = ((SemanticAnalysis.NodePath.ObjectStep)this.subpath).item;
                            string objectName = global::Vallavan.Syntax.Extensions.AlObjectName(objectStep.node);
                            string qualifiedName;
                            // A qnaming Tag of 0 lets the name be prefixed with a namespace. Any
                            // other tag always gives the plain dot-quoted object name, even when
                            // the object sits in a namespace.
                            if (this.qnaming.Tag == 0)
                            {
                                // The lookup uses the path's ObjectSymbol rather than
                                // objectStep.node, so the namespace belongs to the symbol the
                                // whole node path was built for. A null FSharpOption here is None,
                                // meaning no namespace is known.
                                global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Syntax.QualifiedName> scope = this.symbols.TryNamespace(this.nodePath.ObjectSymbol);
                                if (scope is null)
                                {
                                    // No namespace was found, so the result is the same as the
                                    // unqualified branch below.
                                    qualifiedName = global::Vallavan.Syntax.PrismPath.PrismPathNameParser.DotQuoteUnqualifiedName(objectName);
                                }
                                else
                                {
                                    global::Vallavan.Syntax.QualifiedName ns = scope.Value;
                                    // The identifier is built only to be joined into a name
                                    // string, so it carries an all-zero position and points at no
                                    // source text.
                                    global::Vallavan.Syntax.Identifier identifier = new global::Vallavan.Syntax.Identifier(objectName, new global::Vallavan.Syntax.Position(0, 0, 0, 0));
                                    global::System.Collections.Immutable.ImmutableArray<global::Vallavan.Syntax.Identifier> identifiers = ns.Identifiers;
                                    // ImmutableArray.Add returns a new array and leaves
                                    // ns.Identifiers unchanged. For example, a namespace with
                                    // identifiers A and B and an object named Customer gives the
                                    // three identifiers A, B and Customer, which
                                    // DotQuoteQualifiedName turns into one string.
                                    qualifiedName = global::Vallavan.Syntax.PrismPath.PrismPathNameParser.DotQuoteQualifiedName(new global::Vallavan.Syntax.QualifiedName(identifiers.Add(identifier)));
                                }
                            }
                            else
                            {
                                qualifiedName = global::Vallavan.Syntax.PrismPath.PrismPathNameParser.DotQuoteUnqualifiedName(objectName);
                            }
                            // pc is set before current is filled. Its value, 1, is not tested by
                            // the else-if below, so the next call goes straight to the end of the
                            // sequence.
                            this.pc = 1;
                            global::Vallavan.Syntax.ObjectType objectType = global::Vallavan.Syntax.Extensions.AlObjectType(objectStep.node);
                            // The step kind is the ObjectType value cast through int. The kind is
                            // therefore whichever PrismPathStepKind member has the same number as
                            // the object's type, with no name lookup involved.
                            this.current = new global::Vallavan.Syntax.PrismPath.PrismPathStep((global::Vallavan.Syntax.PrismPath.PrismPathStepKind)(int)objectType, global::Vallavan.Syntax.PrismPath.PrismPathStepValue.NewName(qualifiedName));
                            return 1;
                        }
                        case 3:
                            this.pc = 2;
                            // Variable segments are named by the declared variable's identifier.
                            // The step helper builds the step from a kind and a plain name string.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Variable, ((SemanticAnalysis.NodePath.VariableStep)this.subpath).item.node.variable.Identifier.Name);
                            return 1;
                        case 4:
                            this.pc = 3;
                            // Parameter segments are named the same way, from the parameter's
                            // identifier.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Parameter, ((SemanticAnalysis.NodePath.ParameterStep)this.subpath).item.node.parameter.Identifier.Name);
                            return 1;
                        case 5:
                            this.pc = 4;
                            // The procedure name comes from procedureDeclaratorToIdentifier. pc 4
                            // is the only value the else-if below checks, so only this case can be
                            // followed by an overload index step.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Procedure, SemanticAnalysis.procedureDeclaratorToIdentifier(((SemanticAnalysis.NodePath.ProcedureStep)this.subpath).item.node).Name);
                            return 1;
                        case 6:
                            this.pc = 6;
                            // Event segments use the event node's own Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Event, ((SemanticAnalysis.NodePath.EventStep)this.subpath).item.node.Name);
                            return 1;
                        case 11:
                            this.pc = 7;
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Trigger, ((SemanticAnalysis.NodePath.TriggerStep)this.subpath).item.node.Identifier.Name);
                            return 1;
                        case 15:
                        {
                            // A field node is a four-part tuple; Item3, the Identifier, supplies
                            // the step name. The int, bool and type definition parts are ignored
                            // here.
                            global::System.Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition> field = ((SemanticAnalysis.NodePath.FieldStep)this.subpath).item.node;
                            this.pc = 8;
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Field, field.Item3.Name);
                            return 1;
                        }
                        case 16:
                            this.pc = 9;
                            // System fields get their own step kind, separate from Field.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.SystemField, ((SemanticAnalysis.NodePath.SystemFieldStep)this.subpath).item.node.Name);
                            return 1;
                        case 17:
                            this.pc = 10;
                            // Field modifications are named by the modified field's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldModification, ((SemanticAnalysis.NodePath.FieldModificationStep)this.subpath).item.node.Name);
                            return 1;
                        case 18:
                            this.pc = 11;
                            // The key step is named after the key declaration's name, reached
                            // through node.key.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Key, ((SemanticAnalysis.NodePath.KeyStep)this.subpath).item.node.key.Name);
                            return 1;
                        case 19:
                            this.pc = 12;
                            // Field groups are named by their group declaration.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldGroup, ((SemanticAnalysis.NodePath.FieldGroupStep)this.subpath).item.node.groupDeclaration.Name);
                            return 1;
                        case 20:
                            this.pc = 13;
                            // A field group modification yields the FieldModification kind, the
                            // same kind used for field, report element, control, action and view
                            // modifications.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldModification, ((SemanticAnalysis.NodePath.FieldGroupModificationStep)this.subpath).item.node.groupModification.Name);
                            return 1;
                        case 22:
                            this.pc = 14;
                            // The Property kind is used for every property-like segment from here
                            // to tag 31. Each takes its name from PropertyKey, and only the node
                            // passed to it differs per case.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.PropertyStep)this.subpath).item.node).Name);
                            return 1;
                        case 23:
                            this.pc = 14;
                            // Link properties yield the same Property kind and naming as plain
                            // properties.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.LinkPropertyStep)this.subpath).item.node).Name);
                            return 1;
                        case 24:
                            this.pc = 15;
                            // For calc formula properties the key comes from the nested
                            // calcFormulaProperty, not from the step node itself.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.CalcFormulaPropertyStep)this.subpath).item.node.calcFormulaProperty).Name);
                            return 1;
                        case 25:
                            this.pc = 14;
                            // Expression properties are named the same way as plain properties.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.ExpressionPropertyStep)this.subpath).item.node).Name);
                            return 1;
                        case 26:
                            this.pc = 16;
                            // Enum literal properties read their key from the nested
                            // enumLiteralProperty.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.EnumLiteralPropertyStep)this.subpath).item.node.enumLiteralProperty).Name);
                            return 1;
                        case 27:
                            this.pc = 17;
                            // Option literal properties read their key from the nested
                            // optionLiteralProperty.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.OptionLiteralPropertyStep)this.subpath).item.node.optionLiteralProperty).Name);
                            return 1;
                        case 28:
                            this.pc = 14;
                            // Page field reference properties use the Property kind too.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.PageFieldReferencePropertyStep)this.subpath).item.node).Name);
                            return 1;
                        case 29:
                            this.pc = 14;
                            // Order-by properties are named by PropertyKey in the same way.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.OrderByPropertyStep)this.subpath).item.node).Name);
                            return 1;
                        case 30:
                            this.pc = 14;
                            // View properties are named by PropertyKey in the same way.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.ViewPropertyStep)this.subpath).item.node).Name);
                            return 1;
                        case 31:
                            this.pc = 14;
                            // Field list properties are named by PropertyKey in the same way.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Property, global::Vallavan.Syntax.Extensions.PropertyKey(((SemanticAnalysis.NodePath.FieldListPropertyStep)this.subpath).item.node).Name);
                            return 1;
                        case 34:
                            this.pc = 18;
                            // Request pages are named from the nested requestPage node.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.RequestPage, ((SemanticAnalysis.NodePath.RequestPageStep)this.subpath).item.node.requestPage.Name);
                            return 1;
                        case 35:
                            this.pc = 19;
                            // Report data items are named from the nested reportDataItem node.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ReportDataItem, ((SemanticAnalysis.NodePath.ReportDataItemStep)this.subpath).item.node.reportDataItem.Name);
                            return 1;
                        case 36:
                            this.pc = 20;
                            // Report columns use the column node's own Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ReportColumn, ((SemanticAnalysis.NodePath.ReportColumnStep)this.subpath).item.node.Name);
                            return 1;
                        case 37:
                            this.pc = 21;
                            // Report layouts use the layout node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ReportLayout, ((SemanticAnalysis.NodePath.ReportLayoutStep)this.subpath).item.node.Name);
                            return 1;
                        case 38:
                            this.pc = 22;
                            // Report labels use the label node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ReportLabel, ((SemanticAnalysis.NodePath.ReportLabelStep)this.subpath).item.node.Name);
                            return 1;
                        case 39:
                            this.pc = 23;
                            // Columns added by a report extension yield the ReportColumn kind, the
                            // same as declared columns, named from the addColumns node.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ReportColumn, ((SemanticAnalysis.NodePath.ReportAddColumnsStep)this.subpath).item.node.addColumns.Name);
                            return 1;
                        case 40:
                        {
                            // The add-data-items node holds both a positioning and the element
                            // being added; both are read from the same step.
                            SemanticAnalysis.Step<SemanticAnalysis.ReportAddDataItemsStep> addDataItems = ((SemanticAnalysis.NodePath.ReportAddDataItemsStep)this.subpath).item;
                            this.pc = 24;
                            // Here the kind is not fixed: FromAddPositioning derives it from where
                            // the data items are added. The name comes from addDataItems.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromAddPositioning(addDataItems.node.positioning), addDataItems.node.addDataItems.Name);
                            return 1;
                        }
                        case 41:
                            this.pc = 25;
                            // Modified report elements are reported with the FieldModification
                            // kind.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldModification, ((SemanticAnalysis.NodePath.ReportModifyElementStep)this.subpath).item.node.Name);
                            return 1;
                        case 42:
                            this.pc = 26;
                            // Query data items reuse the ReportDataItem kind and are named from
                            // the nested dataItem.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ReportDataItem, ((SemanticAnalysis.NodePath.QueryDataItemStep)this.subpath).item.node.dataItem.Name);
                            return 1;
                        case 43:
                            this.pc = 27;
                            // Query columns reuse the ReportColumn kind and are named from the
                            // nested column.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ReportColumn, ((SemanticAnalysis.NodePath.QueryColumnStep)this.subpath).item.node.column.Name);
                            return 1;
                        case 44:
                            this.pc = 28;
                            // Query filters use the filter node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.QueryFilter, ((SemanticAnalysis.NodePath.QueryFilterStep)this.subpath).item.node.Name);
                            return 1;
                        case 45:
                            this.pc = 29;
                            // XmlPort table elements are named from the nested table node.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.XmlPortTableElement, ((SemanticAnalysis.NodePath.XmlPortTableElementStep)this.subpath).item.node.table.Name);
                            return 1;
                        case 46:
                            this.pc = 30;
                            // XmlPort text elements use the node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.XmlPortTextElement, ((SemanticAnalysis.NodePath.XmlPortTextElementStep)this.subpath).item.node.Name);
                            return 1;
                        case 47:
                            this.pc = 31;
                            // XmlPort text attributes use the node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.XmlPortTextAttribute, ((SemanticAnalysis.NodePath.XmlPortTextAttributeStep)this.subpath).item.node.Name);
                            return 1;
                        case 48:
                            this.pc = 32;
                            // XmlPort field elements map to the XmlPortField kind.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.XmlPortField, ((SemanticAnalysis.NodePath.XmlPortFieldElementStep)this.subpath).item.node.Name);
                            return 1;
                        case 49:
                            this.pc = 33;
                            // XmlPort field attributes use the node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.XmlPortFieldAttribute, ((SemanticAnalysis.NodePath.XmlPortFieldAttributeStep)this.subpath).item.node.Name);
                            return 1;
                        case 50:
                            this.pc = 34;
                            // Page controls are named through PageControlName applied to the
                            // nested pageControl.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Control, global::Vallavan.Syntax.Extensions.PageControlName(((SemanticAnalysis.NodePath.PageControlStep)this.subpath).item.node.pageControl).Name);
                            return 1;
                        case 51:
                            this.pc = 35;
                            // Control areas use the area node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ControlArea, ((SemanticAnalysis.NodePath.PageControlAreaStep)this.subpath).item.node.Name);
                            return 1;
                        case 52:
                        {
                            // A control change can be a modify, a move or an add. The name is
                            // taken once, before the branch, so every variant gets the same name.
                            SemanticAnalysis.Step<SemanticAnalysis.PageControlChangeStep> controlChangeStep = ((SemanticAnalysis.NodePath.PageControlChangeStep)this.subpath).item;
                            global::Vallavan.Syntax.ConcreteControlChange controlChange = controlChangeStep.node.pageChange;
                            string controlName = global::Vallavan.Syntax.Extensions.ControlChangeName(controlChange).Name;
                            // A modify keeps the element where it is, so it yields the fixed
                            // FieldModification kind rather than a positional kind.
                            if (controlChange is global::Vallavan.Syntax.ConcreteControlChange.Modify)
                            {
                                this.pc = 42;
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldModification, controlName);
                            }
                            else if (controlChange is global::Vallavan.Syntax.ConcreteControlChange.Move controlMove)
                            {
                                this.pc = 43;
                                // For a move, Item1 of the case's tuple is the positioning, and
                                // FromMovePositioning turns it into the step kind.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromMovePositioning(controlMove.Item.Item1), controlName);
                            }
                            else
                            {
                                // Any change that is neither Modify nor Move is treated as an Add.
                                // If another variant reaches this point, the explicit cast throws
                                // InvalidCastException.
                                global::Vallavan.Syntax.ConcreteControlChange.Add controlAdd = (global::Vallavan.Syntax.ConcreteControlChange.Add)controlChange;
                                this.pc = 41;
                                // The add kind comes from the positioning in Item1 through
                                // FromAddPositioning.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromAddPositioning(controlAdd.Item.Item1), controlName);
                            }
                            // All three branches set current, so this return always yields exactly
                            // one step.
                            return 1;
                        }
                        case 53:
                            this.pc = 36;
                            // Page actions are named through PageActionName applied to the nested
                            // pageAction.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Action, global::Vallavan.Syntax.Extensions.PageActionName(((SemanticAnalysis.NodePath.PageActionStep)this.subpath).item.node.pageAction).Name);
                            return 1;
                        case 54:
                            this.pc = 37;
                            // Action references yield the same Action kind as declared actions.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.Action, global::Vallavan.Syntax.Extensions.PageActionName(((SemanticAnalysis.NodePath.PageActionRefStep)this.subpath).item.node.pageActionRef).Name);
                            return 1;
                        case 55:
                            this.pc = 38;
                            // Action areas are reported with the ControlArea kind, the same kind
                            // page control areas use.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.ControlArea, ((SemanticAnalysis.NodePath.PageActionAreaStep)this.subpath).item.node.Name);
                            return 1;
                        case 56:
                        {
                            // Action changes follow the same three-way split as control changes,
                            // with the name taken once through ActionChangeName.
                            SemanticAnalysis.Step<SemanticAnalysis.PageActionChangeStep> actionChangeStep = ((SemanticAnalysis.NodePath.PageActionChangeStep)this.subpath).item;
                            global::Vallavan.Syntax.ConcreteActionChange actionChange = actionChangeStep.node.actionChange;
                            string actionName = global::Vallavan.Syntax.Extensions.ActionChangeName(actionChange).Name;
                            // A modify yields FieldModification.
                            if (actionChange is global::Vallavan.Syntax.ConcreteActionChange.Modify)
                            {
                                this.pc = 45;
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldModification, actionName);
                            }
                            else if (actionChange is global::Vallavan.Syntax.ConcreteActionChange.Move actionMove)
                            {
                                this.pc = 46;
                                // For a move, FromMovePositioning derives the kind from Item1 of
                                // the case's tuple.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromMovePositioning(actionMove.Item.Item1), actionName);
                            }
                            else
                            {
                                // Every remaining action change is cast to Add; the cast throws
                                // for any other variant.
                                global::Vallavan.Syntax.ConcreteActionChange.Add actionAdd = (global::Vallavan.Syntax.ConcreteActionChange.Add)actionChange;
                                this.pc = 44;
                                // The add kind comes from the positioning in Item1.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromAddPositioning(actionAdd.Item.Item1), actionName);
                            }
                            return 1;
                        }
                        case 57:
                            this.pc = 39;
                            // Page views use the view node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.View, ((SemanticAnalysis.NodePath.PageViewStep)this.subpath).item.node.Name);
                            return 1;
                        case 58:
                        {
                            // View changes follow the same three-way split. Here, though, the name
                            // comes from the step's viewName field, not from the change value.
                            SemanticAnalysis.Step<SemanticAnalysis.PageViewChangeStep> viewChangeStep = ((SemanticAnalysis.NodePath.PageViewChangeStep)this.subpath).item;
                            global::Vallavan.Syntax.ConcreteViewChange viewChange = viewChangeStep.node.viewChange;
                            string viewName = viewChangeStep.node.viewName.Name;
                            // A modified view yields FieldModification.
                            if (viewChange is global::Vallavan.Syntax.ConcreteViewChange.Modify)
                            {
                                this.pc = 48;
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldModification, viewName);
                            }
                            else if (viewChange is global::Vallavan.Syntax.ConcreteViewChange.Move viewMove)
                            {
                                this.pc = 49;
                                // A move reads its positioning from the named positioning field
                                // rather than from a tuple item.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromMovePositioning(viewMove.positioning), viewName);
                            }
                            else
                            {
                                // Any other view change is cast to Add; the cast throws if it is
                                // not one.
                                global::Vallavan.Syntax.ConcreteViewChange.Add viewAdd = (global::Vallavan.Syntax.ConcreteViewChange.Add)viewChange;
                                this.pc = 47;
                                // The add kind comes from the Add case's positioning field.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromAddPositioning(viewAdd.positioning), viewName);
                            }
                            return 1;
                        }
                        case 59:
                            this.pc = 40;
                            // Analysis views have their own step kind, separate from page views.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.AnalysisView, ((SemanticAnalysis.NodePath.AnalysisViewStep)this.subpath).item.node.Name);
                            return 1;
                        case 60:
                        {
                            // Analysis view changes follow the view change pattern, with the name
                            // taken from the step's viewName.
                            SemanticAnalysis.Step<SemanticAnalysis.AnalysisViewChangeStep> analysisChangeStep = ((SemanticAnalysis.NodePath.AnalysisViewChangeStep)this.subpath).item;
                            global::Vallavan.Syntax.AnalysisViewChange analysisChange = analysisChangeStep.node.viewChange;
                            string analysisViewName = analysisChangeStep.node.viewName.Name;
                            // A modified analysis view yields FieldModification.
                            if (analysisChange is global::Vallavan.Syntax.AnalysisViewChange.Modify)
                            {
                                this.pc = 51;
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.FieldModification, analysisViewName);
                            }
                            else if (analysisChange is global::Vallavan.Syntax.AnalysisViewChange.Move analysisMove)
                            {
                                this.pc = 52;
                                // A move derives its kind from the Move case's positioning field.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromMovePositioning(analysisMove.positioning), analysisViewName);
                            }
                            else
                            {
                                // The remaining case is cast to Add; the cast throws if it is not
                                // one.
                                global::Vallavan.Syntax.AnalysisViewChange.Add analysisAdd = (global::Vallavan.Syntax.AnalysisViewChange.Add)analysisChange;
                                this.pc = 50;
                                // The add kind comes from the Add case's positioning field.
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKindExtensions.FromAddPositioning(analysisAdd.positioning), analysisViewName);
                            }
                            return 1;
                        }
                        case 61:
                            this.pc = 53;
                            // Enum values use the value node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.EnumValue, ((SemanticAnalysis.NodePath.EnumValueStep)this.subpath).item.node.Name);
                            return 1;
                        case 62:
                        {
                            // Option values reuse the EnumValue kind, but their identifier is
                            // optional.
                            SemanticAnalysis.Step<global::Vallavan.Syntax.OptionValue> optionValue = ((SemanticAnalysis.NodePath.OptionValueStep)this.subpath).item;
                            // A null Identifier option means the value has no name. The case then
                            // breaks out without yielding, so the sequence ends empty through the
                            // code at the bottom.
                            if (optionValue.node.Identifier is not null)
                            {
                                this.pc = 54;
                                this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.EnumValue, optionValue.node.Identifier.Value.Name);
                                return 1;
                            }
                            break;
                        }
                        case 63:
                            this.pc = 55;
                            // .NET assemblies use the assembly node's Name.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.DotNetAssembly, ((SemanticAnalysis.NodePath.DotNetAssemblyStep)this.subpath).item.node.Name);
                            return 1;
                        case 64:
                            this.pc = 56;
                            // .NET types are named from the nested dotNetType node.
                            this.current = PrismPathResolution.step(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.DotNetType, ((SemanticAnalysis.NodePath.DotNetTypeStep)this.subpath).item.node.dotNetType.Name);
                            return 1;
                        // Unmatched tags fall through to the end-of-sequence code below, producing
                        // no steps.
                        default:
                            break;
                    }
                }
                else if (this.pc == 4 && this.overloadIndex is not null)
                {
                    // The second call for a procedure segment emits its overload index as a
                    // separate step. For example, index 2 gives an OverloadIndex step with the
                    // value Index 2, right after the Procedure step.
                    int index = this.overloadIndex.Value;
                    // Moving pc to 5 means the third call fails both tests and ends the sequence,
                    // so the index step is produced only once.
                    this.pc = 5;
                    this.current = new global::Vallavan.Syntax.PrismPath.PrismPathStep(global::Vallavan.Syntax.PrismPath.PrismPathStepKind.OverloadIndex, global::Vallavan.Syntax.PrismPath.PrismPathStepValue.NewIndex(index));
                    return 1;
                }
                // Every path that does not yield ends here: unmatched tags, an option value
                // without a name, any second call other than a procedure with an index, and the
                // call after the index step. Clearing current leaves no stale step behind once the
                // sequence has ended.
                this.pc = 57;
                this.current = default;
                return 0;
            }
        }
    }
}
