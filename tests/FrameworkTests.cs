/*
 * Checks framework services apart from character motion: timers driven by the pump, the
 * model-change event, log configuration read from a file, bundle URL mapping, and
 * culture-independent number parsing in anim configs. Each test prepares data through WriteData or
 * scene objects and reads results through the same singletons the game uses.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using VeldaVel.AB;
using VeldaVel.Anim;
using VeldaVel.Events;
using VeldaVel.Log;
using VeldaVel.Manager;
using VeldaVel.Res;
using VeldaVel.Struct;
using VeldaVel.TEvent;
using Xunit;

public class FrameworkTests : SceneTest
{
    [Fact]
    public void TimersFireThroughThePumpOnceOrRecurringWithTheirParams()
    {
        new GameObject("pump").AddComponent<UpdateScript>();
        var fired = new List<string>();
        TimerManager.Instance.addTimer(ps => fired.Add("once"), 0.01f, 0);
        TimerManager.Instance.addTimer(ps => fired.Add("every " + ps[0]), 0.01f, 0.01f, "x");
        // A handler that adds a timer while expire runs.
        TimerManager.Instance.addTimer(ps => TimerManager.Instance.addTimer(qs => fired.Add("inner"), 0, 0), 0.01f, 0);

        // Sleeping 20 ms before each of four frames lets the 0.01 s timers come due; the one-shot
        // fires once, the recurring one at least three times, and a timer added from inside a
        // handler fires once.
        for (int i = 0; i < 4; i++)
        {
            Thread.Sleep(20);
            Frames(1);
        }

        Assert.Single(fired, "once");
        Assert.Single(fired, "inner");
        Assert.True(fired.FindAll(s => s == "every x").Count >= 3);
    }

    [Fact]
    public void ChangeModelTellsTheCharactersListeners()
    {
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        c.Init();
        var names = new List<string>();
        // The character's own dispatcher gets one OnModelChanged per ChangeModel.
        c.eventd.addEventListener("OnModelChanged", e => names.Add(e.Name));

        c.ChangeModel(c.transform.Find("model"));

        Assert.Equal(new[] { "OnModelChanged" }, names);
    }

    [Fact]
    public void LogConfigTurnsNamesOffAndWritesFilesByLevel()
    {
        // Asset has console and file printing turned off; Quest has file printing with a Warning
        // threshold, so its debug line is filtered out and its error line written.
        WriteData("log.config", "; test config\n[Asset]\nConsolePrinting = false\nFilePrinting = false\n\n[Quest]\nFilePrinting = on\nLogLevel = Warning\n");
        Log.Get().Load();

        var quest = new VeldaVel.Log.Logger("Quest");
        quest.Print("debug line {0}", 1);
        quest.PrintError("error line {0}", 2);

        Assert.False(Log.Get().IsNeedPrint("Asset"));
        // A name with no section of its own, such as "Error", still prints.
        Assert.True(Log.Get().IsNeedPrint("Error"));
        string file = Path.Combine(DataPath, "WTF", "Logs", "Quest.log");
        // FileShare.ReadWrite lets the test read the log while the logger may still hold it open
        // for writing.
        using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            string text = reader.ReadToEnd();
            Assert.Contains("error line 2", text);
            // Each written line starts with a level letter, "E " for errors.
            Assert.StartsWith("E ", text);
            Assert.DoesNotContain("debug line", text);
        }
    }

    [Fact]
    public void BundlePathsLeadToTheFileUnderUDataAndBack()
    {
        string url = Singleton<SAssetBundleMgr>.It.MakePath("effects/fire");

        // MakePath builds a file URL under DataPath/UData with spaces escaped as %20; the name is
        // the last path segment, and FullUrlToUrl maps the URL back to the relative path.
        Assert.Equal("file://" + (DataPath + "/UData/effects/fire").Replace(" ", "%20"), url);
        Assert.Equal("fire", Singleton<SAssetBundleMgr>.It.GetNameFromPath("effects/fire"));
        Assert.Equal("effects/fire", Singleton<ABUrlDB>.It.FullUrlToUrl(url));
    }

    [Fact]
    public void AnimConfigNumbersReadWithADotUnderACommaDecimalLocale()
    {
        WriteData("Data/AnimCfg/models/model/fw_locale.xml",
            "<root totaltime=\"1.5\"><frame time=\"0.25\"><scharcameralookat dist=\"2.5\" offset=\"0.5,1.25,-2\"/></frame></root>");
        // de-DE uses a comma for decimals, so "1.5" parsed with the current culture would come out
        // as 15; the asserts check that the config reader does not depend on it.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            SAnimConfig cfg = Singleton<SAnimConfigFactory>.It.GetSAnim("models/model/fw_locale");

            Assert.Equal(1.5f, cfg.fTotalTime);
            Assert.Equal(0.25f, cfg.frames[0].fTime);
            var look = (TEventSCharCameraLookAt)cfg.frames[0].events[0];
            Assert.Equal(2.5f, look.fDist);
            Assert.Equal(new Vector3(0.5f, 1.25f, -2), look.vOffset);
        }
        finally
        {
            // Restoring in finally keeps the culture from leaking into later tests even when an
            // assert fails.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
