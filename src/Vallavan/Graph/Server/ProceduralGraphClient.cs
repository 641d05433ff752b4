/*
 * Defines FlowStep, a record of one step in a graph walk: a node, the next node, a depth and a
 * completed flag. It also defines BreadthFirstSearch, which enumerates such steps over a
 * ProceduralModel by following successor or predecessor lists. ProceduralGraphClient's
 * FindProceduralGraphAsync builds a delayed async sequence of search steps from an origin node.
 * FlowStep equality and hashing compare all four fields, while ordering goes through
 * FlowSearchHelpers.
 */
#pragma warning disable 1182
namespace Vallavan.Graph.Server
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Vallavan;
    using Vallavan.Basis;
    using Vallavan.Graph;
    using Vallavan.Graph.Procedural2;
    using Vallavan.License;
    
    /// <summary>
    /// Steps compare by value, so two steps with the same node, next node, depth and completed flag
    /// are equal and hash alike.
    /// </summary>
    [global::System.Serializable]
    public sealed class FlowStep : IEquatable<FlowStep>, IStructuralEquatable, IComparable<FlowStep>, IComparable, IStructuralComparable {
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int NodeIndex;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int NextNodeIndex;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int DepthLevel;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsCompleted;
        
        public int Node {
            get {
                return this.NodeIndex;
            }
        }
        
        public int NextNode {
            get {
                return this.NextNodeIndex;
            }
        }
        
        public int Depth {
            get {
                return this.DepthLevel;
            }
        }
        
        /// <summary>
        /// IsCompleted is a public field and Completed has a setter, so a step's equality and hash
        /// can change after it is created. Don't change a step while it is a key in a hashed
        /// collection.
        /// </summary>
        public bool Completed {
            get {
                return this.IsCompleted;
            }
            set {
                this.IsCompleted = value;
            }
        }
        
        public FlowStep(int node, int nextNode, int depth, bool completed) {
            this.NodeIndex = node;
            this.NextNodeIndex = nextNode;
            this.DepthLevel = depth;
            this.IsCompleted = completed;
        }
        
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FlowStep, string>>(
                new PrintfFormat<FSharpFunc<FlowStep, string>, Microsoft.FSharp.Core.Unit, string, string, FlowStep>("%+A"))
                .Invoke(this);
        }
        
        /// <summary>
        /// A null argument returns 1, so any step orders after null; non-null steps are ordered by
        /// FlowSearchHelpers.CompareSteps.
        /// </summary>
        public int CompareTo(FlowStep obj) {
            if (obj != null) {
                return global::CodeGraphServiceAsync.FlowSearchHelpers.CompareSteps(this, obj, null);
            }
            return 1;
        }
        
        /// <summary>
        /// The cast throws InvalidCastException for an object that is not a FlowStep; a null object
        /// casts to null and gives 1.
        /// </summary>
        public int CompareTo(object obj) {
            return this.CompareTo((FlowStep) obj);
        }
        
        /// <summary>
        /// The comp argument is not passed on; FlowSearchHelpers.CompareToObject gets null in its
        /// place.
        /// </summary>
        public int CompareTo(object obj, IComparer comp) {
            FlowStep other = (FlowStep) obj;
            return global::CodeGraphServiceAsync.FlowSearchHelpers.CompareToObject(this, obj, other, null);
        }
        
        /// <summary>
        /// The comparer is unused. The hash folds in IsCompleted, DepthLevel, NextNodeIndex and
        /// NodeIndex in that order. Each step adds the field, the hash shifted left by 6, the hash
        /// shifted right by 2 and a fixed constant, so field order affects the result.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            int hash = 0;
            hash = -1640531527 + ((this.IsCompleted ? 1 : 0) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (this.DepthLevel + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (this.NextNodeIndex + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (this.NodeIndex + ((hash << 6) + (hash >> 2)));
            return hash;
        }
        
        /// <summary>
        /// Uses the same field hash as the comparer overload, so steps that are equal under Equals
        /// give the same hash code.
        /// </summary>
        public override int GetHashCode() {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        
        /// <summary>
        /// The comparer is unused; the four fields are compared directly, and a null step is never
        /// equal.
        /// </summary>
        public bool Equals(FlowStep obj, IEqualityComparer comp) {
            if (obj != null) {
                return this.NodeIndex == obj.NodeIndex
                    && this.NextNodeIndex == obj.NextNodeIndex
                    && this.DepthLevel == obj.DepthLevel
                    && this.IsCompleted == obj.IsCompleted;
            }
            return false;
        }
        
        /// <summary>
        /// Any object that is not a FlowStep, including null, gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            FlowStep other = obj as FlowStep;
            if (other != null) {
                return this.Equals(other, comp);
            }
            return false;
        }
        
        public bool Equals(FlowStep obj) {
            if (obj != null) {
                return this.NodeIndex == obj.NodeIndex
                    && this.NextNodeIndex == obj.NextNodeIndex
                    && this.DepthLevel == obj.DepthLevel
                    && this.IsCompleted == obj.IsCompleted;
            }
            return false;
        }
        
        public override bool Equals(object obj) {
            FlowStep other = obj as FlowStep;
            if (other != null) {
                return this.Equals(other);
            }
            return false;
        }
    }
    
    [global::System.Serializable]
    public class BreadthFirstSearch {
        
        internal ProceduralModel model;
        
        public BreadthFirstSearch(ProceduralModel model) {
            this.model = model;
        }
        
        /// <summary>
        /// Builds the enumerator from this search, the start node and the direction, with null and
        /// zero for its remaining arguments. nextNodes uses the direction to pick which neighbour
        /// list to follow.
        /// </summary>
        public IEnumerable<FlowStep> Iterate(int start, FlowDirection direction) {
            return new global::CodeGraphServiceAsync.FlowSearchHelpers.BreadthFirstFlowEnumerator(this, start, direction, null, null, 0, null);
        }
        
        /// <summary>
        /// Example: Forward returns nodes[nodeId].successors and Backward returns
        /// nodes[nodeId].predecessors; any other direction value throws MatchFailureException.
        /// nodeId is used directly as an index into model.nodes.
        /// </summary>
        internal ImmutableArray<int> nextNodes(int nodeId, FlowDirection direction) {
            switch (direction) {
                case FlowDirection.Forward:
                    return this.model.nodes[nodeId].successors;
                case FlowDirection.Backward:
                    return this.model.nodes[nodeId].predecessors;
                default:
                    throw new global::Microsoft.FSharp.Core.MatchFailureException(
                        "C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Graph\\ProceduralGraphClient.fs",
                        49,
                        14);
            }
        }
    }
    
    [global::System.Serializable]
    public partial class ProceduralGraphClient : IDisposable {
        
        internal ProceduralModel model;
        
        internal static Trace<ProceduralGraphClient> trace;
        
        internal static int InitializationState;
        
        public FSharpAsync<GraphNodePath> GetNodePathAsync(int nodeId, FSharpFunc<int, bool> isFlowNode) {
            throw new Exception("TODO");
        }
        
        public global::FSharp.Control.IAsyncEnumerable<GraphNodePath> GetNodePathsAsync(DataStream<int> nodeIds) {
            throw new Exception("TODO");
        }
        
        public global::FSharp.Control.IAsyncEnumerable<int> GetShortestPathAsync(int sourceId, int targetId, CodeGraphDetail detail) {
            throw new Exception("TODO");
        }
        
        /// <summary>
        /// The sequence is built inside Delay, so the search from originNode starts only when the
        /// sequence is enumerated; limit is optional and passed on as given.
        /// </summary>
        public global::FSharp.Control.IAsyncEnumerable<GraphSearchStep> FindProceduralGraphAsync(int originNode, FlowDirection direction, [OptionalArgument] FSharpOption<int> limit) {
            return global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay<GraphSearchStep>(
                new global::CodeGraphServiceAsync.FlowSearchHelpers.FindProceduralGraphSequence(this, originNode, direction, limit));
        }
        
        public FSharpAsync<ImmediateInsights> FindImmediateInsightsAsync([OptionalArgument] FSharpOption<int> objectNodeId) {
            throw new Exception("TODO");
        }
    }
}
#pragma warning restore 1182
