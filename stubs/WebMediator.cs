// Stand-in for WebMediator, the game's native plug-in on the phone: the share sheet, the gallery
// and quitting, each printing what the phone would take.
using System;
using System.IO;
using UnityEngine;

public static class WebMediator
{
	// Nothing to set up here.
	public static void Install() { }

	public static void DoTweet(string text, string imagePath)
	{
		// The image is attached as it stands now: a file not yet written fails the tweet.
		Console.WriteLine("Tweet: " + text + " [" + imagePath + ", " + File.ReadAllBytes(imagePath).Length + " bytes]");
	}

	public static void SaveGallery(string path)
	{
		string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
		Directory.CreateDirectory(gallery);
		string saved = Path.Combine(gallery, Path.GetFileName(path));
		File.Copy(path, saved, true);
		Console.WriteLine("Gallery: " + saved);
	}

	public static void Quit() { Application.Quit(); }
}
