// Stand-in for Unity IAP with Google Play (UnityEngine.Purchasing), a store and billing service that
// is not rebuilt: it lists its products and declines every purchase as unpaid. Only a test's own call
// (Store.takesPayment) makes it take payment; then it issues a Google Play receipt and remembers it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public enum AppStore { GooglePlay }
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
        public string localizedDescription;
        public string isoCurrencyCode;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string receipt;
        public string transactionID;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance(AppStore store)
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Products the store does not list are left out; with none listed, set-up fails.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            foreach (var definition in builder.products.Where(d => Store.listing.ContainsKey(d.storeSpecificId)))
                store.products.all.Add(new Product { definition = definition, metadata = Store.listing[definition.storeSpecificId] });
            if (store.products.all.Count == 0)
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else
                listener.OnInitialized(store, store);
        }
    }

    public class Store : IStoreController, IExtensionProvider
    {
        // The store's listing of the game's products.
        public static Dictionary<string, ProductMetadata> listing = new Dictionary<string, ProductMetadata>
        {
            { "sub1", Price("1 day without ads", 0.99m) },
            { "sub2", Price("2 days without ads", 1.49m) },
            { "sub7", Price("7 days without ads", 2.99m) },
            { "sub30", Price("30 days without ads", 7.99m) },
        };

        // Set only by a test's own call: the player pays.
        public static bool takesPayment;

        // Signatures of the purchase data this store has issued, by that data.
        public static Dictionary<string, string> issued = new Dictionary<string, string>();

        internal IStoreListener listener;
        internal ProductCollection products = new ProductCollection();

        ProductCollection IStoreController.products { get { return products; } }

        static ProductMetadata Price(string description, decimal price)
        {
            return new ProductMetadata { localizedDescription = description, localizedPrice = price, isoCurrencyCode = "USD", localizedPriceString = "$" + price.ToString(CultureInfo.InvariantCulture) };
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId, storeSpecificId = productId } }, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!takesPayment)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            string json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", "GPA." + token.Substring(0, 16) },
                { "packageName", "YOUR_PACKAGE_NAME" },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", token },
            });
            string signature = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            issued[json] = signature;
            string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", signature } });
            var bought = new Product
            {
                definition = product.definition,
                metadata = product.metadata,
                transactionID = token,
                receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", token }, { "Payload", payload } }),
            };
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = bought });
        }
    }
}
