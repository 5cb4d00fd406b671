// Job 13: the shop from the bottom bar: channel tabs, packages, store purchases (unpaid and, with the test's own store, paid) and web top-up
// (remote, or a local page copied to persistent storage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The class doubles as a fake store: handing it to IAPManager.OnInitialized routes purchases to
/// InitiatePurchase below instead of a real store.
/// </summary>
public class ShopTests : ClientTest, IStoreController, IExtensionProvider
{
    /// <summary>
    /// Keeps the payload the client passed with its last purchase so a test can check it.
    /// </summary>
    string payload;

    /// <summary>
    /// A new collection with one consumable product is built on every read.
    /// </summary>
    public ProductCollection products => new ProductCollection(new[] { new Product(new ProductDefinition("chips_pack_1", ProductType.Consumable), true) });

    /// <summary>
    /// Completes the purchase at once by calling ProcessPurchase with a receipt nested three JSON
    /// layers deep: the receipt's Payload is the string {"json":"..."}, whose json value is the
    /// string {"purchaseToken":"token-1"}; that token is what the server is expected to receive.
    /// </summary>
    public void InitiatePurchase(Product product, string payload)
    {
        this.payload = payload;
        string json = JsonSerializer.Serialize(new { purchaseToken = "token-1" });
        string receipt = JsonSerializer.Serialize(new { Payload = JsonSerializer.Serialize(new { json }) });
        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(product.definition, true, receipt, "GPA.1")));
    }

    static Transform Content(string panel, string name) => EngineHost.Find(panel).transform.FindDeepChild(name);

    static BMItemScript[] Items(string panel) => Content(panel, "ItemsContentPanel").Cast<Transform>().Select(t => t.GetComponent<BMItemScript>()).ToArray();

    /// <summary>
    /// Reads a legacy Text and falls back to a TextMeshProUGUI when the child has none.
    /// </summary>
    static string Text(BMItemScript item, string name) =>
        item.transform.Find(name).GetComponent<Text>()?.text ?? item.transform.Find(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Returns the server-side id of the signed-in player, which the tests match against web and
    /// store URLs.
    /// </summary>
    int OpenShop(bool storeOnly = false)
    {
        string name = ToLobby();
        if (storeOnly)
        {
            // Removing channel entry 3 is what makes the shop open its store-only panel in the
            // theory below.
            LocalDataManager.Instance.BomMauChanelInfos.Remove(3);
        }
        RoomScenes.Shop(EngineHost.Find("Canvas").transform);
        EngineHost.Find("ButtonShop").GetComponent<Button>().onClick.Invoke();
        EngineHost.Frame();
        // The show animation is ended by hand so the panel fills its lists without waiting for it.
        EngineHost.Find("PanelShop").GetComponent<PopopAnimController>().OnEndShowAnim();
        EngineHost.Frame();
        return Server.FindPlayer(name).Id;
    }

    [Fact]
    public void ShopListsChannelsAndPackagesAndOpensTheTopUpPage()
    {
        int uid = OpenShop();
        BMChanelItem[] tabs = Content("PanelBMNormal", "ChannelsContentPanel").Cast<Transform>().Select(t => t.GetComponent<BMChanelItem>()).ToArray();
        Assert.Equal(new[] { "Google Play", "Wave Money" }, tabs.Select(t => t.channelName.GetComponent<Text>().text));
        BMItemScript[] items = Items("PanelBMNormal");
        Assert.Equal(3, items.Length);
        Assert.Equal(new[] { "0.99 USD", "120,000", "100,000 <color=#FEE17B>+20%</color>" },
            new[] { "TextPrice", "TMP.TextChip", "TMP.TextPromote" }.Select(n => Text(items[0], n)));
        Assert.Same(CommonData.Instance.bmChipIconSprites[2], items[2].transform.Find("ImageChip").GetComponent<Image>().sprite);
        tabs[1].toggleButton.isOn = true;
        EngineHost.Frame();
        items = Items("PanelBMNormal");
        Assert.Equal(new[] { "1,000 MMK", "5,000 MMK" }, items.Select(i => Text(i, "TextPrice")));
        // Buying on the second tab opens the web view with the package's price and chips in the
        // URL.
        items[0].transform.Find("ButtonBuy").GetComponent<Button>().onClick.Invoke();
        WebViewObject view = EngineHost.Find("PanelWV").GetComponent<WebViewObject>();
        Assert.True(Until(() => view.Visible));
        Assert.StartsWith(Server.WebBase + "/bommau/init?cate=wave&uid=" + uid + "&price=1000&chip=55000&version=", view.Url);
        Assert.Contains("GET /", Server.WebRequests);
        BMWVController panel = EngineHost.Find("PanelWV").GetComponent<BMWVController>();
        // Showing the panel again must not add a second web view component, which is checked
        // through the GameObject's private component list.
        panel.OnPanelShow();
        var components = (List<Component>)typeof(GameObject).GetField("components", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel.gameObject);
        Assert.Single(components.OfType<WebViewObject>());
        // A fresh folder name keeps each run away from files left by earlier ones.
        string folder = "page" + Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, folder));
        foreach (string ext in new[] { ".jpg", ".js", ".html" })
        {
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, folder, "index" + ext), ext);
        }
        // A local page is expected to be copied from streaming assets to persistent storage, with
        // its other files, and opened from there by file URL.
        panel.ShowWV(folder + "/index.html");
        Assert.True(Until(() => view.Visible && view.Url.StartsWith("file://")));
        Assert.Equal("file://" + Path.Combine(Application.persistentDataPath, folder, "index.html"), view.Url);
        Assert.Equal(".js", File.ReadAllText(Path.Combine(Application.persistentDataPath, folder, "index.js")));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StorePackageGetsTransactionIdAndTheUnpaidPurchaseClearsTheFlag(bool storeOnly)
    {
        int uid = OpenShop(storeOnly);
        BMItemScript[] items = Items(storeOnly ? "PanelOnlyIAP" : "PanelBMNormal");
        Assert.Equal(3, items.Length);
        items[1].transform.Find("ButtonBuy").GetComponent<Button>().onClick.Invoke();
        Assert.True(Until(() => Server.WebRequests.Contains("GET /store/trans_id.php?uid=" + uid + "&os=android&version=" + Application.version + "&price=4.99")));
        // A never-true condition simply waits one second so the unpaid purchase can end before the
        // flag is checked.
        Until(() => false, 1f);
        Assert.True(IAPManager.Instance.IsInitialized());
        Assert.False(LocalDataManager.Instance.IsPurchaseInProgress);
    }

    [Fact]
    public void PaidPurchasePostsItsReceiptTokenForValidation()
    {
        int uid = OpenShop();
        // Passing this object as both controller and extensions makes the buy below complete
        // through InitiatePurchase.
        IAPManager.Instance.OnInitialized(this, this);
        Items("PanelBMNormal")[0].transform.Find("ButtonBuy").GetComponent<Button>().onClick.Invoke();
        Assert.True(Until(() => Server.Receipts.Contains("token-1")));
        // The payload carries a transaction id that holds the player's id.
        Assert.Equal("{\"tranId\":\"TR1U" + uid + "\"}", payload);
        Assert.False(LocalDataManager.Instance.IsPurchaseInProgress);
    }
}
