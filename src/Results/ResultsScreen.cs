/*
 * Ends a level: on a win it records progress, tallies buildings, people and missions, plays the
 * win music and steps through two result panels; on a loss or a failed mission it shows a
 * retry-or-map prompt. ShowResultsScreen, MissionFailed and ShowEvacResultsScreen are the entry
 * points, and the finished flag makes any later call to ShowResultsScreen or MissionFailed return
 * at once. RightArrow advances the panel index currentScreen once the active panel reports isDone.
 * UpdateScreens turns that index into the panel to show or, at 2, saves preferences and loads the
 * next scene. Most paths out of the scene save MyPlayerPrefs first.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;
using InControl;

[System.Serializable]
public class ResultsScreen : MonoBehaviour {
	public ResultsPeople screen1;
	public ResultsEnd screen2;
	public GameObject hQDestroyedScreen;
	public GameObject missionFailedScreen;
	public GameObject buttonRight;
	
	public AudioClip winSting;
	public AudioClip winLoop;
	public AudioClip loseSting;
	
	/// <summary>
	/// -1 means no panel yet; 0 and 1 are the two result panels, 2 loads the next scene and 3 does
	/// nothing.
	/// </summary>
	private int currentScreen = -1;
	public bool win;
	public string levelToLoad;
	
	//scores
	[System.NonSerialized] public int totalBuildings;
	[System.NonSerialized] public int buildingsSaved;
	[System.NonSerialized] public int totalPeople;
	[System.NonSerialized] public int peopleSaved;
	
	/// <summary>
	/// Stays 1 until Init copies the real count from ObjectivesController.
	/// </summary>
	[System.NonSerialized] public int totalMissions = 1;
	[System.NonSerialized] public int missionsComplete;
	
	public Renderer darken;
	
	private bool finished;
	public AudioClip selectSound;
	
	public virtual void ShowResultsScreen ( bool won  ){
		// Ignores a second end-of-level trigger in the same scene.
		if(finished)
			return;
		finished = true;
		GameController.gameOver = true;
		
		win = won;
		AudioManager.FadeOutMusic();
		StartCoroutine("Darken");
		
		if(win) {
			if(PickupController.main)
				PickupController.main.CollectAll();
			
			// Init is started before SetResultsScreen(0), and its counting and preference writes
			// all run before its first yield. They are therefore done before screen1 becomes
			// active and reads the saved people.
			StartCoroutine("Init");
			SetResultsScreen(0);
			
			// Marks the level as completed with 1, but only raises the value, so a stored value
			// above 1 is kept.
			if(MyPlayerPrefs.GetInt(Application.loadedLevelName) < 1)
				MyPlayerPrefs.SetInt(Application.loadedLevelName, 1);
		}
		
		else
			StartCoroutine("ShowHQDestroyedScreen");
	}
	
	public virtual void MissionFailed () {
		if(finished)
			return;
		finished = true;
		GameController.gameOver = true;
		win = false;
		
		AudioManager.FadeOutMusic();
		StartCoroutine("Darken");
		
		StartCoroutine("ShowMissionFailedScreen");
	}
	
	public virtual IEnumerator Init () {
		// A saved person's key goes from 0 to 1 here; ResultsPeople shows a person as new when
		// this key reads 1.
		for(int peep = 0; peep < PeopleController.peopleSaved.Count; peep++)
			if(MyPlayerPrefs.GetInt(PeopleController.peopleSaved[peep].name) == 0)
				MyPlayerPrefs.SetInt(PeopleController.peopleSaved[peep].name, 1);
		
		totalBuildings = BuildingController.buildings.Length;
		// Buildings still active in the hierarchy count as saved.
		for(int i = 0; i < BuildingController.buildings.Length; i++)
			if(BuildingController.buildings[i].activeInHierarchy)
				buildingsSaved++;
		totalPeople = PeopleController.livePeople.Count + PeopleController.deadPeople.Count;
		peopleSaved = PeopleController.peopleSaved.Count;
		totalMissions = ObjectivesController.totalMissions;
		missionsComplete = ObjectivesController.missionsComplete;
		
		AudioSource sting = AudioManager.PlayMusicOneShot(winSting);
		// Waits for the win sting to finish before switching to the looping win music.
		while(sting.isPlaying)
			yield return null;
		AudioManager.PlayMusic(winLoop);
	}
	
	public virtual IEnumerator Darken () {
		darken.enabled = true;
		Material mat = darken.material;
		mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 0);
		
		// Alpha rises by 0.01 each frame from 0, so the overlay reaches half opacity after about
		// 50 frames.
		while(mat.color.a < 0.5f) {
			mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, mat.color.a + 0.01f);
			yield return null;
		}
		
	}
	
	public virtual void SetResultsScreen ( int i  ){
		currentScreen = i;
		StartCoroutine("UpdateScreens");
	}
	
	public virtual void Update () {
		InputDevice device = CurrentXboxUser.GetActiveDevice();
		
		// Editor-only shortcuts: F1, or both bumpers plus Action1, force a win; F2 forces a loss
		// and F3 a failed mission.
		if(Application.isEditor) {
			if(device.RightBumper.IsPressed && device.LeftBumper.IsPressed && device.Action1.IsPressed)
				ShowResultsScreen(true);
			if(Input.GetKeyDown(KeyCode.F1))
				ShowResultsScreen(true);
			if(Input.GetKeyDown(KeyCode.F2))
				ShowResultsScreen(false);
			if(Input.GetKeyDown(KeyCode.F3))
				MissionFailed();
		}
		
		if(InputUtility.disableInput)
			return;
		
		if(currentScreen == 0) {
			if(screen1.isDone) {
				buttonRight.SetActive(true);
				// The button grows back toward full size by 0.3 per frame after RightArrow shrank
				// it to zero.
				buttonRight.transform.localScale = Vector3.MoveTowards(buttonRight.transform.localScale, Vector3.one, 0.3f);
				
				if(device.Action1.WasPressed)
					RightArrow();
			}
		}
		
		else if(currentScreen == 1) {
			if(screen2.isDone) {
				buttonRight.SetActive(true);
				buttonRight.transform.localScale = Vector3.MoveTowards(buttonRight.transform.localScale, Vector3.one, 0.3f);
				
				if(device.Action1.WasPressed)
					RightArrow();
			}
		}
	}
	
	public virtual void RightArrow () {
		buttonRight.SetActive(false);
		buttonRight.transform.localScale = Vector3.zero;
		
		// Clamped to 0..3; from panel 1 this reaches 2, which makes UpdateScreens load the next
		// scene.
		currentScreen = Mathf.Clamp(currentScreen + 1, 0, 3);
		StartCoroutine("UpdateScreens");
		
		if(selectSound)
			AudioManager.Play(selectSound);
	}
	
	public virtual IEnumerator ShowHQDestroyedScreen () {
		Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add("levelName", Application.loadedLevelName);
		eventData.Add("sessionTime", Time.realtimeSinceStartup);
		eventData.Add("levelTime", Time.timeSinceLevelLoad);
		eventData.Add("sciencePoints", MyPlayerPrefs.GetInt("sciencePoints"));
		Debug.Log(UnityAnalytics.CustomEvent ("OnHQDestroyed", eventData));
		
		AudioManager.PlayMusicOneShot(loseSting);
		hQDestroyedScreen.SetActive(true);
		
		while(true) {
			InputDevice device = CurrentXboxUser.GetActiveDevice();
			
			// Yields before reading presses, so input is polled once per frame; the loop never
			// ends on its own and is left only by the scene load.
			yield return null;
			
			// Action1 retries the current level and Action2 goes to the map; both save preferences
			// first.
			if(device.Action1.WasPressed) {
				MyPlayerPrefs.Save();
				Application.LoadLevel(Application.loadedLevel);
			}
			if(device.Action2.WasPressed) {
				MyPlayerPrefs.Save();
				LoadingScreen.LoadLevel("Map");
			}
		}
	}
	
	public virtual IEnumerator ShowMissionFailedScreen () {
		Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add("levelName", Application.loadedLevelName);
		eventData.Add("sessionTime", Time.realtimeSinceStartup);
		eventData.Add("levelTime", Time.timeSinceLevelLoad);
		eventData.Add("sciencePoints", MyPlayerPrefs.GetInt("sciencePoints"));
		Debug.Log(UnityAnalytics.CustomEvent ("OnMissionFailed", eventData));
		
		AudioManager.PlayMusicOneShot(loseSting);
		missionFailedScreen.SetActive(true);
		
		// Same prompt as the HQ-destroyed screen: Action1 retries and Action2 returns to the map.
		while(true) {
			InputDevice device = CurrentXboxUser.GetActiveDevice();
			
			yield return null;
			
			if(device.Action1.WasPressed) {
				MyPlayerPrefs.Save();
				Application.LoadLevel(Application.loadedLevel);
			}
			if(device.Action2.WasPressed) {
				MyPlayerPrefs.Save();
				LoadingScreen.LoadLevel("Map");
			}
		}
	}
	
	public virtual void RetryBtn () {
		Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add("levelName", Application.loadedLevelName);
		eventData.Add("sessionTime", Time.realtimeSinceStartup);
		eventData.Add("levelTime", Time.timeSinceLevelLoad);
		eventData.Add("sciencePoints", MyPlayerPrefs.GetInt("sciencePoints"));
		Debug.Log(UnityAnalytics.CustomEvent ("OnRetry", eventData));
		
		// Time scale is global and survives a scene load, so it is reset before reloading.
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public virtual IEnumerator MapBtn () {
		Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add("levelName", Application.loadedLevelName);
		eventData.Add("sessionTime", Time.realtimeSinceStartup);
		eventData.Add("levelTime", Time.timeSinceLevelLoad);
		eventData.Add("sciencePoints", MyPlayerPrefs.GetInt("sciencePoints"));
		Debug.Log(UnityAnalytics.CustomEvent ("OnQuitToMap", eventData));
		
		// Waits one frame after sending the event before leaving the scene.
		yield return null;
		
		Time.timeScale = 1;
		MyPlayerPrefs.Save();
		LoadingScreen.LoadLevel("Map");
	}
	
	public virtual IEnumerator UpdateScreens () {
		switch(currentScreen) {
			case 0:
				screen1.gameObject.SetActive(true);
				screen2.gameObject.SetActive(false);
				break;
			case 1:
				screen1.gameObject.SetActive(false);
				screen2.gameObject.SetActive(true);
				break;
			case 2:
				// Waits a frame before saving and loading.
				yield return null;
				
				// Levels whose name contains ".5" reset the stored MapZone to 0.
				if(Application.loadedLevelName.Contains(".5"))
					MyPlayerPrefs.SetInt("MapZone", 0);
				
				MyPlayerPrefs.Save();
				Time.timeScale = 1;
				// Tutorial always returns to the map; other levels use the inspector-set
				// levelToLoad when it is non-empty, with Research as the fallback.
				if(Application.loadedLevelName == "Tutorial")
					LoadingScreen.LoadLevel("Map");
				else if(levelToLoad != string.Empty)
					LoadingScreen.LoadLevel(levelToLoad);
				else
					LoadingScreen.LoadLevel ("Research");
				break;
			case 3:
				break;
		}
	}
	
	public virtual void ShowEvacResultsScreen () {
		// Keeps only people who are both saved and evacuated; for example, 5 saved with 3 of them
		// evacuated leaves 3.
		List<GameObject> evacuatedPeople = new List<GameObject> ();
		for(int i = 0; i < PeopleController.peopleSaved.Count; i++)
			if(PeopleController.peopleEvaced.Contains(PeopleController.peopleSaved[i]))
				evacuatedPeople.Add(PeopleController.peopleSaved[i]);
		
		// The static list is replaced before ShowResultsScreen, so Init and ResultsPeople count
		// only evacuated people.
		PeopleController.peopleSaved = evacuatedPeople;
		ShowResultsScreen(true);
		
		// custom event
		Dictionary<string, object> eventData = new Dictionary<string, object> ();
		eventData.Add("peopleSaved", evacuatedPeople.Count);
		eventData.Add("levelName", Application.loadedLevelName);
		Debug.Log(UnityAnalytics.CustomEvent ("OnPeopleEvac", eventData));
	}
}
