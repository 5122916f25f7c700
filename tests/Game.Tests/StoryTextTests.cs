/*
 * Checks that mini mission titles and descriptions come from the text table file, read directly
 * here for comparison, and that a mission with no text gets an error marker built from its
 * upper-cased ID.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class StoryTextTests : GameTest
{
	[Fact]
	public void ChallengeTitlesComeFromTheTextTableAndAMissingKeyGivesError()
	{
		// Takes the text after the key and its tab; Single fails if the key is missing or
		// repeated.
		string Table(string key) => File.ReadAllLines(Path.Combine(Host.ResourcesRoot, "Text/GameText.txt"))
			.Single(l => l.StartsWith(key + "\t")).Substring(key.Length + 1);

		MiniMissionManager.Init();
		string[] titles = Array.ConvertAll(MiniMissionManager.GetMissionsForLevel("Forest", 1), m => m.Title);
		Assert.Equal(new[] { Table("MM_1_TITLE"), Table("MM_2_TITLE"), Table("MM_3_TITLE") }, titles);
		Assert.StartsWith(Table("MM_1_DESC"), MiniMissionManager.GetMissionsForLevel("Forest", 1)[0].Description);

		var lost = new MM_NoCatch("mm_nope", string.Empty, string.Empty, "Forest", 15, 20f, string.Empty);
		Assert.Equal("[ERROR] MM_NOPE_TITLE", lost.Title);
		Assert.StartsWith("[ERROR]", lost.Description);
	}
}
