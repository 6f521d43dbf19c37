/*
 * Loads assets from Resources asynchronously, sharing one load per path among all callers and
 * counting references per path. ProvideAsset stores the entry before the load completes, so later
 * requests for that path queue their callbacks instead of starting another load, and a request for
 * an already loaded asset is answered at once. OnAssetLoaded stores the result and flushes the
 * queue; ReleaseAsset drops a queued callback and decrements the count. After Dispose every call
 * is ignored, and loads still running unload their result when they arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.AssetLoading
{
	public class AsyncAssetProvider: IDisposable
	{
		private class AssetEntry
		{
			public string AssetPath;
			public UnityEngine.Object Asset;
			public bool IsLoaded;
			public int ReferenceCount;
			public readonly List<ICallbackWrapper> Requests;

			public AssetEntry()
			{
				this.ReferenceCount = 0;
				this.Requests = new List<ICallbackWrapper>();
			}
		}

		private class CallbackWrapper<T> : ICallbackWrapper where T : UnityEngine.Object
		{
			private readonly Action<T> callback;

			public CallbackWrapper(Action<T> callback)
			{
				this.callback = callback;
			}

			/// <summary>
			/// Exposes the raw delegate so ReleaseAsset can find a queued callback by delegate
			/// equality.
			/// </summary>
			public object Callback => callback;

			public void Invoke(UnityEngine.Object asset)
			{
				callback.Invoke(asset as T);
			}
		}

		private interface ICallbackWrapper
		{
			object Callback { get; }
			void Invoke(UnityEngine.Object asset);
		}

		private readonly Dictionary<string, AssetEntry> loadedAssets = new Dictionary<string, AssetEntry>();

		private int runningRequests;
		private bool isDisposed;

		public void Dispose()
		{
			this.isDisposed = true;
			loadedAssets.Clear();
		}

		public void ProvideAsset<T>(string assetPath, Action<T> callback) where T : UnityEngine.Object
		{
			if(this.isDisposed)
			{
				return;
			}
			if(this.loadedAssets.TryGetValue(assetPath, out var entry))
			{
				if(entry.IsLoaded)
				{
					// If the asset is already loaded, we call what was asked and there is nothing else needed
					var asset = entry.Asset as T;
					
					callback.Invoke(asset);
				}
				else
				{
					// Add the request to the existing one, since not yet loaded
					entry.Requests.Add(new CallbackWrapper<T>(callback));
				}
			}
			else
			{
				// Store as an entry
				entry = new AssetEntry();
				entry.AssetPath = assetPath;
				entry.Requests.Add(new CallbackWrapper<T>(callback));
				this.loadedAssets.Add(assetPath, entry);
				this.runningRequests++;
				
				// The lambda captures this entry, so completion updates it even if the path has
				// since been released and requested again under a new entry.
				Resources.LoadAsync<T>(assetPath).completed += (request) => OnAssetLoaded(request, entry);
			}
			entry.ReferenceCount++;
		}

		private void OnAssetLoaded(AsyncOperation operation, AssetEntry entry)
		{
			this.runningRequests--;
			var request = operation as ResourceRequest;

			if(this.isDisposed)
			{
				UnloadAsset(request.asset);
				return;
			}
			entry.Asset = request.asset;
			entry.IsLoaded = true;
			// Callbacks run from a copy because one may call back into this provider and change
			// the list.
			var pendingRequests = entry.Requests.ToArray();
			entry.Requests.Clear();
			foreach(var invokeRequest in pendingRequests)
			{
				invokeRequest.Invoke(entry.Asset);
			}

			if(entry.ReferenceCount == 0)
			{
				// If all references were released mid-load, ReleaseAsset has already removed the
				// entry, so the asset is unloaded here; a newer entry for the same path is left
				// alone.
				if(!this.loadedAssets.TryGetValue(entry.AssetPath, out var current) || current == entry)
				{
					UnloadAsset(request.asset);
					this.loadedAssets.Remove(entry.AssetPath);
				}
			}
		}

		public void ReleaseAsset<T>(string assetPath, Action<T> callbackToRemove = null)
		{
			if(this.isDisposed)
			{
				return;
			}
			if(this.loadedAssets.TryGetValue(assetPath, out var entry))
			{
				if(callbackToRemove != null) {
					for(int i = entry.Requests.Count - 1; i >= 0; i--)
					{
						if(entry.Requests[i].Callback.Equals(callbackToRemove)) {
							entry.Requests.RemoveAt(i);
						}
					}
				}
				
				entry.ReferenceCount--;
				if(entry.ReferenceCount == 0)
				{
					// A null asset means the load is still running; the entry is dropped and
					// OnAssetLoaded unloads the result later.
					if(entry.Asset != null)
					{
						UnloadAsset(entry.Asset);
						this.loadedAssets.Remove(assetPath);
					}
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
