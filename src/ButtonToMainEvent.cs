/*
 * Forwards a button press to the main game state machine as the configured event name.
 */
using UnityEngine;

public class ButtonToMainEvent : DCButtonToAction
{

	public string eventName;

	public override void ButtonAct ()
	{
		GameControl.Instance.fsm.SendEvent (eventName);
	}
}
