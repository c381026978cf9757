/*
 * Runs a real-money purchase from a UI button through the game server and the Unity IAP store. A
 * click may first pass through PrePurchaseAction; PurchaseProduct then registers an order with the
 * server and, on success, starts the store purchase. The store reports back to the shared static
 * manager, which routes the result to enabled buttons whose ProductId matches. PurchaseComplete
 * then sends the receipt payload with the stored order id for server validation and reports
 * revenue. The manager must be initialized before a click, because product metadata is read
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using Newtonsoft.Json;
using RestSharp.Authenticators.OAuth.Extensions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Pelnerix.OMG;

namespace Pelnerix.Purchasing
{
    [RequireComponent(typeof(Button))]
    public class PelnerixIapButton : MonoBehaviour
    {
        /// <summary>
        /// This is a translation key, looked up through TranslationBase when the success message is
        /// shown.
        /// </summary>
        public string OnPurchaseCompleteText = "GIFT_SENT";
        /// <summary>
        /// Invoked only after the server validates the receipt, not when the store purchase itself
        /// finishes.
        /// </summary>
        public Action OnPurchaseSuccess;
        /// <summary>
        /// When set, it receives PurchaseProduct as its argument and decides whether and when to
        /// call it; when null, the purchase starts right away.
        /// </summary>
        public Action<Action> PrePurchaseAction;
        /// <summary>
        /// Article and ProductId are set by code; ProductId must match a product id registered in
        /// Initialize, and the manager also uses it to route store callbacks to this button.
        /// </summary>
        [HideInInspector] public ShopArticle Article;
        [HideInInspector] public string ProductId;

        /// <summary>
        /// Set from the server's answer to ShopBuy and sent back with the receipt in
        /// PurchaseComplete; a missing order id becomes 0, and each new ShopBuy success overwrites
        /// it.
        /// </summary>
        private long _orderId;
        /// <summary>
        /// The loading overlay is created when a purchase starts and destroyed on a server error, a
        /// store failure, or when validation succeeds or fails.
        /// </summary>
        private GameObject _loadingCanvas;

        private void Start()
        {
            var button = GetComponent<Button>();
            if (button)
            {
                button.onClick.AddListener(OnClic);
            }

            // This only logs an error; the button is still wired to OnClic.
            if (string.IsNullOrEmpty(ProductId))
            {
                Debug.LogError("PelnerixIapButton productId is empty");
            }
        }

        private void OnEnable()
        {
            // Being registered in the static manager is what lets ProcessPurchase and
            // OnPurchaseFailed reach this button, so a disabled button receives no store
            // callbacks.
            PelnerixIapButtonStoreManager.Instance.AddButton(this);
        }

        private void OnDisable()
        {
            PelnerixIapButtonStoreManager.Instance.RemoveButton(this);
        }

        public void OnClic()
        {
            if (PrePurchaseAction != null)
            {
                PrePurchaseAction(PurchaseProduct);
            }
            else
            {
                PurchaseProduct();
            }
        }

        private void PurchaseProduct()
        {
            Debug.Log("PelnerixIapButton.PurchaseProduct() with product ID: " + ProductId);
            // The overlay is created before the server call, so it stays up across the server
            // order, the store purchase and the validation.
            _loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);
            var product = PelnerixIapButtonStoreManager.Instance.GetProduct(ProductId);
            // Registers an order for one unit of the article, with the store's localized price and
            // ISO currency code; an article with no Id sends 0. The store purchase starts only
            // after the server returns an order id.
            PelnerixApi.Instance.ShopBuy(Article.Id.GetValueOrDefault(), 1,
                    (float)product.metadata.localizedPrice, product.metadata.isoCurrencyCode)
                .OnSuccess((RShopApi<ShopBuyResult> result) =>
                {
                    _orderId = result.Data.OrderId.GetValueOrDefault();
                    // The store reports the outcome later through the manager's ProcessPurchase or
                    // OnPurchaseFailed, not through this call.
                    PelnerixIapButtonStoreManager.Instance.Purchase(ProductId);
                })
                .OnError(exception =>
                {
                    // The server refused the order, so no store purchase starts; the overlay is
                    // removed and the error code is appended to the translated message.
                    Debug.LogWarning("PelnerixIapButton.PurchaseProduct() with product ID: " + exception.ErrorCode);
                    Destroy(_loadingCanvas);
                    var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                    msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("ActionError") + " (" +
                                          exception.ErrorCode + ")";
                    msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, "OK");
                    msgBox.ScrollIn();
                }).Call();
        }

        public class PelnerixIapButtonStoreManager : IStoreListener
        {
            /// <summary>
            /// A single shared instance, created when the type loads; every button and every store
            /// callback goes through it.
            /// </summary>
            public static readonly PelnerixIapButtonStoreManager Instance = new PelnerixIapButtonStoreManager();

            #region Store Keys

            public const string StarterPackKey = "com.pelnerix.dofuspets.starterpack";
            public const string MasterPackKey = "com.pelnerix.dofuspets.masterpack";
            public const string VacancesPackKey = "com.pelnerix.dofuspets.vacances";
            public const string WakfuSeriePackKey = "com.pelnerix.dofuspets.wakfuseriepack";
            public const string EcaflipPackKey = "com.pelnerix.dofuspets.ecaflippack";
            public const string EnutrofPackKey = "com.pelnerix.dofuspets.enutrofpack";
            public const string HalouinePackKey = "com.pelnerix.dofuspets.halouinepack";
            public const string NowelPackKey = "com.pelnerix.dofuspets.nowelpack";
            public const string BallotinPackKey = "com.pelnerix.dofuspets.ballotinpack";
            /// <summary>
            /// These are templates filled by FormatGondolaKey with a numeric suffix.
            /// </summary>
            public const string GondolaNoneFormat = "com.pelnerix.dofuspets.gondola.none.{0}";
            public const string GondolaNormalFormat = "com.pelnerix.dofuspets.gondola.normal.{0}";
            public const string GondolaGorgeousFormat = "com.pelnerix.dofuspets.gondola.gorgeous.{0}";
            public const string GondolaEvilFormat = "com.pelnerix.dofuspets.gondola.evil.{0}";
            public const string GondolaDirtyFormat = "com.pelnerix.dofuspets.gondola.dirty.{0}";
            public const string GondolaFatFormat = "com.pelnerix.dofuspets.gondola.fat.{0}";
            public const string GondolaReflectionFormat = "com.pelnerix.dofuspets.gondola.reflection.{0}";
            public const string IncubatorSlotKey = "com.pelnerix.dofuspets.incubatorslot";

            #endregion

            public IStoreController Controller;
            public IExtensionProvider Extensions;
            /// <summary>
            /// Holds the buttons that are currently enabled; it is filled and emptied from the
            /// buttons' OnEnable and OnDisable.
            /// </summary>
            private readonly List<PelnerixIapButton> _activeButtons = new List<PelnerixIapButton>();

            /// <summary>
            /// Holds the callbacks from Initialize calls made before the store answered. It is
            /// raised on both success and failure, so a callback has to check IsInitialized itself.
            /// </summary>
            private event Action OnInitializedEvent;

            /// <summary>
            /// Initialise Purchasing. Doit être appelé avant l'utilisation din StoreManager.
            /// </summary>
            public void Initialize(Action callback)
            {
                // If the manager is already initialized, the callback runs synchronously and no
                // new initialization starts.
                if (IsInitialized())
                    callback();
                else
                {
                    OnInitializedEvent += callback;

                    var purchasingModule = StandardPurchasingModule.Instance();

                    // The FakeStore supports: no-ui (always succeeding), basic ui (purchase pass/fail), and
                    // developer ui (initialization, purchase, failure code setting). These correspond to
                    // the FakeStoreUIMode Enum values passed into StandardPurchasingModule.useFakeStoreUIMode.
                    purchasingModule.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

                    var builder = ConfigurationBuilder.Instance(purchasingModule);

                    // Add all product ids
                    builder.AddProduct(StarterPackKey, ProductType.Consumable);
                    builder.AddProduct(MasterPackKey, ProductType.Consumable);
                    builder.AddProduct(VacancesPackKey, ProductType.Consumable);
                    builder.AddProduct(WakfuSeriePackKey, ProductType.Consumable);
                    builder.AddProduct(EcaflipPackKey, ProductType.Consumable);
                    builder.AddProduct(EnutrofPackKey, ProductType.Consumable);
                    builder.AddProduct(HalouinePackKey, ProductType.Consumable);
                    builder.AddProduct(NowelPackKey, ProductType.Consumable);
                    builder.AddProduct(BallotinPackKey, ProductType.Consumable);
                    builder.AddProduct(IncubatorSlotKey, ProductType.Consumable);
                    // i runs from 1 to 12, so with seven formats this registers 84 product ids.
                    for (var i = 1; i < 13; i++)
                    {
                        builder.AddProduct(FormatGondolaKey(GondolaNoneFormat, i), ProductType.Consumable);
                        builder.AddProduct(FormatGondolaKey(GondolaNormalFormat, i), ProductType.Consumable);
                        builder.AddProduct(FormatGondolaKey(GondolaGorgeousFormat, i), ProductType.Consumable);
                        builder.AddProduct(FormatGondolaKey(GondolaEvilFormat, i), ProductType.Consumable);
                        builder.AddProduct(FormatGondolaKey(GondolaDirtyFormat, i), ProductType.Consumable);
                        builder.AddProduct(FormatGondolaKey(GondolaFatFormat, i), ProductType.Consumable);
                        builder.AddProduct(FormatGondolaKey(GondolaReflectionFormat, i), ProductType.Consumable);
                    }

                    // Also registers each distinct non-empty StoreKey from the item catalog, so
                    // ItemManager must be loaded before Initialize; Distinct keeps a key shared by
                    // several items from being added twice.
                    ItemManager.Instance.ItemsInfos.Values
                        .Where(item => !String.IsNullOrEmpty(item.StoreKey))
                        .Select(item => item.StoreKey).Distinct().ForEach(key =>
                            builder.AddProduct(key, ProductType.Consumable));

                    // This is asynchronous: the store answers by calling OnInitialized or
                    // OnInitializeFailed on this instance.
                    UnityPurchasing.Initialize(this, builder);
                }
            }

            public static string FormatGondolaKey(string keyFormat, int id)
            {
                // Ids other than 3 are padded to two digits, so 5 gives "05" and 12 gives "12",
                // while 3 gives "3".
                return String.Format(keyFormat, id.ToString(id == 3 ? "0" : "00"));
            }

            /// <summary>
            /// Est-ce que purchasing est correctement initialisé
            /// </summary>
            public bool IsInitialized()
            {
                // Both fields are set together only in OnInitialized.
                return Controller != null && Extensions != null;
            }

            /// <summary>
            /// A partir de l'id du produit renvoie le <see cref="Product"/>.
            /// </summary>
            public Product GetProduct(string productId)
            {
                // Returns null before initialization.
                return Controller == null ? null : Controller.products.WithID(productId);
            }

            public void AddButton(PelnerixIapButton button)
            {
                _activeButtons.Add(button);
            }

            public void RemoveButton(PelnerixIapButton button)
            {
                _activeButtons.Remove(button);
            }

            public void Purchase(string productId)
            {
                if (Controller != null)
                    Controller.InitiatePurchase(productId);
                else
                    Debug.LogError("Purchase failed because Purchasing was not initialized correctly");
            }

            #region IStoreListener

            /// <summary>
            /// Storing both objects makes IsInitialized true before the queued callbacks run.
            /// </summary>
            public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
            {
                Controller = controller;
                Extensions = extensions;

                if (OnInitializedEvent != null)
                    OnInitializedEvent();
            }


            /// <summary>
            /// Controller stays null here, so callbacks run with IsInitialized still false, and
            /// Purchase will refuse to start.
            /// </summary>
            public void OnInitializeFailed(InitializationFailureReason error)
            {
                Debug.LogError(string.Format("Purchasing failed to initialize. Reason: {0}", error));
                if (OnInitializedEvent != null)
                    OnInitializedEvent();
            }

            public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
            {
                // Only the first matching enabled button handles the purchase: Select is lazy, so
                // FirstOrDefault stops after a single PurchaseComplete call.
                return _activeButtons.Where(button => button.ProductId == e.purchasedProduct.definition.id)
                    .Select(button => button.PurchaseComplete(e)).FirstOrDefault();
            }
            
            public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
            {
                // Unlike ProcessPurchase, every enabled button with the matching id is told about
                // the failure.
                foreach (var activeButton in _activeButtons)
                {
                    if (activeButton.ProductId == product.definition.id)
                    {
                        activeButton.PurchaseFailed(product, reason);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Called through the manager once the store purchase succeeds. It starts server validation
        /// and returns Complete at once, so the store treats the transaction as finished before the
        /// server has answered.
        /// </summary>
        private PurchaseProcessingResult PurchaseComplete(PurchaseEventArgs args)
        {
            Debug.Log(String.Format("PelnerixIapButton.ProcessPurchase(PurchaseEventArgs {0} - {1})", args,
                args.purchasedProduct.definition.id));

            #region Apple receipt parsing

            var receipt = args.purchasedProduct.receipt;
            // The store receipt is JSON; only its Payload field is sent to the server, together
            // with the order id kept from ShopBuy.
            var receiptPayload = JsonConvert.DeserializeObject<ReceiptModel>(receipt).Payload;


            Debug.Log("Validate order / receipt : " + _orderId + " / " + receipt);

            #endregion

            PelnerixApi.Instance.MobileValidateOrder(receiptPayload, _orderId)
                .OnSuccess((RShopApi<ShopBuyResult> result) =>
                {
                    //Gets the Product
                    Product product = PelnerixIapButtonStoreManager.Instance.GetProduct(ProductId);
                    // The store key prefix is stripped to get the lookup name, so
                    // "com.pelnerix.dofuspets.starterpack" becomes "starterpack"; a name not in
                    // the table gives null, and then no revenue event is sent.
                    var token = GetAdjustTokenForArticle(Article.Key.Replace("com.pelnerix.dofuspets.", string.Empty));
                    Debug.Log("Adjust with token : " + token);
                    if (token != null)
                    {
                        Debug.Log("price : " + System.Convert.ToDouble(Article.Price) + " / currency : " +
                                  Article.Currency);
                        var adjustEvent = new com.adjust.sdk.AdjustEvent(token);
                        // Revenue uses the store's localized price and currency, not
                        // Article.Price, which is only logged above.
                        adjustEvent.setRevenue((double)product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
                        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
                    }

                    Debug.Log(String.Format("PelnerixIapButton.ProcessPurchase Success : {0}",
                        result.Data.OrderId));
                    Destroy(_loadingCanvas);
                    var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                    msgBox.Message.text = TranslationBase.Instance.GetTranslationFor(OnPurchaseCompleteText);
                    msgBox.AddButton(UiMessageBoxController.Color.Green,
                        TranslationBase.Instance.GetTranslationFor("OK"));
                    msgBox.ScrollIn();
                    // The success callback runs after the confirmation message box has been shown.
                    if (OnPurchaseSuccess != null)
                        OnPurchaseSuccess();
                })
                .OnError(exception =>
                {
                    Debug.LogWarning("PelnerixIapButton.PurchaseProduct() with product ID: " + exception.ErrorCode);
                    Destroy(_loadingCanvas);
                    var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                    msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("ActionError") + " (" +
                                          exception.ErrorCode + ")";
                    msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, "OK");
                    msgBox.ScrollIn();
                }).Call();

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Name-to-index table built on the first call and shared by every button; the index
        /// selects the token in the switch below.
        /// </summary>
        private static Dictionary<string, int> fav;

        /// <summary>
        /// Returns null for a null name or a name missing from the table; for example, "masterpack"
        /// maps to 7, which returns the eighth token.
        /// </summary>
        private string GetAdjustTokenForArticle(string name)
        {
            if (name != null)
            {
                if (fav == null)
                {
                    var dictionary = new Dictionary<string, int>(9);
                    dictionary.Add("gempack", 0);
                    dictionary.Add("gempack2", 1);
                    dictionary.Add("gempack3", 2);
                    dictionary.Add("gempack5", 3);
                    dictionary.Add("gempack6", 4);
                    dictionary.Add("gempack7", 5);
                    dictionary.Add("vacances", 6);
                    dictionary.Add("masterpack", 7);
                    dictionary.Add("starterpack", 8);
                    fav = dictionary;
                }

                int num;
                if (fav.TryGetValue(name, out num))
                {
                    switch (num)
                    {
                        case 0:
                            return "ADJUST_EVENT_TOKEN_1";
                        case 1:
                            return "ADJUST_EVENT_TOKEN_2";
                        case 2:
                            return "ADJUST_EVENT_TOKEN_3";
                        case 3:
                            return "ADJUST_EVENT_TOKEN_4";
                        case 4:
                            return "ADJUST_EVENT_TOKEN_5";
                        case 5:
                            return "ADJUST_EVENT_TOKEN_6";
                        case 6:
                            return "ADJUST_EVENT_TOKEN_7";
                        case 7:
                            return "ADJUST_EVENT_TOKEN_8";
                        case 8:
                            return "ADJUST_EVENT_TOKEN_9";
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// On a store-side failure, the overlay is closed and a generic error is shown; the failure
        /// reason only goes to the log.
        /// </summary>
        private void PurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log(String.Format("PelnerixIapButton.OnPurchaseFailed(Product {0}, PurchaseFailureReason {1})",
                product, reason));
            Destroy(_loadingCanvas);
            var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("ActionError");
            msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, "OK");
            msgBox.ScrollIn();
        }

        /// <summary>
        /// Matches the store receipt JSON as read by PurchaseComplete; only Payload is used.
        /// </summary>
        public class ReceiptModel
        {
            public string Store;
            public string TransactionID;
            public string Payload;
        }
    }
}
