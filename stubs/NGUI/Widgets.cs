// Stand-in for NGUI's widgets (not the real NGUI): own code written from the game's calls.
// Nothing is drawn; a widget keeps the state the game sets and reads.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of everything NGUI draws: colour, pivot and a "changed" mark that Update clears
/// (the stand-in has no geometry to rebuild).
/// </summary>
public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Left, Center, BottomLeft }

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	Transform mTrans;
	protected bool mChanged = true;

	public Color color { get { return mColor; } set { mColor = value; mChanged = true; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; mChanged = true; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; mChanged = true; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public void MarkAsChanged() { mChanged = true; }

	/// <summary>Takes note that the widget was rebuilt.</summary>
	public void Update() { mChanged = false; }
}

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; mChanged = true; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; mChanged = true; } }
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); mChanged = true; } }
}

public class UITexture : UIWidget
{
	Material mMat;

	public Material material { get { return mMat; } set { mMat = value; mChanged = true; } }
}

/// <summary>Sprite sheet reference; the stand-in holds no sprites.</summary>
public class UIAtlas : MonoBehaviour { }

/// <summary>
/// Text widget. With no font, every glyph is taken as half the font size wide and one font size
/// high; the font size is the label's local x scale, as in NGUI. Colour codes ([RRGGBB], [-]) take
/// no width.
/// </summary>
public class UILabel : UIWidget
{
	const float GlyphWidth = 0.5f;

	string mText = "";
	int mLineWidth;

	public string text { get { return mText; } set { mText = value ?? ""; mChanged = true; } }

	/// <summary>Maximum line width in pixels; 0 means no wrapping.</summary>
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; mChanged = true; } }

	/// <summary>The text wrapped to lineWidth.</summary>
	public string processedText
	{
		get
		{
			float size = cachedTransform.localScale.x;
			if (mLineWidth <= 0 || size <= 0f) return mText;
			int max = System.Math.Max(1, (int)(mLineWidth / (size * GlyphWidth)));
			List<string> lines = new List<string>();
			foreach (string para in mText.Split('\n'))
			{
				StringBuilder line = new StringBuilder();
				foreach (string word in para.Split(' '))
				{
					string w = word;
					if (line.Length > 0 && VisibleLength(line.ToString()) + 1 + VisibleLength(w) <= max) { line.Append(' ').Append(w); continue; }
					if (line.Length > 0) { lines.Add(line.ToString()); line.Length = 0; }
					while (VisibleLength(w) > max)
					{
						int cut = CutIndex(w, max);
						lines.Add(w.Substring(0, cut));
						w = w.Substring(cut);
					}
					line.Append(w);
				}
				lines.Add(line.ToString());
			}
			return string.Join("\n", lines.ToArray());
		}
	}

	/// <summary>Size of the printed text in font-size units: (widest line, line count).</summary>
	public Vector2 relativeSize
	{
		get
		{
			if (mText.Length == 0) return Vector2.zero;
			string[] lines = processedText.Split('\n');
			int widest = 0;
			foreach (string l in lines) widest = System.Math.Max(widest, VisibleLength(l));
			return new Vector2(widest * GlyphWidth, lines.Length);
		}
	}

	static int TagLength(string s, int i)
	{
		if (s[i] != '[') return 0;
		if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') return 3;
		if (i + 7 < s.Length && s[i + 7] == ']')
		{
			for (int k = 1; k < 7; k++) if (!System.Uri.IsHexDigit(s[i + k])) return 0;
			return 8;
		}
		return 0;
	}

	static int VisibleLength(string s)
	{
		int n = 0;
		for (int i = 0; i < s.Length; i++)
		{
			int tag = TagLength(s, i);
			if (tag > 0) i += tag - 1; else n++;
		}
		return n;
	}

	/// <summary>Index in s after the first max visible characters.</summary>
	static int CutIndex(string s, int max)
	{
		int n = 0, i = 0;
		while (i < s.Length && n < max)
		{
			int tag = TagLength(s, i);
			if (tag > 0) i += tag; else { i++; n++; }
		}
		return i;
	}
}
