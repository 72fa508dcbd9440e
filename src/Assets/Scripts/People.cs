using UnityEngine;
using System.Collections;

// A civilian of the level (base of Commander, AnimatedPeople, ConditionalPeople): walks with its Rigidbody towards
// walkTarget, follows the Commander once rallied, panics, gets hurt and dies, and can be slotted into a turret or evacuated.
[System.Serializable]
public class People : MonoBehaviour
{
	public PeopleType type;
	public string personName;
	public string resultsSprite;
	public HandColour handColour;
	
	public float health;
	public float maxHealth = 3;
	public float accel = 20;
	public float animSpeed = 20;
	public float spriteXScale = 1;
	public bool canBeRallied = true;
	public bool isInCommanderGroup;
	public bool stun;
	public bool knockedOver;
	
	public GameObject ghost;
	public LayerMask terrainLayer;
	public Transform body;
	public GameObject eyes;
	public tk2dSprite speechBubble;
	
	public Transform myTransform;
	public Vector3 walkTarget;
	public Vector3 moveDirection;
	public Vector3 smoothDir;
	
	private float panicTime;
	private GameObject insideTurret; // the turret it walks into or sits in
	
	public virtual void Awake()
	{
		myTransform = transform;
	}
	
	/// <summary>
	/// Runs on every reactivation. SetActive(false) has stopped its coroutines, so restarting them
	/// here never doubles them.
	/// </summary>
	public virtual void OnEnable()
	{
		health = maxHealth;
		stun = false;
		knockedOver = false;
		Init();
		StartCoroutine("AILoop");
	}
	
	public virtual void Init()
	{
		StartCoroutine("WalkAnimLoop");
		StartCoroutine("EyesLoop");
		walkTarget = myTransform.position;
	}
	
	// follows the Commander while in the group, unless panicking
	public virtual IEnumerator AILoop()
	{
		while(true)
		{
			if(isInCommanderGroup && Time.time > panicTime)
				walkTarget = Commander.main.transform.position;
			yield return null;
		}
	}
	
	public virtual void FixedUpdate()
	{
		// Eased towards the previous step's moveDirection, so facing lags movement by one step.
		smoothDir = Vector3.Lerp(smoothDir, moveDirection, 0.5f);
		
		// Set to its own height, so only horizontal distance counts.
		walkTarget.y = myTransform.position.y;
		moveDirection = walkTarget - myTransform.position;
		// A sqrMagnitude under 2 means within about 1.41 units.
		if(stun || moveDirection.sqrMagnitude < 2) // there
			moveDirection = Vector3.zero;
		else
			moveDirection.Normalize();
		
		// Acceleration mode ignores mass.
		GetComponent<Rigidbody>().AddForce(moveDirection * accel, ForceMode.Acceleration);
	}
	
// ======================================================================
// hurt
// ======================================================================
	
	public virtual void Damage(GameObject source)
	{
		if(!this.gameObject.activeInHierarchy) // inside a turret or gone on the ship
			return;
		if(stun || knockedOver)
			return;
		
		// One point per hit, whatever the source, so maxHealth 3 takes three hits.
		health -= 1;
		
		if(health <= 0)
			Kill();
		else
		{
			// Pushed 40 units per second away from the source, then it ignores hits for 0.5 s.
			GetComponent<Rigidbody>().AddForce((myTransform.position - source.transform.position).normalized * 40, ForceMode.VelocityChange);
			StartCoroutine(Stun(0.5f));
			RandomBadSpeech();
		}
	}
	
	public virtual void Kill()
	{
		if(insideTurret) // killed on its way into a turret: free its slot
			insideTurret.transform.BroadcastMessage("EjectPerson", gameObject);
		insideTurret = null;
		
		if(isInCommanderGroup)
			Commander.RemoveCiv(gameObject);
		PeopleController.livePeopleNotInGroup.Remove(gameObject);
		RescuedPeopleController.peopleFromPreviousZonesNotInGroup.Remove(gameObject);
		PeopleController.peopleSaved.Remove(gameObject);
		// deadPeople gets it only if it was still in livePeople, so a second Kill adds nothing.
		if(PeopleController.livePeople.Remove(gameObject))
			PeopleController.deadPeople.Add(gameObject);
		
		CacheManager.Instantiate(ghost, myTransform.position, Quaternion.identity);
		// Deactivated last, which also stops its coroutines.
		gameObject.SetActive(false);
	}
	
	public virtual IEnumerator Stun(float t)
	{
		stun = true;
		knockedOver = true;
		yield return new WaitForSeconds(t);
		knockedOver = false;
		stun = false;
	}
	
	public virtual void Panic()
	{
		Vector2 away = Random.insideUnitCircle;
		RunAway(new Vector3(away.x, 0, away.y));
	}
	
	public virtual void Panic(GameObject source)
	{
		RunAway(myTransform.position - source.transform.position);
	}
	
	// runs off that way for 2 seconds, then goes back to following (if in the group)
	void RunAway(Vector3 direction)
	{
		direction.y = 0;
		// Sets walkTarget 8 units away. AILoop, EnterTurret and Evac leave it alone until
		// panicTime.
		walkTarget = myTransform.position + direction.normalized * 8;
		panicTime = Time.time + 2;
		RandomBadSpeech();
	}
	
// ======================================================================
// looks and speech
// ======================================================================
	
	// faces the way it walks, waddles while moving, lies down when knocked over
	public virtual IEnumerator WalkAnimLoop()
	{
		while(body)
		{
			// At x exactly 0 the facing is kept.
			if(smoothDir.x != 0)
				body.localScale = new Vector3(smoothDir.x > 0 ? spriteXScale : -spriteXScale, body.localScale.y, body.localScale.z);
			// Swings ±10 degrees while moving faster than 0.1.
			float waddle = GetComponent<Rigidbody>().velocity.magnitude > 0.1f ? Mathf.Sin(Time.time * animSpeed) * 10 : 0;
			body.localEulerAngles = new Vector3(body.localEulerAngles.x, knockedOver ? 90 : waddle, body.localEulerAngles.z);
			yield return null;
		}
	}
	
	// blinks every few seconds
	public virtual IEnumerator EyesLoop()
	{
		while(eyes)
		{
			yield return new WaitForSeconds(Random.Range(2f, 5f));
			eyes.SetActive(false);
			yield return new WaitForSeconds(0.15f);
			eyes.SetActive(true);
		}
	}
	
	public virtual void RandomBadSpeech()
	{
		string[] speech = {"speech_scared", "speech_shocked", "speech_sad", "speech_angry"};
		SetSpeech(speech[Random.Range(0, speech.Length)]);
	}
	
	public virtual void SetSpeech(string speech)
	{
		speechBubble.SetSprite(speech);
		// Restarted so a new line stays up a full 2 seconds.
		StopCoroutine("ShowSpeech");
		StartCoroutine("ShowSpeech");
	}
	
	public virtual IEnumerator ShowSpeech()
	{
		speechBubble.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		speechBubble.gameObject.SetActive(false);
	}
	
// ======================================================================
// orders
// ======================================================================
	
	// called by Commander.GatherPeople() when the Commander comes near
	public virtual void CommanderRally()
	{
		if(canBeRallied)
		{
			PeopleController.Rally(gameObject);
			isInCommanderGroup = true;
			// 10 above the Commander's accel so it can catch up.
			accel = Commander.main.accel + 10;
		}
	}
	
	// SlottingMenu has taken it out of the group: walks into the turret and waits inside, hidden
	public virtual IEnumerator EnterTurret(GameObject turret)
	{
		isInCommanderGroup = false;
		insideTurret = turret;
		walkTarget = turret.transform.position;
		// It arrives within 2 units. Eject or Kill clearing insideTurret also ends the wait.
		while(insideTurret == turret && (turret.transform.position - myTransform.position).sqrMagnitude > 4)
		{
			if(Time.time > panicTime) // back on its way after a fright
				walkTarget = turret.transform.position;
			yield return null;
		}
		if(insideTurret == turret) // not ejected or killed on the way
			gameObject.SetActive(false);
	}
	
	// comes back out beside the turret: rejoinGroup, back into the Commander's group (every caller)
	public virtual void Eject(bool rejoinGroup)
	{
		insideTurret = null;
		// Set down up to 1.5 to either side and 2 back in z.
		myTransform.position += new Vector3(Random.Range(-1.5f, 1.5f), 0, -2);
		walkTarget = myTransform.position;
		if(rejoinGroup)
			CommanderRally();
	}
	
	// Commander.GetEvacCivs (which then clears the group) runs it: walks onto the landing pad and boards the ship
	public virtual IEnumerator Evac(GameObject pad)
	{
		isInCommanderGroup = false;
		walkTarget = pad.transform.position;
		// It boards once within 2 units of the pad.
		while(gameObject.activeInHierarchy && (pad.transform.position - myTransform.position).sqrMagnitude > 4)
		{
			if(Time.time > panicTime)
				walkTarget = pad.transform.position;
			yield return null;
		}
		if(!gameObject.activeInHierarchy) // killed on the way
			yield break;
		
		PeopleController.peopleEvaced.Add(gameObject);
		pad.transform.SendMessageUpwards("EvacPerson"); // the pad is part of the EvacHQ
		gameObject.SetActive(false);
	}
}
