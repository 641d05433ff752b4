/*
 * Builds one shared trace named CliWrapEx on the common activity source, the first time this class
 * is used.
 */
using System.Diagnostics;
using Vallavan.Basis;
using Vallavan.Basis.CliWrapEx;

namespace App.Caching
{
    internal static class ProcessTraces
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ATrace CliWrapTrace;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int StaticInitState;

        static ProcessTraces()
        {
            CliWrapTrace = new ATrace(PrismActivitySources.activitySource, "CliWrapEx");
            // The instance is discarded, so only what its constructor does remains.
            _ = new Trace<ProcessStartupDetector>(PrismActivitySources.activitySource);
        }
    }
}
