/*
 * Defines the immutable syntax tree of AL code: variable, procedure, event and parameter
 * declarations, type definitions, statements, expressions, and object properties with their
 * payloads (table relations, conditions, filters, calc formulas, views, permissions). Each closed
 * set of node kinds is an abstract record with nested sealed records as its cases. Lists are
 * mostly built as binary Seq nodes with an Empty leaf, so a walker recurses into both items and
 * treats Empty as nothing. Most nodes end with Ps, the immutable array of their source positions.
 * Body is the shared (optional local variables, statement, positions) shape used by both
 * procedures and triggers.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Body = System.Tuple<Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.Statement, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

// The AL code (declarations, statements, expressions, types) and the properties with their payloads.
namespace Vallavan.Syntax
{
    // Declarations.
    public sealed record VariableDeclarations(FSharpOption<VariableAccessModifier> AccessModifier, VariableDeclaration Declaration, Ps Positions);

    /// <summary>
    /// A tree of variable declarations, joined by Seq and ended by Empty.
    /// </summary>
    public abstract record VariableDeclaration
    {
        /// <summary>
        /// Unlike the other Seq nodes, each side carries its own VariableScope next to the
        /// declaration, and there is no positions array.
        /// </summary>
        public sealed record Seq(Tuple<VariableDeclaration, VariableScope> Item1, Tuple<VariableDeclaration, VariableScope> Item2) : VariableDeclaration;
        public sealed record Empty : VariableDeclaration;
        /// <summary>
        /// (attributes, name, type, scope, positions). The scope is held here as well as on the
        /// enclosing Seq.
        /// </summary>
        public sealed record Variable(FSharpList<Annotation> Item1, Identifier Item2, TypeDefinition Item3, VariableScope Item4, Ps Item5) : VariableDeclaration;
    }

    /// <summary>
    /// This enum tells declarations of the object's variables apart from those local to a procedure
    /// or trigger.
    /// </summary>
    public enum VariableScope { Global, Local }

    /// <summary>
    /// Protected is the only member. VariableDeclarations wraps it in an FSharpOption, and None
    /// means no modifier was written.
    /// </summary>
    public enum VariableAccessModifier { Protected }

    /// <summary>
    /// A tree of procedures: Seq joins two subtrees and Empty stands for none.
    /// </summary>
    public abstract record ProcedureDeclaration
    {
        public sealed record Seq(ProcedureDeclaration Item1, ProcedureDeclaration Item2) : ProcedureDeclaration;
        public sealed record Empty : ProcedureDeclaration;
        /// <summary>(scope, attributes, name, parameters, return type, (local variables, body, positions), positions).</summary>
        public sealed record Procedure(ProcedureScope Item1, FSharpList<Annotation> Item2, Identifier Item3, ParameterDeclaration Item4, FSharpOption<ReturnType> Item5, Body Item6, Ps Item7) : ProcedureDeclaration;
    }

    /// <summary>
    /// A tree of event declarations. An event has attributes, a name and parameters, but no return
    /// type or body.
    /// </summary>
    public abstract record EventDeclaration
    {
        public sealed record Seq(EventDeclaration Item1, EventDeclaration Item2) : EventDeclaration;
        public sealed record Empty : EventDeclaration;
        public sealed record Event(FSharpList<Annotation> Item1, Identifier Item2, ParameterDeclaration Item3, Ps Item4) : EventDeclaration;
    }

    /// <summary>
    /// A tree of parameters. This Seq carries its own positions, unlike ProcedureDeclaration.Seq
    /// and EventDeclaration.Seq.
    /// </summary>
    public abstract record ParameterDeclaration
    {
        public sealed record Seq(ParameterDeclaration Item1, ParameterDeclaration Item2, Ps Item3) : ParameterDeclaration;
        public sealed record Empty : ParameterDeclaration;
        /// <summary>
        /// (how the argument is passed, name, type, positions).
        /// </summary>
        public sealed record Parameter(ParameterEvaluation Item1, Identifier Item2, TypeDefinition Item3, Ps Item4) : ParameterDeclaration;
    }

    public enum ParameterEvaluation { ByValue, ByReference }

    /// <summary>
    /// Name is None when the return value is not named; only Type is then given.
    /// </summary>
    public sealed record ReturnType(FSharpOption<Identifier> Name, TypeDefinition Type);

    /// <summary>An attribute such as [EventSubscriber(…)]: its name and argument expression.</summary>
    public sealed record Annotation(Identifier Name, Expression Arguments, Ps Positions);

    /// <summary>
    /// The type part of a variable, parameter or return declaration. Array, Dictionary and List
    /// nest further TypeDefinitions.
    /// </summary>
    public abstract record TypeDefinition
    {
        /// <summary>A built-in type by name, with its length if given (Integer, Code[20], Boolean, …).</summary>
        public sealed record Simple(Identifier Item1, FSharpOption<int> Item2, Ps Item3) : TypeDefinition;
        /// <summary>
        /// Item1 is the optional maximum length and is None for a Text with no length.
        /// </summary>
        public sealed record Text(FSharpOption<int> Item1, Ps Item2) : TypeDefinition;
        /// <summary>
        /// (label text, optional attributes, positions). IsText counts a Label as text together
        /// with Text.
        /// </summary>
        public sealed record Label(string Item1, FSharpOption<LabelAttributes> Item2, Ps Item3) : TypeDefinition;
        /// <summary>Record, Codeunit, Page, Enum, Interface … of a named object; true when temporary.</summary>
        public sealed record Object(ObjectReference Item1, bool Item2, Ps Item3) : TypeDefinition;
        /// <summary>
        /// Holds one FSharpOption per option value, in order, and None marks a blank value, as
        /// OptionValue does.
        /// </summary>
        public sealed record Option(FSharpList<FSharpOption<Identifier>> Item1, Ps Item2) : TypeDefinition;
        /// <summary>
        /// The element type and the list of dimension sizes, one int per dimension.
        /// </summary>
        public sealed record Array(TypeDefinition Item1, FSharpList<int> Item2, Ps Item3) : TypeDefinition;
        /// <summary>
        /// The key type, then the value type.
        /// </summary>
        public sealed record Dictionary(TypeDefinition Item1, TypeDefinition Item2, Ps Item3) : TypeDefinition;
        public sealed record List(TypeDefinition Item1, Ps Item2) : TypeDefinition;

        /// <summary>Text or a label: a variable of either type carries translatable text.</summary>
        public bool IsText => this is Text or Label;
    }

    /// <summary>One value of an option type; none for a blank value.</summary>
    public sealed record OptionValue(FSharpOption<Identifier> Identifier);

    // Statements.
    public abstract record Statement
    {
        /// <summary>
        /// Joins two statements into a sequence. A statement list is a chain of these that ends in
        /// Empty.
        /// </summary>
        public sealed record Seq(Statement Item1, Statement Item2, Ps Item3) : Statement;
        /// <summary>
        /// Stands for no statement, as the end of a Seq chain or an empty branch.
        /// </summary>
        public sealed record Empty : Statement;
        public sealed record Block(Statement Item1, Ps Item2) : Statement;
        /// <summary>
        /// (target, operator, value, positions). Item2 tells plain assignment from the compound
        /// forms in AssignOperator.
        /// </summary>
        public sealed record Assign(Expression Item1, AssignOperator Item2, Expression Item3, Ps Item4) : Statement;
        /// <summary>
        /// This is the only statement without a positions array; its positions live in the wrapped
        /// expression.
        /// </summary>
        public sealed record ExpressionStatement(Expression Item) : Statement;
        /// <summary>
        /// If with an else branch. IfThen is the form without one, so no Empty else branch is
        /// needed.
        /// </summary>
        public sealed record If(Expression Item1, Statement Item2, Statement Item3, Ps Item4) : Statement;
        public sealed record IfThen(Expression Item1, Statement Item2, Ps Item3) : Statement;
        /// <summary>
        /// (selector, branches as a Case tree, optional else, positions).
        /// </summary>
        public sealed record CaseOf(Expression Item1, Case Item2, CaseElse Item3, Ps Item4) : Statement;
        public sealed record While(Expression Item1, Statement Item2, Ps Item3) : Statement;
        /// <summary>
        /// The body comes before the condition. The condition is tested after each pass, so the
        /// body runs at least once.
        /// </summary>
        public sealed record Repeat(Statement Item1, Expression Item2, Ps Item3) : Statement;
        /// <summary>
        /// (loop variable, start, direction, end, body, positions).
        /// </summary>
        public sealed record For(Expression Item1, Expression Item2, ForDirection Item3, Expression Item4, Statement Item5, Ps Item6) : Statement;
        /// <summary>
        /// (loop variable, collection, body, positions).
        /// </summary>
        public sealed record ForEach(Expression Item1, Expression Item2, Statement Item3, Ps Item4) : Statement;
        public sealed record With(Expression Item1, Statement Item2, Ps Item3) : Statement;
        public sealed record Exit(Ps Item) : Statement;
        /// <summary>
        /// Exit that carries a return value. Plain Exit carries only positions.
        /// </summary>
        public sealed record ExitWith(Expression Item1, Ps Item2) : Statement;
        public sealed record Break(Ps Item) : Statement;
        /// <summary>
        /// Holds the statement expected to raise an error.
        /// </summary>
        public sealed record AssertError(Statement Item1, Ps Item2) : Statement;
    }

    /// <summary>The branches of a case statement.</summary>
    public abstract record Case
    {
        /// <summary>
        /// Case branches form a Seq/Empty tree, like statements.
        /// </summary>
        public sealed record Seq(Case Item1, Case Item2, Ps Item3) : Case;
        public sealed record Empty : Case;
        /// <summary>
        /// (value or values to match, statement to run, positions).
        /// </summary>
        public sealed record Branch(Expression Item1, Statement Item2, Ps Item3) : Case;
    }

    public abstract record CaseElse
    {
        /// <summary>
        /// Used when the case statement has no else part.
        /// </summary>
        public sealed record Empty : CaseElse;
        public sealed record Else(Statement Item1, Ps Item2) : CaseElse;
    }

    /// <summary>
    /// To steps the loop variable up and DownTo steps it down.
    /// </summary>
    public enum ForDirection { To, DownTo }

    public enum AssignOperator { Assign, AddAssign, SubtractAssign, MultiplyAssign, DivideAssign }

    // Expressions.
    public abstract record Expression
    {
        public sealed record IdentifierReference(Identifier Item) : Expression;
        /// <summary>Two expressions in a list (arguments, set elements).</summary>
        public sealed record Sequence(Expression Item1, Expression Item2, Ps Item3) : Expression;
        /// <summary>Membership in a set: x in [a, b].</summary>
        public sealed record In(Expression Item1, Expression Item2, Ps Item3) : Expression;
        /// <summary>
        /// The parentheses stay as a node of their own, so code that inspects the inner expression
        /// must look through this wrapper.
        /// </summary>
        public sealed record Parenthesized(Expression Item1, Ps Item2) : Expression;
        /// <summary>
        /// (callee name, arguments, positions). Several arguments form a Sequence chain, and no
        /// arguments is Expression.Empty.
        /// </summary>
        public sealed record Invocation(Identifier Item1, Expression Item2, Ps Item3) : Expression;
        public sealed record Named(string Item1, Ps Item2) : Expression;
        public sealed record StringLiteral(string Item1, Ps Item2) : Expression;
        public sealed record StringConstant(string Item1, Ps Item2) : Expression;
        public sealed record QuotedLiteral(string Item1, Ps Item2) : Expression;
        /// <summary>A decimal, date, time or datetime literal, as written.</summary>
        public sealed record Literal(string Item1, Ps Item2) : Expression;
        public sealed record Name(string Item1, Ps Item2) : Expression;
        /// <summary>
        /// The value is held as a 32-bit int.
        /// </summary>
        public sealed record Integer(int Item1, Ps Item2) : Expression;
        public sealed record True(Ps Item) : Expression;
        public sealed record False(Ps Item) : Expression;
        /// <summary>
        /// (operator, operand, positions).
        /// </summary>
        public sealed record Unary(UnaryOperator Item1, Expression Item2, Ps Item3) : Expression;
        /// <summary>A binary operation; member access (a.b) and scope access (a::b) are binary too.</summary>
        public sealed record Binary(Expression Item1, BinaryOperator Item2, Expression Item3, Ps Item4) : Expression;
        /// <summary>
        /// (condition, value when true, value when false, positions).
        /// </summary>
        public sealed record Conditional(Expression Item1, Expression Item2, Expression Item3, Ps Item4) : Expression;
        /// <summary>
        /// (the expression being indexed, the index expression, positions).
        /// </summary>
        public sealed record ArrayLookup(Expression Item1, Expression Item2, Ps Item3) : Expression;
        /// <summary>No expression: an empty argument list, an attribute without arguments.</summary>
        public sealed record Empty : Expression;
    }

    public enum UnaryOperator { Not, Negate, Plus }

    public enum BinaryOperator
    {
        Add, Subtract, Multiply, Divide, IntegerDivide, Modulo, And, Or, Xor,
        /// <summary>
        /// Member and Scope let a.b and a::b take the Binary shape instead of nodes of their own.
        /// </summary>
        Equal, NotEqual, Less, LessOrEqual, Greater, GreaterOrEqual, Range, Member, Scope,
    }

    // Properties. A node's properties are one Property: a bag of Seq/Block/Empty around single
    // properties, each of which starts with its name and ends with its positions.
    public abstract record Property
    {
        /// <summary>
        /// Joins two property subtrees, so a node's properties are walked like statements.
        /// </summary>
        public sealed record Seq(Property Item1, Property Item2, Ps Item3) : Property;
        public sealed record Empty : Property;
        /// <summary>
        /// Wraps a nested property group together with its positions.
        /// </summary>
        public sealed record Block(Property Item1, Ps Item2) : Property;
        /// <summary>(name, text, attributes, positions), e.g. Caption = 'Customer', Comment = '…'.</summary>
        public sealed record LabelProperty(Tuple<Identifier, string, FSharpOption<LabelAttributes>, Ps> Item) : Property;
        /// <summary>
        /// Each entry is one option value in order, with None for a blank value. Properties lexes
        /// OptionMembers with OptionValuesToken.
        /// </summary>
        public sealed record OptionValuesProperty(Identifier Item1, FSharpList<FSharpOption<Identifier>> Item2, Ps Item3) : Property;
        /// <summary>
        /// (name, identifier = string pairs, positions).
        /// </summary>
        public sealed record MultiLanguageProperty(Identifier Item1, FSharpList<IdentifierEqualsString> Item2, Ps Item3) : Property;
        /// <summary>
        /// Each pair joins two qualified names; Properties routes Implementation,
        /// DefaultImplementation and UnknownValueImplementation to this lexer.
        /// </summary>
        public sealed record InterfaceImplementationsProperty(Identifier Item1, FSharpList<QualifiedNameEqualsQualifiedName> Item2, Ps Item3) : Property;
        public sealed record IntegerProperty(Identifier Item1, int Item2, Ps Item3) : Property;
        public sealed record BooleanProperty(Identifier Item1, bool Item2, Ps Item3) : Property;
        /// <summary>
        /// Properties.ReferencedType says which object kind such a name refers to: "SourceTable"
        /// gives Table, "ProfileID" gives Profile, and any name it does not list, such as
        /// "CardPageId", gives Page.
        /// </summary>
        public sealed record ObjectReferenceProperty(Identifier Item1, ObjectReference Item2, Ps Item3) : Property;
        /// <summary>
        /// For names such as IncludedPermissionSets, Properties.ReferencedType gives PermissionSet.
        /// </summary>
        public sealed record ObjectReferencesProperty(Identifier Item1, FSharpList<ObjectReference> Item2, Ps Item3) : Property;
        public sealed record PermissionsProperty(Identifier Item1, Permission Item2, Ps Item3) : Property;
        /// <summary>
        /// Item3 is a single Position kept apart from the Ps list at the end.
        /// </summary>
        public sealed record ExpressionProperty(Identifier Item1, Expression Item2, Position Item3, Ps Item4) : Property;
        /// <summary>
        /// Has the same shape as ExpressionProperty; in Properties, FreezeColumn is lexed as a page
        /// field reference.
        /// </summary>
        public sealed record PageFieldReferenceProperty(Identifier Item1, Expression Item2, Position Item3, Ps Item4) : Property;
        /// <summary>
        /// The relation is held as a list of TableRelation entries, each with its own
        /// if-conditions, target and where-conditions.
        /// </summary>
        public sealed record TableRelationProperty(Identifier Item1, FSharpList<TableRelation> Item2, Ps Item3) : Property;
        public sealed record ViewProperty(Identifier Item1, ViewExpression Item2, Ps Item3) : Property;
        /// <summary>
        /// Each entry is a sort direction followed by the fields it applies to.
        /// </summary>
        public sealed record OrderByProperty(Identifier Item1, FSharpList<OrderByExpression> Item2, Ps Item3) : Property;
        /// <summary>A link or filter: field = const(…)/filter(…)/field(…) conditions.</summary>
        public sealed record ConditionProperty(Identifier Item1, FSharpList<Condition> Item2, Ps Item3) : Property;
        public sealed record CalcFormulaProperty(Identifier Item1, CalcFormula Item2, Ps Item3) : Property;
        /// <summary>
        /// A plain list of field names, as for CalcFields or DataCaptionFields in Properties.
        /// </summary>
        public sealed record FieldListProperty(Identifier Item1, FSharpList<Identifier> Item2, Ps Item3) : Property;
        /// <summary>
        /// A property whose value is a single identifier.
        /// </summary>
        public sealed record EnumLiteralProperty(Identifier Item1, Identifier Item2, Ps Item3) : Property;
        public sealed record LiteralProperty(Identifier Item1, string Item2, Ps Item3) : Property;
        public sealed record StringLiteralProperty(Identifier Item1, string Item2, Ps Item3) : Property;
        public sealed record StringListProperty(Identifier Item1, FSharpList<string> Item2, Ps Item3) : Property;
        /// <summary>A property that is only a name.</summary>
        public sealed record NameProperty(Identifier Item1, Ps Item2) : Property;
        /// <summary>A trigger: (attributes, name, parameters, return type, (variables, body, positions), positions).</summary>
        public sealed record TriggerProperty(FSharpList<Annotation> Item1, Identifier Item2, ParameterDeclaration Item3, FSharpOption<ReturnType> Item4, Body Item5, Ps Item6) : Property;
    }

    /// <summary>
    /// One identifier = 'text' pair, as in MultiLanguageProperty.
    /// </summary>
    public sealed record IdentifierEqualsString(Identifier Identifier, string Value);

    /// <summary>
    /// One left = right pair of qualified names, as in InterfaceImplementationsProperty.
    /// </summary>
    public sealed record QualifiedNameEqualsQualifiedName(QualifiedName Left, QualifiedName Right);

    /// <summary>TableRelation = if (conditions) Table.Field where (conditions).</summary>
    public sealed record TableRelation(FSharpList<Condition> If, QualifiedName Target, FSharpList<Condition> Where);

    /// <summary>
    /// The field being constrained and the condition applied to it; used by table relations, calc
    /// formulas, views and ConditionProperty.
    /// </summary>
    public sealed record Condition(Identifier Field, ConditionExpression Expression);

    /// <summary>
    /// The right-hand side of a Condition.
    /// </summary>
    public abstract record ConditionExpression
    {
        public sealed record Const(Expression Item) : ConditionExpression;
        public sealed record Filter(FilterExpression Item) : ConditionExpression;
        /// <summary>
        /// The field, plus an optional wrapper that is None for a bare field(…).
        /// </summary>
        public sealed record Field(Identifier Item1, FSharpOption<FieldFilterExpressionExtra> Item2) : ConditionExpression;
        /// <summary>
        /// Two identifiers, with no positions array.
        /// </summary>
        public sealed record DataItemField(Identifier Item1, Identifier Item2) : ConditionExpression;
    }

    /// <summary>What wraps a field(…) condition: upperlimit(field(…)) or filter(field(…)).</summary>
    public enum FieldFilterExpressionExtra { UpperLimit, Filter }

    /// <summary>A filter such as &lt;&gt;0|10..20: values, unary operators, ranges and | or &amp; combinations.</summary>
    public abstract record FilterExpression
    {
        public sealed record Value(Expression Item) : FilterExpression;
        /// <summary>
        /// The operator is kept as its text, such as "&lt;&gt;", ahead of its operand.
        /// </summary>
        public sealed record Unary(string Item1, Expression Item2) : FilterExpression;
        public sealed record Null(Expression Item) : FilterExpression;
        /// <summary>
        /// (lower bound, operator text, upper bound).
        /// </summary>
        public sealed record Range(Expression Item1, string Item2, Expression Item3) : FilterExpression;
        /// <summary>
        /// Joins two filters with an operator held as text, such as "|" or "&amp;", so a chain
        /// nests to the left or right as parsed.
        /// </summary>
        public sealed record Binary(FilterExpression Item1, string Item2, FilterExpression Item3) : FilterExpression;
    }

    /// <summary>CalcFormula = [-]Method(Table[.Field] where (conditions)).</summary>
    public sealed record CalcFormula(CalcMethod Method, bool Negate, QualifiedName Destination, FSharpList<Condition> Where);

    /// <summary>
    /// A closed set of calculation methods. The constructor is private, so only the seven static
    /// instances exist, and reference equality or Tag identifies a method.
    /// </summary>
    public sealed class CalcMethod
    {
        public int Tag { get; }
        private CalcMethod(int tag) => Tag = tag;
        /// <summary>
        /// Tags run from Average = 0 to Sum = 6. IsCount and IsExist test for 1 and 2, so the
        /// numbering must not change.
        /// </summary>
        public static readonly CalcMethod Average = new(0), Count = new(1), Exist = new(2), Lookup = new(3), Max = new(4), Min = new(5), Sum = new(6);
        public bool IsCount => Tag == 1;
        public bool IsExist => Tag == 2;

        /// <summary>Count and Exist name a table; the others name Table.Field.</summary>
        private bool NamesField => !IsCount && !IsExist;

        /// <summary>
        /// Splits off the table part of the destination. For Sum on [Entry, Amount], the last
        /// identifier is dropped and [Entry] is returned. For Count or Exist, the whole destination
        /// is already the table and is returned unchanged.
        /// </summary>
        public QualifiedName Table(QualifiedName destination) =>
            NamesField ? new QualifiedName(destination.Identifiers.RemoveAt(destination.Identifiers.Length - 1)) : destination;

        /// <summary>
        /// The other half of Table. Sum on [Entry, Amount] gives ValueSome(Amount), while Count and
        /// Exist give ValueNone because their destination names no field.
        /// </summary>
        public FSharpValueOption<Identifier> TryField(QualifiedName destination) =>
            NamesField ? FSharpValueOption<Identifier>.NewValueSome(destination.Identifiers[^1]) : FSharpValueOption<Identifier>.ValueNone;
    }

    /// <summary>
    /// One sort clause: a direction and the fields it orders by.
    /// </summary>
    public sealed record OrderByExpression(SortDirection Direction, FSharpList<Identifier> Fields);

    public enum SortDirection { Ascending, Descending }

    /// <summary>SourceTableView = sorting (fields) order (direction) where (conditions).</summary>
    public sealed record ViewExpression(FSharpList<Identifier> Sorting, FSharpOption<SortDirection> Order, FSharpList<Condition> Where);

    /// <summary>
    /// A tree of permission entries: Seq joins two subtrees and Empty stands for none.
    /// </summary>
    public abstract record Permission
    {
        public sealed record Seq(Permission Item1, Permission Item2, Ps Item3) : Permission;
        public sealed record Empty : Permission;
        /// <summary>
        /// Wraps one PermissionInfo together with its positions.
        /// </summary>
        public sealed record Entry(PermissionInfo Item1, Ps Item2) : Permission;
    }

    /// <summary>One permission: the object kind, the object (none for a wildcard) and the RIMDX letters.</summary>
    public sealed record PermissionInfo(ObjectType ObjectType, FSharpOption<Reference> Object, string Permissions);
}
