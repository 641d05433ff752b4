/*
 * Adds an ElementAt helper that reads an ImmutableArray element by index.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Core;

namespace Vallavan.Graph.Server;

[AutoOpen]
public static class ImmutableArray_Ex
{
    public static t ElementAt<t>(ImmutableArray<t> @this, int nodeId)
    {
        return @this[nodeId];
    }
}
