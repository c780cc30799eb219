/*
 * A ControllerCard that hides its active object only once the move settles in Wait, and triggers
 * nothing when gazed.
 */
using UnityEngine;

public class ControllerInfoCard : ControllerCard {

	// Update is called once per frame
	protected override void Update () {
        base.Update();
        // base.Update has already set off gaze in this case. Forcing the latch hides the active
        // object at once instead of waiting for the move.
        if(!_IsValidWarpPoint()){
            m_isPlayMovedToWait = true;
            //Make Sure it turns off
            _AdvanceVisibility();
            return;
        }
	}

    protected override void _AdvanceVisibility(){
        if(GAZE_STATE.OnGaze == currentGazeState){
            m_activeObject.SetActive(true);
            if(m_inactiveObject){
                m_inactiveObject.SetActive(false);
            }
        }else if(GAZE_STATE.OffGaze == currentGazeState && m_isPlayMovedToWait){
            m_activeObject.SetActive(false);
            if(m_inactiveObject){
                m_inactiveObject.SetActive(true);
            }
        }
        m_isPlayMovedToWait = false;
    }

    protected override void _Activate(){
    }
}
