/*
 * Shows how many more stars are needed to open a locked planet. Once the player's total reaches
 * StarsRequired, it unlocks the named world in the profile and refreshes the world screen instead.
 * Hovering scales the lock sprite, and PlanetLocked plays a voice line only while the world screen
 * is active and no intro is playing.
 */
using UnityEngine;
using System.Collections;

public class LockedPlanet : MonoBehaviour
{
    public UILabel StarsLeft;
    public int StarsRequired;
    public string LockedPlanetName;

    void Start()
    {
        useGUILayout = false;

        int stars = MiniMissionManager.GetGameStars();

        // For example, StarsRequired of 10 with 7 stars earned shows 3.
        if (stars < StarsRequired)
        {
            StarsLeft.text = "" + (StarsRequired - stars);
        }
        else
        {
            PlayerProfile.I().UnlockWorld(LockedPlanetName);
            // activate the unlocked.
            WorldScreenMenu.I().SetPlanetUnlockStatus();
        }
    }

    IEnumerator CallUnlockWorld()
    {
        // The scene key is the upper-cased planet name, so "ice" gives PLANET_UNLOCKED_ICE. The
        // status refresh waits, checking once per frame, until the story system stops running.
        Singleton<StorySystem>.instance.CallStandardScene("BOSS", new string[] { ("PLANET_UNLOCKED_" + LockedPlanetName).ToUpper() });

        while (Singleton<StorySystem>.instance.Running)
        {
            yield return null;
        }

        WorldScreenMenu.I().SetPlanetUnlockStatus();
    }

    void PlanetLocked()
    {
        if (SpeechSceneShipIntro_New.IsIntroPlaying)
        {
            return;
        }

        if (WorldScreenMenu.WorldScreenMenuActive)
        {
            TextManager.PlayVORand("PLANET_LOCKED", 3);
        }
    }

    public void OnIXTADORHover(bool hover_on)
    {
        if (hover_on)
        {
            transform.FindChild("MH_GUI_planet_locked").localScale = new Vector3(1.25f, 1.25f, 1.25f);
        }
        else
        {
            transform.FindChild("MH_GUI_planet_locked").localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
