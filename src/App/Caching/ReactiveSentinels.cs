using System.Diagnostics;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;

namespace App.Caching
{
    /// <summary>
    /// The two shared computations behind PrismReactives.Noop and PrismReactives.Never, built once.
    /// </summary>
    internal static class ReactiveSentinels
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpAsync<Unit> Noop = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(PrismReactives.ZeroAsyncFunc.Instance);

        /// <summary>Sleeps in a loop that only cancellation ends.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpAsync<Unit> Never = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(PrismReactives.LoopForever.Instance);
    }
}
