using System;
using Microsoft.FSharp.Core;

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

    /// <summary>Reads the vocabulary's URIs back: which namespace a URI is in and its local name,
    /// a node's id, a node label.</summary>
    public static class RdfUriActivePatterns
    {
        public const string rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

        /// <summary>An edge label, a node label, a property name, an RDF term, a node id (each
        /// as its local name), or none of these.</summary>
        public static FSharpChoice<string, string, string, string, string, Unit> ClassifyUri(string uri)
        {
            if (uri.StartsWith(RdfNamespaces.node.uri, StringComparison.Ordinal))
            {
                return FSharpChoice<string, string, string, string, string, Unit>.NewChoice5Of6(uri.Substring(RdfNamespaces.node.uri.Length));
            }
            if (uri.StartsWith(RdfNamespaces.label.uri, StringComparison.Ordinal))
            {
                return FSharpChoice<string, string, string, string, string, Unit>.NewChoice2Of6(uri.Substring(RdfNamespaces.label.uri.Length));
            }
            if (uri.StartsWith(RdfNamespaces.property.uri, StringComparison.Ordinal))
            {
                return FSharpChoice<string, string, string, string, string, Unit>.NewChoice3Of6(uri.Substring(RdfNamespaces.property.uri.Length));
            }
            if (uri.StartsWith(RdfNamespaces.al.uri, StringComparison.Ordinal))
            {
                return FSharpChoice<string, string, string, string, string, Unit>.NewChoice1Of6(uri.Substring(RdfNamespaces.al.uri.Length));
            }
            if (uri.StartsWith(rdf, StringComparison.Ordinal))
            {
                return FSharpChoice<string, string, string, string, string, Unit>.NewChoice4Of6(uri.Substring(rdf.Length));
            }
            return FSharpChoice<string, string, string, string, string, Unit>.NewChoice6Of6(null);
        }

        /// <summary>The id of a node's URI.</summary>
        public static FSharpValueOption<int> Uri2NaturalResId(string uri) =>
            ClassifyUri(uri) is FSharpChoice<string, string, string, string, string, Unit>.Choice5Of6 node && int.TryParse(node.Item, out int id)
                ? FSharpValueOption<int>.NewValueSome(id)
                : FSharpValueOption<int>.ValueNone;

        /// <summary>The node label of a label's URI.</summary>
        public static FSharpValueOption<NodeLabel> Uri2Label(string uri) =>
            ClassifyUri(uri) is FSharpChoice<string, string, string, string, string, Unit>.Choice2Of6 label && Enum.TryParse(label.Item, out NodeLabel value)
                ? FSharpValueOption<NodeLabel>.NewValueSome(value)
                : FSharpValueOption<NodeLabel>.ValueNone;
    }
}
