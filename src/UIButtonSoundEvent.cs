/*
 * Plays the named UI event through AudioManager when the chosen trigger fires, using the hover,
 * press and click messages the UI sends; a disabled component stays silent.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Sound Event")]
public class UIButtonSoundEvent : MonoBehaviour
{
    public string Event;
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
	
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1.0f;
	public float pitch = 1.0f;
	
	void OnHover (bool isOver)
	{
		if (enabled) {
			if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) 
			{
                AudioManager.I().PlayUIEvent(Event);
            }
		}
	}
	
	void OnPress (bool isPressed)
	{
		if (enabled) {
			// One handler serves two triggers: the press edge for OnPress, the release edge for
			// OnRelease.
			if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
                AudioManager.I().PlayUIEvent(Event);
            }
		}
	}

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
        {
            AudioManager.I().PlayUIEvent(Event);
        }
	}
}
