using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The scene that the engine would load: a ground, a main camera behind and above the player, the
/// player and two monsters a few units ahead of it, and the "Anchor" with MonoMain.
/// </summary>
public static class DemoScene
{
    public static readonly string[] Clips = { "standby", "ready", "run", "abs", "faint", "dead", "idle", "walk", "attack1" };

    public static MonoMain Build()
    {
        Ground();
        GameChar player = MakeChar("player", Vector3.zero);

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 3, -6);
        cam.transform.LookAt(new Vector3(0, 1, 0));

        MonoMain main = new GameObject("Anchor").AddComponent<MonoMain>();
        main.player = player;
        main.monsters = new[] { MakeChar("monster1", new Vector3(-2, 0, 6)), MakeChar("monster2", new Vector3(2, 0, 8)) };
        return main;
    }

    /// <summary>
    /// A box 200 by 200 whose top face is the plane y = 0.
    /// </summary>
    public static void Ground()
    {
        GameObject ground = new GameObject("ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
    }

    /// <summary>
    /// A character object with a GameChar and its child "model": an Animation of the game's clips
    /// (looping, one second each) and a mesh two units tall.
    /// </summary>
    public static GameChar MakeChar(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        GameChar c = go.AddComponent<GameChar>();

        GameObject model = new GameObject("model");
        model.transform.parent = go.transform;
        model.transform.localPosition = Vector3.zero;
        Animation anim = model.AddComponent<Animation>();
        foreach (string clipName in Clips)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = clipName;
            clip.length = 1f;
            anim.AddClip(clip, clipName);
            anim[clipName].wrapMode = WrapMode.Loop;
        }
        model.AddComponent<MeshRenderer>();
        model.AddComponent<MeshFilter>().mesh.bounds = new Bounds(new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        return c;
    }

    /// <summary>
    /// The clip that the character's model plays, or "-".
    /// </summary>
    public static string PlayingClip(GameChar c)
    {
        foreach (AnimationState state in c.GetAnimation())
        {
            if (state.enabled)
                return state.name;
        }
        return "-";
    }
}

public static class Program
{
    const float FrameTime = 1f / 30f;

    /// <summary>
    /// dotnet run --project example -- [data folder] [seconds] [vertical]
    /// </summary>
    public static void Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "veldavel-" + Guid.NewGuid().ToString("N"));
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 20f;
        float vertical = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 0f;

        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        UnityEngine.Random.InitState(1);
        MonoMain main = DemoScene.Build();
        Input.SetAxis("Vertical", vertical);

        Stopwatch clock = Stopwatch.StartNew();
        int frames = (int)Math.Round(seconds / FrameTime);
        for (int frame = 1; frame <= frames; frame++)
        {
            Application.RunFrame(FrameTime);
            if (frame % 30 == 0)
                Print(main);
            int wait = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0)
                Thread.Sleep(wait);
        }
    }

    static void Print(MonoMain main)
    {
        StringBuilder line = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "{0,5:F1}s", Time.time));
        Describe(line, main.player);
        foreach (GameChar monster in main.monsters)
            Describe(line, monster);
        Console.WriteLine(line);
    }

    static void Describe(StringBuilder line, GameChar c)
    {
        if (!c)
        {
            return;
        }
        line.AppendFormat(CultureInfo.InvariantCulture, " | {0} {1} {2}", c.name, c.transform.position, DemoScene.PlayingClip(c));
    }
}
