/*
 * Builds reusable F# Async<unit> building blocks for C# callers: jittered and fixed sleeps, a wait
 * that fails with a timeout, a wait stopped by a cancellation timer, deliberate failures, and
 * running two computations in sequence. Most public members return DefaultAsyncBuilder.Delay over
 * a small FSharpFunc closure. Because of that Delay, no sleep, timer, token source or Random draw
 * happens until the returned computation is started, and each start repeats that work. Inside,
 * closures chain through AsyncPrimitives.MakeAsync and Bind. A body that takes an AsyncActivation
 * runs one inner computation and passes its result to a continuation that builds the next step,
 * and the last step calls Success with the unit value. Closures keep what they need in fields
 * captured when the public member is called, such as a duration, an exception or a Random
 * instance.
 */
using App.Caching;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Vallavan.Basis;

/// <summary>Helpers for composing F# async computations.</summary>
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
[global::Microsoft.FSharp.Core.RequireQualifiedAccess]
public static partial class PrismReactives
{
    /// <summary>No-operation async that completes immediately.</summary>
    /// <returns>An async computation that returns immediately.</returns>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Noop => ReactiveSentinels.Noop;

    /// <summary>Delays by a random jitter derived from the given seed.</summary>
    /// <param name="seed">The random seed for jitter.</param>
    /// <returns>An async computation with random delay.</returns>
    public static FSharpAsync<global::Microsoft.FSharp.Core.Unit> jitter(int seed)
    {
        // The Random is made once per jitter call, not once per run. Starting the returned
        // computation several times draws successive values from this one sequence, and two jitter
        // calls with the same seed give the same series of delays.
        Random rnd = new Random(seed);
        // Delay postpones both the draw and the sleep to each start of the computation.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RandomJitterDelay(rnd));
    }

    /// <summary>Never-completing async used for timeout implementation.</summary>
    /// <returns>An async computation that never completes.</returns>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> Never => ReactiveSentinels.Never;

    /// <summary>Delays for the given duration using Async.Sleep.</summary>
    /// <param name="duration">The duration to delay.</param>
    /// <returns>An async computation that delays for the specified duration.</returns>
    public static FSharpAsync<global::Microsoft.FSharp.Core.Unit> delay(TimeSpan duration) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SleepDuration(duration));

    /// <summary>Fails with a timeout once the given duration has elapsed.</summary>
    /// <param name="duration">The timeout duration.</param>
    /// <returns>An async computation that raises a timeout error after the duration.</returns>
    public static FSharpAsync<global::Microsoft.FSharp.Core.Unit> timeoutAfter(TimeSpan duration) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new TimeoutChild(duration));

    /// <summary>Cancels after a timeout.</summary>
    /// <param name="duration">The cancellation duration.</param>
    /// <returns>An async computation with cancellation.</returns>
    public static FSharpAsync<global::Microsoft.FSharp.Core.Unit> cancelAfter(TimeSpan duration) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CancelAfterUsing(duration));

    /// <summary>Throws an exception in a given call.</summary>
    /// <param name="ex">The exception to throw.</param>
    /// <returns>An async computation that throws.</returns>
    public static FSharpAsync<global::Microsoft.FSharp.Core.Unit> @throw(Exception ex) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ThrowException(ex));

    /// <summary>Throws an exception as part of the async computation.</summary>
    /// <param name="generate">The function to generate the exception.</param>
    /// <returns>An async computation that throws.</returns>
    public static FSharpAsync<global::Microsoft.FSharp.Core.Unit> Raise(FSharpFunc<Unit, Exception> generate) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RaiseGenerator(generate));

    /// <summary>Combines two reactives into a single one that runs them one after the other.</summary>
    /// <param name="reactive1">The first reactive operation.</param>
    /// <param name="reactive2">The second reactive operation.</param>
    /// <returns>An async computation combining both.</returns>
    public static FSharpAsync<global::Microsoft.FSharp.Core.Unit> combine(FSharpAsync<Unit> reactive1, FSharpAsync<Unit> reactive2) =>
        ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CombinedReactives(reactive1, reactive2));

    /// <summary>
    /// Closure that ignores its unit argument and returns the builder's Zero, an async that
    /// completes at once with unit. It holds no state, so one shared Instance serves every caller.
    /// </summary>
    [Serializable]
    internal sealed class ZeroAsyncFunc : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal ZeroAsyncFunc()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar) => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

        internal static readonly ZeroAsyncFunc Instance = new ZeroAsyncFunc();
    }

    /// <summary>
    /// Async body that completes its activation with unit straight away; null is how the Unit value
    /// is passed to Success.
    /// </summary>
    [Serializable]
    internal sealed class CompleteSuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal CompleteSuccessReturn()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly CompleteSuccessReturn Instance = new CompleteSuccessReturn();
    }

    /// <summary>
    /// Continuation run after BindComputation's inner wait. It discards the unit result and returns
    /// a fresh async wrapping CompleteSuccessReturn.
    /// </summary>
    [Serializable]
    internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal ReturnUnitAsync()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit value) => AsyncPrimitives.MakeAsync<Unit>(CompleteSuccessReturn.Instance);

        internal static readonly ReturnUnitAsync Instance = new ReturnUnitAsync();
    }

    /// <summary>
    /// Async body for the jitter path. It runs the captured computation in the given activation and
    /// continues with ReturnUnitAsync once that succeeds. A failure or cancellation of the
    /// computation goes to the activation's handlers and skips the continuation.
    /// </summary>
    [Serializable]
    internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal BindComputation(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, ReturnUnitAsync.Instance);
    }

    /// <summary>
    /// Delayed factory behind jitter. It holds the Random, so every start of the same jitter
    /// computation shares it.
    /// </summary>
    [Serializable]
    internal sealed class RandomJitterDelay : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Random rnd;

        [DebuggerNonUserCode]
        internal RandomJitterDelay(Random rnd)
        {
            this.rnd = rnd;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // JitterSeconds receives the shared Random, so each invocation advances it. Its result
            // is read as seconds and slept through delay, which truncates to whole milliseconds.
            FSharpAsync<Unit> wait = delay(TimeSpan.FromSeconds(JitterSeconds(rnd, null)));
            // Binding the wait and then completing with unit gives a computation that finishes
            // when the sleep does.
            return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(wait));
        }
    }

    /// <summary>
    /// Same unit-completing body as CompleteSuccessReturn, used as the end of each one-second sleep
    /// step.
    /// </summary>
    [Serializable]
    internal sealed class AsyncSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal AsyncSuccess()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly AsyncSuccess Instance = new AsyncSuccess();
    }

    /// <summary>
    /// Continuation for BindEmptyComputation that wraps AsyncSuccess.
    /// </summary>
    [Serializable]
    internal sealed class EmptyAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal EmptyAsyncFactory()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit value) => AsyncPrimitives.MakeAsync<Unit>(AsyncSuccess.Instance);

        internal static readonly EmptyAsyncFactory Instance = new EmptyAsyncFactory();
    }

    /// <summary>
    /// Runs the captured sleep and then EmptyAsyncFactory, so each loop iteration ends right after
    /// its one-second sleep.
    /// </summary>
    [Serializable]
    internal sealed class BindEmptyComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal BindEmptyComputation(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, EmptyAsyncFactory.Instance);
    }

    /// <summary>
    /// Loop body factory. Each call builds a new 1000 ms Async.Sleep, and because LoopForever wraps
    /// it in Delay, a fresh sleep runs on every iteration.
    /// </summary>
    [Serializable]
    internal sealed class SleepOneSecond : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal SleepOneSecond()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpAsync<Unit> val = FSharpAsync.Sleep(1000);
            return AsyncPrimitives.MakeAsync<Unit>(new BindEmptyComputation(val));
        }

        internal static readonly SleepOneSecond Instance = new SleepOneSecond();
    }

    /// <summary>
    /// Guard for LoopForever's while loop. It returns true every time, so the loop has no normal
    /// exit.
    /// </summary>
    [Serializable]
    internal sealed class AlwaysTrue : FSharpFunc<Unit, bool>
    {
        [DebuggerNonUserCode]
        internal AlwaysTrue()
        {
        }

        public override bool Invoke(Unit unitVar) => true;

        internal static readonly AlwaysTrue Instance = new AlwaysTrue();
    }

    /// <summary>
    /// Builds an endless loop of one-second sleeps. The computation ends only if cancellation
    /// reaches a sleep or something fails, and otherwise never completes.
    /// </summary>
    [Serializable]
    internal sealed class LoopForever : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal LoopForever()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The body is built once, but Delay reruns SleepOneSecond on each pass.
            FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(SleepOneSecond.Instance);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.While(AlwaysTrue.Instance, body);
        }

        internal static readonly LoopForever Instance = new LoopForever();
    }

    /// <summary>
    /// Terminal body of the delay path, completing with unit.
    /// </summary>
    [Serializable]
    internal sealed class CompleteUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal CompleteUnit()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly CompleteUnit Instance = new CompleteUnit();
    }

    /// <summary>
    /// Continuation for BindCompleteComputation that wraps CompleteUnit.
    /// </summary>
    [Serializable]
    internal sealed class CompleteUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal CompleteUnitAsync()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit value) => AsyncPrimitives.MakeAsync<Unit>(CompleteUnit.Instance);

        internal static readonly CompleteUnitAsync Instance = new CompleteUnitAsync();
    }

    /// <summary>
    /// Runs the captured sleep from SleepDuration, then completes with unit through
    /// CompleteUnitAsync.
    /// </summary>
    [Serializable]
    internal sealed class BindCompleteComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal BindCompleteComputation(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, CompleteUnitAsync.Instance);
    }

    /// <summary>
    /// Delayed factory behind delay. The duration is captured when delay is called, and a new sleep
    /// is built on each start.
    /// </summary>
    [Serializable]
    internal sealed class SleepDuration : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public TimeSpan duration;

        [DebuggerNonUserCode]
        internal SleepDuration(TimeSpan duration)
        {
            this.duration = duration;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The cast truncates fractional milliseconds: 2.7 ms becomes Sleep(2) and 0.4 ms
            // becomes Sleep(0).
            FSharpAsync<Unit> sleep = FSharpAsync.Sleep((int)duration.TotalMilliseconds);
            return AsyncPrimitives.MakeAsync<Unit>(new BindCompleteComputation(sleep));
        }
    }

    /// <summary>
    /// Terminal body of the timeout path, reached only when the awaited child finishes without
    /// error.
    /// </summary>
    [Serializable]
    internal sealed class SuccessCompletion : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal SuccessCompletion()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly SuccessCompletion Instance = new SuccessCompletion();
    }

    /// <summary>
    /// Continuation run after the child's awaiter, wrapping SuccessCompletion.
    /// </summary>
    [Serializable]
    internal sealed class SuccessAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal SuccessAsyncFactory()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit value) => AsyncPrimitives.MakeAsync<Unit>(SuccessCompletion.Instance);

        internal static readonly SuccessAsyncFactory Instance = new SuccessAsyncFactory();
    }

    /// <summary>
    /// Runs the awaiter returned by StartChild. A TimeoutException raised by that awaiter skips
    /// SuccessAsyncFactory and fails the whole computation.
    /// </summary>
    [Serializable]
    internal sealed class BindNestedComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> nested;

        [DebuggerNonUserCode]
        internal BindNestedComputation(FSharpAsync<Unit> nested)
        {
            this.nested = nested;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, nested, SuccessAsyncFactory.Instance);
    }

    /// <summary>
    /// Takes the awaiter that StartChild produces and turns it into an async that awaits it and
    /// then completes with unit.
    /// </summary>
    [Serializable]
    internal sealed class NestedComputationWrapper : FSharpFunc<FSharpAsync<Unit>, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal NestedComputationWrapper()
        {
        }

        public override FSharpAsync<Unit> Invoke(FSharpAsync<Unit> nested) => AsyncPrimitives.MakeAsync<Unit>(new BindNestedComputation(nested));

        internal static readonly NestedComputationWrapper Instance = new NestedComputationWrapper();
    }

    /// <summary>
    /// First stage of timeoutAfter. Binding StartChild's outer computation starts the child right
    /// away and passes its awaiter to NestedComputationWrapper, so the actual waiting happens in
    /// the second stage.
    /// </summary>
    [Serializable]
    internal sealed class BindNestedAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<FSharpAsync<Unit>> computation;

        [DebuggerNonUserCode]
        internal BindNestedAsync(FSharpAsync<FSharpAsync<Unit>> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, FSharpAsync<Unit>>(ctxt, computation, NestedComputationWrapper.Instance);
    }

    /// <summary>
    /// Delayed factory behind timeoutAfter; the duration is captured at call time.
    /// </summary>
    [Serializable]
    internal sealed class TimeoutChild : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public TimeSpan duration;

        [DebuggerNonUserCode]
        internal TimeoutChild(TimeSpan duration)
        {
            this.duration = duration;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            // The child's timeout is in whole milliseconds, truncated as in delay. If that time
            // passes before Never finishes, awaiting the child raises TimeoutException. For
            // example, 500 ms gives a failure about half a second after start.
            FSharpAsync<FSharpAsync<Unit>> child = FSharpAsync.StartChild<Unit>(Never, FSharpOption<int>.Some((int)duration.TotalMilliseconds));
            return AsyncPrimitives.MakeAsync<Unit>(new BindNestedAsync(child));
        }
    }

    /// <summary>
    /// Terminal body of the cancelAfter path, reached only if the awaited task completes normally.
    /// </summary>
    [Serializable]
    internal sealed class TimeoutSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal TimeoutSuccess()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly TimeoutSuccess Instance = new TimeoutSuccess();
    }

    /// <summary>
    /// Continuation run after the awaited task, wrapping TimeoutSuccess.
    /// </summary>
    [Serializable]
    internal sealed class TimeoutSuccessAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal TimeoutSuccessAsync()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit value) => AsyncPrimitives.MakeAsync<Unit>(TimeoutSuccess.Instance);

        internal static readonly TimeoutSuccessAsync Instance = new TimeoutSuccessAsync();
    }

    /// <summary>
    /// Runs the AwaitTask computation from CancelAfterTask, then completes with unit. If the task
    /// ends canceled or faulted, that outcome bypasses the continuation.
    /// </summary>
    [Serializable]
    internal sealed class BindTimeoutComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;

        [DebuggerNonUserCode]
        internal BindTimeoutComputation(FSharpAsync<Unit> computation)
        {
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, TimeoutSuccessAsync.Instance);
    }

    /// <summary>
    /// Body passed to Using. It receives the token source that Using will dispose and ties a timer
    /// to it before starting the task.
    /// </summary>
    [Serializable]
    internal sealed class CancelAfterTask : FSharpFunc<CancellationTokenSource, FSharpAsync<Unit>>
    {
        public TimeSpan duration;

        [DebuggerNonUserCode]
        internal CancelAfterTask(TimeSpan duration)
        {
            this.duration = duration;
        }

        public override FSharpAsync<Unit> Invoke(CancellationTokenSource cts)
        {
            // CancelAfter(TimeSpan.Zero) cancels at once, so the task below starts with a canceled
            // token. Negative durations other than -1 ms make CancelAfter throw
            // ArgumentOutOfRangeException.
            cts.CancelAfter(duration);
            // Never runs as a task bound to the token, so the task ends canceled when the timer
            // fires. RunContinuationsAsynchronously keeps the task's continuations off the thread
            // that signals cancellation. AwaitTask brings the canceled outcome back into this
            // async.
            FSharpAsync<Unit> val = FSharpAsync.AwaitTask<Unit>(FSharpAsync.StartAsTask<Unit>(Never, FSharpOption<TaskCreationOptions>.Some(TaskCreationOptions.RunContinuationsAsynchronously), FSharpOption<CancellationToken>.Some(cts.Token)));
            return AsyncPrimitives.MakeAsync<Unit>(new BindTimeoutComputation(val));
        }
    }

    /// <summary>
    /// Delayed factory behind cancelAfter. A new token source is made on each start, so separate
    /// runs never share a timer.
    /// </summary>
    [Serializable]
    internal sealed class CancelAfterUsing : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public TimeSpan duration;

        [DebuggerNonUserCode]
        internal CancelAfterUsing(TimeSpan duration)
        {
            this.duration = duration;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            // Using disposes the source when the body ends, whether by success, failure or
            // cancellation, which also releases its pending timer.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<CancellationTokenSource, Unit>(cts, new CancelAfterTask(duration));
        }
    }

    [Serializable]
    internal sealed partial class ThrowException : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public Exception Exception;

        [DebuggerNonUserCode]
        internal ThrowException(Exception ex)
        {
            this.Exception = ex;
        }
    }

    [Serializable]
    internal sealed partial class RaiseGenerator : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        /// <summary>
        /// Factory passed to Raise. Because Raise wraps this closure in Delay, the closure is
        /// invoked each time the computation starts, not when Raise is called.
        /// </summary>
        public FSharpFunc<Unit, Exception> generate;

        [DebuggerNonUserCode]
        internal RaiseGenerator(FSharpFunc<Unit, Exception> generate)
        {
            this.generate = generate;
        }
    }

    /// <summary>
    /// Terminal body of the sequential pair, reached only after reactive2 succeeds.
    /// </summary>
    [Serializable]
    internal sealed class CompleteSuccessFinal : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal CompleteSuccessFinal()
        {
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncActivation<Unit>.Success(ctxt, null);

        internal static readonly CompleteSuccessFinal Instance = new CompleteSuccessFinal();
    }

    /// <summary>
    /// Continuation run after reactive2, wrapping CompleteSuccessFinal.
    /// </summary>
    [Serializable]
    internal sealed class CompleteAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal CompleteAsyncFactory()
        {
        }

        public override FSharpAsync<Unit> Invoke(Unit value) => AsyncPrimitives.MakeAsync<Unit>(CompleteSuccessFinal.Instance);

        internal static readonly CompleteAsyncFactory Instance = new CompleteAsyncFactory();
    }

    /// <summary>
    /// Runs reactive2 within the activation, then completes with unit.
    /// </summary>
    [Serializable]
    internal sealed class BindSecondReactive : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> reactive2;

        [DebuggerNonUserCode]
        internal BindSecondReactive(FSharpAsync<Unit> reactive2)
        {
            this.reactive2 = reactive2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, reactive2, CompleteAsyncFactory.Instance);
    }

    /// <summary>
    /// Continuation run after reactive1 that builds the async for reactive2. It ignores reactive1's
    /// unit result, so reactive2 starts only once reactive1 has succeeded.
    /// </summary>
    [Serializable]
    internal sealed class SecondReactiveWrapper : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public FSharpAsync<Unit> reactive2;

        [DebuggerNonUserCode]
        internal SecondReactiveWrapper(FSharpAsync<Unit> reactive2)
        {
            this.reactive2 = reactive2;
        }

        public override FSharpAsync<Unit> Invoke(Unit value) => AsyncPrimitives.MakeAsync<Unit>(new BindSecondReactive(reactive2));
    }

    /// <summary>
    /// Async body that runs reactive1 and then reactive2. A failure or cancellation of reactive1
    /// propagates without reactive2 ever starting. Each start reruns the same two captured
    /// FSharpAsync values.
    /// </summary>
    [Serializable]
    internal sealed class CombineReactives : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> reactive1;

        public FSharpAsync<Unit> reactive2;

        [DebuggerNonUserCode]
        internal CombineReactives(FSharpAsync<Unit> reactive1, FSharpAsync<Unit> reactive2)
        {
            this.reactive1 = reactive1;
            this.reactive2 = reactive2;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, reactive1, new SecondReactiveWrapper(reactive2));
    }

    [Serializable]
    internal sealed partial class CombinedReactives : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        /// <summary>
        /// Both computations are captured when combine is called, and the Delay in combine invokes
        /// this closure on each start.
        /// </summary>
        public FSharpAsync<Unit> reactive1;

        public FSharpAsync<Unit> reactive2;

        [DebuggerNonUserCode]
        internal CombinedReactives(FSharpAsync<Unit> reactive1, FSharpAsync<Unit> reactive2)
        {
            this.reactive1 = reactive1;
            this.reactive2 = reactive2;
        }
    }
}
