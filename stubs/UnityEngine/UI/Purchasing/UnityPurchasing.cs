// Stand-in for Unity IAP: store setup and the stand-in store. It lists the configured products without prices; every purchase fails (PurchasingUnavailable) and no receipt is ever issued. Callbacks arrive on the next frame, as from a real store.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) m_Ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Ids.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule s_Instance;

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            if (s_Instance == null) s_Instance = new StandardPurchasingModule();
            return s_Instance;
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        /// <summary>
        /// Ignores the modules in this stub, whereas Unity IAP builds its purchasing setup from
        /// them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public List<ProductDefinition> products { get { return m_Products; } }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        /// <summary>Adds a product; the store-specific id of the stand-in store is the plain id.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            var products = new List<Product>();
            foreach (ProductDefinition definition in builder.products) products.Add(new Product(definition, new ProductMetadata()));
            var controller = new StandInStoreController(listener, new ProductCollection(products));
            StoreCallbacks.Post(() =>
            {
                if (products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(controller, controller);
            });
        }

        private sealed class StandInStoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener m_Listener;
            private readonly ProductCollection m_Products;

            public StandInStoreController(IStoreListener listener, ProductCollection products)
            {
                m_Listener = listener;
                m_Products = products;
            }

            public ProductCollection products { get { return m_Products; } }

            public void InitiatePurchase(Product product, string payload)
            {
                // Billing is not available: the purchase fails and nothing is charged or granted.
                StoreCallbacks.Post(() => m_Listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PurchasingUnavailable));
            }

            public void InitiatePurchase(string productId, string payload) { InitiatePurchase(m_Products.WithID(productId), payload); }

            public void InitiatePurchase(Product product) { InitiatePurchase(product, string.Empty); }

            public void InitiatePurchase(string productId) { InitiatePurchase(productId, string.Empty); }

            /// <summary>
            /// Does nothing in this stub; in Unity IAP it tells the store to finish the product's
            /// pending transaction.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { }

            /// <summary>
            /// Gives null for every extension type in this stub, where Unity IAP hands back the
            /// current store's extension object.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension { return default(T); }
        }

        /// <summary>Hands store callbacks to the next frame through a hidden behaviour.</summary>
        private sealed class StoreCallbacks : MonoBehaviour
        {
            private static StoreCallbacks s_Instance;
            private readonly List<Action> m_Pending = new List<Action>();

            public static void Post(Action action)
            {
                if (s_Instance == null)
                {
                    var host = new GameObject("IAPUtil");
                    host.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(host);
                    s_Instance = host.AddComponent<StoreCallbacks>();
                }
                s_Instance.m_Pending.Add(action);
            }

            private void Update()
            {
                if (m_Pending.Count == 0) return;
                Action[] due = m_Pending.ToArray();
                m_Pending.Clear();
                foreach (Action action in due) action();
            }
        }
    }
}
