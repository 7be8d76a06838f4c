/*
 * Plays HongKong pairing boards through the same taps a player makes, and checks the tile rules,
 * the deal of every stage, the redeal and the payout for a clear. Board.Start builds a game for
 * one stage and hands it to a BoardDriver so that it advances each frame. Board reads the table
 * only from the visible Tile sprites, their frameIndex and their world positions, and decides
 * whether a tile is free from geometry alone. PlayPair and Clear build on IsFree to finish a
 * board, so a test that overwrites frameIndex values decides which pairs the player can find.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using COMMON;
using MAIN;
using UnityEngine;
using Xunit;

/// <summary>Runs a board made outside the play state, as MainManager runs it: ExecUpdate once a frame.</summary>
public class BoardDriver : MonoBehaviour
{
    /// <summary>
    /// The game this driver advances; while it is null, Update does nothing, so it can be assigned
    /// after AddComponent.
    /// </summary>
    public HongKong m_Game;
    void Update() { if (m_Game != null) m_Game.ExecUpdate(); }
}

/// <summary>The board as a player sees it: the visible "Tile" sprites, their kind (frameIndex) and places.</summary>
static class Board
{
    /// <summary>
    /// Order matters here: the plan number is set before Initialize deals that stage, the driver
    /// must exist before the start window's action can run frame by frame, and Until fails the test
    /// if that window never ends.
    /// </summary>
    public static HongKong Start(GameScene scene, int stage)
    {
        Global.GetInstance().m_SetPlanNumber = stage;
        HongKong game = Singleton<MainResourceManager>.instance.CreateComponent<HongKong>("Component/HongKong");
        game.Initialize(false);
        new GameObject("driver").AddComponent<BoardDriver>().m_Game = game;
        game.BoardPopActionStart();
        game.SetCloseStartWindow();
        Assert.True(scene.Until(game.isEndStartWindowAction));
        game.AdvancedNowStagePlayCount();
        return game;
    }

    public static List<OTSprite> Tiles()
    {
        // Only names made of Tile and digits count, and invisible sprites are dropped, which is
        // how taken tiles leave the list and how Clear sees the count fall.
        return Engine.Objects.Where(go => go.activeInHierarchy && Regex.IsMatch(go.name, @"^Tile\d+$"))
            .Select(go => go.GetComponent<OTSprite>()).Where(s => s.visible).ToList();
    }

    /// <summary>Nothing lies on it (a tile shifted a little up-left covers it) and its left or right side is open.</summary>
    public static bool IsFree(OTSprite t, List<OTSprite> tiles)
    {
        bool covered = false, left = false, right = false;
        foreach (OTSprite o in tiles.Where(o => o != t))
        {
            Vector2 d = o.worldPosition - t.worldPosition;
            // Covered means another tile sits higher by less than a quarter of this tile's height
            // and within a quarter of its width sideways; with a 40 by 50 tile, one 10 up and 5
            // right covers it, one 20 up does not.
            if (d.y > 0 && d.y < t.worldSize.y / 4 && Mathf.Abs(d.x) < t.worldSize.x / 4) covered = true;
            // Side neighbours are within one world unit vertically and within one and a half
            // widths horizontally, so with tiles a width apart only the adjacent tile on each side
            // falls inside.
            if (Mathf.Abs(d.y) < 1 && Mathf.Abs(d.x) < t.worldSize.x * 1.5f) { left |= d.x < 0; right |= d.x > 0; }
        }
        // A tile alone on its row, with nothing over it, is free.
        return !covered && !(left && right);
    }

    /// <summary>
    /// The comparison is exact, so any other tint counts as unselected.
    /// </summary>
    public static bool Selected(OTSprite t) { return t.tintColor == new Color(1f, 0.8f, 0.4f, 1f); }

    /// <summary>Taps one free pair of the same kind; false when the player sees none.</summary>
    public static bool PlayPair(GameScene scene)
    {
        List<OTSprite> tiles = Tiles();
        // Freedom is judged against the whole visible list, so a covered tile never enters free.
        List<OTSprite> free = tiles.Where(t => IsFree(t, tiles)).ToList();
        // The first tile in free order that has a free partner of the same frameIndex is tapped
        // together with that partner, and the method returns after this one pair.
        foreach (OTSprite a in free)
            foreach (OTSprite b in free.Where(b => b != a && b.frameIndex == a.frameIndex))
            {
                scene.TapAt(a.worldPosition);
                scene.TapAt(b.worldPosition);
                return true;
            }
        return false;
    }

    /// <summary>
    /// Each round must find a pair; if the board stops offering a free pair before it empties, the
    /// assertion fails instead of looping forever.
    /// </summary>
    public static void Clear(GameScene scene)
    {
        while (Tiles().Count > 0) Assert.True(PlayPair(scene), "no free pair on the board");
    }
}

public class HongKongRuleTests
{
    [Fact]
    public void OnlyFreeTilesAreTakenTheTopOneWinsAndOnlyTheSameKindMatches()
    {
        using var scene = new GameScene();
        HongKong game = Board.Start(scene, 0);
        List<OTSprite> tiles = Board.Tiles();
        Assert.Equal(8, tiles.Count);
        // Stage 0: a row of six with two tiles lying on its second and third.
        float bottomY = tiles.Min(t => t.worldPosition.y);
        // Exact float equality works because the row's tiles share one y; sorting by x makes index
        // 0 the left end.
        var bottom = tiles.Where(t => t.worldPosition.y == bottomY).OrderBy(t => t.worldPosition.x).ToList();
        var top = tiles.Except(bottom).OrderBy(t => t.worldPosition.x).ToList();
        Assert.Equal(6, bottom.Count);

        // Which tile a tap on each place selects: the ends and the top tiles; a covered tile gives
        // the one lying on it; the middle of the row has both sides closed.
        var expected = new[] { bottom[0], top[0], top[1], null, null, bottom[5], top[0], top[1] };
        // places holds the row left to right, then the two top tiles, and matches expected index
        // for index.
        var places = bottom.Concat(top).ToList();
        for (int i = 0; i < places.Count; i++)
        {
            scene.TapAt(places[i].worldPosition);
            OTSprite selected = tiles.SingleOrDefault(Board.Selected);
            Assert.Same(expected[i], selected);
            // Tapping the selected tile again lets the next place be checked with nothing chosen;
            // SingleOrDefault also fails the test if two tiles are tinted at once.
            if (selected != null) scene.TapAt(selected.worldPosition);
        }

        // Kinds: set them as a player would see them, 1 on the left pair, 11 on the right one.
        bottom[0].frameIndex = top[0].frameIndex = 1;
        bottom[5].frameIndex = top[1].frameIndex = 11;
        scene.TapAt(bottom[0].worldPosition);
        scene.TapAt(bottom[3].worldPosition);           // blocked: nothing changes
        Assert.True(Board.Selected(bottom[0]));
        scene.TapAt(bottom[5].worldPosition);           // another kind: the selection moves
        Assert.False(Board.Selected(bottom[0]));
        Assert.True(Board.Selected(bottom[5]));
        // Selecting a tile and moving the selection remove nothing; eight remain until the
        // matching pair is tapped.
        Assert.Equal(8, game.GetPaiRest());
        scene.TapAt(top[1].worldPosition);              // the same kind: both go
        // A match takes two off the count, and the rest text on screen follows it.
        Assert.Equal(6, game.GetPaiRest());
        Assert.False(bottom[5].visible || top[1].visible);
        Assert.Equal("6", scene.Text("m_PaiRestText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EveryStageDealsTheTableTilesAndPairsInsideTheScreen()
    {
        using var scene = new GameScene();
        // Every expectation comes from the stage data: a total tile count per stage and, per tile
        // category, an order and a number of pairs.
        var limit = CommonPetData.getInstance().m_LimitTime;
        // One instance is reinitialized for each stage and no driver is added, so one frame is all
        // that runs before the board is read.
        HongKong game = Singleton<MainResourceManager>.instance.CreateComponent<HongKong>("Component/HongKong");
        game.BoardPopActionStart();
        var orders = new[] { limit.m_HaipaiOrderA, limit.m_HaipaiOrderB, limit.m_HaipaiOrderC, limit.m_HaipaiOrderD, limit.m_HaipaiOrderE, limit.m_HaipaiOrderF,
            limit.m_HaipaiOrderWind, limit.m_HaipaiOrderWindSub, limit.m_HaipaiOrderSangen, limit.m_HaipaiOrderSangenSub,
            limit.m_HaipaiOrderSeazon, limit.m_HaipaiOrderSeazonSub, limit.m_HaipaiOrderFlower, limit.m_HaipaiOrderFlowerSub };
        var numbers = new[] { limit.m_HaipaiNumberA, limit.m_HaipaiNumberB, limit.m_HaipaiNumberC, limit.m_HaipaiNumberD, limit.m_HaipaiNumberE, limit.m_HaipaiNumberF,
            limit.m_HaipaiNumberWind, limit.m_HaipaiNumberWindSub, limit.m_HaipaiNumberSangen, limit.m_HaipaiNumberSangenSub,
            limit.m_HaipaiNumberSeazon, limit.m_HaipaiNumberSeazonSub, limit.m_HaipaiNumberFlower, limit.m_HaipaiNumberFlowerSub };
        // group folds the fourteen categories into ten kinds: A to F become 0 to 5, and each main
        // and Sub pair of Wind, Sangen, Seazon and Flower shares 6, 7, 8 or 9.
        int[] group = { 0, 1, 2, 3, 4, 5, 6, 6, 7, 7, 8, 8, 9, 9 };
        for (int stage = 0; stage < limit.m_StageName.Count; stage++)
        {
            Global.GetInstance().m_SetPlanNumber = stage;
            game.Initialize(false);
            scene.Frames(1);
            List<OTSprite> tiles = Board.Tiles();
            Assert.Equal(limit.m_HaipaiTotalNum[stage], tiles.Count);
            Assert.Equal(limit.m_HaipaiTotalNum[stage], game.GetPaiRest());
            var pairs = new Dictionary<int, int>();
            // A frameIndex is group*10 + order, and pair counts add up per key; with Wind at order
            // 2 and number 3 and WindSub at order 2 and number 1, key 62 gets 4 pairs, which must
            // show as 8 tiles. An order of 0 leaves the category out.
            for (int c = 0; c < orders.Length; c++)
                if (orders[c][stage] != 0)
                    pairs[group[c] * 10 + orders[c][stage]] = pairs.GetValueOrDefault(group[c] * 10 + orders[c][stage]) + numbers[c][stage];
            // Halving each kind's tile count must give its pair count, and no kind may appear that
            // the table lacks.
            Assert.Equal(pairs.OrderBy(p => p.Key), tiles.GroupBy(t => t.frameIndex).Select(g => new KeyValuePair<int, int>(g.Key, g.Count() / 2)).OrderBy(p => p.Key));
            // Centre offset plus half the size must stay within 240 across and 280 up or down, so
            // every tile lies wholly in that box.
            Assert.All(tiles, t => Assert.True(Mathf.Abs(t.worldPosition.x) + t.worldSize.x / 2 <= 240 && Mathf.Abs(t.worldPosition.y) + t.worldSize.y / 2 <= 280));
            // Each deal must give the player at least one free pair to start with.
            Assert.Contains(tiles, t => Board.IsFree(t, tiles) && tiles.Any(u => u != t && u.frameIndex == t.frameIndex && Board.IsFree(u, tiles)));
        }
    }

    [Fact]
    public void WhenNoFreePairIsLeftTheRestIsDealtAgain()
    {
        using var scene = new GameScene();
        HongKong game = Board.Start(scene, 0);
        List<OTSprite> tiles = Board.Tiles();
        float bottomY = tiles.Min(t => t.worldPosition.y);
        var bottom = tiles.Where(t => t.worldPosition.y == bottomY).OrderBy(t => t.worldPosition.x).ToList();
        var top = tiles.Except(bottom).OrderBy(t => t.worldPosition.x).ToList();
        // Once the top pair goes, only the row's ends are free, and they differ.
        top[0].frameIndex = top[1].frameIndex = 1;
        // Ends 0 and 5 get 11 and 21, so they cannot match, and bottom[3] and bottom[4] stay boxed
        // in by their neighbours.
        bottom[0].frameIndex = bottom[1].frameIndex = 11;
        bottom[5].frameIndex = bottom[2].frameIndex = 21;
        bottom[3].frameIndex = bottom[4].frameIndex = 31;
        scene.TapAt(top[0].worldPosition);
        scene.TapAt(top[1].worldPosition);

        List<OTSprite> rest = Board.Tiles();
        Assert.Equal(6, rest.Count);
        // The redeal keeps the same six kinds but must place them so that a free pair exists;
        // Clear then empties the board by play alone.
        Assert.Equal(new[] { 11, 11, 21, 21, 31, 31 }, rest.Select(t => t.frameIndex).OrderBy(k => k));
        Assert.Contains(rest, t => Board.IsFree(t, rest) && rest.Any(u => u != t && u.frameIndex == t.frameIndex && Board.IsFree(u, rest)));
        Board.Clear(scene);
        Assert.Equal(0, game.GetPaiRest());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AClearPaysSecondsLeftTimesTheRateAndOpensTheNextStageOrAtAGateStartsItsTimer()
    {
        using var scene = new GameScene();
        var limit = CommonPetData.getInstance().m_LimitTime;
        Global global = Global.GetInstance();
        HongKong game = Board.Start(scene, 0);
        scene.Seconds(2.5f);
        long money = global.m_HaveMoney;
        Board.Clear(scene);
        int secondsLeft = int.Parse(scene.Text("m_TimeText"));
        // The range bounds the seconds shown after the wait and the clearing taps.
        Assert.InRange(secondsLeft, 50, 58);
        // With 55 seconds shown and a rate of 20, the prize would be 1,100.
        int prize = secondsLeft * limit.m_ClearSecondCash[0];
        Assert.Equal(money + prize, global.m_HaveMoney);
        // The prize is also the newest passbook line, under the name and amount checked next.
        var line = global.m_PassBookInfomation.m_list.Last();
        Assert.Equal(("1段級クリア賞金", (long)prize), (line.InOutName, line.m_GetValue));
        Assert.True(global.CheckOpenStage(1));
        Assert.True(game.CheckSucccess());
        // Until waits up to ten seconds for the sprite Money7 to exist, then up to twenty for the
        // end of the game, by which time no Money object is left.
        Assert.True(scene.Until(() => scene.Sprite("Money7") != null, 10f));       // the money flies to the bar
        Assert.True(scene.Until(game.isEndGame, 20f));
        Assert.DoesNotContain(Engine.Objects, o => o.name.StartsWith("Money"));
        Assert.Equal(Utility.StringsUtility.ChangeCurrency(prize), scene.Text("m_CoinGetTextFrame"));
        // An analytics hit carrying cm4=1 is recorded for the clear.
        Assert.Contains("cm4=1", CGoogleAnalytics.Hits);

        // The district's last stage: the gate timer instead of the next stage.
        Assert.NotEqual(0, limit.m_CtrlGateNum[2]);
        // The first game's objects are destroyed before a new game starts on stage 2 in the same
        // scene.
        game.DestroyUsedObject();
        game = Board.Start(scene, 2);
        Board.Clear(scene);
        Assert.True(global.isOpenTimer);
        Assert.Equal(2, global.m_OpenGateStageNum);
        // Stage 3 stays locked while the timer runs; MapTests opens it by payment or by the timer
        // running out.
        Assert.False(global.CheckOpenStage(3));
        // The one-minute margin leaves room for the time the clear itself took.
        Assert.True(global.m_OpenTime > DateTime.Now.AddMinutes(limit.m_GateOpenTime[2] - 1));
        Assert.Empty(Engine.Errors);
    }
}
