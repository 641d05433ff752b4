/*
 * Turns the workspace into Turtle triple files. buildFilesAsync prepares a TurtleFileSet over the
 * triples folder, hands the workspace translator a pool of TurtleCodeGraphWriter objects, and
 * awaits the translation. Each writer opens its own file on its first write and buffers one node
 * until it is finished. Node ids come from a counter shared by the whole file set, so an edge
 * written in one file can name nodes written in another. Closing the set once the translation has
 * ended flushes every file.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Index;

namespace Vallavan.Graph.Rdf
{
    /// <summary>How the edges between objects that stand for their members' edges are had: written
    /// into the graph as triples.</summary>
    public enum SuperEdgeMaterialization
    {
        GraphAsserted,
    }

    /// <summary>Translates the workspace into Turtle files (one per writer the translation runs in
    /// parallel) in the triples folder, with the vocabulary of RdfNamespaces.</summary>
    public static class TurtleUtils
    {
        /// <summary>
        /// Inputs of buildFilesAsync: triplePath, overwrite, compress and counter shape the files
        /// and writers, while the detailing options, symbols, parallel bounds, progress, logger and
        /// token are passed on to the translator.
        /// </summary>
        public sealed class Options
        {
            public readonly GraphDetailingOptions detailingOptions;
            public readonly WorkspaceSymbolIndex symbols;
            public readonly string triplePath;
            /// <summary>Turtle files already in the folder are deleted first.</summary>
            public readonly bool overwrite;
            public readonly FSharpOption<CodeGraphCounter> counter;
            public readonly uint minParallel;
            public readonly uint maxParallel;
            /// <summary>Files are written gzip-compressed (.ttl.gz).</summary>
            public readonly bool compress;
            public readonly FSharpOption<SuperEdgeMaterialization> superEdges;
            public readonly IProgress<WorkspaceCodeGraphTranslatorProgress> progress;
            public readonly CancellationToken cancellationToken;
            public readonly ILogger logger;

            public Options(GraphDetailingOptions detailingOptions, WorkspaceSymbolIndex symbols, string triplePath, bool overwrite, FSharpOption<CodeGraphCounter> counter, uint minParallel, uint maxParallel, bool compress, FSharpOption<SuperEdgeMaterialization> superEdges, IProgress<WorkspaceCodeGraphTranslatorProgress> progress, CancellationToken cancellationToken, ILogger logger)
            {
                this.detailingOptions = detailingOptions;
                this.symbols = symbols;
                this.triplePath = triplePath;
                this.overwrite = overwrite;
                this.counter = counter;
                this.minParallel = minParallel;
                this.maxParallel = maxParallel;
                this.compress = compress;
                this.superEdges = superEdges;
                this.progress = progress;
                this.cancellationToken = cancellationToken;
                this.logger = logger;
            }
        }

        public static async Task<WorkspaceCodeGraphIndex> buildFilesAsync(Options options)
        {
            // The pattern *.ttl* takes both .ttl and .ttl.gz files. Without overwrite, File.Create
            // in NewFile still replaces files of the same name, but leftovers numbered above the
            // new file count stay in the folder. Neither this step nor NewFile creates the folder,
            // so it must already exist.
            if (options.overwrite)
            {
                foreach (string file in Directory.EnumerateFiles(options.triplePath, "*.ttl*"))
                {
                    File.Delete(file);
                }
            }
            using TurtleFileSet files = new TurtleFileSet(options.triplePath, options.compress);
            // At most maxParallel returned writers are kept. Because Return always accepts, a
            // returned writer is reused with its file still open, and a new writer and file come
            // only when none is free.
            ObjectPool<ICodeGraphWriter> pool = new DefaultObjectPool<ICodeGraphWriter>(new TurtleWriterPoolPolicy(files, options.counter), (int)options.maxParallel);
            var translator = new WorkspaceCodeGraphTranslator(new WorkspaceCodeGraphTranslatorOptions(options.detailingOptions,
                options.symbols,
                FuncConvert.FromFunc<Vallavan.Workspace.QualifiedObjectReference, bool>(_ => true),
                pool,
                options.minParallel,
                options.maxParallel,
                options.progress,
                WorkspaceCodeGraphTranslatorOptions.DefaultExceptionHandler,
                options.logger,
                options.cancellationToken));
            // The writers write only while this dataflow runs, so the files are closed only after
            // it completes.
            WorkspaceCodeGraphIndex index = await translator.startDataflowLazy.Value;
            // Disposing the writers flushes them and, for gzip files, finishes the compressed
            // stream, so every file is complete before the count is logged and the index is
            // returned.
            files.Close();
            options.logger.Debug("Wrote {Count} Turtle files to {Path}", files.Count, options.triplePath);
            return index;
        }

        /// <summary>
        /// Builds a quoted Turtle string literal, escaping backslash, double quote, newline,
        /// carriage return and tab, and copies every other character as is. For the text say "hi",
        /// the result is "say \"hi\"", with both inner quotes escaped.
        /// </summary>
        internal static string Literal(string value)
        {
            var text = new StringBuilder(value.Length + 2).Append('"');
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': text.Append("\\\\"); break;
                    case '"': text.Append("\\\""); break;
                    case '\n': text.Append("\\n"); break;
                    case '\r': text.Append("\\r"); break;
                    case '\t': text.Append("\\t"); break;
                    default: text.Append(c); break;
                }
            }
            return text.Append('"').ToString();
        }
    }

    /// <summary>The files of one translation and the node ids they share.</summary>
    internal sealed class TurtleFileSet : IDisposable
    {
        private readonly string directory;
        private readonly bool compress;
        private readonly ConcurrentBag<TextWriter> writers = new ConcurrentBag<TextWriter>();
        private int lastFile;
        /// <summary>
        /// Both counters are shared by all writers through Interlocked.Increment, so node ids are
        /// unique across every file of the set and start at 1. Files are numbered the same way,
        /// with graph-1 first.
        /// </summary>
        private int lastNodeId;

        internal TurtleFileSet(string directory, bool compress)
        {
            this.directory = directory;
            this.compress = compress;
        }

        internal int Count => writers.Count;

        internal int NextNodeId() => Interlocked.Increment(ref lastNodeId);

        internal TextWriter NewFile()
        {
            string path = Path.Combine(directory, $"graph-{Interlocked.Increment(ref lastFile)}.ttl" + (compress ? ".gz" : ""));
            Stream stream = File.Create(path);
            if (compress)
            {
                stream = new GZipStream(stream, CompressionLevel.Fastest);
            }
            var writer = new StreamWriter(stream, new UTF8Encoding(false));
            foreach (RdfNamespace ns in new[] { RdfNamespaces.al, RdfNamespaces.node, RdfNamespaces.label, RdfNamespaces.property })
            {
                writer.WriteLine($"@prefix {ns.prefix}: <{ns.uri}> .");
            }
            writers.Add(writer);
            return writer;
        }

        /// <summary>
        /// Disposes every writer opened so far. It takes no lock against NewFile, so it belongs
        /// after all writing has ended.
        /// </summary>
        internal void Close()
        {
            foreach (TextWriter writer in writers)
            {
                writer.Dispose();
            }
        }

        public void Dispose() => Close();
    }

    /// <summary>Writes nodes and edges as Turtle into a file of its own: a node is written when it
    /// is finished, with its label as its class and its properties.</summary>
    internal sealed class TurtleCodeGraphWriter : ICodeGraphWriter
    {
        private readonly TurtleFileSet files;
        private TextWriter file;
        /// <summary>
        /// Holds the class and properties of the node being written, because its subject id is only
        /// taken when the node is finished.
        /// </summary>
        private readonly StringBuilder node = new StringBuilder();

        internal TurtleCodeGraphWriter(TurtleFileSet files)
        {
            this.files = files;
        }

        /// <summary>
        /// Opened on first use, so a writer that never writes leaves no file behind.
        /// </summary>
        private TextWriter File => file ??= files.NewFile();

        public void StartWriteNode(NodeLabel label)
        {
            node.Clear().Append(" a ").Append(RdfNamespaces.label.prefix).Append(':').Append(SemanticMeta.nodeLabels.Literal(label));
        }

        public void WriteProperty(NodePropertyName name, string value)
        {
            node.Append(" ;\n  ").Append(RdfNamespaces.property.prefix).Append(':').Append(SemanticMeta.propertyNames.Literal(name))
                .Append(' ').Append(TurtleUtils.Literal(value));
        }

        /// <summary>
        /// Takes the next shared id and writes the node prefix, the id (say 7), the buffered class
        /// and properties, and a closing " .", giving one Turtle statement per node. The buffer is
        /// cleared by the next StartWriteNode, not here.
        /// </summary>
        public int StopWriteNode()
        {
            int id = files.NextNodeId();
            File.Write(RdfNamespaces.node.prefix);
            File.Write(':');
            File.Write(id.ToString(CultureInfo.InvariantCulture));
            File.Write(node);
            File.WriteLine(" .");
            return id;
        }

        /// <summary>
        /// Written whole and at once, since both ends already have ids. Those ids may belong to
        /// nodes in other files of the set.
        /// </summary>
        public void StartWriteEdge(int from1, EdgeLabel label, int to1)
        {
            string n = RdfNamespaces.node.prefix;
            File.WriteLine($"{n}:{from1} {RdfNamespaces.al.prefix}:{SemanticMeta.edgeLabels.Literal(label)} {n}:{to1} .");
        }

        public void StopWriteEdge()
        {
        }
    }

    internal sealed class TurtleWriterPoolPolicy : IPooledObjectPolicy<ICodeGraphWriter>
    {
        private readonly TurtleFileSet files;
        private readonly FSharpOption<CodeGraphCounter> counter;

        internal TurtleWriterPoolPolicy(TurtleFileSet files, FSharpOption<CodeGraphCounter> counter)
        {
            this.files = files;
            this.counter = counter;
        }

        public ICodeGraphWriter Create()
        {
            ICodeGraphWriter writer = new TurtleCodeGraphWriter(files);
            // counter == null tests for None; with Some, the new writer is wrapped in a
            // CountingCodeGraphWriter built over the counter's value.
            return counter == null ? writer : new CountingCodeGraphWriter(writer, counter.Value);
        }

        public bool Return(ICodeGraphWriter obj) => true;
    }
}
