// Replacement for Cysharp's UniTask (no registry serves it): UniTask, UniTask<T> and UniTaskVoid hand on
// to System.Threading.Tasks. Awaits resume on the SynchronizationContext current when they start (the
// engine's main thread); Delay, frame waits and WaitUntil poll and resume there too.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    using System.Threading.Tasks;

    public enum PlayerLoopTiming
    {
        Initialization,
        EarlyUpdate,
        FixedUpdate,
        PreUpdate,
        Update,
        PreLateUpdate,
        PostLateUpdate,
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        private const int FrameMilliseconds = 10;
        private readonly Task task;

        public UniTask(Task task) => this.task = task;

        public static UniTask CompletedTask => new UniTask(Task.CompletedTask);

        public Task AsTask() => task ?? Task.CompletedTask;
        public TaskAwaiter GetAwaiter() => AsTask().GetAwaiter();

        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(Task.FromResult(value));

        /// <summary>
        /// Waits on wall-clock time only, for at least 1 ms; ignoreTimeScale and delayTiming are
        /// ignored, whereas UniTask counts scaled game time by default and steps on the chosen
        /// player-loop timing.
        /// </summary>
        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            new UniTask(DelayCore(Math.Max(millisecondsDelay, 1), cancellationToken));

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay((int)delayTimeSpan.TotalMilliseconds, ignoreTimeScale, delayTiming, cancellationToken);

        /// <summary>
        /// A frame is taken as FrameMilliseconds of wall time, so DelayFrame(3) waits about 30 ms;
        /// UniTask instead counts player-loop frames at delayTiming.
        /// </summary>
        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default) =>
            new UniTask(DelayCore(Math.Max(delayFrameCount, 1) * FrameMilliseconds, cancellationToken));

        public static UniTask Yield() => DelayFrame(1);

        /// <summary>
        /// The runner argument (Unity passes a MonoBehaviour) is not needed: this waits one frame.
        /// </summary>
        public static UniTask WaitForEndOfFrame(object coroutineRunner = null) => DelayFrame(1);

        /// <summary>
        /// Checks the predicate at once and then every 10 ms of wall time, not once per player-loop
        /// frame at the given timing as UniTask does; the timing argument is ignored.
        /// </summary>
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default) =>
            new UniTask(WaitUntilCore(predicate, cancellationToken));

        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update,
            CancellationToken cancellationToken = default) =>
            WaitUntil(() => !predicate(), timing, cancellationToken);

        public static UniTask WhenAll(params UniTask[] tasks) =>
            new UniTask(Task.WhenAll(tasks.Select(t => t.AsTask())));

        private static async Task DelayCore(int milliseconds, CancellationToken token)
        {
            await Task.Delay(milliseconds, token);
        }

        private static async Task WaitUntilCore(Func<bool> predicate, CancellationToken token)
        {
            while (!predicate()) await Task.Delay(FrameMilliseconds, token);
        }

        public async UniTask ContinueWith(Action continuationFunction)
        {
            await this;
            continuationFunction();
        }

        public async UniTask ContinueWith(Func<UniTask> continuationFunction)
        {
            await this;
            await continuationFunction();
        }

        public void Forget() => AsTask().ContinueWith(t => UniTaskLog.Exception(t.Exception.GetBaseException()),
            TaskContinuationOptions.OnlyOnFaulted);

        /// <summary>The handler gets what the task throws, on the thread that called Forget (the main thread).</summary>
        public void Forget(Action<Exception> exceptionHandler) =>
            AsTask().ContinueWith(t => exceptionHandler(t.Exception.GetBaseException()), CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
    }

    [AsyncMethodBuilder(typeof(UniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        private readonly Task<T> task;

        public UniTask(Task<T> task) => this.task = task;

        public Task<T> AsTask() => task ?? Task.FromResult(default(T));
        public TaskAwaiter<T> GetAwaiter() => AsTask().GetAwaiter();

        public async UniTask ContinueWith(Action<T> continuationFunction)
        {
            continuationFunction(await this);
        }

        public async UniTask ContinueWith(Func<T, UniTask> continuationFunction)
        {
            await continuationFunction(await this);
        }
    }

    [AsyncMethodBuilder(typeof(UniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget()
        {
        }
    }

    public class UniTaskCompletionSource
    {
        private readonly TaskCompletionSource tcs = new TaskCompletionSource();

        public UniTask Task => new UniTask(tcs.Task);
        public bool TrySetResult() => tcs.TrySetResult();
        public bool TrySetException(Exception exception) => tcs.TrySetException(exception);
    }

    public class UniTaskCompletionSource<T>
    {
        private readonly TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

        public UniTask<T> Task => new UniTask<T>(tcs.Task);
        public bool TrySetResult(T result) => tcs.TrySetResult(result);
        public bool TrySetException(Exception exception) => tcs.TrySetException(exception);
    }

    internal static class UniTaskLog
    {
        /// <summary>
        /// Unity's console gets what a forgotten task throws; here it goes to standard error.
        /// </summary>
        public static void Exception(Exception e) => Console.Error.WriteLine(e);
    }
}
