/*
 * A ControllerCard whose gaze state follows whether its associated warp point is active, instead
 * of the camera angle. While the card is active and the VR interface reports Customize, each frame
 * moves the target material to its next color and texture. On destruction, the material is reset
 * to the first entries.
 */
using UnityEngine;

public class ControllerCustomizer : ControllerCard {
    [SerializeField]
    private Locomotion.WarpPoint m_warpPoint;
    [SerializeField]
    private Material m_materialToAlter;
    [SerializeField]
    private Color[] m_colorsToUse;
    [SerializeField]
    private int m_currentColor;
    [SerializeField]
    private Texture[] m_texturesToUse;
    [SerializeField]
    private int m_currentTexture;
    private bool wasActive = false;
    private bool m_reset = false;
    private float m_maxAngle;
    private float m_maxDistance;

    protected override void Awake() {
        base.Awake ();
        
        if(null == m_warpPoint){
            m_warpPoint = transform.GetComponentInChildren<Locomotion.WarpPoint>();
            if(null == m_warpPoint){
                Debug.LogError("No Assioated WarpPoint found.");
            }
        }
    }

	// Update is called once per frame
	protected override void Update () {
        // Unlike the base class, an invalid warp point just skips the frame without forcing off
        // gaze.
        if(!_IsValidWarpPoint()){
            return;
        }

        // Gaze changes only on frames where IsActive flips, so _AdvanceMove runs once per change.
        if(!wasActive && m_warpPoint.IsActive){
            _OnGaze();
        }else if(wasActive && !m_warpPoint.IsActive){
            _OffGaze();
        }
        wasActive = m_warpPoint.IsActive;

        m_isPlayMovedToWait = _AdvancePlayMoveSate();

        _AdvanceInteration();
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
        if(m_gameManager.VRInterface.Customize){
            _Customize();
        }
    }


    private void _Customize(){
        if(m_colorsToUse.Length > 0){
            Debug.Log("Swap Color" + this.gameObject.name);
            if(m_reset){
                m_currentColor = 0;
            }else{
                m_currentColor++;
            }
            // Wraps past the end. With 3 colors, index 2 becomes 3 and then 0.
            if(m_colorsToUse.Length == m_currentColor){
                m_currentColor = 0;
            }

            m_materialToAlter.color = m_colorsToUse[m_currentColor];
        }
        
        if(m_texturesToUse.Length > 0){
            Debug.Log("Swap Texture" + this.gameObject.name);
            if(m_reset){
                m_currentTexture = 0;
            }else{
                m_currentTexture++;
            }
            if(m_texturesToUse.Length == m_currentTexture){
                m_currentTexture = 0;
            }

            m_materialToAlter.mainTexture = m_texturesToUse[m_currentTexture];
        }
        
    }


    void OnDestroy(){
        // m_reset makes _Customize set both indices to 0 instead of advancing them, restoring the
        // first color and texture.
        m_reset = true;
        _Customize();
        // Unity names runtime copies of materials with an (Instance) suffix. Only such copies are
        // destroyed, so shared material assets are left alone.
        if(m_materialToAlter.name.Contains("(Instance)")){
            Destroy(m_materialToAlter);
        }
    }

}
