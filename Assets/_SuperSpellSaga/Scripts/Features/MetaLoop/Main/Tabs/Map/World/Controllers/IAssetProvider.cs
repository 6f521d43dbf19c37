/*
 * Disposable, callback-based access to assets by name, with Provide and Release typed to any Unity
 * Object.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public interface IAssetProvider : IDisposable
    {
        void Provide<T>(string name, Action<T> callback) where T : UnityEngine.Object;

        void Release<T>(string name, Action<T> callback) where T : UnityEngine.Object;
    }
}
