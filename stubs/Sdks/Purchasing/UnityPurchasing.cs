// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store with a fixed price list that declines every payment unless a test approves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { NoProductsAvailable = 1 }

    public interface IExtensionProvider { }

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
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal price)
        {
            localizedPrice = price;
            localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public decimal localizedPrice { get; private set; }
        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, decimal? price)
        {
            this.definition = definition;
            availableToPurchase = price.HasValue;
            metadata = new ProductMetadata(price ?? 0m);
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] all;

        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToArray();
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        // Tests only: set true to have the store approve payments. Nothing in the game or the host sets it.
        public static bool ApprovePurchases;

        static readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>
        {
            { "coins2000", 1.99m }, { "coins6000", 4.99m }, { "coins15000", 9.99m }, { "coins45000", 24.99m }, { "coins100000", 49.99m },
            { "coins6000_sale", 3.99m }, { "coins15000_sale", 7.99m }, { "coins45000_sale", 17.99m }, { "coins100000_sale", 34.99m },
        };

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d, prices.TryGetValue(d.id, out var p) ? p : (decimal?)null)).ToList();
            if (!products.Any(p => p.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new LocalStore(listener, new ProductCollection(products)), new LocalStore.Extensions());
        }

        class LocalStore : IStoreController
        {
            internal class Extensions : IExtensionProvider { }

            readonly IStoreListener listener;
            readonly HashSet<string> pending = new HashSet<string>();

            public LocalStore(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase) { Fail(product, PurchaseFailureReason.ProductUnavailable); return; }
                if (pending.Contains(product.definition.id)) { Fail(product, PurchaseFailureReason.ExistingPurchasePending); return; }
                if (!ApprovePurchases) { Fail(product, PurchaseFailureReason.PaymentDeclined); return; }

                product.transactionID = "GPA." + Guid.NewGuid().ToString("N");
                product.receipt = Receipt(product);
                Debug.Log("Purchasing: approved " + product.definition.id + " " + product.transactionID);
                pending.Add(product.definition.id);
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    ConfirmPendingPurchase(product);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (pending.Remove(product.definition.id))
                    Debug.Log("Purchasing: confirmed " + product.definition.id + " " + product.transactionID);
            }

            void Fail(Product product, PurchaseFailureReason reason)
            {
                Debug.Log("Purchasing: " + (product == null ? "?" : product.definition.id) + " failed: " + reason);
                listener.OnPurchaseFailed(product, reason);
            }

            static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

            static string Receipt(Product product)
            {
                string json = JsonSerializer.Serialize(new
                {
                    packageName = "local.store",
                    productId = product.definition.id,
                    purchaseTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    purchaseState = (byte)0,
                    purchaseToken = Guid.NewGuid().ToString("N"),
                }, plain);
                string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
                string payload = JsonSerializer.Serialize(new { json, signature }, plain);
                return JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = product.transactionID, Payload = payload }, plain);
            }
        }
    }
}
