// Replacement for Loom, written from the game's calls: actions queued from any thread run in order on the
// main thread, in the Update of the Loom behaviour that the host keeps alive.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
    static readonly List<Action> queued = new List<Action>();

    public static void QueueOnMainThread(Action action)
    {
        lock (queued) queued.Add(action);
    }

    void Update()
    {
        Action[] actions;
        lock (queued)
        {
            actions = queued.ToArray();
            queued.Clear();
        }
        foreach (var action in actions)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
