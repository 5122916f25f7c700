using UnityEngine;

/// <summary>
/// Send the button group name to the button code to set the active group to this one
/// </summary>
public class IXTADORButtonGroup : MonoBehaviour {
	/// <summary>
	/// Name of the group to send.
	/// </summary>
	public string GroupName;
	/// <summary>
	/// Set as the active button group on startup
	/// </summary>
	public bool SetActiveOnEnable = true;
	/// <summary>
	/// Set as inactive on Disable
	/// </summary>
	public bool SetInactiveOnDisable = true;
	
	/// <summary>
	/// On enable, activate this group.
	/// </summary>
	private void OnEnable() {
		// Pushing the group also makes it the current one, so this object's buttons take priority
		// until it is disabled or another group is pushed. SetActiveOnEnable is not read here; the
		// push always happens.
		IXTADORButtonMessage.SetActiveButtonGroup( GroupName );
	}
	
	/// <summary>
	/// On disable, turn off this group
	/// </summary>
	private void OnDisable() {
		// Removes by name, so a group disabled out of order still leaves the stack and the current
		// group falls back to the last one pushed.
		IXTADORButtonMessage.RemoveButtonGroup( GroupName );
	}
}
