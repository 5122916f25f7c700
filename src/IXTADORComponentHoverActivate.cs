using UnityEngine;

/// <summary>
/// Send OnHover() from NGUI buttons to enable / disable specific components of your choice.  Good for making colliders active/inactive.
/// </summary>
public class IXTADORComponentHoverActivate : MonoBehaviour {
	/// <summary>
	/// What component would you like to activate on Hover / Outhover?
	/// </summary>
	public MonoBehaviour ComponentForHover;
	
	/// <summary>
	/// Enable or disable the component on Hover
	/// </summary>
	/// <param name='is_hover'>
	/// Is hover.
	/// </param>
	public void OnHover( bool is_hover )
	{
		// Null-safe: with no component assigned, hover does nothing.
		if( is_hover )
		{
			if( ComponentForHover != null )
				ComponentForHover.enabled = true;
		}
		else
		{
			if( ComponentForHover != null )
				ComponentForHover.enabled = false;
		}
	}
}
