// Stand-in for Unity IAP (UnityEngine.Purchasing), not the real package: a plain stand-in with the
// members the game's purchaser calls. It is a billing service, so nothing is ever bought:
//
//   THE STORE ANSWERS UNPAID. Every InitiatePurchase ends in listener.OnPurchaseFailed(product,
//   PurchaseFailureReason.PaymentDeclined) and prints "[store] purchase failed: <id> PaymentDeclined".
//   The only way to get a paid answer is a test's own call to the stand-in-only method
//   UnityPurchasing.PayNextPurchaseForTest(): the NEXT InitiatePurchase then calls
//   listener.ProcessPurchase(new PurchaseEventArgs(product)) instead, for that one purchase only,
//   and the store is unpaid again afterwards. No start-up, setting, config file, environment
//   variable or command can switch this; do not add one.
//
// UnityPurchasing.Initialize answers at once: listener.OnInitialized(controller, extensions), with
// a controller that holds the products added to the builder (all available to purchase).
// Stand-in-only members: UnityPurchasing.PayNextPurchaseForTest(), UnityPurchasing.FailedPurchases,
// UnityPurchasing.PaidPurchases, UnityPurchasing.Reset().

using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, bool availableToPurchase)
        {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }

        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        internal ProductCollection(List<Product> products)
        {
            this.products = products;
        }

        /// <summary>The product with this general id, or null.</summary>
        public Product WithID(string id)
        {
            foreach (Product p in products)
            {
                if (p.definition.id == id)
                {
                    return p;
                }
            }
            return null;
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

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id, id, type), true));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool payNext;

        /// <summary>Stand-in-only record: purchases answered unpaid since the last Reset.</summary>
        public static int FailedPurchases;

        /// <summary>Stand-in-only record: purchases paid (through PayNextPurchaseForTest) since the last Reset.</summary>
        public static int PaidPurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener, new List<Product>(builder.products));
            Console.WriteLine("[store] initialized with " + builder.products.Count + " product(s)");
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        /// <summary>Stand-in-only, for tests only: the NEXT InitiatePurchase is paid (ProcessPurchase
        /// instead of OnPurchaseFailed); one purchase only, then the store is unpaid again.</summary>
        public static void PayNextPurchaseForTest()
        {
            payNext = true;
        }

        /// <summary>Stand-in-only: clears the pay switch and the records.</summary>
        public static void Reset()
        {
            payNext = false;
            FailedPurchases = 0;
            PaidPurchases = 0;
        }

        internal static bool TakePayNext()
        {
            bool pay = payNext;
            payNext = false;
            return pay;
        }
    }

    sealed class StoreController : IStoreController
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection;
        readonly List<Product> list;

        internal StoreController(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            list = products;
            collection = new ProductCollection(products);
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !list.Contains(product) || !product.availableToPurchase)
            {
                string unknown = product != null ? product.definition.id : "(null)";
                UnityPurchasing.FailedPurchases++;
                Console.WriteLine("[store] purchase failed: " + unknown + " " + PurchaseFailureReason.ProductUnavailable);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (UnityPurchasing.TakePayNext())
            {
                UnityPurchasing.PaidPurchases++;
                Console.WriteLine("[store] purchase paid (test): " + product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return;
            }
            UnityPurchasing.FailedPurchases++;
            Console.WriteLine("[store] purchase failed: " + product.definition.id + " " + PurchaseFailureReason.PaymentDeclined);
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    sealed class ExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            if (typeof(T) == typeof(IAppleExtensions))
            {
                return (T)(IStoreExtension)new AppleExtensions();
            }
            return default(T);
        }
    }

    sealed class AppleExtensions : IAppleExtensions
    {
        /// <summary>Nothing was ever paid, so there is nothing to restore; reports success.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[store] restore transactions: nothing to restore");
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
