using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

// The rows of the graph server's JSON-form queries (SparqlQueries), read with System.Text.Json.
namespace Vallavan.Graph
{
    public static class JsonShapes
    {
        /// <summary>A node reached by a flow and its label (URIs).</summary>
        public sealed class Flow
        {
            [JsonPropertyName("node")]
            public string NodeUri { get; set; }

            [JsonPropertyName("label")]
            public string LabelUri { get; set; }
        }
    
        /// <summary>A node (URI).</summary>
        public sealed class Node
        {
            [JsonPropertyName("node")]
            public string NodeUri { get; set; }
        }

        /// <summary>A node that reads, inserts, modifies or deletes a table, and its label (URIs).</summary>
        public sealed class Rimding
        {
            [JsonPropertyName("node")]
            public string Subject { get; set; }

            [JsonPropertyName("label")]
            public string Label { get; set; }
        }

        /// <summary>A commit (the invocation's URI) in a method (URI), with the object nodes the
        /// method is found in (space-separated ids); the JSON query form gives one flat row per
        /// commit, which is its only binding.</summary>
        public sealed class Commit
        {
            [JsonPropertyName("commit")]
            public string commit { get; set; }

            [JsonPropertyName("historyMethod")]
            public string historyMethod { get; set; }

            [JsonPropertyName("implementationsOrOverriden")]
            public string implementationsOrOverridenText { get; set; }

            [JsonPropertyName("date")]
            public DateTimeOffset date { get; set; }

            [JsonIgnore]
            public IEnumerable<int> implementationsOrOverriden =>
                (implementationsOrOverridenText ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);

            [JsonIgnore]
            public IEnumerable<Commit> bindings => new[] { this };
        }
    }
}
