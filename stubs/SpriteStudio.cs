// Stand-in for the SpriteStudio plug-in: animations are frame ranges that a sprite steps through,
// one frame an Update, with nothing drawn.
using System;
using UnityEngine;

public enum SsAnimePlayDirection { forward, reverse }

public class SsAssetDatabase : UnityEngine.Object { }

public class SsAnimation : UnityEngine.Object
{
	// The placeholders share one frame count.
	public int frames = 30;
}

public class SsSprite : MonoBehaviour
{
	public int _animeFrame;
	public int _startAnimeFrame;
	public int _endAnimeFrame;
	public int PlayCount;
	public SsAnimePlayDirection PlayDirection = SsAnimePlayDirection.forward;
	public bool hFlip;
	public Action AnimationFinished;
	SsAnimation animation;
	bool playing;
	int plays;

	// Setting it resets the frame range to the animation's.
	public SsAnimation Animation
	{
		get { return animation; }
		set
		{
			animation = value;
			_startAnimeFrame = 0;
			_endAnimeFrame = value == null ? 0 : value.frames - 1;
			_animeFrame = 0;
		}
	}

	public void Play() { playing = true; plays = 0; }
	public bool IsPlaying() { return playing; }

	public void SetPlayDirection(SsAnimePlayDirection direction, bool keepFrame)
	{
		PlayDirection = direction;
		if (!keepFrame) _animeFrame = direction == SsAnimePlayDirection.forward ? _startAnimeFrame : _endAnimeFrame;
	}

	// Steps toward the range's end; there one play is counted and the range starts over, until
	// PlayCount plays are done (0 loops for ever).
	public void Update()
	{
		if (!playing) return;
		bool forward = PlayDirection == SsAnimePlayDirection.forward;
		int to = forward ? _endAnimeFrame : _startAnimeFrame;
		if (_animeFrame != to) _animeFrame += _animeFrame < to ? 1 : -1;
		if (_animeFrame != to) return;
		plays++;
		if (PlayCount == 0 || plays < PlayCount)
			_animeFrame = forward ? _startAnimeFrame : _endAnimeFrame;
		else
		{
			playing = false;
			if (AnimationFinished != null) AnimationFinished();
		}
	}
}
