/*
 * Wraps Unity IAP for three fixed products and reports each outcome to UI code through the
 * PurchaseFinished event. Start calls InitializePurchasing, which registers the products and hands
 * this object to UnityPurchasing.Initialize. The store answers later through OnInitialized, which
 * fills the two static references that every other method checks before acting. A buy request goes
 * from BuyProductID to InitiatePurchase, and the store then calls ProcessPurchase or
 * OnPurchaseFailed, each of which applies or reports the result and raises PurchaseFinished.
 * Because the references are static, a Purchaser in a later scene finds them set and skips setup,
 * while each instance keeps its own event subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

    // Unity IAP documentation:
    // https://docs.unity3d.com/Manual/UnityIAP.html
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        // Implements Unity IAP IStoreListener

        private static IStoreController m_StoreController;          // Reference to the Unity Purchasing system.
        /// <summary>
        /// Both references are static and assigned only in OnInitialized. IsInitialized needs both
        /// to be non-null, so once set they serve every Purchaser for the rest of the session.
        /// </summary>
        private static IExtensionProvider m_StoreExtensionProvider; // Reference to store-specific Unity Purchasing subsystems.

        /// <summary>
        /// Raised with false when a product can't be bought or the store reports a failure. Raised
        /// with true after ProcessPurchase and on every restore path. The message is plain text
        /// that ShopMenu shows to the player.
        /// </summary>
        public delegate void PurchaseFinishedHandler(bool success,string message);
        public event PurchaseFinishedHandler PurchaseFinished;


        /// <summary>
        /// Each id is both the product id registered with the builder and the key ProcessPurchase
        /// compares against, so changing one here changes both sides.
        /// </summary>
        public static string removeAdsId = "removeads";
        public static string buyCoinsId  = "buycoins";
        public static string unlockLevelsId = "unlocklevels";



        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

        /// <summary>
        /// Skips setup when the static controller already exists, so a Purchaser created after a
        /// successful initialization does no store work.
        /// </summary>
        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        /// <summary>
        /// Initialization is asynchronous. This returns right after UnityPurchasing.Initialize, and
        /// the store is usable only once OnInitialized has stored both references. Until then
        /// BuyProductID just logs and RestorePurchases reports through the event.
        /// </summary>
        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Add products that will be purchasable and indicate its type.
            builder.AddProduct(removeAdsId, ProductType.NonConsumable);
            builder.AddProduct(buyCoinsId, ProductType.NonConsumable);
            builder.AddProduct(unlockLevelsId, ProductType.NonConsumable);
            // Passing this object as the listener is what routes the store's replies to the four
            // IStoreListener methods below.
            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void RemoveAds()
        {
            BuyProductID(removeAdsId);
        }

        public void BuyCoins()
        {
            BuyProductID(buyCoinsId);
        }

        public void UnlockAllLevels()
        {
            BuyProductID(unlockLevelsId);
        }

        public string GetAdsPrice()
        {
            return GetPrice(removeAdsId);
        }

        public string GetCoinsPrice()
        {
            return GetPrice(buyCoinsId);
        }

        public string GetUnlockPrice()
        {
            return GetPrice(unlockLevelsId);
        }

        /// <summary>
        /// Returns the store's localized price text, or an empty string when the store isn't
        /// initialized or doesn't know the id. ShopMenu calls this on every OnGUI pass, so the
        /// label stays empty until initialization finishes.
        /// </summary>
        private string GetPrice(string id)
        {
            if (m_StoreController == null)
                return string.Empty;
            Product product = m_StoreController.products.WithID(id);
            if (product == null)
                return string.Empty;
            return product.metadata.localizedPriceString;

        }

        /// <summary>
        /// Starts a purchase only when the store is ready and the product is available to buy. The
        /// result comes later through ProcessPurchase or OnPurchaseFailed, not from this call. When
        /// not initialized it only logs, and no PurchaseFinished event is raised.
        /// </summary>
        void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    if (PurchaseFinished != null)
                    {
                        PurchaseFinished(false, "Not purchasing product, either is not found or is not available for purchase");
                    }
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {

                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                // Reported with success true, so a listener such as ShopMenu clears its busy state
                // and shows the text.
                if (PurchaseFinished != null)
                {
                    PurchaseFinished(true,"Restore purchases failed. Try again later.");
                }
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    // Raised once the Apple restore call completes, whatever the result. Products
                    // that are actually restored arrive separately through ProcessPurchase, and
                    // each raises its own message.
                    if (PurchaseFinished != null)
                    {
                        PurchaseFinished(true, "Purchases restored!");
                    }
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("Restore purchases failed. Not supported on this platform. Current = " + Application.platform);
                if (PurchaseFinished != null)
                {
                    PurchaseFinished(true, "Restore purchases failed. Not supported on this platform.");
                }
            }
        }


        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Storing both references here is what makes IsInitialized true and lets purchases and
            // restores proceed.
            Debug.Log("OnInitialized: PASS");
            
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }


        /// <summary>
        /// Nothing retries here. The references stay null, so later buy calls only log until
        /// InitializePurchasing runs again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        
        /// <summary>
        /// Grants content by product id, using a case-sensitive ordinal match. Every known product
        /// removes ads; the coin pack also adds 30 coins, and the level pack also unlocks all
        /// levels. The same path runs for restored purchases. PurchaseFinished is raised with true
        /// for every id, unrecognized ones included, and Complete marks the transaction as
        /// finished.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (string.Equals(args.purchasedProduct.definition.id, removeAdsId, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));


                // --- AD REMOVAL ---
                GameManager.Instance.RemoveAds();
               

            }
            // Or ... the coin pack has been purchased by this user.
            else if (string.Equals(args.purchasedProduct.definition.id, buyCoinsId, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GameManager.Instance.RemoveAds();
                GameManager.Instance.AddCoins(30);


            }
            else if (string.Equals(args.purchasedProduct.definition.id, unlockLevelsId, StringComparison.Ordinal))
            {

                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GameManager.Instance.RemoveAds();
                GameManager.Instance.UnlockAllLevels();
            }
            // Or ... an unknown product has been purchased by this user.
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }


            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            if (PurchaseFinished != null)
            {
                PurchaseFinished(true,"Thank you for the purchase. Have fun!");
            }

            return PurchaseProcessingResult.Complete;

            

            
        }


        /// <summary>
        /// Logs the store-specific id rather than the general one. The failure reason's enum name,
        /// such as UserCancelled, is forwarded as the message that ShopMenu displays unchanged.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
        


            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            if (PurchaseFinished != null)
            {
                PurchaseFinished(false, failureReason.ToString());
            }
            
        }




    }
