/*
 * Each frame, sets the lights' alpha to a sine wave at a random 2–3 speed per instance, plus up to
 * 0.3 noise.
 */
using UnityEngine;

[System.Serializable]
public class Generator : Building
{
	public tk2dSprite lights;
	private float flickerSpeed; 
    
    public virtual void Start()
    {
    	flickerSpeed = Random.Range(2f, 3f);
    }

	public virtual void Update()
	{
		float a = Mathf.Abs(Mathf.Sin(Time.time * flickerSpeed) + Random.Range(0f, .3f));
		Color color = lights.color;
		color.a = a;
		lights.color = color;
	}
}
