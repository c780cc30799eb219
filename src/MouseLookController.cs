/*
 * Turns this object's local rotation by mouse input, relative to the rotation it had at Start and
 * within half of rotationRange on each side. In relative mode, mouse axis deltas accumulate into
 * target angles; otherwise the pointer's screen position maps straight to them. SmoothDamp eases
 * the applied angles toward the targets each frame.
 */
using UnityEngine;

public class MouseLookController : MonoBehaviour
{
    public string mouseInputX = "Desktop_Mouse_X";
    public string mouseInputY = "Desktop_Mouse_Y";

    public Vector2 rotationRange = new Vector3(70, 70);
    public float rotationSpeed = 10;
    public float dampingTime = 0.2f;
    public bool relative = true;

    private Vector3 m_TargetAngles;
    private Vector3 m_FollowAngles;
    private Vector3 m_FollowVelocity;
    private Quaternion m_OriginalRotation;

    private static MouseLookController mouseLookController;
    private MouseLookController m_mouseLook;

    [SerializeField]
    bool m_useMouseLookInGame = false;

    [SerializeField]
    bool m_useMouseLookInEditor = true;

    /// <summary>
    /// On the first call, finds and caches the first MouseLookController in the scene; logs an
    /// error and returns null if there is none.
    /// </summary>
    public static MouseLookController Instance()
    {
        if (!mouseLookController)
        {
            mouseLookController = FindObjectOfType(typeof(MouseLookController)) as MouseLookController;
            if (!mouseLookController)
            {
                Debug.LogError("There needs to be one active MouseLookController script on a GameObject in your scene.");
            }
        }

        return mouseLookController;
    }


    void Awake()
    {
        // Removes itself unless mouse look is enabled for the game.
        if (false == m_useMouseLookInGame )
        {
            Destroy( this );
        }
    }

    void Start()
    {
        m_OriginalRotation = transform.localRotation;
    }

    void OnEnable()
    {
        // Targets restart at zero, so the view eases back toward the original rotation from
        // wherever the followed angles were.
        m_TargetAngles = Vector3.zero;
    }

    void Update()
    {
        _AdvanceMouseLook();
    }

    private void _AdvanceMouseLook()
    {
        // Resetting first makes the final line apply the angles as an offset from the original
        // rotation rather than cumulatively.
        transform.localRotation = m_OriginalRotation;

        float mouseInputXVal = 0.0f;
        float mouseInputYVal = 0.0f;

        if (relative)
        {
            mouseInputXVal = Input.GetAxis(mouseInputX);
            mouseInputYVal = Input.GetAxis(mouseInputY);

            // Wraps the targets into -180..180 and shifts the followed angles by the same 360, so
            // the damping does not swing the long way round.
            if (m_TargetAngles.y > 180)
            {
                m_TargetAngles.y -= 360;
                m_FollowAngles.y -= 360;
            }
            if (m_TargetAngles.x > 180)
            {
                m_TargetAngles.x -= 360;
                m_FollowAngles.x -= 360;
            }
            if (m_TargetAngles.y < -180)
            {
                m_TargetAngles.y += 360;
                m_FollowAngles.y += 360;
            }
            if (m_TargetAngles.x < -180)
            {
                m_TargetAngles.x += 360;
                m_FollowAngles.x += 360;
            }

            m_TargetAngles.y += mouseInputXVal * rotationSpeed;
            m_TargetAngles.x += mouseInputYVal * rotationSpeed;

            // With the default range of 70, yaw and pitch are each clamped to -35..35 degrees.
            m_TargetAngles.y = Mathf.Clamp(m_TargetAngles.y, -rotationRange.y * 0.5f, rotationRange.y * 0.5f);
            m_TargetAngles.x = Mathf.Clamp(m_TargetAngles.x, -rotationRange.x * 0.5f, rotationRange.x * 0.5f);
        }
        else
        {
            mouseInputXVal = Input.mousePosition.x;
            mouseInputYVal = Input.mousePosition.y;
            // The pointer's fraction of the screen picks the angle: the centre gives 0 and the
            // left edge -35 with the default range. Lerp clamps, so off-screen positions stop at
            // the ends.
            m_TargetAngles.y = Mathf.Lerp(-rotationRange.y * 0.5f, rotationRange.y * 0.5f, mouseInputXVal / Screen.width);
            m_TargetAngles.x = Mathf.Lerp(-rotationRange.x * 0.5f, rotationRange.x * 0.5f, mouseInputYVal / Screen.height);
        }

        m_FollowAngles = Vector3.SmoothDamp( m_FollowAngles, m_TargetAngles, ref m_FollowVelocity, dampingTime );

        // Pitch is negated so that a positive vertical input tilts the view upward.
        transform.localRotation = m_OriginalRotation * Quaternion.Euler( -m_FollowAngles.x, m_FollowAngles.y, 0 );
    }
}
