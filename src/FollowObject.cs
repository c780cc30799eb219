/*
 * Moves a target transform toward a source transform every frame, either snapping or smoothing
 * position and local rotation per axis. Awake resolves the shared game manager, turns the angle
 * lerp time into a rate and defaults the target to this object. Start or a call to
 * InitCameraParent picks the source, optionally reparents the target beside it, and for the camera
 * case aligns the starting yaw. Update then runs the position and rotation steps, which keep
 * velocity and per-axis rotation trackers across frames.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
	/// <summary>
	/// None copies values each frame, Lerp closes a fraction of the remaining gap, and Smooth uses
	/// SmoothDamp with a stored velocity.
	/// </summary>
	public enum SMOOTH_METHOD {
		None,
		Smooth,
		Lerp
	}

	[SerializeField]
	private Transform m_sourceObject;
	[SerializeField]
	private bool m_parentToSource;
	[SerializeField]
	private bool m_useCameraAsSource;

	[SerializeField]
	private Transform m_targetObject;

	[SerializeField]
	private bool m_followPosition = true;
	/// <summary>
	/// With None the components are blend weights; with Lerp or Smooth only a component exactly
	/// equal to 1 follows the source.
	/// </summary>
	[SerializeField]
	private Vector3 m_positionContstraint = Vector3.one;
	[SerializeField]
	private SMOOTH_METHOD m_positionSmoothMethod = SMOOTH_METHOD.Lerp;
	[SerializeField]
	private float m_positionLerpTime = 0.5f;
	[SerializeField]
	private float m_positionSmoothTime = 0.5f;
	[SerializeField]
	private float m_positionMaxSpeed = 0.5f;

	[SerializeField]
	private bool m_followRotation = true;
	[SerializeField]
	private Vector3 m_rotationContstraint = Vector3.one;
	/// <summary>
	/// Only the y component is read, as the dead zone passed to _SmoothAngle.
	/// </summary>
	[SerializeField]
	private Vector3 m_rotationAngleTolerance = Vector3.zero;
	[SerializeField]
	private SMOOTH_METHOD m_rotationSmoothMethod = SMOOTH_METHOD.Lerp;
	[SerializeField]
	private float m_angleLerpTime = 0.5f;
	[SerializeField]
	private float m_rotationSmoothTime = 0.5f;
	[SerializeField]
	private float m_rotationMaxSpeed = 10.0f;

	private MouseLookController m_mouseLook;
	/// <summary>
	/// Static, so all instances share it and each Awake overwrites it.
	/// </summary>
	private static GameManager m_gameManager;

	/// <summary>
	/// SmoothDamp reads and writes these between frames, so they must persist on the component.
	/// </summary>
	private Vector3 m_positionCurrentVelocity;
	private Vector3 m_elulerCurrentVelocity;

	/// <summary>
	/// Source and target angles pass through separate per-axis trackers before they are compared or
	/// interpolated.
	/// </summary>
	private TrackRotation m_parentRotationX = new TrackRotation();
	private TrackRotation m_parentRotationY = new TrackRotation();
	private TrackRotation m_parentRotationZ = new TrackRotation();
	private TrackRotation m_childRotationX = new TrackRotation();
	private TrackRotation m_childRotationY = new TrackRotation();
	private TrackRotation m_childRotationZ = new TrackRotation();

	private void Awake()
	{
		m_gameManager = GameManager.Instance();

		// Stored as a rate so the rotation lerp multiplies by deltaTime: 0.5 seconds becomes 2,
		// giving t = 2 * deltaTime.
		m_angleLerpTime = 1.0f / m_angleLerpTime;

		if(null == m_targetObject) {
			m_targetObject = transform;
		}
	}

	private void Start()
	{
		// If use mouse look
		if(m_useCameraAsSource) {
			InitCameraParent();
		}
		else if(null == m_sourceObject) {
			Debug.LogError("No Assigned Object to follow", transform);
		}
		else if (m_parentToSource) {
			// The target becomes a sibling of the source, not its child.
			m_targetObject.parent = m_sourceObject.parent;
		}
	}

	public void InitCameraParent()
	{
		// Searches everything under the camera's root; an inactive or missing controller falls
		// back to the camera itself.
		m_mouseLook = m_gameManager.CameraTransform.transform.root.GetComponentInChildren<MouseLookController>();
		if(m_mouseLook && m_mouseLook.isActiveAndEnabled) {
			m_sourceObject = m_mouseLook.transform;

			if(m_parentToSource) {
				m_targetObject.parent = m_mouseLook.transform.parent;
			}
		}
		else {
			m_sourceObject = m_gameManager.CameraTransform;

			if(m_parentToSource) {
				m_targetObject.parent = m_gameManager.CameraTransform.parent;
			}
		}

		// Init Rotation
		Vector3 targetEular = m_targetObject.localEulerAngles;
		targetEular.y = m_sourceObject.localEulerAngles.y;
		m_targetObject.localEulerAngles = targetEular;
	}

	private void Update()
	{
		if(m_followPosition) {
			_UpdatePosition();
		}

		if(m_followRotation) {
			_UpdateRotation();
		}
	}

	private void _UpdatePosition()
	{
		// Constraint (1, 0, 0.5) takes x from the source, keeps the target's y and sets z halfway
		// between them.
		if(SMOOTH_METHOD.None == m_positionSmoothMethod) {
			m_targetObject.position = Vector3.Scale(m_sourceObject.position, m_positionContstraint) + 
				Vector3.Scale(m_targetObject.position, Vector3.one - m_positionContstraint);
		}
		else {
			Vector3 realVector;

			realVector.x = m_positionContstraint.x == 1.0f ? m_sourceObject.position.x : m_targetObject.position.x;
			realVector.y = m_positionContstraint.y == 1.0f ? m_sourceObject.position.y : m_targetObject.position.y;
			realVector.z = m_positionContstraint.z == 1.0f ? m_sourceObject.position.z : m_targetObject.position.z;

			if(m_positionSmoothMethod == SMOOTH_METHOD.Lerp) {
				// With deltaTime 0.02 and lerp time 0.5, each frame covers 4% of the remaining
				// distance.
				m_targetObject.position = Vector3.Lerp(m_targetObject.position, realVector, Time.deltaTime / m_positionLerpTime);
			}
			else if(m_positionSmoothMethod == SMOOTH_METHOD.Smooth) {
				m_targetObject.position = Vector3.SmoothDamp(m_targetObject.position, realVector, ref m_positionCurrentVelocity, m_positionSmoothTime, m_positionMaxSpeed);
			}
		}
	}

	private void _UpdateRotation()
	{
		if(SMOOTH_METHOD.None == m_rotationSmoothMethod) {
			// A component of 0 forces that axis to 0 rather than keeping the target's angle.
			m_targetObject.localEulerAngles = Vector3.Scale(m_sourceObject.localEulerAngles, m_rotationContstraint);
			return;
		}

		Vector3 realVector = m_sourceObject.localEulerAngles;
		Vector3 childVector = m_targetObject.localEulerAngles;

		if(m_rotationContstraint.x == 1.0f) {
			realVector.x = m_parentRotationX.UpdateRotation(realVector.x);
			childVector.x = m_childRotationX.UpdateRotation(childVector.x);
		}
		else {
			// Disabled axes aim at 0 while the target's current value stays in childVector, so
			// they ease toward zero.
			realVector.x = 0;
		}

		if(m_rotationContstraint.y == 1.0f) {
			realVector.y = m_parentRotationY.UpdateRotation(realVector.y);
			childVector.y = m_childRotationY.UpdateRotation(childVector.y);
			// Only yaw gets a tolerance band.
			realVector.y = _SmoothAngle(realVector.y, childVector.y, m_rotationAngleTolerance.y, m_rotationContstraint.y);
		}
		else {
			realVector.y = 0;
		}

		if(m_rotationContstraint.z == 1.0f) {
			realVector.z = m_parentRotationZ.UpdateRotation(realVector.z);
			childVector.z = m_childRotationZ.UpdateRotation(childVector.z);
		}
		else {
			realVector.z = 0;
		}

		if(m_rotationSmoothMethod == SMOOTH_METHOD.Lerp) {
			m_targetObject.localEulerAngles = Vector3.Lerp(childVector, realVector, m_angleLerpTime * Time.deltaTime);
		}
		else if(m_rotationSmoothMethod == SMOOTH_METHOD.Smooth) {
			m_targetObject.localEulerAngles = Vector3.SmoothDamp(childVector, realVector, ref m_elulerCurrentVelocity, m_rotationSmoothTime, m_rotationMaxSpeed);
		}
	}

	private float _SmoothAngle(float parentAngle, float childAngle, float angleTolerance, float angleContstraint)
	{
		// Source 50, target 30, tolerance 10: the difference 20 exceeds 10 and sign is +1, giving
		// 40, so the target trails 10 degrees behind. Within tolerance the source angle is
		// returned as is.
		if(Mathf.Abs(childAngle - parentAngle) > angleTolerance) {
			float finalAngle = parentAngle;

			float sign = Mathf.Sign(parentAngle - childAngle);
			finalAngle -= sign * angleTolerance;
			// Called only with a constraint of 1, so this leaves finalAngle unchanged.
			finalAngle = finalAngle * angleContstraint + childAngle * (1 - angleContstraint);

			return finalAngle;
		}
		return parentAngle;
	}
}
