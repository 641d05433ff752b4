/*
 * Maps AL property names to the converter that lexes each property's value, and maps reference
 * properties to the kind of object they name. The Table rows list a converter with a
 * space-separated string of names. Build flattens them once, when the type is first used, into a
 * case-insensitive dictionary. Converter then looks a name up there and falls back to Literal when
 * the name is missing. ReferencedType stands apart and works on the same names with its own
 * switch, using Page as its default.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Converter = Microsoft.FSharp.Core.FSharpFunc<string, Vallavan.Syntax.Parser.token>;
using T = Vallavan.Syntax.Parser.token;

namespace Vallavan.Syntax
{
    /// <summary>
    /// Which converter lexes the value of which property. The token kind says how the value is
    /// parsed (see AlObjectParser.Properties); a name not listed is lexed as a plain literal. A property
    /// that names objects has the object kind here too.
    /// </summary>
    internal static class Properties
    {
        /// <summary>
        /// Each row pairs one converter with the names it serves, split on single spaces by Build.
        /// A name may appear in more than one row, and the last row wins: "Enabled" sits in both
        /// the Converter_152 row and the Converter_159 row, so it resolves to Converter_159. The
        /// last three rows use FuncConvert.FromFunc to wrap a token case constructor, so the raw
        /// text goes straight into that token.
        /// </summary>
        private static readonly (Converter Converter, string Names)[] Table =
        [
            (Vallavan.Syntax.LexerHelper.Converter_172_13.Instance, "Caption ToolTip InstructionalText AboutTitle AboutText RequestFilterHeading OptionCaption AdditionalSearchTerms EntityCaption EntitySetCaption ProfileDescription"),
            (Vallavan.Syntax.LexerHelper.Converter_171.Instance, "CaptionML ToolTipML OptionCaptionML InstructionalTextML RequestFilterHeadingML"),
            (Vallavan.Syntax.LexerHelper.Converter_152.Instance, "Enabled ShowCaption NotBlank AutoIncrement BlankZero ValidateTableRelation TestTableRelation Clustered Unique Promoted PromotedIsBig PromotedOnly InFooterBar InsertAllowed ModifyAllowed DeleteAllowed DelayedInsert MultipleNewLines SaveValues UseRequestPage ProcessingOnly ShowFilter Extensible IncludeCaption PrintOnlyIfDetail Ellipsis AssistEdit DrillDown Lookup ApplicationVisible ChangeTrackingEnabled DataPerCompany ReplicateData HorizontalStretch VerticalStretch Assignable MaintainSiftIndex MaintainSqlIndex SingleInstance SourceTableTemporary AutoSplitKey AllowDebugging AllowDownloadingSource IncludeInDataset OptimizeForTextSearch ClosingDates DateFormula Locked"),
            (Vallavan.Syntax.LexerHelper.Converter_159.Instance, "Visible Editable Enabled HideValue ShowAsTree ShowMandatory QuickEntry"),
            (Vallavan.Syntax.LexerHelper.Converter_163.Instance, "StyleExpr Style"),
            (Vallavan.Syntax.LexerHelper.Converter_172_15.Instance, "MaxLength ColumnSpan RowSpan Width Height MinimumHeight MinimumWidth MaximumHeight MaximumWidth MaxIteration Ordinal"),
            (Vallavan.Syntax.LexerHelper.Converter_172_11.Instance, "Access ObsoleteState DataClassification PageType UsageCategory TableType Subtype TestPermissions QueryType DefaultLayout FieldClass ExtendedDatatype Direction Format Encoding TextEncoding FormatEvaluate Importance RunPageMode Type DefaultRenderingLayout Method TotalsMethod PreviewMode MinOccurs MaxOccurs Occurrence SourceType TransactionType DataItemLinkReference Scope DataAccessIntent ODataEDMType GridLayout EventSubscriberInstance BlankNumbers"),
            (Vallavan.Syntax.LexerHelper.Converter_154.Instance, "CharAllowed MinValue MaxValue AutoFormatType AutoFormatExpression CaptionClass ExternalType"),
            (Vallavan.Syntax.LexerHelper.Converter_172_6.Instance, "InitValue"),
            (Vallavan.Syntax.LexerHelper.Converter_172_3.Instance, "ObsoleteReason ObsoleteTag HelpLink Source StyleSheet EntityName EntitySetName APIPublisher APIGroup Url LayoutFile RDLCLayout WordLayout ExcelLayout ShortCutKey ExternalName ExternalSchema NodeName ContextSensitiveHelpPage Description"),
            (Vallavan.Syntax.LexerHelper.Converter_165.Instance, "Scripts StartupScript RecreateScript RefreshScript StyleSheets Images ContextSensitiveHelp APIVersion"),
            (Vallavan.Syntax.LexerHelper.Converter_169.Instance, "DataCaptionFields LookupPageFields DrillDownPageFields SumIndexFields CalcFields IncludedFields AutoCalcFields RequestFilterFields ODataKeyFields"),
            (Vallavan.Syntax.LexerHelper.Converter_142_5.Instance, "SourceTable TableNo CardPageId CardPageID LookupPageId LookupPageID DrillDownPageId DrillDownPageID ChartPartID ProfileID RoleCenter DataItemTable"),
            (Vallavan.Syntax.LexerHelper.Converter_142_8.Instance, "RunObject"),
            (Vallavan.Syntax.LexerHelper.Converter_166.Instance, "TableFilter DataItemTableFilter"),
            (Vallavan.Syntax.LexerHelper.Converter_172_2.Instance, "TableRelation"),
            (Vallavan.Syntax.LexerHelper.Converter_160_6.Instance, "SourceTableView RunPageView DataItemTableView SubPageView"),
            (global::LexerHelper.InterfaceImplementationsPropertyToken.Instance, "Implementation DefaultImplementation UnknownValueImplementation"),
            (global::LexerHelper.CommaSeparatedReferencesPropertyToken.Instance, "IncludedPermissionSets ExcludedPermissionSets TestPermissionSets ObjectEntitlements"),
            (global::LexerHelper.DataItemLinkPropertyToken.Instance, "DataItemLink SubPageLink RunPageLink LinkFields"),
            (global::LexerHelper.IntegerExpressionPropertyToken.Instance, "IndentationLevel"),
            (global::LexerHelper.MemberReferencePropertyToken.Instance, "IndentationColumn IndentationControls LinkTable"),
            (global::LexerHelper.CommaSeparatedEnumLiteralsPropertyToken.Instance, "ApplicationArea Customizations"),
            (global::LexerHelper.CommaSeparatedIdentifierEqualsStringListPropertyToken.Instance, "PromotedActionCategoriesML"),
            (global::LexerHelper.OptionValuesToken.Instance, "OptionMembers"),
            (global::LexerHelper.OrderByToken.Instance, "OrderBy"),
            (global::LexerHelper.PermissionToken.Instance, "Permissions AccessByPermission"),
            (global::LexerHelper.CommaSeparatedIdentifierOrLiteralToken.Instance, "ValuesAllowed"),
            (global::LexerHelper.PageFieldReferenceToken.Instance, "FreezeColumn"),
            (AlParser.LexYacc.LexerHelper.FiltersToken.Instance, "Filters CalcFilters"),
            (AlParser.LexYacc.LexerHelper.ImageToken.Instance, "Image PromotedCategory"),
            (FuncConvert.FromFunc<string, T>(T.NewT_PROPERTYTYPE_CALCFORMULA), "CalcFormula"),
            (FuncConvert.FromFunc<string, T>(T.NewT_PROPERTYTYPE_DECIMALPLACES), "DecimalPlaces"),
            (FuncConvert.FromFunc<string, T>(T.NewT_PROPERTYTYPE_TEXTEXPRESSION), "SourceExpr CaptionExpression"),
        ];

        /// <summary>
        /// Static field initializers run in text order, so this must stay below Table. If it came
        /// first, Build would run while Table is still null.
        /// </summary>
        private static readonly Dictionary<string, Converter> Converters = Build();

        /// <summary>
        /// Builds the lookup in one pass over Table. A later row overwrites an earlier one instead
        /// of failing on a duplicate key.
        /// </summary>
        private static Dictionary<string, Converter> Build()
        {
            // A later row wins over an earlier one for the same name.
            var map = new Dictionary<string, Converter>(StringComparer.OrdinalIgnoreCase);
            // RemoveEmptyEntries stops a doubled or trailing space from adding an empty-string
            // key. The indexer assignment replaces an existing entry, whereas Dictionary.Add would
            // throw on the repeated "Enabled".
            foreach (var (converter, names) in Table)
                foreach (var name in names.Split(' ', StringSplitOptions.RemoveEmptyEntries)) map[name] = converter;
            return map;
        }

        /// <summary>
        /// This is the fallback for any name not in Table. It is the same instance as the row
        /// holding CharAllowed, MinValue and the other names in that row.
        /// </summary>
        private static readonly Converter Literal = Vallavan.Syntax.LexerHelper.Converter_154.Instance;

        /// <summary>
        /// The lookup ignores case because of the dictionary's comparer, so "caption" and "CAPTION"
        /// both get Converter_172_13. A name such as "Foo" is in no row and gets Literal.
        /// </summary>
        public static Converter Converter(string name) => Converters.TryGetValue(name, out var c) ? c : Literal;

        /// <summary>The kind of object a reference property names.</summary>
        public static ObjectType ReferencedType(string name) => name.ToLowerInvariant() switch
        {
            "sourcetable" or "tableno" or "dataitemtable" => ObjectType.Table,
            "includedpermissionsets" or "excludedpermissionsets" or "testpermissionsets" or "objectentitlements" => ObjectType.PermissionSet,
            "profileid" => ObjectType.Profile,
            _ => ObjectType.Page,
        };
    }
}
