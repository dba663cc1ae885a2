/*
 * Runs the main play scene. Start fades in the background music, fills the experience gauge from
 * the saved exp and level, and starts the giraffe manager with food giraffes enabled. Only then
 * does it let touches through. Each frame while that holds and no ending is set, a pressed or held
 * mouse button is raycast from the main camera, and hits on giraffes go to the manager. Sound
 * effects share this object's AudioSource, while music plays on the separate bgm object, whose
 * volume the coroutines step up or down.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class GameMain : GameAbstruct
{
	public bool							running = false;

	public GiraffeManager				gm;
	public Manager						m;
	public AudioClip					clip_mix;
	public AudioClip					clip_touch;
	public GameObject					bgm;
	public Gauge						exp_gauge;

	public bool							touch = false;

	public GameMain() : base()
	{
	}

	public virtual void Start()
	{
		StartCoroutine(PlayBGM());
		exp_gauge.SetGaugeMax();
		// Turns exp into gauge units, and the 1.0f forces float division: with max 300, a level
		// needing 200 exp and exp 50, the gauge gets 50*1.5 = 75.
		float lex = Data.exp*(exp_gauge.max*1.0f/Data.LEVEL_EXP[Data.level]);
		exp_gauge.SetGauge((int)lex, false, false);
		exp_gauge.SetExpText(Data.exp, Data.LEVEL_EXP[Data.level]);
		gm.Run();
		gm.FoodGiraffeEnable(true);
		// Set last, so Update forwards no touches until the gauge and the manager are set up.
		running = true;
		touch = true;
	}

	public virtual void Update()
	{
		if (running && touch && Data.ending == Data.ENDING.NONE)
		{
			TouchEvent();
		}
	}

	public virtual void TouchEvent()
	{
		GameObject obj = null;
		// The held check makes every frame with the button down count, so a held touch keeps
		// hitting giraffes.
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
		{
			Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			obj = base.GetRaycastObj(Camera.main, pos);
			// The raycast hits a child object, and the giraffe is its parent, recognised by the
			// name "giraffe"; touches stop once level reaches LEVEL_MAX.
			if (obj != null && Data.level<Data.LEVEL_MAX && obj.transform.parent.gameObject.name=="giraffe")
			{
				gm.TouchFoodGiraffe(obj.transform.parent.gameObject);
			}
		}
	}

	public virtual void PlayMix()
	{
		if (Data.volume_off==Data.NO)
		{
			// When the clip is already loaded it is only started if idle, so repeated calls don't
			// restart it; otherwise the current effect is cut off and the clip is swapped.
			if (audio.clip==clip_mix)
			{
				if (!audio.isPlaying)
				{
					audio.Play();
				}
			}
			else
			{
				audio.Stop();
				audio.clip = clip_mix;
				audio.Play();
			}
		}
	}

	public virtual void PlayClick()
	{
		if (Data.volume_off==Data.NO)
		{
			if (audio.clip==clip_touch)
			{
				if (!audio.isPlaying)
				{
					audio.Play();
				}
			}
			else
			{
				audio.Stop();
				audio.clip = clip_touch;
				audio.Play();
			}
		}
	}

	/// <summary>
	/// Fades in over five 0.1 s steps from 0.5 to 1.0; with volume off the music is never started.
	/// </summary>
	public virtual IEnumerator PlayBGM()
	{
		if (Data.volume_off==Data.NO)
		{
			bgm.audio.volume = 0.5f;
			bgm.audio.Play();
			yield return new WaitForSeconds(0.1f);
			bgm.audio.volume = 0.6f;
			yield return new WaitForSeconds(0.1f);
			bgm.audio.volume = 0.7f;
			yield return new WaitForSeconds(0.1f);
			bgm.audio.volume = 0.8f;
			yield return new WaitForSeconds(0.1f);
			bgm.audio.volume = 0.9f;
			yield return new WaitForSeconds(0.1f);
			bgm.audio.volume = 1.0f;
		}
	}

	/// <summary>
	/// Fades out from 0.9 to 0.1 over about 0.9 s, stops, then restores 1.0 so a later ReplayBGM
	/// plays at full volume; it runs whatever the volume_off setting is.
	/// </summary>
	public virtual IEnumerator StopBGM()
	{
		bgm.audio.volume = 0.9f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.8f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.7f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.6f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.5f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.4f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.3f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.2f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.volume = 0.1f;
		yield return new WaitForSeconds(0.1f);
		bgm.audio.Stop();
		bgm.audio.volume = 1.0f;
	}

	/// <summary>
	/// Pause keeps the playback position, and ReplayBGM resumes from it.
	/// </summary>
	public virtual void PauseBGM()
	{
		bgm.audio.Pause();
	}

	public virtual void ReplayBGM()
	{
		bgm.audio.Play();
	}
}
