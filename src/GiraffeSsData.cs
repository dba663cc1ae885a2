/*
 * Chooses the SsAnimation each giraffe sprite plays. The clips live in static fields shared by
 * every instance: the instance whose _id equals GIRAFFE_MAIN loads them in Awake, main clips by
 * its level and sub clips always from the g_1 set. Other instances only read them. The main
 * instance plays the level clips; the others play sub clips and move and resize their collider
 * child to match each pose.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GiraffeSsData : MonoBehaviour {
	public int level;
	/// <summary>
	/// An instance counts as main only when _id equals this value; any other id needs a child named
	/// collider.
	/// </summary>
	public int GIRAFFE_MAIN = -1;
	public int _id;
	
	public Transform cldr;
	
	public SsSprite _sprite;
	
	// アニメーション
	public static object stay_1;
	public static object stay_2;
	public static object stay_3;
	public static object walk;
	public static object attack_1;
	public static object attack_2;
	public static object mix;
	public static object trans;
	
	public static object sub_stay_1;
	public static object sub_stay_2;
	public static object sub_stay_3;
	public static object sub_walk;
	public static object sub_down;
	public static object sub_damage;
	
	public static Vector3 POS_STAY_1 = new Vector3(0f, -0.5f, 0f);
	public static Vector3 SCALE_STAY_1 = new Vector3(1f, 3f, 1f);
	
	public static Vector3 POS_STAY_3 = new Vector3(0f, -1.0f, 0f);
	public static Vector3 SCALE_STAY_3 = new Vector3(1f, 2f, 1f);
	
	public static Vector3 POS_WALK = new Vector3(0f, -0.5f, 0f);
	public static Vector3 SCALE_WALK = new Vector3(1.3f, 3f, 1f);
	
	public static Vector3 POS_DOWN = new Vector3(0f, -1.8f, 0.0f);
	public static Vector3 SCALE_DOWN = new Vector3(3f, 1f, 1f);

	public void Awake () {
		_sprite = (SsSprite)transform.FindChild("sprite").gameObject.GetComponent(typeof(SsSprite));
		// ギラフ
		if( _id == GIRAFFE_MAIN ){
			SetGiraffeSsAnimation();
			// サブレベルについてはすべて読み込む
			sub_stay_1 = Resources.Load("sspj/Export/assets/g_1_stay_1_run_ssa");
			sub_stay_2 = Resources.Load("sspj/Export/assets/g_1_stay_2_run_ssa");
			sub_stay_3 = Resources.Load("sspj/Export/assets/g_1_stay_3_run_ssa");
			sub_walk = Resources.Load("sspj/Export/assets/g_1_walk_run_ssa");
			sub_down = Resources.Load("sspj/Export/assets/g_1_down_run_ssa");
			sub_damage = Resources.Load("sspj/Export/assets/g_1_damage_run_ssa");
		}
		else{
			cldr = transform.FindChild("collider").gameObject.transform;
		}
	}
	
	// ギラフのアニメーションを設定
	public void SetGiraffeSsAnimation(){
		// NULLで初期化
		stay_1 = null;
		stay_2 = null;
		stay_3 = null;
		walk = null;
		attack_1 = null;
		attack_2 = null;
		mix = null;
		trans = null;
		
		// 破棄
		Resources.UnloadUnusedAssets();
		
		// 読み込みなおし
		stay_1 = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_stay_1_run_ssa");
		// The fields are cleared before UnloadUnusedAssets so the previous level's clips can be
		// freed; the path uses level + 1, so level 0 loads g_1_*.
		stay_2 = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_stay_2_run_ssa");
		stay_3 = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_stay_3_run_ssa");
		walk = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_walk_run_ssa");
		attack_1 = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_attack_1_run_ssa");
		attack_2 = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_attack_2_run_ssa");
		mix = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_mix_run_ssa");
		trans = Resources.Load("sspj/Export/assets/g_" + (level+1) + "_trans_run_ssa");
	}

	// ギラフ待機1
	public void GetSsStay1(){
		if( _id == GIRAFFE_MAIN ){
			_sprite.Animation = (SsAnimation)stay_1;
		}
		else {
			cldr.localPosition = new Vector3(POS_STAY_1.x, POS_STAY_1.y, 0f);
			cldr.localScale = new Vector3(SCALE_STAY_1.x, SCALE_STAY_1.y, 0f);
			_sprite.Animation = (SsAnimation)sub_stay_1;
		}
		// Clearing AnimationFinished after each switch keeps a handler set for the previous clip
		// from firing on this one.
		_sprite.AnimationFinished = null;
	}
	
	// ギラフ待機2
	public void GetSsStay2(){
		// Resources.Load returns null for a missing asset, so a level without a stay_2 clip falls
		// back to stay_1.
		if( _id == GIRAFFE_MAIN ){
			// ない場合
			if( stay_2 == null ) GetSsStay1();
			else _sprite.Animation = (SsAnimation)stay_2;
		}
		else {
			cldr.localPosition = new Vector3(POS_STAY_1.x, POS_STAY_1.y, 0f);
			cldr.localScale = new Vector3(SCALE_STAY_1.x, SCALE_STAY_1.y, 0f);
			_sprite.Animation = (SsAnimation)sub_stay_2;
		}
		_sprite.AnimationFinished = null;
	}
	
	// ギラフ待機3
	public void GetSsStay3(){
		if( _id == GIRAFFE_MAIN ){
			if( stay_3 == null ){
				// どっちか～
				int stay_id = UnityEngine.Random.Range(0,2);
				if( stay_id == 0 ) GetSsStay1();
				else if( stay_id == 1 ) GetSsStay2();
			}
			else _sprite.Animation = (SsAnimation)stay_3;
		}
		else {
			cldr.localPosition = new Vector3(POS_STAY_3.x, POS_STAY_3.y, 0f);
			cldr.localScale = new Vector3(SCALE_STAY_3.x, SCALE_STAY_3.y, 0f);
			_sprite.Animation = (SsAnimation)sub_stay_3;
		}
		_sprite.AnimationFinished = null;
	}
	
	// ギラフ歩行
	public void GetSsWalk(){
		if( _id == GIRAFFE_MAIN ){
			// Levels 7 and 10 play stay_1 in place of a walk clip.
			if( level != 7 && level != 10 ) _sprite.Animation = (SsAnimation)walk;
			else _sprite.Animation = (SsAnimation)stay_1;
		}
		else {
			cldr.localPosition = new Vector3(POS_WALK.x, POS_WALK.y, 0f);
			cldr.localScale = new Vector3(SCALE_WALK.x, SCALE_WALK.y, 1f);
			_sprite.Animation = (SsAnimation)sub_walk;
		}
		_sprite.AnimationFinished = null;
	}
	public void GetSsAttack1(){
		_sprite.Animation = (SsAnimation)attack_1;
		_sprite.AnimationFinished = null;
	}
	public void GetSsAttack2(){
		_sprite.Animation = (SsAnimation)attack_2;
		_sprite.AnimationFinished = null;
	}
	public void GetSsMix(){
		_sprite.Animation = (SsAnimation)mix;
		_sprite.AnimationFinished = null;
	}
	public void GetSsTrans(){
		_sprite.Animation = (SsAnimation)trans;
		_sprite.AnimationFinished = null;
	}

	public void GetSsDamage(){
		// The collider's x and y scale go to 0 while the damage clip plays.
		cldr.localScale = new Vector3(0f, 0f, 1f);
		_sprite.Animation = (SsAnimation)sub_damage;
		_sprite.AnimationFinished = null;
	}
	public void GetSsDown(){
		// The down pose moves the collider lower and makes it a wide 3 by 1 box.
		cldr.localPosition = new Vector3(POS_DOWN.x, POS_DOWN.y, 0f);
		cldr.localScale = new Vector3(SCALE_DOWN.x, SCALE_DOWN.y, 1f);
		_sprite.Animation = (SsAnimation)sub_down;
		_sprite.AnimationFinished = null;
	}
	
	// エンディング
	public void GetSsEnding( int n ){
		Resources.UnloadUnusedAssets();
		// Clips are not cached here; e.g. n = 2 loads ending_2_run_ssa after unloading unused
		// assets.
		_sprite.Animation = (SsAnimation)Resources.Load("sspj/Export/assets/ending_" + n + "_run_ssa");
	}
}
