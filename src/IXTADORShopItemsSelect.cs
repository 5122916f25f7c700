using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Shop items menu selection
/// </summary>
public class IXTADORShopItemsSelect : IXTADORMenuSelect
{
	/// <summary>
	/// List of panel control scripts that are buttons
	/// </summary>
	private List<ShopItemPanelGUIControl> MenuButtons;
	
	/// <summary>
	/// Position of center of menu
	/// </summary>
	private Vector3 CenterPosition;
	
	public void Start()
	{
		Setup();
	}
	
	/// <summary>
	/// Initialize the menu on the shop item panel
	/// </summary>
	public void Setup()
	{
		// Both Start and OnEnable-free Setup make a new list, and RefreshMenuList rescans the
		// children.
		MenuButtons = new List<ShopItemPanelGUIControl>( 50 );
		CurrentButtonPosition = 0;	// a new tab's list may be shorter than the last one
		
		RefreshMenuList();
		InitMenu( MenuButtons.Count );
		SetButtonHover( 0 );
	}
	
	/// <summary>
	/// Create our list of buttons (ignore categories)
	/// </summary>
	public void RefreshMenuList()
	{
		MenuButtons.Clear();
		foreach( Transform t in this.transform )
		{
			if( t != null )
			{
				ShopItemPanelGUIControl ipgc = t.GetComponent<ShopItemPanelGUIControl>();
				if( ipgc != null && ipgc.IsCategoryHeader == false )
				{
					// NGUI's UICenterOnChild is removed so it does not fight IXTADORScrollToObject
					// over the scroll position.
					UICenterOnChild oldcentering = ipgc.GetComponent<UICenterOnChild>();
					if( oldcentering != null ) 
						UnityEngine.Object.Destroy( oldcentering );
					
					MenuButtons.Add( ipgc );
				}
			}
		}
	}
	
	/// <summary>
	/// Call entry updates
	/// </summary>
	/// <param name="no"></param>
	public override void SetButtonHover( int no )
	{
		if( no < MenuButtons.Count )
		{
			MenuButtons[CurrentButtonPosition].SendMessage( "OnHover", false );
			CurrentButtonPosition = no;
			MenuButtons[CurrentButtonPosition].SendMessage( "OnHover", true );
			
			Vector3 absolute = MenuButtons[CurrentButtonPosition].transform.localPosition;
			// Each hover change scrolls the list so the selected item sits 200 units off the panel
			// centre; this needs a IXTADORScrollToObject on the same object.
			this.GetComponent<IXTADORScrollToObject>().Recenter( MenuButtons[CurrentButtonPosition].gameObject, 200.0f );
		}
	}
	
	/// <summary>
	/// Called from parent when the matching button is pushed
	/// </summary>
	public override void EnterButton()
	{
	}
	
	/// <summary>
	/// Process only the shop items section
	/// </summary>
	public void Update()
	{
		UpdateMenu();
	}
	
	/// <summary>
	/// Race condition fix - call this when hovering...
	/// </summary>
	public void HighlightCurrent()
	{
		MenuButtons[CurrentButtonPosition].SendMessage( "OnHover", true );
	}
}
