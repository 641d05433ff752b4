using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Core;
using Serilog;

// The procedural (in-memory) code graph: the translation's nodes with their names and kinds, and
// per node the nodes its edges lead to and come from.
namespace Vallavan.Graph.Procedural2
{
    /// <summary>The kind of a method node (field-less union).</summary>
    [Serializable]
    public sealed class MethodKind : IEquatable<MethodKind>, IStructuralEquatable, IComparable<MethodKind>, IComparable, IStructuralComparable
    {
        private MethodKind(int tag)
        {
            Tag = tag;
        }

        public int Tag { get; }

        public static MethodKind Procedure { get; } = new MethodKind(0);
        public static MethodKind Trigger { get; } = new MethodKind(1);
        public static MethodKind Event { get; } = new MethodKind(2);

        public int CompareTo(MethodKind obj) => obj == null ? 1 : Tag.CompareTo(obj.Tag);
        public int CompareTo(object obj) => CompareTo((MethodKind)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((MethodKind)obj);
        public int GetHashCode(IEqualityComparer comp) => Tag;
        public override int GetHashCode() => Tag;
        public bool Equals(MethodKind obj) => obj != null && obj.Tag == Tag;
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as MethodKind);
        public override bool Equals(object obj) => Equals(obj as MethodKind);
        public override string ToString() => Tag switch { 0 => "Procedure", 1 => "Trigger", _ => "Event" };
    }

    /// <summary>A node of the model: its label, properties, and the nodes of its outgoing
    /// (successors) and incoming (predecessors) edges.</summary>
    public sealed class ProceduralNode
    {
        public ProceduralNode(NodeLabel label, ImmutableArray<ProceduralNodeProperty> properties, ImmutableArray<int> successors, ImmutableArray<int> predecessors)
        {
            this.label = label;
            this.properties = properties;
            this.successors = successors;
            this.predecessors = predecessors;
        }

        public readonly NodeLabel label;
        public readonly ImmutableArray<ProceduralNodeProperty> properties;
        public readonly ImmutableArray<int> successors;
        public readonly ImmutableArray<int> predecessors;

        /// <summary>The node's name; null when it has none.</summary>
        public string Name => properties.OfType<ProceduralNodeProperty.Name>().Select(p => p.Item).FirstOrDefault();
    }

    /// <summary>The nodes, indexed by node id.</summary>
    public sealed class ProceduralModel
    {
        public ProceduralModel(ImmutableArray<ProceduralNode> nodes)
        {
            this.nodes = nodes;
        }

        public readonly ImmutableArray<ProceduralNode> nodes;
    }

    /// <summary>Hands out node ids, from the first id on, to the writers of one model (thread-safe).</summary>
    public sealed class NodeIdGenerator
    {
        private int last;

        public NodeIdGenerator(FSharpOption<int> firstId)
        {
            last = (firstId == null ? 0 : firstId.Value) - 1;
        }

        public int Next() => Interlocked.Increment(ref last);
    }

    /// <summary>Gathers the nodes and edges that the writers write (from several threads) and
    /// makes the model of them.</summary>
    public sealed class ProceduralModelBuilder
    {
        public ProceduralModelBuilder(NodeIdGenerator nodeIds)
        {
            this.nodeIds = nodeIds;
        }

        internal readonly NodeIdGenerator nodeIds;
        private readonly ConcurrentDictionary<int, (NodeLabel Label, ImmutableArray<ProceduralNodeProperty> Properties)> nodes = new();
        private readonly ConcurrentQueue<(int From, int To)> edges = new();

        internal void AddNode(int id, NodeLabel label, ImmutableArray<ProceduralNodeProperty> properties) => nodes[id] = (label, properties);

        internal void AddEdge(int from, int to) => edges.Enqueue((from, to));

        /// <summary>The model of what was written so far; each node's successors and predecessors
        /// in ascending order, an edge written twice once.</summary>
        public ProceduralModel ToModel()
        {
            int count = nodes.IsEmpty ? 0 : nodes.Keys.Max() + 1;
            var successors = new SortedSet<int>[count];
            var predecessors = new SortedSet<int>[count];
            foreach (var (from, to) in edges)
            {
                (successors[from] ??= new SortedSet<int>()).Add(to);
                (predecessors[to] ??= new SortedSet<int>()).Add(from);
            }
            var model = ImmutableArray.CreateBuilder<ProceduralNode>(count);
            for (int id = 0; id < count; id++)
            {
                var (label, properties) = nodes.TryGetValue(id, out var node) ? node : (default, ImmutableArray<ProceduralNodeProperty>.Empty);
                model.Add(new ProceduralNode(label, properties,
                    successors[id]?.ToImmutableArray() ?? ImmutableArray<int>.Empty,
                    predecessors[id]?.ToImmutableArray() ?? ImmutableArray<int>.Empty));
            }
            return new ProceduralModel(model.MoveToImmutable());
        }
    }

    /// <summary>Writes the translation into a model builder: a node's name and (for methods) its
    /// kind become its properties; every edge is kept.</summary>
    public sealed class ProceduralGraphWriter : ICodeGraphWriter
    {
        public ProceduralGraphWriter(NodeIdGenerator nodeIds, ProceduralModelBuilder builder)
        {
            this.nodeIds = nodeIds;
            this.builder = builder;
        }

        internal readonly NodeIdGenerator nodeIds;
        internal readonly ProceduralModelBuilder builder;
        private NodeLabel label;
        private readonly ImmutableArray<ProceduralNodeProperty>.Builder properties = ImmutableArray.CreateBuilder<ProceduralNodeProperty>();
        private int edgeFrom;
        private int edgeTo;

        public void StartWriteNode(NodeLabel label)
        {
            this.label = label;
            properties.Clear();
            switch (label)
            {
                case NodeLabel.Procedure: properties.Add(ProceduralNodeProperty.NewMethodKind(MethodKind.Procedure)); break;
                case NodeLabel.Trigger: properties.Add(ProceduralNodeProperty.NewMethodKind(MethodKind.Trigger)); break;
                case NodeLabel.Event: properties.Add(ProceduralNodeProperty.NewMethodKind(MethodKind.Event)); break;
            }
        }

        public void WriteProperty(NodePropertyName name, string value)
        {
            if (name == NodePropertyName.Name)
            {
                properties.Add(ProceduralNodeProperty.NewName(value));
            }
        }

        public int StopWriteNode()
        {
            int id = nodeIds.Next();
            builder.AddNode(id, label, properties.ToImmutable());
            properties.Clear();
            return id;
        }

        public void StartWriteEdge(int from1, EdgeLabel label, int to1)
        {
            edgeFrom = from1;
            edgeTo = to1;
        }

        public void StopWriteEdge() => builder.AddEdge(edgeFrom, edgeTo);
    }

    public static class ProceduralGraphWriterExtensions
    {
        /// <summary>A pool of writers into the builder, counting into the counter when given.</summary>
        public static ObjectPool<ICodeGraphWriter> GetBuilder(ProceduralModelBuilder builder, FSharpOption<CodeGraphCounter> counter, FSharpOption<ILogger> logger) =>
            new DefaultObjectPool<ICodeGraphWriter>(new ProceduralGraphWriterPoolPolicy(logger, counter, builder));
    }
}
