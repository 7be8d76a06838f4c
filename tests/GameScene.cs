// Test helper: loads the scene the way the player does, behind the update deadline (a test's own
// call saves a future ApplicationLimit record into the backend stand-in first), runs frames at
// 1/60 s and taps sprites by their field names. Static state is shared, so tests run one at a time.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using MAIN;
using NCMB;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameScene : IDisposable
{
    public const float FRAME = 1f / 60f;
    public readonly MainManager Main;
    public readonly string DataPath;

    /// <param name="limit">The deadline saved for this version; null saves none.</param>
    /// <param name="dataPath">A save folder to reuse (a second start); null makes a fresh one.</param>
    public GameScene(DateTime? limit = null, string dataPath = null, bool noRecord = false)
    {
        ResetStatics();
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = DataPath;
        if (!noRecord) SaveLimit(limit ?? DateTime.Now.AddYears(1));
        Main = Scene.Load();
    }

    public static void SaveLimit(DateTime limit)
    {
        NCMBObject record = new NCMBObject("ApplicationLimit");
        record["BundleID"] = NativePlugin.GetInstance().GetVersionName();
        record["LimitYear"] = limit.Year;
        record["LimitMonth"] = limit.Month;
        record["LimitDay"] = limit.Day;
        record.SaveAsync(null);
    }

    static void ResetStatics()
    {
        Engine.Reset();
        ((IList)Field(typeof(NCMBObject), "s_Store").GetValue(null)).Clear();
        AdStandIn.ClickNextAd = false;
        StoreStandIn.AcceptPurchases = false;
        CGoogleAnalytics.Hits.Clear();
        Field(typeof(AdsManager), "m_State").SetValue(null, AdsManager.eAdsState.eAdsFree);
        Field(typeof(AdsManager), "m_isResult").SetValue(null, false);
        ((IList)Field(typeof(AdsManager), "m_AdsSpaceTimeCheck").GetValue(null)).Clear();
        CoinChargeWindow.m_isFirstItem = false;
    }

    static FieldInfo Field(Type type, string name)
    {
        return type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.RunFrame(FRAME);
    }

    public void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / FRAME)); }

    /// <summary>Runs frames until the condition holds; false if it never did within the time.</summary>
    public bool Until(Func<bool> condition, float maxSeconds = 10f)
    {
        for (int i = 0; i < maxSeconds / FRAME; i++)
        {
            if (condition()) return true;
            Engine.RunFrame(FRAME);
        }
        return condition();
    }

    /// <summary>The newest live component of that type.</summary>
    public T Find<T>() where T : Component
    {
        return Engine.Objects.Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null);
    }

    /// <summary>The newest visible sprite of that name, as the player's tap finds it.</summary>
    public OTSprite Sprite(string name)
    {
        return Engine.Objects.Where(go => go.activeInHierarchy && go.name == name)
            .Select(go => go.GetComponent<OTSprite>()).LastOrDefault(s => s != null && s.visible);
    }

    public string Text(string name) { return ((OTTextSprite)Sprite(name)).text; }

    public void Tap(string name)
    {
        OTSprite sprite = Sprite(name);
        if (sprite == null) throw new InvalidOperationException("no visible sprite " + name);
        TapAt(sprite.worldPosition);
    }

    /// <summary>Press, hold one frame, release, one more frame; at a point in world units.</summary>
    public void TapAt(Vector2 world)
    {
        Input.Press(ToScreen(world));
        Frames(1);
        Input.Release();
        Frames(1);
    }

    /// <summary>Press at one point, move to the other over some frames, release.</summary>
    public void Drag(Vector2 from, Vector2 to, int steps = 10)
    {
        Input.Press(ToScreen(from));
        Frames(1);
        for (int i = 1; i <= steps; i++)
        {
            Input.Move(ToScreen(from + (to - from) * ((float)i / steps)));
            Frames(1);
        }
        Input.Release();
        Frames(1);
    }

    static Vector2 ToScreen(Vector2 world) { return world + new Vector2(Screen.width / 2f, Screen.height / 2f); }

    /// <summary>From a first start to the title menu: the notice, then the how-to-play window.</summary>
    public GameScene PassFirstRun()
    {
        if (!Until(() => Sprite("m_ButtonText") != null && Find<TutoialFirstTimeWindow>() != null)) throw new InvalidOperationException("no notice window");
        Frames(2);
        Tap("m_Button");
        if (!Until(() => Find<GameInfoWindowManager>() != null && Find<GameInfoWindowManager>().m_Sequense() == 10)) throw new InvalidOperationException("no how-to-play window");
        Tap("m_EnterButton");
        Until(() => Find<GameInfoWindowManager>() == null);
        Frames(2);
        return this;
    }

    public void Dispose() { Engine.Reset(); }
}

static class Peek
{
    /// <summary>A private field of the game's code, read as a player reads the screen.</summary>
    public static T Get<T>(this object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static int m_Sequense(this GameInfoWindowManager w) { return w.Get<int>("m_Sequense"); }
}
