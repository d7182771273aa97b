using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;

    /// <summary>
    /// Listens for Unity IAP store events, shows the four subscription prices and validates each
    /// purchase with PlayFab before reading the inventory back.
    /// </summary>
    public class IAP : MonoBehaviour , IStoreListener
    {
         private Login login;
        private GameObject main;
    public static string BUY_SUB1 = "sub1";
    public static string BUY_SUB2 = "sub2";
    public static string BUY_SUB7 = "sub7";
    public static string BUY_SUB30 = "sub30";
        /// <summary>
        /// Static so the store stays initialized across scene loads; Start skips
        /// InitializePurchasing once this is set.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

            private GameObject ads;

    private AdBanner admob;
    private GameObject eugameRunner;
    private EUgame euGameScript;
    private bool eufindGame;

        private GameObject usgameRunner;
    private USgame usGameScript;
    private bool usfindGame;


    public Text[] _description = new Text[4];

        // Start is called before the first frame update
        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

    // Update is called once per frame
    void Update()
    {
      // Looked up every frame because Ads and Login may come from another scene; the last object
      // found wins.
      if (GameObject.Find("Ads") != null)
        {
        ads = GameObject.Find("Ads");
        admob = ads.GetComponent<AdBanner>();
        }

        if(GameObject.Find("Login") != null)
        {
            main = GameObject.Find("Login");
   
            login = main.GetComponent<Login>();
        }

            // The game runners are looked up only until first found, after which the flag stops
            // further searches.
            if (eufindGame == false)
        {
        eugameRunner = GameObject.Find("SREUGame");
        if (eugameRunner != null)
        {
        euGameScript = eugameRunner.GetComponent<EUgame>(); // get the script component
        eufindGame = true;
        }
        }

        if (usfindGame == false)
        {
        usgameRunner = GameObject.Find("SRUSGame");
        if (usgameRunner != null)
        {
        usGameScript = usgameRunner.GetComponent<USgame>(); // get the script component
        usfindGame = true;
        }
        }
         // Labels are rewritten every frame once the store is ready, so _description must hold
         // four assigned Text elements in the order sub1, sub2, sub7, sub30.
         if(IsInitialized)
        {
        _description[0].text = m_StoreController.products.WithID(BUY_SUB1).metadata.localizedDescription + " -  " + m_StoreController.products.WithID(BUY_SUB1).metadata.localizedPriceString;
        _description[1].text = m_StoreController.products.WithID(BUY_SUB2).metadata.localizedDescription + " - " + m_StoreController.products.WithID(BUY_SUB2).metadata.localizedPriceString;
        _description[2].text = m_StoreController.products.WithID(BUY_SUB7).metadata.localizedDescription + " - " + m_StoreController.products.WithID(BUY_SUB7).metadata.localizedPriceString;
        _description[3].text = m_StoreController.products.WithID(BUY_SUB30).metadata.localizedDescription + " - " + m_StoreController.products.WithID(BUY_SUB30).metadata.localizedPriceString;
        }


    }
    /// <summary>
    /// Does nothing if both store references are already set; otherwise the result arrives later
    /// through OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized)
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(AppStore.GooglePlay));

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            builder.AddProduct(BUY_SUB1, ProductType.Consumable);
            // Each id added here must match a product id in Google Play and a PlayFab catalog
            // item, since GetInvent compares ItemId with the same constants.
            builder.AddProduct(BUY_SUB2, ProductType.Consumable);
            builder.AddProduct(BUY_SUB7, ProductType.Consumable);
            builder.AddProduct(BUY_SUB30, ProductType.Consumable);
            UnityPurchasing.Initialize(this, builder);
        }


        public bool IsInitialized
        {
            get
            {
                // Only say we are initialized if both the Purchasing references are set.
                return m_StoreController != null && m_StoreExtensionProvider != null;
            }
        }


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;

        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public void BuySub1()
        {
            // Buy the consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(BUY_SUB1);
        }

        public void BuySub2()
        {
            // Buy the consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(BUY_SUB2);
        }

        public void BuySub7()
        {
            // Buy the consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(BUY_SUB7);
        }

        public void BuySub30()
        {
            // Buy the consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(BUY_SUB30);
        }


        /// <summary>
        /// Throws when the store is not ready, so a button pressed before OnInitialized finishes
        /// raises an exception rather than starting a purchase.
        /// </summary>
        void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized)
            {
                m_StoreController.InitiatePurchase(productId);

            }
            // Otherwise ...
            else
            {
                // ... report the unavailability of Purchasing system to the user.
                throw new System.Exception("IAP Service is not initialized!");
            }

        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }


        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Every early exit returns Complete, so Unity IAP will not redeliver a purchase
            // dropped here.
            if (!IsInitialized)
            {
                return PurchaseProcessingResult.Complete;
            }

            if (e.purchasedProduct == null)
            {
                Debug.LogWarning("Attempted to process purchasewith unknown product. Ignoring");
                return PurchaseProcessingResult.Complete;
            }

            if (string.IsNullOrEmpty(e.purchasedProduct.receipt))
            {
                Debug.LogWarning("Attempted to process purchase with no receipt: ignoring");
                return PurchaseProcessingResult.Complete;
            }

            Debug.Log("Processing transaction: " + e.purchasedProduct.transactionID);

            // The receipt nests twice: the outer JSON holds Payload, which holds json and
            // signature, and json holds the Google order data.
            var googleReceipt = GooglePurchase.FromJson(e.purchasedProduct.receipt);

            var request = new ValidateGooglePlayPurchaseRequest()
            {
                // Pass in currency code in ISO format
                CurrencyCode = e.purchasedProduct.metadata.isoCurrencyCode,
                // Convert and set Purchase price
                PurchasePrice = (uint)(e.purchasedProduct.metadata.localizedPrice * 100),
                // Pass in the receipt
                ReceiptJson = googleReceipt.PayloadData.json,
                // Pass in the signature
                Signature = googleReceipt.PayloadData.signature
            };

            // Complete is returned without waiting for this call, so the store treats the purchase
            // as finished even if validation later fails.
            PlayFabClientAPI.ValidateGooglePlayPurchase(request, PurchaseResult, PurchaseError);

            // Indicate we have handled this purchase, we will not be informed of it again.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// A validated purchase reloads the inventory so the new subscription item can take effect.
        /// </summary>
        void PurchaseResult(ValidateGooglePlayPurchaseResult result)
        {
            Get();
        }

        void PurchaseError(PlayFabError error)
        {
        }

    public void Get()
    {
        // Retrieves the user's inventory
        // Build the request object and assign a function to handle the result
        var invrequest = new GetUserInventoryRequest();

        PlayFabClientAPI.GetUserInventory(invrequest, GetInvent, InventoryError);
    }

        /// <summary>
        /// Needs login and admob to have been found by Update first; any subscription item turns
        /// ads off and destroys the banner.
        /// </summary>
        public void GetInvent(GetUserInventoryResult inventory)
    {
        List<ItemInstance> items = inventory.Inventory;
      
        foreach (var item in items)
        {
      
        if (item.ItemId == BUY_SUB1)
            {
                 login.sub = true;
                login.noAds = true;
                admob.DestroyBanner();
           }

         if (item.ItemId == BUY_SUB2)
            {
                 login.sub = true;
                login.noAds = true;
                admob.DestroyBanner();
           }

           if (item.ItemId == BUY_SUB7)
            {
                 login.sub = true;
                login.noAds = true;
                admob.DestroyBanner();
           }

           if (item.ItemId == BUY_SUB30)
            {
               login.sub = true;
               login.noAds = true;
               admob.DestroyBanner();
           }
    
        }

        // Only the CR currency is read; other currencies are ignored.
        Dictionary<string, int> virtualCurrency = inventory.VirtualCurrency;

               foreach (var item in virtualCurrency)
        {
            string name = item.Key;
            switch (name)
            {
                case "CR":
                                       login.credits = item.Value;
                    break;
            }
        }


    }

        void InventoryError(PlayFabError error)
    {
    }

    
}

/// <summary>
/// Fields match the Google order JSON so JsonUtility can fill them by name.
/// </summary>
public class JsonData
{
    public string orderId;
    public string packageName;
    public string productId;
    public long purchaseTime;
    public int purchaseState;
    public string purchaseToken;
}

public class PayloadData
{
    public JsonData JsonData;

    public string signature;
    public string json;

    /// <summary>
    /// Parses twice because json is a string holding its own JSON object.
    /// </summary>
    public static PayloadData FromJson(string json)
    {
        var payload = JsonUtility.FromJson<PayloadData>(json);
        payload.JsonData = JsonUtility.FromJson<JsonData>(payload.json);
        return payload;
    }
}

public class GooglePurchase
{
    public PayloadData PayloadData;

    public string Store;
    public string TransactionID;
    public string Payload;

    /// <summary>
    /// Payload is a JSON string, so it is parsed on its own into PayloadData.
    /// </summary>
    public static GooglePurchase FromJson(string json)
    {
        var purchase = JsonUtility.FromJson<GooglePurchase>(json);
        purchase.PayloadData = PayloadData.FromJson(purchase.Payload);
        return purchase;
    }
}
