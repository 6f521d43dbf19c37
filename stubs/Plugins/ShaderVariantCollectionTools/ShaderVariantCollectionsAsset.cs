// Stand-in for the ShaderVariantCollectionTools asset: a list of shader variant collections warmed up
// one per frame; nothing is rendered, so warming a collection does nothing else.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ShaderVariantCollectionTools.Scripts
{
    public class ShaderVariantCollectionsAsset : ScriptableObject
    {
        [SerializeField] private List<UnityEngine.Object> collections = new List<UnityEngine.Object>();

        /// <summary>Warms the collections over successive frames, then calls onFinished.</summary>
        public IEnumerator PrewarmCollection(Action onFinished)
        {
            for (int i = 0; i < collections.Count; i++)
            {
                yield return null;
            }
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
