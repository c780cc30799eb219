/*
 * Animates a transform's local position, rotation or scale between a start pose and that pose plus
 * an offset, stepping through wait, delay and move phases. m_waitUntil holds the time the current
 * phase ends; _GetPhase advances one phase whenever that time passes, adding the next phase's
 * length to it. Update then evaluates the easing for the running phase. PlayMove, CancelPlayMove
 * and SetPosition start, reverse or stop it, and Awake overwrites any phase set before it runs.
 */
using UnityEngine;
using System.Collections;

public class MoveObject : MonoBehaviour 
{
	public Transform ObjectToMove = null;
	public bool StartActive = true;	// start the animation automatically
	public ANIM_TYPES AnimType = ANIM_TYPES.Position;
	public LOOP_TYPES LoopType = LOOP_TYPES.Once;

	public bool UseCurrentPose = true;	// if toggled, uses the pose of the target object to ignore the StartPose field
	public Vector3 AnimStartPose = Vector3.zero;
	/// <summary>
	/// The offset is added to the start pose and is not an absolute target: a start of (0,1,0) with
	/// an offset of (0,1,0) ends at (0,2,0).
	/// </summary>
	public Vector3 AnimOffsetPose = Vector3.up;
	public Easing.EASING_TYPE ToOffsetEasing;
	public Easing.EASING_TYPE FromOffsetEasing;
	/// <summary>
	/// For the back-and-forth and PlayHalf loop types, Awake halves this, so each direction takes
	/// half of it.
	/// </summary>
	public float AnimTime = 1.0f;
	
	public float StartDelay = 0.0f;
	public float LoopCycleBeforeOffsetDelay;
	public float LoopCycleAfterOffsetDelay;
	
	private float m_waitUntil = 0.0f;

	/// <summary>
	/// It starts false, so IsMoving reads true until a cycle ends or SetPosition runs.
	/// </summary>
	private bool m_endCycle;
	
	public bool IsMoving {get{return !m_endCycle;}}
	public bool EndCycle {get{return m_endCycle;}}
	
	private Easing m_easing = new Easing();
	
	private MOVE_PHASES m_currentPhase = MOVE_PHASES.Wait;
	public MOVE_PHASES CurrentPhase {get{return m_currentPhase;}}
	
	public enum ANIM_TYPES {Position, Rotation, Scale};
	public enum LOOP_TYPES {Once, LoopOneWay, BackAndFourth, LoopBackAndFourth, PlayHalf};
	public enum MOVE_PHASES {Wait, DelayBeforeOffset, ToOffset, DelayAfterOffset, FromOffset};
	public enum PLAY_MOVE_DIRECTION {ToOffset, FromOffset};
	
	///////////////////////////////////////////////////////////////////////////////////
	/// PUBLIC INTERFACE METHODS
	///////////////////////////////////////////////////////////////////////////////////
	
	public void PlayMove(PLAY_MOVE_DIRECTION moveDirection = PLAY_MOVE_DIRECTION.ToOffset, bool restartMove = true)
	{
		// Clearing m_endCycle lets Update animate again. Without a restart, the time left is
		// mirrored: with AnimTime 1, reversing a from-offset run at time 10 with 0.3 s left sets
		// m_waitUntil to 9.7. _GetPhase then enters ToOffset ending at 10.7, so the move resumes
		// 30% along.
		m_endCycle = false;
		// if we try to play the move when its already moving in the currect direction
		if(m_waitUntil > Time.time && restartMove == false)
		{
			// swap the "wait until" time so we move in the opposite direction at the pace we initially desired
			m_waitUntil = Time.time - (m_waitUntil - Time.time);
		}
		else
		{
			if(moveDirection == PLAY_MOVE_DIRECTION.ToOffset)
			{
				m_waitUntil = Time.time + LoopCycleBeforeOffsetDelay;
			}
			else if(moveDirection == PLAY_MOVE_DIRECTION.FromOffset)
			{
				m_waitUntil = Time.time + LoopCycleAfterOffsetDelay;
			}
			else
			{
				m_waitUntil = Time.time;
			}
		}
		
		// if the animation isn't already playing
		if(moveDirection == PLAY_MOVE_DIRECTION.ToOffset &&
			(m_currentPhase != MOVE_PHASES.ToOffset || restartMove == true))
		{
			m_currentPhase = MOVE_PHASES.DelayBeforeOffset;
		}
		else if(moveDirection == PLAY_MOVE_DIRECTION.FromOffset &&
			(m_currentPhase != MOVE_PHASES.FromOffset || restartMove == true))
		{
			m_currentPhase = MOVE_PHASES.DelayAfterOffset;
		}
	}
	
	public void CancelPlayMove(PLAY_MOVE_DIRECTION moveDirection = PLAY_MOVE_DIRECTION.FromOffset)
	{
		if(moveDirection == PLAY_MOVE_DIRECTION.FromOffset)
		{
			// 0 and 1 are the two ends of the to-offset curve, because SetPosition evaluates it
			// over a duration of 1. FromOffset returns to the start pose, and the other direction
			// goes to the far end.
			SetPosition(0.0f);
		}
		else
		{
			SetPosition(1.0f);
		}
	}
	
	public void SetPosition(float animationPercent)
	{
		// Ending the cycle and entering Wait stops Update from overwriting the pose set here.
		m_endCycle = true;
		m_waitUntil = Time.time;
		m_currentPhase = MOVE_PHASES.Wait;
		
		Vector3 dest = m_easing.GetEasing(ToOffsetEasing, 
											animationPercent, 
											AnimStartPose,
											AnimOffsetPose,
											1.0f);
		_AdvanceAnimation(dest);
	}
	
	///////////////////////////////////////////////////////////////////////////////////
	/// UNITY SPECIFIC METHODS
	///////////////////////////////////////////////////////////////////////////////////
	
	void Awake()
	{
		// PlayMove before Awake would have moved the phase off Wait, and the code below overwrites
		// that phase.
		if(m_currentPhase != MOVE_PHASES.Wait)
		{
			Debug.LogError("Trying to override m_currentPhase w/ PlayMove() before Awake()");
		}
		
		if(null == ObjectToMove)
		{
			ObjectToMove = transform;
		}
		
		if(UseCurrentPose == true)
		{
			// Zero acts as a marker below: a zero start pose means the transform's current pose is
			// used, so an explicit start of exactly zero also reads the current pose.
			AnimStartPose = Vector3.zero;	
		}
		
		switch(AnimType)
		{
		case ANIM_TYPES.Position:
			if(AnimStartPose != Vector3.zero)
			{
				ObjectToMove.localPosition = AnimStartPose;
			}
			else
			{
				AnimStartPose = ObjectToMove.localPosition;
			}
			break;
		case ANIM_TYPES.Rotation:
			if(AnimStartPose != Vector3.zero)
			{
				ObjectToMove.localEulerAngles = AnimStartPose;
			}
			else
			{
				AnimStartPose = ObjectToMove.localEulerAngles;
			}
			break;
		case ANIM_TYPES.Scale:
			if(AnimStartPose != Vector3.zero)
			{
				ObjectToMove.localScale = AnimStartPose;
			}
			else
			{
				AnimStartPose = ObjectToMove.localScale;
			}
			break;
		}
		
		if(LoopType == LOOP_TYPES.BackAndFourth || 
			LoopType == LOOP_TYPES.LoopBackAndFourth || 
			LoopType == LOOP_TYPES.PlayHalf)
		{
			// For example, AnimTime 2 becomes 1 s out and 1 s back.
			AnimTime *= 0.5f;
		}
		
		if(StartActive == true && StartDelay > 0.0f)
		{
			m_currentPhase = MOVE_PHASES.Wait;
			StartCoroutine(_WaitForStartDelay());
		}
		else if(StartActive == true)
		{
			m_waitUntil = Time.time;
			m_currentPhase = MOVE_PHASES.DelayBeforeOffset;
		}
		else
		{
			m_currentPhase = MOVE_PHASES.Wait;
		}
	}

	IEnumerator _WaitForStartDelay()
	{
		float waitUntilTime = Time.time + StartDelay;
		while(Time.time < waitUntilTime)
		{
			yield return null;
		}
		m_currentPhase = MOVE_PHASES.DelayBeforeOffset;
		m_waitUntil = Time.time;
		
		// Calling _GetPhase here moves straight into ToOffset, with m_waitUntil set to now plus
		// AnimTime, instead of waiting a frame.
		_GetPhase(); // get this phase immediately
		yield break;
	}
		
	void Update()
	{
		if(m_currentPhase != MOVE_PHASES.Wait)
		{
			_GetPhase();
			if(m_currentPhase == MOVE_PHASES.ToOffset && !m_endCycle)
			{
				_AnimateToOffset();
			}
			else if(m_currentPhase == MOVE_PHASES.FromOffset && !m_endCycle)
			{
				_AnimateFromOffset();
			}	
		}
	}
	
	
	private void _GetPhase()
	{
		// The method returns while the phase still has time left or after the cycle has ended.
		// Only one phase step happens per call, even if a long frame covered several.
		if(Time.time < m_waitUntil || m_endCycle == true) return;
		switch(m_currentPhase)
		{
		case MOVE_PHASES.DelayBeforeOffset:
			m_waitUntil += AnimTime;
			m_currentPhase = MOVE_PHASES.ToOffset;
			break;
		case MOVE_PHASES.ToOffset:
			if(LoopCycleAfterOffsetDelay > 0.0)
			{
				m_waitUntil += LoopCycleAfterOffsetDelay;
				m_currentPhase = MOVE_PHASES.DelayAfterOffset;
			}
			else if(LoopType == LOOP_TYPES.BackAndFourth || LoopType == LOOP_TYPES.LoopBackAndFourth)
			{
				m_waitUntil += AnimTime;
				m_currentPhase = MOVE_PHASES.FromOffset;
			}
			else
			{
				m_waitUntil += AnimTime;
				m_currentPhase = MOVE_PHASES.ToOffset;
			}
			
			// Once and PlayHalf stop after the to-offset run, which overrides the phase chosen
			// above.
			if(LoopType == LOOP_TYPES.Once || LoopType == LOOP_TYPES.PlayHalf)
			{
				m_currentPhase = MOVE_PHASES.Wait;
				m_endCycle = true;
			}
			break;
		case MOVE_PHASES.DelayAfterOffset:
			if(LoopType == LOOP_TYPES.BackAndFourth || LoopType == LOOP_TYPES.LoopBackAndFourth || LoopType == LOOP_TYPES.PlayHalf)
			{
				m_waitUntil += AnimTime;
				m_currentPhase = MOVE_PHASES.FromOffset;
			}
			else
			{
				m_waitUntil += AnimTime;
				m_currentPhase = MOVE_PHASES.ToOffset;
			}
			break;
		case MOVE_PHASES.FromOffset:
			if(LoopCycleBeforeOffsetDelay > 0.0)
			{
				m_waitUntil += LoopCycleBeforeOffsetDelay;
				m_currentPhase = MOVE_PHASES.DelayBeforeOffset;
			}
			else
			{
				m_waitUntil += AnimTime;
				m_currentPhase = MOVE_PHASES.ToOffset;
			}
			
			// BackAndFourth and PlayHalf stop after the return run, while LoopBackAndFourth keeps
			// cycling.
			if(LoopType == LOOP_TYPES.BackAndFourth || LoopType == LOOP_TYPES.PlayHalf)
			{
				m_currentPhase = MOVE_PHASES.Wait;
				m_endCycle = true;
			}
			break;
		case MOVE_PHASES.Wait:
			break;
		}
	}
		
	private void _AnimateToOffset()
	{
		// Elapsed time is AnimTime minus the time left, with Time.time capped at m_waitUntil:
		// AnimTime 1, m_waitUntil 10.6 and a time of 10.2 give 0.6 s.
		Vector3 dest = m_easing.GetEasing(
			ToOffsetEasing, 
			AnimTime-(m_waitUntil - Mathf.Clamp(Time.time, 0.0f, m_waitUntil)), 
			AnimStartPose, 
			AnimOffsetPose, 
			AnimTime);
		
		_AdvanceAnimation(dest);
	}
	
	private void _AnimateFromOffset()
	{
		// Runs the to-offset path backwards, starting at the start pose plus offset and passing
		// the negated offset.
		Vector3 dest = m_easing.GetEasing(
			FromOffsetEasing, 
			AnimTime-(m_waitUntil - Time.time), 
			AnimStartPose+AnimOffsetPose, 
			-AnimOffsetPose, 
			AnimTime);
		
		_AdvanceAnimation(dest);
	}
	
	private void _AdvanceAnimation(Vector3 pose)
	{
		switch(AnimType)
		{
		case ANIM_TYPES.Position:
			{
				ObjectToMove.localPosition = pose;
				break;
			}
		case ANIM_TYPES.Rotation:
			ObjectToMove.localRotation = Quaternion.Euler(pose);
			break;
		case ANIM_TYPES.Scale:
			ObjectToMove.localScale = pose;
			break;
		}
	}
}
