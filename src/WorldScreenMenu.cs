/*
 * Drives the planet selection screen. Each PlanetEntry pairs a planet name with its locked and
 * unlocked objects, and WorldScreenMenu, registered in Awake, shows the unlocked object for every
 * planet in the profile's unlocked list. While the static WorldScreenMenuActive flag is set,
 * Escape or OnMainMenuReturn sends control back to TitleScreenMenu.PlanetMenuScreen. OnLoadShop
 * loads the "GameShop" scene additively unless another menu scene's root object or a load screen
 * is present.
 */
using System;
using UnityEngine;

[Serializable]
public class PlanetEntry {
    /// <summary>
    /// Compared case-insensitively with the profile's unlocked names here, but TitleScreenMenu
    /// matches it exactly against values such as "Forest".
    /// </summary>
    public string Name;
    public GameObject LockedPlanet = null;
    public GameObject UnlockedPlanet = null;

}

public class WorldScreenMenu : MonoBehaviour {

    /// <summary>
    /// Set by TitleScreenMenu when planet selection is shown and cleared by OnMainMenuReturn.
    /// </summary>
    public static bool WorldScreenMenuActive = false;

    public GameObject SpaceShip          = null;
    public PlanetEntry[] PlanetEntries = null;
    public GameObject BackMenuBottom     = null;
    public GameObject PlanetInfoButton   = null;

    public static WorldScreenMenu Instance = null;
    public static WorldScreenMenu I() {
        return Instance;
    }

    void Awake() {
        Instance = this;
    }

    public void Start () {
        SetPlanetUnlockStatus();
        GSWorldMenu.Refresh();
	}

    /// <summary>
    /// Escape is ignored while a shop panel exists, the ship intro plays or a planet is zoomed in.
    /// </summary>
    void Update() {
        if (WorldScreenMenuActive && 
            Input.GetKeyUp(KeyCode.Escape)) {
          if ((ShopItemPanelManager.I() == null) && 
              (!SpeechSceneShipIntro_New.IsIntroPlaying) &&
              !SelectPlanet.IsZoomedPlanet) {
               OnMainMenuReturn();
          }
        }
    }


    public void SpaceShipTurnOn() {
            if (SpaceShip != null) {
                SpaceShip.gameObject.SetActiveRecursively(true);
                SpaceShip.gameObject.animation.Play();
            }       
    }

    public void SpaceShipTurnOff() {
        if (SpaceShip != null) {
                SpaceShip.gameObject.SetActiveRecursively(false);
                SpaceShip.gameObject.animation.Play();
            }
    }

    /// <summary>
    /// For every unlocked name matching an entry, hides the locked object, shows the unlocked one
    /// and hides its "CloseUp" child; entries with no match keep their scene state.
    /// </summary>
    public void SetPlanetUnlockStatus() {

        string[] unlockedPlanets = PlayerProfile.I().GetUnlockedPlanets();
        for(int i = 0; i<unlockedPlanets.Length; i++) {
            for(int j = 0; j<PlanetEntries.Length; j++) {
                if (unlockedPlanets[i].ToLower() == PlanetEntries[j].Name.ToLower()) {
                    if (PlanetEntries[j].LockedPlanet != null) {
                        PlanetEntries[j].LockedPlanet.SetActive(false);
                    }
                    if (PlanetEntries[j].UnlockedPlanet != null) {
                        PlanetEntries[j].UnlockedPlanet.SetActive(true);
                        Transform t = PlanetEntries[j].UnlockedPlanet.transform.FindChild("CloseUp");
                        if (t != null) {
                            t.gameObject.SetActive(false);
                        }
                    }
					
                }

            }
        }
    }

    /// <summary>
    /// Skipped while a planet is zoomed in, and only touches unlocked objects not already active,
    /// so a visible planet's "CloseUp" child is left as it is.
    /// </summary>
    public void SetPlanetUnlockFromShop() {
        if (SelectPlanet.IsZoomedPlanet) {
            return;
        }

        string[] unlockedPlanets = PlayerProfile.I().GetUnlockedPlanets();
        for(int i = 0; i<unlockedPlanets.Length; i++) {
            for(int j = 0; j<PlanetEntries.Length; j++) {
                if (unlockedPlanets[i].ToLower() == PlanetEntries[j].Name.ToLower()) {
                    if (PlanetEntries[j].LockedPlanet != null) {
                        PlanetEntries[j].LockedPlanet.SetActive(false);
                    }
                    if (PlanetEntries[j].UnlockedPlanet != null && 
                        PlanetEntries[j].UnlockedPlanet.active == false) {
                        PlanetEntries[j].UnlockedPlanet.SetActive(true);
                        Transform t = PlanetEntries[j].UnlockedPlanet.transform.FindChild("CloseUp");
                        if (t != null) {
                            t.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
        

    /// <summary>
    /// WorldScreenMenuActive is cleared only when a TitleScreenMenu exists to return to.
    /// </summary>
    public void OnMainMenuReturn() {

        if (SpeechSceneShipIntro_New.IsIntroPlaying) {
            return;
        }

        if (TitleScreenMenu.I() != null) {
            TitleScreenMenu.I().PlanetMenuScreen();
            WorldScreenMenuActive = false;
        }
    }

    void LoadShopInternalAdditve(bool show_zhillings) {

        if ((GameObject.Find("StoreFront") == null) &&
            (GameObject.Find("TitleScreenMenu") == null) &&
            (GameObject.Find("SettingsMenu") == null) &&
            (GameObject.Find("TheTheatre") == null) &&
            (!LoadLevelScreen.IsLoadScreenActive())) {
            Application.LoadLevelAdditive("GameShop");

            ShopItemPanelManager.I().SetShopModeToIngame();
        }
    }

    /// <summary>
    /// Waits for the additive load to complete so the shop scene's objects exist before its panel
    /// manager is switched to in-game mode.
    /// </summary>
    System.Collections.IEnumerator LoadShopInternal(bool show_zhillings) {

        if ((GameObject.Find("StoreFront") == null) &&
            (GameObject.Find("TitleScreenMenu") == null) &&
            (GameObject.Find("SettingsMenu") == null) &&
            (GameObject.Find("TheTheatre") == null) &&
            (!LoadLevelScreen.IsLoadScreenActive())) {
            AsyncOperation LevelLoaderAsync = Application.LoadLevelAdditiveAsync("GameShop");
            yield return LevelLoaderAsync;

            ShopItemPanelManager.I().SetShopModeToIngame();
        }

    }

    /// <summary>
    /// Cancels any playing voice-over before the shop starts loading.
    /// </summary>
    public void GoToShop() {

        if (ManualSingleton<VOUI>.instance != null) {
            ManualSingleton<VOUI>.instance.CancelVO();
        }

        StartCoroutine(LoadShopInternal(false));

    }

    public void OnLoadShop() {
        if (SpeechSceneShipIntro_New.IsIntroPlaying) {
            return;
        }

        if(WorldScreenMenuActive ) {    
            GoToShop();
        }
    }
}
