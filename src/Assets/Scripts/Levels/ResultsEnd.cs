/*
 * Plays the end-of-level results sequence when the object is enabled, reading the counts from a
 * ResultsScreen. Play hides the icons, counters and shield, then starts SweepBar for the divider
 * and ShowIcons, which counts up people, buildings and missions in turn. Each category that is
 * fully complete adds 10 to the stored "sciencePoints", plays a sound and fades a sprite. The
 * number of full categories becomes the rank given to ShowRanking. ShowRanking saves per-level
 * bests, reports achievements, progress and an analytics event, then plays one shield clip per
 * rank and sets isDone when no further stage remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class ResultsEnd : MonoBehaviour
{
	/// <summary>
	/// Starts false and is set true once the ranking sequence has nothing left to play; with rank 3
	/// it is set by AnimDone when the last shield clip finishes.
	/// </summary>
	public bool isDone;

	public tk2dTextMesh peopleSavedText;
	public tk2dTextMesh buildingsSavedText;
	public tk2dTextMesh missionsCompleteText;

	public Transform peopleIcon;
	public Transform buildingsIcon;
	public Transform missionsIcon;

	public tk2dSprite divider;
	public tk2dSpriteAnimator shieldAnim;

	public ResultsScreen resultsScreen;

	public tk2dSprite peopleSP;
	public tk2dSprite housesSP;
	public tk2dSprite objectivesSP;

	public AudioClip spSound;
	public AudioClip wooshSound;
	public AudioClip swordSound;
	public AudioClip sheenSound;

	/// <summary>
	/// Told to show its window each time a full category adds science points.
	/// </summary>
	public SciencePointsHUD sciecnePointsHud;

	public virtual void OnEnable ()
	{
		// Runs the whole sequence again each time the object is enabled, so re-enabling replays it
		// from hidden icons.
		StartCoroutine_Auto(Play());
	}

	public virtual IEnumerator  Play ()
	{
		// Zero scale hides each icon until ShowIcons grows it back to one.
		peopleIcon.localScale = Vector3.zero;
		buildingsIcon.localScale = Vector3.zero;
		missionsIcon.localScale = Vector3.zero;
		
		peopleSavedText.text = string.Empty;
		buildingsSavedText.text = string.Empty;
		missionsCompleteText.text = string.Empty;
		
		// Commit is called after every text change so the mesh shows the new string.
		peopleSavedText.Commit();
		buildingsSavedText.Commit();
		missionsCompleteText.Commit();
		
		// The shield stays hidden until ShowRanking slides it in.
		shieldAnim.GetComponent<Renderer>().enabled = false;
				
		var color = divider.color;
		
		// Divider starts fully transparent; SweepBar fades it in.
		color.a = 0;
		divider.color = color;
		
		
		yield return new WaitForSeconds(0.1f);
		
		// The two 0.1 second waits stagger the start of the sweep and the icon sequence.
		StartCoroutine_Auto(SweepBar());
		
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine_Auto(ShowIcons());
	}
	
	/// <summary>
	/// Loops with no exit, so it keeps running until the coroutine is stopped, for example by
	/// disabling the object.
	/// </summary>
	public virtual IEnumerator SweepBar ()
	{
		var start = new Vector3(15.7f,-0.356f,0);
		var end = new Vector3(-2.8f,-0.356f,0);
		divider.transform.localPosition = start;
		
		while(true)
		{
			yield return null;
			
			// Each frame moves 10% of the remaining distance, an ease-out: the first step takes x
			// from 15.7 to 15.7 + 0.1 * (-2.8 - 15.7) = 13.85.
			divider.transform.localPosition = Vector3.Lerp(divider.transform.localPosition, end, 0.1f);
			
			var color = divider.color;
			
			// Alpha rises 0.05 per frame, reaching 1 after 20 frames.
			color.a = color.a + 0.05f;
			divider.color = color;
		}
	}

	/// <summary>
	/// Shows the three categories strictly one after another, each as grow icon, count up, then
	/// award points if complete, and finally derives the rank.
	/// </summary>
	public virtual IEnumerator ShowIcons ()
	{
        // Read once here; each full category adds 10 to this local copy and writes it back, so up
        // to 30 points are added in one run.
        int sp = MyPlayerPrefs.GetInt("sciencePoints");
		
		// Grows by 0.1 per frame, about ten frames, checking the x axis only.
		while(peopleIcon.localScale.x < 1)
		{
			yield return null;
			
			peopleIcon.localScale = peopleIcon.localScale+(Vector3.one*0.1f);
		}
		
		// Snapping to exactly one removes any float drift left by the repeated additions.
		peopleIcon.localScale = Vector3.one;
		
		yield return new WaitForSeconds(0.1f);
		
		
		// Starting at -1 and incrementing first shows every value from 0 up to peopleSaved: with 3
		// saved the text goes 0, 1, 2, 3, four steps of 0.05 seconds.
		var current = -1;
		
		while(current < resultsScreen.peopleSaved)
		{
			current++;
			
			peopleSavedText.text = current +"/"+ resultsScreen.totalPeople;
			peopleSavedText.Commit();
			
			yield return new WaitForSeconds(0.05f);
		}

		// Awarding needs an exact match; with zero people the counts match and the category still
		// counts as complete.
		if (resultsScreen.peopleSaved == resultsScreen.totalPeople)
        {
            peopleSavedText.color = new Color(1.0f,0.729f,0.121f);

            sp += 10;
            MyPlayerPrefs.SetInt("sciencePoints", sp);
            AudioManager.Play(spSound);
            StartCoroutine_Auto(SPslideUp(peopleSP));
            sciecnePointsHud.ShowSciencePointsWindow();
        }

        
        
        while(buildingsIcon.localScale.x < 1)
		{
			yield return null;
			
			buildingsIcon.localScale = buildingsIcon.localScale+(Vector3.one*0.1f);
		}
		
		buildingsIcon.localScale = Vector3.one;		
		
		yield return new WaitForSeconds(0.1f);
		
		
		current = -1;
		
		while(current < resultsScreen.buildingsSaved)
		{
			current++;
			
			buildingsSavedText.text = current +"/"+ resultsScreen.totalBuildings;
			buildingsSavedText.Commit();
			
			yield return new WaitForSeconds(0.05f);
		}

        if (resultsScreen.buildingsSaved == resultsScreen.totalBuildings)
        {
            buildingsSavedText.color = new Color(1.0f, 0.729f, 0.121f);

            sp += 10;
            MyPlayerPrefs.SetInt("sciencePoints", sp);
            AudioManager.Play(spSound);
            StartCoroutine_Auto(SPslideUp(housesSP));
            sciecnePointsHud.ShowSciencePointsWindow();
        }

		
        while(missionsIcon.localScale.x < 1)
		{
			yield return null;
			
			missionsIcon.localScale = missionsIcon.localScale+(Vector3.one*0.1f);
		}
		
		missionsIcon.localScale = Vector3.one;		
		
		yield return new WaitForSeconds(0.1f);		
		current = -1;
		while(current < resultsScreen.missionsComplete)
		{
			current++;
			
			missionsCompleteText.text = current +"/"+ resultsScreen.totalMissions;
			missionsCompleteText.Commit();
			
			yield return new WaitForSeconds(0.05f);
		}

        if (resultsScreen.missionsComplete == resultsScreen.totalMissions)
        {
            missionsCompleteText.color = new Color(1.0f,0.729f,0.121f);

            sp += 10;
            MyPlayerPrefs.SetInt("sciencePoints", sp);
            AudioManager.Play(spSound);
            StartCoroutine_Auto(SPslideUp(objectivesSP));
            sciecnePointsHud.ShowSciencePointsWindow();
        }

			
		// Counts the full categories again, so rank ranges from 0 to 3.
		var ranks = 0;
		if(resultsScreen.peopleSaved == resultsScreen.totalPeople) ranks++;
		if(resultsScreen.buildingsSaved == resultsScreen.totalBuildings) ranks++;
		if(resultsScreen.missionsComplete == resultsScreen.totalMissions) ranks++;
		 
		StartCoroutine_Auto(ShowRanking(ranks));
	}

    /// <summary>
    /// Fades the sprite from fully opaque to transparent over about one second, since alpha drops
    /// by the frame time, while moving it along z at 4 units per second.
    /// </summary>
    public virtual IEnumerator SPslideUp(tk2dSprite sprite)
    {
        var color = sprite.color;

        color.a = 1;
        sprite.color = color;

        while (sprite.color.a > 0)
        {
            yield return null;

            color = sprite.color;

            color.a = color.a - Time.deltaTime;

            sprite.color = color;

            var pos = sprite.transform.position;

            pos.z = pos.z + Time.deltaTime * 4;

            sprite.transform.position = pos;

        }
    }
	
	/// <summary>
	/// Runs the bookkeeping before the shield animation, so the saved values and reports happen
	/// before any clip plays.
	/// </summary>
	public virtual IEnumerator ShowRanking (int rank)
	{
		//save progress
		if (MyPlayerPrefs.GetInt(Application.loadedLevelName) < rank + 1)
			MyPlayerPrefs.SetInt(Application.loadedLevelName, rank + 1);
		
		// Casting to int truncates: 7 of 9 saved gives 77.77, stored as 77.
		int  per = (int)(UnityBuiltins.parseFloat(resultsScreen.peopleSaved) / UnityBuiltins.parseFloat(resultsScreen.totalPeople) * 100);
		
		// Each per-level best is only raised, never lowered by a worse run.
		if (MyPlayerPrefs.GetInt(Application.loadedLevelName + "People") <  per)
			MyPlayerPrefs.SetInt(Application.loadedLevelName + "People", per);
		
		
		per = (int)(UnityBuiltins.parseFloat(resultsScreen.buildingsSaved) / UnityBuiltins.parseFloat(resultsScreen.totalBuildings) * 100);
		
		if (MyPlayerPrefs.GetInt(Application.loadedLevelName + "Buildings") <  per)
			MyPlayerPrefs.SetInt(Application.loadedLevelName + "Buildings", per);
		
		
		per = (int)(UnityBuiltins.parseFloat(resultsScreen.missionsComplete) / UnityBuiltins.parseFloat(resultsScreen.totalMissions) * 100);
		
		if (MyPlayerPrefs.GetInt(Application.loadedLevelName + "Objectives") <  per)
			MyPlayerPrefs.SetInt(Application.loadedLevelName + "Objectives", per);

        // Only these six level names report an achievement here, each with its own id.
        switch (Application.loadedLevelName)
        {
            case "Level1.5":
                Achievements.ReportAchievement(1);
                break;
            case "Level2.5":
                Achievements.ReportAchievement(2);
                break;	
            case "Level3.5":
                Achievements.ReportAchievement(3);
                break;	
            case "Level4.5":
                Achievements.ReportAchievement(4);
                break;
            case "Level5.5":
                Achievements.ReportAchievement(5);
                break;	
            case "Level6.5":
                Achievements.ReportAchievement(6);
                break;			
        }
		
		if (
                MyPlayerPrefs.GetInt("Level1.1") >= 4
			&& MyPlayerPrefs.GetInt("Level1.2") >= 4
			&& MyPlayerPrefs.GetInt("Level1.3") >= 4
			&& MyPlayerPrefs.GetInt("Level1.4") >= 4
            && MyPlayerPrefs.GetInt("Level1.5") >= 4
			&& MyPlayerPrefs.GetInt("Level2.1") >= 4
			&& MyPlayerPrefs.GetInt("Level2.2") >= 4
			&& MyPlayerPrefs.GetInt("Level2.3") >= 4
			&& MyPlayerPrefs.GetInt("Level2.4") >= 4
			&& MyPlayerPrefs.GetInt("Level2.5") >= 4
			&& MyPlayerPrefs.GetInt("Level3.1") >= 4
			&& MyPlayerPrefs.GetInt("Level3.2") >= 4
			&& MyPlayerPrefs.GetInt("Level3.3") >= 4
			&& MyPlayerPrefs.GetInt("Level3.4") >= 4
			&& MyPlayerPrefs.GetInt("Level3.5") >= 4
			&& MyPlayerPrefs.GetInt("Level4.1") >= 4
			&& MyPlayerPrefs.GetInt("Level4.2") >= 4
			&& MyPlayerPrefs.GetInt("Level4.3") >= 4
			&& MyPlayerPrefs.GetInt("Level4.4") >= 4
			&& MyPlayerPrefs.GetInt("Level4.5") >= 4
			&& MyPlayerPrefs.GetInt("Level5.1") >= 4
			&& MyPlayerPrefs.GetInt("Level5.2") >= 4
			&& MyPlayerPrefs.GetInt("Level5.3") >= 4
			&& MyPlayerPrefs.GetInt("Level5.4") >= 4
			&& MyPlayerPrefs.GetInt("Level5.5") >= 4
			&& MyPlayerPrefs.GetInt("Level6.1") >= 4
			&& MyPlayerPrefs.GetInt("Level6.2") >= 4
			&& MyPlayerPrefs.GetInt("Level6.3") >= 4
			&& MyPlayerPrefs.GetInt("Level6.4") >= 4
			&& MyPlayerPrefs.GetInt("Level6.5") >= 4)
			
			Achievements.ReportAchievement(9);
		//progress
		
		var total = 0f;
		// The thirty levels each add 4 to total, so total is 120; a count of 60 gives a reported
		// progress of 50.
		var count = 0f;
		
		total+=4;count+=MyPlayerPrefs.GetInt("Level1.1");
		total+=4;count+=MyPlayerPrefs.GetInt("Level1.2");
		total+=4;count+=MyPlayerPrefs.GetInt("Level1.3");
		total+=4;count+=MyPlayerPrefs.GetInt("Level1.4");
		total+=4;count+=MyPlayerPrefs.GetInt("Level1.5");
		total+=4;count+=MyPlayerPrefs.GetInt("Level2.1");
		total+=4;count+=MyPlayerPrefs.GetInt("Level2.2");
		total+=4;count+=MyPlayerPrefs.GetInt("Level2.3");
		total+=4;count+=MyPlayerPrefs.GetInt("Level2.4");
		total+=4;count+=MyPlayerPrefs.GetInt("Level2.5");
		total+=4;count+=MyPlayerPrefs.GetInt("Level3.1");
		total+=4;count+=MyPlayerPrefs.GetInt("Level3.2");
		total+=4;count+=MyPlayerPrefs.GetInt("Level3.3");
		total+=4;count+=MyPlayerPrefs.GetInt("Level3.4");
		total+=4;count+=MyPlayerPrefs.GetInt("Level3.5");
		total+=4;count+=MyPlayerPrefs.GetInt("Level4.1");
		total+=4;count+=MyPlayerPrefs.GetInt("Level4.2");
		total+=4;count+=MyPlayerPrefs.GetInt("Level4.3");
		total+=4;count+=MyPlayerPrefs.GetInt("Level4.4");
		total+=4;count+=MyPlayerPrefs.GetInt("Level4.5");
		total+=4;count+=MyPlayerPrefs.GetInt("Level5.1");
		total+=4;count+=MyPlayerPrefs.GetInt("Level5.2");
		total+=4;count+=MyPlayerPrefs.GetInt("Level5.3");
		total+=4;count+=MyPlayerPrefs.GetInt("Level5.4");
		total+=4;count+=MyPlayerPrefs.GetInt("Level5.5");
		total+=4;count+=MyPlayerPrefs.GetInt("Level6.1");
		total+=4;count+=MyPlayerPrefs.GetInt("Level6.2");
		total+=4;count+=MyPlayerPrefs.GetInt("Level6.3");
		total+=4;count+=MyPlayerPrefs.GetInt("Level6.4");
		total+=4;count+=MyPlayerPrefs.GetInt("Level6.5");
		
		
		// Sums the stored values of all thirty levels, where a value of 4 is what this method
		// writes for rank 3.
		Achievements.ReportGameProgress((count/total) * 100);

        if(GameController.crystalsCollected > 0)
            Achievements.ReportSendCrystalsCollected(GameController.crystalsCollected);

        //Analytics

        Dictionary<string,object> eventKeyValue = new Dictionary<string, object>();
        eventKeyValue.Add("levelName",Application.loadedLevelName);
        // Time since startup and time since the level loaded are sent as recorded at this point in
        // the sequence.
        eventKeyValue.Add("sessionTime",Time.realtimeSinceStartup);
        eventKeyValue.Add("levelTime", Time.timeSinceLevelLoad);
        eventKeyValue.Add("sciencePoints",MyPlayerPrefs.GetInt("sciencePoints"));
        eventKeyValue.Add("progress",(count / total) * 100);
        eventKeyValue.Add("rank",rank);
        // The result of sending the custom event is written to the log.
        Debug.Log(UnityAnalytics.CustomEvent("OnLevelComplete",eventKeyValue));


		var start = new Vector3(8.782f,-0.286f,0);
		var end = new Vector3(5.175f,-0.286f,0);
		shieldAnim.GetComponent<Renderer>().enabled = true;
		shieldAnim.transform.localPosition = start;
		
		// Moves 0.3 left per frame: the 3.607 distance takes 13 frames, then the position is
		// snapped to end.
		while(shieldAnim.transform.localPosition.x > end.x)
		{
			yield return null;
			
			shieldAnim.transform.localPosition = shieldAnim.transform.localPosition-new Vector3(0.3f,0,0);
		}
		
		shieldAnim.transform.localPosition = end;
		// Always true for the 0 to 3 ranks that ShowIcons passes, so the first clip always plays.
		if(rank >= 0)
		{
			shieldAnim.Play("Ranking0");
			AudioManager.Play(wooshSound);
		}
		
		// Each stage waits for the previous clip to finish before deciding whether to play the
		// next one.
		while(shieldAnim.IsPlaying("Ranking0"))
			yield return null;
		
		if(rank >= 1)
		{
			shieldAnim.Play("Ranking1");
			AudioManager.Play(swordSound);
		}
		else
			isDone = true;
		
		while(shieldAnim.IsPlaying("Ranking1"))
			yield return null;
		
		if(rank >= 2)
		{
			shieldAnim.Play("Ranking2");
			AudioManager.Play(swordSound);
		}
		else
			isDone = true;
		
		while(shieldAnim.IsPlaying("Ranking2"))
			yield return null;
		
		if(rank >= 3)
		{
			shieldAnim.Play("Ranking3");
			AudioManager.Play(swordSound);
			// With rank 3, isDone is set by this completion callback instead of directly.
			shieldAnim.AnimationCompleted = (animator, clip) => AnimDone();
			
			// The sheen sound follows the sword sound by 0.363 seconds.
			yield return new WaitForSeconds(0.363f);
			AudioManager.Play(sheenSound);
		}	
		else
			isDone = true;
	}
	
	public virtual void AnimDone()
	{
		isDone = true;
	}
}
