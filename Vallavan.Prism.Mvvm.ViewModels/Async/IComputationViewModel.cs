namespace Vallavan.Prism.Mvvm.ViewModels.Async;

/// <summary>
/// A value that is computed when it is first read; null until there is one.
/// </summary>
public interface IComputationViewModel
{
    object? Value { get; }
}

/// <summary>
/// A value of type T that is computed when it is first read; default until there is one.
/// </summary>
public interface IComputationViewModel<T>
{
    T? Value { get; }
}
