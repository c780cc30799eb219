/*
 * Holds no behaviour and only requires an AudioSource on the object.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MoviePlayer : MonoBehaviour {
}
