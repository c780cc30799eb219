/*
 * At start, gives the first child Canvas the game manager's camera as its world camera.
 */
using UnityEngine;

public class CanvasCameraAssigner : MonoBehaviour {

	// Use this for initialization
	void Start () {
        this.gameObject.GetComponentInChildren<Canvas>().worldCamera = GameManager.Instance().CameraObject;
	}
}
