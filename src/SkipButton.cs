/*
 * Shows a shared skip button while at least one caller is registered, and invokes every registered
 * callback when the button is clicked or the controller's Y button is pressed. Registrations are
 * counted, so the button hides only after as many unregisters as registers.
 */
using UnityEngine;

public class SkipButton : ManualSingleton<SkipButton>
{
    public delegate void SkipButtonCallback();
	public GameObject Root;
    private SkipButtonCallback SkipButtonCallbacks = null;
	private int UseCount = 0;

	public override void OnSingletonCreate()
	{
		Root.SetActiveRecursively(false);
	}

    public void Register(SkipButtonCallback callback)
	{
		++UseCount;

        SkipButtonCallbacks += callback;

		if(UseCount == 1)
		{
			Root.SetActiveRecursively(true);
		}
	}

    /// <summary>
    /// The count drops on any call made while it is above zero, even if the callback was never
    /// registered.
    /// </summary>
    public void Unregister(SkipButtonCallback callback)
	{
		if(UseCount > 0)
		{
			--UseCount;
            SkipButtonCallbacks -= callback;

			if(UseCount == 0)
			{
				Root.SetActiveRecursively(false);
			}
		}
	}

	public void OnSkipButtonClick()
	{
        if (SkipButtonCallbacks != null)
        {
            SkipButtonCallbacks();
        }
	}

    public void Update()
    {
        if (Root.activeSelf && UseCount > 0 && IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_Y))
        {
            OnSkipButtonClick();
        }
    }
}
