// Stand-in for Unity IAP: products, their definitions and store metadata (the stand-in store knows no prices).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public ProductMetadata() : this(string.Empty, string.Empty, string.Empty, string.Empty, 0m) { }

        public string localizedPriceString { get; internal set; }

        public string localizedTitle { get; internal set; }

        public string localizedDescription { get; internal set; }

        public string isoCurrencyCode { get; internal set; }

        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        /// <summary>A product as the store reports it; receipt and transaction id stay null until a purchase is handed over.</summary>
        public Product(ProductDefinition definition, ProductMetadata metadata, string receipt = null, string transactionID = null)
        {
            this.definition = definition;
            this.metadata = metadata ?? new ProductMetadata();
            this.receipt = receipt;
            this.transactionID = transactionID;
            // In this stub every product starts as purchasable; in Unity IAP this flag comes from
            // what the store reported for the product.
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; internal set; }

        public bool availableToPurchase { get; internal set; }

        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }

        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products;
        private readonly Dictionary<string, Product> m_ById = new Dictionary<string, Product>();

        public ProductCollection(IEnumerable<Product> products)
        {
            m_Products = new List<Product>(products);
            foreach (Product product in m_Products)
            {
                m_ById[product.definition.id] = product;
            }
        }

        public Product[] all { get { return m_Products.ToArray(); } }

        public HashSet<Product> set { get { return new HashSet<Product>(m_Products); } }

        public Product WithID(string id)
        {
            Product product;
            return id != null && m_ById.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
