using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;

namespace Vallavan.Index
{
    // The part of the symbol index that the code graph translator reads: the objects of the
    // workspace (symbol = position in the index) and the extensions of an object.
    public sealed partial class WorkspaceSymbolIndex
    {
        private readonly ImmutableArray<AlObject> objects;

        public WorkspaceSymbolIndex(IEnumerable<AlObject> objects) => this.objects = objects.ToImmutableArray();

        /// <summary>Every object of the workspace, by symbol.</summary>
        public IEnumerable<ObjectSymbolIndexNode> Objects =>
            objects.Select((o, symbol) => new ObjectSymbolIndexNode(symbol, Extensions.AlObjectType(o), o.Id, o.Name));

        /// <summary>The syntax of an object.</summary>
        public AlObject GetObject(int symbol) => objects[symbol];

        /// <summary>The objects that extend (or customize) an object, in index order.</summary>
        public FSharpList<int> FindObjectExtensions(int symbol)
        {
            var baseObject = objects[symbol];
            var baseType = Extensions.AlObjectType(baseObject);
            return ListModule.OfSeq(Enumerable.Range(0, objects.Length).Where(e => ExtendedObject(objects[e]) is { } target
                && ExtendedType(Extensions.AlObjectType(objects[e])) == baseType && target.Reference switch
                {
                    Reference.NameReference n => string.Equals(n.Item.Identifiers[^1].Name, baseObject.Name, StringComparison.OrdinalIgnoreCase),
                    Reference.IdReference i => baseObject.Id != null && baseObject.Id.Value == i.Item,
                    _ => false,
                }));
        }

        private static ObjectReference ExtendedObject(AlObject o) => o switch
        {
            AlObject.TableExtension x => x.Item3,
            AlObject.PageExtension x => x.Item3,
            AlObject.PageCustomization x => x.Item2,
            AlObject.ReportExtension x => x.Item3,
            AlObject.EnumExtension x => x.Item3,
            AlObject.ProfileExtension x => x.Item2,
            AlObject.PermissionSetExtension x => x.Item3,
            _ => null,
        };

        private static ObjectType? ExtendedType(ObjectType extension) => extension switch
        {
            ObjectType.TableExtension => ObjectType.Table,
            ObjectType.PageExtension or ObjectType.PageCustomization => ObjectType.Page,
            ObjectType.ReportExtension => ObjectType.Report,
            ObjectType.EnumExtension => ObjectType.Enum,
            ObjectType.ProfileExtension => ObjectType.Profile,
            ObjectType.PermissionSetExtension => ObjectType.PermissionSet,
            _ => null,
        };
    }
}
