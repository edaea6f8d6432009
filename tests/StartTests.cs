/*
 * Checks that the demo scene's startup sets up the main camera, the task and coroutine drivers,
 * the player and the monsters. It also checks that AppComponent ticks the current state view and
 * forwards level loads, and that an animation config under UData replaces a plain clip on its
 * frame times. The last two tests cover a role's editable speciality and the player's clip
 * following movement input. Each test builds its own objects on the scene the base class resets,
 * then advances time with Frames.
 */
using UnityEngine;
using VeldaVel.Base.AI;
using VeldaVel.Manager;
using VeldaVel.MyCamera;
using VeldaVel.Res;
using VeldaVel.States;
using VeldaVel.Struct;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void MonoMainBringsTheScenesCharactersToLife()
    {
        MonoMain main = DemoScene.Build();

        Frames(1);

        Assert.Same(Camera.main, Singleton<CameraMgr>.It.GetCamera("main").camera);
        Assert.NotNull(main.GetComponent<CommonTaskDriver>());
        Assert.NotNull(main.GetComponent<CoroutineDriver>());
        GameChar player = main.player;
        Assert.True(player.nInstantID > 0);
        Assert.Same(player.transform.Find("model"), player.GetModel());
        Assert.NotNull(player.GetComponent<CharacterController>());
        Assert.NotNull(player.GetComponent<MyThirdPersonControllerCS>());
        Assert.IsType<RoleCoreControl>(player.GetCoreCtrl());
        foreach (GameChar monster in main.monsters)
        {
            Assert.True(monster.nInstantID > 0);
            Assert.Same(monster.transform.Find("model"), monster.GetModel());
            Assert.IsType<AICoreControl>(monster.GetCoreCtrl());
            Assert.Equal(1, monster.GetFightCtrl().GetSide());
        }
    }

    class CountingView : BaseStateView
    {
        public int updates;
        /// <summary>
        /// -1 marks that no level load has reached the view yet.
        /// </summary>
        public int level = -1;

        public override void update()
        {
            updates++;
        }

        public override void OnLevelWasLoaded(int iLevel)
        {
            level = iLevel;
        }
    }

    [Fact]
    public void AppComponentTicksTheCurrentStateAndForwardsLevelLoads()
    {
        var view = new CountingView();
        StateManager.Instance.changeState("CountingView", view);
        GameObject app = new GameObject("app");
        app.AddComponent<AppComponent>();
        // Keeps the app object alive through LoadLevel(2), so it is still there to forward the
        // load to the view.
        Object.DontDestroyOnLoad(app);

        Frames(3);
        Application.LoadLevel(2);

        Assert.Equal("CountingView", StateManager.Instance.currentStateType);
        // Three frames must give exactly three updates; the level load itself must add none.
        Assert.Equal(3, view.updates);
        Assert.Equal(2, view.level);
    }

    [Fact]
    public void AnAnimationConfigPlaysInsteadOfThePlainClipAndFiresOnTime()
    {
        // The config plays attack1 at 0 s and switches to walk at 0.5 s of its 1 s total.
        WriteData("Data/AnimCfg/models/model/skill9.xml",
            "<root totaltime=\"1\"><frame time=\"0\"><playanim anim=\"attack1\" time=\"0.5\"/></frame>" +
            "<frame time=\"0.5\"><!-- later --><playanim anim=\"walk\"/></frame></root>");
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        c.Init();
        c.ChangeModel(c.transform.Find("model"));

        c.GetAnimCtrl().PlayAnim("skill9");
        Frames(1);
        Assert.True(c.GetAnimation().IsPlaying("attack1"));

        // After 1 + 15 frames of 1/30 s, about 0.53 s have passed, beyond the 0.5 s frame that
        // starts walk.
        Frames(15);
        Assert.True(c.GetAnimation().IsPlaying("walk"));
    }

    [Fact]
    public void ARoleHasNoPrepareTimeAndItsSpecialityCanBeEdited()
    {
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        c.Init();
        c.GameChar_InitRole();
        BaseSpecialityB editor = c.gameObject.AddComponent<BaseSpecialityB>();

        Frames(1);
        editor.fTraceTimeout = 7f;

        Assert.Equal(0f, editor.AttackPrepareTime);
        // The value set on the component after the first frame must show through the core
        // control's speciality.
        Assert.Equal(7f, c.GetCoreCtrl().GetSpeciality().fTraceTimeout);
        Assert.False(c.GetFightCtrl().IsDead());
    }

    [Fact]
    public void ThePlayersClipFollowsItsMovement()
    {
        MonoMain main = DemoScene.Build();

        Frames(5);
        Animation anim = main.player.GetAnimation();
        Assert.True(anim.IsPlaying("idle"));

        Input.SetAxis("Vertical", 1);
        // 15 frames of 1/30 s hold forward for 0.5 s, which must carry the player past 0.5 along
        // z.
        Frames(15);
        Assert.True(anim.IsPlaying("walk"));
        Assert.True(main.player.transform.position.z > 0.5f);

        Input.SetKey(KeyCode.LeftShift, true);
        Frames(15);
        Assert.True(anim.IsPlaying("run"));
    }
}
