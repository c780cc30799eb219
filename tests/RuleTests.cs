/*
 * Checks smaller rules one part at a time. Some tests build a lone object in a registered scene
 * after Engine.Reset; others call a plain object directly or boot the whole app through Sim.Boot
 * and read its log. MoveObject timing is read as local y after a number of stepped frames, so each
 * check there counts time from when the mover was built. Several assertions put numeric bounds on
 * timing, thresholds and formulas, and the comments below trace those numbers.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MoveObjectTests
{
    /// <summary>
    /// Resets the engine and registers a scene whose builder makes one mover with the given loop
    /// type and optional setup. It then loads that scene, so the returned mover depends on the
    /// builder having run during LoadScene, before any frame is stepped.
    /// </summary>
    static MoveObject Mover(MoveObject.LOOP_TYPES loop, Action<MoveObject> setup = null)
    {
        Engine.Reset();
        MoveObject move = null;
        Engine.RegisterScene("Movers", () =>
        {
            move = new GameObject("Mover").AddComponent<MoveObject>();
            move.LoopType = loop;
            setup?.Invoke(move);
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Movers", UnityEngine.SceneManagement.LoadSceneMode.Single);
        return move;
    }

    static float After(MoveObject move, float seconds)
    {
        // Steps whole frames for the given time, rounded: with a frame time of 1/60, 0.5 s is 30
        // frames. It then returns local y, the mover's progress toward its offset of 1. Calls on
        // one mover add up, since its time keeps running.
        Host.Frames((int)Math.Round(seconds / Host.FrameTime));
        return move.transform.localPosition.y;
    }

    [Fact]
    public void OneWayLoopTypesStopOrRestartAfterTheRunToTheOffset()
    {
        MoveObject once = Mover(MoveObject.LOOP_TYPES.Once);
        // Once is halfway at 0.5 s and at the offset by 1.2 s in total, so the run takes about a
        // second and then stops in Wait.
        Assert.InRange(After(once, 0.5f), 0.45f, 0.55f);
        Assert.InRange(After(once, 0.7f), 0.95f, 1f);
        Assert.False(once.IsMoving);
        Assert.Equal(MoveObject.MOVE_PHASES.Wait, once.CurrentPhase);

        MoveObject loop = Mover(MoveObject.LOOP_TYPES.LoopOneWay);
        // LoopOneWay restarts from the start pose: at 1.5 s it is halfway again, 0.5 s into its
        // second run.
        Assert.InRange(After(loop, 1.5f), 0.45f, 0.55f);
        Assert.True(loop.IsMoving);
    }

    [Fact]
    public void BackAndForthLoopTypesHalveTheTimeAndReturn()
    {
        // BackAndFourth splits the same second between the two legs: it reaches 1 at 0.5 s, is
        // back near 0 by 1.2 s and stops.
        MoveObject back = Mover(MoveObject.LOOP_TYPES.BackAndFourth);
        Assert.InRange(After(back, 0.5f), 0.95f, 1f);
        Assert.InRange(After(back, 0.7f), 0f, 0.05f);
        Assert.False(back.IsMoving);

        MoveObject loop = Mover(MoveObject.LOOP_TYPES.LoopBackAndFourth);
        // LoopBackAndFourth keeps going. 1.25 s is 0.25 s into its second cycle, halfway up its
        // first leg, so y is 0.5.
        Assert.InRange(After(loop, 1.25f), 0.45f, 0.55f);
        Assert.True(loop.IsMoving);

        // PlayHalf only goes to the offset, taking a second, and stops. A FromOffset play then
        // takes it back to 0 in another second.
        MoveObject half = Mover(MoveObject.LOOP_TYPES.PlayHalf);
        Assert.InRange(After(half, 1f), 0.95f, 1f);
        Assert.False(half.IsMoving);
        half.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset);
        Assert.InRange(After(half, 1f), 0f, 0.05f);
    }

    [Fact]
    public void DelaysHoldTheStartPose()
    {
        // With StartDelay 0.5, y is still 0 at 0.4 s. At 0.9 s in total the mover is 0.4 s into
        // its 1 s run, so y is near 0.4.
        MoveObject delayed = Mover(MoveObject.LOOP_TYPES.Once, m => m.StartDelay = 0.5f);
        Assert.Equal(0f, After(delayed, 0.4f));
        Assert.InRange(After(delayed, 0.5f), 0.3f, 0.7f);

        // With StartActive off, nothing moves until PlayMove. LoopCycleBeforeOffsetDelay then
        // holds the start pose for 0.5 s in the same way.
        MoveObject before = Mover(MoveObject.LOOP_TYPES.Once, m => { m.StartActive = false; m.LoopCycleBeforeOffsetDelay = 0.5f; });
        before.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset);
        Assert.Equal(0f, After(before, 0.4f));
        Assert.InRange(After(before, 0.5f), 0.3f, 0.7f);
    }

    [Fact]
    public void PlayingBackWithoutRestartReversesFromWhereItIs()
    {
        MoveObject half = Mover(MoveObject.LOOP_TYPES.PlayHalf, m => m.StartActive = false);
        half.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset);
        // Reversing with restart false continues from where the mover is. One frame later y is
        // just below the point it reached, not back at 0 or at the offset.
        float reached = After(half, 0.3f);
        half.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset, false);
        Assert.InRange(After(half, 1f / 60), reached - 0.1f, reached);
        Assert.InRange(After(half, 0.5f), 0f, 0.05f);
    }

    [Fact]
    public void StartPoseAndOffsetComeFromTheFieldsAndEarlyPlayIsReported()
    {
        MoveObject move = null;
        // Sim.Log with an action gives the text logged while the action ran, which here includes
        // the scene build and the setup.
        string log = Sim.Log(() => move = Mover(MoveObject.LOOP_TYPES.Once, m =>
        {
            m.UseCurrentPose = false;
            m.AnimStartPose = new Vector3(0, 2, 0);
            m.AnimType = MoveObject.ANIM_TYPES.Scale;
            m.PlayMove();
        }));
        // PlayMove called in setup, before the mover has started, logs the override warning.
        Assert.Contains("Trying to override m_currentPhase", log);
        // With UseCurrentPose off and AnimType Scale, the start pose comes from AnimStartPose.
        // SetPosition(1) then adds the offset of 1 on y, so (0,2,0) becomes (0,3,0).
        Assert.Equal(new Vector3(0, 2, 0), move.transform.localScale);
        move.SetPosition(1);
        Assert.Equal(new Vector3(0, 3, 0), move.transform.localScale);
    }
}

public class EasingTests
{
    [Theory]
    [InlineData(Easing.EASING_TYPE.Linear, 0.5f, 1f)]
    [InlineData(Easing.EASING_TYPE.EaseIn, 0.5f, 0.5f)]
    [InlineData(Easing.EASING_TYPE.EaseOut, 0.5f, 1.5f)]
    [InlineData(Easing.EASING_TYPE.EaseInOut, 0.25f, 0.25f)]
    [InlineData(Easing.EASING_TYPE.EaseInOut, 0.75f, 1.75f)]
    public void CurvesShapeTheFractionAndKeepTheirEnds(Easing.EASING_TYPE type, float time, float expected)
    {
        Easing easing = new Easing();
        Vector3 start = new Vector3(1, 0, 0), change = new Vector3(0, 2, 0);
        // Duration 4 turns each fraction into seconds, and y goes from 0 by a change of 2. The
        // values fit quadratic curves: EaseIn at 0.5 gives 0.5² × 2 = 0.5, EaseOut gives (1 −
        // 0.5²) × 2 = 1.5, and EaseInOut gives 2 × 0.25² × 2 = 0.25 at a quarter. The ends are
        // checked exactly, including the untouched x of 1.
        Assert.Equal(expected, easing.GetEasing(type, time * 4, start, change, 4).y, 4);
        Assert.Equal(start, easing.GetEasing(type, 0, start, change, 4));
        Assert.Equal(start + change, easing.GetEasing(type, 4, start, change, 4));
    }
}

public class InputControllerTests
{
    /// <summary>
    /// Resets the engine and builds a controller on the left trigger axis, with no buttons and
    /// every other setting left at its default.
    /// </summary>
    static InputController Trigger() { Engine.Reset(); return new InputController { AxisPointer = InputManager.Axis.LeftTrigger }; }

    [Fact]
    public void AxisHasADeadZoneAndCanBeInverted()
    {
        InputController input = Trigger();
        Input.SetAxis("LeftTrigger", 0.1f);
        // A reading of 0.1 gives 0, so the default dead zone reaches at least 0.1. A reading of
        // 0.5 comes through unchanged.
        Assert.Equal(0f, input.GetAxisInput());
        Input.SetAxis("LeftTrigger", 0.5f);
        Assert.Equal(0.5f, input.GetAxisInput());
        // A positive threshold of 0.4 is met by 0.5, but a negative one of -0.4 is not met by a
        // positive reading.
        Assert.True(input.GetDigitalAxis(0.4f));
        Assert.False(input.GetDigitalAxis(-0.4f));
        input.Invert = true;
        Assert.Equal(-0.5f, input.GetAxisInput());
    }

    [Fact]
    public void XboxOneTriggersAreSummedFromTheirRestingMinusOne()
    {
        InputController input = Trigger();
        Input.SetAxis("LeftTrigger", -1);
        Input.SetAxis("RightTrigger", -1);
        // Xbox One triggers rest at -1, so both at rest give 0, while Desktop passes the raw -1.
        // The cases fit (left + 1)/2 − (right + 1)/2: left 1 with right -1 gives 1, and on PS4
        // left -1 with right 1 gives -1.
        Assert.Equal(0f, input.GetAxisInput(GameManager.CONTROLLER.XbOne));
        Assert.Equal(-1f, input.GetAxisInput(GameManager.CONTROLLER.Desktop));
        Input.SetAxis("LeftTrigger", 1);
        Assert.Equal(1f, input.GetAxisInput(GameManager.CONTROLLER.XbOne));
        Input.SetAxis("LeftTrigger", -1);
        Input.SetAxis("RightTrigger", 1);
        Assert.Equal(-1f, input.GetAxisInput(GameManager.CONTROLLER.PS4));
    }

    [Fact]
    public void ButtonsOverrideASmallerAxis()
    {
        InputController input = Trigger();
        input.ButtonPointerPositive = InputManager.Button.A;
        input.ButtonPointerNegative = InputManager.Button.B;
        Input.SetAxis("LeftTrigger", 0.3f);
        Input.SetButton("B", true);
        // B held gives -1, beating the smaller axis reading of 0.3. With A held as well, the axis
        // value 0.3 comes back.
        Assert.Equal(-1f, input.GetAxisInput());
        Input.SetButton("A", true);
        Assert.Equal(0.3f, input.GetAxisInput());
    }

    [Fact]
    public void ComplexInputEasesThroughTheCurveAndRecentres()
    {
        InputController input = Trigger();
        input.IsComplex = true;
        input.InputGain = 0.5f;
        input.MotionCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        // With gain 0.5 and a linear curve, a target of 1 gives 0.5 and then 0.75. A target of 0
        // next gives 0.75 × (1 − 0.125) = 0.65625.
        Assert.Equal(0.5f, input.OverrideInput(1));
        Assert.Equal(0.75f, input.OverrideInput(1));
        Assert.Equal(0.75f * (1 - 0.125f), input.OverrideInput(0), 5);

        // Reset to 0 and neither bidirectional nor proportional, a target of -1 gives 0, and a
        // target of 1 then gives 0.5.
        input.SetCurrentInput(0);
        input.IsBidirectional = false;
        input.IsProportional = false;
        Assert.Equal(0f, input.OverrideInput(-1));
        Assert.Equal(0.5f, input.OverrideInput(1));
    }
}

public class TrackRotationTests
{
    [Fact]
    public void CrossingZeroCountsWholeTurns()
    {
        TrackRotation up = new TrackRotation();
        up.SetRotation(300);
        // From 300, a reading of 10 is taken as crossing 360, so the unclamped total is 370. From
        // 0, a reading of 350 is a step back to -10, and SetRotation(725) is kept unwrapped.
        Assert.Equal(370f, up.UpdateRotation(10));
        Assert.Equal(370f, up.UnclampedRotation);
        TrackRotation down = new TrackRotation();
        Assert.Equal(-10f, down.UpdateRotation(350));
        down.SetRotation(725);
        Assert.Equal(725f, down.UnclampedRotation);
    }
}

public class ScreenFaderTests
{
    [Fact]
    public void FadesRunThroughTheirStatesAndAFadeOutInProgressIsKept()
    {
        Sim.Boot();
        ScreenFader fader = GameManager.ScreenFader;
        // A negative duration still fades over time: the state is FadingOut at 1.5 s and FadedOut
        // by 2.1 s. The fadeOut(0) call in between does not cut the running fade short.
        fader.fadeOut(-1);
        Assert.Equal(ScreenFader.FADE_STATE.FadingOut, fader.CurrentFadeState);
        Assert.True(fader.IsDrawing);
        fader.fadeOut(0);
        Sim.Run("wait 1.5");
        Assert.Equal(ScreenFader.FADE_STATE.FadingOut, fader.CurrentFadeState);
        Sim.Run("wait 0.6");
        Assert.Equal(ScreenFader.FADE_STATE.FadedOut, fader.CurrentFadeState);

        // fadeIn switches state at once, is done within 0.6 s, and then nothing is drawn.
        fader.fadeIn(0.5f);
        Assert.Equal(ScreenFader.FADE_STATE.FadingIn, fader.CurrentFadeState);
        Sim.Run("wait 0.6");
        Assert.Equal(ScreenFader.FADE_STATE.FadedIn, fader.CurrentFadeState);
        Assert.False(fader.IsDrawing);
    }

    [Fact]
    public void WhileTheFadeIsDrawnOnlyRecentreIsRead()
    {
        GameManager gm = Sim.Boot();
        GameManager.ScreenFader.SetFadedOut();
        // While the fader is forced out, the press and the r, s and n keys move nothing and swap
        // nothing. A hold of X past three seconds, the recentre, is still read and fades back in.
        Sim.Run("press A", "key r", "key s", "key n", "wait 0.5");
        Assert.Equal("Entrance", gm.WarpManager.GetWarpPoint(gm.WarpMover.GetCurrentWarpPointInt()).name);
        Assert.Equal("Unit1", gm.LevelController.ActiveScene);
        Sim.Run("hold X 3.1", "wait 1");
        Assert.Equal(ScreenFader.FADE_STATE.FadedIn, GameManager.ScreenFader.CurrentFadeState);
    }
}

public class GameManagerTests
{
    [Fact]
    public void SpecialFunctionsNeedTheButtonHeldThreeSeconds()
    {
        Sim.Boot();
        Sim.Run("look 180");
        // Holding B for 2.5 s logs no swap, and 3.2 s logs exactly one, so a long hold fires once
        // and not on every frame past the threshold.
        Assert.DoesNotContain("Swapping Level", Sim.Log("hold B 2.5"));
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Sim.Log("hold B 3.2"), "Swapping Level\n"));
    }

    [Fact]
    public void ThePrimaryButtonWaitsItsResetDelay()
    {
        GameManager gm = Sim.Boot();
        // A press made one frame after a release is ignored, but one made 0.3 s later counts, so
        // the reset delay lies between a frame and 0.3 s.
        Input.SetButton("A", true);
        Host.Frames(1);
        Assert.True(gm.PrimaryButton);
        Input.SetButton("A", false);
        Host.Frames(1);
        Input.SetButton("A", true);
        Host.Frames(1);
        Assert.False(gm.PrimaryButton);
        Input.SetButton("A", false);
        Sim.Run("wait 0.3");
        Input.SetButton("A", true);
        Host.Frames(1);
        Assert.True(gm.PrimaryButton);
    }

    [Fact]
    public void CardboardReadsNoKeysOrHeldButtons()
    {
        GameManager gm = Sim.Boot("Google");
        // On Cardboard, key s and a 3.2 s hold of B log no swap, and button A never reads as the
        // primary button.
        Assert.DoesNotContain("Swapping Level", Sim.Log("key s", "hold B 3.2", "wait 1"));
        Assert.False(gm.PrimaryButton);
    }
}

public class VRInterfaceTests
{
    [Fact]
    public void DisablesAreCountedAndButtonsShareOneDelay()
    {
        VRInterface ui = Sim.Boot().VRInterface;
        // Disables are counted: two Disables need two Enables. A Warp request through
        // SetInteraction is refused with a hint to use the Set methods.
        ui.SetInteraction(VRInterface.INTERACTION.Disable);
        ui.SetInteraction(VRInterface.INTERACTION.Disable);
        ui.SetInteraction(VRInterface.INTERACTION.Enable);
        Assert.True(ui.Disabled);
        ui.SetInteraction(VRInterface.INTERACTION.Enable);
        Assert.False(ui.Disabled);
        Assert.Contains("Use 'Set' Methods instead", Sim.Log(() => ui.SetInteraction(VRInterface.INTERACTION.Warp)));

        // SetRestart right after SetRecenterVR is refused because the buttons share one delay. A
        // second later it is accepted.
        Assert.Contains("Recenter VR = True", Sim.Log(() => ui.SetRecenterVR()));
        Assert.Contains("Restart = False", Sim.Log(() => ui.SetRestart()));
        Sim.Run("wait 1");
        Assert.Contains("Restart = True", Sim.Log(() => ui.SetRestart()));
    }
}

public class LevelTests
{
    [Fact]
    public void ScenesNotInTheListArePurgedAndUnknownNamesReported()
    {
        Host.Start("PC");
        Engine.RegisterScene("Stray", () => new GameObject("StrayThing"));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stray", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        // A stray scene loaded additively during start-up is unloaded while loading runs, leaving
        // three scenes loaded.
        Assert.Contains("Unloading SceneManager Scene = Stray", Sim.Log("wait 1.5"));
        Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Stray").IsValid());
        Assert.Equal(3, UnityEngine.SceneManagement.SceneManager.sceneCount);

        GameManager gm = GameManager.Instance();
        // A name not in the list is reported, and with no scene marked active the initial active
        // scene is an empty string.
        Assert.Contains("Stray activity but scene is not in list", Sim.Log(() => gm.LevelLoader.SetSceneEnabled("Stray", true, true)));
        gm.LevelLoader.IsActiveScene = new[] { false, false, false };
        Assert.Equal("", gm.LevelLoader.GetInitalActiveScene());
    }

    [Fact]
    public void SwapSkipsUnitsThatAreNotCycleable()
    {
        GameManager gm = Sim.Boot();
        // With Unit2 not cycleable, key s passes over it and comes round to Unit1.
        Scenes.Set(gm.LevelController, "m_IsCycleableLevel", new[] { true, false });
        Assert.Contains("Swapping to Level Unit1", Sim.Log("key s", "wait 1.5"));
        Assert.Equal("Unit1", gm.LevelController.ActiveScene);

        // An unknown scene name is reported. Activating the already active Unit1 afterwards leaves
        // the interface enabled.
        Assert.Contains("Failed to Find Nowhere in Array.", Sim.Log(() => gm.LevelController.ActivateScene(true, "Nowhere")));
        Sim.Run("wait 1.5");
        gm.LevelController.ActivateScene(true, "Unit1");
        Assert.False(gm.VRInterface.Disabled);
    }
}

public class WarpManagerTests
{
    static string GazedAfter(string look)
    {
        // Runs the look command and waits half a second before reading, giving null when nothing
        // is gazed at.
        Sim.Run(look, "wait 0.5");
        return GameManager.Instance().WarpManager.GetCurrentWarpPoint()?.name;
    }

    [Fact]
    public void GazeNeedsRangeAngleAndAClearLine()
    {
        Sim.Boot();
        // Living stands straight ahead and is gazed at from yaw 25 but not from 35 or 45, so the
        // angle limit lies between 25 and 35 degrees. Bedroom at -45 is blocked by the Wall until
        // the Wall is turned off.
        Assert.Null(GazedAfter("look 45"));
        Assert.Equal("Living", GazedAfter("look 25"));
        Assert.Null(GazedAfter("look 35"));
        Assert.Null(GazedAfter("look -45"));
        Sim.Obj("Wall").SetActive(false);
        Assert.Equal("Bedroom", GazedAfter("look -45"));
    }
}

public class UtilitiesTests
{
    [Fact]
    public void EdgesOfFormattingRoundingAndArrays()
    {
        // A number longer than the asked length is kept whole, not cut, and minutes are not
        // wrapped into hours: 3725 s gives 62:05.
        Assert.Equal("123", Utilities.IntToStringOfLenght(123, 2));
        Assert.Equal("62:05", Utilities.GetTimeAsString(3725));
        // Halves round upward: 2.5 goes to 3 and -2.5 goes to -2.
        Assert.Equal(3f, Utilities.RoundToPlace(2.5f, 0));
        Assert.Equal(-2f, Utilities.RoundToPlace(-2.5f, 0));
        // Inserting at index 1 keeps the length and drops the last item. An index equal to the
        // length leaves the array unchanged, and an empty array averages to NaN.
        Assert.Equal(new[] { 1f, 9f, 2f, 3f }, Utilities.InsertIntoArray(new[] { 1f, 2f, 3f, 4f }, 9f, 1));
        Assert.Equal(new[] { 1f, 2f }, Utilities.InsertIntoArray(new[] { 1f, 2f }, 9f, 2));
        Assert.True(float.IsNaN(Utilities.AverageArray(new float[0])));
        Assert.Equal(new[] { 0, -1, 2, -2, 3 }, new[] { 0, 1, -1, 2, -2 }.Select(Utilities.IndexRightLeftUp));
    }
}

public class LookTests
{
    [Fact]
    public void MouseLookIsClampedToHalfItsRange()
    {
        Sim.Boot();
        Sim.Run("mouse 10 -10", "wait 2");
        // Mouse input of 10 and -10 over two seconds would go far past 35, yet both pitch and yaw
        // stop at 35.
        Assert.Equal(new Vector3(35, 35, 0), Sim.Obj("Head").transform.localEulerAngles);
    }

    [Fact]
    public void ATouchMovingLessThanItsThresholdIsStillATap()
    {
        GameManager gm = Sim.Boot("Android");
        // A 50-pixel drag over 0.2 s stays under the tap threshold: the head does not turn, and
        // the touch warps to Living at (0,0,3).
        Sim.Run("wait 0.5", "drag 900 950 0.2", "wait 1");
        Assert.Equal(0f, Sim.Obj("Head").transform.localEulerAngles.y);
        Assert.Equal(new Vector3(0, 0, 3), gm.CameraRoot.position);
    }

    [Fact]
    public void IosRunsAsCardboard()
    {
        GameManager gm = Sim.Boot("iOS");
        // iOS is mapped to the Google platform and uses the GvrViewer on the Camera_Google rig.
        Assert.Equal(GameManager.PLATFORM.Google, gm.CurrentPlatform);
        Assert.Same(Sim.Obj("Camera_Google").GetComponent<GvrViewer>(), GameManager.GvrViewer);
    }
}

public class OnLoadTests
{
    [Fact]
    public void DestroyWinsOverTheOtherFlagsAndInactiveHelpersStay()
    {
        Engine.Reset();
        // Builds the helper cases. Both sets destroy and unparent, Kept is kept, Idle sets destroy
        // with IsActive off, and the Editor object's DestroyOnLoad is inactive.
        Engine.RegisterScene("Helpers", () =>
        {
            GameObject parent = new GameObject("Parent");
            OnLoad both = new GameObject("Both").AddComponent<OnLoad>();
            // Parenting with worldPositionStays false keeps the child's local pose under Parent.
            both.transform.SetParent(parent.transform, false);
            both.DestroyOnLoad = both.UnparentOnLoad = true;
            OnLoad kept = new GameObject("Kept").AddComponent<OnLoad>();
            kept.transform.SetParent(parent.transform, false);
            kept.DoNotDestroyOnLoad = true;
            OnLoad idle = new GameObject("Idle").AddComponent<OnLoad>();
            idle.IsActive = false;
            idle.DestroyOnLoad = true;
            new GameObject("Editor").AddComponent<DestroyOnLoad>().isActive = false;
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Helpers", UnityEngine.SceneManagement.LoadSceneMode.Single);
        Host.Frames(1);
        // One frame after the load, Both is gone, so destroy wins over unparent. Kept ends in the
        // DontDestroyOnLoad scene despite its parent, and both inactive helpers are still there.
        Assert.Null(Host.Find("Both"));
        Assert.Equal("DontDestroyOnLoad", UnityEngine.Object.FindObjectsOfType<OnLoad>().Single(o => o.name == "Kept").gameObject.scene.name);
        Assert.NotNull(Host.Find("Idle"));
        Assert.NotNull(Host.Find("Editor"));
    }
}
