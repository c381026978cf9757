// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the products it is given and answers every purchase as not paid (OnPurchaseFailed), unless a test's own call (StandInStore.PayNextPurchase) says the next purchase of a product is paid. Not the real library (see README.md).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum FakeStoreUIMode
    {
        StandardUser
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    /// <summary>Store data of a product; there is no store here, so no price (0, no currency).</summary>
    public class ProductMetadata
    {
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public string localizedPriceString { get; private set; }

        internal ProductMetadata()
        {
            localizedPrice = 0m;
            isoCurrencyCode = "";
            localizedPriceString = "";
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, bool availableToPurchase)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
            this.availableToPurchase = availableToPurchase;
        }

        public override string ToString()
        {
            return definition.id;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> all = new List<Product>();

        internal void Add(Product product)
        {
            all.Add(product);
        }

        /// <summary>The product with this id, or null.</summary>
        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id) return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            foreach (ProductDefinition product in products)
            {
                if (product.id == id) return this;
            }
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Succeeds at once: OnInitialized gets a controller holding the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StandInStoreController(listener);
            foreach (ProductDefinition definition in builder.products)
                controller.products.Add(new Product(definition, true));
            listener.OnInitialized(controller, new StandInExtensions());
        }
    }

    /// <summary>
    /// For tests only (nothing in the game or the Player calls it): makes the next purchase of a
    /// product paid, with the receipt the game will send on. Everything else answers not paid.
    /// Cleared by FrameDriver.Reset.
    /// </summary>
    public static class StandInStore
    {
        private static readonly Dictionary<string, string> paidReceipts = new Dictionary<string, string>();

        static StandInStore()
        {
            FrameDriver.ResetDone += paidReceipts.Clear;
        }

        public static void PayNextPurchase(string productId, string receipt)
        {
            paidReceipts[productId] = receipt;
        }

        internal static bool TakePayment(string productId, out string receipt)
        {
            if (!paidReceipts.TryGetValue(productId, out receipt)) return false;
            paidReceipts.Remove(productId);
            return true;
        }
    }

    internal class StandInStoreController : IStoreController
    {
        private readonly IStoreListener listener;
        private readonly ProductCollection collection = new ProductCollection();

        internal StandInStoreController(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        /// <summary>Answers at once: ProcessPurchase when a test paid it, else OnPurchaseFailed.</summary>
        public void InitiatePurchase(string productId)
        {
            Product product = collection.WithID(productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), false), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            string receipt;
            if (StandInStore.TakePayment(productId, out receipt))
            {
                product.receipt = receipt;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    internal class StandInExtensions : IExtensionProvider
    {
    }
}
