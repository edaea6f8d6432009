/*
 * Exercises the framework's core runtime inside a live scene. It covers the per-frame pump and the
 * drivers it feeds, timers and resource lifetimes across a level load, and characters: setup,
 * model swaps, attaches, states, skills, death and target search. Small data and scene helpers are
 * checked as well. Each test builds what it needs, advances time with Frames and reads counters
 * kept by the small recording classes nested here, so the asserts pin down how many callbacks a
 * given number of frames produces. At the default step 30 frames make one second, as the
 * round-core test shows: 15 frames at speed 16 reach z near 8.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using Game.CharState;
using UnityEngine;
using VeldaVel.AB;
using VeldaVel.Base.AI;
using VeldaVel.Char;
using VeldaVel.Events;
using VeldaVel.Manager;
using VeldaVel.Res;
using VeldaVel.Struct;
using VeldaVel.Util;
using Xunit;

public class CoreTests : SceneTest
{
    /// <summary>
    /// Returns a character ready for tests: Init comes before ChangeModel, and the model used is
    /// the character's own "model" child. Tests that need an owner repeat these steps by hand,
    /// because SetCharOwner has to come before Init for the owner to log "init".
    /// </summary>
    static GameChar Char(string name, Vector3 pos)
    {
        GameChar c = DemoScene.MakeChar(name, pos);
        c.Init();
        c.ChangeModel(c.transform.Find("model"));
        return c;
    }

    static List<GameChar> Chars()
    {
        // Reads CharacterManager's private m_listChar through reflection so tests can see
        // registration and removal; if the field is renamed, GetField returns null and the chained
        // call throws NullReferenceException.
        return (List<GameChar>)typeof(CharacterManager).GetField("m_listChar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CharacterManager.Instance);
    }

    /// <summary>
    /// Records in call order the callbacks a character makes on its owner, and counts the Update
    /// and LateUpdate calls forwarded each frame (two of each after two frames in the death test).
    /// </summary>
    class Owner : ICharOwner
    {
        public List<string> log = new List<string>();
        public int updates, lates;
        public void OnInitOver() { log.Add("init"); }
        public Vector3 GetCharBattlePos() { return Vector3.zero; }
        public void PostSkill(object id) { log.Add("skill " + id); }
        public void OnDead() { log.Add("dead"); }
        public void Update() { updates++; }
        public void LateUpdate() { lates++; }
    }

    /// <summary>
    /// Counts the per-frame calls a CommonTask receives; the pump test expects one Update and one
    /// LateUpdate per frame.
    /// </summary>
    class Counter : CommonTask
    {
        public int updates, lates;
        public override void Update() { updates++; }
        public override void LateUpdate() { lates++; }
    }

    /// <summary>
    /// Counts Execute calls; the pump test expects a single run over three frames, so an idle task
    /// is not repeated every frame.
    /// </summary>
    class Idle : IdleTask
    {
        public int runs;
        public override void Execute() { runs++; }
    }

    /// <summary>
    /// Collects the ids that ResourcesMgr reports as freed, so a test can check that a given
    /// resource was released.
    /// </summary>
    class Freed : IResMgrFilter
    {
        public List<int> ids = new List<int>();
        public void OnResFreed(int id) { ids.Add(id); }
    }

    [Fact]
    public void ThePumpRunsItsWorkEachFrameAndOutlivesALevelLoad()
    {
        // The URL can be built before the data exists; WriteData then places the bundle under the
        // data path, where LoadStreamingRes below finds it.
        string url = Singleton<SAssetBundleMgr>.It.MakePath("core/pump");
        WriteData("core/pump", "core_pump GameObject\n");
        // Build plus one frame sets up the scene and its pump before any task, timer or filter is
        // registered.
        MonoMain main = DemoScene.Build();
        Frames(1);
        var task = new Counter();
        CommonTaskDriver.It.AddTask(task);
        var idle = new Idle();
        IdleTaskMgr.It.AddTask(idle);
        int fired = 0;
        // Zero delay and zero interval make a one-shot timer: after three frames it has fired
        // exactly once.
        TimerManager.Instance.addTimer(ps => fired++, 0, 0);
        var freed = new Freed();
        ResourcesMgr.It.AddResMgrFilter(freed);
        BaseRes res = ResourcesMgr.It.LoadStreamingRes(url, "core_pump", null, typeof(GameObject), eResLifeType.lifetype_keepinscene);

        // Three default frames: the task is driven every frame in both phases, the idle task once,
        // the timer once, and the resource has finished loading.
        Frames(3);
        Assert.Equal(3, task.updates);
        Assert.Equal(3, task.lates);
        Assert.Equal(1, idle.runs);
        Assert.Equal(1, fired);
        Assert.True(res.IsReady());

        // The level load drops the scene's characters but not the pump, which turns the kept-in-scene
        // resource into a delayed one that then expires.
        Application.LoadLevel(1);
        // The 100-second step pushes time far past the delayed resource's lifetime so it expires
        // and the filter sees its id; the task counts three more frames, six in all, showing the
        // pump survived the load.
        Frames(3, 100f);
        // Unity's overloaded bool makes a destroyed object false, so the player is gone while
        // MonoMain itself remains.
        Assert.False(main.player);
        Assert.True(main);
        Assert.Equal(6, task.updates);
        Assert.Contains(res.nID, freed.ids);
    }

    [Fact]
    public void UpdateScriptAndTheFirstDontDestoryedOutliveLevelLoadsWhileLaterCopiesGo()
    {
        // Starts at half speed; the test expects the first frame to put the time scale back to 1.
        Time.timeScale = 0.5f;
        GameObject first = new GameObject("first");
        first.AddComponent<DontDestoryed>();
        GameObject second = new GameObject("second");
        second.AddComponent<DontDestoryed>();
        GameObject pump = new GameObject("pump");
        pump.AddComponent<UpdateScript>();
        new GameObject("level");

        Frames(1);
        Assert.Equal(1f, Time.timeScale);
        // Only the first DontDestoryed survives; the second copy is destroyed within one frame
        // because one already exists.
        Assert.False(second);

        Application.LoadLevel(1);
        Assert.True(first);
        Assert.True(pump);
        // GameObject.Find skips destroyed objects, so a null result shows the ordinary object went
        // with the old level.
        Assert.Null(GameObject.Find("level"));
        bool fired = false;
        // A timer added after the load still fires on the next frame, so UpdateScript keeps
        // driving TimerManager; a third DontDestoryed created afterwards is removed just like the
        // second.
        TimerManager.Instance.addTimer(ps => fired = true, 0, 0);
        GameObject third = new GameObject("third");
        third.AddComponent<DontDestoryed>();
        Frames(1);
        Assert.True(fired);
        Assert.False(third);
    }

    /// <summary>
    /// A coroutine task that logs its start, yields the given number of times and logs its end. It
    /// sets _isOver only after the end is logged, marking it finished so that the next queued task
    /// can start.
    /// </summary>
    class Steps : BaseCoroutineTask
    {
        readonly string _name;
        readonly int _frames;
        readonly List<string> _log;

        public Steps(string name, int frames, List<string> log)
        {
            _name = name;
            _frames = frames;
            _log = log;
        }

        public override IEnumerator execute()
        {
            _log.Add(_name + " start");
            for (int i = 0; i < _frames; i++)
                yield return null;
            _log.Add(_name + " end");
            _isOver = true;
        }
    }

    [Fact]
    public void TheCoroutineDriverRunsItsTasksOneAtATime()
    {
        DemoScene.Build();
        Frames(1);
        var log = new List<string>();
        CoroutineDriver.It.AddTask(new Steps("a", 2, log));
        CoroutineDriver.It.AddTask(new Steps("b", 1, log));

        // After one frame only the first task has started; "b" waits even though it needs only one
        // yield.
        Frames(1);
        Assert.Equal(new[] { "a start" }, log);
        // The second frame lets "a" finish; the five that follow give "b" time to start and end,
        // and its entries never interleave with those of "a".
        Frames(1);
        Assert.Equal(new[] { "a start", "a end" }, log);
        Frames(5);
        Assert.Equal(new[] { "a start", "a end", "b start", "b end" }, log);
    }

    [Fact]
    public void ACharacterIsToldWhenItEntersAndLeavesTheRender()
    {
        MonoMain main = DemoScene.Build();
        Frames(1);
        GameChar c = main.player;
        var seen = new List<string>();
        // Both listeners sit on the character's own dispatcher. The asserts expect one event per
        // change, not one per frame: three visible frames give a single "in", and disabling the
        // camera gives a single "out".
        c.eventd.addEventListener("OnCharInRender", e => seen.Add("in"));
        c.eventd.addEventListener("OnCharOutRender", e => seen.Add("out"));

        Camera cam = Camera.main;
        Frames(3);
        cam.enabled = false;
        Frames(3);
        Assert.Equal(new[] { "in", "out" }, seen);
        cam.enabled = true;
        Frames(3);
        // With the camera back on, hiding the model's renderer also counts as leaving the render,
        // so the in/out pair repeats.
        c.GetModel().GetComponent<MeshRenderer>().enabled = false;
        Frames(3);
        Assert.Equal(new[] { "in", "out", "in", "out" }, seen);
    }

    [Fact]
    public void DeathBreaksSkillsAndTellsTheWorldAndTheOwner()
    {
        MonoMain main = DemoScene.Build();
        Frames(1);
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        var owner = new Owner();
        c.SetCharOwner(owner);
        c.Init();
        c.ChangeModel(c.transform.Find("model"));
        c.GameChar_ARPG_InitAI();
        object dead = null;
        // The global event carries the dying character as its first parameter; keeping it lets
        // each OnDead below be matched with Assert.Same.
        GlobalEvents.It.events.addEventListener("OnCharDead", e => dead = ((HEventWithParams)e).paras[0]);

        // A skill is running when death comes, yet the owner log shows "dead" with no "skill"
        // entry, so death ends the skill without reporting it as finished.
        c.GetSkillCtrl().AddSkill(new VeldaVel.Skill.Skill());
        c.OnDead();
        Frames(2);

        Assert.Same(c, dead);
        Assert.Equal(new[] { "init", "dead" }, owner.log);
        // After the two frames the death clip is playing, and the owner has still received both
        // per-frame calls each frame.
        Assert.Equal("dead", DemoScene.PlayingClip(c));
        Assert.Equal(2, owner.updates);
        Assert.Equal(2, owner.lates);

        // The scene's monsters have no owner.
        main.monsters[0].OnDead();
        Assert.Same(main.monsters[0], dead);

        // A character with no core yet can be hit and killed.
        GameChar bare = Char("bare", new Vector3(5, 0, 0));
        bare.OnBeAttacked(c);
        bare.OnDead();
        Assert.Same(bare, dead);
    }

    [Fact]
    public void AnAddedSkillEndsAndTellsTheOwnerUnlessStoppedOrFrozen()
    {
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        var owner = new Owner();
        c.SetCharOwner(owner);
        c.Init();
        c.ChangeModel(c.transform.Find("model"));
        var skills = c.GetSkillCtrl();

        skills.AddSkill(new VeldaVel.Skill.Skill());
        // Two adds, one of them null, yield a single "skill " entry whose id renders as empty
        // text; afterwards no skill is in progress.
        skills.AddSkill(null);
        Frames(1);
        Assert.Equal(new[] { "init", "skill " }, owner.log);
        Assert.False(skills.IsDoingSkill());

        skills.AddSkill(new VeldaVel.Skill.Skill());
        // Stopping the skill, and later adding the freeze state, each keep the skill from
        // reporting its end: the owner log is unchanged after these frames.
        skills.Stop();
        Frames(1);
        skills.AddSkill(new VeldaVel.Skill.Skill());
        c.GetStateCtrl().AddState(enumCharState.CharState_BeAttackFreeze);
        Frames(1);
        // No factory is set, so nothing starts, forbidden or not.
        c.GetStateCtrl().AddState(enumCharState.CharState_CanNotCharStartInitiativeSkill);
        skills.StartSkillEx(1);
        Frames(1);
        Assert.Equal(new[] { "init", "skill " }, owner.log);
        Assert.False(skills.IsDoingSkill());

        // Adding a state already held does not enter it again.
        skills.AddSkill(new VeldaVel.Skill.Skill());
        c.GetStateCtrl().AddState(enumCharState.CharState_BeAttackFreeze);
        Frames(1);
        // Because the held freeze is not re-entered, this skill finishes within the frame and its
        // end reaches the owner as a second entry.
        Assert.Equal(new[] { "init", "skill ", "skill " }, owner.log);
    }

    [Fact]
    public void CountedStatesStopMovesAndFreezeTheClip()
    {
        GameChar c = Char("hero", Vector3.zero);
        StateController states = c.GetStateCtrl();
        MoveController move = c.GetMoveCtrl();
        move.MoveTo(new Vector3(0, 0, 10));
        Frames(3);
        float z = c.transform.position.z;
        Assert.True(z > 0.1f);

        // States are counted: two adds and one remove still leave CanNotMove held, which halts the
        // move already under way and ignores the next MoveTo.
        states.AddState(enumCharState.CharState_CanNotMove);
        states.AddState(enumCharState.CharState_CanNotMove);
        states.RemoveState(enumCharState.CharState_CanNotMove);
        Assert.False(move.IsMoving());
        move.MoveTo(new Vector3(0, 0, 10));
        Frames(3);
        Assert.Equal(z, c.transform.position.z);
        // The second remove brings the count to zero, and a fresh MoveTo moves the character
        // again.
        states.RemoveState(enumCharState.CharState_CanNotMove);
        move.MoveTo(new Vector3(0, 0, 10));
        Frames(3);
        Assert.True(c.transform.position.z > z + 0.1f);

        Animation anim = c.GetAnimation();
        AnimationState clip = anim["run"];
        // Freeze holds the running clip's time still while held; removing it lets time advance
        // again.
        states.AddState(enumCharState.CharState_Freeze);
        float t = clip.time;
        Frames(3);
        Assert.Equal(t, clip.time);
        states.RemoveState(enumCharState.CharState_Freeze);
        Frames(3);
        Assert.True(clip.time > t);
    }

    [Fact]
    public void AHitMonsterFreezesForHalfASecond()
    {
        GameChar monster = Char("monster", Vector3.zero);
        monster.GameChar_ARPG_InitAI();
        GameChar hero = Char("hero", new Vector3(0, 0, 50));
        StateController states = monster.GetStateCtrl();

        monster.OnBeAttacked(hero);
        Frames(1);
        Assert.True(states.IsState(enumCharState.CharState_BeAttackFreeze));
        Assert.Equal("abs", DemoScene.PlayingClip(monster));
        // Thirteen frames are about 0.43 s at the default step, still inside the half second; four
        // more make about 0.57 s, past it, and the state has gone.
        Frames(12);
        Assert.True(states.IsState(enumCharState.CharState_BeAttackFreeze));
        Frames(4);
        Assert.False(states.IsState(enumCharState.CharState_BeAttackFreeze));
    }

    [Fact]
    public void SidesDeathAndRangeDecideTheNearestEnemy()
    {
        // Around the monster at the origin: an ally on side 1 at distance 1, a dead character at
        // 2, one 5 up and 3 ahead (flat 3, true distance about 5.83), one at 4 and one at 10.
        GameChar monster = Char("monster", Vector3.zero);
        monster.GameChar_ARPG_InitAI();
        Char("ally", new Vector3(1, 0, 0)).GetFightCtrl().SetSide(1);
        GameChar dead = Char("dead", new Vector3(0, 0, 2));
        dead.GetFightCtrl().SetHP(0);
        GameChar high = Char("high", new Vector3(0, 5, 3));
        GameChar edge = Char("edge", new Vector3(4, 0, 0));
        Char("far", new Vector3(10, 0, 0));
        var core = (AICoreControl)monster.GetCoreCtrl();

        // The radius is flat and includes its edge; the nearest is measured in 3D.
        Assert.Equal(5, SearchTarget.SearchTargets(Vector3.zero, 4).Length);
        // Within 4 the ally is on the same side and the dead one is dead, so the nearest living
        // enemy by true distance is edge at 4 rather than high at 5.83; a radius of 3.5 drops edge
        // and leaves high.
        Assert.Same(edge, SearchTarget.SearchEnemyNearest(monster, 4));
        Assert.Same(high, SearchTarget.SearchEnemyNearest(monster, 3.5f));
        Assert.True(dead.GetFightCtrl().IsDead());
        Assert.False(monster.GetFightCtrl().IsEnemy(monster.GetFightCtrl()));
        // Attack range reaches the dead character at 2 but not edge at 4.
        Assert.True(core.IsInAttackRange(dead));
        Assert.False(core.IsInAttackRange(edge));

        // The idle AI looks once a second and takes the nearest living enemy.
        Frames(31);
        Assert.Same(edge, core.GetAttackTarget());
    }

    [Fact]
    public void RoundCoresMoveAtSixteenAndEachChangeGivesItsCore()
    {
        GameChar a = Char("a", Vector3.zero);
        a.GameChar_RRPG_Init();
        GameChar b = Char("b", new Vector3(10, 0, 0));
        b.GameChar_RRPGAI_Init();
        a.GetMoveCtrl().MoveTo(new Vector3(0, 0, 100));
        b.GetMoveCtrl().MoveTo(new Vector3(10, 0, 100));

        // Fifteen frames are half a second, so moving at 16 units a second puts both the
        // player-style and the AI round cores near z 8.
        Frames(15);
        Assert.InRange(a.transform.position.z, 7.9f, 8.1f);
        Assert.InRange(b.transform.position.z, 7.9f, 8.1f);
        Assert.IsType<RoundAICoreControl>(a.GetCoreCtrl());
        Assert.IsType<RoundAICoreControl>(b.GetCoreCtrl());
        // The RRPGAI setup puts its character on side 1.
        Assert.Equal(1, b.GetFightCtrl().GetSide());

        // Each change installs a core of the expected type; after switching back to the round AI
        // core the character keeps moving at the same rate and reaches z near 16.
        a.ChangeToEmptyCore();
        Assert.IsType<CoreControl>(a.GetCoreCtrl());
        a.ChangeToRoleCore();
        Assert.IsType<RoleCoreControl>(a.GetCoreCtrl());
        a.ChangeToRAICore();
        Assert.IsType<RoundAICoreControl>(a.GetCoreCtrl());
        Frames(15);
        Assert.InRange(a.transform.position.z, 15.9f, 16.1f);
    }

    [Fact]
    public void InitAndChangeModelBuildTheCharacter()
    {
        new GameObject("pump").AddComponent<UpdateScript>();
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        // Added before the model swap; the test expects the swap to remove it.
        c.gameObject.AddComponent<CharacterController>();
        Assert.Same(c.transform.Find("modelroot"), c.modelRoot);
        var owner = new Owner();
        c.SetCharOwner(owner);
        c.Init();
        GameChar d = DemoScene.MakeChar("other", Vector3.zero);
        d.Init();
        // Instance ids are handed out in Init order, one apart.
        Assert.Equal(c.nInstantID + 1, d.nInstantID);
        Assert.Equal("GameChar", c.tag);
        Assert.Equal(new[] { "init" }, owner.log);
        Assert.Contains(c, Chars());
        int calls = 0;
        c.AddModelChangeHandler((g, m) => calls++);

        Transform model = c.transform.Find("model");
        // The character's own model reads as 1 high and receives an IsRendered component.
        c.ChangeModel(model);
        Assert.Equal(1f, c.modelHeight);
        Assert.NotNull(model.GetComponent<IsRendered>());
        Transform other = DemoScene.MakeChar("donor", Vector3.zero).transform.Find("model");
        GameObject head = new GameObject("head");
        head.transform.parent = other;
        // The donor model carries a skinned head whose bounds are 3 tall around the origin, so
        // they reach up to 1.5, the height expected after the swap.
        head.AddComponent<SkinnedMeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(1, 3, 1));
        other.parent = c.modelRoot;
        c.ChangeModel(other, "knight");
        // The handler has not run yet: the swap completes later, not inside ChangeModel.
        Assert.Equal(0, calls);

        // A short wall-clock wait plus two frames lets the pending swap finish; then the handler
        // has run once, the old model is destroyed and the controller removed.
        Thread.Sleep(5);
        Frames(2);
        Assert.Equal(1, calls);
        Assert.False(model);
        Assert.Null(c.GetComponent<CharacterController>());
        Assert.Equal(1.5f, c.modelHeight);
        Assert.NotNull(head.GetComponent<IsRendered>());
        Assert.Equal("knight", c.strModelName);
        Assert.Equal("standby", DemoScene.PlayingClip(c));
        // FindNode resolves names among the model's transforms, with "root" giving the new model
        // itself; an unknown name returns the character's own transform rather than null.
        Assert.Same(head.transform, c.FindNode("head"));
        Assert.Same(other, c.FindNode("root"));
        Assert.Same(c.transform, c.FindNode("no such node"));
    }

    /// <summary>
    /// Records which character it is attached to and counts its per-frame updates.
    /// </summary>
    class Hat : BaseCharAttach
    {
        public int updates;
        public GameChar on;
        public override void Attach(GameChar c) { on = c; }
        public override void Detach() { on = null; }
        public override void Update() { updates++; }
    }

    [Fact]
    public void AttachesUpdateShowHidesLayersSpreadAndDestroyCleansUp()
    {
        WriteData("effects/core_fx", "core_fx GameObject\n");
        GameChar c = Char("hero", Vector3.zero);
        new GameObject("pump").AddComponent<CommonTaskDriver>();
        var a = new Hat();
        var b = new Hat();
        c.Attach("hat", a);
        Frames(2);
        // Attaching under a name already in use replaces the old attach: it is detached, its count
        // stops at 2, and the new one is updated from then on.
        c.Attach("hat", b);
        Frames(1);
        Assert.Null(a.on);
        Assert.Same(c, b.on);
        Assert.Same(b, c.GetAttach("hat"));
        Assert.Equal(2, a.updates);
        Assert.Equal(1, b.updates);
        // Detach clears the name and stops updates, so b stays at one.
        c.Detach("hat");
        Frames(1);
        Assert.Null(c.GetAttach("hat"));
        Assert.Null(b.on);
        Assert.Equal(1, b.updates);

        // Show toggles the character's active flag; SetLayer reaches the character, its model and
        // the model root.
        c.Show(false);
        Assert.False(c.gameObject.activeSelf);
        c.Show(true);
        Assert.True(c.gameObject.activeSelf);
        c.SetLayer(5);
        Assert.Equal(5, c.gameObject.layer);
        Assert.Equal(5, c.GetModel().gameObject.layer);
        Assert.Equal(5, c.modelRoot.gameObject.layer);

        // The effect plays at the "root" node with a 100-second life, so within this test only the
        // character's destruction can remove it.
        c.GetEffectCtrl().PlayOnceEffect("core_fx", "root", 100f);
        Frames(3);
        GameObject fx = GameObject.Find("core_fx(Clone)");
        Assert.NotNull(fx);
        // Destroying the character's GameObject unregisters it from CharacterManager and takes the
        // effect with it within one frame.
        UnityEngine.Object.Destroy(c.gameObject);
        Frames(1);
        Assert.DoesNotContain(c, Chars());
        Assert.False(fx);
    }

    /// <summary>
    /// Fire has a description and Ice does not, so both lookups are tested.
    /// </summary>
    enum Kind
    {
        [Description("fire ball")] Fire,
        Ice,
    }

    class Receiver : MonoBehaviour
    {
        public int calls;
        void Ping() { calls++; }
    }

    [Fact]
    public void DataHelpersParseConvertAndQueue()
    {
        // A member with a description is matched by that text under the given comparison, one
        // without by its name; "Fire" throws in ordinal mode because Fire is found only through
        // its description.
        Assert.Equal(Kind.Fire, EnumUtils.GetEnum<Kind>("FIRE BALL", StringComparison.OrdinalIgnoreCase));
        Assert.Equal(Kind.Ice, EnumUtils.GetEnum<Kind>("Ice", StringComparison.Ordinal));
        Assert.Equal("fire ball", EnumUtils.GetString(Kind.Fire));
        Assert.Throws<ArgumentException>(() => EnumUtils.GetEnum<Kind>("Fire", StringComparison.Ordinal));

        // ForceBool ignores surrounding spaces and case and accepts "on", "1" and "true"; other
        // text, such as "yes", is false.
        Assert.True(GeneralUtils.ForceBool(" On "));
        Assert.True(GeneralUtils.ForceBool("1"));
        Assert.True(GeneralUtils.ForceBool("TRUE"));
        Assert.False(GeneralUtils.ForceBool("yes"));

        var doc = new XmlDocument();
        doc.LoadXml("<e n=\"7\" bad=\"x\" v=\"1,2.5,3\" two=\"1,2\"/>");
        XmlNode e = doc.DocumentElement;
        // Attribute readers return the default when the value does not parse, and a vector needs
        // all three comma-separated parts, so "1,2" falls back.
        Assert.Equal(7, Xml.GetAttribute(e, "n", 0));
        Assert.Equal(4, Xml.GetAttribute(e, "bad", 4));
        Assert.Equal(new Vector3(1, 2.5f, 3), Xml.GetAttributeVector3(e, "v", Vector3.zero));
        Assert.Equal(Vector3.one, Xml.GetAttributeVector3(e, "two", Vector3.one));

        // Enqueue returns the item's position; after a dequeue, enumeration and the indexer both
        // start from the new head, so "c" is at 1.
        var q = new QueueList<string>();
        Assert.Equal(0, q.Enqueue("a"));
        Assert.Equal(1, q.Enqueue("b"));
        Assert.Equal("a", q.Dequeue());
        q.Enqueue("c");
        Assert.Equal(new[] { "b", "c" }, new List<string>(q));
        Assert.Equal("c", q[1]);
        Assert.Equal(2, q.Count);

        string file = Path.Combine(DataPath, "core", "sure", "x.txt");
        // SurePath takes a file path and creates its missing directories, not the file.
        PathUtil.SurePath(file);
        Assert.True(Directory.Exists(Path.GetDirectoryName(file)));

        ABUrlDB db = Singleton<ABUrlDB>.It;
        // Full URLs are cached, so asking twice returns the same string instance; an unknown full
        // URL maps back to an empty string.
        string full = db.UrlToFullUrl("core/db");
        Assert.Same(full, db.UrlToFullUrl("core/db"));
        Assert.EndsWith("/UData/core/db", full);
        Assert.Equal("core/db", db.FullUrlToUrl(full));
        Assert.Equal(string.Empty, db.FullUrlToUrl("file:///nowhere"));
    }

    [Fact]
    public void SceneHelpersPickTurnSendAndFollow()
    {
        // Centered at y 1 and 2 tall, so the box's top is at 2.
        GameObject box = new GameObject("box");
        box.transform.position = new Vector3(0, 1, 0);
        box.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
        // Over the box the height is its top plus 0.01, giving 2.01; with nothing below, the
        // result is 0.
        Assert.Equal(2.01f, Pick.GetHeight(1, 1), 3);
        Assert.Equal(0f, Pick.GetHeight(10, 10));

        Transform turner = new GameObject("turner").transform;
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            // Turning a step each frame for 60 frames toward (5, 3, 0) from the origin ends facing
            // +x, yaw 90, with no pitch even though the target is higher.
            Turn.TurnUpdate(turner, new Vector3(5, 3, 0));
        }
        Assert.Equal(90f, turner.eulerAngles.y, 0);
        Assert.Equal(0f, turner.eulerAngles.x, 3);
        // With arguments (0, 1) Atan returns π/2, so it takes them in the reverse order of
        // Mathf.Atan2(y, x), which would give 0.
        Assert.Equal(Mathf.PI / 2, Turn.Atan(0, 1), 4);

        Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
        // A missing method or object is ignored without an exception; only the one real Ping
        // arrives.
        TransformUtil.SendObjectMessage("receiver", "Ping");
        TransformUtil.SendObjectMessage("receiver", "Pong");
        TransformUtil.SendObjectMessage("nobody", "Ping");
        Assert.Equal(1, receiver.calls);

        GameObject target = new GameObject("target");
        FollowTargetTransform follow = new GameObject("follower").AddComponent<FollowTargetTransform>();
        follow._target = target.transform;
        target.transform.position = new Vector3(3, 0, 4);
        Frames(1);
        Assert.Equal(new Vector3(3, 0, 4), follow.transform.position);
        // Once the target is destroyed the FollowTargetTransform component removes itself, while
        // its GameObject stays.
        UnityEngine.Object.Destroy(target);
        Frames(2);
        Assert.False(follow);
        Assert.True(follow.gameObject);
    }
}
