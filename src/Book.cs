using System;
using UnityEngine;

/// <summary>
/// The album: one page for each unlocked level with its height and weight, and the giraffe count.
/// </summary>
[System.Serializable]
public class Book : MonoBehaviour {
	public Manager manager;
	
	// 各レベルのページ
	public TextMesh[] pages = new TextMesh[Data.LEVEL_MAX];
	// ギラフの数
	public TextMesh count_text;
	
	private InfoView info;
	
	public void Open (Manager m) {
		manager = m;
		for( int i = 0; i < Data.LEVEL_MAX; i++ ){
			// Locked levels keep their page hidden.
			pages[i].gameObject.SetActiveRecursively(Data.giraffe_enabled[i] == Data.YES);
			pages[i].text = Data.LEVEL_H[i] + "m " + Data.LEVEL_W[i] + "kg";
		}
		count_text.text = Data.total_giraffe_count.ToString();
	}
	
	// インフォ
	public void OnClickInfo () {
		GameObject g = (GameObject)Instantiate(Resources.Load("prefab/InfoView"));
		info = (InfoView)g.GetComponent(typeof(InfoView));
		info.book = this;
	}
	
	// インフォから戻る
	public void BackFromInfo () {
		Destroy(info.gameObject);
	}
}
