/*
 * Builds a symbol index for a sample AL workspace and its translation files, then checks that a
 * translation index built over it returns German target text for a table field's caption and for a
 * procedure's label variable. IndexSample starts a package cache and a discovery agent, runs the
 * workspace, queues every file it reports and feeds those files into a symbol index builder. The
 * test then parses the source files itself to rebuild the node paths whose translation ids key the
 * translation units.
 */
using System.Collections.Concurrent;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Index;
using Vallavan.Index.Xliff;
using Vallavan.Semantics;
using Vallavan.Semantics.Xliff;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;
using Vallavan.Workspace;
using Xunit;
using NodePath = Vallavan.Semantics.SemanticAnalysis.NodePath;

namespace Vallavan.Tests;

public class XliffIndexTests
{
    static readonly Serilog.ILogger log = Serilog.Core.Logger.None;

    /// <summary>
    /// Runs the F# async on the calling thread; the null options leave the timeout and the
    /// cancellation token unset.
    /// </summary>
    static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, null, null);

    static T Parse<T>(string root, string file) where T : AlObject =>
        Assert.IsType<T>(Assert.Single(AlObjectParser.Parse(File.ReadAllText(Path.Join(root, "src", file)), SetModule.Empty<PreprocessorSymbol>(), FSharpList<CompilerDirective>.Empty)));

    /// <summary>
    /// Collects every T leaf from the binary Seq trees in left-to-right order, so Seq(Seq(a, b), c)
    /// gives a, b, c. Variable Seq items are pairs whose first element is the subtree, and any
    /// other node yields nothing.
    /// </summary>
    static IEnumerable<T> Flatten<T>(object node) => node switch
    {
        T x => [x],
        Field.Seq s => Flatten<T>(s.Item1).Concat(Flatten<T>(s.Item2)),
        ProcedureDeclaration.Seq s => Flatten<T>(s.Item1).Concat(Flatten<T>(s.Item2)),
        VariableDeclaration.Seq s => Flatten<T>(s.Item1.Item1).Concat(Flatten<T>(s.Item2.Item1)),
        _ => [],
    };

    static TranslationId IdOf(NodePath path)
    {
        // The translation id is derived from the path alone, so the paths built in the test must
        // match those the index used.
        var id = new TranslationIdBuilder();
        XliffSemanticsExtensions.appendToTranslationId(id, path);
        return id.ToTranslationId();
    }

    /// <summary>The symbol index of the sample workspace, with its translation files.</summary>
    static WorkspaceSymbolIndex IndexSample(string root, string cacheFolder)
    {
        var cache = PackageCacheAgent.New(new PhysicalFileProvider(new FilePath(cacheFolder)), log, null, null);
        Run(cache.StartAsync());
        var discovery = WorkspaceDiscoveryAgent.New(new WorkspaceDiscoveryOptions(new WorkspaceSourceRef.AlProject(new FilePath(root)), new PhysicalFileProvider(new FilePath(root)), cache,
            PackageResolutionDepth.Transitive, true, WorkspacePriority.Any, log, log, PrismReactors.Noop));
        Run(((IProcessAgent<Unit>)discovery).StartAsync());
        IWorkspaceAgent workspace = IWorkspaceDiscoveryAgentExtensions.IndexWorkspaceAsync(discovery, log).Result;
        var delivered = new ConcurrentQueue<WorkspaceFile>();
        // Subscribing before the workspace starts means no file update goes unrecorded; the
        // subscription is disposed once the workspace has completed.
        using (Run(((IWorkspaceFileScope)workspace).FileUpdated.SubscribeAsync(FuncConvert.FromAction<WorkspaceFile>(delivered.Enqueue))))
        {
            Run(((IProcessAgent<Unit>)workspace).StartAsync());
            // Fails the test if the workspace does not finish within 60 seconds.
            Assert.True(((IProcessAgent<Unit>)workspace).Completion.Wait(60000));
        }
        var builder = new WorkspaceSymbolIndexBuilder(workspace, log);
        // The queue is read only after the subscription is closed, so it no longer changes.
        foreach (var file in delivered)
            builder.AddAsync(file);
        var symbols = builder.ToImmutable(new Progress<WorkspaceSymbolIndexResolutionPhase>());
        // Shuts down the workspace agent and then the package cache after the symbol index has
        // been built.
        Run(((IProcessAgent<Unit>)workspace).CompleteAsync());
        cache.DisposeAsync().AsTask().Wait();
        return symbols;
    }

    [Fact]
    public void WorkspaceTranslationIndexFindsTheGermanTextOfAFieldCaptionAndOfAProcedureLabel()
    {
        string root = WorkspaceDiscoveryTests.SampleWorkspace("2.0.0.0");
        string cacheFolder = Directory.CreateTempSubdirectory("vallavan-xliff-cache-").FullName;
        var symbols = IndexSample(root, cacheFolder);
        // The position is a placeholder, and .Value throws if no object has that name.
        int Symbol(ObjectType type, string name) => symbols.TryFindObject(new ObjectReference(type,
            Reference.NewNameReference(new QualifiedName([new Identifier(name, new Position(0, 0, 0, 0))])))).Value.Symbol;
        int customer = Symbol(ObjectType.Table, "Sample Customer"), management = Symbol(ObjectType.Codeunit, "Sample Management"), helper = Symbol(ObjectType.Codeunit, "SampleHelper");
        var german = new LanguageToLanguage(new LanguageTag("en-US"), new LanguageTag("de-DE"));
        var index = WorkspaceLanguageTranslationIndexAgent.New(symbols, log);

        Assert.Equal([german], index.LanguageMappings);
        Assert.Equal(new ObjectLanguageTranslationKey(customer, german), Assert.Single(index.CreateObjectKeys(customer, german, false)));
        // Translations for an object are not ready until CreateAsync has run for it.
        Assert.False(index.HasObjectTranslationsReady(customer, german, false));
        foreach (int o in new[] { customer, management, helper })
            Run(index.CreateAsync(o, german, false));
        Assert.True(index.HasObjectTranslationsReady(customer, german, false));

        var table = Parse<AlObject.Table>(root, "SampleCustomer.Table.al");
        var name = Flatten<Field._Field>(table.Item3.Item2.Item1).Single(f => f.Item.Item1.Item3.Name == "Name");
        // The object step has no parent, so it is the root of every path built below.
        var tablePath = NodePath.NewObjectStep(new SemanticAnalysis.Step<AlObject>(table, null));
        var fieldPath = NodePath.NewFieldStep(new SemanticAnalysis.Step<Tuple<int, bool, Identifier, TypeDefinition>>(name.Item.Item1, tablePath));
        // The id of the Caption property, or whichever property comes first on the field named
        // Name.
        var captionId = IdOf(NodePath.NewPropertyStep(new SemanticAnalysis.Step<Property>(name.Item.Item2, fieldPath)));
        var codeunit = Parse<AlObject.Codeunit>(root, "SampleManagement.Codeunit.al");
        var post = Flatten<ProcedureDeclaration.Procedure>(codeunit.Item4.Item2.Item2).Single(p => p.Item3.Name == "PostCustomer");
        // Finds the label variable NothingToPostErr among the local variables of PostCustomer.
        var label = Flatten<VariableDeclaration.Variable>(post.Item6.Item1.Value.Declaration).Single(v => v.Item2.Name == "NothingToPostErr");
        var procedurePath = NodePath.NewProcedureStep(new SemanticAnalysis.Step<ProcedureDeclaration>(post, NodePath.NewObjectStep(new SemanticAnalysis.Step<AlObject>(codeunit, null))));
        var labelId = IdOf(NodePath.NewVariableStep(new SemanticAnalysis.Step<SemanticAnalysis.VariableStep>(
            new SemanticAnalysis.VariableStep(new TypedIdentifier(label.Item2, label.Item3)), procedurePath)));

        Assert.Equal("Kundenname", Assert.Single(Assert.Single(index.TryFind(customer, german, false)).TranslationUnits[captionId]).Target);
        Assert.Equal("Für %1 gibt es nichts zu buchen.", Assert.Single(Assert.Single(index.TryFind(management, german, false)).TranslationUnits[labelId]).Target);
        // The helper codeunit still gets one translation entry, but that entry holds no units.
        Assert.Empty(Assert.Single(index.TryFind(helper, german, false)).TranslationUnits);

        // Disposes the index before deleting the folders it was built from.
        index.DisposeAsync().AsTask().Wait();
        Directory.Delete(root, true);
        Directory.Delete(cacheFolder, true);
    }
}
