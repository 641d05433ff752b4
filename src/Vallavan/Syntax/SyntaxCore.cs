using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;

// The AL syntax tree: names, references and positions. Unions are abstract records with one nested
// record per case (F# cases get structural equality, and so do these); a case's fields are named
// Item1..ItemN as F# names them, or as the callers read them.
namespace Vallavan.Syntax
{
    /// <summary>A span of source text: character indexes and the line and column it starts at.</summary>
    public sealed record Position(int StartIndex, int StopIndex, int Line, int Column);

    /// <summary>A name as written in the source, quotes removed.</summary>
    public sealed record Identifier(string Name, Position Position);

    /// <summary>A dotted name, e.g. a namespace-qualified object name or Table.Field.</summary>
    public sealed record QualifiedName(ImmutableArray<Identifier> Identifiers)
    {
        // Structural, like the F# record: equal when the identifiers are (an ImmutableArray alone
        // compares by reference).
        public bool Equals(QualifiedName other) => other is not null && Identifiers.SequenceEqual(other.Identifiers);
        public override int GetHashCode() => Identifiers.Aggregate(0, HashCode.Combine);
    }

    /// <summary>How an object is named where it is used: by (qualified) name or by number.</summary>
    public abstract record Reference
    {
        public sealed record NameReference(QualifiedName Item) : Reference;
        public sealed record IdReference(int Item) : Reference;

        public static Reference NewNameReference(QualifiedName item) => new NameReference(item);
        public static Reference NewIdReference(int item) => new IdReference(item);
    }

    public static class ReferenceExtensions
    {
        public static FSharpValueOption<QualifiedName> getQualifiedName(Reference reference) =>
            reference is Reference.NameReference n ? FSharpValueOption<QualifiedName>.NewValueSome(n.Item) : FSharpValueOption<QualifiedName>.ValueNone;

        /// <summary>The object's own name (the last part of a qualified name); none for a reference by number.</summary>
        public static FSharpValueOption<string> TryName(Reference reference) =>
            reference is Reference.NameReference n && n.Item.Identifiers.Length > 0
                ? FSharpValueOption<string>.NewValueSome(n.Item.Identifiers[^1].Name)
                : FSharpValueOption<string>.ValueNone;
    }

    /// <summary>The object kinds, plus the roles a table plays as an xmlport instance or a query data item.</summary>
    public enum ObjectType
    {
        Table, TableExtension, Page, PageExtension, PageCustomization, Report, ReportExtension, Codeunit, Query, XmlPort,
        Enum, EnumExtension, Interface, ControlAddIn, Profile, ProfileExtension, PermissionSet, PermissionSetExtension,
        Entitlement, DotNet, Instance, DataItem,
    }

    public sealed record ObjectReference(ObjectType Type, Reference Reference);

    /// <summary>A declaring type (object type and number), the key of a per-type name index.</summary>
    public readonly record struct TypeId(ObjectType Type, int Id);

    /// <summary>A symbol defined for conditional compilation (app.json preprocessorSymbols, #define).</summary>
    public sealed record PreprocessorSymbol(string Name) : IComparable
    {
        public int CompareTo(object other) => string.CompareOrdinal(Name, ((PreprocessorSymbol)other).Name);
    }

    /// <summary>A compiler directive handed to the parser (e.g. a #pragma line).</summary>
    public sealed record CompilerDirective(string Text);

    public static class KnownModules
    {
        public static class Microsoft
        {
            /// <summary>The platform symbols module "System" by Microsoft.</summary>
            public static class System
            {
                public static readonly Guid Id = new("8874ed3a-0643-4247-9ced-7a7002f7135d");
            }
        }
    }

    /// <summary>Where an extension adds or moves elements: addafter/addbefore/addfirst/addlast, moveafter/….</summary>
    public sealed class Positioning
    {
        public int Tag { get; }
        private Positioning(int tag) => Tag = tag;
        public static readonly Positioning After = new(0), Before = new(1), First = new(2), Last = new(3);
        public bool IsAfter => Tag == 0;
        public bool IsBefore => Tag == 1;
        public bool IsFirst => Tag == 2;
        public bool IsLast => Tag == 3;
    }

    public sealed class PageGroupKind
    {
        public int Tag { get; }
        private PageGroupKind(int tag) => Tag = tag;
        public static readonly PageGroupKind Group = new(0), Repeater = new(1), CueGroup = new(2), Fixed = new(3), Grid = new(4);
        public bool IsGroup => Tag == 0;
        public bool IsRepeater => Tag == 1;
        public bool IsCueGroup => Tag == 2;
        public bool IsFixed => Tag == 3;
        public bool IsGrid => Tag == 4;
    }

    public sealed class ProcedureScope
    {
        public int Tag { get; }
        private ProcedureScope(int tag) => Tag = tag;
        public static readonly ProcedureScope Global = new(0), Local = new(1), Internal = new(2), Protected = new(3);
        public bool IsGlobal => Tag == 0;
        public bool IsLocal => Tag == 1;
        public bool IsInternal => Tag == 2;
        public bool IsProtected => Tag == 3;
    }
}
