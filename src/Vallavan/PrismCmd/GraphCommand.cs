/*
 * Resolves the workspace path to a source reference, loads a temporary symbol index, and gives it
 * to a supervisor whose two factories build either a procedural service or a graph-server service
 * over the same symbols. After the service starts at the detail chosen by the engine argument, the
 * origin is resolved to a node id. For procedural detail this reads the in-memory model; otherwise
 * it queries the service's Sparql value, first printing the rows of a user query if one is given.
 * The traversal steps of a search from that node are printed until the optional depth is passed.
 * On every exit after the service is created, an active service is stopped and then disposed. F#
 * async computations run as tasks through Run with the caller's token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Graph.Procedural2;
using Vallavan.Graph.Server;
using Vallavan.Index;
using Vallavan.License;
using Vallavan.Workspace;

namespace Vallavan.PrismCmd
{
    /// <summary>
    /// The graph command: indexes the workspace, builds the code graph at the engine's detail
    /// through the supervisor's adaptive service, prints the flows from the origin and the service
    /// changes, and stops the graph service.
    /// </summary>
    public static partial class GraphCommand
    {
        /// <summary>
        /// Returns a PrismCmdExit value as int. The engine value "server" selects Semantic detail
        /// and any other value, null included, selects Procedural; the direction "in" selects In
        /// and any other value Out.
        /// </summary>
        public static async Task<int> FlowsAsync(string workspace, string origin, string direction, int? limit, int? depth, string engine, string sparql, CancellationToken cancellationToken)
        {
            var logger = Log.Logger;
            var sourceRef = WorkspaceSourceRef.FromFilePath(new FilePath(Path.GetFullPath(workspace)));
            if (sourceRef.IsError)
            {
                // A null ErrorValue means the path matched no workspace type at all; a non-null
                // one names the unsupported type, and the same test picks the exit code below.
                Log.Error("{path} is {what} workspace.", workspace, sourceRef.ErrorValue == null ? "no" : $"an unsupported ({sourceRef.ErrorValue.Value})");
                return (int)(sourceRef.ErrorValue == null ? PrismCmdExit.UnrecognizedWorkspaceType : PrismCmdExit.UnsupportedWorkspaceType);
            }
            TempWorkspaceSymbolIndex index;
            try
            {
                // The filter lets OperationCanceledException pass uncaught to the caller; any
                // other indexing failure is logged and ends with GenericError.
                index = await Run(Report.LoadTempWorkspaceSymbolIndexAsync(sourceRef.ResultValue, logger, false), cancellationToken);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Log.Error(ex, "Indexing {path} failed.", workspace);
                return (int)PrismCmdExit.GenericError;
            }
            // Using declarations dispose in reverse order when the method ends, so the index
            // outlives the subscription and is released only after the finally block has stopped
            // and disposed the service.
            await using var _ = index;
            // The supervisor's adaptive service runs the queries: the procedural detail on the
            // procedural service, a full detail on the graph server.
            string folder = Directory.Exists(workspace) ? Path.GetFullPath(workspace) : Path.GetDirectoryName(Path.GetFullPath(workspace));
            // Each factory wraps the id it is given in Some, so every service the supervisor
            // creates carries the id the supervisor chose.
            var supervisor = new CodeGraphServiceSupervisor(
                FuncConvert.FromFunc<CodeGraphServiceId, ICodeGraphService>(id => ProceduralGraphServer.New(new ProceduralGraphServerOptions(null, index.Symbols, logger), FSharpOption<CodeGraphServiceId>.Some(id))),
                FuncConvert.FromFunc<CodeGraphServiceId, ICodeGraphService>(id => GraphServerService.New(new GraphServerServiceOptions(new WorkspaceFolder(folder, logger), index.Symbols, null, null, logger), FSharpOption<CodeGraphServiceId>.Some(id))));
            using var serviceChanges = ObservableModule.Subscribe(
                FuncConvert.FromAction<CodeGraphServiceSupervisorEvent>(e => Console.WriteLine($"service {e.ServiceId} {e.Event}")), Report.ServiceChangedEvent(supervisor));
            var service = supervisor.NewService();
            var detail = engine == "server" ? CodeGraphDetail.Semantic : CodeGraphDetail.Procedural;
            // The handler is attached before StartAsync, so status changes during startup are
            // printed too.
            service.StatusChanged += (sender, e) => Console.WriteLine($"status {e.Status}");
            try
            {
                try
                {
                    // A failed build returns GraphTranslationError before any origin lookup; the
                    // finally block below still stops and disposes the service.
                    await Run(service.StartAsync(detail, new ConsoleProgress()), cancellationToken);
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    Console.Error.WriteLine($"The code graph could not be built: {e.Message}");
                    return (int)PrismCmdExit.GraphTranslationError;
                }
                int? originNode;
                Func<int, string> describe;
                if (detail.IsProcedural)
                {
                    // Reads the procedural model straight from the selected service, so the origin
                    // lookup and the descriptions use that model's node ids without any query.
                    var model = ((ProceduralGraphServer)((AdaptiveGraphService)service).selectedService.Value).proceduralModel.Value;
                    originNode = FindOrigin(model, origin);
                    describe = id => Describe(model, id);
                }
                else
                {
                    Console.WriteLine($"{service.NodeCount} nodes, {service.EdgeCount} edges");
                    if (sparql != null)
                    {
                        foreach (string row in await RowsAsync(service.Sparql.Value, sparql, cancellationToken))
                        {
                            Console.WriteLine(row);
                        }
                    }
                    originNode = await FindOriginAsync(service.Sparql.Value, origin, cancellationToken);
                    // The node descriptions are fetched once here, so describing each traversal
                    // step does not run another query.
                    var nodes = await NodesAsync(service.Sparql.Value, cancellationToken);
                    describe = id => Describe(nodes, id);
                }
                if (originNode == null)
                {
                    Console.Error.WriteLine($"The origin \"{origin}\" is not in the code graph.");
                    return (int)PrismCmdExit.GenericError;
                }
                var flowDirection = direction == "in" ? FlowDirection.In : FlowDirection.Out;
                Console.WriteLine($"flows {direction} from {describe(originNode.Value)}");
                // Cancelling this linked source ends the search alone, leaving the caller's token
                // untouched; a cancellation of the caller's token still reaches the search through
                // the link.
                using var readerStop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                // A null limit becomes None.
                var reader = await Run(service.FindGraphAsync(originNode.Value, flowDirection,
                    limit == null ? null : FSharpOption<int>.Some(limit.Value), FSharpOption<CancellationToken>.Some(readerStop.Token)), cancellationToken);
                int count = 0;
                // Steps other than Traversal are skipped, and only printed traversals are counted.
                // With depth = 2, steps of depth 2 or less print, and the first step of depth 3
                // cancels the search and ends the loop.
                await foreach (var step in reader.ReadAllAsync(cancellationToken))
                {
                    if (step is GraphSearchStep.Traversal t)
                    {
                        // The steps come by depth, so the first one past the depth ends the output.
                        if (depth != null && t.Depth > depth.Value)
                        {
                            readerStop.Cancel();
                            break;
                        }
                        Console.WriteLine($"{t.Depth}\t{describe(t.Source)} -> {describe(t.Target)}");
                        count++;
                    }
                }
                Console.WriteLine($"{count} traversal(s)");
                return (int)PrismCmdExit.Ok;
            }
            finally
            {
                // Only an Active service is stopped. A fresh Progress and CancellationToken.None
                // let the stop run even when the caller's token is already cancelled.
                if (service.Status == CodeGraphStatus.Active)
                {
                    await Run(service.StopAsync(new Progress<ProgressInfo>()), CancellationToken.None);
                }
                // Disposal runs on every path, including failed starts and cancellations.
                await ((IAsyncDisposable)service).DisposeAsync();
            }
        }

        /// <summary>
        /// Starts the F# computation as a Task with default creation options; the given token is
        /// the one that cancels the computation.
        /// </summary>
        static Task<T> Run<T>(FSharpAsync<T> computation, CancellationToken cancellationToken) =>
            FSharpAsync.StartAsTask(computation, null, FSharpOption<CancellationToken>.Some(cancellationToken));

        /// <summary>
        /// The node labels an origin may have; every other label is ignored when searching.
        /// </summary>
        static readonly NodeLabel[] methodLabels = { NodeLabel.Procedure, NodeLabel.Trigger, NodeLabel.Event };

        /// <summary>
        /// The node of a procedure (or trigger) named origin, or Object.Procedure for one of an
        /// object's own; the first by id when several match. Names match without regard to case.
        /// </summary>
        internal static int? FindOrigin(ProceduralModel model, string origin)
        {
            // Names compare case-insensitively.
            bool Named(int id, string name) => string.Equals(model.nodes[id].Name, name, StringComparison.OrdinalIgnoreCase);
            IEnumerable<int> methods = Enumerable.Range(0, model.nodes.Length).Where(id => methodLabels.Contains(model.nodes[id].label));
            // Splits at the last dot, so "A.B.C" gives object "A.B" and procedure "C". With no
            // dot, or a dot only in the first position, the whole text is taken as a procedure
            // name.
            int dot = origin.LastIndexOf('.');
            if (dot > 0)
            {
                // Trim removes quotes only at the ends of each part, so "\"Sales Header\".Post"
                // gives object Sales Header and procedure Post.
                string objectName = origin.Substring(0, dot).Trim('"');
                string methodName = origin.Substring(dot + 1).Trim('"');
                // All Object nodes with that name count as owners; a procedure qualifies when any
                // of its predecessors is one of them.
                var owners = Enumerable.Range(0, model.nodes.Length).Where(id => model.nodes[id].label == NodeLabel.Object && Named(id, objectName)).ToHashSet();
                methods = methods.Where(id => Named(id, methodName) && model.nodes[id].predecessors.Any(owners.Contains));
            }
            else
            {
                methods = methods.Where(id => Named(id, origin.Trim('"')));
            }
            // Enumerable.Range yields ids in ascending order, so the first match returned is the
            // lowest id; null means nothing matched.
            foreach (int id in methods)
            {
                return id;
            }
            return null;
        }

        /// <summary>A node as the output shows it: its label and name, or its label and id when it
        /// has no name.</summary>
        internal static string Describe(ProceduralModel model, int id)
        {
            var node = model.nodes[id];
            // The property pattern matches only a non-null Name.
            return node.Name is { } name ? $"{node.label} \"{name}\"" : $"{node.label} #{id}";
        }
    }
}
