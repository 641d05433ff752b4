using System;
using System.Collections.Generic;
using System.IO;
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

        public SparqlResultRow(IReadOnlyDictionary<string, RdfValue> values)
        {
            this.values = values;
        }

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
            Vallavan.Basis.AsyncSeq.ofAsyncEnum(Parse(stream.bpv));

        private static async IAsyncEnumerable<SparqlResult> Parse(Stream body, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            using JsonDocument document = await JsonDocument.ParseAsync(body, default, cancellationToken);
            JsonElement root = document.RootElement;
            if (root.TryGetProperty("boolean", out JsonElement boolean))
            {
                yield return new SparqlResult.Boolean(boolean.GetBoolean());
                yield break;
            }
            foreach (JsonElement binding in root.GetProperty("results").GetProperty("bindings").EnumerateArray())
            {
                var values = new Dictionary<string, RdfValue>();
                foreach (JsonProperty variable in binding.EnumerateObject())
                {
                    values[variable.Name] = Value(variable.Value);
                }
                yield return new SparqlResult.Variables(new SparqlResultRow(values));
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
            "(" + string.Join("|", Typex_CodeGraphDetail.edgeLabels(detail).Select(l => $"{RdfNamespaces.al.prefix}:{SemanticMeta.edgeLabels.Literal(l)}")) + ")";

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
    }
}
