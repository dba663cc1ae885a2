using UnityEngine;
using System.Collections;

/// <summary>
/// Note: ジラフの主人公のクラス
/// </summary>
[System.Serializable]
public class GiraffeMain : Giraffe
{
	public Giraffe current_food = null;
	public Giraffe[] next_food = new Giraffe[Data.GIRAFFE_FOOD_MAX];
	
	public GameObject back = null;
	
	public GameObject ending_pos = null;
	
	#region virtual
	/// <summary>
	/// Sets the id before base.Awake runs, so any base setup that reads _id sees the main giraffe's
	/// id.
	/// </summary>
	public override void Awake()
	{	
		_id = GIRAFFE_MAIN;
		
		base.Awake();
	}
	
	public override void Run()
	{
		// The level is copied from Data before the animations are picked, so they match the
		// current level.
		level = Data.level;
		
		SetGiraffeSsAnimation();		
		
		base.Run();
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	/// <summary>
	/// Puts the giraffe at ending_pos and plays the ending animation chosen by n; the play count is
	/// 1 only when n is 1, otherwise 0.
	/// </summary>
	public override void Ending(int n)
	{
		state = STATE.ENDING;
		transform.position = ending_pos.transform.position;
		// The depth is recomputed from the new position with GetZ, so the sprite sorts correctly
		// at the ending spot.
		float z = GetZ();
		transform.position = new Vector3(transform.position.x, transform.position.y, z);

		GetSsEnding(n);
		_sprite.hFlip = false;
		_sprite._startAnimeFrame = 0;
		_sprite._animeFrame = 0;
		_sprite.PlayCount = 1;
		if(n != 1)
			_sprite.PlayCount = 0;
		_sprite.Play();
		// The frame is reset again after Play, so the animation starts from frame 0.
		_sprite._animeFrame = 0;
	}
	
	public override IEnumerator DoAttack()
	{
		// The food is captured before any yield, because OnAttack calls SetNextAttackFood right
		// after starting this coroutine, so current_food already points at the next food when
		// Damage is reached.
		Giraffe food = current_food;
		
		if(GiraffeSsData.attack_2 != null)
		{
			GetSsAttack2();
			_sprite.PlayCount = 1;
			_sprite.Play();
			ChangeDir(target);
			
			yield return new WaitForSeconds(ATTACK_STOP_TIME[level]);		
		}
		
		PlayAttack();
		// PlayAttack may change the state, so the first attack animation plays only while the
		// state is still ATTACK.
		if(state == STATE.ATTACK)
		{
			GetSsAttack1();
			_sprite.PlayCount = 1;
			_sprite.Play();
		}
		
		ChangeDir(target);
		
		yield return new WaitForSeconds(DAMAGE_STOP_TIME[level]);
		
		food.Damage();
		
		yield return new WaitForSeconds(0.6f);
		
        // When the queue has run dry, a new target is chosen.
        if(current_food == null)
			ChangeTarget();
	}
	
	public override IEnumerator DoMix(Giraffe food)
	{		
		// A food that is not DOWN cannot be mixed, so it is dropped and the next queued food
		// becomes current.
		if(food.state != STATE.DOWN)
		{
			SetNextAttackFood();
			if(current_food == null && state != STATE.LEVEL_UP)
				ChangeTarget();
			yield break;
		}
		
		// If the mix animation is already playing, the call does nothing, so a second mix cannot
		// start on top of it.
		if(_sprite.Animation != GiraffeSsData.mix)
		{
			ChangeDir(food.transform.position);
			
			food.Stop();
			food.state = STATE.MIX;
			
			GetSsMix();
			_sprite.PlayCount = 1;
			_sprite.Play();
			transform.position = food.transform.position;
			ChangeDir(food.transform.position);
			gm.game_main.PlayMix();
			
			yield return new WaitForSeconds(MIX_STOP_TIME[level]);
			
			GetSsWalk();
			_sprite.PlayCount = 0;
			_sprite.Play();
			ChangeDir(target);
			
			// The mixed food's id is charged to CHARGE_MAX before the queue moves on and the
			// experience is updated.
			gm.Charge(food._id, GiraffeManager.CHARGE_MAX);
			
			SetNextAttackFood();
			gm.UpdateExp();
			if(current_food == null && state != STATE.LEVEL_UP)
				ChangeTarget();
		}
	}
		
	public	override void OnAttack()
	{
		// Moves at 20 units per second; target.z is set to the new depth so that the distance
		// compares positions at the same depth.
		transform.position = Vector3.MoveTowards(transform.position, target, 20 * Time.deltaTime);
		float z = GetZ();
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
		target.z = z;
				
		var dist = Vector3.Distance(transform.position, target);
		// Within 1 unit, an attack starts unless the food is already taking damage, and the queue
		// moves on at once.
		if(dist < 1)
		{
			if(current_food != null)
			{
				if(current_food.state != STATE.DAMAGE)
				{
					StartCoroutine(DoAttack());
					SetNextAttackFood();
				}
			}
		}
		else
		{
			GetSsWalk();
			_sprite.PlayCount = 0;
			ChangeDir(target);
		}
	}
	
	public override void OnMix()
	{
		transform.position = Vector3.MoveTowards(transform.position, target, 20 * Time.deltaTime);
		float z = GetZ();
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
		target.z = z;
				
		float dist = Vector3.Distance(transform.position, target);
		if(dist < 1)
		{
			if(current_food != null)
			{
				if(current_food.state != STATE.MIX)
					StartCoroutine(DoMix(current_food));
			}
		}
		else
		{
			GetSsWalk();
			_sprite.PlayCount = 0;
			_sprite.Play();
			ChangeDir(target);
		}
	}
	
	public override bool Attack(Giraffe food)
	{
		// An attack is refused while the food is DAMAGE or DOWN, while this giraffe is levelling
		// up or mixing, or when the food is already queued.
		if(food.state != STATE.DAMAGE && state != STATE.LEVEL_UP && food.state != STATE.DOWN && state != STATE.MIX)
		{
			if(CheckAttackFood(food))
			{
				SetAttackFood(food);
				state = STATE.ATTACK;
				return true;			
			}
		}
		return false;
	}
	
	public override bool Mix(Giraffe food)
	{
		// Unlike Attack, there is no check for a food that is already queued.
		if(state != STATE.LEVEL_UP && state != STATE.ATTACK && food.state != STATE.DAMAGE && food.state != STATE.MIX)
		{
			SetAttackFood(food);
			state = STATE.MIX;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only the packed front of the queue is scanned, up to the first null; current_food is not
	/// checked.
	/// </summary>
	public override bool CheckAttackFood(Giraffe food)
	{
		for(int i = 0; i < next_food.Length; i++)
		{
			if(next_food[i] != null)
			{		
				if(next_food[i] == food)
					return false;
			}
			else
				break;
		}
		return true;
	}
	
	public override bool SetAttackFood(Giraffe food)
	{
		// A food becomes current, and true is returned, only when nothing is current and the queue
		// is empty; otherwise it is appended to the first free slot, and when every slot is full
		// it is not stored.
		if(current_food == null)
		{
			if(next_food[0] == null)
			{
				current_food = food;
				target = food.transform.position;
				return true;
			}
		}
		else
		{
			if(current_food == food)
			{
				current_food = food;
				target = food.transform.position;
				return false;
			}
		}
		
		for(int i = 0; i < next_food.Length; i++)
		{
			if(next_food[i] == null)
			{
				next_food[i] = food;
				break;
			}
		}
		
		return false;
	}
	
	public override void SetNextAttackFood()
	{
		// Example: with the queue [A, B, null], A becomes current, B moves to slot 0, and slot 1
		// is cleared, which gives [B, null, null].
		current_food = next_food[0];
		next_food[0] = null;
		
		int i = 1;
		for(; i < next_food.Length; i++)
		{
			if(next_food[i] == null)
				break;
			
			next_food[i - 1] = next_food[i];
		}
		next_food[i - 1] = null;
		
		if(current_food != null)
			target = current_food.transform.position;
	}
	
	public override void ClearNextAttackFood()
	{
		current_food = null;
		// The queue is packed, so clearing stops at the first empty slot.
		for(int i = 0; i < next_food.Length; i++)
		{
			if(next_food[i] == null)
				 break;
			
			next_food[i] = null;
		}
	}
	
	public override void RemoveNextAttackFood(int id)
	{
		int get_index = -1;
		
		// Every entry with the id is nulled, then every gap is closed up.
		for(int i = 0; i < next_food.Length; i++)
		{
			if(next_food[i] == null)
				 break;
			
			if(next_food[i]._id == id)
			{
				get_index = i;
				next_food[i] = null;
			}
		}
		
		if(get_index != -1)
		{
			// The remaining entries are copied down in order into slot n, and the tail is nulled.
			// For example, [A, X, B] with X removed becomes [A, B, null].
			int n = 0;
			for(int i = 0; i < next_food.Length; i++)
			{
				if(next_food[i] != null)
					next_food[n++] = next_food[i];
			}
			for(; n < next_food.Length; n++)
				next_food[n] = null;
			
			// Only when the current food is the one that got up does the queue's head take its place.
			if(current_food != null && current_food._id == id)
				SetNextAttackFood();
		}
	}
	
	public override IEnumerator LevelUp()
	{
		// A second call while levelling up is ignored.
		if(state == STATE.LEVEL_UP)
			yield break;
		
		state = STATE.LEVEL_UP;

		GetSsStay1();
		
		yield return new WaitForSeconds(1);

		// The background is darkened in three steps, and it is brightened back in three steps
		// after the transform animation.
		back.renderer.material.color = new Color(0.8f, 0.8f, 0.8f, 1);
		yield return new WaitForSeconds(0.2f);
		back.renderer.material.color = new Color(0.6f, 0.6f, 0.6f, 1);
		yield return new WaitForSeconds(0.2f);
		back.renderer.material.color = new Color(0.4f, 0.4f, 0.4f, 1);
		yield return new WaitForSeconds(1);
		
		// At level 8 the field of view widens by 1 five times, every 0.1 seconds; below 9 it is
		// set to 35, and from 9 up to 40.
		if(Data.level == 8)
		{
			for(int i = 0; i < 5; i++)
			{
				yield return new WaitForSeconds(0.1f);
				Camera.mainCamera.fieldOfView++;
			}
		}
		else if(Data.level < 9)
			Camera.mainCamera.fieldOfView = 35;
		else
			Camera.mainCamera.fieldOfView = 40;
		
		GetSsTrans();
		
		_sprite.PlayCount = 1;
		_sprite.Play();
		
		yield return new WaitForSeconds(LEVELUP_STOP_TIME[level]);
		
		back.renderer.material.color = new Color(0.6f, 0.6f, 0.6f, 1);
		yield return new WaitForSeconds(0.2f);
		back.renderer.material.color = new Color(0.8f, 0.8f, 0.8f, 1);
		yield return new WaitForSeconds(0.2f);
		back.renderer.material.color = new Color(1, 1, 1, 1);
		yield return new WaitForSeconds(1);
		

		level = Data.level;
		
		SetGiraffeSsAnimation();
			
		SetStayPause();
		
		// The experience is scaled to the gauge's range. For example, with exp 50, a gauge max of
		// 100 and a level requirement of 200, the gauge is set to 25.
		float exp = Data.exp * ((float)gm.game_main.exp_gauge.max / Data.LEVEL_EXP[Data.level]);
		gm.game_main.exp_gauge.SetGauge((int)exp, false, true);
		gm.game_main.exp_gauge.SetExpText(Data.exp, Data.LEVEL_EXP[Data.level]);
		
		ClearNextAttackFood();
		// SetStayPause has set STAY and the queue is cleared, so ChangeTarget runs.
		if(current_food == null && state != STATE.LEVEL_UP)
			ChangeTarget();
	}
	#endregion
}
