/*
 * Builds a tiny boot scene with a manager, a camera parented under another object and a screen
 * fader, steps three frames, then checks that the manager found the camera, its parent as root,
 * and a faded-out fader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartUpTests
{
    [Fact]
    public void GameManagerFindsItsRigCameraAndFadesOutAtStart()
    {
        Engine.Reset();
        Engine.RegisterScene("Boot", () =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            GameObject cam = new GameObject("Camera");
            // The parent is what the test later expects as the camera root.
            cam.transform.SetParent(new GameObject("Camera_PC").transform, false);
            cam.AddComponent<Camera>();
            cam.AddComponent<ScreenFader>();
        });
        SceneManager.LoadScene("Boot", LoadSceneMode.Single);
        // Three 1/60 s frames.
        for (int i = 0; i < 3; i++)
            Engine.Step(1f / 60f);

        GameManager gm = GameManager.Instance();
        Assert.Equal("Camera", gm.CameraObject.name);
        Assert.Equal("Camera_PC", gm.CameraRoot.name);
        Assert.Equal(ScreenFader.FADE_STATE.FadedOut, GameManager.ScreenFader.CurrentFadeState);
    }
}
