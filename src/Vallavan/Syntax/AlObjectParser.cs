/*
 * Turns the text of one AL source file into a list of AlObject syntax trees. Parse tokenizes the
 * text with the given preprocessor symbols and directives, skips namespace and using declarations,
 * and passes each remaining object to ParseObject, which branches on the object keyword. Every
 * braced body goes through Block, which first offers each element to the shared Element reader
 * (properties, triggers, var sections, procedures, events) filling a Body accumulator, and only
 * then to an object-specific part callback that captures locals and assigns the sections it finds.
 * Lists of children gather in C# lists and are folded by Nest into right-nested Seq/Empty chains,
 * while Span stamps each node with one position from its first token to the last consumed. All
 * readers share one TokenCursor and advance it in order, so each assumes the cursor sits where its
 * own syntax begins.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using T = Vallavan.Syntax.Parser.token;
using Ps = System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>;
using Members = System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using PageView = System.Tuple<Vallavan.Syntax.Identifier, Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using RequestPage = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;
using RequestPageExtension = System.Tuple<Vallavan.Syntax.Property, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionLayout>, Microsoft.FSharp.Core.FSharpOption<Vallavan.Syntax.PageExtensionActions>, System.Tuple<Microsoft.FSharp.Collections.FSharpList<Vallavan.Syntax.VariableDeclarations>, Vallavan.Syntax.ProcedureDeclaration, Vallavan.Syntax.EventDeclaration, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>, Vallavan.Syntax.Identifier, System.Collections.Immutable.ImmutableArray<Vallavan.Syntax.Position>>;

namespace Vallavan.Syntax
{
    /// <summary>
    /// The recursive-descent parser for AL objects and their parts. Code (variables, triggers,
    /// procedures, events, expressions, types) is read by CodeParser. Each node's positions hold
    /// one span, from its first token to its last.
    /// </summary>
    public static partial class AlObjectParser
    {
        /// <summary>The objects of one .al file.</summary>
        public static FSharpList<AlObject> Parse(string text, FSharpSet<PreprocessorSymbol> symbols, FSharpList<CompilerDirective> directives)
        {
            // The cursor is built over the lexed tokens plus the end position of the text, which
            // is the position reported for the end-of-file token that stops the loop below.
            var c = new TokenCursor(Lexer.Tokenize(text, symbols, directives), Lexer.EndOf(text));
            var objects = new List<AlObject>();
            // Each pass consumes at least one token, either a namespace/using declaration or a
            // whole object, so the loop always moves toward T_EOF; an empty file yields an empty
            // list.
            while (!c.Is(T.T_EOF))
            {
                // Namespace and using declarations are read only to move past them; the qualified
                // name is parsed and dropped, so nothing about namespaces reaches the returned
                // objects.
                if (c.Accept(T.T_NAMESPACE) || c.Accept(T.T_USING))
                {
                    CodeParser.ParseQualifiedName(c);
                    c.Expect(T.T_SEMICOLON, "';'");
                }
                else objects.Add(ParseObject(c));
            }
            // Objects keep their order in the file because the C# list is copied in sequence into
            // the F# list.
            return ListModule.OfSeq(objects);
        }

        /// <summary>The fields every table has without declaring them.</summary>
        private static readonly FSharpList<SystemField> SystemFields = ListModule.OfSeq(new[]
        {
            "SystemId", "SystemCreatedAt", "SystemCreatedBy", "SystemModifiedAt", "SystemModifiedBy", "SystemRowVersion",
        }.Select(n => new SystemField(n)));

        public static AlObject ParseObject(TokenCursor c)
        {
            // Captured before the keyword is consumed so every object's span starts at its
            // keyword, not at its id or name.
            var first = c.Position;
            // Next hands back the keyword token and advances; every branch below therefore begins
            // on the id or name that follows the keyword.
            var kind = c.Next().Token;
            var b = new Body();
            if (kind == T.T_CODEUNIT)
            {
                var (id, name) = (Int(c), Name(c));
                // Codeunit interfaces are optional: without an implements clause the list is empty
                // rather than null.
                var implements = c.Accept(T.T_IMPLEMENTS) ? References(c, ObjectType.Interface) : FSharpList<ObjectReference>.Empty;
                Block(c, b, null);
                // The codeunit keeps the full Members tuple (variables, procedures, events),
                // whereas an interface below keeps only the nested procedures.
                return new AlObject.Codeunit(id, name, implements, Tuple.Create(b.Bag, b.Members), Span(c, first));
            }
            if (kind == T.T_INTERFACE)
            {
                var name = Name(c);
                var extends = c.Accept(T.T_EXTENDS) ? References(c, ObjectType.Interface) : FSharpList<ObjectReference>.Empty;
                Block(c, b, null);
                return new AlObject.Interface(name, extends, Tuple.Create(b.Bag, b.Procedures), Span(c, first));
            }
            if (kind == T.T_TABLE || kind == T.T_TABLEEXTENSION)
            {
                var (id, name) = (Int(c), Name(c));
                // The same branch handles tables and their extensions; target stays null for a
                // plain table and that null is what picks the constructor on the return line.
                var target = kind == T.T_TABLEEXTENSION ? Extends(c, ObjectType.Table) : null;
                var body = TableBody(c, b);
                // Only a plain table gets the six implicit SystemFields; a table extension is
                // built without them.
                return target == null ? new AlObject.Table(id, name, body, SystemFields, Span(c, first)) : new AlObject.TableExtension(id, name, target, body, Span(c, first));
            }
            if (kind == T.T_PAGE)
            {
                var (id, name) = (Int(c), Name(c));
                FSharpOption<PageLayout> layout = null;
                FSharpOption<PageActions> actions = null;
                FSharpOption<PageViews> views = null;
                FSharpOption<AnalysisViews> analysisViews = null;
                // The callback is tried only after Element declines a token; each recognized
                // section is stored in a captured local, so a second layout or actions section
                // replaces the first instead of merging with it.
                Block(c, b, () =>
                {
                    // Layout and Actions are entered with Is because they consume their own
                    // keyword, while views and analysisviews use Accept here because Items starts
                    // directly at the '{'.
                    if (c.Is(T.T_LAYOUT)) layout = Layout(c);
                    else if (c.Is(T.T_ACTIONS)) actions = Actions(c);
                    else if (c.Accept(T.T_VIEWS)) views = new PageViews(ListModule.OfSeq(Items(c, () => View(c))));
                    else if (c.Accept(T.T_ANALYSISVIEWS)) analysisViews = new AnalysisViews(ListModule.OfSeq(Items(c, () => AnalysisView(c))));
                    else return false;
                    return true;
                });
                return new AlObject.Page(id, name, Tuple.Create(b.Bag, layout, actions, views, analysisViews, b.Members), Span(c, first));
            }
            if (kind == T.T_PAGEEXTENSION || kind == T.T_PAGECUSTOMIZATION)
            {
                // A page customization has no object id, so 0 is stored for it; only the extension
                // reads an integer after the keyword.
                var id = kind == T.T_PAGEEXTENSION ? Int(c) : 0;
                var name = Name(c);
                ObjectReference target;
                if (kind == T.T_PAGEEXTENSION) target = Extends(c, ObjectType.Page);
                else
                {
                    // A customization names its page with customizes instead of extends, and the
                    // reference is wrapped in an ObjectReference of type Page the same way Extends
                    // does.
                    c.Expect(T.T_CUSTOMIZES, "customizes");
                    target = new ObjectReference(ObjectType.Page, CodeParser.ParseReference(c));
                }
                FSharpOption<PageExtensionLayout> layout = null;
                FSharpOption<PageExtensionActions> actions = null;
                FSharpOption<PageExtensionViews> views = null;
                FSharpOption<PageExtensionAnalysisViews> analysisViews = null;
                Block(c, b, () =>
                {
                    if (c.Is(T.T_LAYOUT)) layout = ExtensionLayout(c);
                    else if (c.Is(T.T_ACTIONS)) actions = ExtensionActions(c);
                    else if (c.Is(T.T_VIEWS)) views = ViewChanges(c);
                    else if (c.Is(T.T_ANALYSISVIEWS)) analysisViews = AnalysisViewChanges(c);
                    else return false;
                    return true;
                });
                // Both kinds share the parsing above, but a customization is built without
                // b.Members, so variables, procedures and events read into the body are not kept
                // in its tuple.
                return kind == T.T_PAGEEXTENSION
                    ? new AlObject.PageExtension(id, name, target, Tuple.Create(b.Bag, layout, actions, views, analysisViews, b.Members), Span(c, first))
                    : new AlObject.PageCustomization(name, target, Tuple.Create(b.Bag, layout, actions, views, analysisViews), Span(c, first));
            }
            if (kind == T.T_REPORT || kind == T.T_REPORTEXTENSION)
            {
                var (id, name) = (Int(c), Name(c));
                var target = kind == T.T_REPORTEXTENSION ? Extends(c, ObjectType.Report) : null;
                FSharpOption<DataSet> dataSet = null;
                FSharpOption<DataSetChanges> changes = null;
                FSharpOption<RequestPage> requestPage = null;
                FSharpOption<RequestPageExtension> requestPageExtension = null;
                FSharpOption<Rendering> rendering = null;
                FSharpOption<Labels> labels = null;
                Block(c, b, () =>
                {
                    // Whether this object extends a report decides how dataset and requestpage are
                    // read: a plain report gets a full dataset and request page, an extension gets
                    // change lists. Order matters, since the plain checks must come before the
                    // bare Is tests that follow.
                    if (c.Is(T.T_DATASET) && target == null) dataSet = DataSet(c);
                    else if (c.Is(T.T_DATASET)) changes = DataSetChanges(c);
                    else if (c.Is(T.T_REQUESTPAGE) && target == null) requestPage = RequestPage(c);
                    else if (c.Is(T.T_REQUESTPAGE)) requestPageExtension = RequestPageExtension(c);
                    else if (c.Is(T.T_RENDERING)) rendering = Rendering(c);
                    else if (c.Is(T.T_LABELS)) labels = Labels(c);
                    else return false;
                    return true;
                });
                return target == null
                    ? new AlObject.Report(id, name, Tuple.Create(b.Bag, dataSet, requestPage, rendering, labels, b.Members), Span(c, first))
                    : new AlObject.ReportExtension(id, name, target, Tuple.Create(b.Bag, changes, requestPageExtension, rendering, labels, b.Members), Span(c, first));
            }
            if (kind == T.T_QUERY)
            {
                var (id, name) = (Int(c), Name(c));
                // A query without an elements section keeps this empty node with no positions
                // rather than an absent value.
                var elements = new QueryElements(new QueryElement.Empty(), Ps.Empty);
                Block(c, b, () =>
                {
                    // Returning false hands the token back to Block, which then reports it as
                    // unexpected.
                    if (!c.Is(T.T_ELEMENTS)) return false;
                    var at = c.Next().Position;
                    // Next consumes the elements keyword and yields its position, so the section
                    // span runs from that keyword to the closing brace read by Items.
                    elements = new QueryElements(Nest(Items(c, () => QueryElement(c)), new QueryElement.Empty(), (x, y) => new QueryElement.Seq(x, y)), Span(c, at));
                    return true;
                });
                return new AlObject.Query(id, name, Tuple.Create(b.Bag, elements, b.Members), Span(c, first));
            }
            if (kind == T.T_XMLPORT)
            {
                var (id, name) = (Int(c), Name(c));
                FSharpOption<XmlPortSchema> schema = null;
                FSharpOption<RequestPage> requestPage = null;
                Block(c, b, () =>
                {
                    if (c.Is(T.T_REQUESTPAGE)) requestPage = RequestPage(c);
                    else if (c.Is(T.T_SCHEMA))
                    {
                        var at = c.Next().Position;
                        // The schema span starts at the schema keyword consumed just before; nodes
                        // are read recursively by XmlPortNode and folded into one right-nested
                        // chain.
                        schema = new XmlPortSchema(Nest(Items(c, () => XmlPortNode(c)), new XmlPortNode.Empty(), (x, y) => new XmlPortNode.Seq(x, y)), Span(c, at));
                    }
                    else return false;
                    return true;
                });
                return new AlObject.XmlPort(id, name, Tuple.Create(b.Bag, schema, requestPage, b.Members), Span(c, first));
            }
            if (kind == T.T_ENUM || kind == T.T_ENUMEXTENSION)
            {
                var (id, name) = (Int(c), Name(c));
                var target = kind == T.T_ENUMEXTENSION ? Extends(c, ObjectType.Enum) : null;
                // The && short-circuits, so an enum extension never tries to accept implements and
                // keeps an empty interface list.
                var implements = target == null && c.Accept(T.T_IMPLEMENTS) ? References(c, ObjectType.Interface) : FSharpList<ObjectReference>.Empty;
                var values = new List<EnumValue>();
                Block(c, b, () =>
                {
                    if (!c.Is(T.T_VALUE)) return false;
                    // An enum value has the form value(Ordinal; Name) with an optional property
                    // block; its span starts at the value keyword.
                    var at = c.Next().Position;
                    c.Expect(T.T_LPAR, "'('");
                    var ordinal = Int(c);
                    c.Expect(T.T_SEMICOLON, "';'");
                    var valueName = CodeParser.ParseIdentifier(c);
                    c.Expect(T.T_RPAR, "')'");
                    // Values are collected in order of appearance; duplicates of ordinal or name
                    // are not checked here.
                    values.Add(new EnumValue.Value(ordinal, valueName, OptionalPropertyBlock(c), Span(c, at)));
                    return true;
                });
                // Enums and enum extensions share one body shape: the property bag plus the values
                // nested as Seq(first, Seq(second, …)), or EnumValue.Empty when there are none.
                var body = Tuple.Create(b.Bag, Nest(values, new EnumValue.Empty(), (x, y) => new EnumValue.Seq(x, y)));
                return target == null ? new AlObject.Enum(id, name, implements, body, Span(c, first)) : new AlObject.EnumExtension(id, name, target, body, Span(c, first));
            }
            if (kind == T.T_CONTROLADDIN)
            {
                var name = Name(c);
                Block(c, b, null);
                return new AlObject.ControlAddIn(name, Tuple.Create(b.Bag, b.Procedures, b.Events), Span(c, first));
            }
            if (kind == T.T_PROFILE || kind == T.T_ENTITLEMENT)
            {
                var name = Name(c);
                // Profiles and entitlements carry only a name and a property block; any triggers,
                // variables or procedures accepted by Block end up nowhere because PropertyBlock
                // keeps just the bag.
                var properties = PropertyBlock(c);
                return kind == T.T_PROFILE ? new AlObject.Profile(name, properties, Span(c, first)) : new AlObject.Entitlement(name, properties, Span(c, first));
            }
            if (kind == T.T_PROFILEEXTENSION)
            {
                var name = Name(c);
                var target = Extends(c, ObjectType.Profile);
                // A profile extension has no id; its target is read with extends before the
                // property block.
                return new AlObject.ProfileExtension(name, target, PropertyBlock(c), Span(c, first));
            }
            if (kind == T.T_PERMISSIONSET || kind == T.T_PERMISSIONSETEXTENSION)
            {
                var (id, name) = (Int(c), Name(c));
                var target = kind == T.T_PERMISSIONSETEXTENSION ? Extends(c, ObjectType.PermissionSet) : null;
                var properties = PropertyBlock(c);
                return target == null ? new AlObject.PermissionSet(id, name, properties, Span(c, first)) : new AlObject.PermissionSetExtension(id, name, target, properties, Span(c, first));
            }
            if (kind == T.T_DOTNET)
            {
                var assemblies = new List<DotNetAssembly>();
                Block(c, b, () =>
                {
                    if (!c.Is(T.T_ASSEMBLY)) return false;
                    assemblies.Add(Assembly(c));
                    return true;
                });
                // A dotnet package has no id or name of its own in the source, so the fixed string
                // "DotNet" is passed as its name.
                return new AlObject.DotNet("DotNet", Tuple.Create(b.Bag, Nest(assemblies, new DotNetAssembly.Empty(), (x, y) => new DotNetAssembly.Seq(x, y))), Span(c, first));
            }
            // Reached for any keyword that starts no known object; the error is placed at the
            // first token, which Next has already consumed.
            throw new SyntaxErrorException("object type expected", first);
        }

        // The parts every block may hold: properties, triggers, var sections, procedures and events.
        private sealed class Body
        {
            /// <summary>
            /// Triggers are stored here with the properties, since CodeParser.ParseTrigger produces
            /// a Property.
            /// </summary>
            public readonly List<Property> Properties = new();
            public readonly List<VariableDeclarations> Variables = new();
            public readonly List<ProcedureDeclaration> ProcedureList = new();
            public readonly List<EventDeclaration> EventList = new();

            /// <summary>
            /// Folds the properties into one right-nested Property; the Seq nodes carry no
            /// positions of their own.
            /// </summary>
            public Property Bag => Nest(Properties, new Property.Empty(), (a, b) => new Property.Seq(a, b, Ps.Empty));

            public ProcedureDeclaration Procedures => Nest(ProcedureList, new ProcedureDeclaration.Empty(), (a, b) => new ProcedureDeclaration.Seq(a, b));

            public EventDeclaration Events => Nest(EventList, new EventDeclaration.Empty(), (a, b) => new EventDeclaration.Seq(a, b));

            /// <summary>
            /// The positions slot of the Members tuple is left empty; spans live on the individual
            /// declarations.
            /// </summary>
            public Members Members => Tuple.Create(ListModule.OfSeq(Variables), Procedures, Events, Ps.Empty);
        }

        /// <summary>
        /// A property is an identifier followed by '=' and then a token whose tag lies in the range
        /// 30 to 64 inclusive; both later tokens are looked at without being consumed, so a failed
        /// test leaves the cursor unchanged.
        /// </summary>
        private static bool IsProperty(TokenCursor c) => c.Token is T.T_ID && c.Is(T.T_EQUAL, 1) && c.At(2).Token.Tag is >= 30 and <= 64;

        /// <summary>A property, trigger, var section, procedure or event, into the body.</summary>
        private static bool Element(TokenCursor c, Body b)
        {
            // Property is tested first so an identifier that starts an assignment-like line is
            // never mistaken for anything else. The var test accepts both var and protected var,
            // checking the second token before committing.
            if (IsProperty(c)) b.Properties.Add(ParseProperty(c));
            else if (c.Is(T.T_VAR) || c.Is(T.T_PROTECTED) && c.Is(T.T_VAR, 1)) b.Variables.AddRange(CodeParser.ParseVarSections(c));
            else if (c.Is(T.T_LBRACK) || c.Is(T.T_TRIGGER) || c.Is(T.T_PROCEDURE) || c.Is(T.T_EVENT)
                     || (c.Is(T.T_LOCAL) || c.Is(T.T_INTERNAL) || c.Is(T.T_PROTECTED)) && c.Is(T.T_PROCEDURE, 1))
            {
                // Annotations in square brackets come before a trigger, procedure or event and are
                // read once here, then passed to whichever declaration follows; a local, internal
                // or protected prefix counts only when procedure is the next token.
                var annotations = CodeParser.ParseAnnotations(c);
                // Triggers join the property list, events their own list, and everything else that
                // reached this branch is parsed as a procedure.
                if (c.Is(T.T_TRIGGER)) b.Properties.Add(CodeParser.ParseTrigger(c, annotations));
                else if (c.Is(T.T_EVENT)) b.EventList.Add(CodeParser.ParseEvent(c, annotations));
                else b.ProcedureList.Add(CodeParser.ParseProcedure(c, annotations));
            }
            else return false;
            // True means one element was consumed; false leaves the cursor untouched so Block can
            // try the part callback.
            return true;
        }

        /// <summary>{ elements and parts }: part reads one part of the block and says whether it did.</summary>
        private static void Block(TokenCursor c, Body b, Func<bool> part)
        {
            // The callback is optional: a null part means only the shared elements are allowed in
            // this block.
            c.Expect(T.T_LCURLY, "'{'");
            // Accept both tests for and consumes the closing brace, so the loop ends with the
            // cursor just past '}'.
            while (!c.Accept(T.T_RCURLY))
            {
                // Checked before any element so an unclosed block reports the missing '}' instead
                // of an unexpected end-of-file token.
                if (c.Is(T.T_EOF)) throw c.Error("'}' expected");
                // Element is always tried before part, so a shared element wins over any
                // object-specific reading of the same token; if neither consumes anything the
                // block fails at that token.
                if (!Element(c, b) && (part == null || !part())) throw c.Error($"unexpected {Describe(c.Token)}");
            }
        }

        /// <summary>{ items }.</summary>
        private static List<X> Items<X>(TokenCursor c, Func<X> item)
        {
            // Unlike Block, every token inside the braces goes to the item reader, which must
            // consume at least one token or throw, otherwise the loop would not advance.
            var list = new List<X>();
            c.Expect(T.T_LCURLY, "'{'");
            while (!c.Accept(T.T_RCURLY))
            {
                if (c.Is(T.T_EOF)) throw c.Error("'}' expected");
                list.Add(item());
            }
            return list;
        }

        private static Property PropertyBlock(TokenCursor c)
        {
            var b = new Body();
            Block(c, b, null);
            return b.Bag;
        }

        /// <summary>
        /// The braces are optional for many elements; when absent the result is Property.Empty,
        /// never null.
        /// </summary>
        private static Property OptionalPropertyBlock(TokenCursor c) => c.Is(T.T_LCURLY) ? PropertyBlock(c) : new Property.Empty();

        /// <summary>
        /// An identifier token is shown quoted by its text; any other token is shown by its tokenId
        /// name with the TOKEN_T_ prefix removed and lowercased, so a tag named TOKEN_T_SEMICOLON
        /// reads as semicolon.
        /// </summary>
        private static string Describe(T token) => token is T.T_ID id ? $"'{id.Item}'" : ((Parser.tokenId)token.Tag).ToString().Replace("TOKEN_T_", "").ToLowerInvariant();

        /// <summary>
        /// Builds a right-nested chain from a list: an empty list gives empty, one item gives that
        /// item alone, and [a, b, c] gives seq(a, seq(b, c)).
        /// </summary>
        private static X Nest<X>(List<X> items, X empty, Func<X, X, X> seq)
        {
            var result = empty;
            // Walking from the end makes the last item the innermost value; tracing [a, b, c], i=2
            // sets c, i=1 gives seq(b, c), i=0 gives seq(a, seq(b, c)). The empty value is only
            // returned when no items exist.
            for (var i = items.Count - 1; i >= 0; i--) result = i == items.Count - 1 ? items[i] : seq(items[i], result);
            return result;
        }

        /// <summary>
        /// Must be called right after the node's last token is consumed, since the end is taken
        /// from the token just behind the cursor.
        /// </summary>
        private static Ps Span(TokenCursor c, Position first)
        {
            // At index 0 nothing has been consumed, so the span collapses to the first position.
            var last = c.Index > 0 ? c.At(-1).Position : first;
            // Only the stop index changes, and Math.Max keeps it from moving backward; with a
            // first StopIndex of 10 and a last token ending at 42 the span ends at 42.
            return ImmutableArray.Create(first with { StopIndex = Math.Max(first.StopIndex, last.StopIndex) });
        }

        private static readonly Position NoPosition = new(0, 0, 0, 0);

        /// <summary>
        /// Only the identifier's text is kept; object names are stored as strings without a
        /// position.
        /// </summary>
        private static string Name(TokenCursor c) => CodeParser.ParseIdentifier(c).Name;

        private static Identifier ParenthesizedName(TokenCursor c) => Parenthesized(c, () => CodeParser.ParseIdentifier(c));

        /// <summary>(Name; second) for the elements named with a source: field(Name; Expr), part(Name; Page), ….</summary>
        private static (Identifier, X) NameAnd<X>(TokenCursor c, Func<X> second) => Parenthesized(c, () =>
        {
            var name = CodeParser.ParseIdentifier(c);
            c.Expect(T.T_SEMICOLON, "';'");
            return (name, second());
        });

        /// <summary>
        /// Fails through Expect when the extends keyword is missing, then wraps the parsed
        /// reference with the given object type.
        /// </summary>
        private static ObjectReference Extends(TokenCursor c, ObjectType type)
        {
            c.Expect(T.T_EXTENDS, "extends");
            return new ObjectReference(type, CodeParser.ParseReference(c));
        }

        /// <summary>
        /// Every reference in the list receives the same object type, for instance Interface for
        /// both implements and interface extends lists.
        /// </summary>
        private static FSharpList<ObjectReference> References(TokenCursor c, ObjectType type) =>
            List(c, () => new ObjectReference(type, CodeParser.ParseReference(c)));

        // Tables.

        private static Tuple<Property, Fields, Keys, FSharpOption<FieldGroups>, Members> TableBody(TokenCursor c, Body b)
        {
            // Fields and keys default to empty nodes with no positions, while field groups stay
            // absent when the section is missing.
            var fields = new Fields(new Field.Empty(), Ps.Empty);
            var keys = new Keys(new Key.Empty(), Ps.Empty);
            FSharpOption<FieldGroups> groups = null;
            Block(c, b, () =>
            {
                // Taken before Accept so each section span starts at its keyword rather than at
                // the '{'.
                var at = c.Position;
                if (c.Accept(T.T_FIELDS))
                    fields = new Fields(Nest(Items(c, () => TableField(c)), new Field.Empty(), (x, y) => new Field.Seq(x, y)), Span(c, at));
                else if (c.Accept(T.T_KEYS))
                    keys = new Keys(Nest(Items(c, () => TableKey(c)), new Key.Empty(), (x, y) => new Key.KeySequence(x, y)), Span(c, at));
                else if (c.Accept(T.T_FIELDGROUPS))
                    groups = new FieldGroups(Nest(Items(c, () => TableFieldGroup(c)), new FieldGroup.Empty(), (x, y) => new FieldGroup.Seq(x, y)), Span(c, at));
                else return false;
                return true;
            });
            return Tuple.Create(b.Bag, fields, keys, groups, b.Members);
        }

        /// <summary>
        /// A table field is either modify(Name) { … } in a table extension or field(No; Name; Type)
        /// with optional properties.
        /// </summary>
        private static Field TableField(TokenCursor c)
        {
            var first = c.Position;
            // A modification always needs a property block, since PropertyBlock expects '{'; a new
            // field may omit it.
            if (c.Accept(T.T_MODIFY))
            {
                var modified = ParenthesizedName(c);
                return new Field.FieldModification((modified, PropertyBlock(c), Span(c, first)));
            }
            c.Expect(T.T_FIELD, "field");
            // All three parts are read inside the parentheses with ';' between them; for field(1;
            // "No."; Code[20]) the tuple holds 1, the identifier and the parsed type.
            var (number, name, type) = Parenthesized(c, () =>
            {
                var n = Int(c);
                c.Expect(T.T_SEMICOLON, "';'");
                var id = CodeParser.ParseIdentifier(c);
                c.Expect(T.T_SEMICOLON, "';'");
                return (n, id, CodeParser.ParseType(c));
            });
            // The flag passed as true is set the same way for every field read by this method.
            return new Field._Field((Tuple.Create(number, true, name, type), OptionalPropertyBlock(c), Span(c, first)));
        }

        private static Key TableKey(TokenCursor c)
        {
            var first = c.Position;
            c.Expect(T.T_KEY, "key");
            // key(Name; A, B) yields the key name and the list of its field identifiers.
            var (name, fields) = NameAnd(c, () => List(c, () => CodeParser.ParseIdentifier(c)));
            return new Key._Key((true, name, fields, OptionalPropertyBlock(c), Span(c, first)));
        }

        private static FieldGroup TableFieldGroup(TokenCursor c)
        {
            var first = c.Position;
            // addlast marks a change to an existing field group; otherwise the fieldgroup keyword
            // is required.
            var modification = c.Accept(T.T_ADDLAST);
            if (!modification) c.Expect(T.T_FIELDGROUP, "fieldgroup");
            var (name, fields) = NameAnd(c, () => List(c, () => CodeParser.ParseIdentifier(c)));
            var properties = OptionalPropertyBlock(c);
            return modification
                ? new FieldGroup.FieldGroupModification(name, global::Vallavan.Syntax.FieldGroupModification.AddLast, fields, properties, Span(c, first))
                : new FieldGroup._FieldGroup(null, name, fields, properties, Span(c, first));
        }

        // Pages: layout, actions, views.

        private static PageLayout Layout(TokenCursor c)
        {
            // Next consumes the layout keyword, and its position starts the section span.
            var first = c.Next().Position;
            // Each area is area(Name) { … } whose body may mix shared elements with controls; the
            // Control callback appends into the local list as a side effect.
            var areas = Items(c, () =>
            {
                c.Expect(T.T_AREA, "area");
                var name = ParenthesizedName(c);
                var b = new Body();
                var controls = new List<PageControl>();
                Block(c, b, () => Control(c, controls));
                // The cast is needed so Items infers the base type PageControlArea, which the Nest
                // call below requires for its Seq nodes.
                return (PageControlArea)new PageControlArea.Area(name, Controls(controls), b.Bag);
            });
            return new PageLayout(Nest(areas, new PageControlArea.Empty(), (x, y) => new PageControlArea.Seq(x, y)), Span(c, first));
        }

        /// <summary>
        /// Shared fold for control lists in areas, groups and layout change blocks.
        /// </summary>
        private static PageControl Controls(List<PageControl> list) => Nest(list, new PageControl.Empty(), (x, y) => new PageControl.Seq(x, y));

        private static PageAction ActionList(List<PageAction> list) => Nest(list, new PageAction.Empty(), (x, y) => new PageAction.Seq(x, y));

        private static PageGroupKind GroupKind(T t) =>
            t == T.T_GROUP ? PageGroupKind.Group : t == T.T_REPEATER ? PageGroupKind.Repeater : t == T.T_CUEGROUP ? PageGroupKind.CueGroup
            : t == T.T_FIXED ? PageGroupKind.Fixed : t == T.T_GRID ? PageGroupKind.Grid : null;

        /// <summary>A control of a layout area or group, added to the list; false when the cursor is on none.</summary>
        private static bool Control(TokenCursor c, List<PageControl> list)
        {
            // Each branch consumes the control keyword first; the span recorded at the end
            // therefore covers keyword through properties.
            var first = c.Position;
            ConcretePageControl control;
            if (c.Accept(T.T_FIELD))
            {
                // Starting value of the source position; the second half of NameAnd overwrites it
                // with the first token of the source expression before it is used.
                var at = NoPosition;
                var (name, source) = NameAnd(c, () => { at = c.Position; return CodeParser.ParseExpression(c); });
                control = new ConcretePageControl.Field(name, source, OptionalPropertyBlock(c), at);
            }
            else if (GroupKind(c.Token) is { } kind)
            {
                c.Next();
                var name = ParenthesizedName(c);
                var b = new Body();
                var controls = new List<PageControl>();
                var actions = new List<PageAction>();
                // A group nests controls recursively, and may also hold an actions { … } block
                // whose actions land in the captured list.
                Block(c, b, () =>
                {
                    if (Control(c, controls)) return true;
                    if (!c.Accept(T.T_ACTIONS)) return false;
                    // The ints returned per item are discarded; each item must be an action, added
                    // to the list by Action, or the block fails with "action expected".
                    Items(c, () => Action(c, actions) ? 0 : throw c.Error("action expected"));
                    return true;
                });
                // The group's control carries no own position; the outer PageControl.Control
                // wrapper gets the span.
                control = new ConcretePageControl.Group(kind, name, b.Bag, Controls(controls), ActionList(actions));
            }
            else if (c.Accept(T.T_PART))
            {
                var (name, page) = NameAnd(c, () => CodeParser.ParseReference(c));
                control = new ConcretePageControl.Part(name, new ObjectReference(ObjectType.Page, page), OptionalPropertyBlock(c));
            }
            else if (c.Accept(T.T_USERCONTROL))
            {
                var (name, addIn) = NameAnd(c, () => CodeParser.ParseReference(c));
                control = new ConcretePageControl.UserControl(name, new ObjectReference(ObjectType.ControlAddIn, addIn), OptionalPropertyBlock(c));
            }
            else if (c.Is(T.T_SYSTEMPART) || c.Is(T.T_CHARTPART))
            {
                // Next consumes the keyword, so the token compared here decides between a system
                // part and a chart part.
                var system = c.Next().Token == T.T_SYSTEMPART;
                var (name, part) = NameAnd(c, () => CodeParser.ParseIdentifier(c));
                var properties = OptionalPropertyBlock(c);
                control = system ? new ConcretePageControl.SystemPart(name, part, properties) : new ConcretePageControl.ChartPart(name, part, properties);
            }
            else if (c.Accept(T.T_LABEL))
            {
                var name = ParenthesizedName(c);
                control = new ConcretePageControl.Label(name, OptionalPropertyBlock(c));
            }
            else return false;
            // Appended only when a branch matched, so a false return leaves both the list and the
            // cursor unchanged.
            list.Add(new PageControl.Control(control, Span(c, first)));
            return true;
        }

        private static PageActions Actions(TokenCursor c)
        {
            // Mirrors Layout: each area(Name) { … } gathers actions through the Action callback
            // alongside shared elements.
            var first = c.Next().Position;
            var areas = Items(c, () =>
            {
                c.Expect(T.T_AREA, "area");
                var name = ParenthesizedName(c);
                var b = new Body();
                var actions = new List<PageAction>();
                Block(c, b, () => Action(c, actions));
                return (PageActionArea)new PageActionArea.Area(name, ActionList(actions), b.Bag);
            });
            return new PageActions(Nest(areas, new PageActionArea.Empty(), (x, y) => new PageActionArea.Seq(x, y)), Span(c, first));
        }

        /// <summary>An action of an area or group, added to the list; false when the cursor is on none.</summary>
        private static bool Action(TokenCursor c, List<PageAction> list)
        {
            var first = c.Position;
            // The token is saved before Next so the constructor choice below can still see which
            // keyword was used.
            var t = c.Token;
            ConcretePageAction action;
            if (t == T.T_ACTION || t == T.T_CUSTOMACTION || t == T.T_FILEUPLOADACTION || t == T.T_SYSTEMACTION || t == T.T_SEPARATOR)
            {
                c.Next();
                var name = ParenthesizedName(c);
                var properties = OptionalPropertyBlock(c);
                // Five keywords share one form, Keyword(Name) with optional properties; a
                // separator keeps only the name, though its property block is still read to move
                // the cursor past it.
                action = t == T.T_ACTION ? new ConcretePageAction.Action(name, properties) : t == T.T_CUSTOMACTION ? new ConcretePageAction.CustomAction(name, properties)
                    : t == T.T_FILEUPLOADACTION ? new ConcretePageAction.FileUploadAction(name, properties)
                    : t == T.T_SYSTEMACTION ? new ConcretePageAction.SystemAction(name, properties) : new ConcretePageAction.Separator(name);
            }
            else if (c.Accept(T.T_ACTIONREF))
            {
                // actionref(Name; Target) points at another action by identifier, not by object
                // reference.
                var (name, target) = NameAnd(c, () => CodeParser.ParseIdentifier(c));
                action = new ConcretePageAction.ActionRef(name, target, OptionalPropertyBlock(c));
            }
            else if (c.Accept(T.T_GROUP))
            {
                var name = ParenthesizedName(c);
                var b = new Body();
                var actions = new List<PageAction>();
                Block(c, b, () => Action(c, actions));
                action = new ConcretePageAction.Group(name, b.Bag, ActionList(actions));
            }
            else return false;
            // The span begins at the action keyword and ends after its optional properties.
            list.Add(new PageAction.Action(action, Span(c, first)));
            return true;
        }

        private static PageView View(TokenCursor c)
        {
            var first = c.Position;
            c.Expect(T.T_VIEW, "view");
            var name = ParenthesizedName(c);
            var b = new Body();
            FSharpOption<PageExtensionLayout> layout = null;
            // A view body accepts shared elements plus one layout change section, parsed with the
            // extension reader because views alter an existing layout.
            Block(c, b, () =>
            {
                if (!c.Is(T.T_LAYOUT)) return false;
                layout = ExtensionLayout(c);
                return true;
            });
            return Tuple.Create(name, b.Bag, layout, Span(c, first));
        }

        /// <summary>
        /// analysisview(Name) with optional properties; nothing else may appear inside it.
        /// </summary>
        private static AnalysisView AnalysisView(TokenCursor c)
        {
            var first = c.Position;
            c.Expect(T.T_ANALYSISVIEW, "analysisview");
            var name = ParenthesizedName(c);
            return new AnalysisView(name, OptionalPropertyBlock(c), Span(c, first));
        }

        // Page extensions and customizations: changes.

        private static Positioning AddPositioning(T t) =>
            t == T.T_ADDAFTER ? Positioning.After : t == T.T_ADDBEFORE ? Positioning.Before : t == T.T_ADDFIRST ? Positioning.First : t == T.T_ADDLAST ? Positioning.Last : null;

        /// <summary>
        /// Like AddPositioning, maps the four move keywords to a Positioning; null for any other
        /// token lets callers test with `is { }` and fall through.
        /// </summary>
        private static Positioning MovePositioning(T t) =>
            t == T.T_MOVEAFTER ? Positioning.After : t == T.T_MOVEBEFORE ? Positioning.Before : t == T.T_MOVEFIRST ? Positioning.First : t == T.T_MOVELAST ? Positioning.Last : null;

        /// <summary>(Anchor; A, B) of a move.</summary>
        private static (Identifier, FSharpList<Identifier>) MoveArguments(TokenCursor c) =>
            NameAnd(c, () => List(c, () => CodeParser.ParseIdentifier(c)));

        /// <summary>Reads the changes of a layout or actions section: add (the new elements), move, modify.</summary>
        private static List<(X Change, Ps Ps)> Changes<X, E>(TokenCursor c, Func<List<E>, bool> element,
            Func<Positioning, Identifier, List<E>, X> add, Func<Positioning, Identifier, FSharpList<Identifier>, X> move, Func<Identifier, Property, X> modify) =>
            Items(c, () =>
            {
                // One change per item: an add keyword with anchor and block, a move keyword with
                // anchor and subjects, or modify(Name) with a required property block.
                var first = c.Position;
                X change;
                if (AddPositioning(c.Token) is { } added)
                {
                    c.Next();
                    var anchor = ParenthesizedName(c);
                    var elements = new List<E>();
                    // The Body here is not kept, so only elements produced by the element callback
                    // make it into the change; shared elements in the block are read past without
                    // being stored.
                    Block(c, new Body(), () => element(elements));
                    change = add(added, anchor, elements);
                }
                else if (MovePositioning(c.Token) is { } moved)
                {
                    c.Next();
                    // moveafter(Anchor; A, B) gives the anchor and the names to move; the
                    // Positioning picks where they go relative to the anchor.
                    var (anchor, subjects) = MoveArguments(c);
                    change = move(moved, anchor, subjects);
                }
                else if (c.Accept(T.T_MODIFY))
                {
                    var name = ParenthesizedName(c);
                    change = modify(name, PropertyBlock(c));
                }
                else throw c.Error($"unexpected {Describe(c.Token)}");
                return (change, Span(c, first));
            });

        private static PageExtensionLayout ExtensionLayout(TokenCursor c)
        {
            // The layout keyword is consumed here since Changes starts at the '{'.
            c.Next();
            var changes = Changes<ConcreteControlChange, PageControl>(c, list => Control(c, list),
                (p, anchor, list) => new ConcreteControlChange.Add((p, anchor, Controls(list))),
                (p, anchor, subjects) => new ConcreteControlChange.Move((p, anchor, subjects)),
                (name, properties) => new ConcreteControlChange.Modify((name, properties)));
            // Each change is wrapped with its span and folded into a right-nested chain, or
            // ControlChange.Empty when the section is empty.
            return new PageExtensionLayout(Nest(changes.ConvertAll(x => (ControlChange)new ControlChange.Change(x.Change, x.Ps)), new ControlChange.Empty(), (x, y) => new ControlChange.Seq(x, y)));
        }

        private static PageExtensionActions ExtensionActions(TokenCursor c)
        {
            c.Next();
            var changes = Changes<ConcreteActionChange, PageAction>(c, list => Action(c, list),
                (p, anchor, list) => new ConcreteActionChange.Add((p, anchor, ActionList(list))),
                (p, anchor, subjects) => new ConcreteActionChange.Move((p, anchor, subjects)),
                (name, properties) => new ConcreteActionChange.Modify((name, properties)));
            // Same shape as the layout changes, with actions read by Action and folded with
            // ActionList.
            return new PageExtensionActions(Nest(changes.ConvertAll(x => (ActionChange)new ActionChange.Change(x.Change, x.Ps)), new ActionChange.Empty(), (x, y) => new ActionChange.Seq(x, y)));
        }

        /// <summary>
        /// The changes of a views or analysisviews section: addfirst/addlast { … }, addafter/addbefore(Anchor) { … },
        /// movefirst/movelast(A, B), moveafter/movebefore(Anchor; A, B), modify(V) { … }.
        /// </summary>
        private static List<(X Change, Ps Ps)> ViewChangeList<X, V>(TokenCursor c, Func<V> view,
            Func<Positioning, FSharpOption<Identifier>, FSharpList<V>, Identifier, X> add,
            Func<Positioning, FSharpOption<Identifier>, FSharpList<Identifier>, Identifier, X> move, Func<Identifier, Property, X> modify)
        {
            // The section keyword is consumed here and kept as an identifier, passed into every
            // add and move change so they record which section they came from.
            var at = c.Next();
            var keyword = new Identifier(Lexer.KeywordName(at.Token), at.Position);
            return Items(c, () =>
            {
                var first = c.Position;
                X change;
                if (AddPositioning(c.Token) is { } added)
                {
                    c.Next();
                    // The anchor is optional: addfirst and addlast may go straight to the '{',
                    // while addafter and addbefore give (Anchor) first.
                    var anchor = c.Is(T.T_LPAR) ? FSharpOption<Identifier>.Some(ParenthesizedName(c)) : null;
                    change = add(added, anchor, ListModule.OfSeq(Items(c, view)), keyword);
                }
                else if (MovePositioning(c.Token) is { } moved)
                {
                    c.Next();
                    // Both move forms are read inside one set of parentheses by first reading a
                    // name list, then deciding on a following ';'.
                    var (anchor, subjects) = Parenthesized(c, () =>
                    {
                        var names = List(c, () => CodeParser.ParseIdentifier(c));
                        // A ';' after exactly one name makes that name the anchor: moveafter(A; B,
                        // C) gives anchor A and subjects B, C, while movefirst(A, B) gives no
                        // anchor and subjects A, B.
                        return c.Accept(T.T_SEMICOLON) && names.Length == 1
                            ? (FSharpOption<Identifier>.Some(names.Head), List(c, () => CodeParser.ParseIdentifier(c)))
                            : (null, names);
                    });
                    change = move(moved, anchor, subjects, keyword);
                }
                else if (c.Accept(T.T_MODIFY))
                {
                    var name = ParenthesizedName(c);
                    change = modify(name, PropertyBlock(c));
                }
                else throw c.Error($"unexpected {Describe(c.Token)}");
                return (change, Span(c, first));
            });
        }

        private static PageExtensionViews ViewChanges(TokenCursor c)
        {
            // Views are read by View, so added views carry their own layout changes.
            var changes = ViewChangeList<ConcreteViewChange, PageView>(c, () => View(c),
                (p, anchor, views, keyword) => new ConcreteViewChange.Add(p, anchor, views, keyword),
                (p, anchor, subjects, keyword) => new ConcreteViewChange.Move(p, anchor, subjects, keyword),
                (name, properties) => new ConcreteViewChange.Modify(name, properties));
            return new PageExtensionViews(Nest(changes.ConvertAll(x => (ViewChange)new ViewChange.Change(x.Change, x.Ps)), new ViewChange.Empty(), (x, y) => new ViewChange.Seq(x, y)));
        }

        private static PageExtensionAnalysisViews AnalysisViewChanges(TokenCursor c)
        {
            var changes = ViewChangeList<AnalysisViewChange, AnalysisView>(c, () => AnalysisView(c),
                (p, anchor, views, keyword) => new AnalysisViewChange.Add(p, anchor, views, keyword),
                (p, anchor, subjects, keyword) => new AnalysisViewChange.Move(p, anchor, subjects, keyword),
                (name, properties) => new AnalysisViewChange.Modify(name, properties));
            // Analysis view changes are stored as a plain list; the spans computed by
            // ViewChangeList are dropped here.
            return new PageExtensionAnalysisViews(ListModule.OfSeq(changes.ConvertAll(x => x.Change)));
        }

        // Reports and report extensions.

        private static DataSet DataSet(TokenCursor c)
        {
            // Next consumes the dataset keyword, whose position starts the span.
            var first = c.Next().Position;
            return new DataSet(DataItems(Items(c, () => DataItem(c))), Span(c, first));
        }

        /// <summary>
        /// Wraps each data item before folding, so the chain holds ReportDataItems nodes rather
        /// than bare items.
        /// </summary>
        private static ReportDataItems DataItems(List<ReportDataItem> items) =>
            Nest(items.ConvertAll(x => (ReportDataItems)new ReportDataItems.DataItem(x)), new ReportDataItems.Empty(), (x, y) => new ReportDataItems.Seq(x, y));

        /// <summary>
        /// dataitem(Name; Table) { … } may hold columns and nested data items to any depth, read
        /// recursively through this method.
        /// </summary>
        private static ReportDataItem DataItem(TokenCursor c)
        {
            var first = c.Position;
            c.Expect(T.T_DATAITEM, "dataitem");
            var (name, table) = NameAnd(c, () => CodeParser.ParseReference(c));
            var b = new Body();
            var elements = new List<ReportDataItemElement>();
            Block(c, b, () =>
            {
                // Columns and nested data items share one element list and keep their source
                // order.
                if (c.Is(T.T_COLUMN)) elements.Add(new ReportDataItemElement.Element(new ReportElement.Column(Column(c))));
                else if (c.Is(T.T_DATAITEM)) elements.Add(new ReportDataItemElement.Element(new ReportElement.DataItem(DataItem(c))));
                else return false;
                return true;
            });
            return new ReportDataItem(name, new ObjectReference(ObjectType.Table, table),
                Nest(elements, new ReportDataItemElement.Empty(), (x, y) => new ReportDataItemElement.Seq(x, y)), b.Bag, Span(c, first));
        }

        private static ReportColumn Column(TokenCursor c)
        {
            // Next consumes the column keyword; the span runs from it to the end of the optional
            // properties.
            var first = c.Next().Position;
            // Set inside NameAnd to the start of the source expression, which ReportColumn stores
            // apart from the whole column span.
            var at = NoPosition;
            var (name, source) = NameAnd(c, () => { at = c.Position; return CodeParser.ParseExpression(c); });
            var properties = OptionalPropertyBlock(c);
            return new ReportColumn(name, source, properties, at, Span(c, first));
        }

        private static DataSetChanges DataSetChanges(TokenCursor c)
        {
            c.Next();
            var changes = Items(c, () =>
            {
                var first = c.Position;
                ConcreteDataSetChange change;
                // add is tested before the other add keywords; add(Anchor) { … } holds columns,
                // while addfirst/addlast/addafter/addbefore(Anchor) { … } hold data items.
                if (c.Accept(T.T_ADD))
                {
                    var anchor = ParenthesizedName(c);
                    var columns = Items(c, () => Column(c)).ConvertAll(x => (ReportColumns)new ReportColumns.Column(x));
                    change = new ConcreteDataSetChange.AddColumns(anchor, Nest(columns, new ReportColumns.Empty(), (x, y) => new ReportColumns.Seq(x, y)));
                }
                else if (AddPositioning(c.Token) is { } added)
                {
                    c.Next();
                    var anchor = ParenthesizedName(c);
                    change = new ConcreteDataSetChange.AddDataItems(added, anchor, DataItems(Items(c, () => DataItem(c))));
                }
                else if (c.Accept(T.T_MODIFY))
                {
                    var name = ParenthesizedName(c);
                    change = new ConcreteDataSetChange.Modify(name, PropertyBlock(c));
                }
                else throw c.Error($"unexpected {Describe(c.Token)}");
                return (DataSetChange)new DataSetChange.Change(change, Span(c, first));
            });
            return new DataSetChanges(Nest(changes, new DataSetChange.Empty(), (x, y) => new DataSetChange.Seq(x, y)));
        }

        private static RequestPage RequestPage(TokenCursor c)
        {
            // The consumed requestpage keyword becomes an identifier in the result and starts the
            // span.
            var at = c.Next();
            var b = new Body();
            FSharpOption<PageLayout> layout = null;
            FSharpOption<PageActions> actions = null;
            Block(c, b, () =>
            {
                if (c.Is(T.T_LAYOUT)) layout = Layout(c);
                else if (c.Is(T.T_ACTIONS)) actions = Actions(c);
                else return false;
                return true;
            });
            // Returns the bag, optional layout and actions, members, the keyword identifier and
            // the span, in the tuple order RequestPage defines.
            return Tuple.Create(b.Bag, layout, actions, b.Members, new Identifier(Lexer.KeywordName(at.Token), at.Position), Span(c, at.Position));
        }

        /// <summary>
        /// Same as RequestPage, but layout and actions are change lists, as a report extension
        /// alters an existing request page.
        /// </summary>
        private static RequestPageExtension RequestPageExtension(TokenCursor c)
        {
            var at = c.Next();
            var b = new Body();
            FSharpOption<PageExtensionLayout> layout = null;
            FSharpOption<PageExtensionActions> actions = null;
            Block(c, b, () =>
            {
                if (c.Is(T.T_LAYOUT)) layout = ExtensionLayout(c);
                else if (c.Is(T.T_ACTIONS)) actions = ExtensionActions(c);
                else return false;
                return true;
            });
            return Tuple.Create(b.Bag, layout, actions, b.Members, new Identifier(Lexer.KeywordName(at.Token), at.Position), Span(c, at.Position));
        }

        private static Rendering Rendering(TokenCursor c)
        {
            c.Next();
            var layouts = Items(c, () =>
            {
                // Each rendering entry must be layout(Name) with optional properties; anything
                // else fails in Expect.
                c.Expect(T.T_LAYOUT, "layout");
                var name = ParenthesizedName(c);
                return (ReportLayout)new ReportLayout.Layout(name, OptionalPropertyBlock(c));
            });
            return new Rendering(Nest(layouts, new ReportLayout.Empty(), (x, y) => new ReportLayout.Seq(x, y)));
        }

        /// <summary>labels { Name = 'text'[, Comment = …]; Name = ENU='…', DEU='…'; }</summary>
        private static Labels Labels(TokenCursor c)
        {
            // Next consumes the labels keyword; the span runs from it to the closing brace.
            var first = c.Next().Position;
            var labels = Items(c, () =>
            {
                // IsProperty guards that a label starts as Name = value, with the value token in
                // the accepted range, before anything is consumed.
                if (!IsProperty(c)) throw c.Error("label expected");
                var name = CodeParser.ParseIdentifier(c);
                // Skips the '=' that IsProperty already confirmed.
                c.Next();
                // The whole label value is a single token here; its inner parts are read through a
                // separate cursor built from it.
                var value = c.Next();
                c.Expect(T.T_SEMICOLON, "';'");
                var ps = Span(c, name.Position);
                var v = ValueCursor(value);
                // A value starting with a string is a plain label with optional attributes after
                // it; otherwise it is read as per-language texts.
                ReportLabel label = v.Token is T.T_STRING
                    ? new ReportLabel.Label(name, String(v), LabelAttributes(v), ps)
                    : new ReportLabel.MultiLanguageLabel(name, MultiLanguage(v), ps);
                // The value cursor must be fully used, so any leftover text inside the value fails
                // with its own error.
                if (!v.Is(T.T_EOF)) throw v.Error("end of the label expected");
                return label;
            });
            return new Labels(Nest(labels, new ReportLabel.Empty(), (x, y) => new ReportLabel.Seq(x, y)), Span(c, first));
        }

        // Queries.

        private static QueryElement QueryElement(TokenCursor c)
        {
            // The span covers keyword through optional properties, since each branch begins by
            // accepting its keyword.
            var first = c.Position;
            AbstractQueryElement element;
            if (c.Accept(T.T_DATAITEM))
            {
                var (name, table) = NameAnd(c, () => CodeParser.ParseReference(c));
                var b = new Body();
                var children = new List<QueryElement>();
                Block(c, b, () =>
                {
                    // Only dataitem, column and filter may nest inside a query data item; other
                    // tokens go back to Block as unexpected.
                    if (!c.Is(T.T_DATAITEM) && !c.Is(T.T_COLUMN) && !c.Is(T.T_FILTER)) return false;
                    children.Add(QueryElement(c));
                    return true;
                });
                element = new AbstractQueryElement.DataItem(name, new ObjectReference(ObjectType.Table, table),
                    Nest(children, new QueryElement.Empty(), (x, y) => new QueryElement.Seq(x, y)), b.Bag);
            }
            else if (c.Accept(T.T_COLUMN))
            {
                // column(Name) or column(Name; Field): the field is absent when no ';' follows the
                // name.
                var (name, field) = Parenthesized(c, () =>
                {
                    var n = CodeParser.ParseIdentifier(c);
                    return (n, c.Accept(T.T_SEMICOLON) ? FSharpOption<Identifier>.Some(CodeParser.ParseIdentifier(c)) : null);
                });
                element = new AbstractQueryElement.Column(name, field, OptionalPropertyBlock(c));
            }
            else if (c.Accept(T.T_FILTER))
            {
                // A filter always names its field: filter(Name; Field).
                var (name, field) = NameAnd(c, () => CodeParser.ParseIdentifier(c));
                element = new AbstractQueryElement.Filter(name, field, OptionalPropertyBlock(c));
            }
            else throw c.Error($"unexpected {Describe(c.Token)}");
            return new QueryElement.Element(element, Span(c, first));
        }

        // XmlPorts.

        private static XmlPortNode XmlPortNode(TokenCursor c)
        {
            var first = c.Position;
            // The node keyword is consumed up front, so the error for an unknown keyword is raised
            // with the saved first position.
            var t = c.Next().Token;
            AbstractXmlPortNode node;
            if (t == T.T_TEXTELEMENT || t == T.T_TEXTATTRIBUTE)
            {
                var name = ParenthesizedName(c);
                if (t == T.T_TEXTATTRIBUTE) node = new AbstractXmlPortNode.TextAttribute(name, OptionalPropertyBlock(c));
                else
                {
                    var (properties, children) = XmlPortChildren(c);
                    node = new AbstractXmlPortNode.TextElement(name, children, properties);
                }
            }
            else if (t == T.T_TABLEELEMENT)
            {
                var (name, table) = NameAnd(c, () => CodeParser.ParseReference(c));
                var (properties, children) = XmlPortChildren(c);
                node = new AbstractXmlPortNode.TableElement(name, new ObjectReference(ObjectType.Table, table), children, properties);
            }
            else if (t == T.T_FIELDELEMENT || t == T.T_FIELDATTRIBUTE)
            {
                var at = NoPosition;
                var (name, source) = NameAnd(c, () => { at = c.Position; return CodeParser.ParseExpression(c); });
                if (t == T.T_FIELDATTRIBUTE) node = new AbstractXmlPortNode.FieldAttribute(name, source, OptionalPropertyBlock(c), at);
                else
                {
                    var (properties, children) = XmlPortChildren(c);
                    node = new AbstractXmlPortNode.FieldElement(name, source, children, properties, at);
                }
            }
            else throw new SyntaxErrorException($"unexpected {Describe(t)}", first);
            return new XmlPortNode.Node(node, Span(c, first));
        }

        /// <summary>
        /// Children are optional: without '{' the node gets an empty property bag and an empty
        /// child chain.
        /// </summary>
        private static (Property, XmlPortNode) XmlPortChildren(TokenCursor c)
        {
            // Checked with Is, not Accept, because Block expects to consume the '{' itself.
            if (!c.Is(T.T_LCURLY)) return (new Property.Empty(), new XmlPortNode.Empty());
            var b = new Body();
            var children = new List<XmlPortNode>();
            Block(c, b, () =>
            {
                if (!(c.Is(T.T_TEXTELEMENT) || c.Is(T.T_TEXTATTRIBUTE) || c.Is(T.T_TABLEELEMENT) || c.Is(T.T_FIELDELEMENT) || c.Is(T.T_FIELDATTRIBUTE))) return false;
                children.Add(XmlPortNode(c));
                return true;
            });
            return (b.Bag, Nest(children, new XmlPortNode.Empty(), (x, y) => new XmlPortNode.Seq(x, y)));
        }

        // DotNet.

        private static DotNetAssembly Assembly(TokenCursor c)
        {
            // Next consumes the assembly keyword; assembly(Name) { … } then holds type
            // declarations and shared elements.
            var first = c.Next().Position;
            var name = ParenthesizedName(c);
            var b = new Body();
            var types = new List<DotNetTypeDeclaration>();
            Block(c, b, () =>
            {
                if (!c.Is(T.T_TYPE)) return false;
                var at = c.Next().Position;
                // type(FullName; Alias): the first identifier names the .NET type, the second the
                // alias used in AL code.
                var (fullName, alias) = NameAnd(c, () => CodeParser.ParseIdentifier(c));
                var source = new Expression.IdentifierReference(fullName);
                // The alias fills both name slots of the declaration, and the full name is kept as
                // an identifier reference expression for its source.
                types.Add(new DotNetTypeDeclaration.Type(alias, source, alias, OptionalPropertyBlock(c), Span(c, at)));
                return true;
            });
            return new DotNetAssembly.Assembly(name, b.Bag, Nest(types, new DotNetTypeDeclaration.Empty(), (x, y) => new DotNetTypeDeclaration.Seq(x, y)), Span(c, first));
        }
    }
}
