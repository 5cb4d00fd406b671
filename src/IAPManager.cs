/*
 * Wraps Unity IAP for consumable products. InitializePurchasing registers product ids and starts
 * initialization, and OnInitialized stores the controller, after which PurchaseItem can buy a
 * product with the server transaction id attached as a JSON payload. A shared IsPurchaseInProgress
 * flag in LocalDataManager blocks a second purchase until ProcessPurchase or OnPurchaseFailed
 * clears it. A completed purchase posts its receipt for validation and is left pending. The single
 * instance survives scene loads and is created on demand.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Networking;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static so they outlive any one IAPManager instance; IsInitialized requires both to
    /// be set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private string m_LastTransactionID;
    private static IAPManager s_Instance;

    public static IAPManager Instance
    {
        get
        {
            // AddComponent runs Awake immediately, and Awake sets s_Instance, so the new object is
            // what gets returned.
            if (s_Instance == null)
            {
                GameObject go = new GameObject("IAPManager");
                go.AddComponent<IAPManager>();
            }

            return s_Instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        s_Instance = this;
    }

    void Start()
    {

    }

    public void InitializePurchasing(List<string> consumableItems)
    {
        // Returns early when a controller is already stored, so initialization completes at most
        // once.
        if (m_StoreController == null)
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // A null or empty list still starts initialization, just with no products.
            if (consumableItems != null && consumableItems.Count > 0)
            {
                foreach (string item in consumableItems)
                {
                    Debug.Log("InitializePurchasing item: " + item);
                    builder.AddProduct(item, ProductType.Consumable);
                }
            }

            UnityPurchasing.Initialize(this, builder);
        }
    }

    IEnumerator RequestServer(Product p)
    {
        // The purchase token is parsed from the receipt and sent in the reciept query parameter,
        // while the raw receipt is posted as the JSON body.
        GooglePurchaseData data = new GooglePurchaseData(p.receipt);
        string url = Url.GetIAPValidateUrl() + "?reciept=" + data.json.purchaseToken;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        UnityWebRequest www = new UnityWebRequest(url);
        www.method = "POST";
        www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(p.receipt));
        www.uploadHandler.contentType = "application/json";
        yield return www.SendWebRequest();
    }

    public bool IsInitialized()
    {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    public void PurchaseItem(string productID, string tranId)
    {
        // A purchase already running is rejected. The flag is set before BuyProductID and is
        // cleared only by the store callbacks.
        if (LocalDataManager.Instance.IsPurchaseInProgress)
        {
            Debug.Log("Please wait, purchase in progress");
            return;
        }
        LocalDataManager.Instance.IsPurchaseInProgress = true;
        BuyProductID(productID, tranId);
    }

    void BuyProductID(string productId, string tranId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The server transaction id goes to the store as the purchase payload, a JSON
                // object with a single tranId field.
                JSONObject jObj = new JSONObject();
                jObj.AddField("tranId", tranId);
                m_StoreController.InitiatePurchase(product, jObj.ToString());
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    //  Store listener, handle result here
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        m_LastTransactionID = e.purchasedProduct.transactionID;
        LocalDataManager.Instance.IsPurchaseInProgress = false;
        StartCoroutine(RequestServer(e.purchasedProduct));
        // Pending tells Unity IAP the purchase is not finished. The product stays unconsumed and
        // is delivered to ProcessPurchase again on later initializations until
        // ConfirmPendingPurchase is called for it.
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Clearing the flag lets the user start another purchase.
        LocalDataManager.Instance.IsPurchaseInProgress = false;
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
