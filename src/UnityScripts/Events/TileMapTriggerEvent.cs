using System.Collections;
using UnityEngine;

[System.Serializable]
public class TileChange{
	public int x;
	public int y;
	public int layer;
	public int tile;
	public Transform target;
}

[System.Serializable]
public class TileMapTriggerEvent : MonoBehaviour {
	public tk2dTileMap map;
	public Sequence sequence;
	public int sequenceNumber;
	public ButtonTrigger[] triggers;
	public TileChange[] tilesToChange;
	
	/// <summary>
	/// Polls once per frame. It fires only after the sequence reaches sequenceNumber (or has none)
	/// and every trigger is on. It runs once, then stops. With no triggers it fires as soon as the
	/// sequence condition holds.
	/// </summary>
	public IEnumerator Start (){
		for (;;) {
			yield return null;
            //if sequence has not been run yet
			bool allTriggers = new bool();
			if (sequence) {
				if (sequence.index >= sequenceNumber) {
					allTriggers = true;
				}
			}else
				allTriggers = true;
			
			//if sequence passed or sequence number not used and can set tile
			if (allTriggers){
                //check if all trigers are hit
				for (int i =0; i<triggers.Length; i++){
		            if (!triggers[i].on) {
						allTriggers = false;
						break;
					}
				}
				if (allTriggers) {
					TriggerTileChange();
					break;
				}
				
			}
		}
	}
	
	public void TriggerTileChange (){
        //foreach tile that needs to change
		for (int i = 0; i<tilesToChange.Length; i++){
            //find the new location
			if (tilesToChange[i].target)
				map.GetTileAtPosition(tilesToChange[i].target.position, out tilesToChange[i].x,  out tilesToChange[i].y);

            //set the tile
			map.SetTile(tilesToChange[i].x, tilesToChange[i].y, tilesToChange[i].layer, tilesToChange[i].tile);
		}
        //rebuild the map with new tiles
		map.Build ();
	}
		
	
}
