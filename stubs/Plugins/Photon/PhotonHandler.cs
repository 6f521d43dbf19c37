// Stand-in for Photon PUN: the hidden object that hands the client's answers to the game on the engine player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
    private static readonly Queue<Action> pending = new Queue<Action>();
    private static PhotonHandler instance;

    /// <summary>The action runs in a later Update of the handler, in the order it was queued.</summary>
    public static void Enqueue(Action action)
    {
        pending.Enqueue(action);
        if (instance == null)
        {
            GameObject host = new GameObject("PhotonMono");
            host.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(host);
            instance = host.AddComponent<PhotonHandler>();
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
}
