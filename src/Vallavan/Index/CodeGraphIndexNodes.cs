using Microsoft.FSharp.Core;
using Vallavan.Syntax;

// The symbol index as the code graph translation reads it.
namespace Vallavan.Index
{
    /// <summary>The symbols of a workspace (its objects and their members).</summary>
    public sealed partial class WorkspaceSymbolIndex { }

    /// <summary>An object in the symbol index: its symbol, kind, number (none for the kinds
    /// declared without one) and name.</summary>
    public sealed record ObjectSymbolIndexNode(int Symbol, ObjectType Type, FSharpOption<int> Number, string Name);

    /// <summary>An object as the graph names it: its symbol, its declaring type and its name.</summary>
    public sealed record ObjectDescriptor(int Symbol, TypeId TypeId, string Name);

    /// <summary>A .NET type declared in a dotnet package, as AL code refers to it.</summary>
    public static class DotNetTypeIndexNode<T>
    {
        /// <summary>The name AL code uses for a declared .NET type: its alias, else the last part
        /// of its full name; none when the full name is not written as a name or text.</summary>
        public static FSharpOption<Identifier> TryReferenceIdentifier(Identifier name, FSharpOption<Identifier> alias, Expression typeName)
        {
            if (alias != null) return alias;
            var text = typeName switch
            {
                Expression.StringLiteral s => s.Item1,
                Expression.QuotedLiteral s => s.Item1,
                Expression.Name s => s.Item1,
                Expression.IdentifierReference r => r.Item.Name,
                _ => null,
            };
            return text == null ? null : FSharpOption<Identifier>.Some(new Identifier(text.Trim('\'', '"')[(text.Trim('\'', '"').LastIndexOf('.') + 1)..], name.Position));
        }
    }
}
