/*
 * Exercises the semantic layer on small AL snippets parsed in memory: building NodePath steps with
 * NodePathContextBuilder, resolving a PrismPath for a variable inside an overloaded procedure, and
 * forming XLIFF translation ids for captions. Parse returns the single object that AlObjectParser
 * yields with no preprocessor symbols or directives. ObjectPath and PropertyPath then build
 * NodePath chains by hand, each Step holding its node and its parent, with the object step as a
 * root whose parent is null. Procedures flattens the Seq tree of procedure declarations so a test
 * can pick an overload by index.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using Vallavan.Semantics.Xliff;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Syntax.Xliff;
using Xunit;
using NodePath = Vallavan.Semantics.SemanticAnalysis.NodePath;

namespace Vallavan.Tests;

public class SemanticsTests
{
    /// <summary>
    /// Fails the test if the snippet yields no object, several objects or an object of another
    /// kind.
    /// </summary>
    private static T Parse<T>(string al) where T : AlObject =>
        Assert.IsType<T>(Assert.Single(AlObjectParser.Parse(al, SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty)));

    private static NodePath ObjectPath(AlObject o) => NodePath.NewObjectStep(new SemanticAnalysis.Step<AlObject>(o, null));

    private static NodePath PropertyPath(Property p, NodePath parent) => NodePath.NewPropertyStep(new SemanticAnalysis.Step<Property>(p, parent));

    /// <summary>
    /// Walks depth first, left subtree before right; any case other than Seq and Procedure
    /// contributes nothing.
    /// </summary>
    private static IEnumerable<ProcedureDeclaration.Procedure> Procedures(ProcedureDeclaration p) => p switch
    {
        ProcedureDeclaration.Seq s => Procedures(s.Item1).Concat(Procedures(s.Item2)),
        ProcedureDeclaration.Procedure x => new[] { x },
        _ => [],
    };

    [Fact]
    public void NodePathContextBuilderRecordsKeyFieldGroupPageViewAndReportColumnAndTellsTheCallback()
    {
        var table = Parse<AlObject.Table>("table 50100 MyTable { fields { field(1; MyField; Integer) { } field(2; Name; Text[50]) { } } keys { key(PK; MyField) { } } fieldgroups { fieldgroup(DropDown; MyField, Name) { } } }");
        var page = Parse<AlObject.Page>("page 50100 MyPage { views { view(Open) { } } }");
        var report = Parse<AlObject.Report>("report 50100 MyReport { dataset { dataitem(Cust; Customer) { column(CustNo; \"No.\") { } } } }");
        var seen = new List<NodePath>();
        // The callback records every NodePath the builders report and returns null as F#'s Unit.
        var options = new NodePathContextBuilderOptions(true, false, FSharpOption<FSharpFunc<NodePath, Unit>>.Some(FSharpFunc<NodePath, Unit>.FromConverter(p => { seen.Add(p); return null; })));
        var root = ObjectPath(table);

        var key = new NodePathContextBuilder.KeyPath(options).Invoke(table.Item3.Item3.Item1, root);
        // An empty key yields the root itself, and the last assertion shows the callback is not
        // told about it.
        var unchanged = new NodePathContextBuilder.KeyPath(options).Invoke(new Key.Empty(), root);
        var group = new NodePathContextBuilder.FieldGroupPath(options).Invoke(table.Item3.Item4.Value.Item1, root);
        var view = new NodePathContextBuilder.PageViewPath(options).Invoke(page.Item3.Item4.Value.Item.Head, root);
        // The casts walk from the dataset's only data item to its only element, the CustNo column.
        var dataItem = ((ReportDataItems.DataItem)report.Item3.Item2.Value.Item1).Item;
        var column = ((ReportElement.Column)((ReportDataItemElement.Element)dataItem.Elements).Item).Item;
        var columnPath = new NodePathContextBuilder.ReportColumnPath(options).Invoke(column, root);

        Assert.Equal("PK", Assert.IsType<NodePath.KeyStep>(key).item.node.key.Name);
        Assert.Same(root, unchanged);
        Assert.Equal(new[] { "MyField", "Name" }, Assert.IsType<NodePath.FieldGroupStep>(group).item.node.fields.Select(f => f.Name));
        Assert.Equal("Open", Assert.IsType<NodePath.PageViewStep>(view).item.node.Name);
        Assert.Equal("CustNo", Assert.IsType<NodePath.ReportColumnStep>(columnPath).item.node.Name);
        // The column step's parent is the root passed in, not a data item step.
        Assert.Same(root, columnPath.TryUp.Item);
        // The callback order matches the call order, and the Key.Empty call is absent from it.
        Assert.Equal(new[] { key, group, view, columnPath }, seen);
    }

    /// <summary>
    /// Only object symbol 7 has a namespace (Contoso); every other symbol returns null, which F#
    /// reads as None.
    /// </summary>
    private sealed class Namespaces : IPrismPathSymbols
    {
        public FSharpOption<QualifiedName> TryNamespace(int objectSymbol) => objectSymbol != 7 ? null :
            FSharpOption<QualifiedName>.Some(new QualifiedName(ImmutableArray.Create(new Identifier("Contoso", new Position(0, 0, 0, 0)))));
    }

    [Fact]
    public void PrismPathOfAVariableInAnOverloadedProcedureReadsCodeunitProcedureOverloadIndexAndVariable()
    {
        var codeunit = Parse<AlObject.Codeunit>(@"codeunit 50100 ""My Codeunit""
        {
            procedure DoIt() begin end;
            procedure Other() begin end;
            procedure DoIt(Count: Integer)
            var
                Customer: Record Customer;
            begin
            end;
        }");
        // Index 2 is the DoIt(Count) overload that declares the Customer local, which the next
        // line reads.
        var procedures = Procedures(codeunit.Item4.Item2.Item2).ToList();
        var local = (VariableDeclaration.Variable)procedures[2].Item6.Item1.Value.Declaration;
        var procedure = NodePath.NewProcedureStep(new SemanticAnalysis.Step<ProcedureDeclaration>(procedures[2], ObjectPath(codeunit)));
        var variable = NodePath.NewVariableStep(new SemanticAnalysis.Step<SemanticAnalysis.VariableStep>(
            new SemanticAnalysis.VariableStep(new TypedIdentifier(local.Item2, local.Item3)), procedure));

        // Qualified naming prefixes the codeunit with its namespace and quotes the name that has a
        // space; the second DoIt gets overload index 1.
        var path = PrismPathResolution.resolve(new Namespaces(), PrismPathNaming.Qualified, new SymbolNodePath(7, variable));

        Assert.Equal(new[]
        {
            new PrismPathStep(PrismPathStepKind.Codeunit, PrismPathStepValue.NewName("Contoso.\"My Codeunit\"")),
            new PrismPathStep(PrismPathStepKind.Procedure, PrismPathStepValue.NewName("DoIt")),
            new PrismPathStep(PrismPathStepKind.OverloadIndex, PrismPathStepValue.NewIndex(1)),
            new PrismPathStep(PrismPathStepKind.Variable, PrismPathStepValue.NewName("Customer")),
        }, path);
        // A procedure without overloads gets no index step.
        var other = NodePath.NewProcedureStep(new SemanticAnalysis.Step<ProcedureDeclaration>(procedures[1], ObjectPath(codeunit)));
        // Unqualified naming with null symbols still resolves, giving two steps: the codeunit and
        // Other.
        Assert.Equal(2, PrismPathResolution.resolve(null, PrismPathNaming.Unqualified, new SymbolNodePath(7, other)).Count());
    }

    [Fact]
    public void TranslationIdsOfATableFieldCaptionAndAPageActionCaptionHaveTheXliffSegments()
    {
        var table = Parse<AlObject.Table>("table 50100 MyTable { fields { field(1; MyField; Text[50]) { Caption = 'My Field'; } } }");
        var field = (Field._Field)table.Item3.Item2.Item1;
        var fieldPath = NodePath.NewFieldStep(new SemanticAnalysis.Step<Tuple<int, bool, Identifier, TypeDefinition>>(field.Item.Item1, ObjectPath(table)));
        var page = Parse<AlObject.Page>("page 50100 MyPage { actions { area(Processing) { action(MyAction) { Caption = 'Do it'; } } } }");
        var area = (PageActionArea.Area)page.Item3.Item3.Value.Item1;
        var action = (ConcretePageAction.Action)((PageAction.Action)area.Item2).Item1;
        var actionPath = NodePath.NewPageActionStep(new SemanticAnalysis.Step<SemanticAnalysis.PageActionStep>(new SemanticAnalysis.PageActionStep(action), ObjectPath(page)));

        var fieldId = new TranslationIdBuilder();
        // The id joins the object, member and property segments with " - ", as the first assertion
        // shows.
        XliffSemanticsExtensions.appendToTranslationId(fieldId, PropertyPath(field.Item.Item2, fieldPath));
        var actionId = new TranslationIdBuilder();
        XliffSemanticsExtensions.appendToTranslationId(actionId, PropertyPath(action.Item2, actionPath));
        var ownSegment = new TranslationIdBuilder();
        // With Some(false) as the third argument only the property's own segment is written.
        XliffSemanticsExtensions.appendToTranslationId(ownSegment, PropertyPath(action.Item2, actionPath), FSharpOption<bool>.Some(false));

        Assert.Equal("Table MyTable - Field MyField - Property Caption", fieldId.ToString());
        Assert.Equal("Page MyPage - Action MyAction - Property Caption", actionId.ToString());
        Assert.Equal("Property Caption", ownSegment.ToString());
    }
}
