/*
 * Builds the closure objects of the package cache agent's workflows, each holding the agent plus
 * the values its step needs. Two bodies are complete. Removing a package after a commit error
 * drops its agent entry and then deletes whichever of the commit file and the package folder
 * exist. The removal failure handler logs a warning and answers any exception with Some of an
 * empty computation, so it rethrows none. The remaining constructors cover commit error recovery,
 * folder deletion after a commit error, registering a package agent and the package scan, where an
 * int reference cell and the caller's reply travel through several closures.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis.Agent;
using Vallavan.FileSystem;
using Vallavan.Workspace;

namespace ModuleResolution
{
    internal static partial class PackageCacheClosures
    {
        partial class CommitErrorGuard
        {
            /// <summary>
            /// The guarded computation is stored unstarted; building the guard runs nothing.
            /// </summary>
            internal CommitErrorGuard(PackageCacheAgent @this, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.computation = computation;
            }
        }

        partial class CommitErrorRecovery
        {
            /// <summary>
            /// Captures the same three values as RemoveFailedCommitPackage.
            /// </summary>
            internal CommitErrorRecovery(PackageCacheAgent @this, FilePath path, FileName commitFileName)
            {
                this.@this = @this;
                this.path = path;
                this.commitFileName = commitFileName;
            }
        }

        /// <summary>
        /// Takes a package whose commit failed out of the cache: its commit file first, so the
        /// folder is never taken for committed while it is being deleted, then the folder.
        /// </summary>
        internal sealed class RemoveFailedCommitPackage : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public PackageCacheAgent @this;
            public FilePath path;
            public FileName commitFileName;

            internal RemoveFailedCommitPackage(PackageCacheAgent @this, FilePath path, FileName commitFileName)
            {
                this.@this = @this;
                this.path = path;
                this.commitFileName = commitFileName;
            }

            /// <summary>
            /// All removal happens while Invoke runs and the returned async does nothing further,
            /// so an exception from a delete leaves Invoke before any async is returned.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                this.@this.env.Log.Information("{agent:l} removing package {path} after its commit error.", this.@this.agentDescriptor, path.Name);
                // The entry is keyed by the path's last name, not the full path. It is dropped
                // before any file is touched, so even when a delete below fails the entry is
                // already out of the map.
                this.@this.packageAgentsByFilePath = this.@this.packageAgentsByFilePath.Remove(path.LastNameAsPath);
                // Each delete is guarded by an existence check, so a commit file or folder that is
                // already gone is not an error.
                if (this.@this.env.PackageFileSystem.Exists(commitFileName))
                {
                    this.@this.env.PackageFileSystem.Delete(commitFileName, PathRecursionDepth.Bottom);
                }
                // If deleting the commit file throws, this step is not reached and the folder
                // stays on disk.
                if (this.@this.env.PackageFileSystem.Exists(FileName.NewDirectory(path)))
                {
                    this.@this.env.PackageFileSystem.Delete(FileName.NewDirectory(path), PathRecursionDepth.Bottom);
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>A package that cannot be removed stays on disk; the failure is only logged.</summary>
        internal sealed class PackageRemovalFailureHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            public PackageCacheAgent @this;

            internal PackageRemovalFailureHandler(PackageCacheAgent @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Every exception type, cancellation included, is logged and treated the same way.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception ex)
            {
                this.@this.env.Log.Warning(ex, "{agent:l} could not remove a package after its commit error.", this.@this.agentDescriptor);
                // Some wraps a computation that completes at once, so handling the failure takes
                // no further work.
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        partial class DeletePackageDirectoryAsync
        {
            /// <summary>
            /// Keeps the commit error as an object; nothing is thrown or logged while constructing.
            /// </summary>
            internal DeletePackageDirectoryAsync(PackageCacheAgent @this, PackageCacheScanResult result, Exception commitError)
            {
                this.@this = @this;
                this.result = result;
                this.commitError = commitError;
            }
        }

        partial class DeleteFailureHandler
        {
            internal DeleteFailureHandler(PackageCacheAgent @this, PackageCacheScanResult result)
            {
                this.@this = @this;
                this.result = result;
            }
        }

        partial class DeletePackageDirectoryGuard
        {
            /// <summary>
            /// Same scan result as the delete step, plus the computation to guard, stored
            /// unstarted.
            /// </summary>
            internal DeletePackageDirectoryGuard(PackageCacheAgent @this, PackageCacheScanResult result, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.result = result;
                this.computation = computation;
            }
        }

        partial class RegisterPackageAgent
        {
            /// <summary>
            /// The constructor neither starts newInstance nor adds it to any map; it only keeps the
            /// reference.
            /// </summary>
            internal RegisterPackageAgent(PackageCacheAgent @this, PackageCacheScanResult result, IPackageCacheModuleAgent newInstance)
            {
                this.@this = @this;
                this.result = result;
                this.newInstance = newInstance;
            }
        }

        partial class RegisterPackageAgentGuard
        {
            internal RegisterPackageAgentGuard(PackageCacheAgent @this, PackageCacheScanResult result, IPackageCacheModuleAgent newInstance, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.result = result;
                this.newInstance = newInstance;
                this.computation = computation;
            }
        }

        partial class ProcessScanResult
        {
            /// <summary>
            /// packageCount is an F# reference cell, so closures given the same cell read and write
            /// one int rather than each holding a copy.
            /// </summary>
            internal ProcessScanResult(PackageCacheAgent @this, FSharpRef<int> packageCount, PackageCacheScanResult result)
            {
                this.@this = @this;
                this.packageCount = packageCount;
                this.result = result;
            }
        }

        partial class ScanResultHandler
        {
            internal ScanResultHandler(PackageCacheAgent @this, FSharpRef<int> packageCount)
            {
                this.@this = @this;
                this.packageCount = packageCount;
            }
        }

        partial class MarkStartedAndReply
        {
            /// <summary>
            /// Storing the reply sends nothing on it.
            /// </summary>
            internal MarkStartedAndReply(PackageCacheAgent @this, Reply<Unit> reply, FSharpRef<int> packageCount)
            {
                this.@this = @this;
                this.reply = reply;
                this.packageCount = packageCount;
            }
        }

        partial class MarkStartedContinuation
        {
            internal MarkStartedContinuation(PackageCacheAgent @this, Reply<Unit> reply, FSharpRef<int> packageCount, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.reply = reply;
                this.packageCount = packageCount;
                this.computation = computation;
            }
        }

        partial class ScanPackagesAsync
        {
            internal ScanPackagesAsync(PackageCacheAgent @this, Reply<Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }

        partial class ScanFailureHandler
        {
            /// <summary>
            /// The Activity is only held; constructing this handler neither starts nor stops the
            /// span.
            /// </summary>
            internal ScanFailureHandler(PackageCacheAgent @this, Reply<Unit> reply, System.Diagnostics.Activity handleSpan)
            {
                this.@this = @this;
                this.reply = reply;
                this.handleSpan = handleSpan;
            }
        }

        partial class ScanGuard
        {
            /// <summary>
            /// Same reply and span as ScanFailureHandler when given the same objects, plus the
            /// unstarted computation.
            /// </summary>
            internal ScanGuard(PackageCacheAgent @this, Reply<Unit> reply, System.Diagnostics.Activity handleSpan, FSharpAsync<Unit> computation)
            {
                this.@this = @this;
                this.reply = reply;
                this.handleSpan = handleSpan;
                this.computation = computation;
            }
        }

        partial class ScanPackagesWithSpan
        {
            internal ScanPackagesWithSpan(PackageCacheAgent @this, Reply<Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }

        partial class HandleMessageAsync
        {
            internal HandleMessageAsync(PackageCacheAgent @this, Reply<Unit> reply)
            {
                this.@this = @this;
                this.reply = reply;
            }
        }
    }
}
