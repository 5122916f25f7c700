/*
 * Counts slides longer than a configured duration within one level and completes the mission after
 * SlidesRequired of them. The turn/slide event supplies a duration for each action, and the
 * handler counts the ones that qualify. It pushes progress through UpdateStatus and completes once
 * the count reaches the target, which restarts at zero each LevelStart.
 */
using UnityEngine;

public class MM_Slides : MiniMissionBase {

	private int Slides;
	private int SlidesRequired = 10;
	private float SlideTime = 0.25f;

    public MM_Slides(string ID, string title, string description, string world, int level, int slides_required, float slide_time)
    {
        this.MiniMissionID = ID.ToUpper();
        this.MiniMissionTitle = title;
        this.MiniMissionDescription = description;
        this.MiniMissionAssignedWorldLevel = level;
        this.MiniMissionAssignedWorldName = world;
        this.IsCompleted = false;
		this.Slides = 0;
		this.SlidesRequired = slides_required;
		this.SlideTime = slide_time;
		this.Init ();
		// Shows 0 of SlidesRequired before any level has run.
		this.UpdateStatus(0,this.SlidesRequired);
    }

    public override void LevelStart()
    {

        Slides = 0;
        if (IsActive)
        {
            this.RegisterEvents();
            base.LevelStart();
        }
    }

    public override void LevelEnd()
    {
        if (IsActive)
        {
			this.Save();
            this.DeRegisterEvents();
            base.LevelEnd();
        }
    }
	public override void RegisterEvents()
	{
		MiniMissionManager.eTurnSlide += new MiniMissionManager.SlideUpdateEventHandler(HandleMiniMissionManagereTurnSlide);

		base.RegisterEvents();
	}

	private void HandleMiniMissionManagereTurnSlide (float f, bool IsLeftTurn)
	{
		// Are we a valid slide
		if(f > SlideTime)
		{
			// Increment slides
			this.Slides++;
		}

		// The comparison above is strict: with SlideTime 0.25, a 0.3 slide counts but one of
		// exactly 0.25 does not. Progress is refreshed on every event, whether or not it counted.
		this.UpdateStatus(this.Slides,this.SlidesRequired);

		// Did we hit our goal
		if(Slides >= SlidesRequired)
		{
		    IsCompleted = true;
		    IsActive = false;
		    this.Save();
			this.DeRegisterEvents();
		    MiniMissionManager.MissionCompleted(this);
		}
	}

    public override void DeRegisterEvents()
    {
        MiniMissionManager.eTurnSlide -= new MiniMissionManager.SlideUpdateEventHandler(HandleMiniMissionManagereTurnSlide);
    }


}
