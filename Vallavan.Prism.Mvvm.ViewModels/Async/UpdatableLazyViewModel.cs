/*
 * Exposes the value of a replaceable Lazy; assigning Evaluator also raises a change for Value, so
 * bindings read again and force the new Lazy.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Async;

public sealed partial class UpdatableLazyViewModel : ViewModel, IComputationViewModel
{
    public object? Value
    {
        get => Evaluator?.Value;
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(Value))]
    public partial Lazy<object?>? Evaluator { get; set; }
}
