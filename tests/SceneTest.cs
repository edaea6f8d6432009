using System.IO;
using UnityEngine;
using Xunit;

// The framework keeps its state in static singletons and the stand-in's scene is one: the tests
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the stand-in's reset, with one data folder for the whole run (the
/// resource manager reads the persistent data path once).
/// </summary>
public abstract class SceneTest
{
    protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "veldavel tests " + System.Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Directory.CreateDirectory(DataPath);
        Application.persistentDataPath = DataPath;
        Application.dataPath = DataPath;
        Application.ResetScene();
        UnityEngine.Random.InitState(7);
    }

    protected static void Frames(int count, float deltaTime = 1f / 30f)
    {
        for (int i = 0; i < count; i++)
            Application.RunFrame(deltaTime);
    }

    /// <summary>
    /// A file under UData, where the framework reads its data.
    /// </summary>
    protected static string WriteData(string relativePath, string content)
    {
        string path = Path.Combine(DataPath, "UData", relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
        return path;
    }

    /// <summary>
    /// A character as a scene holds it: a GameChar with a child "model" that has an Animation of
    /// the named clips (one second each) and a renderer two units tall.
    /// </summary>
    protected static GameChar MakeChar(string name, Vector3 position, params string[] clips)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        GameChar c = go.AddComponent<GameChar>();
        GameObject model = new GameObject("model");
        model.transform.parent = go.transform;
        model.transform.localPosition = Vector3.zero;
        Animation anim = model.AddComponent<Animation>();
        foreach (string clip in clips)
        {
            AnimationClip ac = new AnimationClip();
            ac.name = clip;
            ac.length = 1f;
            anim.AddClip(ac, clip);
        }
        model.AddComponent<MeshRenderer>();
        model.AddComponent<MeshFilter>().mesh.bounds = new Bounds(new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        return c;
    }
}
