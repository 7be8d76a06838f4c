// The player bar, the first run, the heart charge window, the passbook, the idle screen saver and
// the hidden commands, played through the scene.
using System;
using MAIN;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers for the player bar tests. Most of them act through taps and waits on the scene. SetCoins
/// and SetHearts instead change the Global singleton directly.
/// </summary>
static class Bar
{
    /// <summary>
    /// Builds a fresh scene and plays it past the first-run notice and how-to-play. The returned
    /// scene stands at the title menu with the player bar shown.
    /// </summary>
    public static GameScene Title() { return new GameScene().PassFirstRun(); }

    /// <summary>
    /// Reads MainManager's private m_Mode through the Get helper. The tests compare it with
    /// eMAINGAME_MODE to prove a closed window handed play back.
    /// </summary>
    public static MainManager.eMODE_STATE Mode(this GameScene scene) { return scene.Main.Get<MainManager.eMODE_STATE>("m_Mode"); }

    /// <summary>
    /// Splits a multi-line text into its rows. The trailing newline is trimmed first so that a
    /// final '\n' does not add an empty last row: "a\nb\n" gives ["a", "b"].
    /// </summary>
    public static string[] Lines(this GameScene scene, string name) { return scene.Text(name).TrimEnd('\n').Split('\n'); }

    /// <summary>Taps what opens a window, waits for it, taps what closes it, waits until it is gone.</summary>
    public static void OpenAndClose<T>(this GameScene scene, string open, Func<T, bool> ready, string close) where T : Component
    {
        // The window type comes from T, and ready lets the caller wait for a given inner state,
        // not just for the window to exist. Both waits assert, and their messages name the window
        // type, so a hang fails with the window's name.
        scene.Tap(open);
        Assert.True(scene.Until(() => scene.Find<T>() != null && ready(scene.Find<T>())), "no " + typeof(T).Name);
        scene.Tap(close);
        Assert.True(scene.Until(() => scene.Find<T>() == null), typeof(T).Name + " stays open");
    }

    /// <summary>
    /// Opens the passbook from the title's m_PassBook icon. No ready condition is needed before
    /// tapping Back. The hidden command test counts these open and close rounds.
    /// </summary>
    public static void Passbook(this GameScene scene) { scene.OpenAndClose<PassbookWindow>("m_PassBook", w => true, "m_BackButton"); }

    /// <summary>
    /// Opens the coin shop from the bar and waits for m_Sequense 5, the state in which the shop
    /// answers taps, before tapping Back.
    /// </summary>
    public static void Shop(this GameScene scene) { scene.OpenAndClose<CoinChargeWindow>("m_CoinChargeButton", w => w.Get<int>("m_Sequense") == 5, "m_BackButton"); }

    /// <summary>Opens the bar's heart charge window and waits until it has opened.</summary>
    public static ChargeWindowManager OpenCharge(this GameScene scene)
    {
        scene.Tap("m_ChargeButton");
        // Sequence 20 is the state the charge window reaches once it has opened. Tapping ButtonA
        // earlier would not be tested against a ready window.
        Assert.True(scene.Until(() => scene.Find<ChargeWindowManager>() != null && scene.Find<ChargeWindowManager>().Get<int>("m_Sequence") == 20));
        return scene.Find<ChargeWindowManager>();
    }

    /// <summary>
    /// Spends the difference between the current coin count and the target in one UseCoin call. For
    /// example, 45 coins and SetCoins(25) spend 20.
    /// </summary>
    public static void SetCoins(int coins) { Global g = Global.GetInstance(); g.UseCoin(g.m_CoinNum - coins, false); }

    /// <summary>
    /// Removes one heart per UseLife until the count is at most the target. It never adds hearts,
    /// so a target above the current count leaves the count as it is.
    /// </summary>
    public static void SetHearts(int hearts) { while (Global.GetInstance().m_HeartNum > hearts) Global.GetInstance().UseLife(); }
}

/// <summary>
/// Player bar tests. Each one starts its own scene and most start from Bar.Title, so no state
/// carries over between them.
/// </summary>
public class PlayerBarTests
{
    [Fact]
    public void FirstRunGoesNoticeThenHowToPlayThenTheMenuWithTheBarAndIsNotShownAgain()
    {
        string dataPath;
        using (var scene = new GameScene())
        {
            // The notice's button text is set after the sprite appears, so two more frames pass
            // before it is read.
            Assert.True(scene.Until(() => scene.Sprite("m_ButtonText") != null));
            scene.Frames(2);
            Assert.Equal("同意する", scene.Text("m_ButtonText"));
            OTSprite window = scene.Sprite("m_Window");
            Vector2 start = window.worldPosition;
            // An upward drag of 120 units must move the notice window by more than 100, which
            // shows the window follows the drag.
            scene.Drag(new Vector2(150f, 0f), new Vector2(150f, 120f));
            Assert.True(window.worldPosition.y > start.y + 100f);

            scene.PassFirstRun();
            Assert.NotNull(scene.Sprite("m_TitleButton"));
            Assert.NotNull(scene.Sprite("m_ChargeButton"));
            Assert.Null(scene.Find<GameInfoWindowManager>());
            // The mute flags are set before quitting so that the second start can show they were
            // saved and restored.
            Global.GetInstance().isBGMMuteFlg = Global.GetInstance().isSFXMuteFlg = true;
            Application.Quit();
            // The data folder is kept so the second scene below starts on the same save.
            dataPath = scene.DataPath;
        }
        using (var again = new GameScene(dataPath: dataPath))
        {
            again.Frames(3);
            // The first-run notice is not shown on the second start because its completion was
            // saved.
            Assert.Null(again.Find<TutoialFirstTimeWindow>());
            Assert.NotNull(again.Sprite("m_TitleButton"));
            Assert.NotNull(again.Sprite("m_MoneyIcon"));
            // The saved mute flags reach the AudioManager on the second start.
            Assert.True(Singleton<AudioManager>.instance.isMuteBGM && Singleton<AudioManager>.instance.isMuteSE);
        }
    }

    [Fact]
    public void TheBarShowsHeartsRecoveryTimeCoinsAndMoneyAndFollowsThem()
    {
        using var scene = Bar.Title();
        Assert.Equal("3", scene.Text("m_HeartNumText"));
        Assert.Equal("FULL", scene.Text("m_RecoveryTimeText"));
        Assert.Equal("0", scene.Text("m_CoinNumText"));

        // Losing a heart starts the recovery countdown, and 45 coins and the money are set
        // directly. One frame lets the bar follow the changes.
        Global.GetInstance().UseLife();
        Global.GetInstance().AddCoin(false, 45);
        Global.GetInstance().m_HaveMoney = 1234567;
        scene.Frames(1);
        Assert.Equal("2", scene.Text("m_HeartNumText"));
        // The countdown starts from 30 minutes (AUTO_RECOVERY_HEART_TIME in the config table).
        // Whether a second has passed decides between 00:30:00 and 00:29:59, so both are accepted.
        Assert.Matches(@"^00:(29|30):\d\d$", scene.Text("m_RecoveryTimeText"));
        Assert.Equal("45", scene.Text("m_CoinNumText"));
        // Money is shown with thousands separators: 1234567 becomes "1,234,567".
        Assert.Equal("1,234,567", scene.Text("m_MoneyText"));
    }

    [Fact]
    public void HeartChargeBuysAHeartForTwentyCoinsAndWithTooFewOpensTheShopThatReturnsToTheTitle()
    {
        using var scene = Bar.Title();
        Bar.SetHearts(2);
        Bar.SetCoins(25);
        scene.OpenCharge();
        // With 25 coins, ButtonA buys a heart: 25 - 20 leaves 5 coins, and hearts go from 2 to 3.
        scene.Tap("m_ButtonA");
        Assert.True(scene.Until(() => scene.Find<ChargeWindowManager>() == null));
        Assert.Equal(3, Global.GetInstance().m_HeartNum);
        Assert.Equal(5, Global.GetInstance().m_CoinNum);
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());

        Bar.SetHearts(2);
        scene.OpenCharge();
        // Only 5 coins are left now, fewer than the 20 a heart costs, so ButtonA closes the charge
        // window and opens the coin shop instead.
        scene.Tap("m_ButtonA");
        Assert.True(scene.Until(() => scene.Find<CoinChargeWindow>() != null && scene.Find<CoinChargeWindow>().Get<int>("m_Sequense") == 5));
        Assert.Null(scene.Find<ChargeWindowManager>());
        scene.Tap("m_BackButton");
        Assert.True(scene.Until(() => scene.Find<CoinChargeWindow>() == null));
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());
        // Reaching map select from the title button proves the title menu takes taps again after
        // the shop closed.
        scene.Tap("m_TitleButton");
        Assert.True(scene.Until(() => scene.Find<MapSelectManager>() != null));
    }

    [Fact]
    public void PassbookOpensFromTheTitleIconAndFromTheBarsMoneyIconAndBackReturns()
    {
        using var scene = Bar.Title();
        var book = Global.GetInstance().m_PassBookInfomation;
        // Two entries, a prize of 1500 and then a play fee of -100. The window lists them newest
        // first with running balances of 1500 and 1400.
        book.MemoryPassBook(new DateTime(2026, 1, 2), "賞金", 1500);
        book.MemoryPassBook(new DateTime(2026, 1, 3), "1段級プレイ代", -100);

        scene.Tap("m_PassBook");
        Assert.True(scene.Until(() => scene.Find<PassbookWindow>() != null));
        Assert.Equal(new[] { "1段級プレイ代", "賞金" }, scene.Lines("m_NameText"));
        Assert.Equal(new[] { "1,400", "1,500" }, scene.Lines("m_BalanceText"));
        scene.Tap("m_BackButton");
        Assert.True(scene.Until(() => scene.Find<PassbookWindow>() == null));
        scene.Tap("m_TitleButton");   // the title menu answers again

        Assert.True(scene.Until(() => scene.Find<MapSelectManager>() != null));
        // On map select the bar's money icon opens the same passbook, and Back returns to map
        // select in main game mode.
        scene.Tap("m_MoneyIcon");
        Assert.True(scene.Until(() => scene.Find<PassbookWindow>() != null));
        scene.Tap("m_BackButton");
        Assert.True(scene.Until(() => scene.Find<PassbookWindow>() == null));
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());
        Assert.NotNull(scene.Find<MapSelectManager>());
    }

    [Fact]
    public void AfterNineteenSecondsWithoutATouchTheScreenSaverShowsTheMoneyAndItsCloseButtonReturns()
    {
        using var scene = Bar.Title();
        Global.GetInstance().m_HaveMoney = 12345;
        // The tap at 15 s restarts the idle time. After 15 more seconds only 15 s have passed
        // since the touch, below the 19 s the saver needs.
        scene.Seconds(15f);
        scene.TapAt(new Vector2(200f, 0f));
        scene.Seconds(15f);
        Assert.Null(scene.Find<CutinScreenSaver>());

        // Within 5 more seconds the saver appears, and it shows the money formatted with
        // separators.
        Assert.True(scene.Until(() => scene.Find<CutinScreenSaver>() != null, 5f));
        Assert.Equal("12,345", scene.Text("m_FrameTextNum"));
        scene.Tap("m_CloseButton");
        Assert.True(scene.Until(() => scene.Find<CutinScreenSaver>() == null));
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());

        scene.OpenShop();                   // over a window, closing the saver returns to the window
        // Over the open shop the saver again appears after enough idle time. Closing it leaves the
        // mode at eCOIN_CHARGE_ACTION rather than main game.
        Assert.True(scene.Until(() => scene.Find<CutinScreenSaver>() != null, 25f));
        scene.Tap("m_CloseButton");
        Assert.True(scene.Until(() => scene.Find<CutinScreenSaver>() == null));
        Assert.Equal(MainManager.eMODE_STATE.eCOIN_CHARGE_ACTION, scene.Mode());
        scene.Tap("m_BackButton");
        Assert.True(scene.Until(() => scene.CoinShop() == null));
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());
    }

    [Fact]
    public void HiddenCommandsGiveAHundredCoinsAndOpenEveryStage()
    {
        using var scene = Bar.Title();
        // Index of the last stage, taken from the stage name table, so the check follows the
        // shipped data.
        int last = COMMON.CommonPetData.getInstance().m_LimitTime.m_StageName.Count - 1;
        Action<int> passbook = n => { for (int i = 0; i < n; i++) scene.Passbook(); };
        Action<int> shop = n => { for (int i = 0; i < n; i++) scene.Shop(); };

        // Passbook 5 times, shop 2 times and passbook 2 times do not yet grant anything. The
        // following single shop round completes the command and gives 100 coins.
        passbook(5); shop(2); passbook(2);
        Assert.Equal(0, Global.GetInstance().m_CoinNum);
        shop(1);
        Assert.Equal(100, Global.GetInstance().m_CoinNum);

        // Passbook 5 times, shop 3 times, passbook 2 times and then shop once opens the last
        // stage. It leaves the coins at 100.
        passbook(5); shop(3); passbook(2);
        Assert.False(Global.GetInstance().CheckOpenStage(last));
        shop(1);
        Assert.True(Global.GetInstance().CheckOpenStage(last));
        Assert.Equal(100, Global.GetInstance().m_CoinNum);
    }

    [Theory]
    [InlineData(3, 50, 4, 30, false)]   // a purchased heart goes past the cap of 3
    [InlineData(1, 20, 2, 0, false)]    // exactly enough
    [InlineData(1, 19, 1, 19, true)]    // one short: nothing spent, the shop opens
    public void HeartRefillCostsTwentyCoinsAddsAPurchasedHeartAndShortOfCoinsAsksForTheShop(int hearts, int coins, int heartsAfter, int coinsAfter, bool shop)
    {
        using var scene = Bar.Title();
        Bar.SetHearts(hearts);
        Bar.SetCoins(coins);
        ChargeWindowManager window = scene.OpenCharge();
        // The buy button shows the cost as "-20" before it is tapped.
        Assert.Equal("-20", scene.Text("m_ButtonANUMText"));
        Assert.NotEqual("ライフがなくなったよ", scene.Text("m_WindowTitleText"));
        scene.Tap("m_ButtonA");
        Assert.True(scene.Until(() => window.isEndAction()));
        // isEndActionOrderShitCharge reports whether the window ended by asking for the shop. It
        // is true only in the short-of-coins row.
        Assert.Equal(shop, window.isEndActionOrderShitCharge());
        // One frame lets the counts settle and the shop open before they are checked.
        scene.Frames(1);
        Assert.Equal(heartsAfter, Global.GetInstance().m_HeartNum);
        Assert.Equal(coinsAfter, Global.GetInstance().m_CoinNum);
        Assert.Equal(shop, scene.Find<CoinChargeWindow>() != null);
    }

    [Fact]
    public void ClosingTheChargeWindowEndsItWithoutBuying()
    {
        using var scene = Bar.Title();
        Bar.SetHearts(2);
        Bar.SetCoins(40);
        ChargeWindowManager window = scene.OpenCharge();
        scene.Tap("m_CloseButton");
        Assert.True(scene.Until(() => scene.Find<ChargeWindowManager>() == null));
        // Closing the window ends it without the shop request, and it spends neither coins nor
        // hearts.
        Assert.False(window.isEndActionOrderShitCharge());
        Assert.Equal(2, Global.GetInstance().m_HeartNum);
        Assert.Equal(40, Global.GetInstance().m_CoinNum);
        Assert.Equal(MainManager.eMODE_STATE.eMAINGAME_MODE, scene.Mode());
    }

    [Fact]
    public void ThePassbookListsEveryEntryNewestFirstWithItsRunningBalance()
    {
        using var scene = Bar.Title();
        var book = Global.GetInstance().m_PassBookInfomation;
        book.MemoryPassBook(new DateTime(2026, 1, 2), "賞金", 1000);
        book.MemoryPassBook(new DateTime(2026, 1, 3), "2番街入場料", -300);
        book.MemoryPassBook(new DateTime(2026, 2, 4), "賞金", 50);
        book.MemoryPassBook(new DateTime(2026, 2, 5), "3段級プレイ代", -2000);
        // Opens the passbook through MainManager directly, without tapping an icon.
        scene.Main.i_PassBookModeShift();
        scene.Frames(1);
        Assert.Equal(new[] { "26.02.05", "26.02.04", "26.01.03", "26.01.02" }, scene.Lines("m_DateText"));
        Assert.Equal(new[] { "-2,000", "50", "-300", "1,000" }, scene.Lines("m_ValueText"));
        // Running balances in entry order are 1000, 1000 - 300 = 700, 700 + 50 = 750 and 750 -
        // 2000 = -1250. They are listed newest first, and dates are shown as yy.MM.dd.
        Assert.Equal(new[] { "-1,250", "750", "700", "1,000" }, scene.Lines("m_BalanceText"));
    }

    [Fact]
    public void TheBarsButtonsAnswerOnlyWhileItIsShownAndUnlocked()
    {
        using var scene = Bar.Title();
        PlayerUI bar = PlayerUI.GetInstanse();
        // The button's position is taken while it is shown, because its sprite is gone once the
        // bar hides.
        Vector2 charge = scene.Sprite("m_ChargeButton").worldPosition;

        bar.SetVisible(false, true);
        scene.Seconds(0.5f);
        Assert.Null(scene.Sprite("m_ChargeButton"));
        // Taps at the old position and 200 above it both land while the bar is hidden, so neither
        // may open the charge window.
        scene.TapAt(charge + new Vector2(0f, 200f));
        scene.TapAt(charge);
        Assert.Null(scene.Find<ChargeWindowManager>());

        bar.SetVisible(true, false);
        // Shown again but force-locked, the bar must still ignore the tap. Only after unlocking
        // does the same tap open the window.
        bar.SetForceLockFlag(true);
        scene.Tap("m_ChargeButton");
        Assert.Null(scene.Find<ChargeWindowManager>());

        bar.SetForceLockFlag(false);
        scene.Tap("m_ChargeButton");
        Assert.NotNull(scene.Find<ChargeWindowManager>());
    }

    [Fact]
    public void TheHeartIconActionIsDoneAtOnceUnlessStartedAndThenEndsShortly()
    {
        using var scene = Bar.Title();
        PlayerUI bar = PlayerUI.GetInstanse();
        // With no action started, the heart icon action reads as done.
        Assert.True(bar.isEndHeartIconAction());
        bar.SetHeartIconActionStart();
        scene.Frames(1);
        Assert.False(bar.isEndHeartIconAction());
        // Once started the action ends within 2 seconds and removes its blink board sprite.
        Assert.True(scene.Until(() => bar.isEndHeartIconAction(), 2f));
        Assert.Null(scene.Sprite("m_BlinkBoard"));
    }
}
