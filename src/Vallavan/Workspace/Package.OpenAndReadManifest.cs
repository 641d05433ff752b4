/*
 * Opens .app packages as zip archives and turns their NavxManifest.xml into a Module.
 * openPackageRecAsync reports progress and strips any NAVX header through skipNavxHeaderAsync. At
 * depth 0 only, it looks for a ReadyToRun manifest and reopens the embedded package it names from
 * an in-memory copy. readManifestAsync builds on that open, reads the manifest text with
 * readManifestTextAsync and parses it with parseNavxManifest. The small FSharpFunc classes are
 * continuations and cleanups run by those F# async workflows, and Asyncs bridges Task-based bodies
 * into FSharpAsync, passing the workflow's cancellation token in.
 */
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Workspace
{
	/// <summary>
	/// Reading .app packages: a zip (after a NAVX header in real packages) holding
	/// NavxManifest.xml and SymbolReference.json, or a ReadyToRun zip whose readytorun.json names
	/// the embedded .app.
	/// </summary>
	public static partial class Package
	{
		public const string ManifestEntryName = "NavxManifest.xml";
		public const string SymbolReferenceEntryName = "SymbolReference.json";

		/// <summary>
		/// The four ASCII bytes that skipNavxHeaderAsync compares with the first four bytes of the
		/// stream.
		/// </summary>
		static readonly byte[] navxMagic = "NAVX"u8.ToArray();

		/// <summary>Opens the package in stream; a ReadyToRun package opens as its embedded package.</summary>
		public static FSharpAsync<FSharpResult<PackageArchive, Exception>> openPackageAsync(Stream stream, FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> progress) =>
			openPackageRecAsync(stream, progress, 0);

		/// <summary>
		/// Opens the package in stream. Only depth 0 looks for a ReadyToRun manifest, so an embedded
		/// package is never unwrapped again.
		/// </summary>
		public static FSharpAsync<FSharpResult<PackageArchive, Exception>> openPackageRecAsync(Stream stream, FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> progress, int depth) =>
			Asyncs.FromTask(async ct =>
			{
				// Declared outside the try so the catch can dispose the archive when a later step
				// throws; it stays null if the header skip or the zip open itself fails.
				ZipArchive za = null;
				try
				{
					// Awaited before anything is read, so the caller hears of each opening
					// together with its depth.
					await FSharpAsync.StartAsTask(progress.Invoke(PackageProcessingStatus.NewOpening(depth)), null, ct);
					// leaveOpen is false, so the archive owns the stream it gets, whether that is
					// a fresh memory copy or the caller's own seekable stream.
					za = new ZipArchive(await skipNavxHeaderAsync(stream, ct), ZipArchiveMode.Read, false);
					var readyToRun = await FSharpAsync.StartAsTask(
						ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new CancellationTokenStart(new PackageArchive(za, null))), null, ct);
					// A package with no ReadyToRun manifest, or any package opened below depth 0,
					// comes back as itself. Checking depth here is what stops an embedded
					// ReadyToRun package from being unwrapped again.
					if (readyToRun == null || depth > 0)
					{
						return FSharpResult<PackageArchive, Exception>.NewOk(new PackageArchive(za, null));
					}
					string embeddedName = readyToRun.Value.manifest.EmbeddedApp;
					// A null name becomes an empty string, which matches no entry, so a missing
					// name and an unknown name both end in this InvalidDataException, which the
					// catch returns as an error.
					ZipArchiveEntry embeddedEntry = za.GetEntry(embeddedName ?? "")
						?? throw new InvalidDataException($"ReadyToRun package without its embedded package {embeddedName}.");
					Stream embeddedStream = embeddedEntry.Open();
					var embeddedInMemoryStream = new MemoryStream();
					// Nothing runs yet: copy first awaits the CopyingEmbeddedPackage report, and
					// only then copies the entry stream into the memory stream.
					FSharpAsync<Unit> copy = ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(
						progress.Invoke(PackageProcessingStatus.NewCopyingEmbeddedPackage(embeddedName)),
						FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => FSharpAsync.AwaitTask(embeddedStream.CopyToAsync(embeddedInMemoryStream, ct))));
					// NestedPackageBind receives the outer archive, the ReadyToRun entry, both
					// streams and the pending copy, and its result is returned as it is.
					var result = await FSharpAsync.StartAsTask(
						AsyncPrimitives.MakeAsync(new NestedPackageBind(progress, za, readyToRun.Value, embeddedStream, embeddedInMemoryStream, copy)), null, ct);
					// On an error result, the embedded entry stream and the outer archive are
					// released here before the error goes back; on success nothing is disposed
					// here.
					if (result.IsError)
					{
						await FSharpAsync.StartAsTask(new EmbeddedStreamHolder(embeddedStream).Invoke(null), null, ct);
						za.Dispose();
					}
					return result;
				}
				catch (Exception ex) when (ex is not OperationCanceledException)
				{
					// Cancellation is not caught, so it propagates through the async. Every other
					// failure disposes whatever archive was opened and becomes an Error result.
					za?.Dispose();
					return FSharpResult<PackageArchive, Exception>.NewError(ex);
				}
			});

		/// <summary>The stream from the zip on: past the NAVX header when there is one.</summary>
		static async Task<Stream> skipNavxHeaderAsync(Stream stream, CancellationToken ct)
		{
			// Reading a zip needs seeking, so a forward-only stream is first copied whole into
			// memory and the original is disposed; from here on, stream is seekable.
			if (!stream.CanSeek)
			{
				var copy = new MemoryStream();
				await stream.CopyToAsync(copy, ct);
				await stream.DisposeAsync();
				copy.Position = 0;
				stream = copy;
			}
			// Remembered so that a stream already positioned part way in is rewound to where it
			// was, not to zero.
			long start = stream.Position;
			byte[] header = new byte[8];
			// With throwOnEndOfStream false, a stream shorter than eight bytes yields a smaller
			// count instead of throwing.
			int read = await stream.ReadAtLeastAsync(header, header.Length, false, ct);
			// Fewer than eight bytes, or no NAVX magic, means the stream is taken to be the zip
			// itself and is returned rewound to start.
			if (read < header.Length || !header.AsSpan(0, 4).SequenceEqual(navxMagic))
			{
				stream.Position = start;
				return stream;
			}
			// The header says its own length; the zip's offsets count from the end of it.
			stream.Position = start + BinaryPrimitives.ReadUInt32LittleEndian(header.AsSpan(4));
			// The zip part goes into its own memory stream so that its offsets start at zero, and
			// the source stream is disposed.
			var zip = new MemoryStream();
			await stream.CopyToAsync(zip, ct);
			await stream.DisposeAsync();
			zip.Position = 0;
			return zip;
		}

		/// <summary>The module described by the package's NavxManifest.xml, and that XML text; progress (if given) follows the opening.</summary>
		public static FSharpAsync<FSharpResult<Tuple<Module, string>, Exception>> readManifestAsync(Stream stream, FSharpFunc<PackageProcessingStatus, FSharpAsync<Unit>> progress = null) =>
			Asyncs.FromTask(async ct =>
			{
				// A null progress becomes a reporter that does nothing, so callers may leave it
				// out.
				var opened = await FSharpAsync.StartAsTask(openPackageAsync(stream, progress ?? Asyncs.NoProgress<PackageProcessingStatus>()), null, ct);
				if (opened.IsError)
				{
					// An open failure comes back as the same exception, and there is no archive to
					// dispose.
					return FSharpResult<Tuple<Module, string>, Exception>.NewError(opened.ErrorValue);
				}
				using PackageArchive archive = opened.ResultValue;
				// The using declaration disposes the archive whether reading and parsing succeed
				// or throw; their exceptions, except cancellation, become an Error.
				try
				{
					string xml = await readManifestTextAsync(archive, ct);
					return FSharpResult<Tuple<Module, string>, Exception>.NewOk(Tuple.Create(parseNavxManifest(xml), xml));
				}
				catch (Exception ex) when (ex is not OperationCanceledException)
				{
					return FSharpResult<Tuple<Module, string>, Exception>.NewError(ex);
				}
			});

		internal static async Task<string> readManifestTextAsync(PackageArchive archive, CancellationToken ct)
		{
			// Matching ignores letter case but uses the full entry name, so only a manifest at the
			// archive root counts; among names differing only in case, the first in entry order
			// wins.
			ZipArchiveEntry entry = archive.archive.Entries.FirstOrDefault(e => string.Equals(e.FullName, ManifestEntryName, StringComparison.OrdinalIgnoreCase))
				?? throw new InvalidDataException($"Package without {ManifestEntryName}.");
			// The entry stream and the reader are both disposed when the method returns, after the
			// whole text has been read.
			await using Stream s = await entry.OpenAsync(ct);
			using var reader = new StreamReader(s);
			return await reader.ReadToEndAsync(ct);
		}

		/// <summary>
		/// NavxManifest.xml into a Module: the App element's Id, Name, Publisher, Version,
		/// Platform, Application, ShowMyCode and PropagateDependencies, the Dependencies (MinVersion)
		/// and the preprocessor symbols.
		/// </summary>
		public static Module parseNavxManifest(string xml)
		{
			// XDocument.Parse throws on malformed XML; readManifestAsync turns that into an error
			// result.
			XElement root = XDocument.Parse(xml).Root;
			// Element names are matched by local name only, so any XML namespace the manifest uses
			// does not matter.
			IEnumerable<XElement> named(XElement parent, string name) => parent.Elements().Where(e => e.Name.LocalName == name);
			// Attribute names match in any letter case. A null element gives null for every
			// attribute.
			string attr(XElement e, string name) => e?.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, name, StringComparison.OrdinalIgnoreCase))?.Value;
			// A missing or empty attribute gives None, so optional versions stay absent; a
			// non-empty value that Version.Parse rejects throws.
			FSharpOption<Version> version(XElement e, string name) => attr(e, name) is { Length: > 0 } v ? FSharpOption<Version>.Some(Version.Parse(v)) : null;
			// Only the first App child of the root is read.
			XElement app = named(root, "App").FirstOrDefault() ?? throw new InvalidDataException($"{ManifestEntryName} without its App element.");
			// Dependency elements are gathered from every Dependencies element. MinVersion wins
			// over Version, and with neither the dependency's version is null. A missing or
			// malformed Id makes Guid.Parse throw.
			var dependencies = named(root, "Dependencies").SelectMany(d => named(d, "Dependency")).Select(d => new ModuleDependency(
				Guid.Parse(attr(d, "Id")), attr(d, "Name"), attr(d, "Publisher"), (version(d, "MinVersion") ?? version(d, "Version"))?.Value, null));
			// Each child of PreprocessorSymbols gives its Name attribute or, without one, its
			// text; empty results are dropped.
			var symbols = named(root, "PreprocessorSymbols").SelectMany(s => s.Elements()).Select(s => attr(s, "Name") ?? s.Value)
				.Where(s => !string.IsNullOrEmpty(s)).Select(s => new PreprocessorSymbol(s));
			// The App's Version must be present, while Platform and Application stay options.
			// Dependencies and symbols go into F# sets, so equal items are kept once. Each flag is
			// true only for the text "true" in any letter case, so a missing attribute means
			// false.
			return new Module(
				Guid.Parse(attr(app, "Id")), attr(app, "Name"), attr(app, "Publisher"), version(app, "Version").Value,
				SetModule.OfSeq(dependencies), version(app, "Platform"), version(app, "Application"), SetModule.OfSeq(symbols),
				string.Equals(attr(app, "PropagateDependencies"), "true", StringComparison.OrdinalIgnoreCase),
				string.Equals(attr(app, "ShowMyCode"), "true", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Runs body, then compensation however body ended; the outcome is body's, unless the
		/// compensation fails.
		/// </summary>
		internal static FSharpAsync<T> tryFinallyAsync<T>(FSharpAsync<T> body, FSharpAsync<Unit> compensation) =>
			ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<T>>(ct =>
				FSharpAsync.FromContinuations(FuncConvert.FromFunc<Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>(k =>
				{
					// finish runs compensation with no token of its own and, when it succeeds,
					// replays body's recorded outcome. A failed compensation goes to the error
					// continuation instead, replacing body's outcome, and a cancelled compensation
					// is reported as an error too.
					void finish(FSharpChoice<T, Exception, OperationCanceledException> outcome) =>
						FSharpAsync.StartWithContinuations(compensation,
							new ChoiceResultHandler<T, Exception, OperationCanceledException>(outcome, k.Item1, k.Item2, k.Item3),
							k.Item2, FuncConvert.FromAction<OperationCanceledException>(c => k.Item2.Invoke(c)), null);
					// body runs under the workflow's token. Each of its three endings is captured
					// as a Choice, so compensation runs once whichever way body ended.
					FSharpAsync.StartWithContinuations(body,
						FuncConvert.FromAction<T>(v => finish(FSharpChoice<T, Exception, OperationCanceledException>.NewChoice1Of3(v))),
						FuncConvert.FromAction<Exception>(e => finish(FSharpChoice<T, Exception, OperationCanceledException>.NewChoice2Of3(e))),
						FuncConvert.FromAction<OperationCanceledException>(c => finish(FSharpChoice<T, Exception, OperationCanceledException>.NewChoice3Of3(c))),
						FSharpOption<CancellationToken>.Some(ct));
					// From C#, Unit is written as null.
					return null;
				}))));

		internal sealed partial class ManifestLookup
		{
			public PackageArchive archive;

			internal ManifestLookup(PackageArchive archive)
			{
				this.archive = archive;
			}
		}

		/// <summary>The ReadyToRun manifest entry, whatever the letter case of its name.</summary>
		internal sealed class ManifestEntryMatcher : FSharpFunc<ZipArchiveEntry, bool>
		{
			/// <summary>
			/// The caller picks the comparer; the class summary calls for one that ignores letter
			/// case.
			/// </summary>
			public StringComparer comparer;

			internal ManifestEntryMatcher(StringComparer comparer)
			{
				this.comparer = comparer;
			}

			/// <summary>
			/// The whole FullName is compared, so a ReadyToRun manifest inside a subfolder does not
			/// match.
			/// </summary>
			public override bool Invoke(ZipArchiveEntry entry) => comparer.Equals(entry.FullName, ReadyToRunManifest.EntryName);
		}

		internal sealed class ManifestOptionReturn : FSharpFunc<AsyncActivation<FSharpOption<ReadyToRunArchiveEntry>>, AsyncReturn>
		{
			public FSharpOption<ReadyToRunArchiveEntry> opt;

			internal ManifestOptionReturn(FSharpOption<ReadyToRunArchiveEntry> opt)
			{
				this.opt = opt;
			}

			/// <summary>
			/// Completes the activation at once with the option fixed at construction, without
			/// awaiting anything.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<FSharpOption<ReadyToRunArchiveEntry>> ctxt) =>
				AsyncActivation<FSharpOption<ReadyToRunArchiveEntry>>.Success(ctxt, opt);
		}

		/// <summary>Waits for the manifest and pairs it with its entry.</summary>
		internal sealed class ManifestDeserializeContinuation : FSharpFunc<AsyncActivation<FSharpOption<ReadyToRunArchiveEntry>>, AsyncReturn>
		{
			public ZipArchiveEntry entry;
			public FSharpAsync<ReadyToRunManifest> manifest;

			internal ManifestDeserializeContinuation(ZipArchiveEntry entry, FSharpAsync<ReadyToRunManifest> manifest)
			{
				this.entry = entry;
				this.manifest = manifest;
			}

			/// <summary>
			/// Awaits the manifest async, then completes with Some entry paired with that manifest;
			/// if manifest fails, the failure propagates instead.
			/// </summary>
			public override AsyncReturn Invoke(AsyncActivation<FSharpOption<ReadyToRunArchiveEntry>> ctxt) =>
				AsyncPrimitives.Bind(ctxt, manifest, FuncConvert.FromFunc<ReadyToRunManifest, FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>>>(m =>
					AsyncPrimitives.MakeAsync(new ManifestOptionReturn(FSharpOption<ReadyToRunArchiveEntry>.Some(new ReadyToRunArchiveEntry(entry, m))))));
		}

		internal sealed class ManifestStreamDisposer : FSharpFunc<Unit, FSharpAsync<Unit>>
		{
			public Stream stream;

			internal ManifestStreamDisposer(Stream stream)
			{
				this.stream = stream;
			}

			/// <summary>
			/// Each run of the returned async disposes the held stream asynchronously.
			/// </summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar) => FSharpAsync.AwaitTask(stream.DisposeAsync().AsTask());
		}

		internal sealed class ManifestTryFinally : FSharpFunc<Unit, FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>>>
		{
			public FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>> lookup;
			public FSharpAsync<Unit> cleanup;

			internal ManifestTryFinally(FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>> lookup, FSharpAsync<Unit> cleanup)
			{
				this.lookup = lookup;
				this.cleanup = cleanup;
			}

			/// <summary>
			/// tryFinallyAsync is built anew on each call, so cleanup follows every run of lookup,
			/// however it ends.
			/// </summary>
			public override FSharpAsync<FSharpOption<ReadyToRunArchiveEntry>> Invoke(Unit unitVar) => tryFinallyAsync(lookup, cleanup);
		}

		internal sealed partial class EmbeddedStreamHolder
		{
			/// <summary>Releases the embedded package's stream once its nested open failed.</summary>
			public override FSharpAsync<Unit> Invoke(Unit unitVar) => FSharpAsync.AwaitTask(embeddedStream.DisposeAsync().AsTask());
		}

		internal sealed partial class ChoiceResultHandler<TResult, TError, TCancel>
		{
			/// <summary>
			/// Only stores the outcome and the continuations; nothing is called until Invoke.
			/// </summary>
			internal ChoiceResultHandler(FSharpChoice<TResult, TError, TCancel> compResult, FSharpFunc<TResult, Unit> onResult, FSharpFunc<Exception, Unit> onError, FSharpFunc<TCancel, Unit> onCancel)
			{
				this.compResult = compResult;
				this.onResult = onResult;
				this.onError = onError;
				this.onCancel = onCancel;
			}

			/// <summary>Hands the recorded outcome to its continuation.</summary>
			public override Unit Invoke(Unit unitVar)
			{
				// Exactly one continuation is called, the one matching the recorded case.
				switch (compResult)
				{
					case FSharpChoice<TResult, TError, TCancel>.Choice1Of3 ok: onResult.Invoke(ok.Item); break;
					case FSharpChoice<TResult, TError, TCancel>.Choice2Of3 error: onError.Invoke(error.Item); break;
					case FSharpChoice<TResult, TError, TCancel>.Choice3Of3 cancel: onCancel.Invoke(cancel.Item); break;
				}
				return null;
			}

		}
	}

	/// <summary>Task-based bodies as F# asyncs.</summary>
	internal static class Asyncs
	{
		/// <summary>Cold: body starts, with the workflow's token, each time the async runs.</summary>
		internal static FSharpAsync<T> FromTask<T>(Func<CancellationToken, Task<T>> body) =>
			ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken,
				FuncConvert.FromFunc<CancellationToken, FSharpAsync<T>>(ct => Await(body(ct))));

		/// <summary>Like AwaitTask, but a failed task raises its own exception, not an AggregateException.</summary>
		internal static FSharpAsync<T> Await<T>(Task<T> task) =>
			FSharpAsync.FromContinuations(FuncConvert.FromFunc<Tuple<FSharpFunc<T, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>(k =>
			{
				// The continuation runs on the default scheduler, not on the caller's context, and
				// calls exactly one of the three continuations.
				task.ContinueWith(done =>
				{
					// A cancelled task yields a fresh OperationCanceledException, so the task's
					// own cancellation exception is not carried over. A fault with a single inner
					// exception raises that exception, while several inner exceptions keep the
					// AggregateException.
					if (done.IsCanceled) k.Item3.Invoke(new OperationCanceledException());
					else if (done.IsFaulted) k.Item2.Invoke(done.Exception.InnerExceptions.Count == 1 ? done.Exception.InnerException : done.Exception);
					else k.Item1.Invoke(done.Result);
				}, TaskScheduler.Default);
				// Unit as null; the result arrives only through the continuation.
				return null;
			}));

		/// <summary>
		/// Reuses the generic form, with null as the Unit result.
		/// </summary>
		internal static FSharpAsync<Unit> FromTask(Func<CancellationToken, Task> body) =>
			FromTask<Unit>(async ct => { await body(ct); return null; });

		/// <summary>
		/// Each report completes at once with nothing done.
		/// </summary>
		internal static FSharpFunc<T, FSharpAsync<Unit>> NoProgress<T>() =>
			FuncConvert.FromFunc<T, FSharpAsync<Unit>>(_ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
	}
}
