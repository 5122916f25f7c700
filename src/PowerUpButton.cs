/*
 * Turns press and release events on a button into power-up activation. For toggle items, a press
 * switches the power-up on and releasing after holding more than 0.25 s switches it off, so a
 * quick tap leaves it on while a long hold acts only while held. A press on an active power-up
 * switches it off and the matching release is swallowed. One-off items activate on release. On
 * even frames Update shows usages or greys the sprite when depleted, and resyncs with the manager.
 */
using UnityEngine;

public class PowerUpButton : MonoBehaviour {

    public bool OneOffItem = false;
    private bool IsActivated = false;
    public int PowerUpNumber = 1;
    public UISprite ButtonSprite;
    public UILabel PowerUpAmount;

    private PowerUp MyPowerUp;
    private float FingerTouchStart = 0.0f;
    /// <summary>
    /// Set when a press or Update switches the power-up off, so that the next release is ignored.
    /// </summary>
    private bool ForceDeactivation = false;

	// Use this for initialization
	void Start () {
        MyPowerUp = PowerUpManager.I().GetPowerUpObject(PowerUpNumber);
	}

    void OnPress(bool isDown)
    {
        // Without this, the release after a deactivating press would reach the !IsActivated branch
        // and switch the power-up straight back on.
        if (!isDown && ForceDeactivation == true)
        {
            ForceDeactivation = false;
            return;
        }
        if (!OneOffItem)
        {
            if(!isDown) // finger has lifted
            {
                if (!IsActivated) // on first touch activate the power up
                {
                    PowerUpManager.I().ActivatePowerUp(PowerUpNumber);
                    IsActivated = true;
                }
                else
                {
                    // Example: pressed at 10.0 s and released at 10.4 s, 0.4 > 0.25 so it switches
                    // off; released at 10.1 s it stays on.
                    if (Time.time - FingerTouchStart > 0.25f)
                    {
                        PowerUpManager.I().DeactivatePowerUp(PowerUpNumber);
                        IsActivated = false;
                        FingerTouchStart = 0.0f;
                    }
                }
            }
            else
            {
                if (!IsActivated)
                {
                    FingerTouchStart = Time.time;
                    PowerUpManager.I().ActivatePowerUp(PowerUpNumber);
                    IsActivated = true;
                }
                else
                {
                    PowerUpManager.I().DeactivatePowerUp(PowerUpNumber);
                    IsActivated = false;
                    FingerTouchStart = 0.0f;
                    ForceDeactivation = true;
                }
            }
        }
        else
        {
            if (!isDown)
            {
                PowerUpManager.I().ActivatePowerUp(PowerUpNumber);
                // The object is fetched again after activation so the Usages shown in Update come
                // from the manager's current object.
                MyPowerUp = PowerUpManager.I().GetPowerUpObject(PowerUpNumber);
            }
        }
    }
	// Update is called once per frame
	void Update () {
        // Runs on even frame counts only, so the label and colour refresh every second frame.
        if (Time.frameCount % 2 == 0)
        {
            if (OneOffItem)
            {
                PowerUpAmount.text = "X" + MyPowerUp.Usages;

            }
            else
            {

                // If the manager reports the power-up inactive while the button still holds it on,
                // the button matches that state and sets ForceDeactivation so the pending release
                // does not reactivate it.
                if (!PowerUpManager.I().IsPowerUpActive(PowerUpNumber) && IsActivated)
                {
                    PowerUpManager.I().DeactivatePowerUp(PowerUpNumber);
                    IsActivated = false;
                    ForceDeactivation = true;
                }

                // Colours are assigned only on change; a null MyPowerUp leaves the sprite as it
                // is.
                if (MyPowerUp != null && MyPowerUp.IsDepleted && ButtonSprite.color != Color.grey)
                {
                    ButtonSprite.color = Color.grey;
                }
                else if (MyPowerUp != null && !MyPowerUp.IsDepleted && ButtonSprite.color != Color.white)
                {
                    ButtonSprite.color = Color.white;
                }
            }
        }
	}
}
