using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class InAppPurchases : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Static, so the store connection is shared by every instance and survives scene loads. Start
	/// initializes only while it is null.
	/// </summary>
	private static IStoreController m_StoreController; // Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // Store specific subsystem, for accessing device-specific store features.
	
	/// <summary>
	/// General product IDs used inside the game. The names below map each one to a store-specific
	/// product.
	/// </summary>
	private static string kProductIDConsumable =  "consumable";
	private static string kProductIDNonConsumable =  "nonconsumable";
	
	private static string kProductNameAppleConsumable =  "com.unity3d.test.services.purchasing.consumable";
	private static string kProductNameAppleNonConsumable =  "com.unity3d.test.services.purchasing.nonconsumable";
	private static string kProductNameGooglePlayConsumable =  "com.unity3d.test.services.purchasing.consumable";
	private static string kProductNameGooglePlayNonConsumable =  "com.unity3d.test.services.purchasing.nonconsumable";

	static Action<bool> bs;

	void Start()
	{
		if (m_StoreController == null) {
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() {
		
		if (IsInitialized()) {
			return;
		}
		
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		// Apple and Google share one name here. Each store reads only its own entry.
		builder.AddProduct(kProductIDConsumable, ProductType.Consumable, new IDs(){
			{ kProductNameAppleConsumable, AppleAppStore.Name },
			{ kProductNameGooglePlayConsumable, GooglePlay.Name },
		});

		builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable, new IDs(){
			{ kProductNameAppleNonConsumable, AppleAppStore.Name },
			{ kProductNameGooglePlayNonConsumable, GooglePlay.Name },
		});
		
		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}



	private bool IsInitialized() {
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	
	public void BuyConsumable() {
		// Buy the consumable product using its general identifier. Expect a response either
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDConsumable);
	}
	
	
	public void BuyNonConsumable() {
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDNonConsumable);
	}
	
	
	/// <summary>
	/// productId must be one registered in InitializePurchasing. Otherwise WithID finds nothing and
	/// a log line is the only result.
	/// </summary>
	private void BuyProductID(string productId) {
		// If Purchasing has been initialized ...
		try
			{
				if (IsInitialized()) {
					// ... look up the Product reference with the general product identifier and the Purchasing 
					// system's products collection.
					Product product = m_StoreController.products.WithID(productId);
					
					// If the look up found a product for this device's store and that product is ready to be sold ... 
					if (product != null && product.availableToPurchase) {
						Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
						// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
						// asynchronously.
						m_StoreController.InitiatePurchase(product);
					}
					// Otherwise ...
					else {
						// ... report the product look-up failure situation  
						Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					}
				}
				// Otherwise ...
				else {
					// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
					// retrying initiailization.
					Debug.Log("BuyProductID FAIL. Not initialized.");
				}
			}
		// Complete the unexpected exception handling ...
		catch (Exception e) {
			// ... by reporting any unexpected exception for later diagnosis. 
			Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}
	
	
	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer) {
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
			});
		}
		// Otherwise ...
		else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	
	// 
	// --- IStoreListener
	//
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}
	
	
	/// <summary>
	/// After a failure the static references stay null. Every buy or restore then only logs "Not
	/// initialized" until InitializePurchasing runs again.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}
	
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		// A consumable product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Or ... a non-consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Or ... an unknown product has been purchased by this user.
		else {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		
		// Return a flag indicating wither this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}
	
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
