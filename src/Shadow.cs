using UnityEngine;

/// <summary>
/// Copies the avatar's horizontal position onto this object each frame while the level is being
/// played, keeping the shadow's own height.
/// </summary>
public class Shadow : MonoBehaviour
{
	GameObject 		AvatarObject;
	public bool		LockShadow		= false;

	Transform 		ShadowTransform;
	Transform 		AvatarTransform;
	
	// Use this for initialization
	void Start ()
	{
		// Looks up the object named "Avatar" once. If none exists, Find returns null and the next
		// line throws.
		AvatarObject		= GameObject.Find("Avatar");
		ShadowTransform		= transform;
		AvatarTransform		= AvatarObject.transform;
	}
	
	void	Awake()
	{
		useGUILayout	= false;
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (TheGame.GameState != TheGame.eGameState.STATE_PLAY)	// start when level starts
			return;
		
		if (!LockShadow)
		{
			// Only x and z follow the avatar. The y value is read back from the shadow itself so
			// it stays on its plane.
			ShadowTransform.position	= new Vector3(AvatarTransform.position.x, ShadowTransform.position.y, AvatarTransform.position.z);
		}
		
		// The lock is cleared after every frame, so it holds for one frame only. Whoever wants the
		// shadow held must set it again each frame.
		LockShadow	= false;
	}
}
