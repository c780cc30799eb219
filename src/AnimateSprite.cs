/*
 * Loops a UI element's local Euler rotation from its starting angles to those angles plus
 * m_poseOffset, restarting every m_animTime seconds. Only rotation is animated, whatever type is
 * chosen.
 */
using UnityEngine;

using UnityEngine.UI;

public class AnimateSprite : MonoBehaviour {

    public enum ANIM_TYPES{
        Position = 0,
        Rotation,
        Scale
    }

    [SerializeField]
    ANIM_TYPES m_animType = ANIM_TYPES.Rotation;
    [SerializeField]
    float m_animTime = 1f;

    [SerializeField]
    private RectTransform m_target;
    private float m_lastFrameTime = 0f;

    private Vector3 m_initalPose = Vector3.zero;
    [SerializeField]
    private Vector3 m_poseOffset = Vector3.zero;

    void Awake(){
        // Position and Scale only log an error here. Update still animates the rotation.
        if (m_animType != ANIM_TYPES.Rotation) {
            Debug.LogError("Not Implemented Yet");
        }

        if(null == m_target ){
            m_target = GetComponent<RectTransform>();
        }
        
        m_initalPose = m_target.localEulerAngles;
    }

	// Update is called once per frame
	void Update () {
        m_lastFrameTime += Time.deltaTime;
        // Subtracting instead of zeroing keeps the overshoot. With m_animTime 1 and an accumulated
        // 1.05, the next cycle starts at 0.05.
        if(m_lastFrameTime > m_animTime){
            m_lastFrameTime -= m_animTime;
        }
        float currentTime = m_lastFrameTime / m_animTime;
        m_target.localEulerAngles = Vector3.Lerp(m_initalPose, m_initalPose + m_poseOffset, currentTime);
	}
}
