using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a list of voice-over lines one after another through the speech bubble. PlayVO hands the
/// lines to Activate, which shows the bubble, subscribes to its finish-line event and starts the
/// PlayAllLines coroutine. That coroutine plays each clip, sets the bubble text and waits; then
/// Deactivate hides the bubble and unsubscribes. Unless MakeInterruptable is set, the Playing flag
/// stops a second list from starting while one runs.
/// </summary>
public class VOUI : ManualSingleton<VOUI>
{
	//this class is specific to PlayLevel_VOTest, and picks up the speechbubble and display it on our UI camera.

	public SpeechLine[] TestLines;
	public float Gap = 0.5f;
	public float MinimumDuration = 3.0f;
	public bool DoTest;
	public Color BackgroundColor = Color.black;
	public bool TopOfScreen = false;
	protected bool Playing;
	protected SpeechLine[] SpeechLines;
	protected bool SkipLine;
	protected bool SkipAllLines;
	public bool MakeInterruptable = false;

	// Use this for initialization
	public void Start()
	{
	}

	public void PlayVO(SpeechLine[] lines)
	{
		SkipLine = false;
		SkipAllLines = false;

		// CancelVO ends in Deactivate, which clears Playing, so the new list starts just below;
		// without MakeInterruptable, a call during playback leaves the current list running and
		// these lines are not played.
		if (MakeInterruptable && Playing)
			//cancel
			CancelVO();

		if (!Playing)
		{
			SpeechLines = lines;
			Activate();
		}

	}

	public void CancelVO()
	{
		// Stop any running coroutine
		StopCoroutine("PlayAllLines");

		// Stop audio
		ManualSingleton<SoundManager>.instance.Stop(audio);

		Deactivate();
	}

	// Update is called once per frame
	public void Update()
	{
		if (DoTest)
		{
			DoTest = false;
			
			PlayVO(TestLines);
		}

		if (ManualSingleton<SpeechBubble>.instance != null)
		{
			ManualSingleton<SpeechBubble>.instance.BackgroundColor = BackgroundColor;
		}

	}

	public void SetSpeakerIcon(Material mat)
	{
		ManualSingleton<SpeechBubble>.instance.SetIconMaterial(mat);
	}

	protected void NextLine()
	{
		SkipLine = true;
	}

	IEnumerator PlayAllLines()
	{
		int LIdx = 0;
		foreach (SpeechLine line in SpeechLines)
		{
			if (SkipAllLines)
				break;
			
			LIdx++;
			SkipLine = false;

			float LineDuration = MinimumDuration;
			// With a 1.2-second clip and a MinimumDuration of 3, the bubble gets 1.2 seconds but
			// the loop waits max(1.2, 3) + Gap = 3.5 seconds; with no clip, both values stay at 3.
			float WaitDuration = MinimumDuration;
			float StartTime = Time.time;

			ManualSingleton<SoundManager>.instance.Stop(audio);
			
			AudioClip ac = SpeechLineManager.PlaySpeechLine(audio, line);
			

			if (ac != null)
			{
				WaitDuration = Mathf.Max(ac.length, MinimumDuration);
				LineDuration = ac.length;
			}
			
			ManualSingleton<SpeechBubble>.instance.SetText(line.Text, LineDuration);
			while (!SkipLine && !SkipAllLines && Time.time < StartTime + WaitDuration + Gap)
			{
				yield return null;
			}

			ManualSingleton<SoundManager>.instance.Stop(audio);
		}

		if (!SkipLine)
		{
			yield return new WaitForSeconds(MinimumDuration);
		}

		Deactivate();
	}

	void Activate()
	{
		Playing = true;
		ManualSingleton<SpeechBubble>.instance.Activate();
		ManualSingleton<SpeechBubble>.instance.OnFinishLine += new SpeechBubble.FinishLineCallback(OnFinishLine);
		StartCoroutine("PlayAllLines");
	}

	void Deactivate()
	{
		Playing = false;
		ManualSingleton<SpeechBubble>.instance.Deactivate();
		// Removing a newly built delegate works because delegates compare equal when they wrap the
		// same method on the same object.
		ManualSingleton<SpeechBubble>.instance.OnFinishLine -= new SpeechBubble.FinishLineCallback(OnFinishLine);
	}

	void OnFinishLine(bool skipped)
	{
		NextLine();
	}

	void OnSkipAllLines()
	{
		SkipAllLines = true;
	}

	public bool IsPlaying()
	{
		return Playing;
	}
}
