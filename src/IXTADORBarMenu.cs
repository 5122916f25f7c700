using UnityEngine;

public class IXTADORBarMenu : IXTADORMenuSelect
{

    // The bar that the two buttons will be standing on
    public TheBarScript BarScript;

    // This array is for the layout of the menu.
    string[] menuButtons = new string[]
    {
        "PickCharPlateGirl",
        "PickCharPlateRay"
    };

    // Use this for initialization
    public void Start()
    {

        Setup();

    }

    public void Setup()
    {

        RefreshMenuList();

        InitMenu(menuButtons.Length);
        AllowSideways = true;
        SetButtonHover(0);

    }

    public void RefreshMenuList()
    {
    }

    /// <summary>
    /// Indexes past the end are ignored. The button name is sent as a message, so BarScript must
    /// have a method with that exact name.
    /// </summary>
    override public void SetButtonHover(int no)
    {
        if (no < menuButtons.Length)
        {
            CurrentButtonPosition = no;
            this.BarScript.SendMessage(menuButtons[CurrentButtonPosition]);
        }
    }

    override public void EnterButton()
    {
    }

    // Update is called once per frame
    public void Update()
    {

        UpdateMenu();

    }

    public void HighlightCurrent()
    {
        // No bounds check here, unlike SetButtonHover.
        this.BarScript.SendMessage(menuButtons[CurrentButtonPosition]);
    }

}
