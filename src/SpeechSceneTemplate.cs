/*
 * A template cutscene. It speaks FirstLine, opens ActivationRoot with OpenAnimation and slides the
 * main camera toward a fixed position. It then speaks Lines, plays the animation backwards,
 * finishes, and loads the GameTitle level.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



class SpeechSceneTemplate : CutsceneBase
{
    public string				OpenAnimation;
    public Speaker				Speaker;
    public List<SpeechLine>		FirstLine = new List<SpeechLine>();
    public List<SpeechLine>		Lines = new List<SpeechLine>();
    public Vector3				CameraPos = Vector3.zero;
	public GameObject			ActivationRoot;

	public					        SpeechSceneTemplate() : base () {}

	public override void	RunScene()
	{
        ActivationRoot.SetActiveRecursively(true);
        StartCoroutine(DoScene());
	}

    protected IEnumerator	DoScene()
    {
        DoConversation(Speaker.gameObject, FirstLine);

        while (IsConversationRunning())
            yield return null;

        // ClampForever holds the last frame after the clip ends, so the root stays open during the
        // second conversation.
        ActivationRoot.animation[OpenAnimation].speed = 1;
        ActivationRoot.animation[OpenAnimation].wrapMode = WrapMode.ClampForever;
        ActivationRoot.animation.Play(OpenAnimation);

	    CameraPos = Camera.main.transform.position;

	    float		elapsedTime = 0.0f;
        Vector3		startingPos = Camera.main.transform.position;
        Vector3		newPos = new Vector3(0, -2.75f, -20.06f);
        yield return new WaitForSeconds(0.75f);
	    // The interpolation factor is elapsed/0.75, but the loop stops at 0.5 s. The camera
	    // therefore ends about 0.67 of the way from startingPos toward (0, -2.75, -20.06).
	    while (elapsedTime < 0.50f)
	    {
	        Camera.main.transform.position = Vector3.Slerp(startingPos, newPos, (elapsedTime / 0.75f));
	        elapsedTime += Time.deltaTime;
	        yield return null;
	    }

	    DoConversation(Speaker.gameObject, Lines);
		while (IsConversationRunning())
			yield return null;

        // Setting time to the clip length with speed -1 plays OpenAnimation backwards from its
        // end, closing what the first playback opened.
        ActivationRoot.animation[OpenAnimation].time = ActivationRoot.animation[OpenAnimation].length;
        ActivationRoot.animation[OpenAnimation].speed = -1;
        ActivationRoot.animation.Play(OpenAnimation);

        // Waits 1.5 s for the closing animation before finishing and loading GameTitle.
        yield return new WaitForSeconds(1.5f);
        Finish();
        Application.LoadLevel("GameTitle");
    }
}
