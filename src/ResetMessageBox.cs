/*
 * Handles the buttons of a reset and options panel. Each action opens or closes ResetPanel, or
 * changes the player profile or music setting and then closes the panel. Unlock and reset instead
 * reload the currently loaded scene, so the panel is not closed by hand.
 */
using UnityEngine;

public class ResetMessageBox : MonoBehaviour {
    public GameObject ResetPanel;

    void DisplayMessageBox()
    {
        // SetActiveRecursively switches every child of the panel along with it.
        ResetPanel.SetActiveRecursively(true);
    }

    void OnResetNo()
    {
        ResetPanel.SetActiveRecursively(false);
    }

    void OnUnlock()
    {
        PlayerProfile.I().UnlockAllLevels();
        Application.LoadLevel(Application.loadedLevelName);
    }

    void OnResetYes()
    {
        PlayerProfile.I().ResetGame();
        Application.LoadLevel(Application.loadedLevelName);
    }

    void OnSwitchToRoboGirl()
    {
        PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_SCHOOLGIRL);
        ResetPanel.SetActiveRecursively(false);
    }

    void OnSwitchToRockerDude()
    {
        PlayerProfile.I().SetPlayerCharacterType(AvatarCharacter.AvatarTypes.AT_ROCKABILLY);
        ResetPanel.SetActiveRecursively(false);
    }

    void On5000Credits()
    {
		PlayerProfile.I().EarnMoney(5000);
        ResetPanel.SetActiveRecursively(false);
    }

	void OnMusicOff()
	{
		AudioManager.I().SetMusicOn(false);
		ResetPanel.SetActiveRecursively(false);
	}
    
	void OnMusicOn()
	{
		AudioManager.I().SetMusicOn(true);
		ResetPanel.SetActiveRecursively(false);
	}
}
