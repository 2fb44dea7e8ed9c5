/*
 * Wraps Unity IAP. Initialize registers each game IAP product as consumable, builds the receipt
 * validator and starts Unity Purchasing with this object as listener. OnInitialized then keeps the
 * controller and notifies StoreManager. Buy starts a purchase unless one is pending, and the
 * result comes back through ProcessPurchase or OnPurchaseFailed. ProcessPurchase validates the
 * receipt on store platforms, grants hard currency and logs analytics.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using UnityEngine;

public class IapManager : IStoreListener
{
	private IStoreController m_Controller;
	private IAppleExtensions m_AppleExtensions;

	/// <summary>
	/// Set by Buy and cleared by ProcessPurchase or OnPurchaseFailed. While it is true, Buy returns
	/// without doing anything.
	/// </summary>
	private bool m_PurchaseInProgress;

    /// <summary>
    /// Built in Initialize before UnityPurchasing.Initialize, so it exists before any purchase
    /// callback arrives.
    /// </summary>
    private CrossPlatformValidator validator;
		
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;

		// iOS-specific extension provides support for Ask to Buy purchases and promotional offers.
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

		// Deferred (Ask to Buy) purchases are only logged by OnDeferred.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

		StoreManager.OnIAPInitalized();
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{	
        Log.Info("Purchase OK: " + e.purchasedProduct.definition.id);

		// Cleared before validation, so a rejected receipt also lets Buy run again.
		m_PurchaseInProgress = false;

        if (!validateReceipt(e))
        {
        	// Complete finishes the transaction with Unity IAP without granting anything for it.
        	return PurchaseProcessingResult.Complete;
        }

        // The store product id is also the key into the game's IAP table, the same id registered
        // in Initialize.
        IAPProduct iapProduct = GameDataManager.GetIapProducts().Get(e.purchasedProduct.definition.id);
        GrantProduct(iapProduct);
        AnalyticsManager.LogIapPurchase(e.purchasedProduct);

        // You should indicate that you have awarded the purchase.
        return PurchaseProcessingResult.Complete;
    }

    public void GrantProduct(IAPProduct p)
    {
        // Adds the product amount as hard currency and, because showDialog is true, shows the
        // received-currency dialog.
        PlayerManager.IncreaseHardCurrency(p.amount, true);
    }
	
	public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
	{
		Log.Info("Purchase failed: " + item.definition.id);
		Log.Info(r);
		m_PurchaseInProgress = false;
	}
	
	public void OnInitializeFailed (InitializationFailureReason error)
	{
		Log.Info("Billing failed to initialize!");
		
		// Failure reasons not listed here get only the generic log line above.
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			Log.Error("Is your App correctly uploaded on the relevant publisher console?");
			break;
			
		case InitializationFailureReason.PurchasingUnavailable:
			Log.Info("Billing disabled!");
			break;
			
		case InitializationFailureReason.NoProductsAvailable:
			Log.Info("No products available for purchase!");
			break;
		}
	}

	public void Initialize()
	{	
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (IAPProduct iapProduct in GameDataManager.GetIapProducts().GetValues())
		{
            // Every product is registered as Consumable, so each one can be bought again and
            // again.
            builder.AddProduct(iapProduct.id, UnityEngine.Purchasing.ProductType.Consumable);
		}

        validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        UnityPurchasing.Initialize(this, builder);
	}

    void OnTransactionsRestored(bool success)
    {
        Log.Info("Transactions restored.");
    }

    void OnDeferred(Product item)
    {
        Log.Info("Purchase deferred: " + item.definition.id);
    }

    private bool validateReceipt(PurchaseEventArgs e) {
        // Other platforms, including the editor, skip validation and count as valid.
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            try
            {
                // Validate throws IAPSecurityException for a bad receipt, which is caught below.
                // Other exceptions are not caught here.
                var result = validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Log.Info("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Log.Info(productReceipt.productID);
                    Log.Info(productReceipt.purchaseDate);
                    Log.Info(productReceipt.transactionID);

                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        Log.Info(google.purchaseState);
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                        Log.Info(apple.originalTransactionIdentifier);
                        Log.Info(apple.subscriptionExpirationDate);
                        Log.Info(apple.cancellationDate);
                        Log.Info(apple.quantity);
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Log.Info("Invalid receipt, not unlocking content");
                return false;
            }
        }
        return true;
    }
	
	public void Buy(IAPProduct iapProduct)
	{
		if (m_PurchaseInProgress)
		{
			return;
		}

		Product p = FindMatchingProduct(iapProduct);
		// The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
		m_Controller.InitiatePurchase(p);

		m_PurchaseInProgress = true;
	}

	public Product FindMatchingProduct(IAPProduct iapProduct)
	{
		// Array.Find returns null when no store product has this id.
		Product product = Array.Find(m_Controller.products.all, (Product p) => { return p.definition.id == iapProduct.id; });

		return product;
	}
}
