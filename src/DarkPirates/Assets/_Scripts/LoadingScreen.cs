/*
 * LoadLevel records the target level and opens the LoadingScreen scene. This component's Start in
 * that scene then loads the target asynchronously and animates the loading text. OnDisable clears
 * isLoading when the screen goes away, which allows LoadLevel to run again. The chunk and progress
 * callbacks mark loadedmask entries as installed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoadingScreen : MonoBehaviour
{
	public static bool isLoading;
	public tk2dTextMesh textMesh;
	public static string levelToLoad = string.Empty;
	public GameObject streamingLevelMessage;
	
	public static void LoadLevel(string level)
	{
		// Calls made while a load is already in progress are ignored.
		if (isLoading)
			return;
		isLoading = true;
		// TextLoop waits in scaled time, so with a time scale of 0 the dots would never advance.
		Time.timeScale = 1;
		AudioManager.StopMusic();
		levelToLoad = level;
		Application.LoadLevel("LoadingScreen");
	}
	
	public void OnDisable()
	{
		isLoading = false;
	}
	
	public void Start()
	{
		StartCoroutine(TextLoop());
		streamingLevelMessage.SetActive(false);
		
		// With no level set, the loading screen just stays up.
		if(levelToLoad == string.Empty)
		{
			Debug.Log("Error: No level to load");
		}
		else
		{
			Application.LoadLevelAsync(levelToLoad);
		}
	}

	public int launchRange = 8;

	private uint kApplicationChunkId = 1001;
	public int[] loadedmask;
	public string[] sceneNames;

	public IEnumerator TextLoop()
	{
		int count = 0;
		while(true)
		{
			yield return new WaitForSeconds(0.25f);
			count++;
			// count runs 1, 2, 3, 0, so the text shows one, two, three and then no dots.
			if(count > 3)
			{
				count = 0;
			}
			
			if(count == 0)
			{
				textMesh.text = Language.GetText("Menu.Loading");
			}
			if(count == 1)
			{
				textMesh.text = Language.GetText("Menu.Loading") + ".";
			}
			if(count == 2)
			{
				textMesh.text = Language.GetText("Menu.Loading") + "..";
			}
			if(count == 3)
			{
				textMesh.text = Language.GetText("Menu.Loading") + "...";
			}
		}
	}

	private bool isFullyInstalled = true;

	public void OnChunkInstalled(uint value)
	{
		Debug.Log("Got value: " + value);

		// Chunk IDs count up from 1001, so 1003 marks index 2. IDs outside the mask's range are
		// ignored.
		if (value >= kApplicationChunkId && value < kApplicationChunkId + loadedmask.Length)
			loadedmask[value - kApplicationChunkId] = 1;

		Debug.Log("Chunk Installed: " + value);
	}

	public uint m_Progress;

	public void OnProgressChanged(uint progress)
	{
		m_Progress = progress;
		// Progress of 100 or more marks every chunk as loaded.
		if (progress >= 100)
			OnInstallCompleted();
	}

	public void OnInstallCompleted()
	{
		Debug.Log("> Install Reported As Complete <");
		for (int i=0; i < loadedmask.Length; i++)
			loadedmask[i] = 1;
		isFullyInstalled = true;
	}
}
