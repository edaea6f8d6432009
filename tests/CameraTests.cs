/*
 * Checks the camera manager's named camera items and their modes, the rect-widening pose cameras
 * and two click-driven test components, by building scene objects, stepping frames and comparing
 * transforms. Item takes an item from the CameraMgr singleton, binds a Camera to it and records
 * it, so that Dispose, which xUnit runs after each test, can park every item used in a mode that
 * does nothing. A mode acts only after AddMode registers it under a name and ChangeCamera selects
 * that name, either through the manager or on the item itself. Positions are compared with Near,
 * which allows a small distance rather than exact floats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.MyCamera;
using VeldaVel.Struct;
using Xunit;

public class CameraTests : SceneTest, IDisposable
{
    static CameraMgr Mgr { get { return Singleton<CameraMgr>.It; } }
    /// <summary>
    /// Filled only by Item, so cameras that never pass through it, such as the pose cameras, are
    /// not parked by Dispose.
    /// </summary>
    readonly List<CameraItem> _items = new List<CameraItem>();

    // The camera items outlive the test: each one used is left in a mode that does nothing.
    public void Dispose()
    {
        foreach (CameraItem item in _items)
        {
            item.AddMode("off", new BaseCameraMode());
            item.ChangeCamera("off");
        }
    }

    CameraItem Item(string name, Camera cam)
    {
        CameraItem item = Mgr.GetCamera(name);
        item.camera = cam;
        _items.Add(item);
        return item;
    }

    static Camera NewCamera(string name, Vector3 pos)
    {
        Camera c = new GameObject(name).AddComponent<Camera>();
        c.transform.position = pos;
        return c;
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        // Compares by the distance between the vectors, so the tolerance bounds the whole error
        // rather than each axis; the message uses Vector3's two-decimal ToString.
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void TheScenesCameraAlignsToAnotherAndRotatesThroughThePump()
    {
        DemoScene.Build();
        Frames(1);
        Assert.Same(Camera.main, Mgr.GetMainCamera());
        CameraItem item = Item("main", Camera.main);

        Camera shot = NewCamera("shot", new Vector3(5, 4, 3));
        shot.fieldOfView = 30;
        shot.transform.rotation = Quaternion.Euler(10, 20, 0);
        var align = new CameraModeAlign();
        align.Init(shot.transform);
        item.AddMode("align", align);
        Mgr.ChangeCamera("main", "align");
        // Choosing "align" copies the shot camera's place, field of view and rotation at once,
        // before any frame is played.
        Near(new Vector3(5, 4, 3), Camera.main.transform.position);
        Assert.Equal(30f, Camera.main.fieldOfView);
        Assert.True(Quaternion.Euler(10, 20, 0) == Camera.main.transform.rotation);

        // After one frame the main camera has followed the shot to its new place, so the alignment
        // keeps tracking rather than copying once.
        shot.transform.position = new Vector3(0, 0, -6);
        Frames(1);
        Near(new Vector3(0, 0, -6), Camera.main.transform.position);

        // Aligning to an object that has no Camera does nothing.
        var blind = new CameraModeAlign();
        blind.Init(new GameObject("plain").transform);
        item.AddMode("blind", blind);
        Mgr.ChangeCamera("main", "blind");
        Frames(1);
        Near(new Vector3(0, 0, -6), Camera.main.transform.position);
        Mgr.ChangeCamera("main", "align");

        // An unknown mode keeps the current one; rotate turns 90 degrees a second around up.
        var rotate = new CameraModeRotate();
        rotate.Init(Vector3.zero, Vector3.up, 90);
        item.AddMode("rotate", rotate);
        // "nothing" was never added, so align stays active and the next move of the shot still
        // carries the camera to (0, 0, -3).
        Mgr.ChangeCamera("main", "nothing");
        shot.transform.position = new Vector3(0, 0, -3);
        Frames(1);
        Near(new Vector3(0, 0, -3), Camera.main.transform.position);
        // Putting the shot back at (0, 0, -6) for one frame sets the point the rotation starts
        // from.
        shot.transform.position = new Vector3(0, 0, -6);
        Frames(1);
        Mgr.ChangeCamera("main", "rotate");
        // Thirty frames are one second at the 30 frames a second that AITests' Sec also assumes,
        // hence 90 degrees; turning +90 about up takes forward to right, and so (0, 0, -6) to (-6,
        // 0, 0).
        Frames(30);
        Near(new Vector3(-6, 0, 0), Camera.main.transform.position, 0.01f);
    }

    [Fact]
    public void AMoveToAcceleratesForHalfTheTimeAndLandsOnTheTarget()
    {
        DemoScene.Build();
        Frames(1);
        Camera cam = NewCamera("mover", Vector3.zero);
        CameraItem item = Item("mover", cam);
        var move = new CameraModeAMoveTo();
        // The expected points fit uniform acceleration 10 up to halfway and mirrored braking after
        // it: half of 40 is 20, reached after sqrt(2 * 20 / 10) = 2 s; after 15 frames of 0.07 s,
        // 10 * 1.05² / 2 ≈ 5.5, and after 42 frames, 40 - 10 * 1.06² / 2 ≈ 34.4.
        move.Init(new Vector3(0, 0, 40), 10);
        item.AddMode("move", move);
        item.ChangeCamera("move");

        // Frames of 0.07 s do not divide the half time of 2 s: a quarter of the way after 1 s,
        // 35 after 3 s (mirrored), then exactly on the target, and it stays there.
        Frames(15, 0.07f);
        Near(new Vector3(0, 0, 5.5f), cam.transform.position, 0.5f);
        Frames(27, 0.07f);
        Near(new Vector3(0, 0, 34.4f), cam.transform.position, 0.5f);
        Frames(30, 0.07f);
        // Assert.Equal falls back to Vector3.Equals, which is exact, so the camera must land on
        // the target bit for bit, not just within a tolerance.
        Assert.Equal(new Vector3(0, 0, 40), cam.transform.position);
        Frames(60, 0.07f);
        Assert.Equal(new Vector3(0, 0, 40), cam.transform.position);
    }

    [Fact]
    public void LookAtFlashesOrGlidesToItsPlaceFacingTheTarget()
    {
        DemoScene.Build();
        Frames(1);
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(1, 0, 1);
        Camera flashCam = NewCamera("flash", Vector3.zero);
        Camera smoothCam = NewCamera("smooth", Vector3.zero);
        var flash = new CameraModeLookAt();
        // The expected place fits the target plus the offset scaled by 5 and turned by Euler(0,
        // 90, 0): (0, 0, -5) turns to (-5, 0, 0), and (1, 0, 1) plus that gives (-4, 0, 1),
        // looking along +X at the target.
        flash.Init(target, new Vector3(0, 0, -1), 5, new Vector3(0, 90, 0));
        var smooth = new CameraModeLookAt();
        smooth.Init(target, new Vector3(0, 0, -1), 5, new Vector3(0, 90, 0), false);
        Item("flash", flashCam).AddMode("look", flash);
        Item("smooth", smoothCam).AddMode("look", smooth);
        Mgr.ChangeCamera("flash", "look");
        Mgr.ChangeCamera("smooth", "look");

        Near(new Vector3(-4, 0, 1), flashCam.transform.position);
        Near(Vector3.right, flashCam.transform.rotation * Vector3.forward);
        // Both cameras are still expected at (-4, 0, 1) after the target moves, so the place is
        // the one worked out when the mode was chosen; the smooth camera only glides there over
        // the frames.
        target.position = new Vector3(9, 0, 9);
        Frames(3);
        Near(new Vector3(-4, 0, 1), flashCam.transform.position);
        float x = smoothCam.transform.position.x;
        Assert.True(x < 0 && x > -4);
        Frames(300);
        Near(new Vector3(-4, 0, 1), smoothCam.transform.position, 0.01f);
        Near(Vector3.right, smoothCam.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void CoolPoseCamerasWidenTheirRectToFullScreenOverTheTime()
    {
        Camera wide = NewCamera("wide", Vector3.zero);
        Camera tall = NewCamera("tall", Vector3.zero);
        Camera other = NewCamera("other", Vector3.zero);
        CoolPoseCamera x = wide.gameObject.AddComponent<CoolPoseCamera>();
        CoolPoseCamera y = tall.gameObject.AddComponent<CoolPoseCamera>();
        anotherCoolPoseCamera a = other.gameObject.AddComponent<anotherCoolPoseCamera>();
        x.SetDrawRect(new Rect(0.2f, 0.3f, 0.6f, 0.4f));
        y.SetDrawRect(new Rect(0, 0.25f, 1, 0.5f));
        a.SetDrawRect(new Rect(0.25f, 0.3f, 0.5f, 0.4f));
        x.StartShow(2);
        y.StartShow(-5);
        a.StartShow(2);

        Frames(5, 0.1f);
        AssertRect(0, 0.125f, 1, 0.75f, tall.rect);
        // Each rect stays centred, x = (1 - width) / 2: by 1.5 s the wide one is 0.6 + 0.4 * 1.5 /
        // 2 = 0.9 wide, giving x 0.05, and the other 0.5 + 0.5 * 0.75 = 0.875, giving 0.0625,
        // while both heights are already full.
        Frames(10, 0.1f);
        AssertRect(0.05f, 0, 0.9f, 1, wide.rect);
        AssertRect(0, 0, 1, 1, tall.rect);
        AssertRect(0.0625f, 0, 0.875f, 1, other.rect);
        Frames(6, 0.1f);
        AssertRect(0, 0, 1, 1, wide.rect);
        AssertRect(0, 0, 1, 1, other.rect);
    }

    static void AssertRect(float x, float y, float w, float h, Rect r)
    {
        // A rect has four values, so x, y and width go through Near as one vector and the height
        // is checked on its own, to three decimal places.
        Near(new Vector3(x, y, w), new Vector3(r.x, r.y, r.width), 1e-3f);
        Assert.Equal(h, r.height, 3);
    }

    [Fact]
    public void TestAnimCrossfadesWalkOnALeftClickAndIdleOnARightClick()
    {
        GameChar c = DemoScene.MakeChar("hero", Vector3.zero);
        c.Init();
        c.ChangeModel(c.transform.Find("model"));
        c.gameObject.AddComponent<TestAnim>();
        Frames(2);

        Input.PressMouseButton(0);
        Frames(3);
        Assert.Equal("walk", DemoScene.PlayingClip(c));
        Input.PressMouseButton(1);
        Frames(3);
        Assert.Equal("idle", DemoScene.PlayingClip(c));
    }

    [Fact]
    public void TestNavAgentWalksToTheClickedGroundWithinTenUnits()
    {
        DemoScene.Build();
        GameChar c = DemoScene.MakeChar("walker", new Vector3(3, 0, 0));
        c.Init();
        c.ChangeModel(c.transform.Find("model"));
        c.gameObject.AddComponent<NavMeshAgent>();
        c.gameObject.AddComponent<TestNavAgent>();
        Frames(1);

        // The screen's centre looks from (0, 3, -6) at (0, 1, 0): the ground at (0, 0, 3).
        Input.mousePosition = new Vector3(400, 300, 0);
        Input.PressMouseButton(0);
        Frames(60);
        Near(new Vector3(0, 0, 3), c.transform.position);

        // Near the top of the screen the ground lies past the ray's reach: the agent stays.
        Input.mousePosition = new Vector3(400, 420, 0);
        Input.PressMouseButton(0);
        Frames(60);
        Near(new Vector3(0, 0, 3), c.transform.position);
    }
}
