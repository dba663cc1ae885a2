/*
 * Holds the game's progress and settings as static fields mirrored in PlayerPrefs. Init must run
 * first: it loads every saved value, computes EXP_MAX and unlocks the first giraffe. After that,
 * each mutator changes a field and writes the matching key, and all but GameRetry's turn write
 * call Save themselves. The number of completed playthroughs (game_turn) scales the experience per
 * giraffe and picks which bonus giraffe the final ending unlocks.
 */
using UnityEngine;

public static class Data {

	[System.Serializable]
	public enum ENDING {
		NONE, PHASE_1, PHASE_2, LAST
	}

	[System.NonSerializedAttribute] public static int NO = 0;
	[System.NonSerializedAttribute] public static int YES = 1;

	[System.NonSerializedAttribute] public static int TWEET_GIRAFFE = 10;
	[System.NonSerializedAttribute] public static int GIRAFFE_FOOD_MAX = 10 + TWEET_GIRAFFE;

	[System.NonSerializedAttribute] public static int LEVEL_NORMAL_MAX = 11;
	/// <summary>
	/// Gives 13 slots: indexes 0–10 are normal levels, and 11 and 12 are the bonus giraffes
	/// unlocked only by SaveEndingState. LEVEL_EXP, LEVEL_H and LEVEL_W each have 13 entries to
	/// match.
	/// </summary>
	[System.NonSerializedAttribute] public static int LEVEL_MAX = LEVEL_NORMAL_MAX + 2;

	[System.NonSerializedAttribute] public static int[] LEVEL_EXP = {30, 60, 100, 200, 400, 500, 500, 500, 600, 600, 600, 600, 600};
	/// <summary>
	/// Stays 0 until Init adds up LEVEL_EXP; one call gives 30+60+100+200+400+3×500+5×600 = 5290.
	/// </summary>
	[System.NonSerializedAttribute] public static int EXP_MAX = 0;
	[System.NonSerializedAttribute] public static int level = 0;
	[System.NonSerializedAttribute] public static int exp = 0;
	[System.NonSerializedAttribute] public static int total_exp = 0;

	[System.NonSerializedAttribute] public static int GIRAFFE_EXP = 3;

	[System.NonSerializedAttribute] public static int TOTAL_GIRAFFE_MAX = 999999;
	[System.NonSerializedAttribute] public static int total_giraffe_count = 0;

	[System.NonSerializedAttribute] public static float[] LEVEL_H = {4.2f, 6.8f, 4.3f, 8.1f, 14.9f, 11.5f, 15.1f, 13.9f, 7.5f, 7.2f, 5.4f, 3.3f, 9.1f};
	[System.NonSerializedAttribute] public static int[] LEVEL_W = {527, 631, 707, 962, 1217, 2281, 2459, 2104, 1442, 1910, 2509, 711, 1169};

	[System.NonSerializedAttribute] public static int volume_off = NO;
	[System.NonSerializedAttribute] public static int review_no = NO;

	[System.NonSerializedAttribute] public static int[] giraffe_enabled = new int[LEVEL_MAX];
	[System.NonSerializedAttribute] public static int[] tweet_giraffe_enabled = new int[TWEET_GIRAFFE];

	[System.NonSerializedAttribute] public static ENDING ending = ENDING.NONE;

	[System.NonSerializedAttribute] public static int game_turn = 0;

	[System.NonSerializedAttribute] public static string prefix = "";
	[System.NonSerializedAttribute] public static string[] INIT_DATA_STR = {"GIRAFFE_LEVEL", "GIRAFFE_EXP"};

	[System.NonSerializedAttribute] public static string TITLE_JP = "[僕きりん] ";
	[System.NonSerializedAttribute] public static string TITLE_EN = "[I am Giraffe] ";

	[System.NonSerializedAttribute] public static string APP_IOS = "iPhoneアプリ ";
	[System.NonSerializedAttribute] public static string LINK_IOS_JP = "https://apps.example/jp/app/id000000000";
	[System.NonSerializedAttribute] public static string LINK_IOS_EN = "https://apps.example/app/id000000000";
	[System.NonSerializedAttribute] public static string TAG_IOS_JP = " #bokukirin";
	[System.NonSerializedAttribute] public static string TAG_IOS_EN = " #iamgiraffe";

	[System.NonSerializedAttribute] public static string APP_ANDROID = "Androidアプリ ";
	[System.NonSerializedAttribute] public static string LINK_ANDROID = "https://play.example/store/apps/details?id=com.example.giraffe";
	[System.NonSerializedAttribute] public static string TAG_ANDROID_JP = " #bokukirin";
	[System.NonSerializedAttribute] public static string TAG_ANDROID_EN = " #iamgiraffe";

	public static void Init () {
		// Any system language other than Japanese gets the "_en" prefix.
		if(Application.systemLanguage != SystemLanguage.Japanese) prefix = "_en";

		for(int i = 0; i < LEVEL_EXP.Length; i++) {
			EXP_MAX += LEVEL_EXP[i];
		}

		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts at level 0,
		// ENDING.NONE, sound on and no giraffes unlocked before the line below.
		level = PlayerPrefs.GetInt("GIRAFFE_LEVEL");
		exp = PlayerPrefs.GetInt("GIRAFFE_EXP");
		total_exp = PlayerPrefs.GetInt("GIRAFFE_TOTAL_EXP");
		total_giraffe_count = PlayerPrefs.GetInt("TOTAL_GIRAFFE_COUNT");
		game_turn = PlayerPrefs.GetInt("GAME_TURN");
		volume_off = PlayerPrefs.GetInt("VOLUME_OFF");
		review_no = PlayerPrefs.GetInt("REVIEW_NO");
		ending = (ENDING)PlayerPrefs.GetInt("ENDING_PHASE");

		for(int i = 0; i < LEVEL_MAX; i++) {
			giraffe_enabled[i] = PlayerPrefs.GetInt("GIRAFFE_ENABLED_" + i);
		}
		for(int i = 0; i < TWEET_GIRAFFE; i++) {
			tweet_giraffe_enabled[i] = PlayerPrefs.GetInt("TWEET_GIRAFFE_ENABLED_" + i);
		}

		//set first level
		giraffe_enabled[0] = YES;

		// Doubles once from the second playthrough and again from the third, so 3 becomes 6, then
		// 12. GameRetry repeats this doubling during play so the value stays the same without a
		// restart.
		if(game_turn > 0) {
			GIRAFFE_EXP *= 2;
			if(game_turn > 1) GIRAFFE_EXP *= 2;
		}
	}

	public static void SaveEndingState(int phase) {
		ending = (ENDING)phase;
		PlayerPrefs.SetInt("ENDING_PHASE", phase);

		// Only the last ending unlocks a bonus slot, chosen by the turn's parity: an even
		// game_turn unlocks index 11 and an odd one unlocks index 12.
		if(ending == ENDING.LAST) {
			if(game_turn % 2 == 0) {
				giraffe_enabled[LEVEL_NORMAL_MAX] = YES;
				PlayerPrefs.SetInt("GIRAFFE_ENABLED_" + LEVEL_NORMAL_MAX, YES);
			}else{
				giraffe_enabled[LEVEL_NORMAL_MAX + 1] = YES;
				PlayerPrefs.SetInt("GIRAFFE_ENABLED_" + (LEVEL_NORMAL_MAX + 1), YES);
			}
		}
		PlayerPrefs.Save();
	}

	public static void RefuseReview() {
		review_no = YES;
		PlayerPrefs.SetInt("REVIEW_NO", YES);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Flips the saved flag and returns true when sound is now off.
	/// </summary>
	public static bool ChangeVolume() {
		bool st = true;
		if(volume_off == YES) {
			volume_off = NO;
			st = false;
		}else{
			volume_off = YES;
			st = true;
		}
		PlayerPrefs.SetInt("VOLUME_OFF", volume_off);
		PlayerPrefs.Save();
		return st;
	}

	/// <summary>
	/// Previews whether adding m would fill the current gauge, without changing any state. It
	/// always returns false at the top level, just as UpdateExp ignores experience there.
	/// </summary>
	public static bool CheckGaugeMax(int m) {
		if(level + 1 < LEVEL_MAX && exp + m >= LEVEL_EXP[level]) {
			return true;
		}else{
			return false;
		}
	}

	public static void ChangeTweetGiraffe(int index, int value) {
		tweet_giraffe_enabled[index] = value;
		PlayerPrefs.SetInt("TWEET_GIRAFFE_ENABLED_" + index, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Leftover experience is dropped on a level-up: at level 0 with exp 28, m = 3 gives 31 ≥ 30,
	/// so exp resets to 0 and level becomes 1. At most one level is gained per call.
	/// </summary>
	public static bool UpdateExp(int m) {
		bool up = false;

		if(level + 1 < LEVEL_MAX) {
			exp += m;

			if(exp >= LEVEL_EXP[level]) {
				exp = 0;
				level++;
				up = true;

				PlayerPrefs.SetInt("GIRAFFE_LEVEL", level);
				giraffe_enabled[level] = YES;
				PlayerPrefs.SetInt("GIRAFFE_ENABLED_" + level, YES);
			}
			PlayerPrefs.SetInt("GIRAFFE_EXP", exp);

			// total_exp is clamped so it never exceeds EXP_MAX, e.g. 5288 + 3 becomes 5290.
			if(total_exp + m <= EXP_MAX) total_exp += m;
			else total_exp = EXP_MAX;

			PlayerPrefs.SetInt("GIRAFFE_TOTAL_EXP", total_exp);

			PlayerPrefs.Save();
		}

		return up;
	}

	/// <summary>
	/// No range check is made, so l must be 0–12 to index giraffe_enabled.
	/// </summary>
	public static void SetLevel(int l) {
		level = l;
		PlayerPrefs.SetInt("GIRAFFE_LEVEL", level);
		giraffe_enabled[level] = YES;
		PlayerPrefs.SetInt("GIRAFFE_ENABLED_" + level, YES);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns 0 at the top level, where no further threshold applies.
	/// </summary>
	public static int GetNextExp() {
		if(level + 1 < LEVEL_MAX) {
			return LEVEL_EXP[level];
		}else{
			return 0;
		}
	}

	public static void UpdateGiraffeCount() {
		// Stops counting at 999999.
		if(total_giraffe_count < TOTAL_GIRAFFE_MAX) {
			total_giraffe_count++;
			PlayerPrefs.SetInt("TOTAL_GIRAFFE_COUNT", total_giraffe_count);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Starts a new playthrough but deletes only the level and exp keys. Total exp, the giraffe
	/// count, unlocked giraffes and the ending phase carry over. The turn stops increasing at 999.
	/// </summary>
	public static void GameRetry() {
		if(game_turn < 999) {
			game_turn++;
			PlayerPrefs.SetInt("GAME_TURN", game_turn);
		}

		for(int i = 0; i < INIT_DATA_STR.Length; i++) {
			PlayerPrefs.DeleteKey(INIT_DATA_STR[i]);
		}
		level = 0;
		exp = 0;

		PlayerPrefs.Save();

		if(game_turn == 1 || game_turn == 2) {
			GIRAFFE_EXP *= 2;
		}
	}

	/// <summary>
	/// Both languages share the Android link. The Japanese text adds the app label and Japanese
	/// title, and the English text uses only the English title and tag.
	/// </summary>
	public static string GetTweetStr() {
		string tweet = "";

		if(Application.systemLanguage == SystemLanguage.Japanese) tweet = APP_ANDROID + TITLE_JP + LINK_ANDROID + TAG_ANDROID_JP;
		else tweet = TITLE_EN + LINK_ANDROID + TAG_ANDROID_EN;

		Debug.Log(tweet);

		return tweet;
	}
}
