/*
 * Routes the adaptive code-graph service's agent messages to one of two inner services.
 * ProcessMessageContinuation handles each message case: Start picks the inner service from the
 * detail and stores it in the shared selectedService field. Every listed case, Start included,
 * goes through Forward, which completes the message's reply with the inner service's result or its
 * failure. The Request classes build those message cases around a reply, ErrorContinuation and
 * ShutdownContinuation set the final status, and DisposeStateMachine disposes both inner services.
 * Start has to come before any other request, because all of them read the service that Start
 * selected.
 */
namespace CodeGraphServiceAsync
{
	using Microsoft.FSharp.Collections;
	using Microsoft.FSharp.Control;
	using Microsoft.FSharp.Core;
	using Vallavan.Basis;
	using Vallavan.Graph;
	using Vallavan.Graph.Sparql;
	using Vallavan.License;
	using System;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Channels;
	using System.Threading.Tasks;
	using Agent = Vallavan.Basis.Agent;
	using FSharpUnit = Microsoft.FSharp.Core.Unit;

	/// <summary>
	/// The adaptive service's workflows: Start selects the procedural service for
	/// CodeGraphDetail.Procedural and the full-detail service for any other detail; every request
	/// is forwarded to the selected service and its answer (or failure) completes the reply.
	/// </summary>
	internal static class AdaptiveGraphMessages
	{
		/// <summary>The service Start selected; a request before any Start fails as the service is
		/// not active.</summary>
		private static ICodeGraphService Selected(AdaptiveGraphService service)
		{
			// An F# option's None is represented as null, so this branch is the state before any
			// Start has run.
			if (service.selectedService == null)
			{
				CodeGraphServiceStatusAssertionException.Assert(CodeGraphStatus.Active, service.status.hostStatus);
			}
			return service.selectedService.Value;
		}

		/// <summary>Runs the request on the selected service and completes the reply with its
		/// result or failure; the agent goes on with the next message either way.</summary>
		private static FSharpAsync<FSharpUnit> Forward<T>(AdaptiveGraphService service, Agent.Reply<T> reply, Func<ICodeGraphService, FSharpAsync<T>> request)
		{
			// Delay makes Selected and request run only when the async runs, which puts them
			// inside the TryWith below. If they were called eagerly, a not-active assertion, or a
			// request that throws while building its async, would escape Forward and never reach
			// reply.Fail.
			FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
			FSharpAsync<FSharpUnit> forwarded = builder.Delay(FuncConvert.FromFunc<FSharpUnit, FSharpAsync<FSharpUnit>>(_ =>
				builder.Bind(request(Selected(service)), FuncConvert.FromFunc<T, FSharpAsync<FSharpUnit>>(result =>
				{
					reply.Ok(result);
					return builder.Zero();
				}))));
			// TryWith covers the whole delayed body: the selection, building the request, awaiting
			// it and the Ok call. Any exception there becomes reply.Fail and is handled, so the
			// returned async completes normally.
			return builder.TryWith(forwarded, FuncConvert.FromFunc<Exception, FSharpAsync<FSharpUnit>>(error =>
			{
				reply.Fail(error);
				return builder.Zero();
			}));
		}

		internal sealed class ProcessMessageContinuation(AdaptiveGraphService @this, AdaptiveGraphServiceMessage msg): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				switch (msg)
				{
					case AdaptiveGraphServiceMessage.Start m:
						// The selection is stored before forwarding, so StartAsync and every later
						// request go to the new service. It stays in place even when StartAsync
						// fails, and a later Start with another detail switches it. For example,
						// after a Start with procedural detail, each following FindNodes goes to
						// proceduralDetailService.
						@this.selectedService = FSharpOption<ICodeGraphService>.Some(m.detail.IsProcedural ? @this.proceduralDetailService : @this.fullDetailService);
						return Forward(@this, m.reply, service => service.StartAsync(m.detail, m.progress));
					case AdaptiveGraphServiceMessage.Stop m:
						return Forward(@this, m.reply, service => service.StopAsync(m.progress));
					case AdaptiveGraphServiceMessage.ContextualizeNodes m:
						return Forward(@this, m.reply, service => service.ContextualizeNodesAsync(m.nodeStream, m.readerStopToken));
					case AdaptiveGraphServiceMessage.FindNodes m:
						return Forward(@this, m.reply, service => service.FindNodesAsync(m.originNode, m.direction, m.detail, m.limit, m.readerStopToken));
					case AdaptiveGraphServiceMessage.FindGraph m:
						return Forward(@this, m.reply, service => service.FindGraphAsync(m.originNode, m.direction, m.limit, m.readerStopToken));
					case AdaptiveGraphServiceMessage.FindImmediateInsights m:
						return Forward(@this, m.reply, service => service.FindImmediateInsightsAsync(m.baseObjectSymbol));
					case AdaptiveGraphServiceMessage.FindShortestPath m:
						return Forward(@this, m.reply, service => service.FindShortestPathAsync(m.fromNode, m.toNode, m.detail, m.readerStopToken));
					case AdaptiveGraphServiceMessage.FindCommits m:
						return Forward(@this, m.reply, service => service.FindCommitsAsync(m.originNode, m.readerStopToken));
					case AdaptiveGraphServiceMessage.FindRimd m:
						return Forward(@this, m.reply, service => service.FindRimdAsync(m.originNode, m.table, m.readerStopToken));
					case AdaptiveGraphServiceMessage.FindOnPremProcedureUsages m:
						return Forward(@this, m.reply, service => service.FindOnPremProcedureUsages(m.readerStopToken));
					// A message case not listed here throws while the message is being handled,
					// outside any Forward, so this code does not complete its reply.
					default:
						throw new ArgumentOutOfRangeException(nameof(msg));
				}
			}
		}

		/// <summary>A failure of the agent itself (the inner services' failures go to the replies):
		/// the status is Failed and the agent stops.</summary>
		internal sealed class ErrorContinuation(AdaptiveGraphService @this, Exception ex): FSharpFunc<FSharpUnit, FSharpAsync<Agent.ErrorDirective>>
		{
			public override FSharpAsync<Agent.ErrorDirective> Invoke(FSharpUnit unitVar)
			{
				// Failed is stored together with the exception, so readers of the status can see
				// the cause.
				@this.status.Set(CodeGraphStatus.Failed, FSharpOption<Exception>.Some(ex), null);
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(Agent.ErrorDirective.Fail);
			}
		}

		internal sealed class ShutdownContinuation(AdaptiveGraphService @this): FSharpFunc<FSharpUnit, FSharpAsync<FSharpUnit>>
		{
			public override FSharpAsync<FSharpUnit> Invoke(FSharpUnit unitVar)
			{
				// Exit is set with no exception, unlike the Failed case of ErrorContinuation.
				@this.status.Set(CodeGraphStatus.Exit, null, null);
				return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
			}
		}

		/// <summary>Disposes both inner services.</summary>
		internal struct DisposeStateMachine : IAsyncStateMachine
		{
			/// <summary>
			/// The adaptive service whose inner services are disposed; Data carries the builder
			/// that receives the result or the exception. step is 0 on the first MoveNext and 1
			/// after a suspension. awaiter is a field so that the resumed call reads the same
			/// awaiter.
			/// </summary>
			public AdaptiveGraphService _;
			public IcedTasks.TaskBase.TaskBaseStateMachineData<FSharpUnit, AsyncValueTaskMethodBuilder> Data;
			int step;
			ConfiguredTaskAwaitable.ConfiguredTaskAwaiter awaiter;

			public void MoveNext()
			{
				try
				{
					if (step == 0)
					{
						// OfType keeps only the inner services that implement IAsyncDisposable and
						// skips nulls, so a service without async disposal is left alone. WhenAll
						// waits for every DisposeAsync even when one of them fails. With nothing
						// to dispose, the WhenAll task is already complete and the method finishes
						// without suspending.
						Task services = Task.WhenAll(new[] { _.proceduralDetailService, _.fullDetailService }.OfType<IAsyncDisposable>().Select(service => service.DisposeAsync().AsTask()));
						awaiter = services.ConfigureAwait(false).GetAwaiter();
						if (!awaiter.IsCompleted)
						{
							// step is set before the continuation is registered, because the
							// continuation may call MoveNext again at once. That call then skips
							// the setup and goes straight to GetResult.
							step = 1;
							Data.MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
							return;
						}
					}
					// Reached either directly or after resumption; GetResult rethrows a failed
					// disposal, and the catch hands it to SetException.
					awaiter.GetResult();
				}
				catch (Exception ex)
				{
					Data.MethodBuilder.SetException(ex);
					return;
				}
				Data.MethodBuilder.SetResult();
			}

			public void SetStateMachine(IAsyncStateMachine stateMachine) => Data.MethodBuilder.SetStateMachine(stateMachine);
		}

		/// <summary>
		/// Each Request class below is a function from a reply to the message case that carries the
		/// call's arguments and that reply, so the arguments are supplied first and the reply
		/// later.
		/// </summary>
		internal sealed class StartRequest(CodeGraphDetail detail, IProgress<CodeGraphStartProgressInfo> progress): FSharpFunc<Agent.Reply<FSharpUnit>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<FSharpUnit> reply) => new AdaptiveGraphServiceMessage.Start(detail, progress, reply);
		}

		internal sealed class StopRequest(IProgress<ProgressInfo> progress): FSharpFunc<Agent.Reply<FSharpUnit>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<FSharpUnit> reply) => new AdaptiveGraphServiceMessage.Stop(progress, reply);
		}

		internal sealed class ContextualizeNodesRequest(DataStream<int> nodeStream, FSharpOption<CancellationToken> readerStopToken): FSharpFunc<Agent.Reply<ChannelReader<GraphNodePath>>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ChannelReader<GraphNodePath>> reply) => new AdaptiveGraphServiceMessage.ContextualizeNodes(nodeStream, readerStopToken, reply);
		}

		internal sealed class FindNodesRequest(int originNode, FlowDirection direction, CodeGraphDetail detail, FSharpOption<int> limit, FSharpOption<CancellationToken> readerStopToken): FSharpFunc<Agent.Reply<ChannelReader<int>>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ChannelReader<int>> reply) => new AdaptiveGraphServiceMessage.FindNodes(originNode, direction, detail, limit, readerStopToken, reply);
		}

		internal sealed class FindGraphRequest(int originNode, FlowDirection direction, FSharpOption<int> limit, FSharpOption<CancellationToken> readerStopToken): FSharpFunc<Agent.Reply<ChannelReader<GraphSearchStep>>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ChannelReader<GraphSearchStep>> reply) => new AdaptiveGraphServiceMessage.FindGraph(originNode, direction, limit, readerStopToken, reply);
		}

		internal sealed class FindImmediateInsightsRequest(FSharpOption<int> baseObjectSymbol): FSharpFunc<Agent.Reply<ImmediateInsights>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ImmediateInsights> reply) => new AdaptiveGraphServiceMessage.FindImmediateInsights(baseObjectSymbol, reply);
		}

		internal sealed class FindShortestPathRequest(int fromNode, int toNode, CodeGraphDetail detail, FSharpOption<CancellationToken> readerStopToken): FSharpFunc<Agent.Reply<ChannelReader<int>>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ChannelReader<int>> reply) => new AdaptiveGraphServiceMessage.FindShortestPath(fromNode, toNode, detail, readerStopToken, reply);
		}

		internal sealed class FindCommitsRequest(int originNode, FSharpOption<CancellationToken> readerStopToken): FSharpFunc<Agent.Reply<ChannelReader<int>>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ChannelReader<int>> reply) => new AdaptiveGraphServiceMessage.FindCommits(originNode, readerStopToken, reply);
		}

		internal sealed class FindRimdRequest(int originNode, int table, FSharpOption<CancellationToken> readerStopToken): FSharpFunc<Agent.Reply<ChannelReader<RimdingAnalysisResult>>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ChannelReader<RimdingAnalysisResult>> reply) => new AdaptiveGraphServiceMessage.FindRimd(originNode, table, readerStopToken, reply);
		}

		internal sealed class FindOnPremProcedureUsagesRequest(FSharpOption<CancellationToken> readerStopToken): FSharpFunc<Agent.Reply<ChannelReader<OnPremProcedureUsage>>, AdaptiveGraphServiceMessage>
		{
			public override AdaptiveGraphServiceMessage Invoke(Agent.Reply<ChannelReader<OnPremProcedureUsage>> reply) => new AdaptiveGraphServiceMessage.FindOnPremProcedureUsages(readerStopToken, reply);
		}

		/// <summary>The selected service's SPARQL endpoint, seen through the adaptive service.</summary>
		internal sealed class SparqlServiceAdapter(ISparqlService sparql): ISparqlService
		{
			/// <summary>
			/// Passes the query and the accepted formats on unchanged and returns the wrapped
			/// service's results stream as it is.
			/// </summary>
			public FSharpAsync<SparqlResultsStream> ExecuteSparqlAsync(string query, FSharpSet<SparqlResultsFormat> accept) => sparql.ExecuteSparqlAsync(query, accept);
		}
	}
}
