/*
 * Holds one static tracer, created when this class is first initialized.
 */
using Vallavan.Basis;

namespace ModuleResolution;

#nullable enable

internal static class XliffSnapshotTrace
{
    internal static readonly ATrace Tracer = Tracers.atrace("XliffDocumentSnapshot");

    internal static int StaticInitState;
}
