namespace Vallavan.Prism.Mvvm.ViewModels.Pages;

/// <summary>
/// The pages of the navigation menu, in the order they are listed.
/// </summary>
public enum PrismPageKind
{
    FeatureDashboard,
    PackageCache,
    About,
}

/// <summary>
/// One entry of the navigation menu.
/// </summary>
public class PageNavigationItemViewModel(PrismPageKind pageKind) : ViewModel
{
    public PrismPageKind PageKind { get; } = pageKind;
}

/// <summary>
/// Makes the menu entry of a page.
/// </summary>
public interface IPageNavigationItemProvider
{
    PageNavigationItemViewModel Create(PrismPageKind kind, bool isSelected, object? parameter);
}
