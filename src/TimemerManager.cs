using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls the registered actions once a second; an action may remove itself while being called.
/// </summary>
public class TimemerManager : MonoBehaviour
{
    public static TimemerManager instance;

    public static readonly TimeSpan OneSecond = TimeSpan.FromSeconds(1);

    private readonly List<Action> actions = new List<Action>();
    private float time;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// An action already registered is not added twice.
    /// </summary>
    public void AddAction(Action action)
    {
        if (!actions.Contains(action))
        {
            actions.Add(action);
        }
    }

    public void RemoveAction(Action action)
    {
        actions.Remove(action);
    }

    private void Update()
    {
        time += Time.deltaTime;
        while (time >= 1f)
        {
            time -= 1f;
            foreach (Action action in actions.ToArray())
            {
                if (actions.Contains(action))
                {
                    action();
                }
            }
        }
    }
}
