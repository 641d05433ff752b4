using CommunityToolkit.Mvvm.ComponentModel;

namespace Vallavan.Prism.Mvvm.ViewModels;

/// <summary>
/// Base of the view models: property-change notification, and the base that the
/// [ObservableProperty] and [RelayCommand] generators build on.
/// </summary>
public abstract class ViewModel : ObservableObject
{
}
