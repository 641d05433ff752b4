namespace Vallavan.Prism.Mvvm.ViewModels.Operation;

/// <summary>
/// Raised by OperationsViewModel when it starts tracking an operation.
/// </summary>
public delegate void OperationStarted(object sender, OperationStartedEventArgs e);
