/*
 * ScriptableObject asset holding a serialized list of SoundEvent entries.
 */
using UnityEngine;

[System.Serializable]
public class SoundEventDatabase : ScriptableObject
{
	public System.Collections.Generic.List<SoundEvent> SoundEvents;
}
