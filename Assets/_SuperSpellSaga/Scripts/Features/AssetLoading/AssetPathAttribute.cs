/*
 * Property attribute for inspector fields that store an asset path. It carries the expected asset
 * type and an Optional flag (false by default) for any drawer or validator that reads it.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Assets._SuperSpellSaga.Scripts.Features.AssetLoading
{
    public class AssetPathAttribute : PropertyAttribute
    {
        public readonly Type AssetType;
        public readonly bool Optional;

        public AssetPathAttribute(Type assetType, bool optional = false)
        {
            AssetType = assetType;
            Optional = optional;
        }
    }
}
