// Replacement for UniTask's async method builders (no registry serves UniTask): `async UniTask`,
// `async UniTask<T>` and `async UniTaskVoid` methods run on the framework's AsyncTaskMethodBuilder.
using System;
using System.Runtime.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    public struct UniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder inner;

        /// <summary>
        /// Each async UniTask here runs on the framework's AsyncTaskMethodBuilder and is backed by
        /// a System.Threading.Tasks.Task, whereas UniTask's own builder drives the state machine
        /// through pooled runner objects and allocates no Task.
        /// </summary>
        public static UniTaskMethodBuilder Create() => new UniTaskMethodBuilder { inner = AsyncTaskMethodBuilder.Create() };

        public UniTask Task => new UniTask(inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult() => inner.SetResult();
        public void SetException(Exception exception) => inner.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct UniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> inner;

        public static UniTaskMethodBuilder<T> Create() =>
            new UniTaskMethodBuilder<T> { inner = AsyncTaskMethodBuilder<T>.Create() };

        public UniTask<T> Task => new UniTask<T>(inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult(T result) => inner.SetResult(result);
        public void SetException(Exception exception) => inner.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    /// <summary>
    /// What an `async UniTaskVoid` method throws is logged, as UniTask reports it to Unity's console.
    /// </summary>
    public struct UniTaskVoidMethodBuilder
    {
        private AsyncTaskMethodBuilder inner;

        public static UniTaskVoidMethodBuilder Create() =>
            new UniTaskVoidMethodBuilder { inner = AsyncTaskMethodBuilder.Create() };

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine =>
            inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);
        public void SetResult() => inner.SetResult();

        public void SetException(Exception exception)
        {
            if (exception is not OperationCanceledException) UniTaskLog.Exception(exception);
            inner.SetResult();
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
