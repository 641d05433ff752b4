using System.Linq;
using System.Text.RegularExpressions;

// A prism path names a place in AL code as a list of steps (kind and name), from the object down,
// e.g. Codeunit "My Codeunit" / Procedure DoIt / OverloadIndex 1 / Variable Customer.
namespace Vallavan.Syntax.PrismPath
{
    /// <summary>
    /// The kind of a prism path step. The object kinds come first and have the values of
    /// ObjectType, so that an object type converts to its step kind by a cast.
    /// </summary>
    public enum PrismPathStepKind
    {
        Table = ObjectType.Table, TableExtension = ObjectType.TableExtension, Page = ObjectType.Page,
        PageExtension = ObjectType.PageExtension, PageCustomization = ObjectType.PageCustomization,
        Report = ObjectType.Report, ReportExtension = ObjectType.ReportExtension, Codeunit = ObjectType.Codeunit,
        Query = ObjectType.Query, XmlPort = ObjectType.XmlPort, Enum = ObjectType.Enum, EnumExtension = ObjectType.EnumExtension,
        Interface = ObjectType.Interface, ControlAddIn = ObjectType.ControlAddIn, Profile = ObjectType.Profile,
        ProfileExtension = ObjectType.ProfileExtension, PermissionSet = ObjectType.PermissionSet,
        PermissionSetExtension = ObjectType.PermissionSetExtension, Entitlement = ObjectType.Entitlement,
        DotNet = ObjectType.DotNet, Instance = ObjectType.Instance, DataItem = ObjectType.DataItem,
        Variable, Parameter, Procedure, OverloadIndex, Event, Trigger,
        Field, SystemField, FieldModification, Key, FieldGroup, Property, RequestPage,
        ReportDataItem, ReportColumn, ReportLayout, ReportLabel, QueryFilter,
        XmlPortTableElement, XmlPortTextElement, XmlPortTextAttribute, XmlPortField, XmlPortFieldAttribute,
        Control, ControlArea, Action, View, AnalysisView, EnumValue, DotNetAssembly, DotNetType,
        AddAfter, AddBefore, AddFirst, AddLast, MoveAfter, MoveBefore, MoveFirst, MoveLast,
    }

    /// <summary>What a step names: a (dot-quoted) name, or the index of an overload.</summary>
    public abstract record PrismPathStepValue
    {
        public sealed record Name(string Item) : PrismPathStepValue;
        public sealed record Index(int Item) : PrismPathStepValue;

        public static PrismPathStepValue NewName(string item) => new Name(item);
        public static PrismPathStepValue NewIndex(int item) => new Index(item);
    }

    public sealed record PrismPathStep(PrismPathStepKind Kind, PrismPathStepValue Value);

    public static class PrismPathStepKindExtensions
    {
        /// <summary>The step kind of an addafter/addbefore/addfirst/addlast change.</summary>
        public static PrismPathStepKind FromAddPositioning(Positioning p) => PrismPathStepKind.AddAfter + p.Tag;

        /// <summary>The step kind of a moveafter/movebefore/movefirst/movelast change.</summary>
        public static PrismPathStepKind FromMovePositioning(Positioning p) => PrismPathStepKind.MoveAfter + p.Tag;
    }

    /// <summary>Names in a prism path are written as in AL: plain when they can be, else in double quotes.</summary>
    public static class PrismPathNameParser
    {
        private static readonly Regex Plain = new("^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.CultureInvariant);

        public static string DotQuoteUnqualifiedName(string name) =>
            Plain.IsMatch(name) ? name : "\"" + name.Replace("\"", "\"\"") + "\"";

        public static string DotQuoteQualifiedName(QualifiedName name) =>
            string.Join(".", name.Identifiers.Select(i => DotQuoteUnqualifiedName(i.Name)));
    }
}
