/*
 * Plays the HongKong stage state by tapping sprites as a player would, and checks what follows:
 * money, hearts, passbook entries, stage unlocks, analytics hits and windows. The Play helpers go
 * from the title menu or map, through a stage's button, to its start window and into play. They
 * track progress through the game's private m_Sequence: 15 while the start window is open, 100
 * while play runs and 210 while paused. Each test builds a fresh GameScene, passes the first-run
 * windows and sets Global's stages, money, coins or items first. Every test ends by asserting that
 * Engine.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MAIN;
using UnityEngine;
using Xunit;

/// <summary>The play state from the player's side: the map's stage button, the start window, the board.</summary>
static class Play
{
    public static HongKong Game(GameScene s) { return s.Find<HongKong>(); }
    /// <summary>
    /// Reads the private field through Peek.Get, which throws MissingFieldException if it is gone;
    /// Game(s) must already exist here.
    /// </summary>
    static int Seq(GameScene s) { return Game(s).Get<int>("m_Sequence"); }

    /// <summary>From the title menu (or the map) by the stage's button to its open start window.</summary>
    public static void ChooseStage(GameScene s, int stage)
    {
        // The title button is tapped only when no map manager exists, so the helper works from the
        // title menu and from the map.
        if (s.Find<MapSelectManager>() == null) s.Tap("m_TitleButton");
        Assert.True(s.Until(s.OnMap, 20f), "no map");
        // The button's name is built from the number, e.g. stage 3 taps StageButton3.
        s.Tap("StageButton" + stage);
        Assert.True(s.Until(() => Game(s) != null && Seq(s) == 15, 20f), "no start window");
    }

    /// <summary>The start window's start button, then until play runs.</summary>
    public static void Start(GameScene s)
    {
        s.Tap("m_StartCheckButton");
        Assert.True(s.Until(() => Seq(s) == 100, 10f), "play did not begin");
    }

    /// <summary>
    /// Both must hold: the map is shown and the HongKong component is gone; if the map never shows,
    /// the second check is skipped.
    /// </summary>
    public static bool BackOnMap(GameScene s) { return s.Until(s.OnMap, 20f) && s.Find<HongKong>() == null; }

    /// <summary>Waits until the window has opened (WindowAttachment grows it to full size).</summary>
    public static void Opened(GameScene s, Component window)
    {
        // Compares the scale exactly with 1 and gives up after Until's default 10 s.
        Assert.True(s.Until(() => window.transform.localScale.x == 1f && window.gameObject.activeInHierarchy));
    }
}

public class HongKongPlayTests
{
    [Fact]
    public void PlayAStageMatchEveryPairThenNextRetryAndMap()
    {
        using var scene = new GameScene();
        scene.PassFirstRun();
        Global g = Global.GetInstance();
        g.SetOpenStage(3);
        g.m_HaveMoney = 1000;
        Play.ChooseStage(scene, 3);
        // One tuple compare checks all four texts together, so a failure shows every value at
        // once.
        Assert.Equal(("六級", "20個", "90秒", "100"), (scene.Text("m_StartWindowTitle"), scene.Text("m_StartWindowTextPaiNum"),
            scene.Text("m_StartWindowTextTimeNum"), scene.Text("m_StartWindowTextPlayValueNum")));
        Assert.Equal("1", scene.Text("m_ChargeItemNumText[3]"));
        Assert.NotEqual("", scene.Text("m_StartWindowText"));

        Play.Start(scene);
        // The fee costs a heart and 100 money: 3 hearts become 2 and 1000 becomes 900.
        Assert.Equal(2, g.m_HeartNum);
        Assert.Equal(900, g.m_HaveMoney);
        // The amount is compared as long, so the literal needs the L suffix to match the entry's
        // type.
        Assert.Equal(("4段級プレイ代", -100L), (g.m_PassBookInfomation.m_list.Last().InOutName, g.m_PassBookInfomation.m_list.Last().m_GetValue));
        Board.Clear(scene);
        // The prize is the time left when the board is cleared times 20, e.g. "45" gives 900, so
        // the money should then read 900 + 900.
        int prize = int.Parse(scene.Text("m_TimeText")) * 20;
        HongKong game = Play.Game(scene);
        Assert.True(scene.Until(game.isEndGame, 20f));
        Assert.Equal(900 + prize, g.m_HaveMoney);
        Assert.Equal("4段級クリア賞金", g.m_PassBookInfomation.m_list.Last().InOutName);
        // Clearing stage 3 unlocks stage 4.
        Assert.True(g.CheckOpenStage(4));

        // 次へ: the next stage, free of a heart after a clear; the fee is still taken.
        scene.Tap("m_LeftButton");
        // The same HongKong component is reused, so game stays valid; the loop ends when the new
        // title shows and the start window is back at 15.
        Assert.True(scene.Until(() => scene.Text("m_StartWindowTitle") == "五級" && game.Get<int>("m_Sequence") == 15));
        Assert.Equal(4, g.m_SetPlanNumber);
        // The next stage deals 24 tiles, against the 20 for stage 3 checked in the debt test.
        Assert.Equal("24", scene.Text("m_PaiRestText"));
        Play.Start(scene);
        Assert.Equal(2, g.m_HeartNum);
        // No heart is taken after a clear, but the fee is: 900 + prize − 100.
        Assert.Equal(800 + prize, g.m_HaveMoney);
        Board.Clear(scene);
        Assert.True(scene.Until(game.isEndGame, 20f));

        // リトライ: the same stage, a heart this time.
        scene.Tap("m_RightButton");
        Assert.True(scene.Until(() => game.Get<int>("m_Sequence") == 15));
        Assert.Equal("五級", scene.Text("m_StartWindowTitle"));
        // Sprite returns only visible, active sprites, so null means the result window was hidden.
        Assert.Null(scene.Sprite("m_ResultWindow"));
        Play.Start(scene);
        // A retry costs a heart again: 2 becomes 1.
        Assert.Equal(1, g.m_HeartNum);
        Board.Clear(scene);
        Assert.True(scene.Until(game.isEndGame, 20f));

        scene.Tap("m_MenuButton");
        Assert.True(Play.BackOnMap(scene));
        // Leaving for the map must leave no tiles behind.
        Assert.Empty(Board.Tiles());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShortOfMoneyTheNoMoneyWindowGoesBackToTheMapOrPlaysIntoDebt()
    {
        using var scene = new GameScene();
        scene.PassFirstRun();
        Global g = Global.GetInstance();
        g.SetOpenStage(3);
        g.m_HaveMoney = 50;
        Play.ChooseStage(scene, 3);
        scene.Tap("m_StartCheckButton");
        Assert.True(scene.Until(() => scene.Find<NoMoneyWindowManager>() != null));
        Play.Opened(scene, scene.Find<NoMoneyWindowManager>());
        // Going back to the map with too little money charges nothing: still 50 money and 3
        // hearts.
        scene.Tap("m_ButtonB");
        Assert.True(Play.BackOnMap(scene));
        Assert.Equal((50L, 3), (g.m_HaveMoney, g.m_HeartNum));

        Play.ChooseStage(scene, 3);
        scene.Tap("m_StartCheckButton");
        Assert.True(scene.Until(() => scene.Find<NoMoneyWindowManager>() != null));
        Play.Opened(scene, scene.Find<NoMoneyWindowManager>());
        // Playing anyway takes the fee into debt, 50 − 100 = −50, and a heart.
        scene.Tap("m_ButtonA");
        Assert.True(scene.Until(() => Play.Game(scene).Get<int>("m_Sequence") == 100));
        Assert.Equal((-50L, 2), (g.m_HaveMoney, g.m_HeartNum));
        Assert.Equal("4段級プレイ代", g.m_PassBookInfomation.m_list.Last().InOutName);
        Assert.Null(scene.Find<NoMoneyWindowManager>());
        Assert.Equal(20, Board.Tiles().Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachItemTakesOneAndDoesItsWorkNoneLeftDoesNothingAndTheStartWindowOpensTheShop()
    {
        using var scene = new GameScene();
        scene.PassFirstRun();
        Global g = Global.GetInstance();
        // Sets each of the four items to exactly one by adding 1 minus the count, e.g. a count of
        // 3 adds −2.
        for (int n = 0; n < 4; n++) g.AddChargeItem((Consts.eCHARGE_ITEMs)n, 1 - g.GetChargeItemNum((Consts.eCHARGE_ITEMs)n));
        g.SetOpenStage(1);
        Play.ChooseStage(scene, 1);
        ShopAndAds.OverflowingArt();
        scene.Tap("m_ChargeItemButton[1]");
        CoinChargeWindow shop = null;
        Assert.True(scene.Until(() => (shop = scene.Find<CoinChargeWindow>()) != null));
        // The shop opened from an item button starts scrolled, so the scroll distance is above
        // zero.
        Assert.True(shop.Get<float>("ScroolDistance") > 0);        // scrolled to the item packs
        Play.Opened(scene, shop);
        scene.Tap("m_BackButton");
        Assert.True(scene.Until(() => scene.Find<CoinChargeWindow>() == null));
        Play.Start(scene);
        HongKong game = Play.Game(scene);
        int Count(int n) { return g.GetChargeItemNum((Consts.eCHARGE_ITEMs)n); }

        scene.Tap("m_ItemButton[0]");            // mask: the blocked tiles go dark
        List<OTSprite> tiles = Board.Tiles();
        Assert.Equal(0, Count(0));
        // Each tile must be dark exactly when it is not free; the next line requires at least one
        // dark tile, so this check cannot pass with none.
        Assert.All(tiles, t => Assert.Equal(!Board.IsFree(t, tiles), t.tintColor == Consts.DONT_TOUCH_COLOR));
        Assert.Contains(tiles, t => t.tintColor == Consts.DONT_TOUCH_COLOR);

        scene.Tap("m_ItemButton[1]");            // hint: a free pair flashes
        // The hint tint is matched by exact colour, and the two hinted tiles must share a frame
        // and both be free.
        var hint = tiles.Where(t => t.tintColor == new Color(0.6f, 1f, 0.6f, 1f)).ToList();
        Assert.Equal(0, Count(1));
        Assert.Equal(2, hint.Count);
        Assert.True(hint[0].frameIndex == hint[1].frameIndex && Board.IsFree(hint[0], tiles) && Board.IsFree(hint[1], tiles));

        var before = tiles.Select(t => t.frameIndex).ToList();
        scene.Tap("m_ItemButton[2]");            // shuffle: the same tiles dealt again
        Assert.Equal(0, Count(2));
        Assert.NotEqual(before, tiles.Select(t => t.frameIndex).ToList());
        // The order of frames has to change while the sorted lists stay equal, so no tile was
        // added or lost.
        Assert.Equal(before.OrderBy(k => k), tiles.Select(t => t.frameIndex).OrderBy(k => k));

        scene.Tap("m_ItemButton[3]");            // bomb: up to five free pairs
        Assert.Equal(0, Count(3));
        // The range is checked on the tiles left after the bomb, not on how many it removed.
        Assert.InRange(game.GetPaiRest(), 2, 10);
        Assert.NotNull(scene.Find<EffectBomb>());
        int rest = game.GetPaiRest();
        // With no bomb left, the tap must change neither the count nor the tiles left.
        scene.Tap("m_ItemButton[3]");            // none left: nothing
        Assert.Equal((0, rest), (Count(3), game.GetPaiRest()));
        Assert.True(scene.Until(() => scene.Find<EffectBomb>() == null));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStopButtonPausesNoResumesAndYesQuitsToTheMapPostingTheFailure()
    {
        using var scene = new GameScene();
        scene.PassFirstRun();
        // As an earlier time-up on this stage leaves it: a failure record to be posted on quitting.
        ConvenienceVliable.GetInstance().StartFailSituation(0, 60, 8);
        Play.ChooseStage(scene, 0);
        Play.Start(scene);
        HongKong game = Play.Game(scene);
        scene.Tap("m_StopButton");
        Assert.True(scene.Until(() => game.Get<int>("m_Sequence") == 210));
        Assert.True(game.isStopGame());
        string time = scene.Text("m_TimeText");
        scene.Seconds(2f);
        // While paused the clock text stays the same for two seconds; after resuming it must
        // change.
        Assert.Equal(time, scene.Text("m_TimeText"));
        scene.Tap("m_MiniGameStopRightButton");
        Assert.True(scene.Until(() => game.Get<int>("m_Sequence") == 100));
        Assert.Null(scene.Sprite("m_MiniGameStopWindow"));
        scene.Seconds(2f);
        Assert.NotEqual(time, scene.Text("m_TimeText"));

        scene.Tap("m_StopButton");
        Assert.True(scene.Until(() => game.Get<int>("m_Sequence") == 210));
        scene.Tap("m_MiniGameStopLeftButton");
        Assert.True(Play.BackOnMap(scene));
        // The hit is matched by its prefix and its suffix only.
        Assert.Contains(CGoogleAnalytics.Hits, h => h.StartsWith("cd7=Stage 001") && h.EndsWith("途中でやめた"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimeUpOpensTheContinueWindowToExtendRetryOrLeave()
    {
        using var scene = new GameScene();
        scene.PassFirstRun();
        Global g = Global.GetInstance();
        // Leaves exactly 5 coins, too few for the 10-coin extension, so the coin shop has to open.
        g.UseCoin(g.m_CoinNum, false);
        g.AddCoin(false, 5);
        Play.ChooseStage(scene, 0);
        Play.Start(scene);
        HongKong game = Play.Game(scene);
        ContinueWindowManager Continue()
        {
            ContinueWindowManager w = null;
            // Waits up to 70 s, since the stage's 60 s must run out before the window reaches
            // sequence 10.
            Assert.True(scene.Until(() => (w = scene.Find<ContinueWindowManager>()) != null && w.Get<int>("m_sequnece") == 10, 70f));
            return w;
        }
        TimeChargeManager TimeList()
        {
            TimeChargeManager w = null;
            Assert.True(scene.Until(() => (w = scene.Find<TimeChargeManager>()) != null && w.Get<int>("m_Sequence") == 10));
            return w;
        }
        void TapEntry(TimeChargeManager w, int i)
        {
            var button = w.Get<List<TimeChargeButton>>("m_ButtonLists")[i];
            scene.TapAt(button.Get<OTSprite>("m_SubButton").worldPosition);
        }

        Continue();
        Assert.True(game.isConitnue());
        Assert.Equal("4", scene.Text("m_TheNumberOfChainNumText"));
        scene.Tap("m_FirstButton");             // 制限時間を延ばす
        OTSprite top = TimeList().Get<List<TimeChargeButton>>("m_ButtonLists")[0].Get<OTSprite>("m_Button");
        Vector2 at = top.worldPosition;
        // A 120-unit drag must leave the top entry in place, which shows that the list does not
        // scroll.
        scene.Drag(new Vector2(200f, 0f), new Vector2(200f, 120f));   // the options fit their frame: no scrolling
        Assert.Equal(at, top.worldPosition);
        TapEntry(TimeList(), 0);                // 30 s for 10 coins: too few, the coin shop
        Assert.True(scene.Until(() => scene.Find<CoinChargeWindow>() != null));
        Play.Opened(scene, scene.Find<CoinChargeWindow>());
        StoreStandIn.AcceptPurchases = true;
        scene.Tap("m_ChargeButton[0]");         // 100 coins bought; the shop closes, the list again
        TimeList();
        // Buying 100 coins on top of 5 gives 105; the extension then leaves 105 − 10 = 95.
        Assert.Equal(105, g.m_CoinNum);
        scene.Tap("m_BackButton");              // 戻る: the continue window again
        Continue();
        scene.Tap("m_FirstButton");
        TapEntry(TimeList(), 0);                // 30 s for 10 coins
        var counted = new List<string>();
        Assert.True(scene.Until(() =>
        {
            CountDownObject c = scene.Find<CountDownObject>();
            if (c != null && !counted.Contains(c.Get<OTTextSprite>("m_Text").text)) counted.Add(c.Get<OTTextSprite>("m_Text").text);
            return game.Get<int>("m_Sequence") == 100;
        }, 10f));
        // Each countdown text is recorded once, in the order first seen; blank texts are dropped,
        // so only 3, 2, 1 remain.
        Assert.Equal(new[] { "3", "2", "1" }, counted.Where(t => t != "").ToArray());
        Assert.Equal(95, g.m_CoinNum);
        Assert.Equal("30", scene.Text("m_TimeText"));
        var record = ConvenienceVliable.GetInstance();
        // After the extension, the record holds one failure, 30 added seconds and 8 as the first
        // rest count.
        Assert.Equal((1, 30, 8), (record.Get<int>("m_FailCount"), record.Get<int>("m_AddTime"), record.Get<List<int>>("m_RestPaiNumList")[0]));
        Assert.False(game.isConitnue());
        scene.Seconds(1.5f);
        // 1.5 s after play resumes, 30 has ticked down to 29.
        Assert.Equal("29", scene.Text("m_TimeText"));

        Continue();                             // やり直す → はい: the start window, a failure counted
        scene.Tap("m_SecondButton");
        Assert.True(scene.Until(() => scene.Find<ContinueWindowStopWindow>().transform.localScale.x == 1f));
        scene.Tap("m_YesButton");
        Assert.True(scene.Until(() => game.Get<int>("m_Sequence") == 15));
        // Retrying counts a failure in analytics, and the start window shows the full 60 s again.
        Assert.Contains("cm5=1", CGoogleAnalytics.Hits);
        Assert.Equal("60秒", scene.Text("m_StartWindowTextTimeNum"));
        Play.Start(scene);

        Continue();                             // マップ → はい
        scene.Tap("m_ThirdButton");
        Assert.True(scene.Until(() => scene.Find<ContinueWindowStopWindow>().transform.localScale.x == 1f));
        scene.Tap("m_YesButton");
        Assert.True(Play.BackOnMap(scene));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AGateStageClearStartsTheGateTimerAndTheMapOpensWithTheRewardWindow()
    {
        using var scene = new GameScene();
        scene.PassFirstRun();
        Global g = Global.GetInstance();
        g.SetOpenStage(2);
        Play.ChooseStage(scene, 2);
        Play.Start(scene);
        Board.Clear(scene);
        HongKong game = Play.Game(scene);
        Assert.True(scene.Until(game.isEndGame, 20f));
        // A gate stage clear starts the gate timer and records gate 2, but, unlike stage 3's
        // clear, it does not unlock the next stage yet.
        Assert.True(g.isOpenTimer && g.m_firsttimercheck);
        Assert.Equal(2, g.m_OpenGateStageNum);
        Assert.False(g.CheckOpenStage(3));
        scene.Tap("m_LeftButton");
        // The map opens with the reward window at title sequence 5050, and the game component is
        // gone.
        Assert.True(scene.Until(() => scene.Find<AllReword>() != null && scene.TitleSequence() == 5050, 20f));
        Assert.Null(scene.Find<HongKong>());
        Assert.Equal("1番街クリア！", scene.Text("m_TitleText"));
        scene.TapUntil("m_NextButton", scene.OnMap);
        Assert.Empty(Engine.Errors);
    }
}
