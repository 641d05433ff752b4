using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Graph.Rdf;
using Vallavan.License;

// SPARQL results as the SPARQL 1.1 JSON results format gives them, and the query texts the graph
// server service runs (over the vocabulary of RdfNamespaces).
namespace Vallavan.Graph.Sparql
{
    public sealed class RdfUri
    {
        public RdfUri(string uriString)
        {
            UriString = uriString;
        }

        public string UriString { get; }
    }

    public sealed class RdfLiteral
    {
        public readonly string value;
        public readonly FSharpOption<string> datatype;
        public readonly FSharpOption<string> language;

        public RdfLiteral(string value, FSharpOption<string> datatype, FSharpOption<string> language)
        {
            this.value = value;
            this.datatype = datatype;
            this.language = language;
        }
    }

    /// <summary>A variable's value in a result row: a URI, a literal, a blank node, or unbound.</summary>
    public abstract class RdfValue
    {
        private RdfValue(int tag)
        {
            Tag = tag;
        }

        public int Tag { get; }

        public sealed class Uri : RdfValue
        {
            public readonly RdfUri item;
            public Uri(RdfUri item) : base(0) { this.item = item; }
        }

        public sealed class Literal : RdfValue
        {
            public readonly RdfLiteral item;
            public Literal(RdfLiteral item) : base(1) { this.item = item; }
        }

        public sealed class BlankNode : RdfValue
        {
            public readonly string item;
            public BlankNode(string item) : base(2) { this.item = item; }
        }

        public sealed class Unbound : RdfValue
        {
            internal static readonly Unbound Instance = new Unbound();
            private Unbound() : base(3) { }
        }
    }

    /// <summary>One row: the values of its variables by name (unbound when absent).</summary>
    public sealed class SparqlResultRow
    {
        private readonly IReadOnlyDictionary<string, RdfValue> values;

        public SparqlResultRow(IReadOnlyList<string> variables, IReadOnlyDictionary<string, RdfValue> values)
        {
            Variables = variables;
            this.values = values;
        }

        /// <summary>The query's variables, in the order of its results' head.</summary>
        public IReadOnlyList<string> Variables { get; }

        public RdfValue Item(string variable) => values.TryGetValue(variable, out RdfValue value) ? value : RdfValue.Unbound.Instance;
    }

    /// <summary>A result: a row of variables (SELECT) or a truth value (ASK).</summary>
    public abstract class SparqlResult
    {
        private SparqlResult()
        {
        }

        public sealed class Variables : SparqlResult
        {
            public readonly SparqlResultRow item;
            public Variables(SparqlResultRow item) { this.item = item; }
        }

        public sealed class Boolean : SparqlResult
        {
            public readonly bool item;
            public Boolean(bool item) { this.item = item; }
        }
    }

    public static class SparqlResultSetJsonParser
    {
        /// <summary>The results of an application/sparql-results+json answer, in order.</summary>
        public static global::FSharp.Control.IAsyncEnumerable<SparqlResult> parseResultSetAsync(SparqlResultsStream stream) =>
            Vallavan.Basis.AsyncSeq.ofAsyncEnum(Parse(stream.Body));

        private static async IAsyncEnumerable<SparqlResult> Parse(Stream body, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            using JsonDocument document = await JsonDocument.ParseAsync(body, default, cancellationToken);
            JsonElement root = document.RootElement;
            if (root.TryGetProperty("boolean", out JsonElement boolean))
            {
                yield return new SparqlResult.Boolean(boolean.GetBoolean());
                yield break;
            }
            string[] variables = root.TryGetProperty("head", out JsonElement head) && head.TryGetProperty("vars", out JsonElement vars)
                ? vars.EnumerateArray().Select(v => v.GetString()).ToArray()
                : Array.Empty<string>();
            foreach (JsonElement binding in root.GetProperty("results").GetProperty("bindings").EnumerateArray())
            {
                var values = new Dictionary<string, RdfValue>();
                foreach (JsonProperty variable in binding.EnumerateObject())
                {
                    values[variable.Name] = Value(variable.Value);
                }
                yield return new SparqlResult.Variables(new SparqlResultRow(variables, values));
            }
        }

        private static RdfValue Value(JsonElement term)
        {
            string value = term.GetProperty("value").GetString();
            FSharpOption<string> Optional(string name) => term.TryGetProperty(name, out JsonElement e) ? FSharpOption<string>.Some(e.GetString()) : null;
            return term.GetProperty("type").GetString() switch
            {
                "uri" => new RdfValue.Uri(new RdfUri(value)),
                "bnode" => new RdfValue.BlankNode(value),
                _ => new RdfValue.Literal(new RdfLiteral(value, Optional("datatype"), Optional("xml:lang"))),
            };
        }
    }

    /// <summary>The SPARQL texts of the graph server service's queries. Row queries use the
    /// JSON query form, whose keys are the JsonShapes' property names.</summary>
    public static class SparqlQueries
    {
        private static string Prologue =>
            $"PREFIX {RdfNamespaces.al.prefix}: <{RdfNamespaces.al.uri}>\n" +
            $"PREFIX {RdfNamespaces.node.prefix}: <{RdfNamespaces.node.uri}>\n" +
            $"PREFIX {RdfNamespaces.label.prefix}: <{RdfNamespaces.label.uri}>\n" +
            $"PREFIX {RdfNamespaces.property.prefix}: <{RdfNamespaces.property.uri}>\n";

        private static string NodeUri(int node) => $"<{RdfNamespaces.node.uri}{node}>";

        private static string EdgePath(CodeGraphDetail detail) =>
            "(" + string.Join("|", CodeGraphDetailExtensions.edgeLabels(detail).Select(l => $"{RdfNamespaces.al.prefix}:{SemanticMeta.edgeLabels.Literal(l)}")) + ")";

        /// <summary>The nodes reached from the origin along the detail's edges (In: the nodes
        /// that reach it), with their labels; rows JsonShapes.Flow.</summary>
        public static string getFlowsSparql(int origin, FlowDirection direction, FSharpOption<int> limit, CodeGraphDetail detail)
        {
            string path = direction == FlowDirection.In
                ? $"?node {EdgePath(detail)}+ {NodeUri(origin)} ."
                : $"{NodeUri(origin)} {EdgePath(detail)}+ ?node .";
            return Prologue +
                "JSON { \"node\": ?node, \"label\": ?label }\n" +
                $"WHERE {{ {path} ?node a ?label . }}" +
                (limit == null ? "" : $"\nLIMIT {limit.Value}");
        }
    
        private static string Procedural => EdgePath(CodeGraphDetail.Procedural);

        /// <summary>The edges inside a method's body: its statements and their expressions, not
        /// the calls out of it.</summary>
        private const string Body = "(al:Statement|al:NextStatement|al:Then|al:Else|al:Case|al:Condition|al:Start|al:End|al:Expression|al:Left|al:Right|al:ActualParameter)";

        private static readonly string Methods = $"FILTER(?label IN (label:{NodeLabel.Procedure}, label:{NodeLabel.Trigger}, label:{NodeLabel.Event}))";

        private const string CommitInvocation = "?commit a label:Invocation ; property:Name ?commitName . FILTER(LCASE(STR(?commitName)) = \"commit\")";

        /// <summary>The committing methods reached from the origin (the origin too): those whose
        /// flows reach a Commit invocation; rows JsonShapes.Node.</summary>
        public static string getProceduralCommittingSparql(int origin) => Prologue +
            "JSON { \"node\": ?node }\n" +
            $"WHERE {{ {NodeUri(origin)} {Procedural}* ?node . ?node a ?label . {Methods} " +
            $"FILTER EXISTS {{ ?node {Procedural}+ ?commit . {CommitInvocation} }} }}";

        private const string ReadMethods = "\"get\", \"find\", \"findfirst\", \"findlast\", \"findset\", \"next\", \"calcfields\", \"calcsums\", \"count\", \"isempty\"";
        private const string WriteMethods = "\"insert\", \"modify\", \"modifyall\", \"rename\", \"delete\", \"deleteall\"";

        /// <summary>The record reads, inserts, modifies and deletes reached from the origin (the
        /// invocations on a record variable, parameter or return value of the table, declared by
        /// their method or its object), with their labels; rows JsonShapes.Rimding.</summary>
        public static string getProceduralRimdingSparql(int origin, int table) => Prologue +
            "JSON { \"node\": ?node, \"label\": ?label }\n" +
            $"WHERE {{ {NodeUri(origin)} {Procedural}* ?method . ?method a ?methodLabel . FILTER(?methodLabel IN (label:{NodeLabel.Procedure}, label:{NodeLabel.Trigger}, label:{NodeLabel.Event})) " +
            $"?method {Body}+ ?member . ?member a label:{NodeLabel.Member} ; al:Left ?record ; al:Right ?node . ?node a ?label ; property:Name ?name . " +
            $"FILTER(LCASE(STR(?name)) IN ({ReadMethods}, {WriteMethods})) ?record property:Name ?recordName . " +
            "{ ?method (al:Variable|al:FormalParameter|al:ReturnVariable) ?variable } UNION { ?object al:Procedure|al:Trigger ?method ; al:Variable ?variable } " +
            $"?variable property:Name ?variableName ; al:Reference/al:Reference {NodeUri(table)} . FILTER(LCASE(STR(?variableName)) = LCASE(STR(?recordName))) }}";

        /// <summary>A query text.</summary>
        public sealed class Query
        {
            public Query(string text)
            {
                Text = text;
            }

            public string Text { get; }
        }

        /// <summary>Per Commit invocation: the procedure it is in and the object nodes holding that
        /// procedure; rows JsonShapes.Commit.</summary>
        public static Query proceduralCommitsQuery => new Query(Prologue +
            "JSON { \"commit\": ?commit, \"historyMethod\": ?method, \"implementationsOrOverriden\": ?objects }\n" +
            "WHERE { SELECT ?commit ?method (GROUP_CONCAT(DISTINCT STRAFTER(STR(?object), \"" + RdfNamespaces.node.uri + "\"); separator=\" \") AS ?objects) WHERE { " +
            $"{CommitInvocation} ?method a label:Procedure ; {Body}+ ?commit . " +
            "OPTIONAL { ?object a label:Object ; al:Procedure ?method } } GROUP BY ?commit ?method }");

        /// <summary>Uses (calls) of procedures whose Scope is OnPrem: set on the procedure
        /// ([Scope('OnPrem')]), or on its object (isObjectScope); standard SPARQL results with
        /// usage, declaration, isObjectScope.</summary>
        public static Query onPremUsagesQuery => new Query(Prologue +
            "SELECT ?usage ?declaration ?isObjectScope WHERE { ?usage al:Reference ?declaration . ?declaration a label:Procedure . " +
            "{ ?declaration al:Annotation|al:Property ?scope . BIND(false AS ?isObjectScope) } UNION { ?object a label:Object ; al:Procedure ?declaration ; al:Annotation|al:Property ?scope . BIND(true AS ?isObjectScope) } " +
            "?scope property:Name ?scopeName . FILTER(LCASE(STR(?scopeName)) = \"scope\") " +
            "?scope property:Value|al:ActualParameter/property:Value ?scopeValue . FILTER(LCASE(STR(?scopeValue)) = \"onprem\") }");
    }
}

namespace Vallavan.Graph
{
    public sealed partial record WorkspaceCodeGraphIndex
    {
        /// <summary>The symbol of the object holding a node (given by its URI): the object's own
        /// node, or one of its declarations; 0 when none does.</summary>
        public static int tryGetObjectSymbol(WorkspaceCodeGraphIndex index, string nodeUri, out int nodeId, out int objectNodeId)
        {
            nodeId = 0;
            objectNodeId = 0;
            FSharpValueOption<int> id = RdfUriActivePatterns.Uri2NaturalResId(nodeUri ?? "");
            if (id.IsNone)
            {
                return 0;
            }
            nodeId = id.Value;
            int node = nodeId;
            int symbol = index.ObjectSymbols.TryGetValue(node, out int s) ? s
                : index.Declarations.Where(d => d.Value.Values.Contains(node)).Select(d => d.Key).FirstOrDefault();
            if (index.ObjectNodes.TryGetValue(symbol, out int objectNode))
            {
                objectNodeId = objectNode;
            }
            return symbol;
        }
    }
}
