/*
 * Connects the game shop to the OpenIAB purchase plugin. Init maps each item ID for the Google
 * store and starts the plugin with the AndroidSetup key, and ConsumeSKU then opens a purchase. A
 * successful purchase is consumed at once, and completion is reported to TeslaShopTW, as the
 * item's index, from the consume callback. Any purchase or consume failure cancels every shop item
 * and reports a cancel. Handlers are attached in Awake and detached in OnDestroy, so one of these
 * components must be alive for results to reach the shop.
 */
using OnePF;
using UnityEngine;

public class AndroidTeslaShopTW : MonoBehaviour
{
    private void Awake()
    {
        // These are static events, so each subscription must be removed in OnDestroy, or the event
        // keeps calling a destroyed component.
        OpenIABEventManager.purchaseSucceededEvent += HandlepurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += HandlepurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += HandleconsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += HandleconsumePurchaseFailedEvent;
    }

    private void HandleconsumePurchaseFailedEvent(string error)
    {
        Debug.Log("failed consume");
        // The failure carries no SKU, so every item is cancelled and the shop is given the fixed
        // argument "0".
        for (int i = 0; i < TeslaShopTW.instanse.inappItems.Length; i++)
        {
            TeslaShopTW.instanse.inappItems[i].Cancel();
        }
        TeslaShopTW.instanse.InAppCanceled("0");
    }

    private void HandleconsumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("consume succed + " + purchase.Sku);
        // The SKU is turned back into its shop position with GetIndexOfInnApp and passed on as a
        // string.
        TeslaShopTW.instanse.InAppCompleted(TeslaShopTW.GetIndexOfInnApp(purchase.Sku).ToString());
    }

    private void HandlepurchaseFailedEvent(int errorCode, string error)
    {
        Debug.Log("Purchase failed");
        for (int i = 0; i < TeslaShopTW.instanse.inappItems.Length; i++)
        {
            TeslaShopTW.instanse.inappItems[i].Cancel();
        }
        TeslaShopTW.instanse.InAppCanceled("0");

    }

    private void HandlepurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("Purchase succed " + purchase.Sku);
        // For Google Play, consuming a purchase right away lets the same SKU be bought again.
        // Completion waits for the consume callback above.
        OpenIAB.consumeProduct(purchase);

    }

    private void OnDestroy()
    {
        OpenIABEventManager.purchaseSucceededEvent -= HandlepurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= HandlepurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= HandleconsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= HandleconsumePurchaseFailedEvent;
    }

    public static void Init(InAppItem[] ids)
    {
        for (int i = 0; i < ids.Length; i++)
        {
            // Each ID serves as both the game SKU and the store SKU, so the game and the store use
            // the same names.
            OpenIAB.mapSku(ids[i].ID, AndroidSetup.AndroidStore, ids[i].ID);
        }
        Options options = new Options();
        options.storeKeys.Add(AndroidSetup.AndroidStore, AndroidSetup.ApiKey);
        OpenIAB.init(options);
        Debug.Log("Init");
    }

    public static void ConsumeSKU(string skuId)
    {
        // Despite the method name, this opens a purchase with an empty payload. Consumption
        // follows in the purchase-succeeded handler.
        OpenIAB.purchaseProduct(skuId, string.Empty);
    }
}
