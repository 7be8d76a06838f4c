/*
 * Drives the stage map through the title flow and checks its stages, gates, heart and money
 * windows, dragging and gate timers. MapScene adds GameScene extensions that read MainManager
 * fields by name, the title sequence number, the game state and the mode, and combine them with
 * which manager object exists to tell which screen is showing. NewOnMap starts a fresh run and
 * lets a test change Global before the title button is tapped, and TapUntil is the step used to
 * move from one window to the next. Tests seed stage, timer, money, coin and heart values through
 * the G property and then assert those same fields.
 */
using System;
using System.Linq;
using COMMON;
using MAIN;
using UnityEngine;
using Xunit;

static class MapScene
{
    /// <summary>
    /// State is read as an object array whose first entry holds m_Sequence; the screen checks below
    /// pair these numbers with the manager that must exist.
    /// </summary>
    public static int TitleSequence(this GameScene s) { return ((object[])s.Main.Get<object>("State"))[0].Get<int>("m_Sequence"); }
    public static MainManager.eGameState GameState(this GameScene s) { return s.Main.Get<MainManager.eGameState>("m_GameState"); }
    /// <summary>
    /// All three must hold, so a window over the map that changes the sequence or the mode makes
    /// this false.
    /// </summary>
    public static bool OnMap(this GameScene s) { return s.Find<MapSelectManager>() != null && s.TitleSequence() == 5005 && s.Mode() == MainManager.eMODE_STATE.eMAINGAME_MODE; }

    /// <summary>A fresh start, past the first-run windows, then 始める.</summary>
    public static GameScene NewOnMap(Action beforeStart = null)
    {
        var scene = new GameScene().PassFirstRun();
        // This runs after the first-run windows but before the tap, so a test's Global settings
        // are in place when the map opens.
        beforeStart?.Invoke();
        scene.Tap("m_TitleButton");
        Assert.True(scene.Until(scene.OnMap));
        return scene;
    }

    /// <summary>Taps until the condition holds after the tap (windows open over a few frames).</summary>
    public static void TapUntil(this GameScene s, string name, Func<bool> condition)
    {
        // Fifteen frames let the window in front finish appearing before the single tap; the
        // message names the button if the condition never holds.
        s.Frames(15);
        s.Tap(name);
        Assert.True(s.Until(condition), "after tapping " + name);
    }

    /// <summary>
    /// Each window check pairs its manager with what it sets: sequence 5015 for the gate window,
    /// coin-charge mode for the shop, lost-heart mode for the heart window.
    /// </summary>
    public static bool GateWindowOpen(this GameScene s) { return s.Find<GateManager>() != null && s.TitleSequence() == 5015 && s.Mode() == MainManager.eMODE_STATE.eMAINGAME_MODE; }
    public static bool ShopOpen(this GameScene s) { return s.Find<CoinChargeWindow>() != null && s.Mode() == MainManager.eMODE_STATE.eCOIN_CHARGE_ACTION; }
    public static bool HeartWindowOpen(this GameScene s) { return s.Find<HeartLostWindowManager>() != null && s.Mode() == MainManager.eMODE_STATE.eLOST_HEART_MODE; }
    public static Color Tint(this GameScene s, string name) { return s.Sprite(name).tintColor; }
    public static float Y(this GameScene s, string name) { return s.Sprite(name).worldPosition.y; }
}

public class MapTests
{
    /// <summary>
    /// Fetched on every use, so each read sees the current singleton.
    /// </summary>
    static Global G { get { return Global.GetInstance(); } }

    [Fact]
    public void StartOpensTheMapWithItsMusicAndTheBackButtonReturnsToTheTitleMenu()
    {
        using var scene = MapScene.NewOnMap();
        Assert.Equal(ConvenienceVliable.GetInstance().GetMapSelectBgmName(), scene.Main.Get<string>("BgmName"));
        Assert.Equal("九級", scene.Text("StageButtonText0"));
        Assert.Equal("一級", scene.Text("StageButtonText8"));
        Assert.NotNull(scene.Sprite("m_HeartIcon"));

        scene.Tap("m_BackButton");
        // Back must leave no map manager and sequence 20; the heart icon gets its own wait below
        // because it can outlast the buttons.
        Assert.True(scene.Until(() => scene.Find<MapSelectManager>() == null && scene.TitleSequence() == 20));
        Assert.Null(scene.Sprite("StageButton0"));
        Assert.Null(scene.Sprite("Gate0"));
        Assert.True(scene.Until(() => scene.Sprite("m_HeartIcon") == null));
        Assert.Equal(ConvenienceVliable.GetInstance().GetTitleBgmName(), scene.Main.Get<string>("BgmName"));
        // The title menu must be able to open the map again.
        scene.Tap("m_TitleButton");
        Assert.True(scene.Until(scene.OnMap));
    }

    [Fact]
    public void AnOpenStageWithAHeartStartsPlayAndALockedStageDoesNothing()
    {
        using var scene = MapScene.NewOnMap(() => G.SetOpenStage(1));
        scene.Tap("StageButton2");
        // Thirty frames after a tap on locked stage 2, the map must still be up.
        scene.Frames(30);
        Assert.True(scene.OnMap());

        scene.Tap("StageButton1");
        Assert.True(scene.Until(() => scene.GameState() == MainManager.eGameState.eMainGame));
        // The chosen stage becomes m_SetPlanNumber, the same field Board.Start sets directly.
        Assert.Equal(1, G.m_SetPlanNumber);
        Assert.Null(scene.Find<MapSelectManager>());
        Assert.Null(scene.Sprite("StageButton1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithNoHeartTheHeartWindowOpensOverTheMapSendsToTheShopAndSellsAHeart()
    {
        using var scene = MapScene.NewOnMap();
        // Three UseLife calls leave no heart, as the later counts of 1 after buying and 0 after
        // one more use show.
        for (int i = 0; i < 3; i++) G.UseLife();
        scene.Tap("StageButton0");
        Assert.True(scene.Until(scene.HeartWindowOpen));
        Assert.NotNull(scene.Find<MapSelectManager>());

        // Too few coins: the shop, and closing it brings the heart window back.
        scene.TapUntil("m_ButtonA", scene.ShopOpen);
        scene.TapUntil("m_BackButton", scene.HeartWindowOpen);

        // Twenty coins buy one heart and are all spent, and the flow returns to the map without
        // starting stage 0.
        G.AddCoin(false, 20);
        scene.TapUntil("m_ButtonA", scene.OnMap);
        Assert.Equal(1, G.m_HeartNum);
        Assert.Equal(0, G.m_CoinNum);
        Assert.Equal(0, G.m_SetPlanNumber);

        G.UseLife();
        scene.Tap("StageButton0");
        Assert.True(scene.Until(scene.HeartWindowOpen));
        // Closing the heart window without buying returns to the map with the heart count
        // unchanged.
        scene.TapUntil("m_CloseButton", scene.OnMap);
        Assert.Null(scene.Find<HeartLostWindowManager>());
        Assert.Equal(0, G.m_HeartNum);
    }

    [Fact]
    public void AGateWithItsTimerRunningShowsTheTimeAndOpensForMoneyThenTheMapRebuilds()
    {
        // The running timer is on gate 0, the one after stage 2, and reads under an hour; 1,500
        // covers the 1,000 fee checked later.
        using var scene = MapScene.NewOnMap(() => { G.SetTimerMode(2, 60); G.m_firsttimercheck = false; G.m_HaveMoney = 1500; });
        scene.Frames(2);
        Assert.Matches(@"^00:59:\d\d$", scene.Text("m_GateTimeText"));
        // While the timer runs, the stage past the gate is tinted as untouchable.
        Assert.Equal(Consts.DONT_TOUCH_COLOR, scene.Tint("StageButton3"));

        scene.TapUntil("Gate0", scene.GateWindowOpen);
        Assert.Equal("2番街の入場料", scene.Find<GateManager>().Get<OTTextSprite>("m_WindowText1").text);
        scene.TapUntil("m_ButtonA", () => scene.OnMap() && scene.Find<GateManager>() == null);

        // Entry by money takes 1,000 and a heart, stops the timer and is booked as a passbook line
        // of minus 1,000.
        Assert.Equal(500, G.m_HaveMoney);
        Assert.Equal(2, G.m_HeartNum);
        Assert.False(G.isOpenTimer);
        var line = G.m_PassBookInfomation.m_list[G.m_PassBookInfomation.m_list.Count - 1];
        Assert.Equal(("2番街入場料", -1000L), (line.InOutName, line.m_GetValue));
        // With the gate open, the timer text is removed and stage 3 takes the normal tint and can
        // be played.
        Assert.Null(scene.Sprite("m_GateTimeText"));
        Assert.Equal(Consts.DEFAULT_COLOR, scene.Tint("StageButton3"));
        scene.Tap("StageButton3");
        Assert.True(scene.Until(() => scene.GameState() == MainManager.eGameState.eMainGame));
        Assert.Equal(3, G.m_SetPlanNumber);
    }

    /// <summary>From the map into play, then what the board does when a gate stage is cleared:
    /// the gate timer (and the reward flag), back to the map.</summary>
    static void PlayAndClearAGateStage(GameScene scene)
    {
        // Stage 0 is entered only to reach play; no tiles are taken.
        scene.Tap("StageButton0");
        Assert.True(scene.Until(() => scene.GameState() == MainManager.eGameState.eMainGame));
        // The gate-clear state is set by hand: the timer after stage 2 and the reward flag, then
        // the shortcut switch and a change to the title state, which must bring up the reward
        // window at sequence 5050.
        G.SetTimerMode(2, 60);
        G.m_firsttimercheck = true;
        scene.Main.i_GateShortCutSwitch();
        scene.Main.i_ChangeState(MainManager.eGameState.eTitle);
        Assert.True(scene.Until(() => scene.Find<AllReword>() != null && scene.TitleSequence() == 5050));
    }

    [Fact]
    public void AGateStageClearShowsTheRewardWindowFirstAndNextGoesToTheMap()
    {
        using var scene = MapScene.NewOnMap(() => G.m_HaveMoney = 1234);
        PlayAndClearAGateStage(scene);
        Assert.Null(scene.Find<MapSelectManager>());
        // The flag is already false once the reward window is showing.
        Assert.False(G.m_firsttimercheck);
        Assert.Equal("1番街クリア！", scene.Text("m_TitleText"));
        // The money set before the start shows comma-grouped.
        Assert.Equal("所持金\n1,234", scene.Text("m_MoneyText"));
        Assert.StartsWith("ゲートが開くまで\n00:59:", scene.Text("m_TimerText"));

        // Next removes the reward window and goes to the map while the gate timer keeps running.
        scene.TapUntil("m_NextButton", scene.OnMap);
        Assert.Null(scene.Find<AllReword>());
        Assert.True(G.isOpenTimer);
    }

    [Fact]
    public void ThePassbooksMapButtonOpensTheMapFromTheTitleMenuAndFromTheRewardWindow()
    {
        // This run starts at the title menu rather than through NewOnMap.
        using var scene = new GameScene().PassFirstRun();
        scene.Tap("m_PassBook");
        scene.TapUntil("m_MapButton", scene.OnMap);
        Assert.False(scene.Main.Get<bool>("m_isShortCutStart"));

        PlayAndClearAGateStage(scene);
        scene.TapUntil("m_PassBookIcon", () => scene.Find<PassbookWindow>() != null && scene.Mode() == MainManager.eMODE_STATE.ePASSBOOK_MODE);
        scene.TapUntil("m_MapButton", scene.OnMap);
        Assert.Null(scene.Find<AllReword>());
        // The map also opens from the passbook over the reward window, and again m_isShortCutStart
        // stays false.
        Assert.False(scene.Main.Get<bool>("m_isShortCutStart"));
    }

    [Fact]
    public void DraggingTheMapMovesStagesGatesAndTheirInfoTogetherWithinItsLength()
    {
        using var scene = MapScene.NewOnMap();
        float stage = scene.Y("StageButton1"), label = scene.Y("StageButtonText1"), gate = scene.Y("Gate1");
        // The positions of stage 1, its label, gate 1 and the gate info window are taken before
        // any drag.
        float info = scene.Find<GateInfoWindow>().GetPosition().y;

        // Held on a stage, the finger drags it up 200; releasing over it does not choose it.
        Vector2 from = scene.Sprite("StageButton1").worldPosition;
        scene.Drag(from, from + new Vector2(0, 200));
        scene.Frames(30);
        Assert.True(scene.OnMap());
        // Precision 1 compares to one decimal place; all four must move by the drag's 200.
        Assert.Equal(stage + 200, scene.Y("StageButton1"), 1);
        Assert.Equal(label + 200, scene.Y("StageButtonText1"), 1);
        Assert.Equal(gate + 200, scene.Y("Gate1"), 1);
        Assert.Equal(info + 200, scene.Find<GateInfoWindow>().GetPosition().y, 1);

        // The map stops when the last stage reaches the bottom of the screen, and at its top.
        scene.Drag(new Vector2(200, -300), new Vector2(200, 380));
        // A drag of 680 upward overshoots, yet the last stage's bottom edge stops on the screen's
        // bottom edge, half the screen height below the origin.
        OTSprite last = scene.Sprite("StageButton8");
        Assert.Equal(-Screen.height / 2f, last.worldPosition.y - last.worldSize.y / 2f, 1);
        // Two drags of 760 downward overshoot the other way, and stage 1 comes back to where it
        // started, so the map opens at its top limit.
        scene.Drag(new Vector2(200, 380), new Vector2(200, -380));
        scene.Drag(new Vector2(200, 380), new Vector2(200, -380));
        Assert.Equal(stage, scene.Y("StageButton1"), 1);
    }

    [Fact]
    public void CoinEntrySpendsCoinsAndAHeartTheSecondChanceOnlyCoinsEachGateAtItsOwnPrice()
    {
        using var scene = MapScene.NewOnMap(() => { G.SetTimerMode(2, 60); G.m_firsttimercheck = false; G.AddCoin(false, 80); });
        scene.TapUntil("Gate0", scene.GateWindowOpen);
        // Gate 0 costs 30 coins, so ButtonB leaves 50, and like entry by money it takes a heart.
        Assert.Equal("30", scene.Find<GateManager>().Get<OTTextSprite>("m_ButtonBNumText").text);
        scene.TapUntil("m_ButtonB", () => scene.OnMap() && scene.Find<GateManager>() == null);
        Assert.Equal((50, 2), (G.m_CoinNum, G.m_HeartNum));
        Assert.True(G.CheckOpenStage(3));

        // The second gate (after stage index 5) costs 3,000 or 50 coins; with no money the
        // second-chance window offers the coins and takes no heart.
        G.SetTimerMode(5, 120);
        // The timer moves to gate 1 while the map is already open, and the gate window names the
        // next district.
        scene.TapUntil("Gate1", scene.GateWindowOpen);
        Assert.Equal("3番街の入場料", scene.Find<GateManager>().Get<OTTextSprite>("m_WindowText1").text);
        Assert.Equal("3,000", scene.Text("m_ButtonAText"));
        // No money was set, so ButtonA leads to the second-chance window at sequence 5022 rather
        // than the shop.
        scene.TapUntil("m_ButtonA", () => scene.Find<NomoneySecondChanceManager>() != null && scene.TitleSequence() == 5022);
        Assert.Equal("50", scene.Text("m_EnterButtonNumText"));
        scene.TapUntil("m_EnterButton", () => scene.OnMap() && scene.Find<GateManager>() == null && scene.Find<NomoneySecondChanceManager>() == null);
        // The offer takes 50 coins and leaves the hearts at 2, opens stage 6 and stops the timer.
        Assert.Equal((0, 2), (G.m_CoinNum, G.m_HeartNum));
        Assert.True(G.CheckOpenStage(6));
        Assert.False(G.isOpenTimer);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AtTheGateShortfallsGoToTheShopOrTheHeartWindowAndClosingReturnsToTheMap()
    {
        // No money and no coins are given, so every payment falls short.
        using var scene = MapScene.NewOnMap(() => { G.SetTimerMode(2, 60); G.m_firsttimercheck = false; });
        scene.TapUntil("Gate0", scene.GateWindowOpen);
        scene.TapUntil("m_ButtonA", () => scene.Find<NomoneySecondChanceManager>() != null && scene.TitleSequence() == 5022);
        // Short of coins too, the offer sends to the shop; leaving the shop returns to the offer
        // in main-game mode, and closing that returns to the map.
        scene.TapUntil("m_EnterButton", scene.ShopOpen);
        scene.TapUntil("m_BackButton", () => scene.TitleSequence() == 5022 && scene.Mode() == MainManager.eMODE_STATE.eMAINGAME_MODE);
        scene.TapUntil("m_CloseButton", () => scene.OnMap() && scene.Find<GateManager>() == null);
        Assert.Null(scene.Find<NomoneySecondChanceManager>());

        scene.TapUntil("Gate0", scene.GateWindowOpen);
        // Coin entry goes to the shop directly, and leaving it returns to the gate window.
        scene.TapUntil("m_ButtonB", scene.ShopOpen);
        scene.TapUntil("m_BackButton", scene.GateWindowOpen);
        for (int i = 0; i < 3; i++) G.UseLife();
        // With no heart left, both buttons lead to the heart window, and closing it keeps the gate
        // window open.
        scene.TapUntil("m_ButtonA", scene.HeartWindowOpen);
        scene.TapUntil("m_CloseButton", scene.GateWindowOpen);
        scene.TapUntil("m_ButtonB", scene.HeartWindowOpen);
        scene.TapUntil("m_CloseButton", scene.GateWindowOpen);
        scene.TapUntil("m_CloseButton", () => scene.OnMap() && scene.Find<GateManager>() == null);

        // Nothing was paid: the timer still runs, stage 3 stays locked and the passbook stays
        // empty.
        Assert.True(G.isOpenTimer);
        Assert.False(G.CheckOpenStage(3));
        Assert.Empty(G.m_PassBookInfomation.m_list);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WhenTheTimerRunsOutTheGateOpensByItselfOnTheMap()
    {
        using var scene = MapScene.NewOnMap(() => { G.SetTimerMode(2, 60); G.m_firsttimercheck = false; });
        // Only the gate whose timer runs shows the time and answers.
        scene.Tap("Gate1");
        // Gate 1 has no running timer, so its tap leaves the map up.
        scene.Frames(30);
        Assert.True(scene.OnMap());
        Assert.Single(Engine.Objects, go => go.name == "m_GateTimeText" && go.GetComponent<OTSprite>().visible);

        // Moving m_OpenTime one second into the past makes the timer due, and two frames are
        // enough for the map to open the gate by itself.
        G.m_OpenTime = DateTime.Now.AddSeconds(-1);
        scene.Frames(2);
        Assert.False(G.isOpenTimer);
        Assert.True(G.CheckOpenStage(3));
        Assert.Null(scene.Sprite("m_GateTimeText"));
        Assert.Equal(Consts.DEFAULT_COLOR, scene.Tint("StageButton3"));
        // The opened gate no longer answers a tap.
        scene.Tap("Gate0");
        scene.Frames(30);
        Assert.True(scene.OnMap());
    }

    [Fact]
    public void StageZeroAndStagesMarkedOpenAnswerTheRestAreLocked()
    {
        // Only stage 4 is marked open; stages 1 to 3 stay locked even though they come before it.
        using var scene = MapScene.NewOnMap(() => G.SetOpenStage(4));
        // Stage 0 needs no mark; every other button's tint follows whether its stage is open.
        for (int n = 0; n < 9; n++)
            Assert.Equal(n == 0 || n == 4 ? Consts.DEFAULT_COLOR : Consts.DONT_TOUCH_COLOR, scene.Tint("StageButton" + n));
        scene.Tap("StageButton1");
        scene.Frames(30);
        Assert.True(scene.OnMap());
        scene.Tap("StageButton4");
        Assert.True(scene.Until(() => scene.GameState() == MainManager.eGameState.eMainGame));
        Assert.Equal(4, G.m_SetPlanNumber);
    }

    [Fact]
    public void DistrictsComeFromGetStageGroopWithAGateAndItsInfoAfterEachGatedDistrict()
    {
        var limit = CommonPetData.getInstance().m_LimitTime;
        // Three districts of three stages each; GetStageGroop maps a stage index to its district.
        Assert.Equal(new[] { 3, 3, 3 }, limit.m_StageGroopList);
        Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2 }, Enumerable.Range(0, 9).Select(limit.GetStageGroop));

        using var scene = MapScene.NewOnMap();
        // Map order: stages 0-2, gate 0, stages 3-5, gate 1, stages 6-8.
        Assert.InRange(scene.Y("Gate0"), scene.Y("StageButton3"), scene.Y("StageButton2"));
        Assert.InRange(scene.Y("Gate1"), scene.Y("StageButton6"), scene.Y("StageButton5"));
        // No gate follows the last district.
        Assert.Null(scene.Sprite("Gate2"));
        // Built takes the component of the one object with that name, and fails if the name is
        // missing or repeated.
        T Built<T>(string name) where T : Component => Engine.Objects.Single(go => go.name == name).GetComponent<T>();
        // Gate IDs count from 1 while the object suffixes count from 0.
        Assert.Equal((1, 2), (Built<GateParts>("GateParts0").GetGateID(), Built<GateParts>("GateParts1").GetGateID()));
        string Info(int g, string field) => Built<GateInfoWindow>("GateInfoWindow" + g).Get<OTTextSprite>(field).text;
        // Each info window is titled with the stage before its gate and shows the prize rate and
        // the entry fee.
        Assert.Equal(("六級", "賞金\n20 / 1秒", "入場料:1,000"), (Info(0, "m_TitleText"), Info(0, "m_WindowText"), Info(0, "m_EndText")));
        Assert.Equal(("三級", "賞金\n30 / 1秒", "入場料:3,000"), (Info(1, "m_TitleText"), Info(1, "m_WindowText"), Info(1, "m_EndText")));
    }
}
