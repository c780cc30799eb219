/*
 * Logs the unsigned angle in degrees, every frame, between the from object's forward direction and
 * the direction to the target. The from object defaults to the first camera found, and the target
 * defaults to this object.
 */
using UnityEngine;

public class CalcAngle : MonoBehaviour {

    [SerializeField]
    private Transform m_fromObject;

    [SerializeField]
    private Transform m_toObject;

    void Awake(){
        if(null == m_fromObject){
            m_fromObject = FindObjectOfType<Camera>().transform;
        }
        if(null == m_toObject){
            m_toObject = this.transform;
        }
    }

	// Update is called once per frame
	void Update () {
        float angle;

        Vector3 fromVector = m_fromObject.forward;
        Vector3 toVector = m_toObject.position - m_fromObject.position;

        // Vector3.Angle yields 0 to 180, so left and right are not distinguished.
        angle = Vector3.Angle(fromVector, toVector);

        Debug.Log ("Angle = " + angle);
	}

    void _SetActive(){

    }
}
