using System.Collections.Generic;
using System.Threading;

namespace Vallavan.Graph
{
    /// <summary>Counts the nodes and edges written through it into a counter, then hands every
    /// call on to the writer it wraps.</summary>
    public sealed class CountingCodeGraphWriter : ICodeGraphWriter
    {
        public CountingCodeGraphWriter(ICodeGraphWriter writer, CodeGraphCounter counter)
        {
            this.writer = writer;
            this.counter = counter;
        }

        internal readonly ICodeGraphWriter writer;
        internal readonly CodeGraphCounter counter;

        public void StartWriteNode(NodeLabel label) => writer.StartWriteNode(label);

        public void WriteProperty(NodePropertyName name, string value) => writer.WriteProperty(name, value);

        public int StopWriteNode()
        {
            int id = writer.StopWriteNode();
            Interlocked.Increment(ref counter.nodeCount);
            return id;
        }

        public void StartWriteEdge(int from1, EdgeLabel label, int to1) => writer.StartWriteEdge(from1, label, to1);

        public void StopWriteEdge()
        {
            writer.StopWriteEdge();
            Interlocked.Increment(ref counter.edgeCount);
        }
    }

    public static class ICodeGraphWriterStackExtensions
    {
        /// <summary>The type names of a writer and the writers it wraps, outermost first
        /// ("CountingCodeGraphWriter > ProceduralGraphWriter").</summary>
        public static string TypeNameStack(ICodeGraphWriter writer)
        {
            var names = new List<string>();
            for (var w = writer; w != null; w = (w as CountingCodeGraphWriter)?.writer)
            {
                names.Add(w.GetType().Name);
            }
            return string.Join(" > ", names);
        }
    }
}
