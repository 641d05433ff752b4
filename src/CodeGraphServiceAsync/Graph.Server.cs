/*
 * Builds the start sequence of a GraphServerService as a chain of F# async closures, along with a
 * failure step that can follow it. ProvisionStartAsync checks that the status is Inactive and
 * registers a cancellation handler for the length of the run. It then passes the run's
 * cancellation token through three asynchronous stages: creating activation data, creating a
 * server configuration, and activating the server to get a process token. Each Bind* class runs
 * one FSharpAsync and hands its result to the matching *Continuation, which writes that result
 * onto the service, moves the shared status relay forward (Provisioning, Activating, Active) and
 * starts the next stage. The last continuation builds the SPARQL and graph HTTP clients, starts
 * commit analysis in the background and answers the reply. DelayedFailureAsync marks the service
 * Failed, with an optional exception, and records any exception raised while doing so instead of
 * letting it propagate.
 */
namespace CodeGraphServiceAsync {
internal static partial class AsyncClosures {
    /// <summary>
    /// Sets the service status to Failed and then continues into a deactivation step.
    /// DelayedFailureAsync passes it to Delay, so the status change happens when the async starts
    /// running, not when the closure is created.
    /// </summary>
    [System.Serializable]
    internal sealed class FailureStatusAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      /// <summary>
      /// F# option holding the failure cause. A null reference is None, in which case the status
      /// becomes Failed with no exception attached.
      /// </summary>
      public Microsoft.FSharp.Core.FSharpOption<System.Exception> error;
      internal FailureStatusAsync(global::Vallavan.Graph.Server.GraphServerService @this, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, Microsoft.FSharp.Core.FSharpOption<System.Exception> error) { this.@this = @this; this.progress = progress; this.error = error; }
      /// <summary>
      /// The status write happens inside Invoke itself, before any part of the returned async runs.
      /// Only the deactivation is left for the returned async to perform.
      /// </summary>
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> setFailed;
        // FSharpOption represents None as null, so this null test separates Some(exception) from
        // None.
        if (error != null) {
          System.Exception exception = error.Value;
          // Stores the exception together with the Failed status. The third argument is passed as
          // null, which is None for an option parameter.
          @this.status.Set(global::Vallavan.Graph.CodeGraphStatus.Failed, Microsoft.FSharp.Core.FSharpOption<System.Exception>.Some(exception), null);
          // setFailed is an async that completes at once with unit. It exists only to be the first
          // step bound below; the real work of this branch was the Set call above.
          setFailed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        } else {
          // Same Failed status, but with None for both optional arguments, so the relay records no
          // exception for this failure.
          @this.status.Set(global::Vallavan.Graph.CodeGraphStatus.Failed, null, null);
          setFailed = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // Wrapping in Delay means DeactivateWithProgress is invoked only when the returned async
        // reaches this point, not while this closure is building it. The step captures the same
        // service and progress sink.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> deactivate = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new AsyncClosures.DeactivateWithProgress(@this, progress));
        // The continuation holds the delayed deactivation. BindAfterDeactivate receives it
        // together with setFailed, and MakeAsync turns the pair into the single async that this
        // Invoke returns.
        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> continuation = new AsyncClosures.ReturnAfterDeactivate(deactivate);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncClosures.BindAfterDeactivate(setFailed, continuation));
      }
      
    }
    
    /// <summary>
    /// Exception handler for TryWithAsync. Every exception that reaches it is added to the status
    /// relay and answered with Some of an empty async. That tells TryWith the exception is handled,
    /// so the guarded step completes with unit instead of faulting.
    /// </summary>
    [System.Serializable]
    internal sealed class ExceptionRecorder : Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      internal ExceptionRecorder(global::Vallavan.Graph.Server.GraphServerService @this) { this.@this = @this; }
      public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception x) {
        // The exception is kept on the relay, where it sits next to whatever status was set before
        // the throw.
        @this.status.addException(x);
        return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
      }
      
    }
    
    /// <summary>
    /// Runs computation under AsyncPrimitives.TryWith in the activation context it is given, with a
    /// fresh ExceptionRecorder over the same service as the handler.
    /// </summary>
    [System.Serializable]
    internal sealed class TryWithAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      /// <summary>
      /// The async being guarded. In DelayedFailureAsync this is the delayed FailureStatusAsync, so
      /// both the status write and the deactivation fall under the handler.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
      internal TryWithAsync(global::Vallavan.Graph.Server.GraphServerService @this, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new AsyncClosures.ExceptionRecorder(@this));
      }
      
    }
    
    /// <summary>
    /// Entry point of the failure path. It builds the delayed FailureStatusAsync and guards it with
    /// TryWithAsync, so an exception raised while setting Failed or deactivating is recorded on the
    /// status relay rather than thrown to the caller.
    /// </summary>
    [System.Serializable]
    internal sealed class DelayedFailureAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public Microsoft.FSharp.Core.FSharpOption<System.Exception> error;
      internal DelayedFailureAsync(global::Vallavan.Graph.Server.GraphServerService @this, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, Microsoft.FSharp.Core.FSharpOption<System.Exception> error) { this.@this = @this; this.progress = progress; this.error = error; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        // Delay postpones the FailureStatusAsync closure, whose Invoke performs the status write.
        // That keeps the write inside the TryWith guard; calling the closure directly here would
        // run it while this method builds the async, outside the handler.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> failureStatus = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new AsyncClosures.FailureStatusAsync(@this, progress, error));
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncClosures.TryWithAsync(@this, failureStatus));
      }
      
    }
    
    /// <summary>
    /// Cancellation handler registered by ProvisionStartAsync. If the start run is cancelled while
    /// the registration is live, it runs the async that StartWithProgressAsync returns for this
    /// service and progress sink, with None as the third argument.
    /// </summary>
    [System.Serializable]
    internal sealed class SynchronousProvisionRunner : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      internal SynchronousProvisionRunner(global::Vallavan.Graph.Server.GraphServerService @this, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress) { this.@this = @this; this.progress = progress; }
      public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
        // The third argument is null, meaning None for the option parameter.
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> cleanup = AsyncClosures.StartWithProgressAsync(@this, progress, null);
        // The handler's type returns plain unit, so the async must run to completion here.
        // RunSynchronously, with None for both timeout and token, blocks the thread that signalled
        // the cancellation until it finishes.
        return Microsoft.FSharp.Control.FSharpAsync.RunSynchronously<Microsoft.FSharp.Core.Unit>(cleanup, null, null);
      }
      
    }
    
    /// <summary>
    /// Turns translator progress reports into the Provisioning1 case of CodeGraphStartProgressInfo
    /// and forwards them to the caller's sink. System.Progress posts each callback to the
    /// SynchronizationContext captured at construction, or to the thread pool, so reports can
    /// arrive after the status has already moved on.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class TranslatorProgressForwarder {
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public TranslatorProgressForwarder(System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress) {
        this.progress = progress;
      }
      
      internal void Invoke(global::Vallavan.Graph.WorkspaceCodeGraphTranslatorProgress x) {
        // Progress is captured once at construction, so every report from this forwarder goes to
        // the same sink.
        progress.Report(global::Vallavan.Graph.CodeGraphStartProgressInfo.NewProvisioning1(x));
      }
      
    }
    
    /// <summary>
    /// Wraps ProgressInfo reports from configuration creation into the Provisioning2 case, keeping
    /// them apart from translator reports while the service is still Provisioning.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ProvisioningProgressForwarder {
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public ProvisioningProgressForwarder(System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress) {
        this.progress = progress;
      }
      
      internal void Invoke(global::Vallavan.Basis.ProgressInfo x) {
        progress.Report(global::Vallavan.Graph.CodeGraphStartProgressInfo.NewProvisioning2(x));
      }
      
    }
    
    /// <summary>
    /// Wraps ProgressInfo reports from server activation into the Activating case.
    /// ApplyConfigurationContinuation builds this forwarder right after setting the Activating
    /// status.
    /// </summary>
    [System.Serializable]
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
    internal sealed class ActivatingProgressForwarder {
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public ActivatingProgressForwarder(System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress) {
        this.progress = progress;
      }
      
      internal void Invoke(global::Vallavan.Basis.ProgressInfo x) {
        progress.Report(global::Vallavan.Graph.CodeGraphStartProgressInfo.NewActivating(x));
      }
      
    }
    
    /// <summary>
    /// Last step of a successful start. It stores the process token, builds the SPARQL and graph
    /// clients from the stored configuration, starts commit analysis, sets Active and answers the
    /// reply. The order of these steps matters: the reply is answered only after everything else is
    /// stored.
    /// </summary>
    [System.Serializable]
    internal sealed class ProcessTokenContinuation : Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Basis.ProcessToken, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.Threading.CancellationToken cancellationToken;
      public global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData;
      internal ProcessTokenContinuation(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.Threading.CancellationToken cancellationToken, global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData) { this.@this = @this; this.reply = reply; this.cancellationToken = cancellationToken; this.newActivationData = newActivationData; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Basis.ProcessToken newProcessToken) {
        // The token is stored before anything else. If a later line here throws, the service still
        // holds the token of the process that was activated.
        @this.serverProcessToken = Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Basis.ProcessToken>.Some(newProcessToken);
        global::Vallavan.Graph.Server.SparqlHttpClient sparqlClient;
        // configuration is Some at this point because ApplyConfigurationContinuation stored it
        // earlier in the same chain. Reaching this code without that step would mean calling Value
        // on a null (None) option.
        global::Vallavan.Graph.Server.GraphServerConfiguration configuration = @this.configuration.Value;
        sparqlClient = new global::Vallavan.Graph.Server.SparqlHttpClient(new System.Uri(configuration.ServerUri, configuration.datasetName + "/query"), @this.logger);
        @this.sparqlClient = Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Graph.Server.SparqlHttpClient>.Some(sparqlClient);
        global::Vallavan.Graph.Server.GraphHttpClient graphClient;
        // The graph client gets an HttpClient of its own, created here on each activation.
        System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();
        // 10 minutes is 600 seconds, replacing HttpClient's default timeout of 100 seconds. The
        // setting applies only to this graph client's requests.
        httpClient.Timeout = System.TimeSpan.FromMinutes(10.0);
        // Reads the same stored configuration as the SPARQL client above, so both clients target
        // the same server and dataset.
        global::Vallavan.Graph.Server.GraphServerInfo serverInfo = new global::Vallavan.Graph.Server.GraphServerInfo(@this.configuration.Value.ServerUri, @this.configuration.Value.datasetName);
        graphClient = new global::Vallavan.Graph.Server.GraphHttpClient(httpClient, serverInfo, @this.logger);
        @this.graphClient = Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Graph.Server.GraphHttpClient>.Some(graphClient);
        global::Vallavan.Graph.Server.GraphServerService service = @this;
        // The linked source is cancelled when the start run's token is cancelled, or when this
        // source is cancelled directly. That lets analysis be stopped on its own without touching
        // the start token.
        System.Threading.CancellationTokenSource analysisCancellation = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // Runs commit analysis with the new SPARQL client over the workspace graph index from the
        // activation data. StartAsTask starts it at once and nothing awaits it here, so the status
        // turns Active and the reply is sent while analysis may still be running.
        System.Threading.Tasks.Task<System.Collections.Immutable.ImmutableArray<global::Vallavan.Graph.CommitAnalysisResult>> analysisTask = Microsoft.FSharp.Control.FSharpAsync.StartAsTask<System.Collections.Immutable.ImmutableArray<global::Vallavan.Graph.CommitAnalysisResult>>(global::Vallavan.Graph.Server.GraphServerUtils.commitAnalysisAsync(sparqlClient, newActivationData.workspaceGraphIndex), null, Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken>.Some(analysisCancellation.Token));
        // Task and cancellation source are stored as one pair, so code reading commitAnalysis can
        // both await the results and cancel the run.
        service.commitAnalysis = Microsoft.FSharp.Core.FSharpOption<System.Tuple<System.Threading.Tasks.Task<System.Collections.Immutable.ImmutableArray<global::Vallavan.Graph.CommitAnalysisResult>>, System.Threading.CancellationTokenSource>>.Some(new System.Tuple<System.Threading.Tasks.Task<System.Collections.Immutable.ImmutableArray<global::Vallavan.Graph.CommitAnalysisResult>>, System.Threading.CancellationTokenSource>(analysisTask, analysisCancellation));
        // Active is set only after the token, both clients and the analysis are stored on the
        // service.
        @this.status.Set(global::Vallavan.Graph.CodeGraphStatus.Active, null, null);
        // The reply carries unit. In this chain, this is the only place the reply is answered.
        reply.Ok(null);
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
      
    }
    
    /// <summary>
    /// Runs the activation async and passes its ProcessToken to ProcessTokenContinuation. Under
    /// AsyncPrimitives.Bind, an exception or cancellation in the activation goes to ctxt and the
    /// continuation does not run.
    /// </summary>
    [System.Serializable]
    internal sealed class BindProcessTokenAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.Threading.CancellationToken cancellationToken;
      public global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Basis.ProcessToken> computation;
      internal BindProcessTokenAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.Threading.CancellationToken cancellationToken, global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData, Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Basis.ProcessToken> computation) { this.@this = @this; this.reply = reply; this.cancellationToken = cancellationToken; this.newActivationData = newActivationData; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, global::Vallavan.Basis.ProcessToken>(ctxt, computation, new AsyncClosures.ProcessTokenContinuation(@this, reply, cancellationToken, newActivationData));
      }
      
    }
    
    /// <summary>
    /// Receives the created server configuration, stores it, sets Activating and starts server
    /// activation. The reply, token and activation data are carried forward to the final step.
    /// </summary>
    [System.Serializable]
    internal sealed class ApplyConfigurationContinuation : Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Server.GraphServerConfiguration, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public System.Threading.CancellationToken cancellationToken;
      public global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData;
      internal ApplyConfigurationContinuation(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, System.Threading.CancellationToken cancellationToken, global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData) { this.@this = @this; this.reply = reply; this.progress = progress; this.cancellationToken = cancellationToken; this.newActivationData = newActivationData; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Graph.Server.GraphServerConfiguration newConfiguration) {
        // Stored before activation starts, because ProcessTokenContinuation later reads
        // configuration.Value instead of receiving the configuration as an argument.
        @this.configuration = Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Graph.Server.GraphServerConfiguration>.Some(newConfiguration);
        @this.status.Set(global::Vallavan.Graph.CodeGraphStatus.Activating, null, null);
        // Activation progress is forwarded as Activating reports. Like the other System.Progress
        // instances, it delivers them through the context captured here.
        System.Progress<global::Vallavan.Basis.ProgressInfo> activatingProgress = new System.Progress<global::Vallavan.Basis.ProgressInfo>(new System.Action<global::Vallavan.Basis.ProgressInfo>(new AsyncClosures.ActivatingProgressForwarder(progress).Invoke));
        // activateAsync gets the new configuration, the server settings from the service options,
        // the progress adapter and the logger. The ProcessToken it produces is bound next.
        Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Basis.ProcessToken> activation = global::Vallavan.Graph.Server.GraphServerUtils.activateAsync(newConfiguration, @this.options.ServerSettings, activatingProgress, @this.logger);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncClosures.BindProcessTokenAsync(@this, reply, cancellationToken, newActivationData, activation));
      }
      
    }
    
    /// <summary>
    /// Runs configuration creation and hands the resulting GraphServerConfiguration to
    /// ApplyConfigurationContinuation, carrying the reply, progress sink, run token and activation
    /// data forward unchanged.
    /// </summary>
    [System.Serializable]
    internal sealed class BindConfigurationAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public System.Threading.CancellationToken cancellationToken;
      public global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Graph.Server.GraphServerConfiguration> computation;
      internal BindConfigurationAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, System.Threading.CancellationToken cancellationToken, global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData, Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Graph.Server.GraphServerConfiguration> computation) { this.@this = @this; this.reply = reply; this.progress = progress; this.cancellationToken = cancellationToken; this.newActivationData = newActivationData; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, global::Vallavan.Graph.Server.GraphServerConfiguration>(ctxt, computation, new AsyncClosures.ApplyConfigurationContinuation(@this, reply, progress, cancellationToken, newActivationData));
      }
      
    }
    
    /// <summary>
    /// Receives the activation data, stores it on the service and starts configuration creation. It
    /// keeps newActivationData in the chain because the last step needs its workspaceGraphIndex.
    /// </summary>
    [System.Serializable]
    internal sealed class ApplyActivationDataContinuation : Microsoft.FSharp.Core.FSharpFunc<global::Vallavan.Graph.Server.GraphServerServiceActivationData, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public System.Threading.CancellationToken cancellationToken;
      public System.Progress<global::Vallavan.Basis.ProgressInfo> configProgress;
      internal ApplyActivationDataContinuation(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, System.Threading.CancellationToken cancellationToken, System.Progress<global::Vallavan.Basis.ProgressInfo> configProgress) { this.@this = @this; this.reply = reply; this.progress = progress; this.cancellationToken = cancellationToken; this.configProgress = configProgress; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(global::Vallavan.Graph.Server.GraphServerServiceActivationData newActivationData) {
        // Stored before configuration creation starts, so the service holds the activation data
        // even if a later stage fails.
        @this.activationData = Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Graph.Server.GraphServerServiceActivationData>.Some(newActivationData);
        // Configuration is built from the service id, the graphData of the new activation data,
        // the loader settings and the configProgress adapter. That adapter was made earlier in
        // ProvisionContinuation and is only used from this point on.
        Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Graph.Server.GraphServerConfiguration> createConfiguration = global::Vallavan.Graph.Server.GraphServerUtils.createConfigurationAsync(@this.serviceId, newActivationData.graphData, @this.options.LoaderSettings, configProgress, @this.logger);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncClosures.BindConfigurationAsync(@this, reply, progress, cancellationToken, newActivationData, createConfiguration));
      }
      
    }
    
    /// <summary>
    /// Runs activation data creation and passes its result to ApplyActivationDataContinuation.
    /// configProgress travels with it, unused until configuration creation begins.
    /// </summary>
    [System.Serializable]
    internal sealed class BindActivationDataAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public System.Threading.CancellationToken cancellationToken;
      public System.Progress<global::Vallavan.Basis.ProgressInfo> configProgress;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Graph.Server.GraphServerServiceActivationData> computation;
      internal BindActivationDataAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, System.Threading.CancellationToken cancellationToken, System.Progress<global::Vallavan.Basis.ProgressInfo> configProgress, Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Graph.Server.GraphServerServiceActivationData> computation) { this.@this = @this; this.reply = reply; this.progress = progress; this.cancellationToken = cancellationToken; this.configProgress = configProgress; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, global::Vallavan.Graph.Server.GraphServerServiceActivationData>(ctxt, computation, new AsyncClosures.ApplyActivationDataContinuation(@this, reply, progress, cancellationToken, configProgress));
      }
      
    }
    
    /// <summary>
    /// First stage once the run's cancellation token is known. It sets Provisioning, builds the two
    /// provisioning progress adapters and starts activation data creation.
    /// </summary>
    [System.Serializable]
    internal sealed class ProvisionContinuation : Microsoft.FSharp.Core.FSharpFunc<System.Threading.CancellationToken, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public global::Vallavan.Graph.CodeGraphDetail detail;
      internal ProvisionContinuation(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, global::Vallavan.Graph.CodeGraphDetail detail) { this.@this = @this; this.reply = reply; this.progress = progress; this.detail = detail; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.Threading.CancellationToken cancellationToken) {
        // Provisioning is set only after the Inactive check and the cancellation registration in
        // ProvisionStartAsync have completed.
        @this.status.Set(global::Vallavan.Graph.CodeGraphStatus.Provisioning, null, null);
        // Translator progress becomes Provisioning1 reports and is passed straight into activation
        // data creation below.
        System.Progress<global::Vallavan.Graph.WorkspaceCodeGraphTranslatorProgress> translatorProgress = new System.Progress<global::Vallavan.Graph.WorkspaceCodeGraphTranslatorProgress>(new System.Action<global::Vallavan.Graph.WorkspaceCodeGraphTranslatorProgress>(new AsyncClosures.TranslatorProgressForwarder(progress).Invoke));
        // Built now but consumed later by createConfigurationAsync. It reports as Provisioning2,
        // so configuration progress stays distinct from translator progress.
        System.Progress<global::Vallavan.Basis.ProgressInfo> configProgress = new System.Progress<global::Vallavan.Basis.ProgressInfo>(new System.Action<global::Vallavan.Basis.ProgressInfo>(new AsyncClosures.ProvisioningProgressForwarder(progress).Invoke));
        // Activation data is created from the service id, the requested detail, the full options,
        // the service counter and the translator progress adapter.
        Microsoft.FSharp.Control.FSharpAsync<global::Vallavan.Graph.Server.GraphServerServiceActivationData> createActivationData = global::Vallavan.Graph.Server.GraphServerUtils.createActivationDataAsync(@this.serviceId, detail, @this.options, @this.counter, translatorProgress, @this.logger);
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncClosures.BindActivationDataAsync(@this, reply, progress, cancellationToken, configProgress, createActivationData));
      }
      
    }
    
    /// <summary>
    /// Reads the cancellation token of the current async run and gives it to ProvisionContinuation.
    /// From there it is threaded down to the commit analysis link.
    /// </summary>
    [System.Serializable]
    internal sealed class BindCancellationTokenAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public global::Vallavan.Graph.CodeGraphDetail detail;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<System.Threading.CancellationToken> computation;
      internal BindCancellationTokenAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, global::Vallavan.Graph.CodeGraphDetail detail, Microsoft.FSharp.Control.FSharpAsync<System.Threading.CancellationToken> computation) { this.@this = @this; this.reply = reply; this.progress = progress; this.detail = detail; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        // If reading the token fails or the run is cancelled, Bind sends that outcome to ctxt and
        // provisioning never starts.
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, System.Threading.CancellationToken>(ctxt, computation, new AsyncClosures.ProvisionContinuation(@this, reply, progress, detail));
      }
      
    }
    
    /// <summary>
    /// Body that runs inside the Using scope. It reads the run's cancellation token and continues
    /// with BindCancellationTokenAsync; disposing the scope is left to the Using in
    /// UsingScopeAsync.
    /// </summary>
    [System.Serializable]
    internal sealed class DisposeScopeContinuation : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public global::Vallavan.Graph.CodeGraphDetail detail;
      internal DisposeScopeContinuation(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, global::Vallavan.Graph.CodeGraphDetail detail) { this.@this = @this; this.reply = reply; this.progress = progress; this.detail = detail; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.IDisposable scope) {
        // Async.CancellationToken yields the token of the workflow currently running, not a new
        // one.
        Microsoft.FSharp.Control.FSharpAsync<System.Threading.CancellationToken> getCancellationToken = Microsoft.FSharp.Control.FSharpAsync.CancellationToken;
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncClosures.BindCancellationTokenAsync(@this, reply, progress, detail, getCancellationToken));
      }
      
    }
    
    /// <summary>
    /// Runs the rest of the start chain under Using with the OnCancel registration. The
    /// registration is disposed when that chain completes, fails or is cancelled, so the
    /// cancellation handler covers only the start sequence.
    /// </summary>
    [System.Serializable]
    internal sealed class UsingScopeAsync : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public global::Vallavan.Graph.CodeGraphDetail detail;
      internal UsingScopeAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, global::Vallavan.Graph.CodeGraphDetail detail) { this.@this = @this; this.reply = reply; this.progress = progress; this.detail = detail; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(System.IDisposable scope) {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Using<System.IDisposable, Microsoft.FSharp.Core.Unit>(scope, new AsyncClosures.DisposeScopeContinuation(@this, reply, progress, detail));
      }
      
    }
    
    /// <summary>
    /// Obtains the IDisposable cancellation registration and hands it to UsingScopeAsync, so the
    /// registration is in place before any status change past Inactive.
    /// </summary>
    [System.Serializable]
    internal sealed class BindDisposableAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public global::Vallavan.Graph.CodeGraphDetail detail;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Control.FSharpAsync<System.IDisposable> computation;
      internal BindDisposableAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, global::Vallavan.Graph.CodeGraphDetail detail, Microsoft.FSharp.Control.FSharpAsync<System.IDisposable> computation) { this.@this = @this; this.reply = reply; this.progress = progress; this.detail = detail; this.computation = computation; }
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, System.IDisposable>(ctxt, computation, new AsyncClosures.UsingScopeAsync(@this, reply, progress, detail));
      }
      
    }
    
    /// <summary>
    /// Start of provisioning for the given detail. It checks the status and registers
    /// SynchronousProvisionRunner as the cancellation handler, then hands the registration to
    /// BindDisposableAsync, which runs the remaining stages inside it.
    /// </summary>
    [System.Serializable]
    internal sealed class ProvisionStartAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      public global::Vallavan.Graph.Server.GraphServerService @this;
      public global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
      public System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress;
      public global::Vallavan.Graph.CodeGraphDetail detail;
      internal ProvisionStartAsync(global::Vallavan.Graph.Server.GraphServerService @this, global::Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<global::Vallavan.Graph.CodeGraphStartProgressInfo> progress, global::Vallavan.Graph.CodeGraphDetail detail) { this.@this = @this; this.reply = reply; this.progress = progress; this.detail = detail; }
      public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
        // The relay is read once into a local, and its Current value is compared just below.
        global::Vallavan.Graph.CodeGraphStatusRelay statusRelay = @this.status;
        global::Vallavan.Graph.CodeGraphStatus expected = global::Vallavan.Graph.CodeGraphStatus.Inactive;
        // Compares Inactive, the expected status, with the relay's current one through
        // CodeGraphServiceStatusAssertionException.Assert. This happens before any field is
        // written or any status is set in this chain.
        global::Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(expected, statusRelay.Current);
        // Async.OnCancel produces an async that registers the handler and returns the
        // registration. The handler runs only if the run is cancelled while that registration is
        // still live.
        Microsoft.FSharp.Control.FSharpAsync<System.IDisposable> cancelRegistration = Microsoft.FSharp.Control.FSharpAsync.OnCancel(new AsyncClosures.SynchronousProvisionRunner(@this, progress));
        return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncClosures.BindDisposableAsync(@this, reply, progress, detail, cancelRegistration));
      }
      
    }
    
    /// <summary>
    /// Completes the given activation context at once with unit, the value F# uses for an empty
    /// async step.
    /// </summary>
    [System.Serializable]
    internal sealed class SuccessContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
      [System.Diagnostics.DebuggerNonUserCode()]
      internal SuccessContinuation() {
      }
      
      public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
        return Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>.Success(ctxt, null);
      }
      
      /// <summary>
      /// The closure captures no state, so one instance, created in the static constructor, is
      /// shared by every use.
      /// </summary>
      internal static readonly AsyncClosures.SuccessContinuation Instance;
      static SuccessContinuation() {
        AsyncClosures.SuccessContinuation.Instance = new AsyncClosures.SuccessContinuation();
      }
    }
    
    [System.Serializable]
    internal sealed partial class NoOpAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
      /// <summary>
      /// Parameterless constructor: this closure captures no service, reply or progress sink.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode()]
      internal NoOpAsync() {
      }
    }
}
}
