using UnityEngine;

public class DisplayHighScore : MonoBehaviour
{
	public HiScoreDev HighScore;
	public UILabel ScoreLabel;
	
	string current_score;
	
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
