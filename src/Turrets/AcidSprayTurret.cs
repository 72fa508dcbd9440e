/*
 * A turret whose four directional jet particle systems start with emission switched off when it
 * wakes. Its Awake hides the one in Turret.
 */
using UnityEngine;

[System.Serializable]
public class AcidSprayTurret : Turret {
	public ParticleSystem topJet;
	public ParticleSystem bottomJet;
	public ParticleSystem leftJet;
	public ParticleSystem rightJet;
	public new virtual void  Awake (){
		topJet.enableEmission = false;
		bottomJet.enableEmission = false;
		leftJet.enableEmission = false;
		rightJet.enableEmission = false;
	}
}
