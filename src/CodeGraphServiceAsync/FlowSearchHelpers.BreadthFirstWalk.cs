using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.Graph.Server;
using Vallavan.License;
using AsyncSeq = FSharp.Control.AsyncSeq;
using GraphSteps = FSharp.Control.IAsyncEnumerable<Vallavan.Graph.GraphSearchStep>;

namespace CodeGraphServiceAsync;

internal static partial class FlowSearchHelpers
{
    /// <summary>
    /// The breadth-first walk from start: each edge in breadth-first order, so steps come out
    /// sorted by depth. Only the first edge into a node queues it, so each node is expanded once
    /// and cycles end; the last queued edge of a node's edges is marked Completed. Each enumeration
    /// starts again from start (queue, seen, pc and current are the walk's initial state).
    /// </summary>
    internal sealed class BreadthFirstFlowEnumerator : IEnumerable<FlowStep>
    {
        public BreadthFirstSearch search;
        public int start;
        public FlowDirection direction;
        public Queue<FlowStep> queue;
        public HashSet<int> seen;
        public int pc;
        public FlowStep current;

        internal BreadthFirstFlowEnumerator(BreadthFirstSearch search, int start, FlowDirection direction, Queue<FlowStep> queue, HashSet<int> seen, int pc, FlowStep current)
        {
            this.search = search;
            this.start = start;
            this.direction = direction;
            this.queue = queue;
            this.seen = seen;
            this.pc = pc;
            this.current = current;
        }

        public IEnumerator<FlowStep> GetEnumerator()
        {
            var queue = new Queue<FlowStep>();
            var seen = new HashSet<int>();

            void append(int currentNode, int currentDepth)
            {
                FlowStep lastStep = null;
                foreach (var nextNode in search.nextNodes(currentNode, direction))
                {
                    var next = new FlowStep(currentNode, nextNode, currentDepth + 1, false);
                    if (seen.Add(nextNode))
                    {
                        queue.Enqueue(next);
                        lastStep = next;
                    }
                }
                if (lastStep != null)
                {
                    lastStep.Completed = true;
                }
            }

            append(start, 0);
            while (queue.Count > 0)
            {
                var next = queue.Dequeue();
                append(next.NextNodeIndex, next.DepthLevel);
                yield return next;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The traversals of the walk from originNode, each in the graph's forward direction (a
    /// backward step's nodes are swapped). With a limit, the walk stops at the first completed
    /// step at or past the limit, so a node's edges are not cut off partway.
    /// </summary>
    internal sealed class FindProceduralGraphSequence : FSharpFunc<Unit, GraphSteps>
    {
        public ProceduralGraphClient client;
        public int originNode;
        public FlowDirection direction;
        public FSharpOption<int> limit;

        internal FindProceduralGraphSequence(ProceduralGraphClient client, int originNode, FlowDirection direction, FSharpOption<int> limit)
        {
            this.client = client;
            this.originNode = originNode;
            this.direction = direction;
            this.limit = limit;
        }

        public override GraphSteps Invoke(Unit unitVar)
        {
            var asyncSeq = AsyncSeqExtensions.asyncSeq;
            return asyncSeq.Using(
                ProceduralGraphClient.trace.Info("FindProceduralGraphAsync"),
                FuncConvert.FromFunc<Activity, GraphSteps>(span =>
                {
                    OTelExtensions.SetTag(span, "origin.id", originNode);
                    OTelExtensions.SetTag(span, "direction", direction);
                    OTelExtensions.SetTagOption(span, "limit", limit);
                    var bfs = new BreadthFirstSearch(client.model);
                    var flow = bfs.Iterate(originNode, direction).GetEnumerator();
                    var resultCounter = 0;
                    var stop = false;
                    var guard = FuncConvert.FromFunc<Unit, bool>(_ => !stop && flow.MoveNext());
                    var emit = asyncSeq.Delay(FuncConvert.FromFunc<Unit, GraphSteps>(_ =>
                    {
                        var result = flow.Current;
                        var step = direction == FlowDirection.Forward
                            ? AsyncSeq.singleton(GraphSearchStep.NewTraversal(result.NodeIndex, result.NextNodeIndex, result.DepthLevel))
                            : AsyncSeq.singleton(GraphSearchStep.NewTraversal(result.NextNodeIndex, result.NodeIndex, result.DepthLevel));
                        var checkLimit = asyncSeq.Delay(FuncConvert.FromFunc<Unit, GraphSteps>(__ =>
                        {
                            resultCounter++;
                            if (limit != null && resultCounter >= limit.Value && result.IsCompleted)
                            {
                                stop = true;
                            }
                            return AsyncSeq.empty<GraphSearchStep>();
                        }));
                        return asyncSeq.Combine(step, checkLimit);
                    }));
                    return asyncSeq.While(guard, emit);
                }));
        }
    }
}
