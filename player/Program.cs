// The start: a short console program doing Unity's part. It loads the scene, runs frames in real
// time and reads typed commands: show, tap NAME, tap X Y, wait SECONDS, quit. It ends when the
// game calls Application.Quit.
using System;
using System.Collections.Concurrent;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Fixed step in seconds given to Engine.RunFrame; Frame then sleeps (int)(FRAME * 1000) = 16
    /// ms, pacing frames near real time.
    /// </summary>
    const float FRAME = 1f / 60f;

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // Save data goes to the folder given as the first argument, or else to a fixed folder
        // under the system temp path.
        Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "mahjong-town-player");
        // Game log lines pass through PrefixWriter, which marks them with "log: " so they stand
        // apart from the host's own output.
        Debug.Output = new PrefixWriter(Console.Out);
        Console.WriteLine("save data: " + Application.persistentDataPath);
        Console.WriteLine("commands: show | tap NAME | tap X Y | wait SECONDS | quit");

        var commands = new BlockingCollection<string>();
        // Console input is read on a background thread so the frame loop never blocks on ReadLine;
        // CompleteAdding at end of input lets the loop see IsCompleted.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Scene.Load();
        var clock = Stopwatch.StartNew();
        double waitUntil = 0;
        while (!Engine.Ended)
        {
            // A new command is taken only once the wait set by the previous one has passed, while
            // frames keep running. Example: "wait 2" taken at 5.0 s sets waitUntil to 7.0, so the
            // next command runs at 7.0 s or later.
            if (clock.Elapsed.TotalSeconds >= waitUntil && commands.TryTake(out string command))
                waitUntil = clock.Elapsed.TotalSeconds + Execute(command.Trim());
            else if (commands.IsCompleted && clock.Elapsed.TotalSeconds >= waitUntil) break;
            Frame();
        }
        Console.WriteLine(Engine.Ended ? "the game quit" : "end of input");
        return 0;
    }

    static void Frame()
    {
        Engine.RunFrame(FRAME);
        Thread.Sleep((int)(FRAME * 1000));
    }

    /// <summary>Runs one command; returns how long to wait before the next.</summary>
    static double Execute(string command)
    {
        // Empty entries are dropped, so repeated spaces between words do no harm.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return 0;
        switch (words[0])
        {
            case "show": Show(); return 0;
            case "wait": return double.Parse(words[1], CultureInfo.InvariantCulture);
            case "quit": Application.Quit(); return 0;
            case "tap":
                // Three words with a number first are coordinates, as in "tap 10 -20"; anything
                // else is looked up as a sprite name, as in "tap Tile3".
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                    Tap(new Vector2(x, float.Parse(words[2], CultureInfo.InvariantCulture)));
                else
                {
                    OTSprite sprite = Find(words[1]);
                    if (sprite == null) Console.WriteLine("no visible sprite named " + words[1]);
                    else Tap(sprite.worldPosition);
                }
                return 0;
        }
        Console.WriteLine("unknown command: " + command);
        return 0;
    }

    /// <summary>The newest visible sprite of that name: the one on top.</summary>
    public static OTSprite Find(string name)
    {
        return VisibleSprites().LastOrDefault(s => s.name == name);
    }

    static System.Collections.Generic.IEnumerable<OTSprite> VisibleSprites()
    {
        return Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<OTSprite>())
            .Where(s => s != null && s.visible);
    }

    /// <summary>Presses, holds one frame, and releases at a point in world units.</summary>
    static void Tap(Vector2 world)
    {
        // World units are offset by half the screen so world (0, 0) is the screen centre; on an
        // 800 by 600 screen it becomes (400, 300).
        Vector2 screen = world + new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.Press(screen);
        // One frame with the button held, then one after release, so the game sees the press and
        // the release on separate frames.
        Frame();
        Input.Release();
        Frame();
    }

    static void Show()
    {
        Console.WriteLine("---- screen ----");
        foreach (OTSprite s in VisibleSprites())
        {
            // Newlines in text are escaped so each sprite prints on one line.
            string text = s is OTTextSprite t ? "  \"" + t.text.Replace("\n", "\\n") + "\"" : string.Empty;
            Console.WriteLine(s.name + " (" + s.worldPosition.x + ", " + s.worldPosition.y + ")" + text);
        }
        Console.WriteLine("----------------");
    }

    sealed class PrefixWriter : TextWriter
    {
        readonly TextWriter m_Out;
        public PrefixWriter(TextWriter output) { m_Out = output; }
        public override System.Text.Encoding Encoding { get { return m_Out.Encoding; } }
        public override void WriteLine(string value) { m_Out.WriteLine("log: " + value); }
    }
}
