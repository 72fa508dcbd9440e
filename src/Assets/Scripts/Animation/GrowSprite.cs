/*
 * Each frame grows a tk2dSprite's scale from zero toward its scale at Start, then snaps back to
 * zero and starts again; fadeOut lowers alpha as the sprite grows.
 */
using UnityEngine;

[System.Serializable]
public class GrowSprite : MonoBehaviour {

 private tk2dSprite sprite;
 private Vector3 startingScale;
 private Vector3 size;
 public float growSpeed = 2;
 public bool fadeOut;

 // Use this for initialization
 public virtual void Start () {
  sprite = GetComponent(typeof(tk2dSprite)) as tk2dSprite;
  startingScale = sprite.scale;
 }
 
 // Update is called once per frame
 public virtual void Update () {
  
  // This counts frames, not time. With growSpeed 2, each frame adds 4% of the starting scale, so
  // one cycle lasts about 25 frames.
  size += (startingScale * 0.02f) * growSpeed;
  if(size.x > startingScale.x)
  size = Vector3.zero;
  
  sprite.scale = size;
  
  if(fadeOut)
  sprite.color = new Color(1,1,1,1-(size.x / startingScale.x));
  
  
 }
 
}
