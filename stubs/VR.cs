// Stand-in for the VR pieces src/ calls: Unity's VR settings and head tracking, the Google VR viewer and
// controller state, and the Oculus manager and plugin flags. Written from src/'s calls and shared/ENGINE.md.
using UnityEngine;

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled;
    }

    public static class InputTracking
    {
        // Makes the head face forward again: each enabled camera's local rotation goes back to identity.
        public static void Recenter()
        {
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                if (cam.enabled)
                    cam.transform.localRotation = Quaternion.identity;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}

namespace Gvr.Internal
{
    public class ControllerState { }
}

// The Google VR viewer on the Cardboard rig.
public class GvrViewer : MonoBehaviour
{
    static GvrViewer s_instance;

    public static GvrViewer Instance
    {
        get
        {
            if (!s_instance)
                s_instance = FindObjectOfType<GvrViewer>() ?? new GameObject("GvrViewer").AddComponent<GvrViewer>();
            return s_instance;
        }
    }

    public bool VRModeEnabled { get; set; } = true;
    public bool Triggered { get { return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began; } }
    public bool BackButtonPressed { get { return Input.GetKeyDown(KeyCode.Escape); } }

    public void Recenter()
    {
        foreach (Camera cam in GetComponentsInChildren<Camera>())
            cam.transform.localRotation = Quaternion.identity;
    }
}

public static class OVRManager
{
    public static bool runInBackground;
}

public static class OVRPlugin
{
    public static bool userPresent = true;
}
