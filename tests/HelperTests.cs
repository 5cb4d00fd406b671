// Job 24: the data classes and helpers other code calls.
using System.Collections.Generic;
using System.Globalization;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class HelperTests : ClientTest
{
    /// <summary>
    /// Builds an SFSObject from alternating keys and values, picking the Put method by each value's
    /// runtime type, so 500L is stored as a long and 500 as an int. A value of any other type, such
    /// as a float, is skipped without error. An odd count of arguments throws
    /// IndexOutOfRangeException, and a key that is not a string throws InvalidCastException.
    /// </summary>
    static SFSObject Obj(params object[] kv)
    {
        var o = new SFSObject();
        for (int i = 0; i < kv.Length; i += 2)
        {
            string k = (string)kv[i];
            switch (kv[i + 1])
            {
                case int v: o.PutInt(k, v); break;
                case long v: o.PutLong(k, v); break;
                case double v: o.PutDouble(k, v); break;
                case bool v: o.PutBool(k, v); break;
                case string v: o.PutUtfString(k, v); break;
                case ISFSArray v: o.PutSFSArray(k, v); break;
            }
        }
        return o;
    }

    /// <summary>
    /// versionAssets 3.7 is expected as 3, and only the entry whose lang matches is read. In "my"
    /// the second "hi" is a duplicate, yet "hi" keeps Hello and "z" is missing, so reading stops at
    /// the duplicate and keeps what came before. An absent language gives an empty assetName and a
    /// null map.
    /// </summary>
    [Fact]
    public void ClientConfigTakesTheChosenLanguageAndKeepsWhatWasReadBeforeAnError()
    {
        var json = new JSONObject("{\"versionAssets\":3.7,\"isForceUpdate\":true,\"versionClientNew\":\"1.2\",\"androidStore\":\"market://x\",\"listLang\":["
            + "{\"lang\":\"en\",\"assetName\":\"en_a\",\"data\":[{\"des\":\"a\",\"name\":\"A\"}]},"
            + "{\"lang\":\"my\",\"assetName\":\"my_a\",\"data\":[{\"des\":\"hi\",\"name\":\"Hello\"},{\"des\":\"hi\",\"name\":\"Dup\"},{\"des\":\"z\",\"name\":\"Z\"}]}]}");
        var my = new ClientConfig(json, "my");
        Assert.Equal((3, true, "1.2", "market://x", "my_a"), (my.versionAssets, my.isForceUpdate, my.versionClientNew, my.androidStore, my.assetName));
        Assert.Equal(new Dictionary<string, string> { ["hi"] = "Hello" }, my.mapDesToName);
        Assert.Equal(new Dictionary<string, string> { ["a"] = "A" }, new ClientConfig(json, "en").mapDesToName);
        var th = new ClientConfig(json, "th");
        Assert.Equal(("", null), (th.assetName, th.mapDesToName));
    }

    [Fact]
    public void TextUtilsAbbreviatesFormatsAndTruncates()
    {
        // Invariant culture fixes the separators the expected strings use, whatever the machine's
        // culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Abbreviations are expected to drop the rest rather than round up: 2750000 gives 2M and
        // 1999 gives 1K, while -1500 gives -2K. FormatMoneyWithAbbreviateNumber writes 999999 in
        // full and abbreviates from a million.
        Assert.Equal(new[] { "2M", "1K", "-2K", "999", "1B", "999,999", "1M", "-5", "1 234 567" }, new[] { TextUtils.AbbreviateNumber(2750000), TextUtils.AbbreviateNumber(1999),
            TextUtils.AbbreviateNumber(-1500), TextUtils.AbbreviateNumber(999), TextUtils.AbbreviateNumber(1e9f), TextUtils.FormatMoneyWithAbbreviateNumber(999999),
            TextUtils.FormatMoneyWithAbbreviateNumber(1000000), TextUtils.FormatMoneyWithAbbreviateNumber(-5), TextUtils.FormatMoneySpace(1234567L) });
        // FormatName("PlayerAB", 8) keeps five letters plus three dots, eight characters in all;
        // null or a negative length gives an empty string.
        Assert.Equal(new[] { "Playe...", "Bob", "", "", "Player..." }, new[] { TextUtils.FormatName("PlayerAB", 8), TextUtils.FormatName("Bob", 8),
            TextUtils.FormatName(null, 8), TextUtils.FormatName("Bob", -1), TextUtils.FormatName("PlayerAB", 8, 2) });
    }

    /// <summary>
    /// money must be a long: stored as an int it makes the entity an error, yet playerId, which is
    /// read before it, is still 7. With money a long again, a card entry that is an int rather than
    /// an object is an error too.
    /// </summary>
    [Fact]
    public void PlayerEndInfoIsAnErrorWhenAValueHasAnotherType()
    {
        var cards = new SFSArray();
        cards.AddSFSObject(Obj("value", 3));
        cards.AddSFSObject(Obj("value", 12));
        var d = Obj("playerId", 7, "total", 5, "playerCards", cards, "money", 500L, "bankMoney", 900L, "isPlayerWin", true,
            "multipleWinTimes", 2, "isDealer", true, "playerBetMoney", 100L);
        var e = new PlayerEndInfoEntity(d);
        Assert.Equal((false, 7, 5, 500L, 900L, true, 2, true, 100L), (e.isError, e.playerId, e.pointCard, e.money, e.bankMoney, e.isPlayerWin, e.countNhanWin, e.isDealer, e.betMoney));
        Assert.Equal(new[] { 3, 12 }, e.listCardIndex);
        d.PutInt("money", 500);
        Assert.Equal((true, 7), (new PlayerEndInfoEntity(d).isError, new PlayerEndInfoEntity(d).playerId));
        d.PutLong("money", 500L);
        cards.AddInt(4);
        Assert.True(new PlayerEndInfoEntity(d).isError);
    }

    /// <summary>
    /// chip and oldchip go in as longs and are expected back as doubles; currency is null when the
    /// key is absent.
    /// </summary>
    [Theory]
    [InlineData("usd")]
    [InlineData(null)]
    public void BomMauItemReadsAPackageWithOptionalCurrency(string currency)
    {
        var o = Obj("itemidAndroid", "p1", "itemidIos", "i1", "title", "Pack", "amount", 5.0, "chip", 650000L, "oldchip", 500000L, "plus", 30L, "usd", 4.99);
        if (currency != null)
        {
            o.PutUtfString("currency", currency);
        }
        var b = BomMauItemEntity.Create(o);
        Assert.Equal(("p1", "i1", "Pack", 5.0, 650000.0, 500000.0, 30L, 4.99, currency), (b.itemidAndroid, b.itemidIos, b.title, b.amount, b.chip, b.oldChip, b.plus, b.usd, b.currency));
    }

    /// <summary>
    /// Listeners are called in the order they were added. Removing one under an event it was never
    /// added to, or notifying an event that has no listeners, changes nothing and does not throw.
    /// </summary>
    [Fact]
    public void GuiManagerNotifiesTheListenersLeft()
    {
        var got = new List<string>();
        GUIListenerDelegate<object> a = (t, d) => got.Add(t + "a" + d), b = (t, d) => got.Add(t + "b" + d);
        var g = GUIManager.Instance;
        g.AddGUIEventListener("E", a);
        g.AddGUIEventListener("E", b);
        g.NotifyGUIEvent("E", 1);
        g.RemoveGUIEventListener("E", a);
        g.RemoveGUIEventListener("F", a);
        g.NotifyGUIEvent("E", 2);
        g.NotifyGUIEvent("F");
        g.RemoveAllGUIEventListener();
        g.NotifyGUIEvent("E", 3);
        Assert.Equal(new[] { "Ea1", "Eb1", "Eb2" }, got);
    }

    /// <summary>
    /// The server decides whether the player is mau, and after signing in IsBM follows it. Turning
    /// is_auto off and removing channel 3 make IsBM false and IsOnlyIAP true, and ResetLocalData
    /// clears both.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ShopConfigDecidesIsBMAndIsOnlyIAP(bool isMau)
    {
        Server.FindPlayer("kozaw").IsMau = isMau;
        ToLobby("kozaw");
        var l = LocalDataManager.Instance;
        Assert.Equal((isMau, false), (l.IsBM(), l.IsOnlyIAP()));
        l.UserConfig.is_auto = false;
        l.BomMauChanelInfos.Remove(3);
        Assert.Equal((false, true), (l.IsBM(), l.IsOnlyIAP()));
        l.ResetLocalData();
        Assert.Equal((false, false), (l.IsBM(), l.IsOnlyIAP()));
    }

    [Fact]
    public void LanguageHelperFallsBackUnlessLoadedWithTheKey()
    {
        TextLanguageManager.MapText["yes"] = "Ho";
        TextLanguageManager.MapText["error_19"] = "Poor";
        try
        {
            // Until IsInitialized is set, the fallback is returned even for keys that are in the
            // map.
            Assert.Equal(("Yes", "x"), (LanguageHelper.GetText(LanguageHelper.YES, "Yes"), LanguageHelper.GetErrText(19, "x")));
            TextLanguageManager.IsInitialized = true;
            // Once initialized, a missing key such as no falls back to its fallback.
            // NOT_ENOUGH_MONEY_JOIN_ROOM gives the same text as error 19, and error 25, which is
            // absent, falls back.
            Assert.Equal(new[] { "Ho", "No", "Poor", "Poor", "Full" }, new[] { LanguageHelper.GetText(LanguageHelper.YES, "Yes"), LanguageHelper.GetText(LanguageHelper.NO, "No"),
                LanguageHelper.GetErrText(19, "x"), LanguageHelper.GetText(LanguageHelper.NOT_ENOUGH_MONEY_JOIN_ROOM, "x"), LanguageHelper.GetErrText(25, "Full") });
        }
        finally
        {
            // MapText and IsInitialized are static, so they are restored here for the tests that
            // follow.
            TextLanguageManager.IsInitialized = false;
            TextLanguageManager.MapText.Clear();
        }
    }

    [Fact]
    public void CommonUtilsTimestampsArraysLanguageAndDataParam()
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        Assert.InRange(CommonUtils.getCurrentTimestamp(), now - 1000, now + 1000);
        string first = CommonUtils.GetFirstTimeStamp();
        Assert.InRange(long.Parse(first), now - 1000, now + 1000);
        System.Threading.Thread.Sleep(10);
        // After the wait, a freshly made timestamp would likely differ, so getting the same value
        // shows the first one was kept, also under KEY_TIMESTAMP in PlayerPrefs.
        Assert.Equal((first, first), (CommonUtils.GetFirstTimeStamp(), PlayerPrefs.GetString(ConstantData.KEY_TIMESTAMP)));
        var a = new SFSArray();
        a.AddInt(4);
        a.AddInt(9);
        Assert.Equal(new[] { 4, 9 }, CommonUtils.getIntArray(a));
        Assert.Equal(new List<int> { 4, 9 }, CommonUtils.getListInt(a));
        Assert.Equal("en", CommonUtils.GetLanguage());
        var p = CommonUtils.SFSDataParam();
        Assert.Equal((Application.identifier, Application.version), (p.GetUtfString("identifier"), p.GetUtfString("clientVersion")));
    }

    [Fact]
    public void JsonHelperWrapsATopLevelArray()
    {
        // The array is wrapped in an object under Items, so an empty one becomes {"Items":[]}; the
        // second call passes true and still reads back unchanged.
        Assert.Equal("{\"Items\":[]}", JsonHelper.ToJson(new TopVipEntity[0]));
        var back = JsonHelper.FromJson<TopVipEntity>(JsonHelper.ToJson(new[] { new TopVipEntity { playerName = "Thida", money = 5, avatarType = 2 } }, true));
        Assert.Equal(("Thida", 5L, 2), (back[0].playerName, back[0].money, back[0].avatarType));
    }
}
