/*
 * Pickup objective. Each frame CheckDistance hides active items near the player and adds to
 * current, and UpdateLoop reacts to changes in that count. Reaching target caps the count, marks
 * the objective complete, plays completeSound and spawns crystal chunks at the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ObjectiveCollectItems : Objective
{
	public int current;
	public int target = 10;
	public Transform player;
	public GameObject[] items;
	public AudioSource collectSound;
	public AudioClip completeSound;
	public GameObject crystalChunk;
	public GameObject particleEffect;

	public override IEnumerator UpdateLoop()
	{
		text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
		int lastCount = 0;
		while (true) {
			yield return null;
			CheckDistance();
			if (current != lastCount) {
				lastCount = current;
				SendMessageUpwards("ShowWindow", 2);
				if (current >= target) {
					current = target;
					text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
					complete = true;
					text.color = successColour;
					if (completeSound != null)
					AudioManager.Play(completeSound);
					// Ten chunks are spawned, all at the player's position and rotated 90 degrees
					// on x.
					for (int j = 0; j < 10; j++) {
						if (crystalChunk != null)
						CacheManager.Instantiate(crystalChunk, player.position, Quaternion.Euler(90f, 0f, 0f));
					}
					yield break;
				}
				text.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current, "/"), target);
			}
		}
	}

	public virtual void CheckDistance()
	{
		for (int i = 0; i < items.Length; i++) {
			if (items[i].activeInHierarchy) {
				// A squared distance under 3 means within about 1.73 units; deactivating the item
				// keeps it from being counted twice.
				if ((player.position - items[i].transform.position).sqrMagnitude < 3) {
					current += 1;
					if (particleEffect != null)
					CacheManager.Instantiate(particleEffect, items[i].transform.position, Quaternion.identity);
					items[i].SetActive(false);
					// Pitch rises 0.02 per pickup and is never reset here, so ten pickups raise it
					// by 0.2.
					collectSound.pitch = collectSound.pitch + 0.02f;
					collectSound.Play();
				}
			}
		}
	}
}
