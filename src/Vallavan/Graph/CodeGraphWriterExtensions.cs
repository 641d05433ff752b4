/*
 * Nodes and edges of the code graph are written through an ICodeGraphWriter. Every node writer in
 * both classes ends in Node, which opens the node with StartWriteNode, writes only the properties
 * it was given, and closes it with StopWriteNode. Named is the path for writers that have an
 * Identifier: the identifier supplies the name and the source position. Many writers share one
 * NodeLabel and are told apart only by the Type property they pass, such as Control with "Field",
 * "Label" or "Part". The two edge writers open and close an edge at once, with no properties.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Graph
{
    /// <summary>
    /// The node writers of the translation: each writes one node (its label, then its name, value,
    /// type and source position as far as it has them) and returns the node's id; WriteTypeEdge and
    /// WriteSymbolEdge write edges. The slices were renamed one by one, so several names forward to
    /// one writer.
    /// </summary>
    public static class CodeGraphWriterExtensions
    {
        /// <summary>
        /// The writer calls must stay in this order: StartWriteNode first, the properties next,
        /// StopWriteNode last. A null string or a negative position means "not given", and that
        /// property is left out. For example, Node(w, NodeLabel.Integer, value: "42", position: 10)
        /// writes only Value "42" and Position "10". The default position of -1 writes none.
        /// </summary>
        internal static int Node(ICodeGraphWriter w, NodeLabel label, string name = null, string value = null, string type = null, int position = -1)
        {
            w.StartWriteNode(label);
            if (name != null) w.WriteProperty(NodePropertyName.Name, name);
            if (value != null) w.WriteProperty(NodePropertyName.Value, value);
            if (type != null) w.WriteProperty(NodePropertyName.Type, type);
            // Position 0 counts as a real position and is written; only negative values are
            // skipped. The value is stored as its decimal text.
            if (position >= 0) w.WriteProperty(NodePropertyName.Position, position.ToString());
            // The id comes from StopWriteNode, so a node's id exists only once it is closed.
            // Callers use that id as the endpoint of later edges.
            return w.StopWriteNode();
        }

        /// <summary>
        /// Both the name and the position (the start index of the identifier's source range) come
        /// from the identifier. So every Named node carries both, while value and type stay
        /// optional.
        /// </summary>
        internal static int Named(ICodeGraphWriter w, NodeLabel label, Identifier id, string value = null, string type = null) =>
            Node(w, label, id.Name, value, type, id.Position.StartIndex);

        /// <summary>
        /// None arrives here as null and gives null, so Node leaves the property out. Some x gives
        /// x.ToString().
        /// </summary>
        private static string Text<T>(FSharpOption<T> o) => o == null ? null : o.Value.ToString();

        // Code.
        public static int CreateNode(this ICodeGraphWriter w, NodeLabel label, int startIndex) => Node(w, label, position: startIndex);
        public static int WriteIdentifierNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Identifier, id);
        public static int WriteInvocationNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Invocation, id);
        public static int WriteNamedNode(ICodeGraphWriter w, string name, int startIndex) => Node(w, NodeLabel.Named, name, position: startIndex);
        /// <summary>
        /// The literal writers put the text in Value with no Name. A node that shows its text in
        /// Name, as WriteName does, differs from these only in which property holds the string.
        /// </summary>
        public static int WriteStringLiteral(ICodeGraphWriter w, string s, int startIndex) => Node(w, NodeLabel.StringLiteral, value: s, position: startIndex);
        public static int WriteStringConstant(ICodeGraphWriter w, string s, int startIndex) => Node(w, NodeLabel.StringConstant, value: s, position: startIndex);
        public static int WriteLiteral(ICodeGraphWriter w, string s, int startIndex) => Node(w, NodeLabel.Literal, value: s, position: startIndex);
        public static int WriteQuotedLiteral(ICodeGraphWriter w, string s, int startIndex) => Node(w, NodeLabel.QuotedLiteral, value: s, position: startIndex);
        public static int WriteName(ICodeGraphWriter w, string s, int startIndex) => Node(w, NodeLabel.Name, s, position: startIndex);
        /// <summary>
        /// The text is the lowercase "true" or "false", not bool.ToString's "True" or "False".
        /// WriteKey and NewBooleanPropertyAssignmentNode use the same spelling.
        /// </summary>
        public static int WriteBoolean(ICodeGraphWriter w, bool b, int startIndex) => Node(w, NodeLabel.Boolean, value: b ? "true" : "false", position: startIndex);
        public static int WriteInteger(ICodeGraphWriter w, int n, int startIndex) => Node(w, NodeLabel.Integer, value: n.ToString(), position: startIndex);
        /// <summary>
        /// The scope's ToString becomes the Type property. Variables with the same name but a
        /// different scope therefore differ only in Type.
        /// </summary>
        public static int WriteVariable(ICodeGraphWriter w, Identifier id, VariableScope scope) => Named(w, NodeLabel.Variable, id, type: scope.ToString());
        public static int WriteParameter(ICodeGraphWriter w, Identifier id, ParameterEvaluation pe) => Named(w, NodeLabel.Parameter, id, type: pe.ToString());
        public static int WriteTrigger(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Trigger, id);
        public static int WriteAnnotation(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Annotation, id);

        // Properties and their payloads.
        public static int WritePropertyNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Property, id);
        /// <summary>
        /// Every property writer in this group ends here. The property's name and position come
        /// from the identifier, and the assigned value goes in Value as text.
        /// </summary>
        public static int WritePropertyValue(ICodeGraphWriter w, Identifier id, string v) => Named(w, NodeLabel.Property, id, v);
        /// <summary>
        /// The values are joined with commas and no spaces, so a list of "A" and "B" becomes "A,B".
        /// An empty list gives "", which is not null, so a Value property is still written and is
        /// empty.
        /// </summary>
        public static int WritePropertyValues(ICodeGraphWriter w, Identifier id, FSharpList<string> v) => WritePropertyValue(w, id, string.Join(",", v));
        public static int NewPropertyAssignmentNode(ICodeGraphWriter w, Identifier id, string v, FSharpOption<LabelAttributes> a) => WritePropertyValue(w, id, v);
        public static int NewInt32PropertyAssignmentNode(ICodeGraphWriter w, Identifier id, int v) => WritePropertyValue(w, id, v.ToString());
        public static int NewBooleanPropertyAssignmentNode(ICodeGraphWriter w, Identifier id, bool v) => WritePropertyValue(w, id, v ? "true" : "false");
        /// <summary>
        /// ValueSome text becomes Value. ValueNone writes a Label node with only the identifier's
        /// name and position.
        /// </summary>
        public static int WriteLabel(ICodeGraphWriter w, Identifier id, FSharpValueOption<string> v, FSharpOption<LabelAttributes> a) => Named(w, NodeLabel.Label, id, v.IsSome ? v.Value : null);
        public static int WriteIdentifierEqualsString(ICodeGraphWriter w, IdentifierEqualsString x) => Named(w, NodeLabel.Label, x.Identifier, x.Value);
        public static int NewIdentifierEqualsStringNode(ICodeGraphWriter w, IdentifierEqualsString x) => WriteIdentifierEqualsString(w, x);
        /// <summary>
        /// The Name property depends on the referenced object. A name reference joins its
        /// identifiers' names with dots, so identifiers A and B become "A.B". An id reference uses
        /// its ToString. No object (null), or any other reference case, gives "*". The permissions
        /// go in Value and the object type's text in Type.
        /// </summary>
        public static int WritePermission(ICodeGraphWriter w, PermissionInfo p) => Node(w, NodeLabel.Permission, p.Object?.Value switch
        {
            Reference.NameReference n => string.Join(".", n.Item.Identifiers.Select(i => i.Name)),
            Reference.IdReference i => i.Item.ToString(),
            _ => "*",
        }, p.Permissions, p.ObjectType.ToString());
        public static int WriteConditionFilter(ICodeGraphWriter w, FilterExpression f) => Node(w, NodeLabel.ConditionFilter);
        /// <summary>
        /// With no extra filter information, the node has no Type. Otherwise Type is the extra's
        /// ToString.
        /// </summary>
        public static int WriteConditionField(ICodeGraphWriter w, FSharpOption<FieldFilterExpressionExtra> x) => Node(w, NodeLabel.ConditionField, type: Text(x));
        public static int WriteConditionDataItemField(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ConditionDataItemField, id);
        /// <summary>
        /// The method name is picked by c.Tag from a seven-entry array, so tags must run from 0 to
        /// 6 in this order. For example, tag 6 gives Type "Sum", and with negated true the node
        /// also gets Value "-". A node that is not negated has no Value.
        /// </summary>
        public static int WriteCalcFormula(ICodeGraphWriter w, CalcMethod c, bool negated) => Node(w, NodeLabel.CalcFormula, value: negated ? "-" : null, type: new[] { "Average", "Count", "Exist", "Lookup", "Max", "Min", "Sum" }[c.Tag]);
        public static int WriteSortOrder(ICodeGraphWriter w, SortDirection d) => Node(w, NodeLabel.SortOrder, type: d.ToString());
        /// <summary>
        /// This overload differs from the one above only in that None writes a SortOrder node with
        /// no Type.
        /// </summary>
        public static int WriteSortOrder(ICodeGraphWriter w, FSharpOption<SortDirection> d) => Node(w, NodeLabel.SortOrder, type: Text(d));

        // Table, enum and dotnet parts.
        public static int WriteField(ICodeGraphWriter w, Identifier id, int no) => Named(w, NodeLabel.Field, id, no.ToString());
        /// <summary>
        /// A field modification carries only the identifier's name and position. Unlike WriteField,
        /// it has no field number in Value.
        /// </summary>
        public static int WriteFieldModification(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.FieldModification, id);
        public static int WriteKey(ICodeGraphWriter w, Identifier id, bool enabled) => Named(w, NodeLabel.Key, id, enabled ? "true" : "false");
        /// <summary>
        /// Without a group number there is no Value, so only Name and Position are written.
        /// </summary>
        public static int WriteFieldGroup(ICodeGraphWriter w, Identifier id, FSharpOption<int> no) => Named(w, NodeLabel.FieldGroup, id, Text(no));
        public static int WriteEnumValue(ICodeGraphWriter w, Identifier id, int v) => Named(w, NodeLabel.EnumValue, id, v.ToString());
        public static int WriteDotNetAssembly(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.DotNetAssembly, id);
        /// <summary>
        /// The alias's name goes in Value. With no alias the whole ?. chain is null and Value is
        /// left out.
        /// </summary>
        public static int WriteDotNetType(ICodeGraphWriter w, Identifier id, FSharpOption<Identifier> alias) => Named(w, NodeLabel.DotNetType, id, alias?.Value.Name);

        // Page parts.
        public static int WriteFieldControl(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Control, id, type: "Field");
        /// <summary>
        /// Label, part, system-part and chart-part controls share the Control label with field
        /// controls. Type is what tells them apart. The system-part and chart-part writers also put
        /// the part's type identifier in Value.
        /// </summary>
        public static int WriteLabelControl(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Control, id, type: "Label");
        public static int WritePartControl(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Control, id, type: "Part");
        public static int WriteSystemPartControl(ICodeGraphWriter w, Identifier id, Identifier t) => Named(w, NodeLabel.Control, id, t.Name, "SystemPart");
        public static int WriteChartPartControl(ICodeGraphWriter w, Identifier id, Identifier t) => Named(w, NodeLabel.Control, id, t.Name, "ChartPart");
        /// <summary>
        /// Type joins the kind of change with the positioning. For example, a control added with
        /// After positioning gets Type "AddAfter", and a moved one gets "MoveAfter".
        /// </summary>
        public static int WriteControlChange(ICodeGraphWriter w, Positioning p, Identifier id) => Named(w, NodeLabel.ControlChange, id, type: "Add" + PositioningName(p));
        public static int WriteControlPropertyChange(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ControlChange, id, type: "Modify");
        public static int WriteControlExpressionChange(ICodeGraphWriter w, Positioning p, Identifier id) => Named(w, NodeLabel.ControlChange, id, type: "Move" + PositioningName(p));
        public static int WriteActionChange(ICodeGraphWriter w, Positioning p, Identifier id) => Named(w, NodeLabel.ActionChange, id, type: "Add" + PositioningName(p));
        public static int WriteActionPropertyChange(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ActionChange, id, type: "Modify");
        public static int WriteActionExpressionChange(ICodeGraphWriter w, Positioning p, Identifier id) => Named(w, NodeLabel.ActionChange, id, type: "Move" + PositioningName(p));
        /// <summary>
        /// A bare positioning node has neither name nor position, only the positioning word as
        /// Type.
        /// </summary>
        public static int WritePositioning(ICodeGraphWriter w, Positioning p) => Node(w, NodeLabel.Positioning, type: PositioningName(p));
        public static int WriteAddViewChange(ICodeGraphWriter w, Positioning p, FSharpOption<Identifier> anchor, Identifier keyword) => ViewChange(w, NodeLabel.ViewChange, "Add", p, anchor, keyword);
        public static int WriteMoveViewChange(ICodeGraphWriter w, Positioning p, FSharpOption<Identifier> anchor, Identifier keyword) => ViewChange(w, NodeLabel.ViewChange, "Move", p, anchor, keyword);
        public static int WriteAddAnalysisViewChange(ICodeGraphWriter w, Positioning p, FSharpOption<Identifier> anchor, Identifier keyword) => ViewChange(w, NodeLabel.AnalysisViewChange, "Add", p, anchor, keyword);
        public static int WriteMoveAnalysisViewChange(ICodeGraphWriter w, Positioning p, FSharpOption<Identifier> anchor, Identifier keyword) => ViewChange(w, NodeLabel.AnalysisViewChange, "Move", p, anchor, keyword);
        public static int WriteModifyViewChange(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ViewChange, id, type: "Modify");
        public static int WriteModifyAnalysisViewChange(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.AnalysisViewChange, id, type: "Modify");

        /// <summary>
        /// The checks run in order: After, Before, First. Any other positioning, not only Last,
        /// becomes "Last".
        /// </summary>
        private static string PositioningName(Positioning p) => p.IsAfter ? "After" : p.IsBefore ? "Before" : p.IsFirst ? "First" : "Last";

        /// <summary>
        /// When an anchor is given, it supplies both the name and the position. Otherwise the
        /// keyword identifier does. Either way, Type joins the change with the positioning, as in
        /// "AddFirst" or "MoveBefore".
        /// </summary>
        private static int ViewChange(ICodeGraphWriter w, NodeLabel label, string change, Positioning p, FSharpOption<Identifier> anchor, Identifier keyword) =>
            Named(w, label, anchor?.Value ?? keyword, type: change + PositioningName(p));

        // Report, query and xmlport parts.
        public static int WriteDataItem(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.DataItem, id);
        public static int WriteColumn(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Column, id);
        public static int WriteReportLayout(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ReportLayout, id);
        public static int WriteQueryDataItem(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.QueryDataItem, id);
        public static int WriteQueryColumn(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.QueryColumn, id);
        /// <summary>
        /// Query filters are written as QueryColumn nodes with Type "Filter". Plain query columns
        /// have no Type, and that is the only way to tell the two apart.
        /// </summary>
        public static int WriteQueryFilter(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.QueryColumn, id, type: "Filter");
        /// <summary>
        /// Xmlport elements and xmlport nodes both use the words "Text" and "Field" as Type. Only
        /// their labels separate them.
        /// </summary>
        public static int WriteXmlPortTableElement(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.XmlPortElement, id, type: "Table");
        public static int WriteXmlPortTextElement(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.XmlPortElement, id, type: "Text");
        public static int WriteXmlPortFieldElement(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.XmlPortElement, id, type: "Field");
        public static int WriteXmlPortTextNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.XmlPortNode, id, type: "Text");
        public static int WriteXmlPortFieldNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.XmlPortNode, id, type: "Field");

        // Edges.
        /// <summary>An edge to the node the fold wrote for a type; the type's syntax is what the
        /// edge stands for (the node already carries it).</summary>
        public static void WriteTypeEdge(ICodeGraphWriter w, int from, EdgeLabel label, TypeDefinition typeSource, int to)
        {
            // The edge is closed right after it is opened. The writer expects the same start/stop
            // pairing as for nodes, and no properties are written in between.
            w.StartWriteEdge(from, label, to);
            w.StopWriteEdge();
        }

        /// <summary>An edge to the graph node of a symbol; nothing when the symbol has no node.</summary>
        public static void WriteSymbolEdge(ICodeGraphWriter w, int from, EdgeLabel label, int symbol, IReadOnlyDictionary<int, int> symbolNodes)
        {
            // A symbol missing from symbolNodes leads to no writer calls at all. The caller cannot
            // tell whether an edge was written.
            if (!symbolNodes.TryGetValue(symbol, out var to)) return;
            w.StartWriteEdge(from, label, to);
            w.StopWriteEdge();
        }
    }

    /// <summary>The page control, action and view writers (the same module as CodeGraphWriterExtensions).</summary>
    public static class PageCodeGraphWriter
    {
        /// <summary>
        /// The value argument is always null here, so these nodes carry only name, position and
        /// (when not null) Type. Groups, areas and views pass a null type and get no Type property.
        /// </summary>
        private static int Named(ICodeGraphWriter w, NodeLabel label, Identifier id, string type) => CodeGraphWriterExtensions.Named(w, label, id, type: type);
        /// <summary>
        /// A user control is a Control node like those in CodeGraphWriterExtensions. Its Type,
        /// "UserControl", sets it apart from field, label and part controls.
        /// </summary>
        public static int WriteReferencingPageControlNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Control, id, "UserControl");
        public static int WritePageGroupNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ControlGroup, id, null);
        public static int WritePageAreaNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ControlArea, id, null);
        public static int WritePropertyActionNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Action, id, "Action");
        /// <summary>
        /// All action kinds share the Action label, so the Type string ("Action", "Separator",
        /// "Group" and so on) is the only thing that tells them apart.
        /// </summary>
        public static int WriteSimpleActionNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Action, id, "Separator");
        public static int WriteNestedActionNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Action, id, "Group");
        public static int WriteReferencingActionNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Action, id, "ActionRef");
        public static int WritePlainActionNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Action, id, "CustomAction");
        public static int WriteDefaultActionNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Action, id, "SystemAction");
        public static int WriteValueActionNode(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.Action, id, "FileUploadAction");
        public static int WriteActionArea(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.ActionArea, id, null);
        public static int WriteView(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.View, id, null);
        public static int WriteAnalysisView(ICodeGraphWriter w, Identifier id) => Named(w, NodeLabel.AnalysisView, id, null);
    }
}
