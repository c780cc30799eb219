using UnityEngine;

/// <summary>
/// Reads the engine's input axes and buttons by the names of these enums; None reads 0 or false.
/// </summary>
public static class InputManager
{
	public enum Axis {None, LeftTrigger, RightTrigger};
	public enum Button {None, A, B, X, Y};

	public static float GetAxis(Axis axis)
	{
		return (axis == Axis.None) ? 0.0f : Input.GetAxis(axis.ToString());
	}

	public static bool GetButton(Button button)
	{
		return (button != Button.None) && Input.GetButton(button.ToString());
	}

	public static bool GetButtonUp(Button button)
	{
		return (button != Button.None) && Input.GetButtonUp(button.ToString());
	}
}
