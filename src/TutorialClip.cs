/*
 * Inspector data for one tutorial step: its type, id, message, swipe, timer and speech. Done is
 * hidden from the Inspector.
 */
using UnityEngine;

public class TutorialClip : MonoBehaviour
{
    public TutorialClipType TutorialType;
    public int TutorialID;
    public string TutorialMessage;
    public eTutorialSwipe TutorialSwipe;
    public float TutorialTimer;
    public string TutorialSpeech;
    [HideInInspector]
    public bool Done;

    public TutorialClip()
    {
    }
}
