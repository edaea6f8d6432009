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
    /// Plays the frames and gives what they logged: the stand-in's log goes to standard output.
    /// </summary>
    protected static string LoggedFrames(int count)
    {
        TextWriter stdout = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            Frames(count);
        }
        finally
        {
            System.Console.SetOut(stdout);
        }
        return log.ToString();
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
}
