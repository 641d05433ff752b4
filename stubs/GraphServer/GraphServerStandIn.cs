// Stands in for the Java graph database server that the code graph service (GraphServerService)
// starts, and for its bulk loader: `load <triplesDir> <databaseDir>` parses the Turtle files the
// service wrote into one database file; `serve <databaseDir> <dataset> <port>` loads it and answers
// on http://127.0.0.1:<port>/<dataset>/ the SPARQL 1.1 protocol (`query`, including Jena's
// `JSON { "key": ?var } WHERE { … }` form as a JSON array of objects) and the custom `explore`,
// `shortestPath`, `graphNodePath` and `immediateInsights` requests, from the loaded graph. It runs until its standard
// input closes (how the service asks it to stop). It serves on Kestrel: HttpListener's managed listener
// on Linux can crash in Start() when a client (the service's start-up probe) connects meanwhile.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using VDS.RDF;
using VDS.RDF.Nodes;
using VDS.RDF.Parsing;
using VDS.RDF.Query;
using VDS.RDF.Query.Datasets;
using VDS.RDF.Writing;

namespace GraphServer;

public static class Program
{
    const string DatabaseFile = "data.nt";

    public static int Main(string[] args)
    {
        try {
            switch (args.Length > 0 ? args[0] : "") {
                case "load" when args.Length == 3:
                    Load(args[1], args[2]);
                    return 0;
                case "serve" when args.Length == 4:
                    Serve(args[1], args[2], int.Parse(args[3]));
                    return 0;
                default:
                    Console.Error.WriteLine("usage: GraphServer load <triplesDir> <databaseDir> | serve <databaseDir> <dataset> <port>");
                    return 2;
            }
        } catch (Exception ex) {
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
    }

    /// <summary>Parses every Turtle file into one graph and writes it as the database.</summary>
    static void Load(string triplesDir, string databaseDir)
    {
        string[] files = Directory.GetFiles(triplesDir, "*.ttl");
        Console.WriteLine($"Loading {files.Length} files");
        var graph = new Graph();
        var parser = new TurtleParser();
        for (int i = 0; i < files.Length; i++) {
            parser.Load(graph, files[i]);
            Console.WriteLine($"Loaded {i + 1} of {files.Length}: {Path.GetFileName(files[i])}");
        }
        // Nothing is indexed despite this message: the database is a single data.nt file in
        // N-Triples holding every parsed triple, and serve parses it back whole at start.
        Console.WriteLine("Indexing");
        Directory.CreateDirectory(databaseDir);
        new NTriplesWriter().Save(graph, Path.Combine(databaseDir, DatabaseFile));
        Console.WriteLine($"Wrote {graph.Triples.Count} triples");
    }

    static void Serve(string databaseDir, string dataset, int port)
    {
        var graph = new Graph();
        new NTriplesParser().Load(graph, Path.Combine(databaseDir, DatabaseFile));
        var store = new Store(graph);
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel => {
            kestrel.Listen(IPAddress.Loopback, port);
            kestrel.AllowSynchronousIO = true;
        });
        using WebApplication app = builder.Build();
        app.Run(context => {
            // One request at a time: the in-memory graph is not safe for queries running at once.
            lock (store) {
                Answer(store, dataset, context);
            }
            return Task.CompletedTask;
        });
        app.Start();
        Console.WriteLine($"Started on port {port} with {graph.Triples.Count} triples in /{dataset}");
        // The service closes standard input to stop the server.
        while (Console.In.ReadLine() != null) { }
        app.StopAsync().Wait();
    }

    static void Answer(Store store, string dataset, HttpContext context)
    {
        HttpRequest request = context.Request;
        HttpResponse response = context.Response;
        NameValueCollection query = HttpUtility.ParseQueryString(request.QueryString.Value ?? "");
        try {
            string path = request.Path.Value.Trim('/');
            string prefix = dataset.Trim('/') + "/";
            string route = path.StartsWith(prefix) ? path.Substring(prefix.Length) : "";
            // Only the query operation of the SPARQL 1.1 protocol is routed here, so update and
            // graph store requests fall to the 404 branch.
            switch (route) {
                case "query":
                case "sparql":
                    store.Query(request, query, response);
                    break;
                case "explore":
                    WriteJson(response, store.Explore(query));
                    break;
                case "shortestPath":
                    WriteJson(response, store.ShortestPath(query));
                    break;
                case "immediateInsights":
                    WriteJson(response, store.ImmediateInsights(query));
                    break;
                case "graphNodePath":
                    WriteJson(response, store.NodePaths(JsonSerializer.Deserialize<int[]>(request.Body)));
                    break;
                default:
                    WriteText(response, 404, $"Not found: {request.Path}");
                    break;
            }
        } catch (Exception ex) {
            try {
                WriteText(response, ex is RdfParseException or ArgumentException or FormatException ? 400 : 500, ex.Message);
            } catch (Exception) {
            }
        }
    }

    internal static void WriteJson(HttpResponse response, object value)
    {
        response.ContentType = "application/json; charset=utf-8";
        byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(value);
        response.Body.Write(bytes);
    }

    internal static void WriteText(HttpResponse response, int status, string text)
    {
        response.StatusCode = status;
        response.ContentType = "text/plain; charset=utf-8";
        response.Body.Write(Encoding.UTF8.GetBytes(text));
    }
}

/// <summary>The loaded graph: SPARQL over it, and its edges between numbered nodes (a node's id is
/// the number that ends its URI) for the traversals.</summary>
sealed class Store
{
    readonly LeviathanQueryProcessor processor;
    readonly Dictionary<int, List<(string Predicate, int Node)>> outEdges = new();
    readonly Dictionary<int, List<(string Predicate, int Node)>> inEdges = new();
    readonly HashSet<int> objectNodes = new();
    readonly HashSet<int> commitNodes = new();

    public Store(IGraph graph)
    {
        var triples = new TripleStore();
        triples.Add(graph);
        processor = new LeviathanQueryProcessor(new InMemoryDataset(triples, true));
        foreach (Triple t in graph.Triples) {
            if (NodeId(t.Subject) is not int s) {
                continue;
            }
            string predicate = ((IUriNode)t.Predicate).Uri.AbsoluteUri;
            if (NodeId(t.Object) is int o) {
                Add(outEdges, s, (predicate, o));
                Add(inEdges, o, (predicate, s));
            } else if (predicate == RdfSpecsHelper.RdfType && t.Object is IUriNode type && LocalName(type.Uri.AbsoluteUri) == "Object") {
                objectNodes.Add(s);
            } else if (LocalName(predicate) == "Name" && t.Object is ILiteralNode name && string.Equals(name.Value, "Commit", StringComparison.OrdinalIgnoreCase)
                && graph.GetTriplesWithSubjectPredicate(t.Subject, graph.CreateUriNode(new Uri(RdfSpecsHelper.RdfType))).Any(ty => ty.Object is IUriNode u && LocalName(u.Uri.AbsoluteUri) == "Invocation")) {
                commitNodes.Add(s);
            }
        }
    }

    static void Add(Dictionary<int, List<(string, int)>> edges, int from, (string, int) edge)
    {
        if (!edges.TryGetValue(from, out var list)) {
            edges[from] = list = new List<(string, int)>();
        }
        list.Add(edge);
    }

    static string LocalName(string uri) => uri.Substring(uri.LastIndexOfAny(new[] { '#', '/', ':' }) + 1);

    static int? NodeId(INode node) =>
        node is IUriNode u && int.TryParse(LocalName(u.Uri.AbsoluteUri), out int id) ? id : null;

    static readonly Regex JsonForm = new(@"\bJSON\s*\{(?<template>[^{}]*)\}\s*(?<rest>WHERE\b.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
    static readonly Regex JsonMember = new(@"""(?<key>[^""]+)""\s*:\s*\?(?<var>\w+)");

    public void Query(HttpRequest request, NameValueCollection query, HttpResponse response)
    {
        string text;
        if (request.Method == "POST" && (request.ContentType ?? "").StartsWith("application/sparql-query")) {
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            text = reader.ReadToEnd();
        } else if (request.Method == "POST") {
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            text = HttpUtility.ParseQueryString(reader.ReadToEnd())["query"];
        } else {
            // The protocol's default-graph-uri and named-graph-uri parameters are ignored, and
            // every query runs over the one loaded graph.
            text = query["query"];
        }
        if (string.IsNullOrWhiteSpace(text)) {
            throw new ArgumentException("No query given");
        }
        Match json = JsonForm.Match(text);
        if (json.Success) {
            // Jena's JSON query form: the template's keys name the selected variables.
            var members = JsonMember.Matches(json.Groups["template"].Value).Select(m => (Key: m.Groups["key"].Value, Var: m.Groups["var"].Value)).ToList();
            string select = text.Substring(0, json.Index) + "SELECT " + string.Join(" ", members.Select(m => "?" + m.Var).Distinct()) + " " + json.Groups["rest"].Value;
            var rows = (SparqlResultSet)Run(select);
            Program.WriteJson(response, rows.Select(row => {
                var obj = new Dictionary<string, object>();
                foreach (var (key, var) in members) {
                    if (row.TryGetBoundValue(var, out INode value)) {
                        obj[key] = JsonValue(value);
                    }
                }
                return obj;
            }).ToList());
            return;
        }
        object result = Run(text);
        // Everything after ';' is cut off, so q-values are ignored. The first matching branch
        // below wins, not the client's preferred type, and a request without an Accept header gets
        // SPARQL JSON results.
        string[] accepts = request.Headers.Accept.ToArray().SelectMany(a => a.Split(',')).Select(a => a.Split(';')[0].Trim()).ToArray();
        bool Accepts(string type) => accepts.Contains(type);
        var writer = new System.IO.StringWriter();
        if (result is SparqlResultSet set) {
            if (Accepts("application/sparql-results+xml") && !Accepts("application/sparql-results+json")) {
                response.ContentType = "application/sparql-results+xml";
                new SparqlXmlWriter().Save(set, writer);
            } else if (Accepts("text/csv")) {
                response.ContentType = "text/csv";
                new SparqlCsvWriter().Save(set, writer);
            } else if (Accepts("text/tab-separated-values")) {
                response.ContentType = "text/tab-separated-values";
                new SparqlTsvWriter().Save(set, writer);
            } else {
                response.ContentType = "application/sparql-results+json";
                new SparqlJsonWriter().Save(set, writer);
            }
        } else {
            // Graph results of CONSTRUCT or DESCRIBE are always written as N-Triples, whatever the
            // Accept header asks for.
            response.ContentType = "application/n-triples";
            new NTriplesWriter().Save((IGraph)result, writer);
        }
        response.ContentType += "; charset=utf-8";
        response.Body.Write(Encoding.UTF8.GetBytes(writer.ToString()));
    }

    object Run(string text)
    {
        SparqlQuery query = new SparqlQueryParser().ParseFromString(text);
        lock (processor) {
            return processor.ProcessQuery(query);
        }
    }

    static readonly HashSet<string> NumericTypes = new() { "integer", "int", "long", "short", "byte", "decimal", "double", "float",
        "nonNegativeInteger", "positiveInteger", "nonPositiveInteger", "negativeInteger", "unsignedInt", "unsignedLong", "unsignedShort", "unsignedByte" };

    static object JsonValue(INode node) => node switch {
        IUriNode u => u.Uri.AbsoluteUri,
        ILiteralNode l when l.DataType != null && l.DataType.AbsoluteUri == XmlSpecsHelper.XmlSchemaDataTypeBoolean => bool.Parse(l.Value),
        ILiteralNode l when l.DataType != null && NumericTypes.Contains(l.DataType.AbsoluteUri.Substring(XmlSpecsHelper.NamespaceXmlSchema.Length <= l.DataType.AbsoluteUri.Length ? XmlSpecsHelper.NamespaceXmlSchema.Length : 0))
            && decimal.TryParse(l.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimal d) => d,
        ILiteralNode l => l.Value,
        _ => node.ToString(),
    };

    static HashSet<string> Predicates(System.Collections.Specialized.NameValueCollection query) =>
        new(query.GetValues("predicateUri") ?? Array.Empty<string>());

    bool Follows(HashSet<string> predicates, string predicate) => predicates.Count == 0 || predicates.Contains(predicate);

    /// <summary>Breadth-first from the start node along the given predicates (against them for
    /// In): one step per edge to a node not seen before, up to the limit; then the nodes left unexplored, each with the
    /// number of its edges not followed.</summary>
    public List<object> Explore(System.Collections.Specialized.NameValueCollection query)
    {
        int start = int.Parse(query["startNodeId"]);
        bool outward = (query["direction"] ?? "Out") != "In";
        int limit = query["limit"] is string l ? int.Parse(l) : int.MaxValue;
        HashSet<string> predicates = Predicates(query);
        var edges = outward ? outEdges : inEdges;
        var steps = new List<object>();
        var seen = new HashSet<int> { start };
        var queue = new Queue<(int Node, int Depth)>();
        queue.Enqueue((start, 0));
        while (queue.Count > 0 && steps.Count < limit) {
            var (node, depth) = queue.Dequeue();
            foreach (var (predicate, next) in edges.GetValueOrDefault(node) ?? new()) {
                if (Follows(predicates, predicate) && seen.Add(next)) {
                    // A step follows its edge's direction: inward, from the node found to the one it leads to.
                    steps.Add(outward ? new { Source = node, Target = next, Depth = depth + 1 } : new { Source = next, Target = node, Depth = depth + 1 });
                    queue.Enqueue((next, depth + 1));
                }
            }
        }
        foreach (var (node, _) in queue) {
            int count = (edges.GetValueOrDefault(node) ?? new()).Count(e => Follows(predicates, e.Predicate) && !seen.Contains(e.Node));
            if (count > 0) {
                steps.Add(new { Object = node, Count = count });
            }
        }
        return steps;
    }

    /// <summary>The Commit invocations reached from the start node along the given predicates, or
    /// all of them without a start node.</summary>
    public List<object> ImmediateInsights(System.Collections.Specialized.NameValueCollection query)
    {
        IEnumerable<int> nodes = commitNodes;
        if (query["startNodeId"] is string start) {
            HashSet<string> predicates = Predicates(query);
            var seen = new HashSet<int> { int.Parse(start) };
            var queue = new Queue<int>(seen);
            while (queue.Count > 0) {
                foreach (var (predicate, next) in outEdges.GetValueOrDefault(queue.Dequeue()) ?? new()) {
                    if (Follows(predicates, predicate) && seen.Add(next)) {
                        queue.Enqueue(next);
                    }
                }
            }
            nodes = commitNodes.Where(seen.Contains);
        }
        return nodes.OrderBy(n => n).Select(n => (object)new { Node = n }).ToList();
    }

    /// <summary>The nodes of a shortest path along the given predicates, from start to end; empty
    /// when there is none.</summary>
    public List<int> ShortestPath(System.Collections.Specialized.NameValueCollection query)
    {
        int start = int.Parse(query["startNodeId"]);
        int end = int.Parse(query["endNodeId"]);
        HashSet<string> predicates = Predicates(query);
        var previous = new Dictionary<int, int> { [start] = start };
        var queue = new Queue<int>();
        queue.Enqueue(start);
        while (queue.Count > 0 && !previous.ContainsKey(end)) {
            int node = queue.Dequeue();
            foreach (var (predicate, next) in outEdges.GetValueOrDefault(node) ?? new()) {
                if (Follows(predicates, predicate) && previous.TryAdd(next, node)) {
                    queue.Enqueue(next);
                }
            }
        }
        return previous.ContainsKey(end) ? PathTo(previous, end) : new List<int>();
    }

    static List<int> PathTo(Dictionary<int, int> previous, int node)
    {
        var path = new List<int> { node };
        while (previous[node] != node) {
            node = previous[node];
            path.Add(node);
        }
        path.Reverse();
        return path;
    }

    /// <summary>Per node, the shortest path that reaches it from an object node (the object that
    /// holds it), innermost first; a node no object reaches has itself for its path.</summary>
    public List<object> NodePaths(int[] nodes) => nodes.Distinct().Select(node => {
        var previous = new Dictionary<int, int> { [node] = node };
        var queue = new Queue<int>();
        queue.Enqueue(node);
        int found = objectNodes.Contains(node) ? node : -1;
        while (found < 0 && queue.Count > 0) {
            int current = queue.Dequeue();
            foreach (var (_, from) in inEdges.GetValueOrDefault(current) ?? new()) {
                if (previous.TryAdd(from, current)) {
                    if (objectNodes.Contains(from)) {
                        found = from;
                        break;
                    }
                    queue.Enqueue(from);
                }
            }
        }
        var path = new List<int>();
        if (found < 0) {
            path.Add(node);
        } else {
            for (int n = found; ; n = previous[n]) {
                path.Add(n);
                if (n == node) break;
            }
            path.Reverse();
        }
        return (object)new { Node = node, Path = path };
    }).ToList();
}
