/*
 * Sets up the graph server's side. Option and data classes carry what a service and its start are
 * given, and GraphServerEnv decides how the server program is launched. GraphServerStarter runs
 * the program with "serve" and waits for its port, while TDB2Loader runs it with "load" and turns
 * its output into load status. Both runs build their process through GraphServerEnv.startInfo, so
 * the command setting replaces java for the loader and the server alike. Output lines reach the
 * caller through an IProgress, and a failed start or load ends in an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Net;
using Vallavan.Workspace;

// The graph server's setup: what the service is given, what its start prepares (activation data,
// configuration), and how the graph database's loader and server programs are run.
namespace Vallavan.Graph.Server
{
    /// <summary>The workspace, its symbol index, the java settings of the loader and of the server.</summary>
    public sealed class GraphServerServiceOptions
    {
        public GraphServerServiceOptions(IWorkspaceAgent workspace, WorkspaceSymbolIndex symbols, FSharpOption<JavaRuntimeSettings> loaderSettings, FSharpOption<JavaRuntimeSettings> serverSettings, ILogger logger)
        {
            Workspace = workspace;
            Symbols = symbols;
            LoaderSettings = loaderSettings;
            ServerSettings = serverSettings;
            Logger = logger;
        }

        public IWorkspaceAgent Workspace { get; }
        public WorkspaceSymbolIndex Symbols { get; }
        public FSharpOption<JavaRuntimeSettings> LoaderSettings { get; }
        public FSharpOption<JavaRuntimeSettings> ServerSettings { get; }
        public ILogger Logger { get; }
    }

    /// <summary>Where the graph comes from: Turtle files still to be loaded, or a server folder
    /// already loaded.</summary>
    public abstract class GraphServerServiceActivationGraphData
    {
        /// <summary>
        /// Private, so only the nested classes can derive, and Triples and AppFiles are the only
        /// cases.
        /// </summary>
        private GraphServerServiceActivationGraphData()
        {
        }

        /// <summary>
        /// Only the Triples case has a public factory; AppFiles is built through its internal
        /// constructor.
        /// </summary>
        public static GraphServerServiceActivationGraphData NewTriples(string tripleDirectoryPath) => new Triples(tripleDirectoryPath);

        public sealed class Triples : GraphServerServiceActivationGraphData
        {
            internal readonly string _tripleDirectoryPath;

            internal Triples(string tripleDirectoryPath)
            {
                _tripleDirectoryPath = tripleDirectoryPath;
            }
        }

        public sealed class AppFiles : GraphServerServiceActivationGraphData
        {
            internal readonly CodeGraphServiceId _serviceId;
            internal readonly FSharpOption<string> _tripleDirectoryPath;
            internal readonly string _appDirectoryPath;

            internal AppFiles(CodeGraphServiceId serviceId, FSharpOption<string> tripleDirectoryPath, string appDirectoryPath)
            {
                _serviceId = serviceId;
                _tripleDirectoryPath = tripleDirectoryPath;
                _appDirectoryPath = appDirectoryPath;
            }
        }
    }

    /// <summary>What the translation of the workspace gave the start.</summary>
    public sealed class GraphServerServiceActivationData
    {
        public readonly string workspaceName;
        public readonly CodeGraphDetail detail;
        public readonly WorkspaceCodeGraphIndex workspaceGraphIndex;
        public readonly FSharpOption<JavaRuntimeSettings> loaderSettings;
        public readonly FSharpOption<JavaRuntimeSettings> serverSettings;
        public readonly GraphServerServiceActivationGraphData graphData;

        public GraphServerServiceActivationData(string workspaceName, CodeGraphDetail detail, WorkspaceCodeGraphIndex workspaceGraphIndex, FSharpOption<JavaRuntimeSettings> loaderSettings, FSharpOption<JavaRuntimeSettings> serverSettings, GraphServerServiceActivationGraphData graphData)
        {
            this.workspaceName = workspaceName;
            this.detail = detail;
            this.workspaceGraphIndex = workspaceGraphIndex;
            this.loaderSettings = loaderSettings;
            this.serverSettings = serverSettings;
            this.graphData = graphData;
        }
    }

    /// <summary>The server of one service: its program, its database folder, dataset and port.</summary>
    public sealed class GraphServerConfiguration
    {
        public readonly CodeGraphServiceId serviceId;
        public readonly string triplesDirectoryPath;
        public readonly PortNumber port;
        public readonly string appDataPath;
        public readonly string appPath;
        /// <summary>
        /// Every configuration uses the dataset name codegraph.
        /// </summary>
        public readonly string datasetName = "codegraph";

        /// <summary>appPath None: the server program of GraphServerEnv.</summary>
        public GraphServerConfiguration(CodeGraphServiceId serviceId, string triplesDirectoryPath, PortNumber port, string appDataPath, FSharpOption<string> appPath)
        {
            this.serviceId = serviceId;
            this.triplesDirectoryPath = triplesDirectoryPath;
            this.port = port;
            this.appDataPath = appDataPath;
            // None means the jar shipped under graph-server in the application's folder.
            this.appPath = appPath == null ? GraphServerEnv.graphServerPath : appPath.Value;
        }

        public Uri ServerUri => new Uri($"http://127.0.0.1:{port.Item}/");
    }

    public static class GraphServerEnv
    {
        /// <summary>The setting naming the graph server command (program and its first arguments,
        /// e.g. "dotnet /path/GraphServer.dll"); without it the server program runs on java.</summary>
        public const string ServerCommandVariable = "VALLAVAN_GRAPH_SERVER";

        /// <summary>The folder of a service's files (triples, server database).</summary>
        public static string resolveServiceDataPath(CodeGraphServiceId serviceId) =>
            Path.Combine(PrismEnv.LocalApplicationDataPath, "Vallavan", "CodeGraph", serviceId.ToString());

        /// <summary>The java graph server program shipped beside prism.</summary>
        public static string graphServerPath => Path.Combine(AppContext.BaseDirectory, "graph-server", "graph-server.jar");

        /// <summary>How to run the server program with the given arguments: the command of the
        /// setting when it is set, else java with the runtime settings on the program.</summary>
        public static ProcessStartInfo startInfo(string javaExe, FSharpOption<JavaRuntimeSettings> settings, string appPath, IEnumerable<string> arguments)
        {
            // Read on each call, so both the loader and the server follow the current setting.
            string command = Environment.GetEnvironmentVariable(ServerCommandVariable);
            ProcessStartInfo info;
            if (!string.IsNullOrWhiteSpace(command))
            {
                // Split on spaces with no quoting: "dotnet /path/GraphServer.dll" gives program
                // dotnet and first argument /path/GraphServer.dll, so no single part may contain a
                // space. In this branch javaExe and the runtime settings are not used.
                string[] parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                info = new ProcessStartInfo(parts[0], parts.Skip(1));
            }
            else
            {
                // JVM arguments go before -jar, because java passes whatever follows the jar path
                // to the program. None adds no JVM arguments.
                info = new ProcessStartInfo(javaExe, (settings == null ? Enumerable.Empty<string>() : settings.Value.JvmArguments).Concat(new[] { "-jar", appPath }));
            }
            // ArgumentList keeps each argument whole and quotes it as needed, so a path with
            // spaces arrives as one argument.
            foreach (string argument in arguments)
            {
                info.ArgumentList.Add(argument);
            }
            // Required for redirecting the process's streams, which the server start does next.
            info.UseShellExecute = false;
            return info;
        }
    }

    public static class GraphServerStarter
    {
        public sealed class Options
        {
            public readonly string appPath;
            public readonly string appDataPath;
            public readonly string javaExe;
            public readonly FSharpOption<JavaRuntimeSettings> settings;
            public readonly string datasetName;
            public readonly PortNumber port;
            public readonly ILogger logger;
            public readonly IProgress<ProcessDataLine> progress;
            /// <summary>Disposed when the server process ends.</summary>
            public readonly FSharpList<IDisposable> disposables;

            public Options(string appPath, string appDataPath, string javaExe, FSharpOption<JavaRuntimeSettings> settings, string datasetName, PortNumber port, ILogger logger, IProgress<ProcessDataLine> progress, FSharpList<IDisposable> disposables)
            {
                this.appPath = appPath;
                this.appDataPath = appDataPath;
                this.javaExe = javaExe;
                this.settings = settings;
                this.datasetName = datasetName;
                this.port = port;
                this.logger = logger;
                this.progress = progress;
                this.disposables = disposables;
            }
        }

        /// <summary>Starts the server on its database, dataset and port, and returns once the port
        /// takes connections; its output lines go to the progress. Shutting the token down closes
        /// the server's input, which stops it.</summary>
        public static FSharpAsync<ProcessToken> startAsync(Options options) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<ProcessToken>>(token =>
                FSharpAsync.AwaitTask(StartTask(options, token))));

        /// <summary>
        /// Launches the server and wires its output and exit to the logger, progress and
        /// disposables, then polls the port until a connection succeeds. On any failure it shuts
        /// the process down before rethrowing.
        /// </summary>
        private static async Task<ProcessToken> StartTask(Options options, CancellationToken cancellationToken)
        {
            // With the default program, the arguments run as, for example, -jar <jar> serve
            // <appDataPath> codegraph 3030.
            ProcessStartInfo info = GraphServerEnv.startInfo(options.javaExe, options.settings, options.appPath, new[] { "serve", options.appDataPath, options.datasetName, options.port.Item.ToString() });
            // Input is redirected so that closing it can stop the server, as the token's callback
            // does.
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            // Without EnableRaisingEvents the Exited handler would never run.
            var process = new Process { StartInfo = info, EnableRaisingEvents = true };
            // A null Data marks the end of the stream and is not reported.
            process.OutputDataReceived += (_, e) => { if (e.Data != null) { options.logger.Debug("Graph server: {Line}", e.Data); options.progress.Report(ProcessDataLine.NewStandardOutput(e.Data)); } };
            process.ErrorDataReceived += (_, e) => { if (e.Data != null) { options.logger.Warning("Graph server: {Line}", e.Data); options.progress.Report(ProcessDataLine.NewStandardError(e.Data)); } };
            // Runs when the process ends, including when it dies before taking connections, so the
            // exit code is reported and the disposables are freed then too.
            process.Exited += (_, _) => {
                options.progress.Report(ProcessDataLine.NewExit(process.ExitCode));
                foreach (IDisposable disposable in options.disposables)
                {
                    disposable.Dispose();
                }
            };
            process.Start();
            // Started is reported, with the process id, before any output line can arrive, because
            // reading begins only with the next two calls.
            options.progress.Report(ProcessDataLine.NewStarted(process.Id));
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            var token = new ProcessToken(process);
            // Closing standard input is how cancelling the ProcessToken stops the server. IO and
            // InvalidOperation errors, as when the process is already gone, are ignored.
            token.Token.Register(() => {
                try
                {
                    process.StandardInput.Close();
                }
                catch (Exception ex) when (ex is IOException or InvalidOperationException)
                {
                }
            });
            try
            {
                while (true)
                {
                    // Checked before each attempt, so a server that dies early ends the wait with
                    // its exit code instead of polling forever.
                    if (process.HasExited)
                    {
                        throw new InvalidOperationException($"The graph server exited with exit code {process.ExitCode} before it took connections.");
                    }
                    // Each attempt uses a new client, disposed right after; the connection only
                    // proves that the port is open.
                    using (var client = new TcpClient())
                    {
                        try
                        {
                            // A refused connection throws SocketException and leads to another try
                            // 100 ms later. Cancelling the start token throws from ConnectAsync or
                            // Task.Delay into the outer catch.
                            await client.ConnectAsync("127.0.0.1", (int)options.port.Item, cancellationToken);
                            return token;
                        }
                        catch (SocketException)
                        {
                        }
                    }
                    await Task.Delay(100, cancellationToken);
                }
            }
            catch (Exception)
            {
                // Whatever ended the wait (exit, cancellation or another error), ShutdownAsync is
                // given two seconds before the token is disposed and the original exception is
                // rethrown.
                await token.ShutdownAsync(FSharpOption<TimeSpan>.Some(TimeSpan.FromSeconds(2))).StartAsTaskHelper();
                token.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Starts the computation with no token of its own, so the start token, which may already
        /// be cancelled, does not stop the shutdown.
        /// </summary>
        private static Task<T> StartAsTaskHelper<T>(this FSharpAsync<T> computation) => FSharpAsync.StartAsTask(computation, null, null);
    }
}

namespace Vallavan.Graph.TDB2
{
    /// <summary>Where the graph database's bulk load is: preparing, importing the files, each file
    /// imported, indexing, the three index orders, done.</summary>
    public abstract class TDB2LoaderStatus
    {
        /// <summary>
        /// Private, so Simple and StartFiles are the only cases.
        /// </summary>
        private TDB2LoaderStatus(int tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// Tags follow the load's order: Preparing 0, StartFiles 1, FileImported 2, Indexing 3, the
        /// three index orders 4 to 6, and Done 7.
        /// </summary>
        public int Tag { get; }

        /// <summary>
        /// Every status but StartFiles is one shared instance.
        /// </summary>
        public static TDB2LoaderStatus Preparing { get; } = new Simple(0);
        public static TDB2LoaderStatus NewStartFiles(int fileCount) => new StartFiles(fileCount);
        public static TDB2LoaderStatus FileImported { get; } = new Simple(2);
        public static TDB2LoaderStatus Indexing { get; } = new Simple(3);
        public static TDB2LoaderStatus IndexedSPO { get; } = new Simple(4);
        public static TDB2LoaderStatus IndexedPOS { get; } = new Simple(5);
        public static TDB2LoaderStatus IndexedOSP { get; } = new Simple(6);
        public static TDB2LoaderStatus Done { get; } = new Simple(7);

        private sealed class Simple : TDB2LoaderStatus
        {
            internal Simple(int tag) : base(tag)
            {
            }
        }

        public sealed class StartFiles : TDB2LoaderStatus
        {
            internal readonly int _fileCount;

            internal StartFiles(int fileCount) : base(1)
            {
                _fileCount = fileCount;
            }
        }
    }

    /// <summary>Loads the Turtle files into the server's database folder by running the server
    /// program's loader ("load &lt;triples&gt; &lt;database&gt;"), reading its output lines
    /// ("Loaded i of n…", "Indexing", "Indexed SPO|POS|OSP") as the load's status.</summary>
    public static class TDB2Loader
    {
        public sealed class Options
        {
            public readonly string triplesDirectoryPath;
            public readonly string javaExe;
            public readonly FSharpOption<JavaRuntimeSettings> settings;
            public readonly string graphServerPath;
            public readonly string appDataPath;
            public readonly ILogger logger;
            public readonly IProgress<Tuple<TDB2LoaderStatus, ProgressIndex>> progress;

            public Options(string triplesDirectoryPath, string javaExe, FSharpOption<JavaRuntimeSettings> settings, string graphServerPath, string appDataPath, ILogger logger, IProgress<Tuple<TDB2LoaderStatus, ProgressIndex>> progress)
            {
                this.triplesDirectoryPath = triplesDirectoryPath;
                this.javaExe = javaExe;
                this.settings = settings;
                this.graphServerPath = graphServerPath;
                this.appDataPath = appDataPath;
                this.logger = logger;
                this.progress = progress;
            }
        }

        /// <summary>
        /// Runs LoadTask under the async workflow's cancellation token, which also governs reading
        /// the loader's output.
        /// </summary>
        public static FSharpAsync<Unit> loadAsync(Options options) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.CancellationToken, FuncConvert.FromFunc<CancellationToken, FSharpAsync<Unit>>(token =>
                FSharpAsync.AwaitTask(LoadTask(options, token))));

        /// <summary>
        /// Reports Preparing, then counts the files for StartFiles. It then runs the loader and
        /// maps its output lines to statuses until the output ends, reporting Done last; a non-zero
        /// exit throws instead.
        /// </summary>
        private static async Task<Unit> LoadTask(Options options, CancellationToken cancellationToken)
        {
            void Report(TDB2LoaderStatus status, ProgressIndex index) => options.progress.Report(Tuple.Create(status, index));
            Report(TDB2LoaderStatus.Preparing, new ProgressIndex(0u, FSharpValueOption<uint>.ValueNone));
            // Only names ending .ttl are counted, not .ttl.gz, and with 0 files counted the guard
            // on Loaded lines reports no FileImported.
            uint fileCount = (uint)Directory.GetFiles(options.triplesDirectoryPath, "*.ttl").Length;
            var files = new ProgressIndex(0u, FSharpValueOption<uint>.NewValueSome(fileCount));
            Report(TDB2LoaderStatus.NewStartFiles((int)fileCount), files);
            // Arguments after the program: load, then the triples folder, then the database
            // folder.
            ProcessStartInfo info = Server.GraphServerEnv.startInfo(options.javaExe, options.settings, options.graphServerPath, new[] { "load", options.triplesDirectoryPath, options.appDataPath });
            // Error lines are kept to build the exception text if the loader fails.
            var errors = new List<string>();
            await foreach (ProcessDataLine line in ProcessCapture.StartToChannel(info, cancellationToken, options.logger).ReadAllAsync(cancellationToken))
            {
                switch (line)
                {
                    case ProcessDataLine.StandardOutput output:
                        options.logger.Debug("Graph loader: {Line}", output.Item);
                        // The guard keeps the index within the total: with 3 files counted, a
                        // fourth Loaded line moves nothing and reports nothing.
                        if (output.Item.StartsWith("Loaded ") && files.Index < fileCount)
                        {
                            files = files.Increment;
                            Report(TDB2LoaderStatus.FileImported, files);
                        }
                        else if (output.Item.StartsWith("Indexing"))
                        {
                            Report(TDB2LoaderStatus.Indexing, files);
                        }
                        else if (output.Item.StartsWith("Indexed "))
                        {
                            // "Indexed POS" leaves POS, and any order other than SPO or POS is
                            // reported as IndexedOSP.
                            string order = output.Item.Substring("Indexed ".Length).Trim();
                            Report(order == "SPO" ? TDB2LoaderStatus.IndexedSPO : order == "POS" ? TDB2LoaderStatus.IndexedPOS : TDB2LoaderStatus.IndexedOSP, files);
                        }
                        break;
                    case ProcessDataLine.StandardError error:
                        options.logger.Warning("Graph loader: {Line}", error.Item);
                        errors.Add(error.Item);
                        break;
                    // A zero exit matches no case, so the loop goes on until the channel's lines
                    // end.
                    case ProcessDataLine.Exit exit when exit.Item != 0:
                        throw new InvalidOperationException($"The graph loader exited with exit code {exit.Item}: {string.Join(Environment.NewLine, errors)}");
                }
            }
            Report(TDB2LoaderStatus.Done, files.Completed);
            // null is how F# represents the unit value.
            return null;
        }
    }
}
