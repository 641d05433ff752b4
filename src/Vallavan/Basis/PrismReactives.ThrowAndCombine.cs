/*
 * JitterSeconds scales a uniform draw in [0, 1) by maxSeconds, so 2.0 gives a wait in [0, 2). The
 * Invoke overrides throw a stored or generated exception, or wrap two reactives in a combined
 * async.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;

namespace Vallavan.Basis;

public static partial class PrismReactives
{
    /// <summary>A random wait between 0 and maxSeconds (1 second when not given).</summary>
    public static double JitterSeconds(Random rnd, FSharpOption<double> maxSeconds) =>
        rnd.NextDouble() * Operators.DefaultArg(maxSeconds, 1.0);

    internal sealed partial class ThrowException
    {
        public override FSharpAsync<Unit> Invoke(Unit unitVar) => throw this.Exception;
    }

    internal sealed partial class RaiseGenerator
    {
        /// <summary>
        /// Each call invokes generate with null, so each invocation throws a newly generated
        /// exception.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar) => throw this.generate.Invoke(null);
    }

    internal sealed partial class CombinedReactives
    {
        public override FSharpAsync<Unit> Invoke(Unit unitVar) => AsyncPrimitives.MakeAsync<Unit>(new CombineReactives(reactive1, reactive2));
    }
}
