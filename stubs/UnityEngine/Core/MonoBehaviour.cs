// Stand-in for UnityEngine's MonoBehaviour (engine not available here): the base of the game's
// scripts, with coroutines and Invoke driven by EngineLoop.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.coroutines.Where(c => c.owner == this && c.routine == routine))
            {
                c.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.coroutines.Where(c => c.owner == (object)this))
            {
                c.done = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            // An unknown method name is ignored silently here when the time comes, unlike Unity,
            // which logs an error for it.
            EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, at = Time.time + time, repeat = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { target = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineLoop.invokes.RemoveAll(i => i.target == (object)this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
        }

    }
}
