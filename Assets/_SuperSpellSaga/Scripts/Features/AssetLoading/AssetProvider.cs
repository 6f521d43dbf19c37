/*
 * Synchronously loads assets from Resources by path and counts references to them. Repeated
 * requests for one path return the cached object, and the asset is unloaded only after the same
 * number of releases. ProvideAsset loads and caches an asset on first use; ReleaseAsset decrements
 * the count and, at zero, unloads the asset and forgets the path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.AssetLoading
{
	public class AssetProvider
	{
		private class AssetEntry
		{
			public UnityEngine.Object Asset;
			public int ReferenceCount;
		}
		
		private readonly Dictionary<string, AssetEntry> loadedAssets;

		public AssetProvider()
		{
			this.loadedAssets = new Dictionary<string, AssetEntry>();
		}

		public T ProvideAsset<T>(string assetPath) where T : Object
		{
			if(!this.loadedAssets.TryGetValue(assetPath, out var entry))
			{
				var asset = Resources.Load<T>(assetPath);
				entry = new AssetEntry();
				entry.Asset = asset;
				// A failed load throws and is not cached, so a later call for the same path tries
				// again.
				if(asset != null)
				{
					this.loadedAssets.Add(assetPath, entry);
				}
				else
				{
					throw new Exception($"Asset of type '{typeof(T).Name}' could not be loaded at: {assetPath}");
				}
			}
			entry.ReferenceCount++;
			return (T)entry.Asset;
		}

		public void ReleaseAsset(string assetPath)
		{
			if(this.loadedAssets.TryGetValue(assetPath, out var entry))
			{
				entry.ReferenceCount--;
				if(entry.ReferenceCount == 0)
				{
					UnloadAsset(entry.Asset);
					this.loadedAssets.Remove(assetPath);
				}
			}
		}

		private void UnloadAsset(UnityEngine.Object asset)
		{
			if(asset is Sprite assetSprite)
			{
				// sprites cannot be unloaded, but their textures can
				Resources.UnloadAsset(assetSprite.texture);
			}
			else
			{
				Resources.UnloadAsset(asset);
			}
		}
	}
}
