using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game texts by key, read once from the text table Resources/Text/GameText (one "KEY&lt;tab&gt;text"
/// entry a line; empty lines and lines starting with # are skipped; \n in a text is a line break).
/// A voice line's key is also its clip name under Resources/VO/, and lines play through VOUI.
/// Numbered keys step by ten: "SHOP_INTRO" with number 2 is "SHOP_INTRO_20".
/// </summary>
public static class TextManager
{
	private static Dictionary<string, string> Texts = null;

	/// <summary>
	/// A table that is missing is tried again on the next call.
	/// </summary>
	private static Dictionary<string, string> GetTable()
	{
		if (Texts == null)
		{
			TextAsset table = (TextAsset)Resources.Load("Text/GameText", typeof(TextAsset));
			if (table == null)
			{
				Debug.LogError("TextManager: no text table Text/GameText");
				return new Dictionary<string, string>();
			}

			Texts = new Dictionary<string, string>();
			foreach (string raw_line in table.text.Split('\n'))
			{
				string line = raw_line.TrimEnd('\r');
				int tab = line.IndexOf('\t');
				if (line == string.Empty || line.StartsWith("#") || tab < 0)
					continue;

				// A repeated key keeps its last text.
				Texts[line.Substring(0, tab).Trim()] = line.Substring(tab + 1).Replace("\\n", "\n");
			}
		}

		return Texts;
	}

	/// <summary>
	/// A key not in the table gives "[ERROR] " followed by the key.
	/// </summary>
	public static string GetText(string key)
	{
		string text;
		if (GetTable().TryGetValue(key, out text))
			return text;

		return "[ERROR] " + key;
	}

	public static SpeechLine GetSpeechLine(string key)
	{
		SpeechLine line = new SpeechLine();
		line.Key = key;
		line.Text = GetText(key);
		return line;
	}

	public static List<SpeechLine> GetSpeechLine(string[] keys)
	{
		List<SpeechLine> lines = new List<SpeechLine>(keys.Length);
		foreach (string key in keys)
		{
			lines.Add(GetSpeechLine(key));
		}
		return lines;
	}

	/// <summary>
	/// The numbered lines key_start_10, key_start_20 ... up to number no.
	/// </summary>
	public static List<SpeechLine> GetSpeechLine(string key_start, int no)
	{
		List<SpeechLine> lines = new List<SpeechLine>(no);
		for (int i = 1; i <= no; ++i)
		{
			lines.Add(GetSpeechLine(NumberedKey(key_start, i)));
		}
		return lines;
	}

	public static void PlayVO(string key)
	{
		PlayLines(new SpeechLine[] { GetSpeechLine(key) });
	}

	/// <summary>
	/// Plays the lines one after another.
	/// </summary>
	public static void PlayVO(string[] keys)
	{
		PlayLines(GetSpeechLine(keys).ToArray());
	}

	/// <summary>
	/// Plays one of the keys, picked at random.
	/// </summary>
	public static void PlayVORand(string[] keys)
	{
		PlayVO(keys[Random.Range(0, keys.Length)]);
	}

	/// <summary>
	/// Plays one of the numbered lines key_start_10 ... key_start_(count*10), picked at random.
	/// </summary>
	public static void PlayVORand(string key_start, int count)
	{
		PlayVO(NumberedKey(key_start, Random.Range(1, count + 1)));
	}

	/// <summary>
	/// As PlayVORand, with the voice only: the line shows no subtitle text.
	/// </summary>
	public static void PlayVORandNoSub(string key_start, int count)
	{
		SpeechLine line = GetSpeechLine(NumberedKey(key_start, Random.Range(1, count + 1)));
		line.Text = string.Empty;
		PlayLines(new SpeechLine[] { line });
	}

	/// <summary>
	/// A random level-failed line: LC_SHIP_LEVEL_FAIL_10, _20 ... as many as the table holds.
	/// </summary>
	public static void PlayVO_LF()
	{
		PlayVORandFromTable("LC_SHIP_LEVEL_FAIL");
	}

	/// <summary>
	/// Level-completed lines by stars won: LEVEL_COMPLETION_STARn_10, _20 ... for n stars.
	/// </summary>
	public static void PlayVO_LC0()
	{
		PlayVORandFromTable("LEVEL_COMPLETION_STAR0");
	}

	public static void PlayVO_LC1()
	{
		PlayVORandFromTable("LEVEL_COMPLETION_STAR1");
	}

	public static void PlayVO_LC2()
	{
		PlayVORandFromTable("LEVEL_COMPLETION_STAR2");
	}

	public static void PlayVO_LC3()
	{
		PlayVORandFromTable("LEVEL_COMPLETION_STAR3");
	}

	/// <summary>
	/// Picks among the numbered lines of key_start that are in the table, counted from _10 up to
	/// the first missing number; plays nothing when there are none.
	/// </summary>
	private static void PlayVORandFromTable(string key_start)
	{
		int count = 0;
		while (GetTable().ContainsKey(NumberedKey(key_start, count + 1)))
		{
			count++;
		}

		if (count > 0)
		{
			PlayVORand(key_start, count);
		}
	}

	private static string NumberedKey(string key_start, int number)
	{
		return key_start + "_" + (number * 10);
	}

	/// <summary>
	/// Nothing plays when no VOUI is in the scene.
	/// </summary>
	private static void PlayLines(SpeechLine[] lines)
	{
		if (VOUI.instance != null)
		{
			VOUI.instance.PlayVO(lines);
		}
	}
}
