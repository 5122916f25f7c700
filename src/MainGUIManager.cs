/*
 * Shows and hides HUD groups. Callers set a wanted flag for each group, and Update compares each
 * flag with the group's own active state every frame, switching the group and its children only
 * when they differ. Activate switches the whole HUD off, or rebuilds it by hiding everything,
 * showing the default group and re-enabling the top bars and their parents. Because that rebuild
 * deactivates every group, the next Update turns the wanted groups back on. The instance is
 * published in Start, so I() returns null before then.
 */
using UnityEngine;

public class MainGUIManager : MonoBehaviour {
	static MainGUIManager Instance = null;
	
	private bool WantBoost;
	private bool WantCounter;
	private bool WantMoney;
	private bool WantPowerups;
	private bool WantScore;
	private bool WantStars;
	private bool WantTime;
	
	public GameObject MainGUI;
	public GameObject TopGUI;
	public GameObject TopLeftGUI;
	public GameObject TopLeftBackgroundGUI;
	public GameObject TopRightGUI;
	public GameObject TopRightBackgroundGUI;
	public GameObject BoostGUI;
	public GameObject CounterGUI;
	public GameObject DefaultGUI;
	public GameObject MoneyGUI;
	public GameObject PowerupGUI;
	public GameObject ScoreGUI;
	public GameObject StarsGUI;
	public GameObject TimeGUI;
	public GameObject MiniMissionGUI;

	void Awake() {
		MainGUI.SetActiveRecursively(false);
	}
	
	void Start () {
		Instance = this;
	}
	
	void Update () {
		// Checking the active state first means the recursive switch runs only on a change, not on
		// every frame.
		if(WantBoost) {
			if(BoostGUI.active == false)
				BoostGUI.SetActiveRecursively(true);
		} else {
			if(BoostGUI.active == true)
				BoostGUI.SetActiveRecursively(false);
		}

		if(WantCounter) {
			if(CounterGUI.active == false)
				CounterGUI.SetActiveRecursively(true);
		} else {
			if(CounterGUI.active == true)
				CounterGUI.SetActiveRecursively(false);
		}
		
		if(WantMoney) {
			if(MoneyGUI.active == false)
				MoneyGUI.SetActiveRecursively(true);
		} else {
			if(MoneyGUI.active == true)
				MoneyGUI.SetActiveRecursively(false);
		}
		
		if(WantPowerups) {
			if(PowerupGUI.active == false)
				PowerupGUI.SetActiveRecursively(true);
		} else {
			if(PowerupGUI.active == true)
				PowerupGUI.SetActiveRecursively(false);
		}

		if(WantScore) {
			if(ScoreGUI.active == false)
				ScoreGUI.SetActiveRecursively(true);
		} else {
			if(ScoreGUI.active == true)
				ScoreGUI.SetActiveRecursively(false);
		}
		
		if(WantStars) {
			// Turning the stars group on also shows the mini-mission group and resets the level
			// display, once per off-to-on change.
			if(StarsGUI.active == false) {
				StarsGUI.SetActiveRecursively(true);
				MiniMissionGUI.SetActiveRecursively(true);
				
				GUIScript.I().ResetLevel();
			}
		} else {
			if(StarsGUI.active == true) {
				StarsGUI.SetActiveRecursively(false);
				MiniMissionGUI.SetActiveRecursively(false);
			}
		}
		
		if(WantTime) {
			if(TimeGUI.active == false)
				TimeGUI.SetActiveRecursively(true);
		} else {
			if(TimeGUI.active == true)
				TimeGUI.SetActiveRecursively(false);
		}
	}
	
	public void Activate(bool s) {
		if(s == false) {
			MainGUI.SetActiveRecursively(s);
		} else {
			// Everything is cleared first, so only the default group and the objects enabled below
			// end up active.
			MainGUI.SetActiveRecursively(false);
			
			DefaultGUI.SetActiveRecursively(true);
			
			// Setting active here changes only each object itself, leaving its other children off.
			MainGUI.active = true;
			TopGUI.active = true;
			TopLeftGUI.active = true;
			TopRightGUI.active = true;
			TopGUI.transform.parent.gameObject.active = true;
			TopLeftGUI.transform.parent.gameObject.active = true;
			TopRightGUI.transform.parent.gameObject.active = true;
		}
	}
	
	/// <summary>
	/// Every wanted flag starts false, so Update keeps each group hidden until this method or a
	/// setter runs.
	/// </summary>
	public void WantAllGUI() {
		WantBoost = true;
		WantCounter = true;
		WantMoney = true;
		WantPowerups = true;
		WantScore = true;
		WantStars = true;
		WantTime = true;
	}
	
	public void WantBoostGUI(bool s) {
		WantBoost = s;
	}
	
	public void WantCounterGUI(bool s) {
		WantCounter = s;
	}
	
	public void WantMoneyGUI(bool s) {
		WantMoney = s;
	}
	
	public void WantPowerupsGUI(bool s) {
		WantPowerups = s;
	}
	
	public void WantScoreGUI(bool s) {
		WantScore = s;
	}
	
	public void WantStarsGUI(bool s) {
		WantStars = s;
	}
	
	public void WantTimeGUI(bool s) {
		WantTime = s;
	}
	
	public static MainGUIManager I() {
		return Instance;
	}
}
