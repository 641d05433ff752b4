/*
 * Evaluates the generator once, on the first read of Value, and then keeps only the result.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Vallavan.Basis;

namespace Vallavan.Prism.Mvvm.ViewModels.Async;

public sealed class LazyViewModel : ViewModel, IComputationViewModel
{
    private Lazy<object?>? _eval;
    private object? _value;
    private bool _evaluated = false;

    public LazyViewModel(Func<object?> generator)
    {
        _eval = new Lazy<object?>(generator);
    }

    public object? Value
    {
        get
        {
            if (!_evaluated)
            {
                _value = _eval!.Value;
                // Dropping the Lazy lets the generator and anything it captures be collected.
                _eval = null;
                _evaluated = true;
            }
            return _value;
        }
    }
}
