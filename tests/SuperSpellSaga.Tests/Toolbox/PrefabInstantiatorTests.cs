using System.Collections.Generic;
using Assets.Prefabed.Runtime;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.Toolbox
{
    public class PrefabInstantiatorTests
    {
        private class RecordingListener : MonoBehaviour, IPrefabLinkListener
        {
            public readonly List<GameObject> Received = new List<GameObject>();

            public void OnPrefabInstantiated(GameObject instance)
            {
                Received.Add(instance);
            }
        }

        [Fact]
        public void ListenersInTheNewInstanceGetTheirOwnObject()
        {
            var prefab = new GameObject("Dialog");
            var link = new GameObject("LinkedButton");
            link.transform.SetParent(prefab.transform, false);
            link.AddComponent<RecordingListener>();
            link.SetActive(false);

            Transform instance = PrefabInstantiator.Instantiate(prefab.transform, null, false);

            var clonedListener = instance.GetComponentInChildren<RecordingListener>(true);
            Assert.NotSame(link, clonedListener.gameObject);
            Assert.Equal(new[] { clonedListener.gameObject }, clonedListener.Received);
            Assert.Empty(link.GetComponent<RecordingListener>().Received);
        }
    }
}
