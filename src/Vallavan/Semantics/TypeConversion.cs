using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Semantics;

public static partial class TypeConversion
{
    [Serializable]
    internal sealed class IdentifiersDifferPredicate : FSharpFunc<Tuple<FSharpOption<Identifier>, FSharpOption<Identifier>>, bool>
    {
        /// <summary>
        /// The class holds no state, so one shared instance serves every caller.
        /// </summary>
        internal static readonly IdentifiersDifferPredicate Instance = new();

        [DebuggerNonUserCode]
        internal IdentifiersDifferPredicate()
        {
        }

        /// <summary>
        /// Takes both options as one tuple, matching an F# function with a tupled parameter.
        /// </summary>
        public override bool Invoke(Tuple<FSharpOption<Identifier>, FSharpOption<Identifier>> tupledArg)
        {
            FSharpOption<Identifier> first = tupledArg.Item1;
            FSharpOption<Identifier> second = tupledArg.Item2;

            // Negates OptionalIdentifiersEqual, so a pair for which OptionalIdentifiersEqual returns true yields false and is dropped by a
            // filter.
            return !OptionalIdentifiersEqual(first, second);
        }
    }
}
