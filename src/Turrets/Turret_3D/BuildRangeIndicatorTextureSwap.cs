/*
 * Shows the large range-indicator sprite when the build-range upgrade pref equals 2, otherwise the
 * small one.
 */
using System;

[System.Serializable]
public class BuildRangeIndicatorTextureSwap : UnityEngine.MonoBehaviour {
	public string smallSprite;
	public string largeSprite;

	public virtual void Start() {
		if(MyPlayerPrefs.GetInt("buildrangeupgrade") == 2) ((tk2dSprite)GetComponent(typeof(tk2dSprite))).SetSprite(largeSprite);
		else ((tk2dSprite)GetComponent(typeof(tk2dSprite))).SetSprite(smallSprite);
	}
	public virtual void Main() {}
}
