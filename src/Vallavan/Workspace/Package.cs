/*
 * Builds, as chains of F# async closures, the steps that read a ReadyToRun manifest from a package
 * archive and open a package nested inside it. CancellationTokenStart gets the running workflow's
 * cancellation token. CancellationTokenBind passes that token to ManifestLookup, which finds the
 * manifest entry, deserializes it and pairs the read with closing the entry stream. For a nested
 * package, NestedPackageBind first runs a unit step. NestedPackageOpener then reopens the
 * in-memory copy through openPackageRecAsync, and EmbeddedArchiveBind passes that result to
 * EmbeddedArchiveContinuation, which attaches the ReadyToRun context.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Vallavan.Workspace
{
	public static partial class Package
	{
		/// <summary>
		/// Looks up the ReadyToRun manifest entry of an archive and reads it.
		/// </summary>
		internal sealed partial class ManifestLookup : FSharpFunc<CancellationToken, FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>>>
		{
			/// <summary>
			/// Runs once the token is known and passes it to the JSON deserializer, so cancelling
			/// the workflow also cancels the manifest read.
			/// </summary>
			public override FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>> Invoke(CancellationToken cancellationToken)
			{
				// Entry names are matched ignoring case under the invariant culture, so casing
				// differences in the archive do not hide the manifest.
				var comparer = StringComparer.InvariantCultureIgnoreCase;
				var entries = archive.archive.Entries;
				// TryFind stops at the first entry the matcher accepts, so if several entries
				// match, only the earliest in Entries order is used.
				var readyToRunEntry = SeqModule.TryFind<ZipArchiveEntry>(new ManifestEntryMatcher(comparer), entries);

				// F# represents None as null, so a null option here means no entry matched.
				if (readyToRunEntry is null)
				{
					// A missing manifest is not an error: the workflow yields an empty option
					// instead of throwing.
					FSharpOption<ReadyToRunArchiveEntry> none = null;
					return AsyncPrimitives.MakeAsync<FSharpOption<ReadyToRunArchiveEntry>>(
						new ManifestOptionReturn(none)
					);
				}

				var entry = readyToRunEntry.Value;
				// The entry stream is opened as soon as Invoke runs, before the returned async
				// starts, and it is closed only by the cleanup step below.
				var entryStream = entry.Open();
				// DeserializeAsync is called right here, so the read starts immediately; AwaitTask
				// only lets the workflow wait for the running task.
				var manifest = FSharpAsync.AwaitTask(
					JsonSerializer.DeserializeAsync<ReadyToRunManifest>(entryStream, cancellationToken: cancellationToken).AsTask()
				);
				// ManifestDeserializeContinuation receives the entry and the pending manifest
				// read, and builds the option result from them.
				var lookup = AsyncPrimitives.MakeAsync<FSharpOption<ReadyToRunArchiveEntry>>(
					new ManifestDeserializeContinuation(entry, manifest)
				);
				// Delay postpones building the disposal step until the workflow actually reaches
				// it.
				var cleanup = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
					new ManifestStreamDisposer(entryStream)
				);

				// ManifestTryFinally pairs the lookup with the stream cleanup, and the outer Delay
				// postpones building that pair until the workflow runs.
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpOption<ReadyToRunArchiveEntry>>(
					new ManifestTryFinally(lookup, cleanup)
				);
			}
		}

		/// <summary>
		/// Second link of the chain: it waits for the token computation, then hands the token to
		/// ManifestLookup.
		/// </summary>
		internal sealed class CancellationTokenBind : FSharpFunc<AsyncActivation<FSharpOption<ReadyToRunArchiveEntry>>, AsyncReturn>
		{
			public PackageArchive archive;
			/// <summary>
			/// Async that yields the current cancellation token when it runs.
			/// </summary>
			public FSharpAsync<CancellationToken> computation;

			internal CancellationTokenBind(PackageArchive archive, FSharpAsync<CancellationToken> computation)
			{
				this.archive = archive;
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpOption<ReadyToRunArchiveEntry>> ctxt)
			{
				return AsyncPrimitives.Bind<FSharpOption<ReadyToRunArchiveEntry>, CancellationToken>(
					ctxt,
					computation,
					new ManifestLookup(archive)
				);
			}
		}

		/// <summary>
		/// First link of the manifest workflow; it is invoked with unit when the delayed workflow
		/// starts.
		/// </summary>
		internal sealed class CancellationTokenStart : FSharpFunc<Unit, FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>>>
		{
			public PackageArchive archive;

			internal CancellationTokenStart(PackageArchive archive)
			{
				this.archive = archive;
			}

			public override FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>> Invoke(Unit unitVar)
			{
				// FSharpAsync.CancellationToken yields the token of whichever workflow runs it, so
				// the token is read at run time, not when this closure is built.
				var cancellationToken = FSharpAsync.CancellationToken;
				return AsyncPrimitives.MakeAsync<FSharpOption<ReadyToRunArchiveEntry>>(
					new CancellationTokenBind(archive, cancellationToken)
				);
			}
		}

		/// <summary>
		/// Completes the activation with the stored Result; none of these Success classes inspects
		/// or changes the value.
		/// </summary>
		internal sealed class PackageSuccessReturn : FSharpFunc<AsyncActivation<FSharpResult<PackageArchive, Exception>>, AsyncReturn>
		{
			public FSharpResult<PackageArchive, Exception> value;

			internal PackageSuccessReturn(FSharpResult<PackageArchive, Exception> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpResult<PackageArchive, Exception>> ctxt)
			{
				return AsyncActivation<FSharpResult<PackageArchive, Exception>>.Success(ctxt, value);
			}
		}

		/// <summary>
		/// Same behaviour as PackageSuccessReturn: it completes the activation with the stored
		/// Result.
		/// </summary>
		internal sealed class PackageSuccessFallback : FSharpFunc<AsyncActivation<FSharpResult<PackageArchive, Exception>>, AsyncReturn>
		{
			public FSharpResult<PackageArchive, Exception> value;

			internal PackageSuccessFallback(FSharpResult<PackageArchive, Exception> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpResult<PackageArchive, Exception>> ctxt)
			{
				return AsyncActivation<FSharpResult<PackageArchive, Exception>>.Success(ctxt, value);
			}
		}

		/// <summary>
		/// Same behaviour as PackageSuccessReturn: it completes the activation with the stored
		/// Result.
		/// </summary>
		internal sealed class PackageSuccessRelay : FSharpFunc<AsyncActivation<FSharpResult<PackageArchive, Exception>>, AsyncReturn>
		{
			public FSharpResult<PackageArchive, Exception> value;

			internal PackageSuccessRelay(FSharpResult<PackageArchive, Exception> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpResult<PackageArchive, Exception>> ctxt)
			{
				return AsyncActivation<FSharpResult<PackageArchive, Exception>>.Success(ctxt, value);
			}
		}

		/// <summary>
		/// EmbeddedArchiveContinuation uses this on the Ok path to deliver the wrapped archive.
		/// </summary>
		internal sealed class PackageSuccessWrap : FSharpFunc<AsyncActivation<FSharpResult<PackageArchive, Exception>>, AsyncReturn>
		{
			public FSharpResult<PackageArchive, Exception> value;

			internal PackageSuccessWrap(FSharpResult<PackageArchive, Exception> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpResult<PackageArchive, Exception>> ctxt)
			{
				return AsyncActivation<FSharpResult<PackageArchive, Exception>>.Success(ctxt, value);
			}
		}

		/// <summary>
		/// EmbeddedArchiveContinuation uses this on the Error path to deliver the rebuilt error.
		/// </summary>
		internal sealed class PackageSuccessDeliver : FSharpFunc<AsyncActivation<FSharpResult<PackageArchive, Exception>>, AsyncReturn>
		{
			public FSharpResult<PackageArchive, Exception> value;

			internal PackageSuccessDeliver(FSharpResult<PackageArchive, Exception> value)
			{
				this.value = value;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpResult<PackageArchive, Exception>> ctxt)
			{
				return AsyncActivation<FSharpResult<PackageArchive, Exception>>.Success(ctxt, value);
			}
		}

		/// <summary>
		/// Wraps the archive opened from the embedded stream with its ReadyToRun context.
		/// </summary>
		internal sealed class EmbeddedArchiveContinuation : FSharpFunc<FSharpResult<PackageArchive, Exception>, FSharpAsync<FSharpResult<PackageArchive, Exception>>>
		{
			public ZipArchive za;
			public ReadyToRunArchiveEntry readyToRun;
			public Stream embeddedStream;

			internal EmbeddedArchiveContinuation(ZipArchive za, ReadyToRunArchiveEntry readyToRun, Stream embeddedStream)
			{
				this.za = za;
				this.readyToRun = readyToRun;
				this.embeddedStream = embeddedStream;
			}

			public override FSharpAsync<FSharpResult<PackageArchive, Exception>> Invoke(FSharpResult<PackageArchive, Exception> embeddedArchive)
			{
				// An Error from the nested open is rebuilt as a new Error carrying the same
				// exception, so failure stays a value in the Result instead of being thrown.
				if (embeddedArchive.IsError)
				{
					return AsyncPrimitives.MakeAsync<FSharpResult<PackageArchive, Exception>>(
						new PackageSuccessDeliver(
							FSharpResult<PackageArchive, Exception>.NewError(
								embeddedArchive.ErrorValue
							)
						)
					);
				}

				else
				{
					// The nested result's archive is kept, but its context is replaced by one
					// built from the outer zip and stream.
					var rtrArchive = embeddedArchive.ResultValue;
					// The context combines the outer zip, the embedded stream and the manifest
					// read earlier.
					var archive = new ReadyToRunArchiveContext(za, embeddedStream, readyToRun.manifest);
					var archiveWrapped = new PackageArchive(rtrArchive.archive, FSharpOption<ReadyToRunArchiveContext>.Some(archive));

					return AsyncPrimitives.MakeAsync<FSharpResult<PackageArchive, Exception>>(
						new PackageSuccessWrap(
							FSharpResult<PackageArchive, Exception>.NewOk(
								archiveWrapped
							)
						)
					);
				}
			}
		}

		/// <summary>
		/// Runs the nested open computation and feeds its Result to EmbeddedArchiveContinuation.
		/// </summary>
		internal sealed class EmbeddedArchiveBind : FSharpFunc<AsyncActivation<FSharpResult<PackageArchive, Exception>>, AsyncReturn>
		{
			public ZipArchive za;
			public ReadyToRunArchiveEntry readyToRun;
			public Stream embeddedStream;
			public FSharpAsync<FSharpResult<PackageArchive, Exception>> computation;

			internal EmbeddedArchiveBind(ZipArchive za, ReadyToRunArchiveEntry readyToRun, Stream embeddedStream, FSharpAsync<FSharpResult<PackageArchive, Exception>> computation)
			{
				this.za = za;
				this.readyToRun = readyToRun;
				this.embeddedStream = embeddedStream;
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpResult<PackageArchive, Exception>> ctxt)
			{
				return AsyncPrimitives.Bind<FSharpResult<PackageArchive, Exception>, FSharpResult<PackageArchive, Exception>>(
					ctxt,
					computation,
					new EmbeddedArchiveContinuation(za, readyToRun, embeddedStream)
				);
			}
		}

		/// <summary>
		/// Opens the package held in the embedded in-memory stream.
		/// </summary>
		internal sealed class NestedPackageOpener : FSharpFunc<Unit, FSharpAsync<FSharpResult<PackageArchive, Exception>>>
		{
			public FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> progress;
			public ZipArchive za;
			public ReadyToRunArchiveEntry readyToRun;
			public Stream embeddedStream;
			public MemoryStream embeddedInMemoryStream;

			internal NestedPackageOpener(FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> progress, ZipArchive za, ReadyToRunArchiveEntry readyToRun, Stream embeddedStream, MemoryStream embeddedInMemoryStream)
			{
				this.progress = progress;
				this.za = za;
				this.readyToRun = readyToRun;
				this.embeddedStream = embeddedStream;
				this.embeddedInMemoryStream = embeddedInMemoryStream;
			}

			public override FSharpAsync<FSharpResult<PackageArchive, Exception>> Invoke(Unit _)
			{
				// Rewinds so the nested open reads from the first byte instead of wherever the
				// last read or write left the position.
				embeddedInMemoryStream.Position = 0L;

				// Opens the in-memory copy recursively and reports through the same progress
				// callback as the outer package.
				var embeddedArchive = Package.openPackageRecAsync(
					embeddedInMemoryStream,
					progress,
					1
				);

				return AsyncPrimitives.MakeAsync<FSharpResult<PackageArchive, Exception>>(
					new EmbeddedArchiveBind(za, readyToRun, embeddedStream, embeddedArchive)
				);
			}
		}

		/// <summary>
		/// Runs the unit computation to completion before NestedPackageOpener, so rewinding and
		/// reopening happen only after it finishes.
		/// </summary>
		internal sealed class NestedPackageBind : FSharpFunc<AsyncActivation<FSharpResult<PackageArchive, Exception>>, AsyncReturn>
		{
			public FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> progress;
			public ZipArchive za;
			public ReadyToRunArchiveEntry readyToRun;
			public Stream embeddedStream;
			public MemoryStream embeddedInMemoryStream;
			public FSharpAsync<Unit> computation;

			internal NestedPackageBind(FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> progress, ZipArchive za, ReadyToRunArchiveEntry readyToRun, Stream embeddedStream, MemoryStream embeddedInMemoryStream, FSharpAsync<Unit> computation)
			{
				this.progress = progress;
				this.za = za;
				this.readyToRun = readyToRun;
				this.embeddedStream = embeddedStream;
				this.embeddedInMemoryStream = embeddedInMemoryStream;
				this.computation = computation;
			}

			public override AsyncReturn Invoke(AsyncActivation<FSharpResult<PackageArchive, Exception>> ctxt)
			{
				return AsyncPrimitives.Bind<FSharpResult<PackageArchive, Exception>, Unit>(
					ctxt,
					computation,
					new NestedPackageOpener(progress, za, readyToRun, embeddedStream, embeddedInMemoryStream)
				);
			}
		}

		/// <summary>
		/// Completes a unit workflow. Unit is null in F# interop, and one shared instance serves
		/// every caller because it holds no state.
		/// </summary>
		internal sealed class UnitSuccessContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
		{
			internal static readonly UnitSuccessContinuation Instance = new UnitSuccessContinuation();

			internal UnitSuccessContinuation()
			{
			}

			public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
			{
				return AsyncActivation<Unit>.Success(ctxt, null);
			}
		}

		internal sealed partial class EmbeddedStreamHolder : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			/// <summary>
			/// Stream that this unit-to-async-unit step closes over.
			/// </summary>
			public Stream embeddedStream;

			internal EmbeddedStreamHolder(Stream embeddedStream)
			{
				this.embeddedStream = embeddedStream;
			}
		}

		internal sealed partial class ChoiceResultHandler<TResult, TError, TCancel> : FSharpFunc<Unit, Unit>
			where TError : Exception
		{
			/// <summary>
			/// Holds a three-way outcome and one handler per case: result, error (TError must be an
			/// Exception) and cancellation.
			/// </summary>
			public FSharpChoice<TResult, TError, TCancel> compResult;
			public FSharpFunc<TResult, Unit> onResult;
			/// <summary>
			/// Takes Exception rather than TError, so a general exception handler fits here.
			/// </summary>
			public FSharpFunc<Exception, Unit> onError;
			public FSharpFunc<TCancel, Unit> onCancel;
		}
	}
}
