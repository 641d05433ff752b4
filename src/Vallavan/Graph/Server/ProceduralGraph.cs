/*
 * Walks a graph breadth-first from an origin node and produces flow steps lazily. The client wraps
 * that walk in a traced async sequence of traversal steps. Edge direction decides how each pair is
 * oriented, and an optional limit ends output only on a step that completes a batch. Any remaining
 * search steps are then drained.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Graph;
using Vallavan.License;
using GraphSteps = FSharp.Control.IAsyncEnumerable<Vallavan.Graph.GraphSearchStep>;

namespace Vallavan.Graph.Server;

public partial class BreadthFirstSearch
{
    public IEnumerable<FlowStep> Iterate(int start, FlowDirection direction)
    {
        var queue = new Queue<FlowStep>();
        var seen = new HashSet<int>();

        // Queues each unseen neighbour of currentNode one level deeper and marks the last one
        // queued as completed. For example, node 1 with new neighbours 2 and 3 queues
        // (1,2,1,false) and then (1,3,1,true).
        void append(int currentNode, int currentDepth)
        {
            FlowStep lastStep = null;

            foreach (var nextNode in nextNodes(currentNode, direction))
            {
                var next = new FlowStep(currentNode, nextNode, currentDepth + 1, false);
                if (seen.Add(nextNode) == true)
                {
                    queue.Enqueue(next);
                    // Tracks the last edge queued, so the completion mark below goes on a step
                    // that is yielded.
                    lastStep = next;
                }
            }

            switch (lastStep)
            {
                case not null:
                    lastStep.Completed = true;
                    break;
                default:
                    break;
            }
        }

        // Seeds the queue with the origin's neighbours at depth 1.
        append(start, 0);

        while (queue.Count > 0)
        {
            var next = queue.Dequeue();
            // Nodes enter seen when they are queued, so every node shows up as NextNodeIndex at
            // most once in the walk.
            append(next.NextNodeIndex, next.DepthLevel);
            yield return next;
        }
    }
}

public partial class ProceduralGraphClient
{
    static Trace<SparqlHttpClient> trace = new(Basis.PrismActivitySources.activitySource);

    public GraphSteps FindProceduralGraphAsync(
        int originNode,
        FlowDirection direction,
        FSharpOption<int> limit
    )
    {
        var asyncSeq = AsyncSeqExtensions.asyncSeq;
        // Delay postpones all work, including opening the span, until enumeration; Using disposes
        // the span when the sequence ends.
        return asyncSeq.Delay(FuncConvert.FromFunc<Unit, GraphSteps>(_ =>
            asyncSeq.Using(
                trace.Info("FindProceduralGraphAsync"),
                FuncConvert.FromFunc<Activity, GraphSteps>(span =>
                {
                    span.SetTagSafe("origin.id", originNode);
                    span.SetTagSafe("direction", direction);
                    span.SetTagSafe("limit", limit);
                    return asyncSeq.Bind(
                        Microsoft.FSharp.Control.FSharpAsync.CancellationToken,
                        FuncConvert.FromFunc<CancellationToken, GraphSteps>(cancellationToken =>
                        {
                            // A fresh search and enumerator are made for each enumeration of the
                            // sequence.
                            var bfs = new BreadthFirstSearch(model);
                            var flow = bfs.Iterate(originNode, direction).GetEnumerator();
                            // Reference cells let the guard and emit closures share the counter
                            // and the stop flag.
                            var resultCounter = new FSharpRef<int>(0);
                            var stop = new FSharpRef<bool>(false);

                            // stop is tested before MoveNext, so once the limit triggers the loop
                            // pulls no further step.
                            var guard = FuncConvert.FromFunc<Unit, bool>(hasNext => !stop.contents && flow.MoveNext());
                            var emit = asyncSeq.Delay(FuncConvert.FromFunc<Unit, GraphSteps>(emitStep =>
                            {
                                var result = flow.Current;
                                GraphSteps step;
                                if (direction == FlowDirection.Forward)
                                {
                                    step = AsyncSeq.singleton(
                                        GraphSearchStep.NewTraversal(result.NodeIndex, result.NextNodeIndex, result.DepthLevel)
                                    );
                                }
                                else if (direction == FlowDirection.Backward)
                                {
                                    step = AsyncSeq.singleton(
                                        GraphSearchStep.NewTraversal(result.NextNodeIndex, result.NodeIndex, result.DepthLevel)
                                    );
                                }
                                else
                                {
                                    step = AsyncSeq.empty<GraphSearchStep>();
                                }

                                // This runs after the step is emitted and counts every step,
                                // including ones that emitted nothing. It stops only on a
                                // completed step, so a batch is not cut midway. With limit 2 and
                                // steps (1,2,false), (1,3,false), (1,4,true), the count reaches 2
                                // on an incomplete step, so output continues until the third step
                                // sets stop.
                                var checkLimit = asyncSeq.Delay(FuncConvert.FromFunc<Unit, GraphSteps>(counted =>
                                {
                                    resultCounter.contents = resultCounter.contents + 1;
                                    if (limit != null && resultCounter.contents >= limit.Value && result.IsCompleted)
                                    {
                                        stop.contents = true;
                                    }
                                    return AsyncSeq.empty<GraphSearchStep>();
                                }));
                                return asyncSeq.Combine(step, checkLimit);
                            }));

                            // Emits nothing; it only advances the enumerator until MoveNext
                            // returns false.
                            var drain = asyncSeq.Delay(FuncConvert.FromFunc<Unit, GraphSteps>(rest =>
                                asyncSeq.While(
                                    FuncConvert.FromFunc<Unit, bool>(moveNext => flow.MoveNext()),
                                    asyncSeq.Delay(FuncConvert.FromFunc<Unit, GraphSteps>(skip => AsyncSeq.empty<GraphSearchStep>()))
                                )));

                            return asyncSeq.Combine(asyncSeq.While(guard, emit), drain);
                        }));
                }))));
    }
}
