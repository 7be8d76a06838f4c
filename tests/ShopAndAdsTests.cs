// The coin shop (CoinChargeWindow over IAPManager and the store stand-in) and the ads for a coin
// (AdsManager over the three networks' stand-ins), played through the scene from the player bar.
using System;
using System.Collections.Generic;
using System.Linq;
using MAIN;
using UnityEngine;
using Xunit;

static class ShopAndAds
{
    public static CoinChargeWindow CoinShop(this GameScene scene) { return scene.Find<CoinChargeWindow>(); }

    /// <summary>Waits until the shop is open and answers taps.</summary>
    public static CoinChargeWindow ShopReady(this GameScene scene)
    {
        // m_Sequense 5 is the state in which the shop takes taps. TapUnpaid returns to it after a
        // refused purchase.
        Assert.True(scene.Until(() => scene.CoinShop() != null && scene.CoinShop().Get<int>("m_Sequense") == 5), "no shop");
        return scene.CoinShop();
    }

    /// <summary>The shop's art: the packs overflow the list's area, the scroll bar's frame is taller than its handle.</summary>
    public static void OverflowingArt()
    {
        // Edits the loaded prefab asset, not an open shop, so the tests call it before opening the
        // shop.
        var prefab = ((GameObject)Resources.Load("Component/CoinChargeWindow")).GetComponent<CoinChargeWindow>();
        OTClippingAreaSprite area = prefab.Get<OTClippingAreaSprite>("m_AreaSprite");
        // The list area is 800 tall around y -1500, spanning -1900 to -1100, which the packs
        // overflow. The scroll frame is 400 tall.
        area.worldPosition = new Vector2(0f, -1500f);
        area.worldSize = new Vector2(480f, 800f);
        prefab.Get<ScroolBar>("m_ScroolBar").Get<OTSprite>("m_ScroolBarFrame").worldSize = new Vector2(20f, 400f);
    }

    public static CoinChargeWindow OpenShop(this GameScene scene)
    {
        scene.Tap("m_CoinChargeButton");
        return scene.ShopReady();
    }

    /// <summary>Taps a pack the store refuses: the shop waits for the answer and is back, open.</summary>
    public static void TapUnpaid(this GameScene scene, string pack)
    {
        scene.Tap(pack);
        // Straight after the tap the shop has left state 5 to wait for the store. The refusal
        // brings it back to 5 with the shop still open.
        Assert.NotEqual(5, scene.CoinShop().Get<int>("m_Sequense"));   // waiting for the store
        Assert.True(scene.Until(() => scene.CoinShop().Get<int>("m_Sequense") == 5));
    }

    /// <summary>
    /// Global's private _ChargeCoinNum. The pack test measures each purchase as the change in this
    /// count.
    /// </summary>
    public static int PurchasedCoins() { return Global.GetInstance().Get<int>("_ChargeCoinNum"); }

    /// <summary>
    /// Counts for the four charge item kinds, enum values 0 to 3, in enum order.
    /// </summary>
    public static int[] Items() { return Enumerable.Range(0, 4).Select(i => Global.GetInstance().GetChargeItemNum((Consts.eCHARGE_ITEMs)i)).ToArray(); }

    /// <summary>
    /// A purchase is recorded as an analytics hit "cd5=" followed by the pack's text.
    /// </summary>
    public static bool Charged(string text) { return CGoogleAnalytics.Hits.Contains("cd5=" + text); }

    /// <summary>Taps the bar's ad button and waits until play is back; the network that showed (0 AdMob, 1 Audience Network, 2 Nend), or -1.</summary>
    public static int WatchAd(this GameScene scene, bool click)
    {
        AdStandIn.ClickNextAd = click;
        scene.Tap("m_AdsButton");
        // The network index is read straight after the tap, before waiting for play to return.
        int shown = AdsManager.GetInstance().Get<int>("m_ShowAdsIndexIntersticial");
        Assert.True(scene.Until(() => scene.Mode() == MainManager.eMODE_STATE.eMAINGAME_MODE), "the ad does not end");
        return shown;
    }

    /// <summary>The play state's sequence (StateMiniGameAllCtrl).</summary>
    public static int PlaySequence(this GameScene scene) { return ((object[])scene.Main.Get<object>("State"))[1].Get<int>("m_Sequence"); }

    /// <summary>
    /// Ad analytics hits: cd6 names where the ad showed, and cm1 and cm2 are counters. A dismissed
    /// ad adds only cm1, while a clicked one also adds a second cd6 and cm2.
    /// </summary>
    public static string[] AdHits() { return CGoogleAnalytics.Hits.Where(h => h.StartsWith("cd6") || h.StartsWith("cm")).ToArray(); }

    /// <summary>
    /// AdsManager's private static list of times ads were shown. The rotation test overwrites an
    /// entry to fake elapsed time.
    /// </summary>
    public static List<DateTime> AdShownTimes() { return (List<DateTime>)typeof(AdsManager).GetField("m_AdsSpaceTimeCheck", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null); }
}

public class ShopAndAdsTests
{
    [Fact]
    public void TheBarsCoinButtonOpensTheShopAnUnpaidPurchaseGrantsNothingAPaidOneGrantsAndClosesIt()
    {
        using var scene = new GameScene().PassFirstRun();
        scene.OpenShop();
        // Each coin pack label is its base plus bonus coins.
        Assert.Equal(new[] { "100", "200 + 10", "400 + 40", "1000 + 150", "2000 + 500" }, Enumerable.Range(0, 5).Select(i => scene.Text("m_ChargeButtonText[" + i + "]")));
        Assert.Equal(@"\960", scene.Find<CoinChargeWindow>().Get<ALTDynamicFont[]>("m_ChargeVelueText")[2].text);
        Assert.Equal(@"\240", scene.Find<CoinChargeWindow>().Get<ALTDynamicFont[]>("m_ItemChargeButtonValueText")[4].text);

        scene.TapUnpaid("m_ChargeButton[2]");
        Assert.Equal(0, Global.GetInstance().m_CoinNum);

        StoreStandIn.AcceptPurchases = true;
        scene.Tap("m_ChargeButton[2]");
        Assert.True(scene.Until(() => scene.CoinShop() == null));
        // An accepted 400 + 40 pack gives 440 coins and closes the shop back to main game mode.
        Assert.Equal(440, Global.GetInstance().m_CoinNum);
        Assert.True(ShopAndAds.Charged("点棒400 + オマケ40"));
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());

        // Reopening and leaving by Back buys nothing, and the title menu answers again afterwards.
        scene.OpenShop();
        scene.Tap("m_BackButton");
        Assert.True(scene.Until(() => scene.CoinShop() == null));
        Assert.Equal(440, Global.GetInstance().m_CoinNum);
        scene.Tap("m_TitleButton");   // the title menu answers again
        Assert.True(scene.Until(() => scene.Find<MapSelectManager>() != null));
    }

    [Fact]
    public void TheShopScrollsByDragAndByTheScrollBarsHandle()
    {
        using var scene = new GameScene().PassFirstRun();
        // Makes the list overflow its area so there is something to scroll.
        ShopAndAds.OverflowingArt();
        CoinChargeWindow shop = scene.OpenShop();
        OTSprite first = scene.Sprite("m_ChargeButton[0]"), last = scene.Sprite("m_ItemChargeButton[4]");
        float top = first.worldPosition.y, bottom = last.worldPosition.y;

        scene.Drag(new Vector2(200f, -1500f), new Vector2(200f, -1380f));
        scene.Frames(2);
        // A 120-unit upward drag inside the area moves both the first and the last pack up by 120,
        // within 1 unit.
        Assert.Equal(top + 120f, first.worldPosition.y, 1f);
        Assert.Equal(bottom + 120f, last.worldPosition.y, 1f);

        OTSprite frame = scene.Sprite("m_ScroolBarFrame");
        // The handle is dragged 300 below the frame's centre, past the frame's 200-unit half
        // height, so it is held at the frame's bottom.
        scene.Drag(scene.Sprite("m_ScroolBar").worldPosition, new Vector2(100f, frame.worldPosition.y - 300f));
        scene.Frames(2);
        // Held to the frame's bottom: the list is scrolled to its end, the last pack's bottom at the area's bottom.
        OTClippingAreaSprite area = shop.Get<OTClippingAreaSprite>("m_AreaSprite");
        Assert.Equal(area.worldPosition.y - area.worldSize.y / 2, last.worldPosition.y - last.worldSize.y / 2, 1f);
        // At the bottom the handle's centre sits 180 below the frame's centre.
        Assert.Equal(frame.worldPosition.y - 180f, scene.Sprite("m_ScroolBar").worldPosition.y, 1f);
        // Scrolling must neither buy anything nor close the shop.
        Assert.Equal(0, Global.GetInstance().m_CoinNum);
        Assert.NotNull(scene.CoinShop());
    }

    [Fact]
    public void TheShopOpenedFromTheHeartLostWindowReturnsToItAndItsCoinsBuyTheHeart()
    {
        using var scene = MapScene.NewOnMap();
        Bar.SetHearts(0);
        scene.Tap("StageButton0");
        // With no hearts left a stage button opens the heart-lost window. Its ButtonA opens the
        // shop and closes the heart-lost window while the shop is up.
        Assert.True(scene.Until(() => scene.Find<HeartLostWindowManager>() != null && scene.Find<HeartLostWindowManager>().Get<int>("m_Sequence") == 20));
        scene.Tap("m_ButtonA");
        scene.ShopReady();
        Assert.Null(scene.Find<HeartLostWindowManager>());
        scene.Tap("m_BackButton");
        // Back from that shop reopens the heart-lost window in state 20, and the mode stays
        // eLOST_HEART_MODE.
        Assert.True(scene.Until(() => scene.CoinShop() == null && scene.Find<HeartLostWindowManager>() != null && scene.Find<HeartLostWindowManager>().Get<int>("m_Sequence") == 20));
        Assert.Equal(MainManager.eMODE_STATE.eLOST_HEART_MODE, scene.Mode());

        scene.Tap("m_ButtonA");
        scene.ShopReady();
        StoreStandIn.AcceptPurchases = true;
        scene.Tap("m_ChargeButton[0]");
        // A paid 100-coin pack also returns to the heart-lost window, not to the map.
        Assert.True(scene.Until(() => scene.CoinShop() == null && scene.Find<HeartLostWindowManager>() != null && scene.Find<HeartLostWindowManager>().Get<int>("m_Sequence") == 20));
        // Buying the heart there spends 20 of the 100 coins, leaving 80 and 1 heart, and play goes
        // on on map select.
        scene.Tap("m_ButtonA");
        Assert.True(scene.Until(() => scene.Find<HeartLostWindowManager>() == null));
        Assert.Equal(1, Global.GetInstance().m_HeartNum);
        Assert.Equal(80, Global.GetInstance().m_CoinNum);
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());
        Assert.NotNull(scene.Find<MapSelectManager>());
    }

    [Fact]
    public void EachCoinPackGrantsItsBasePlusBonusAsPurchasedCoinsAndEachItemPackItsItems()
    {
        using var scene = new GameScene().PassFirstRun();
        StoreStandIn.AcceptPurchases = true;
        int[] coins = { 100, 210, 440, 1150, 2500 };
        string[] coinHits = { "点棒100 + オマケ0", "点棒200 + オマケ10", "点棒400 + オマケ40", "点棒1000 + オマケ150", "点棒2000 + オマケ500" };
        for (int i = 0; i < 5; i++)
        {
            int before = ShopAndAds.PurchasedCoins();
            scene.OpenShop();
            scene.Tap("m_ChargeButton[" + i + "]");
            Assert.True(scene.Until(() => scene.CoinShop() == null));
            // Each pack's grant is the change in purchased coins: 100, 200 + 10, 400 + 40, 1000 +
            // 150 and 2000 + 500.
            Assert.Equal(coins[i], ShopAndAds.PurchasedCoins() - before);
            Assert.True(ShopAndAds.Charged(coinHits[i]), coinHits[i]);
        }
        // All five coin packs together give 100 + 210 + 440 + 1150 + 2500 = 4400 coins.
        Assert.Equal(4400, Global.GetInstance().m_CoinNum);

        // mask, hint, shuffle, bomb
        int[][] items = { new[] { 1, 1, 1, 1 }, new[] { 4, 0, 0, 0 }, new[] { 0, 4, 0, 0 }, new[] { 0, 0, 4, 0 }, new[] { 0, 0, 0, 4 } };
        string[] itemHits = { "マスク ヒント シャッフル ボム 各1個", "マスク 4個", "ヒント 4個", "シャッフル 4個", "ボム 4個" };
        for (int i = 0; i < 5; i++)
        {
            int[] before = ShopAndAds.Items();
            scene.OpenShop();
            scene.Tap("m_ItemChargeButton[" + i + "]");
            Assert.True(scene.Until(() => scene.CoinShop() == null));
            // The first item pack adds one of each kind and the others four of a single kind, per
            // kind in enum order.
            Assert.Equal(items[i], ShopAndAds.Items().Zip(before, (a, b) => a - b));
            Assert.True(ShopAndAds.Charged(itemHits[i]), itemHits[i]);
        }
        // Item packs do not change the coin count.
        Assert.Equal(4400, Global.GetInstance().m_CoinNum);
    }

    [Fact]
    public void AnUnpaidPurchaseOfEitherKindGrantsNothingAndKeepsNoChargeHit()
    {
        using var scene = new GameScene().PassFirstRun();
        int[] items = ShopAndAds.Items();
        scene.OpenShop();
        // Refused purchases of coin and item packs leave coins and items unchanged. No cd5 hit is
        // kept, and the shop stays open throughout.
        scene.TapUnpaid("m_ChargeButton[4]");
        scene.TapUnpaid("m_ItemChargeButton[0]");
        scene.TapUnpaid("m_ItemChargeButton[4]");
        Assert.Equal(0, Global.GetInstance().m_CoinNum);
        Assert.Equal(items, ShopAndAds.Items());
        Assert.DoesNotContain(CGoogleAnalytics.Hits, h => h.StartsWith("cd5="));
        Assert.NotNull(scene.CoinShop());
    }

    [Fact]
    public void TheBarsAdButtonShowsAnAdAClickedOneGivesACoinADismissedOneNoneAndTheMapGoesOn()
    {
        using var scene = MapScene.NewOnMap();
        // The first ad comes from network 0. A click gives 1 coin and records a show hit and a
        // click hit.
        Assert.Equal(0, scene.WatchAd(click: true));   // AdMob
        Assert.Equal(1, Global.GetInstance().m_CoinNum);
        Assert.Equal(new[] { "cd6=右上の広告", "cm1=1", "cd6=右上の広告", "cm2=1" }, ShopAndAds.AdHits());
        scene.Frames(2);
        Assert.False(AdsManager.GetInstance().isAdsPrint(AdsManager.ePrintType.ePrintType_Normal));   // a clicked ad holds the next for 60 s

        // The hits are cleared so the dismissed ad's hits are checked alone.
        CGoogleAnalytics.Hits.Clear();
        // The next ad comes from network 1. It is dismissed, so it gives no coin and adds only
        // cm1.
        Assert.Equal(1, scene.WatchAd(click: false));  // Audience Network
        Assert.Equal(1, Global.GetInstance().m_CoinNum);
        Assert.Equal(new[] { "cd6=右上の広告", "cm1=1" }, ShopAndAds.AdHits());

        Assert.NotNull(scene.Find<MapSelectManager>());
        scene.Tap("m_CoinChargeButton");   // the map answers again
        scene.ShopReady();
    }

    [Fact]
    public void ALoadedBottomBannerIsReadyAndANendAdThatCouldNotShowHasEnded()
    {
        using var scene = MapScene.NewOnMap();
        // On the map the bottom banner counts as ready.
        Assert.True(scene.Find<AdMobRequestManager>().isUnderAdsBannerVisible());

        NendAdManager nend = scene.Find<NendAdManager>();
        nend.ShowAdsInterstitial();
        scene.Frames(1);                    // shown and closed; the next ad is still loading
        nend.ShowAdsInterstitial();         // the plug-in answers that it could not show
        scene.Frames(1);
        // After the failed second show the Nend manager reports its show as ended.
        Assert.True(nend.isEndShow());
    }

    [Fact]
    public void AdsRotateAdMobAudienceNetworkNendAndAdMobWaitsSixtySecondsAfterItShowed()
    {
        using var scene = MapScene.NewOnMap();
        // Each ad is preceded by one second of play.
        Func<bool, int> ad = click => { scene.Seconds(1f); return scene.WatchAd(click); };
        Assert.Equal(0, ad(true));
        Assert.Equal(1, ad(true));
        Assert.Equal(2, ad(true));
        // Three clicked ads in turn come from networks 0, 1 and 2 and give 3 coins.
        Assert.Equal(3, Global.GetInstance().m_CoinNum);

        List<DateTime> shown = ShopAndAds.AdShownTimes();
        // AdMob's shown time is set 50 s back, under 60, so the rotation skips it.
        shown[0] = TimeManager.GetInstance().m_Time.AddSeconds(-50);
        Assert.Equal(1, ad(false));   // AdMob is skipped
        Assert.Equal(2, ad(false));
        // Set 60 s back, AdMob is chosen again. Dismissed ads add no coins, so the count stays 3.
        shown[0] = TimeManager.GetInstance().m_Time.AddSeconds(-60);
        Assert.Equal(0, ad(false));
        Assert.Equal(3, Global.GetInstance().m_CoinNum);
    }

    [Fact]
    public void NoAdIsReadyBeforeTheBackendHasGivenTheServerTimeAndAStageThenStartsWithoutOne()
    {
        using var scene = MapScene.NewOnMap();
        // MyMobileBackEnd's private static flag recording that the server time was received.
        var serverTime = typeof(MyMobileBackEnd).GetField("m_isServerTimeGet", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        AdsManager ads = AdsManager.GetInstance();
        Assert.True(ads.isAdsPrint(AdsManager.ePrintType.ePrintType_Normal));

        // With the flag cleared, no ad is ready after a few frames.
        serverTime.SetValue(null, false);
        scene.Frames(5);
        Assert.False(ads.isAdsPrint(AdsManager.ePrintType.ePrintType_Normal));
        scene.Tap("StageButton0");
        // A stage then reaches its start window, sequence 6666, without showing an ad and with no
        // ad hits.
        Assert.True(scene.Until(() => scene.PlaySequence() == 6666, 20f));
        Assert.Empty(ShopAndAds.AdHits());

        Engine.Broadcast("OnApplicationPause", true);   // the backend is asked again and answers
        scene.Frames(1);
        Assert.True(ads.isAdsPrint(AdsManager.ePrintType.ePrintType_Normal));
    }

    [Fact]
    public void BeforeAStagesStartWindowAReadyAdShowsAndPlayGoesOnToTheStartWindow()
    {
        using var scene = MapScene.NewOnMap();
        AdStandIn.ClickNextAd = true;
        scene.Tap("StageButton0");
        // Before the start window, play passes sequence 6665, where the ad shows, then 6666.
        Assert.True(scene.Until(() => scene.PlaySequence() == 6665, 20f), "no ad");
        Assert.True(scene.Until(() => scene.PlaySequence() == 6666), "play does not go on");
        // Pre-stage ads use their own placement text in cd6, and even a clicked one gives no coin.
        Assert.Equal(new[] { "cd6=ゲーム開始時", "cm1=1", "cd6=ゲーム開始時", "cm2=1" }, ShopAndAds.AdHits());
        Assert.Equal(0, Global.GetInstance().m_CoinNum);

        scene.Frames(30);
        scene.Tap("m_StartCheckButton");
        // Starting the stage from its start window spends one of the 3 hearts.
        Assert.True(scene.Until(() => Global.GetInstance().m_HeartNum == 2), "the start window does not answer");
    }
}
