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
            public string byf { get; set; }

            [JsonPropertyName("label")]
            public string byg { get; set; }
        }
    }
}
