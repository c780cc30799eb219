using UnityEngine;

/// <summary>
/// Provides some additional customization over simple button axis 
/// </summary>
[System.Serializable]
public class InputController 
{
	[SerializeField] public bool Invert = false;
	[SerializeField] public bool IsProportional = true;
	[SerializeField] public bool IsComplex = false;
	[SerializeField] public bool IsBidirectional = true;

	[SerializeField] public AnimationCurve MotionCurve;
	[SerializeField] public float InputGain = 0.05f;				// Time scale for acceleration of the joystick up
	[SerializeField] public bool RecenterStick = true;			// Is the joystick spring-loaded?
	[SerializeField] public float RecenteringGain = 0.25f;		// Time scale for recentering of the joystick when in spring-loaded mode
	 
	private float currentInput;

	[SerializeField] public InputManager.Axis AxisPointer = InputManager.Axis.None;
	[SerializeField] public InputManager.Button ButtonPointerPositive = InputManager.Button.None;
	[SerializeField] public InputManager.Button ButtonPointerNegative = InputManager.Button.None;

	[SerializeField] public float Deadzone = 0.2f;    // deadzone of the analog stick

	public bool GetDigitalAxis(float threshhold)
	{
		float val = 0.0f;
		val = InputManager.GetAxis(AxisPointer);

        if (threshhold > 0.0f && val > threshhold)
            return true;
        
		if (threshhold < 0.0f && val< threshhold)
            return true;
		

		return false;
	}

	public float GetAxisInput() 
	{
		float val = 0.0f;

		val = InputManager.GetAxis (AxisPointer);

		if (val < +Deadzone && val > -Deadzone) // don't bother if we're in the deadzone
			val = 0.0f;


		return FinalizeGetInput (val, true);
	}

	// Some unique support for xb ones triggers being -1
	public float GetAxisInput(GameManager.CONTROLLER currentController) 
	{
		float val = 0.0f;

		if(AxisPointer != InputManager.Axis.None)
			val = InputManager.GetAxis (AxisPointer);

		if ((AxisPointer == InputManager.Axis.LeftTrigger || AxisPointer == InputManager.Axis.RightTrigger)
			&& (currentController == GameManager.CONTROLLER.XbOne || currentController == GameManager.CONTROLLER.PS4)) { // XB ones trigger is -1 always
			val = FilterXboxTrigger ();
		}
		else if (val < +Deadzone && val > -Deadzone) // don't bother if we're in the deadzone
			val = 0.0f;
 

		return FinalizeGetInput (val, true);
	}

	// XB1 Return the sum of both the triggers, left is positive and right is negative
	private float FilterXboxTrigger(){
		float leftAxisVal = (0.5f * (InputManager.GetAxis(InputManager.Axis.LeftTrigger) + 1 ));
		float rightAxisVal =  (-0.5f * (InputManager.GetAxis(InputManager.Axis.RightTrigger)+1));
		return (leftAxisVal + rightAxisVal);
	}

	// Check some core stuff
	private float FinalizeGetInput(float inputValue, bool checkButtons)
	{
		// Check Button Pressing as well
		inputValue = (checkButtons) ? CheckButtons (inputValue) : inputValue;

		// for simulation like movement, complex camera movement, etc
		if (IsComplex) {
			inputValue = UpdateInput (inputValue);
		}

		// Invert returns if invert is set
		return (Invert) ? -inputValue : inputValue;
	}

	private float CheckButtons(float inputValue) 
	{
		float posValue = 0.0f, negValue = 0.0f, buttonValue = 0.0f;
		if (ButtonPointerPositive != InputManager.Button.None || ButtonPointerNegative != InputManager.Button.None) {
			if (ButtonPointerPositive != InputManager.Button.None && InputManager.GetButton (ButtonPointerPositive))
				posValue = 1.0f;
			if (ButtonPointerNegative != InputManager.Button.None && InputManager.GetButton (ButtonPointerNegative))
				negValue = -1.0f;

			buttonValue = posValue + negValue;
			if (Mathf.Abs (buttonValue) > Mathf.Abs (inputValue))
				inputValue = buttonValue;
		}

		return inputValue;
	}

	// Legacy support, uses the positive button 
	public float GetAnalogButton()
	{
		float val = 0.0f;


		if (InputManager.GetButton (ButtonPointerPositive)) {
			val = 1.0f;
		}

		if (IsComplex) {
			val = UpdateInput (val);
		}
		return (Invert) ? -val : val;
	}

	int lastGPCRefresh = 0;
	bool ButtonPressedLastFrame = false;
	bool ButtonWasPressedThisFrame = false;
	public bool GetButton(bool getPositive = true)
	{
		bool val;

		if (getPositive)
			val = InputManager.GetButton (ButtonPointerPositive);
		else
			val = InputManager.GetButton (ButtonPointerNegative);


		if (Time.frameCount != lastGPCRefresh) {
			if (!ButtonPressedLastFrame && val)
				ButtonWasPressedThisFrame = true;
			else
				ButtonWasPressedThisFrame = false;
			
			ButtonPressedLastFrame = val;
			lastGPCRefresh = Time.frameCount;
		}

		return (Invert) ? !val : val;
	}

	public bool GetButtonPressed(bool getPositive = true)
	{
		if (Time.frameCount != lastGPCRefresh)
			GetButton (getPositive);
		
		return  ButtonWasPressedThisFrame;
	}

	public bool GetButtonReleased(bool getPositive = true)
	{
		bool val;

		if (getPositive)
			val = InputManager.GetButtonUp (ButtonPointerPositive);
		else
			val = InputManager.GetButtonUp (ButtonPointerNegative);

		return  (Invert) ? !val : val;
	}


	// Update input based on 
	private float UpdateInput(float controlAmount)
	{
		float motionAmount = MotionCurve.Evaluate(Mathf.Abs(controlAmount));
		motionAmount *= Mathf.Sign(controlAmount);

		if (motionAmount != 0.0f) 
		{
			if (IsProportional)
				currentInput = Mathf.Lerp (currentInput, motionAmount, InputGain);

			else
				currentInput = currentInput + (motionAmount * InputGain);

			if (!IsBidirectional) 
			{
				if (Invert) 
					currentInput = (currentInput > 0) ? 0 : currentInput;
				else 
					currentInput = (currentInput < 0) ? 0 : currentInput;
			}
			currentInput = Mathf.Clamp (currentInput, -1, 1);
		}
		else if ((currentInput != 0.0f) && RecenterStick)
			currentInput = Mathf.Lerp (currentInput, 0.0f, InputGain * RecenteringGain);

		return currentInput;
	}

	// Other Input Stuff
	public float OverrideInput(float input){
		return FinalizeGetInput (input, false);
	}

	public void SetCurrentInput(float inputAmount){
		currentInput = inputAmount;
	}
}
