/*
 * Shows total score, star count and money on three labels, formatted with N0, so 1234567 becomes
 * 1,234,567 under an English culture; the static Instance set in Start lets other scripts reach or
 * refresh the banner.
 */
using UnityEngine;

public class ScoreBanner : MonoBehaviour {

	public static ScoreBanner Instance;

	public UILabel PlayerScore;
	public UILabel PlayerStars;
	public UILabel PlayerMoney;
	public UILabel BannerTitle;

	public static ScoreBanner I()
	{
		return Instance;
	}

	public void UpdateScore()
	{
		PlayerScore.text = "" + TheGame.I().TotalGameScore.ToString("N0");
		PlayerStars.text = "" + MiniMissionManager.GetGameStars().ToString("N0");
		PlayerMoney.text = "" + PlayerProfile.I().GetTotalMoneyRemaining().ToString("N0");
	}

	public static void Refresh()
	{
		// Does nothing until Start has set Instance.
		if (Instance != null)
		{
			Instance.UpdateScore();
		}
	}

	public void OnEnable()
	{
		UpdateScore();
	}

	// Use this for initialization
	void Start () {
		Instance = this;
		useGUILayout = false;
		UpdateScore();
	}

	/// <summary>
	/// Only the score and title change; a later UpdateScore puts the total game score back but
	/// keeps this title.
	/// </summary>
	public void SetScore(string title, long score)
	{
		PlayerScore.text = "" + score.ToString("N0");
		BannerTitle.text = title;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
