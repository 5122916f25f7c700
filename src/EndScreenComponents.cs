/*
 * Holds inspector references to the end screen's bolt particles, credit and score labels, three
 * star sprites and floating-message manager.
 */
using UnityEngine;

public class EndScreenComponents : MonoBehaviour {

    public ParticleSystem Bolt1;
    public ParticleSystem Bolt2;
    public ParticleSystem Bolt3;

    public UILabel InvadersCredit;
    public UILabel LevelScore;

    public UISprite Star1;
    public UISprite Star2;
    public UISprite Star3;

	public UIFloatingMessageManager FloatMessageManager;
}
