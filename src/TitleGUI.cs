using UnityEngine;

using TitlePanels=ManagerUI.TitleScreen_Info;
using UnderPanels=ManagerUI.UnderScreen_Info;
using UnityPanels=ManagerUI.UnityScreen_Info;
using GameOverPanels=ManagerUI.GameOverScreen_Info;

using TitlePanels_EventHandler=ManagerUI.TitleScreen_Info.EventCatalogAlter_title_And_credits;
using TitlePanels_VoidEventHandler=ManagerUI.TitleScreen_Info.EventCatalogAlter_title_And_credits.EventHandler_CatalogVoid;
using TitlePanels_BoolEventHandler=ManagerUI.TitleScreen_Info.EventCatalogAlter_title_And_credits.EventHandler_CatalogBool;


/// <summary>
/// Aliases above name the title, under, unity and game-over panel types from ManagerUI.
/// </summary>
public class TitleGUI : MonoBehaviour {
	
}
