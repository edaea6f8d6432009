/*
 * Drives characters through moves, jumps and orbits, the choice of state clip, timed one-shot
 * clips, anim-config events and the player's input handling, then checks positions, facing and
 * playing clips after set numbers of frames. At the default step 30 frames make a second, so most
 * counts land just before or just after a timed boundary; a second argument to Frames sets the
 * step, as the jump trace in 0.05 s steps shows. Config files are written with WriteData before a
 * character plays them.
 */
using Game.CharState;
using UnityEngine;
using VeldaVel.MyCamera;
using VeldaVel.Res;
using VeldaVel.Scene;
using VeldaVel.Struct;
using VeldaVel.TEvent;
using Xunit;

/// <summary>
/// Movement (job 7), the animation choice (9), animation configs and their events (10) and the
/// player's control (20).
/// </summary>
public class MotionTests : SceneTest
{
    /// <summary>
    /// The optional bone is placed under the model before Init and ChangeModel, so FindNode and
    /// bone-placed effects can find it.
    /// </summary>
    static GameChar Hero(Vector3 position, string bone = null)
    {
        GameChar c = DemoScene.MakeChar("hero", position);
        Transform model = c.transform.Find("model");
        if (bone != null)
        {
            Transform b = new GameObject(bone).transform;
            b.parent = model;
            b.localPosition = new Vector3(0, 1.5f, 0.5f);
        }
        c.Init();
        c.ChangeModel(model);
        return c;
    }

    /// <summary>
    /// A box 1 unit thick centered half a unit below top, so its upper face is exactly at top.
    /// </summary>
    static void Ground(float top)
    {
        GameObject ground = new GameObject("ground");
        ground.transform.position = new Vector3(0, top - 0.5f, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
    }

    // The framework's pump, as MonoMain adds it.
    static void Pump()
    {
        GameObject anchor = new GameObject("Anchor");
        anchor.AddComponent<CommonTaskDriver>();
        anchor.AddComponent<CoroutineDriver>();
    }

    /// <summary>
    /// Compares vectors by distance rather than exactly, within 0.01 unless told otherwise.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float eps = 0.01f)
    {
        Assert.True((want - got).magnitude < eps, "want " + want + " got " + got);
    }

    static Vector3 Forward(Component c)
    {
        return c.transform.rotation * Vector3.forward;
    }

    [Fact]
    public void MoveToWalksOnTheRaisedGroundFacingTheTargetAndStopsOnIt()
    {
        Ground(1f);
        GameChar c = Hero(Vector3.zero);
        // Target at (3, 0, 4): distance 5, direction (0.6, 0, 0.8).
        c.GetMoveCtrl().MoveTo(new Vector3(3, 0, 4));

        // Half a second gives a 1-unit advance, a speed of 2 a second, standing 0.01 above the
        // ground's top at 1.
        Frames(15);
        Vector3 p = c.transform.position;
        Assert.Equal(1.01f, p.y, 3);
        Near(new Vector3(0.6f, 1.01f, 0.8f), p);
        Near(new Vector3(0.6f, 0, 0.8f), Forward(c), 0.05f);
        Assert.True(c.GetMoveCtrl().IsMoving());

        // Seventy-seven frames in all are about 2.57 s, enough for the 5 units, so the move has
        // ended on the target at ground height.
        Frames(62);
        Near(new Vector3(3, 1.01f, 4), c.transform.position, 1e-5f);
        Assert.False(c.GetMoveCtrl().IsMoving());
    }

    [Fact]
    public void AForbiddingStateOrDeathStopsAMoveAndRefusesNewOnes()
    {
        GameChar c = Hero(Vector3.zero);
        MoveController move = c.GetMoveCtrl();
        StateController states = c.GetStateCtrl();
        // Each blocking state is added mid-move: the character halts, refuses a new target, and
        // does not resume either move once the state is removed.
        foreach (enumCharState s in new[] { enumCharState.CharState_CanNotMove, enumCharState.CharState_BeAttackFreeze, enumCharState.CharState_BeAttackRaise })
        {
            move.MoveTo(c.transform.position + new Vector3(0, 0, 5));
            Frames(3);
            states.AddState(s);
            Vector3 at = c.transform.position;
            move.MoveTo(new Vector3(-5, 0, 0));
            Frames(3);
            Assert.Equal(at, c.transform.position);
            Assert.False(move.IsMoving());
            states.RemoveState(s);
            Frames(3);
            Assert.Equal(at, c.transform.position);
        }

        move.MoveTo(new Vector3(0, 0, -5));
        Frames(3);
        // Zero HP stops and refuses moves in the same way.
        c.GetFightCtrl().SetHP(0);
        Vector3 last = c.transform.position;
        move.MoveTo(new Vector3(5, 0, 0));
        Frames(3);
        Assert.Equal(last, c.transform.position);
        Assert.False(move.IsMoving());
    }

    [Fact]
    public void JumpToRisesToItsHeightAtHalfTimeThenFallsAndLandsOnTime()
    {
        GameChar c = Hero(Vector3.zero);
        // Target 4 units away, apex height 2, duration 1 s.
        c.GetMoveCtrl().JumpTo(new Vector3(4, 0, 0), 2f, 1f);

        // 4 units in 1 s: 1 unit and half the height at a quarter of the time.
        Frames(5, 0.05f);
        Near(new Vector3(1, 1, 0), c.transform.position);
        Frames(5, 0.05f);
        Near(new Vector3(2, 2, 0), c.transform.position);
        Frames(5, 0.05f);
        Near(new Vector3(3, 1, 0), c.transform.position);
        // Twenty-two steps of 0.05 make 1.1 s, past the duration, so the character sits exactly on
        // the target and the move has ended.
        Frames(7, 0.05f);
        Assert.Equal(new Vector3(4, 0, 0), c.transform.position);
        Assert.False(c.GetMoveCtrl().IsMoving());

        // A target closer than 0.1 is no jump; no time means 0.1 s.
        c.GetMoveCtrl().JumpTo(new Vector3(4.05f, 0, 0), 1f, 1f);
        Assert.False(c.GetMoveCtrl().IsMoving());
        // With zero time the jump lasts 0.1 s: one 0.05 step is halfway, 4.5 along at the full
        // height 1, and the next lands on the target.
        c.GetMoveCtrl().JumpTo(new Vector3(5, 0, 0), 1f, 0f);
        Frames(1, 0.05f);
        Near(new Vector3(4.5f, 1, 0), c.transform.position);
        Frames(1, 0.05f);
        Assert.Equal(new Vector3(5, 0, 0), c.transform.position);
    }

    [Fact]
    public void OrbitingWithoutACharacterControllerHoldsStillUntilStop()
    {
        GameChar c = Hero(Vector3.zero);
        GameChar target = DemoScene.MakeChar("target", new Vector3(0, 0, 3));
        c.GetMoveCtrl().MoveTo(new Vector3(0, 0, -5));
        // The orbit replaces the MoveTo; without a CharacterController the character stays put,
        // yet the move counts as running and "run" plays.
        c.GetMoveCtrl().MoveAroundTarget(target, 3, Mathf.PI);

        Frames(10);
        Assert.True(c.GetMoveCtrl().IsMoving());
        Assert.Equal(Vector3.zero, c.transform.position);
        Assert.Equal("run", DemoScene.PlayingClip(c));

        c.GetMoveCtrl().Stop();
        Frames(10);
        Assert.False(c.GetMoveCtrl().IsMoving());
        Assert.Equal(Vector3.zero, c.transform.position);
        Assert.Equal("standby", DemoScene.PlayingClip(c));
    }

    [Fact]
    public void TheStateClipFollowsMovementStatesAndTheLoopAction()
    {
        GameChar c = Hero(Vector3.zero);
        StateController states = c.GetStateCtrl();
        // Nothing sets FightController's prepare flag, so "ready" is never chosen.
        Frames(2);
        Assert.Equal("standby", DemoScene.PlayingClip(c));

        c.GetMoveCtrl().MoveTo(new Vector3(0, 0, 10));
        Frames(2);
        Assert.Equal("run", DemoScene.PlayingClip(c));
        // Stun chooses "faint"; BeAttackFreeze added on top takes over with "abs"; removing both
        // brings standby back.
        states.AddState(enumCharState.CharState_Stun);
        Frames(2);
        Assert.Equal("faint", DemoScene.PlayingClip(c));
        states.AddState(enumCharState.CharState_BeAttackFreeze);
        Frames(2);
        Assert.Equal("abs", DemoScene.PlayingClip(c));
        states.RemoveState(enumCharState.CharState_BeAttackFreeze);
        states.RemoveState(enumCharState.CharState_Stun);
        Frames(2);
        Assert.Equal("standby", DemoScene.PlayingClip(c));

        // A loop action takes standby's place and can be replaced by another; an empty name clears
        // it.
        c.GetAnimCtrl().SetLoopStateAnim("walk");
        Frames(2);
        Assert.Equal("walk", DemoScene.PlayingClip(c));
        c.GetAnimCtrl().SetLoopStateAnim("idle");
        Frames(2);
        Assert.Equal("idle", DemoScene.PlayingClip(c));
        // A one-shot over the loop action gives way to it again.
        c.GetAnimCtrl().PlayAnim("attack1", 0.5f);
        // Twenty frames are about 0.67 s, past the one-shot's 0.5 s, so idle is back.
        Frames(20);
        Assert.Equal("idle", DemoScene.PlayingClip(c));
        c.GetAnimCtrl().SetLoopStateAnim("");
        Frames(2);
        Assert.Equal("standby", DemoScene.PlayingClip(c));
    }

    [Fact]
    public void AOneShotIsStretchedToItsTimeAndStateClipsWaitForIt()
    {
        GameChar c = Hero(Vector3.zero);
        Animation anim = c.GetAnimation();
        Frames(1);
        c.GetAnimCtrl().PlayAnim("attack1", 0.5f);
        c.GetMoveCtrl().MoveTo(new Vector3(0, 0, 10));

        // A 0.5 s time sets attack1 to speed 2, so 6 frames (0.2 s) bring its time to 0.4. The
        // move issued alongside shows only after the one-shot: 17 frames in all, about 0.57 s,
        // give "run".
        Frames(6);
        Assert.Equal("attack1", DemoScene.PlayingClip(c));
        Assert.Equal(2f, anim["attack1"].speed);
        Assert.Equal(0.4f, anim["attack1"].time, 3);
        Frames(11);
        Assert.Equal("run", DemoScene.PlayingClip(c));

        // Without a time, the clip's own length at speed 1.
        c.GetAnimCtrl().PlayAnim("walk");
        // Still playing after 27 frames (0.9 s), replaced by run after 32 (about 1.07 s).
        Frames(27);
        Assert.Equal("walk", DemoScene.PlayingClip(c));
        Assert.Equal(1f, anim["walk"].speed);
        Frames(5);
        Assert.Equal("run", DemoScene.PlayingClip(c));
    }

    [Fact]
    public void TheFreezeStateStopsTheClipAndTheOneShotsClock()
    {
        GameChar c = Hero(Vector3.zero);
        Animation anim = c.GetAnimation();
        Frames(1);
        c.GetAnimCtrl().PlayAnim("attack1", 0.5f);
        Frames(3);
        float t = anim["attack1"].time;

        // While frozen the clip time stands still and the one-shot's 0.5 s does not count down, so
        // 30 frames later attack1 still plays.
        c.GetStateCtrl().AddState(enumCharState.CharState_Freeze);
        Frames(30);
        Assert.Equal(t, anim["attack1"].time);
        Assert.Equal("attack1", DemoScene.PlayingClip(c));

        c.GetStateCtrl().RemoveState(enumCharState.CharState_Freeze);
        Frames(3);
        Assert.True(anim["attack1"].time > t);
        Assert.Equal("attack1", DemoScene.PlayingClip(c));
        // Three frames before the freeze, three after it and 15 more make 21 unfrozen frames, 0.7
        // s, so the one-shot has ended and standby is back.
        Frames(15);
        Assert.Equal("standby", DemoScene.PlayingClip(c));
    }

    [Fact]
    public void ConfigEventsReachTheCharactersClipEffectsAndSound()
    {
        // At 0 s layer inheritance is switched off and an effect plays at the "hand" bone; at 0.5
        // s attack1 plays for 0.5 s with a sound; at 1 s inheritance is back on.
        WriteData("Data/AnimCfg/models/model/motion_fx.xml",
            "<root totaltime=\"2\"><frame time=\"0\"><chareffectlayerinherit inherit=\"0\"/><playeffect effect=\"motionfx\" bone=\"hand\"/></frame>" +
            "<frame time=\"0.5\"><playanim anim=\"attack1\" time=\"0.5\"/><playsound soundName=\"motionsnd\" volume=\"1\"/></frame>" +
            "<frame time=\"1\"><chareffectlayerinherit/></frame></root>");
        WriteData("effects/motionfx", "motionfx GameObject once=3\n");
        WriteData("motionsnd", "motionsnd AudioClip 1\n");
        Pump();
        GameChar c = Hero(new Vector3(2, 0, 1), "hand");
        Frames(1);

        c.GetAnimCtrl().PlayAnim("motion_fx");
        // At 0.4 s the effect exists at the hand bone, while the config's name leaves the state
        // clip on standby.
        Frames(12);
        Assert.Equal("standby", DemoScene.PlayingClip(c));
        GameObject fx = GameObject.Find("motionfx(Clone)");
        Assert.NotNull(fx);
        Near(c.FindNode("hand").position, fx.transform.position);

        // At 0.6 s the playanim event has started attack1 at speed 2, and the sound plays from a
        // "sound" object with the named clip.
        Frames(6);
        Assert.Equal("attack1", DemoScene.PlayingClip(c));
        Assert.Equal(2f, c.GetAnimation()["attack1"].speed);
        AudioSource src = GameObject.Find("sound").GetComponent<AudioSource>();
        Assert.True(src.isPlaying);
        Assert.Equal("motionsnd", src.clip.name);

        // Not inheriting, the effect keeps its layer; inheriting again takes the character's.
        c.SetLayer(9);
        Frames(3);
        Assert.Equal(0, fx.layer);
        Frames(15);
        Assert.Equal(9, fx.layer);
    }

    [Fact]
    public void ConfigEventsMoveAndChangeTheMainCamera()
    {
        // At 0 s the main camera aligns to the "root" node; at 0.5 s it switches to the rotating
        // mode registered below.
        WriteData("Data/AnimCfg/models/model/motion_cam.xml",
            "<root totaltime=\"1\"><frame time=\"0\"><ccameraalign camera=\"main\" align=\"root\"/></frame>" +
            "<frame time=\"0.5\"><changecamera camera=\"main\" mode=\"motionRot\"/></frame></root>");
        Pump();
        Camera cam = new GameObject("cam").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 10, -10);
        CameraItem main = Singleton<CameraMgr>.It.GetCamera("main");
        main.camera = cam;
        CameraModeRotate rotate = new CameraModeRotate();
        // Turns around the origin about the up axis at 90 degrees a second.
        rotate.Init(Vector3.zero, Vector3.up, 90f);
        main.AddMode("motionRot", rotate);
        // A mode that does nothing, before and after, so that no other test's mode moves the camera.
        main.AddMode("motionNone", new BaseCameraMode());
        main.ChangeCamera("motionNone");
        try
        {
            GameChar c = Hero(new Vector3(5, 0, 7));
            c.transform.rotation = Quaternion.Euler(0, 90, 0);
            Frames(1);

            c.GetAnimCtrl().PlayAnim("motion_cam");
            // At 0.4 s the camera sits at the model's position and takes the character's 90-degree
            // yaw.
            Frames(12);
            Vector3 at = c.GetModel().position;
            Near(at, cam.transform.position);
            Assert.Equal(Quaternion.Euler(0, 90, 0), cam.transform.rotation);

            // A quarter turn a second around the origin, from 0.5 s on.
            Frames(9);
            // At 0.7 s it has turned for 0.2 s, about 18 degrees: away from the model's position
            // but at the same distance from the origin.
            Vector3 p = cam.transform.position;
            Assert.True((p - at).magnitude > 0.5f);
            Assert.Equal(at.magnitude, p.magnitude, 3);
        }
        finally
        {
            main.ChangeCamera("motionNone");
        }
    }

    class Receiver : MonoBehaviour
    {
        public int pings;
        public string args;

        void Ping()
        {
            pings++;
        }

        void Take(string a)
        {
            args = a;
        }
    }

    [Fact]
    public void ConfigEventsReachSceneObjectsAndUnknownOnesTheScenesTable()
    {
        WriteData("Data/AnimCfg/models/model/motion_msg.xml",
            "<root totaltime=\"1\"><frame time=\"0.2\"><sendmessage objectName=\"motionReceiver\" funcName=\"Ping\"/>" +
            "<ssendmessage object=\"motionReceiver\" func=\"Take\" args=\"a,b\"/><timescale scale=\"0.25\"/></frame></root>");
        float scale = 0;
        // The timescale event reaches the handler registered under its name in SceneEventHandler,
        // which keeps its scale.
        Singleton<SceneEventHandler>.It.RegisterHandler("timescale", (e, arg) => scale = ((TEventTimeScale)e).fScale);
        Receiver r = new GameObject("motionReceiver").AddComponent<Receiver>();
        GameChar c = Hero(Vector3.zero);
        Frames(1);

        c.GetAnimCtrl().PlayAnim("motion_msg");
        // The events sit at 0.2 s: nothing after 3 frames (0.1 s), all three after 9 (0.3 s);
        // ssendmessage passes args as one string, comma included.
        Frames(3);
        Assert.Equal(0, r.pings);
        Frames(6);
        Assert.Equal(1, r.pings);
        Assert.Equal("a,b", r.args);
        Assert.Equal(0.25f, scale);
    }

    [Fact]
    public void ALoopedConfigFiresEachPassEvenAfterAOneShotOfItAndOnceWithoutATotalTime()
    {
        WriteData("Data/AnimCfg/models/model/motion_loop.xml",
            "<root totaltime=\"0.5\"><frame time=\"0.1\"><sendmessage objectName=\"loopReceiver\" funcName=\"Ping\"/></frame></root>");
        WriteData("Data/AnimCfg/models/model/motion_endless.xml",
            "<root><frame time=\"0\"><sendmessage objectName=\"endlessReceiver\" funcName=\"Ping\"/></frame></root>");
        Receiver looped = new GameObject("loopReceiver").AddComponent<Receiver>();
        Receiver endless = new GameObject("endlessReceiver").AddComponent<Receiver>();
        GameChar c = Hero(Vector3.zero);
        Frames(1);

        // The config is played once and also set as the loop action: its 0.1 s event fires on each
        // 0.5 s pass, three times in 45 frames (1.5 s), the one-shot pass included.
        c.GetAnimCtrl().PlayAnim("motion_loop");
        c.GetAnimCtrl().SetLoopStateAnim("motion_loop");
        Frames(45);
        Assert.Equal(3, looped.pings);

        // With no total time the config plays once, so its event at 0 s fires a single time in 10
        // frames.
        c.GetAnimCtrl().SetLoopStateAnim("motion_endless");
        Frames(10);
        Assert.Equal(1, endless.pings);
    }

    [Fact]
    public void ThePlayerTurnsToItsInputAtOnceWhenSlowAndGraduallyWhenFast()
    {
        MonoMain main = DemoScene.Build();
        // Walking right, the player faces +x within three frames and has moved.
        Input.SetAxis("Horizontal", 1);
        Frames(3);
        Near(Vector3.right, Forward(main.player));
        Assert.True(main.player.transform.position.x > 0.05f);

        // After 30 frames running with shift held, switching to forward input turns the player
        // only about 16 to 17.5 degrees from +x in one frame; it faces forward within six more.
        Input.SetKey(KeyCode.LeftShift, true);
        Frames(30);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 1);
        Frames(1);
        Vector3 f = Forward(main.player);
        float degrees = Mathf.Atan2(f.z, f.x) * Mathf.Rad2Deg;
        Assert.InRange(degrees, 16f, 17.5f);
        Frames(6);
        Near(Vector3.forward, Forward(main.player));
    }

    [Fact]
    public void APlayerAboveTheGroundFallsOntoIt()
    {
        MonoMain main = DemoScene.Build();
        // Three units up, the player falls between 0.1 and 1 unit in 6 frames (0.2 s), and 30 more
        // frames leave it exactly on the ground at 0.
        main.player.transform.position = new Vector3(0, 3, 0);

        Frames(6);
        float y = main.player.transform.position.y;
        Assert.InRange(y, 2f, 2.9f);
        Frames(30);
        Assert.Equal(0f, main.player.transform.position.y);
    }

    /// <summary>
    /// Receives the messages the jump sends to the player's object, recording the apex height and
    /// time and whether it landed; -1 means the apex has not come yet.
    /// </summary>
    class JumpWatch : MonoBehaviour
    {
        public float apexY = -1;
        public float apexTime = -1;
        public bool landed;

        void DidJumpReachApex()
        {
            apexY = transform.position.y;
            apexTime = Time.time;
        }

        void DidLand()
        {
            landed = true;
        }
    }

    [Fact]
    public void TheJumpRisesToItsApexAndLandsPlayingTheJumpPoseBothWays()
    {
        MonoMain main = DemoScene.Build();
        GameChar p = main.player;
        JumpWatch watch = p.gameObject.AddComponent<JumpWatch>();
        Frames(5);
        AnimationState pose = p.GetAnimation()["attack1"];

        // Four frames in, the player is above 0.3 and plays attack1 at speed 1.15 as the rising
        // pose, with no apex yet.
        Input.PressButton("Jump");
        Frames(4);
        Assert.True(p.transform.position.y > 0.3f);
        Assert.Equal("attack1", DemoScene.PlayingClip(p));
        Assert.Equal(1.15f, pose.speed);
        Assert.True(watch.apexY < 0);

        // By ten frames the apex has come, between 0.45 and 0.6 high, and the pose runs backward
        // at speed -1, so its time decreases during the fall.
        Frames(6);
        Assert.InRange(watch.apexY, 0.45f, 0.6f);
        Assert.Equal(-1f, pose.speed);
        float t = pose.time;
        Frames(2);
        Assert.True(pose.time < t);
        Assert.False(watch.landed);

        // Twenty more frames land the player exactly at 0, playing idle.
        Frames(20);
        Assert.True(watch.landed);
        Assert.Equal(0f, p.transform.position.y);
        Assert.Equal("idle", DemoScene.PlayingClip(p));
    }

    [Fact]
    public void AfterThreeSecondsOfWalkingThePlayerTrots()
    {
        MonoMain main = DemoScene.Build();
        // Walking forward gives speed 2 with the walk clip at 0.75 after 2.5 s, and speed 4 with
        // the clip at 1 after 4 s, past three seconds of walking.
        Input.SetAxis("Vertical", 1);
        Frames(75);
        CharacterController controller = main.player.GetComponent<CharacterController>();
        Animation anim = main.player.GetAnimation();
        Assert.Equal(2f, controller.velocity.magnitude, 2);
        Assert.Equal("walk", DemoScene.PlayingClip(main.player));
        Assert.Equal(0.75f, anim["walk"].speed);

        Frames(45);
        Assert.Equal(4f, controller.velocity.magnitude, 2);
        Assert.Equal("walk", DemoScene.PlayingClip(main.player));
        Assert.Equal(1f, anim["walk"].speed);
    }
}
