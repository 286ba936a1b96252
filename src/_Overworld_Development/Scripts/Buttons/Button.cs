using UnityEngine;

// A button sends a ButtonEvent with its EventName; listeners pick theirs by name.
public class Button : MonoBehaviour
{
	public class ButtonEvent : GameEvent
	{
		public string Name;
	}

	public string EventName;

	[HideInInspector]
	public bool hasBeenTapped = false;

	protected void SendButtonEvent()
	{
		hasBeenTapped = true;
		Events.Instance.Send(new ButtonEvent { Name = EventName });
	}
}
