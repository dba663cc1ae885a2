/*
 * Follows the foods around the main giraffe: they come in, wander inside the area, are attacked
 * and knocked down when touched, are eaten for exp when touched while down, and get up after a
 * restore count. Touches queue foods in main.next_food behind main.current_food, and a full gauge
 * leads to the level-up. The tests read state through gm, main and m, and through the look and
 * saved-value output.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FeedTests : Play
{
	[Fact]
	public void Foods_come_walk_inside_the_area_and_get_up()
	{
		Launch();
		// One comes a frame, in its stay animation (or already walking off).
		HashSet<string> shown = new HashSet<string>();
		// After 12 frames of about 1/60 second, exactly TWEET_GIRAFFE_ID foods must have shown up,
		// each checked only in the first look that names it by its second word.
		for (int f = 0; f < 12; f++)
			foreach (string l in Do("wait 0.017", "look").Split('\n').Where(l => l.StartsWith("giraffe ") && !l.StartsWith("giraffe main")))
				if (shown.Add(l.Split(' ')[1])) Assert.Matches("g_1_(stay_\\d_run_ssa STAY|walk_run_ssa WALK)", l);
		Assert.Equal(GiraffeManager.TWEET_GIRAFFE_ID, shown.Count);
		bool walked = false;
		// For 300 steps of 0.1 second, at least one food must walk, and the first TWEET_GIRAFFE_ID
		// foods must stay within x -10..10 and y -16..0.
		for (int t = 0; t < 300; t++)
		{
			Do("wait 0.1");
			walked |= gm.foods.Any(f => f.state == Giraffe.STATE.WALK);
			foreach (Giraffe f in gm.foods.Take(GiraffeManager.TWEET_GIRAFFE_ID))
			{
				Vector3 p = f.transform.position;
				Assert.InRange(p.x, -10, 10);
				Assert.InRange(p.y, -16, 0);
			}
		}
		Assert.True(walked);

		Giraffe food = Down(0);
		// down_count runs at 60 a second toward RESTORE_MAX, so this wait stops 3 counts short of
		// getting up; the next 0.1 second, about 6 counts, passes that point.
		Do("wait " + (GiraffeManager.RESTORE_MAX - gm.down_count[0] - 3) / 60f);
		Assert.Equal(Giraffe.STATE.DOWN, food.state);
		Do("wait 0.1");
		Assert.Equal(GiraffeManager.FOOD_STATE.ENABLE, gm.food_state[0]);
		Assert.NotEqual(Giraffe.STATE.DOWN, food.state);
	}

	[Fact]
	public void A_touch_on_a_food_attacks_it()
	{
		Launch();
		Do("wait 0.2", "touch 240 780", "wait 0.1");
		Assert.NotEqual(Giraffe.STATE.ATTACK, main.state);
		Giraffe food = gm.foods[0];
		Touch(0);
		Assert.Equal(Giraffe.STATE.ATTACK, main.state);
		Until(() => main._sprite.Animation.name == "g_1_attack_1_run_ssa", 2);
		Assert.True(Vector3.Distance(main.transform.position, food.transform.position) < 1.5f);
		Assert.Contains("sound attack", Look());
		Until(() => food.state == Giraffe.STATE.DAMAGE, 1);
		// Knocked away from the giraffe, to the right when they stand level.
		float x = food.transform.position.x, away = main.transform.position.x > x ? -1 : 1;
		Until(() => food.state == Giraffe.STATE.DOWN, 3);
		Assert.Equal(GiraffeManager.FOOD_STATE.DOWN, gm.food_state[0]);
		Assert.Equal("g_1_down_run_ssa", food._sprite.Animation.name);
		// The knock-back must carry the food more than 0.5 units from where its damage began, on
		// the side away from the giraffe.
		Assert.True((food.transform.position.x - x) * away > 0.5f);
	}

	[Fact]
	public void A_touch_on_a_downed_food_eats_it()
	{
		// One food was eaten before.
		Launch("GIRAFFE_EXP", 3, "GIRAFFE_TOTAL_EXP", 3);
		Down(0);
		Touch(0);
		Until(() => main._sprite.Animation.name == "g_1_mix_run_ssa", 2);
		Assert.Contains("sound mix", Look());
		Until(() => gm.food_state[0] == GiraffeManager.FOOD_STATE.CHARGE, 3);
		// 3 saved before plus 3 for this food gives 6, and the eaten count goes from unset to 1.
		Assert.Equal("6", Saved("GIRAFFE_EXP"));
		Assert.Equal("6", Saved("GIRAFFE_TOTAL_EXP"));
		Assert.Equal("1", Saved("TOTAL_GIRAFFE_COUNT"));
		Assert.NotEqual("1", Saved("FOOD_CHARGE_TIME_0"));
		Assert.DoesNotContain("giraffe 0 ", Look());
		Assert.Contains("text exp_text: 6/30", Look());
		Until(() => !m.game_main.exp_gauge._sprite.IsPlaying(), 1);
		Assert.Equal(60, m.game_main.exp_gauge._sprite._animeFrame);
	}

	[Fact]
	public void Foods_touched_in_turn_are_attacked_in_turn()
	{
		Launch();
		Do("wait 0.2");
		Touch(0);
		Touch(4);
		Touch(4);
		// Food 0 is taken first and food 4 is queued once, because the repeat touch on it while it
		// still stands adds no second entry.
		Assert.Same(gm.foods[4], main.next_food[0]);
		Assert.Null(main.next_food[1]);
		Until(() => gm.food_state[0] == GiraffeManager.FOOD_STATE.DOWN && gm.food_state[4] == GiraffeManager.FOOD_STATE.DOWN, 6);

		// A downed food touched twice is queued twice; when it gets up, the food being walked to
		// stays the target and the rest of the queue stays in turn.
		Down(5);
		// With food 4 as the target, the queue reads 0, 5, 0. Once food 0 gets up, both of its
		// entries go and 5 moves to the front.
		foreach (int id in new[] { 4, 0, 5, 0 }) gm.TouchFoodGiraffe(gm.foods[id].gameObject);
		// One count short, so the single UpdateGiraffe call brings food 0 up.
		gm.down_count[0] = GiraffeManager.RESTORE_MAX - 1;
		gm.UpdateGiraffe();
		Assert.Same(gm.foods[4], main.current_food);
		Assert.Equal(new[] { gm.foods[5], null }, main.next_food.Take(2));
	}

	[Fact]
	public void A_full_gauge_levels_up()
	{
		// 27 of 30 means one food's 3 exp fills the level-0 gauge.
		Launch("GIRAFFE_EXP", 27);
		Down(0);
		Touch(0);
		Until(() => main.state == Giraffe.STATE.LEVEL_UP, 3);
		Assert.Equal("1", Saved("GIRAFFE_LEVEL"));
		Assert.Equal("1", Saved("GIRAFFE_ENABLED_1"));
		Assert.Contains("text exp_text: 30/30", Look());
		Do("click Manager OnClickGiraffe", "wait 2");
		Assert.Null(Object.FindObjectOfType(typeof(Book)));
		// During the level-up the album opens no Book, and the backdrop's red stays dimmed to 0.4
		// until the level-up ends.
		Assert.Equal(0.4f, main.back.renderer.material.color.r, 3);
		Until(() => main._sprite.Animation.name == "g_1_trans_run_ssa", 2);
		Until(() => main.state != Giraffe.STATE.LEVEL_UP, 8);
		Assert.Equal(1, main.back.renderer.material.color.r);
		string look = Look();
		Assert.Contains("giraffe main g_2_", look);
		Assert.Contains("text exp_text: 0/60", look);
		Assert.Equal(SsAnimePlayDirection.reverse, m.game_main.exp_gauge._sprite.PlayDirection);
		Until(() => m.game_main.exp_gauge._sprite._animeFrame == 0, 6);
	}
}
