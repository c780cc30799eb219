/*
 * Each frame, measures how far a source object, optionally the camera root, is from a target, and
 * drives a MoveObject toward or away from its offset pose when that distance test flips. Only a
 * change in the test result starts a move, so the animation is not restarted every frame. The
 * target's renderer can also be hidden once the object has settled back while the test is
 * negative.
 */
using UnityEngine;

public class MoveObjectInteraction : MonoBehaviour 
{
	[SerializeField] private GameObject m_sourceObject;
	[SerializeField] private GameObject m_targetObject;
	[SerializeField] private bool m_useCameraAsSource = false;
	
	[SerializeField] private MoveObject m_moveObject;
	
	[SerializeField] private INTERACTION_METHOD m_interactionMethod = INTERACTION_METHOD.DistanceLessThan;
	[SerializeField] private INTERACTION_RESULT m_interactionResult = INTERACTION_RESULT.ToOffset;
	
	private Renderer m_targetRenderer;
	
	[SerializeField] private float m_interactionDistance;
	/// <summary>
	/// This is the squared form of m_interactionDistance and is filled in only once, in Awake, so
	/// later edits to the distance take no effect.
	/// </summary>
	private float m_interactionDistanceSqr;
	
	/// <summary>
	/// It starts false, so a negative test on the first frame starts no move.
	/// </summary>
	private bool m_lastInteractionResult = false;
	
	[SerializeField] private bool m_visibleWhenInactive = true;
	
	public enum INTERACTION_METHOD {DistanceLessThan, DistanceGreaterThan};
	private enum INTERACTION_RESULT {ToOffset, FromOffset};
	
	void Awake()
	{
		if(null == m_targetObject)
		{
			m_targetObject = gameObject;	
		}
		
		if(null == m_moveObject)
		{
			m_moveObject = GetComponent<MoveObject>();
		}
		if(null == m_moveObject)
		{
			Debug.Log("MoveObjectnot Found!", this.transform);	
		}
		
		m_interactionDistanceSqr = m_interactionDistance * m_interactionDistance;
		
		if(null == m_sourceObject && m_useCameraAsSource)
		{
			m_sourceObject = GameManager.Instance().CameraRoot.gameObject;
		}
		if(null == m_sourceObject)
		{
			Debug.Log("Source Object Not Found!", this.transform);	
		}
		
		m_targetRenderer = m_targetObject.GetComponent<Renderer>();
	}
	
	void Update () 
	{
		float dist = 0;
		switch(m_interactionMethod)
		{
		case INTERACTION_METHOD.DistanceLessThan:
			// Squared distances are compared so no square root is needed: a 2 metre threshold
			// becomes 4, and a 1.5 metre gap gives 2.25, which passes the less-than test.
			dist = (m_sourceObject.transform.position - m_targetObject.transform.position).sqrMagnitude;
			_Interact(dist < m_interactionDistanceSqr);
			break;
		case INTERACTION_METHOD.DistanceGreaterThan:
			dist = (m_sourceObject.transform.position - m_targetObject.transform.position).sqrMagnitude;
			_Interact(dist > m_interactionDistanceSqr);
			break;
		}
	}
	
	private void _Interact(bool isPositive)
	{
		// if the interaction has changed
		if(m_lastInteractionResult != isPositive)
		{
			// Under ToOffset a positive test plays toward the offset and a negative one plays back;
			// FromOffset runs the other way. Each call restarts the move.
			switch(m_interactionResult)
			{
			case INTERACTION_RESULT.ToOffset:
				if(isPositive)
				{
					m_moveObject.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset);
				}
				else
				{
					m_moveObject.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset);
				}
				break;
			case INTERACTION_RESULT.FromOffset:
				if(isPositive)
				{
					m_moveObject.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.FromOffset);
				}
				else
				{
					m_moveObject.PlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset);
				}
				break;
			}
			
		}
		
		// Hiding waits for IsMoving to turn false, so the object stays visible while it animates
		// back.
		if(false == m_visibleWhenInactive && isPositive == false && m_moveObject.IsMoving == false)
		{
			m_targetRenderer.enabled = false;
		}
		else
		{
			m_targetRenderer.enabled = true;
		}
		
		m_lastInteractionResult = isPositive;
	}
	

	void OnDisable()
	{
		// Disabling snaps the object to the far end of its to-offset curve and stops playback.
		m_moveObject.CancelPlayMove(MoveObject.PLAY_MOVE_DIRECTION.ToOffset);
	}
}
