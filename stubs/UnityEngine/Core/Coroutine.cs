// Stand-in for UnityEngine's coroutines and yield instructions (engine not available here):
// a Coroutine walks its IEnumerator (nested ones too) one step per frame phase in EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private float resumeAt;
        private int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            if (routine != null) stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= yieldFrame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds w:
                    return Time.time >= resumeAt;
                case WaitForSecondsRealtime w:
                    return Time.realtimeSinceStartup >= resumeAt;
                case CustomYieldInstruction cy:
                    return !cy.keepWaiting;
                case Coroutine c:
                    return c.done;
            }
            return true;
        }

        internal void Advance()
        {
            try
            {
                while (stack.Count > 0 && !done)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    object current = top.Current;
                    if (current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    waitingOn = current;
                    yieldFrame = Time.frameCount;
                    if (current is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                    if (current is WaitForSecondsRealtime wr) resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                    if (current is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                    if (current is Coroutine c && c.done) continue;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's, this class is not an IEnumerator, so coroutines here read keepWaiting
    /// directly instead of stepping it as a nested routine.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            // This is always true here, and the wait ends only because Coroutine.Ready tests
            // WaitForSecondsRealtime against realtimeSinceStartup before the custom-instruction
            // case, whereas Unity's keepWaiting itself turns false once waitTime has passed.
            get { return true; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }
}
