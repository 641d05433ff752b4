/*
 * Represents a set of outline node kinds as one 128-bit mask, with one bit per
 * OutlineNodeTypeIndex member, so a single value can carry a node's main kind together with
 * modifier flags such as scope, positioning, obsolete state or abstract markers. Static fields
 * give a single-bit value for every kind plus predefined unions, and the static constructor builds
 * the parallel Names and Types arrays that the comma-separated ToString walks. The Is* properties
 * test bits through Has or Any, the Of* and *To factories turn syntax values into flags, and
 * ToPrettyString maps a mask to a display label by checking kinds in a fixed precedence order.
 */
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using oui = Vallavan.Prism.Mvvm.ViewModels.Al.Outline.OutlineNodeTypeIndex;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.Outline;

using u = UInt64;
using u128 = UInt128;

/// <summary>
/// Immutable value type: every operator and Set, Clear or Toggle returns a new instance, and
/// equality and hashing depend only on the 128-bit Value.
/// </summary>
public readonly struct OutlineNodeTypes : IEquatable<OutlineNodeTypes>
{
    /// <summary>
    /// Enum member names, index-aligned with Types, so Names[i] is the label of the single-bit
    /// value Types[i]; both are filled in the static constructor.
    /// </summary>
    public static readonly ImmutableArray<string> Names;
    /// <summary>
    /// One single-bit value per enum member, in the order System.Enum.GetValues returns them;
    /// AppendCommaSeparatedValues relies on this pairing with Names.
    /// </summary>
    public static readonly ImmutableArray<OutlineNodeTypes> Types;

    /// <summary>
    /// Each of these fields is the single bit at the position of its enum member, for example index
    /// 3 becomes 1 &lt;&lt; 3 = 8. Combined sets further down read these fields, and static
    /// initializers run in textual order, so a set must stay below every field it uses or it would
    /// read a zero value.
    /// </summary>
    public static readonly OutlineNodeTypes TableObject = new(oui.TableObject);
    public static readonly OutlineNodeTypes TableExtensionObject = new(oui.TableExtensionObject);
    public static readonly OutlineNodeTypes PageObject = new(oui.PageObject);
    public static readonly OutlineNodeTypes PageExtensionObject = new(oui.PageExtensionObject);
    public static readonly OutlineNodeTypes PageCustomizationObject = new(oui.PageCustomizationObject);
    public static readonly OutlineNodeTypes EnumObject = new(oui.EnumObject);
    public static readonly OutlineNodeTypes EnumExtensionObject = new(oui.EnumExtensionObject);
    public static readonly OutlineNodeTypes CodeunitObject = new(oui.CodeunitObject);
    public static readonly OutlineNodeTypes InterfaceObject = new(oui.InterfaceObject);
    public static readonly OutlineNodeTypes QueryObject = new(oui.QueryObject);
    public static readonly OutlineNodeTypes ReportObject = new(oui.ReportObject);
    public static readonly OutlineNodeTypes ReportExtensionObject = new(oui.ReportExtensionObject);
    public static readonly OutlineNodeTypes XmlPortObject = new(oui.XmlPortObject);
    public static readonly OutlineNodeTypes ControlAddInObject = new(oui.ControlAddInObject);
    public static readonly OutlineNodeTypes DotNetObject = new(oui.DotNetObject);
    public static readonly OutlineNodeTypes ProfileObject = new(oui.ProfileObject);
    public static readonly OutlineNodeTypes ProfileExtensionObject = new(oui.ProfileExtensionObject);
    public static readonly OutlineNodeTypes PermissionSetObject = new(oui.PermissionSetObject);
    public static readonly OutlineNodeTypes PermissionSetExtensionObject = new(oui.PermissionSetExtensionObject);
    public static readonly OutlineNodeTypes EntitlementObject = new(oui.EntitlementObject);
    public static readonly OutlineNodeTypes Type = new(oui.Type);
    public static readonly OutlineNodeTypes ScopeGlobal = new(oui.ScopeGlobal);
    public static readonly OutlineNodeTypes ScopeLocal = new(oui.ScopeLocal);
    public static readonly OutlineNodeTypes ScopeProtected = new(oui.ScopeProtected);
    public static readonly OutlineNodeTypes ScopeInternal = new(oui.ScopeInternal);
    public static readonly OutlineNodeTypes PositioningBefore = new(oui.PositioningBefore);
    public static readonly OutlineNodeTypes PositioningAfter = new(oui.PositioningAfter);
    public static readonly OutlineNodeTypes PositioningFirst = new(oui.PositioningFirst);
    public static readonly OutlineNodeTypes PositioningLast = new(oui.PositioningLast);
    public static readonly OutlineNodeTypes RequestPage = new(oui.RequestPage);
    public static readonly OutlineNodeTypes TextConstant = new(oui.TextConstant);
    public static readonly OutlineNodeTypes Enum = new(oui.Enum);
    public static readonly OutlineNodeTypes EnumExtension = new(oui.EnumExtension);
    public static readonly OutlineNodeTypes EnumValue = new(oui.EnumValue);
    public static readonly OutlineNodeTypes OptionValue = new(oui.OptionValue);
    public static readonly OutlineNodeTypes DotNetAssembly = new(oui.DotNetAssembly);
    public static readonly OutlineNodeTypes DotNetType = new(oui.DotNetType);
    public static readonly OutlineNodeTypes TableField = new(oui.TableField);
    public static readonly OutlineNodeTypes TableFieldModification = new(oui.TableFieldModification);
    public static readonly OutlineNodeTypes TableFieldGroup = new(oui.TableFieldGroup);
    public static readonly OutlineNodeTypes TableFieldGroupModification = new(oui.TableFieldGroupModification);
    public static readonly OutlineNodeTypes TableKey = new(oui.TableKey);
    public static readonly OutlineNodeTypes Procedure = new(oui.Procedure);
    public static readonly OutlineNodeTypes EventPublisher = new(oui.EventPublisher);
    public static readonly OutlineNodeTypes EventSubscriber = new(oui.EventSubscriber);
    public static readonly OutlineNodeTypes Module = new(oui.Module);
    public static readonly OutlineNodeTypes CompilationUnit = new(oui.CompilationUnit);
    public static readonly OutlineNodeTypes PageView = new(oui.PageView);
    public static readonly OutlineNodeTypes PageViewChange = new(oui.PageViewChange);
    public static readonly OutlineNodeTypes AddViews = new(oui.AddViews);
    public static readonly OutlineNodeTypes ModifyView = new(oui.ModifyView);
    public static readonly OutlineNodeTypes MoveViews = new(oui.MoveViews);
    public static readonly OutlineNodeTypes Parameter = new(oui.Parameter);
    public static readonly OutlineNodeTypes Property = new(oui.Property);
    public static readonly OutlineNodeTypes TableRelation = new(oui.TableRelation);
    public static readonly OutlineNodeTypes Annotation = new(oui.Annotation);
    public static readonly OutlineNodeTypes PageControlGroup = new(oui.PageControlGroup);
    public static readonly OutlineNodeTypes CueGroup = new(oui.CueGroup);
    public static readonly OutlineNodeTypes Fixed = new(oui.Fixed);
    public static readonly OutlineNodeTypes Grid = new(oui.Grid);
    public static readonly OutlineNodeTypes Group = new(oui.Group);
    public static readonly OutlineNodeTypes Repeater = new(oui.Repeater);
    public static readonly OutlineNodeTypes PageControlArea = new(oui.PageControlArea);
    public static readonly OutlineNodeTypes PageLabel = new(oui.PageLabel);
    public static readonly OutlineNodeTypes PagePart = new(oui.PagePart);
    public static readonly OutlineNodeTypes PageField = new(oui.PageField);
    public static readonly OutlineNodeTypes PageChartPart = new(oui.PageChartPart);
    public static readonly OutlineNodeTypes PageSystemPart = new(oui.PageSystemPart);
    public static readonly OutlineNodeTypes PageUserControl = new(oui.PageUserControl);
    public static readonly OutlineNodeTypes PageControlChange = new(oui.PageControlChange);
    public static readonly OutlineNodeTypes AddControls = new(oui.AddControls);
    public static readonly OutlineNodeTypes ModifyControl = new(oui.ModifyControl);
    public static readonly OutlineNodeTypes MoveControls = new(oui.MoveControls);

    public static readonly OutlineNodeTypes PageActionArea = new(oui.PageActionArea);
    public static readonly OutlineNodeTypes PageActionGroup = new(oui.PageActionGroup);
    public static readonly OutlineNodeTypes PageAction = new(oui.PageAction);
    public static readonly OutlineNodeTypes PageActionRef = new(oui.PageActionRef);
    public static readonly OutlineNodeTypes PageCustomAction = new(oui.PageCustomAction);
    public static readonly OutlineNodeTypes PageSystemAction = new(oui.PageSystemAction);
    public static readonly OutlineNodeTypes PageFileUploadAction = new(oui.PageFileUploadAction);
    public static readonly OutlineNodeTypes PageActionSeparator = new(oui.PageActionSeparator);
    public static readonly OutlineNodeTypes PageActionChange = new(oui.PageActionChange);
    public static readonly OutlineNodeTypes AddActions = new(oui.AddActions);
    public static readonly OutlineNodeTypes ModifyAction = new(oui.ModifyAction);
    public static readonly OutlineNodeTypes MoveActions = new(oui.MoveActions);

    public static readonly OutlineNodeTypes ReportDataItem = new(oui.ReportDataItem);
    public static readonly OutlineNodeTypes ReportColumn = new(oui.ReportColumn);
    public static readonly OutlineNodeTypes ReportLayout = new(oui.ReportLayout);
    public static readonly OutlineNodeTypes ReportLabel = new(oui.ReportLabel);
    public static readonly OutlineNodeTypes ReportSection = new(oui.ReportSection);
    public static readonly OutlineNodeTypes ReportSectionControl = new(oui.ReportSectionControl);
    public static readonly OutlineNodeTypes ReportDataItemChange = new(oui.ReportDataItemChange);
    public static readonly OutlineNodeTypes ReportModifyDataItem = new(oui.ReportModifyDataItem);
    public static readonly OutlineNodeTypes ReportAddColumns = new(oui.ReportAddColumns);
    public static readonly OutlineNodeTypes ReportAddDataItems = new(oui.ReportAddDataItems);
    public static readonly OutlineNodeTypes ReportExtensionRequestPage = new(oui.ReportExtensionRequestPage);

    public static readonly OutlineNodeTypes XmlPortNode = new(oui.XmlPortNode);
    public static readonly OutlineNodeTypes XmlPortTableElement = new(oui.XmlPortTableElement);
    public static readonly OutlineNodeTypes XmlPortFieldAttribute= new(oui.XmlPortFieldAttribute);
    public static readonly OutlineNodeTypes XmlPortTextAttribute = new(oui.XmlPortTextAttribute);
    public static readonly OutlineNodeTypes XmlPortFieldElement = new(oui.XmlPortFieldElement);
    public static readonly OutlineNodeTypes XmlPortTextElement = new(oui.XmlPortTextElement);
    public static readonly OutlineNodeTypes Variable = new(oui.Variable);
    public static readonly OutlineNodeTypes Trigger = new(oui.Trigger);
    public static readonly OutlineNodeTypes TriggerEvent = new(oui.TriggerEvent);
    public static readonly OutlineNodeTypes Event = new(oui.Event);

    public static readonly OutlineNodeTypes QueryDataItem = new(oui.QueryDataItem);
    public static readonly OutlineNodeTypes QueryColumn = new(oui.QueryColumn);
    public static readonly OutlineNodeTypes QueryFilter = new(oui.QueryFilter);

    public static readonly OutlineNodeTypes Generic = new(oui.Generic);
    public static readonly OutlineNodeTypes Virtual = new(oui.Virtual);
    public static readonly OutlineNodeTypes Disabled = new(oui.Disabled);
    public static readonly OutlineNodeTypes ObsoletePending = new(oui.ObsoletePending);
    public static readonly OutlineNodeTypes ObsoleteRemoved = new(oui.ObsoleteRemoved);

    public static readonly OutlineNodeTypes NamespaceDeclaration = new(oui.NamespaceDeclaration);
    public static readonly OutlineNodeTypes UsingDirective = new(oui.UsingDirective);
    public static readonly OutlineNodeTypes ExtensionImport = new(oui.ExtensionImport);
    public static readonly OutlineNodeTypes ObjectExtension = new(oui.ObjectExtension);
    public static readonly OutlineNodeTypes ObjectCustomization = new(oui.ObjectCustomization);
    public static readonly OutlineNodeTypes ImplementsInterface = new(oui.ImplementsInterface);
    public static readonly OutlineNodeTypes ExtendsObject = new(oui.ExtendsObject);
    public static readonly OutlineNodeTypes CustomizesObject = new(oui.CustomizesObject);
    public static readonly OutlineNodeTypes InterfaceImplementation = new(oui.InterfaceImplementation);
    public static readonly OutlineNodeTypes Object = new(oui.Object);

    /// <summary>
    /// Empty mask; Has(NoneSet) is true for any value because zero bits are required, while
    /// Any(NoneSet) is always false.
    /// </summary>
    public static readonly OutlineNodeTypes NoneSet = new(u128.Zero);
    /// <summary>
    /// All 128 bits set, including bits with no enum member, so its Count is 128 and ToString lists
    /// only the named bits.
    /// </summary>
    public static readonly OutlineNodeTypes AllSet  = new(~u128.Zero);

    /// <summary>
    /// Union of the top-level object kinds; IsObject tests overlap with it, so one matching object
    /// bit is enough.
    /// </summary>
    public static readonly OutlineNodeTypes ObjectSet =
        TableObject | TableExtensionObject |
        PageObject | PageExtensionObject | PageCustomizationObject |
        EnumObject | EnumExtensionObject |
        CodeunitObject | InterfaceObject |
        QueryObject | ReportObject | ReportExtensionObject | XmlPortObject |
        ControlAddInObject | DotNetObject |
        ProfileObject | ProfileExtensionObject |
        PermissionSetObject | PermissionSetExtensionObject |
        EntitlementObject;

    /// <summary>
    /// Marker and grouping kinds treated as abstract; Concretized and ConcreteSet strip exactly
    /// these bits.
    /// </summary>
    public static readonly OutlineNodeTypes AbstractSet =
        ExtensionImport | ObjectExtension |
        Generic | Virtual | Disabled | ObsoletePending | ObsoleteRemoved |
        EventSubscriber | EventPublisher |
        Object | Module;

    /// <summary>
    /// Every bit except the abstract ones, unnamed high bits included, because it is derived from
    /// AllSet.
    /// </summary>
    public static readonly OutlineNodeTypes ConcreteSet = AllSet & ~AbstractSet;

    /// <summary>
    /// Change-style nodes; ExtensionDeclarationSet below extends this union, so this field must
    /// keep its place above it.
    /// </summary>
    public static readonly OutlineNodeTypes ExtensionConstructSet =
        TableFieldModification |
        PageControlChange |
        PageActionChange |
        ReportDataItemChange |
        ReportExtensionRequestPage;

    /// <summary>
    /// Adds field group modifications, added controls and view changes to the extension constructs;
    /// IsExtensionDeclaration tests overlap with this union.
    /// </summary>
    public static readonly OutlineNodeTypes ExtensionDeclarationSet = ExtensionConstructSet |
        TableFieldGroupModification |
        AddControls |
        PageViewChange;


    /// <summary>
    /// Every bit but the ExtensionImport one, again including bits that have no enum member.
    /// </summary>
    public static readonly OutlineNodeTypes AllExceptExtensionImportSet =
        AllSet & ~ExtensionImport;

    /// <summary>
    /// Control declaration kinds; CollectionType and pluralized ToPrettyString collapse any of them
    /// to one shared group. CueGroup, Fixed, Grid, Group and Repeater are not in this union.
    /// </summary>
    public static readonly OutlineNodeTypes PageControlDeclarationSet =
        PageControlGroup |
        PageControlArea |
        PageLabel |
        PagePart |
        PageField |
        PageChartPart |
        PageSystemPart |
        PageUserControl;

    public static OutlineNodeTypes PageActionDeclarationSet =
        	PageActionArea |
			PageActionGroup |
			PageAction |
			PageActionSeparator |
			PageActionRef |
			PageCustomAction |
			PageSystemAction |
			PageFileUploadAction;

    /// <summary>
    /// Report dataset change kinds; IsReportDataSetChange is true when any one of these bits is
    /// present.
    /// </summary>
    public static readonly OutlineNodeTypes ReportDataSetChangeSet =
        ReportDataItemChange |
        ReportModifyDataItem |
        ReportAddColumns |
        ReportAddDataItems;

    /// <summary>
    /// Data item kinds of reports, queries and XmlPorts, tested with Any by IsDataItem.
    /// </summary>
    public static readonly OutlineNodeTypes DataItemSet =
        ReportDataItem | QueryDataItem | XmlPortNode;
    /// <summary>
    /// Report and query columns, tested with Any by IsColumn.
    /// </summary>
    public static readonly OutlineNodeTypes ColumnSet = ReportColumn | QueryColumn;

    /// <summary>
    /// Fixed sequence of single-flag kinds; the position of an entry in this array is its rank in
    /// the declaration ordering.
    /// </summary>
    public static readonly ImmutableArray<OutlineNodeTypes> DeclarationOrder = 
    [
        ExtendsObject,
        CustomizesObject,
        ImplementsInterface,
        InterfaceImplementation,
        ObjectExtension,
        ObjectCustomization,
        NamespaceDeclaration,
        UsingDirective,
        TriggerEvent,
        Property,
        TableField,
        TableFieldModification,
        TableKey,
        TableFieldGroup,
        TableFieldGroupModification,
        ReportDataItemChange,
        PageControlArea,
        PageControlChange,
        PageAction,
        PageActionChange,
        PageView,
        PageViewChange,
        EnumValue,
        DotNetAssembly,
        ReportDataItem,
        QueryDataItem,
        XmlPortNode,
        RequestPage,
        ReportExtensionRequestPage,
        ReportLayout,
        ReportLabel,
        Trigger,
        TextConstant,
        Variable,
        Procedure,
        Event
    ];

    /// <summary>
    /// Runs after all static field initializers above, so Names and Types are set last; no other
    /// field initializer reads them.
    /// </summary>
    static OutlineNodeTypes()
    {
        List<string> Strs
            = [];
        List<OutlineNodeTypes> OutlineNodeTypess = [];
        // GetValues returns the members sorted by value, so both lists follow bit order and stay
        // aligned by index.
        foreach (OutlineNodeTypeIndex suit in System.Enum.GetValues<OutlineNodeTypeIndex>())
        {
            // Uses the member name as written in the enum, which is the text ToString emits for
            // that bit.
            Strs.Add(suit.ToString());
            OutlineNodeTypess.Add(new OutlineNodeTypes(suit));
        }
        // AsImmutableArray wraps the new array without copying; the array is not referenced
        // anywhere else, so nothing can change it afterwards.
        Names = ImmutableCollectionsMarshal.AsImmutableArray(Strs.ToArray());
        Types = ImmutableCollectionsMarshal.AsImmutableArray(OutlineNodeTypess.ToArray());
    }

    /// <summary>
    /// Raw bit mask; bit n is set when the kind with enum value n is present.
    /// </summary>
    public u128 Value { get; }

    /// <summary>
    /// Private so that outside code can only build values from an enum index, from the predefined
    /// fields or through the operators.
    /// </summary>
    private OutlineNodeTypes(u128 value)
    {
        Value = value;
    }

    /// <summary>
    /// Shifts a single 1 into position index, so index values must be below 128 for each kind to
    /// get its own bit.
    /// </summary>
    public OutlineNodeTypes(OutlineNodeTypeIndex index) : this(u128.One << (int)index) { }

    /// <summary>
    /// Builds the one-bit value for index and checks that it is present.
    /// </summary>
    public bool Has(OutlineNodeTypeIndex index) => Has(new OutlineNodeTypes(index));
    /// <summary>
    /// True only when every bit of other is also set here, for example
    /// (TableField|Disabled).Has(TableField) is true but TableField.Has(TableField|Disabled) is
    /// false; an empty other always yields true.
    /// </summary>
    public bool Has(OutlineNodeTypes other) => (Value & other.Value) == other.Value;
    /// <summary>
    /// True when at least one bit is shared, so it is the test to use for multi-kind unions such as
    /// ObjectSet; an empty argument always yields false.
    /// </summary>
    public bool Any(OutlineNodeTypes that) => (Value & that.Value) != 0;

    /// <summary>
    /// Returns a new value with the bits of x added; the current instance is unchanged.
    /// </summary>
    public OutlineNodeTypes Set(OutlineNodeTypes x) => new(Value | x.Value);
    /// <summary>
    /// Removes the bits of x by masking with its complement; bits not in x stay as they are.
    /// </summary>
    public OutlineNodeTypes Clear(OutlineNodeTypes x) => new(Value & ~x.Value);
    /// <summary>
    /// Flips each bit of x: bits that were set are cleared and cleared ones become set.
    /// </summary>
    public OutlineNodeTypes Toggle(OutlineNodeTypes x) => new(Value ^ x.Value);

    /// <summary>
    /// Number of set bits, counting flags as well as main kinds, for example TableField|Disabled
    /// counts 2.
    /// </summary>
    public int Count
    {
        get
        {
            // The cast to UInt64 keeps the low 64 bits only, so PopCount can work on two 64-bit
            // halves.
            u lo = (u)Value;
            // Shifting right by 64 moves the high half into the low bits before the same
            // truncating cast.
            u hi = (u)(Value >> 64);
            return System.Numerics.BitOperations.PopCount(lo) +
                   System.Numerics.BitOperations.PopCount(hi);
        }
    }

    #region equals impl

    /// <summary>
    /// Two values are equal exactly when their masks match bit for bit.
    /// </summary>
    public bool Equals(OutlineNodeTypes other) => Value == other.Value;
    public override bool Equals(object? obj) => obj is OutlineNodeTypes that && Equals(that);
    /// <summary>
    /// Hashes the mask itself, which keeps it consistent with Equals.
    /// </summary>
    public override int GetHashCode() => Value.GetHashCode();

    #endregion

    /// <summary>
    /// Appends the name of every enum member whose bit is set, in enum order, joined by ", "; a
    /// mask with no named bits appends nothing.
    /// </summary>
    public void AppendCommaSeparatedValues(ref Cysharp.Text.Utf8ValueStringBuilder builder)
    {
        // Shared with AppendItem by reference so that only the first appended name skips the
        // separator.
        bool first = true;

        // Walks Types rather than the bits of Value, so bits with no enum member are never
        // printed.
        for (int i = 0; i < Types.Length; i++)
        {
            string suitName = Names[i];
            OutlineNodeTypes suit = Types[i];
            // Has on a single-bit value is a plain membership test for that kind.
            if (!Has(suit)) continue;

            AppendItem(ref builder, ref first, suitName);
        }
    }

    /// <summary>
    /// Both arguments are ignored; the output is always the comma-separated name list.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider) => ToString();

    /// <summary>
    /// Gives for example "TableField, Disabled" when both bits are set, listed in enum order, and
    /// an empty string for NoneSet.
    /// </summary>
    public override string ToString()
    {
        // ZString builders work on pooled buffers, so the builder has to be disposed even if
        // appending fails.
        Cysharp.Text.Utf8ValueStringBuilder builder = Cysharp.Text.ZString.CreateUtf8StringBuilder();
        try
        {
            AppendCommaSeparatedValues(ref builder);
            // The string is created before the finally block runs, so disposing the builder
            // afterwards does not affect the result.
            return builder.ToString();
        }
        finally
        {
            builder.Dispose();
        }
    }

    #region operators

    /// <summary>
    /// Union of both masks; the combined sets above are built with this operator.
    /// </summary>
    public static OutlineNodeTypes operator |(OutlineNodeTypes a, OutlineNodeTypes b) => new(a.Value | b.Value);
    /// <summary>
    /// Intersection; Concretized uses it together with ~ to mask out the abstract bits.
    /// </summary>
    public static OutlineNodeTypes operator &(OutlineNodeTypes a, OutlineNodeTypes b) => new(a.Value & b.Value);
    /// <summary>
    /// Symmetric difference: keeps bits set in exactly one of the two operands.
    /// </summary>
    public static OutlineNodeTypes operator ^(OutlineNodeTypes a, OutlineNodeTypes b) => new(a.Value ^ b.Value);
    /// <summary>
    /// Complements all 128 bits, including those with no enum member, which is why AllSet and
    /// ConcreteSet contain unnamed bits.
    /// </summary>
    public static OutlineNodeTypes operator ~(OutlineNodeTypes a) => new(~a.Value);

    /// <summary>
    /// Lets a value be passed wherever a UInt128 is expected without an explicit cast.
    /// </summary>
    public static implicit operator u128(OutlineNodeTypes f) => f.Value;
    #endregion


    /// <summary>
    /// Each Is* property below tests one single-bit kind with Has unless it uses a set, and then it
    /// tests overlap with Any.
    /// </summary>
    public bool IsModule => Has(Module);
    public bool IsCompilationUnit => Has(CompilationUnit);

    public bool IsTableObject => Has(TableObject);
    public bool IsTableExtensionObject => Has(TableExtensionObject);
    public bool IsPageObject => Has(PageObject);
    public bool IsPageExtensionObject => Has(PageExtensionObject);
    public bool IsPageCustomizationObject => Has(PageCustomizationObject);
    public bool IsEnumObject => Has(EnumObject);
    public bool IsEnumExtensionObject => Has(EnumExtensionObject);
    public bool IsCodeunitObject => Has(CodeunitObject);
    public bool IsInterfaceObject => Has(InterfaceObject);
    public bool IsQueryObject => Has(QueryObject);
    public bool IsReportObject => Has(ReportObject);
    public bool IsReportExtensionObject => Has(ReportExtensionObject);
    public bool IsXmlPortObject => Has(XmlPortObject);
    public bool IsControlAddInObject => Has(ControlAddInObject);
    public bool IsDotNetObject => Has(DotNetObject);
    public bool IsProfileObject => Has(ProfileObject);
    public bool IsProfileExtensionObject => Has(ProfileExtensionObject);
    public bool IsPermissionSetObject => Has(PermissionSetObject);
    public bool IsPermissionSetExtensionObject => Has(PermissionSetExtensionObject);
    public bool IsEntitlementObject => Has(EntitlementObject);

    /// <summary>
    /// True when any object-kind bit is set; the value does not have to match ObjectSet as a whole.
    /// </summary>
    public bool IsObject => ObjectSet.Any(this);

    public bool IsNamespaceDeclaration => Has(NamespaceDeclaration);
    public bool IsUsingDirective => Has(UsingDirective);
    public bool IsObjectExtension => Has(ObjectExtension);

    public bool IsImplementsInterface => Has(ImplementsInterface);
    public bool IsExtendsObject => Has(ExtendsObject);
    public bool IsCustomizesObject => Has(CustomizesObject);
    public bool IsInterfaceImplementation => Has(InterfaceImplementation);

    /// <summary>
    /// Tests the ObjectCustomization bit, not the PageCustomizationObject kind.
    /// </summary>
    public bool IsCustomization => Has(ObjectCustomization);
    /// <summary>
    /// Same bit test as IsObjectExtension; both read the ObjectExtension flag.
    /// </summary>
    public bool IsExtensionObject => Has(ObjectExtension);
    public bool IsVirtual => Has(Virtual);
    /// <summary>
    /// Tests the table key kind only.
    /// </summary>
    public bool IsKey => Has(TableKey);
    /// <summary>
    /// Tests the table field kind only; page fields are reported by IsPageField.
    /// </summary>
    public bool IsField => Has(TableField);
    public bool IsDisabled => Has(Disabled);
    public bool IsObsoletePending => Has(ObsoletePending);
    public bool IsObsoleteRemoved => Has(ObsoleteRemoved);
    public bool IsFieldModification => Has(TableFieldModification);
    public bool IsFieldGroup => Has(TableFieldGroup);
    public bool IsFieldGroupModification => Has(TableFieldGroupModification);
    public bool IsTrigger => Has(Trigger);
    public bool IsTriggerEvent => Has(TriggerEvent);
    public bool IsEventPublisher => Has(EventPublisher);
    public bool IsEventSubscriber => Has(EventSubscriber);
    public bool IsEnumValue => Has(EnumValue);
    public bool IsOptionValue => Has(OptionValue);
    public bool IsDotNetAssembly => Has(DotNetAssembly);
    public bool IsDotNetType => Has(DotNetType);

    public bool IsRequestPage => Has(RequestPage);

    /// <summary>
    /// True when any control declaration bit is set; the group kinds such as CueGroup do not count
    /// here.
    /// </summary>
    public bool IsPageControlDeclaration => PageControlDeclarationSet.Any(this);

    public bool IsPageControlGroup => Has(PageControlGroup);
    public bool IsPageControlArea => Has(PageControlArea);
    public bool IsPageLabel => Has(PageLabel);
    public bool IsPagePart => Has(PagePart);
    public bool IsPageField => Has(PageField);
    public bool IsPageChartPart => Has(PageChartPart);
    public bool IsPageSystemPart => Has(PageSystemPart);
    public bool IsPageControlChange => Has(PageControlChange);
    public bool IsAddControls => Has(AddControls);
    public bool IsModifyControl => Has(ModifyControl);
    public bool IsMoveControls => Has(MoveControls);

    public bool IsCueGroup => Has(CueGroup);
    public bool IsFixed => Has(Fixed);
    public bool IsGrid => Has(Grid);
    public bool IsGroup => Has(Group);
    public bool IsRepeater => Has(Repeater);

    public bool IsPageUserControl => Has(PageUserControl);

    /// <summary>
    /// True when any of the eight action declaration bits is set.
    /// </summary>
    public bool IsPageActionDeclaration => PageActionDeclarationSet.Any(this);

    public bool IsPageActionArea => Has(PageActionArea);
    public bool IsPageActionGroup => Has(PageActionGroup);
    public bool IsPageAction => Has(PageAction);
    public bool IsPageActionRef => Has(PageActionRef);
    public bool IsPageCustomAction => Has(PageCustomAction);
    public bool IsPageSystemAction => Has(PageSystemAction);
    public bool IsPageFileUploadAction => Has(PageFileUploadAction);
    public bool IsPageActionSeparator => Has(PageActionSeparator);

    public bool IsPageActionChange => Has(PageActionChange);
    public bool IsAddActions => Has(AddActions);
    public bool IsModifyAction => Has(ModifyAction);
    public bool IsMoveActions => Has(MoveActions);

    public bool IsPageView => Has(PageView);
    public bool IsPageViewChange => Has(PageViewChange);
    public bool IsAddViews => Has(AddViews);
    public bool IsModifyView => Has(ModifyView);
    public bool IsMoveViews => Has(MoveViews);

    public bool IsReportDataItem => Has(ReportDataItem);
    public bool IsReportColumn => Has(ReportColumn);
    public bool IsReportLayout => Has(ReportLayout);
    public bool IsReportLabel => Has(ReportLabel);
    public bool IsReportSection => Has(ReportSection);
    public bool IsReportSectionControl => Has(ReportSectionControl);
    public bool IsReportDataItemChange => Has(ReportDataItemChange);
    /// <summary>
    /// True for any of the four report dataset change kinds.
    /// </summary>
    public bool IsReportDataSetChange => ReportDataSetChangeSet.Any(this);
    public bool IsReportModifyDataItem => Has(ReportModifyDataItem);
    public bool IsReportAddColumns => Has(ReportAddColumns);
    public bool IsReportAddDataItems => Has(ReportAddDataItems);
    public bool IsReportExtensionRequestPage => Has(ReportExtensionRequestPage);

    public bool IsQueryDataItem => Has(QueryDataItem);
    public bool IsQueryColumn => Has(QueryColumn);
    public bool IsQueryFilter => Has(QueryFilter);

    public bool IsXmlPortNode => Has(XmlPortNode);
    public bool IsXmlPortTableElement => Has(XmlPortTableElement);
    public bool IsXmlPortFieldAttribute => Has(XmlPortFieldAttribute);
    public bool IsXmlPortTextAttribute => Has(XmlPortTextAttribute);
    public bool IsXmlPortFieldElement => Has(XmlPortFieldElement);
    public bool IsXmlPortTextElement => Has(XmlPortTextElement);

    public bool IsTextConstant => Has(TextConstant);

    public bool IsType => Has(Type);
    /// <summary>
    /// Covers report, query and XmlPort data items together.
    /// </summary>
    public bool IsDataItem => DataItemSet.Any(this);
    public bool IsVariable => Has(Variable);
    public bool IsProcedure => Has(Procedure);
    public bool IsParameter => Has(Parameter);
    public bool IsEvent => Has(Event);
    public bool IsAnnotation => Has(Annotation);
    public bool IsProperty => Has(Property);
    public bool IsTableRelation => Has(TableRelation);
    /// <summary>
    /// Same test as IsPageView; both read the PageView bit.
    /// </summary>
    public bool IsView => Has(PageView);

    public bool IsViewChange => Has(PageViewChange);
    /// <summary>
    /// Overlap with ExtensionDeclarationSet, which also contains every ExtensionConstructSet kind.
    /// </summary>
    public bool IsExtensionDeclaration => ExtensionDeclarationSet.Any(this);
    /// <summary>
    /// Matches report and query columns alike.
    /// </summary>
    public bool IsColumn => ColumnSet.Any(this);

    /// <summary>
    /// A field counts as enabled only when none of the disabled, obsolete-pending or
    /// obsolete-removed flags is set.
    /// </summary>
    public bool IsPrimarilyEnabledField => IsField && (!IsDisabled && !IsObsoletePending && !IsObsoleteRemoved);
    /// <summary>
    /// Disabled takes precedence: a field with both Disabled and ObsoletePending is reported as
    /// disabled by this property only.
    /// </summary>
    public bool IsPrimarilyDisabledField => IsField && IsDisabled;
    /// <summary>
    /// Excludes disabled fields, so for TableField|Disabled|ObsoletePending this is false while
    /// IsPrimarilyDisabledField is true.
    /// </summary>
    public bool IsPrimarilyObsoletePendingField => IsField && IsObsoletePending && !IsDisabled;
    /// <summary>
    /// Same precedence as above: obsolete-removed is reported only when the field is not also
    /// disabled.
    /// </summary>
    public bool IsPrimarilyObsoleteRemovedField => IsField && IsObsoleteRemoved && !IsDisabled;

    /// <summary>
    /// Gets the concrete version of this type by removing all abstract flags.
    /// </summary>
    public OutlineNodeTypes Concretized => this & ~AbstractSet;

    /// <summary>
    /// Checks if this type has the specified flag after removing abstractness.
    /// </summary>
    /// <param name="x">The flag to check</param>
    /// <returns>True if this type has the specified concrete flag</returns>
    public bool HasConcrete(OutlineNodeTypes x) => Any(x.Concretized);

    /// <summary>
    /// Scope and positioning flags sit next to a main kind in the same mask, for example
    /// Procedure|ScopeLocal.
    /// </summary>
    public bool IsGlobalScope => Has(ScopeGlobal);
    public bool IsLocalScope => Has(ScopeLocal);
    public bool IsProtectedScope => Has(ScopeProtected);
    public bool IsInternalScope => Has(ScopeInternal);
    public bool IsBefore => Has(PositioningBefore);
    public bool IsAfter => Has(PositioningAfter);
    public bool IsFirst => Has(PositioningFirst);
    public bool IsLast => Has(PositioningLast);

    /// <summary>
    /// Arms are tried in order and the first matching predicate wins; if none matches, the switch
    /// expression throws SwitchExpressionException.
    /// </summary>
    public static OutlineNodeTypes OfPageGroupKind(Syntax.PageGroupKind kind) => kind switch
    {
        _ when kind.IsCueGroup => CueGroup,
        _ when kind.IsFixed => Fixed,
        _ when kind.IsGrid => Grid,
        _ when kind.IsGroup => Group,
        _ when kind.IsRepeater => Repeater,
    };

    /// <summary>
    /// The scope flag returned here is what ToPrettyString reads to choose between "Procedure",
    /// "Local Procedure" and the other labels; with no matching arm the switch expression throws.
    /// </summary>
    public static OutlineNodeTypes OfProcedureScope(Syntax.ProcedureScope scope) => scope switch
    {
        _ when scope.IsLocal => ScopeLocal,
        _ when scope.IsInternal => ScopeInternal,
        _ when scope.IsProtected => ScopeProtected,
        _ when scope.IsGlobal => ScopeGlobal,
    };

    /// <summary>
    /// Turns a positioning into one of four flags that PositioningText maps back to words; when no
    /// arm matches, SwitchExpressionException is thrown.
    /// </summary>
    public static OutlineNodeTypes OfPositioning(Syntax.Positioning psng) => psng switch
    {
        _ when psng.IsAfter => PositioningAfter,
        _ when psng.IsBefore => PositioningBefore,
        _ when psng.IsFirst => PositioningFirst,
        _ when psng.IsLast => PositioningLast,
    };

    /// <summary>
    /// Combines the action kind with a positioning flag, so AddControlsTo with an "after"
    /// positioning gives AddControls|PositioningAfter, which ToPrettyString shows as "Add Controls
    /// After", or "AddControlsAfter" when not spaced.
    /// </summary>
    public static OutlineNodeTypes AddControlsTo(Syntax.Positioning psng) => AddControls | OfPositioning(psng);

    /// <summary>
    /// The same pairing for moves; ToPrettyString then prints "Move Controls" followed by the
    /// positioning word.
    /// </summary>
    public static OutlineNodeTypes MoveControlsTo(Syntax.Positioning psng) => MoveControls | OfPositioning(psng);

    /// <summary>
    /// Action additions carry their positioning in the same mask, and IsAddActions only checks the
    /// AddActions bit.
    /// </summary>
    public static OutlineNodeTypes AddActionsTo(Syntax.Positioning psng) => AddActions | OfPositioning(psng);

    public static OutlineNodeTypes MoveActionsTo(Syntax.Positioning psng) => MoveActions | OfPositioning(psng);

    /// <summary>
    /// View additions follow the same pattern as controls and actions.
    /// </summary>
    public static OutlineNodeTypes AddViewsTo(Syntax.Positioning psng) => AddViews | OfPositioning(psng);

    public static OutlineNodeTypes MoveViewsTo(Syntax.Positioning psng) => MoveViews | OfPositioning(psng);

    /// <summary>
    /// Pairs the report data item addition with its positioning, which ToPrettyString prints after
    /// "Add Data Items".
    /// </summary>
    public static OutlineNodeTypes AddDataItemsTo(Syntax.Positioning psng) => ReportAddDataItems | OfPositioning(psng);

    /// <summary>
    /// Any control declaration maps to the whole control union and any action declaration to the
    /// whole action union, so mixed control kinds compare equal as a collection; controls are
    /// checked first, and other values are returned as they are.
    /// </summary>
    public OutlineNodeTypes CollectionType =>
        IsPageControlDeclaration ? PageControlDeclarationSet
      : IsPageActionDeclaration ? PageActionDeclarationSet
      : this;

    /// <summary>
    /// Checks Before, After, First and Last in that order, so if several positioning bits were set
    /// the earliest one wins; with none set it returns a visible marker string.
    /// </summary>
    public string PositioningText =>
    (
        Has(PositioningBefore) ? "Before"
      : Has(PositioningAfter) ? "After"
      : Has(PositioningFirst) ? "First"
      : Has(PositioningLast) ? "Last"
      : "?MISSING_POSITIONING¿"
    );

    /// <summary>
    /// The conditional chain gives priority by position: a mask with both ObjectExtension and
    /// TableExtensionObject reads "Extension" because the extension flag is tested first. For
    /// example, Procedure|ScopeLocal with spaced set gives "Local Procedure".
    /// </summary>
    public string ToPrettyString(bool spaced = false, bool pluralized = false)
    {
        // Returns the given suffix character as text only when plural labels are requested;
        // otherwise it returns an empty string.
        string sp(char x) => pluralized ? $"{x}" : "";
        string sps = sp('s');

        // Labels built with sps gain an "s" in plural; entries without it, such as "Namespace",
        // "DotNet" or the Add and Move labels, stay the same, and Property and DotNetAssembly
        // spell their plurals out.
        string suit =
            IsNamespaceDeclaration ? "Namespace"
          : IsUsingDirective ? $"Using{sps}"
          : IsObjectExtension ? $"Extension{sps}"
          : IsCustomization ? $"Customization{sps}"
          : IsImplementsInterface ? "Implements"
          : IsExtendsObject ? "Extends"
          : IsCustomizesObject ? "Customizes"
          : IsInterfaceImplementation ? $"Implementation{sps}"

          : IsModule ? $"Module{sps}"
          : IsCompilationUnit ? $"Compilation Unit{sps}"

          : IsTableObject ? $"Table{sps}"
          : IsTableExtensionObject ? $"TableExtension{sps}"
          : IsPageObject ? $"Page{sps}"
          : IsPageExtensionObject ? $"PageExtension{sps}"
          : IsPageCustomizationObject ? $"PageCustomization{sps}"
          : IsEnumObject ? $"Enum{sps}"
          : IsEnumExtensionObject ? $"EnumExtension{sps}"
          : IsCodeunitObject ? $"Codeunit{sps}"
          : IsInterfaceObject ? $"Interface{sps}"
          : IsQueryObject ? $"Query{sps}"
          : IsReportObject ? $"Report{sps}"
          : IsReportExtensionObject ? $"ReportExtension{sps}"
          : IsXmlPortObject ? $"XmlPort{sps}"
          : IsControlAddInObject ? $"ControlAddIn{sps}"
          : IsDotNetObject ? $"DotNet"

          : IsProfileObject ? $"Profile{sps}"
          : IsProfileExtensionObject ? $"ProfileExtension{sps}"
          : IsPermissionSetObject ? $"PermissionSet{sps}"
          : IsPermissionSetExtensionObject ? $"PermissionSetExtension{sps}"
          : IsEntitlementObject ? $"Entitlement{sps}"

          : IsRequestPage ? "Request Page"
          : IsReportExtensionRequestPage ? "Request Page Extension"

          : IsTextConstant ? $"Text Constant{sps}"
          : IsField ? $"Field{sps}"
          : IsFieldModification ? $"Field Modification{sps}"
          : IsFieldGroup ? $"Field Group{sps}"
          : IsFieldGroupModification ? $"Field Group Modification{sps}"
          : IsKey ? $"Key{sps}"
          : IsProcedure ? ( IsGlobalScope ? $"Procedure{sps}" : IsLocalScope ? $"Local Procedure{sps}" : IsProtectedScope ? $"Protected Procedure{sps}" : IsInternalScope ? $"Internal Procedure{sps}" : $"Procedure{sps}" )
          : IsParameter ? $"Parameter{sps}"
          : IsAnnotation ? $"Annotation{sps}"
          : IsProperty ? (pluralized ? $"Properties" : $"Property")
          : IsTableRelation ? $"Table Relation{sps}"
          : IsEnumValue ? $"Enum Value{sps}"
          : IsOptionValue ? $"Option Value{sps}"
          : IsDotNetAssembly ? (pluralized ? "DotNet Assemblies" : "DotNet Assembly")
          : IsDotNetType ? $"DotNet Type{sps}"

          : IsPageControlArea ? $"Control Area{sps}"
          : IsPageControlGroup ? $"Control Group{sps}"
          : IsCueGroup ? $"Cue Group{sps}"
          : IsFixed ? $"Fixed{sps}"
          : IsGrid ? $"Grid{sps}"
          : IsGroup ? $"Group{sps}"
          : IsRepeater ? $"Repeater{sps}"
          : IsPageLabel ? $"Label{sps}"
          : IsPageField ? $"Field{sps}"
          : IsPageChartPart ? $"Chart Part{sps}"
          : IsPageSystemPart ? $"System Part{sps}"
          : IsPagePart ? $"Page Part{sps}"
          : IsPageUserControl ? $"User Control{sps}"

          : IsPageActionArea ? $"Action Area{sps}"
          : IsPageActionGroup ? $"Action Group{sps}"
          : IsPageAction ? $"Action{sps}"
          : IsPageActionRef ? $"Action Reference{sps}"
          : IsPageCustomAction ? $"Custom Action{sps}"
          : IsPageSystemAction ? $"System Action{sps}"
          : IsPageFileUploadAction ? $"File Upload Action{sps}"
          : IsPageActionSeparator ? $"Action Separator{sps}"

          : IsPageControlChange ? $"Control Change{sps}"
          : IsAddControls ? $"Add Controls {PositioningText}"
          : IsModifyControl ? $"Modify Control"
          : IsMoveControls ? $"Move Controls {PositioningText}"

          : IsPageActionChange ? $"Action Change{sps}"
          : IsAddActions ? $"Add Actions {PositioningText}"
          : IsModifyAction ? $"Modify Action"
          : IsMoveActions ? $"Move Actions {PositioningText}"

          : IsPageView ? $"View{sps}"
          : IsPageViewChange ? $"View Change{sps}"
          : IsAddViews ? $"Add Views {PositioningText}"
          : IsModifyView ? $"Modify View"
          : IsMoveViews ? $"Move Views {PositioningText}"

          : IsReportDataItem ? $"Data Item{sps}"
          : IsReportColumn ? $"Column{sps}"
          : IsReportLayout ? $"Layout{sps}"
          : IsReportLabel ? $"Label{sps}"
          : IsReportSection ? $"Section{sps}"
          : IsReportSectionControl ? $"Section Control{sps}"
          : IsReportModifyDataItem ? $"Modify Data Item{sps}"
          : IsReportDataItemChange ? $"Data Item Change{sps}"
          : IsReportAddColumns ? $"Add Columns"
          : IsReportAddDataItems ? $"Add Data Items {PositioningText}"

          : IsXmlPortNode ? $"Xml Node{sps}"
          : IsXmlPortTableElement ? $"Table Element{sps}"
          : IsXmlPortFieldAttribute ? $"Field Attribute{sps}"
          : IsXmlPortTextAttribute ? $"Text Attribute{sps}"
          : IsXmlPortFieldElement ? $"Field Element{sps}"
          : IsXmlPortTextElement ? $"Text Element{sps}"

          : IsVariable ? $"Variable{sps}"
          : IsTrigger ? $"Trigger{sps}"
          : IsTriggerEvent ? $"Trigger Event{sps}"
          : IsEventPublisher ? $"Event Publisher{sps}"
          : IsEventSubscriber ? $"Event Subscriber{sps}"
          : IsEvent ? $"Event{sps}"

          : IsQueryDataItem ? $"Data Item{sps}"
          : IsQueryColumn ? $"Column{sps}"
          : IsQueryFilter ? $"Filter{sps}"

          : IsType ? $"Type{sps}"
          : "?UNRECOGNIZED_NODE_TYPE¿";

        // Runs after the chain and overrides it: any control declaration becomes "Controls" and
        // any action declaration "Actions" in plural, for example PageField pluralized gives
        // "Controls" and not "Fields".
        if (pluralized)
        {
            if (IsPageControlDeclaration)
                suit = "Controls";
            else if (IsPageActionDeclaration)
                suit = "Actions";
        }

        // Removing spaces turns "Compilation Unit" into "CompilationUnit" and "Add Controls After"
        // into "AddControlsAfter".
        if (!spaced)
            suit = suit.Replace(" ", "");

        return suit;
    }

    /// <summary>
    /// Appends one name to the builder, with ", " in front of every name except the first of a run
    /// tracked through first.
    /// </summary>
    internal static void AppendItem(ref Cysharp.Text.Utf8ValueStringBuilder builder, ref bool first, ReadOnlySpan<char> name)
    {
        if (!first)
            builder.Append(", ");

        builder.Append(name);
        // Cleared after the first append so that every later call writes the separator.
        first = false;
    }
}
