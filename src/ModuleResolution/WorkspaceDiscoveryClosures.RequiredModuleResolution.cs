/*
 * Drives the workspace agent's required-module closure one round at a time. Each round walks the
 * required modules in the order getSortedRequiredModules gives, tries to resolve only entries
 * without a resolution, and keeps just the first module that resolves. That module gets the next
 * resolution order and is recorded as its requirement's resolution. Its magic dependencies are
 * then propagated, and a dependency step is prepended to the agent's reverse causal chain before
 * the next round starts; a round that finds nothing ends the closure. Trace spans wrap each round
 * and each enumeration, and two enumerators of (ModuleRef, ModuleDependency) pairs share one state
 * numbering for disposal.
 */
using System;
using FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using static Vallavan.Basis.OTelExtensions;
using static Vallavan.Workspace.ModuleExtensions;
using Activity = System.Diagnostics.Activity;
using ActivitySource = System.Diagnostics.ActivitySource;
namespace ModuleResolution
{
  internal static partial class WorkspaceDiscoveryClosures
  {
    internal sealed partial class AsyncSeqResolutionFunc : FSharpFunc<FSharpOption<global::Vallavan.Workspace.ResolvedModule>, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
    {
      /// <summary>
      /// Turns one resolution attempt into zero or one item. None gives an empty sequence, so the
      /// search moves on to the next required module. Some gives a single copy of the module with
      /// Order taken from nextResolvedOrder, so that method is only called for modules that
      /// actually resolved.
      /// </summary>
      public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(FSharpOption<global::Vallavan.Workspace.ResolvedModule> firstOpt)
      {
        // A null FSharpOption is None.
        if (firstOpt == null) {
        return FSharp.Control.AsyncSeq.empty<global::Vallavan.Workspace.ResolvedModule>();
        }
        var firstResolved = firstOpt;
        var resolved = firstResolved.Value;
        // The with expression yields a copy carrying the new Order and leaves the value from
        // TryResolveRequiredModuleAsync as it was.
        return FSharp.Control.AsyncSeq.singleton<global::Vallavan.Workspace.ResolvedModule>(resolved with { Order = @this.nextResolvedOrder() });
      }
    }

    [global::System.Serializable]
    internal sealed partial class RequiredModuleResolver : FSharpFunc<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// Maps one (ModuleRef, status) entry of the sorted required modules to at most one resolved
      /// module, since AsyncSeqResolutionFunc yields either nothing or a singleton.
      /// </summary>
      public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus> requiredModuleKV)
      {
        var moduleRef = requiredModuleKV.Key;
        var requiredModule = requiredModuleKV.Value;
        // A module that already has a resolution yields nothing, so each round of the closure
        // considers only open requirements.
        if (requiredModule.Resolution.IsNone) {//Unresolved
          // Bind awaits the option from TryResolveRequiredModuleAsync and hands it to
          // AsyncSeqResolutionFunc. The returned async only runs when this part of the sequence is
          // enumerated.
          return FSharp.Control.AsyncSeqExtensions.asyncSeq.Bind<FSharpOption<global::Vallavan.Workspace.ResolvedModule>, global::Vallavan.Workspace.ResolvedModule>(TryResolveRequiredModuleAsync(@this, moduleRef, requiredModule), new global::ModuleResolution.WorkspaceDiscoveryClosures.AsyncSeqResolutionFunc(@this));
        }
        return FSharp.Control.AsyncSeq.empty<global::Vallavan.Workspace.ResolvedModule>();
      }
    }

    [global::System.Serializable]
    internal sealed partial class ResolveModulesTraceBody : FSharpFunc<Activity, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// Concatenates the per-entry results in sorted order, so the earliest entry that resolves is
      /// the one tryFirst takes. For example, with sorted entries A (already resolved), B (attempt
      /// gives None) and C (resolves), A and B yield nothing and C's module becomes the round's
      /// result.
      /// </summary>
      public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(Activity span)
      {
        var discoveries = @this.discoveries;
        var requiredModules = @this.requiredModules;
        var sortedRequiredModules = @this.getSortedRequiredModules();
        return FSharp.Control.AsyncSeqExtensions.asyncSeq.For<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>, global::Vallavan.Workspace.ResolvedModule>(sortedRequiredModules, new global::ModuleResolution.WorkspaceDiscoveryClosures.RequiredModuleResolver(@this));
      }
    }

    [global::System.Serializable]
    internal sealed partial class ResolveModulesAsyncFactory : FSharpFunc<Unit, global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// Creates the lazily run module sequence for one round. Using disposes the span from
      /// trace.Debug when the enumeration ends or its enumerator is disposed early.
      /// </summary>
      public override global::FSharp.Control.IAsyncEnumerable<global::Vallavan.Workspace.ResolvedModule> Invoke(Unit unit)
      {
        var builder = FSharp.Control.AsyncSeqExtensions.asyncSeq;
        // The StaticInitState guard makes sure the static fields of the agent type (the trace source
        // included) are initialised before trace.Debug is called. Below 3, FailStaticInit throws.
        if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3) {
          LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }

        return builder.Using<Activity, global::Vallavan.Workspace.ResolvedModule>(global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Debug("resolveModulesAsync"), new global::ModuleResolution.WorkspaceDiscoveryClosures.ResolveModulesTraceBody(@this));
      }
    }

    [global::System.Serializable]
    internal sealed class SuccessContinuation : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
      internal SuccessContinuation()
      {
      }

      /// <summary>
      /// Completes the activation with the unit value; F# represents unit as null, hence the null
      /// argument.
      /// </summary>
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
      {
        return AsyncActivation<Unit>.Success(ctxt, null);
      }

      /// <summary>
      /// The continuation holds no state, so one shared instance serves every call.
      /// </summary>
      internal static readonly global::ModuleResolution.WorkspaceDiscoveryClosures.SuccessContinuation Instance = new global::ModuleResolution.WorkspaceDiscoveryClosures.SuccessContinuation();
    }

    [global::System.Serializable]
    internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      internal UnitAsyncFactory()
      {
      }

      /// <summary>
      /// Returns an async that succeeds at once with unit; BindUnitComputation uses it as the step
      /// after its stored computation.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        return AsyncPrimitives.MakeAsync<Unit>(global::ModuleResolution.WorkspaceDiscoveryClosures.SuccessContinuation.Instance);
      }

      internal static readonly global::ModuleResolution.WorkspaceDiscoveryClosures.UnitAsyncFactory Instance = new global::ModuleResolution.WorkspaceDiscoveryClosures.UnitAsyncFactory();
    }

    [global::System.Serializable]
    internal sealed class BindUnitComputation : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
      public FSharpAsync<Unit> computation;
      internal BindUnitComputation(FSharpAsync<Unit> computation)
      {
        this.computation = computation;
      }

      /// <summary>
      /// Runs the stored computation, then continues with UnitAsyncFactory, so the resulting async
      /// completes with unit only after the computation has finished.
      /// </summary>
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, global::ModuleResolution.WorkspaceDiscoveryClosures.UnitAsyncFactory.Instance);
      }
    }

    [global::System.Serializable]
    internal sealed partial class ResolvedFirstHandler : FSharpFunc<FSharpOption<global::Vallavan.Workspace.ResolvedModule>, FSharpAsync<Unit>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// Handles a round's result. None means no open requirement resolved in this round, and Zero
      /// ends the closure. Some records the module as that requirement's resolution, propagates its
      /// magic dependencies, records the step, and then starts the next round.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(FSharpOption<global::Vallavan.Workspace.ResolvedModule> firstOpt)
      {
        var requiredModules = @this.requiredModules;
        if (firstOpt == null) {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        var x = firstOpt;
        var resolved = x.Value;
        @this.changeRequiredModuleStatus(global::Vallavan.Workspace.ChangeModuleStatus.NewAddResolution(resolved));
        // PropagateMagicDependencies receives a one-element list holding only the module resolved
        // in this round.
        PropagateMagicDependencies(@this, FSharpList<global::Vallavan.Workspace.ResolvedModule>.Cons(resolved, FSharpList<global::Vallavan.Workspace.ResolvedModule>.Empty));
        // The step is built from @this.requiredModules read after the status change and
        // propagation, not from the local read at the top of this method.
        var rstep = new global::Vallavan.Workspace.WorkspaceResolutionStep(@this.requiredModules, global::Vallavan.Workspace.WorkspaceResolutionEvent.NewDependency(resolved));
        // Prepending keeps the chain newest first: after rounds that resolve X and then Y, the
        // list is [step for Y; step for X].
        @this.reverseCausalChain = FSharpList<global::Vallavan.Workspace.WorkspaceResolutionStep>.Cons(rstep, @this.reverseCausalChain);
        // Starts the next round from inside this handler, so rounds repeat until one yields None.
        // Because this runs inside the Using body of ResolveRequiredModulesFactory, each round's
        // span stays open until every later round has finished.
        var computation = ResolveRequiredModulesAndAddDependenciesTransitiveClosureAsync(@this, null);
        return AsyncPrimitives.MakeAsync<Unit>(new global::ModuleResolution.WorkspaceDiscoveryClosures.BindUnitComputation(computation));
      }
    }

    [global::System.Serializable]
    internal sealed partial class BindFirstResolved : FSharpFunc<global::Microsoft.FSharp.Control.AsyncActivation<Unit>, global::Microsoft.FSharp.Control.AsyncReturn>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      public FSharpAsync<FSharpOption<global::Vallavan.Workspace.ResolvedModule>> computation;
      /// <summary>
      /// Awaits the round's first resolved module, if any, and passes the option to
      /// ResolvedFirstHandler.
      /// </summary>
      public override global::Microsoft.FSharp.Control.AsyncReturn Invoke(global::Microsoft.FSharp.Control.AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, FSharpOption<global::Vallavan.Workspace.ResolvedModule>>(ctxt, computation, new global::ModuleResolution.WorkspaceDiscoveryClosures.ResolvedFirstHandler(@this));
      }
    }

    [global::System.Serializable]
    internal sealed partial class ResolveRequiredTraceBody : FSharpFunc<Activity, FSharpAsync<Unit>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// tryFirst pulls the module sequence only up to its first element, so entries later in the
      /// sorted order are not tried in this round. It gives None when the sequence is empty.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Activity span)
      {
        var discoveries = @this.discoveries;
        var requiredModules = @this.requiredModules;
        var enumerateNextResolved = FSharp.Control.AsyncSeq.tryFirst<global::Vallavan.Workspace.ResolvedModule>(ResolveModulesAsync(@this, null));
        return AsyncPrimitives.MakeAsync<Unit>(new global::ModuleResolution.WorkspaceDiscoveryClosures.BindFirstResolved(@this, enumerateNextResolved));
      }
    }

    [global::System.Serializable]
    internal sealed partial class ResolveRequiredModulesFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      /// <summary>
      /// Wraps one round in a span named after the closure operation. Using disposes the span when
      /// the round's async finishes or fails, including any rounds that round starts.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        // Same static-initialisation guard as in ResolveModulesAsyncFactory, needed before trace
        // is read.
        if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3) {
          LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
        }

        var matchValue = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Debug("resolveRequiredModulesAndAddDependenciesTransitiveClosureAsync");
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Activity, Unit>(matchValue, new global::ModuleResolution.WorkspaceDiscoveryClosures.ResolveRequiredTraceBody(@this));
      }
    }

    /// <summary>
    /// Predicate that keeps only the dependencies isModuleImport accepts; the single shared
    /// instance holds no state.
    /// </summary>
    [global::System.Serializable]
    internal sealed class DependencyFilter : FSharpFunc<global::Vallavan.Workspace.ModuleDependency, bool>
    {
      internal DependencyFilter()
      {
      }

      public override bool Invoke(global::Vallavan.Workspace.ModuleDependency dep)
      {
        return isModuleImport(dep);
      }

      internal static readonly global::ModuleResolution.WorkspaceDiscoveryClosures.DependencyFilter Instance = new global::ModuleResolution.WorkspaceDiscoveryClosures.DependencyFilter();
    }

    [global::System.Serializable]
    internal sealed partial class PropagatedDependencySequence : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      public global::Vallavan.Workspace.Module propagatingModule;
      public Activity matchValue;
      public global::Vallavan.Workspace.ModuleRef propagatingModuleRef;
      public FSharpList<global::Vallavan.Workspace.ModuleDependency> magicDependenciesToPropagate;
      public global::Vallavan.Workspace.ModuleRef dependentModuleRef;
      public global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>> @enum;
      public global::System.Collections.Generic.IEnumerator<global::Vallavan.Workspace.ModuleDependency> enum0;
      /// <summary>
      /// State numbering shared with PropagatedDependencyGenerator: 0 not started, 1 span open, 2
      /// outer required-module enumerator open, 3 and 4 inner enumerator open, 5 finished.
      /// </summary>
      public int state;
      public global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency> current;
      public override void Close()
      {
        Exception error = null;
        while (state != 5) {
          try {
            if (state == 3 || state == 4) {
              state = 2;
              LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
            }

            if (state != 0 && state != 1 && state != 5) {
              state = 1;
              LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            }

            if (state == 1) {
              state = 5;
              LanguagePrimitives.IntrinsicFunctions.Dispose(matchValue);
            }

            state = 5;
            current = null;
          } catch (Exception ex) {
            error = ex is global::System.Runtime.CompilerServices.RuntimeWrappedException wrapped ? (Exception)wrapped.WrappedException : ex;
          }
        }

        if (error != null) {
          throw error;
        }
      }

      /// <summary>
      /// Reports whether Close has anything to dispose: only states 0 and 5 hold nothing open.
      /// </summary>
      public override bool CheckClose
      {
        get
        {
          switch (state) {
            case 0:
            case 5:
              return false;
            default:
              return true;
          }
        }
      }

      public override global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency> LastGenerated
      {
        get { return current; }
      }

      public override global::System.Collections.Generic.IEnumerator<global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency>> GetFreshEnumerator()
      {
        return new global::ModuleResolution.WorkspaceDiscoveryClosures.PropagatedDependencySequence(@this, this.propagatingModule, null, null, null, null, null, null, 0, null);
      }
    }

    [global::System.Serializable]
    internal sealed partial class PropagatedDependencyGenerator : global::Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      public Activity matchValue;
      public global::System.Collections.Generic.IEnumerator<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>> @enum;
      public global::System.Collections.Generic.IEnumerator<global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency>> enum0;
      public int state;
      public global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency> current;
      /// <summary>
      /// Advances by one element. It returns 1 with current set when it yields a pair, and 0 once
      /// every required module has been visited, after disposing the outer enumerator and the span.
      /// Each entry whose resolved module passes hasPropagatedDependencies contributes every pair
      /// from ProcessModuleDependenciesGeneratorWithDependentRef for that module.
      /// </summary>
      public override int GenerateNext(ref global::System.Collections.Generic.IEnumerable<global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency>> next)
      {
        var resumeState = state;
        // State 0, or any value outside 1 to 5, starts from scratch; 4 resumes the inner
        // enumerator after a yield; 3 only disposes it.
        var starting = resumeState < 1 || resumeState > 5;
        var resumeInner = resumeState == 4;
        var finishInner = resumeState == 3;
        if (starting) {
          if (global::Vallavan.Workspace.WorkspaceDiscoveryAgent.StaticInitState < 3) {
            LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
          }

          // The span opens on the first MoveNext, not when the sequence is created, and stays open
          // until the last element is produced or Close runs.
          matchValue = global::Vallavan.Workspace.WorkspaceDiscoveryAgent.trace.Debug("generatePropagatedDependencies");
          state = 1;
          // The state is raised after each resource is acquired, so Close knows what to dispose if
          // a later step throws.
          @enum = ((global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.RequiredModuleStatus>>)@this.requiredModules).GetEnumerator();
          state = 2;
        }

        if (starting || resumeInner || finishInner) {
          while (true) {
            if (resumeInner) {
              resumeInner = false;
              if (enum0.MoveNext()) {
                var kv = enum0.Current;
                // State 4 makes the next call resume at enum0.MoveNext after this pair has been
                // returned.
                state = 4;
                current = kv;
                return 1;
              }

              finishInner = true;
            }

            if (finishInner) {
              finishInner = false;
              state = 2;
              LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
              enum0 = null;
            }

            if (!@enum.MoveNext()) {
              break;
            }

            var moduleKV = @enum.Current;
            var requiredModule = moduleKV.Value;
            var resolution = requiredModule.Resolution;
            // Unresolved entries, and resolved modules without propagated dependencies, add no
            // pairs.
            if (resolution.IsSome) {
              var resolved = resolution.Item;
              if (hasPropagatedDependencies(resolved.Module)) {
                enum0 = ProcessModuleDependenciesGeneratorWithDependentRef(@this, resolved.Module).GetEnumerator();
                // State 3 marks enum0 as open before its first MoveNext, so Close still disposes
                // it if that call throws.
                state = 3;
                resumeInner = true;
              }
            }
          }
        }

        if (resumeState != 1 && resumeState != 5) {
          state = 1;
          LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
          @enum = null;
        }

        // A call made after the sequence has finished (state 5) skips the loop and both disposals
        // and simply returns 0 again.
        if (resumeState != 5) {
          state = 5;
          LanguagePrimitives.IntrinsicFunctions.Dispose(matchValue);
          matchValue = null;
          state = 5;
        }

        current = null;
        return 0;
      }

      /// <summary>
      /// Same disposal order and exception handling as PropagatedDependencySequence.Close, over the
      /// same state numbering.
      /// </summary>
      public override void Close()
      {
        Exception error = null;
        while (state != 5) {
          try {
            if (state == 3 || state == 4) {
              state = 2;
              LanguagePrimitives.IntrinsicFunctions.Dispose(enum0);
            }

            if (state != 0 && state != 1 && state != 5) {
              state = 1;
              LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
            }

            if (state == 1) {
              state = 5;
              LanguagePrimitives.IntrinsicFunctions.Dispose(matchValue);
            }

            state = 5;
            current = null;
          } catch (Exception ex) {
            error = ex is global::System.Runtime.CompilerServices.RuntimeWrappedException wrapped ? (Exception)wrapped.WrappedException : ex;
          }
        }

        if (error != null) {
          throw error;
        }
      }

      public override bool CheckClose
      {
        get
        {
          switch (state) {
            case 0:
            case 5:
              return false;
            default:
              return true;
          }
        }
      }

      public override global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency> LastGenerated
      {
        get { return current; }
      }

      public override global::System.Collections.Generic.IEnumerator<global::System.Tuple<global::Vallavan.Workspace.ModuleRef, global::Vallavan.Workspace.ModuleDependency>> GetFreshEnumerator()
      {
        // A new enumeration keeps only @this; state 0 reopens the span and re-enumerates
        // requiredModules from the start.
        return new global::ModuleResolution.WorkspaceDiscoveryClosures.PropagatedDependencyGenerator(@this, null, null, null, 0, null);
      }
    }

    [global::System.Serializable]
    internal sealed class PropagatedDependencyMatcher : FSharpFunc<global::Vallavan.Workspace.ModuleDependency, bool>
    {
      public global::Vallavan.Workspace.ModuleDependency propagatedDependency;
      internal PropagatedDependencyMatcher(global::Vallavan.Workspace.ModuleDependency propagatedDependency)
      {
        this.propagatedDependency = propagatedDependency;
      }

      /// <summary>
      /// Matches dependencies by Magic alone, using F# structural equality on the option, so two
      /// dependencies that both have no Magic (None) also match.
      /// </summary>
      public override bool Invoke(global::Vallavan.Workspace.ModuleDependency dep)
      {
        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<global::Vallavan.Workspace.DependencyMagic>>(dep.Magic, this.propagatedDependency.Magic);
      }
    }

    [global::System.Serializable]
    internal sealed class IndexedStepPairer : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, global::Vallavan.Workspace.WorkspaceResolutionStep, global::System.Tuple<int, global::Vallavan.Workspace.WorkspaceResolutionStep>>
    {
      internal IndexedStepPairer()
      {
      }

      /// <summary>
      /// Pairs an index with a resolution step; the two-argument FSharpFunc form lets callers pass
      /// both arguments in one Invoke.
      /// </summary>
      public override global::System.Tuple<int, global::Vallavan.Workspace.WorkspaceResolutionStep> Invoke(int i, global::Vallavan.Workspace.WorkspaceResolutionStep x)
      {
        return new global::System.Tuple<int, global::Vallavan.Workspace.WorkspaceResolutionStep>(i, x);
      }

      internal static readonly global::ModuleResolution.WorkspaceDiscoveryClosures.IndexedStepPairer Instance = new global::ModuleResolution.WorkspaceDiscoveryClosures.IndexedStepPairer();
    }

    [global::System.Serializable]
    internal sealed partial class CompleteProcessingStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public global::Vallavan.Workspace.WorkspaceDiscoveryAgent @this;
      public Activity handleProcessDependenciesSpan;
      /// <summary>
      /// Finishes the agent: completes the completion source with unit, marks the span passed in as
      /// CompletedOk, and then logs success, in that order.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        @this.completion.SetResult(null);
        SetStatus(this.handleProcessDependenciesSpan, "CompletedOk");
        // In message templates, the :l format renders the descriptor string literally, without
        // quotes.
        @this.Options.Logger.Information<string>("{agent:l} successful completion.", @this.agentDescriptor);
        _ = @this.cancelCts.Value;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
  }
}


#pragma warning restore
