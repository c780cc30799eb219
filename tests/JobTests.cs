/*
 * Drives the example app end to end through Host and Sim. A test starts or boots a platform, feeds
 * scripted commands such as look, press, key, hold, tap, drag and wait, then asserts on
 * GameManager's parts, on named scene objects and on the fader state. The static helpers at the
 * top turn the warp state, visibility and a mover's phase into one-line reads by object name. Most
 * tests begin with Host.Start or Sim.Boot, because GameManager.Instance(), Input and the scenes
 * are shared static state. The Utilities test is the only one that needs none of it.
 */
using System.Linq;
using Locomotion;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One short test for each job in the example's scenes, through its commands.
public class JobTests
{
    /// <summary>
    /// Nothing is cached in the test class: each access goes through GameManager.Instance(), so the
    /// helpers read whatever instance the latest start or boot set up.
    /// </summary>
    static GameManager Gm { get { return GameManager.Instance(); } }
    /// <summary>
    /// Maps the mover's current index back through the warp manager to a point, so assertions
    /// compare names such as Entrance rather than indices.
    /// </summary>
    static string Current { get { return Gm.WarpManager.GetWarpPoint(Gm.WarpMover.GetCurrentWarpPointInt()).name; } }
    /// <summary>
    /// The null-conditional makes this null when no point is gazed at, which the looking-away
    /// checks rely on.
    /// </summary>
    static string Gazed { get { return Gm.WarpManager.GetCurrentWarpPoint()?.name; } }
    /// <summary>
    /// Uses activeInHierarchy, so an object also counts as hidden when any parent is inactive.
    /// Sim.Obj must find the object, because a null result fails here instead of reading as hidden.
    /// </summary>
    static bool Shown(string name) { return Sim.Obj(name).activeInHierarchy; }
    /// <summary>
    /// Needs a MoveObject on the named object. Wait is the phase a mover shows once it has finished
    /// or has not been played.
    /// </summary>
    static MoveObject.MOVE_PHASES Phase(string name) { return Sim.Obj(name).GetComponent<MoveObject>().CurrentPhase; }

    [Fact]
    public void StartUpLoadsTheUnitsFadesInAndStandsAtTheStart()
    {
        Host.Start("PC");
        Host.Frames(2);
        // Two frames in, loading has not ended: the fader is still fully out, and the PC rig sits
        // at (0,0,-1) instead of on Entrance at the origin.
        Assert.Equal(ScreenFader.FADE_STATE.FadedOut, GameManager.ScreenFader.CurrentFadeState);
        Assert.Equal("Camera_PC", Gm.CameraRoot.name);
        Assert.Equal(new Vector3(0, 0, -1), Gm.CameraRoot.position);

        // After 1.5 s loading is done. Unit1 is the active scene with every root on, Unit2 is
        // loaded with every root off, the fade has ended and the rig stands on Entrance at the
        // origin.
        Sim.Run("wait 1.5");
        Assert.False(Gm.LevelIsLoading);
        Assert.Equal("Unit1", SceneManager.GetActiveScene().name);
        Assert.All(SceneManager.GetSceneByName("Unit1").GetRootGameObjects(), go => Assert.True(go.activeSelf));
        Assert.All(SceneManager.GetSceneByName("Unit2").GetRootGameObjects(), go => Assert.False(go.activeSelf));
        Assert.Equal(ScreenFader.FADE_STATE.FadedIn, GameManager.ScreenFader.CurrentFadeState);
        Assert.Equal("Entrance", Current);
        Assert.Equal(Vector3.zero, Gm.CameraRoot.position);

        // No listed scene is loaded yet: the first replaces the boot scene, and loading still ends.
        Host.Start("PC");
        // The three arrays are read in parallel by index: Unit1 is marked active and visible, and
        // Unit2 is neither.
        Gm.LevelLoader.ScenesToLoad = new[] { "Unit1", "Unit2" };
        Gm.LevelLoader.IsActiveScene = new[] { true, false };
        Gm.LevelLoader.SetToVisible = new[] { true, false };
        Sim.Run("wait 2");
        Assert.False(SceneManager.GetSceneByName("Main").IsValid());
        Assert.False(Gm.LevelIsLoading);
    }

    [Fact]
    public void IntroSlidesShowHelpAfterLoadingThenGoAwayAndUnlockInput()
    {
        // With dismissSlides false the intro slides stay up. After loading, the help slide
        // replaces the loading slide, and the VR interface stays disabled while the slides remain.
        Sim.Boot(dismissSlides: false);
        Assert.True(Shown("HelpSlide"));
        Assert.False(Shown("LoadingSlide"));
        Assert.True(Gm.VRInterface.Disabled);
        // Sim.Log returns the text logged while the command ran, so the URL handed to GotoSite is
        // checked as a log line.
        Assert.Contains("OpenURL: https://example.com", Sim.Log("click SlideSequencer GotoSite https://example.com"));

        // Pressing A hides the help slide at once, but input stays locked. A second later the
        // Slides object is gone, input is unlocked and the fade is fully in.
        Sim.Run("press A");
        Assert.False(Shown("HelpSlide"));
        Assert.True(Gm.VRInterface.Disabled);
        Sim.Run("wait 1");
        Assert.Null(Sim.Obj("Slides"));
        Assert.False(Gm.VRInterface.Disabled);
        Assert.Equal(ScreenFader.FADE_STATE.FadedIn, GameManager.ScreenFader.CurrentFadeState);
    }

    [Fact]
    public void GazeSelectsTheWarpPointLookedAtAndClearsWhenLookingAway()
    {
        Sim.Boot();
        // Yaw 0 faces Living: its active marker shows, its inactive one hides, and its marker
        // mover leaves Wait.
        Sim.Run("look 0", "wait 0.5");
        Assert.Equal("Living", Gazed);
        Assert.True(Shown("LivingActive"));
        Assert.False(Shown("LivingInactive"));
        Assert.NotEqual(MoveObject.MOVE_PHASES.Wait, Phase("LivingMarker"));

        // At yaw 120 no point is in view, so the gaze clears, the active marker hides and the
        // marker mover is back in Wait.
        Sim.Run("look 120", "wait 0.5");
        Assert.Null(Gazed);
        Assert.False(Shown("LivingActive"));
        Assert.Equal(MoveObject.MOVE_PHASES.Wait, Phase("LivingMarker"));
    }

    [Fact]
    public void WarpMovesToTheGazedPointAndUpdatesTheVisibleMeshes()
    {
        Sim.Boot();
        // The Welcome sign is at height 2 while the player stands on Entrance and at 1 once on
        // Living, so its pose follows the current point.
        Assert.Equal(2f, Sim.Obj("Welcome").transform.position.y, 2);
        // At boot the gaze already rests on Living, straight ahead at (0,0,3), so one press of A
        // warps there.
        Sim.Run("press A", "wait 1");
        Assert.Equal("Living", Current);
        Assert.Equal(new Vector3(0, 0, 3), Gm.CameraRoot.position);
        Assert.Equal(1f, Sim.Obj("Welcome").transform.position.y, 2);
        // The ceiling shows at Living and hides at Kitchen, so each warp changes which meshes are
        // visible.
        Assert.True(Shown("Ceiling"));

        // From Living, yaw 90 faces +x, where Kitchen stands at (3,0,3).
        Sim.Run("look 90", "wait 0.5", "press A", "wait 1");
        Assert.Equal("Kitchen", Current);
        Assert.Equal(new Vector3(3, 0, 3), Gm.CameraRoot.position);
        Assert.False(Shown("Ceiling"));
    }

    [Fact]
    public void GuidedTourJumpsAlongThePathFacingEachPoint()
    {
        Sim.Boot();
        // Key n switches to the guided type. Living's inactive marker then hides even with the
        // head turned to 180, and each press follows the path regardless of gaze.
        Sim.Run("key n", "wait 1", "look 180");
        Assert.False(Shown("LivingInactive"));

        Sim.Run("press A", "wait 0.5");
        Assert.Equal("Living", Current);
        Sim.Run("press A", "wait 0.5");
        Assert.Equal("Kitchen", Current);
        // Yaw 90 is the heading from Living at (0,0,3) to Kitchen at (3,0,3), so the rig arrives
        // facing along the step it took.
        Assert.Equal(90f, Gm.CameraRoot.eulerAngles.y, 1);
        Sim.Run("press A", "wait 0.5");
        Assert.Equal("Entrance", Current);

        // A path point that is not warpable is passed over, wherever it stands among the warp points.
        Gm.WarpManager.WarpPointPath = new[] { "Entrance", "CabinetPoint", "Living" };
        // From Entrance, the next path entry, CabinetPoint, is skipped, so the press lands on
        // Living.
        Sim.Run("press A", "wait 0.5");
        Assert.Equal("Living", Current);
    }

    [Fact]
    public void SwitchingMovementTypeFadesSwapsTypeAndReturnsToTheStart()
    {
        Sim.Boot();
        Sim.Run("press A", "wait 1", "key n", "frames 2");
        // Two frames after key n the fade-out is under way. The type change and the return to
        // Entrance are checked only after a further second.
        Assert.Equal(ScreenFader.FADE_STATE.FadingOut, GameManager.ScreenFader.CurrentFadeState);
        Sim.Run("wait 1");
        // m_movementType is private, so Sim.Field reads it by name. Its value goes from the
        // starting type to Beginner.
        Assert.Equal(WarpMover.MOVEMENT_TYPE.Beginner, Sim.Field<WarpMover.MOVEMENT_TYPE>(Gm.WarpMover, "m_movementType"));
        Assert.Equal("Entrance", Current);
        // Back on Entrance, Welcome is at height 2 again, and in Beginner the inactive marker
        // stays hidden.
        Assert.Equal(2f, Sim.Obj("Welcome").transform.position.y, 2);
        Assert.False(Shown("EntranceInactive"));
        Assert.Equal(ScreenFader.FADE_STATE.FadedIn, GameManager.ScreenFader.CurrentFadeState);

        // SetSwitchControls steps from Beginner to Intermediate, which shows Entrance's inactive
        // marker again.
        Sim.Run("click VRInterface SetSwitchControls", "wait 1");
        Assert.Equal(WarpMover.MOVEMENT_TYPE.Intermediate, Sim.Field<WarpMover.MOVEMENT_TYPE>(Gm.WarpMover, "m_movementType"));
        Assert.True(Shown("EntranceInactive"));
        // Asking for the type already in use leaves it Intermediate.
        Sim.Run("click WarpMover SetMovementType Intermediate", "wait 1");
        Assert.Equal(WarpMover.MOVEMENT_TYPE.Intermediate, Sim.Field<WarpMover.MOVEMENT_TYPE>(Gm.WarpMover, "m_movementType"));
    }

    [Fact]
    public void RestartGoesToTheFirstPointOrBackToTheFirstUnit()
    {
        Sim.Boot();
        // Key r restarts within the current unit: the player is back on Entrance and Welcome is
        // back at height 2.
        Sim.Run("press A", "wait 1", "key r", "wait 1");
        Assert.Equal("Entrance", Current);
        Assert.Equal(2f, Sim.Obj("Welcome").transform.position.y, 2);

        // The second press, made from Living, is on the poster, which opens Unit2 as in the poster
        // test.
        Sim.Run("press A", "wait 1", "press A", "wait 1.5");
        Assert.Equal("Unit2", Gm.LevelController.ActiveScene);
        // A hold of A past three seconds, with Unit2 active, goes back to Unit1 and its first
        // point.
        Sim.Run("hold A 3.1", "wait 1.5");
        Assert.Equal("Unit1", Gm.LevelController.ActiveScene);
        Assert.Equal("Entrance", Current);
    }

    [Fact]
    public void SwapUnitShowsTheNextUnitAtTheSameNamedPoint()
    {
        Sim.Boot();
        // Key s swaps units and keeps the point name: from Living in Unit1 the player lands on
        // Living in Unit2. The WarpManager in use is Unit2's, and Unit1's first root goes
        // inactive.
        Sim.Run("press A", "wait 1", "key s", "wait 1.5");
        Assert.Equal("Unit2", Gm.LevelController.ActiveScene);
        Assert.Equal("Living", Current);
        Assert.Equal(SceneManager.GetSceneByName("Unit2"), Gm.WarpManager.gameObject.scene);
        Assert.False(SceneManager.GetSceneByName("Unit1").GetRootGameObjects()[0].activeSelf);
        Assert.Equal(ScreenFader.FADE_STATE.FadedIn, GameManager.ScreenFader.CurrentFadeState);
    }

    [Fact]
    public void PosterPlaysWhenLookedAtAndOpensItsUnit()
    {
        Sim.Boot();
        // Seen from Entrance, the poster stays in Wait. Once the player stands on Living it plays,
        // rising above 1.7, and its active marker shows.
        Sim.Run("look 0", "wait 0.5");
        Assert.Equal(MoveObject.MOVE_PHASES.Wait, Phase("Poster"));
        Sim.Run("press A", "wait 1");
        Assert.True(Shown("PosterActive"));
        Assert.True(Sim.Obj("Poster").transform.position.y > 1.7f);

        // Pressing A on the poster opens Unit2 at its first point, Entrance, whereas the key s
        // swap keeps the point name.
        Sim.Run("press A", "wait 1.5");
        Assert.Equal("Unit2", Gm.LevelController.ActiveScene);
        Assert.Equal("Entrance", Current);
    }

    [Fact]
    public void InfoCardOpensOnGazeFromItsPointAndClosesWhenLookingAway()
    {
        Sim.Boot();
        // From Living, gazing at the info card does not open it.
        Sim.Run("press A", "wait 1", "look 90", "wait 0.5");
        Assert.False(Shown("InfoCardActive"));

        // This press warps to Kitchen, the point at yaw 90. From there the same gaze opens the
        // card.
        Sim.Run("press A", "wait 1");
        Assert.True(Shown("InfoCardActive"));
        // Looking back to yaw 0 closes the card within 1.5 s.
        Sim.Run("look 0", "wait 1.5");
        Assert.False(Shown("InfoCardActive"));
    }

    [Fact]
    public void CustomiserCyclesColoursAndTexturesWithEachPress()
    {
        Sim.Boot();
        // The walk goes Living, then Kitchen, then gazes at CabinetPoint. From there presses step
        // the customiser instead of warping.
        Sim.Run("press A", "wait 1", "look 90", "wait 0.5", "press A", "wait 1", "look 0", "wait 0.5");
        Assert.Equal("CabinetPoint", Gazed);
        // finish is the material object itself, so later checks see the customiser's changes to
        // it.
        Material finish = Sim.Field<Material>(Object.FindObjectOfType<ControllerCustomizer>(), "m_materialToAlter");
        Color[] colours = Sim.Field<Color[]>(Object.FindObjectOfType<ControllerCustomizer>(), "m_colorsToUse");

        Sim.Run("press A", "wait 0.3");
        // The first press gives colour index 1 with the Slate texture. Three presses in all bring
        // back index 0 and Oak, and the player stays on Kitchen throughout.
        Assert.Equal(colours[1], finish.color);
        Assert.Equal("Slate", finish.mainTexture.name);
        Sim.Run("press A", "wait 0.3", "press A", "wait 0.3");
        Assert.Equal(colours[0], finish.color);
        Assert.Equal("Oak", finish.mainTexture.name);
        Assert.Equal("Kitchen", Current);

        // A fourth press moves the finish on again, yet one frame after the Cabinet is destroyed
        // the material reads index 0 and Oak.
        Sim.Run("press A", "wait 0.3");
        Object.Destroy(Sim.Obj("Cabinet"));
        Sim.Run("frames 1");
        Assert.Equal(colours[0], finish.color);
        Assert.Equal("Oak", finish.mainTexture.name);
    }

    [Fact]
    public void RecentreFadesSetsTheHeadForwardAndLocksInputMeanwhile()
    {
        Sim.Boot();
        // Key c starts the recentre. Two frames in, input is locked and the fade is going out.
        Sim.Run("look 40", "key c", "frames 2");
        Assert.True(Gm.VRInterface.Disabled);
        Assert.Equal(ScreenFader.FADE_STATE.FadingOut, GameManager.ScreenFader.CurrentFadeState);
        // A restart requested during the recentre must not log the warp-home line.
        Assert.DoesNotContain("Is home so warp to start", Sim.Log("click VRInterface SetRestart", "wait 1"));
        // When the recentre ends, the head's local rotation is identity whatever yaw 40 set, and
        // input is unlocked once the fade is back in.
        Assert.Equal(Quaternion.identity.eulerAngles, Gm.CameraTransform.localEulerAngles);
        Assert.False(Gm.VRInterface.Disabled);
        Assert.Equal(ScreenFader.FADE_STATE.FadedIn, GameManager.ScreenFader.CurrentFadeState);
    }

    [Fact]
    public void CardboardSwitchesVrModeUsesTheTriggerAndQuitsOnBack()
    {
        // Cardboard boots with VR mode off: the non-VR camera is the game camera and the AR
        // buttons show instead of the VR ones.
        Sim.Boot("Google");
        Assert.False(GvrViewer.Instance.VRModeEnabled);
        Assert.Equal("NonVrCamera", Gm.CameraObject.name);
        Assert.True(Shown("ARButtons"));
        Assert.False(Shown("VRButtons"));

        Sim.Run("click VRInterface SetSwitchVR", "wait 0.3");
        Assert.True(GvrViewer.Instance.VRModeEnabled);
        Assert.Equal("Camera", Gm.CameraObject.name);
        // Switching to VR disables the non-VR camera's Camera component while its object stays
        // findable.
        Assert.False(Sim.Obj("NonVrCamera").GetComponent<Camera>().enabled);
        Assert.True(Shown("VRButtons"));

        // A tap at screen centre acts as the trigger and warps to Living. A tap at (50,50) then
        // turns VR mode off.
        Sim.Run("tap 960 540", "wait 1");
        Assert.Equal("Living", Current);
        Sim.Run("tap 50 50", "wait 0.3");
        Assert.False(GvrViewer.Instance.VRModeEnabled);
        // Escape makes the app request a quit, which Application.QuitRequested records.
        Sim.Run("key escape");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TouchDragTurnsTheViewAndATapIsThePrimaryButton()
    {
        Sim.Boot("Android");
        // The first drag turns the head to a yaw between 44 and 47 degrees.
        Sim.Run("drag 900 1400 0.5", "wait 1");
        Assert.InRange(Sim.Obj("Head").transform.localEulerAngles.y, 44f, 47f);

        // The reverse drag turns the head back to face Living, so the tap that follows warps
        // there.
        Sim.Run("drag 1400 900 0.5", "wait 1", "tap 900 500", "wait 1");
        Assert.Equal("Living", Current);
    }

    [Fact]
    public void DesktopMouseTurnsTheHeadAndEscapeQuits()
    {
        Sim.Boot();
        // Mouse input of 2 on x for 1.5 s gives a yaw of 20, checked to the whole degree. Mouse
        // look also hides and locks the cursor.
        Sim.Run("mouse 2 0", "wait 1.5");
        Assert.Equal(20f, Sim.Obj("Head").transform.localEulerAngles.y, 0);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Sim.Run("key escape");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void OculusRendersVrWhileTheHeadsetIsOnAndRunsInBackground()
    {
        // The Oculus rig uses CenterEyeAnchor, turns VR rendering on and runs in the background.
        // One frame after the headset comes off, VRSettings.enabled is false.
        Sim.Boot("Oculus");
        Assert.Equal("CenterEyeAnchor", Gm.CameraObject.name);
        Assert.True(UnityEngine.VR.VRSettings.enabled);
        Assert.True(OVRManager.runInBackground);
        Sim.Run("headset off", "frames 1");
        Assert.False(UnityEngine.VR.VRSettings.enabled);
    }

    [Fact]
    public void ScreenFaderDrawsTheCardboardFadeAsAnImage()
    {
        // On Cardboard the fade is drawn by the FadeImage UI image, which stays disabled while
        // there is nothing to draw.
        Sim.Boot("Google");
        UnityEngine.UI.Image image = Sim.Obj("FadeImage").GetComponent<UnityEngine.UI.Image>();
        Assert.False(image.enabled);
        GameManager.ScreenFader.fadeOut(0.5f);
        Sim.Run("wait 0.25");
        Assert.True(image.enabled);
        // A quarter second into a 0.5 s fade-out, alpha is near 0.5. Once the fade is over it is
        // exactly 1, and after a fade-in the image is disabled again.
        Assert.InRange(image.color.a, 0.3f, 0.7f);
        Sim.Run("wait 0.5");
        Assert.Equal(1f, image.color.a);
        GameManager.ScreenFader.fadeIn(0.5f);
        Sim.Run("wait 1");
        Assert.False(image.enabled);

        // A fade-out started 0.2 s into a fade-in still ends fully out, with the image on.
        GameManager.ScreenFader.fadeIn(1f);
        Sim.Run("wait 0.2");
        GameManager.ScreenFader.fadeOut(0.25f);
        Sim.Run("wait 1.5");
        Assert.Equal(ScreenFader.FADE_STATE.FadedOut, GameManager.ScreenFader.CurrentFadeState);
        Assert.True(image.enabled);
    }

    [Fact]
    public void MoveObjectPlaysCancelsAndSetsItsPose()
    {
        Sim.Boot();
        MoveObject welcome = Sim.Obj("Welcome").GetComponent<MoveObject>();
        // SetPosition(0.5) puts Welcome halfway between heights 2 and 1, at 1.5. Cancelling a
        // FromOffset move then leaves it at 1.
        welcome.SetPosition(0.5f);
        Assert.Equal(1.5f, welcome.transform.position.y, 2);
        welcome.CancelPlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset);
        Assert.Equal(1f, welcome.transform.position.y, 2);
        // A ToOffset play is about halfway after 0.25 s and has finished after 0.75 s.
        welcome.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset);
        Sim.Run("wait 0.25");
        Assert.InRange(welcome.transform.position.y, 1.3f, 1.7f);
        Sim.Run("wait 0.5");
        Assert.False(welcome.IsMoving);
    }

    [Fact]
    public void DoorOpensWhenThePlayerComesNearAndClosesWhenHeLeaves()
    {
        Sim.Boot();
        // The door starts shut at yaw 0, swings to about 90 when the player warps to Living, and
        // swings back after the restart to Entrance.
        Assert.Equal(0f, Sim.Obj("Door").transform.localEulerAngles.y);
        Sim.Run("press A", "wait 1");
        Assert.InRange(Sim.Obj("Door").transform.localEulerAngles.y, 80f, 90.1f);
        Sim.Run("key r", "wait 1");
        Assert.InRange(Sim.Obj("Door").transform.localEulerAngles.y, 0f, 10f);

        // Set to FromOffset, the door runs the other way.
        MoveObjectInteraction door = Sim.Obj("Door").GetComponent<MoveObjectInteraction>();
        // The enum type of m_interactionResult is not named here, so the new value is parsed from
        // the type of the current one.
        Scenes.Set(door, "m_interactionResult", System.Enum.Parse(Scenes.Get(door, "m_interactionResult").GetType(), "FromOffset"));
        Sim.Run("press A", "wait 1");
        Assert.InRange(door.transform.localEulerAngles.y, 0f, 10f);
        Sim.Run("key r", "wait 1");
        Assert.InRange(door.transform.localEulerAngles.y, 80f, 90.1f);
    }

    [Fact]
    public void UiFollowerFollowsTheHeadAtHeadHeight()
    {
        Sim.Boot();
        // After warping to Living and turning the mouse, three seconds let the follower settle at
        // head height 1.6 over Living's (0,0,3), with a yaw near 30.
        Sim.Run("press A", "wait 1", "mouse 3 0", "wait 3");
        Transform follower = Sim.Obj("Follower").transform;
        Assert.Equal(new Vector3(0, 1.6f, 3), follower.position);
        Assert.InRange(follower.localEulerAngles.y, 29f, 30.5f);

        // Eased, it reaches the same place.
        Scenes.Set(follower.GetComponent<FollowObject>(), "m_positionSmoothMethod", FollowObject.SMOOTH_METHOD.Lerp);
        // The Lerp run goes home, looks at yaw -30 and warps again. Its z still settles at 3,
        // within 0.1.
        Sim.Run("key r", "wait 1", "look -30", "wait 0.5", "press A", "wait 3");
        Assert.Equal(3f, follower.position.z, 1);
    }

    [Fact]
    public void PosterLabelFacesTheCamera()
    {
        Sim.Boot();
        Sim.Run("press A", "wait 1");
        // The label's forward must point within one degree of the direction to the camera, so it
        // faces the camera and not away from it.
        Vector3 toCamera = Gm.CameraTransform.position - Sim.Obj("PosterLabel").transform.position;
        Assert.True(Vector3.Angle(Sim.Obj("PosterLabel").transform.forward, toCamera) < 1f);
    }

    [Fact]
    public void LoadingSpinnerTurns()
    {
        Host.Start("PC");
        // Samples 40 frames from a fresh start. A frame where the spinner is missing or inactive
        // gives -1, which is filtered out, so only the visible spinner's z angles remain.
        float[] turns = Enumerable.Range(0, 40).Select(i =>
        {
            Host.Frames(1);
            GameObject spinner = Sim.Obj("Spinner");
            return spinner && spinner.activeInHierarchy ? spinner.transform.localEulerAngles.z : -1;
        }).Where(z => z >= 0).ToArray();
        // Three or more samples, with a larger last angle than first, show the spinner turned
        // while loading.
        Assert.True(turns.Length > 2);
        Assert.True(turns.Last() > turns.First());
    }

    [Fact]
    public void UiCanvasGetsTheGameCamera()
    {
        Sim.Boot();
        // The canvas camera must be the same object as the game camera.
        Assert.Same(Gm.CameraObject, Sim.Obj("Canvas").GetComponent<Canvas>().worldCamera);
    }

    [Fact]
    public void ControllerButtonReadsDownPressedAndReleased()
    {
        Sim.Boot();
        InputController a = Gm.InputA;
        // The controller sees a change of button state from the next frame. Pressed is true only
        // on the frame the button went down, while released already reads true once the state is
        // cleared, before any frame runs.
        Input.SetButton("A", true);
        Host.Frames(1);
        Assert.True(a.GetButton());
        Assert.True(a.GetButtonPressed());
        Host.Frames(1);
        Assert.False(a.GetButtonPressed());
        Input.SetButton("A", false);
        Assert.True(a.GetButtonReleased());
        Assert.False(a.GetButton());
    }

    [Fact]
    public void SceneLoadHelpersKeepDestroyAndUnparent()
    {
        Sim.Boot();
        // On boot, GameManager moves to the DontDestroyOnLoad scene, EditorHelpers is destroyed,
        // and Lamp is unparented and ends at world position (1,2,1).
        Assert.Equal("DontDestroyOnLoad", Gm.gameObject.scene.name);
        Assert.Null(Sim.Obj("EditorHelpers"));
        Assert.Null(Sim.Obj("Lamp").transform.parent);
        Assert.Equal(new Vector3(1, 2, 1), Sim.Obj("Lamp").transform.position);
    }

    [Fact]
    public void CameraDepthIsOnAndTheFloorTakesTheWallsLightmap()
    {
        Sim.Boot();
        // The floor renderer gets lightmap index 2 and the same lightmap scale-offset as the wall.
        Assert.Equal(DepthTextureMode.Depth, Gm.CameraObject.depthTextureMode);
        Renderer floor = Sim.Obj("Floor").GetComponent<Renderer>();
        Assert.Equal(2, floor.lightmapIndex);
        Assert.Equal(Sim.Obj("Wall").GetComponent<Renderer>().lightmapScaleOffset, floor.lightmapScaleOffset);
    }

    [Fact]
    public void DebugHelpersLogTheAngleAndTheFrameRate()
    {
        Sim.Boot();
        // CalcAngle on the poster and the private m_debugPrintFPS flag both write to the log.
        // Twenty frames must produce an angle line starting with 1. and a frame-rate line.
        Sim.Obj("Poster").AddComponent<CalcAngle>();
        Scenes.Set(Gm, "m_debugPrintFPS", true);
        string log = Sim.Log("frames 20");
        Assert.Contains("Angle = 1.", log);
        Assert.Contains("FPS / Milliseconds = ", log);
    }

    [Fact]
    public void UtilitiesFormatRoundAndShiftValues()
    {
        // 125 s is 2 min 5 s, padded to 02:05.
        Assert.Equal("02:05", Utilities.GetTimeAsString(125));
        Assert.Equal("$07.00", Utilities.GetDollarsAsString(7));
        Assert.Equal(3.14f, Utilities.RoundToPlace(3.14159f, 2), 4);
        Assert.Equal(new[] { 1, 2, 3, 4 }, Utilities.Shuffle(new[] { 4, 2, 1, 3 }).OrderBy(i => i));
        // Insertion defaults to the front and keeps the length, so 9 into [1,2,3] gives [9,1,2].
        Assert.Equal(new[] { 9f, 1f, 2f }, Utilities.InsertIntoArray(new[] { 1f, 2f, 3f }, 9f));
        Assert.Equal(2f, Utilities.AverageArray(new[] { 1f, 2f, 3f }));
        Assert.Equal(4, Utilities.GetFirstIntPlace(4321));
        Assert.Equal(3, Utilities.GetIntAtPlace(4321, 3));
        // Both distances are squared: the 2D one ignores y, giving 3² + 4² = 25, and the 3D one
        // adds 7² = 49 for 74.
        Assert.Equal(25f, Utilities.getDistance2d(new Vector3(0, 7, 0), new Vector3(3, 0, 4)));
        Assert.Equal(74f, Utilities.getDistance3d(new Vector3(0, 7, 0), new Vector3(3, 0, 4)));
        GameObject go = new GameObject("Box");
        // The second call returns the collider added by the first instead of adding another.
        BoxCollider box = Utilities.GetOrAddComponent<BoxCollider>(go);
        Assert.Same(box, Utilities.GetOrAddComponent<BoxCollider>(go));
    }
}
