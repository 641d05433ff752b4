/*
 * Resolves the path into a workspace source reference, loads its temporary symbol index (in strict
 * mode when isStrict is set), prints the index statistics to standard output, and maps each
 * outcome to an exit code.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.FileSystem;
using Vallavan.Index;
using Vallavan.Workspace;

namespace Vallavan.PrismCmd
{
    /// <summary>The index command: load and index a workspace, print its statistics.</summary>
    internal static class IndexCommand
    {
        internal static async Task<int> RunAsync(string path, bool isStrict, CancellationToken cancellationToken)
        {
            var sourceRef = WorkspaceSourceRef.FromFilePath(new FilePath(Path.GetFullPath(path)));
            if (sourceRef.IsError)
            {
                Log.Error("{path} is {what} workspace.", path, sourceRef.ErrorValue == null ? "no" : $"an unsupported ({sourceRef.ErrorValue.Value})");
                return (int)(sourceRef.ErrorValue == null ? PrismCmdExit.UnrecognizedWorkspaceType : PrismCmdExit.UnsupportedWorkspaceType);
            }
            // The strict-parse exception is caught first and becomes CompilationUnitParseError;
            // every other exception, cancellation included, is logged and gives GenericError.
            try
            {
                // The index is disposed when the try block is left, before any catch handler runs.
                await using TempWorkspaceSymbolIndex index = await FSharpAsync.StartAsTask(
                    Report.LoadTempWorkspaceSymbolIndexAsync(sourceRef.ResultValue, Log.Logger, isStrict), null, FSharpOption<CancellationToken>.Some(cancellationToken));
                Console.Out.WriteLine(index.Symbols.Statistics);
                return (int)PrismCmdExit.Ok;
            }
            catch (StrictSymbolIndexingException ex)
            {
                Log.Error(ex.Message);
                return (int)PrismCmdExit.CompilationUnitParseError;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Indexing {path} failed.", path);
                return (int)PrismCmdExit.GenericError;
            }
        }
    }
}
