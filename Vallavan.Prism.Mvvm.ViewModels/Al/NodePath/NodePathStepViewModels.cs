/*
 * Sealed, init-only view models, each describing one kind of step in a node path. They carry
 * display data: names, field-name lists, three forms of a file path, or prebuilt WPF elements for
 * expressions and types. Apart from a few flags computed from that data, they have no behaviour.
 * Most derive from NodePathStepViewModel; the property-like steps derive from
 * PropertyStepViewModelBase. Because the properties are required, each instance must be created
 * with an object initializer that sets every one of them.
 */
using Vallavan.Prism.Mvvm.ViewModels.FileSystem;
using Vallavan.Syntax;
using System.Collections.Immutable;
using System.Windows;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

public sealed class AnalysisViewChangeStepViewModel : NodePathStepViewModel {
    public required string AnchorName { get; init; }
    public required ImmutableArray<string> AdditionalNames { get; init; }
    /// <summary>
    /// True only with at least one name. AdditionalNames must be an initialized array, for example
    /// ImmutableArray&lt;string&gt;.Empty, because Length on a default ImmutableArray throws.
    /// </summary>
    public bool HasAdditionalNames => AdditionalNames.Length > 0;

    /// <summary>
    /// Opaque identifier kept beside the names; nothing here reads it.
    /// </summary>
    public required string LinkId { get; init; }
}

public sealed class AnalysisViewStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
}

public sealed class AssignStepViewModel : NodePathStepViewModel {
    /// <summary>
    /// A ready-built WPF element that the view shows directly. A UIElement can have only one visual
    /// parent, so one instance should not appear in two places at once.
    /// </summary>
    public required UIElement ExpressionUI { get; init; }
}

/// <summary>
/// Carries no data of its own; the type alone identifies this step kind.
/// </summary>
public sealed class CalcFormulaPropertyStepViewModel : NodePathStepViewModel {
}

public sealed class CallStepViewModel : NodePathStepViewModel {
    public required string FunctionName { get; init; }
    public required int ArgumentCount { get; init; }
}

public sealed class CompilationUnitStepViewModel : NodePathStepViewModel {
    /// <summary>
    /// Three renderings of the same compilation unit's location, kept side by side so the view can
    /// choose one.
    /// </summary>
    public required FileSystemPathViewModel Path { get; init; }
    public required FileSystemPathViewModel CompactPath { get; init; }
    public required FileSystemPathViewModel PhysicalPath { get; init; }
}

public sealed class ConditionStepViewModel : NodePathStepViewModel {
    public required string FieldName { get; init; }
}

public sealed class DatabaseTriggerEventStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
}

public sealed class DataTypeMemberStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
}

public sealed class DataTypeStepViewModel : NodePathStepViewModel {
    public required string TypeName { get; init; }
    public string? InstanceObjectTypeName { get; init; }

    /// <summary>
    /// Tests only for null, so an empty string still counts as having an instance object type.
    /// </summary>
    public bool HasInstanceObjectType => InstanceObjectTypeName is not null;
}

public sealed class DotNetAssemblyStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
}

public sealed class DotNetTypeStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
    public string? Alias { get; init; }

    /// <summary>
    /// Same null-only test as HasInstanceObjectType: an empty Alias still counts as present.
    /// </summary>
    public bool HasAlias => Alias is not null;
}

public sealed class DotStepViewModel : NodePathStepViewModel {
    /// <summary>
    /// The left side of the dot arrives already rendered as UI, while the right side is a plain
    /// member name.
    /// </summary>
    public required UIElement LhsUI { get; init; }
    public required string RhsName { get; init; }
}

public sealed class EnumLiteralPropertyStepViewModel : PropertyStepViewModelBase {
    public required string ReferenceName { get; init; }
    /// <summary> null when name wasn't resolved </summary>
    public required int? ReferenceId { get; init; }
}

public sealed class EnumValueStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
}

public sealed class EventStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
}

public sealed class EventSubscriberStepViewModel : NodePathStepViewModel {
    /// <summary>
    /// ObjectType comes from Vallavan.Syntax. Together with ObjectName and FieldName it locates the
    /// subscriber.
    /// </summary>
    public required ObjectType ObjectType { get; init; }
    public required string ObjectName { get; init; }
    public required string FieldName { get; init; }
}

public sealed class ExpressionPropertyStepViewModel : PropertyStepViewModelBase {
    public required UIElement ExpressionUI { get; init; }
}

public sealed class FieldGroupModificationStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
    public required ImmutableArray<string> FieldNames { get; init; }
}

public sealed class FieldGroupStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
    public required ImmutableArray<string> FieldNames { get; init; }
}

public sealed class FieldListPropertyStepViewModel : PropertyStepViewModelBase {
}

public sealed class FieldModificationStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
}

public sealed class FieldStepViewModel : NodePathStepViewModel {
    /// <summary>
    /// Number is stored separately from Name and is not derived from it.
    /// </summary>
    public required int Number { get; init; }
    public required string Name { get; init; }
    public required UIElement TypeUI { get; init; }
}

public sealed class InstanceMethodStepViewModel : NodePathStepViewModel {
    public required string MethodName { get; init; }
}

public sealed class IsAsStepViewModel : NodePathStepViewModel {
}

public sealed class KeyStepViewModel : NodePathStepViewModel {
    public required string Name { get; init; }
    public required ImmutableArray<string> FieldNames { get; init; }
}

public sealed class LinkPropertyStepViewModel : PropertyStepViewModelBase {
}
