namespace Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;

/// <summary>
/// The levels of the object index list: modules, object types, objects.
/// </summary>
public enum ObjectIndexLevel
{
    Module,
    Type,
    Object,
}

/// <summary>
/// What a level can be sorted by.
/// </summary>
public enum ObjectIndexSort
{
    Topology,
    Publisher,
    Name,
    Id,
}

/// <summary>
/// The properties of a list item that groups and sorts read; the caller's resolvePath gives the
/// binding path of each.
/// </summary>
public enum ObjectIndexProperty
{
    Object_Module,
    Object_Type,
    Module_TopologicalSortOrder,
    Module_Publisher,
    Module_Name,
    ObjectType_SortOrder,
    Object_TopologicalSortOrder,
    Object_Name,
    Object_Id,
}
