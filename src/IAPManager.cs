/*
 * Wraps Unity IAP. Awake registers five chip and five item-set consumable products with
 * store-specific IDs and starts asynchronous initialization, with this component as the store
 * listener. OnInitialized keeps the controller and collects the localized prices of purchasable
 * products. BuyPurchase starts a purchase by product index and marks it in progress; the success,
 * failure or deferred callback then clears that flag, and the first two also record the result.
 * Callers poll isProgressPurchase until it is false and then read isSuccessPurchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Holds localized price strings in products.all order, but only for products available to
	/// purchase. An index here therefore matches a products.all index only while every product is
	/// available.
	/// </summary>
	[System.NonSerialized]
	public List<string> m_PurchaseValues = new List<string> ();
    
    private IStoreController          m_Controller;
    private IAppleExtensions          m_AppleExtensions;
    private bool              m_PurchaseInProgress;
	private bool m_PurchaseRequestEnd = false;
	public enum ePURCHASE_RESULT
	{
		eWAIT,
		eSUCCESS,
		eFAILED,
	};
	/// <summary>
	/// Starts as eWAIT, the enum's zero value. BuyPurchase resets it to eWAIT, and only
	/// ProcessPurchase and OnPurchaseFailed change it.
	/// </summary>
	private ePURCHASE_RESULT m_PurchaseResult;
	private static IAPManager m_Instance;
	
	/// <summary>
	/// Returns null until Awake has run.
	/// </summary>
	public static IAPManager GetInstance() 
	{
		return m_Instance; 
	}
	
    public void Awake()
    {
        m_Instance = this;

		// Setup Configuration object
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        // Sets how the fake store used off-device presents its purchase dialogs.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey ("YOUR_GOOGLE_PLAY_PUBLIC_KEY");



        // The first argument is the id the code refers to, and the IDs map it to each store's own
        // identifier. For the chip packs these identifiers differ between Google Play and the App
        // Store.
        builder.AddProduct("chip100", ProductType.Consumable, new IDs{
            {"chip_100", GooglePlay.Name },
            {"chips_100", AppleAppStore.Name },
        });
		builder.AddProduct("chip200", ProductType.Consumable, new IDs{
            {"chip_200", GooglePlay.Name },
            {"chips_200", AppleAppStore.Name },
        });
		builder.AddProduct("chip400", ProductType.Consumable, new IDs{
            {"chip_400", GooglePlay.Name },
            {"chips_400", AppleAppStore.Name },
        });
		builder.AddProduct("chip1000", ProductType.Consumable, new IDs{
            {"chip_1000", GooglePlay.Name },
            {"chips_1000", AppleAppStore.Name },
        });
		builder.AddProduct("chip2000", ProductType.Consumable, new IDs{
            {"chip_2000", GooglePlay.Name },
            {"chips_2000", AppleAppStore.Name },
        });
		
		
		builder.AddProduct("itemset1", ProductType.Consumable, new IDs{
            {"itemset_1", GooglePlay.Name },
            {"itemset_1", AppleAppStore.Name },
        });
		builder.AddProduct("itemset2", ProductType.Consumable, new IDs{
            {"itemset_2", GooglePlay.Name },
            {"itemset_2", AppleAppStore.Name },
        });
		builder.AddProduct("itemset3", ProductType.Consumable, new IDs{
            {"itemset_3", GooglePlay.Name },
            {"itemset_3", AppleAppStore.Name },
        });
		builder.AddProduct("itemset4", ProductType.Consumable, new IDs{
            {"itemset_4", GooglePlay.Name },
            {"itemset_4", AppleAppStore.Name },
        });
		builder.AddProduct("itemset5", ProductType.Consumable, new IDs{
            {"itemset_5", GooglePlay.Name },
            {"itemset_5", AppleAppStore.Name },
        });
		
        // Returns at once; the store later calls OnInitialized or OnInitializeFailed on this
        // object. No purchase can start before OnInitialized has stored m_Controller.
        UnityPurchasing.Initialize(this, builder);
    }
    

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are reported through OnDeferred rather than as success or failure.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
		foreach(Product Item in controller.products.all)
		{
			if(Item.availableToPurchase)
			{
				m_PurchaseValues.Add(Item.metadata.localizedPriceString);
			}
		}
		m_PurchaseRequestEnd = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log ("IAP初期化失敗");
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("あなたのアプリが正常に関連するパブリッシャコンソールにアップロードされていますか？");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				Debug.Log("請求は無効！");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				Debug.Log("いいえ購入可能な製品はありません！");
				break;
		}
    }
    
    /// <summary>
    /// Any purchase that completes counts as success, and the product id and receipt are only
    /// logged. Returning Complete tells Unity IAP the transaction is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        
        m_PurchaseInProgress = false;
        
		m_PurchaseResult = ePURCHASE_RESULT.eSUCCESS;
		
		return PurchaseProcessingResult.Complete;
    }
    
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
		m_PurchaseResult = ePURCHASE_RESULT.eFAILED;
        m_PurchaseInProgress = false;
    }

    /// <summary>
    /// Clears the in-progress flag but leaves the result at eWAIT, so a poller sees the purchase
    /// end without success.
    /// </summary>
    private void OnDeferred(Product item)
    {
        m_PurchaseInProgress = false;
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

	
	/// <summary>
	/// Does nothing while a purchase is running. m_Controller is null until OnInitialized runs, so
	/// this must not be called before then. ItemIndex is a position in products.all.
	/// </summary>
	public void BuyPurchase( int ItemIndex )
	{
		if( m_PurchaseInProgress == true )
		{
			return;
		}
		m_Controller.InitiatePurchase (m_Controller.products.all[ItemIndex]);
		// Set after the request, so callers see the purchase as pending until a store callback
		// clears the flag.
		m_PurchaseInProgress = true;
		m_PurchaseResult = ePURCHASE_RESULT.eWAIT;
	}

	public bool isProgressPurchase()
	{
		return m_PurchaseInProgress;
	}
    
    public bool isSuccessPurchase()
    {
        return m_PurchaseResult == ePURCHASE_RESULT.eSUCCESS;
    }

}
