using System;
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.FileSystem;
using Vallavan.Index;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Graph;

/// <summary>How far the translation of a workspace is: objects translated of all to translate.</summary>
public sealed record WorkspaceCodeGraphTranslatorProgress(int Translated, int Total);

/// <summary>
/// What the translation of a workspace leaves: the graph node of each translated object (by symbol)
/// and back (ObjectSymbols: node to object symbol), and per object its declarations and its fields' table
/// relations (by the start of the declaring name).
/// </summary>
public sealed partial record WorkspaceCodeGraphIndex(IReadOnlyDictionary<int, int> ObjectNodes, IReadOnlyDictionary<int, int> ObjectSymbols,
    IReadOnlyDictionary<int, IReadOnlyDictionary<int, int>> Declarations,
    IReadOnlyDictionary<int, IReadOnlyDictionary<int, FSharpList<TableRelation>>> TableRelations);

/// <summary>
/// How to translate a workspace: the detail, the symbol index, which objects, the writers, the
/// bounds of parallel translation, progress, what to do with an object that fails (the default
/// rethrows, so the translation fails with it), a logger and a cancellation token.
/// </summary>
public sealed class WorkspaceCodeGraphTranslatorOptions(GraphDetailingOptions detailingOptions, WorkspaceSymbolIndex symbolIndex,
    FSharpFunc<QualifiedObjectReference, bool> objectFilter, ObjectPool<ICodeGraphWriter> writerPool, uint minParallelism, uint maxParallelism,
    IProgress<WorkspaceCodeGraphTranslatorProgress> progress, FSharpFunc<Exception, Unit> exceptionHandler, Serilog.ILogger logger,
    CancellationToken cancellationToken)
{
    public static readonly FSharpFunc<Exception, Unit> DefaultExceptionHandler = FuncConvert.FromAction<Exception>(e => ExceptionDispatchInfo.Throw(e));

    public GraphDetailingOptions DetailingOptions { get; } = detailingOptions;
    public WorkspaceSymbolIndex SymbolIndex { get; } = symbolIndex;
    public FSharpFunc<QualifiedObjectReference, bool> ObjectFilter { get; } = objectFilter;
    public ObjectPool<ICodeGraphWriter> WriterPool { get; } = writerPool;
    public uint MinParallelism { get; } = minParallelism;
    public uint MaxParallelism { get; } = maxParallelism;
    public IProgress<WorkspaceCodeGraphTranslatorProgress> Progress { get; } = progress;
    public FSharpFunc<Exception, Unit> ExceptionHandler { get; } = exceptionHandler;
    public Serilog.ILogger Logger { get; } = logger;
    public CancellationToken CancellationToken { get; } = cancellationToken;
}

/// <summary>
/// Translates every object of an indexed workspace into the code graph: first a node per object,
/// so that references between objects find their targets, then each object with its parts (in
/// parallel, each on a writer from the pool), then the second pass over each object. Forcing
/// startDataflowLazy starts it once.
/// </summary>
public sealed class WorkspaceCodeGraphTranslator
{
    private readonly WorkspaceCodeGraphTranslatorOptions options;

    public readonly Lazy<Task<WorkspaceCodeGraphIndex>> startDataflowLazy;

    public WorkspaceCodeGraphTranslator(WorkspaceCodeGraphTranslatorOptions options)
    {
        this.options = options;
        startDataflowLazy = new(() => Task.Run(TranslateAsync, options.CancellationToken));
    }

    private void WithWriter(Action<ICodeGraphWriter> write)
    {
        var writer = options.WriterPool.Get();
        try { write(writer); }
        finally { options.WriterPool.Return(writer); }
    }

    /// <summary>Runs one step of an object's translation; a failure goes to the exception handler.</summary>
    private void Guarded(Action step)
    {
        try { step(); }
        catch (Exception e) when (e is not OperationCanceledException) { options.ExceptionHandler.Invoke(e); }
    }

    private static FSharpList<ObjectReference> Implemented(AlObject o) => o switch
    {
        AlObject.Codeunit x => x.Item3,
        AlObject.Enum x => x.Item3,
        _ => FSharpList<ObjectReference>.Empty,
    };

    /// <summary>The lookups of the workspace: the symbols by kind and name and by number, each
    /// object's base objects (what it extends or customizes; the interfaces an interface extends)
    /// and implemented interfaces.</summary>
    private static BuildContext BuildLookups(WorkspaceSymbolIndex index)
    {
        var nodes = index.ObjectNodes.ToList();
        var context = new BuildContext
        {
            SymbolsByName = nodes.GroupBy(n => n.Type).ToFrozenDictionary(g => g.Key,
                g => (IReadOnlyDictionary<string, int>)g.DistinctBy(n => n.Name, StringComparer.OrdinalIgnoreCase).ToFrozenDictionary(n => n.Name, n => n.Symbol, StringComparer.OrdinalIgnoreCase)),
            SymbolsById = new WorkspaceCodeGraphTranslations.ObjectDescriptorSequence(nodes, null, 0, null).DistinctBy(d => d.TypeId).ToFrozenDictionary(d => d.TypeId, d => d.Symbol),
        };
        ImmutableArray<int> Interfaces(int symbol, FSharpList<ObjectReference> references)
        {
            var interfaces = ImmutableArray.CreateBuilder<int>();
            foreach (var reference in references)
                WorkspaceCodeGraphTranslations.ResolveObjectReference(symbol, context, new ObjectReference(ObjectType.Interface, reference.Reference), FuncConvert.FromAction<int>(interfaces.Add));
            return interfaces.ToImmutable();
        }
        context.BaseObjects = nodes.SelectMany(n => index.FindObjectExtensions(n.Symbol).Select(e => (Extension: e, Base: n.Symbol)))
            .Concat(nodes.SelectMany(n => index.GetObject(n.Symbol) is AlObject.Interface i ? Interfaces(n.Symbol, i.Item2).Select(b => (Extension: n.Symbol, Base: b)) : []))
            .GroupBy(p => p.Extension).ToFrozenDictionary(g => g.Key, g => g.Select(p => p.Base).ToImmutableArray());
        context.Interfaces = nodes.ToFrozenDictionary(n => n.Symbol, n => Interfaces(n.Symbol, Implemented(index.GetObject(n.Symbol))));
        return context;
    }

    private async Task<WorkspaceCodeGraphIndex> TranslateAsync()
    {
        var index = options.SymbolIndex;
        var o = options.DetailingOptions;
        var context = BuildLookups(index);
        var objects = index.ObjectNodes.Where(n => options.ObjectFilter.Invoke(new QualifiedObjectReference(FilePath.Empty,
            new ObjectReference(n.Type, n.Number == null ? index.GetObject(n.Symbol).NameReference : Reference.NewIdReference(n.Number.Value))))).ToList();
        options.Logger.Debug("Translating {Count} objects into the code graph", objects.Count);

        var objectNodes = new Dictionary<int, int>();
        WithWriter(w =>
        {
            foreach (var n in objects)
                objectNodes[n.Symbol] = CodeGraphWriterExtensions.Node(w, NodeLabel.Object, n.Name, n.Number?.Value.ToString(), n.Type.ToString());
        });
        context.SymbolNodes = objectNodes.ToFrozenDictionary();

        var translations = new ConcurrentDictionary<int, WorkspaceCodeGraphTranslations.ObjectTranslation>();
        var translated = 0;
        var parallel = new ParallelOptions
        {
            MaxDegreeOfParallelism = (int)Math.Max(1, Math.Max(options.MinParallelism, Math.Min(options.MaxParallelism, (uint)Environment.ProcessorCount))),
            CancellationToken = options.CancellationToken,
        };
        await Parallel.ForEachAsync(objects, parallel, (n, _) =>
        {
            Guarded(() => WithWriter(w => translations[n.Symbol] = WorkspaceCodeGraphTranslations.translateObject(w, o, context, n.Symbol, index.GetObject(n.Symbol))));
            options.Progress?.Report(new(Interlocked.Increment(ref translated), objects.Count));
            return ValueTask.CompletedTask;
        });
        var done = translations.ToFrozenDictionary();
        // The procedures of each object by name, for the calls of the second pass.
        var procedures = done.ToDictionary(t => t.Key, t => WorkspaceCodeGraphTranslations.ProcedureNodes(index.GetObject(t.Key), t.Value));
        foreach (var p in procedures) context.ObjectIdentifiers[WorkspaceCodeGraphTranslations.PairKeySelector.Invoke(p)] = WorkspaceCodeGraphTranslations.PairToFrozenDictionary.Invoke(p);
        await Parallel.ForEachAsync(done.Keys, parallel, (symbol, _) =>
        {
            Guarded(() => WithWriter(w => WorkspaceCodeGraphTranslations.writeReferenceEdges(w, o, context, index, done, symbol)));
            return ValueTask.CompletedTask;
        });
        return new WorkspaceCodeGraphIndex(context.SymbolNodes, objectNodes.ToFrozenDictionary(p => p.Value, p => p.Key),
            done.ToFrozenDictionary(t => t.Key, t => (IReadOnlyDictionary<int, int>)t.Value.Declarations),
            done.ToFrozenDictionary(t => t.Key, t => (IReadOnlyDictionary<int, FSharpList<TableRelation>>)t.Value.TableRelations));
    }
}
