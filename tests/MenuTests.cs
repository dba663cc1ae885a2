using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void A_tweet_shares_a_screenshot_and_when_lit_brings_the_tweet_giraffes()
	{
		// Food 0 still charges.
		Launch("FOOD_CHARGE_TIME_0", DateTime.Now.Ticks.ToString(), "FOOD_CHARGE_LIMIT_0", "600000000");
		// The tweet goes out only once the screenshot file exists, because the tweet reads that
		// file and a missing one would make it fail.
		string printed = Do("wait 0.2", "click Manager OnClickTweet", "wait 0.1");
		// The English tweet joins title, Android link and English tag; the Japanese one, in the
		// next test, puts APP_ANDROID first.
		Assert.Contains("Tweet: " + Data.TITLE_EN + Data.LINK_ANDROID + Data.TAG_ANDROID_EN + " [" + Path.Combine(folder, "screenshot.png") + ", ", printed);
		Assert.True(File.Exists(Path.Combine(folder, "screenshot.png")));
		Assert.Null(Saved("TWEET_GIRAFFE_ENABLED_0"));
		Assert.DoesNotContain("giraffe 0 ", Look());

		// Clearing tweet_time lights the tweet hint, which is then drawn without alpha 0; only a
		// tweet while it is lit unlocks the TWEET_GIRAFFE giraffes.
		gm.tweet_time = 0;
		Assert.Contains("sprite tweet_spec_en\n", Do("wait 0.02", "look").Replace("\r", ""));
		// The second tweet waits for its own screenshot rather than sending the first one's.
		Assert.DoesNotContain("Tweet:", Do("click Manager OnClickTweet"));
		Assert.Contains("Tweet:", Do("wait 0.3"));
		for (int i = 0; i < Data.TWEET_GIRAFFE; i++) Assert.Equal("1", Saved("TWEET_GIRAFFE_ENABLED_" + i));
		string look = Look();
		// Every food from 0 to FOOD_MAX - 1 shows now, food 0 too despite its charge, and the hint
		// goes dark again.
		for (int i = 0; i < GiraffeManager.FOOD_MAX; i++) Assert.Contains("giraffe " + i + " ", look);
		Assert.Contains("sprite tweet_spec_en (alpha 0)", look);
	}

	[Fact]
	public void A_tweet_speaks_the_system_language_and_waits_for_the_album()
	{
		lang = "ja_JP.UTF-8";
		Launch();
		Assert.Contains("Tweet: " + Data.APP_ANDROID + Data.TITLE_JP + Data.LINK_ANDROID + Data.TAG_ANDROID_JP + " [", Do("click Manager OnClickTweet", "wait 0.1"));
		Do("click Manager OnClickGiraffe");
		// While the album is open, a tweet sends nothing.
		Assert.DoesNotContain("Tweet:", Do("click Manager OnClickTweet", "wait 0.1"));
	}

	[Fact]
	public void A_screenshot_lands_in_the_gallery()
	{
		Launch();
		string printed = Do("click Manager OnClickScreenShot", "wait 0.1");
		string saved = printed.Substring(printed.IndexOf("Gallery: ") + 9).Trim();
		Assert.Equal(Path.Combine(folder, "Gallery"), Path.GetDirectoryName(saved));
		Assert.True(File.Exists(saved));
	}

	[Fact]
	public void The_album_shows_the_unlocked_levels_over_a_stopped_game()
	{
		Launch("GIRAFFE_ENABLED_2", 1, "TOTAL_GIRAFFE_COUNT", 7);
		string look = Do("wait 0.2", "click Manager OnClickGiraffe", "look");
		Assert.Contains("text page_1: 4.2m 527kg", look);
		Assert.Contains("text page_3: 4.3m 707kg", look);
		Assert.DoesNotContain("page_2", look);
		Assert.Contains("text count_text: 7", look);
		// Over the open album, screenshots and food touches are ignored.
		Assert.DoesNotContain("Gallery:", Do("click Manager OnClickScreenShot", "wait 0.1"));
		Touch(0);
		Assert.NotEqual(Giraffe.STATE.ATTACK, main.state);

		Do("click Manager BackToMain");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Book)));
		Down(0);

		// Over the ending, the album takes touches away from the ending, and closing it gives them
		// back.
		Launch("ENDING_PHASE", 3);
		Do("wait 0.1", "click Ending OnClickGiraffe");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(Book)));
		Assert.False(m.ending.touch);
		Do("click Manager BackToMain");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Book)));
		Assert.True(m.ending.touch);
	}

	[Fact]
	public void The_info_view_opens_the_stores_and_returns()
	{
		Launch();
		string look = Do("click Manager OnClickGiraffe", "click Book OnClickInfo", "look");
		Assert.Contains("sprite info_alpaca_1_en", look);
		Assert.Contains("sprite info_alpaca_2_en", look);
		Assert.Contains("sprite b_back_en", look);
		// Each alpaca button opens its own store address; the ending's alpaca button leads to the
		// same view, whose first link must match.
		string store1 = Store(Do("click InfoView OnClickAlpaca1"));
		Assert.NotEqual(store1, Store(Do("click InfoView OnClickAlpaca2")));
		Do("click InfoView OnClickBack");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(InfoView)));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(Book)));

		Launch("ENDING_PHASE", 3);
		Do("wait 0.1", "click Ending OnClickAlpaca");
		Assert.Equal(store1, Store(Do("click InfoView OnClickAlpaca1")));
		Do("click InfoView OnClickBack", "click Ending OnClickRetry");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(InfoView)));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(Query)));
	}

	// The store address that a button opened.
	static string Store(string printed) => Assert.Single(printed.Replace("\r", "").Split('\n'), line => line.StartsWith("OpenURL: market://details?id="));
}
