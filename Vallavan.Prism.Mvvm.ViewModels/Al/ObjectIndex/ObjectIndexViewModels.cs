/*
 * Lets the user tune how an object index list is grouped and sorted, then pushes that choice into
 * a WPF ICollectionView. The settings view model owns an ordered Levels list (module, type,
 * object). Each level view model keeps a back-reference to it and holds an enabled flag, a chosen
 * sort option and a direction. Changes to a level's sorting or direction call settings.Refresh,
 * and the move commands swap the first two levels, which reorders the grouping. ApplySettings
 * turns the enabled levels, in list order, into group and sort descriptions and rewrites the view
 * only when they differ. A resolvePath delegate maps each abstract ObjectIndexProperty to the
 * property path string the view binds to.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Vallavan.Prism.Site.FeatureTelemetry;
using Vallavan.Services.FeatureTelemetry;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Data;

namespace Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;

public sealed partial class ObjectIndexLevelViewModel : ViewModel {
    /// <summary>
    /// Sort options depend on the level. Module offers Topology, Publisher and Name, with Topology
    /// selected. Object offers Name and Id, with Id selected. Type offers none, so its
    /// SelectedSorting stays null. The generated setters already run their change hooks here, so
    /// settings.Refresh is called before this level is in Levels.
    /// </summary>
    public ObjectIndexLevelViewModel(ObjectIndexViewSettingsViewModel settings, ObjectIndexLevel level, ListSortDirection sortDirection) {
        this.settings = settings;
        this.level = level;
        this.sortDirection = sortDirection;
        SelectedSortDirection = sortDirection;
        Sortings = [];
        SortDirections = [ListSortDirection.Ascending, ListSortDirection.Descending];

        switch (level) {
            case ObjectIndexLevel.Module: {
                Sortings.Add(new(this, ObjectIndexSort.Topology));
                Sortings.Add(new(this, ObjectIndexSort.Publisher));
                Sortings.Add(new(this, ObjectIndexSort.Name));
                SelectedSorting = Sortings[0];
                break;
            }
            case ObjectIndexLevel.Object: {
                Sortings.Add(new(this, ObjectIndexSort.Name));
                Sortings.Add(new(this, ObjectIndexSort.Id));
                SelectedSorting = Sortings[1];
                break;
            }
            case ObjectIndexLevel.Type: {
                break;
            }
        }
    }

    public ObservableCollection<ObjectIndexSortViewModel> Sortings { get; }
    public ObservableCollection<ListSortDirection> SortDirections { get; }

    private readonly ObjectIndexViewSettingsViewModel settings;
    private readonly ObjectIndexLevel level;
    private readonly ListSortDirection sortDirection;

    /// <summary>
    /// CalculateDescriptors skips levels with this flag off, removing both their grouping and their
    /// sorts.
    /// </summary>
    [ObservableProperty]
    bool isEnabled = true;

    [ObservableProperty]
    private ObjectIndexSortViewModel? selectedSorting;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SortDirectionArrow))]
    private ListSortDirection selectedSortDirection;


    /// <summary>
    /// A bool view of SelectedSortDirection for a toggle: true maps to Ascending and false to
    /// Descending.
    /// </summary>
    public bool IsAscending {
        get => SelectedSortDirection == ListSortDirection.Ascending;
        set => SelectedSortDirection = value ? ListSortDirection.Ascending : ListSortDirection.Descending;
    }

    /// <summary>
    /// The object level's enabled flag is not user-editable, and the move commands are disabled for
    /// it.
    /// </summary>
    public bool IsEnabledEditable => !IsObjectLevel;
    public bool IsObjectLevel => level == ObjectIndexLevel.Object;

    public ObjectIndexLevel GetLevel() => level;

    /// <summary>
    /// No default arm, so an unlisted level value throws SwitchExpressionException.
    /// </summary>
    public string Name => level switch {
        ObjectIndexLevel.Module => "Module",
        ObjectIndexLevel.Type => "Type",
        ObjectIndexLevel.Object => "Object",
    };

    public string SortDirectionArrow => IsAscending ? "↓" : "↑";


    [RelayCommand]
    public void SelectSorting(ObjectIndexSortViewModel sorting) {
        SelectedSorting = sorting;
        FeatureTelemetry.Trigger2(TelemetryEventKind.ObjectIndexViewSettings);
    }

    /// <summary>
    /// Both commands call the same Swap, which exchanges Levels[0] and Levels[1] no matter which
    /// level invoked it. CanExecute picks who may trigger it. With the defaults [Module, Type,
    /// Object], Type (index 1) can move up and Module (index 0) can move down.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanExecuteCanMoveUp))]
    public void CanMoveUp() { Swap(); }

    [RelayCommand(CanExecute = nameof(CanExecuteCanMoveDown))]
    public void CanMoveDown() { Swap(); }

    private void Swap() {
        // Requires at least two levels. Index assignment raises Replace notifications on Levels.
        var (first, second) = (settings.Levels[0], settings.Levels[1]);
        settings.Levels[0] = second;
        settings.Levels[1] = first;
        CanMoveUpCommand.NotifyCanExecuteChanged();
        CanMoveDownCommand.NotifyCanExecuteChanged();
        FeatureTelemetry.Trigger2(TelemetryEventKind.ObjectIndexViewSettings);
    }

    /// <summary>
    /// IndexOf returns -1 when this level is not in Levels, which disables both moves.
    /// </summary>
    public bool CanExecuteCanMoveUp() => !IsObjectLevel && settings.Levels.IndexOf(this) == 1;
    public bool CanExecuteCanMoveDown() => !IsObjectLevel && settings.Levels.IndexOf(this) == 0;


    partial void OnIsEnabledChanged(bool value) {
        FeatureTelemetry.Trigger2(TelemetryEventKind.ObjectIndexViewSettings);
    }

    /// <summary>
    /// Only refreshes; telemetry for a user pick is sent by SelectSorting.
    /// </summary>
    partial void OnSelectedSortingChanged(ObjectIndexSortViewModel? value) {
        settings.Refresh();
    }

    partial void OnSelectedSortDirectionChanged(ListSortDirection value) {
        settings.Refresh();
        FeatureTelemetry.Trigger2(TelemetryEventKind.ObjectIndexViewSettings);
    }
}

public sealed class ObjectIndexViewSettingsViewModel : ViewModel {
    /// <summary>
    /// Levels stays empty until InitializeDefaults runs.
    /// </summary>
    public ObjectIndexViewSettingsViewModel(Func<ObjectIndexProperty, string> resolvePath) {
        this.resolvePath = resolvePath;
        this.Levels = [];
    }

    /// <summary>
    /// The insertion order sets the nesting: Module groups are outermost, then Type. Module sorts
    /// Descending by default, the others Ascending.
    /// </summary>
    public void InitializeDefaults() {
        this.Levels.Clear();

        var moduleLevel = new ObjectIndexLevelViewModel(this, ObjectIndexLevel.Module, ListSortDirection.Descending);
        var typeLevel = new ObjectIndexLevelViewModel(this, ObjectIndexLevel.Type, ListSortDirection.Ascending);
        var objectLevel = new ObjectIndexLevelViewModel(this, ObjectIndexLevel.Object, ListSortDirection.Ascending);

        Levels.Add(moduleLevel);
        Levels.Add(typeLevel);
        Levels.Add(objectLevel);
    }

    public ObservableCollection<ObjectIndexLevelViewModel> Levels { get; }

    /// <summary>
    /// Lazily yields one descriptor per enabled level, in Levels order. When no sort option is
    /// selected (the Type level), Sort is null but the level's direction is still carried.
    /// </summary>
    public IEnumerable<ObjectIndexLevelDescriptor> CalculateDescriptors() {
        foreach (var each in Levels) {
            if (each.IsEnabled) {
                var level = each.GetLevel();
                var sortDescriptor = each.SelectedSorting?.GetSort() is { } sort
                    ? new ObjectIndexSortDescriptor {
                        Sort = sort,
                        Direction = each.SelectedSortDirection,
                    }
                    : new ObjectIndexSortDescriptor {
                        Sort = null,
                        Direction = each.SelectedSortDirection,
                    };
                yield return new ObjectIndexLevelDescriptor { Level = level, Sort = sortDescriptor };
            }
        }
    }

    /// <summary>
    /// Object returns null because object rows are sorted but not grouped. An unlisted level value
    /// throws.
    /// </summary>
    public static PropertyGroupDescription? LevelToGroupDescriptor(ObjectIndexLevel level, Func<ObjectIndexProperty, string> resolvePath) {
        return level switch {
            ObjectIndexLevel.Module => new(resolvePath(ObjectIndexProperty.Object_Module)),
            ObjectIndexLevel.Type => new(resolvePath(ObjectIndexProperty.Object_Type)),
            ObjectIndexLevel.Object => null,
        };
    }

    /// <summary>
    /// With the defaults, groups are [module path, type path] and sorts are [module topological
    /// order descending, object type sort order ascending, object id ascending]. Disabling Module
    /// drops its group and its sort.
    /// </summary>
    public (ImmutableArray<GroupDescription> groups, ImmutableArray<SortDescription> sorts) CalculateNewViewSettingsGroupsAndSorts() {
        var groupsList = new List<GroupDescription>(capacity: 3);
        var sortsList = new List<SortDescription>(capacity: 3);
        foreach (var each in CalculateDescriptors()) {
            var group = LevelToGroupDescriptor(each.Level, resolvePath);
            if (group is not null) {
                groupsList.Add(group);
            }

            sortsList.AddRange(each.Sort.ToSortDescriptions(each.Level, resolvePath));
        }
        // AsImmutableArray wraps the newly made arrays without copying; nothing else holds
        // references to them.
        return (
            ImmutableCollectionsMarshal.AsImmutableArray(groupsList.ToArray()),
            ImmutableCollectionsMarshal.AsImmutableArray(sortsList.ToArray())
        );
    }

    /// <summary>
    /// Clears both collections first so old entries don't remain; the first group added becomes the
    /// outermost.
    /// </summary>
    public void ApplyGroupsAndSorts(ICollectionView view, ImmutableArray<GroupDescription> groups, ImmutableArray<SortDescription> sorts) {
        view.GroupDescriptions.Clear();
        view.SortDescriptions.Clear();
        foreach (var each in groups) {
            view.GroupDescriptions.Add(each);
        }
        foreach (var each in sorts) {
            view.SortDescriptions.Add(each);
        }
    }

    /// <summary>
    /// Compares element-wise and in order; any difference in either groups or sorts counts as
    /// changed.
    /// </summary>
    public bool HasViewSettingsChanged(ICollectionView view, ImmutableArray<GroupDescription> groups, ImmutableArray<SortDescription> sorts) {
        return !(
            view.GroupDescriptions.SequenceEqual(groups)
            && view.SortDescriptions.SequenceEqual(sorts)
        );
    }

    /// <summary>
    /// Writes to the view only when the computed descriptions differ from what it already holds.
    /// </summary>
    public void ApplySettings(ICollectionView view) {
        var (newGroups, newSorts) = CalculateNewViewSettingsGroupsAndSorts();
        if (HasViewSettingsChanged(view, newGroups, newSorts)) {
            ApplyGroupsAndSorts(view, newGroups, newSorts);
        }
    }

    /// <summary>
    /// Clears Levels and re-adds the same items in the same order, so the collection ends unchanged
    /// but raises Reset and Add notifications for anything bound to Levels.
    /// </summary>
    public void Refresh() {
        var items = this.Levels.ToArray();
        this.Levels.Clear();
        foreach (var each in items) {
            this.Levels.Add(each);
        }
    }

    private Func<ObjectIndexProperty, string> resolvePath;
}

/// <summary> Describes a sorting on either <see cref="ObjectIndexLevel.Module"/>, <see cref="ObjectIndexLevel.Type"/> or <see cref="ObjectIndexLevel.Object"/> <see cref="ObjectIndexLevel"/>. </summary>
public sealed record ObjectIndexSortDescriptor {
    /// <summary>
    /// Null when the level has no selected sort option.
    /// </summary>
    public required ObjectIndexSort? Sort { get; init; }
    public required ListSortDirection Direction { get; init; }

    /// <summary>
    /// Produces zero, one or two descriptions. Publisher adds the module name as a tie-breaker in
    /// the same direction. Type ignores Sort and always sorts by the object type order. A null
    /// Sort, or an option not listed for the level, yields nothing for Module and Object.
    /// </summary>
    public IEnumerable<SortDescription> ToSortDescriptions(ObjectIndexLevel level, Func<ObjectIndexProperty, string> resolvePath) {
        switch (level) {
            case ObjectIndexLevel.Module: {
                switch (Sort) {
                    case ObjectIndexSort.Topology: {
                        yield return new(resolvePath(ObjectIndexProperty.Module_TopologicalSortOrder), Direction);
                        break;
                    }
                    case ObjectIndexSort.Publisher: {
                        yield return new(resolvePath(ObjectIndexProperty.Module_Publisher), Direction);
                        // add additional sorting by alphabet
                        yield return new(resolvePath(ObjectIndexProperty.Module_Name), Direction);
                        break;
                    }
                    case ObjectIndexSort.Name: {
                        yield return new(resolvePath(ObjectIndexProperty.Module_Name), Direction);
                        break;
                    }
                }
                break;
            }
            case ObjectIndexLevel.Type: {
                yield return new(resolvePath(ObjectIndexProperty.ObjectType_SortOrder), Direction);
                break;
            }
            case ObjectIndexLevel.Object: {
                switch (Sort) {
                    case ObjectIndexSort.Topology: {
                        yield return new(resolvePath(ObjectIndexProperty.Object_TopologicalSortOrder), Direction);
                        break;
                    }
                    case ObjectIndexSort.Name: {
                        yield return new(resolvePath(ObjectIndexProperty.Object_Name), Direction);
                        break;
                    }
                    case ObjectIndexSort.Id: {
                        yield return new(resolvePath(ObjectIndexProperty.Object_Id), Direction);
                        break;
                    }
                }
                break;
            }
        }
    }
}

/// <summary>
/// One selectable sort option, tied back to the level that offers it.
/// </summary>
public sealed class ObjectIndexSortViewModel(ObjectIndexLevelViewModel level, ObjectIndexSort sort) : ViewModel {
    private ObjectIndexLevelViewModel level = level;
    private ObjectIndexSort sort = sort;

    public ObjectIndexSort GetSort() => sort;

    public string Name => sort switch {
        ObjectIndexSort.Publisher => "Publisher",
        ObjectIndexSort.Name => "Name",
        ObjectIndexSort.Id => "Id",
        ObjectIndexSort.Topology => "Topology",
    };
    public ObjectIndexLevelViewModel Level => level;
    /// <summary>
    /// Reference comparison with the level's current choice. This property raises no change
    /// notification of its own; OnSelectedSortingChanged calls settings.Refresh, which re-adds the
    /// levels to Levels.
    /// </summary>
    public bool IsSelected => level.SelectedSorting == this;
}
