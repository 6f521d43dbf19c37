namespace Lanralio.Adapters
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// Flare sdk adapter.
    /// The flaresdk core will be initialized with a first adapter instance. The core itself provides functions for every platformid
    /// e.g. FlareSDKIOSAdapter, FlareSDKAndroidAdapter will provide the native SDK functionality. They must be implemented seperately and
    /// will be called via <code>FlareSDKAPI.NativeFunction</code>
    /// </summary>
    public abstract class FlareSDKAdapter<TFlareSDKAdapter> : MonoBehaviour, IFlareSDKAdapter where TFlareSDKAdapter : FlareSDKAdapter<TFlareSDKAdapter>
    {
        /// <summary>
        /// The internal reference to the adapter container.
        /// </summary>
        protected FlareSDKAdapterContainer container;

        /// <summary>
        /// Gets the instance of the adapter gameobject
        /// </summary>
        /// <value>The single instance of this class</value>
        public static TFlareSDKAdapter Instance
        {
            // Each call searches the scene by name, so callers should keep the returned adapter
            // rather than read this property repeatedly.
            get
            {
                // The object is looked up by the adapter type's simple name. Any other GameObject
                // with that name would be reused as the adapter's host.
                string adapterName = typeof(TFlareSDKAdapter).Name;
                GameObject adapterGameObject = GameObject.Find(adapterName);
                if (adapterGameObject == null)
                {
                    adapterGameObject = new GameObject(adapterName);
                    // The host survives scene loads, so later lookups find the same object and
                    // component instead of creating a second one.
                    DontDestroyOnLoad(adapterGameObject);
                }

                // An existing component is reused. One is added only when the named object has
                // none.
                TFlareSDKAdapter adapter = adapterGameObject.GetComponent<TFlareSDKAdapter>();
                if (adapter == null)
                {
                    adapter = adapterGameObject.AddComponent<TFlareSDKAdapter>();
                }

                return adapter;
            }
        }

        /// <summary>
        /// Called during FlareSDK writes its own class initialization.
        /// This will be called to set the FlareSDKAdapterContainer implementation to the IFlareSDKAdapter implementation
        /// so that references can be passed to any of the adapter implementations.
        /// </summary>
        /// <param name="container">Container.</param>
        public virtual void Initialize(FlareSDKAdapterContainer container)
        {
            this.container = container;
        }

        public void Log(string message, params object[] args)
        {
            // Initialize must have run first, or container is null here. Only the Debug level logs
            // anything.
            if (container.LogLevel == LogLevel.Debug)
            {
                var adapter = GetType().Name;
                // string.Format throws when the message refers to more placeholders than args
                // holds, e.g. "{1}" with one argument.
                Debug.Log($"[{adapter}] {string.Format(message, args)}");
            }
        }
    }

    /// <summary>
    /// FlareSDK class to communicate with native SDKs.
    /// It holds a reference to the individual sdk Adapters
    /// </summary>
    public class FlareSDKAdapterContainer
    {
        /// <summary>
        /// Gets a value indicating whether debug logging is enabled.
        /// </summary>
        /// <value><c>true</c> if debug logging; otherwise, <c>false</c>.</value>
        [System.Obsolete("This has been deprecated with version 1.6.0. Use LogLevel instead")]
        public virtual bool DebugLogging
        {
            get { return false; }
        }

        /// <summary>
        /// Gets current loglevel.
        /// </summary>
        /// <value>The log level.</value>
        public virtual LogLevel LogLevel
        {
            // With this base value Log stays silent, because only Debug produces output.
            get { return LogLevel.Warn; }
        }

        protected TFlareSDKAdapter FindAdapter<TFlareSDKAdapter>() where TFlareSDKAdapter : FlareSDKAdapter<TFlareSDKAdapter>
        {
            var type = typeof(TFlareSDKAdapter);
            // Adapters are cached per concrete type, so each type is set up at most once per
            // container.
            if (adapters.ContainsKey(type))
            {
                return adapters[type] as TFlareSDKAdapter;
            }

            return null;
        }

        private Dictionary<System.Type, IFlareSDKAdapter> adapters = new Dictionary<System.Type, IFlareSDKAdapter>();

        /// <summary>
        /// Initializes he adapter.
        /// </summary>
        /// <typeparam name="TFlareSDKAdapter">The specific <code>FlareSDKAdapter</code> type.</typeparam>
        public TFlareSDKAdapter InitializeAdapter<TFlareSDKAdapter>() where TFlareSDKAdapter : FlareSDKAdapter<TFlareSDKAdapter>
        {
            var adapter = FindAdapter<TFlareSDKAdapter>();
            if (adapter == null)
            {
                // Instance may hand back a component that already exists in the scene. It is still
                // bound to this container below.
                adapter = FlareSDKAdapter<TFlareSDKAdapter>.Instance;
                // Set the handler to its handler container
                adapter.Initialize(this);
                // Add the handler to the container for later fetching of specific adapters.
                adapters[typeof(TFlareSDKAdapter)] = adapter;
            }

            return adapter as TFlareSDKAdapter;
        }
    }
}
