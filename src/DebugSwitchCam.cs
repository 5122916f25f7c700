/*
 * Cycles the main camera through a list of preset poses: on entering play it applies the current
 * preset, and the right-stick button advances to the next one. SetCamera copies the preset's local
 * position and rotation to both PlayerControl and the main camera and shows the preset's name,
 * which a coroutine hides two seconds later. Returning to preroll clears SetupDone so the next
 * play state reapplies the preset, while CurrCam keeps its value.
 */
using UnityEngine;
using System.Collections;

public class DebugSwitchCam : MonoBehaviour {
	
	public UILabel DebugButtonLabel;
	public GameObject[] CameraPositions;
	
	private int CurrCam;
	private bool SetupDone;
	
	public GameObject CameraLabelRoot;
	public UILabel CameraCurrentCamera;
	
	private void SetCamera(GameObject obj) {
		PlayerControl.I().CurrentCameraPos = obj.transform.localPosition;
		PlayerControl.I().CurrentCameraRotation = obj.transform.localRotation;
		
		Camera.mainCamera.transform.localPosition = obj.transform.localPosition;
		Camera.mainCamera.transform.localRotation = obj.transform.localRotation;
		
		CameraLabelRoot.SetActive(true);
		CameraCurrentCamera.text = obj.name;
	}
	
    void Start() {
        SetupDone = false;
		
		CameraCurrentCamera.text = string.Empty;
    }

    void Update() {
		if(TheGame.GameState == TheGame.eGameState.STATE_PLAY) {
			if(!SetupDone) {
				SetCamera(CameraPositions[CurrCam]);
				SetupDone = true;
				StartCoroutine(TurnOffLevelMessage());
			}
			
			if(IXTADORInputControl.GetButtonDown(eIXTADORButtonEnum.IXTADOR_BUTTON_RS) == true) {
				OnClick();
			}
		} else if(TheGame.GameState == TheGame.eGameState.STATE_PREROLL) {
			if(SetupDone) {
				SetupDone = false;
			}
		}
    }
	
	void OnClick() {
		StopCoroutine("TurnOffLevelMessage");
		
		CurrCam++;
		// Wraps to the first preset: with three presets, index 2 advances to 3 and is reset to 0.
		if(CurrCam >= CameraPositions.Length) {
			CurrCam = 0;
		}
		SetCamera(CameraPositions[CurrCam]);
		StartCoroutine(TurnOffLevelMessage());
	}
	
	IEnumerator TurnOffLevelMessage() {
		yield return new WaitForSeconds(2);
		CameraLabelRoot.SetActive(false);
	}
}
