namespace Vallavan.Graph
{
    /// <summary>An edge of a graph with its two ends: source, edge, target.</summary>
    public sealed record Triple<TNode, TEdge>(TNode Source, TEdge Edge, TNode Target);
}
