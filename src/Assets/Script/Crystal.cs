/*
 * Crystal is a harvestable resource that sits on the grid and shows a sprite matching how much
 * value is left. Awake puts it at ground level and snaps it to the nearest grid cell. Harvest
 * lowers the value and either refreshes the sprite or, once the value reaches zero or below, runs
 * CleanUp. CleanUp rebuilds the nearest-crystal path map, asks harvesters in range to look for a
 * new crystal, and returns the object to the cache.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Crystal : MonoBehaviour
{
	public float crystalValue;

	public CrystalValueSprite[] spriteValue;

	public tk2dSprite sprite;

	public LayerMask buildingLayer;

	public Renderer buildRangeIndicator;

	public virtual void Awake()
	{
		Vector3 position = transform.position;
		position.y = 0f;
		transform.position = position;
		// Each axis is rounded to the nearest cell, e.g. x 7.4 with gridWidth 2 gives round(3.7) =
		// 4, so x becomes 8.
		int gridX = (int)Mathf.Round(transform.position.x / GridManager.gridWidth);
		int gridZ = (int)Mathf.Round(transform.position.z / GridManager.gridHeight);
		Vector3 snapped = transform.position;
		snapped.x = gridX * GridManager.gridWidth;
		transform.position = snapped;
		snapped = transform.position;
		snapped.z = gridZ * GridManager.gridHeight;
		transform.position = snapped;
	}

	public virtual IEnumerator Start()
	{
		yield return null;
		SetSprite();
	}

	public virtual void OnEnable()
	{
		GetComponent<Collider>().enabled = true;
		buildRangeIndicator.enabled = false;
	}

	public virtual void Update()
	{
		if (TurretManager.currentTurret == 16)
		{
			buildRangeIndicator.enabled = true;
		}
		else
		{
			buildRangeIndicator.enabled = false;
		}
	}

	public virtual void SetValue(float amount)
	{
		crystalValue = amount;
		SetSprite();
	}

	public virtual void Harvest(float amount)
	{
		crystalValue -= amount;
		if (!(crystalValue > 0))
		{
			CleanUp();
		}
		else
		{
			SetSprite();
		}
	}

	public virtual void SetSprite()
	{
		int spriteIndex = 0;
		// This keeps the last entry whose threshold is at or below the current value and stops at
		// the first one above it, so spriteValue must be in ascending order. With thresholds 0, 50
		// and 100 and a value of 70, index 1 is chosen; if no entry qualifies, index 0 is used.
		for (int i = 0; i < spriteValue.Length; i++)
		{
			if (spriteValue[i].crystalValue <= crystalValue)
			{
				spriteIndex = i;
				continue;
			}
			break;
		}
		sprite.SetSprite(spriteValue[spriteIndex].sprite);
	}

	public virtual void CleanUp()
	{
		GridManager.RegenerateMap((int)AIPathType.NearestCrystal);
		GetComponent<Collider>().enabled = false;
		Collider[] nearby = Physics.OverlapSphere(transform.position, Harvester.range, buildingLayer);
		if (nearby.Length > 0)
		{
			for (int i = 0; i < nearby.Length; i++)
			{
				Harvester harvester = (Harvester)nearby[i].GetComponent(typeof(Harvester));
				if (harvester)
				{
					harvester.LookForNearestCrystal();
				}
			}
		}
		CacheManager.Cache(gameObject);
	}

	public virtual void Main()
	{
	}
}
