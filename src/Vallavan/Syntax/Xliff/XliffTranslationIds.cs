using System.Collections.Immutable;
using Microsoft.FSharp.Core;

// Translation ids as values, read back from the text AL's XLIFF files carry, and the translation
// units of those files.
namespace Vallavan.Syntax.Xliff
{
    public sealed partial record TranslationNodeSourceId
    {
        /// <summary>A segment as written ("Field Name", "NamedType MyLbl"): a kind word, a space, the name.</summary>
        public static FSharpValueOption<TranslationNodeSourceId> TryParse(string segment)
        {
            int space = segment.IndexOf(' ');
            if (space > 0)
            {
                string kindText = segment.Substring(0, space);
                foreach (TranslationNodeKind kind in System.Enum.GetValues<TranslationNodeKind>())
                {
                    if (KindText(kind) == kindText)
                        return FSharpValueOption<TranslationNodeSourceId>.NewValueSome(new TranslationNodeSourceId(kind, segment.Substring(space + 1)));
                }
            }
            return FSharpValueOption<TranslationNodeSourceId>.ValueNone;
        }
    }

    /// <summary>The id of a translatable text: its segments, outermost (the object) first; equal when the segments are.</summary>
    public sealed class TranslationId : System.IEquatable<TranslationId>
    {
        public TranslationId(ImmutableArray<TranslationNodeSourceId> segments)
        {
            Segments = segments;
        }

        public ImmutableArray<TranslationNodeSourceId> Segments { get; }

        /// <summary>
        /// Reads an id as the XLIFF files of AL write it in their Xliff Generator note
        /// ("Table MyTable - Field MyField - Property Caption"); none when a segment has no known kind.
        /// </summary>
        public static FSharpOption<TranslationId> TryParse(string text)
        {
            var segments = ImmutableArray.CreateBuilder<TranslationNodeSourceId>();
            foreach (string part in text.Split(" - "))
            {
                var segment = TranslationNodeSourceId.TryParse(part.Trim());
                if (segment.IsValueNone)
                    return null;
                segments.Add(segment.Item);
            }
            return FSharpOption<TranslationId>.Some(new TranslationId(segments.ToImmutable()));
        }

        public bool Equals(TranslationId other) => other is not null && Segments.SequenceEqual(other.Segments);

        public override bool Equals(object obj) => Equals(obj as TranslationId);

        public override int GetHashCode()
        {
            var hash = new System.HashCode();
            foreach (var segment in Segments)
                hash.Add(segment);
            return hash.ToHashCode();
        }

        public override string ToString() => string.Join(" - ", Segments);
    }

    /// <summary>A trans-unit of a translation file, under the translation id its note gives.</summary>
    public sealed record ContextualizedXliffTranslationUnit(TranslationId Id, string Source, string Target);

    public static class ObjectReferenceTranslationExtensions
    {
        /// <summary>
        /// The first segment of the translation ids of an object's texts: its kind and the last
        /// identifier of its name. None for an object named by number or of a type without texts.
        /// </summary>
        public static FSharpValueOption<TranslationNodeSourceId> TryGetTranslationNodeId(ObjectReference obj)
        {
            var kind = TranslationObjectType.tryObjectTypeToTranslationNodeKind(obj.Type);
            var name = ReferenceExtensions.getQualifiedName(obj.Reference);
            if (kind.IsValueNone || name.IsValueNone)
                return FSharpValueOption<TranslationNodeSourceId>.ValueNone;
            var identifiers = name.Item.Identifiers;
            return FSharpValueOption<TranslationNodeSourceId>.NewValueSome(new TranslationNodeSourceId(kind.Item, identifiers[identifiers.Length - 1].Name));
        }
    }
}
