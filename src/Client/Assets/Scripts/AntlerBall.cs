using UnityEngine;
using System;

[Serializable]
public class AntlerBall : Monster
{
	
	public		ParticleSystem				snowParticles;
	public		GameObject					nextStage;
	public		float						stageUpTime;				//how long this stage is maintained
	private		float						stageUpTimer;
	
	private		UnityEngine.Vector3			startScale;
	public		int							emitAmount;

	
	public AntlerBall()
	{
		stageUpTime		= 15;
		emitAmount		= 50;
	}
	
	public virtual void Start()
	{
		startScale = sprite.scale;
	}
	
	
	public override void Init ()
	{
		snowParticles.Emit(emitAmount);
		// Reset here so a monster that is initialised again restarts its stage countdown from
		// zero.
		stageUpTimer = 0;
	}

	public virtual void Update()
	{
		//alive?
		if (isAlive)
		{
			//not on last stage?
			if (nextStage)
			{
				//update to the next stage timer
				stageUpTimer += UnityEngine.Time.deltaTime;
				
				//transform to next stage
				if (!(stageUpTimer < stageUpTime))
				{
					// Reached once the timer hits stageUpTime, 15 seconds by default. isAlive is
					// cleared so this instance cannot spawn a second upgrade before it is removed.
					stageUpTimer = 0;
					
					//reset
					isAlive = false;
					attackTarget = null;

					//spawn upgraded version
					Monster monsterScript = (Monster)MonsterController.SpawnMonster(nextStage, transform.position).GetComponent(typeof(Monster));
					
					//prevent "stopping" after upgrade
					monsterScript.chasePlayer = this.chasePlayer;
					monsterScript.chaseMovingTarget = this.chaseMovingTarget;
					
					//remove old one
					MonsterController.RemoveMonster(this.gameObject);
				}
			}
		}
	}
}
