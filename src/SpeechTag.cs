/*
 * An animation clip to play once speech progress passes ActivatePercentage.
 */
using UnityEngine;

public class SpeechTag
{
	public string AnimName;
	public float ActivatePercentage;

	public bool Done;
}
