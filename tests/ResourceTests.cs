using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using VeldaVel.Base.Effect;
using VeldaVel.Manager;
using VeldaVel.Res;
using VeldaVel.Struct;
using Xunit;

/// <summary>
/// Jobs 15 (effects), 16 (resource loading) and 17 (sound), each through the frame pump.
/// </summary>
public class ResourceTests : SceneTest
{
    class Got : ResNotify
    {
        public List<Object> objs = new List<Object>();
        public List<float> times = new List<float>();

        public override void OnResNotify(Object objLoaded)
        {
            objs.Add(objLoaded);
            times.Add(Time.time);
        }
    }

    class Freed : IResMgrFilter
    {
        public List<int> ids = new List<int>();

        public void OnResFreed(int idRes)
        {
            ids.Add(idRes);
        }
    }

    static void Pump()
    {
        new GameObject("pump").AddComponent<CommonTaskDriver>();
    }

    static Got Load(ResCategory category, string path)
    {
        Got got = new Got();
        Singleton<SAssetBundleMgr>.It.LoadRes(category, path, got, typeof(GameObject));
        return got;
    }

    static Freed Filter()
    {
        Freed freed = new Freed();
        ResourcesMgr.It.AddResMgrFilter(freed);
        return freed;
    }

    /// <summary>
    /// A character as the example makes it, with a bone "hand" in its model.
    /// </summary>
    static GameChar Hero(out Transform hand)
    {
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        Transform model = c.transform.Find("model");
        hand = new GameObject("hand").transform;
        hand.parent = model;
        hand.localPosition = new Vector3(0.3f, 1.5f, 0);
        c.Init();
        c.ChangeModel(model);
        Pump();
        return c;
    }

    /// <summary>
    /// Takes every pooled object of the type (the pool keeps at most 1025), so the next one is new.
    /// </summary>
    static void EmptyPool<T>() where T : class
    {
        for (int i = 0; i < 1100; i++)
            Singleton<SimpleObjectPool>.It.Create<T>();
    }

    static List<GameObject> Effects(string name)
    {
        var list = new List<GameObject>();
        Transform root = GlobalRoot.globalRoot.transform;
        for (int i = 0; i < root.childCount; i++)
        {
            if (root.GetChild(i).name == name + "(Clone)")
                list.Add(root.GetChild(i).gameObject);
        }
        return list;
    }

    static AudioSource[] Sources()
    {
        return GlobalRoot.globalSoundRoot.GetComponentsInChildren<AudioSource>() ?? new AudioSource[0];
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
    }

    // Job 15: an effect from the bundle effects/<name> on a bone, scaled, following it, ended
    // after its "once" clip and its object given back to the pool.
    [Fact]
    public void AnEffectOnABoneFollowsItAndEndsAfterItsOnceClip()
    {
        WriteData("effects/rtSpark", "rtSpark GameObject once=1.5");
        Transform hand;
        GameChar c = Hero(out hand);
        EmptyPool<OnceEffect>();
        OnceEffect pooled = Singleton<SimpleObjectPool>.It.Create<OnceEffect>();
        Singleton<SimpleObjectPool>.It.Free(pooled);

        c.GetEffectCtrl().PlayOnceEffect("rtSpark", "hand", 0, 2f);
        Assert.NotNull(pooled.pos);
        Frames(3);

        GameObject fx = Effects("rtSpark").Single();
        Near(hand.position, fx.transform.position);
        Assert.Equal(new Vector3(2, 2, 2), fx.transform.localScale);
        Assert.True(fx.GetComponent<Animation>().IsPlaying("once"));
        c.transform.position = new Vector3(3, 0, 1);
        Frames(1);
        Near(hand.position, fx.transform.position);

        Frames(40);
        Assert.True(fx);
        Frames(5);
        Assert.False(fx);
        Assert.Null(pooled.pos);
        Assert.Same(pooled, Singleton<SimpleObjectPool>.It.Create<OnceEffect>());
    }

    // Job 15: with bCreatePrefabEffect the effect comes from Resources Prefab/effect/<name>; without
    // a "once" clip it ends after its life, or after 5 s when no life is given or the clip is missing.
    // A missing prefab is skipped without an error.
    [Fact]
    public void PrefabEffectsEndAfterTheirLifeOrFiveSeconds()
    {
        string dir = Path.Combine(DataPath, "Resources", "Prefab", "effect");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "rtPlain"), "rtPlain GameObject");
        File.WriteAllText(Path.Combine(dir, "rtNoOnce"), "rtNoOnce GameObject idle=1");
        Transform hand;
        GameChar c = Hero(out hand);
        EffectController ctrl = c.GetEffectCtrl();
        Singleton<EffectManager>.It.bCreatePrefabEffect = true;
        try
        {
            ctrl.PlayOnceEffect("rtPlain", hand, 2f);
            ctrl.PlayOnceEffect("rtPlain", hand);
            ctrl.PlayOnceEffect("rtNoOnce", hand, 2f);
            ctrl.PlayOnceEffect("rtAbsent", hand, 2f);
        }
        finally
        {
            Singleton<EffectManager>.It.bCreatePrefabEffect = false;
        }

        Assert.DoesNotContain("[Error]", LoggedFrames(3));
        Assert.Equal(2, Effects("rtPlain").Count);
        Near(hand.position, Effects("rtNoOnce").Single().transform.position);
        Frames(70);
        Assert.Single(Effects("rtPlain"));
        Assert.Single(Effects("rtNoOnce"));
        Frames(90);
        Assert.Empty(Effects("rtPlain"));
        Assert.Empty(Effects("rtNoOnce"));
    }

    // Job 15: on a transform the effect follows its position and rotation; in a direction it keeps
    // that direction. A new (not pooled) effect object keeps scale 1 and the owner's layer.
    [Fact]
    public void EffectsOnATransformOrInADirection()
    {
        WriteData("effects/rtFollow", "rtFollow GameObject once=1");
        WriteData("effects/rtAim", "rtAim GameObject once=1");
        Pump();
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(1, 0, 2);
        target.rotation = Quaternion.Euler(0, 90, 0);
        EmptyPool<OnceEffect>();
        EffectController ctrl = Singleton<EffectManager>.It.GetGlobalCtrl();

        ctrl.PlayOnceEffect("rtFollow", target);
        ctrl.PlayOnceEffect2("rtAim", target, -Vector3.right);
        Frames(3);

        GameObject follow = Effects("rtFollow").Single();
        GameObject aim = Effects("rtAim").Single();
        Assert.Equal(Vector3.one, follow.transform.localScale);
        Assert.Equal(Vector3.one, aim.transform.localScale);
        Near(Vector3.right, follow.transform.rotation * Vector3.forward);
        Near(-Vector3.right, aim.transform.rotation * Vector3.forward);
        target.position = new Vector3(-2, 0, 0);
        target.rotation = Quaternion.identity;
        Frames(1);
        Near(target.position, follow.transform.position);
        Near(target.position, aim.transform.position);
        Near(Vector3.forward, follow.transform.rotation * Vector3.forward);
        Near(-Vector3.right, aim.transform.rotation * Vector3.forward);
        Frames(30);
        Assert.False(follow);
        Assert.False(aim);
    }

    // Job 15: a line effect from a bone to a target, on its given layer, stretched between them,
    // ended after its life.
    [Fact]
    public void ALineEffectStretchesBetweenItsEnds()
    {
        WriteData("effects/rtRay", "rtRay GameObject");
        Transform hand;
        GameChar c = Hero(out hand);
        Transform end = new GameObject("end").transform;
        end.position = hand.position + new Vector3(0, 0, 4);

        c.GetEffectCtrl().PlayLineEffect("rtRay", "hand", end, 1f, 3);
        Frames(3);

        GameObject fx = Effects("rtRay").Single();
        Assert.Equal(3, fx.layer);
        Near(hand.position, fx.transform.position);
        Near(Vector3.forward, fx.transform.rotation * Vector3.forward);
        Near(new Vector3(1, 1, 4), fx.transform.localScale);
        end.position = hand.position + new Vector3(3, 0, 4);
        Frames(1);
        Near(new Vector3(0.6f, 0, 0.8f), fx.transform.rotation * Vector3.forward);
        Near(new Vector3(1, 1, 5), fx.transform.localScale);
        Frames(30);
        Assert.False(fx);
    }

    // Job 15: layers (own layer when not inherited, the character's when inherited), Show, ClearAll
    // of a live effect and of one still loading.
    [Fact]
    public void EffectLayersShowAndClearAll()
    {
        WriteData("effects/rtGlow", "rtGlow GameObject once=10");
        Transform hand;
        GameChar c = Hero(out hand);
        EffectController ctrl = c.GetEffectCtrl();
        c.SetLayer(5);
        ctrl.SetInheritLayer(false);
        EmptyPool<OnceEffect>();

        ctrl.PlayOnceEffect("rtGlow", "hand");
        Frames(3);
        GameObject fx = Effects("rtGlow").Single();
        Assert.Equal(5, fx.layer);
        c.SetLayer(6);
        Assert.Equal(5, fx.layer);
        ctrl.SetInheritLayer(true);
        Assert.Equal(6, fx.layer);
        c.SetLayer(7);
        Assert.Equal(7, fx.layer);

        c.Show(false);
        Assert.False(fx.activeSelf);
        c.Show(true);
        Assert.True(fx.activeSelf);

        ctrl.ClearAll();
        ctrl.PlayOnceEffect("rtGlow", "hand");
        ctrl.ClearAll();
        Frames(5);
        Assert.False(fx);
        Assert.Empty(Effects("rtGlow"));
    }

    // Job 16: a bundle under UData loads over file://; two requests share one load and a later one
    // is served from the cache, even with the file gone. A request for the name as another type
    // gets no object of the first type.
    [Fact]
    public void ABundleLoadsOnceForAllItsRequestsAndStaysCached()
    {
        string file = WriteData("rt/cube", "cube GameObject");
        Pump();
        Got a = Load(ResCategoryMgr.It.model, "rt/cube");
        Got b = Load(ResCategoryMgr.It.model, "rt/cube");
        Got sound = new Got();
        Singleton<SAssetBundleMgr>.It.LoadRes(ResCategoryMgr.It.model, "rt/cube", sound, typeof(AudioClip));
        Frames(3);

        Assert.Null(sound.objs.Single());
        Assert.Equal("cube", a.objs.Single().name);
        Assert.Same(a.objs[0], b.objs.Single());
        Assert.Same(a.res, b.res);
        Assert.True(a.res.IsReady());

        File.Delete(file);
        Got c = Load(ResCategoryMgr.It.model, "rt/cube");
        Frames(2);
        Assert.Same(a.objs[0], c.objs.Single());
    }

    // Job 16: a missing bundle gives null to every waiter, before and after the failure; so does an
    // asset that the bundle lacks.
    [Fact]
    public void AMissingBundleOrAssetGivesEveryWaiterNull()
    {
        WriteData("rt/ghost", "other GameObject");
        Pump();
        Got a = Load(ResCategoryMgr.It.other, "rt/none");
        Got b = Load(ResCategoryMgr.It.other, "rt/none");
        Got lacking = Load(ResCategoryMgr.It.other, "rt/ghost");
        Frames(3);
        Got late = Load(ResCategoryMgr.It.other, "rt/none");
        Frames(2);

        foreach (Got got in new[] { a, b, lacking, late })
            Assert.Null(got.objs.Single());
    }

    // Job 16: three downloads at once; a fourth starts when one of them ends.
    [Fact]
    public void AFourthDownloadWaitsForOneOfThree()
    {
        Pump();
        Frames(2);
        var got = new List<Got>();
        for (int i = 0; i < 4; i++)
        {
            WriteData("rt/q" + i, "q" + i + " GameObject");
            got.Add(Load(ResCategoryMgr.It.other, "rt/q" + i));
        }
        Frames(4);

        for (int i = 0; i < 4; i++)
            Assert.Equal("q" + i, got[i].objs.Single().name);
        Assert.Equal(got[0].times[0], got[2].times[0]);
        Assert.True(got[3].times[0] > got[0].times[0]);
    }

    // Job 16: a category over its capacity releases its entry of the lowest priority (the least
    // life left) once its bundle's cool-down has passed.
    [Fact]
    public void ACategoryOverCapacityReleasesItsLowestPriorityEntry()
    {
        Freed freed = Filter();
        Pump();
        for (int i = 0; i < 3; i++)
            WriteData("rt/cap" + i, "cap" + i + " GameObject");
        Got first = Load(ResCategoryMgr.It.scene, "rt/cap0");
        Frames(5, 1f);
        Got second = Load(ResCategoryMgr.It.scene, "rt/cap1");
        Got third = Load(ResCategoryMgr.It.scene, "rt/cap2");
        Frames(12, 1f);

        Assert.Contains(first.res.nID, freed.ids);
        Assert.DoesNotContain(second.res.nID, freed.ids);
        Assert.DoesNotContain(third.res.nID, freed.ids);
        string url = Singleton<SAssetBundleMgr>.It.MakePath("rt/cap0");
        Assert.Null(ResourcesMgr.It.FindBundleRes(url, "cap0", typeof(GameObject)));
    }

    // Job 16: an asset lives its 180 s, is released, its bundle unloaded, and a new request reads
    // the file again.
    [Fact]
    public void AnExpiredAssetIsReleasedAndLoadedAgain()
    {
        Freed freed = Filter();
        WriteData("rt/aged", "aged GameObject once=1");
        Pump();
        Got first = Load(ResCategoryMgr.It.other, "rt/aged");
        Frames(100, 1f);
        Assert.NotNull(first.objs.Single());
        Assert.DoesNotContain(first.res.nID, freed.ids);

        Frames(110, 1f);
        Assert.Contains(first.res.nID, freed.ids);
        // The unused bundles are unloaded at once on a level load (the periodic clean waits 10 s
        // from the last one, a time that an earlier test may have set).
        Application.LoadLevel(0);
        WriteData("rt/aged", "aged GameObject once=2");
        Got again = Load(ResCategoryMgr.It.other, "rt/aged");
        Frames(3);
        Assert.NotSame(first.res, again.res);
        Assert.Equal(2f, ((GameObject)again.objs.Single()).GetComponent<Animation>().GetClip("once").length);
    }

    // Job 16: the lifetimes: "unload as soon as ready" goes 8 s after it is ready, "keep in scene"
    // stays until a level load and then lives 180 s more, "never expired" stays.
    [Fact]
    public void EachLifetimeKeepsItsAssetAsLongAsItSays()
    {
        Freed freed = Filter();
        Pump();
        var got = new Dictionary<eResLifeType, Got>();
        foreach (eResLifeType life in new[] { eResLifeType.lifetype_unloadASA, eResLifeType.lifetype_keepinscene, eResLifeType.lifetype_neverexpired })
        {
            string path = "rt/life" + (int)life;
            WriteData(path, "life" + (int)life + " GameObject");
            got[life] = new Got();
            ResCategoryMgr.It.other.LoadStreamingRes(Singleton<SAssetBundleMgr>.It.MakePath(path), "life" + (int)life, got[life], typeof(GameObject), life);
        }
        Frames(20, 1f);
        Assert.All(got.Values, g => Assert.NotNull(g.objs.Single()));
        Assert.Contains(got[eResLifeType.lifetype_unloadASA].res.nID, freed.ids);
        Frames(200, 1f);
        Application.LoadLevel(1);
        Frames(170, 1f);
        Assert.DoesNotContain(got[eResLifeType.lifetype_keepinscene].res.nID, freed.ids);
        Frames(20, 1f);
        Assert.Contains(got[eResLifeType.lifetype_keepinscene].res.nID, freed.ids);
        Assert.DoesNotContain(got[eResLifeType.lifetype_neverexpired].res.nID, freed.ids);
    }

    // Job 17: AudioManager.PlayOnce and SoundController.PlayOnce: the volume, a source per sound
    // following its target, freed by the manager's timer after the clip's end.
    [Fact]
    public void ASoundFollowsItsTargetAndIsFreedAfterItsClip()
    {
        WriteData("snd/rtBeep", "rtBeep AudioClip 0.2");
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        c.Init();
        Pump();
        Transform target = new GameObject("target").transform;

        Assert.True(AudioManager.It.PlayOnce("snd/rtBeep", 0.5f, target) > 0);
        Frames(3);
        c.GetSoundCtrl().PlayOnce("snd/rtBeep", 0.3f);
        Frames(1);

        AudioSource[] sources = Sources();
        Assert.Equal(2, sources.Length);
        AudioSource near = sources.Single(s => s.GetComponent<FollowTargetTransform>()._target == target);
        AudioSource own = sources.Single(s => s != near);
        Assert.Equal(0.5f, near.volume);
        Assert.Equal(1f, own.volume);
        Assert.True(near.isPlaying && own.isPlaying);
        Assert.Equal("rtBeep", near.clip.name);
        target.position = new Vector3(4, 0, 0);
        c.transform.position = new Vector3(0, 0, 3);
        Frames(1);
        Near(target.position, near.transform.position);
        Near(c.transform.position, own.transform.position);

        Frames(2, 1f);
        Thread.Sleep(1100);
        Frames(1);
        Assert.Empty(Sources());
    }

    // Job 17: an empty name gives -1 and no source; a missing sound bundle plays nothing.
    [Fact]
    public void AnEmptyOrMissingSoundPlaysNothing()
    {
        Pump();
        Assert.Equal(-1, AudioManager.It.PlayOnce(""));
        Assert.Equal(-1, AudioManager.It.PlayOnce(null, 1f, new GameObject("t").transform));
        Assert.True(AudioManager.It.PlayOnce("snd/rtNone") > 0);
        Frames(4);
        Assert.Empty(Sources());
    }

    // Job 17: MusicFadeout lowers its source's volume by its speed per second, then removes itself.
    [Fact]
    public void MusicFadeoutFadesItsSourceOut()
    {
        GameObject go = new GameObject("music");
        AudioSource source = go.AddComponent<AudioSource>();
        MusicFadeout fade = go.AddComponent<MusicFadeout>();
        fade.source = source;
        fade.fFadeSpeed = 0.5f;

        Frames(10, 0.1f);
        Assert.Equal(0.5f, source.volume, 3);
        Frames(12, 0.1f);
        Assert.Equal(0f, source.volume);
        Assert.Null(go.GetComponent<MusicFadeout>());
    }
}
