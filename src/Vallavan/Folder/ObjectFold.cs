/*
 * Turns one parsed AL object into a single result of type R. The walk goes top-down and the
 * results are combined bottom-up. Each Fold overload pushes its node onto the step path and folds
 * the node's children under that longer path. It then hands the children's Folded results and the
 * node's raw leaves to the handler field for the node's case, and pairs the handler's value with
 * the node. The handler fields are F# function values assigned by the caller, and a field left
 * null fails when its case is reached. Expressions, statements, types and declarations are passed
 * to the Code fold, which shares the same path and result type.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Steps = Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Members = System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using TableBody = System.Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.Fields, Vallavan.Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.FieldGroups>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using PageView = System.Tuple<Vallavan.Syntax.Identifier, Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using RequestPage = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using RequestPageExtension = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using PageBody = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.AnalysisViews>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using PageExtensionBody = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using PageCustomizationBody = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionViews>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionAnalysisViews>>;
using ReportBody = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.DataSet>, Microsoft.FSharp.Core.FSharpOption<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Rendering>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Labels>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using ReportExtensionBody = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.DataSetChanges>, Microsoft.FSharp.Core.FSharpOption<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Rendering>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.Labels>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using QueryBody = System.Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.QueryElements, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using XmlPortBody = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.XmlPortSchema>, Microsoft.FSharp.Core.FSharpOption<System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;

namespace Vallavan.Folder
{
    /// <summary>
    /// The bottom-up fold over one AL object: its properties (with their conditions, table relations,
    /// calc formulas and triggers), its parts and its members, the code going through Code. The same
    /// shape as CodeFold: one handler per case with the path, the folded children, the leaves and the
    /// positions; a handler that takes its positions later is applied to them here.
    /// </summary>
    public sealed class ObjectFold<R>
    {
        /// <summary>
        /// Fold for expressions, statements, annotations, type definitions and variable, procedure
        /// and event declarations. Its Fold overloads and its Nothing handler are called with this
        /// class's current path, so both folds extend one path and produce results of the same R.
        /// </summary>
        public CodeFold<R> Code;
        /// <summary>
        /// Handler for every empty node: empty F# lists, Property.Empty, a qualified name with no
        /// identifiers left, and the default case of each switch below that does not throw. It
        /// receives only the path, whose head step holds the empty node, so that step is the only
        /// way it can tell which kind of node was empty.
        /// </summary>
        public FSharpFunc<Steps, R> Empty;
        // Names.
        public OptimizedClosures.FSharpFunc<Steps, Identifier, R> Identifier;
        /// <summary>
        /// Gets the folded head identifier and the folded tail list. The tail's result came from
        /// this same handler, or from Empty at the end of the list.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<FSharpList<Identifier>, R>, R> IdentifiersCons;
        /// <summary>
        /// Same cons shape for qualified names: the folded first identifier and the folded rest,
        /// which Fold rebuilds at each level as a shorter QualifiedName.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<QualifiedName, R>, R> QualifiedNameCons;
        // Properties.
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<Property, R>, Ps, R> PropertySeq;
        /// <summary>
        /// Gets the folded inner properties of a Property.Block together with the block's raw
        /// positions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Ps, R> PropertyBlock;
        /// <summary>
        /// From here on, property leaf handlers get the path, the whole Property node and its name
        /// identifier before their own values. This one takes its positions through a second call,
        /// because its five leading arguments already fill the largest OptimizedClosures.FSharpFunc
        /// arity.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, string, FSharpOption<LabelAttributes>, FSharpFunc<Ps, R>> LabelProperty;
        /// <summary>
        /// The option values are folded by Code, not by this class, as a list of optional
        /// identifiers.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<FSharpList<FSharpOption<Identifier>>, R>, Ps, R> OptionValuesProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, FSharpList<IdentifierEqualsString>, Ps, R> MultiLanguageProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, FSharpList<QualifiedNameEqualsQualifiedName>, Ps, R> InterfaceImplementationsProperty;
        /// <summary>
        /// Integer and boolean values are passed raw, with no folding.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, int, Ps, R> IntegerProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, bool, Ps, R> BooleanProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, ObjectReference, Ps, R> ObjectReferenceProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, FSharpList<ObjectReference>, Ps, R> ObjectReferencesProperty;
        /// <summary>
        /// Gets the permissions as folded by the Permission overload, which passes this same
        /// Property node down to every entry's Permission handler.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<Permission, R>, Ps, R> PermissionsProperty;
        /// <summary>
        /// Two property kinds share this signature. The expression is folded by Code, the Position
        /// argument is one raw position, and the positions array comes in the second call.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<Expression, R>, Position, FSharpFunc<Ps, R>> ExpressionProperty, PageFieldReferenceProperty;
        /// <summary>
        /// The relation list's result comes from TableRelationsCons. The list overload builds each
        /// element's result inline with the TableRelation handler.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<FSharpList<TableRelation>, R>, Ps, R> TableRelationProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<ViewExpression, R>, Ps, R> ViewProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<FSharpList<OrderByExpression>, R>, Ps, R> OrderByProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<FSharpList<Condition>, R>, Ps, R> ConditionProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<CalcFormula, R>, Ps, R> CalcFormulaProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<FSharpList<Identifier>, R>, Ps, R> FieldListProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Folded<Identifier, R>, Ps, R> EnumLiteralProperty;
        /// <summary>
        /// Two property kinds share one signature, with the literal text passed raw as a string.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, string, Ps, R> LiteralProperty, StringLiteralProperty;
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, FSharpList<string>, Ps, R> StringListProperty;
        /// <summary>
        /// Gets only the name identifier and positions. This property kind carries no value.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Identifier, Ps, R> NameProperty;
        /// <summary>
        /// Takes eight arguments in four curried stages. The first stage is the path, the property,
        /// the folded annotations, the trigger name and the folded parameters. Then come the folded
        /// optional return type, then the folded body triple of optional local variables, statement
        /// and positions, then the trigger's own positions. Fold supplies the last three stages
        /// through the three-argument Apply.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, Folded<FSharpList<Annotation>, R>, Identifier, Folded<ParameterDeclaration, R>, FSharpFunc<Folded<FSharpOption<ReturnType>, R>, FSharpFunc<Folded<Tuple<FSharpOption<VariableDeclarations>, Statement, Ps>, R>, FSharpFunc<Ps, R>>>> TriggerProperty;
        /// <summary>
        /// Combines the two folded halves of a permission sequence with the sequence's raw
        /// positions. Both halves were folded with the same owning property.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Permission, R>, Folded<Permission, R>, Ps, R> PermissionSeq;
        /// <summary>
        /// Leaf permission entry: the owning property and the PermissionInfo, both passed raw.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Property, PermissionInfo, Ps, R> Permission;
        // Table relations, conditions, filters, calc formulas, sorting.
        public OptimizedClosures.FSharpFunc<Steps, Folded<TableRelation, R>, Folded<FSharpList<TableRelation>, R>, R> TableRelationsCons;
        /// <summary>
        /// Gets one relation's folded If conditions, folded target name and folded Where
        /// conditions, in that order, which is also the order they are folded in.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<Condition>, R>, Folded<QualifiedName, R>, Folded<FSharpList<Condition>, R>, R> TableRelation;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Condition, R>, Folded<FSharpList<Condition>, R>, R> ConditionsCons;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<ConditionExpression, R>, R> Condition;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, R> ConditionConst;
        public OptimizedClosures.FSharpFunc<Steps, Folded<FilterExpression, R>, R> ConditionFilter;
        /// <summary>
        /// A condition that refers to a field: the field name is folded and the optional extra part
        /// is passed raw.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, FSharpOption<FieldFilterExpressionExtra>, R> ConditionField;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<Identifier, R>, R> ConditionDataItemField;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, R> FilterValue, FilterNull;
        public OptimizedClosures.FSharpFunc<Steps, string, Folded<Expression, R>, R> FilterUnary;
        /// <summary>
        /// A range between two expressions folded by Code. The string that sits between the two
        /// bounds is passed raw.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Expression, R>, string, Folded<Expression, R>, R> FilterRange;
        /// <summary>
        /// Joins two folded filter expressions with the raw string between them, so a chain of
        /// filters folds as a binary tree.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<FilterExpression, R>, string, Folded<FilterExpression, R>, R> FilterBinary;
        /// <summary>
        /// The calc method and the negation flag are raw. The destination name and the Where
        /// conditions are folded.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, CalcMethod, bool, Folded<QualifiedName, R>, Folded<FSharpList<Condition>, R>, R> CalcFormula;
        public OptimizedClosures.FSharpFunc<Steps, Folded<OrderByExpression, R>, Folded<FSharpList<OrderByExpression>, R>, R> OrderByCons;
        public OptimizedClosures.FSharpFunc<Steps, SortDirection, Folded<FSharpList<Identifier>, R>, R> OrderBy;
        /// <summary>
        /// Gets the folded sort fields, the optional sort direction passed raw, and the folded
        /// Where conditions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<Identifier>, R>, FSharpOption<SortDirection>, Folded<FSharpList<Condition>, R>, R> ViewExpression;
        // Members of an object.
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<VariableDeclarations>, R>, Folded<ProcedureDeclaration, R>, Folded<EventDeclaration, R>, Ps, R> Members;
        // Tables.
        public OptimizedClosures.FSharpFunc<Steps, Folded<Field, R>, Ps, R> Fields;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Field, R>, Folded<Field, R>, R> FieldSeq;
        /// <summary>
        /// A field definition gets its header tuple of number, flag, name and type raw. It also
        /// gets that tuple's type as folded by Code, then its folded properties and its positions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Tuple<int, bool, Identifier, TypeDefinition>, Folded<TypeDefinition, R>, Folded<Property, R>, Ps, R> Field;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<Property, R>, Ps, R> FieldModification;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Key, R>, Ps, R> Keys;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Key, R>, Folded<Key, R>, R> KeySeq;
        /// <summary>
        /// A key gets its flag and name raw and its field list and properties folded. The positions
        /// come in a second call.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, bool, Identifier, Folded<FSharpList<Identifier>, R>, Folded<Property, R>, FSharpFunc<Ps, R>> Key;
        public OptimizedClosures.FSharpFunc<Steps, Folded<FieldGroup, R>, Ps, R> FieldGroups;
        public OptimizedClosures.FSharpFunc<Steps, Folded<FieldGroup, R>, Folded<FieldGroup, R>, R> FieldGroupSeq;
        /// <summary>
        /// The optional number and the name are raw. The field list and the properties are folded.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, FSharpOption<int>, Identifier, Folded<FSharpList<Identifier>, R>, Folded<Property, R>, FSharpFunc<Ps, R>> FieldGroup;
        /// <summary>
        /// The anchor name is folded and the modification kind is passed raw. The type is written
        /// with the Syntax prefix because the bare name would denote the handler field declared
        /// just below it.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Syntax.FieldGroupModification, Folded<FSharpList<Identifier>, R>, Folded<Property, R>, FSharpFunc<Ps, R>> FieldGroupModification;
        public OptimizedClosures.FSharpFunc<Steps, SystemField, R> SystemField;
        public OptimizedClosures.FSharpFunc<Steps, Folded<SystemField, R>, Folded<FSharpList<SystemField>, R>, R> SystemFieldsCons;
        /// <summary>
        /// Gets the folded properties, fields, keys and optional field groups first, then the
        /// folded members in a second call. The field groups argument is None when the body has
        /// none.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<Fields, R>, Folded<Keys, R>, FSharpOption<Folded<FieldGroups, R>>, FSharpFunc<Folded<Members, R>, R>> TableBody;
        /// <summary>
        /// The object number and name are raw, followed by the folded body, the folded system field
        /// list and then the positions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, int, string, Folded<TableBody, R>, Folded<FSharpList<SystemField>, R>, FSharpFunc<Ps, R>> Table;
        /// <summary>
        /// The extension form takes the extended object's reference raw and has no system fields.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, int, string, ObjectReference, Folded<TableBody, R>, FSharpFunc<Ps, R>> TableExtension;
        // Enums.
        public OptimizedClosures.FSharpFunc<Steps, Folded<EnumValue, R>, Folded<EnumValue, R>, R> EnumValueSeq;
        public OptimizedClosures.FSharpFunc<Steps, int, Identifier, Folded<Property, R>, Ps, R> EnumValue;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<EnumValue, R>, R> EnumBody;
        /// <summary>
        /// An enum gets its number, name and object reference list raw, its body as folded through
        /// EnumBody, and its positions in a second call.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, int, string, FSharpList<ObjectReference>, Folded<Tuple<Property, EnumValue>, R>, FSharpFunc<Ps, R>> Enum;
        public OptimizedClosures.FSharpFunc<Steps, int, string, ObjectReference, Folded<Tuple<Property, EnumValue>, R>, FSharpFunc<Ps, R>> EnumExtension;
        // Queries.
        public OptimizedClosures.FSharpFunc<Steps, Folded<QueryElement, R>, Ps, R> QueryElements;
        public OptimizedClosures.FSharpFunc<Steps, Folded<QueryElement, R>, Folded<QueryElement, R>, R> QueryElementSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<AbstractQueryElement, R>, Ps, R> QueryElement;
        /// <summary>
        /// A query data item gets its name and table reference raw and folds its nested elements
        /// and properties, so data items can nest to any depth.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, ObjectReference, Folded<QueryElement, R>, Folded<Property, R>, R> QueryDataItem;
        /// <summary>
        /// The optional source identifier goes through the option overload, which folds None
        /// through Code.Nothing.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<FSharpOption<Identifier>, R>, Folded<Property, R>, R> QueryColumn;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Identifier, R>, Folded<Property, R>, R> QueryFilter;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<QueryElements, R>, Folded<Members, R>, R> QueryBody;
        /// <summary>
        /// The query object gets its number and name raw, its folded body, then its positions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, int, string, Folded<QueryBody, R>, Ps, R> Query;
        // XmlPorts.
        public OptimizedClosures.FSharpFunc<Steps, Folded<XmlPortNode, R>, Ps, R> XmlPortSchema;
        public OptimizedClosures.FSharpFunc<Steps, Folded<XmlPortNode, R>, Folded<XmlPortNode, R>, R> XmlPortNodeSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<AbstractXmlPortNode, R>, Ps, R> XmlPortNode;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, ObjectReference, Folded<XmlPortNode, R>, Folded<Property, R>, R> XmlPortTableElement;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<XmlPortNode, R>, Folded<Property, R>, R> XmlPortTextElement;
        /// <summary>
        /// Like the other element handlers, except that after its four leading values it takes a
        /// single Position, not a positions array, in a second call.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Expression, R>, Folded<XmlPortNode, R>, Folded<Property, R>, FSharpFunc<Position, R>> XmlPortFieldElement;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, R> XmlPortTextAttribute;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Expression, R>, Folded<Property, R>, Position, R> XmlPortFieldAttribute;
        /// <summary>
        /// The schema and request page arrive as None when absent. The members are always folded.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<XmlPortSchema, R>>, FSharpOption<Folded<RequestPage, R>>, Folded<Members, R>, R> XmlPortBody;
        public OptimizedClosures.FSharpFunc<Steps, int, string, Folded<XmlPortBody, R>, Ps, R> XmlPort;
        // Request pages.
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<PageLayout, R>>, FSharpOption<Folded<PageActions, R>>, Folded<Members, R>, FSharpFunc<Identifier, FSharpFunc<Ps, R>>> RequestPage;
        /// <summary>
        /// Both request page handlers take the folded properties, optional layout, optional actions
        /// and members. Apply then supplies a raw identifier and the positions as two more curried
        /// stages.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<PageExtensionLayout, R>>, FSharpOption<Folded<PageExtensionActions, R>>, Folded<Members, R>, FSharpFunc<Identifier, FSharpFunc<Ps, R>>> RequestPageExtension;
        // Pages: layout.
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageControlArea, R>, Ps, R> PageLayout;
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageControlArea, R>, Folded<PageControlArea, R>, R> ControlAreaSeq;
        /// <summary>
        /// An area gets its raw name, its folded controls and its folded properties.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<PageControl, R>, Folded<Property, R>, R> ControlArea;
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageControl, R>, Folded<PageControl, R>, R> ControlSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ConcretePageControl, R>, Ps, R> Control;
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageControl, R>, Ps, R> NestedControl;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, R> LabelControl;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Expression, R>, Folded<Property, R>, Position, R> FieldControl;
        /// <summary>
        /// Two part kinds that carry two raw identifiers and folded properties.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Identifier, Folded<Property, R>, R> SystemPartControl, ChartPartControl;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, ObjectReference, Folded<Property, R>, R> PartControl, UserControl;
        /// <summary>
        /// A group gets its kind and name raw and its properties and nested controls folded. Its
        /// actions are folded and supplied in a second call, after the first call has been made.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, PageGroupKind, Identifier, Folded<Property, R>, Folded<PageControl, R>, FSharpFunc<Folded<PageAction, R>, R>> GroupControl;
        // Pages: actions.
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageActionArea, R>, Ps, R> PageActions;
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageActionArea, R>, Folded<PageActionArea, R>, R> ActionAreaSeq;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<PageAction, R>, Folded<Property, R>, R> ActionArea;
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageAction, R>, Folded<PageAction, R>, R> ActionSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ConcretePageAction, R>, Ps, R> Action;
        /// <summary>
        /// Four action kinds with the same shape: a raw name and folded properties.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, R> PlainAction, CustomAction, FileUploadAction, SystemAction;
        /// <summary>
        /// A separator carries only its name.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, R> SeparatorAction;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, Folded<PageAction, R>, R> GroupAction;
        /// <summary>
        /// An action reference gets its own name raw and the referenced name folded.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Identifier, R>, Folded<Property, R>, R> ActionRef;
        // Pages: views.
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<PageView>, R>, R> PageViews;
        public OptimizedClosures.FSharpFunc<Steps, Folded<PageView, R>, Folded<FSharpList<PageView>, R>, R> PageViewsCons;
        /// <summary>
        /// One page view: name raw, properties folded, optional extension layout folded, positions
        /// raw.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, FSharpOption<Folded<PageExtensionLayout, R>>, Ps, R> PageView;
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<AnalysisView>, R>, R> AnalysisViews;
        public OptimizedClosures.FSharpFunc<Steps, Folded<AnalysisView, R>, Folded<FSharpList<AnalysisView>, R>, R> AnalysisViewsCons;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, Ps, R> AnalysisView;
        /// <summary>
        /// Takes the folded properties and the optional layout, actions and views in the first
        /// call. The optional analysis views come in the second call and the members in the third.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<PageLayout, R>>, FSharpOption<Folded<PageActions, R>>, FSharpOption<Folded<PageViews, R>>, FSharpFunc<FSharpOption<Folded<AnalysisViews, R>>, FSharpFunc<Folded<Members, R>, R>>> PageBody;
        public OptimizedClosures.FSharpFunc<Steps, int, string, Folded<PageBody, R>, Ps, R> Page;
        // Page extensions and customizations.
        public OptimizedClosures.FSharpFunc<Steps, Folded<ControlChange, R>, R> ExtensionLayout;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ControlChange, R>, Folded<ControlChange, R>, R> ControlChangeSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ConcreteControlChange, R>, Ps, R> ControlChange;
        /// <summary>
        /// Adding controls gets the raw positioning, the folded anchor name and the folded new
        /// controls.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Positioning, Folded<Identifier, R>, Folded<PageControl, R>, R> AddControl;
        /// <summary>
        /// Move handlers get the raw positioning, the folded anchor and the folded list of names
        /// being moved.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Positioning, Folded<Identifier, R>, Folded<FSharpList<Identifier>, R>, R> MoveControl, MoveAction;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<Property, R>, R> ModifyControl, ModifyAction, ModifyView, ModifyAnalysisView;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ActionChange, R>, R> ExtensionActions;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ActionChange, R>, Folded<ActionChange, R>, R> ActionChangeSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ConcreteActionChange, R>, Ps, R> ActionChange;
        public OptimizedClosures.FSharpFunc<Steps, Positioning, Folded<Identifier, R>, Folded<PageAction, R>, R> AddAction;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ViewChange, R>, R> ExtensionViews;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ViewChange, R>, Folded<ViewChange, R>, R> ViewChangeSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ConcreteViewChange, R>, Ps, R> ViewChange;
        /// <summary>
        /// Adds views relative to an optional folded anchor. The keyword identifier is passed raw
        /// as the last argument.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Positioning, Folded<FSharpOption<Identifier>, R>, Folded<FSharpList<PageView>, R>, Identifier, R> AddViews;
        public OptimizedClosures.FSharpFunc<Steps, Positioning, Folded<FSharpOption<Identifier>, R>, Folded<FSharpList<Identifier>, R>, Identifier, R> MoveViews, MoveAnalysisViews;
        public OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<AnalysisViewChange>, R>, R> ExtensionAnalysisViews;
        public OptimizedClosures.FSharpFunc<Steps, Folded<AnalysisViewChange, R>, Folded<FSharpList<AnalysisViewChange>, R>, R> AnalysisViewChangesCons;
        public OptimizedClosures.FSharpFunc<Steps, Positioning, Folded<FSharpOption<Identifier>, R>, Folded<FSharpList<AnalysisView>, R>, Identifier, R> AddAnalysisViews;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<PageExtensionLayout, R>>, FSharpOption<Folded<PageExtensionActions, R>>, FSharpOption<Folded<PageExtensionViews, R>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, R>>, FSharpFunc<Folded<Members, R>, R>>> PageExtensionBody;
        public OptimizedClosures.FSharpFunc<Steps, int, string, ObjectReference, Folded<PageExtensionBody, R>, FSharpFunc<Ps, R>> PageExtension;
        /// <summary>
        /// Same as PageExtensionBody but without a members stage, so the second call takes the
        /// optional analysis views and returns the result.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<PageExtensionLayout, R>>, FSharpOption<Folded<PageExtensionActions, R>>, FSharpOption<Folded<PageExtensionViews, R>>, FSharpFunc<FSharpOption<Folded<PageExtensionAnalysisViews, R>>, R>> PageCustomizationBody;
        public OptimizedClosures.FSharpFunc<Steps, string, ObjectReference, Folded<PageCustomizationBody, R>, Ps, R> PageCustomization;
        // Reports and report extensions.
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportDataItems, R>, Ps, R> DataSet;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportDataItems, R>, Folded<ReportDataItems, R>, R> DataItemsSeq;
        /// <summary>
        /// A report data item: name and table raw, nested elements and properties folded, positions
        /// in a second call.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, ObjectReference, Folded<ReportDataItemElement, R>, Folded<Property, R>, FSharpFunc<Ps, R>> DataItem;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportDataItemElement, R>, Folded<ReportDataItemElement, R>, R> ElementSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportElement, R>, R> Element;
        /// <summary>
        /// A report column: name raw, expression folded by Code, properties folded, then a single
        /// position in the first call and the positions array in the second.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Expression, R>, Folded<Property, R>, Position, FSharpFunc<Ps, R>> Column;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportColumns, R>, Folded<ReportColumns, R>, R> ColumnSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportLayout, R>, R> Rendering;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportLayout, R>, Folded<ReportLayout, R>, R> LayoutSeq;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, R> Layout;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportLabel, R>, Ps, R> Labels;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ReportLabel, R>, Folded<ReportLabel, R>, R> LabelSeq;
        /// <summary>
        /// A plain report label, with its text and optional attributes passed raw.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, string, FSharpOption<LabelAttributes>, Ps, R> Label;
        public OptimizedClosures.FSharpFunc<Steps, Identifier, FSharpList<IdentifierEqualsString>, Ps, R> MultiLanguageLabel;
        public OptimizedClosures.FSharpFunc<Steps, Folded<DataSetChange, R>, Folded<DataSetChange, R>, R> DataSetChangeSeq;
        public OptimizedClosures.FSharpFunc<Steps, Folded<ConcreteDataSetChange, R>, Ps, R> DataSetChange;
        /// <summary>
        /// Gets the folded anchor identifier and the folded columns being added.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<ReportColumns, R>, R> AddColumns;
        /// <summary>
        /// Gets the raw positioning, the folded anchor and the folded data items being added.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Positioning, Folded<Identifier, R>, Folded<ReportDataItems, R>, R> AddDataItems;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Identifier, R>, Folded<Property, R>, R> ModifyDataItem;
        /// <summary>
        /// The report body's optional dataset, request page and rendering arrive as None when
        /// absent. The optional labels and the members come in the later curried stages.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<DataSet, R>>, FSharpOption<Folded<RequestPage, R>>, FSharpOption<Folded<Rendering, R>>, FSharpFunc<FSharpOption<Folded<Labels, R>>, FSharpFunc<Folded<Members, R>, R>>> ReportBody;
        public OptimizedClosures.FSharpFunc<Steps, int, string, Folded<ReportBody, R>, Ps, R> Report;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, FSharpOption<Folded<DataSetChanges, R>>, FSharpOption<Folded<RequestPageExtension, R>>, FSharpOption<Folded<Rendering, R>>, FSharpFunc<FSharpOption<Folded<Labels, R>>, FSharpFunc<Folded<Members, R>, R>>> ReportExtensionBody;
        /// <summary>
        /// The extension form adds the extended report's reference raw and takes positions in a
        /// second call.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, int, string, ObjectReference, Folded<ReportExtensionBody, R>, FSharpFunc<Ps, R>> ReportExtension;
        // Codeunits, interfaces, control add-ins, profiles, permission sets, entitlements, dotnet.
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<Members, R>, R> CodeunitBody;
        /// <summary>
        /// A codeunit gets its number, name and object reference list raw, its body of properties
        /// and members as folded through CodeunitBody, and then its positions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, int, string, FSharpList<ObjectReference>, Folded<Tuple<Property, Members>, R>, FSharpFunc<Ps, R>> Codeunit;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<ProcedureDeclaration, R>, R> InterfaceBody;
        /// <summary>
        /// An interface has no number: its name and reference list are raw and its body is folded.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, string, FSharpList<ObjectReference>, Folded<Tuple<Property, ProcedureDeclaration>, R>, Ps, R> Interface;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<ProcedureDeclaration, R>, Folded<EventDeclaration, R>, R> ControlAddInBody;
        public OptimizedClosures.FSharpFunc<Steps, string, Folded<Tuple<Property, ProcedureDeclaration, EventDeclaration>, R>, Ps, R> ControlAddIn;
        /// <summary>
        /// Profile and Entitlement share one signature: name raw, properties folded, positions raw.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, string, Folded<Property, R>, Ps, R> Profile, Entitlement;
        public OptimizedClosures.FSharpFunc<Steps, string, ObjectReference, Folded<Property, R>, Ps, R> ProfileExtension;
        public OptimizedClosures.FSharpFunc<Steps, int, string, Folded<Property, R>, Ps, R> PermissionSet;
        /// <summary>
        /// Five leading arguments, so the positions come in a second call.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, int, string, ObjectReference, Folded<Property, R>, FSharpFunc<Ps, R>> PermissionSetExtension;
        public OptimizedClosures.FSharpFunc<Steps, Folded<DotNetAssembly, R>, Folded<DotNetAssembly, R>, R> AssemblySeq;
        /// <summary>
        /// An assembly gets its name raw, then its folded properties, its folded type declarations
        /// and its positions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Folded<Property, R>, Folded<DotNetTypeDeclaration, R>, Ps, R> Assembly;
        public OptimizedClosures.FSharpFunc<Steps, Folded<DotNetTypeDeclaration, R>, Folded<DotNetTypeDeclaration, R>, R> DotNetTypeSeq;
        /// <summary>
        /// A dotnet type gets its expression raw, not folded by Code, and its optional identifier
        /// raw as well. Only its properties are folded.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, Identifier, Expression, FSharpOption<Identifier>, Folded<Property, R>, FSharpFunc<Ps, R>> DotNetType;
        public OptimizedClosures.FSharpFunc<Steps, Folded<Property, R>, Folded<DotNetAssembly, R>, R> DotNetBody;
        /// <summary>
        /// The dotnet object gets its name raw, its body of properties and assemblies folded, and
        /// its positions.
        /// </summary>
        public OptimizedClosures.FSharpFunc<Steps, string, Folded<Tuple<Property, DotNetAssembly>, R>, Ps, R> DotNet;

        /// <summary>
        /// Puts a step wrapping the node at the front of the path, so the path's head is always the
        /// innermost node being folded. The caller's list is unchanged, since F# lists are
        /// immutable. Example: folding a Table pushes the object, then its body tuple, then Fields.
        /// The path under Fields then reads Fields, body, object, followed by the caller's steps.
        /// </summary>
        private static Steps Push(Steps path, object node) => FSharpList<SyntaxTranslation.Step>.Cons(new SyntaxTranslation.Step(node), path);

        /// <summary>
        /// Wraps a folded child in Some. Every optional child is tested against null first, because
        /// F# represents None as null, and a None child is passed on as a literal null.
        /// </summary>
        private static FSharpOption<T> Opt<T>(T value) => FSharpOption<T>.Some(value);

        /// <summary>
        /// Applies a curried handler result to two more arguments with InvokeFast, which calls an
        /// optimized closure directly instead of building the intermediate closure.
        /// </summary>
        private static R Apply<A, B>(FSharpFunc<A, FSharpFunc<B, R>> f, A a, B b) => FSharpFunc<A, B>.InvokeFast(f, a, b);

        /// <summary>
        /// Three-argument form, used for the last three stages of TriggerProperty.
        /// </summary>
        private static R Apply<A, B, C>(FSharpFunc<A, FSharpFunc<B, FSharpFunc<C, R>>> f, A a, B b, C c) => FSharpFunc<A, B>.InvokeFast(f, a, b, c);

        /// <summary>
        /// Entry point for one object. It switches on the object kind and passes each handler the
        /// extended path, the kind's raw leaves and its folded body. Kinds whose handlers already
        /// take five leading arguments get their positions through a second Invoke.
        /// </summary>
        public Folded<AlObject, R> Fold(Steps path, AlObject o)
        {
            // The object's step is pushed once and shared by every child fold, so each body path
            // begins with the object.
            var p = Push(path, o);
            // The body overload is chosen by the static type of the body item. Any kind other than
            // these twenty throws ArgumentOutOfRangeException.
            return new(o, o switch
            {
                AlObject.Codeunit x => Codeunit.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.Interface x => Interface.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.Table x => Table.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.TableExtension x => TableExtension.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.Page x => Page.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.PageExtension x => PageExtension.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.PageCustomization x => PageCustomization.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.Report x => Report.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.ReportExtension x => ReportExtension.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.Query x => Query.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.XmlPort x => XmlPort.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.ControlAddIn x => ControlAddIn.Invoke(p, x.Item1, Fold(p, x.Item2), x.Item3),
                AlObject.Enum x => Enum.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.EnumExtension x => EnumExtension.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.Profile x => Profile.Invoke(p, x.Item1, Fold(p, x.Item2), x.Item3),
                AlObject.ProfileExtension x => ProfileExtension.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.Entitlement x => Entitlement.Invoke(p, x.Item1, Fold(p, x.Item2), x.Item3),
                AlObject.PermissionSet x => PermissionSet.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                AlObject.PermissionSetExtension x => PermissionSetExtension.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                AlObject.DotNet x => DotNet.Invoke(p, x.Item1, Fold(p, x.Item2), x.Item3),
                _ => throw new ArgumentOutOfRangeException(nameof(o)),
            });
        }

        // Names.
        public Folded<Identifier, R> Fold(Steps path, Identifier id) => new(id, Identifier.Invoke(Push(path, id), id));

        /// <summary>
        /// None folds through Code.Nothing, with the null option pushed as the path head. Some
        /// pushes the option step, then the Identifier overload pushes the identifier's own step,
        /// so the identifier is folded under both. Its result is re-paired with the option node.
        /// </summary>
        public Folded<FSharpOption<Identifier>, R> Fold(Steps path, FSharpOption<Identifier> id) =>
            id == null ? new(id, Code.Nothing.Invoke(Push(path, id))) : new(id, Fold(Push(path, id), id.Value).Result);

        /// <summary>
        /// Folds the head and then the tail under the list's step. The tail is pushed again as its
        /// own step, so the n-th identifier's path holds n list steps. Example: for [A; B], B is
        /// folded under the steps B, [B], [A; B].
        /// </summary>
        public Folded<FSharpList<Identifier>, R> Fold(Steps path, FSharpList<Identifier> l)
        {
            var p = Push(path, l);
            return new(l, l.IsEmpty ? Empty.Invoke(p) : IdentifiersCons.Invoke(p, Fold(p, l.Head), Fold(p, l.Tail)));
        }

        public Folded<QualifiedName, R> Fold(Steps path, QualifiedName n)
        {
            var p = Push(path, n);
            // Recurses on a new QualifiedName made of the identifiers after the first, so each
            // level's path holds that shorter name. Example: A.B folds as QualifiedNameCons(A,
            // QualifiedNameCons(B, Empty)).
            return new(n, n.Identifiers.IsEmpty ? Empty.Invoke(p)
                : QualifiedNameCons.Invoke(p, Fold(p, n.Identifiers[0]), Fold(p, new QualifiedName(n.Identifiers.RemoveAt(0)))));
        }

        // Properties.
        public Folded<Property, R> Fold(Steps path, Property pr)
        {
            // Every case shares this one step, so each leaf handler finds the Property node at the
            // path's head and also receives it as an argument.
            var p = Push(path, pr);
            // A property list is a binary Seq tree: each Seq folds its left subtree, then its
            // right subtree, and passes its own positions. Property.Empty ends a branch through
            // Empty. For triggers, annotations and parameters are folded before the partial call,
            // and the return type and body are folded after it.
            return new(pr, pr switch
            {
                Property.Seq x => PropertySeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2), x.Item3),
                Property.Empty => Empty.Invoke(p),
                Property.Block x => PropertyBlock.Invoke(p, Fold(p, x.Item1), x.Item2),
                Property.LabelProperty x => LabelProperty.Invoke(p, pr, x.Item.Item1, x.Item.Item2, x.Item.Item3).Invoke(x.Item.Item4),
                Property.OptionValuesProperty x => OptionValuesProperty.Invoke(p, pr, x.Item1, Code.Fold(p, x.Item2), x.Item3),
                Property.MultiLanguageProperty x => MultiLanguageProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.InterfaceImplementationsProperty x => InterfaceImplementationsProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.IntegerProperty x => IntegerProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.BooleanProperty x => BooleanProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.ObjectReferenceProperty x => ObjectReferenceProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.ObjectReferencesProperty x => ObjectReferencesProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.PermissionsProperty x => PermissionsProperty.Invoke(p, pr, x.Item1, Fold(p, pr, x.Item2), x.Item3),
                Property.ExpressionProperty x => ExpressionProperty.Invoke(p, pr, x.Item1, Code.Fold(p, x.Item2), x.Item3).Invoke(x.Item4),
                Property.PageFieldReferenceProperty x => PageFieldReferenceProperty.Invoke(p, pr, x.Item1, Code.Fold(p, x.Item2), x.Item3).Invoke(x.Item4),
                Property.TableRelationProperty x => TableRelationProperty.Invoke(p, pr, x.Item1, Fold(p, x.Item2), x.Item3),
                Property.ViewProperty x => ViewProperty.Invoke(p, pr, x.Item1, Fold(p, x.Item2), x.Item3),
                Property.OrderByProperty x => OrderByProperty.Invoke(p, pr, x.Item1, Fold(p, x.Item2), x.Item3),
                Property.ConditionProperty x => ConditionProperty.Invoke(p, pr, x.Item1, Fold(p, x.Item2), x.Item3),
                Property.CalcFormulaProperty x => CalcFormulaProperty.Invoke(p, pr, x.Item1, Fold(p, x.Item2), x.Item3),
                Property.FieldListProperty x => FieldListProperty.Invoke(p, pr, x.Item1, Fold(p, x.Item2), x.Item3),
                Property.EnumLiteralProperty x => EnumLiteralProperty.Invoke(p, pr, x.Item1, Fold(p, x.Item2), x.Item3),
                Property.LiteralProperty x => LiteralProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.StringLiteralProperty x => StringLiteralProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.StringListProperty x => StringListProperty.Invoke(p, pr, x.Item1, x.Item2, x.Item3),
                Property.NameProperty x => NameProperty.Invoke(p, pr, x.Item1, x.Item2),
                Property.TriggerProperty x => Apply(TriggerProperty.Invoke(p, pr, Code.Fold(p, x.Item1), x.Item2, Code.Fold(p, x.Item3)), Code.Fold(p, x.Item4), Code.Fold(p, x.Item5), x.Item6),
                _ => throw new ArgumentOutOfRangeException(nameof(pr)),
            });
        }

        /// <summary>
        /// Folds a permission tree while passing the owning Property to every level, so each Entry
        /// handler knows which property it belongs to. Seq folds its left half before its right.
        /// Any case other than Seq and Entry folds through Empty.
        /// </summary>
        public Folded<Permission, R> Fold(Steps path, Property property, Permission pe)
        {
            var p = Push(path, pe);
            return new(pe, pe switch
            {
                Syntax.Permission.Seq x => PermissionSeq.Invoke(p, Fold(p, property, x.Item1), Fold(p, property, x.Item2), x.Item3),
                Syntax.Permission.Entry x => Permission.Invoke(p, property, x.Item1, x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        /// <summary>
        /// Empty lists return at once. Otherwise the head relation is pushed under the list step,
        /// and its If, Target and Where parts are folded under that relation step.
        /// </summary>
        public Folded<FSharpList<TableRelation>, R> Fold(Steps path, FSharpList<TableRelation> l)
        {
            var p = Push(path, l);
            if (l.IsEmpty) return new(l, Empty.Invoke(p));
            var t = l.Head;
            // The relation's Folded pair is built here and handed to TableRelationsCons together
            // with the folded tail. Because of this, a relation's path shows the relation and then
            // the list, and has no extra wrapper step.
            var tp = Push(p, t);
            return new(l, TableRelationsCons.Invoke(p, new(t, TableRelation.Invoke(tp, Fold(tp, t.If), Fold(tp, t.Target), Fold(tp, t.Where))), Fold(p, l.Tail)));
        }

        /// <summary>
        /// Conditions fold as a cons list, head before tail, ending in Empty.
        /// </summary>
        public Folded<FSharpList<Condition>, R> Fold(Steps path, FSharpList<Condition> l)
        {
            var p = Push(path, l);
            return new(l, l.IsEmpty ? Empty.Invoke(p) : ConditionsCons.Invoke(p, Fold(p, l.Head), Fold(p, l.Tail)));
        }

        /// <summary>
        /// A single condition folds its field name and then its condition expression.
        /// </summary>
        public Folded<Condition, R> Fold(Steps path, Condition c)
        {
            var p = Push(path, c);
            return new(c, Condition.Invoke(p, Fold(p, c.Field), Fold(p, c.Expression)));
        }

        /// <summary>
        /// Chooses how the right side of a condition is folded. A constant goes to Code, a filter
        /// goes to the filter overload, and a field or data-item field goes to the Identifier
        /// overload. An unknown case throws.
        /// </summary>
        public Folded<ConditionExpression, R> Fold(Steps path, ConditionExpression e)
        {
            var p = Push(path, e);
            return new(e, e switch
            {
                ConditionExpression.Const x => ConditionConst.Invoke(p, Code.Fold(p, x.Item)),
                ConditionExpression.Filter x => ConditionFilter.Invoke(p, Fold(p, x.Item)),
                ConditionExpression.Field x => ConditionField.Invoke(p, Fold(p, x.Item1), x.Item2),
                ConditionExpression.DataItemField x => ConditionDataItemField.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                _ => throw new ArgumentOutOfRangeException(nameof(e)),
            });
        }

        /// <summary>
        /// Folds a filter tree. Value, unary and null forms hand their expression to Code, a range
        /// folds both bounds with Code, and a binary form recurses on both sides. Example: a binary
        /// of two values runs FilterValue for the left, then FilterValue for the right, then
        /// FilterBinary.
        /// </summary>
        public Folded<FilterExpression, R> Fold(Steps path, FilterExpression f)
        {
            var p = Push(path, f);
            return new(f, f switch
            {
                FilterExpression.Value x => FilterValue.Invoke(p, Code.Fold(p, x.Item)),
                FilterExpression.Unary x => FilterUnary.Invoke(p, x.Item1, Code.Fold(p, x.Item2)),
                FilterExpression.Null x => FilterNull.Invoke(p, Code.Fold(p, x.Item)),
                FilterExpression.Range x => FilterRange.Invoke(p, Code.Fold(p, x.Item1), x.Item2, Code.Fold(p, x.Item3)),
                FilterExpression.Binary x => FilterBinary.Invoke(p, Fold(p, x.Item1), x.Item2, Fold(p, x.Item3)),
                _ => throw new ArgumentOutOfRangeException(nameof(f)),
            });
        }

        /// <summary>
        /// The destination name is folded before the Where conditions, and the method and negation
        /// flag are passed raw.
        /// </summary>
        public Folded<CalcFormula, R> Fold(Steps path, CalcFormula c)
        {
            var p = Push(path, c);
            return new(c, CalcFormula.Invoke(p, c.Method, c.Negate, Fold(p, c.Destination), Fold(p, c.Where)));
        }

        /// <summary>
        /// Empty lists end through Empty. Otherwise the head ordering is pushed under the list
        /// step.
        /// </summary>
        public Folded<FSharpList<OrderByExpression>, R> Fold(Steps path, FSharpList<OrderByExpression> l)
        {
            var p = Push(path, l);
            if (l.IsEmpty) return new(l, Empty.Invoke(p));
            var o = l.Head;
            var op = Push(p, o);
            // The ordering's direction is raw and its fields fold as an identifier list under its
            // own step. Its result is built before the tail is folded.
            return new(l, OrderByCons.Invoke(p, new(o, OrderBy.Invoke(op, o.Direction, Fold(op, o.Fields))), Fold(p, l.Tail)));
        }

        /// <summary>
        /// The sort fields are folded before the Where conditions, and the optional direction is
        /// passed raw between them.
        /// </summary>
        public Folded<ViewExpression, R> Fold(Steps path, ViewExpression v)
        {
            var p = Push(path, v);
            return new(v, ViewExpression.Invoke(p, Fold(p, v.Sorting), v.Order, Fold(p, v.Where)));
        }

        /// <summary>
        /// The member tuple's variables, procedures and events go through Code in that order. The
        /// fourth item is the raw positions array.
        /// </summary>
        public Folded<Members, R> Fold(Steps path, Members m)
        {
            var p = Push(path, m);
            return new(m, Members.Invoke(p, Code.Fold(p, m.Item1), Code.Fold(p, m.Item2), Code.Fold(p, m.Item3), m.Item4));
        }

        // Tables.
        public Folded<TableBody, R> Fold(Steps path, TableBody b)
        {
            // Field groups are folded only when present. The members are folded after TableBody
            // has received the first four children, so they fold after that partial call.
            var p = Push(path, b);
            return new(b, TableBody.Invoke(p, Fold(p, b.Item1), Fold(p, b.Item2), Fold(p, b.Item3), b.Item4 == null ? null : Opt(Fold(p, b.Item4.Value))).Invoke(Fold(p, b.Item5)));
        }

        /// <summary>
        /// Fields, Keys and the other section wrappers hand their folded contents and raw positions
        /// to one handler.
        /// </summary>
        public Folded<Fields, R> Fold(Steps path, Fields f)
        {
            var p = Push(path, f);
            return new(f, Fields.Invoke(p, Fold(p, f.Item1), f.Item2));
        }

        /// <summary>
        /// Sequences recurse left, then right. A field definition passes its header tuple raw and
        /// hands the tuple's fourth item, the type, to Code. Any other case folds through Empty.
        /// The Syntax prefix in these patterns is needed because bare Field, Key and similar names
        /// would denote this class's handler fields.
        /// </summary>
        public Folded<Field, R> Fold(Steps path, Field f)
        {
            var p = Push(path, f);
            return new(f, f switch
            {
                Syntax.Field.Seq x => FieldSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.Field._Field x => Field.Invoke(p, x.Item.Item1, Code.Fold(p, x.Item.Item1.Item4), Fold(p, x.Item.Item2), x.Item.Item3),
                Syntax.Field.FieldModification x => FieldModification.Invoke(p, Fold(p, x.Item.Item1), Fold(p, x.Item.Item2), x.Item.Item3),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<Keys, R> Fold(Steps path, Keys k)
        {
            var p = Push(path, k);
            return new(k, Keys.Invoke(p, Fold(p, k.Item1), k.Item2));
        }

        /// <summary>
        /// The key's flag and name are raw. Its field list and properties are folded before Key is
        /// called, and the positions are applied to the returned function afterwards.
        /// </summary>
        public Folded<Key, R> Fold(Steps path, Key k)
        {
            var p = Push(path, k);
            return new(k, k switch
            {
                Syntax.Key.KeySequence x => KeySeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.Key._Key x => Key.Invoke(p, x.Item.Item1, x.Item.Item2, Fold(p, x.Item.Item3), Fold(p, x.Item.Item4)).Invoke(x.Item.Item5),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<FieldGroups, R> Fold(Steps path, FieldGroups g)
        {
            var p = Push(path, g);
            return new(g, FieldGroups.Invoke(p, Fold(p, g.Item1), g.Item2));
        }

        /// <summary>
        /// Both the definition and the modification fold fields before properties and apply
        /// positions last. The modification folds its anchor name before anything else.
        /// </summary>
        public Folded<FieldGroup, R> Fold(Steps path, FieldGroup g)
        {
            var p = Push(path, g);
            return new(g, g switch
            {
                Syntax.FieldGroup.Seq x => FieldGroupSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.FieldGroup._FieldGroup x => FieldGroup.Invoke(p, x.No, x.Name, Fold(p, x.Fields), Fold(p, x.Properties)).Invoke(x.Positions),
                Syntax.FieldGroup.FieldGroupModification x => FieldGroupModification.Invoke(p, Fold(p, x.Anchor), x.Modification, Fold(p, x.Fields), Fold(p, x.Properties)).Invoke(x.Positions),
                _ => Empty.Invoke(p),
            });
        }

        /// <summary>
        /// Empty lists end through Empty. Otherwise the head is passed raw to SystemField under its
        /// own step.
        /// </summary>
        public Folded<FSharpList<SystemField>, R> Fold(Steps path, FSharpList<SystemField> l)
        {
            var p = Push(path, l);
            if (l.IsEmpty) return new(l, Empty.Invoke(p));
            // The head's result is paired with the head before the tail is folded, so system
            // fields are visited in list order.
            return new(l, SystemFieldsCons.Invoke(p, new(l.Head, SystemField.Invoke(Push(p, l.Head), l.Head)), Fold(p, l.Tail)));
        }

        // Enums.
        public Folded<Tuple<Property, EnumValue>, R> Fold(Steps path, Tuple<Property, EnumValue> b)
        {
            // The properties are folded before the values tree, and both go to EnumBody.
            var p = Push(path, b);
            return new(b, EnumBody.Invoke(p, Fold(p, b.Item1), Fold(p, b.Item2)));
        }

        /// <summary>
        /// A value's number and name are raw and its properties are folded. Seq recurses left, then
        /// right, and any other case folds through Empty.
        /// </summary>
        public Folded<EnumValue, R> Fold(Steps path, EnumValue v)
        {
            var p = Push(path, v);
            return new(v, v switch
            {
                Syntax.EnumValue.Seq x => EnumValueSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.EnumValue.Value x => EnumValue.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), x.Item4),
                _ => Empty.Invoke(p),
            });
        }

        // Queries.
        public Folded<QueryBody, R> Fold(Steps path, QueryBody b)
        {
            // Properties are folded first, then the elements, then the members.
            var p = Push(path, b);
            return new(b, QueryBody.Invoke(p, Fold(p, b.Item1), Fold(p, b.Item2), Fold(p, b.Item3)));
        }

        public Folded<QueryElements, R> Fold(Steps path, QueryElements e)
        {
            var p = Push(path, e);
            return new(e, QueryElements.Invoke(p, Fold(p, e.Item1), e.Item2));
        }

        /// <summary>
        /// Element sequences recurse. A single element folds its abstract content and passes its
        /// positions raw.
        /// </summary>
        public Folded<QueryElement, R> Fold(Steps path, QueryElement e)
        {
            var p = Push(path, e);
            return new(e, e switch
            {
                Syntax.QueryElement.Seq x => QueryElementSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.QueryElement.Element x => QueryElement.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        /// <summary>
        /// Data items recurse into their nested query elements. Columns fold an optional
        /// identifier, filters a required one, and an unknown case throws.
        /// </summary>
        public Folded<AbstractQueryElement, R> Fold(Steps path, AbstractQueryElement e)
        {
            var p = Push(path, e);
            return new(e, e switch
            {
                AbstractQueryElement.DataItem x => QueryDataItem.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), Fold(p, x.Item4)),
                AbstractQueryElement.Column x => QueryColumn.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                AbstractQueryElement.Filter x => QueryFilter.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                _ => throw new ArgumentOutOfRangeException(nameof(e)),
            });
        }

        // XmlPorts.
        public Folded<XmlPortBody, R> Fold(Steps path, XmlPortBody b)
        {
            var p = Push(path, b);
            // Properties are folded first, then the schema and request page when they are present,
            // then the members.
            return new(b, XmlPortBody.Invoke(p, Fold(p, b.Item1), b.Item2 == null ? null : Opt(Fold(p, b.Item2.Value)),
                b.Item3 == null ? null : Opt(Fold(p, b.Item3.Value)), Fold(p, b.Item4)));
        }

        public Folded<XmlPortSchema, R> Fold(Steps path, XmlPortSchema s)
        {
            var p = Push(path, s);
            return new(s, XmlPortSchema.Invoke(p, Fold(p, s.Item1), s.Item2));
        }

        /// <summary>
        /// Node sequences recurse left, then right. A single node folds its content and passes its
        /// positions raw.
        /// </summary>
        public Folded<XmlPortNode, R> Fold(Steps path, XmlPortNode n)
        {
            var p = Push(path, n);
            return new(n, n switch
            {
                Syntax.XmlPortNode.Seq x => XmlPortNodeSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.XmlPortNode.Node x => XmlPortNode.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        /// <summary>
        /// Element cases fold child nodes and attribute cases do not. Field forms hand their source
        /// expression to Code and pass one raw position. An unknown case throws.
        /// </summary>
        public Folded<AbstractXmlPortNode, R> Fold(Steps path, AbstractXmlPortNode n)
        {
            var p = Push(path, n);
            return new(n, n switch
            {
                AbstractXmlPortNode.TableElement x => XmlPortTableElement.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), Fold(p, x.Item4)),
                AbstractXmlPortNode.TextElement x => XmlPortTextElement.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                AbstractXmlPortNode.FieldElement x => XmlPortFieldElement.Invoke(p, x.Item1, Code.Fold(p, x.Item2), Fold(p, x.Item3), Fold(p, x.Item4)).Invoke(x.Item5),
                AbstractXmlPortNode.TextAttribute x => XmlPortTextAttribute.Invoke(p, x.Item1, Fold(p, x.Item2)),
                AbstractXmlPortNode.FieldAttribute x => XmlPortFieldAttribute.Invoke(p, x.Item1, Code.Fold(p, x.Item2), Fold(p, x.Item3), x.Item4),
                _ => throw new ArgumentOutOfRangeException(nameof(n)),
            });
        }

        // Request pages.
        public Folded<RequestPage, R> Fold(Steps path, RequestPage r)
        {
            var p = Push(path, r);
            // Folds properties, optional layout and actions, and members, then makes the partial
            // call. Apply then supplies the raw identifier and positions.
            return new(r, Apply(RequestPage.Invoke(p, Fold(p, r.Item1), r.Item2 == null ? null : Opt(Fold(p, r.Item2.Value)),
                r.Item3 == null ? null : Opt(Fold(p, r.Item3.Value)), Fold(p, r.Item4)), r.Item5, r.Item6));
        }

        public Folded<RequestPageExtension, R> Fold(Steps path, RequestPageExtension r)
        {
            var p = Push(path, r);
            // Same as the request page overload, but with the extension layout and actions.
            return new(r, Apply(RequestPageExtension.Invoke(p, Fold(p, r.Item1), r.Item2 == null ? null : Opt(Fold(p, r.Item2.Value)),
                r.Item3 == null ? null : Opt(Fold(p, r.Item3.Value)), Fold(p, r.Item4)), r.Item5, r.Item6));
        }

        // Pages.
        public Folded<PageBody, R> Fold(Steps path, PageBody b)
        {
            var p = Push(path, b);
            // Properties and the optional layout, actions and views are folded before the first
            // call. The optional analysis views and the members are folded after it and applied
            // together through Apply.
            return new(b, Apply(PageBody.Invoke(p, Fold(p, b.Item1), b.Item2 == null ? null : Opt(Fold(p, b.Item2.Value)),
                b.Item3 == null ? null : Opt(Fold(p, b.Item3.Value)), b.Item4 == null ? null : Opt(Fold(p, b.Item4.Value))),
                b.Item5 == null ? null : Opt(Fold(p, b.Item5.Value)), Fold(p, b.Item6)));
        }

        public Folded<PageLayout, R> Fold(Steps path, PageLayout l)
        {
            var p = Push(path, l);
            return new(l, PageLayout.Invoke(p, Fold(p, l.Item1), l.Item2));
        }

        public Folded<PageControlArea, R> Fold(Steps path, PageControlArea a)
        {
            var p = Push(path, a);
            // An area gets its raw name, folds its controls before its properties, and ends
            // through Empty in the default case.
            return new(a, a switch
            {
                PageControlArea.Seq x => ControlAreaSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                PageControlArea.Area x => ControlArea.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<PageControl, R> Fold(Steps path, PageControl c)
        {
            var p = Push(path, c);
            // Control sequences recurse. Concrete and nested controls both get the node's
            // positions raw.
            return new(c, c switch
            {
                PageControl.Seq x => ControlSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                PageControl.Control x => Control.Invoke(p, Fold(p, x.Item1), x.Item2),
                PageControl.Nested x => NestedControl.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ConcretePageControl, R> Fold(Steps path, ConcretePageControl c)
        {
            var p = Push(path, c);
            // Each control kind gets its raw name. The field kind also hands its source expression
            // to Code and passes a single position. The group kind folds properties and controls
            // before its partial call and its actions after it. An unknown kind throws.
            return new(c, c switch
            {
                ConcretePageControl.Label x => LabelControl.Invoke(p, x.Item1, Fold(p, x.Item2)),
                ConcretePageControl.Field x => FieldControl.Invoke(p, x.Item1, Code.Fold(p, x.Item2), Fold(p, x.Item3), x.Item4),
                ConcretePageControl.SystemPart x => SystemPartControl.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3)),
                ConcretePageControl.ChartPart x => ChartPartControl.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3)),
                ConcretePageControl.Part x => PartControl.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3)),
                ConcretePageControl.UserControl x => UserControl.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3)),
                ConcretePageControl.Group x => GroupControl.Invoke(p, x.Item1, x.Item2, Fold(p, x.Item3), Fold(p, x.Item4)).Invoke(Fold(p, x.Item5)),
                _ => throw new ArgumentOutOfRangeException(nameof(c)),
            });
        }

        public Folded<PageActions, R> Fold(Steps path, PageActions a)
        {
            var p = Push(path, a);
            return new(a, PageActions.Invoke(p, Fold(p, a.Item1), a.Item2));
        }

        public Folded<PageActionArea, R> Fold(Steps path, PageActionArea a)
        {
            var p = Push(path, a);
            // Action areas follow the same shape as control areas: the name is raw and the actions
            // are folded before the properties.
            return new(a, a switch
            {
                PageActionArea.Seq x => ActionAreaSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                PageActionArea.Area x => ActionArea.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<PageAction, R> Fold(Steps path, PageAction a)
        {
            var p = Push(path, a);
            // Action sequences recurse. A single action folds its concrete content and passes its
            // positions raw.
            return new(a, a switch
            {
                PageAction.Seq x => ActionSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                PageAction.Action x => Action.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ConcretePageAction, R> Fold(Steps path, ConcretePageAction a)
        {
            var p = Push(path, a);
            // Four action kinds fold only their properties. A separator folds nothing. A group
            // folds properties before its nested actions, and a reference folds the referenced
            // name before its properties.
            return new(a, a switch
            {
                ConcretePageAction.Action x => PlainAction.Invoke(p, x.Item1, Fold(p, x.Item2)),
                ConcretePageAction.CustomAction x => CustomAction.Invoke(p, x.Item1, Fold(p, x.Item2)),
                ConcretePageAction.FileUploadAction x => FileUploadAction.Invoke(p, x.Item1, Fold(p, x.Item2)),
                ConcretePageAction.SystemAction x => SystemAction.Invoke(p, x.Item1, Fold(p, x.Item2)),
                ConcretePageAction.Separator x => SeparatorAction.Invoke(p, x.Item1),
                ConcretePageAction.Group x => GroupAction.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                ConcretePageAction.ActionRef x => ActionRef.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                _ => throw new ArgumentOutOfRangeException(nameof(a)),
            });
        }

        public Folded<PageViews, R> Fold(Steps path, PageViews v)
        {
            var p = Push(path, v);
            // The view list is folded and wrapped by one handler, without positions.
            return new(v, PageViews.Invoke(p, Fold(p, v.Item)));
        }

        public Folded<FSharpList<PageView>, R> Fold(Steps path, FSharpList<PageView> l)
        {
            var p = Push(path, l);
            if (l.IsEmpty) return new(l, Empty.Invoke(p));
            var v = l.Head;
            var vp = Push(p, v);
            // Each view is pushed under the list step. Its properties and, when present, its
            // extension layout are folded under it, while its name and positions are raw.
            return new(l, PageViewsCons.Invoke(p, new(v, PageView.Invoke(vp, v.Item1, Fold(vp, v.Item2), v.Item3 == null ? null : Opt(Fold(vp, v.Item3.Value)), v.Item4)), Fold(p, l.Tail)));
        }

        public Folded<AnalysisViews, R> Fold(Steps path, AnalysisViews v)
        {
            var p = Push(path, v);
            return new(v, AnalysisViews.Invoke(p, Fold(p, v.Item)));
        }

        public Folded<FSharpList<AnalysisView>, R> Fold(Steps path, FSharpList<AnalysisView> l)
        {
            var p = Push(path, l);
            if (l.IsEmpty) return new(l, Empty.Invoke(p));
            var v = l.Head;
            var vp = Push(p, v);
            // Analysis views fold only their properties. Their name and positions are read from
            // named members and passed raw.
            return new(l, AnalysisViewsCons.Invoke(p, new(v, AnalysisView.Invoke(vp, v.Name, Fold(vp, v.Properties), v.Positions)), Fold(p, l.Tail)));
        }

        // Page extensions and customizations.
        public Folded<PageExtensionBody, R> Fold(Steps path, PageExtensionBody b)
        {
            var p = Push(path, b);
            // Same two-stage shape as page bodies, using the extension form of each section.
            return new(b, Apply(PageExtensionBody.Invoke(p, Fold(p, b.Item1), b.Item2 == null ? null : Opt(Fold(p, b.Item2.Value)),
                b.Item3 == null ? null : Opt(Fold(p, b.Item3.Value)), b.Item4 == null ? null : Opt(Fold(p, b.Item4.Value))),
                b.Item5 == null ? null : Opt(Fold(p, b.Item5.Value)), Fold(p, b.Item6)));
        }

        public Folded<PageCustomizationBody, R> Fold(Steps path, PageCustomizationBody b)
        {
            var p = Push(path, b);
            // There are no members here. The optional analysis views are folded after the first
            // call and are the only argument of the second.
            return new(b, PageCustomizationBody.Invoke(p, Fold(p, b.Item1), b.Item2 == null ? null : Opt(Fold(p, b.Item2.Value)),
                b.Item3 == null ? null : Opt(Fold(p, b.Item3.Value)), b.Item4 == null ? null : Opt(Fold(p, b.Item4.Value)))
                .Invoke(b.Item5 == null ? null : Opt(Fold(p, b.Item5.Value))));
        }

        public Folded<PageExtensionLayout, R> Fold(Steps path, PageExtensionLayout l)
        {
            var p = Push(path, l);
            // Extension layout, actions and views each wrap one folded change tree, with no
            // positions.
            return new(l, ExtensionLayout.Invoke(p, Fold(p, l.Item)));
        }

        public Folded<ControlChange, R> Fold(Steps path, ControlChange c)
        {
            var p = Push(path, c);
            return new(c, c switch
            {
                Syntax.ControlChange.Seq x => ControlChangeSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.ControlChange.Change x => ControlChange.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ConcreteControlChange, R> Fold(Steps path, ConcreteControlChange c)
        {
            var p = Push(path, c);
            // Add folds the anchor and then the new controls. Move folds the anchor and then the
            // moved names. Modify folds the target and then its properties. The positioning is
            // passed raw, and an unknown change throws.
            return new(c, c switch
            {
                ConcreteControlChange.Add x => AddControl.Invoke(p, x.Item.Item1, Fold(p, x.Item.Item2), Fold(p, x.Item.Item3)),
                ConcreteControlChange.Move x => MoveControl.Invoke(p, x.Item.Item1, Fold(p, x.Item.Item2), Fold(p, x.Item.Item3)),
                ConcreteControlChange.Modify x => ModifyControl.Invoke(p, Fold(p, x.Item.Item1), Fold(p, x.Item.Item2)),
                _ => throw new ArgumentOutOfRangeException(nameof(c)),
            });
        }

        public Folded<PageExtensionActions, R> Fold(Steps path, PageExtensionActions a)
        {
            var p = Push(path, a);
            return new(a, ExtensionActions.Invoke(p, Fold(p, a.Item)));
        }

        public Folded<ActionChange, R> Fold(Steps path, ActionChange c)
        {
            var p = Push(path, c);
            return new(c, c switch
            {
                Syntax.ActionChange.Seq x => ActionChangeSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.ActionChange.Change x => ActionChange.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ConcreteActionChange, R> Fold(Steps path, ConcreteActionChange c)
        {
            var p = Push(path, c);
            // Same three forms as control changes, with actions in place of controls.
            return new(c, c switch
            {
                ConcreteActionChange.Add x => AddAction.Invoke(p, x.Item.Item1, Fold(p, x.Item.Item2), Fold(p, x.Item.Item3)),
                ConcreteActionChange.Move x => MoveAction.Invoke(p, x.Item.Item1, Fold(p, x.Item.Item2), Fold(p, x.Item.Item3)),
                ConcreteActionChange.Modify x => ModifyAction.Invoke(p, Fold(p, x.Item.Item1), Fold(p, x.Item.Item2)),
                _ => throw new ArgumentOutOfRangeException(nameof(c)),
            });
        }

        public Folded<PageExtensionViews, R> Fold(Steps path, PageExtensionViews v)
        {
            var p = Push(path, v);
            return new(v, ExtensionViews.Invoke(p, Fold(p, v.Item)));
        }

        public Folded<ViewChange, R> Fold(Steps path, ViewChange c)
        {
            var p = Push(path, c);
            return new(c, c switch
            {
                Syntax.ViewChange.Seq x => ViewChangeSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.ViewChange.Change x => ViewChange.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ConcreteViewChange, R> Fold(Steps path, ConcreteViewChange c)
        {
            var p = Push(path, c);
            // View changes are read from named members. The optional anchor folds through the
            // option overload, and the keyword is passed raw as the last argument.
            return new(c, c switch
            {
                ConcreteViewChange.Add x => AddViews.Invoke(p, x.positioning, Fold(p, x.anchor), Fold(p, x.views), x.keyword),
                ConcreteViewChange.Move x => MoveViews.Invoke(p, x.positioning, Fold(p, x.anchor), Fold(p, x.subjects), x.keyword),
                ConcreteViewChange.Modify x => ModifyView.Invoke(p, Fold(p, x.view), Fold(p, x.properties)),
                _ => throw new ArgumentOutOfRangeException(nameof(c)),
            });
        }

        public Folded<PageExtensionAnalysisViews, R> Fold(Steps path, PageExtensionAnalysisViews v)
        {
            var p = Push(path, v);
            return new(v, ExtensionAnalysisViews.Invoke(p, Fold(p, v.Item)));
        }

        public Folded<FSharpList<AnalysisViewChange>, R> Fold(Steps path, FSharpList<AnalysisViewChange> l)
        {
            var p = Push(path, l);
            // A plain cons list ending in Empty, unlike the Seq trees used by the other change
            // kinds.
            return new(l, l.IsEmpty ? Empty.Invoke(p) : AnalysisViewChangesCons.Invoke(p, Fold(p, l.Head), Fold(p, l.Tail)));
        }

        /// <summary>
        /// Same three forms as view changes, over analysis view lists.
        /// </summary>
        public Folded<AnalysisViewChange, R> Fold(Steps path, AnalysisViewChange c)
        {
            var p = Push(path, c);
            return new(c, c switch
            {
                Syntax.AnalysisViewChange.Add x => AddAnalysisViews.Invoke(p, x.positioning, Fold(p, x.anchor), Fold(p, x.views), x.keyword),
                Syntax.AnalysisViewChange.Move x => MoveAnalysisViews.Invoke(p, x.positioning, Fold(p, x.anchor), Fold(p, x.subjects), x.keyword),
                Syntax.AnalysisViewChange.Modify x => ModifyAnalysisView.Invoke(p, Fold(p, x.view), Fold(p, x.properties)),
                _ => throw new ArgumentOutOfRangeException(nameof(c)),
            });
        }

        // Reports and report extensions.
        public Folded<ReportBody, R> Fold(Steps path, ReportBody b)
        {
            var p = Push(path, b);
            // Properties and the optional dataset, request page and rendering are folded before
            // the first call. The optional labels and the members are folded afterwards and
            // applied through Apply.
            return new(b, Apply(ReportBody.Invoke(p, Fold(p, b.Item1), b.Item2 == null ? null : Opt(Fold(p, b.Item2.Value)),
                b.Item3 == null ? null : Opt(Fold(p, b.Item3.Value)), b.Item4 == null ? null : Opt(Fold(p, b.Item4.Value))),
                b.Item5 == null ? null : Opt(Fold(p, b.Item5.Value)), Fold(p, b.Item6)));
        }

        public Folded<ReportExtensionBody, R> Fold(Steps path, ReportExtensionBody b)
        {
            var p = Push(path, b);
            // The extension form, with dataset changes and a request page extension in place of
            // the dataset and request page.
            return new(b, Apply(ReportExtensionBody.Invoke(p, Fold(p, b.Item1), b.Item2 == null ? null : Opt(Fold(p, b.Item2.Value)),
                b.Item3 == null ? null : Opt(Fold(p, b.Item3.Value)), b.Item4 == null ? null : Opt(Fold(p, b.Item4.Value))),
                b.Item5 == null ? null : Opt(Fold(p, b.Item5.Value)), Fold(p, b.Item6)));
        }

        public Folded<DataSet, R> Fold(Steps path, DataSet d)
        {
            var p = Push(path, d);
            // The dataset's items are folded, and its positions are passed raw to one handler.
            return new(d, DataSet.Invoke(p, Fold(p, d.Item1), d.Item2));
        }

        public Folded<ReportDataItems, R> Fold(Steps path, ReportDataItems d)
        {
            var p = Push(path, d);
            // A single data item has no handler at this level. The ReportDataItem overload's
            // result is reused and paired with this node, so that item's path holds both steps.
            return new(d, d switch
            {
                ReportDataItems.Seq x => DataItemsSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                ReportDataItems.DataItem x => Fold(p, x.Item).Result,
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ReportDataItem, R> Fold(Steps path, ReportDataItem d)
        {
            var p = Push(path, d);
            // Elements and properties are folded before DataItem gets the raw name and table. The
            // positions are applied afterwards.
            return new(d, DataItem.Invoke(p, d.Name, d.Table, Fold(p, d.Elements), Fold(p, d.Properties)).Invoke(d.Positions));
        }

        public Folded<ReportDataItemElement, R> Fold(Steps path, ReportDataItemElement e)
        {
            var p = Push(path, e);
            // Element sequences recurse. A single element's result goes through the Element
            // handler, and any other case folds through Empty.
            return new(e, e switch
            {
                ReportDataItemElement.Seq x => ElementSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                ReportDataItemElement.Element x => Element.Invoke(p, Fold(p, x.Item)),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ReportElement, R> Fold(Steps path, ReportElement e)
        {
            var p = Push(path, e);
            // A report element is either a column or a nested data item. Both reuse the result of
            // their own overload without a handler at this level.
            return new(e, e switch
            {
                ReportElement.Column x => Fold(p, x.Item).Result,
                ReportElement.DataItem x => Fold(p, x.Item).Result,
                _ => throw new ArgumentOutOfRangeException(nameof(e)),
            });
        }

        public Folded<ReportColumn, R> Fold(Steps path, ReportColumn c)
        {
            var p = Push(path, c);
            // The expression is folded before the properties. The single position is passed in the
            // first call and the positions array in the second.
            return new(c, Column.Invoke(p, c.Name, Code.Fold(p, c.Expression), Fold(p, c.Properties), c.Position).Invoke(c.Positions));
        }

        public Folded<ReportColumns, R> Fold(Steps path, ReportColumns c)
        {
            var p = Push(path, c);
            // Like data items, a single column reuses its own overload's result, and column
            // sequences go to ColumnSeq.
            return new(c, c switch
            {
                ReportColumns.Seq x => ColumnSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                ReportColumns.Column x => Fold(p, x.Item).Result,
                _ => Empty.Invoke(p),
            });
        }

        public Folded<Rendering, R> Fold(Steps path, Rendering r)
        {
            var p = Push(path, r);
            // Rendering wraps the folded layout tree, and each layout passes a raw name with
            // folded properties.
            return new(r, Rendering.Invoke(p, Fold(p, r.Item)));
        }

        public Folded<ReportLayout, R> Fold(Steps path, ReportLayout l)
        {
            var p = Push(path, l);
            return new(l, l switch
            {
                ReportLayout.Seq x => LayoutSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                ReportLayout.Layout x => Layout.Invoke(p, x.Item1, Fold(p, x.Item2)),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<Labels, R> Fold(Steps path, Labels l)
        {
            var p = Push(path, l);
            return new(l, Labels.Invoke(p, Fold(p, l.Item1), l.Item2));
        }

        public Folded<ReportLabel, R> Fold(Steps path, ReportLabel l)
        {
            var p = Push(path, l);
            // Labels are leaves: both kinds pass all their values raw and fold nothing.
            return new(l, l switch
            {
                ReportLabel.Seq x => LabelSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                ReportLabel.Label x => Label.Invoke(p, x.Item1, x.Item2, x.Item3, x.Item4),
                ReportLabel.MultiLanguageLabel x => MultiLanguageLabel.Invoke(p, x.Item1, x.Item2, x.Item3),
                _ => Empty.Invoke(p),
            });
        }

        /// <summary>The changes of a report extension's dataset are the changes themselves.</summary>
        public Folded<DataSetChanges, R> Fold(Steps path, DataSetChanges d) => new(d, Fold(Push(path, d), d.Item).Result);

        /// <summary>
        /// Change sequences recurse. A single change folds its content and passes its positions
        /// raw.
        /// </summary>
        public Folded<DataSetChange, R> Fold(Steps path, DataSetChange d)
        {
            var p = Push(path, d);
            return new(d, d switch
            {
                Syntax.DataSetChange.Seq x => DataSetChangeSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.DataSetChange.Change x => DataSetChange.Invoke(p, Fold(p, x.Item1), x.Item2),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<ConcreteDataSetChange, R> Fold(Steps path, ConcreteDataSetChange d)
        {
            var p = Push(path, d);
            // AddColumns folds the anchor and then the columns. AddDataItems takes the positioning
            // raw and folds the anchor and then the data items. Modify folds the name and then the
            // properties. An unknown change throws.
            return new(d, d switch
            {
                ConcreteDataSetChange.AddColumns x => AddColumns.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                ConcreteDataSetChange.AddDataItems x => AddDataItems.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3)),
                ConcreteDataSetChange.Modify x => ModifyDataItem.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                _ => throw new ArgumentOutOfRangeException(nameof(d)),
            });
        }

        // Codeunits, interfaces, control add-ins, dotnet.
        public Folded<Tuple<Property, Members>, R> Fold(Steps path, Tuple<Property, Members> b)
        {
            var p = Push(path, b);
            // Overload resolution picks this over the enum body overload by the tuple's static
            // type. It folds properties, then members.
            return new(b, CodeunitBody.Invoke(p, Fold(p, b.Item1), Fold(p, b.Item2)));
        }

        public Folded<Tuple<Property, ProcedureDeclaration>, R> Fold(Steps path, Tuple<Property, ProcedureDeclaration> b)
        {
            var p = Push(path, b);
            // The interface's procedures go to Code after its properties have been folded.
            return new(b, InterfaceBody.Invoke(p, Fold(p, b.Item1), Code.Fold(p, b.Item2)));
        }

        public Folded<Tuple<Property, ProcedureDeclaration, EventDeclaration>, R> Fold(Steps path, Tuple<Property, ProcedureDeclaration, EventDeclaration> b)
        {
            var p = Push(path, b);
            // The properties are folded first, then the procedures and events through Code.
            return new(b, ControlAddInBody.Invoke(p, Fold(p, b.Item1), Code.Fold(p, b.Item2), Code.Fold(p, b.Item3)));
        }

        public Folded<Tuple<Property, DotNetAssembly>, R> Fold(Steps path, Tuple<Property, DotNetAssembly> b)
        {
            var p = Push(path, b);
            // The properties are folded first, then the assembly tree.
            return new(b, DotNetBody.Invoke(p, Fold(p, b.Item1), Fold(p, b.Item2)));
        }

        public Folded<DotNetAssembly, R> Fold(Steps path, DotNetAssembly a)
        {
            var p = Push(path, a);
            // Each assembly's name and positions are raw, and its properties are folded before its
            // type declarations.
            return new(a, a switch
            {
                Syntax.DotNetAssembly.Seq x => AssemblySeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                Syntax.DotNetAssembly.Assembly x => Assembly.Invoke(p, x.Item1, Fold(p, x.Item2), Fold(p, x.Item3), x.Item4),
                _ => Empty.Invoke(p),
            });
        }

        public Folded<DotNetTypeDeclaration, R> Fold(Steps path, DotNetTypeDeclaration t)
        {
            var p = Push(path, t);
            // A type declaration folds only its properties before the partial call. Its positions
            // are applied in the second call.
            return new(t, t switch
            {
                DotNetTypeDeclaration.Seq x => DotNetTypeSeq.Invoke(p, Fold(p, x.Item1), Fold(p, x.Item2)),
                DotNetTypeDeclaration.Type x => DotNetType.Invoke(p, x.Item1, x.Item2, x.Item3, Fold(p, x.Item4)).Invoke(x.Item5),
                _ => Empty.Invoke(p),
            });
        }
    }
}
