/*
 * Builds the F# async steps used while extracting package entries, with each step held as an
 * FSharpFunc object whose fields carry the values it needs. Opening an entry runs
 * OpenZipEntryStream, which awaits ZipArchiveEntry.OpenAsync and then, through BindSymbolStream
 * and SymbolStreamWrapper, yields either the opened stream or one wrapped in NulTerminatedStream
 * when the entry is a symbol reference. Finishing an output runs BindDisposeStream and then
 * DisposeUnwrittenStream. For an unwritten symbol reference with showMyCode off, that step
 * disposes the output stream and runs WriteSymbolReferenceFile, which splits SymbolReference.json
 * into separate files. A shared FSharpRef<bool>, symbolFileWritten, links these steps, and the
 * three generic continuations route success, error and cancellation into
 * CompleteAfterCompensation.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using FSharp.Control;
using IcedTasks;
using Microsoft.FSharp.Core;
using Vallavan;

namespace Vallavan.Workspace;

public static partial class PackageCache
{
    internal sealed partial class ExtractionProgressReporter
    {
        /// <summary>
        /// The callback ignores its single argument and uses only the captured logger, total and
        /// progress record.
        /// </summary>
        internal void Invoke(object delegateArg0)
        {
            // Once the progress reports completion, every later callback does nothing, so no
            // progress line is logged after extraction has finished.
            if (packageExtractionProgress.Progress.HasCompleted)
            {
                return;
            }
            // Logs the current state through LogExtractionProgress, passing null as the final
            // argument.
            global::Vallavan.Workspace.PackageCache.LogExtractionProgress(logger, total, packageExtractionProgress, null);
        }
    }

    /// <summary>
    /// Async body that completes at once with a stream fixed at construction. SymbolStreamWrapper
    /// uses it to return the wrapped stream.
    /// </summary>
    [Serializable]
    internal sealed class ReturnStreamValue : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::System.IO.Stream value;

        [DebuggerNonUserCode]
        internal ReturnStreamValue(global::System.IO.Stream value)
        {
            this.value = value;
        }

        /// <summary>
        /// Passes the stored stream straight to the activation's success continuation, so this
        /// async never suspends and cannot fail by itself.
        /// </summary>
        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream> ctxt)
        {
            return global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream>.Success(ctxt, value);
        }
    }

    /// <summary>
    /// Same immediate-success body as ReturnStreamValue. SymbolStreamWrapper uses it for the stream
    /// exactly as the entry opened it.
    /// </summary>
    [Serializable]
    internal sealed class ReturnStreamContinuation : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        public global::System.IO.Stream stream;

        [DebuggerNonUserCode]
        internal ReturnStreamContinuation(global::System.IO.Stream stream)
        {
            this.stream = stream;
        }

        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream> ctxt)
        {
            return global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream>.Success(ctxt, stream);
        }
    }

    /// <summary>
    /// Continuation that runs after the entry stream has opened. It decides whether the caller
    /// receives that stream as opened or wrapped.
    /// </summary>
    [Serializable]
    internal sealed class SymbolStreamWrapper : global::Microsoft.FSharp.Core.FSharpFunc<global::System.IO.Stream, global::Microsoft.FSharp.Control.FSharpAsync<global::System.IO.Stream>>
    {
        public bool isSymbolReference;

        [DebuggerNonUserCode]
        internal SymbolStreamWrapper(bool isSymbolReference)
        {
            this.isSymbolReference = isSymbolReference;
        }

        public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.IO.Stream> Invoke(global::System.IO.Stream stream)
        {
            // For a symbol reference, the caller gets a NulTerminatedStream built over the opened
            // stream instead of the stream itself. For example, isSymbolReference true yields the
            // wrapper, while false falls through and yields the entry stream unchanged.
            if (isSymbolReference)
            {
                global::System.IO.Stream value = new global::Vallavan.Basis.NulTerminatedStream(stream);
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new global::Vallavan.Workspace.PackageCache.ReturnStreamValue(value));
            }
            return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new global::Vallavan.Workspace.PackageCache.ReturnStreamContinuation(stream));
        }
    }

    /// <summary>
    /// Async body for the open chain. It runs computation, the awaited OpenAsync task, and feeds
    /// the resulting stream to SymbolStreamWrapper.
    /// </summary>
    [Serializable]
    internal sealed class BindSymbolStream : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        public bool isSymbolReference;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Control.FSharpAsync<global::System.IO.Stream> computation;

        [DebuggerNonUserCode]
        internal BindSymbolStream(bool isSymbolReference, global::Microsoft.FSharp.Control.FSharpAsync<global::System.IO.Stream> computation)
        {
            this.isSymbolReference = isSymbolReference;
            this.computation = computation;
        }

        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::System.IO.Stream> ctxt)
        {
            // Bind runs computation first and calls the wrapper only on success. If opening fails
            // or is cancelled, the activation's error or cancellation path takes over and no
            // wrapping happens.
            return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, computation, new global::Vallavan.Workspace.PackageCache.SymbolStreamWrapper(isSymbolReference));
        }
    }

    /// <summary>
    /// Entry point of the open chain, which returns an Async&lt;Stream&gt; for one zip entry.
    /// Whether that stream is wrapped depends on isSymbolReference.
    /// </summary>
    [Serializable]
    internal sealed class OpenZipEntryStream : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::System.IO.Stream>>
    {
        /// <summary>
        /// Passed to OpenAsync, so cancelling this token cancels the open itself.
        /// </summary>
        public global::System.Threading.CancellationToken cancellationToken;

        public global::System.IO.Compression.ZipArchiveEntry entry;

        public bool isSymbolReference;

        [DebuggerNonUserCode]
        internal OpenZipEntryStream(global::System.Threading.CancellationToken cancellationToken, global::System.IO.Compression.ZipArchiveEntry entry, bool isSymbolReference)
        {
            this.cancellationToken = cancellationToken;
            this.entry = entry;
            this.isSymbolReference = isSymbolReference;
        }

        public override global::Microsoft.FSharp.Control.FSharpAsync<global::System.IO.Stream> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
        {
            // OpenAsync is called here, so the open starts as soon as Invoke runs, before the
            // returned async is started. AwaitTask only adapts that running task, and a faulted or
            // cancelled task surfaces as an error or cancellation of the async.
            global::Microsoft.FSharp.Control.FSharpAsync<global::System.IO.Stream> computation = global::Microsoft.FSharp.Control.FSharpAsync.AwaitTask(entry.OpenAsync(cancellationToken));
            // The open task is bound to the wrapping decision so both run as one Async<Stream>.
            return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new global::Vallavan.Workspace.PackageCache.BindSymbolStream(isSymbolReference, computation));
        }
    }

    /// <summary>
    /// Stateless body that completes an Async&lt;unit&gt; at once. Null is how the unit value is
    /// represented.
    /// </summary>
    [Serializable]
    internal sealed class UnitActivationSuccess : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        /// <summary>
        /// One shared instance is reused because the type holds no state.
        /// </summary>
        internal static readonly global::Vallavan.Workspace.PackageCache.UnitActivationSuccess UnitSuccessInstance = new global::Vallavan.Workspace.PackageCache.UnitActivationSuccess();

        [DebuggerNonUserCode]
        internal UnitActivationSuccess()
        {
        }

        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
        {
            return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
        }
    }

    /// <summary>
    /// Produces an async that completes immediately with unit. BindUnitAsync uses it as the step
    /// after its computation.
    /// </summary>
    [Serializable]
    internal sealed class UnitAsyncFactory : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
    {
        /// <summary>
        /// Shared instance, again because the type has no fields.
        /// </summary>
        internal static readonly global::Vallavan.Workspace.PackageCache.UnitAsyncFactory UnitAsyncInstance = new global::Vallavan.Workspace.PackageCache.UnitAsyncFactory();

        [DebuggerNonUserCode]
        internal UnitAsyncFactory()
        {
        }

        public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
        {
            return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(global::Vallavan.Workspace.PackageCache.UnitActivationSuccess.UnitSuccessInstance);
        }
    }

    /// <summary>
    /// Runs computation and then completes with unit, ignoring the value that computation produced.
    /// </summary>
    [Serializable]
    internal sealed class BindUnitAsync : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

        [DebuggerNonUserCode]
        internal BindUnitAsync(global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
        {
            this.computation = computation;
        }

        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
        {
            // If computation fails or is cancelled, the unit continuation is skipped and the
            // failure propagates to the activation.
            return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, computation, global::Vallavan.Workspace.PackageCache.UnitAsyncFactory.UnitAsyncInstance);
        }
    }

    /// <summary>
    /// Step that performs the symbol-reference split. BindSymbolReferenceWrite runs it after the
    /// output stream has been disposed.
    /// </summary>
    [Serializable]
    internal sealed class WriteSymbolReferenceFile : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
    {
        public global::Vallavan.FileSystem.IFileProvider targetFileProvider;

        /// <summary>
        /// Directory that holds SymbolReference.json. The split's file access is restricted to this
        /// directory.
        /// </summary>
        public global::Vallavan.FileSystem.FilePath targetDirectory;

        /// <summary>
        /// Progress callback handed on to the split. Each status it receives maps to an async that
        /// the split can await.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress;

        public global::Serilog.ILogger logger;

        /// <summary>
        /// This is the same FSharpRef instance that DisposeUnwrittenStream checks, so setting it
        /// here is visible to every step holding that ref.
        /// </summary>
        public global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten;

        [DebuggerNonUserCode]
        internal WriteSymbolReferenceFile(global::Vallavan.FileSystem.IFileProvider targetFileProvider, global::Vallavan.FileSystem.FilePath targetDirectory, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress, global::Serilog.ILogger logger, global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten)
        {
            this.targetFileProvider = targetFileProvider;
            this.targetDirectory = targetDirectory;
            this.progress = progress;
            this.logger = logger;
            this.symbolFileWritten = symbolFileWritten;
        }

        public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
        {
            // The flag is set before the split is created or run, so it stays true even if the
            // split later fails. A later DisposeUnwrittenStream sharing this ref will therefore
            // not try the split again.
            symbolFileWritten.contents = true;
            // The local intentionally hides the field of the same name, so the split receives the
            // PathRestrictedFileProvider built over targetDirectory rather than the raw provider.
            global::Vallavan.FileSystem.IFileProvider targetFileProvider = new global::Vallavan.FileSystem.PathRestrictedFileProvider(this.targetFileProvider, targetDirectory);
            // Requests the split of SymbolReference.json inside targetDirectory, passing true as
            // the flag argument and reporting through progress and logger.
            global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = global::Vallavan.Workspace.PackageCache.splitSymbolObjectsIntoSeparateFilesAsync(targetFileProvider, targetDirectory, "SymbolReference.json", true, progress, logger);
            // Wrapped so the outer async completes with unit once the split has finished.
            return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new global::Vallavan.Workspace.PackageCache.BindUnitAsync(computation));
        }
    }

    /// <summary>
    /// Runs two async steps in order: first computation, which disposes the output stream, then
    /// WriteSymbolReferenceFile with the captured values.
    /// </summary>
    [Serializable]
    internal sealed class BindSymbolReferenceWrite : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        public global::Vallavan.FileSystem.IFileProvider targetFileProvider;

        public global::Vallavan.FileSystem.FilePath targetDirectory;

        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress;

        public global::Serilog.ILogger logger;

        public global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

        [DebuggerNonUserCode]
        internal BindSymbolReferenceWrite(global::Vallavan.FileSystem.IFileProvider targetFileProvider, global::Vallavan.FileSystem.FilePath targetDirectory, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress, global::Serilog.ILogger logger, global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
        {
            this.targetFileProvider = targetFileProvider;
            this.targetDirectory = targetDirectory;
            this.progress = progress;
            this.logger = logger;
            this.symbolFileWritten = symbolFileWritten;
            this.computation = computation;
        }

        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
        {
            // A new WriteSymbolReferenceFile is built on each run, but all of them share the
            // symbolFileWritten ref passed in here.
            return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, computation, new global::Vallavan.Workspace.PackageCache.WriteSymbolReferenceFile(targetFileProvider, targetDirectory, progress, logger, symbolFileWritten));
        }
    }

    /// <summary>
    /// Decision step that runs after the output has been produced. Only an unwritten symbol
    /// reference with showMyCode off is disposed here and then split.
    /// </summary>
    [Serializable]
    internal sealed class DisposeUnwrittenStream : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
    {
        public global::Vallavan.FileSystem.IFileProvider targetFileProvider;

        public global::Vallavan.FileSystem.FilePath targetDirectory;

        /// <summary>
        /// When true, this step skips the disposal and the split, whatever the other values are.
        /// </summary>
        public bool showMyCode;

        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress;

        public global::Serilog.ILogger logger;

        public global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten;

        public bool isSymbolReference;

        /// <summary>
        /// Output stream that this step disposes before the split. On the other path it is left
        /// untouched here.
        /// </summary>
        public global::System.IO.Stream outstream;

        [DebuggerNonUserCode]
        internal DisposeUnwrittenStream(global::Vallavan.FileSystem.IFileProvider targetFileProvider, global::Vallavan.FileSystem.FilePath targetDirectory, bool showMyCode, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress, global::Serilog.ILogger logger, global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten, bool isSymbolReference, global::System.IO.Stream outstream)
        {
            this.targetFileProvider = targetFileProvider;
            this.targetDirectory = targetDirectory;
            this.showMyCode = showMyCode;
            this.progress = progress;
            this.logger = logger;
            this.symbolFileWritten = symbolFileWritten;
            this.isSymbolReference = isSymbolReference;
            this.outstream = outstream;
        }

        public override global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Invoke(global::Microsoft.FSharp.Core.Unit unitVar)
        {
            // All three conditions must hold. For example, isSymbolReference true, showMyCode
            // false and symbolFileWritten false lead to disposal and the split. If the flag is
            // already true, showMyCode is true, or the entry is not a symbol reference, this step
            // does nothing.
            if (!symbolFileWritten.contents && isSymbolReference && !showMyCode)
            {
                // DisposeAsync returns a ValueTask, which is turned into a Task so AwaitTask can
                // wait on it. Disposal completes before the split starts, so the stream has
                // released its buffers and handle by the time the split reads from
                // targetDirectory.
                global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation = global::Microsoft.FSharp.Control.FSharpAsync.AwaitTask(outstream.DisposeAsync().AsTask());
                // Disposal and split are sequenced through BindSymbolReferenceWrite, which carries
                // the flag so the split can mark the work as done.
                return global::Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new global::Vallavan.Workspace.PackageCache.BindSymbolReferenceWrite(targetFileProvider, targetDirectory, progress, logger, symbolFileWritten, computation));
            }
            // Zero is the async that completes with unit and has no side effects. It is used
            // whenever the conditions do not all hold.
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Runs computation and then hands control to DisposeUnwrittenStream. It carries every value
    /// the later steps need, because each step object only has what it was built with.
    /// </summary>
    [Serializable]
    internal sealed class BindDisposeStream : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        public global::Vallavan.FileSystem.IFileProvider targetFileProvider;

        public global::Vallavan.FileSystem.FilePath targetDirectory;

        public bool showMyCode;

        public global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress;

        public global::Serilog.ILogger logger;

        public global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten;

        public bool isSymbolReference;

        public global::System.IO.Stream outstream;

        /// <summary>
        /// The preceding work that must complete before the disposal decision is made.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation;

        [DebuggerNonUserCode]
        internal BindDisposeStream(global::Vallavan.FileSystem.IFileProvider targetFileProvider, global::Vallavan.FileSystem.FilePath targetDirectory, bool showMyCode, global::Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Workspace.PackageCacheProcessingStatus, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>> progress, global::Serilog.ILogger logger, global::Microsoft.FSharp.Core.FSharpRef<bool> symbolFileWritten, bool isSymbolReference, global::System.IO.Stream outstream, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> computation)
        {
            this.targetFileProvider = targetFileProvider;
            this.targetDirectory = targetDirectory;
            this.showMyCode = showMyCode;
            this.progress = progress;
            this.logger = logger;
            this.symbolFileWritten = symbolFileWritten;
            this.isSymbolReference = isSymbolReference;
            this.outstream = outstream;
            this.computation = computation;
        }

        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
        {
            // The flag is read only when DisposeUnwrittenStream.Invoke runs, which is after
            // computation has completed, so any change made to it while computation ran is taken
            // into account.
            return global::Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, computation, new global::Vallavan.Workspace.PackageCache.DisposeUnwrittenStream(targetFileProvider, targetDirectory, showMyCode, progress, logger, symbolFileWritten, isSymbolReference, outstream));
        }
    }

    /// <summary>
    /// Another stateless body that succeeds immediately with unit, kept as one shared instance. Its
    /// behaviour matches UnitActivationSuccess.
    /// </summary>
    [Serializable]
    internal sealed class VoidActivationSuccess : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
        internal static readonly global::Vallavan.Workspace.PackageCache.VoidActivationSuccess VoidSuccessInstance = new global::Vallavan.Workspace.PackageCache.VoidActivationSuccess();

        [DebuggerNonUserCode]
        internal VoidActivationSuccess()
        {
        }

        public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit> ctxt)
        {
            return global::Microsoft.FSharp.Control.AsyncActivation<global::Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
        }
    }

    [Serializable]
    internal sealed partial class InputStreamHolder : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit>>
    {
        /// <summary>
        /// Input stream captured for this step. The constructor only stores it.
        /// </summary>
        public global::System.IO.Stream instream;

        [DebuggerNonUserCode]
        internal InputStreamHolder(global::System.IO.Stream instream)
        {
            this.instream = instream;
        }
    }

    /// <summary>
    /// Success branch of a three-way completion. It forwards a unit success result to CompleteAfterCompensation together
    /// with the original result and all three handlers.
    /// </summary>
    [Serializable]
    internal sealed class SuccessContinuation<TSuccess, TError, TCancel> : global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit> where TError : global::System.Exception
    {
        /// <summary>
        /// The original three-way result. It is passed on unchanged so CompleteAfterCompensation
        /// can still choose a handler from it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpChoice<TSuccess, TError, TCancel> compResult;

        /// <summary>
        /// Handler for a TSuccess value, forwarded untouched.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<TSuccess, global::Microsoft.FSharp.Core.Unit> tupledArg0;

        /// <summary>
        /// Handler for failures. It accepts any Exception, not only TError.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.Unit> tupledArg1;

        /// <summary>
        /// Handler for a TCancel value, forwarded untouched.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<TCancel, global::Microsoft.FSharp.Core.Unit> tupledArg2;

        [DebuggerNonUserCode]
        internal SuccessContinuation(global::Microsoft.FSharp.Core.FSharpChoice<TSuccess, TError, TCancel> compResult, global::Microsoft.FSharp.Core.FSharpFunc<TSuccess, global::Microsoft.FSharp.Core.Unit> tupledArg0, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.Unit> tupledArg1, global::Microsoft.FSharp.Core.FSharpFunc<TCancel, global::Microsoft.FSharp.Core.Unit> tupledArg2)
        {
            this.compResult = compResult;
            this.tupledArg0 = tupledArg0;
            this.tupledArg1 = tupledArg1;
            this.tupledArg2 = tupledArg2;
        }

        public override global::Microsoft.FSharp.Core.Unit Invoke(global::Microsoft.FSharp.Core.Unit unitVar0)
        {
            // The unit success is packed as Choice1Of3, with null as the unit value. The unused
            // error and cancellation slots are both typed as Exception, so they match the second
            // continuation's choice type.
            global::Vallavan.Workspace.PackageCache.CompleteAfterCompensation<TSuccess, TError, TCancel, global::System.Exception, global::System.Exception>(compResult, global::Microsoft.FSharp.Core.FSharpChoice<global::Microsoft.FSharp.Core.Unit, global::System.Exception, global::System.Exception>.NewChoice1Of3(null), tupledArg0, tupledArg1, tupledArg2);
            // Returns null, the unit value, after the completion call.
            return null;
        }
    }

    /// <summary>
    /// Error branch of a three-way completion. It forwards the exception to CompleteAfterCompensation as the second
    /// choice, together with the original result and the handlers.
    /// </summary>
    [Serializable]
    internal sealed class ExceptionContinuation<TSuccess, TError, TCancel> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.Unit> where TError : global::System.Exception
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpChoice<TSuccess, TError, TCancel> compResult;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<TSuccess, global::Microsoft.FSharp.Core.Unit> tupledArg0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.Unit> tupledArg1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<TCancel, global::Microsoft.FSharp.Core.Unit> tupledArg2;

        [DebuggerNonUserCode]
        internal ExceptionContinuation(global::Microsoft.FSharp.Core.FSharpChoice<TSuccess, TError, TCancel> compResult, global::Microsoft.FSharp.Core.FSharpFunc<TSuccess, global::Microsoft.FSharp.Core.Unit> tupledArg0, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.Unit> tupledArg1, global::Microsoft.FSharp.Core.FSharpFunc<TCancel, global::Microsoft.FSharp.Core.Unit> tupledArg2)
        {
            this.compResult = compResult;
            this.tupledArg0 = tupledArg0;
            this.tupledArg1 = tupledArg1;
            this.tupledArg2 = tupledArg2;
        }

        /// <summary>
        /// Receives the exception raised by the step this continuation follows.
        /// </summary>
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.Exception exn)
        {
            // Packs exn as Choice2Of3, which tells CompleteAfterCompensation that this step ended
            // in an error while compResult still holds the earlier outcome.
            global::Vallavan.Workspace.PackageCache.CompleteAfterCompensation<TSuccess, TError, TCancel, global::System.Exception, global::System.Exception>(compResult, global::Microsoft.FSharp.Core.FSharpChoice<global::Microsoft.FSharp.Core.Unit, global::System.Exception, global::System.Exception>.NewChoice2Of3(exn), tupledArg0, tupledArg1, tupledArg2);
            return null;
        }
    }

    /// <summary>
    /// Cancellation branch of a three-way completion. It forwards the OperationCanceledException to
    /// CompleteAfterCompensation as the third choice.
    /// </summary>
    [Serializable]
    internal sealed class CancellationContinuation<TSuccess, TError, TCancel> : global::Microsoft.FSharp.Core.FSharpFunc<global::System.OperationCanceledException, global::Microsoft.FSharp.Core.Unit> where TError : global::System.Exception
    {
        /// <summary>
        /// The original three-way result, passed along in the same way as in the success and error
        /// branches.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpChoice<TSuccess, TError, TCancel> compResult;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<TSuccess, global::Microsoft.FSharp.Core.Unit> tupledArg0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.Unit> tupledArg1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<TCancel, global::Microsoft.FSharp.Core.Unit> tupledArg2;

        [DebuggerNonUserCode]
        internal CancellationContinuation(global::Microsoft.FSharp.Core.FSharpChoice<TSuccess, TError, TCancel> compResult, global::Microsoft.FSharp.Core.FSharpFunc<TSuccess, global::Microsoft.FSharp.Core.Unit> tupledArg0, global::Microsoft.FSharp.Core.FSharpFunc<global::System.Exception, global::Microsoft.FSharp.Core.Unit> tupledArg1, global::Microsoft.FSharp.Core.FSharpFunc<TCancel, global::Microsoft.FSharp.Core.Unit> tupledArg2)
        {
            this.compResult = compResult;
            this.tupledArg0 = tupledArg0;
            this.tupledArg1 = tupledArg1;
            this.tupledArg2 = tupledArg2;
        }

        /// <summary>
        /// Receives the cancellation raised by the step this continuation follows.
        /// </summary>
        public override global::Microsoft.FSharp.Core.Unit Invoke(global::System.OperationCanceledException exn)
        {
            // Unlike the other two branches, the third slot is typed OperationCanceledException
            // here, so exn passes through as Choice3Of3 without any conversion.
            global::Vallavan.Workspace.PackageCache.CompleteAfterCompensation<TSuccess, TError, TCancel, global::System.Exception, global::System.OperationCanceledException>(compResult, global::Microsoft.FSharp.Core.FSharpChoice<global::Microsoft.FSharp.Core.Unit, global::System.Exception, global::System.OperationCanceledException>.NewChoice3Of3(exn), tupledArg0, tupledArg1, tupledArg2);
            return null;
        }
    }
}
