using Game.CharState;
using UnityEngine;
using VeldaVel.Base.AI;
using Xunit;

public class AITests : SceneTest
{
    class Owner : ICharOwner
    {
        public Vector3 pos;
        public int dead;
        public void OnInitOver() { }
        public Vector3 GetCharBattlePos() { return pos; }
        public void PostSkill(object skillID) { }
        public void OnDead() { dead++; }
        public void Update() { }
        public void LateUpdate() { }
    }

    static GameChar Char(string name, Vector3 p)
    {
        GameChar c = DemoScene.MakeChar(name, p);
        c.Init();
        c.ChangeModel(c.transform.Find("model"));
        return c;
    }

    static GameChar Player(Vector3 p)
    {
        GameChar c = Char("player", p);
        c.GameChar_InitRole();
        return c;
    }

    static GameChar Monster(Vector3 p)
    {
        GameChar c = Char("monster", p);
        c.GameChar_ARPG_InitAI();
        return c;
    }

    static GameChar Round(Vector3 p, GameChar enemy)
    {
        GameChar c = Char("round", p);
        c.ChangeToRAICore();
        c.GetFightCtrl().SetSide(1);
        c.SetCharOwner(new Owner());
        RCore(c).AttackTarget(enemy.gameObject);
        return c;
    }

    static AICoreControl Core(GameChar c) { return (AICoreControl)c.GetCoreCtrl(); }
    static RoundAICoreControl RCore(GameChar c) { return (RoundAICoreControl)c.GetCoreCtrl(); }
    static BaseSpeciality Spec(GameChar c) { return c.GetCoreCtrl().GetSpeciality(); }
    static string Clip(GameChar c) { return DemoScene.PlayingClip(c); }
    static bool Moving(GameChar c) { return c.GetMoveCtrl().IsMoving(); }
    static bool Frozen(GameChar c) { return c.GetStateCtrl().IsState(enumCharState.CharState_BeAttackFreeze); }
    static float Dist(GameChar a, GameChar b) { return (a.transform.position - b.transform.position).magnitude; }

    static void Sec(float seconds)
    {
        Frames((int)System.Math.Round(seconds * 30));
    }

    /// <summary>
    /// The cosine of the angle between the character's facing and the way to the point.
    /// </summary>
    static float Facing(GameChar c, Vector3 p)
    {
        Vector3 to = p - c.transform.position;
        to.y = 0;
        Vector3 f = c.transform.rotation * new Vector3(0, 0, 1);
        return f.x * to.normalized.x + f.z * to.normalized.z;
    }

    /// <summary>
    /// Plays frames until the condition holds, at most the given seconds; tells whether it held.
    /// </summary>
    static bool Until(System.Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 30; i++)
        {
            if (condition())
                return true;
            Frames(1);
        }
        return condition();
    }

    // Job 11: the scene's monsters, brought to life by MonoMain, find the player, watch it, trace it
    // and stop within attack range.
    [Fact]
    public void TheScenesMonstersFindWatchAndTraceThePlayer()
    {
        MonoMain main = DemoScene.Build();
        Frames(1);
        GameChar player = main.player;
        foreach (GameChar m in main.monsters)
        {
            Spec(m).WatchToWalkAround = 0;
            Spec(m).WatchToTraceFactor = 100;
        }

        Sec(2.5f);
        foreach (GameChar m in main.monsters)
        {
            Assert.Same(player, Core(m).GetAttackTarget());
            Assert.True(Facing(m, player.transform.position) > 0.8f);
            Assert.False(Moving(m));
        }
        float[] start = { Dist(main.monsters[0], player), Dist(main.monsters[1], player) };
        Sec(2f);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("run", Clip(main.monsters[i]));
            Assert.True(Dist(main.monsters[i], player) < start[i] - 0.5f);
        }
        Sec(8f);
        foreach (GameChar m in main.monsters)
        {
            Assert.True(Dist(m, player) <= 3f);
            Assert.Equal("standby", Clip(m));
        }
    }

    // Job 11: idle wandering goes +x +z and back to idle; the search takes only a live enemy within 30.
    [Fact]
    public void AnIdleMonsterWandersAndSearchesForLiveEnemiesOnly()
    {
        GameChar m = Monster(Vector3.zero);
        Char("ally", new Vector3(0, 0, -2)).GetFightCtrl().SetSide(1);
        Player(new Vector3(0, 0, -3)).GetFightCtrl().SetHP(0);
        Player(new Vector3(-31, 0, 0));

        Assert.True(Until(() => Moving(m), 20));
        Assert.Null(Core(m).GetAttackTarget());
        Frames(10);
        Assert.Equal("run", Clip(m));
        Vector3 p = m.transform.position;
        Assert.True(p.x > 0 && p.z > 0);
        Assert.True(Until(() => !Moving(m), 10));
        Frames(2);
        Assert.Equal("standby", Clip(m));

        GameChar enemy = Player(m.transform.position + new Vector3(0, 0, -29));
        Sec(1.2f);
        Assert.Same(enemy, Core(m).GetAttackTarget());
    }

    // Job 11: the watch turns to the target; a turn-around (which cannot advance without a
    // CharacterController) is cut off after 2.5 s and the watch goes on.
    [Fact]
    public void AWatchTurnsToTheTargetAndTurnsAroundForAWhile()
    {
        GameChar m = Monster(Vector3.zero);
        GameChar player = Player(new Vector3(0, 0, -6));
        Spec(m).WatchToWalkAround = 100;

        Sec(3.5f);
        Assert.True(Facing(m, player.transform.position) > 0.9f);
        Assert.False(Moving(m));
        Sec(1f);
        Assert.True(Moving(m));
        Assert.Equal("run", Clip(m));
        Sec(2.5f);
        Assert.False(Moving(m));
        Assert.Equal("standby", Clip(m));

        // With the target gone the watch ends, and the monster wanders again.
        Object.Destroy(player.gameObject);
        Assert.True(Until(() => Moving(m), 11));
    }

    // Job 11: a watch that never rolls a trace traces after 10 s; the trace times out after
    // fTraceTimeout and the monster watches again.
    [Fact]
    public void ATraceTimesOutBackToWatching()
    {
        GameChar m = Monster(Vector3.zero);
        GameChar player = Player(new Vector3(0, 0, 20));
        Spec(m).WatchToWalkAround = 0;
        Spec(m).WatchToTraceFactor = 0;

        Sec(10.5f);
        Assert.False(Moving(m));
        Sec(1f);
        Assert.Equal("run", Clip(m));
        Sec(2f);
        float z = m.transform.position.z;
        Assert.InRange(z, 3.5f, 4.5f);
        Sec(2f);
        Assert.False(Moving(m));
        Assert.Equal(z, m.transform.position.z);

        // With the trace as its own combat state, the chase goes on after the timeout.
        GameChar t = Monster(new Vector3(10, 0, 0));
        Core(t).SetCombatState(AIState.enumAIState.AIState_TraceTarget);
        Core(t).AttackTarget(player.gameObject);
        Core(t).TraceCurTarget();
        Sec(2.5f);
        Assert.True(Moving(t));
    }

    // Job 11: in range the attack waits for the prepare time (it faces the target when it
    // strikes), then for the attack interval, and out of range it traces only after the interval.
    [Fact]
    public void AnAttackWaitsForItsPrepareTimeAndItsInterval()
    {
        GameChar m = Monster(Vector3.zero);
        GameChar player = Player(new Vector3(0, 0, 2));
        Spec(m).AttackPrepareTime = 1;

        Sec(4.5f);
        player.transform.position = new Vector3(2, 0, 0);
        Sec(0.3f);
        Assert.True(Facing(m, player.transform.position) < 0.5f);
        Sec(0.5f);
        Assert.True(Facing(m, player.transform.position) > 0.99f);

        player.transform.position = new Vector3(0, 0, -2);
        Sec(5.4f);
        Assert.True(Facing(m, player.transform.position) < 0.5f);
        Sec(0.6f);
        Assert.True(Facing(m, player.transform.position) > 0.99f);

        player.transform.position = new Vector3(0, 0, -8);
        Sec(4.5f);
        Assert.False(Moving(m));
        Sec(0.8f);
        Assert.True(Moving(m));
    }

    // Job 11: a hit freezes the monster for 0.5 s (no move, no turn, clip "abs"), then it goes
    // back to watching its target.
    [Fact]
    public void AHitFreezesTheMonsterThenItFightsOn()
    {
        GameChar m = Monster(Vector3.zero);
        GameChar player = Player(new Vector3(0, 0, -6));
        Sec(1.2f);
        Assert.Same(player, Core(m).GetAttackTarget());

        m.OnBeAttacked(player);
        m.transform.rotation = Quaternion.identity;
        Sec(0.4f);
        Assert.True(Frozen(m));
        Assert.False(Moving(m));
        Assert.Equal("abs", Clip(m));
        Assert.True(Facing(m, player.transform.position) < -0.99f);
        Sec(0.2f);
        Assert.False(Frozen(m));
        Sec(1f);
        Assert.True(Facing(m, player.transform.position) > 0.9f);
        Assert.False(Moving(m));
        Assert.Equal("standby", Clip(m));
    }

    // Job 11: a dead monster plays "dead", tells its owner, takes no target, and its body is
    // removed after 10 s.
    [Fact]
    public void ADeadMonstersBodyIsRemovedAfterTenSeconds()
    {
        GameChar m = Monster(Vector3.zero);
        Player(new Vector3(0, 0, 2));
        Owner owner = new Owner();
        m.SetCharOwner(owner);
        m.GetFightCtrl().SetHP(0);
        m.OnDead();

        Frames(1);
        Assert.Equal("dead", Clip(m));
        Assert.Equal(1, owner.dead);
        Sec(9.6f);
        Assert.True(m);
        Assert.Null(Core(m).GetAttackTarget());
        Sec(0.5f);
        Assert.False(m);
        Assert.Null(GameObject.Find("monster"));
    }

    // Job 11: on the example's ground, FollowTarget walks the character through its NavMeshAgent
    // to 2 units short of the target, playing "run" while the agent moves and "standby" once it stops.
    [Fact]
    public void AFollowerWalksThroughItsNavMeshAgent()
    {
        DemoScene.Ground();
        GameChar m = Monster(Vector3.zero);
        m.gameObject.AddComponent<NavMeshAgent>();
        GameChar player = Player(new Vector3(0, 0, 10));
        m.FollowTarget(player.transform);

        Sec(3f);
        Assert.InRange(m.transform.position.z, 2.8f, 3f);
        Assert.Equal("run", Clip(m));
        Sec(6f);
        Assert.Equal(8f, m.transform.position.z, 3);
        Assert.Equal("standby", Clip(m));
    }

    // Job 12: the round AI traces to within 1.5 of its target, attacks, and jumps back to the
    // battle position its owner gives, still facing the target; then it waits.
    [Fact]
    public void TheRoundAIMeleeAttacksAndJumpsBackToItsBattlePosition()
    {
        GameChar enemy = Player(new Vector3(0, 0, 6));
        GameChar c = Char("round", Vector3.zero);
        Owner owner = new Owner { pos = new Vector3(1, 0, -1) };
        c.SetCharOwner(owner);
        c.GameChar_RRPGAI_Init();
        RCore(c).SetCombatState(AIState.enumAIState.RAIState_MeleeTraceTarget);
        RCore(c).AttackTarget(enemy.gameObject);
        RCore(c).SetCombatState(AIState.enumAIState.RAIState_CombatWait);

        float closest = 99;
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            closest = Mathf.Min(closest, Dist(c, enemy));
        }
        Assert.InRange(closest, 1.4f, 1.5f);
        Assert.True((c.transform.position - owner.pos).magnitude < 0.01f);
        Assert.True(Facing(c, enemy.transform.position) > 0.9f);
        Assert.True(Until(() => Moving(c), 10));
    }

    // Job 12: the stay-attack faces the target at once and goes back to waiting, where the wait
    // starts a sidestep (which cannot advance without a CharacterController).
    [Fact]
    public void TheRoundAIStayAttackFacesTheTargetAndWaitsAgain()
    {
        GameChar enemy = Player(new Vector3(3, 0, 0));
        GameChar c = Round(Vector3.zero, enemy);
        Frames(1);
        RCore(c).ChangeState(AIState.enumAIState.RAIState_AttackTarget);

        Frames(1);
        Assert.True(Facing(c, enemy.transform.position) > 0.99f);
        Assert.True(Until(() => Moving(c), 10));
        Frames(1);
        Assert.Equal("run", Clip(c));

        // With its target gone the wait takes no sidestep, and nothing throws.
        GameChar lone = Round(new Vector3(0, 0, 10), Player(new Vector3(3, 0, 10)));
        Object.Destroy(RCore(lone).GetAttackTarget().gameObject);
        Assert.DoesNotContain("Exception", LoggedFrames(300));
        Assert.False(Moving(lone));
    }

    // Job 12: do-action waits for the action clip to end, then enters the combat state.
    [Fact]
    public void TheRoundAIDoActionWaitsForTheClip()
    {
        GameChar enemy = Player(new Vector3(0, 0, 4));
        GameChar c = Round(Vector3.zero, enemy);
        Assert.True(Until(() => Moving(c), 10));
        c.GetAnimCtrl().PlayAnim("attack1", 1f);
        RCore(c).ChangeState(AIState.enumAIState.RAIState_DoAction);
        RCore(c).SetCombatState(AIState.enumAIState.RAIState_MeleeTraceTarget);

        Sec(0.8f);
        Assert.Equal("attack1", Clip(c));
        Assert.False(Moving(c));
        Sec(0.5f);
        Assert.True(c.transform.position.z > 0.2f);
    }

    // Job 12: a hit in the combat wait stops the sidestep and freezes the character for 0.5 s;
    // then it waits again and sidesteps, where it stands.
    [Fact]
    public void AHitFreezesTheRoundAIThenItWaitsAgain()
    {
        GameChar enemy = Player(new Vector3(0, 0, 4));
        GameChar c = Round(Vector3.zero, enemy);
        Assert.True(Until(() => Moving(c), 10));

        c.OnBeAttacked(enemy);
        Frames(1);
        Assert.True(Frozen(c));
        Assert.False(Moving(c));
        Assert.Equal("abs", Clip(c));
        Sec(0.5f);
        Assert.False(Frozen(c));
        Assert.True(Until(() => Moving(c), 10));
        Assert.Equal(Vector3.zero, c.transform.position);
    }
}
