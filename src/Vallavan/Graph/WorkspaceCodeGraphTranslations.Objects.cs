/*
 * Translates one AL object into graph nodes and edges by running one fold over the object.
 * objectFold gives each syntax case a handler that writes to the graph writer. Many handlers
 * receive the same four index dictionaries, keyed by the start index of a declared or used name.
 * translateObject creates those dictionaries inside an ObjectTranslation record and hands the same
 * instances to objectFold. The handlers therefore fill them while the fold runs. The finished
 * record carries the object's node and the filled indexes, which writeReferenceEdges later reads,
 * for example Declarations by a field's start and Identifiers by a call name's start.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Syntax;
using N = System.Collections.Immutable.ImmutableList<Vallavan.Graph.SyntaxNode>;
using Steps = Microsoft.FSharp.Collections.FSharpList<SyntaxTranslation.Step>;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;

namespace Vallavan.Graph;

// The entry that translates one AL object: the fold over the object wired to the closures of the
// slices, one per syntax case.
public static partial class WorkspaceCodeGraphTranslations
{
    /// <summary>What the translation of one object leaves for the second pass: its node and its
    /// per-object indexes (by the start of the declaring or used name).</summary>
    public sealed record ObjectTranslation(SyntaxNode Node, Dictionary<int, int> Declarations, Dictionary<int, int> Identifiers,
        Dictionary<int, FSharpList<int>> FlowExpressions, Dictionary<int, FSharpList<TableRelation>> TableRelations);

    /// <summary>An object's members: its global variables, then its procedures, then its events.</summary>
    internal sealed class MembersConcatenation : OptimizedClosures.FSharpFunc<Steps, Folded<FSharpList<VariableDeclarations>, N>, Folded<ProcedureDeclaration, N>, Folded<EventDeclaration, N>, Ps, N>
    {
        /// <summary>
        /// The concatenation keeps no state of its own, so one shared instance is enough;
        /// objectFold assigns it to every fold's Members handler.
        /// </summary>
        internal static readonly MembersConcatenation Instance = new();
        /// <summary>
        /// Ignores the step list and the positions and only joins the already folded member
        /// results, global variables first, then procedures, then events. For example, 2 variable
        /// nodes, 3 procedure nodes and 1 event node give one list of 6 in that order. AddRange on
        /// an ImmutableList returns a new list, so vacc.Result itself stays unchanged. Any of the
        /// three inputs may be empty, and the other two still come through in the same order.
        /// </summary>
        public override N Invoke(Steps steps, Folded<FSharpList<VariableDeclarations>, N> vacc, Folded<ProcedureDeclaration, N> pacc, Folded<EventDeclaration, N> eacc, Ps positions) =>
            vacc.Result.AddRange(pacc.Result).AddRange(eacc.Result);
    }

    /// <summary>The fold over one object, its handlers the translation's closures.</summary>
    internal static ObjectFold<N> objectFold(ICodeGraphWriter w, GraphDetailingOptions o, BuildContext context, int currentObject, AlObject alObject,
        Dictionary<int, int> declarationIndex, Dictionary<int, int> identifierIndex, Dictionary<int, FSharpList<int>> flowExpressionIndex,
        Dictionary<int, FSharpList<TableRelation>> tableRelationIndex) => new()
    {
        Code = codeFold(w, o, context, currentObject, declarationIndex, identifierIndex),
        Empty = EmptyStepListFolder.Instance,
        Identifier = new IdentifierReferenceTranslation(w, o, identifierIndex), IdentifiersCons = new IdentifierListConcatenation(),
        QualifiedNameCons = new QualifiedNameConcatenation(),
        // Properties.
        PropertySeq = PropertyListMerger.Instance, PropertyBlock = PropertyResultSelector.Instance,
        LabelProperty = new PropertyInvokeState(w, o), OptionValuesProperty = new PropertyValuesBuilder(w, o),
        MultiLanguageProperty = new PropertyAliasBuilder(w, o), InterfaceImplementationsProperty = new InterfaceImplementationsBuilder(currentObject, w, context, o),
        IntegerProperty = new PropertyNumberBuilder(w, o), BooleanProperty = new PropertyFlagBuilder(w, o),
        ObjectReferenceProperty = new PropertyObjectReferenceBuilder(currentObject, w, context, o, declarationIndex, identifierIndex),
        ObjectReferencesProperty = new PropertyObjectReferencesBuilder(currentObject, w, context, o),
        PermissionsProperty = new PropertyPermissionBuilder(w, o),
        ExpressionProperty = new PropertyExpressionBuilderFactory(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        PageFieldReferenceProperty = new PropertyDeclarationFactory(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        TableRelationProperty = new TableRelationPropertyBuilder(w, o, tableRelationIndex), ViewProperty = new ViewExpressionPropertyBuilder(w, o),
        OrderByProperty = new OrderByPropertyBuilder(w, o), ConditionProperty = new ConditionPropertyBuilder(w, o),
        CalcFormulaProperty = new CalcFormulaPropertyBuilder(w, o), FieldListProperty = new FieldListPropertyBuilder(w, o),
        EnumLiteralProperty = new IdentifierPropertyBuilder(w, o), LiteralProperty = new PropertyValueNodeWriter(w, o),
        StringLiteralProperty = new PropertyTextNodeWriter(w, o), StringListProperty = new PropertyStringListWriter(w, o),
        NameProperty = EmptyPropertyResult.Instance, TriggerProperty = new MethodDeclarationFactory(w, o, declarationIndex, identifierIndex),
        PermissionSeq = PermissionListMerger.Instance, Permission = new PermissionNodeWriter(currentObject, w, context, o),
        // Table relations, conditions, filters, calc formulas, sorting.
        TableRelationsCons = TableRelationCombiner.Instance, TableRelation = new TableRelationWriter(w, o),
        ConditionsCons = ConditionCombiner.Instance, Condition = new ConditionWriter(w, o, flowExpressionIndex),
        ConditionConst = new ConditionConstWriter(w, o), ConditionFilter = new ConditionFilterWriter(w, o),
        ConditionField = new FieldFilterConditionWriter(w, o, flowExpressionIndex), ConditionDataItemField = new DataItemFieldConditionWriter(w, o, flowExpressionIndex),
        FilterValue = EmptyExpressionHandler.Instance, FilterNull = NullExpressionHandler.Instance, FilterUnary = EmptyOperatorHandler.Instance,
        FilterRange = EmptyBinaryExpressionHandler.Instance, FilterBinary = EmptyFilterBinaryHandler.Instance,
        CalcFormula = new CalcFormulaDetailer(currentObject, w, context, o, flowExpressionIndex),
        OrderByCons = OrderByConcatenator.Instance, OrderBy = new OrderByDirectionFolder(w, o, flowExpressionIndex),
        ViewExpression = new ViewExpressionFolder(w, o, flowExpressionIndex),
        Members = MembersConcatenation.Instance,
        // Tables.
        Fields = new FieldResultSelector(), FieldSeq = FieldCombiner.Instance, Field = new FieldTranslator(w, o, declarationIndex, identifierIndex),
        FieldModification = new FieldAccessTranslation(w, o), Keys = KeyPassThrough.Instance, KeySeq = KeyCombiner.Instance,
        Key = new KeyTranslatorFactory(w, o, declarationIndex, identifierIndex), FieldGroups = new FieldGroupResultSelector(),
        FieldGroupSeq = new FieldGroupConcatenation(), FieldGroup = new FieldGroupDeclarationBuilder(w, o, declarationIndex, identifierIndex),
        FieldGroupModification = new FieldGroupModificationBuilder(w, o), SystemField = NoOpSystemFieldTranslator.Instance,
        SystemFieldsCons = SystemFieldListCombiner.Instance, TableBody = SectionFolderFactory.Instance,
        Table = new ObjectEdgeWriterFactory(currentObject, alObject, w, context, o), TableExtension = new ObjectReferenceEdgeWriterFactory(currentObject, alObject, w, context, o),
        // Enums.
        EnumValueSeq = EnumValueConcatenator.Instance, EnumValue = new EnumValueFolder(w, declarationIndex, identifierIndex),
        EnumBody = new EnumMemberCombiner(), Enum = new EnumValueEdgeWriterFactory(currentObject, alObject, w, context, o),
        EnumExtension = new EnumExtensionEdgeWriterFactory(currentObject, alObject, w, context, o),
        // Queries.
        QueryElements = new QueryElementsTranslation(w), QueryElementSeq = new QueryElementConcatenation(),
        QueryElement = new AbstractQueryElementResultSelector(), QueryDataItem = new QueryElementDeclaration(currentObject, w, context, declarationIndex, identifierIndex),
        QueryColumn = new FieldDeclarationWithOptionBuilder(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        QueryFilter = new FieldDeclarationBuilder(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        QueryBody = ElementNodeCombiner.Instance, Query = new QueryElementEdgeWriter(currentObject, alObject, w, context, o),
        // XmlPorts.
        XmlPortSchema = new XmlPortSchemaBuilder(w, o), XmlPortNodeSeq = XmlPortNodeConcatenator.Instance, XmlPortNode = XmlPortNodePassThrough.Instance,
        XmlPortTableElement = new XmlPortObjectBuilder(currentObject, w, context, o, declarationIndex, identifierIndex),
        XmlPortTextElement = new XmlPortNodeBuilder(w, o),
        XmlPortFieldElement = new XmlPortExpressionBuilder(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        XmlPortTextAttribute = new PropertyDeclarationBuilder(w),
        XmlPortFieldAttribute = new ExpressionXmlPortBuilder(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        XmlPortBody = new ObjectMembersFolder(), XmlPort = new ObjectEdgeWriter5(currentObject, alObject, w, context, o),
        // Request pages.
        RequestPage = new RequestPageWriterFactory(w), RequestPageExtension = new RequestPageFactory(w),
        // Pages.
        PageLayout = new PageLayoutNodeWriter(w), ControlAreaSeq = PageControlAreaMerger.Instance,
        ControlArea = new PageControlAreaBuilder(w, declarationIndex, identifierIndex), ControlSeq = PageControlConcatenator.Instance,
        Control = ConcretePageControlSelector.Instance, NestedControl = PageControlSelector.Instance,
        LabelControl = new IdentifierPageControlBuilder(w, declarationIndex, identifierIndex),
        FieldControl = new ExpressionPageControlBuilder(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        SystemPartControl = new TypedPageControlBuilder(w, declarationIndex, identifierIndex),
        ChartPartControl = new SecondTypedPageControlBuilder(w, declarationIndex, identifierIndex),
        PartControl = new ObjectReferencePageControlBuilder(currentObject, w, context, declarationIndex, identifierIndex),
        UserControl = new PageControlBuilder(currentObject, w, context, declarationIndex, identifierIndex),
        GroupControl = new PageGroupBuilder(w, declarationIndex, identifierIndex),
        PageActions = new PageActionsNodeWriter(w), ActionAreaSeq = new ConcatNodeListsFunction(),
        ActionArea = new PageActionAreaWriter(w, declarationIndex, identifierIndex), ActionSeq = PageActionMerger.Instance,
        Action = ConcreteActionPassthrough.Instance, PlainAction = new PropertyActionBuilder(w, declarationIndex, identifierIndex),
        CustomAction = new PlainActionBuilder(w, declarationIndex, identifierIndex), FileUploadAction = new DefaultActionBuilder(w, declarationIndex, identifierIndex),
        SystemAction = new ValueActionBuilder(w, declarationIndex, identifierIndex), SeparatorAction = new SimpleActionBuilder(w, declarationIndex, identifierIndex),
        GroupAction = new NestedActionBuilder(w, declarationIndex, identifierIndex), ActionRef = new ReferencingActionBuilder(w, o, declarationIndex, identifierIndex),
        PageViews = new PageViewsNodeWriter(w), PageViewsCons = new ConcatPageViewListsFunction(), PageView = new PageViewWriter(w, declarationIndex, identifierIndex),
        AnalysisViews = new AnalysisViewsNodeWriter(w), AnalysisViewsCons = new ConcatAnalysisViewListsFunction(),
        AnalysisView = new AnalysisViewWriter(w, declarationIndex, identifierIndex),
        PageBody = PageCombiner.Instance, Page = new PageEdgeWriter(currentObject, alObject, w, context, o),
        // Page extensions and customizations.
        ExtensionLayout = new PageExtensionLayoutWriter(w, o), ControlChangeSeq = ControlChangeMerger.Instance, ControlChange = ControlChangeResultSelector.Instance,
        AddControl = new PageControlWriter(w, o), MoveControl = new PageControlExpressionWriter(w, o), ModifyControl = new PageControlPropertyWriter(w, o),
        ExtensionActions = new ActionsNodeBuilder(w, o), ActionChangeSeq = ConcatNodeListsFolder.Instance, ActionChange = ActionChangeResultSelector.Instance,
        AddAction = new PageActionWriter(w, o), MoveAction = new PageActionExpressionWriter(w, o), ModifyAction = new PageActionControlWriter(w, o),
        ExtensionViews = new PageExtensionViewsNodeBuilder(w, o), ViewChangeSeq = ViewChangeListConcatenator.Instance,
        ViewChange = ConcreteViewChangeResultSelector.Instance, AddViews = new PageViewChangeBuilder(w), MoveViews = new PageViewExpressionBuilder(w, o),
        ModifyView = new PageViewPropertyBuilder(w, o), ExtensionAnalysisViews = new AnalysisViewsNodeBuilder(w, o),
        AnalysisViewChangesCons = AnalysisViewChangeListConcatenator.Instance, AddAnalysisViews = new AnalysisViewBuilder(w),
        MoveAnalysisViews = new AnalysisViewExpressionBuilder(w, o), ModifyAnalysisView = new AnalysisViewPropertyBuilder(w, o),
        PageExtensionBody = PageExtensionCombiner.Instance, PageExtension = new ObjectEdgesFactory(currentObject, alObject, w, context, o),
        PageCustomizationBody = ExtensionNodesFactory.Instance, PageCustomization = new ObjectTranslationFunction(currentObject, alObject, w, context),
        // Reports and report extensions.
        DataSet = new ReportDataSetBuilder(w), DataItemsSeq = ReportDataItemsListConcatenator.Instance,
        DataItem = new ElementFolder(currentObject, w, context, declarationIndex, identifierIndex), ElementSeq = ElementsMerger.Instance,
        Element = ElementResultSelector.Instance, Column = new ExpressionFolder(w, o, declarationIndex, identifierIndex, flowExpressionIndex),
        ColumnSeq = ColumnsMerger.Instance, Rendering = new LayoutNodeBuilder(w), LayoutSeq = LayoutsMerger.Instance,
        Layout = new LayoutDeclarationBuilder(w, declarationIndex, identifierIndex), Labels = new LabelsNodeBuilder(w), LabelSeq = LabelsMerger.Instance,
        Label = new LabelDeclarationBuilder(w, declarationIndex, identifierIndex), MultiLanguageLabel = new IdentifierDeclarationMapper(w, o, declarationIndex, identifierIndex),
        DataSetChangeSeq = DataSetChangeCombiner.Instance, DataSetChange = new ReportDataSetTranslator(w), AddColumns = new AddColumnsTranslator(w, o),
        AddDataItems = new PositionedDataItemTranslator(w, o), ModifyDataItem = new ModifyDataItemTranslator(w, o),
        ReportBody = ReportCombiner.Instance, Report = new ReportEdgeWriter(currentObject, alObject, w, context, o),
        ReportExtensionBody = ReportExtensionCombiner.Instance, ReportExtension = new ObjectNodeBuilder(currentObject, alObject, w, context, o),
        // Codeunits, interfaces, control add-ins, profiles, permission sets, entitlements, dotnet.
        CodeunitBody = PropertyResultMerger.Instance, Codeunit = new ObjectDetailFactory(currentObject, alObject, w, context, o),
        InterfaceBody = ProcedureResultMerger.Instance, Interface = new ProcedureTranslationFactory(currentObject, alObject, w, context),
        ControlAddInBody = new MemberCombiner(), ControlAddIn = new EventEdgeWriter(currentObject, alObject, w, context),
        Profile = new PropertyEdgeFolder(currentObject, alObject, w, context), ProfileExtension = new ConditionalPropertyFolder(currentObject, alObject, w, context, o),
        PermissionSet = new OptionalPropertyFolder(currentObject, alObject, w, context, o), PermissionSetExtension = new PropertyFolderFactory(currentObject, alObject, w, context, o),
        Entitlement = new DetailedPropertyFolder(currentObject, alObject, w, context, o),
        AssemblySeq = AssemblyResultMerger.Instance, Assembly = new AssemblyNodeBuilder(w), DotNetTypeSeq = TypeResultMerger.Instance,
        DotNetType = new ReferenceTranslationFactory(currentObject, w, context), DotNetBody = ObjectListMerger.Instance,
        DotNet = new DotNetAssemblyEdgeFolder(currentObject, alObject, w, context, o),
    };

    /// <summary>Translates one object into the graph: its node (with its parts) and the indexes
    /// the second pass reads. currentObject is the object's symbol.</summary>
    public static ObjectTranslation translateObject(ICodeGraphWriter w, GraphDetailingOptions o, BuildContext context, int currentObject, AlObject alObject)
    {
        // The four dictionaries start empty, and Node stays at its default until the with
        // expression below replaces it. Creating the record first gives the fold's handlers real
        // dictionary instances to write into. Because the record holds those same instances,
        // whatever the handlers add is visible through it after the fold, with no copying back.
        var result = new ObjectTranslation(default, new(), new(), new(), new());
        // Passes the record's own dictionaries, not new ones, so that index entries written during
        // the fold end up in the returned translation. If different dictionaries were passed here,
        // the second pass would find Declarations, Identifiers, FlowExpressions and TableRelations
        // empty for this object.
        var fold = objectFold(w, o, context, currentObject, alObject, result.Declarations, result.Identifiers, result.FlowExpressions, result.TableRelations);
        // The fold starts from an empty step list, and all writes to w and to the index
        // dictionaries happen during this call. The node list the fold returns goes through
        // ResultCollection.exactlyOne to become Node. The record's with expression makes a shallow
        // copy, so the copy keeps references to the dictionaries the fold has just filled rather
        // than empty ones.
        return result with { Node = ResultCollection.exactlyOne(fold.Fold(Steps.Empty, alObject).Result) };
    }
}
