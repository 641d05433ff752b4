namespace ModuleResolution
{
    using Microsoft.FSharp.Core;
    using System.Threading.Tasks;

    internal static partial class PackageHelpers
    {
        internal sealed partial class ArchiveCloseAsync
        {
            /// <summary>
            /// Closes the archive as ArchiveDisposer does, without blocking: the archive first, then
            /// the ReadyToRun context's outer archive and embedded stream.
            /// </summary>
            public override Task<Unit> Invoke(Unit unitVar0) => CloseAsync();

            async Task<Unit> CloseAsync()
            {
                await Archive.archive.DisposeAsync();
                if (Archive.readyToRunContext != null)
                {
                    await Archive.readyToRunContext.Value.outerArchive.DisposeAsync();
                    await Archive.readyToRunContext.Value.embeddedStream.DisposeAsync();
                }
                return null;
            }
        }
    }
}
