/*
 * Restarts the whole laser effect on each enable: both particle systems, the two Animator states
 * and the shockwave animation.
 */
using UnityEngine;

[System.Serializable]
public class SpaceLaserEffect : MonoBehaviour
{
	public ParticleSystem cluster;
	public ParticleSystem smoke;
	public Animator laser;
	public Animator laserInner;
	public tk2dSpriteAnimator shockWave;

	public virtual void  OnEnable ()
	{
		cluster.Play();
		smoke.Play();
		laser.Play("SpaceLaser");
		laserInner.Play("SpaceLaserInner");
		shockWave.Play();
	}
}
