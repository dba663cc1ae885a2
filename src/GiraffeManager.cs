/*
 * Runs the food giraffes beside the main giraffe: indexes below TWEET_GIRAFFE_ID charge on a saved
 * timer, and the rest are tweet giraffes shown only while Data marks them on. Run restores the
 * timers from PlayerPrefs and starts the loop. Each Update then moves a food from CHARGE to ENABLE
 * once DateTime ticks pass food_time plus food_limit, and from DOWN back to ENABLE after
 * RESTORE_MAX frames. Touches, Charge and Down move foods between states, and a timed tweet window
 * lets TweetGiraffeActive summon tweet giraffes.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GiraffeManager : MonoBehaviour {
	public GameMain game_main;
	public GiraffeMain giraffe;

	public enum FOOD_STATE{
		NONE,
		CHARGE,
		ENABLE,
		DOWN
	}
	/// <summary>
	/// The five arrays are parallel and indexed by food id; Run sets foods[i]._id to i so a touched
	/// Giraffe maps back to its slot.
	/// </summary>
	public FOOD_STATE[] food_state = new FOOD_STATE[GiraffeManager.FOOD_MAX];
	public long[] food_time = new long[GiraffeManager.FOOD_MAX];
	public long[] food_limit = new long[GiraffeManager.FOOD_MAX];
	public Giraffe[] foods = new Giraffe[GiraffeManager.FOOD_MAX];
	public int[] down_count = new int[GiraffeManager.FOOD_MAX];
	
	public bool running;
	
	public Transform area_top_l;
	public Transform area_top_r;
	public Transform area_bottom;
	
	public static int CHARGE_MAX = 600000000;
	public static int CHARGE_SUB = 600000000;	
	public static int FOOD_MAX = 20;
	public static int TWEET_GIRAFFE_ID = 10;

	public static int RESTORE_MAX = 1000;
	
	/// <summary>
	/// In DateTime ticks of 100 ns, so 1200000000 is 120 seconds.
	/// </summary>
	public long TWEET_CHARGE_TIME = 1200000000;
	public long tweet_time;
	public bool tweet_enabled;
	public UISprite tweet_spec;
	
	public void Run(){
		running = true;

		// GIRAFFE 実行
		giraffe.Run();
		
		// FOOD 初期化
		for( int i = 0; i < GiraffeManager.FOOD_MAX; i++ ){
			// 時間
			var s = PlayerPrefs.GetString("FOOD_CHARGE_TIME_" + i);
			// PlayerPrefs returns an empty string for a missing key, so a food that was never
			// charged keeps food_time 0.
			if( s != "" ) food_time[i] = Convert.ToInt64(s);
			// ツイート以外か
			if( i < GiraffeManager.TWEET_GIRAFFE_ID ){
				// 初回起動か
				if( food_time[i] == 0 ) Charge(i, 1);
				// 二回目以降
				else food_state[i] = GiraffeManager.FOOD_STATE.CHARGE;
			}
			
			// 初期化
			foods[i]._id = i;
			foods[i].Stop();
			
			// 上限
			s = PlayerPrefs.GetString("FOOD_CHARGE_LIMIT_" + i);
			if( s != "" ) food_limit[i] = Convert.ToInt64(s);
			
			// ツイートギラフ
			if( i >= GiraffeManager.TWEET_GIRAFFE_ID ){
				// 初期化OFF
				if( Data.tweet_giraffe_enabled[i - GiraffeManager.TWEET_GIRAFFE_ID] != Data.YES)
					foods[i].gameObject.active = false;
				// 初期化ON
				else {
					food_state[i] = GiraffeManager.FOOD_STATE.CHARGE;
					// A start time of 0 is long past, so this food turns ENABLE on the first
					// UpdateGiraffe.
					food_time[i] = 0;
					foods[i].gameObject.active = true;
				}
			}
		}

		// ツイート可能か
		tweet_enabled = false;
		tweet_spec.color = new Color(1,1,1,0);
		tweet_time = System.DateTime.Now.Ticks + TWEET_CHARGE_TIME;

		if(Data.level >= 8)
			Camera.mainCamera.fieldOfView = 40;
		else
			Camera.mainCamera.fieldOfView = 35;
		
		// エンディング
		if( Data.ending != Data.ENDING.NONE )
			game_main.m.StartEnding();
	}
	public void Update () {
		if( running ){
			UpdateGiraffe();
			TweetIsValid();
		}
	}
	
	// ギラフの挙動
	public void UpdateGiraffe(){
		// 個数分の食品
		for( int i = 0; i < GiraffeManager.FOOD_MAX; i++ ){
			// ギラフ起動か
			if( foods[i].gameObject.active == false ) continue;
			// チャージ中か
			if( food_state[i] == GiraffeManager.FOOD_STATE.CHARGE ){
				// The break lets at most one food wake per frame; any others wait for later
				// frames.
				if( DateTime.Now.Ticks >= food_time[i] + food_limit[i] ){
					food_state[i] = GiraffeManager.FOOD_STATE.ENABLE;
					down_count[i] = 0;
					giraffe.RemoveNextAttackFood(foods[i]._id);
					foods[i].Run();
					break;
				}
			}
			// ダウン中か
			else if( food_state[i] == GiraffeManager.FOOD_STATE.DOWN ){
				// ダウンカウントを進める
				down_count[i]++;
				// Counted in frames, not time; a food in MIX is not restored until it leaves that
				// state.
				if( down_count[i] >= GiraffeManager.RESTORE_MAX && foods[i].state != Giraffe.STATE.MIX ){
					foods[i].Stop();
					food_state[i] = GiraffeManager.FOOD_STATE.ENABLE;
					down_count[i] = 0;
					giraffe.RemoveNextAttackFood(foods[i]._id);
					foods[i].Run();
				}
			}
		}
	}
	// ツイート可能かチェックする
	public void TweetIsValid(){
		// 非チャージ中
		if( !tweet_enabled ){
			if( DateTime.Now.Ticks >= tweet_time ){
				tweet_enabled = true;
				// The window stays open a quarter of the charge time (30 s), then closes for twice
				// it (240 s).
				tweet_time = DateTime.Now.Ticks + TWEET_CHARGE_TIME / 4;
				tweet_spec.color = new Color(1,1,1,1);
			}
		}
		else{
			if( DateTime.Now.Ticks >= tweet_time ){
				tweet_enabled = false;
				tweet_time = DateTime.Now.Ticks + TWEET_CHARGE_TIME * 2;
				tweet_spec.color = new Color(1,1,1,0);
			}
		}
	}
	
	// 停止処理
	public void GiraffeStop(){
		// ギラフ停止＆ギラフ消去
		for( int i = 0; i < foods.Length; i++ ){
			foods[i].Stop();
			foods[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	#region UTILITY
	// ギラフを操作する判定
	public bool TouchFoodGiraffe( GameObject food ){
		// Returns true only if the food's state allows it and Attack or Mix succeeds; CHARGE, NONE
		// or an object without a Giraffe gives false.
		Giraffe gir = (Giraffe)food.GetComponent(typeof(Giraffe));
		if( gir != null ){
			// IDを取得する
			int id = gir._id;
			// 攻撃を有効か
			if( food_state[id] == GiraffeManager.FOOD_STATE.ENABLE ){
				// アタック
				if( giraffe.Attack(foods[id]) ) return true; 
			}
			// ダウンを有効か
			else if( food_state[id] == GiraffeManager.FOOD_STATE.DOWN ){
				// ミックス
				if( giraffe.Mix(foods[id]) ) return true; 
			}
		}
		return false;
	}
	// 経験値を更新する
	public void UpdateExp(){
		int exp = Data.GIRAFFE_EXP;
		
		Data.UpdateGiraffeCount();
		
		// レベルアップ
		if( Data.CheckGaugeMax(exp) ){
			// MAXに
			game_main.exp_gauge.SetGauge(game_main.exp_gauge.max - 1, false, false);
			// On a levelling step the gauge is pinned at max - 1 and the text shows the level
			// total over itself before the experience is applied.
			game_main.exp_gauge.SetExpText(Data.LEVEL_EXP[Data.level], Data.LEVEL_EXP[Data.level]);
			// 経験値を更新
			Data.UpdateExp(exp);
			// レベルアップ
			if( Data.level < Data.LEVEL_NORMAL_MAX ) giraffe.StartCoroutine_Auto(giraffe.LevelUp());
			// エンディング
			else if( Data.ending == Data.ENDING.NONE ){
				Debug.Log("ENDING");
				game_main.m.StartEnding();
			}
		}
		// 通常
		else{
			Data.UpdateExp(exp);
			// Scales experience to gauge units, e.g. exp 50 with max 100 and LEVEL_EXP 200 gives
			// 25.
			float n = Data.exp * (game_main.exp_gauge.max * 1.0f / Data.LEVEL_EXP[Data.level]);
			game_main.exp_gauge.SetGauge((int)n, false, false);
			game_main.exp_gauge.SetExpText(Data.exp, Data.LEVEL_EXP[Data.level]);
		}
	}

	// チャージ
	public void Charge(int index, int charge_max){
		// ギラフ
		if( index < GiraffeManager.TWEET_GIRAFFE_ID ){
			food_state[index] = GiraffeManager.FOOD_STATE.CHARGE;
			food_time[index] = System.DateTime.Now.Ticks;
			// Random.Range on ints excludes its upper bound, so the wait is charge_max to
			// charge_max + CHARGE_SUB - 1 ticks; both values are saved so Run can resume it.
			food_limit[index] = charge_max + UnityEngine.Random.Range(0, GiraffeManager.CHARGE_SUB);
			PlayerPrefs.SetString ("FOOD_CHARGE_TIME_" + index, food_time[index].ToString());
			PlayerPrefs.SetString ("FOOD_CHARGE_LIMIT_" + index, food_limit[index].ToString());
			PlayerPrefs.Save();
			foods[index].Stop();
		}
		// ツイートギラフ
		else{
			// Tweet giraffes are hidden and marked NO in Data, so the next Run leaves them
			// inactive.
			food_state[index] = GiraffeManager.FOOD_STATE.DOWN;
			foods[index].gameObject.active = false;
			foods[index].Stop();
			Data.ChangeTweetGiraffe(index - GiraffeManager.TWEET_GIRAFFE_ID, Data.NO);
		}
	}
	// 食品をダウンさせる
	public void Down(int index){
		food_state[index] = GiraffeManager.FOOD_STATE.DOWN;
		// Resetting the count makes the restore wait a full RESTORE_MAX frames.
		down_count[index] = 0;
	}
	// ダウン中のギラフを取得する
	public Giraffe GetDownGiraffe(){
		for(int i = 0; i < GiraffeManager.FOOD_MAX; i++)
			if( food_state[i] == GiraffeManager.FOOD_STATE.DOWN ) return foods[i];
		return null;
	}
	// 食品ギラフの挙動を変更する
	public void FoodGiraffeEnable(bool enable){
		for( int i = 0; i < GiraffeManager.FOOD_MAX; i++ ){
			// Only ENABLE foods resume; every other food, and all of them when enable is false, is
			// stopped.
			if( enable && food_state[i] == GiraffeManager.FOOD_STATE.ENABLE ) foods[i].Run();
			else foods[i].Stop();
		}
	}
	// ギラフを停止する
	public void AllGiraffeControl(bool enable){
		for( int i = 0; i < GiraffeManager.FOOD_MAX; i++ ){
			if( enable ){
				running = true;
				foods[i].gameObject.SetActiveRecursively(true);
			}
			else{
				running = false;
				foods[i].gameObject.SetActiveRecursively(false);
			}
		}
	}
	// ツイートギラフを有効にする
	public void TweetGiraffeActive(){
		if( tweet_enabled ){
			for( int i = 0; i < GiraffeManager.FOOD_MAX; i++ ){
				if( i < GiraffeManager.TWEET_GIRAFFE_ID ){
					// チャージ中の場合はリセットする
					if(food_state[i] == GiraffeManager.FOOD_STATE.CHARGE)
						food_time[i] = 0;
				}
				else{
					// データに保存されていない場合は生成する
					if( Data.tweet_giraffe_enabled[i - GiraffeManager.TWEET_GIRAFFE_ID] == Data.NO ){
						Data.ChangeTweetGiraffe(i - GiraffeManager.TWEET_GIRAFFE_ID, Data.YES);
						food_state[i] = GiraffeManager.FOOD_STATE.CHARGE;
						food_time[i] = 0;
						foods[i].Stop();
						foods[i].gameObject.active = true;
					}
				}
			}
			tweet_enabled = false;
			// Using the window closes it at once and starts the 240-second wait.
			tweet_time = System.DateTime.Now.Ticks + TWEET_CHARGE_TIME * 2;
			tweet_spec.color = new Color(1,1,1,0);
		}
	}
	#endregion
}
