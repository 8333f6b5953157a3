// Replacement for RSG's C# Promises library (no registry serves it): IPromise, IPromise<T>, Promise and
// Promise<T> with Then, Catch and Finally. Callbacks run synchronously on the thread that settles the
// promise (the REST client settles on the main thread). A rejection that reaches a promise with no
// callbacks is written to standard error.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise<T> Catch(Action<Exception> onRejected);
        IPromise Finally(Action onComplete);
    }

    public abstract class PromiseBase
    {
        private enum State { Pending, Resolved, Rejected }

        private State state;
        private readonly List<Action> callbacks = new List<Action>();
        private Exception reason;

        protected void Settle(Exception rejection)
        {
            if (state != State.Pending) throw new InvalidOperationException("The promise is already settled.");
            state = rejection == null ? State.Resolved : State.Rejected;
            reason = rejection;
            if (rejection != null && callbacks.Count == 0)
                Console.Error.WriteLine("Unhandled promise rejection: " + rejection);
            Action[] pending = callbacks.ToArray();
            callbacks.Clear();
            foreach (Action callback in pending) callback();
        }

        /// <summary>
        /// Once this settles: on resolve runs <paramref name="onResolved"/>, on reject runs
        /// <paramref name="onRejected"/> (or passes the rejection on); what they throw rejects
        /// <paramref name="next"/>.
        /// </summary>
        protected TNext Chain<TNext>(TNext next, Action onResolved, Action<Exception> onRejected = null)
            where TNext : PromiseBase
        {
            Action run = () =>
            {
                try
                {
                    if (state == State.Resolved) onResolved();
                    else if (onRejected != null) onRejected(reason);
                    else next.Settle(reason);
                }
                catch (Exception e)
                {
                    if (next.state == State.Pending) next.Settle(e);
                }
            };
            if (state == State.Pending) callbacks.Add(run);
            else run();
            return next;
        }
    }

    public class Promise : PromiseBase, IPromise
    {
        public void Resolve() => Settle(null);
        public void Reject(Exception ex) => Settle(ex ?? new Exception("Rejected"));

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            return Chain(next, () => { onResolved(); next.Resolve(); });
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            return Chain(next, next.Resolve, e => { onRejected(e); next.Resolve(); });
        }

        public IPromise Finally(Action onComplete)
        {
            var next = new Promise();
            return Chain(next, () => { onComplete(); next.Resolve(); }, e => { onComplete(); next.Reject(e); });
        }
    }

    public class Promise<T> : PromiseBase, IPromise<T>
    {
        private T value;

        public void Resolve(T result)
        {
            value = result;
            Settle(null);
        }

        public void Reject(Exception ex) => Settle(ex ?? new Exception("Rejected"));

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise();
            return Chain(next, () => { onResolved(value); next.Resolve(); });
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            var next = new Promise<T>();
            return Chain(next, () => next.Resolve(value), e => { onRejected(e); next.Resolve(default); });
        }

        public IPromise Finally(Action onComplete)
        {
            var next = new Promise();
            return Chain(next, () => { onComplete(); next.Resolve(); }, e => { onComplete(); next.Reject(e); });
        }
    }
}
