using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Runs story scenes found under StoryScriptRoot and drives voiced conversations, one line at a
/// time, through the speech bubble and the speaker's Speaker component.
/// </summary>
public class StoryScreen : MonoBehaviour
{
	public GameObject StoryScriptRoot;
	private bool PlayingSpeech;
	private float SpeechStartTime;
	private float SpeechDuration;
	private List<SpeechTag> SpeechTags;
	private Speaker SpeechAvatar;
	private List<SpeechLine> SpeechLines;
	private int CurrentSpeechLine;
	private bool ManualConversations;
	private CutsceneBase ActiveScene;
	private bool _LastLineWasSkipped = false;
	bool RegisteredSkipButton = false;
	public Camera SceneCam;
	public Camera SceneUICam;
	public float DuckVolume = 0.2f; //when VO and other sounds are playing at the same time, turning this down will lets the VO come through more clearly.
	public bool LastLineWasSkipped()
	{
		return _LastLineWasSkipped;
	}

	// Use this for initialization
	public void Start()
	{
		// Survives level loads so a running scene and its skip registration are not torn down by a
		// scene change; Finish destroys it explicitly.
		GameObject.DontDestroyOnLoad(gameObject);
		
		// If the story system is being tested, make it run
		// the hard wired test
		if (Singleton<StorySystem>.instance.DoTest)
		{
			StartScene("GameIntro");
		}
		
		// Register the cameras
		Singleton<StorySystem>.instance.SetCameras(SceneCam, SceneUICam);
	}
	
	public void StartScene(string scene_name)
	{
		// Loop through the children of the Story Script root,
		// looking for a story scene script.
		Transform[] ts = StoryScriptRoot.GetComponentsInChildren<Transform>(true);
		CutsceneBase new_active_scene = null;
		foreach (Transform t in ts)
		{
			CutsceneBase cutscene = t.GetComponent<CutsceneBase>();
			
			// If several scenes share the name, the last one found in the hierarchy wins; inactive
			// children are searched too.
			if (cutscene != null && cutscene.gameObject.name == scene_name)
			{
				// Found it!
				new_active_scene = cutscene;
			}
		}

		// The old scene is ended before the new one is assigned, which unregisters the skip
		// button, so it must be registered again right after.
		EndActiveScene();
		RegisterSkipButton();

		ActiveScene = new_active_scene;
		// No scene with that name leaves this null and throws here, after the previous scene has
		// already been ended.
		new_active_scene.StoryScreen = this;

		// Turn the scene on and run it
		new_active_scene.gameObject.SetActiveRecursively(true);
		new_active_scene.RunScene();
	}

	private void RegisterSkipButton()
	{
		// The flag keeps the callback from being added twice, which would fire OnSkipButtonClicked
		// twice per click.
		if (!RegisteredSkipButton)
		{
			ManualSingleton<SkipButton>.instance.Register(OnSkipButtonClicked);
			RegisteredSkipButton = true;
		}
	}

	private void UnregisterSkipButton()
	{
		if (RegisteredSkipButton)
		{
			ManualSingleton<SkipButton>.instance.Unregister(OnSkipButtonClicked);
			RegisteredSkipButton = false;
		}
	}

	public void EndActiveScene()
	{
		if (ActiveScene != null)
		{
			UnregisterSkipButton();
			EndScene(ActiveScene);
			ActiveScene = null;
		}
	}

	void EndScene(CutsceneBase scene)
	{
		scene.Cleanup();
		scene.gameObject.SetActiveRecursively(false);
	}

	// Returns true if a conversation is currently running.
	// Call StopConversation() to stop one.
	public bool IsConversationRunning()
	{
		// SpeechLines is the only marker of a running conversation; StopConversation nulls it.
		return SpeechLines != null;
	}

	// Update is called once per frame
	public void Update()
	{
	}

	void ActivateSpeechBubble()
	{
		ManualSingleton<SpeechBubble>.instance.Activate();
		// Every Activate adds one more handler, so each activation must be paired with a
		// DeactivateSpeechBubble or lines will advance more than once per finish.
		ManualSingleton<SpeechBubble>.instance.OnFinishLine += OnFinishLine;
	}

	void DeactivateSpeechBubble()
	{
		ManualSingleton<SpeechBubble>.instance.Deactivate();
		ManualSingleton<SpeechBubble>.instance.OnFinishLine -= OnFinishLine;
	}

	void OnFinishLine(bool skipped)
	{
		// Is there a valid avatar?
		if (SpeechAvatar != null)
		{
			if (IsConversationRunning())
			{
				// Play next line
				CurrentSpeechLine++;
				// Passing the end stops the conversation; the skip flag kept is the one from the
				// last line only.
				if (CurrentSpeechLine >= SpeechLines.Count)
				{
					// No more lines!
					_LastLineWasSkipped = skipped;
					StopConversation();
				}
				else
				{
					PlaySpeechLine();
				}
			}
		}
	}

	void OnSkipButtonClicked()
	{
		// A manual conversation is closed first, then the scene is still told about the skip.
		if (ManualConversations)
			EndConversationManually();

		if(ActiveScene != null)
			ActiveScene.OnSkip();
	}

	void StopConversation()
	{
		audio.Stop();
		
		if (SpeechAvatar != null)
			SpeechAvatar.StopPlaying();
		
		SpeechLines = null;
		// In manual mode the bubble and avatar stay up between lines so DoManualConversationLine
		// can reuse them; EndConversationManually clears the flag before calling here so they are
		// torn down then.
		if (!ManualConversations)
		{
			DeactivateSpeechBubble();
			SpeechAvatar = null;
		}
	}

	public void DoManualConversationLine(SpeechLine line)
	{
		// A single-line list lets the manual path share PlaySpeechLine and OnFinishLine with
		// scripted conversations; after that line OnFinishLine stops the conversation.
		CurrentSpeechLine = 0;
		SpeechLines = new List<SpeechLine>(); // Would prefer to avoid this allocation, but we need a list.
		SpeechLines.Add(line);
		PlaySpeechLine();
	}

	public void StartConversationManually(GameObject who)
	{
		// Every non-voice channel is lowered to DuckVolume for the whole manual conversation and
		// restored in EndConversationManually.
		ManualSingleton<SoundManager>.instance.DuckChannel(SoundManager.Channel.CHANNEL_MUSIC2, DuckVolume);
		ManualSingleton<SoundManager>.instance.DuckChannel(SoundManager.Channel.CHANNEL_MUSIC, DuckVolume);
		ManualSingleton<SoundManager>.instance.DuckChannel(SoundManager.Channel.CHANNEL_FX, DuckVolume);
		ManualSingleton<SoundManager>.instance.DuckChannel(SoundManager.Channel.CHANNEL_AMBIENCE, DuckVolume);

		ManualConversations = true;
		ActivateSpeechBubble();
		// The GameObject must carry a Speaker, since PlaySpeechLine calls it without a null check.
		SpeechAvatar = who.GetComponent<Speaker>();
	}

	public void EndConversationManually()
	{
		if (ManualConversations)
		{
			ManualSingleton<SoundManager>.instance.UnDuckChannel(SoundManager.Channel.CHANNEL_MUSIC2);
			ManualSingleton<SoundManager>.instance.UnDuckChannel(SoundManager.Channel.CHANNEL_MUSIC);
			ManualSingleton<SoundManager>.instance.UnDuckChannel(SoundManager.Channel.CHANNEL_FX);
			ManualSingleton<SoundManager>.instance.UnDuckChannel(SoundManager.Channel.CHANNEL_AMBIENCE);

			ManualConversations = false;
			StopConversation();
		}
	}

	public void DoConversation(GameObject who, List<SpeechLine> lines)
	{
		_LastLineWasSkipped = false;

		ActivateSpeechBubble();
		CurrentSpeechLine = 0;
		SpeechAvatar = who.GetComponent<Speaker>();
		SpeechLines = lines;
		PlaySpeechLine();
	}

	void PlaySpeechLine()
	{
		_LastLineWasSkipped = false;
		SpeechStartTime = Time.time;
		// Three seconds is used when the line has no audio clip.
		SpeechDuration = 3.0f; // Will be overwritten by clip length.

		SpeechLine line = SpeechLines[CurrentSpeechLine];

		// Stop whatever's playing and tell the speech line to play.
		ManualSingleton<SoundManager>.instance.Stop(audio);
		AudioClip ac = SpeechLineManager.PlaySpeechLine(audio, line);
		if (ac != null)
			SpeechDuration = ac.length;
		else
			SpeechDuration = 3.0f;

		string CleanText;
		// Tags are stripped before display; their positions become animation trigger points.
		ExtractTags(line.Text, out SpeechTags, out CleanText);
		ManualSingleton<SpeechBubble>.instance.SetText(CleanText, SpeechDuration);
		SpeechAvatar.PlaySpeechLine(line, SpeechTags, SpeechDuration);
	}

	public void Finish()
	{
		// Ending the scene already unregisters the skip button; the second call is a no-op because
		// of the flag.
		EndActiveScene();
		StopConversation();
		UnregisterSkipButton();
		Singleton<StorySystem>.instance.OnSceneFinished();
		GameObject.Destroy(gameObject);
	}

	// Pulls out the tags and converts <Eyes> to an action.
	// Produces clean text containing no tags.
	protected void ExtractTags(string line, out List<SpeechTag> tags, out string clean_text)
	{
		string pattern = "<([^>]*)>";
		Regex r = new Regex(pattern);

		string s = line;
		// Clean text is computed once from the whole line, so its length is the same divisor for
		// every tag.
		clean_text = r.Replace(line, string.Empty);

		tags = new List<SpeechTag>();
		Match m;
		do
		{
			m = r.Match(s);
			if (m.Success)
			{
				// Found one
				SpeechTag t = new SpeechTag();
				t.AnimName = m.Groups[1].Value;
				// The index in the clean string includes the original tags. That's fine since they're at the end.
				int i = m.Groups[1].Index;
				t.ActivatePercentage = i / ( (float)(clean_text.Length) + 1.0f);

				// Removes only the first tag so the next Match finds the following one; the loop
				// ends when no tag remains.
				s = r.Replace(s, string.Empty, 1);

				tags.Add(t);
			}

		} while (m.Success);
	}
}
