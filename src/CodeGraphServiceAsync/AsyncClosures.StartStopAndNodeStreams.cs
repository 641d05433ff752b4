/*
 * Provides the steps of three kinds of GraphServerService requests as FSharpFunc objects that the
 * F# async primitives call: start-failure recovery, deactivation, and streaming flow node ids or
 * node paths through channels. Most step classes hold the service (@this), the caller's Reply and
 * an inner computation. Their Invoke passes these to AsyncPrimitives.Bind or TryWith, so a later
 * step runs after the inner one or an exception filter handles its failure. Deactivation and both
 * streaming requests first assert that the status relay reports Active. The streaming steps start
 * a child computation that writes into an unbounded channel, then reply with the channel's reader
 * without waiting for the writing to finish.
 */
using System;
using Microsoft.FSharp.Core;

namespace CodeGraphServiceAsync;

internal static partial class AsyncClosures
{
  internal sealed partial class NoOpAsync: FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    /// <summary>
    /// Each call wraps the shared SuccessContinuation instance in a new async and ignores the unit
    /// argument. AsyncBindStep uses this as the step that follows its bound computation.
    /// </summary>
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg24) =>
      Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(AsyncClosures.SuccessContinuation.Instance);
    
    /// <summary>
    /// Invoke reads no fields, so one instance serves every AsyncBindStep and no new continuation
    /// object is allocated per bind.
    /// </summary>
    internal static readonly NoOpAsync ReturnUnitInstance = new NoOpAsync();
  }
  
  /// <summary>
  /// Async body that runs the held computation and then continues with the async built by
  /// NoOpAsync, so the computation's unit result is discarded. StartFailureHandler uses it to run
  /// the recovery returned by StartWithProgressAsync under the handler's activation.
  /// </summary>
  [Serializable]
  internal sealed class AsyncBindStep: FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    /// <summary>
    /// The computation to bind. It is set once in the constructor and bound again on every Invoke.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal AsyncBindStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) => this.computation = computation;
    
    /// <summary>
    /// Bind runs the computation under the given activation and calls NoOpAsync only if it
    /// succeeds. An exception takes the activation's exception path and skips the continuation.
    /// </summary>
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
      Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, AsyncClosures.NoOpAsync.ReturnUnitInstance);
  }
  
  [Serializable]
  internal sealed partial class StartFailureHandler: FSharpFunc<System.Exception, FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>>
  {
    /// <summary>
    /// Captured per start request: the service and the progress sink, both forwarded to
    /// StartWithProgressAsync, and the Reply that every failure completes.
    /// </summary>
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
    public System.IProgress<Vallavan.Graph.CodeGraphStartProgressInfo> progress;
    internal StartFailureHandler(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<Vallavan.Graph.CodeGraphStartProgressInfo> progress) { this.@this = @this; this.reply = reply; this.progress = progress; }
    
    /// <summary>
    /// Exception filter for TryWithStartStep. Both branches return Some, so every exception that
    /// reaches it counts as handled and is not rethrown. The branches differ only in which async
    /// runs next.
    /// </summary>
    public override FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception x)
    {
      {
        // For a status assertion failure the caller gets the exception and an empty async (Zero)
        // is returned. No recovery runs, and this handler does not touch the status.
        if (x is Vallavan.Graph.CodeGraphServiceStatusAssertionException)
        {
          Vallavan.Graph.CodeGraphServiceStatusAssertionException a =
            (Vallavan.Graph.CodeGraphServiceStatusAssertionException)x;
          
          reply.Fail(a);
          
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> e = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          
          return FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(e);
        }
      }
      
      // Every other exception type reaches this point.
      System.Exception a_1 = x;
      
      reply.Fail(a_1);
      
      // Unlike the status assertion case, any other start failure is reported to the caller first
      // and then passed with the exception to StartWithProgressAsync, which runs as the rest of the recovery.
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> d = AsyncClosures.StartWithProgressAsync(@this, progress, FSharpOption<System.Exception>.Some(a_1));
      
      // The recovery is wrapped with AsyncBindStep instead of being returned directly, so it is
      // followed by NoOpAsync. An exception raised by the recovery is not caught by this handler,
      // because TryWith guards only the original computation.
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> e_1 =
        Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AsyncBindStep(d));
      
      return FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(e_1);
    }
  }
  
  [Serializable]
  internal sealed partial class TryWithStartStep: FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    /// <summary>
    /// The same captured values as StartFailureHandler, plus the start computation that the handler
    /// guards.
    /// </summary>
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
    public System.IProgress<Vallavan.Graph.CodeGraphStartProgressInfo> progress;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    internal TryWithStartStep(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<Vallavan.Graph.CodeGraphStartProgressInfo> progress, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.reply = reply; this.progress = progress; this.computation = computation; }
    
    /// <summary>
    /// A new StartFailureHandler is built from the captured fields on each Invoke, so the handler
    /// fails the same Reply and forwards the same progress as this step.
    /// </summary>
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
      Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new StartFailureHandler(@this, reply, progress));
  }
  
  [Serializable]
  internal sealed partial class MarkInactiveAndReply: FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    /// <summary>
    /// The service whose status is set, and the deactivation Reply that is completed with Ok.
    /// </summary>
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
    internal MarkInactiveAndReply(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.reply = reply; }
    
    /// <summary>
    /// Runs only after deactivation has succeeded. The status is set to Inactive with no exception
    /// before the reply is completed, so when Ok is sent the relay already reports Inactive.
    /// Ok(null) passes unit, which F# represents as null.
    /// </summary>
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg25)
    {
      @this.status.Set(Vallavan.Graph.CodeGraphStatus.Inactive, null, null);
      
      reply.Ok(null);
      
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  
  [Serializable]
  internal sealed partial class AfterDeactivateStep: FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    /// <summary>
    /// The captured service and Reply are handed on unchanged to MarkInactiveAndReply.
    /// </summary>
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    internal AfterDeactivateStep(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.reply = reply; this.computation = computation; }
    
    /// <summary>
    /// Bind runs the deactivation computation and calls MarkInactiveAndReply only if it succeeds.
    /// If deactivation throws, this step neither moves the status away from Deactivating nor sends
    /// Ok.
    /// </summary>
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
      Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, new MarkInactiveAndReply(@this, reply));
  }
  
  [Serializable]
  internal sealed partial class DeactivateAsyncFunc: FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
    public System.IProgress<Vallavan.Basis.ProgressInfo> progress;
    internal DeactivateAsyncFunc(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, System.IProgress<Vallavan.Basis.ProgressInfo> progress) { this.@this = @this; this.reply = reply; this.progress = progress; }
    
    /// <summary>
    /// Deactivation starts only from Active. Assert receives the expected Active and the relay's
    /// current value before anything changes, so if it throws, the status stays as it was and
    /// DeactivateAndResetStateAsync is never called.
    /// </summary>
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
    {
      Vallavan.Graph.CodeGraphStatusRelay codeGraphStatus = @this.status;
      
      Vallavan.Graph.CodeGraphStatus b = Vallavan.Graph.CodeGraphStatus.Active;
      
      Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(b, codeGraphStatus.Current);
      
      // Deactivating is set here, before DeactivateAndResetStateAsync is even called and before
      // the returned async runs.
      @this.status.Set(Vallavan.Graph.CodeGraphStatus.Deactivating, null, null);
      
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> c = @this.DeactivateAndResetStateAsync(progress);
      
      // The returned async runs the deactivation and then MarkInactiveAndReply. No step in this
      // chain fails the Reply, so the caller learns of a failing deactivation only through an
      // enclosing exception handler.
      return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new AfterDeactivateStep(@this, reply, c));
    }
  }
  
  /// <summary>
  /// Exception filter that fails the caller's Reply with any exception. Unless the exception is a
  /// status assertion failure, it also moves the status to Failed with the exception attached.
  /// Unlike StartFailureHandler, it starts no recovery.
  /// </summary>
  [Serializable]
  internal sealed class FailureStatusHandler: FSharpFunc<System.Exception, FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>>
  {
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
    internal FailureStatusHandler(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply) { this.@this = @this; this.reply = reply; }
    
    public override FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception x)
    {
      {
        // An assertion failure is reported to the caller only. The status is not set to Failed and
        // no exception is stored in the relay.
        if (x is Vallavan.Graph.CodeGraphServiceStatusAssertionException)
        {
          Vallavan.Graph.CodeGraphServiceStatusAssertionException a =
            (Vallavan.Graph.CodeGraphServiceStatusAssertionException)x;
          
          reply.Fail(a);
          
          Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> d =
            Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          
          return FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(d);
        }
      }
      
      System.Exception a_1 = x;
      
      reply.Fail(a_1);
      
      // Any other exception both fails the reply and stores the exception in the relay with status
      // Failed. The handler still returns Some, so the exception does not propagate past TryWith.
      @this.status.Set(Vallavan.Graph.CodeGraphStatus.Failed, FSharpOption<System.Exception>.Some(a_1), null);
      
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> d_1 =
        Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      
      return FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(d_1);
    }
  }
  
  [Serializable]
  internal sealed partial class TryWithFailureStep: FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    internal TryWithFailureStep(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<Microsoft.FSharp.Core.Unit> reply, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) { this.@this = @this; this.reply = reply; this.computation = computation; }
    
    /// <summary>
    /// Guards the computation with a fresh FailureStatusHandler built from the captured service and
    /// Reply.
    /// </summary>
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
      Microsoft.FSharp.Control.AsyncPrimitives.TryWith<Microsoft.FSharp.Core.Unit>(ctxt, computation, new FailureStatusHandler(@this, reply));
  }
  
  /// <summary>
  /// Maps one Flow row of the SPARQL JSON result to a one-element async sequence of its node id, so
  /// that AsyncSeq.collect can flatten rows into ids. Example: a row whose NodeUri parses to 42
  /// yields just 42, whether or not LabelUri parses.
  /// </summary>
  [Serializable]
  internal sealed class FlowToIntSeq: FSharpFunc<Vallavan.Graph.JsonShapes.Flow, FSharp.Control.IAsyncEnumerable<int>>
  {
    [System.Diagnostics.DebuggerNonUserCode]
    internal FlowToIntSeq() {}
    
    public override FSharp.Control.IAsyncEnumerable<int> Invoke(Vallavan.Graph.JsonShapes.Flow tempResult)
    {
      // A row with both a node id in NodeUri and a label in LabelUri yields the id alone; the label is
      // matched but not used.
      FSharpValueOption<int> b = Vallavan.Graph.Rdf.RdfUriActivePatterns.Uri2NaturalResId(tempResult.NodeUri);
      
      if (b.IsSome)
      {
        FSharpValueOption<Vallavan.Graph.NodeLabel> b_1 =
          Vallavan.Graph.Rdf.RdfUriActivePatterns.Uri2Label(tempResult.LabelUri);
        
        if (b_1.IsSome)
        {
          Vallavan.Graph.NodeLabel a = b_1.Item;
          
          int a_1 = b.Item;
          
          return FSharp.Control.AsyncSeq.singleton<int>(a_1);
        }
      }
      
      // A row with only a node id in NodeUri also yields that id, so either shape gives exactly one
      // int per row.
      FSharpValueOption<int> b_2 = Vallavan.Graph.Rdf.RdfUriActivePatterns.Uri2NaturalResId(tempResult.NodeUri);
      
      if (b_2.IsSome)
      {
        int a_2 = b_2.Item;
        
        return FSharp.Control.AsyncSeq.singleton<int>(a_2);
      }
      
      // A row without a node id in NodeUri stops the whole stream with this exception instead of being
      // skipped.
      throw new System.Exception("Unknown SPARQL result shape");
    }
    
    /// <summary>
    /// The class has no fields, so this one instance serves every collect.
    /// </summary>
    internal static readonly FlowToIntSeq FlowToIntInstance = new FlowToIntSeq();
  }
  
  /// <summary>
  /// Delayed body of the node id stream. It holds the row sequence, possibly limited, and builds
  /// the collect only when asyncSeq.Delay calls it. Creating the stream therefore does no work
  /// until the stream is enumerated.
  /// </summary>
  [Serializable]
  internal sealed class CollectFlowIds: FSharpFunc<Microsoft.FSharp.Core.Unit, FSharp.Control.IAsyncEnumerable<int>>
  {
    public FSharp.Control.IAsyncEnumerable<Vallavan.Graph.JsonShapes.Flow> limitedResultsAsyncSeq;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal CollectFlowIds(FSharp.Control.IAsyncEnumerable<Vallavan.Graph.JsonShapes.Flow> limitedResultsAsyncSeq) =>
      this.limitedResultsAsyncSeq = limitedResultsAsyncSeq;
    
    /// <summary>
    /// Each row yields exactly one id, so ids match rows one to one until the first row without a
    /// node id, where FlowToIntSeq ends the stream with an exception. Example: with limit Some 3
    /// and five rows returned, the stream holds the ids of the first three rows.
    /// </summary>
    public override FSharp.Control.IAsyncEnumerable<int> Invoke(Microsoft.FSharp.Core.Unit unitVar) =>
      FSharp.Control.AsyncSeq.collect<Vallavan.Graph.JsonShapes.Flow, int>(FlowToIntSeq.FlowToIntInstance, limitedResultsAsyncSeq);
  }
  
  /// <summary>
  /// Last step of a flow request: it completes the Reply with the channel's reader. It runs once
  /// the writer child has been started, not once writing ends, so the caller can read ids while
  /// more are still being written.
  /// </summary>
  [Serializable]
  internal sealed class ReplyWithReader: FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
    public System.Threading.Channels.Channel<int> replyChannel;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal ReplyWithReader(Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply,
      System.Threading.Channels.Channel<int> replyChannel)
    {
      this.reply = reply;
      
      this.replyChannel = replyChannel;
    }
    
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg28)
    {
      this.reply.Ok(this.replyChannel.Reader);
      
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  
  /// <summary>
  /// Runs the computation that starts the writer child and then ReplyWithReader. If starting fails,
  /// Bind skips ReplyWithReader and no reader is sent.
  /// </summary>
  [Serializable]
  internal sealed class ReplyAfterComputation: FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
    public System.Threading.Channels.Channel<int> replyChannel;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal ReplyAfterComputation(Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply,
      System.Threading.Channels.Channel<int> replyChannel,
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
    {
      this.reply = reply;
      
      this.replyChannel = replyChannel;
      
      this.computation = computation;
    }
    
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
      Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation,
        new ReplyWithReader(this.reply, this.replyChannel));
  }
  
  [Serializable]
  internal sealed partial class StartFlowStream: FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
    /// <summary>
    /// Optional token from the reading side. None is replaced by CancellationToken.None below.
    /// </summary>
    public FSharpOption<System.Threading.CancellationToken> readerStopToken;
    public int originNodeId;
    /// <summary>
    /// Optional row cap. It goes into the SPARQL query and is also applied to the returned rows
    /// with AsyncSeq.take.
    /// </summary>
    public FSharpOption<int> limit;
    public Vallavan.License.FlowDirection direction;
    public Vallavan.Graph.CodeGraphDetail detail;
    internal StartFlowStream(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply, FSharpOption<System.Threading.CancellationToken> readerStopToken, int originNodeId, FSharpOption<int> limit, Vallavan.License.FlowDirection direction, Vallavan.Graph.CodeGraphDetail detail) { this.@this = @this; this.reply = reply; this.readerStopToken = readerStopToken; this.originNodeId = originNodeId; this.limit = limit; this.direction = direction; this.detail = detail; }
    
    /// <summary>
    /// Builds the flow id stream for originNodeId and starts a child that copies it into a new
    /// channel. The returned async replies with the reader once that child is running.
    /// </summary>
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
    {
      Vallavan.Graph.CodeGraphStatusRelay codeGraphStatus = @this.status;
      
      Vallavan.Graph.CodeGraphStatus b = Vallavan.Graph.CodeGraphStatus.Active;
      
      // Flow requests require Active. The check runs first, so if Assert throws, no channel, query
      // or result sequence is created.
      Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(b, codeGraphStatus.Current);
      
      // The channel is unbounded, so the writer never waits for the reader, and ids not yet read
      // stay buffered in memory.
      System.Threading.Channels.Channel<int> channel = System.Threading.Channels.Channel.CreateUnbounded<int>();
      
      // The requested detail is passed through Limit on the detail recorded at activation, and
      // that result, not the raw request, goes into the query. activationData.Value is read only
      // after the Active check.
      Vallavan.Graph.CodeGraphDetail codeGraphDetail =
        @this.activationData.Value.detail.Limit(detail);
      
      string query =
        Vallavan.Graph.Sparql.SparqlQueries.getFlowsSparql(originNodeId, direction, limit, codeGraphDetail);
      
      // JSON result rows are deserialized into Flow with the service's default serializer options.
      FSharp.Control.IAsyncEnumerable<Vallavan.Graph.JsonShapes.Flow> resultsAsyncSeq =
        @this.sparqlClient.Value.ExecuteSparqlJsonAsyncSeq<Vallavan.Graph.JsonShapes.Flow>(query,
          Microsoft.FSharp.Core.FSharpOption<System.Text.Json.JsonSerializerOptions>.Some(@this.defaultJsonSerializerOptions));
      
      FSharp.Control.IAsyncEnumerable<Vallavan.Graph.JsonShapes.Flow> limitedResultsAsyncSeq;
      
      FSharpOption<int> a = limit;
      
      // An F# None is null, so this test is the None check. With Some n, at most n rows reach the
      // id mapping even if the endpoint returns more.
      if (a != null)
      {
        limitedResultsAsyncSeq = FSharp.Control.AsyncSeq.take<Vallavan.Graph.JsonShapes.Flow>(a.Value, resultsAsyncSeq);
      }
      else
      {
        limitedResultsAsyncSeq = resultsAsyncSeq;
      }
      
      FSharp.Control.IAsyncEnumerable<int> nodeIdStream =
        FSharp.Control.AsyncSeqExtensions.asyncSeq.Delay<int>(new CollectFlowIds(limitedResultsAsyncSeq));
      
      // None: no timeout for the StartChild call below.
      FSharpOption<int> fSharpOption = null;
      
      System.Threading.CancellationToken cancellationToken = System.Threading.CancellationToken.None;
      
      // A supplied token replaces CancellationToken.None. Either way, alsoCancelableBy receives a
      // token.
      if (readerStopToken != null)
      {
        cancellationToken = readerStopToken.Value;
      }
      
      FSharp.Control.IAsyncEnumerable<int> source =
        Vallavan.Basis.AsyncSeq.alsoCancelableBy<int>(cancellationToken, nodeIdStream);
      
      System.Threading.Channels.ChannelWriter<int> writer = channel.Writer;
      
      // Builds the async that writes every id from source into the channel and passes it, with the
      // same writer, to withCompletion.
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation =
        Vallavan.Basis.ChannelWriter.withCompletion<int>(writer, Vallavan.Basis.AsyncSeq.writeToChannel<int>(writer, source));
      
      // StartChild starts the writer as a child that shares the current async's cancellation
      // token, and Ignore drops the handle that would await it. The async p therefore finishes as
      // soon as the child is started, and exceptions thrown by the child are not rethrown here.
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> p =
        Microsoft.FSharp.Control.FSharpAsync.Ignore<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(Microsoft.FSharp.Control.FSharpAsync.StartChild<Microsoft.FSharp.Core.Unit>(computation, fSharpOption));
      
      // The reader is sent only after p has started the child, so the caller receives a reader
      // whose writer is already running.
      return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new ReplyAfterComputation(reply, channel, p));
    }
  }
  
  /// <summary>
  /// Catch-all filter for channel requests. Every exception fails the Reply and is handled with an
  /// empty async. Unlike FailureStatusHandler, it leaves the status relay unchanged.
  /// </summary>
  [Serializable]
  internal sealed class FailReplyHandler: FSharpFunc<System.Exception, FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>>
  {
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal FailReplyHandler(Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply) => this.reply = reply;
    
    public override FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception x)
    {
      this.reply.Fail(x);
      
      return FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
    }
  }
  
  /// <summary>
  /// Guards the computation with FailReplyHandler, so a failure becomes a failed Reply instead of
  /// propagating to the caller of this async.
  /// </summary>
  [Serializable]
  internal sealed class TryWithReplyFail: FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal TryWithReplyFail(Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<int>> reply,
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
    {
      this.reply = reply;
      
      this.computation = computation;
    }
    
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
      Microsoft.FSharp.Control.AsyncPrimitives.TryWith(ctxt, this.computation, new FailReplyHandler(this.reply));
  }
  
  /// <summary>
  /// The path counterpart of ReplyWithReader: it completes the Reply with the reader of a
  /// GraphNodePath channel.
  /// </summary>
  [Serializable]
  internal sealed class ReplyNodePathReader: FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<Vallavan.Graph.GraphNodePath>> reply;
    public System.Threading.Channels.Channel<Vallavan.Graph.GraphNodePath> replyChannel;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal ReplyNodePathReader(Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<Vallavan.Graph.GraphNodePath>> reply,
      System.Threading.Channels.Channel<Vallavan.Graph.GraphNodePath> replyChannel)
    {
      this.reply = reply;
      
      this.replyChannel = replyChannel;
    }
    
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit _arg30)
    {
      this.reply.Ok(this.replyChannel.Reader);
      
      return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }
  
  /// <summary>
  /// Runs the computation that starts the path writer child, then ReplyNodePathReader. A failure
  /// while starting skips the reply step.
  /// </summary>
  [Serializable]
  internal sealed class ReplyNodePathsAfter: FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
  {
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<Vallavan.Graph.GraphNodePath>> reply;
    public System.Threading.Channels.Channel<Vallavan.Graph.GraphNodePath> replyChannel;
    
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal ReplyNodePathsAfter(Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<Vallavan.Graph.GraphNodePath>> reply,
      System.Threading.Channels.Channel<Vallavan.Graph.GraphNodePath> replyChannel,
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation)
    {
      this.reply = reply;
      
      this.replyChannel = replyChannel;
      
      this.computation = computation;
    }
    
    public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) =>
      Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation,
        new ReplyNodePathReader(this.reply, this.replyChannel));
  }
  
  [Serializable]
  internal sealed partial class StreamNodePaths: FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
  {
    public Vallavan.Graph.Server.GraphServerService @this;
    public Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<Vallavan.Graph.GraphNodePath>> reply;
    public FSharpOption<System.Threading.CancellationToken> readerStopToken;
    /// <summary>
    /// Node ids whose paths are requested. They are passed to GetNodePathsAsync as is, with no
    /// limit applied in this class.
    /// </summary>
    public Vallavan.Graph.DataStream<int> nodeStream;
    internal StreamNodePaths(Vallavan.Graph.Server.GraphServerService @this, Vallavan.Basis.Agent.Reply<System.Threading.Channels.ChannelReader<Vallavan.Graph.GraphNodePath>> reply, FSharpOption<System.Threading.CancellationToken> readerStopToken, Vallavan.Graph.DataStream<int> nodeStream) { this.@this = @this; this.reply = reply; this.readerStopToken = readerStopToken; this.nodeStream = nodeStream; }
    
    /// <summary>
    /// Follows the StartFlowStream pattern without a query or row limit. It asserts Active, gets
    /// the paths from the graph client, and starts a child that copies them into an unbounded
    /// channel.
    /// </summary>
    public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar)
    {
      Vallavan.Graph.CodeGraphStatusRelay codeGraphStatus = @this.status;
      
      Vallavan.Graph.CodeGraphStatus b = Vallavan.Graph.CodeGraphStatus.Active;
      
      // Paths also require Active. If Assert throws, the graph client is not called and no channel
      // is created.
      Vallavan.Graph.CodeGraphServiceStatusAssertionException.Assert(b, codeGraphStatus.Current);
      
      FSharp.Control.IAsyncEnumerable<Vallavan.Graph.GraphNodePath> pathsAsyncSeq =
        @this.graphClient.Value.GetNodePathsAsync(nodeStream);
      
      System.Threading.Channels.Channel<Vallavan.Graph.GraphNodePath> channel =
        System.Threading.Channels.Channel.CreateUnbounded<Vallavan.Graph.GraphNodePath>();
      
      // None: no timeout for the StartChild call below.
      FSharpOption<int> a = null;
      
      System.Threading.CancellationToken cancellationToken = System.Threading.CancellationToken.None;
      
      if (readerStopToken != null)
      {
        cancellationToken = readerStopToken.Value;
      }
      
      // Ties the path sequence to the reader's token, or to CancellationToken.None when no token
      // was given.
      FSharp.Control.IAsyncEnumerable<Vallavan.Graph.GraphNodePath> source =
        Vallavan.Basis.AsyncSeq.alsoCancelableBy<Vallavan.Graph.GraphNodePath>(cancellationToken, pathsAsyncSeq);
      
      System.Threading.Channels.ChannelWriter<Vallavan.Graph.GraphNodePath> writer = channel.Writer;
      
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation =
        Vallavan.Basis.ChannelWriter.withCompletion<Vallavan.Graph.GraphNodePath>(writer, Vallavan.Basis.AsyncSeq.writeToChannel<Vallavan.Graph.GraphNodePath>(writer, source));
      
      // Started as a child that is never awaited, so exceptions raised while copying paths are not
      // rethrown into this async.
      Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> p = Microsoft.FSharp.Control.FSharpAsync.Ignore<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>(Microsoft.FSharp.Control.FSharpAsync.StartChild<Microsoft.FSharp.Core.Unit>(computation, a));
      
      // The reply goes out after the child is started, while paths may still be arriving in the
      // channel.
      return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new ReplyNodePathsAfter(reply, channel, p));
    }
  }
}
