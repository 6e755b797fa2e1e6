// Test helper: boots the game fresh through the engine stand-in and drives it with the player's commands.
using System;
using System.IO;
using System.Reflection;
using lygame;
using UnityEngine;
using UnityPlayer;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string Save;

    // Loads GameScene fresh with a new save folder; the given json files are written to it first.
    public static void Start(string gameData = null, string hdData = null)
    {
        Save = Path.Combine(Path.GetTempPath(), "laser-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Save);
        if (gameData != null) File.WriteAllText(Path.Combine(Save, "GameData.json"), gameData);
        if (hdData != null) File.WriteAllText(Path.Combine(Save, "HD_JsonData.json"), hdData);
        Restart();
    }

    // Starts the game again on the same save folder.
    public static void Restart()
    {
        EngineLoop.Reset();
        foreach (Type t in typeof(GameCtrl).Assembly.GetTypes())
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.Name.Contains("Singleton") && !b.ContainsGenericParameters)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(null, null);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Save);
        LyAds.videoReady = true;
        LyGames.agreed = true;
        UnityEngine.Random.InitState(7);
        EngineLoop.Boot();
        Run("wait 3");
    }

    // Runs player commands and returns what they printed.
    public static string Run(params string[] lines)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { foreach (string l in lines) Player.Run(l); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    public static GameObject Obj(string path) => Player.Find(path);

    public static bool Shown(string path) { GameObject g = Player.Find(path); return g != null && g.activeInHierarchy; }

    public static string Text(string path) => Player.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    public static string SaveFile(string name) => File.ReadAllText(Path.Combine(Save, name));

    // A screen pixel for a world point, with the camera of the game scene.
    public static string Px(Vector3 p) => (int)(540 + 224.8f * p.x) + " " + (int)(1124 + 224.8f * p.y);
}
