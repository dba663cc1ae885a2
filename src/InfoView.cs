/*
 * Info screen opened from either the book or the ending: buttons play the click sound through
 * whichever is set, open store pages or go back.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InfoView : MonoBehaviour {
	public Book book;
	public Ending ending;
	public UISprite alpaca_1;
	public UISprite alpaca_2;
	public UISprite b_back;
	
	// Use this for initialization
	public void Start () {
		// Each sprite name gets Data.prefix appended, as Manager does for its icons.
		alpaca_1.spriteName = "info_alpaca_1" + Data.prefix;
		alpaca_2.spriteName = "info_alpaca_2" + Data.prefix;
		b_back.spriteName = "b_back" + Data.prefix;
	}
	
	// アルパカ1
	public void OnClickAlpaca1 () {
		(book != null ? book.manager : ending.m).PlayClickSE();
		Application.OpenURL("market://details?id=com.Renlevel.Alpaka");
	}
	// アルパカ2
	public void OnClickAlpaca2 () {
		(book != null ? book.manager : ending.m).PlayClickSE();
		Application.OpenURL("market://details?id=com.Renlevel.Alpaka2");
	}
	
	// 本に戻る
	public void OnClickBack(){
		// Book is checked first, so when both are set the back action goes to the book.
		if( book != null ){
			book.manager.PlayClickSE();
			book.BackFromInfo();
		}
		else if( ending != null ){
			ending.m.PlayClickSE();
			ending.BackFromInfo();
		}
	}
	
	public void Main () {
	}
}
