/*
 * Copies the baked lightmap index and scale-offset from one renderer to another when the scene
 * starts, so the target samples the same lightmap region as the source. The values are logged
 * before and after the copy; realtime lightmap values are only logged, never copied.
 */
using UnityEngine;

public class TransferLightmap : MonoBehaviour 
{

	//use this function in Unity 
	//to transfer the lightmap info from
	//one object to another.
	public Renderer sourceObject;
	public Renderer targetObject;

    void Start()
    {

        // With no target assigned, the renderer on this same object is used; the source has no
        // such fallback and must be assigned.
        if (null == targetObject) targetObject = gameObject.GetComponent<Renderer>();

		
        Debug.Log (sourceObject.lightmapIndex + " vs. " + targetObject.lightmapIndex);
		Debug.Log (sourceObject.lightmapScaleOffset + " vs. " + targetObject.lightmapScaleOffset);
		Debug.Log (sourceObject.realtimeLightmapIndex + " vs. " + targetObject.realtimeLightmapIndex);
		Debug.Log (sourceObject.realtimeLightmapScaleOffset + " vs. " + targetObject.realtimeLightmapScaleOffset);
			
		targetObject.lightmapIndex = sourceObject.lightmapIndex;
		targetObject.lightmapScaleOffset = sourceObject.lightmapScaleOffset;
		
		Debug.Log ("----");
		Debug.Log (sourceObject.lightmapIndex + " vs. " + targetObject.lightmapIndex);
		Debug.Log (sourceObject.lightmapScaleOffset + " vs. " + targetObject.lightmapScaleOffset);
		Debug.Log (sourceObject.realtimeLightmapIndex + " vs. " + targetObject.realtimeLightmapIndex);
		Debug.Log (sourceObject.realtimeLightmapScaleOffset + " vs. " + targetObject.realtimeLightmapScaleOffset);
    }
} 
