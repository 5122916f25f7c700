/*
 * Sets up one level button on the mission-select screen. SetLabel stores the level and world,
 * shows the number, colours up to three stars by rating, and shows tutorial guide lines for levels
 * 1 to 3. Clicking selects the world and level, opens the load screen and asks the parent
 * MissionSelectMenu, if there is one, to clear its labels. IXTADOR hover moves the button forward
 * and enlarges its shadow.
 */
using UnityEngine;

public class MissionLabelScript : MonoBehaviour
{
    public string WorldName;    
    public int Level;
    public int CompletionRating;
    public UILabel LevelLabel;
    public UISprite Star1;
    public UISprite Star2;
    public UISprite Star3;

	public GameObject LineLeft;
	public GameObject LineRight;
	public GameObject LineMiddle;
	public GameObject TutorialText;
	
	public GameObject IXTADORHover;
	
    public bool IsLocked;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
	
	private void UpdateTutorialBits()
	{
		// Only LineLeft is checked, and a label without it is treated as having no tutorial
		// elements. Levels 1, 2 and 3 each show the middle line plus, respectively, the right
		// line, the text or the left line; any other level shows none.
		if (LineLeft == null)
		{
			return;
		}
		
		LineLeft.SetActive(false);
		LineRight.SetActive(false);
		LineMiddle.SetActive(false);
		TutorialText.SetActive(false);
		
		if (Level == 1)
		{
			LineMiddle.SetActive(true);
			LineRight.SetActive(true);
		}
		else if (Level == 2)
		{
			LineMiddle.SetActive(true);
			TutorialText.SetActive(true);
		}
		else if (Level == 3)
		{
			LineMiddle.SetActive(true);
			LineLeft.SetActive(true);
		}
	}
	
	public void OnEnable()
	{
		// Run on enable as well as in SetLabel, so the guide lines match Level whichever of the
		// two happens last.
		UpdateTutorialBits();
	}

    public void SetLabel(int level_no, int rating, string world)
    {
        Level = level_no;
        LevelLabel.text = "" + level_no;
        WorldName = world;

        // Locked labels keep their previous rating and star colours. Otherwise all three stars
        // start grey and the checks cascade, so a rating of 2 lights stars 1 and 2 and leaves star
        // 3 grey.
        if (!IsLocked)
        {
            CompletionRating = rating;

            Star1.color = new Color(70.0f / 255.0f, 70.0f / 255.0f, 70.0f / 255.0f);
            Star2.color = new Color(70.0f / 255.0f, 70.0f / 255.0f, 70.0f / 255.0f);
            Star3.color = new Color(70.0f / 255.0f, 70.0f / 255.0f, 70.0f / 255.0f);

            if (CompletionRating >= 1)
            {
                Star1.color = new Color(1f, 0.8235294f, 0f); // FFD200
            }
            if (CompletionRating >= 2)
            {
                Star2.color = new Color(1f, 0.8235294f, 0f); // FFD200
            }
            if (CompletionRating >= 3)
            {
                Star3.color = new Color(1f, 0.8235294f, 0f); // FFD200
            }

            Star1.MarkAsChanged();
            Star2.MarkAsChanged();
            Star3.MarkAsChanged();
        }
		
		UpdateTutorialBits();
    }

    public void OnClick()
    {
        WorldManager.SetCurrentWorld(WorldName);
	    WorldManager.LoadLevel(Level);
        LoadLevelScreen.I().ShowLoadLevelScreen();

        MissionSelectMenu msm = transform.parent.GetComponent<MissionSelectMenu>();
        if (msm != null)
        {
            msm.ClearMissionLabels();
        }
    }

    public void OnIXTADORHover(bool is_hover)
    {
        if (is_hover)
        {
            // The 0.5 z shift on hover is undone on un-hover, so the two calls must alternate or
            // the button drifts in depth.
            Vector3 holder = gameObject.transform.localPosition;
            holder.z -= 0.5f;
            gameObject.transform.localPosition = holder;
            gameObject.transform.Find("Sprite (GUI_border_shadow)").localScale = new Vector3(9.0f, 9.0f, 1.0f);
            IXTADORHover.SetActive(true);
        }
        else
        {
            Vector3 holder = gameObject.transform.localPosition;
            holder.z += 0.5f;
            gameObject.transform.localPosition = holder;
            gameObject.transform.Find("Sprite (GUI_border_shadow)").localScale = new Vector3(7.0f, 7.0f, 1.0f);
            IXTADORHover.SetActive(false);
        }
    }
}
