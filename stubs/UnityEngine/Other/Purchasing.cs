// Stand-in for Unity IAP (UnityEngine.Purchasing): ConfigurationBuilder, IDs, ProductType,
// ProductDefinition, ProductMetadata, Product, ProductCollection, IStoreController, IStoreListener,
// IExtensionProvider, IPurchasingModule, StandardPurchasingModule, UnityPurchasing,
// PurchaseEventArgs and the result/reason enums. There is no store here: initialization succeeds
// with the configured products, priced in USD as the product list (Resources/ProductDatabase) gives,
// and every purchase fails unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance ?? (instance = new StandardPurchasingModule());
        }
    }

    /// <summary>Store-specific ids of a product, by store name.</summary>
    public class IDs
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                byStore[store] = id;
            }
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }

        public string storeSpecificId { get; }

        public bool enabled
        {
            get { return true; }
        }
    }

    /// <summary>No store reports a title: the title is the product id; the price is the product list's, in USD.</summary>
    public class ProductMetadata
    {
        internal ProductMetadata(string title, decimal price)
        {
            localizedTitle = title;
            localizedPrice = price;
        }

        public decimal localizedPrice { get; }

        public string isoCurrencyCode
        {
            get { return "USD"; }
        }

        public string localizedTitle { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, decimal price)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id, price);
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool availableToPurchase
        {
            get { return true; }
        }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all
        {
            get { return products; }
        }

        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>There is no store here, so a product keeps its own id as its store id.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private sealed class Extensions : IExtensionProvider
        {
        }

        /// <summary>Unpaid store: every purchase ends in the listener's OnPurchaseFailed.</summary>
        private sealed class Controller : IStoreController
        {
            private readonly IStoreListener listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }

            public void ConfirmPendingPurchase(Product product)
            {
            }
        }

        /// <summary>Reports OnInitialized at once with a controller holding the configured products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<TelronoProduct> list = ProductDatabase.GetProducts(true);
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                TelronoProduct listed = list.Find(p => p.Id == definition.id);
                products.Add(new Product(definition, listed != null ? (decimal)listed.Price : 0m));
            }
            listener.OnInitialized(new Controller(listener, new ProductCollection(products.ToArray())), new Extensions());
        }
    }
}
