/*
 * Supplies hashing and equality for two union types, the ChangeModuleStatus cases and the
 * WorkspaceDiscoveryAgentMessage cases, along with entry points of the workspace discovery agent.
 * The hash functions seed a running value with the case number and fold in each field through
 * CombineHashCodes, and the equality functions compare fields case by case. The agent entry points
 * wrap their work in delayed asyncs, async sequences or separately built sequence objects.
 * CombineCompensationResults and RunCompensation join the result of a main computation with the
 * result of a compensation step started after it, so that exactly one of the success, exception or
 * cancellation callbacks is chosen. Discovery ranking uses DiscoveryPriorityKey, and resolution
 * picks the first match from the agent's sorted discoveries.
 */
#nullable enable
namespace ModuleResolution
{
	using Vallavan.Basis;
	using Vallavan.Basis.Agent;
	using Vallavan.FileSystem;
	using Vallavan.Workspace;
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Threading;

	internal static partial class WorkspaceDiscoveryClosures
	{
		/// <summary>
		/// Mixes one field hash into the running value: it shifts accumulated left by 6 and
		/// arithmetically right by 2, adds both results and the new hash, then adds a fixed
		/// constant, with int overflow wrapping in the default unchecked context. Example:
		/// accumulated 3 and hash 5 give 192 + 0 + 5 = 197, and 197 - 1640531527 = -1640531330.
		/// </summary>
		static int CombineHashCodes(int accumulated, int hash)
		{
			return -1640531527 + (hash + ((accumulated << 6) + (accumulated >> 2)));
		}

		/// <summary>
		/// Starts from the case number, so cases with equal fields begin from different seeds, then
		/// folds in each field hash computed with comp. The result agrees with
		/// ChangeModuleStatusEquals only when the same comparer is passed to both.
		/// </summary>
		internal static int ChangeModuleStatusHashCode(System.Collections.IEqualityComparer comp, Vallavan.Workspace.ChangeModuleStatus @this, Microsoft.FSharp.Core.Unit unitVar0)
		{
			int retVal;
			switch (@this.Tag)
			{
				// Tag 0 is handled here, and so is any tag outside 1 to 3, which is treated as
				// AddVersionConstraint.
				default:
				{
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddVersionConstraint)@this;
					retVal = 0;
					retVal = CombineHashCodes(retVal, matchValue.versionConstraint.GetHashCode(comp));
					retVal = CombineHashCodes(retVal, matchValue.targetModuleRef.GetHashCode(comp));
				}
				break;
				case 1:
				{
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint)@this;
					retVal = 1;
					retVal = CombineHashCodes(retVal, matchValue.versionConstraint.GetHashCode(comp));
					retVal = CombineHashCodes(retVal, matchValue.targetModuleRef.GetHashCode(comp));
				}
				break;
				case 2:
				{
					// This case also folds in application, so it hashes three fields where the two
					// cases above hash two.
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint2)@this;
					retVal = 2;
					retVal = CombineHashCodes(retVal, matchValue.versionConstraint.GetHashCode(comp));
					retVal = CombineHashCodes(retVal, matchValue.application.GetHashCode(comp));
					retVal = CombineHashCodes(retVal, matchValue.targetModuleRef.GetHashCode(comp));
				}
				break;
				case 3:
				{
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddResolution)@this;
					retVal = 3;
					retVal = CombineHashCodes(retVal, matchValue.item.GetHashCode(comp));
				}
				break;
			}
			return retVal;
		}

		internal static bool ChangeModuleStatusEquals(Vallavan.Workspace.ChangeModuleStatus @this, Vallavan.Workspace.ChangeModuleStatus obj, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar0)
		{
			switch (@this.Tag)
			{
				default:
				{
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddVersionConstraint)@this;
					var matchValue_1 = (Vallavan.Workspace.ChangeModuleStatus.AddVersionConstraint)obj;
					// && stops at the first differing field, so targetModuleRef is checked before
					// versionConstraint.
					return matchValue.targetModuleRef.Equals(matchValue_1.targetModuleRef, comp)
						&& matchValue.versionConstraint.Equals(matchValue_1.versionConstraint, comp);
				}
				case 1:
				{
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint)@this;
					var matchValue_1 = (Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint)obj;
					return matchValue.targetModuleRef.Equals(matchValue_1.targetModuleRef, comp)
						&& matchValue.versionConstraint.Equals(matchValue_1.versionConstraint, comp);
				}
				case 2:
				{
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint2)@this;
					var matchValue_1 = (Vallavan.Workspace.ChangeModuleStatus.AddApplicationMagicVersionContraint2)obj;
					return matchValue.targetModuleRef.Equals(matchValue_1.targetModuleRef, comp)
						&& matchValue.application.Equals(matchValue_1.application, comp)
						&& matchValue.versionConstraint.Equals(matchValue_1.versionConstraint, comp);
				}
				case 3:
				{
					var matchValue = (Vallavan.Workspace.ChangeModuleStatus.AddResolution)@this;
					var matchValue_1 = (Vallavan.Workspace.ChangeModuleStatus.AddResolution)obj;
					return matchValue.item.Equals(matchValue_1.item, comp);
				}
			}
		}

		/// <summary>
		/// Uses the same scheme: seed with the case number, then fold in the payload. Start and
		/// Complete hash their Reply, and CriticalDataflowError hashes its exception, through F#
		/// generic hashing with comp. OnDiscovery folds in item2 before item1.
		/// </summary>
		internal static int AgentMessageHashCode(System.Collections.IEqualityComparer comp, Vallavan.Workspace.WorkspaceDiscoveryAgentMessage @this, Microsoft.FSharp.Core.Unit unitVar0)
		{
			int retVal;
			switch (@this.Tag)
			{
				// A tag other than 0 to 3 has no payload hashed here, and the raw _tag itself is
				// returned as the hash.
				default:
					return @this._tag;
				case 0:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Start)@this;
					retVal = 0;
					retVal = CombineHashCodes(retVal, Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit>>(comp, matchValue.item));
				}
				break;
				case 1:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Complete)@this;
					retVal = 1;
					retVal = CombineHashCodes(retVal, Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit>>(comp, matchValue.item));
				}
				break;
				case 2:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.CriticalDataflowError)@this;
					retVal = 2;
					retVal = CombineHashCodes(retVal, Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Exception>(comp, matchValue.item));
				}
				break;
				case 3:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.OnDiscovery)@this;
					retVal = 3;
					retVal = CombineHashCodes(retVal, matchValue.item2.GetHashCode(comp));
					retVal = CombineHashCodes(retVal, matchValue.item1.GetHashCode(comp));
				}
				break;
			}
			return retVal;
		}

		/// <summary>
		/// Unlike ChangeModuleStatusEquals, this returns false early for a null obj or a different
		/// tag, so the casts below only ever see two values of the same case. The payload of that
		/// case is then compared with comp.
		/// </summary>
		internal static bool AgentMessageEquals(Vallavan.Workspace.WorkspaceDiscoveryAgentMessage @this, Vallavan.Workspace.WorkspaceDiscoveryAgentMessage obj, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar0)
		{
			if (obj is null || @this._tag != obj._tag)
			{
				return false;
			}
			switch (@this.Tag)
			{
				case 0:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Start)@this;
					var matchValue_1 = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Start)obj;
					return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit>>(comp, matchValue.item, matchValue_1.item);
				}
				case 1:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Complete)@this;
					var matchValue_1 = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.Complete)obj;
					return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit>>(comp, matchValue.item, matchValue_1.item);
				}
				case 2:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.CriticalDataflowError)@this;
					var matchValue_1 = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.CriticalDataflowError)obj;
					return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.Exception>(comp, matchValue.item, matchValue_1.item);
				}
				case 3:
				{
					var matchValue = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.OnDiscovery)@this;
					var matchValue_1 = (Vallavan.Workspace.WorkspaceDiscoveryAgentMessage.OnDiscovery)obj;
					return matchValue.item1.Equals(matchValue_1.item1, comp)
						&& matchValue.item2.Equals(matchValue_1.item2, comp);
				}
				// A case with no payload handled here is equal as soon as the tags match.
				default:
					return true;
			}
		}

		/// <summary>
		/// Returns a delayed async. ReadSourceFileStep holds the setting resolutions, path, length
		/// and agent, and it runs only when the async is started, and again on every start. Its
		/// work does not begin when this method is called.
		/// </summary>
		internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ReadSourceFileAsync(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Microsoft.FSharp.Collections.FSharpList<Vallavan.Workspace.PackagePathSettingResolution> settingResolution, Vallavan.FileSystem.FilePath path, long len, Microsoft.FSharp.Core.Unit unitVar0)
		{
			Vallavan.Workspace.WorkspaceDiscoveryAgent @value = @this;
			return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new ReadSourceFileStep(@settingResolution, @path, len, @value));
		}

		/// <summary>
		/// Picks exactly one continuation from the main result (tupledArg0) and the compensation
		/// result (tupledArg1): f receives a success value, g an exception, and tupledArg2 a
		/// cancellation. A cancelled compensation overrides every main result, and a failed
		/// compensation turns a success or a cancellation into a call to g with the compensation
		/// error.
		/// </summary>
		internal static void CombineCompensationResults<TResult, TException, TCancellation, TCompensationException, TCompensationCancellation>(Microsoft.FSharp.Core.FSharpChoice<TResult, TException, TCancellation> tupledArg0, Microsoft.FSharp.Core.FSharpChoice<Microsoft.FSharp.Core.Unit, TCompensationException, TCompensationCancellation> tupledArg1, Microsoft.FSharp.Core.FSharpFunc<TResult, Microsoft.FSharp.Core.Unit> f, Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.Unit> g, Microsoft.FSharp.Core.FSharpFunc<TCancellation, Microsoft.FSharp.Core.Unit> tupledArg2)
			where TException : System.Exception where TCompensationException : System.Exception where TCompensationCancellation : System.Exception
		{
			var matchValue = tupledArg0;
			var matchValue_1 = tupledArg1;
			// This check runs first. A cancelled compensation is reported through g as an
			// Exception with the message "Unexpected cancellation." that wraps the cancellation,
			// whatever the main result was. Example: a main result of success with 42 and a
			// cancelled compensation call g, never f.
			if (matchValue_1 is Microsoft.FSharp.Core.FSharpChoice<Microsoft.FSharp.Core.Unit, TCompensationException, TCompensationCancellation>.Choice3Of3 compensationCancelled)
			{
				g.Invoke(new System.Exception("Unexpected cancellation.", compensationCancelled.Item));
				return;
			}
			if (matchValue is Microsoft.FSharp.Core.FSharpChoice<TResult, TException, TCancellation>.Choice2Of3 failed)
			{
				// When both fail, g gets an AggregateException whose inner exceptions are the main
				// error and then the compensation error, so neither error is lost.
				if (matchValue_1 is Microsoft.FSharp.Core.FSharpChoice<Microsoft.FSharp.Core.Unit, TCompensationException, TCompensationCancellation>.Choice2Of3 compensationFailed)
				{
					var aggregateExn = new System.AggregateException(new System.Exception[] { failed.Item, compensationFailed.Item });
					g.Invoke(aggregateExn);
				}
				else
				{
					g.Invoke(failed.Item);
				}
			}
			else if (matchValue is Microsoft.FSharp.Core.FSharpChoice<TResult, TException, TCancellation>.Choice3Of3 cancelled)
			{
				// When the main computation was cancelled, a compensation failure wins and goes to
				// g, and the cancellation is dropped. Otherwise the cancellation reaches
				// tupledArg2.
				if (matchValue_1 is Microsoft.FSharp.Core.FSharpChoice<Microsoft.FSharp.Core.Unit, TCompensationException, TCompensationCancellation>.Choice2Of3 compensationFailed)
				{
					g.Invoke(compensationFailed.Item);
				}
				else
				{
					tupledArg2.Invoke(cancelled.Item);
				}
			}
			else
			{
				// Any result that is neither Choice2Of3 nor Choice3Of3 is taken as success. A
				// compensation failure still sends its error to g and discards the result;
				// otherwise f receives the result.
				var succeeded = (Microsoft.FSharp.Core.FSharpChoice<TResult, TException, TCancellation>.Choice1Of3)matchValue;
				if (matchValue_1 is Microsoft.FSharp.Core.FSharpChoice<Microsoft.FSharp.Core.Unit, TCompensationException, TCompensationCancellation>.Choice2Of3 compensationFailed)
				{
					g.Invoke(compensationFailed.Item);
				}
				else
				{
					f.Invoke(succeeded.Item);
				}
			}
		}

		/// <summary>
		/// Starts the compensation async with three continuations, each carrying compResult and the
		/// same three callbacks. Whichever way the compensation ends (success, exception or
		/// cancellation), that outcome can be set against the main result. The trailing null fills
		/// the optional cancellation token, so the default token applies.
		/// </summary>
		internal static void RunCompensation<TResult, TException, TCancellation>(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> compensation, Microsoft.FSharp.Core.FSharpChoice<TResult, TException, TCancellation> compResult, Microsoft.FSharp.Core.FSharpFunc<TResult, Microsoft.FSharp.Core.Unit> tupledArg0, Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.Unit> tupledArg1, Microsoft.FSharp.Core.FSharpFunc<TCancellation, Microsoft.FSharp.Core.Unit> tupledArg2) where TException : System.Exception
		{
			Microsoft.FSharp.Control.FSharpAsync.StartWithContinuations<Microsoft.FSharp.Core.Unit>(compensation, new ChoiceResultContinuation<TResult, TException, TCancellation>(compResult, tupledArg0, tupledArg1, tupledArg2), new ExceptionContinuation<TResult, TException, TCancellation>(compResult, tupledArg0, tupledArg1, tupledArg2), new CancellationContinuation<TResult, TException, TCancellation>(compResult, tupledArg0, tupledArg1, tupledArg2), null);
		}

		/// <summary>
		/// Returns a function that takes the tuple of success, exception and cancellation
		/// callbacks. computation, compensation and ct are captured in RunWithContinuations, which
		/// acts on them when the function is invoked.
		/// </summary>
		internal static Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.FSharpFunc<System.OperationCanceledException, Microsoft.FSharp.Core.Unit>>, Microsoft.FSharp.Core.Unit> CreateRunWithContinuations(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> compensation, System.Threading.CancellationToken ct)
		{
			return new RunWithContinuations(computation, compensation, ct);
		}

		/// <summary>
		/// Has the same delayed shape as ReadSourceFileAsync, but takes a single setting resolution
		/// plus a timestamp. ProcessPackageDelayed runs only when the returned async starts.
		/// </summary>
		internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ProcessPackageAsync(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Vallavan.Workspace.PackagePathSettingResolution settingResolution, Vallavan.FileSystem.FilePath path, long len, System.DateTimeOffset timestamp, Microsoft.FSharp.Core.Unit unitVar0)
		{
			Vallavan.Workspace.WorkspaceDiscoveryAgent @value = @this;
			return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new ProcessPackageDelayed(@settingResolution, @path, len, @timestamp, @value));
		}

		/// <summary>
		/// Walks the agent's sorted discoveries in order and returns the first Some that the picker
		/// yields, so an earlier discovery wins over a later one that could also resolve the
		/// module. With no discoveries or no match, the result is None.
		/// </summary>
		internal static Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.ResolvedModule> TryResolveFromDiscoveries(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Vallavan.Workspace.ModuleRef requiredModuleRef, Vallavan.Workspace.RequiredModuleStatus requiredModuleStatus, Microsoft.FSharp.Core.Unit unitVar0)
		{
			System.Collections.Immutable.ImmutableArray<Vallavan.Workspace.WorkspaceDiscovery> arg30_0 = @this.getSortedDiscoveries();
			return Microsoft.FSharp.Collections.SeqModule.TryPick<Vallavan.Workspace.WorkspaceDiscovery, Vallavan.Workspace.ResolvedModule>(new DiscoveryResolutionPicker(@this, requiredModuleRef, requiredModuleStatus), arg30_0);
		}

		/// <summary>
		/// Returns a lazy async sequence, and ResolveModulesAsyncFactory is invoked when the
		/// sequence is enumerated, not at this call.
		/// </summary>
		internal static global::FSharp.Control.IAsyncEnumerable<Vallavan.Workspace.ResolvedModule> ResolveModules(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Microsoft.FSharp.Core.Unit unitVar0)
		{
			return global::FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay<Vallavan.Workspace.ResolvedModule>(new ResolveModulesAsyncFactory(@this));
		}

		/// <summary>
		/// Returns a delayed async, and ResolveRequiredModulesFactory runs only when that async is
		/// started.
		/// </summary>
		internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ResolveRequiredModulesAsync(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Microsoft.FSharp.Core.Unit unitVar0)
		{
			return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new ResolveRequiredModulesFactory(@this));
		}

		internal static System.Collections.Generic.IEnumerable<System.Tuple<Vallavan.Workspace.ModuleRef, Vallavan.Workspace.ModuleDependency>> GetPropagatedDependencies(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Vallavan.Workspace.Module propagatingModule)
		{
			// The agent and propagatingModule go to PropagatedDependencySequence with the rest of
			// its state starting empty, as nulls and 0. The pairs of module reference and
			// dependency come from that object.
			return new PropagatedDependencySequence(@this, @propagatingModule, null, null, null, null, null, null, 0, null);
		}

		internal static System.Collections.Generic.IEnumerable<System.Tuple<Vallavan.Workspace.ModuleRef, Vallavan.Workspace.ModuleDependency>> GetAllPropagatedDependencies(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, Microsoft.FSharp.Core.Unit unitVar0)
		{
			// Follows the same pattern without a module argument: PropagatedDependencyGenerator
			// starts from null state and 0.
			return new PropagatedDependencyGenerator(@this, null, null, null, 0, null);
		}

		/// <summary>
		/// Builds the key (has propagated dependencies, Microsoft Application flag, entropy value)
		/// for one discovery. entropy is invoked once per call, with unit passed as null, even when
		/// the discovery holds no module. Tuples compare item by item with false below true, so the
		/// entropy value only orders discoveries whose two flags are equal.
		/// </summary>
		internal static System.Tuple<bool, bool, int> DiscoveryPriorityKey(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, int> entropy, Vallavan.Workspace.WorkspaceDiscovery x)
		{
			var seed = entropy.Invoke(null!);
			var matchValue = x.TryGetModule;
			if (matchValue != null)
			{
				var moduleValue = matchValue.Value;
				// The second flag is true only when Publisher equals "Microsoft" and Name equals
				// "Application", both ignoring case. For example, "microsoft"/"APPLICATION" gives
				// true, and "Microsoft"/"Other" gives false.
				return new System.Tuple<bool, bool, int>(Vallavan.Workspace.ModuleExtensions.hasPropagatedDependencies(moduleValue), System.String.Equals(("Microsoft"), moduleValue.Publisher, System.StringComparison.OrdinalIgnoreCase) ? System.String.Equals(("Application"), moduleValue.Name, System.StringComparison.OrdinalIgnoreCase) : false, seed);
			}
			else
			{
				// A discovery without a module gets both flags false, so it ranks with modules
				// that have neither flag and is told apart from them only by the entropy value.
				return new System.Tuple<bool, bool, int>(false, false, seed);
			}
		}

		/// <summary>
		/// For a resolved module, the answer comes from the module held in the status. Otherwise the
		/// agent looks among its discoveries for the key.
		/// </summary>
		internal static bool HasPropagatedDependencies(Vallavan.Workspace.WorkspaceDiscoveryAgent @this, System.Collections.Generic.KeyValuePair<Vallavan.Workspace.ModuleRef, Vallavan.Workspace.RequiredModuleStatus> x)
		{
			// Resolution is an option. IsSome means the module is already known, so no search of
			// the discoveries is needed.
			var matchValue = x.Value.Resolution;
			if (matchValue.IsSome)
			{
				return Vallavan.Workspace.ModuleExtensions.hasPropagatedDependencies(matchValue.Item.Module);
			}
			else
			{
				return @this.hasDiscoveryWithPropagatedDependencies(x.Key);
			}
		}
	}
}
