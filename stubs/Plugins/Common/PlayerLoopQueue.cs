// Stand-in support shared by the SDK stand-ins (Photon, Facebook, IronSource, Amazon): their answers run later on the engine player loop, not inside the call that asked.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PlayerLoopQueue : MonoBehaviour
{
    private static readonly Queue<Action> pending = new Queue<Action>();
    private static PlayerLoopQueue instance;

    /// <summary>The action runs in a later Update of the hidden host object, in the order it was queued.</summary>
    public static void Enqueue(Action action)
    {
        pending.Enqueue(action);
        if (instance == null)
        {
            GameObject host = new GameObject("PluginStandInLoop");
            host.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(host);
            instance = host.AddComponent<PlayerLoopQueue>();
        }
    }

    private void Update()
    {
        // Actions queued while these run wait for the next frame.
        int count = pending.Count;
        for (int i = 0; i < count; i++)
        {
            pending.Dequeue()();
        }
    }

    // The engine's reset (a new device) destroys the host: answers queued before it are not given after it, and nobody
    // is logged in to Facebook.
    private void OnDestroy()
    {
        pending.Clear();
        Facebook.Unity.AccessToken.CurrentAccessToken = null;
    }
}
