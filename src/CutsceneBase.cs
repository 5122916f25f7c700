/*
 * Gives cutscene subclasses a base whose conversation, scene and finish calls all forward to the
 * assigned StoryScreen. The string-based overloads first turn text keys into speech lines through
 * TextManager. Subclasses override RunScene, Cleanup and OnSkip, and skipping finishes the scene
 * by default.
 */
using System.Collections.Generic;

using UnityEngine;

class CutsceneBase : MonoBehaviour
{
	protected bool MissionSelectionSuspended;
	protected GameObject MissionSelection;

	[HideInInspector]
		public StoryScreen StoryScreen;

	public bool IsConversationRunning()
	{
		return StoryScreen.IsConversationRunning();
	}

	public void StartConversationManually(GameObject who)
	{
		StoryScreen.StartConversationManually(who);
	}

	public void EndConversationManually()
	{
		StoryScreen.EndConversationManually();
	}

	public void DoManualConversationLine(string line)
	{
		StoryScreen.DoManualConversationLine(TextManager.GetSpeechLine(line));
	}

	public void DoConversation(GameObject who, List<SpeechLine> lines)
	{
		StoryScreen.DoConversation(who, lines);
	}

	public void DoConversation(GameObject who, string[] lines)
	{
		StoryScreen.DoConversation(who, TextManager.GetSpeechLine(lines));
	}

	public void DoConversation(GameObject who, string line_start, int no)
	{
		StoryScreen.DoConversation(who, TextManager.GetSpeechLine(line_start, no));
	}

	public void StartScene(string scene)
	{
		StoryScreen.StartScene(scene);
	}

	public bool LastLineWasSkipped()
	{
		return StoryScreen.LastLineWasSkipped();
	}

	public virtual void RunScene()
	{

	}

	public virtual void Cleanup()
	{

	}

	/// <summary>
	/// By default a skip ends the scene at once through StoryScreen.Finish; override this to add
	/// steps before finishing.
	/// </summary>
	public virtual void OnSkip()
	{
		Finish();
	}

	public void Finish()
	{
		StoryScreen.Finish();
	}
}
