/*
 * Drives the ending from the food that sets it off, through the dialogue and the final screen, to
 * retry and a second ending in the same run, checking saved phases, sprites, sounds and text.
 * Dialogue gathers the ending lines that the look output shows until the ending takes touches. The
 * tests compare these with the first 20 entries of the ending text, flattened by Lines, and check
 * entry 20 as the credits line that comes later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndingTests : Play
{
	// Plays on until the ending's final screen, gathering the dialogue lines as look shows them.
	List<string> Dialogue()
	{
		List<string> lines = new List<string>();
		Until(() => {
			foreach (string l in Look().Split('\n').Where(l => l.StartsWith("text ending")))
			{
				string line = l.Substring(l.IndexOf(": ") + 2).TrimEnd('\r');
				// A line stays on screen over many polls, so it is kept only when it differs from
				// the last one kept; the same line coming back after a different one is kept
				// again.
				if (lines.Count == 0 || lines.Last() != line) lines.Add(line);
			}
			return m.ending.touch;
		}, 200);
		return lines;
	}

	string[] Lines(string[] desc) { return desc.Select(l => l.Replace("\n", " ")).ToArray(); }

	UISprite Icon(GameObject icon) { return (UISprite)icon.transform.FindChild("Background").GetComponent(typeof(UISprite)); }

	[Theory]
	[InlineData("en_US.UTF-8", "_en")]
	[InlineData("ja_JP.UTF-8", "")]
	public void A_full_gauge_at_the_last_level_plays_the_ending(string language, string prefix)
	{
		// 597 is 3 short of the gauge, the exp one food gives in the first turn as the feed tests
		// show. At level 10 the full gauge starts the ending.
		lang = language;
		Launch("GIRAFFE_LEVEL", 10, "GIRAFFE_EXP", 597);
		Down(0);
		Eat(0);
		Assert.Equal("1", Saved("ENDING_PHASE"));
		Ending e = m.ending;
		// A prefix of "" stands for Japanese, whose sprites carry no suffix, so the Japanese table
		// is expected; _en picks the English one.
		string[] desc = Lines(prefix == "" ? e._ending_desc : e._ending_desc_en);
		Assert.Equal(desc.Take(20), Dialogue());

		string look = Look();
		Assert.Contains("sprite icon_retry", look);
		Assert.Equal("icon_giraffe" + prefix, Icon(e.icon_giraffe).spriteName);
		Assert.Equal("icon_tweet" + prefix, Icon(e.icon_tweet).spriteName);
		Assert.Contains("sound ending_1", look);
		Assert.Equal("3", Saved("ENDING_PHASE"));
		Assert.Equal("1", Saved("GIRAFFE_ENABLED_11"));
		// The credits line, entry 20, appears between 33.5 and 34.5 seconds after this point.
		Assert.DoesNotContain(desc[20], Do("wait 33.5", "look"));
		Assert.Contains(desc[20], Do("wait 1", "look"));
	}

	[Fact]
	public void A_launch_after_the_ending_shows_the_final_screen_and_the_credits()
	{
		Launch("ENDING_PHASE", 3);
		Assert.Contains("sprite icon_retry", Do("wait 0.1", "look"));
		Assert.True(m.ending.touch);
		Assert.Equal("1", Saved("GIRAFFE_ENABLED_11"));
		Assert.Contains("text ending_2_text: " + Lines(m.ending._ending_desc_en)[20], Do("wait 35", "look"));
	}

	[Fact]
	public void Retry_asks_then_starts_a_new_turn()
	{
		Launch("ENDING_PHASE", 3);
		string look = Do("wait 0.1", "click Ending OnClickRetry", "look");
		Assert.Contains("sprite info_retry_str_en", look);
		Assert.Contains("sprite b_yes_en", look);
		Assert.Contains("sprite b_no_en", look);
		Do("click Query OnClickNo");
		Assert.Null(Object.FindObjectOfType(typeof(Query)));
		Do("click Ending OnClickRetry", "click Query OnClickYes");
		Assert.Null(Object.FindObjectOfType(typeof(Ending)));
		Assert.Equal(0, Data.level);
		Assert.Equal(0, Data.exp);
		Assert.Equal("1", Saved("GAME_TURN"));
		Assert.Equal("0", Saved("ENDING_PHASE"));
		Assert.Equal(6, Data.GIRAFFE_EXP);
		Assert.Contains("text exp_text: 0/30", Look());
		Down(0);
	}

	[Fact]
	public void A_second_ending_in_the_same_run_plays_its_dialogue()
	{
		Launch("ENDING_PHASE", 3);
		Do("wait 35", "click Ending OnClickRetry", "click Query OnClickYes");
		// Level and exp are set in memory rather than saved, so the second ending comes in the
		// same run and must replay the dialogue from its first line.
		Data.level = 10;
		Data.exp = 597;
		Down(0);
		Eat(0);
		Assert.Equal(Lines(m.ending._ending_desc_en).Take(20), Dialogue());
	}
}
