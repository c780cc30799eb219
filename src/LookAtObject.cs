/*
 * Turns an object every frame to face a target, by default the game manager's camera, optionally
 * only around its vertical axis.
 */
using UnityEngine;

public class LookAtObject : MonoBehaviour {
    
    [SerializeField]
    private bool m_yAxisOnly = false;
    [SerializeField]
    private Transform m_objectToOrient;
    [SerializeField]
    private Transform m_lookAtTarget;

    /// <summary>
    /// Set in Awake so that Start, which Unity runs after every Awake, can read the camera from it.
    /// </summary>
    private static GameManager m_gameManager;
    void Awake(){
        m_gameManager = GameManager.Instance();
    }

    void Start(){
        if(!m_objectToOrient){
            m_objectToOrient = this.transform;
        }        
        if(!m_lookAtTarget){
            m_lookAtTarget = m_gameManager.CameraTransform;
            if(m_lookAtTarget){
                Debug.Log("No Look At Target assinged. Using Camera.");
            }else{
                Debug.LogError("No m_lookAtTarget assinged. No Camera Found");
            }
        }
    }

    void Update(){
        if(!m_lookAtTarget){
            return;
        }
        Vector3 targetPos = m_lookAtTarget.position;
        if(m_yAxisOnly){
            // Levelling the target to the object's own height keeps the look direction horizontal.
            targetPos.y = m_objectToOrient.position.y;
        }
        // Uses the object's current up vector as the up hint.
        m_objectToOrient.transform.LookAt(targetPos, m_objectToOrient.up);
    }
}
