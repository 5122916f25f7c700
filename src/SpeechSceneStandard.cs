/*
 * Plays a standard speech cutscene with either the ship or the ZubZub speaker. RunScene activates
 * the matching root and camera and starts DoScene. DoScene turns off most cameras, fetches the
 * speech lines named by StorySystem, and plays them one by one in a manual conversation. After the
 * last line it waits 1.5 seconds, restores the cameras and finishes; Cleanup restores the same
 * state through DoneHere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
class SpeechSceneStandard : CutsceneBase
{
    public Speaker SHIP_Speaker;
    public Speaker ZUBZUB_Speaker;

    public GameObject ActivationRootShip;
    public GameObject ActivationRootZubZub;

    public CameraMotion CameraMotionScript;

    public ParticleSystem ZubZubParticle;

    public string OpenAnimation;
    public Speaker Speaker;
    public Camera CameraToUse;

    public SpeechSceneStandard() : base() { }

    public override void RunScene()
    {
        // Only the exact string SHIP selects the ship; any other parameter selects ZubZub.
        if (Singleton<StorySystem>.instance.StartSceneParameter == "SHIP")
        {
            ActivationRootShip.SetActiveRecursively(true);
            this.Speaker = SHIP_Speaker;
        }
        else
        {
            ActivationRootZubZub.SetActiveRecursively(true);
            this.Speaker = ZUBZUB_Speaker;
        }


        CameraToUse.gameObject.SetActiveRecursively(true);
        StartCoroutine(DoScene());
    }


    /// <summary>
    /// Turns cameras back on, then hides this scene's camera and the BackgroundRoot object when one
    /// is found.
    /// </summary>
    public void DoneHere()
    {
        Singleton<StorySystem>.instance.TurnOnMostCameras();

        CameraToUse.gameObject.SetActiveRecursively(false);
        GameObject BG_Root = GameObject.Find("BackgroundRoot");
        if (BG_Root != null)
            BG_Root.SetActiveRecursively(false);
    }

    public override void Cleanup()
    {

        DoneHere();

        base.Cleanup();
    }

    public override void OnSkip()
    {
        base.OnSkip();
    }

    protected IEnumerator DoScene()
    {
        ZubZubParticle.Stop();
        ZubZubParticle.Clear();
        // Clearing the particle system removes leftover particles, and turning off most cameras
        // leaves CameraToUse as the view.
        Singleton<StorySystem>.instance.TurnOffMostCameras();


        CameraToUse.enabled = true;

        List<SpeechLine> Lines = TextManager.GetSpeechLine(Singleton<StorySystem>.instance.SpeechStandardSceneLinesStandard);

        StartConversationManually(Speaker.gameObject);

        if (CameraMotionScript != null)
        {
            CameraMotionScript.SetCameraBasePos(CameraToUse.transform.localPosition);
            CameraMotionScript.SetMotionState(true);
        }
        // Setting normalizedTime to 1 with ClampForever starts ZubZub in the clip's final, open
        // pose and holds it there.
        if (Speaker == ZUBZUB_Speaker)
        {
            ActivationRootZubZub.animation["open"].speed = 1;
            ActivationRootZubZub.animation["open"].wrapMode = WrapMode.ClampForever;
            ActivationRootZubZub.animation["open"].normalizedTime = 1;
            ActivationRootZubZub.animation.Play("open");
        }
        // Each line waits for its conversation to end and then 0.5 s more, so three lines take
        // their speaking time plus 1.5 s.
        foreach (SpeechLine speech_line in Lines)
        {
            DoManualConversationLine(speech_line.Key);

            while (IsConversationRunning())
                yield return null;

            yield return new WaitForSeconds(0.5f);
        }

        // The manual conversation is closed only after every line has played. The 1.5 s wait keeps
        // the view up before the cameras are restored.
        EndConversationManually();

        yield return new WaitForSeconds(1.5f);
        Singleton<StorySystem>.instance.TurnOnMostCameras();

        Finish();
        CameraToUse.gameObject.SetActiveRecursively(false);

    }
}
