/*
 * Rotates a target's yaw with horizontal touch drags on the Android and Google platforms, outside
 * VR mode. The first touch's start position and starting yaw are recorded. On each later frame a
 * target yaw is set from how far the touch has moved, and _SetTargetRotation eases the target
 * toward it with SmoothDamp. A tap that never passed the drag threshold presses the primary button
 * instead, unless an active slide sequencer is present.
 */
using UnityEngine;

public class MobileLookRotator : MonoBehaviour
{
    [SerializeField]
    private Transform m_target;

    private Vector2 m_touchStartXY = Vector2.zero;
    private float m_startRotationY;
    private Vector3 m_currentSmoothVelocity;
    private bool m_hasRotated;

    private static GameManager m_gameManager;

    [SerializeField]
    private float m_touchThreshhold = 0.05f;
    [SerializeField]
    private float m_degreesPerScreenWitdh = 180;
    [SerializeField]
    private float m_smoothTime = 0.25f;
    [SerializeField]
    private float m_smoothMaxSpeed = 1000.0f;

    Vector3 m_targetRotationXYZ = Vector3.zero;

    TrackRotation m_targetTrackedRotationY = new TrackRotation();


    void Awake()
    {
        m_gameManager = GameManager.Instance();

        // On any other platform the component removes itself.
        if ( m_gameManager.CurrentPlatform != GameManager.PLATFORM.Android && m_gameManager.CurrentPlatform != GameManager.PLATFORM.Google )
        {
            Destroy(this);
        }

        m_gameManager.MobileLookRotator = this;
    }


	void Start ()
    {
        // Without an assigned target, this object's own transform is rotated.
        if (null == m_target )
        {
            m_target = transform;
        }
	}
	

	void Update ()
    {
        // The tracker is fed the current yaw every frame; its UnclampedRotation is used below as
        // the starting and current yaw.
        m_targetTrackedRotationY.UpdateRotation( m_target.localEulerAngles.y );

        _FindTargetRotation();
        _SetTargetRotation();
    }


    private void _FindTargetRotation()
    {
        bool hasRotated = false;
        Vector2 currentTouchXY = Vector2.zero;

        // If VR or no touches are down, exit early.
        if (GvrViewer.Instance.VRModeEnabled || Input.touchCount <= 0)
        {
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.IsRotating, false );
            return;
        }
        else
        {
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.IsRotating, true);
        }


        // Only the first touch is read.
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            _SetTouchStart();
            // Setting the current position equal to the start makes this frame's drag distance
            // zero.
            currentTouchXY.x = m_touchStartXY.x;
        }
        else if ( touch.phase == TouchPhase.Ended )
        {
            m_gameManager.VRInterface.SetInteraction(VRInterface.INTERACTION.IsRotating, false);
            // A touch that ended without rotating counts as a tap.
            if (false == m_hasRotated)
            {
                if(null == m_gameManager.SlideSequencer || !m_gameManager.SlideSequencer.IsActive)
                {
                    m_gameManager.VRInterface.SetPrimaryButton( );
                }
            }
            m_hasRotated = false;
            m_touchStartXY = Vector2.zero;
        }
        else if (Input.touchCount > 0)
        {
            hasRotated = m_hasRotated;
            // Positions are negated and divided by the screen width, so the drag is measured in
            // screen widths. Example: a start at x=100 and a current x=640 on a 1080-wide screen
            // give -0.0926 - (-0.5926) = 0.5, so the default 180 degrees per width adds 90 degrees
            // to the start yaw.
            currentTouchXY.x = -touch.position.x / Screen.width;
        }

        Vector2 touchCurrentVSStartXY = new Vector2(m_touchStartXY.x - currentTouchXY.x, m_touchStartXY.y - currentTouchXY.y);
        

        // Rotation begins once the drag exceeds 0.05 screen widths. After that, m_hasRotated keeps
        // it updating even if the finger returns near the start.
        if (Mathf.Abs(touchCurrentVSStartXY.x) > m_touchThreshhold || hasRotated)
        {
            m_targetRotationXYZ.y = m_startRotationY + m_degreesPerScreenWitdh * touchCurrentVSStartXY.x;
            m_hasRotated = true;
        }
    }


    private void _SetTouchStart()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            m_touchStartXY.x = -touch.position.x / Screen.width;
        }
        m_startRotationY = m_targetTrackedRotationY.UnclampedRotation;
    }


    private void _SetTargetRotation()
    {
        Vector3 targetEulerAngles = m_target.localEulerAngles;
        targetEulerAngles.y = m_targetRotationXYZ.y;

        Vector3 currentEulerAngles = m_target.localEulerAngles;
        // The damp starts from the tracked unclamped yaw, the same value m_startRotationY comes
        // from, rather than the 0-360 localEulerAngles value.
        currentEulerAngles.y = m_targetTrackedRotationY.UnclampedRotation;

        m_target.localEulerAngles = Vector3.SmoothDamp(currentEulerAngles, targetEulerAngles, ref m_currentSmoothVelocity, m_smoothTime, m_smoothMaxSpeed);
    }


    /// <summary>
    /// Snaps the target to the given yaw, tells the tracker, clears the damping velocity and
    /// re-bases the touch start, so a drag in progress continues from the new angle. Returns early
    /// when the GameManager has no non-VR camera.
    /// </summary>
    public void ResetNonVrCameraRotation(float angle = 0.0f)
    {
        Camera nonVRCamera = m_gameManager.VRInterface.NonVrCamera;

        if (false == nonVRCamera )
        {
            return;
        }

        Vector3 cameraEulerAngles = nonVRCamera.transform.localEulerAngles;
        Vector3 currentEulerAngles = m_target.localEulerAngles;

        m_targetRotationXYZ.y = angle;
        currentEulerAngles.y = angle;
        m_target.localEulerAngles = currentEulerAngles;

        m_targetTrackedRotationY.SetRotation( m_targetRotationXYZ.y );

        m_currentSmoothVelocity = Vector3.zero;
        _SetTouchStart();
    }
}
