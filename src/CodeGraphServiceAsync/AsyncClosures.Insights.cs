/*
 * Answers an immediate-insights request on the graph server service and assembles the insights
 * value. FindImmediateInsightsBody checks the status, turns the optional base object symbol into a
 * node id, runs FindImmediateInsightsStart for it and completes the reply with the result.
 * DelayedInsightsComputation builds ImmediateInsights from its nodes and its propagated entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Agent = Vallavan.Basis.Agent;

// The immediate-insights steps that the closures name and nobody declared: the request's body and
// the final build of the insights.
namespace CodeGraphServiceAsync;

static partial class AsyncClosures
{
    internal sealed partial class DelayedInsightsComputation
    {
        public override FSharpAsync<ImmediateInsights> Invoke(Unit unitVar)
        {
            // The two selectors turn each propagated entry into a pair of a node and its set of
            // insights; the result is wrapped in ImmediateInsightsSuccess and returned as an
            // async.
            var result = new ImmediateInsights(nodes, propagated.Select(entry =>
                new KeyValuePair<int, System.Collections.Frozen.FrozenSet<RelativeImmediateInsight>>(PropagatedKeySelector.Invoke(entry), PropagatedInsightsSelector.Invoke(entry))));
            return AsyncPrimitives.MakeAsync(new ImmediateInsightsSuccess(result));
        }
    }

    /// <summary>
    /// Answers an immediate-insights request: needs the service Active; the base object's symbol
    /// becomes its graph node.
    /// </summary>
    [Serializable]
    internal sealed class FindImmediateInsightsBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Vallavan.Graph.Server.GraphServerService @this;
        public Agent.Reply<ImmediateInsights> reply;
        public FSharpOption<int> baseObjectSymbol;

        internal FindImmediateInsightsBody(Vallavan.Graph.Server.GraphServerService @this, Agent.Reply<ImmediateInsights> reply, FSharpOption<int> baseObjectSymbol)
        {
            this.@this = @this;
            this.reply = reply;
            this.baseObjectSymbol = baseObjectSymbol;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            CodeGraphServiceStatusAssertionException.Assert(CodeGraphStatus.Active, @this.status.Current);
            // A None symbol stays None, so the search runs without a base object; any other symbol
            // is looked up in ObjectNodes of the activated graph index.
            FSharpOption<int> objectNodeId = baseObjectSymbol == null ? null
                : FSharpOption<int>.Some(@this.activationData.Value.workspaceGraphIndex.ObjectNodes[baseObjectSymbol.Value]);
            FSharpAsync<ImmediateInsights> insights = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FindImmediateInsightsStart(@this, objectNodeId));
            // Only a successful result reaches reply.Ok; this body has no failure handler of its
            // own.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(insights, FuncConvert.FromFunc<ImmediateInsights, FSharpAsync<Unit>>(result => {
                reply.Ok(result);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }));
        }
    }
}
