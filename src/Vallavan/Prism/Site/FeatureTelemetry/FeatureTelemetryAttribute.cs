/*
 * Lists the features that telemetry counts, and an attribute that tags a method or property with
 * one of them and exposes it through its read-only Kind.
 */
namespace Vallavan.Prism.Site.FeatureTelemetry;

/// <summary>
/// The features that telemetry events are counted under.
/// </summary>
public enum FeatureEventKind
{
    /// <summary>
    /// Members take implicit values by position (OpenFromBc is 0, each next one is one more), so
    /// inserting a member anywhere but the end changes the value of every member after it.
    /// </summary>
    OpenFromBc,
    OpenWorkspace,
    GoToObject,
    RemoteNavigation,
    GoToShortcut,
    CodeLineMarking,
    CodelineCopyToClipboard,
    CodelineCopyToNewWindow,
    GoToLineInVsCode,
    FindObjectUsages,
    FindDeclarationUsages,
    FindBuiltInFunctionObjectUsages,
    UsagesFieldFilterChange,
    UsagesTemporaryFilterChange,
    UsagesCopyToClipboard,
    NamespaceToNamespaceObjectUsages,
    FindFlowsFrom,
    FindFlowsTo,
    FindShortestPath,
    OutboundProceduralFlowGraph,
    InboundProceduralFlowGraph,
    RimdOverview,
    FindReachableCommitting,
    GoToPrismPath,
    FreeTextSearch,
    FindFields,
    FindProcedures,
    FindPublishers,
    ObjectIndexViewSettings,
    DependencyView,
    SourceView,
    TriggerEvent,
    ImportedExtensionDeclaration,
    ObjectDependencies,
    UnreferencedObjects,
    OnPremProcedureUsages,
    Outline,
    OutlineFilterChange,
    EventSubscriberSourceGenerated,
    TransferFields,
    ViewDocumentation,
    ModuleGraph,
    TableRelations,
    ExploreTableRelationsNode,
    ViewPackageCache,
    SendFeedback,
    ViewSettings,
    OptimizePackageCache,
    SelectTranslationLanguage,
}

/// <summary>
/// Marks a telemetry event kind with the feature it counts for.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property)]
public sealed class FeatureTelemetryAttribute : global::System.Attribute
{
    /// <summary>
    /// AttributeUsage allows only methods and properties as targets, and because it leaves
    /// AllowMultiple at its default of false, a target can carry one kind at most.
    /// </summary>
    public FeatureTelemetryAttribute(FeatureEventKind kind)
    {
        this.Kind = kind;
    }

    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    public FeatureEventKind Kind { get; }
}
