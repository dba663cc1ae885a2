/*
 * A giraffe sprite driven by a state machine: while running, Update sends each frame to the stay,
 * walk or damage handler by state. Staying randomly changes the idle pose or starts a walk to a
 * random point inside the manager's area. Walking moves at a speed set by level and returns to
 * staying near the target. Damage pushes the giraffe away from the manager's main giraffe, then
 * SetDown reports it down to the manager. Depth z is kept tied to y through GetZ, and the attack,
 * mix, level-up and ending members are empty here.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Giraffe : GiraffeSsData
{
	[Serializable]
	public enum STATE
	{
		NONE,
		STAY,
		WALK,
		ATTACK,
		DAMAGE,
		MIX,
		DOWN,
		LEVEL_UP,
		ENDING,
		MAX,
	}

	public GiraffeManager				gm;
	public GameObject					pos_base;
	public AudioClip					clip_attack;
	public AudioClip					clip_pull;

	public Giraffe.STATE				state = STATE.NONE;
	public Vector3						target;

	public bool							running = false;

	[NonSerialized]
	public static int[]					WALK_SPEED = new int[]{2, 4, 6, 3, 4, 2, 3, 4, 4, 3, 2, 2, 2};
	[NonSerialized]
	public static float[]				ATTACK_STOP_TIME = new float[]{0.2f, 0.2f, 0.2f, 0.4f, 0.5f, 0.2f, 0.2f, 0.3f, 0.3f, 0.2f, 0.2f, 0.2f, 0.2f};
	[NonSerialized]
	public static float[]				MIX_STOP_TIME = new float[]{0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 1.0f, 1.0f, 0.6f, 0.5f, 0.5f};
	[NonSerialized]
	public static float[]				DAMAGE_STOP_TIME = new float[]{0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.3f, 0.5f, 0.6f, 0.0f, 0.0f, 0.0f};
	[NonSerialized]
	public static int[]					LEVELUP_STOP_TIME = new int[]{4, 3, 4, 4, 4, 4, 4, 4, 4, 4, 4};

	public Giraffe() : base()
	{
	}

	public virtual void Awake()
	{
		// Starts hidden, with the collider on layer 2 (Unity's Ignore Raycast), so touches pass
		// through until Run.
		base.Awake();
		Stop();
	}

	public virtual void Run()
	{
		running = true;
		float z = GetZ();
		Vector3 pos = transform.position;
		pos.z = z;
		transform.position = pos;
		_sprite.renderer.enabled = true;
		if (cldr!=null)
		{
			cldr.gameObject.layer = 0;
		}
		// Level 0 always uses the first stay pose; other levels get a random one.
		if (level==0)
		{
			GetSsStay1();
			_sprite.PlayCount = 0;
			_sprite.Play();
			state = STATE.STAY;
		}
		else
		{
			SetStayPause();
		}
	}

	public virtual void Stop()
	{
		running = false;
		_sprite.renderer.enabled = false;
		if (cldr!=null)
		{
			cldr.gameObject.layer = 2;
		}
		state = STATE.NONE;
		SetStayPause();
	}

	public virtual void Update()
	{
		if (running)
		{
			if (state==STATE.STAY)
			{
				OnStay();
			}
			else
			{
				if (state==STATE.WALK)
				{
					OnWalk();
				}
				else
				{
					if (state==STATE.DAMAGE)
					{
						OnDamage();
					}
					else
					{
						if (state==STATE.ATTACK)
						{
							OnAttack();
						}
						else
						{
							if (state==STATE.MIX)
							{
								OnMix();
							}
						}
					}
				}
			}
		}
	}

	public virtual void SetStayPause()
	{
		// Range with ints excludes 3, so r is 0, 1 or 2 and each pose is equally likely.
		int r = UnityEngine.Random.Range(0, 3);
		if (r==0)
		{
			GetSsStay1();
		}
		else
		{
			if (r==1)
			{
				GetSsStay2();
			}
			else
			{
				if (r==2)
				{
					GetSsStay3();
				}
			}
		}
		_sprite.PlayCount = 0;
		_sprite.Play();
		state = STATE.STAY;
	}

	public virtual float GetZ()
	{
		// z grows with height above pos_base: with base y=0, z=5 and giraffe y=2, z is 5+2*1.1 =
		// 7.2.
		float _y = this.transform.position.y-pos_base.transform.position.y;
		return pos_base.transform.position.z+_y*1.1f;
	}

	public virtual void SetDown()
	{
		state = STATE.DOWN;
		gm.Down(_id);
		GetSsDown();
		ChangeDir(target);
	}

	public virtual void OnStay()
	{
		// Each frame has a 1 in 200 chance of a new pose and a 1 in 200 chance of starting a walk,
		// so the rate depends on frame rate.
		int r = UnityEngine.Random.Range(0, 200);
		if (r==1)
		{
			SetStayPause();
		}
		else
		{
			if (r==10)
			{
				ChangeTarget();
			}
		}
	}

	public virtual void OnWalk()
	{
		// Speed is WALK_SPEED[level]*0.5 units per second, e.g. 3 at level 2.
		transform.position = Vector3.MoveTowards(transform.position, target, WALK_SPEED[level]*Time.deltaTime*0.5f);
		float z = GetZ();
		Vector3 pos = transform.position;
		pos.z = z;
		transform.position = pos;
		// Keeps the target's z the same as the giraffe's, so the distance check measures only x
		// and y.
		target.z = z;
		if (0.5f>Vector3.Distance(transform.position, target))
		{
			SetStayPause();
		}
	}

	public virtual void OnDamage()
	{
		// Pushed back at a fixed 1 unit per second whatever the level.
		transform.position = Vector3.MoveTowards(transform.position, target, 2*Time.deltaTime*0.5f);
		if (0.5f>Vector3.Distance(transform.position, target) || transform.position==target)
		{
			if (state!=STATE.DOWN)
			{
				SetDown();
			}
		}
	}

	public virtual void OnMix()
	{
	}

	public virtual void OnAttack()
	{
	}

	// The main giraffe's actions; a food giraffe never runs them.
	public virtual void Ending(int n)
	{
	}

	public virtual IEnumerator DoAttack()
	{
		yield break;
	}

	public virtual IEnumerator DoMix(Giraffe food)
	{
		yield break;
	}

	public virtual bool Attack(Giraffe food)
	{
		return false;
	}

	public virtual bool Mix(Giraffe food)
	{
		return false;
	}

	public virtual bool CheckAttackFood(Giraffe food)
	{
		return false;
	}

	public virtual bool SetAttackFood(Giraffe food)
	{
		return false;
	}

	public virtual void SetNextAttackFood()
	{
	}

	public virtual void ClearNextAttackFood()
	{
	}

	public virtual void RemoveNextAttackFood(int id)
	{
	}

	public virtual IEnumerator LevelUp()
	{
		yield break;
	}

	/// <summary>
	/// Ignored while stopped, so a hidden giraffe never starts walking.
	/// </summary>
	public virtual void ChangeTarget()
	{
		if (running)
		{
			target = GetNextTarget();
			state = STATE.WALK;
			GetSsWalk();
			ChangeDir(target);
			_sprite.PlayCount = 0;
			_sprite.Play();
			_sprite.AnimationFinished = null;
		}
	}

	public virtual void ChangeDir(Vector3 t)
	{
		// Faces right (hFlip) when the target lies to the right; equal x leaves the facing
		// unchanged.
		if (this.transform.position.x<t.x)
		{
			_sprite.hFlip = true;
		}
		else
		{
			if (this.transform.position.x>t.x)
			{
				_sprite.hFlip = false;
			}
		}
	}

	public virtual Vector3 GetNextTarget()
	{
		const float MOVE_RANGE = 6.0f;
		// The y range is ±6 around the current y, clipped to the area: at y=3 with bottom -2 and
		// top 7 it is -3 clipped to -2, and 9 clipped to 7.
		float min = this.transform.position.y-MOVE_RANGE>=gm.area_bottom.position.y ? this.transform.position.y-MOVE_RANGE : gm.area_bottom.position.y;
		float max = this.transform.position.y+MOVE_RANGE<=gm.area_top_l.position.y ? this.transform.position.y+MOVE_RANGE : gm.area_top_l.position.y;
		float _y = UnityEngine.Random.Range(min, max);
		float _x = UnityEngine.Random.Range(gm.area_top_l.position.x, gm.area_top_r.position.x);
		return new Vector3(_x, _y, this.transform.position.z);
	}

	public virtual void Damage()
	{
		state = STATE.DAMAGE;
		GetSsDamage();
		_sprite.PlayCount = 0;
		_sprite.Play();
		// Knocked 1.2 units horizontally away from the main giraffe and 0.7 up.
		if (gm.giraffe.transform.position.x>this.transform.position.x)
		{
			target = new Vector3(this.transform.position.x-1.2f, this.transform.position.y+0.7f, this.transform.position.z);
		}
		else
		{
			target = new Vector3(this.transform.position.x+1.2f, this.transform.position.y+0.7f, this.transform.position.z);
		}
		ChangeDir(target);
	}

	public virtual void PlayAttack()
	{
		// Unlike GameMain's effects, each call restarts the clip even if it is already playing.
		if (Data.volume_off==Data.NO)
		{
			audio.Stop();
			audio.clip = clip_attack;
			audio.Play();
		}
	}

	public virtual void PlayPull()
	{
		if (Data.volume_off==Data.NO)
		{
			audio.Stop();
			audio.clip = clip_pull;
			audio.Play();
		}
	}
}
