namespace Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

/// <summary>
/// Base of the steps of a node path (the breadcrumb leading to a symbol).
/// </summary>
public abstract class NodePathStepViewModel : ViewModel
{
}

/// <summary>
/// Base of the steps that stand for a property.
/// </summary>
public abstract class PropertyStepViewModelBase : NodePathStepViewModel
{
}
