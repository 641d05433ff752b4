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
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;

namespace Vallavan.Tests;

// The objects are built from the syntax tree types; once the AL object parser exists they should be
// parsed from AL text instead (all three tests).
public class SemanticsTests
{
    private static Identifier Id(string name) => new(name, new Position(0, 0, 0, 0));

    private static FSharpList<T> List<T>(params T[] items) => ListModule.OfArray(items);

    private static Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, Ps> Members(ProcedureDeclaration procedures) =>
        Tuple.Create(FSharpList<VariableDeclarations>.Empty, procedures, (EventDeclaration)new EventDeclaration.Empty(), Ps.Empty);

    private static ProcedureDeclaration.Procedure Procedure(string name, ParameterDeclaration parameters) =>
        new(ProcedureScope.Global, FSharpList<Annotation>.Empty, Id(name), parameters, null,
            Tuple.Create<FSharpOption<VariableDeclarations>, Statement, Ps>(null, new Statement.Empty(), Ps.Empty), Ps.Empty);

    private static Property Caption(string text) =>
        new Property.LabelProperty(Tuple.Create<Identifier, string, FSharpOption<LabelAttributes>, Ps>(Id("Caption"), text, null, Ps.Empty));

    private static NodePath Object(AlObject o) => NodePath.NewObjectStep(new SemanticAnalysis.Step<AlObject>(o, null));

    [Fact]
    public void NodePathContextBuilderRecordsKeyFieldGroupPageViewAndReportColumnAndTellsTheCallback()
    {
        var seen = new List<NodePath>();
        var options = new NodePathContextBuilderOptions(true, false, FSharpOption<FSharpFunc<NodePath, Unit>>.Some(FSharpFunc<NodePath, Unit>.FromConverter(p => { seen.Add(p); return null; })));
        var table = Object(new AlObject.Codeunit(1, "T", FSharpList<ObjectReference>.Empty, Tuple.Create<Property, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, Ps>>(new Property.Empty(), Members(new ProcedureDeclaration.Empty())), Ps.Empty));

        var key = new NodePathContextBuilder.KeyPath(options).Invoke(new Key._Key((true, Id("PK"), List(Id("No.")), new Property.Empty(), Ps.Empty)), table);
        var group = new NodePathContextBuilder.FieldGroupPath(options).Invoke(new FieldGroup._FieldGroup(null, Id("DropDown"), List(Id("No."), Id("Name")), new Property.Empty(), Ps.Empty), table);
        var view = new NodePathContextBuilder.PageViewPath(options).Invoke(Tuple.Create<Identifier, Property, FSharpOption<PageExtensionLayout>, Ps>(Id("Open"), new Property.Empty(), null, Ps.Empty), table);
        var column = new NodePathContextBuilder.ReportColumnPath(options).Invoke(new ReportColumn(Id("CustNo"), new Expression.Name("No.", Ps.Empty), new Property.Empty(), new Position(0, 0, 0, 0), Ps.Empty), table);
        var unchanged = new NodePathContextBuilder.KeyPath(options).Invoke(new Key.Empty(), table);

        Assert.Equal("PK", Assert.IsType<NodePath.KeyStep>(key).item.node.key.Name);
        Assert.Equal(List(Id("No."), Id("Name")), Assert.IsType<NodePath.FieldGroupStep>(group).item.node.fields);
        Assert.Equal("Open", Assert.IsType<NodePath.PageViewStep>(view).item.node.Name);
        Assert.Equal("CustNo", Assert.IsType<NodePath.ReportColumnStep>(column).item.node.Name);
        Assert.Same(table, column.TryUp.Item);
        Assert.Same(table, unchanged);
        Assert.Equal(new[] { key, group, view, column }, seen);
    }

    private sealed class Namespaces : IPrismPathSymbols
    {
        public FSharpOption<QualifiedName> TryNamespace(int objectSymbol) =>
            objectSymbol == 7 ? FSharpOption<QualifiedName>.Some(new QualifiedName(ImmutableArray.Create(Id("Contoso"), Id("Sales")))) : null;
    }

    [Fact]
    public void PrismPathOfAVariableInAnOverloadedProcedureReadsCodeunitProcedureOverloadIndexAndVariable()
    {
        var first = Procedure("DoIt", new ParameterDeclaration.Empty());
        var second = Procedure("doit", new ParameterDeclaration.Parameter(ParameterEvaluation.ByValue, Id("Count"), new TypeDefinition.Simple(Id("Integer"), null, Ps.Empty), Ps.Empty));
        var codeunit = new AlObject.Codeunit(50100, "My Codeunit", FSharpList<ObjectReference>.Empty,
            Tuple.Create(new Property.Empty() as Property, Members(new ProcedureDeclaration.Seq(first, new ProcedureDeclaration.Seq(Procedure("Other", new ParameterDeclaration.Empty()), second)))), Ps.Empty);
        var procedure = NodePath.NewProcedureStep(new SemanticAnalysis.Step<ProcedureDeclaration>(second, Object(codeunit)));
        var variable = NodePath.NewVariableStep(new SemanticAnalysis.Step<SemanticAnalysis.VariableStep>(
            new SemanticAnalysis.VariableStep(new TypedIdentifier(Id("Customer"), new TypeDefinition.Simple(Id("Integer"), null, Ps.Empty))), procedure));

        var path = PrismPathResolution.resolve(new Namespaces(), PrismPathNaming.Qualified, new SymbolNodePath(7, variable));

        Assert.Equal(new[]
        {
            new PrismPathStep(PrismPathStepKind.Codeunit, PrismPathStepValue.NewName("Contoso.Sales.\"My Codeunit\"")),
            new PrismPathStep(PrismPathStepKind.Procedure, PrismPathStepValue.NewName("doit")),
            new PrismPathStep(PrismPathStepKind.OverloadIndex, PrismPathStepValue.NewIndex(1)),
            new PrismPathStep(PrismPathStepKind.Variable, PrismPathStepValue.NewName("Customer")),
        }, path);
        // Without overloads there is no index step.
        var other = NodePath.NewProcedureStep(new SemanticAnalysis.Step<ProcedureDeclaration>(first, Object(codeunit with { Item4 = Tuple.Create(new Property.Empty() as Property, Members(first)) })));
        Assert.Equal(2, PrismPathResolution.resolve(null, PrismPathNaming.Unqualified, new SymbolNodePath(7, other)).Count());
    }

    [Fact]
    public void TranslationIdsOfATableFieldCaptionAndAPageActionCaptionHaveTheXliffSegments()
    {
        var table = Object(new AlObject.Table(50100, "MyTable", null, FSharpList<SystemField>.Empty, Ps.Empty));
        var field = NodePath.NewFieldStep(new SemanticAnalysis.Step<Tuple<int, bool, Identifier, TypeDefinition>>(
            Tuple.Create(1, true, Id("MyField"), (TypeDefinition)new TypeDefinition.Text(FSharpOption<int>.Some(50), Ps.Empty)), table));
        var fieldCaption = NodePath.NewPropertyStep(new SemanticAnalysis.Step<Property>(Caption("My Field"), field));
        var page = Object(new AlObject.Page(50100, "MyPage", null, Ps.Empty));
        var action = NodePath.NewPageActionStep(new SemanticAnalysis.Step<SemanticAnalysis.PageActionStep>(
            new SemanticAnalysis.PageActionStep(new ConcretePageAction.Action(Id("MyAction"), Caption("Do it"))), page));
        var actionCaption = NodePath.NewPropertyStep(new SemanticAnalysis.Step<Property>(Caption("Do it"), action));

        var fieldId = new TranslationIdBuilder();
        Typex_Xliff_Semantics.appendToTranslationId(fieldId, fieldCaption);
        var actionId = new TranslationIdBuilder();
        Typex_Xliff_Semantics.appendToTranslationId(actionId, actionCaption);
        var ownSegment = new TranslationIdBuilder();
        Typex_Xliff_Semantics.appendToTranslationId(ownSegment, actionCaption, FSharpOption<bool>.Some(false));

        Assert.Equal("Table MyTable - Field MyField - Property Caption", fieldId.ToString());
        Assert.Equal("Page MyPage - Action MyAction - Property Caption", actionId.ToString());
        Assert.Equal("Property Caption", ownSegment.ToString());
    }
}
