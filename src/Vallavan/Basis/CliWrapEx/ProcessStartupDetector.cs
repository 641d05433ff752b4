namespace Vallavan.Basis.CliWrapEx;

/// <summary>
/// Names the trace category of process start-up detection (App.Caching.ProcessTraces builds a
/// Trace of it); the code uses no member of it.
/// </summary>
public sealed class ProcessStartupDetector {
    ProcessStartupDetector() {
    }
}
