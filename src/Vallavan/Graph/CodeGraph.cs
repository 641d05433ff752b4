using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

// The code graph's vocabulary: what the translation of AL code writes (nodes with a label and
// properties, edges with a label) and the values it hands between the fold's handlers.
namespace Vallavan.Graph
{
    /// <summary>Receives the graph: StartWriteNode, WriteProperty…, StopWriteNode gives the node's
    /// id; StartWriteEdge then StopWriteEdge writes one edge.</summary>
    public interface ICodeGraphWriter
    {
        void StartWriteNode(NodeLabel label);
        void WriteProperty(NodePropertyName name, string value);
        int StopWriteNode();
        void StartWriteEdge(int from1, EdgeLabel label, int to1);
        void StopWriteEdge();
    }

    public enum NodePropertyName { Name, Value, Type, Position }

    public enum NodeLabel
    {
        // Statements and operators (the operator labels carry the AL operator's name).
        Block, If, Case, Of, CaseElse, While, Repeat, ForTo, ForDownTo, ForEach, With, Exit, Break, AssertError,
        Assign, AddAssign, SubtractAssign, MultiplyAssign, DivideAssign, Not, Negate, Plus,
        Add, Subtract, Multiply, Divide, IntegerDivide, Modulo, And, Or, Xor, Equal, NotEqual, Less, LessOrEqual,
        Greater, GreaterOrEqual, Range, Member, Scope, In, Conditional, ArrayLookup,
        // Expressions and declarations.
        Identifier, Invocation, Named, StringLiteral, StringConstant, Literal, QuotedLiteral, Name, Boolean, Integer,
        Variable, Parameter, Procedure, Event, Trigger, Annotation, Type, Dictionary, List, OptionValue,
        // Objects, properties and their parts.
        Object, Property, Permission, Condition, ConditionExpressionConst, ConditionFilter, ConditionField, ConditionDataItemField,
        TableRelation, CalcFormula, SortOrder, InterfaceImplementation, Field, Key, FieldGroup, FieldGroupModification,
        FieldModification, EnumValue, DotNetAssembly, DotNetType, Layout, Actions, Views, AnalysisViews, Control, ControlArea,
        ControlGroup, ControlChange, Action, ActionArea, ActionChange, View, AnalysisView, ViewChange, AnalysisViewChange,
        Positioning, RequestPage, ReportDataSet, DataItem, Column, ModifyDataItem, ReportAddColumns, ReportRendering,
        ReportLayout, ReportLabels, Label, QueryElements, QueryDataItem, QueryColumn, Schema, XmlPortElement, XmlPortNode,
    }

    public enum EdgeLabel
    {
        Action, ActionChange, Actions, ActualParameter, AnalysisView, AnalysisViewChange, AnalysisViews, Anchor, Annotation,
        Area, Areas, Array, ArrayIndex, Case, Column, Condition, Control, ControlChange, Customizes, DataItem, DataSet,
        DataSetChange, DotNetAssembly, DotNetType, Element, Elements, Else, End, EnumValue, Event, Expression, Extends,
        Field, FieldGroup, FieldGroupModification, FieldModification, Filter, Flow, FormalParameter, Implementation,
        Implements, In, Interface, Key, Label, LabelElement, LabelKey, LabelValue, Labels, Layout, Left, ListElement,
        Modifies, MultiLanguage, NextStatement, Node, Object, Permission, Procedure, Property, Reference, Rendering,
        RequestPage, ReturnVariable, Right, Schema, Start, Statement, Table, TableRelation, TableRelationIdentifier, Then,
        Trigger, Type, Value, Variable, View, ViewChange, Views,
    }

    /// <summary>What a folded syntax part stands for in the graph. The slices name some kinds
    /// twice; those names are aliases (same value).</summary>
    public enum SyntaxKind
    {
        Statement, Expression, Case, Variable, Parameter, Procedure, Event, Trigger, Annotation, Type, Property, Permission,
        Object, Condition, ConditionConst, ConditionFilter, ConditionDataItemField, TableRelation, CalcFormula,
        OrderByExpression, ViewExpression, Field, Key, FieldGroup, FieldModification, FieldGroupModification, EnumValue,
        DotNetAssembly, DotNetType, PageLayout, PageActions, PageViews, AnalysisViews, PageControl, PageControlArea,
        PageControlChange, PageAction, PageActionArea, PageActionChange, PageView, PageViewChange, AnalysisView,
        AnalysisViewChange, PageExtensionLayout, PageExtensionActions, PageExtensionViews, RequestPage, ReportDataSet,
        ReportElement, ReportDataSetChange, AbstractReportDataSetChange, ReportRendering, ReportLayout, ReportLabels,
        ReportLabel, QueryElements, QueryElement, XmlPortSchema, XmlPortNode,
        Layout = PageExtensionLayout, Actions = PageExtensionActions, Views = PageExtensionViews,
        PageExtensionAnalysisViews = AnalysisViews, DataSet = ReportDataSet, Rendering = ReportRendering,
        Labels = ReportLabels, SourceTable = ReportDataSetChange, RequestPageExtension = RequestPage, Schema = XmlPortSchema,
        VariableDeclaration = Variable, VariableDeclarations = Variable, VariableReference = Variable,
        ProcedureDeclaration = Procedure, PropertyTriggerReference = Trigger, FieldReference = Field, KeyReference = Key,
        FieldGroupReference = FieldGroup, FieldModificationReference = FieldModification,
        FieldGroupExtensionReference = FieldGroupModification, QueryElementReference = QueryElements,
        SyntaxNodePropertyBag = Property, SyntaxNodeEnumValue = EnumValue, SyntaxNodeDotNetAssembly = DotNetAssembly,
        PermissionProperty = Permission,
    }

    /// <summary>A node the fold wrote, as its parent sees it.</summary>
    public readonly record struct SyntaxNode(int Id, SyntaxKind Kind);

    /// <summary>How much the translation writes. Flow: Flow edges in evaluation order beside the
    /// structural edges. Detail: declarations, variables and expression detail. The third flag
    /// asks for the semantic access edges of the second pass.</summary>
    public sealed class GraphDetailingOptions(bool flow, bool detail, bool accessEdges)
    {
        public bool Flow { get; } = flow;
        public bool Detail { get; } = detail;
        public bool AccessEdges { get; } = accessEdges;
    }

    /// <summary>What the translation of one object looks up in the workspace: the graph node of
    /// each object symbol, the symbols by type and name or number, each object's base objects and
    /// interfaces, and per object the graph nodes of its named declarations.</summary>
    public sealed class BuildContext
    {
        public IReadOnlyDictionary<int, int> SymbolNodes = FrozenDictionary<int, int>.Empty;
        public IReadOnlyDictionary<ObjectType, IReadOnlyDictionary<string, int>> SymbolsByName = FrozenDictionary<ObjectType, IReadOnlyDictionary<string, int>>.Empty;
        public IReadOnlyDictionary<TypeId, int> SymbolsById = FrozenDictionary<TypeId, int>.Empty;
        public IReadOnlyDictionary<int, ImmutableArray<int>> BaseObjects = FrozenDictionary<int, ImmutableArray<int>>.Empty;
        public IReadOnlyDictionary<int, ImmutableArray<int>> Interfaces = FrozenDictionary<int, ImmutableArray<int>>.Empty;
        public Dictionary<int, FrozenDictionary<string, int>> ObjectIdentifiers = new();
    }

    /// <summary>Reads the results of the fold's children.</summary>
    public static class ResultCollection
    {
        public static readonly ImmutableList<SyntaxNode> empty = ImmutableList<SyntaxNode>.Empty;

        public static T exactlyOne<T>(ImmutableList<T> l) =>
            l.Count == 1 ? l[0] : throw new ArgumentException($"Expected exactly one result, got {l.Count}");

        public static FSharpValueOption<T> tryOneOrNone<T>(ImmutableList<T> l) => l.Count switch
        {
            0 => FSharpValueOption<T>.ValueNone,
            1 => FSharpValueOption<T>.NewValueSome(l[0]),
            _ => throw new ArgumentException($"Expected one result or none, got {l.Count}"),
        };

        public static FSharpValueOption<T> tryFirstOrNone<T>(ImmutableList<T> l) =>
            l.Count > 0 ? FSharpValueOption<T>.NewValueSome(l[0]) : FSharpValueOption<T>.ValueNone;

        public static FSharpValueOption<T> tryLastOrNone<T>(ImmutableList<T> l) =>
            l.Count > 0 ? FSharpValueOption<T>.NewValueSome(l[^1]) : FSharpValueOption<T>.ValueNone;
    }

    /// <summary>The labels of the AL operators: each operator's label has its name.</summary>
    public static class AlSyntaxExtensions
    {
        public static NodeLabel AssignOperator(Vallavan.Syntax.AssignOperator op) => Enum.Parse<NodeLabel>(op.ToString());
        public static NodeLabel UnaryOperatorLabel(UnaryOperator op) => Enum.Parse<NodeLabel>(op.ToString());
        public static NodeLabel BinaryOperatorLabel(BinaryOperator op) => Enum.Parse<NodeLabel>(op.ToString());
        public static NodeLabel ForDirection(Vallavan.Syntax.ForDirection d) => Enum.Parse<NodeLabel>("For" + d);
    }
}

namespace Vallavan.Graph
{
    /// <summary>Which declarations the member accesses of an object dispatch to (filled by the
    /// semantic pass).</summary>
    public sealed class DispatchIndex { }
}
