/*
 * Displays a dialogue line in an animated on-screen bubble, splitting the text at [NL] markers
 * into segments that replace each other over the line's duration. Activate tweens the bubble in
 * and must come before SetText, which is ignored otherwise. Update relays out the bubble each
 * frame, and once the duration passes or the bubble is clicked, FinishLine marks the line done and
 * calls OnFinishLine with whether it was skipped. Deactivate tweens the bubble out and hides the
 * UI root when the tween ends.
 */
#region USINGS
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

#endregion USINGS

public class SpeechBubble : ManualSingleton<SpeechBubble>
{
    public delegate void FinishLineCallback(bool skip);
    public delegate void SkipLineCallback();

	#region PROPERTIES
	public Transform TransitionStartPos;
	public Transform TransitionEndPos;
	public float TransitionDuration = 0.5f;

    public FinishLineCallback OnFinishLine;
    public SkipLineCallback OnSkipAllLines;
	protected float AccumulatedScroll;

	public GameObject TransitionRoot;

	public float SkipButtonWidth = 80;

	public float ScrollGranularity = 60;

	public float Border = 16;
    public bool Scrollable = true;
	public float ScrollPauseDuration = 0.3f;

	public Transform BottomRightAnchor;
	public UIPanel LabelClippingPanel;
	public UILabel Label;
	public UISlicedSprite BubbleSprite;
	public UISlicedSprite ControlBackground;
	public UIAnchor BubbleAnchor;

	public GameObject RootOfUI;
    public GameObject RootOfSubtitles;
	public float ScrollHeight = 60;

	public bool TypewriterMode = false;

    private bool Activated = false;
	private bool Deactivating = false;

    private string Text = string.Empty;
    private float ScrollDuration = 0f;
    private float ScrollSpeed = 0f;
    private Vector3 LabelStartPos;

    protected bool _ShowIcon = false;
    
	public UITexture Icon;
	private float CurrentCharIndex = 0;

	public Color BackgroundColor = Color.black;

	protected bool _TopOfScreen = false;

	public bool TopOfScreen
	{
		get
		{
			return _TopOfScreen;
		}

		set
		{
			// Layout is redone only when the value actually changes.
			if(_TopOfScreen != value)
			{
				_TopOfScreen = value;
				RecalculatePositions();
			}
		}
	}
	#endregion PROPERTIES

	private float StartTime;
    private float DisplayDuration = 0.0f;

    /// <summary>
    /// One text segment and the fraction of the line's duration after which it replaces the label
    /// text.
    /// </summary>
    protected class DisplayLine
    {
        public string Text;
        public float ActivationPercentage;
    }

    private bool Finished = false;
    protected List<DisplayLine> DisplayLines;


	#region METHODS

	#region display_speech_methods
	public void Start()
	{
		RootOfUI.SetActiveRecursively(false);
        LabelStartPos = Label.transform.localPosition;
	}

	public void Activate()
	{
		// Clearing this first means an Activate during the out-tween stops OnTransitionedOut from
		// hiding the UI.
		Deactivating = false;

		if(!Activated)
		{
			RootOfUI.SetActiveRecursively(true);
			// Subtitles are shown only if the player profile enables them.
			RootOfSubtitles.SetActiveRecursively(PlayerProfile.I().ShowSubtitles);
			RecalculatePositions();

			TweenTransform.Begin(TransitionRoot,TransitionDuration,TransitionStartPos,TransitionEndPos);
			Activated = true;

			IXTADORButtonMessage.SetActiveButtonGroup("SystemSpeechBubble");
		}
	}

	public void Deactivate()
	{
		if(Activated)
		{
			Deactivating = true;

			Activated = false;

			TweenTransform ttrans = TweenTransform.Begin(TransitionRoot,TransitionDuration,TransitionStartPos);
			ttrans.onFinished = OnTransitionedOut;

			IXTADORButtonMessage.RemoveActiveButtonGroup();
		}
	}

	public void OnTransitionedOut(UITweener tween)
	{
		tween.onFinished -= OnTransitionedOut;

		// Hiding is skipped if Activate was called again before the tween finished.
		if(Deactivating)
		{
			Deactivating = false;

			RootOfUI.SetActiveRecursively(false);
		}
	}

	public void SetText(string text)
	{
		// A zero duration makes Update finish the line on its first frame, since Time.time is
		// never below StartTime.
		SetText(text,0.0f);
	}

	public void SetIconMaterial(Material mat)
	{
		Icon.material = mat;
	}

	public void SetText(string text, float duration)
	{
		// Text set while the bubble is not activated is discarded.
		if(Activated)
		{
			Label.transform.localPosition = LabelStartPos;
			AccumulatedScroll = 0;
			Finished = false;
			CurrentCharIndex = 0;
			StartTime = Time.time;
            Text = text;
            DisplayDuration = duration;
			DisplayLines = SplitIntoLines(text);

			if(DisplayLines.Count > 0)
			{
				// The first segment shows at once, and Update swaps in later ones as their
				// fractions are passed.
				Label.text = DisplayLines[0].Text;
			}
			else
			{
				Label.text = string.Empty;
			}

            ScrollDuration = 0.0f;
		}
	}

	#endregion

	#region backend_methods
	public void Update()
	{
        RecalculateLabel();

        Rescale();

		BubbleSprite.color = BackgroundColor;

        if (!Finished)
        {			
            if (DisplayLines != null)
            {
                // Progress is elapsed time over duration; for a 4 second line at 2 seconds it is
                // 0.5, which shows the last segment whose fraction is below that.
                if (Time.time < StartTime + DisplayDuration)
                {
                    float speech_progress = (Time.time - StartTime) / DisplayDuration;

                    foreach (DisplayLine e in DisplayLines)
                    {
                        if (speech_progress > e.ActivationPercentage)
                        {
                            Label.text = e.Text;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Passed segments are dropped so the loop always starts from the next unshown
                    // one.
                    DisplayLines.RemoveAll(delegate(DisplayLine e)
                    {
                        return (e.ActivationPercentage < speech_progress);
                    });
                   
                }
                else
                {
                    // FinishLine sets Finished, so this branch runs only once per line.
                    FinishLine(false);
                }
            }
        }
	}

	private void RecalculatePositions()
	{
		Vector3 labelpos = LabelClippingPanel.transform.localPosition;
		labelpos.x = Border;
		labelpos.y = -Border;

		LabelClippingPanel.transform.localPosition = labelpos;

		if(TopOfScreen)
		{
			BubbleSprite.pivot = UIWidget.Pivot.TopLeft;
			BubbleAnchor.side = UIAnchor.Side.TopLeft;
		}
		else
		{
			BubbleSprite.pivot = UIWidget.Pivot.BottomLeft;
			BubbleAnchor.side = UIAnchor.Side.BottomLeft;
		}

		RecalculateLabel();
	}

	/// <summary>
	/// Derives the label width from the bubble width minus the panel's left offset and Border; with
	/// a width of 400 and a Border of 16 that is 368. In scrolling mode the clip range is set to
	/// that width and centred at half of it, so clipping starts at the panel's left edge.
	/// </summary>
	private void RecalculateLabel()
	{
		Vector3 bs = BubbleSprite.transform.localScale;

		Label.lineWidth = (int)(bs.x - LabelClippingPanel.transform.localPosition.x - Border);

        if (Scrollable)
        {
            Vector4 clipRange = LabelClippingPanel.clipRange;

            clipRange.z = Label.lineWidth;
            clipRange.x = Label.lineWidth / 2f;

            LabelClippingPanel.clipRange = clipRange;
        }
	}

	/// <summary>
	/// Sets the bubble width to the bottom-right anchor's x less SkipButtonWidth, leaving room for
	/// the skip button. The height comes either from the rendered label size or from ScrollHeight.
	/// </summary>
	public void Rescale()
	{
		RecalculatePositions();

		Vector3 bubbleScale = BubbleSprite.transform.localPosition;

		Vector3 scale = BubbleSprite.transform.localScale;
		scale.x = BottomRightAnchor.transform.localPosition.x - SkipButtonWidth;

		// Non-scrolling case
		if(!Scrollable)
		{
			string full_text = Label.processedText;

			Vector2 region = Vector2.Scale(Label.relativeSize,
				new Vector2(Label.transform.localScale.x,Label.transform.localScale.y));
			region.x += Border * 2;
			region.y += Border * 2;

			scale.y = region.y + Label.transform.position.y * 2;

			BubbleSprite.transform.localScale = scale;
		}
		// Scrolling case
		else
		{
			// With a ScrollHeight of 60 and a Border of 16 the bubble is 92 high.
			scale.y = ScrollHeight + Border * 2;

			BubbleSprite.transform.localScale = scale;

			// resize the clipping panel to its scroll height property
			Vector4 clipRange = LabelClippingPanel.clipRange;
			clipRange.w = ScrollHeight;
			// Centring at minus half the height makes the clip area extend downward from the
			// panel's origin.
			clipRange.y = -ScrollHeight / 2;

			LabelClippingPanel.clipRange = clipRange;
		}
	}

	public void FinishLine(bool skipped)
	{
		// This is set before the callback, so a handler that calls SetText for the next line
		// leaves that new line running.
		Finished = true;
		if(OnFinishLine != null)
		{
			OnFinishLine(skipped);
		}
	}

	#region ui_events
	// user clicked on speechbubble
	public void OnSpeechBubbleClicked(GameObject button)
	{
		FinishLine(true);
	}

	public void OnSkipButtonClicked(GameObject button)
	{

	}
	#endregion
	#endregion
	#endregion

    /// <summary>
    /// Splits the text at each [NL] marker and gives each segment the fraction of the marker-free
    /// text that comes before it; for Hello[NL]World, Hello starts at 0 and World at 5/10 = 0.5.
    /// Empty pieces, such as the one between two adjacent markers, are joined to the next piece.
    /// </summary>
    protected List<DisplayLine> SplitIntoLines(string line)
    {
        int split_char_point = 0;

		string regularExpression = @"\[NL\]";
        Regex r = new Regex(regularExpression);

        string raw_text = line;

        string raw_text_clean = r.Replace(line, string.Empty);

        List<DisplayLine> lines = new List<DisplayLine>();
        string[] parts = r.Split(line);
        string cur = string.Empty;
        string actual = string.Empty;

        foreach (string s in parts)
        {
            cur += s;
            if (cur.Length > split_char_point)
            {
                DisplayLine line_container = new DisplayLine();
                line_container.Text = cur;
                if (actual.Length > 0)
                {
                    line_container.ActivationPercentage = (float)actual.Length / (float)raw_text_clean.Length;
                }
                else
                {
                    line_container.ActivationPercentage = 0.0f;
                }
                lines.Add(line_container);
                actual += cur;
                cur = string.Empty;
            }
        }

        if (cur.Length > 0)
        {
            DisplayLine line_container = new DisplayLine();
            line_container.Text = cur;
            if (actual.Length > 0)
            {
                line_container.ActivationPercentage = raw_text_clean.Length / actual.Length;
            }
            else
            {
                line_container.ActivationPercentage = 0.0f;
            }
            lines.Add(line_container);
        }
        return lines;
    }
}
