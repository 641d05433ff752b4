using Microsoft.FSharp.Collections;
using Vallavan.Syntax;
using Xunit;

namespace Vallavan.Tests;

public class AlParserObjectTests
{
    private static List<AlObject> Parse(string al, params string[] symbols) =>
        AlObjectParser.Parse(al, SetModule.OfSeq(symbols.Select(s => new PreprocessorSymbol(s))), FSharpList<CompilerDirective>.Empty).ToList();

    /// <summary>The elements of a Seq/Empty union (a Seq has the halves Item1 and Item2).</summary>
    private static List<object> Leaves(object node)
    {
        var type = node.GetType();
        if (type.Name == "Empty") return [];
        if (type.Name is "Seq" or "KeySequence")
            return [.. Leaves(type.GetProperty("Item1").GetValue(node)), .. Leaves(type.GetProperty("Item2").GetValue(node))];
        return [node];
    }

    private static T Prop<T>(Property bag, string name) =>
        Leaves(bag).Cast<Property>().OfType<T>().Single(p => Extensions.PropertyKey(p as Property).Name == name);

    private static string Names(QualifiedName q) => string.Join(".", q.Identifiers.Select(i => i.Name));

    [Fact]
    public void TablesAndTableExtensionsParseFieldsKeysFieldGroupsAndPropertyValues()
    {
        var objects = Parse("""
            table 50100 "Sales Doc"
            {
                Caption = 'Sales Doc', Comment = 'doc';
                fields
                {
                    field(1; "No."; Code[20]) { TableRelation = if (Type = const(Item)) Item."No." where(Blocked = const(false)) else Resource; }
                    field(2; Amount; Decimal) { CalcFormula = sum("Cust. Ledger Entry".Amount where("Customer No." = field("No."), Open = filter(<>0|10..20))); }
                    field(3; Status; Option) { OptionMembers = " ",Open,"Pending Approval",,Internal; }
                }
                keys { key(PK; "No.", Amount) { Clustered = true; } }
                fieldgroups { fieldgroup(DropDown; "No.", Amount) { } }
            }
            tableextension 50101 "Cust Ext" extends Customer
            {
                fields { modify(Name) { Visible = false; } }
                fieldgroups { addlast(Brick; Name) { } }
            }
            """);
        var table = Assert.IsType<AlObject.Table>(objects[0]);
        Assert.Equal((50100, "Sales Doc"), (table.Item1, table.Item2));
        var caption = Prop<Property.LabelProperty>(table.Item3.Item1, "Caption").Item;
        Assert.Equal(("Sales Doc", "doc"), (caption.Item2, caption.Item3.Value.Comment.Value));

        var fields = Leaves(table.Item3.Item2.Item1).Cast<Field._Field>().ToList();
        Assert.Equal(["No.", "Amount", "Status"], fields.Select(f => f.Item.Item1.Item3.Name));
        Assert.Equal(20, Assert.IsType<TypeDefinition.Simple>(fields[0].Item.Item1.Item4).Item2.Value);
        var relations = Prop<Property.TableRelationProperty>(fields[0].Item.Item2, "TableRelation").Item2.ToList();
        Assert.Equal(["Item.No.", "Resource"], relations.Select(r => Names(r.Target)));
        Assert.Equal("Type", relations[0].If.Head.Field.Name);
        Assert.IsType<Expression.False>(Assert.IsType<ConditionExpression.Const>(relations[0].Where.Head.Expression).Item);

        var formula = Prop<Property.CalcFormulaProperty>(fields[1].Item.Item2, "CalcFormula").Item2;
        Assert.Equal((CalcMethod.Sum, "Cust. Ledger Entry.Amount"), (formula.Method, Names(formula.Destination)));
        Assert.Equal("No.", Assert.IsType<ConditionExpression.Field>(formula.Where.Head.Expression).Item1.Name);
        var filter = Assert.IsType<FilterExpression.Binary>(Assert.IsType<ConditionExpression.Filter>(formula.Where.Tail.Head.Expression).Item);
        Assert.Equal(("<>", "|"), (Assert.IsType<FilterExpression.Unary>(filter.Item1).Item1, filter.Item2));
        Assert.IsType<FilterExpression.Range>(filter.Item3);

        var options = Prop<Property.OptionValuesProperty>(fields[2].Item.Item2, "OptionMembers").Item2;
        Assert.Equal([" ", "Open", "Pending Approval", null, "Internal"], options.Select(o => o?.Value.Name));

        var key = Assert.IsType<Key._Key>(Leaves(table.Item3.Item3.Item1).Single()).Item;
        Assert.Equal(("PK", "No.,Amount"), (key.Item2.Name, string.Join(",", key.Item3.Select(i => i.Name))));
        Assert.True(Prop<Property.BooleanProperty>(key.Item4, "Clustered").Item2);
        Assert.Equal("DropDown", Assert.IsType<FieldGroup._FieldGroup>(table.Item3.Item4.Value.Item1).Name.Name);

        var extension = Assert.IsType<AlObject.TableExtension>(objects[1]);
        Assert.Equal((ObjectType.Table, "Customer"), (extension.Item3.Type, ReferenceExtensions.TryName(extension.Item3.Reference).Value));
        Assert.Equal("Name", Assert.IsType<Field.FieldModification>(extension.Item4.Item2.Item1).Item.Item1.Name);
        Assert.Equal("Brick", Assert.IsType<FieldGroup.FieldGroupModification>(extension.Item4.Item4.Value.Item1).Anchor.Name);
    }

    [Fact]
    public void PagesExtensionsAndCustomizationsParseLayoutActionsViewsAndChanges()
    {
        var objects = Parse("""
            page 50100 "Doc Card"
            {
                SourceTable = "Sales Doc";
                SourceTableView = sorting("No.") order(descending);
                layout
                {
                    area(Content)
                    {
                        group(General)
                        {
                            field("No."; Rec."No.") { Editable = not Locked; }
                            part(Lines; "Doc Lines") { SubPageLink = "Doc No." = field("No."); }
                        }
                    }
                }
                actions
                {
                    area(Processing)
                    {
                        action(Post) { RunObject = codeunit "Post Doc"; trigger OnAction() begin end; }
                    }
                    area(Promoted) { actionref(Post_Promoted; Post) { } }
                }
                views { view(Open) { Filters = where(Status = const(Open)); OrderBy = descending(Amount); } }
                var Locked: Boolean;
            }
            pageextension 50101 "Card Ext" extends "Customer Card"
            {
                layout
                {
                    addafter(Name) { field(Extra; Rec.Extra) { } }
                    moveafter(Name; Address, City)
                    modify(Address) { Visible = false; }
                }
                actions { addlast(Processing) { action(New) { } } }
                views { addfirst { view(Mine) { } } }
            }
            pagecustomization "Slim Card" customizes "Customer Card"
            {
                actions { modify(Post) { Visible = false; } }
            }
            """);
        var page = Assert.IsType<AlObject.Page>(objects[0]);
        Assert.Equal((ObjectType.Table, "Sales Doc"), (Prop<Property.ObjectReferenceProperty>(page.Item3.Item1, "SourceTable").Item2.Type,
            ReferenceExtensions.TryName(Prop<Property.ObjectReferenceProperty>(page.Item3.Item1, "SourceTable").Item2.Reference).Value));
        Assert.Equal(SortDirection.Descending, Prop<Property.ViewProperty>(page.Item3.Item1, "SourceTableView").Item2.Order.Value);

        var area = Assert.IsType<PageControlArea.Area>(page.Item3.Item2.Value.Item1);
        var group = Assert.IsType<ConcretePageControl.Group>(Assert.IsType<PageControl.Control>(area.Item2).Item1);
        Assert.True(group.Item1.IsGroup);
        var controls = Leaves(group.Item4).Cast<PageControl.Control>().Select(c => c.Item1).ToList();
        var field = Assert.IsType<ConcretePageControl.Field>(controls[0]);
        Assert.Equal(BinaryOperator.Member, Assert.IsType<Expression.Binary>(field.Item2).Item2);
        Assert.IsType<Expression.Unary>(Prop<Property.ExpressionProperty>(field.Item3, "Editable").Item2);
        var part = Assert.IsType<ConcretePageControl.Part>(controls[1]);
        Assert.Equal((ObjectType.Page, "Doc No."), (part.Item2.Type, Prop<Property.ConditionProperty>(part.Item3, "SubPageLink").Item2.Head.Field.Name));

        var areas = Leaves(page.Item3.Item3.Value.Item1).Cast<PageActionArea.Area>().ToList();
        var post = Assert.IsType<ConcretePageAction.Action>(Assert.IsType<PageAction.Action>(areas[0].Item2).Item1);
        Assert.Equal(ObjectType.Codeunit, Prop<Property.ObjectReferenceProperty>(post.Item2, "RunObject").Item2.Type);
        Assert.Equal("OnAction", Prop<Property.TriggerProperty>(post.Item2, "OnAction").Item2.Name);
        Assert.Equal("Post", Assert.IsType<ConcretePageAction.ActionRef>(Assert.IsType<PageAction.Action>(areas[1].Item2).Item1).Item2.Name);
        var view = page.Item3.Item4.Value.Item.Single();
        Assert.Equal(("Open", "Status"), (view.Item1.Name, Prop<Property.ConditionProperty>(view.Item2, "Filters").Item2.Head.Field.Name));
        Assert.Single(page.Item3.Item6.Item1);

        var extension = Assert.IsType<AlObject.PageExtension>(objects[1]);
        var changes = Leaves(extension.Item4.Item2.Value.Item).Cast<ControlChange.Change>().Select(c => c.Item1).ToList();
        var add = Assert.IsType<ConcreteControlChange.Add>(changes[0]).Item;
        Assert.True(add.Item1.IsAfter);
        Assert.Equal("Name", add.Item2.Name);
        var move = Assert.IsType<ConcreteControlChange.Move>(changes[1]).Item;
        Assert.Equal(["Address", "City"], move.Item3.Select(i => i.Name));
        Assert.IsType<ConcreteControlChange.Modify>(changes[2]);
        Assert.True(Assert.IsType<ConcreteActionChange.Add>(Assert.IsType<ActionChange.Change>(extension.Item4.Item3.Value.Item).Item1).Item.Item1.IsLast);
        var views = Assert.IsType<ConcreteViewChange.Add>(Assert.IsType<ViewChange.Change>(extension.Item4.Item4.Value.Item).Item1);
        Assert.Equal((true, "Mine"), (views.positioning.IsFirst && views.anchor == null, views.views.Head.Item1.Name));

        var customization = Assert.IsType<AlObject.PageCustomization>(objects[2]);
        Assert.Equal("Slim Card", customization.Item1);
        Assert.IsType<ConcreteActionChange.Modify>(Assert.IsType<ActionChange.Change>(customization.Item3.Item3.Value.Item).Item1);
    }

    [Fact]
    public void ReportsAndReportExtensionsParseDataSetRequestPageRenderingAndLabels()
    {
        var objects = Parse("""
            report 50100 "Doc Report"
            {
                dataset
                {
                    dataitem(Doc; "Sales Doc")
                    {
                        column(No; "No.") { IncludeCaption = true; }
                        dataitem(Line; "Doc Line") { DataItemLink = "Doc No." = field("No."); }
                    }
                }
                requestpage { layout { area(Content) { field(ShowAll; ShowAll) { } } } }
                rendering { layout(Main) { Type = RDLC; LayoutFile = 'main.rdl'; } }
                labels { Title = 'Title', Locked = true; }
                var ShowAll: Boolean;
            }
            reportextension 50101 "Report Ext" extends "Doc Report"
            {
                dataset
                {
                    add(Doc) { column(Extra; Extra) { } }
                    addafter(Line) { dataitem(More; Item) { } }
                }
            }
            """);
        var report = Assert.IsType<AlObject.Report>(objects[0]);
        var doc = Assert.IsType<ReportDataItems.DataItem>(report.Item3.Item2.Value.Item1).Item;
        Assert.Equal(("Doc", "Sales Doc"), (doc.Name.Name, ReferenceExtensions.TryName(doc.Table.Reference).Value));
        var elements = Leaves(doc.Elements).Cast<ReportDataItemElement.Element>().Select(e => e.Item).ToList();
        var column = Assert.IsType<ReportElement.Column>(elements[0]).Item;
        Assert.Equal(("No", "No."), (column.Name.Name, Assert.IsType<Expression.IdentifierReference>(column.Expression).Item.Name));
        var line = Assert.IsType<ReportElement.DataItem>(elements[1]).Item;
        Assert.Equal("No.", Assert.IsType<ConditionExpression.Field>(Prop<Property.ConditionProperty>(line.Properties, "DataItemLink").Item2.Head.Expression).Item1.Name);
        Assert.NotNull(report.Item3.Item3.Value.Item2.Value);
        var layout = Assert.IsType<ReportLayout.Layout>(report.Item3.Item4.Value.Item);
        Assert.Equal(("Main", "main.rdl"), (layout.Item1.Name, Prop<Property.StringLiteralProperty>(layout.Item2, "LayoutFile").Item2));
        var label = Assert.IsType<ReportLabel.Label>(report.Item3.Item5.Value.Item1);
        Assert.Equal(("Title", "Title", true), (label.Item1.Name, label.Item2, label.Item3.Value.Locked.Value));

        var extension = Assert.IsType<AlObject.ReportExtension>(objects[1]);
        var changes = Leaves(extension.Item4.Item2.Value.Item).Cast<DataSetChange.Change>().Select(c => c.Item1).ToList();
        Assert.Equal("Doc", Assert.IsType<ConcreteDataSetChange.AddColumns>(changes[0]).Item1.Name);
        var added = Assert.IsType<ConcreteDataSetChange.AddDataItems>(changes[1]);
        Assert.Equal((true, "More"), (added.Item1.IsAfter, Assert.IsType<ReportDataItems.DataItem>(added.Item3).Item.Name.Name));
    }

    [Fact]
    public void QueriesAndXmlPortsParseTheirElementTrees()
    {
        var objects = Parse("""
            query 50100 "Doc Query"
            {
                elements
                {
                    dataitem(Doc; "Sales Doc")
                    {
                        column(No; "No.") { }
                        column(Count) { Method = Count; }
                        filter(Status; Status) { ColumnFilter = Status = const(Open); }
                        dataitem(Line; "Doc Line") { DataItemLink = "Doc No." = Doc."No."; }
                    }
                }
            }
            xmlport 50100 "Doc Port"
            {
                schema
                {
                    textelement(Root)
                    {
                        tableelement(Doc; "Sales Doc") { fieldelement(No; Doc."No.") { } textattribute(Kind) { } }
                    }
                }
            }
            """);
        var query = Assert.IsType<AlObject.Query>(objects[0]);
        var doc = Assert.IsType<AbstractQueryElement.DataItem>(Assert.IsType<QueryElement.Element>(query.Item3.Item2.Item1).Item1);
        var children = Leaves(doc.Item3).Cast<QueryElement.Element>().Select(e => e.Item1).ToList();
        Assert.Equal("No.", Assert.IsType<AbstractQueryElement.Column>(children[0]).Item2.Value.Name);
        Assert.Null(Assert.IsType<AbstractQueryElement.Column>(children[1]).Item2);
        Assert.Equal("Status", Assert.IsType<AbstractQueryElement.Filter>(children[2]).Item2.Name);
        var link = Prop<Property.ConditionProperty>(Assert.IsType<AbstractQueryElement.DataItem>(children[3]).Item4, "DataItemLink").Item2.Head;
        Assert.Equal(("Doc", "No."), (Assert.IsType<ConditionExpression.DataItemField>(link.Expression).Item1.Name, ((ConditionExpression.DataItemField)link.Expression).Item2.Name));

        var port = Assert.IsType<AlObject.XmlPort>(objects[1]);
        var root = Assert.IsType<AbstractXmlPortNode.TextElement>(Assert.IsType<XmlPortNode.Node>(port.Item3.Item2.Value.Item1).Item1);
        var table = Assert.IsType<AbstractXmlPortNode.TableElement>(Assert.IsType<XmlPortNode.Node>(root.Item2).Item1);
        var nodes = Leaves(table.Item3).Cast<XmlPortNode.Node>().Select(n => n.Item1).ToList();
        Assert.Equal(("Root", "Doc", "No", "Kind"), (root.Item1.Name, table.Item1.Name,
            Assert.IsType<AbstractXmlPortNode.FieldElement>(nodes[0]).Item1.Name, Assert.IsType<AbstractXmlPortNode.TextAttribute>(nodes[1]).Item1.Name));
    }

    [Fact]
    public void CodeunitsInterfacesEnumsAndTheSmallObjectKindsParse()
    {
        var objects = Parse("""
            namespace Demo.Sales;
            codeunit 50100 Poster implements IPoster
            {
                Permissions = tabledata "Sales Doc" = RIMD, codeunit * = X;
                var Doc: Record "Sales Doc";
                procedure Post(No: Code[20]): Boolean
                begin
                    exit(true);
                end;
            }
            interface IPoster { Access = Internal; procedure Post(No: Code[20]): Boolean; }
            enum 50100 Kind implements IPoster
            {
                Extensible = true;
                value(0; None) { Caption = 'None'; Implementation = IPoster = Poster; }
                value(1; "Some Kind") { }
            }
            enumextension 50101 "Kind Ext" extends Kind { value(50100; Extra) { } }
            controladdin Chart { Scripts = 'a.js', 'b.js'; procedure Render(Data: Text); event Ready(); }
            profile Sales { Caption = 'Sales'; RoleCenter = "Sales Center"; }
            profileextension "Sales Ext" extends Sales { Enabled = false; }
            permissionset 50100 "Doc Perms" { Assignable = true; IncludedPermissionSets = Base; }
            permissionsetextension 50101 "Doc Perms Ext" extends "Doc Perms" { Permissions = tabledata Customer = R; }
            entitlement Licensed { Type = Role; }
            dotnet { assembly(mscorlib) { type("System.Text.StringBuilder"; StringBuilder) { } } }
            """);
        Assert.Equal([ObjectType.Codeunit, ObjectType.Interface, ObjectType.Enum, ObjectType.EnumExtension, ObjectType.ControlAddIn, ObjectType.Profile,
            ObjectType.ProfileExtension, ObjectType.PermissionSet, ObjectType.PermissionSetExtension, ObjectType.Entitlement, ObjectType.DotNet],
            objects.Select(Extensions.AlObjectType));
        var codeunit = Assert.IsType<AlObject.Codeunit>(objects[0]);
        Assert.Equal(ObjectType.Interface, codeunit.Item3.Single().Type);
        var permissions = Leaves(Prop<Property.PermissionsProperty>(codeunit.Item4.Item1, "Permissions").Item2).Cast<Permission.Entry>().Select(e => e.Item1).ToList();
        Assert.Equal((ObjectType.Table, "RIMD", ObjectType.Codeunit, true), (permissions[0].ObjectType, permissions[0].Permissions, permissions[1].ObjectType, permissions[1].Object == null));
        Assert.Single(codeunit.Item4.Item2.Item1);
        Assert.Equal("Post", Assert.IsType<ProcedureDeclaration.Procedure>(codeunit.Item4.Item2.Item2).Item3.Name);
        Assert.Equal("Internal", Prop<Property.EnumLiteralProperty>(Assert.IsType<AlObject.Interface>(objects[1]).Item3.Item1, "Access").Item2.Name);

        var values = Leaves(Assert.IsType<AlObject.Enum>(objects[2]).Item4.Item2).Cast<EnumValue.Value>().ToList();
        Assert.Equal([(0, "None"), (1, "Some Kind")], values.Select(v => (v.Item1, v.Item2.Name)));
        Assert.Equal("Poster", Names(Prop<Property.InterfaceImplementationsProperty>(values[0].Item3, "Implementation").Item2.Head.Right));
        Assert.Equal(50100, Assert.IsType<EnumValue.Value>(Assert.IsType<AlObject.EnumExtension>(objects[3]).Item4.Item2).Item1);
        var addIn = Assert.IsType<AlObject.ControlAddIn>(objects[4]);
        Assert.Equal(["a.js", "b.js"], Prop<Property.StringListProperty>(addIn.Item2.Item1, "Scripts").Item2);
        Assert.Equal("Ready", Assert.IsType<EventDeclaration.Event>(addIn.Item2.Item3).Item2.Name);
        Assert.Equal(ObjectType.Page, Prop<Property.ObjectReferenceProperty>(Assert.IsType<AlObject.Profile>(objects[5]).Item2, "RoleCenter").Item2.Type);
        Assert.Equal(ObjectType.PermissionSet, Prop<Property.ObjectReferencesProperty>(Assert.IsType<AlObject.PermissionSet>(objects[7]).Item3, "IncludedPermissionSets").Item2.Head.Type);
        var type = Assert.IsType<DotNetTypeDeclaration.Type>(Assert.IsType<DotNetAssembly.Assembly>(Assert.IsType<AlObject.DotNet>(objects[10]).Item2.Item2).Item3);
        Assert.Equal(("StringBuilder", "System.Text.StringBuilder"), (type.Item1.Name, Assert.IsType<Expression.IdentifierReference>(type.Item2).Item.Name));
    }

    [Fact]
    public void ADefinedSymbolDecidesWhichIfBranchIsRead()
    {
        const string al = """
            table 50100 T
            {
                fields
                {
            #if CLEAN
                    field(1; New; Integer) { }
            #elif not LEGACY
                    field(2; Middle; Integer) { }
            #else
                    field(3; Old; Integer) { }
            #endif
                }
            }
            """;
        string Field(params string[] symbols) =>
            Assert.IsType<Field._Field>(Assert.IsType<AlObject.Table>(Parse(al, symbols).Single()).Item3.Item2.Item1).Item.Item1.Item3.Name;
        Assert.Equal("New", Field("CLEAN"));
        Assert.Equal("Middle", Field());
        Assert.Equal("Old", Field("LEGACY"));
    }

    [Fact]
    public void ASyntaxErrorNamesItsPosition()
    {
        var error = Assert.Throws<SyntaxErrorException>(() => Parse("table 50100 T\n{\n    fields\n    {\n        field(1 Name; Integer) { }\n    }\n}"));
        Assert.Equal((5, 17), (error.Position.Line, error.Position.Column));
        var inValue = Assert.Throws<SyntaxErrorException>(() => Parse("table 50100 T\n{\n    DataCaptionFields = \"No.\" Name;\n}"));
        Assert.Equal((3, 31), (inValue.Position.Line, inValue.Position.Column));
    }
}
