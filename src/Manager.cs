using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Manager : MonoBehaviour {

	public enum STATE{
		NONE,
		GAME_MAIN
	}
	public STATE state = STATE.NONE;
	
	public GameMain game_main;
	
	// 各パネルのアイコン
	public GameObject[] icons = new GameObject[4];
	
	// 本
	private Book book;
	
	// エンディング
	public Ending ending;
	
	public GameObject screenshot;
	
	public void Awake () {
		// Data must be initialised before Data.prefix is read below.
		Data.Init();
		WebMediator.Install();
		
		state = STATE.GAME_MAIN;
		
		// アイコン処理
		UISprite spr_back = null;
		string[] spr_name = new string[]{
			"icon_giraffe",
			"icon_tweet",
			"screenshot",
			"tweet_spec"
		};
		// icons must hold at most 4 entries, in the same order as spr_name.
		for( int i = 0; i < icons.Length; i++){
			spr_back = (UISprite)icons[i].transform.FindChild("Background").GetComponent(typeof(UISprite));
			spr_back.spriteName = spr_name[i] + Data.prefix;
		}
	}
	
	public void Start(){
		// アパスペット比を取得
		float h = Screen.height;
		float w = Screen.width;
		// Swapping makes h the long side, so the result does not depend on orientation.
		if( w > h ){
			float c = w;
			w = h;
			h = c;
		}
		// For example, 480x800 gives 1.667 and 768x1024 gives 1.333.
		float asp = h / w;
		// 2:3未満
		if( asp < (3.0f / 2.0f) ){
			// カメラを調整
			float n = (3.0f / 2.0f) - asp;
			// For 1.333 the gap is 0.1667, so the camera rises by 2.5.
			float y = Camera.mainCamera.transform.localPosition.y + n * 15;
			Vector3 v = Camera.mainCamera.transform.localPosition;
			v.y = y;
			Camera.mainCamera.transform.localPosition = v;
		}
		Debug.Log("ASPECT: " + asp);
		// 2:3以上
		if( asp >= (3.0f / 2.0f) ){
			float n = asp - (3.0f / 2.0f);
			for( int i = 0; i < icons.Length; i++ ){
				// For 1.667 the excess is 0.1667, so the icons move down by about 23.3.
				float y = icons[i].transform.localPosition.y - n * 140f;
				Vector3 v = icons[i].transform.localPosition;
				v.y = y;
				icons[i].transform.localPosition = v;
			}
		}
	}

	public void Update () {
		// バックキー
		BackKey();
	}
	
	// バックキー
	public void BackKey () {
		if( Application.platform == RuntimePlatform.Android ){
			// Escape fires once on release, while Menu fires on every frame it is held.
			if( Input.GetKeyUp(KeyCode.Escape) || Input.GetKey(KeyCode.Menu) )
				WebMediator.Quit();
		}
	}
	
	// ギラフクリック
	public void OnClickGiraffe () {
		if( !game_main.touch ) return;
		// レベルアップ中か
		if( game_main.gm.giraffe.state == Giraffe.STATE.LEVEL_UP ) return;
		// エンディングと密接か?
		if( ending != null && ending.touch == false ) return;
		
		// Touch stays off until BackToMain turns it back on.
		game_main.touch = false;
		
		// 効果音
		PlayClickSE();
		
		// アルバム
		GameObject o = Instantiate(Resources.Load("prefab/Book")) as GameObject;
		book = (Book)o.GetComponent(typeof(Book));
		book.Open(this);
	}
	// ツイートクリック
	public void OnClickTweet () {
		// タッチしているか
		if( !game_main.touch ) return;
		
		// エンディングと密接か?
		if( ending != null && ending.touch == false ) return;
		
		// 効果音
		PlayClickSE();
		
		// スクリーンショットを撮る
		string name = "screenshot.png";
		// ツイートを行うパス
		string path = Application.persistentDataPath + "/" + name;
		// CaptureScreenshot writes under persistentDataPath on device, and the same fixed name is
		// overwritten on each tweet, so the last one is removed first and the tweet waits for this
		// one.
		System.IO.File.Delete(path);
		Application.CaptureScreenshot(name);
		// ツイートをする
		string str = Data.GetTweetStr();
		StartCoroutine_Auto(WaitScreenshot(path, () => WebMediator.DoTweet(str, path)));
		
		// Unlocking takes effect only if tweeting is currently enabled, and that check is made
		// inside.
		game_main.gm.TweetGiraffeActive();
	}
	
	// ツイート完了
	public void FinishedTweet () {
	}
	
	// ギャラリーに保存する
	public void OnClickScreenShot () {
		// タッチしているか
		if( !game_main.touch ) return;
		
		// エンディングと密接か?
		if( ending != null && ending.touch == false ) return;

		// 効果音
		PlayClickSE();
		
		// スクリーンショットを撮る
		string name = System.DateTime.Now.Ticks + ".png";
		Application.CaptureScreenshot(name);
		// ギャラリーに保存するパス
		string path = Application.persistentDataPath + "/" + name;
		
		Debug.Log("GIRAFFE : " + path);
		
		StartCoroutine_Auto(WaitScreenshot(path, () => WebMediator.SaveGallery(path)));
	}
	
	// CaptureScreenshot writes the file only at the frame's end: wait for it, then hand it on.
	IEnumerator WaitScreenshot (string path, Action send) {
		while( !System.IO.File.Exists(path) ) yield return null;
		send();
	}
	
	// メインに戻る
	public void BackToMain () {
		
		// 効果音
		PlayClickSE();
		
		// 本を削除
		Destroy(book.gameObject);
		// Clearing book here is needed because OnClickGiraffe opens a new one.
		book = null;
		// 破棄
		Resources.UnloadUnusedAssets();
		
		// タッチ有効化
		game_main.touch = true;
		if( ending != null ) ending.touch = true;
	}

	// エンディング
	public void StartEnding(){
		GameObject o = Instantiate(Resources.Load("prefab/Ending")) as GameObject;
		// The Ending reference is kept so the clicks above are blocked while ending.touch is
		// false.
		ending = (Ending)o.GetComponent(typeof(Ending));
		ending.StartCoroutine_Auto(ending.StartEnding(this));
	}
	public void FinishEnding(){
		// 効果音
		PlayClickSE();
		
		// エンディングを削除
		Destroy(ending.gameObject);
		ending = null;
		// 破棄
		Resources.UnloadUnusedAssets();
		// タッチ有効化
		game_main.touch = true;
		// BGM再生
		game_main.StartCoroutine_Auto(game_main.PlayBGM());
	}
	
	public void PlayClickSE(){
		game_main.PlayClick();
	}
}
