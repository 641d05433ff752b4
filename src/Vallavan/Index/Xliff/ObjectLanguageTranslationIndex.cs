/*
 * Builds and serves an index of XLIFF translation units for one target object under one language
 * mapping, run as a message-driven channel agent. An options record carries the mapping, target
 * object, workspace symbol index and logger. TryCreate yields an agent only when the target object
 * has a translation node id. The agent holds matching and mismatching translation files, a
 * multi-value dictionary from TranslationId to units, and a status. Its public members read that
 * state and throw until initLevel reaches 1, while message, error, shutdown and dispose callbacks
 * are handed to handlers in SymbolIndexing.AgentClosures.
 */
namespace Vallavan.Index.Xliff;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Index;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;
using Vallavan.Workspace;
using IntrinsicFunctions = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

/// <summary>
/// Bundle of the four inputs an agent needs; the fields are assigned only in the constructor and
/// exposed through read-only properties.
/// </summary>
[Serializable]
[CompilationMapping(SourceConstructFlags.RecordType)]
public sealed class ObjectLanguageTranslationIndexAgentOptions
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal LanguageToLanguage languageMapping;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal QualifiedObjectReference targetReference;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal WorkspaceSymbolIndex symbolIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal ILogger logger;

    public LanguageToLanguage Mapping => languageMapping;

    public QualifiedObjectReference TargetObject => targetReference;

    public WorkspaceSymbolIndex Symbols => symbolIndex;

    public ILogger Logger => logger;

    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ObjectLanguageTranslationIndexAgentOptions))]
    public ObjectLanguageTranslationIndexAgentOptions(LanguageToLanguage mapping, QualifiedObjectReference targetObject, WorkspaceSymbolIndex symbols, ILogger logger)
    {
        languageMapping = mapping;
        targetReference = targetObject;
        symbolIndex = symbols;
        this.logger = logger;
    }

    public override string ToString()
    {
        // The F# %+A pattern prints the record with its field names, so the text depends on how
        // each field itself formats.
        return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ObjectLanguageTranslationIndexAgentOptions, string>, Unit, string, string, ObjectLanguageTranslationIndexAgentOptions>("%+A")).Invoke(this);
    }
}

[Serializable]
[Resource(ResourceOptions.ExplicitDispatch)]
[CompilationMapping(SourceConstructFlags.ObjectType)]
[Sealed]
public sealed partial class ObjectLanguageTranslationIndexAgent : ChannelAgent<ObjectLanguageTranslationIndexAgentMessage>, IAgentProtocol<ObjectLanguageTranslationIndexAgentMessage>
{
    internal ObjectLanguageTranslationIndexAgentOptions options;
    /// <summary>
    /// Shared by every instance of the agent type, unlike the per-instance logger below.
    /// </summary>
    internal static Trace<ObjectLanguageTranslationIndexAgent> trace;
    internal ILogger logger;
    /// <summary>
    /// Each file is paired with the TranslationFileMatch result that was computed for it.
    /// </summary>
    internal ImmutableArray<Tuple<ContextualizedXliffFile, TranslationFileMatch>> matchTranslationFiles;
    internal ImmutableArray<Tuple<ContextualizedXliffFile, TranslationFileMatch>> mismatchingTranslationFiles;
    internal ImmutableArray<ContextualizedXliffFile> matchingTranslationFiles;
    /// <summary>
    /// Keyed by TranslationId, with possibly several units per id; TranslationUnits hands out this
    /// same field.
    /// </summary>
    internal FMultiValueDictionary<TranslationId, ContextualizedXliffTranslationUnit> index;
    internal ObjectLanguageTranslationIndexAgentStatus status;
    /// <summary>
    /// Static, so it is one value across all agents rather than a per-agent count.
    /// </summary>
    internal static int instanceCount;
    /// <summary>
    /// Read by every public member as a guard: a value below 1 means construction has not finished.
    /// </summary>
    internal int initLevel;

    public static FSharpOption<ObjectLanguageTranslationIndexAgent> TryCreate(ObjectLanguageTranslationIndexAgentOptions options)
    {
        var value = ObjectReferenceTranslationExtensions.TryGetTranslationNodeId(options.TargetObject.Object);
        // An F# None is represented as null, so callers receive null, not an option object, when
        // the target has no translation node id and no agent is built.
        if (!value.IsSome) return null;
        var translationNodeId = value.Item;
        return FSharpOption<ObjectLanguageTranslationIndexAgent>.Some(new ObjectLanguageTranslationIndexAgent(translationNodeId, options));
    }

    public WorkspaceSymbolIndex Symbols
    {
        get
        {
            // FailInit throws rather than letting a caller read options before the constructor has
            // set them.
            if (initLevel < 1) IntrinsicFunctions.FailInit();
            return options.Symbols;
        }
    }

    public QualifiedObjectReference TargetObject
    {
        get
        {
            if (initLevel < 1) IntrinsicFunctions.FailInit();
            return options.TargetObject;
        }
    }

    public LanguageToLanguage LanguageMapping
    {
        get
        {
            if (initLevel < 1) IntrinsicFunctions.FailInit();
            return options.Mapping;
        }
    }

    public ObjectLanguageTranslationIndexStatus Status
    {
        get
        {
            if (initLevel < 1) IntrinsicFunctions.FailInit();
            // Any tag outside 0 to 3 reports Empty instead of throwing, so an unlisted status case
            // reads as Empty.
            return status.Tag switch
            {
                0 => ObjectLanguageTranslationIndexStatus.Empty,
                1 => ObjectLanguageTranslationIndexStatus.Indexing,
                2 => ObjectLanguageTranslationIndexStatus.Ready,
                3 => ObjectLanguageTranslationIndexStatus.Disposed,
                _ => ObjectLanguageTranslationIndexStatus.Empty,
            };
        }
    }

    public bool IsReady
    {
        get
        {
            if (initLevel < 1) IntrinsicFunctions.FailInit();
            // Reads the union's own ready test directly instead of going through the Status
            // mapping above.
            return status.IsReady;
        }
    }

    public FMultiValueDictionary<TranslationId, ContextualizedXliffTranslationUnit> TranslationUnits
    {
        get
        {
            if (initLevel < 1) IntrinsicFunctions.FailInit();
            // Returns the live dictionary, not a copy, so callers see whatever the agent last
            // assigned to index.
            return index;
        }
    }

    public void LogAcceptedTranslationFiles()
    {
        var self = this;
        if (initLevel < 1) IntrinsicFunctions.FailInit();
        // The printed report is written as one Information-level log entry through the agent's
        // logger.
        logger.Information(self.PrintAcceptedTranslationFiles());
    }

    public void LogRejectedTranslationFiles()
    {
        var self = this;
        if (initLevel < 1) IntrinsicFunctions.FailInit();
        logger.Information(self.PrintRejectedTranslationFiles());
    }

    public void LogTranslations(bool includeSourceText)
    {
        var self = this;
        if (initLevel < 1) IntrinsicFunctions.FailInit();
        // includeSourceText is passed straight to PrintTranslations, which decides how source text
        // appears.
        logger.Information(self.PrintTranslations(includeSourceText));
    }

    FSharpAsync<Unit> IAgentProtocol<ObjectLanguageTranslationIndexAgentMessage>.OnMessageAsync(ObjectLanguageTranslationIndexAgentMessage msg)
    {
        if (initLevel < 1) IntrinsicFunctions.FailInit();
        // Delay defers the handler's work until the returned async is run, so nothing happens for
        // msg at call time.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolIndexing.AgentClosures.OnMessageHandler(this, msg));
    }

    FSharpAsync<ErrorDirective> IAgentProtocol<ObjectLanguageTranslationIndexAgentMessage>.OnErrorAsync(ObjectLanguageTranslationIndexAgentMessage msg, Exception ex)
    {
        if (initLevel < 1) IntrinsicFunctions.FailInit();
        // Neither msg nor ex reaches the handler: one shared instance produces the ErrorDirective
        // for every failure.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ErrorDirective>(SymbolIndexing.AgentClosures.OnErrorHandler.Instance);
    }

    FSharpAsync<Unit> IAgentProtocol<ObjectLanguageTranslationIndexAgentMessage>.OnShutdownAsync()
    {
        if (initLevel < 1) IntrinsicFunctions.FailInit();
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(SymbolIndexing.AgentClosures.OnShutdownHandler.Instance);
    }

    ValueTask IAgentProtocol<ObjectLanguageTranslationIndexAgentMessage>.OnDisposeAsync()
    {
        if (initLevel < 1) IntrinsicFunctions.FailInit();
        // The state machine is a struct, so it is set up in place and started by reference; the
        // returned ValueTask completes when the dispose work finishes.
        var stateMachine = default(SymbolIndexing.AgentClosures.DisposeStateMachine);
        stateMachine.@this = this;
        stateMachine.Data.MethodBuilder = AsyncValueTaskMethodBuilder.Create();
        stateMachine.Data.MethodBuilder.Start(ref stateMachine);
        return stateMachine.Data.MethodBuilder.Task;
    }

    /// <summary>
    /// Each call creates a fresh map using the default equality for TranslationId, so no state is
    /// shared between maps.
    /// </summary>
    internal IMultiMap<TranslationId, ContextualizedXliffTranslationUnit> createMap() => new MultiMap<TranslationId, ContextualizedXliffTranslationUnit>(EqualityComparer<TranslationId>.Default);

    internal FMultiValueDictionary<TranslationId, ContextualizedXliffTranslationUnit> createEmptyMap()
    {
        var self = this;
        // Wraps a newly created, empty map as the dictionary type the index field and
        // TranslationUnits use.
        return MapExtensions.ToMultiValueDictionary(self.createMap());
    }

    /// <summary>
    /// Names are resolved through the symbol index from the options, so the text depends on the
    /// index passed at creation.
    /// </summary>
    internal string fmtQref(QualifiedObjectReference qref) => WorkspaceSymbolIndexExtensions.FormatObjectReference(options.Symbols, qref, ObjectReferenceFormat.Qualified);
}
