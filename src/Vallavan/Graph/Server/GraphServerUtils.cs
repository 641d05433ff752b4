/*
 * Turns a workspace into a running code graph database server and queries it.
 * createActivationDataAsync translates the workspace into triple files and records their directory
 * as Triples graph data. createConfigurationAsync picks a free port and, for Triples data, loads
 * the files into a TDB2 store through initializeTdb2WithTriplesAsync, giving back the server
 * configuration that activateAsync uses to start the server process. commitAnalysisAsync then
 * streams a SPARQL query from the server and maps its results onto the graph index's object
 * symbols. Each public method returns a deferred F# async, so its body runs again each time the
 * computation is started.
 */
using FSharp.Control;
using IcedTasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph.Rdf;
using Vallavan.Graph.Sparql;
using Vallavan.Graph.TDB2;
using Vallavan.Net;
using Vallavan.Workspace;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Vallavan.Graph.Server
{
	public static class GraphServerUtils
	{
		internal static JsonSerializerOptions defaultJsonSerializerOptions => CodeGraphServiceAsync.AsyncClosures.GraphServerJsonOptions;
		public static IEnumerable<int> primaryPortRange => CodeGraphServiceAsync.AsyncClosures.PrimaryPortRange;

		/// <summary>
		/// Maps each loader status case, by tag, to a display text and reports it once with the
		/// loader's progress index. Only tag 2 shows counts, for example "Imported 3 of 10 files".
		/// A tag outside 0 to 7 still reports, but with an empty text.
		/// </summary>
		internal static void ReportLoaderStatus(IProgress<ProgressInfo> progress, TDB2LoaderStatus loaderStatus, ProgressIndex loaderProgress)
		{
			var text = "";
			switch (loaderStatus.Tag) {
				case 0:
					text = "Preparing code graph database";
					break;
				case 1:
				{
					var startFiles = (TDB2LoaderStatus.StartFiles)loaderStatus;
					var fileCount = startFiles._fileCount;
					text = $"Importing {fileCount} files into database";
					break;
				}
				case 2:
				{
					text = $"Imported {loaderProgress.Index} of {loaderProgress.TotalOrZero} files into database";
					break;
				}
				case 3:
					text = "Indexing";
					break;
				case 4:
					text = "Indexed Subject-Predicate-Object triples";
					break;
				case 5:
					text = "Indexed Predicate-Object-Subject triples";
					break;
				case 6:
					text = "Indexed Object-Subject-Predicate triples";
					break;
				case 7:
					text = "Code graph database is prepared";
					break;
			}
			progress.Report(new ProgressInfo(text, loaderProgress));
		}

		/// <summary>
		/// Completes only after TDB2Loader.loadAsync finishes, so the configuration is not returned
		/// for a store that is still loading, and a loader failure fails this computation. The
		/// store's data goes under a "server" folder inside the service's data path.
		/// </summary>
		public static FSharpAsync<GraphServerConfiguration> initializeTdb2WithTriplesAsync(CodeGraphServiceId serviceId, string triplesDirectoryPath, PortNumber portNumber, FSharpOption<JavaRuntimeSettings> javaRuntimeSettings, IProgress<ProgressInfo> progress, ILogger logger) =>
			DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<GraphServerConfiguration>>.FromConverter(unitVar => {
				var graphAppDataPath = Path.Combine(GraphServerEnv.resolveServiceDataPath(serviceId), "server");
				var graphServerConfig = new GraphServerConfiguration(serviceId, triplesDirectoryPath, portNumber, graphAppDataPath, null);
				// Loader status and progress arrive as a tuple and are passed to
				// ReportLoaderStatus, which puts them into the caller's ProgressInfo reports.
				var options = new TDB2Loader.Options(triplesDirectoryPath, PrismEnv.JavaExe, javaRuntimeSettings, GraphServerEnv.graphServerPath, graphServerConfig.appDataPath, logger, new Progress<Tuple<TDB2LoaderStatus, ProgressIndex>>(status => ReportLoaderStatus(progress, status.Item1, status.Item2)));
				var computation = TDB2Loader.loadAsync(options);
				return DefaultAsyncBuilder.Bind(computation, FSharpFunc<Unit, FSharpAsync<GraphServerConfiguration>>.FromConverter(_ => DefaultAsyncBuilder.Return(graphServerConfig)));
			}));

		/// <summary>
		/// Reads the ambient cancellation token when it runs and passes it to the translator, so
		/// cancelling the async also reaches the triple build.
		/// </summary>
		public static FSharpAsync<GraphServerServiceActivationData> createActivationDataAsync(CodeGraphServiceId serviceId, CodeGraphDetail detail, GraphServerServiceOptions options, CodeGraphCounter counter, IProgress<WorkspaceCodeGraphTranslatorProgress> progress, ILogger logger) =>
			DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<GraphServerServiceActivationData>>.FromConverter(unitVar =>
				DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FSharpFunc<CancellationToken, FSharpAsync<GraphServerServiceActivationData>>.FromConverter(cancellationToken => {
					var triplePath = Path.Combine(GraphServerEnv.resolveServiceDataPath(serviceId), "triples");
					Directory.CreateDirectory(triplePath);
					// Resets the shared counters atomically before translation so that they count
					// only this run's nodes and edges.
					Interlocked.Exchange(ref counter.nodeCount, 0);
					Interlocked.Exchange(ref counter.edgeCount, 0);

					// Hyper-edge dependency detail turns on all three detailing flags, and any
					// other detail turns on only the middle one.
					var detailOptions = detail.IsHyperEdgeDependency ? new GraphDetailingOptions(true, true, true) : new GraphDetailingOptions(false, true, false);
					// One argument scales with the machine as 2 × ProcessorCount − 1, so 8
					// processors give 15.
					var translatorOptions = new TurtleUtils.Options(detailOptions, options.Symbols, triplePath, true, FSharpOption<CodeGraphCounter>.Some(counter), 2, 2u * (uint)Environment.ProcessorCount - 1u, false, FSharpOption<SuperEdgeMaterialization>.Some(SuperEdgeMaterialization.GraphAsserted), progress, cancellationToken, logger);
					var translatorTask = TurtleUtils.buildFilesAsync(translatorOptions);
					logger.Debug("Waiting for translator to complete...");
					var graphFileComputation = FSharpAsync.AwaitTask(translatorTask);
					return DefaultAsyncBuilder.Bind(graphFileComputation, FSharpFunc<WorkspaceCodeGraphIndex, FSharpAsync<GraphServerServiceActivationData>>.FromConverter(workspaceGraphIndex => {
						// The cast throws InvalidCastException if the workspace is not an
						// IWorkspaceFileScope.
						var fileScope = (IWorkspaceFileScope)options.Workspace;
						var providerRootPath = fileScope.FileProvider.RootPath;
						// Takes the workspace name from the file provider's root path when there
						// is one, and otherwise from the workspace's own path.
						var workspacePath = providerRootPath != null ? providerRootPath.Value : fileScope.Path;
						var activationOptions = new GraphServerServiceActivationData(workspacePath.Name, detail, workspaceGraphIndex, options.LoaderSettings, options.ServerSettings, GraphServerServiceActivationGraphData.NewTriples(triplePath));
						return DefaultAsyncBuilder.Return(activationOptions);
					}));
				}))));

		/// <summary>
		/// Tries the primary port range first and then a random free port, and throws only when
		/// both searches fail. The port is fixed here, before any server starts.
		/// </summary>
		public static FSharpAsync<GraphServerConfiguration> createConfigurationAsync(CodeGraphServiceId serviceId, GraphServerServiceActivationGraphData activationGraphData, FSharpOption<JavaRuntimeSettings> loaderRuntimeSettings, IProgress<ProgressInfo> progress, ILogger logger) =>
			DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<GraphServerConfiguration>>.FromConverter(unitVar => {
				var observedProgress = new ObservableProgressInfo() { Progress = progress, AssertIncomplete = true };
				var freePort = Network.tryFindFreePortInRange(primaryPortRange, null);
				if (freePort == null) {
					freePort = Network.tryFindRandomFreePort(Random.Shared);
				}
				if (freePort == null) {
					throw new InvalidOperationException("No free port numbers found in range");
				}
				var graphPortNumber = PortNumber.NewPortNumber((uint)freePort.Value);

				// Triples data must still be loaded into TDB2. Its loader progress goes into an
				// observed progress wrapper, with ProgressIndex(0, 1) added to each reported
				// index.
				if (activationGraphData is GraphServerServiceActivationGraphData.Triples triplesData) {
					return initializeTdb2WithTriplesAsync(serviceId, triplesData._tripleDirectoryPath, graphPortNumber, loaderRuntimeSettings, new Progress<ProgressInfo>(x => {
						observedProgress.Title = x.Title;
						observedProgress.ProgressIndex = x.Progress + new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome(1u));
					}), logger);
				} else if (activationGraphData is GraphServerServiceActivationGraphData.AppFiles appFilesData) {
					var tripleDirectoryPath = appFilesData._tripleDirectoryPath;
					var graphServerConfig = new GraphServerConfiguration(appFilesData._serviceId, tripleDirectoryPath != null ? tripleDirectoryPath.Value : null, graphPortNumber, appFilesData._appDirectoryPath, null);
					return DefaultAsyncBuilder.Return(graphServerConfig);
				} else {
					// Any other graph data case is rejected.
					throw new NotSupportedException();
				}
			}));

		/// <summary>
		/// Changes only the title and never the progress index. Standard output and error lines are
		/// shown as they are, and an exit shows its code, for example "exited with exit code 1".
		/// </summary>
		internal static void ReportStarterStatus(ObservableProgressInfo progress, ProcessDataLine starterProgress)
		{
			var title = "";
			switch (starterProgress.Tag) {
				case 0:
					title = "Starting code graph database server";
					break;
				case 1:
					title = ((ProcessDataLine.StandardOutput)starterProgress).Item;
					break;
				case 2:
					title = ((ProcessDataLine.StandardError)starterProgress).Item;
					break;
				case 3:
				{
					var exit = (ProcessDataLine.Exit)starterProgress;
					int exitCode = exit.Item;
					title = $"Code graph database server exited with exit code {exitCode}";
					break;
				}
			}
			progress.Title = title;
		}

		/// <summary>
		/// Starts with an index that has no total, so it shows as indeterminate, and marks it
		/// Completed only after startAsync yields the process token. If the start fails, the index
		/// is left incomplete.
		/// </summary>
		public static FSharpAsync<ProcessToken> activateAsync(GraphServerConfiguration serverConfiguration, FSharpOption<JavaRuntimeSettings> serverRuntimeSettings, IProgress<ProgressInfo> progress, ILogger logger) =>
			DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<ProcessToken>>.FromConverter(unitVar => {
				var observedProgress = new ObservableProgressInfo() { Progress = progress, AssertIncomplete = true };
				observedProgress.ProgressIndex = new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone);
				observedProgress.Title = "Starting service";

				// Server process output lines are sent to ReportStarterStatus, which makes each
				// one the current progress title.
				var starterOptions = new GraphServerStarter.Options(serverConfiguration.appPath, serverConfiguration.appDataPath, PrismEnv.JavaExe, serverRuntimeSettings, serverConfiguration.datasetName, serverConfiguration.port, logger, new Progress<ProcessDataLine>(x => ReportStarterStatus(observedProgress, x)), FSharpList<IDisposable>.Empty);
                observedProgress.AssertIncomplete = false;

                var starterComputation = GraphServerStarter.startAsync(starterOptions);

				return DefaultAsyncBuilder.Bind(starterComputation, FSharpFunc<ProcessToken, FSharpAsync<ProcessToken>>.FromConverter(graphServerProcessToken => {
					observedProgress.ProgressIndex = observedProgress.ProgressIndex.Completed;
					return DefaultAsyncBuilder.Return(graphServerProcessToken);
				}));
			}));

		/// <summary>
		/// Because the builder is created inside Delay, every run of the computation collects into
		/// a fresh builder. Results keep the order in which the streamed query yields them.
		/// </summary>
		public static FSharpAsync<ImmutableArray<CommitAnalysisResult>> commitAnalysisAsync(SparqlHttpClient sparqlClient, WorkspaceCodeGraphIndex graphIndex) =>
			DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<ImmutableArray<CommitAnalysisResult>>>.FromConverter(unitVar => {
				var sparql = SparqlQueries.proceduralCommitsQuery.Text;
				var nodeIdToObjectSymbol = graphIndex.ObjectSymbols;
				var builder = ImmutableArray.CreateBuilder<CommitAnalysisResult>(100);
				var computation =
					global::FSharp.Control.AsyncSeq.iter(
						FSharpFunc<JsonShapes.Commit, Unit>.FromConverter(commit => {
							foreach (var subjectCommitDetail in commit.bindings) {
								// The commit symbol is kept even when the lookup does not find it.
								// Only the history method's node id is kept for the result.
								var commitObjectSymbol = WorkspaceCodeGraphIndex.tryGetObjectSymbol(graphIndex, subjectCommitDetail.commit, out _, out _);
								var lcoSymbol = WorkspaceCodeGraphIndex.tryGetObjectSymbol(graphIndex, subjectCommitDetail.historyMethod, out var methodNodeId, out _);
								var cd = subjectCommitDetail;
								// Takes the first implementation or overridden id found in
								// ObjectSymbols. When none is found, FirstOrDefault yields the
								// default tuple, so the symbol is 0.
								var sourceSymbol = cd.implementationsOrOverriden.Select(_ => (nodeIdToObjectSymbol.TryGetValue(_, out var objectSymbol), objectSymbol)).FirstOrDefault(_ => _.Item1).objectSymbol;
								// A binding is dropped when either its source symbol or its method
								// symbol resolved to 0.
								if (sourceSymbol != 0 && lcoSymbol != 0) {
									builder.Add(new CommitAnalysisResult(commitObjectSymbol, cd.date, lcoSymbol, sourceSymbol) { NodeId = methodNodeId });
								}
							}
							// In F#, unit is represented as null, so this is the callback's unit
							// result.
							return null;
						}),
						sparqlClient.ExecuteSparqlJsonAsyncSeq<JsonShapes.Commit>(sparql, FSharpOption<JsonSerializerOptions>.Some(defaultJsonSerializerOptions)));
				// The array is built only after the whole stream has been consumed.
				return DefaultAsyncBuilder.Bind(computation, FSharpFunc<Unit, FSharpAsync<ImmutableArray<CommitAnalysisResult>>>.FromConverter(_ => {
					var result = builder.ToImmutable();
					return DefaultAsyncBuilder.Return(result);
				}));
			}));
	}
}
