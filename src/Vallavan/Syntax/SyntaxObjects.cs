/*
 * Defines the AL object union and the trees of parts each object holds, as plain data with no
 * parsing or checking of its own. Each object case carries its number (for most kinds), its name,
 * a tuple body from the aliases above, and its positions. AlObject derives Id, Name and
 * NameReference from one private switch, so those three work only for the cases that switch lists.
 * Most part unions are binary trees: Seq joins two subtrees and Empty stands for none, so reading
 * every element means walking both halves of each Seq and skipping Empty. The few flat parts use
 * an F# list instead.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Members = System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using TableBody = System.Tuple<Vallavan.Syntax.Property, Vallavan.Syntax.Fields, Vallavan.Syntax.Keys, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.FieldGroups>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>>;
using PageView = System.Tuple<Vallavan.Syntax.Identifier, Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using RequestPage = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using RequestPageExtension = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

// The AL objects and their parts. "Members" is an object's (variables, procedures, events, positions);
// a request page is (properties, layout, actions, members, name, positions). Part unions that hold a
// list of elements have a Seq case (two halves), an Empty case and a case for one element.
namespace Vallavan.Syntax
{
    /// <summary>
    /// One nested sealed record per object kind. Numbered kinds take (number, name, …) and the
    /// kinds without a number start with the name, which is why IdAndName splits them.
    /// </summary>
    public abstract record AlObject
    {
        /// <summary>
        /// Item3 is a list of object references. Item4 pairs the properties with the Members tuple.
        /// </summary>
        public sealed record Codeunit(int Item1, string Item2, FSharpList<ObjectReference> Item3, Tuple<Property, Members> Item4, Ps Item5) : AlObject;
        /// <summary>
        /// Has no number, so Id is none. Its body holds only properties and procedures, with no
        /// variables or events.
        /// </summary>
        public sealed record Interface(string Item1, FSharpList<ObjectReference> Item2, Tuple<Property, ProcedureDeclaration> Item3, Ps Item4) : AlObject;
        /// <summary>
        /// Item3 is the shared TableBody. Item4 lists the system fields the table carries besides
        /// those it declares.
        /// </summary>
        public sealed record Table(int Item1, string Item2, TableBody Item3, FSharpList<SystemField> Item4, Ps Item5) : AlObject;
        /// <summary>
        /// Uses the same TableBody shape as Table, plus Item3 naming the extended table, but has no
        /// system field list.
        /// </summary>
        public sealed record TableExtension(int Item1, string Item2, ObjectReference Item3, TableBody Item4, Ps Item5) : AlObject;
        /// <summary>
        /// Body tuple: properties, then optional layout, actions, views and analysis views, then
        /// members. An absent part is an F# None, which is null from C#.
        /// </summary>
        public sealed record Page(int Item1, string Item2, Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, FSharpOption<PageViews>, FSharpOption<AnalysisViews>, Members> Item3, Ps Item4) : AlObject;
        /// <summary>
        /// Same slots as Page but each part is its extension form, a tree of changes rather than
        /// declarations.
        /// </summary>
        public sealed record PageExtension(int Item1, string Item2, ObjectReference Item3, Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>, Members> Item4, Ps Item5) : AlObject;
        /// <summary>
        /// Has no number and no Members slot: the body stops after the four optional extension
        /// parts.
        /// </summary>
        public sealed record PageCustomization(string Item1, ObjectReference Item2, Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, FSharpOption<PageExtensionViews>, FSharpOption<PageExtensionAnalysisViews>> Item3, Ps Item4) : AlObject;
        public sealed record Report(int Item1, string Item2, Tuple<Property, FSharpOption<DataSet>, FSharpOption<RequestPage>, FSharpOption<Rendering>, FSharpOption<Labels>, Members> Item3, Ps Item4) : AlObject;
        /// <summary>
        /// Uses DataSetChanges and RequestPageExtension where Report has DataSet and RequestPage.
        /// Rendering and labels keep the same types.
        /// </summary>
        public sealed record ReportExtension(int Item1, string Item2, ObjectReference Item3, Tuple<Property, FSharpOption<DataSetChanges>, FSharpOption<RequestPageExtension>, FSharpOption<Rendering>, FSharpOption<Labels>, Members> Item4, Ps Item5) : AlObject;
        /// <summary>
        /// The query elements are not optional, unlike most page and report parts.
        /// </summary>
        public sealed record Query(int Item1, string Item2, Tuple<Property, QueryElements, Members> Item3, Ps Item4) : AlObject;
        public sealed record XmlPort(int Item1, string Item2, Tuple<Property, FSharpOption<XmlPortSchema>, FSharpOption<RequestPage>, Members> Item3, Ps Item4) : AlObject;
        /// <summary>
        /// Has no number. Its body holds properties, procedures and events, but no variables.
        /// </summary>
        public sealed record ControlAddIn(string Item1, Tuple<Property, ProcedureDeclaration, EventDeclaration> Item2, Ps Item3) : AlObject;
        public sealed record Enum(int Item1, string Item2, FSharpList<ObjectReference> Item3, Tuple<Property, EnumValue> Item4, Ps Item5) : AlObject;
        public sealed record EnumExtension(int Item1, string Item2, ObjectReference Item3, Tuple<Property, EnumValue> Item4, Ps Item5) : AlObject;
        /// <summary>
        /// Holds only a name, properties and positions. Entitlement below has the same shape.
        /// </summary>
        public sealed record Profile(string Item1, Property Item2, Ps Item3) : AlObject;
        public sealed record ProfileExtension(string Item1, ObjectReference Item2, Property Item3, Ps Item4) : AlObject;
        public sealed record Entitlement(string Item1, Property Item2, Ps Item3) : AlObject;
        public sealed record PermissionSet(int Item1, string Item2, Property Item3, Ps Item4) : AlObject;
        public sealed record PermissionSetExtension(int Item1, string Item2, ObjectReference Item3, Property Item4, Ps Item5) : AlObject;
        /// <summary>
        /// Has no number. Item2 holds the properties and the tree of assemblies with their type
        /// declarations.
        /// </summary>
        public sealed record DotNet(string Item1, Tuple<Property, DotNetAssembly> Item2, Ps Item3) : AlObject;

        /// <summary>The object number; none for the kinds declared without one.</summary>
        public FSharpOption<int> Id => IdAndName.Item1 is int id ? FSharpOption<int>.Some(id) : null;

        /// <summary>
        /// The string half of IdAndName. For example, Table(50, "Foo", …) gives Name "Foo" and Id
        /// Some 50, while Interface("IBar", …) gives Name "IBar" and Id none.
        /// </summary>
        public string Name => IdAndName.Item2;

        /// <summary>The object's name as a reference, as other objects name it.</summary>
        public Reference NameReference =>
            Reference.NewNameReference(new QualifiedName([new Identifier(Name, new Position(0, 0, 0, 0))]));

        /// <summary>
        /// Lists all twenty cases: the seven without a number give (null, Item1), the rest (Item1,
        /// Item2). A case missing here falls to the default arm and throws, so Id, Name and
        /// NameReference would all throw for it. A new object case must be added here too.
        /// </summary>
        private (int?, string) IdAndName => this switch
        {
            Codeunit o => (o.Item1, o.Item2),
            Interface o => (null, o.Item1),
            Table o => (o.Item1, o.Item2),
            TableExtension o => (o.Item1, o.Item2),
            Page o => (o.Item1, o.Item2),
            PageExtension o => (o.Item1, o.Item2),
            PageCustomization o => (null, o.Item1),
            Report o => (o.Item1, o.Item2),
            ReportExtension o => (o.Item1, o.Item2),
            Query o => (o.Item1, o.Item2),
            XmlPort o => (o.Item1, o.Item2),
            ControlAddIn o => (null, o.Item1),
            Enum o => (o.Item1, o.Item2),
            EnumExtension o => (o.Item1, o.Item2),
            Profile o => (null, o.Item1),
            ProfileExtension o => (null, o.Item1),
            Entitlement o => (null, o.Item1),
            PermissionSet o => (o.Item1, o.Item2),
            PermissionSetExtension o => (o.Item1, o.Item2),
            DotNet o => (null, o.Item1),
            _ => throw new ArgumentOutOfRangeException(nameof(AlObject)),
        };
    }

    // Table parts.
    public sealed record Fields(Field Item1, Ps Item2);

    /// <summary>
    /// The leaf is named _Field because a nested type may not share its enclosing type's name in
    /// C#. _Key and _FieldGroup follow the same rule.
    /// </summary>
    public abstract record Field
    {
        /// <summary>
        /// Either half may itself be a Seq or Empty, so no fixed nesting shape can be assumed.
        /// </summary>
        public sealed record Seq(Field Item1, Field Item2) : Field;
        /// <summary>
        /// Has no fields, so every Empty compares equal to every other under record equality.
        /// </summary>
        public sealed record Empty : Field;
        /// <summary>(number, enabled, name, type), properties, positions.</summary>
        public sealed record _Field((Tuple<int, bool, Identifier, TypeDefinition>, Property, Ps) Item) : Field;
        /// <summary>
        /// Holds a name, properties and positions, with no number, enabled flag or type, unlike
        /// _Field.
        /// </summary>
        public sealed record FieldModification((Identifier, Property, Ps) Item) : Field;
    }

    public sealed record Keys(Key Item1, Ps Item2);

    /// <summary>
    /// Same tree shape as the other part unions, but the joining case is named KeySequence, not
    /// Seq.
    /// </summary>
    public abstract record Key
    {
        public sealed record KeySequence(Key Item1, Key Item2) : Key;
        public sealed record Empty : Key;
        /// <summary>(enabled, name, fields, properties, positions).</summary>
        public sealed record _Key((bool, Identifier, FSharpList<Identifier>, Property, Ps) Item) : Key;
    }

    public sealed record FieldGroups(FieldGroup Item1, Ps Item2);

    /// <summary>
    /// The field group tree; like Field, its leaf takes a leading underscore to avoid clashing with
    /// the enclosing type's name.
    /// </summary>
    public abstract record FieldGroup
    {
        public sealed record Seq(FieldGroup Item1, FieldGroup Item2) : FieldGroup;
        public sealed record Empty : FieldGroup;
        /// <summary>
        /// The number is optional. Fields lists the members of the group by identifier.
        /// </summary>
        public sealed record _FieldGroup(FSharpOption<int> No, Identifier Name, FSharpList<Identifier> Fields, Property Properties, Ps Positions) : FieldGroup;
        /// <summary>
        /// Inside FieldGroup the bare name FieldGroupModification means this nested case, so
        /// global:: is needed to reach the enum of that name.
        /// </summary>
        public sealed record FieldGroupModification(Identifier Anchor, global::Vallavan.Syntax.FieldGroupModification Modification, FSharpList<Identifier> Fields, Property Properties, Ps Positions) : FieldGroup;
    }

    /// <summary>How a table extension changes a field group (only addlast exists in AL).</summary>
    public enum FieldGroupModification { AddLast }

    /// <summary>A field every table has without declaring it (SystemId, SystemCreatedAt, …).</summary>
    public sealed record SystemField(string Name);

    // Page parts.
    public sealed record PageLayout(PageControlArea Item1, Ps Item2);

    /// <summary>
    /// Area holds the area's name, its control tree and its properties.
    /// </summary>
    public abstract record PageControlArea
    {
        public sealed record Seq(PageControlArea Item1, PageControlArea Item2) : PageControlArea;
        public sealed record Empty : PageControlArea;
        public sealed record Area(Identifier Item1, PageControl Item2, Property Item3) : PageControlArea;
    }

    /// <summary>
    /// Control wraps one concrete control with its positions. Nested wraps a whole subtree with
    /// positions of its own.
    /// </summary>
    public abstract record PageControl
    {
        public sealed record Seq(PageControl Item1, PageControl Item2) : PageControl;
        public sealed record Empty : PageControl;
        public sealed record Control(ConcretePageControl Item1, Ps Item2) : PageControl;
        public sealed record Nested(PageControl Item1, Ps Item2) : PageControl;
    }

    public abstract record ConcretePageControl
    {
        public sealed record Label(Identifier Item1, Property Item2) : ConcretePageControl;
        /// <summary>
        /// Besides the Ps of the enclosing Control, this holds its source expression and one
        /// Position of its own.
        /// </summary>
        public sealed record Field(Identifier Item1, Expression Item2, Property Item3, Position Item4) : ConcretePageControl;
        public sealed record SystemPart(Identifier Item1, Identifier Item2, Property Item3) : ConcretePageControl;
        public sealed record ChartPart(Identifier Item1, Identifier Item2, Property Item3) : ConcretePageControl;
        public sealed record Part(Identifier Item1, ObjectReference Item2, Property Item3) : ConcretePageControl;
        public sealed record UserControl(Identifier Item1, ObjectReference Item2, Property Item3) : ConcretePageControl;
        /// <summary>
        /// The only control that nests. It holds both a control tree (Item4) and an action tree
        /// (Item5), and its kind is one of the five PageGroupKind values.
        /// </summary>
        public sealed record Group(PageGroupKind Item1, Identifier Item2, Property Item3, PageControl Item4, PageAction Item5) : ConcretePageControl;
    }

    public sealed record PageActions(PageActionArea Item1, Ps Item2);

    public abstract record PageActionArea
    {
        public sealed record Seq(PageActionArea Item1, PageActionArea Item2) : PageActionArea;
        public sealed record Empty : PageActionArea;
        public sealed record Area(Identifier Item1, PageAction Item2, Property Item3) : PageActionArea;
    }

    /// <summary>
    /// Has no Nested case, unlike PageControl. Actions nest only through ConcretePageAction.Group.
    /// </summary>
    public abstract record PageAction
    {
        public sealed record Seq(PageAction Item1, PageAction Item2) : PageAction;
        public sealed record Empty : PageAction;
        public sealed record Action(ConcretePageAction Item1, Ps Item2) : PageAction;
    }

    public abstract record ConcretePageAction
    {
        public sealed record Action(Identifier Item1, Property Item2) : ConcretePageAction;
        public sealed record CustomAction(Identifier Item1, Property Item2) : ConcretePageAction;
        public sealed record FileUploadAction(Identifier Item1, Property Item2) : ConcretePageAction;
        public sealed record SystemAction(Identifier Item1, Property Item2) : ConcretePageAction;
        public sealed record Separator(Identifier Item1) : ConcretePageAction;
        public sealed record Group(Identifier Item1, Property Item2, PageAction Item3) : ConcretePageAction;
        /// <summary>
        /// Holds two identifiers and properties, with no nested actions.
        /// </summary>
        public sealed record ActionRef(Identifier Item1, Identifier Item2, Property Item3) : ConcretePageAction;
    }

    /// <summary>
    /// A flat F# list of PageView tuples, not a Seq/Empty tree.
    /// </summary>
    public sealed record PageViews(FSharpList<PageView> Item);

    public sealed record AnalysisViews(FSharpList<AnalysisView> Item);

    /// <summary>
    /// Uses named properties rather than Item1..ItemN.
    /// </summary>
    public sealed record AnalysisView(Identifier Name, Property Properties, Ps Positions);

    /// <summary>
    /// Carries no positions, unlike PageLayout. Positions sit on each Change leaf instead.
    /// </summary>
    public sealed record PageExtensionLayout(ControlChange Item);

    public abstract record ControlChange
    {
        public sealed record Seq(ControlChange Item1, ControlChange Item2) : ControlChange;
        public sealed record Empty : ControlChange;
        /// <summary>
        /// One change with its positions. The concrete change decides whether controls are added,
        /// moved or modified.
        /// </summary>
        public sealed record Change(ConcreteControlChange Item1, Ps Item2) : ControlChange;
    }

    /// <summary>
    /// Add places a control subtree relative to a Positioning and an identifier. Move does the same
    /// for a list of existing identifiers. Modify changes one control's properties.
    /// </summary>
    public abstract record ConcreteControlChange
    {
        public sealed record Add((Positioning, Identifier, PageControl) Item) : ConcreteControlChange;
        public sealed record Move((Positioning, Identifier, FSharpList<Identifier>) Item) : ConcreteControlChange;
        public sealed record Modify((Identifier, Property) Item) : ConcreteControlChange;
    }

    public sealed record PageExtensionActions(ActionChange Item);

    public abstract record ActionChange
    {
        public sealed record Seq(ActionChange Item1, ActionChange Item2) : ActionChange;
        public sealed record Empty : ActionChange;
        public sealed record Change(ConcreteActionChange Item1, Ps Item2) : ActionChange;
    }

    /// <summary>
    /// Mirrors ConcreteControlChange, with action trees where that has control trees.
    /// </summary>
    public abstract record ConcreteActionChange
    {
        public sealed record Add((Positioning, Identifier, PageAction) Item) : ConcreteActionChange;
        public sealed record Move((Positioning, Identifier, FSharpList<Identifier>) Item) : ConcreteActionChange;
        public sealed record Modify((Identifier, Property) Item) : ConcreteActionChange;
    }

    public sealed record PageExtensionViews(ViewChange Item);

    public abstract record ViewChange
    {
        public sealed record Seq(ViewChange Item1, ViewChange Item2) : ViewChange;
        public sealed record Empty : ViewChange;
        public sealed record Change(ConcreteViewChange Item1, Ps Item2) : ViewChange;
    }

    /// <summary>A views change; keyword is the "views" keyword, the name of the place when there is no anchor.</summary>
    public abstract record ConcreteViewChange
    {
        /// <summary>
        /// The parameters keep their lowercase names as generated properties, so callers read
        /// add.anchor, add.views and so on. A missing anchor is null from C#.
        /// </summary>
        public sealed record Add(Positioning positioning, FSharpOption<Identifier> anchor, FSharpList<PageView> views, Identifier keyword) : ConcreteViewChange;
        public sealed record Move(Positioning positioning, FSharpOption<Identifier> anchor, FSharpList<Identifier> subjects, Identifier keyword) : ConcreteViewChange;
        public sealed record Modify(Identifier view, Property properties) : ConcreteViewChange;
    }

    /// <summary>
    /// A flat F# list of changes, with no Seq/Empty tree and no positions, unlike
    /// PageExtensionViews.
    /// </summary>
    public sealed record PageExtensionAnalysisViews(FSharpList<AnalysisViewChange> Item);

    public abstract record AnalysisViewChange
    {
        public sealed record Add(Positioning positioning, FSharpOption<Identifier> anchor, FSharpList<AnalysisView> views, Identifier keyword) : AnalysisViewChange;
        public sealed record Move(Positioning positioning, FSharpOption<Identifier> anchor, FSharpList<Identifier> subjects, Identifier keyword) : AnalysisViewChange;
        public sealed record Modify(Identifier view, Property properties) : AnalysisViewChange;
    }

    // Report parts.
    public sealed record DataSet(ReportDataItems Item1, Ps Item2);

    public abstract record ReportDataItems
    {
        public sealed record Seq(ReportDataItems Item1, ReportDataItems Item2) : ReportDataItems;
        public sealed record Empty : ReportDataItems;
        /// <summary>
        /// One data item as a leaf of the data set tree.
        /// </summary>
        public sealed record DataItem(ReportDataItem Item) : ReportDataItems;
    }

    /// <summary>
    /// Elements mixes columns and nested data items, so the data set is recursive: a data item can
    /// contain data items to any depth.
    /// </summary>
    public sealed record ReportDataItem(Identifier Name, ObjectReference Table, ReportDataItemElement Elements, Property Properties, Ps Positions);

    public abstract record ReportDataItemElement
    {
        public sealed record Seq(ReportDataItemElement Item1, ReportDataItemElement Item2) : ReportDataItemElement;
        public sealed record Empty : ReportDataItemElement;
        public sealed record Element(ReportElement Item) : ReportDataItemElement;
    }

    /// <summary>
    /// A leaf of the element tree: either one column or a nested data item.
    /// </summary>
    public abstract record ReportElement
    {
        public sealed record Column(ReportColumn Item) : ReportElement;
        public sealed record DataItem(ReportDataItem Item) : ReportElement;
    }

    /// <summary>
    /// A tree of columns only, used where a report extension adds columns and no data items.
    /// </summary>
    public abstract record ReportColumns
    {
        public sealed record Seq(ReportColumns Item1, ReportColumns Item2) : ReportColumns;
        public sealed record Empty : ReportColumns;
        public sealed record Column(ReportColumn Item) : ReportColumns;
    }

    /// <summary>
    /// Carries both a single Position and a Ps array of positions.
    /// </summary>
    public sealed record ReportColumn(Identifier Name, Expression Expression, Property Properties, Position Position, Ps Positions);

    public sealed record DataSetChanges(DataSetChange Item);

    public abstract record DataSetChange
    {
        public sealed record Seq(DataSetChange Item1, DataSetChange Item2) : DataSetChange;
        public sealed record Empty : DataSetChange;
        public sealed record Change(ConcreteDataSetChange Item1, Ps Item2) : DataSetChange;
    }

    public abstract record ConcreteDataSetChange
    {
        /// <summary>
        /// Adds a column tree under the named identifier, with no Positioning, unlike AddDataItems.
        /// </summary>
        public sealed record AddColumns(Identifier Item1, ReportColumns Item2) : ConcreteDataSetChange;
        /// <summary>
        /// Places a data item tree relative to the named identifier, as set by the Positioning.
        /// </summary>
        public sealed record AddDataItems(Positioning Item1, Identifier Item2, ReportDataItems Item3) : ConcreteDataSetChange;
        public sealed record Modify(Identifier Item1, Property Item2) : ConcreteDataSetChange;
    }

    /// <summary>
    /// Carries no positions, unlike Labels and DataSet.
    /// </summary>
    public sealed record Rendering(ReportLayout Item);

    public abstract record ReportLayout
    {
        public sealed record Seq(ReportLayout Item1, ReportLayout Item2) : ReportLayout;
        public sealed record Empty : ReportLayout;
        public sealed record Layout(Identifier Item1, Property Item2) : ReportLayout;
    }

    public sealed record Labels(ReportLabel Item1, Ps Item2);

    public abstract record ReportLabel
    {
        public sealed record Seq(ReportLabel Item1, ReportLabel Item2) : ReportLabel;
        public sealed record Empty : ReportLabel;
        /// <summary>
        /// Name, text, optional attributes and positions. The attributes are null from C# when
        /// absent.
        /// </summary>
        public sealed record Label(Identifier Item1, string Item2, FSharpOption<LabelAttributes> Item3, Ps Item4) : ReportLabel;
        /// <summary>A label given per language (CaptionML style: ENU='…', DEU='…').</summary>
        public sealed record MultiLanguageLabel(Identifier Item1, FSharpList<IdentifierEqualsString> Item2, Ps Item3) : ReportLabel;
    }

    /// <summary>The attributes after a label's text: Comment, Locked, MaxLength.</summary>
    public sealed record LabelAttributes(FSharpOption<string> Comment, FSharpOption<bool> Locked, FSharpOption<int> MaxLength);

    // Query parts.
    public sealed record QueryElements(QueryElement Item1, Ps Item2);

    /// <summary>
    /// Elements nest through AbstractQueryElement.DataItem, whose Item3 is another QueryElement
    /// tree.
    /// </summary>
    public abstract record QueryElement
    {
        public sealed record Seq(QueryElement Item1, QueryElement Item2) : QueryElement;
        public sealed record Empty : QueryElement;
        public sealed record Element(AbstractQueryElement Item1, Ps Item2) : QueryElement;
    }

    public abstract record AbstractQueryElement
    {
        public sealed record DataItem(Identifier Item1, ObjectReference Item2, QueryElement Item3, Property Item4) : AbstractQueryElement;
        /// <summary>
        /// The second identifier is optional.
        /// </summary>
        public sealed record Column(Identifier Item1, FSharpOption<Identifier> Item2, Property Item3) : AbstractQueryElement;
        public sealed record Filter(Identifier Item1, Identifier Item2, Property Item3) : AbstractQueryElement;
    }

    // XmlPort parts.
    public sealed record XmlPortSchema(XmlPortNode Item1, Ps Item2);

    /// <summary>
    /// The schema is recursive: every element case holds a child node tree, while the attribute
    /// cases hold none.
    /// </summary>
    public abstract record XmlPortNode
    {
        public sealed record Seq(XmlPortNode Item1, XmlPortNode Item2) : XmlPortNode;
        public sealed record Empty : XmlPortNode;
        public sealed record Node(AbstractXmlPortNode Item1, Ps Item2) : XmlPortNode;
    }

    public abstract record AbstractXmlPortNode
    {
        public sealed record TableElement(Identifier Item1, ObjectReference Item2, XmlPortNode Item3, Property Item4) : AbstractXmlPortNode;
        public sealed record TextElement(Identifier Item1, XmlPortNode Item2, Property Item3) : AbstractXmlPortNode;
        /// <summary>
        /// Holds an expression, a child node tree and a single Position besides the Ps on its Node
        /// wrapper.
        /// </summary>
        public sealed record FieldElement(Identifier Item1, Expression Item2, XmlPortNode Item3, Property Item4, Position Item5) : AbstractXmlPortNode;
        public sealed record TextAttribute(Identifier Item1, Property Item2) : AbstractXmlPortNode;
        /// <summary>
        /// Like FieldElement but with no child nodes.
        /// </summary>
        public sealed record FieldAttribute(Identifier Item1, Expression Item2, Property Item3, Position Item4) : AbstractXmlPortNode;
    }

    // Enum and dotnet parts.
    public abstract record EnumValue
    {
        public sealed record Seq(EnumValue Item1, EnumValue Item2) : EnumValue;
        public sealed record Empty : EnumValue;
        /// <summary>
        /// Number, name, properties and positions of one enum value.
        /// </summary>
        public sealed record Value(int Item1, Identifier Item2, Property Item3, Ps Item4) : EnumValue;
    }

    public abstract record DotNetAssembly
    {
        public sealed record Seq(DotNetAssembly Item1, DotNetAssembly Item2) : DotNetAssembly;
        public sealed record Empty : DotNetAssembly;
        /// <summary>
        /// Each assembly holds its own tree of type declarations in Item3.
        /// </summary>
        public sealed record Assembly(Identifier Item1, Property Item2, DotNetTypeDeclaration Item3, Ps Item4) : DotNetAssembly;
    }

    /// <summary>
    /// Leaves are Type cases; Seq and Empty shape the tree as in the other part unions.
    /// </summary>
    public abstract record DotNetTypeDeclaration
    {
        public sealed record Seq(DotNetTypeDeclaration Item1, DotNetTypeDeclaration Item2) : DotNetTypeDeclaration;
        public sealed record Empty : DotNetTypeDeclaration;
        /// <summary>(name, the type's full name, alias, properties, positions).</summary>
        public sealed record Type(Identifier Item1, Expression Item2, FSharpOption<Identifier> Item3, Property Item4, Ps Item5) : DotNetTypeDeclaration;
    }
}
