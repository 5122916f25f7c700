using UnityEngine;

/// <summary>
/// Basic display of button information when hovering over the items in the title page menu
/// </summary>
public class IXTADORTitleMenuItemInfo : MonoBehaviour
{
	public UILabel InfoLabel;
	public string InfoText;
	
	UILabel ButtonText;
	
	/// <summary>
	/// Initial setup of script
	/// </summary>
	void Start()
	{
		this.useGUILayout = false;
		ButtonText = GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Hovering work (called by other scripts - not Unity)
	/// </summary>
	/// <param name="is_hovering"></param>
	private void OnHover( bool is_hovering )
	{
		// Unhovering leaves the last text in place, so the label shows the most recently hovered
		// item.
		if( is_hovering )
		{
			InfoLabel.text = InfoText;
		}
	}
}
