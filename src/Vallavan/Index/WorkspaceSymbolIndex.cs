using System.Collections.Immutable;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.ALParser.Common;
using Vallavan.FileSystem;
using Vallavan.Semantics.PrismPath;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Index
{
    /// <summary>An object of the index: its symbol, reference, module, compilation unit, number,
    /// the object it extends and the namespace it is declared in.</summary>
    public sealed record ObjectSymbol(int Symbol, ObjectReference Reference, Guid ModuleId, FilePath Path, FSharpOption<int> Number,
        string Name, FSharpOption<ObjectReference> Extends, FSharpOption<QualifiedName> Namespace)
    {
        /// <summary>The object's syntax (what the code graph translates); null when its text could not be read again.</summary>
        public AlObject Syntax { get; init; }
    }

    /// <summary>
    /// The symbols of a workspace: its objects by reference and by symbol, the extensions of each
    /// object, the namespace each is declared in, and how many compilation units did not parse.
    /// </summary>
    public sealed partial class WorkspaceSymbolIndex : IPrismPathSymbols
    {
        readonly ILogger logger;
        readonly ImmutableArray<ObjectSymbol> objects;
        readonly ImmutableDictionary<ObjectReference, int> symbolByReference;
        readonly ImmutableDictionary<int, ImmutableArray<int>> extensions;

        internal WorkspaceSymbolIndex(ILogger logger, ImmutableArray<ObjectSymbol> objects, ImmutableDictionary<ObjectReference, int> symbolByReference,
            ImmutableDictionary<int, ImmutableArray<int>> extensions, int fileCount, int compilationUnitErrorCount)
        {
            this.logger = logger;
            this.objects = objects;
            this.symbolByReference = symbolByReference;
            this.extensions = extensions;
            FileCount = fileCount;
            CompilationUnitErrorCount = compilationUnitErrorCount;
        }

        public ImmutableArray<ObjectSymbol> Objects => objects;

        /// <summary>The .al compilation units indexed, parsed or not.</summary>
        public int FileCount { get; }

        /// <summary>The compilation units that did not parse.</summary>
        public int CompilationUnitErrorCount { get; }

        public FSharpOption<ObjectSymbol> TryGetObject(int symbol) =>
            symbol >= 0 && symbol < objects.Length ? FSharpOption<ObjectSymbol>.Some(objects[symbol]) : null;

        /// <summary>The object a reference names: by name, or by number for an id reference.</summary>
        public FSharpOption<ObjectSymbol> TryFindObject(ObjectReference reference) =>
            symbolByReference.TryGetValue(Key(reference), out int symbol) ? FSharpOption<ObjectSymbol>.Some(objects[symbol]) : null;

        /// <summary>The objects extending an object (table, page, report, enum, profile or permission set extensions).</summary>
        public IEnumerable<int> FindObjectExtensions(int objectSymbol) =>
            extensions.TryGetValue(objectSymbol, out var found) ? found : ImmutableArray<int>.Empty;

        public FSharpOption<QualifiedName> TryNamespace(int objectSymbol) => TryGetObject(objectSymbol)?.Value.Namespace;

        /// <summary>The objects per kind, the files and the compilation unit errors, one line each.</summary>
        public string Statistics
        {
            get
            {
                var text = new StringBuilder();
                foreach (var kind in objects.GroupBy(o => o.Reference.Type).OrderBy(g => g.Key))
                    text.AppendLine($"{kind.Key,-24}{kind.Count(),8}");
                text.AppendLine($"{"Objects",-24}{objects.Length,8}");
                text.AppendLine($"{"Files",-24}{FileCount,8}");
                text.Append($"{"Errors",-24}{CompilationUnitErrorCount,8}");
                return text.ToString();
            }
        }

        public void LogStatistics() => logger.Information("Symbol index:\n{statistics:l}", Statistics);

        /// <summary>The key of a reference: its kind and its name (case-insensitive, as AL names are) or number.</summary>
        internal static ObjectReference Key(ObjectReference reference) =>
            reference.Reference is Reference.NameReference n
                ? new ObjectReference(reference.Type, Reference.NewNameReference(new QualifiedName([new Identifier(string.Join(".", n.Item.Identifiers.Select(i => i.Name)).ToUpperInvariant(), new Position(0, 0, 0, 0))])))
                : reference;
    }

    /// <summary>The steps of turning the builder into the index.</summary>
    [Serializable]
    public sealed class WorkspaceSymbolIndexResolutionPhase
    {
        WorkspaceSymbolIndexResolutionPhase(int tag) { Tag = tag; }
        public int Tag { get; }
        public static WorkspaceSymbolIndexResolutionPhase Objects { get; } = new(0);
        public static WorkspaceSymbolIndexResolutionPhase Extensions { get; } = new(1);
        public override string ToString() => Tag == 0 ? "Objects" : "Extensions";
    }

    /// <summary>Collects the objects of the compilation units of a workspace, one file at a time.</summary>
    public sealed class WorkspaceSymbolIndexBuilder
    {
        static readonly Regex namespaceDeclaration = new(@"^\s*namespace\s+([^;\s]+)\s*;", RegexOptions.Multiline | RegexOptions.IgnoreCase);

        readonly IWorkspaceAgent workspace;
        readonly ILogger logger;
        readonly List<ObjectSymbol> objects = new();
        int fileCount;
        int compilationUnitErrorCount;

        public WorkspaceSymbolIndexBuilder(IWorkspaceAgent workspace, ILogger logger)
        {
            this.workspace = workspace;
            this.logger = logger;
        }

        public int ObjectCount => objects.Count;

        /// <summary>
        /// Adds the objects of a compilation unit. A unit that did not parse is counted and its
        /// error thrown (before any task, so that it is not wrapped); module files and units other
        /// than .al add nothing.
        /// </summary>
        public Task AddAsync(WorkspaceFile file)
        {
            if (file is not WorkspaceFile.CompilationUnitFile { Item: var unit })
                return Task.CompletedTask;
            if (unit.Info.IsError && unit.Type != CompilationUnitType.Al)
            {
                logger.Debug("{path} is not indexed: {reason}", unit.ScopePath.Name, unit.Info.ErrorValue.Message);
                return Task.CompletedTask;
            }
            fileCount++;
            if (unit.Info.IsError)
            {
                compilationUnitErrorCount++;
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(unit.Info.ErrorValue);
            }
            string text = unit.Stamp.Contents as string ?? ReadText(unit);
            var declared = text == null ? null : ParseObjects(text);
            var ns = text == null ? null : namespaceDeclaration.Match(text) is { Success: true } m
                ? FSharpOption<QualifiedName>.Some(new QualifiedName([.. m.Groups[1].Value.Split('.').Select(p => new Identifier(p.Trim('"'), new Position(0, 0, 0, 0)))]))
                : null;
            var infos = unit.Info.ResultValue.Objects;
            for (int i = 0; i < infos.Length; i++)
            {
                AlObject source = declared != null && declared.Count == infos.Length ? declared[i] : null;
                string name = ReferenceExtensions.TryName(infos[i].Object.Reference) is { IsValueSome: true } n ? n.Item : source?.Name;
                objects.Add(new ObjectSymbol(objects.Count, infos[i].Object, unit.ModuleId, unit.ScopePath, source?.Id, name,
                    source == null ? null : TryExtends(source), ns) { Syntax = source });
            }
            return Task.CompletedTask;
        }

        /// <summary>Adds an object known by its syntax alone (no module or compilation unit).</summary>
        internal void Add(AlObject o) =>
            objects.Add(new ObjectSymbol(objects.Count, new ObjectReference(Extensions.AlObjectType(o), o.NameReference), Guid.Empty, FilePath.Empty, o.Id, o.Name, TryExtends(o), null) { Syntax = o });

        /// <summary>The text of a compilation unit, read through the file provider of its module.</summary>
        string ReadText(global::Vallavan.Workspace.CompilationUnitFile unit)
        {
            try
            {
                if (!workspace.ModuleMap.TryGetValue(unit.ModuleId, out var module))
                    return null;
                using var reader = new StreamReader(module.FileProvider.OpenRead(unit.ScopePath));
                return reader.ReadToEnd();
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                logger.Debug(ex, "{path} could not be read again for the symbol index.", unit.ScopePath.Name);
                return null;
            }
        }

        static IReadOnlyList<AlObject> ParseObjects(string text)
        {
            try
            {
                return AlObjectParser.Parse(text, SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty).ToList();
            }
            catch (SyntaxErrorException)
            {
                return null;
            }
        }

        static FSharpOption<ObjectReference> TryExtends(AlObject o) => o switch
        {
            AlObject.TableExtension x => x.Item3,
            AlObject.PageExtension x => x.Item3,
            AlObject.PageCustomization x => x.Item2,
            AlObject.ReportExtension x => x.Item3,
            AlObject.EnumExtension x => x.Item3,
            AlObject.ProfileExtension x => x.Item2,
            AlObject.PermissionSetExtension x => x.Item3,
            _ => (FSharpOption<ObjectReference>)null,
        };

        /// <summary>The index of what was added: the objects by reference, then each extension under the object it extends.</summary>
        public WorkspaceSymbolIndex ToImmutable(IProgress<WorkspaceSymbolIndexResolutionPhase> progress)
        {
            progress.Report(WorkspaceSymbolIndexResolutionPhase.Objects);
            var byReference = ImmutableDictionary.CreateBuilder<ObjectReference, int>();
            foreach (var o in objects)
            {
                byReference.TryAdd(WorkspaceSymbolIndex.Key(o.Reference), o.Symbol);
                if (o.Number != null)
                    byReference.TryAdd(new ObjectReference(o.Reference.Type, Reference.NewIdReference(o.Number.Value)), o.Symbol);
            }
            progress.Report(WorkspaceSymbolIndexResolutionPhase.Extensions);
            var extensions = objects
                .Where(o => o.Extends != null && byReference.ContainsKey(WorkspaceSymbolIndex.Key(o.Extends.Value)))
                .GroupBy(o => byReference[WorkspaceSymbolIndex.Key(o.Extends.Value)])
                .ToImmutableDictionary(g => g.Key, g => g.Select(o => o.Symbol).ToImmutableArray());
            return new WorkspaceSymbolIndex(logger, objects.ToImmutableArray(), byReference.ToImmutable(), extensions, fileCount, compilationUnitErrorCount) { TranslationFiles = Xliff.LanguageTranslation.workspaceTranslationFiles(workspace) };
        }
    }

    /// <summary>Whether an object is named with its namespace (Qualified) or without (Unqualified).</summary>
    [Serializable]
    public sealed class ObjectReferenceFormat
    {
        ObjectReferenceFormat(int tag) { Tag = tag; }
        public int Tag { get; }
        public static ObjectReferenceFormat Qualified { get; } = new(0);
        public static ObjectReferenceFormat Unqualified { get; } = new(1);
    }

    public static class WorkspaceSymbolIndexExtensions
    {
        /// <summary>An object as people read it: its kind, its number if it has one, and its name,
        /// in Qualified format prefixed by its namespace.</summary>
        public static string FormatObjectReference(WorkspaceSymbolIndex index, QualifiedObjectReference qref, ObjectReferenceFormat format)
        {
            var found = index.TryFindObject(qref.Object);
            string name = found?.Value.Name ?? (qref.Object.Reference is Reference.IdReference id ? id.Item.ToString() : ReferenceExtensions.TryName(qref.Object.Reference).Item);
            if (format.Tag == ObjectReferenceFormat.Qualified.Tag && found?.Value.Namespace is { } ns)
                name = string.Join(".", ns.Value.Identifiers.Select(i => i.Name)) + "." + name;
            string number = found?.Value.Number is { } n ? $" {n.Value}" : "";
            return $"{qref.Object.Type}{number} \"{name}\"";
        }
    }

    /// <summary>A symbol index with the temporary package cache it was loaded through; disposing it removes the cache.</summary>
    public sealed class TempWorkspaceSymbolIndex : IAsyncDisposable
    {
        readonly TempPackageCacheHelper packageCache;

        public TempWorkspaceSymbolIndex(WorkspaceSymbolIndex symbols, TempPackageCacheHelper packageCache)
        {
            Symbols = symbols;
            this.packageCache = packageCache;
        }

        public WorkspaceSymbolIndex Symbols { get; }

        public ValueTask DisposeAsync() => packageCache.DisposeAsync();
    }

    /// <summary>Indexing could not go on.</summary>
    public class SymbolIndexingException : Exception
    {
        public SymbolIndexingException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>Strict indexing met compilation units that do not parse; the index is kept for reporting.</summary>
    public sealed class StrictSymbolIndexingException : SymbolIndexingException
    {
        public StrictSymbolIndexingException(WorkspaceSymbolIndex symbols, Exception innerException)
            : base($"{symbols.CompilationUnitErrorCount} compilation unit(s) did not parse.", innerException)
        {
            Symbols = symbols;
        }

        public WorkspaceSymbolIndex Symbols { get; }
    }
}
