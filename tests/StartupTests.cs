/*
 * Starts the game scene fresh or on a kept data folder and checks how startup behaves: the update
 * deadline window with no deadline record or a past one, the first-run notice, and a second start
 * reading the save back. SaveAndDataTests round-trip Global through its binary layout and check
 * the save file's version header. They also check that writing a text file twice keeps only the
 * second write, and that the shipped data tables parse into columns of matching length.
 */
using System;
using System.IO;
using COMMON;
using MAIN;
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void WithoutADeadlineRecordTheTitleWaitsThenTheUpdateWindowQuitsAndSaves()
    {
        // The scene starts without a deadline record. A new player starts with 3 hearts and one
        // bomb.
        using var scene = new GameScene(noRecord: true);
        scene.Frames(2);
        Assert.Equal("Version:" + Application.version, scene.Text("m_VersionText"));
        Assert.Equal(3, Global.GetInstance().m_HeartNum);
        Assert.Equal(1, Global.GetInstance().GetChargeItemNum(Consts.eCHARGE_ITEMs.eBOMB));

        // The update window is not up at 14 s and is up 0.6 s later.
        scene.Seconds(14f);
        Assert.Null(scene.Find<UpdateLimitWindow>());
        scene.Seconds(0.6f);
        Assert.NotNull(scene.Find<UpdateLimitWindow>());
        Assert.Equal("お知らせ", scene.Text("m_WindwoTitleText"));

        string save = Path.Combine(scene.DataPath, "SaveData", "Global.bin");
        // The save is deleted before closing, so its reappearance proves that closing the update
        // window both ends the app and saves.
        File.Delete(save);
        scene.Tap("m_CloseButton");
        scene.Frames(1);
        Assert.True(Engine.Ended);
        Assert.True(File.Exists(save));
        // The whole run logs no errors.
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APastDeadlineOpensTheUpdateWindowAtOnce()
    {
        // A deadline of yesterday opens the update window within three frames.
        using var scene = new GameScene(limit: DateTime.Now.AddDays(-1));
        scene.Frames(3);
        Assert.NotNull(scene.Find<UpdateLimitWindow>());
    }

    [Fact]
    public void BehindTheDeadlineAFirstStartShowsTheNoticeAndASecondStartReadsTheSaveBack()
    {
        string dataPath;
        using (var scene = new GameScene())
        {
            scene.Frames(3);
            Assert.NotNull(scene.Find<TutoialFirstTimeWindow>());
            Assert.Null(scene.Find<UpdateLimitWindow>());
            // Seven coins are added before quitting, so the second start can show the save was
            // read back.
            Global.GetInstance().AddCoin(false, 7);
            Application.Quit();
            dataPath = scene.DataPath;
        }
        using (var again = new GameScene(dataPath: dataPath))
        {
            again.Frames(3);
            Assert.Equal(7, Global.GetInstance().m_CoinNum);
            Assert.Null(again.Find<TutoialFirstTimeWindow>());
            Assert.True(again.Sprite("m_TitleButton") != null);
        }
    }
}

public class SaveAndDataTests
{
    [Fact]
    public void GlobalRoundTripsThroughItsBinaryLayoutWithTheVersionHeader()
    {
        using var scene = new GameScene();
        Global global = Global.GetInstance();
        // Adds 5 coins and 2 hints on top of the starting hint, giving 3, opens stage 2, and sets
        // money and one passbook entry.
        global.AddCoin(true, 5);
        global.AddChargeItem(Consts.eCHARGE_ITEMs.eHINT, 2);
        global.SetOpenStage(2);
        global.m_HaveMoney = 1234;
        global.m_PassBookInfomation.MemoryPassBook(new DateTime(2026, 1, 2), "テスト", 1234);
        var stream = new MemoryStream();
        // The writer leaves the stream open so it can be rewound and read.
        using (var bw = new BinaryWriter(stream, System.Text.Encoding.UTF8, true)) global.WriteBinary(bw);

        GameObject go = new GameObject("copy");
        // A fresh Global on its own GameObject, so every value it holds after the read comes from
        // the stream.
        Global copy = go.AddComponent<Global>();
        stream.Position = 0;
        // The header gives the current version as both versions.
        using (var br = new BinaryReader(stream)) copy.ReadBinary(br, new CommonTypes.FileHeader(Application.version, Application.version));
        Assert.Equal(global.UniqueID, copy.UniqueID);
        Assert.Equal(5, copy.m_CoinNum);
        Assert.Equal(3, copy.GetChargeItemNum(Consts.eCHARGE_ITEMs.eHINT));
        Assert.True(copy.CheckOpenStage(2));
        Assert.Equal(1234, copy.m_HaveMoney);
        // A passbook row reads back as date, name, amount and running balance joined by
        // underscores.
        Assert.Equal("26.01.02_テスト_1,234_1,234", copy.m_PassBookInfomation.ReturnTrueText(0));

        // The save file starts with the version that wrote it.
        Global.GetInstance().i_SaveGlobalData();
        // Reopens the save file written above and reads its first string.
        using var file = new BinaryReader(File.OpenRead(Path.Combine(scene.DataPath, "SaveData", "Global.bin")));
        Assert.Equal(Application.version, file.ReadString());
        Assert.Equal(string.Empty, IOSBinding.GetBundleVersionName());   // no native call off the iPhone
    }

    /// <summary>
    /// Minimal serialisable type whose text is the whole file content.
    /// </summary>
    class Note : CommonUtil.File.ISerializeAble, CommonUtil.File.IDeserializeAble
    {
        public string Text;
        public string Serialize() { return Text; }
        public void Deserialize(string source) { Text = source; }
    }

    [Fact]
    public void WritingATextFileAgainReplacesIt()
    {
        using var scene = new GameScene();
        CommonUtil.File.WriteFile("note.txt", new Note { Text = "first" });
        CommonUtil.File.WriteFile("note.txt", new Note { Text = "second" });
        Note read = new Note();
        CommonUtil.File.ReadFile("note.txt", read);
        // Trailing whitespace is ignored, so only the text itself must match the second write.
        Assert.Equal("second", read.Text.TrimEnd());
    }

    [Fact]
    public void TheShippedTablesParseIntoConsistentColumns()
    {
        // Reads the shipped tables without a scene.
        CommonPetData data = CommonPetData.getInstance();
        var limit = data.m_LimitTime;
        int stages = limit.m_StageName.Count;
        Assert.True(stages > 3);
        Assert.Equal(stages, limit.m_HaipaiNumberFlowerSub.Count);
        Assert.Equal(stages, limit.m_GateOpenTime.Count);
        // Stage groups number one more than the page gate values.
        Assert.Equal(limit.m_PageGateValue.Count + 1, limit.m_StageGroopList.Count);
        Assert.Equal(3, data.m_Config.START_HEART_NUM);
        Assert.Equal(30, data.m_Config.AUTO_RECOVERY_HEART_TIME);
        Assert.Equal(data.m_ExtentionTime.m_TimeList.Count, data.m_ExtentionTime.m_ValueList.Count);
        Assert.True(data.m_ExtentionTime.m_TimeList.Count > 0);
        Assert.Equal(data.m_Concent.m_ScoreA.Count, data.m_Concent.m_ScoreC.Count);
        Assert.Equal(data.m_Memory.m_ScoreA.Count, data.m_Memory.m_ScoreC.Count);
        Assert.Equal(data.m_BrainAge.m_ScoreA.Count, data.m_BrainAge.m_ScoreB.Count);
    }
}
