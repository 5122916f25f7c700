using UnityEngine;

/// <summary>
/// Shop control menu selection
/// </summary>
public class IXTADORShopControl : IXTADORMenuSelect
{
	/// <summary>
	/// Init menu
	/// </summary>
	public void Start()
	{
		Setup();
	}
	
	/// <summary>
	/// Initialize the shop control menu
	/// </summary>
	public void Setup()
	{
		// Every child counts as a menu item, and the index equals the sibling order.
		InitMenu( this.transform.GetChildCount() );
	}
	
	/// <summary>
	/// Focus on the button
	/// </summary>
	/// <param name="no"></param>
	public override void SetButtonHover( int no )
	{
		if( no < this.transform.GetChildCount() )
		{
			// Highlighting is done by scale alone: 1 for normal and 1.25 for the selected item.
			this.transform.GetChild( CurrentButtonPosition ).localScale = new Vector3( 1, 1, 1 );
			CurrentButtonPosition = no;
			this.transform.GetChild( CurrentButtonPosition ).localScale = new Vector3( 1.25f, 1.25f, 1.25f );
		}
	}
	
	/// <summary>
	/// Enter the button (not defined)
	/// </summary>
	public override void EnterButton()
	{
	}
	
	/// <summary>
	/// Update only the menu
	/// </summary>
	public void Update()
	{
		// B leaves the shop through the ShopItemPanelManager on this object. Navigation waits for
		// the next frame.
		if( IXTADORInputControl.GetButtonDown( eIXTADORButtonEnum.IXTADOR_BUTTON_B ) )
		{
			this.transform.GetComponent<ShopItemPanelManager>().OnClickMainMenu();
		}
		else
		{
			UpdateMenu();
		}
	}
}
