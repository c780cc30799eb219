/*
 * Switches depth texture generation on when the scene starts, but only if the attached camera has
 * none set; a camera with any mode keeps it.
 */
using UnityEngine;

/// <summary>
/// This script automatically sets the Camera's depth mode to DepthTextureMode.Depth,
/// which enables DepthTexture in the Forward rendering path.
/// </summary>
[RequireComponent(typeof (Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    private void Start()
    {
        Set ();
    }

    private void Set()
    {
        if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
