/*
 * Keeps one translation index agent per object-and-language-mapping key for the workspace. Reads
 * such as readiness checks and lookups go through an immutable snapshot, while a separate mutable
 * dictionary holds the table used for writes. Keys come from CreateObjectKeys: the object id, plus
 * the extensions the symbol index reports for it when the extended form is asked for. Message
 * handling, creation and shutdown return delayed asyncs whose bodies are closure objects. The two
 * events publish the arrays of keys whose index agents were created or destroyed.
 */
using System;
using System.Collections.Generic;
using Serilog;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using IcedTasks;

using Vallavan.Basis;
using Vallavan.Basis.Agent;
using Vallavan.Workspace;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace Vallavan.Index.Xliff;

[Resource(ResourceOptions.ShutdownOnTierChange)]
public sealed partial class WorkspaceLanguageTranslationIndexAgent : ChannelAgent<WorkspaceLanguageTranslationIndexAgentMessage>, IAgentProtocol<WorkspaceLanguageTranslationIndexAgentMessage>
{
	// Agent

	FSharpAsync<Unit> IAgentProtocol<WorkspaceLanguageTranslationIndexAgentMessage>.OnMessageAsync(WorkspaceLanguageTranslationIndexAgentMessage msg)
	{
		// Delay means the closure body runs only when the returned async is started, not when
		// OnMessageAsync is called.
		return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolIndexing.WorkspaceAgentClosures.HandleMessageBody(this, msg));
	}

	FSharpAsync<ErrorDirective> IAgentProtocol<WorkspaceLanguageTranslationIndexAgentMessage>.OnErrorAsync(WorkspaceLanguageTranslationIndexAgentMessage msg, Exception ex)
	{
		// The closure receives neither the message nor the exception, so the returned directive
		// does not depend on either.
		return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ErrorDirective>(new SymbolIndexing.WorkspaceAgentClosures.HandleErrorBody());
	}

	FSharpAsync<Unit> IAgentProtocol<WorkspaceLanguageTranslationIndexAgentMessage>.OnShutdownAsync()
	{
		// Unlike the message body, the shutdown closure is built without a reference to this
		// agent.
		return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolIndexing.WorkspaceAgentClosures.ShutdownBody());
	}

	internal static Trace<WorkspaceLanguageTranslationIndexAgent> trace = Trace.create<WorkspaceLanguageTranslationIndexAgent>();
	public WorkspaceSymbolIndex Symbols => symbols;
	internal WorkspaceSymbolIndex symbols;
	internal ILogger logger;
	internal ImmutableHashSet<LanguageToLanguage> languageMappings;
	internal FSharpEvent<ImmutableArray<ObjectLanguageTranslationKey>> objectTranslationIndexCreated;
	internal FSharpEvent<ImmutableArray<ObjectLanguageTranslationKey>> objectTranslationIndexDestroyed;

	// Snapshot of Object Translation Index Agents for lock-free Reads
	internal ImmutableDictionary<ObjectLanguageTranslationKey, ObjectLanguageTranslationIndexAgent> objectsAgentsSnapshot;
	// The actual lookup table for write operations
	internal Dictionary<ObjectLanguageTranslationKey, ObjectLanguageTranslationIndexAgent> objectAgentsUnsafe;

	/// <summary>
	/// Callers get the immutable snapshot, never the mutable write table, so they can enumerate it
	/// without locking.
	/// </summary>
	public ImmutableDictionary<ObjectLanguageTranslationKey, ObjectLanguageTranslationIndexAgent> ObjectAgents => objectsAgentsSnapshot;
	public ImmutableHashSet<LanguageToLanguage> LanguageMappings => languageMappings;
	// -----------------
	// Utility functions
	public ImmutableHashSet<LanguageToLanguage> GetTranslationLanguageMappingsApplicableTo(QualifiedObjectReference targetObjectRef)
	{
		// These three helpers pass the current symbol index and logger into LanguageTranslation
		// functions and add no logic of their own.
		return LanguageTranslation.getObjectTranslationLanguageMappings(symbols, targetObjectRef, logger);
	}
	public ImmutableArray<Tuple<ContextualizedXliffFile, TranslationFileMatch>> MatchTranslationFilesToModule(Guid targetModuleId)
	{
		return LanguageTranslation.matchTranslationFilesToModule(symbols, targetModuleId, logger);
	}
	public ImmutableArray<ContextualizedXliffFile> TranslationFilesApplicableToModule(Guid targetModuleId)
	{
		return LanguageTranslation.translationFilesApplicableToModule(symbols, targetModuleId, logger);
	}
	// -----------------
	// Create missing index
	public ImmutableArray<ObjectLanguageTranslationKey> CreateObjectKeys(int @object, LanguageToLanguage languageMapping, bool isExtended)
	{
		FSharpList<int> objects;
		{
			var result = new ListCollector<int>();
			result.Add(@object); // Singular case when we don't need extended index
			// Multiple indexes in case of a table with extensions
			// Table by itself or with no extensions won't have to build more than one index
			if (isExtended)
			{
				// Get base key and all its extensions
				result.AddMany(symbols.FindObjectExtensions(@object));
			}
			// Close keeps insertion order, so the base object always comes first and its
			// extensions follow. For example, object 50000 with extensions 50100 and 50101 yields
			// [50000; 50100; 50101].
			objects = result.Close();
		}
		// Every id is paired with the same language mapping to build its key. For that example
		// this gives three keys.
		return ImmutableArray.CreateRange(SeqModule.Map<int, ObjectLanguageTranslationKey>(new SymbolIndexing.WorkspaceAgentClosures.CreateObjectKeyMapper(this, languageMapping), objects));
	}
	// Sync
	public bool HasObjectTranslationsReady(int @object, LanguageToLanguage languageMapping, bool isExtended)
	{
		// The key list is never empty because the object itself is always included. The result is
		// true only if every key, base and extensions alike, has an agent that is ready; one
		// missing or unready key gives false.
		return Block.forall<ObjectLanguageTranslationKey>(new SymbolIndexing.WorkspaceAgentClosures.IsKeyReadyPredicate(this), CreateObjectKeys(@object, languageMapping, isExtended));
	}
	public bool HasObjectTranslationsReady(ObjectLanguageTranslationKey key)
	{
		// A missing key yields a null option, which fails the pattern and returns false.
		return this.TryFind(key) is { Value: { IsReady: true } };
	}
	public FSharpOption<ObjectLanguageTranslationIndexAgent> TryFind(ObjectLanguageTranslationKey key)
	{
		// Lookups read the snapshot rather than objectAgentsUnsafe, and a null return is the F#
		// None option.
		if (this.objectsAgentsSnapshot.TryGetValue(key, out var agent))
			return FSharpOption<ObjectLanguageTranslationIndexAgent>.Some(agent);
		else
			return null;
	}
	// Sync
	// Return all existing object translations for object id, mapping and its extended counterparts
	public ImmutableArray<ObjectLanguageTranslationIndexAgent> TryFind(int @object, LanguageToLanguage languageMapping, bool isExtended)
	{
		// choose drops keys with no agent, so the array can be shorter than the key list or empty.
		return Block.choose<ObjectLanguageTranslationKey, ObjectLanguageTranslationIndexAgent>(new SymbolIndexing.WorkspaceAgentClosures.TryFindAgentMapper(this), CreateObjectKeys(@object, languageMapping, isExtended));
	}
	// Async - creates the keys and index agents if they don't exist
	public FSharpAsync<Unit> CreateAsync(int @object, LanguageToLanguage languageMapping, bool isExtended)
	{
		// The keys and agents are created only when the returned async is started.
		return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolIndexing.WorkspaceAgentClosures.CreateAsyncBody(this, @object, languageMapping, isExtended));
	}
	#region Events
	public event FSharpHandler<ImmutableArray<ObjectLanguageTranslationKey>>? ObjectTranslationIndexCreated
	{
		// Handlers are attached to the F# event's published form and receive the key array passed
		// when the event is triggered.
		add => objectTranslationIndexCreated.Publish.AddHandler(value);
		remove => objectTranslationIndexCreated.Publish.RemoveHandler(value);
	}
	public event FSharpHandler<ImmutableArray<ObjectLanguageTranslationKey>>? ObjectTranslationIndexDestroyed
	{
		add => objectTranslationIndexDestroyed.Publish.AddHandler(value);
		remove => objectTranslationIndexDestroyed.Publish.RemoveHandler(value);
	}
	#endregion
	#region Transactions (with side-effects)
	ValueTask IAgentProtocol<WorkspaceLanguageTranslationIndexAgentMessage>.OnDisposeAsync()
	{
		// The state machine is set up by hand: it is given this agent, handed a fresh builder and
		// started. The builder's task is then returned.
		var stateMachine = default(SymbolIndexing.WorkspaceAgentClosures.DisposeStateMachine2);
		stateMachine.@this = this;
		stateMachine.Data.MethodBuilder = AsyncValueTaskMethodBuilder.Create();
		stateMachine.Data.MethodBuilder.Start(ref stateMachine);
		return stateMachine.Data.MethodBuilder.Task;
	}
	internal void destroyKeysUnsafe(ImmutableArray<ObjectLanguageTranslationKey> keys)
	{
		// This single ref cell starts at the number of keys and is shared by every destroy body
		// started below.
		var i = new FSharpRef<int>(keys.Length);
		foreach (var key in keys)
		{
			// Keys with no agent in the write table are skipped and start no async.
			if (objectAgentsUnsafe.TryGetValue(key, out var objectAgent))
			{
				var destroy = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SymbolIndexing.WorkspaceAgentClosures.DestroyKeyBody(this, keys, i, key, objectAgent));
				// Each destroy is started fire-and-forget with no cancellation token, so this
				// method returns before any destruction has finished.
				FSharpAsync.Start(destroy, null);
			}
		}
	}
	#endregion
}
