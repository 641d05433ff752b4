using System;

// The RDF vocabulary of the code graph: the Turtle files the graph server loads say each node
// (node:<id>) is of its label's class (label:<NodeLabel>), give its properties (property:<Name>)
// and write each edge as a triple whose predicate is al:<EdgeLabel>.
namespace Vallavan.Graph.Rdf
{
    /// <summary>A namespace: its Turtle prefix and its URI.</summary>
    public sealed class RdfNamespace
    {
        public readonly string prefix;
        public readonly string uri;

        public RdfNamespace(string prefix, string uri)
        {
            this.prefix = prefix;
            this.uri = uri;
        }
    }

    public static class RdfNamespaces
    {
        /// <summary>The edge labels (predicates).</summary>
        public static readonly RdfNamespace al = new RdfNamespace("al", "urn:al:");
        public static readonly RdfNamespace node = new RdfNamespace("node", "urn:al:node:");
        public static readonly RdfNamespace label = new RdfNamespace("label", "urn:al:label:");
        public static readonly RdfNamespace property = new RdfNamespace("property", "urn:al:property:");
    }

    /// <summary>The local names of the vocabulary: a label's or property's name.</summary>
    public sealed class SemanticLiterals<T> where T : struct, Enum
    {
        public string Literal(T value) => value.ToString();
    }

    public static class SemanticMeta
    {
        public static readonly SemanticLiterals<EdgeLabel> edgeLabels = new SemanticLiterals<EdgeLabel>();
        public static readonly SemanticLiterals<NodeLabel> nodeLabels = new SemanticLiterals<NodeLabel>();
        public static readonly SemanticLiterals<NodePropertyName> propertyNames = new SemanticLiterals<NodePropertyName>();
    }
}
