using System.Collections.Generic;
using Microsoft.FSharp.Core;

// XLIFF translation ids. A translatable text is identified by the path to it, one segment per
// level, written as the XLIFF files of AL write them: "Table MyTable - Field MyField - Property Caption".
namespace Vallavan.Syntax.Xliff
{
    public enum TranslationNodeKind
    {
        Codeunit, Table, TableExtension, Page, PageExtension, PageCustomization, Report, ReportExtension, Query, XmlPort,
        Enum, EnumExtension, Profile, ProfileExtension, PermissionSet,
        Variable, Procedure, Field, FieldGroup, Property, RequestPage, ReportDataItem, ReportColumn, ReportLayout, ReportLabel,
        QueryColumn, QueryFilter, XmlPortElement, PageControl, PageAction, PageView, AnalysisView, Change, EnumValue,
    }

    /// <summary>One segment of a translation id: the kind of a node and its name.</summary>
    public sealed partial record TranslationNodeSourceId(TranslationNodeKind Kind, string Name)
    {
        /// <summary>The word the XLIFF files of AL use for a kind.</summary>
        private static string KindText(TranslationNodeKind kind) => kind switch
        {
            TranslationNodeKind.Variable => "NamedType",
            TranslationNodeKind.Procedure => "Method",
            TranslationNodeKind.XmlPortElement => "XmlPortNode",
            TranslationNodeKind.PageControl => "Control",
            TranslationNodeKind.PageAction => "Action",
            TranslationNodeKind.PageView => "View",
            _ => kind.ToString(),
        };

        public override string ToString() => KindText(Kind) + " " + Name;
    }

    /// <summary>Collects the segments of a translation id, outermost first.</summary>
    public sealed class TranslationIdBuilder
    {
        private readonly List<TranslationNodeSourceId> segments = new();

        public void Append(TranslationNodeSourceId segment) => segments.Add(segment);

        public override string ToString() => string.Join(" - ", segments);

        public TranslationId ToTranslationId() => new TranslationId(System.Collections.Immutable.ImmutableArray.CreateRange(segments));
    }

    public static class TranslationObjectType
    {
        /// <summary>The translation kind of an object type; none for the types that hold no translatable text.</summary>
        public static FSharpValueOption<TranslationNodeKind> tryObjectTypeToTranslationNodeKind(ObjectType t) => t switch
        {
            ObjectType.Codeunit => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.Codeunit),
            ObjectType.Table => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.Table),
            ObjectType.TableExtension => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.TableExtension),
            ObjectType.Page => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.Page),
            ObjectType.PageExtension => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.PageExtension),
            ObjectType.PageCustomization => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.PageCustomization),
            ObjectType.Report => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.Report),
            ObjectType.ReportExtension => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.ReportExtension),
            ObjectType.Query => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.Query),
            ObjectType.XmlPort => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.XmlPort),
            ObjectType.Enum => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.Enum),
            ObjectType.EnumExtension => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.EnumExtension),
            ObjectType.Profile => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.Profile),
            ObjectType.ProfileExtension => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.ProfileExtension),
            ObjectType.PermissionSet => FSharpValueOption<TranslationNodeKind>.NewValueSome(TranslationNodeKind.PermissionSet),
            _ => FSharpValueOption<TranslationNodeKind>.ValueNone,
        };
    }

    /// <summary>Which languages' translation files a scan loads.</summary>
    public sealed class AcceptedLanguages
    {
        private AcceptedLanguages() { }

        public static readonly AcceptedLanguages All = new();
    }
}
