/*
 * Serves named assets from one AssetBundle file in StreamingAssets. The bundle is opened on the
 * first request and unloaded, together with every object loaded from it, once the last entry is
 * released or on Dispose. Provide records an entry with its callback and reference count, then
 * CheckLoading either starts the bundle load or, if the bundle is open, starts asset loads;
 * OnAssetBundleLoaded and OnAssetLoaded continue that chain and flush queued callbacks.
 * CheckUnload marks the bundle Unloading but defers the actual unload until no asset load is
 * running, so the last load to finish completes it.
 */
using System;
using System.Collections.Generic;
using Galbezo.Scripts.Logger;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers
{
    public class AssetBundleException: Exception
    {
        public AssetBundleException(string message) : base(message) { }
    }
    
	public class AssetBundleAssetProvider : IAssetProvider, IDisposable
	{
		private enum BundleStates
		{
			Unloaded,
			Loading,
			Loaded,
			Unloading,
		}

		/// <summary>
		/// Static scratch buffer shared by all instances for snapshotting callbacks; it is emptied
		/// after each flush.
		/// </summary>
		private static readonly List<ICallbackWrapper> requestInvokeList = new List<ICallbackWrapper>();
		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AssetBundleAssetProvider));
		private readonly List<AssetEntry> loadedAssets = new List<AssetEntry>();
		
		private readonly string bundleName;

		private BundleStates bundleState;
		private AssetBundle bundle;
		private int runningAssetRequests;
		private bool isDisposed;

		private class AssetEntry
		{
			public string AssetName;
			public Type AssetType;
			public Object Asset;
			public int ReferenceCount;
			public AssetBundleRequest LoadRequest;
			public readonly List<ICallbackWrapper> Requests;

			public AssetEntry()
			{
				this.Requests = new List<ICallbackWrapper>();
				this.ReferenceCount = 0;
			}
		}

		private class CallbackWrapper<T> : ICallbackWrapper where T : Object
		{
			private readonly Action<T> callback;

			public CallbackWrapper(Action<T> callback)
			{
				this.callback = callback;
			}

			public void Invoke(Object asset)
			{
				// A direct cast, so an asset not assignable to T throws, while null passes through
				// to the callback.
				callback.Invoke((T)asset);
			}

			public bool IsCallback(object callback)
			{
				return this.callback.Equals(callback);
			}
		}

		private interface ICallbackWrapper
		{
			void Invoke(Object asset);
			bool IsCallback(object callback);
		}

		/**
		 * AssetProvider for a given bundle, to provide the assets from a bundle file.
		 * <param name="bundleName">The name for the asset bundle</param> 
		 */
		public AssetBundleAssetProvider(string bundleName)
		{
			this.bundleName = bundleName;
		}

		
		public void Dispose()
		{
			if(!this.isDisposed)
			{
				this.isDisposed = true;
				CheckUnload();
			}
		}
		
		public bool IsBundleLoaded()
		{
			return this.bundleState == BundleStates.Loaded;
		}

		public void Provide<T>(string name, Action<T> callback) where T : Object
		{
			if(this.isDisposed)
			{
				return;
			}
			var requestWrapper = new CallbackWrapper<T>(callback);
			// Entries are matched by name only, so the type of the first request decides what is
			// loaded for that name.
			var loadedAsset = this.loadedAssets.Find(entry => entry.AssetName == name);
			if(loadedAsset != null)
			{
				if(loadedAsset.Asset != null)
				{
					// If the asset is already loaded, we call what was asked and there is nothing else needed
					requestWrapper.Invoke(loadedAsset.Asset);
				}
				else
				{
					// Add the request to the existing one, since not yet loaded
					loadedAsset.Requests.Add(requestWrapper);
				}
			}
			else
			{
				// Store as an entry
				loadedAsset = new AssetEntry();
				loadedAsset.AssetName = name;
				loadedAsset.AssetType = typeof(T);
				loadedAsset.Requests.Add(requestWrapper);
				this.loadedAssets.Add(loadedAsset);
				// Trigger the bundle load
				CheckLoading();
			}

			// increase the reference counter
			loadedAsset.ReferenceCount++;
		}

		public void Release<T>(string name, Action<T> callback) where T : Object
		{
			if(this.isDisposed)
			{
				return;
			}
			var loadedAsset = this.loadedAssets.Find(entry => entry.AssetName == name);
			if(loadedAsset != null)
			{
				if(callback != null)
				{
					for(int i = loadedAsset.Requests.Count - 1; i >= 0; i--)
					{
						if(loadedAsset.Requests[i].IsCallback(callback))
						{
							loadedAsset.Requests.RemoveAt(i);
						}
					}
				}
				loadedAsset.ReferenceCount--;

				if(loadedAsset.ReferenceCount == 0)
				{
					this.loadedAssets.Remove(loadedAsset);
					if(this.loadedAssets.Count == 0)
					{
						CheckUnload();
					}
				}
			}
		}

		private void CheckLoading()
		{
			if(this.bundleState == BundleStates.Loaded)
			{
				LoadAssets();
			}
			else
			{
				LoadBundle();
			}
		}

		private void LoadBundle()
		{
			// A bundle already Loading needs nothing more: OnAssetBundleLoaded calls LoadAssets,
			// which serves every entry queued meanwhile.
			if(this.bundleState == BundleStates.Unloaded)
			{
				this.bundleState = BundleStates.Loading;
				AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + "/" + bundleName).completed += OnAssetBundleLoaded;
			}
		}

		private void OnAssetBundleLoaded(AsyncOperation operation)
		{
			var bundleRequest = operation as AssetBundleCreateRequest;
			this.bundle = bundleRequest.assetBundle;
			if(this.bundle == null)
			{
				LOGGER.LogException("Asset Bundle Exception", new AssetBundleException($"Asset bundle could not be loaded: {bundleName}"));
				return;
			}
			// Dispose or the last Release arrived while the bundle was opening, so it is unloaded
			// right away instead of serving assets.
			if(this.bundleState == BundleStates.Unloading)
			{
				CheckUnload();
			}
			else
			{
				this.bundleState = BundleStates.Loaded;
				LoadAssets();
			}
		}

		private void LoadAssets()
		{
			// Walks backwards because entries missing from the bundle are removed by index inside
			// the loop.
			for(int i = this.loadedAssets.Count - 1; i >= 0; i--)
			{
				var entry = this.loadedAssets[i];
				// Skips entries with no waiting callback, which includes loaded ones, and entries
				// whose load is already running, so each asset is requested once.
				if(entry.Requests.Count > 0 && entry.LoadRequest == null)
				{
					if(this.bundle.Contains(entry.AssetName))
					{
						this.runningAssetRequests++;
						entry.LoadRequest = this.bundle.LoadAssetWithSubAssetsAsync(entry.AssetName, entry.AssetType);
						entry.LoadRequest.completed += op => OnAssetLoaded(entry, op);
					}
					else
					{
						LOGGER.LogException("AssetBundle Exception", new AssetBundleException($"Bundle {bundleName} does not contain Asset {entry.AssetName}!"));
						// Waiting callbacks get null and the entry is dropped, so no later Release
						// will find it.
						foreach(var request in entry.Requests)
						{
							request.Invoke(null);
						}
						entry.Requests.Clear();
						this.loadedAssets.RemoveAt(i);
					}
				}
			}
		}

		private void OnAssetLoaded(AssetEntry entry, AsyncOperation operation)
		{
			entry.LoadRequest = null;
			this.runningAssetRequests--;
			// During unloading the result is dropped, as the unload destroys it; only the last
			// finishing request performs the unload.
			if(this.isDisposed || this.bundleState == BundleStates.Unloading)
			{
				if(this.runningAssetRequests <= 0)
				{
					// this was the last runningAssetRequests, so bundle should be unloaded
					CheckUnload();
				}
				return;
			}
			var request = operation as AssetBundleRequest;
			entry.Asset = request.asset;
			// Callbacks run from a snapshot because they may call Provide or Release and change
			// entry.Requests during the loop.
			requestInvokeList.AddRange(entry.Requests);
			entry.Requests.Clear();
			foreach(var invokeRequest in requestInvokeList)
			{
				invokeRequest.Invoke(entry.Asset);
			}
			requestInvokeList.Clear();
		}

		private void CheckUnload()
		{
			// Set before the early return so loads still running see Unloading in OnAssetLoaded,
			// and the last one calls back here.
			this.bundleState = BundleStates.Unloading;
			if(this.runningAssetRequests > 0)
			{
				return;
			}
			if(this.bundle != null)
			{
				// Passing true also destroys every object already loaded from the bundle, so
				// assets handed out earlier become invalid.
				this.bundle.Unload(true);
				this.bundle = null;
			}
			this.loadedAssets.Clear();

			this.bundleState = BundleStates.Unloaded;
		}
		
	}
}
