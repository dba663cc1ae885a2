/*
 * Checks what a launch reads back: level, exp, turn, unlocks, the sound setting and a refused
 * review. It also checks how screen shape and language set the camera, the icons and the sprite
 * names, and that the back and menu keys quit. Launch seeds saved values as key and value pairs,
 * and Relaunch starts again on what has been saved.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : Play
{
	[Fact]
	public void Launch_resumes_the_saved_game()
	{
		// Level 3 shows the g_4_ giraffe with a gauge of 200, and turn 1 makes a food worth 6 exp.
		Launch("GIRAFFE_LEVEL", 3, "GIRAFFE_EXP", 50, "GAME_TURN", 1, "GIRAFFE_ENABLED_2", 1);
		// The music starts at half volume and is at full volume a second later.
		Assert.Equal(0.5f, m.game_main.bgm.audio.volume);
		string look = Do("wait 1", "look");
		Assert.Contains("text exp_text: 50/200", look);
		Assert.Contains("giraffe main g_4_", look);
		Assert.Contains("sprite icon_giraffe_en", look);
		Assert.Contains("sprite tweet_spec_en (alpha 0)", look);
		Assert.Contains("sound bgm volume 1.0", look);
		Assert.Equal(6, Data.GIRAFFE_EXP);
		Assert.Equal(Data.YES, Data.giraffe_enabled[2]);
		Assert.Equal(35, Camera.main.fieldOfView);
		// 5:3 moves the icons down and leaves the camera.
		Assert.True(m.icons[0].transform.localPosition.y < 18);
		Assert.Equal(0, Camera.main.transform.position.y);
	}

	[Fact]
	public void Launch_fits_a_wider_screen_and_the_higher_levels()
	{
		// 768 by 1024 is wider than the default 480 by 800, so the camera rises 2.5 and the icons
		// keep y 18.
		width = 768;
		height = 1024;
		lang = "ja_JP.UTF-8";
		Launch("GIRAFFE_LEVEL", 8);
		Assert.Equal(2.5f, Camera.main.transform.position.y, 3);
		Assert.Equal(18, m.icons[0].transform.localPosition.y);
		Assert.Equal(40, Camera.main.fieldOfView);
		Assert.Contains("sprite icon_giraffe\n", Look().Replace("\r", ""));

		Launch("GIRAFFE_LEVEL", 12);
		Assert.Contains("text exp_text: -/-", Look());
	}

	[Fact]
	public void Sound_off_starts_no_sound_and_on_again()
	{
		Launch();
		// ChangeVolume flips the saved setting and returns true when sound is now off.
		Assert.True(Data.ChangeVolume());
		Assert.Equal("1", Saved("VOLUME_OFF"));
		Relaunch();
		// After relaunching with sound off, the screenshot, attack and eating set no clip, and no
		// music plays.
		Do("wait 1", "click Manager OnClickScreenShot");
		Down(0);
		Eat(0);
		Assert.Equal(3, Data.exp);
		// No attack, click or mix clip was ever set, and no BGM plays.
		Assert.Null(main.audio.clip);
		Assert.Null(m.game_main.audio.clip);
		Assert.False(m.game_main.bgm.audio.isPlaying);

		Assert.False(Data.ChangeVolume());
		Assert.Equal("0", Saved("VOLUME_OFF"));
		Assert.Contains("sound touch", Do("click Manager OnClickScreenShot", "look"));
	}

	[Fact]
	public void Refused_review_is_read_back()
	{
		Launch();
		Data.RefuseReview();
		Relaunch();
		Assert.Equal(Data.YES, Data.review_no);
	}

	[Fact]
	public void Back_and_menu_keys_quit()
	{
		Launch();
		Do("key Escape");
		Assert.True(Engine.quit);
		Relaunch();
		Do("key Menu");
		Assert.True(Engine.quit);
	}
}
