/*
 * Gives a procedural graph server's three message cases (Start, Stop, FindGraphAsync) structural
 * hashing and equality, and turns each message into an F# async workflow built from small
 * continuation objects. ServerMessageDispatcher picks the workflow for a message and wraps it in a
 * try-with handler, which fails that message's Agent.Reply on error. Start must succeed first: it
 * checks the status is Inactive, translates the workspace into a model, and stores the index and
 * model on the server before setting Active. FindGraphAsync and Stop both check for Active. All
 * the workflows read and write the server's status, counter, codeGraphIndex, proceduralModel and
 * detail fields.
 */
namespace CodeGraphServiceAsync
{
	using IcedTasks;
	using Microsoft.Extensions.ObjectPool;
	using Microsoft.FSharp.Control;
	using Microsoft.FSharp.Core;
	using Vallavan.Basis;
	using Vallavan.Graph;
	using Vallavan.Graph.Procedural2;
	using Vallavan.Graph.Server;
	using Vallavan.License;
	using Vallavan.Workspace;
	using System;
	using System.Collections;
	using System.Threading;
	using System.Threading.Channels;
	using Agent = Vallavan.Basis.Agent;
	using FSharpUnit = Microsoft.FSharp.Core.Unit;
	using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

	internal static class ProceduralGraphServerMessageEquality
	{
		/// <summary>
		/// Folds one value into a running hash by adding the seed shifted left by 6, the seed
		/// shifted right by 2, and a fixed constant, wrapping on overflow. For example, Mix(1, 5) =
		/// -1640531527 + (5 + 64 + 0) = -1640531458.
		/// </summary>
		private static int Mix(int seed, int value) => -1640531527 + (value + ((seed << 6) + (seed >> 2)));

		/// <summary>
		/// Starts from a per-case seed (Start 0, Stop 1, FindGraphAsync 2), so different cases with
		/// equal fields usually hash apart. Each field's hash is then mixed in, in a fixed order.
		/// unitVar is not read.
		/// </summary>
		internal static int GetHashCodeWithComparer(IEqualityComparer comp, ProceduralGraphServerMessage @this, FSharpUnit unitVar)
		{
			var a = 0;
			switch (@this)
			{
				case ProceduralGraphServerMessage.Stop stop:
				{
					a = 1;
					a = Mix(a, HashCompare.GenericHashWithComparerIntrinsic(comp, stop._reply));
					a = Mix(a, HashCompare.GenericHashWithComparerIntrinsic(comp, stop._progress));
					return a;
				}
				case ProceduralGraphServerMessage.FindGraphAsync findGraphAsync:
				{
					a = 2;
					a = Mix(a, HashCompare.GenericHashWithComparerIntrinsic(comp, findGraphAsync._readerStopToken));
					a = Mix(a, HashCompare.GenericHashWithComparerIntrinsic(comp, findGraphAsync._reply));
					a = Mix(a, HashCompare.GenericHashWithComparerIntrinsic(comp, findGraphAsync._limit));
					// The direction enum and the int origin node are mixed in as plain ints, so
					// comp is not used for them.
					a = Mix(a, (int)findGraphAsync._direction);
					a = Mix(a, findGraphAsync._originNode);
					return a;
				}
				default:
				{
					var start = (ProceduralGraphServerMessage.Start)@this;
					// Any message that is neither Stop nor FindGraphAsync is cast to Start, and
					// its seed is 0.
					a = 0;
					a = Mix(a, HashCompare.GenericHashWithComparerIntrinsic(comp, start._reply));
					a = Mix(a, HashCompare.GenericHashWithComparerIntrinsic(comp, start._progress));
					// The detail value hashes itself with the same comparer, so its hash stays
					// consistent with the detail.Equals(other, comp) call in EqualsWithComparer.
					a = Mix(a, start._detail.GetHashCode(comp));
					return a;
				}
			}
		}

		internal static bool EqualsWithComparer(ProceduralGraphServerMessage @this, ProceduralGraphServerMessage obj, IEqualityComparer comp, FSharpUnit unitVar)
		{
			switch (@this)
			{
				case ProceduralGraphServerMessage.Stop stop:
				{
					var other = (ProceduralGraphServerMessage.Stop)obj;
					return HashCompare.GenericEqualityWithComparerIntrinsic(comp, stop._progress, other._progress)
						&& HashCompare.GenericEqualityWithComparerIntrinsic(comp, stop._reply, other._reply);
				}
				case ProceduralGraphServerMessage.FindGraphAsync findGraphAsync:
				{
					var other = (ProceduralGraphServerMessage.FindGraphAsync)obj;
					// The two cheap value comparisons run first, so messages that differ there
					// never reach the generic comparer calls.
					return findGraphAsync._originNode == other._originNode
						&& findGraphAsync._direction == other._direction
						&& HashCompare.GenericEqualityWithComparerIntrinsic(comp, findGraphAsync._limit, other._limit)
						&& HashCompare.GenericEqualityWithComparerIntrinsic(comp, findGraphAsync._reply, other._reply)
						&& HashCompare.GenericEqualityWithComparerIntrinsic(comp, findGraphAsync._readerStopToken, other._readerStopToken);
				}
				default:
				{
					var start = (ProceduralGraphServerMessage.Start)@this;
					var other = (ProceduralGraphServerMessage.Start)obj;
					return start._detail.Equals(other._detail, comp)
						&& HashCompare.GenericEqualityWithComparerIntrinsic(comp, start._progress, other._progress)
						&& HashCompare.GenericEqualityWithComparerIntrinsic(comp, start._reply, other._reply);
				}
			}
		}

		/// <summary>
		/// Same field order as EqualsWithComparer, but it uses F#'s ER (equivalence-relation)
		/// generic equality instead of a caller-supplied comparer. The same-case precondition on
		/// obj holds here too.
		/// </summary>
		internal static bool EqualsWithDefaultComparer(ProceduralGraphServerMessage @this, ProceduralGraphServerMessage obj, FSharpUnit unitVar)
		{
			switch (@this)
			{
				case ProceduralGraphServerMessage.Stop stop:
				{
					var other = (ProceduralGraphServerMessage.Stop)obj;
					return HashCompare.GenericEqualityERIntrinsic(stop._progress, other._progress)
						&& HashCompare.GenericEqualityERIntrinsic(stop._reply, other._reply);
				}
				case ProceduralGraphServerMessage.FindGraphAsync findGraphAsync:
				{
					var other = (ProceduralGraphServerMessage.FindGraphAsync)obj;
					return findGraphAsync._originNode == other._originNode
						&& findGraphAsync._direction == other._direction
						&& HashCompare.GenericEqualityERIntrinsic(findGraphAsync._limit, other._limit)
						&& HashCompare.GenericEqualityERIntrinsic(findGraphAsync._reply, other._reply)
						&& HashCompare.GenericEqualityERIntrinsic(findGraphAsync._readerStopToken, other._readerStopToken);
				}
				default:
				{
					var start = (ProceduralGraphServerMessage.Start)@this;
					var other = (ProceduralGraphServerMessage.Start)obj;
					return start._detail.Equals(other._detail)
						&& HashCompare.GenericEqualityERIntrinsic(start._progress, other._progress)
						&& HashCompare.GenericEqualityERIntrinsic(start._reply, other._reply);
				}
			}
		}

		/// <summary>
		/// Wraps each translator progress report in the Provisioning1 case before passing it to the
		/// caller's start progress sink.
		/// </summary>
		internal sealed class ProvisioningProgressForwarder(IProgress<CodeGraphStartProgressInfo> progress)
		{
			internal void Invoke(WorkspaceCodeGraphTranslatorProgress x) => progress.Report(CodeGraphStartProgressInfo.NewProvisioning1(x));
		}

		/// <summary>
		/// A predicate that returns true for every object reference. The translator options receive
		/// it, so no reference is filtered out.
		/// </summary>
		internal sealed class AcceptAllObjectReferences: FSharpFunc<QualifiedObjectReference, bool>
		{
			internal AcceptAllObjectReferences()
			{ }
			public override bool Invoke(QualifiedObjectReference _arg1) => true;

			/// <summary>
			/// One shared instance is enough because the class holds no state.
			/// </summary>
			internal static readonly AcceptAllObjectReferences Instance = new AcceptAllObjectReferences();
		}

		internal sealed class ActivatingProgressForwarder(IProgress<CodeGraphStartProgressInfo> progress)
		{
			internal void Invoke(ProgressInfo x) => progress.Report(CodeGraphStartProgressInfo.NewActivating(x));
		}

		/// <summary>
		/// Runs once the translator's index task finishes, and stores the results that later
		/// messages depend on.
		/// </summary>
		internal sealed class ActivationContinuation(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply, IProgress<CodeGraphStartProgressInfo> progress, ProceduralModelBuilder builder): FSharpFunc<WorkspaceCodeGraphIndex, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(WorkspaceCodeGraphIndex graphIndex)
			{
				// The index is stored before any status change, so it is already set once
				// Activating is published.
				@this.codeGraphIndex = FSharpOption<WorkspaceCodeGraphIndex>.Some(graphIndex);
				@this.status.Set(CodeGraphStatus.Activating, null, null);
				var activatingProgress = new Progress<ProgressInfo>(new ActivatingProgressForwarder(progress).Invoke);
				// The model is stored before the status becomes Active. FindGraphWorkflow checks
				// for Active and then reads proceduralModel.Value, so it finds Some.
				var model = builder.ToModel();
				@this.proceduralModel = FSharpOption<ProceduralModel>.Some(model);
				@this.detail = FSharpOption<CodeGraphDetail>.Some(CodeGraphDetail.Procedural);
				@this.status.Set(CodeGraphStatus.Active, null, null);
				// Only after this does the Start caller's reply succeed. Errors thrown before it
				// reach ReplyFailureHandler instead.
				reply.Ok(null);
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Awaits the translator computation inside the current async activation, then passes the
		/// resulting index to ActivationContinuation.
		/// </summary>
		internal sealed class IndexAwaitContinuation(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply, IProgress<CodeGraphStartProgressInfo> progress, ProceduralModelBuilder builder, FSharpAsync<WorkspaceCodeGraphIndex> computation): FSharpFunc<AsyncActivation<FSharpUnit>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<FSharpUnit> ctxt) => AsyncPrimitives.Bind<FSharpUnit, WorkspaceCodeGraphIndex>(ctxt,
				computation,
				new ActivationContinuation(@this, reply, progress, builder));
		}

		/// <summary>
		/// Runs the translation for Start after the detail check, and returns an async that
		/// completes when the index has been built.
		/// </summary>
		internal sealed class ProvisioningWorkflow(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply, IProgress<CodeGraphStartProgressInfo> progress, CodeGraphDetail detail, CancellationToken cancellationToken): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				var counter = @this.counter;
				// Both counters are reset atomically before the writers receive the counter, so
				// the counts cover only this run.
				_ = Interlocked.Exchange(ref counter.nodeCount, 0);
				_ = Interlocked.Exchange(ref counter.edgeCount, 0);
				@this.status.Set(CodeGraphStatus.Provisioning, null, null);
				var nodeIdGenerator = new NodeIdGenerator(null);
				var builder = new ProceduralModelBuilder(nodeIdGenerator);
				// The writer pool fills this run's builder, and ActivationContinuation later turns
				// that builder into the model.
				ObjectPool<ICodeGraphWriter> codeGraphWriterPool = ProceduralGraphWriterExtensions.GetBuilder(builder, FSharpOption<CodeGraphCounter>.Some(@this.counter), FSharpOption<Serilog.ILogger>.Some(@this.options.Logger));
				var translatorProgress = new Progress<WorkspaceCodeGraphTranslatorProgress>(new ProvisioningProgressForwarder(progress).Invoke);
				// Semantic detail turns on all three detailing flags. Every other detail uses
				// false, true, false.
				var detailingOptions = detail.Tag == CodeGraphDetail.Tags.Semantic ? new GraphDetailingOptions(true, true, true) : new GraphDetailingOptions(false, true, false);
				// The upper worker bound scales with the machine. For example, 8 processors give 2
				// * 8 - 1 = 15, and 1 processor gives 1. The token passed in is the agent's
				// ambient cancellation token, taken from InactiveStatusWorkflow.
				var graphTranslator = new WorkspaceCodeGraphTranslator(new WorkspaceCodeGraphTranslatorOptions(detailingOptions,
				@this.options.Symbols,
				AcceptAllObjectReferences.Instance,
				codeGraphWriterPool,
				2U,
				(uint)(2 * Environment.ProcessorCount - 1),
				translatorProgress,
				WorkspaceCodeGraphTranslatorOptions.DefaultExceptionHandler,
				@this.options.Logger,
				cancellationToken));
				// Reading the lazy value starts the translator's dataflow, and its task is then
				// awaited as an F# async.
				var computation = AsyncEx.AwaitTask(graphTranslator.startDataflowLazy.Value);
				return AsyncPrimitives.MakeAsync<FSharpUnit>(new IndexAwaitContinuation(@this, reply, progress, builder, computation));
			}
		}

		/// <summary>
		/// Ignores the unit argument and returns the stored computation. This lets a ready-made
		/// async be used as the second half of a bind.
		/// </summary>
		internal sealed class ConstantAsyncContinuation(FSharpAsync<FSharpUnit> computation2): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar0) => computation2;
		}

		/// <summary>
		/// Runs computation1 and then part2, which is plain sequential composition of two unit
		/// asyncs.
		/// </summary>
		internal sealed class SequentialAsyncContinuation(FSharpAsync<FSharpUnit> computation1, FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>> part2): FSharpFunc<AsyncActivation<FSharpUnit>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<FSharpUnit> ctxt) => AsyncPrimitives.Bind<FSharpUnit, FSharpUnit>(ctxt, computation1, part2);
		}

		internal sealed class DetailValidationWorkflow(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply, IProgress<CodeGraphStartProgressInfo> progress, CodeGraphDetail detail): FSharpFunc<CancellationToken, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(CancellationToken cancellationToken)
			{
				// Any detail other than Procedural is rejected here. The exception reaches
				// ReplyFailureHandler, so the Start reply fails and the status stays Inactive.
				if (detail.Tag != CodeGraphDetail.Tags.Procedural)
				{
					throw new Exception("This implementation only supports procedural graph");
				}
				var a = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				// Delay keeps the provisioning steps, including the counter reset and status
				// change, from running until this async is bound.
				var provisioning = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpUnit>(new ProvisioningWorkflow(@this, reply, progress, detail, cancellationToken));
				var computation1 = new ConstantAsyncContinuation(provisioning);
				return AsyncPrimitives.MakeAsync<FSharpUnit>(new SequentialAsyncContinuation(a, computation1));
			}
		}

		/// <summary>
		/// Binds the ambient-token async and hands the token it produces to
		/// DetailValidationWorkflow.
		/// </summary>
		internal sealed class CancellationTokenBindContinuation(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply, IProgress<CodeGraphStartProgressInfo> progress, CodeGraphDetail detail, FSharpAsync<CancellationToken> computation): FSharpFunc<AsyncActivation<FSharpUnit>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<FSharpUnit> ctxt) => AsyncPrimitives.Bind<FSharpUnit, CancellationToken>(ctxt,
				computation,
				new DetailValidationWorkflow(@this, reply, progress, detail));
		}

		internal sealed class InactiveStatusWorkflow(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply, IProgress<CodeGraphStartProgressInfo> progress, CodeGraphDetail detail): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				// A Start that arrives in any status other than Inactive throws here, before any
				// state is touched.
				CodeGraphServiceStatusAssertionException.Assert(CodeGraphStatus.Inactive, @this.status.Current);
				// This is an async that yields the running workflow's cancellation token, not the
				// token itself. It is bound in the next step.
				var cancellationToken = FSharpAsync.CancellationToken;
				return AsyncPrimitives.MakeAsync<FSharpUnit>(new CancellationTokenBindContinuation(@this, reply, progress, detail, cancellationToken));
			}
		}

		/// <summary>
		/// Handles errors for the Start workflow. Both kinds of exception fail the reply, and the
		/// server status is left as it was.
		/// </summary>
		internal sealed class ReplyFailureHandler(Agent.Reply<FSharpUnit> reply): FSharpFunc<Exception, FSharpOption<FSharpAsync<FSharpUnit>>>
		{
			public override FSharpOption<FSharpAsync<FSharpUnit>> Invoke(Exception x)
			{
				if (x is CodeGraphServiceStatusAssertionException assertion)
				{
					reply.Fail(assertion);
				}
				else
				{
					reply.Fail(x);
				}
				// Returning Some(Zero) marks the exception as handled, so the message's workflow
				// completes normally and does not fault the agent loop.
				return FSharpOption<FSharpAsync<FSharpUnit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
			}
		}

		internal sealed class ReplyFailureTryWith(Agent.Reply<FSharpUnit> reply, FSharpAsync<FSharpUnit> computation): FSharpFunc<AsyncActivation<FSharpUnit>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<FSharpUnit> ctxt) => AsyncPrimitives.TryWith<FSharpUnit>(ctxt, computation, new ReplyFailureHandler(reply));
		}

		/// <summary>
		/// Stop moves from Active to Inactive through Deactivating, with nothing else done between
		/// the two status sets.
		/// </summary>
		internal sealed class DeactivationWorkflow(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				// A Stop sent when the status is not Active throws an assertion.
				// FailedStatusExceptionHandler then fails the reply and leaves the status
				// unchanged.
				CodeGraphServiceStatusAssertionException.Assert(CodeGraphStatus.Active, @this.status.Current);
				@this.status.Set(CodeGraphStatus.Deactivating, null, null);
				@this.status.Set(CodeGraphStatus.Inactive, null, null);
				reply.Ok(null);
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Handles errors for Stop. An assertion error only fails the reply. Any other exception
		/// also sets Failed and stores the exception.
		/// </summary>
		internal sealed class FailedStatusExceptionHandler(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply): FSharpFunc<Exception, FSharpOption<FSharpAsync<FSharpUnit>>>
		{
			public override FSharpOption<FSharpAsync<FSharpUnit>> Invoke(Exception x)
			{
				if (x is CodeGraphServiceStatusAssertionException assertion)
				{
					reply.Fail(assertion);
				}
				else
				{
					reply.Fail(x);
					@this.status.Set(CodeGraphStatus.Failed, FSharpOption<Exception>.Some(x), null);
				}
				return FSharpOption<FSharpAsync<FSharpUnit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
			}
		}

		internal sealed class DeactivationTryWith(ProceduralGraphServer @this, Agent.Reply<FSharpUnit> reply, FSharpAsync<FSharpUnit> computation): FSharpFunc<AsyncActivation<FSharpUnit>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<FSharpUnit> ctxt) => AsyncPrimitives.TryWith<FSharpUnit>(ctxt, computation, new FailedStatusExceptionHandler(@this, reply));
		}

		/// <summary>
		/// Once the producer has started, this replies with the channel's reader, so the caller can
		/// consume steps while they are being written.
		/// </summary>
		internal sealed class ReplyChannelReaderContinuation(Agent.Reply<ChannelReader<GraphSearchStep>> reply, Channel<GraphSearchStep> replyChannel): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit _arg6)
			{
				reply.Ok(replyChannel.Reader);
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>
		/// Binds the producer-starting async and then sends the reader reply.
		/// </summary>
		internal sealed class ChannelReaderBindContinuation(Agent.Reply<ChannelReader<GraphSearchStep>> reply, Channel<GraphSearchStep> replyChannel, FSharpAsync<FSharpUnit> computation): FSharpFunc<AsyncActivation<FSharpUnit>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<FSharpUnit> ctxt) => AsyncPrimitives.Bind<FSharpUnit, FSharpUnit>(ctxt,
				computation,
				new ReplyChannelReaderContinuation(reply, replyChannel));
		}

		internal sealed class FindGraphClientContinuation(Agent.Reply<ChannelReader<GraphSearchStep>> reply, FSharpOption<CancellationToken> readerStopToken, int originNode, FSharpOption<int> limit, FlowDirection direction, Channel<GraphSearchStep> replyChannel): FSharpFunc<ProceduralGraphClient, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(ProceduralGraphClient graphClient)
			{
				var graphSeq = graphClient.FindProceduralGraphAsync(originNode, direction, limit);
				// A null option is F#'s None, so a request without a stop token falls back to
				// CancellationToken.None.
				var cancellationToken = readerStopToken != null ? readerStopToken.Value : CancellationToken.None;
				// The search sequence stops when either the caller's reader token or the
				// workflow's own cancellation is signalled.
				graphSeq = AsyncSeq.alsoCancelableBy<GraphSearchStep>(cancellationToken, graphSeq);
				var writer = replyChannel.Writer;
				var localTask1 = ChannelWriter.withCompletion<GraphSearchStep>(writer, AsyncSeq.writeToChannel<GraphSearchStep>(writer, graphSeq));
				// StartChild starts the channel-writing computation as a child. Ignore then drops
				// the handle that would await it, so the reply goes out without waiting for the
				// search to finish. The channel is unbounded, so the writer does not wait for
				// reads.
				var localTask2 = FSharpAsync.Ignore(FSharpAsync.StartChild(localTask1, null));
				var computation = AsyncPrimitives.MakeAsync<FSharpUnit>(new ChannelReaderBindContinuation(reply, replyChannel, localTask2));
				return computation;
			}
		}

		/// <summary>
		/// Handles FindGraphAsync: it checks for Active, then searches the stored model through a
		/// new client.
		/// </summary>
		internal sealed class FindGraphWorkflow(ProceduralGraphServer @this, Agent.Reply<ChannelReader<GraphSearchStep>> reply, FSharpOption<CancellationToken> readerStopToken, int originNode, FSharpOption<int> limit, FlowDirection direction): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				var a = @this.status.Current;
				var a1 = CodeGraphStatus.Active;
				CodeGraphServiceStatusAssertionException.Assert(a1, a);
				var replyChannel = Channel.CreateUnbounded<GraphSearchStep>();
				// proceduralModel.Value is Some here, because ActivationContinuation sets the
				// model before it sets Active.
				var client = new ProceduralGraphClient(@this.proceduralModel.Value, @this.options.Logger);
				// Using disposes the client when the continuation's async completes.
				var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Using<ProceduralGraphClient, FSharpUnit>(client, new FindGraphClientContinuation(reply, readerStopToken, originNode, limit, direction, replyChannel));
				return computation;
			}
		}

		/// <summary>
		/// Fails the search reply with any exception, including assertion errors, and leaves the
		/// server status untouched.
		/// </summary>
		internal sealed class FindGraphFailureHandler(Agent.Reply<ChannelReader<GraphSearchStep>> reply): FSharpFunc<Exception, FSharpOption<FSharpAsync<FSharpUnit>>>
		{
			public override FSharpOption<FSharpAsync<FSharpUnit>> Invoke(Exception x)
			{
				reply.Fail(x);
				return FSharpOption<FSharpAsync<FSharpUnit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
			}
		}

		internal sealed class FindGraphTryWith(Agent.Reply<ChannelReader<GraphSearchStep>> reply, FSharpAsync<FSharpUnit> computation): FSharpFunc<AsyncActivation<FSharpUnit>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<FSharpUnit> ctxt) => AsyncPrimitives.TryWith<FSharpUnit>(ctxt, computation, new FindGraphFailureHandler(reply));
		}

		/// <summary>
		/// Picks a workflow and error handler for each message case. Delay makes each workflow's
		/// body, and its status assertion, run inside the try-with, so any throw is caught.
		/// </summary>
		internal sealed class ServerMessageDispatcher(ProceduralGraphServer @this, ProceduralGraphServerMessage msg): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				switch (msg)
				{
					case ProceduralGraphServerMessage.Stop stop:
					{
						var reply = stop._reply;
						var a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpUnit>(new DeactivationWorkflow(@this, reply));
						var computation = AsyncPrimitives.MakeAsync<FSharpUnit>(new DeactivationTryWith(@this, reply, a));
						return computation;
					}
					case ProceduralGraphServerMessage.FindGraphAsync findGraphAsync:
					{
						var reply = findGraphAsync._reply;
						var a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpUnit>(new FindGraphWorkflow(@this, reply, findGraphAsync._readerStopToken, findGraphAsync._originNode, findGraphAsync._limit, findGraphAsync._direction));
						var computation = AsyncPrimitives.MakeAsync<FSharpUnit>(new FindGraphTryWith(reply, a));
						return computation;
					}
					// Anything other than Stop or FindGraphAsync is handled as Start.
					default:
					{
						var start = (ProceduralGraphServerMessage.Start)msg;
						var reply = start._reply;
						var a = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpUnit>(new InactiveStatusWorkflow(@this, reply, start._progress, start._detail));
						var computation = AsyncPrimitives.MakeAsync<FSharpUnit>(new ReplyFailureTryWith(reply, a));
						return computation;
					}
				}
			}
		}

		/// <summary>
		/// Completes an async at once with a fixed error directive.
		/// </summary>
		internal sealed class ErrorDirectiveResult(Agent.ErrorDirective value): FSharpFunc<AsyncActivation<Agent.ErrorDirective>, AsyncReturn>
		{
			public override AsyncReturn Invoke(AsyncActivation<Agent.ErrorDirective> ctxt) => AsyncActivation<Agent.ErrorDirective>.Success(ctxt, value);
		}

		/// <summary>
		/// Records the exception as the server's Failed status and returns the Fail directive to
		/// the agent.
		/// </summary>
		internal sealed class FailureStatusWorkflow(ProceduralGraphServer server, Exception ex): FSharpFunc<FSharpUnit, FSharpAsync<Agent.ErrorDirective>>
		{
			public override FSharpAsync<Agent.ErrorDirective> Invoke(FSharpUnit unitVar)
			{
				server.status.Set(CodeGraphStatus.Failed, FSharpOption<Exception>.Some(ex), null);
				var a = Agent.ErrorDirective.Fail;
				var computation = AsyncPrimitives.MakeAsync<Agent.ErrorDirective>(new ErrorDirectiveResult(a));
				return computation;
			}
		}

		/// <summary>
		/// Sets the final Exit status. It does nothing else and completes at once.
		/// </summary>
		internal sealed class ExitStatusWorkflow(ProceduralGraphServer server): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				server.status.Set(CodeGraphStatus.Exit, null, null);
				var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
				return computation;
			}
		}

		/// <summary>
		/// Builds a Start message from the reply slot passed in, keeping the detail and progress
		/// sink given at construction.
		/// </summary>
		internal sealed class StartMessageFactory(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress): FSharpFunc<Agent.Reply<FSharpUnit>, ProceduralGraphServerMessage>
		{
			public override ProceduralGraphServerMessage Invoke(Agent.Reply<FSharpUnit> reply) => ProceduralGraphServerMessage.NewStart(detail, progress, reply);
		}

		/// <summary>
		/// Builds a Stop message from the reply slot passed in, keeping the progress sink given at
		/// construction.
		/// </summary>
		internal sealed class StopMessageFactory(IProgress<ProgressInfo> progress): FSharpFunc<Agent.Reply<FSharpUnit>, ProceduralGraphServerMessage>
		{
			public override ProceduralGraphServerMessage Invoke(Agent.Reply<FSharpUnit> reply) => ProceduralGraphServerMessage.NewStop(progress, reply);
		}
	}
}
