using System;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Semantics;

public static partial class TypeConversion
{
    /// <summary>
    /// Whether two optional identifiers name the same thing: both none, or both some with names
    /// equal as AL compares them (ignoring case). Where they were written does not count.
    /// </summary>
    internal static bool OptionalIdentifiersEqual(FSharpOption<Identifier> a, FSharpOption<Identifier> b)
    {
        if (a == null || b == null)
            return a == null && b == null;
        return string.Equals(a.Value.Name, b.Value.Name, StringComparison.OrdinalIgnoreCase);
    }
}
