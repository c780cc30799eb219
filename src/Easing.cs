using UnityEngine;

/// <summary>
/// Quadratic easing: start plus change times the eased fraction time / duration.
/// </summary>
public class Easing
{
	public enum EASING_TYPE {Linear, EaseIn, EaseOut, EaseInOut};

	public Vector3 GetEasing(EASING_TYPE type, float time, Vector3 start, Vector3 change, float duration)
	{
		float t = time / duration;
		switch(type)
		{
		case EASING_TYPE.EaseIn:
			t = t * t;
			break;
		case EASING_TYPE.EaseOut:
			t = t * (2.0f - t);
			break;
		case EASING_TYPE.EaseInOut:
			t = (t < 0.5f) ? 2.0f * t * t : -1.0f + (4.0f - 2.0f * t) * t;
			break;
		}
		return start + change * t;
	}
}
