/*
 * Shared state and function objects for package handling: a tracer named "Package", a default
 * timeout of Some 140, and closures that each capture a PackageArchive. ArchiveDisposer releases
 * the main archive first and then, only when a ready-to-run context is present, that context's
 * outer archive and embedded stream.
 */
namespace ModuleResolution
{
    using Microsoft.FSharp.Core;

    using Vallavan.Workspace;
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;

    internal static partial class PackageHelpers
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Vallavan.Basis.ATrace Tracer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpOption<long> DefaultTimeout;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int StaticInitState;
        static PackageHelpers()
        {
            Tracer = Vallavan.Basis.Tracers.atrace("Package");
            DefaultTimeout = FSharpOption<long>.Some(140L);
        }
        [Serializable]
        internal sealed class ArchiveDisposer : FSharpFunc<Unit, Unit>
        {
            public PackageArchive Archive;
            [DebuggerNonUserCode]
            internal ArchiveDisposer(PackageArchive archive)
            {
                this.Archive = archive;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                Archive.archive.Dispose();
                var readyToRunContext = Archive.readyToRunContext;
                // A null option is None, so there is no ready-to-run context and only the main
                // archive has been released.
                if (readyToRunContext == null)
                {
                    return null;
                }
                var context = readyToRunContext.Value;
                // Both context resources are released after the main archive, the outer archive
                // before the embedded stream.
                context.outerArchive.Dispose();
                context.embeddedStream.Dispose();
                return null;
            }
        }
        [Serializable]
        internal sealed partial class ArchiveCloseAsync : FSharpFunc<Unit, Task<Unit>>
        {
            /// <summary>
            /// The archive this closure works on.
            /// </summary>
            public PackageArchive Archive;
            [DebuggerNonUserCode]
            internal ArchiveCloseAsync(PackageArchive archive)
            {
                this.Archive = archive;
            }
        }
    }
}
