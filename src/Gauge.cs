/*
 * Shows experience as a sprite animation whose frame stands for the fill level, plus a text of
 * current and needed exp. SetGauge either jumps straight to a frame or plays once toward it,
 * forward or backward, and a backward play installs a finish callback that turns the direction
 * forward again.
 */
using System;
using UnityEngine;

[Serializable]
public class Gauge : MonoBehaviour
{
	public SsAssetDatabase	_ssDataBase;
	public SsSprite			_sprite;
	public int				min;
	public int				max;
	public TextMesh			exp_text;

	public Gauge() : base()
	{
		// Default scale that GameMain uses to convert exp into a frame; SetGaugeMax leaves it
		// unchanged.
		this.max = 300;
	}

	public virtual void Start()
	{
	}

	public virtual void SetGaugeMax()
	{
	}

	public virtual void SetExpText(int exp, int exp_max)
	{
		// Tests level+1, so the text already shows "-/-" at level LEVEL_MAX-1.
		if (Data.level+1<Data.LEVEL_MAX)
		{
			exp_text.text = exp + "/" + exp_max;
		}
		else
		{
			exp_text.text = "-/-";
		}
	}

	public virtual void SetGauge(int val, bool immediate, bool reverse)
	{
		if (immediate)
		{
			_sprite._animeFrame = val;
			_sprite.AnimationFinished = null;
		}
		else
		{
			// Plays once and stops at val as the end frame.
			_sprite.PlayCount = 1;
			_sprite._endAnimeFrame = val;
			if (!reverse)
			{
				if (_sprite.PlayDirection!=SsAnimePlayDirection.forward)
				{
					_sprite.PlayDirection = SsAnimePlayDirection.forward;
				}
				_sprite.AnimationFinished = null;
				if (!_sprite.IsPlaying())
				{
					_sprite.Play();
				}
			}
			else
			{
				_sprite.SetPlayDirection(SsAnimePlayDirection.reverse, true);
				_sprite.AnimationFinished = delegate { ReverseFinished(); };
				if (!_sprite.IsPlaying())
				{
					_sprite.Play();
				}
			}
		}
	}

	public virtual void ReverseFinished()
	{
		_sprite.SetPlayDirection(SsAnimePlayDirection.forward, true);
		_sprite.AnimationFinished = null;
	}

	public virtual void Main()
	{
	}
}
