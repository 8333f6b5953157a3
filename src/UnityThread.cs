using System;
using System.Collections.Concurrent;
using UnityEngine;

/// <summary>
/// Runs work queued from any thread (socket handlers) on the main thread, in this scene object's
/// Update or LateUpdate. Work queued while the queue runs waits for the next frame.
/// </summary>
public class UnityThread : MonoBehaviour
{
    private static readonly ConcurrentQueue<Action> updateQueue = new ConcurrentQueue<Action>();
    private static readonly ConcurrentQueue<Action> lateUpdateQueue = new ConcurrentQueue<Action>();

    public static void executeInUpdate(Action action)
    {
        updateQueue.Enqueue(action);
    }

    public static void executeInLateUpdate(Action action)
    {
        lateUpdateQueue.Enqueue(action);
    }

    private void Update()
    {
        Run(updateQueue);
    }

    private void LateUpdate()
    {
        Run(lateUpdateQueue);
    }

    private static void Run(ConcurrentQueue<Action> queue)
    {
        int count = queue.Count;
        while (count-- > 0 && queue.TryDequeue(out Action action))
        {
            action();
        }
    }
}
