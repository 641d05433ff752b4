/*
 * Declares the data the semantic analysis passes around. A NodePath is a chain of Step objects,
 * each holding one syntax node and the path to its parent, wrapped in one of the case classes
 * tagged 0 to 65 without gaps. TryUp walks that chain toward the root, as resolve does. Steps that
 * keep more than one node use small records. DeclarationReference says what a name is declared as
 * and Link what a use leads to, and their External cases point into another object. NodePath and
 * Step compare by reference, while the records compare by value.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Semantics
{
    /// <summary>A variable, parameter, field or return value: its name and its type.</summary>
    public sealed record TypedIdentifier(Identifier Identifier, TypeDefinition Type);

    /// <summary>
    /// Where a node sits in AL code (node paths), what a name is declared as (declaration
    /// references) and what a use of a name leads to (links).
    /// </summary>
    public static partial class SemanticAnalysis
    {
        /// <summary>One step of a node path: the node, and the path to its parent (null at the root).</summary>
        [Serializable]
        public sealed class Step<T>
        {
            /// <summary>
            /// The syntax node this step stands for; Value returns this same reference.
            /// </summary>
            public readonly T node;
            /// <summary>
            /// The path above this node. Null marks the root, and Case.TryUp turns that null into
            /// ValueNone.
            /// </summary>
            public readonly NodePath parent;

            /// <summary>
            /// Stores both references as given, with no null checks, so passing a null parent is
            /// how a root step is made.
            /// </summary>
            public Step(T node, NodePath parent)
            {
                this.node = node;
                this.parent = parent;
            }

            /// <summary>
            /// Value and Parent are read-only aliases of the two fields, so either spelling sees
            /// the same objects.
            /// </summary>
            public T Value => node;

            public NodePath Parent => parent;
        }

        /// <summary>
        /// The path from a compilation unit down to a node, as its last step. Each case holds a
        /// Step with the node and the path above it. Cases are told apart by Tag (the order below
        /// is the order the prism path resolution switches on); equality is reference equality, so
        /// a builder sees whether it changed the path.
        /// </summary>
        [Serializable]
        public abstract class NodePath
        {
            /// <summary>
            /// Set once from the case's constructor and never changed. Each Is property compares it
            /// to one number, e.g. IsObjectStep is Tag == 1.
            /// </summary>
            public int Tag { get; }

            /// <summary>
            /// Being private protected, only classes in this assembly that derive from NodePath can
            /// call this, which keeps the set of tags to the cases declared here.
            /// </summary>
            private protected NodePath(int tag) { Tag = tag; }

            /// <summary>The path to the parent; none at the root.</summary>
            public abstract FSharpValueOption<NodePath> TryUp { get; }

            /// <summary>
            /// Shared base of every case: it holds the Step and implements TryUp, so walking up
            /// works the same whatever type of node a case carries.
            /// </summary>
            public abstract class Case<T> : NodePath
            {
                /// <summary>
                /// The step is read-only, so a path cannot be re-parented after it is built; a
                /// changed path needs a new step and a new case.
                /// </summary>
                public readonly Step<T> item;

                /// <summary>
                /// Also private protected, so only the nested cases in this assembly choose the tag
                /// and step.
                /// </summary>
                private protected Case(int tag, Step<T> item) : base(tag) { this.item = item; }

                public Step<T> Item => item;

                /// <summary>
                /// A step whose parent is null gives ValueNone, which ends the upward loop in
                /// resolve. Any other parent comes back as ValueSome, unchecked.
                /// </summary>
                public override FSharpValueOption<NodePath> TryUp =>
                    item.parent is null ? FSharpValueOption<NodePath>.ValueNone : FSharpValueOption<NodePath>.NewValueSome(item.parent);
            }

            /// <summary>
            /// The root case, tag 0, holding the compilation unit's file path. Its constructor is
            /// internal, so code elsewhere builds it through NewCompilationUnitStep.
            /// </summary>
            public sealed class CompilationUnitStep : Case<global::Vallavan.FileSystem.FilePath>
            {
                internal CompilationUnitStep(Step<global::Vallavan.FileSystem.FilePath> item) : base(0, item) { }
            }

            /// <summary>
            /// Each New factory allocates a fresh case, so two calls with the same Step give paths
            /// that compare unequal by reference.
            /// </summary>
            public static NodePath NewCompilationUnitStep(Step<global::Vallavan.FileSystem.FilePath> item) => new CompilationUnitStep(item);

            public bool IsCompilationUnitStep => Tag == 0;

            /// <summary>
            /// Tag 1, holding the whole AlObject. overloadIndex reads this node when a procedure
            /// step sits directly beneath it.
            /// </summary>
            public sealed class ObjectStep : Case<global::Vallavan.Syntax.AlObject>
            {
                internal ObjectStep(Step<global::Vallavan.Syntax.AlObject> item) : base(1, item) { }
            }

            public static NodePath NewObjectStep(Step<global::Vallavan.Syntax.AlObject> item) => new ObjectStep(item);

            public bool IsObjectStep => Tag == 1;

            /// <summary>
            /// Tag 2 holds the Annotation node itself rather than a name.
            /// </summary>
            public sealed class EventSubscriberStep : Case<global::Vallavan.Syntax.Annotation>
            {
                internal EventSubscriberStep(Step<global::Vallavan.Syntax.Annotation> item) : base(2, item) { }
            }

            public static NodePath NewEventSubscriberStep(Step<global::Vallavan.Syntax.Annotation> item) => new EventSubscriberStep(item);

            public bool IsEventSubscriberStep => Tag == 2;

            /// <summary>
            /// The type argument is written SemanticAnalysis.VariableStep because, inside NodePath,
            /// the bare name would mean this case class itself. The record's TypedIdentifier gives
            /// the variable's name and type.
            /// </summary>
            public sealed class VariableStep : Case<SemanticAnalysis.VariableStep>
            {
                internal VariableStep(Step<SemanticAnalysis.VariableStep> item) : base(3, item) { }
            }

            public static NodePath NewVariableStep(Step<SemanticAnalysis.VariableStep> item) => new VariableStep(item);

            public bool IsVariableStep => Tag == 3;

            /// <summary>
            /// Tag 4 wraps the ParameterStep record, whose TypedIdentifier gives the parameter's
            /// name and type.
            /// </summary>
            public sealed class ParameterStep : Case<SemanticAnalysis.ParameterStep>
            {
                internal ParameterStep(Step<SemanticAnalysis.ParameterStep> item) : base(4, item) { }
            }

            public static NodePath NewParameterStep(Step<SemanticAnalysis.ParameterStep> item) => new ParameterStep(item);

            public bool IsParameterStep => Tag == 4;

            /// <summary>
            /// Tag 5 holds a ProcedureDeclaration. That may be a Seq or Empty as well as a
            /// Procedure, and procedureDeclaratorToIdentifier throws for those two.
            /// </summary>
            public sealed class ProcedureStep : Case<global::Vallavan.Syntax.ProcedureDeclaration>
            {
                internal ProcedureStep(Step<global::Vallavan.Syntax.ProcedureDeclaration> item) : base(5, item) { }
            }

            public static NodePath NewProcedureStep(Step<global::Vallavan.Syntax.ProcedureDeclaration> item) => new ProcedureStep(item);

            public bool IsProcedureStep => Tag == 5;

            /// <summary>
            /// Tags 6, 7 and 8 all hold an Identifier, so only the tag tells event, database
            /// trigger event and instance method steps apart.
            /// </summary>
            public sealed class EventStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal EventStep(Step<global::Vallavan.Syntax.Identifier> item) : base(6, item) { }
            }

            public static NodePath NewEventStep(Step<global::Vallavan.Syntax.Identifier> item) => new EventStep(item);

            public bool IsEventStep => Tag == 6;

            public sealed class DatabaseTriggerEventStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal DatabaseTriggerEventStep(Step<global::Vallavan.Syntax.Identifier> item) : base(7, item) { }
            }

            public static NodePath NewDatabaseTriggerEventStep(Step<global::Vallavan.Syntax.Identifier> item) => new DatabaseTriggerEventStep(item);

            public bool IsDatabaseTriggerEventStep => Tag == 7;

            public sealed class InstanceMethodStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal InstanceMethodStep(Step<global::Vallavan.Syntax.Identifier> item) : base(8, item) { }
            }

            public static NodePath NewInstanceMethodStep(Step<global::Vallavan.Syntax.Identifier> item) => new InstanceMethodStep(item);

            public bool IsInstanceMethodStep => Tag == 8;

            /// <summary>
            /// Tag 9 holds a TypeDefinition; tag 10 holds only the Identifier of a member.
            /// </summary>
            public sealed class DataTypeStep : Case<global::Vallavan.Syntax.TypeDefinition>
            {
                internal DataTypeStep(Step<global::Vallavan.Syntax.TypeDefinition> item) : base(9, item) { }
            }

            public static NodePath NewDataTypeStep(Step<global::Vallavan.Syntax.TypeDefinition> item) => new DataTypeStep(item);

            public bool IsDataTypeStep => Tag == 9;

            public sealed class DataTypeMemberStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal DataTypeMemberStep(Step<global::Vallavan.Syntax.Identifier> item) : base(10, item) { }
            }

            public static NodePath NewDataTypeMemberStep(Step<global::Vallavan.Syntax.Identifier> item) => new DataTypeMemberStep(item);

            public bool IsDataTypeMemberStep => Tag == 10;

            /// <summary>
            /// Tag 11 pairs the trigger's name with its Property through Declaration, which
            /// compares by value even though the step around it does not.
            /// </summary>
            public sealed class TriggerStep : Case<Declaration<global::Vallavan.Syntax.Property>>
            {
                internal TriggerStep(Step<Declaration<global::Vallavan.Syntax.Property>> item) : base(11, item) { }
            }

            public static NodePath NewTriggerStep(Step<Declaration<global::Vallavan.Syntax.Property>> item) => new TriggerStep(item);

            public bool IsTriggerStep => Tag == 11;

            /// <summary>
            /// Tags 12, 14 and 32 all hold an Expression and tag 13 a Statement, so code reading
            /// the node must switch on the tag first.
            /// </summary>
            public sealed class CallStep : Case<global::Vallavan.Syntax.Expression>
            {
                internal CallStep(Step<global::Vallavan.Syntax.Expression> item) : base(12, item) { }
            }

            public static NodePath NewCallStep(Step<global::Vallavan.Syntax.Expression> item) => new CallStep(item);

            public bool IsCallStep => Tag == 12;

            public sealed class AssignStep : Case<global::Vallavan.Syntax.Statement>
            {
                internal AssignStep(Step<global::Vallavan.Syntax.Statement> item) : base(13, item) { }
            }

            public static NodePath NewAssignStep(Step<global::Vallavan.Syntax.Statement> item) => new AssignStep(item);

            public bool IsAssignStep => Tag == 13;

            public sealed class DotStep : Case<global::Vallavan.Syntax.Expression>
            {
                internal DotStep(Step<global::Vallavan.Syntax.Expression> item) : base(14, item) { }
            }

            public static NodePath NewDotStep(Step<global::Vallavan.Syntax.Expression> item) => new DotStep(item);

            public bool IsDotStep => Tag == 14;

            /// <summary>
            /// Tag 15 holds an unnamed four-part tuple, read by position as Item1 to Item4.
            /// System.Tuple compares its items by value.
            /// </summary>
            public sealed class FieldStep : Case<global::System.Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>>
            {
                internal FieldStep(Step<global::System.Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>> item) : base(15, item) { }
            }

            public static NodePath NewFieldStep(Step<global::System.Tuple<int, bool, global::Vallavan.Syntax.Identifier, global::Vallavan.Syntax.TypeDefinition>> item) => new FieldStep(item);

            public bool IsFieldStep => Tag == 15;

            /// <summary>
            /// Tag 16 holds a SystemField node; tag 17 holds a bare Identifier.
            /// </summary>
            public sealed class SystemFieldStep : Case<global::Vallavan.Syntax.SystemField>
            {
                internal SystemFieldStep(Step<global::Vallavan.Syntax.SystemField> item) : base(16, item) { }
            }

            public static NodePath NewSystemFieldStep(Step<global::Vallavan.Syntax.SystemField> item) => new SystemFieldStep(item);

            public bool IsSystemFieldStep => Tag == 16;

            public sealed class FieldModificationStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal FieldModificationStep(Step<global::Vallavan.Syntax.Identifier> item) : base(17, item) { }
            }

            public static NodePath NewFieldModificationStep(Step<global::Vallavan.Syntax.Identifier> item) => new FieldModificationStep(item);

            public bool IsFieldModificationStep => Tag == 17;

            /// <summary>
            /// Tags 18 to 20 hold records that each keep a name and an FSharpList of field
            /// identifiers.
            /// </summary>
            public sealed class KeyStep : Case<SemanticAnalysis.KeyStep>
            {
                internal KeyStep(Step<SemanticAnalysis.KeyStep> item) : base(18, item) { }
            }

            public static NodePath NewKeyStep(Step<SemanticAnalysis.KeyStep> item) => new KeyStep(item);

            public bool IsKeyStep => Tag == 18;

            public sealed class FieldGroupStep : Case<SemanticAnalysis.FieldGroupStep>
            {
                internal FieldGroupStep(Step<SemanticAnalysis.FieldGroupStep> item) : base(19, item) { }
            }

            public static NodePath NewFieldGroupStep(Step<SemanticAnalysis.FieldGroupStep> item) => new FieldGroupStep(item);

            public bool IsFieldGroupStep => Tag == 19;

            public sealed class FieldGroupModificationStep : Case<SemanticAnalysis.FieldGroupModificationStep>
            {
                internal FieldGroupModificationStep(Step<SemanticAnalysis.FieldGroupModificationStep> item) : base(20, item) { }
            }

            public static NodePath NewFieldGroupModificationStep(Step<SemanticAnalysis.FieldGroupModificationStep> item) => new FieldGroupModificationStep(item);

            public bool IsFieldGroupModificationStep => Tag == 20;

            /// <summary>
            /// Tag 21 holds a Condition node.
            /// </summary>
            public sealed class ConditionStep : Case<global::Vallavan.Syntax.Condition>
            {
                internal ConditionStep(Step<global::Vallavan.Syntax.Condition> item) : base(21, item) { }
            }

            public static NodePath NewConditionStep(Step<global::Vallavan.Syntax.Condition> item) => new ConditionStep(item);

            public bool IsConditionStep => Tag == 21;

            /// <summary>
            /// Tags 22, 23, 25 and 28 to 31 all hold a bare Property. Only the tag separates a
            /// plain property step from the link, expression, page field reference, order by, view
            /// and field list ones.
            /// </summary>
            public sealed class PropertyStep : Case<global::Vallavan.Syntax.Property>
            {
                internal PropertyStep(Step<global::Vallavan.Syntax.Property> item) : base(22, item) { }
            }

            public static NodePath NewPropertyStep(Step<global::Vallavan.Syntax.Property> item) => new PropertyStep(item);

            public bool IsPropertyStep => Tag == 22;

            public sealed class LinkPropertyStep : Case<global::Vallavan.Syntax.Property>
            {
                internal LinkPropertyStep(Step<global::Vallavan.Syntax.Property> item) : base(23, item) { }
            }

            public static NodePath NewLinkPropertyStep(Step<global::Vallavan.Syntax.Property> item) => new LinkPropertyStep(item);

            public bool IsLinkPropertyStep => Tag == 23;

            /// <summary>
            /// Tags 24, 26 and 27 instead wrap their Property in a one-field record. The record
            /// compares by value, but the step holding it compares by reference.
            /// </summary>
            public sealed class CalcFormulaPropertyStep : Case<SemanticAnalysis.CalcFormulaPropertyStep>
            {
                internal CalcFormulaPropertyStep(Step<SemanticAnalysis.CalcFormulaPropertyStep> item) : base(24, item) { }
            }

            public static NodePath NewCalcFormulaPropertyStep(Step<SemanticAnalysis.CalcFormulaPropertyStep> item) => new CalcFormulaPropertyStep(item);

            public bool IsCalcFormulaPropertyStep => Tag == 24;

            public sealed class ExpressionPropertyStep : Case<global::Vallavan.Syntax.Property>
            {
                internal ExpressionPropertyStep(Step<global::Vallavan.Syntax.Property> item) : base(25, item) { }
            }

            public static NodePath NewExpressionPropertyStep(Step<global::Vallavan.Syntax.Property> item) => new ExpressionPropertyStep(item);

            public bool IsExpressionPropertyStep => Tag == 25;

            public sealed class EnumLiteralPropertyStep : Case<SemanticAnalysis.EnumLiteralPropertyStep>
            {
                internal EnumLiteralPropertyStep(Step<SemanticAnalysis.EnumLiteralPropertyStep> item) : base(26, item) { }
            }

            public static NodePath NewEnumLiteralPropertyStep(Step<SemanticAnalysis.EnumLiteralPropertyStep> item) => new EnumLiteralPropertyStep(item);

            public bool IsEnumLiteralPropertyStep => Tag == 26;

            public sealed class OptionLiteralPropertyStep : Case<SemanticAnalysis.OptionLiteralPropertyStep>
            {
                internal OptionLiteralPropertyStep(Step<SemanticAnalysis.OptionLiteralPropertyStep> item) : base(27, item) { }
            }

            public static NodePath NewOptionLiteralPropertyStep(Step<SemanticAnalysis.OptionLiteralPropertyStep> item) => new OptionLiteralPropertyStep(item);

            public bool IsOptionLiteralPropertyStep => Tag == 27;

            public sealed class PageFieldReferencePropertyStep : Case<global::Vallavan.Syntax.Property>
            {
                internal PageFieldReferencePropertyStep(Step<global::Vallavan.Syntax.Property> item) : base(28, item) { }
            }

            public static NodePath NewPageFieldReferencePropertyStep(Step<global::Vallavan.Syntax.Property> item) => new PageFieldReferencePropertyStep(item);

            public bool IsPageFieldReferencePropertyStep => Tag == 28;

            public sealed class OrderByPropertyStep : Case<global::Vallavan.Syntax.Property>
            {
                internal OrderByPropertyStep(Step<global::Vallavan.Syntax.Property> item) : base(29, item) { }
            }

            public static NodePath NewOrderByPropertyStep(Step<global::Vallavan.Syntax.Property> item) => new OrderByPropertyStep(item);

            public bool IsOrderByPropertyStep => Tag == 29;

            public sealed class ViewPropertyStep : Case<global::Vallavan.Syntax.Property>
            {
                internal ViewPropertyStep(Step<global::Vallavan.Syntax.Property> item) : base(30, item) { }
            }

            public static NodePath NewViewPropertyStep(Step<global::Vallavan.Syntax.Property> item) => new ViewPropertyStep(item);

            public bool IsViewPropertyStep => Tag == 30;

            public sealed class FieldListPropertyStep : Case<global::Vallavan.Syntax.Property>
            {
                internal FieldListPropertyStep(Step<global::Vallavan.Syntax.Property> item) : base(31, item) { }
            }

            public static NodePath NewFieldListPropertyStep(Step<global::Vallavan.Syntax.Property> item) => new FieldListPropertyStep(item);

            public bool IsFieldListPropertyStep => Tag == 31;

            public sealed class IsAsStep : Case<global::Vallavan.Syntax.Expression>
            {
                internal IsAsStep(Step<global::Vallavan.Syntax.Expression> item) : base(32, item) { }
            }

            public static NodePath NewIsAsStep(Step<global::Vallavan.Syntax.Expression> item) => new IsAsStep(item);

            public bool IsIsAsStep => Tag == 32;

            /// <summary>
            /// Tag 33 holds a ReturnType.
            /// </summary>
            public sealed class ReturnStep : Case<global::Vallavan.Syntax.ReturnType>
            {
                internal ReturnStep(Step<global::Vallavan.Syntax.ReturnType> item) : base(33, item) { }
            }

            public static NodePath NewReturnStep(Step<global::Vallavan.Syntax.ReturnType> item) => new ReturnStep(item);

            public bool IsReturnStep => Tag == 33;

            /// <summary>
            /// Tag 34: the record keeps the name, an FSharpList of variable declarations and the
            /// properties.
            /// </summary>
            public sealed class RequestPageStep : Case<SemanticAnalysis.RequestPageStep>
            {
                internal RequestPageStep(Step<SemanticAnalysis.RequestPageStep> item) : base(34, item) { }
            }

            public static NodePath NewRequestPageStep(Step<SemanticAnalysis.RequestPageStep> item) => new RequestPageStep(item);

            public bool IsRequestPageStep => Tag == 34;

            /// <summary>
            /// Tag 35: the record also keeps the table ObjectReference and the three-state
            /// useTemporary.
            /// </summary>
            public sealed class ReportDataItemStep : Case<SemanticAnalysis.ReportDataItemStep>
            {
                internal ReportDataItemStep(Step<SemanticAnalysis.ReportDataItemStep> item) : base(35, item) { }
            }

            public static NodePath NewReportDataItemStep(Step<SemanticAnalysis.ReportDataItemStep> item) => new ReportDataItemStep(item);

            public bool IsReportDataItemStep => Tag == 35;

            /// <summary>
            /// Tag 36. ReportColumnPath.Invoke builds this case on every call, from the column's
            /// Name with the incoming path as parent.
            /// </summary>
            public sealed class ReportColumnStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal ReportColumnStep(Step<global::Vallavan.Syntax.Identifier> item) : base(36, item) { }
            }

            public static NodePath NewReportColumnStep(Step<global::Vallavan.Syntax.Identifier> item) => new ReportColumnStep(item);

            public bool IsReportColumnStep => Tag == 36;

            /// <summary>
            /// Tags 37, 38 and 41 hold just an Identifier.
            /// </summary>
            public sealed class ReportLayoutStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal ReportLayoutStep(Step<global::Vallavan.Syntax.Identifier> item) : base(37, item) { }
            }

            public static NodePath NewReportLayoutStep(Step<global::Vallavan.Syntax.Identifier> item) => new ReportLayoutStep(item);

            public bool IsReportLayoutStep => Tag == 37;

            public sealed class ReportLabelStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal ReportLabelStep(Step<global::Vallavan.Syntax.Identifier> item) : base(38, item) { }
            }

            public static NodePath NewReportLabelStep(Step<global::Vallavan.Syntax.Identifier> item) => new ReportLabelStep(item);

            public bool IsReportLabelStep => Tag == 38;

            /// <summary>
            /// Tags 39 and 40 use records; the one for tag 40 also keeps a Positioning.
            /// </summary>
            public sealed class ReportAddColumnsStep : Case<SemanticAnalysis.ReportAddColumnsStep>
            {
                internal ReportAddColumnsStep(Step<SemanticAnalysis.ReportAddColumnsStep> item) : base(39, item) { }
            }

            public static NodePath NewReportAddColumnsStep(Step<SemanticAnalysis.ReportAddColumnsStep> item) => new ReportAddColumnsStep(item);

            public bool IsReportAddColumnsStep => Tag == 39;

            public sealed class ReportAddDataItemsStep : Case<SemanticAnalysis.ReportAddDataItemsStep>
            {
                internal ReportAddDataItemsStep(Step<SemanticAnalysis.ReportAddDataItemsStep> item) : base(40, item) { }
            }

            public static NodePath NewReportAddDataItemsStep(Step<SemanticAnalysis.ReportAddDataItemsStep> item) => new ReportAddDataItemsStep(item);

            public bool IsReportAddDataItemsStep => Tag == 40;

            public sealed class ReportModifyElementStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal ReportModifyElementStep(Step<global::Vallavan.Syntax.Identifier> item) : base(41, item) { }
            }

            public static NodePath NewReportModifyElementStep(Step<global::Vallavan.Syntax.Identifier> item) => new ReportModifyElementStep(item);

            public bool IsReportModifyElementStep => Tag == 41;

            /// <summary>
            /// Tags 42 to 44 hold query nodes: a data item record with its table reference, a
            /// column record, and a bare filter Identifier.
            /// </summary>
            public sealed class QueryDataItemStep : Case<SemanticAnalysis.QueryDataItemStep>
            {
                internal QueryDataItemStep(Step<SemanticAnalysis.QueryDataItemStep> item) : base(42, item) { }
            }

            public static NodePath NewQueryDataItemStep(Step<SemanticAnalysis.QueryDataItemStep> item) => new QueryDataItemStep(item);

            public bool IsQueryDataItemStep => Tag == 42;

            public sealed class QueryColumnStep : Case<SemanticAnalysis.QueryColumnStep>
            {
                internal QueryColumnStep(Step<SemanticAnalysis.QueryColumnStep> item) : base(43, item) { }
            }

            public static NodePath NewQueryColumnStep(Step<SemanticAnalysis.QueryColumnStep> item) => new QueryColumnStep(item);

            public bool IsQueryColumnStep => Tag == 43;

            public sealed class QueryFilterStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal QueryFilterStep(Step<global::Vallavan.Syntax.Identifier> item) : base(44, item) { }
            }

            public static NodePath NewQueryFilterStep(Step<global::Vallavan.Syntax.Identifier> item) => new QueryFilterStep(item);

            public bool IsQueryFilterStep => Tag == 44;

            /// <summary>
            /// Tag 45 is the only XmlPort case with a record; tags 46 to 49 hold a bare Identifier.
            /// </summary>
            public sealed class XmlPortTableElementStep : Case<SemanticAnalysis.XmlPortTableElementStep>
            {
                internal XmlPortTableElementStep(Step<SemanticAnalysis.XmlPortTableElementStep> item) : base(45, item) { }
            }

            public static NodePath NewXmlPortTableElementStep(Step<SemanticAnalysis.XmlPortTableElementStep> item) => new XmlPortTableElementStep(item);

            public bool IsXmlPortTableElementStep => Tag == 45;

            public sealed class XmlPortTextElementStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal XmlPortTextElementStep(Step<global::Vallavan.Syntax.Identifier> item) : base(46, item) { }
            }

            public static NodePath NewXmlPortTextElementStep(Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortTextElementStep(item);

            public bool IsXmlPortTextElementStep => Tag == 46;

            public sealed class XmlPortTextAttributeStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal XmlPortTextAttributeStep(Step<global::Vallavan.Syntax.Identifier> item) : base(47, item) { }
            }

            public static NodePath NewXmlPortTextAttributeStep(Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortTextAttributeStep(item);

            public bool IsXmlPortTextAttributeStep => Tag == 47;

            public sealed class XmlPortFieldElementStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal XmlPortFieldElementStep(Step<global::Vallavan.Syntax.Identifier> item) : base(48, item) { }
            }

            public static NodePath NewXmlPortFieldElementStep(Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortFieldElementStep(item);

            public bool IsXmlPortFieldElementStep => Tag == 48;

            public sealed class XmlPortFieldAttributeStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal XmlPortFieldAttributeStep(Step<global::Vallavan.Syntax.Identifier> item) : base(49, item) { }
            }

            public static NodePath NewXmlPortFieldAttributeStep(Step<global::Vallavan.Syntax.Identifier> item) => new XmlPortFieldAttributeStep(item);

            public bool IsXmlPortFieldAttributeStep => Tag == 49;

            /// <summary>
            /// Tags 50 to 52 hold page control nodes. 50 and 52 wrap concrete syntax in records,
            /// while 51 is a bare Identifier.
            /// </summary>
            public sealed class PageControlStep : Case<SemanticAnalysis.PageControlStep>
            {
                internal PageControlStep(Step<SemanticAnalysis.PageControlStep> item) : base(50, item) { }
            }

            public static NodePath NewPageControlStep(Step<SemanticAnalysis.PageControlStep> item) => new PageControlStep(item);

            public bool IsPageControlStep => Tag == 50;

            public sealed class PageControlAreaStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal PageControlAreaStep(Step<global::Vallavan.Syntax.Identifier> item) : base(51, item) { }
            }

            public static NodePath NewPageControlAreaStep(Step<global::Vallavan.Syntax.Identifier> item) => new PageControlAreaStep(item);

            public bool IsPageControlAreaStep => Tag == 51;

            public sealed class PageControlChangeStep : Case<SemanticAnalysis.PageControlChangeStep>
            {
                internal PageControlChangeStep(Step<SemanticAnalysis.PageControlChangeStep> item) : base(52, item) { }
            }

            public static NodePath NewPageControlChangeStep(Step<SemanticAnalysis.PageControlChangeStep> item) => new PageControlChangeStep(item);

            public bool IsPageControlChangeStep => Tag == 52;

            /// <summary>
            /// Tags 53 to 56 and 65 hold page action nodes. 53 and 54 both wrap a
            /// ConcretePageAction and differ only in tag and record type.
            /// </summary>
            public sealed class PageActionStep : Case<SemanticAnalysis.PageActionStep>
            {
                internal PageActionStep(Step<SemanticAnalysis.PageActionStep> item) : base(53, item) { }
            }

            public static NodePath NewPageActionStep(Step<SemanticAnalysis.PageActionStep> item) => new PageActionStep(item);

            public bool IsPageActionStep => Tag == 53;

            public sealed class PageActionRefStep : Case<SemanticAnalysis.PageActionRefStep>
            {
                internal PageActionRefStep(Step<SemanticAnalysis.PageActionRefStep> item) : base(54, item) { }
            }

            public static NodePath NewPageActionRefStep(Step<SemanticAnalysis.PageActionRefStep> item) => new PageActionRefStep(item);

            public bool IsPageActionRefStep => Tag == 54;

            public sealed class PageActionAreaStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal PageActionAreaStep(Step<global::Vallavan.Syntax.Identifier> item) : base(55, item) { }
            }

            public static NodePath NewPageActionAreaStep(Step<global::Vallavan.Syntax.Identifier> item) => new PageActionAreaStep(item);

            public bool IsPageActionAreaStep => Tag == 55;

            public sealed class PageActionChangeStep : Case<SemanticAnalysis.PageActionChangeStep>
            {
                internal PageActionChangeStep(Step<SemanticAnalysis.PageActionChangeStep> item) : base(56, item) { }
            }

            public static NodePath NewPageActionChangeStep(Step<SemanticAnalysis.PageActionChangeStep> item) => new PageActionChangeStep(item);

            public bool IsPageActionChangeStep => Tag == 56;

            /// <summary>
            /// Tags 57 to 60: views hold a bare Identifier, while their changes hold a record with
            /// the change, its subjects and the view name.
            /// </summary>
            public sealed class PageViewStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal PageViewStep(Step<global::Vallavan.Syntax.Identifier> item) : base(57, item) { }
            }

            public static NodePath NewPageViewStep(Step<global::Vallavan.Syntax.Identifier> item) => new PageViewStep(item);

            public bool IsPageViewStep => Tag == 57;

            public sealed class PageViewChangeStep : Case<SemanticAnalysis.PageViewChangeStep>
            {
                internal PageViewChangeStep(Step<SemanticAnalysis.PageViewChangeStep> item) : base(58, item) { }
            }

            public static NodePath NewPageViewChangeStep(Step<SemanticAnalysis.PageViewChangeStep> item) => new PageViewChangeStep(item);

            public bool IsPageViewChangeStep => Tag == 58;

            public sealed class AnalysisViewStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal AnalysisViewStep(Step<global::Vallavan.Syntax.Identifier> item) : base(59, item) { }
            }

            public static NodePath NewAnalysisViewStep(Step<global::Vallavan.Syntax.Identifier> item) => new AnalysisViewStep(item);

            public bool IsAnalysisViewStep => Tag == 59;

            public sealed class AnalysisViewChangeStep : Case<SemanticAnalysis.AnalysisViewChangeStep>
            {
                internal AnalysisViewChangeStep(Step<SemanticAnalysis.AnalysisViewChangeStep> item) : base(60, item) { }
            }

            public static NodePath NewAnalysisViewChangeStep(Step<SemanticAnalysis.AnalysisViewChangeStep> item) => new AnalysisViewChangeStep(item);

            public bool IsAnalysisViewChangeStep => Tag == 60;

            /// <summary>
            /// Tag 61 holds an Identifier, tag 62 an OptionValue node.
            /// </summary>
            public sealed class EnumValueStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal EnumValueStep(Step<global::Vallavan.Syntax.Identifier> item) : base(61, item) { }
            }

            public static NodePath NewEnumValueStep(Step<global::Vallavan.Syntax.Identifier> item) => new EnumValueStep(item);

            public bool IsEnumValueStep => Tag == 61;

            public sealed class OptionValueStep : Case<global::Vallavan.Syntax.OptionValue>
            {
                internal OptionValueStep(Step<global::Vallavan.Syntax.OptionValue> item) : base(62, item) { }
            }

            public static NodePath NewOptionValueStep(Step<global::Vallavan.Syntax.OptionValue> item) => new OptionValueStep(item);

            public bool IsOptionValueStep => Tag == 62;

            /// <summary>
            /// Tag 63 holds an Identifier, tag 64 a record wrapping one.
            /// </summary>
            public sealed class DotNetAssemblyStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal DotNetAssemblyStep(Step<global::Vallavan.Syntax.Identifier> item) : base(63, item) { }
            }

            public static NodePath NewDotNetAssemblyStep(Step<global::Vallavan.Syntax.Identifier> item) => new DotNetAssemblyStep(item);

            public bool IsDotNetAssemblyStep => Tag == 63;

            public sealed class DotNetTypeStep : Case<SemanticAnalysis.DotNetTypeStep>
            {
                internal DotNetTypeStep(Step<SemanticAnalysis.DotNetTypeStep> item) : base(64, item) { }
            }

            public static NodePath NewDotNetTypeStep(Step<SemanticAnalysis.DotNetTypeStep> item) => new DotNetTypeStep(item);

            public bool IsDotNetTypeStep => Tag == 64;

            /// <summary>
            /// Tag 65 is the highest in use. The Is properties test Tag alone, so two cases sharing
            /// a tag would each also answer true for the other.
            /// </summary>
            public sealed class PageActionGroupStep : Case<global::Vallavan.Syntax.Identifier>
            {
                internal PageActionGroupStep(Step<global::Vallavan.Syntax.Identifier> item) : base(65, item) { }
            }

            public static NodePath NewPageActionGroupStep(Step<global::Vallavan.Syntax.Identifier> item) => new PageActionGroupStep(item);

            public bool IsPageActionGroupStep => Tag == 65;
        }

        // The nodes of the steps that keep more than one syntax node. Fields are named as the
        // prism path resolution reads them; the XLIFF ids read some under a second name.

        /// <summary>A declaration (property, trigger, control, data item, …) with the name it goes by.</summary>
        public sealed record Declaration<T>(Identifier Identifier, T Node);

        /// <summary>
        /// Record equality compares only variable. Variable is a computed alias, so a
        /// with-expression that changes variable changes both.
        /// </summary>
        public sealed record VariableStep(TypedIdentifier variable)
        {
            public TypedIdentifier Variable => variable;
        }

        public sealed record ParameterStep(TypedIdentifier parameter)
        {
            public TypedIdentifier Parameter => parameter;
        }

        /// <summary>
        /// Equality compares key and fields, and FSharpList compares element by element. Two
        /// KeySteps built separately with equal keys and the same fields in the same order are
        /// therefore equal.
        /// </summary>
        public sealed record KeyStep(Identifier key, FSharpList<Identifier> fields);

        /// <summary>
        /// FieldGroup reads groupDeclaration; the record keeps no separate field for it.
        /// </summary>
        public sealed record FieldGroupStep(Identifier groupDeclaration, FSharpList<Identifier> fields)
        {
            public Identifier FieldGroup => groupDeclaration;
        }

        /// <summary>
        /// Same shape as FieldGroupStep, but without an alias property.
        /// </summary>
        public sealed record FieldGroupModificationStep(Identifier groupModification, FSharpList<Identifier> fields);

        /// <summary>
        /// These one-field wrappers give tags 24, 26 and 27 distinct node types, though each holds
        /// just a Property.
        /// </summary>
        public sealed record CalcFormulaPropertyStep(Property calcFormulaProperty);

        public sealed record EnumLiteralPropertyStep(Property enumLiteralProperty);

        public sealed record OptionLiteralPropertyStep(Property optionLiteralProperty);

        /// <summary>
        /// variables is an FSharpList, so an empty list here compares equal to any other empty
        /// list.
        /// </summary>
        public sealed record RequestPageStep(Identifier requestPage, FSharpList<VariableDeclarations> variables, Property properties);

        /// <summary>useTemporary: none when the data item does not state UseTemporary.</summary>
        public sealed record ReportDataItemStep(Identifier reportDataItem, global::Vallavan.Syntax.ObjectReference table, FSharpValueOption<bool> useTemporary)
        {
            /// <summary>
            /// DataItem reads reportDataItem. useTemporary is a struct option and never null:
            /// ValueNone, ValueSome(true) or ValueSome(false), so an unstated value stays apart
            /// from false.
            /// </summary>
            public Identifier DataItem => reportDataItem;
        }

        public sealed record ReportAddColumnsStep(Identifier addColumns)
        {
            public Identifier Column => addColumns;
        }

        /// <summary>
        /// Deconstruction yields positioning before addDataItems, in declaration order; DataItem
        /// reads addDataItems.
        /// </summary>
        public sealed record ReportAddDataItemsStep(Positioning positioning, Identifier addDataItems)
        {
            public Identifier DataItem => addDataItems;
        }

        /// <summary>
        /// Both members are positional and compared by value, with no alias.
        /// </summary>
        public sealed record QueryDataItemStep(Identifier dataItem, global::Vallavan.Syntax.ObjectReference table);

        public sealed record QueryColumnStep(Identifier column)
        {
            public Identifier Column => column;
        }

        /// <summary>
        /// Element reads table, which is an Identifier.
        /// </summary>
        public sealed record XmlPortTableElementStep(Identifier table)
        {
            public Identifier Element => table;
        }

        /// <summary>
        /// Control here, and Change and Action below, read the single positional member, so these
        /// records' equality rests on the concrete syntax types' own equality.
        /// </summary>
        public sealed record PageControlStep(ConcretePageControl pageControl)
        {
            public ConcretePageControl Control => pageControl;
        }

        public sealed record PageControlChangeStep(ConcreteControlChange pageChange)
        {
            public ConcreteControlChange Change => pageChange;
        }

        public sealed record PageActionStep(ConcretePageAction pageAction)
        {
            public ConcretePageAction Action => pageAction;
        }

        /// <summary>
        /// Holds the same ConcretePageAction type as PageActionStep. Being a different record type,
        /// the two never compare equal.
        /// </summary>
        public sealed record PageActionRefStep(ConcretePageAction pageActionRef);

        /// <summary>subjects: the actions a move moves; empty for the other changes.</summary>
        public sealed record PageActionChangeStep(ConcreteActionChange actionChange, FSharpList<Identifier> subjects)
        {
            /// <summary>
            /// subjects is an FSharpList; for changes other than moves it is empty and equals any
            /// other empty list.
            /// </summary>
            public ConcreteActionChange Change => actionChange;
        }

        /// <summary>viewName: the view the change names, else the views keyword.</summary>
        public sealed record PageViewChangeStep(ConcreteViewChange viewChange, FSharpList<Identifier> subjects, Identifier viewName)
        {
            /// <summary>
            /// Equality covers the change, the subjects and viewName, so the same change naming two
            /// different views compares unequal.
            /// </summary>
            public ConcreteViewChange Change => viewChange;
        }

        /// <summary>
        /// Same shape as PageViewChangeStep, over an AnalysisViewChange.
        /// </summary>
        public sealed record AnalysisViewChangeStep(AnalysisViewChange viewChange, FSharpList<Identifier> subjects, Identifier viewName)
        {
            public AnalysisViewChange Change => viewChange;
        }

        /// <summary>
        /// A one-field wrapper around the type's Identifier, used by tag 64.
        /// </summary>
        public sealed record DotNetTypeStep(Identifier dotNetType);

        /// <summary>What a page action change refers to: an action, or an action area.</summary>
        public abstract record PageActionOrAreaNode
        {
            /// <summary>
            /// Action and Area both hold an Identifier. Record equality includes the runtime type,
            /// so Action(x) never equals Area(x).
            /// </summary>
            public sealed record Action(Identifier Item) : PageActionOrAreaNode;
            public sealed record Area(Identifier Item) : PageActionOrAreaNode;
        }

        /// <summary>The declaration a name resolves to.</summary>
        public abstract record DeclarationReference
        {
            /// <summary>
            /// The second member is passed through as given: the variable's VariableScope here, a
            /// ParameterEvaluation for parameters.
            /// </summary>
            public sealed record VariableDeclarationReference(TypedIdentifier Item1, VariableScope Item2) : DeclarationReference;
            public sealed record ParameterDeclarationReference(TypedIdentifier Item1, ParameterEvaluation Item2) : DeclarationReference;
            /// <summary>A named return value, and the procedure it returns from.</summary>
            public sealed record ReturnDeclarationReference(TypedIdentifier Item1, Identifier Item2) : DeclarationReference;
            /// <summary>
            /// Holds the Procedure case itself, so a Seq or Empty declaration cannot be stored
            /// here.
            /// </summary>
            public sealed record ProcedureDeclarationReference(ProcedureDeclaration.Procedure Item) : DeclarationReference;
            public sealed record FieldDeclarationReference(TypedIdentifier Item) : DeclarationReference;
            public sealed record FieldGroupDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record FieldGroupModificationDeclarationReference(Identifier Item) : DeclarationReference;
            /// <summary>
            /// Declaration&lt;Property&gt; keeps name and node together, so the same node under two
            /// different names gives two unequal references.
            /// </summary>
            public sealed record PropertyDeclarationReference(Declaration<Property> Item) : DeclarationReference;
            /// <summary>A trigger, and the object it belongs to.</summary>
            public sealed record TriggerDeclarationReference(QualifiedObjectReference Item1, Declaration<Property> Item2) : DeclarationReference;
            /// <summary>
            /// Control and control change references keep the concrete syntax together with its
            /// name.
            /// </summary>
            public sealed record PageControlDeclarationReference(Declaration<ConcretePageControl> Item) : DeclarationReference;
            public sealed record PageControlChangeDeclarationReference(Declaration<ConcreteControlChange> Item) : DeclarationReference;
            public sealed record PageActionDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record PageActionChangeDeclarationReference(PageActionOrAreaNode Item) : DeclarationReference;
            public sealed record PageViewDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record PageViewChangeDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record AnalysisViewDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record AnalysisViewChangeDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record RequestPageDeclarationReference(Identifier Item) : DeclarationReference;
            /// <summary>
            /// Data items, added columns and XmlPort table elements keep a whole Declaration; the
            /// other report, query and XmlPort references keep only an Identifier.
            /// </summary>
            public sealed record ReportDataItemDeclarationReference(Declaration<ReportDataItem> Item) : DeclarationReference;
            public sealed record ReportColumnDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record ReportLayoutDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record ReportLabelDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record ReportAddColumnsDeclarationReference(Declaration<ConcreteDataSetChange> Item) : DeclarationReference;
            public sealed record ReportAddDataItemsDeclarationReference(Identifier Item) : DeclarationReference;
            /// <summary>
            /// The member is called name, not Item, so pattern matching and with-expressions must
            /// use that name.
            /// </summary>
            public sealed record QueryColumnDeclarationReference(Identifier name) : DeclarationReference;
            public sealed record QueryFilterDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record XmlPortTableElementDeclarationReference(Declaration<AbstractXmlPortNode> Item) : DeclarationReference;
            public sealed record XmlPortTextElementDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record XmlPortTextAttributeDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record XmlPortFieldElementDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record XmlPortFieldAttributeDeclarationReference(Identifier Item) : DeclarationReference;
            public sealed record EnumValueDeclarationReference(Identifier Item) : DeclarationReference;
            /// <summary>An object as a whole.</summary>
            public sealed record ObjectReference(QualifiedObjectReference Item) : DeclarationReference;
            /// <summary>A declaration inside another object.</summary>
            public sealed record ExternalReference(QualifiedObjectReference Item1, DeclarationReference Item2) : DeclarationReference;
        }

        /// <summary>The declaration in another object that an external reference link leads to.</summary>
        public sealed record ExternalLinkTarget(QualifiedObjectReference ObjectReference, DeclarationReference Declaration);

        /// <summary>What a use of a name leads to.</summary>
        public abstract record Link
        {
            /// <summary>
            /// Most links hold only the Identifier used. TriggerLink, ProcedureLink, PropertyLink,
            /// PageControlLink, PageActionLink and ReportColumnLink also carry the declaration
            /// node.
            /// </summary>
            public sealed record FieldLink(Identifier Item) : Link;
            public sealed record FieldModificationLink(Identifier Item) : Link;
            public sealed record FieldGroupLink(Identifier Item) : Link;
            public sealed record FieldGroupModificationLink(Identifier Item) : Link;
            /// <summary>A trigger and its declaration.</summary>
            public sealed record TriggerLink(Identifier Item1, Property Item2) : Link;
            public sealed record VariableLink(Identifier Item) : Link;
            /// <summary>A procedure and its declaration.</summary>
            public sealed record ProcedureLink(Identifier Item1, ProcedureDeclaration Item2) : Link;
            public sealed record ParameterLink(Identifier Item) : Link;
            public sealed record EnumValueLink(Identifier Item) : Link;
            /// <summary>
            /// Names its members declarationIdentifier and declaration rather than Item1 and Item2,
            /// as the page control, page action and report column links do.
            /// </summary>
            public sealed record PropertyLink(Identifier declarationIdentifier, Property declaration) : Link;
            public sealed record PageControlLink(Identifier declarationIdentifier, ConcretePageControl declaration) : Link;
            public sealed record PageControlChangeLink(Identifier Item) : Link;
            public sealed record PageActionLink(Identifier declarationIdentifier, ConcretePageAction declaration) : Link;
            public sealed record PageActionChangeLink(Identifier Item) : Link;
            public sealed record PageViewLink(Identifier Item) : Link;
            public sealed record PageViewChangeLink(Identifier Item) : Link;
            public sealed record AnalysisViewLink(Identifier Item) : Link;
            public sealed record AnalysisViewChangeLink(Identifier Item) : Link;
            public sealed record RequestPageLink(Identifier Item) : Link;
            public sealed record ReportDataItemLink(Identifier Item) : Link;
            /// <summary>
            /// ReportColumn is the node type that ReportColumnPath.Invoke names its step after.
            /// </summary>
            public sealed record ReportColumnLink(Identifier declarationIdentifier, ReportColumn declaration) : Link;
            public sealed record ReportLayoutLink(Identifier Item) : Link;
            public sealed record ReportLabelLink(Identifier Item) : Link;
            public sealed record ReportAddDataItemsLink(Identifier Item) : Link;
            public sealed record QueryColumnLink(Identifier Item) : Link;
            public sealed record QueryFilterLink(Identifier Item) : Link;
            /// <summary>
            /// Four XmlPort links, one per element or attribute kind, each holding the Identifier
            /// used.
            /// </summary>
            public sealed record XmlPortTableElementLink(Identifier Item) : Link;
            public sealed record XmlPortTextElementLink(Identifier Item) : Link;
            public sealed record XmlPortFieldAttributeLink(Identifier Item) : Link;
            public sealed record XmlPortFieldElementLink(Identifier Item) : Link;
            public sealed record XmlPortTextAttributeLink(Identifier Item) : Link;
            /// <summary>An object of another module, as a whole.</summary>
            public sealed record ExternalObjectLink(QualifiedObjectReference objectRef) : Link;
            /// <summary>A declaration in an object of another module.</summary>
            public sealed record ExternalReferenceLink(ExternalLinkTarget Item) : Link;
        }

        /// <summary>The name of a procedure (not of a Seq or Empty list of procedures).</summary>
        public static Identifier procedureDeclaratorToIdentifier(ProcedureDeclaration p) => p switch
        {
            ProcedureDeclaration.Procedure x => x.Item3,
            _ => throw new ArgumentException("not a single procedure", nameof(p)),
        };

        /// <summary>
        /// Forwards to procedureDeclaratorToIdentifier. A Procedure yields its third item, the name
        /// that overloadIndex also compares; Seq and Empty raise ArgumentException naming p.
        /// </summary>
        public static Identifier procedureIdentifier(ProcedureDeclaration p) => procedureDeclaratorToIdentifier(p);
    }
}
