/*
 * Runs an ordered doll collection objective. CheckDistance hides the doll at index current when
 * the player comes within range and advances the count. Dolls touched out of turn are ignored, and
 * progress is never reset. UpdateLoop reacts to each count change by showing the window and
 * updating the text. On reaching target it marks the objective complete, plays the completion
 * clip, spawns ten crystal chunks at the player and ends.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ObjectiveRussianDolls : Objective
{
    public int current;
    public int target = 5;
    public GameObject[] dolls;
    public Transform player;
    public AudioSource collectSound;
    public AudioClip completeSound;
    public GameObject crystalChunk;
    public GameObject particleEffect;

    public override IEnumerator UpdateLoop()
    {
        text.text = current + "/" + target;
        int lastCount = 0;

        while (true)
        {
            yield return null;
            CheckDistance();

            if (current != lastCount)
            {
                lastCount = current;
                SendMessageUpwards("ShowWindow", 2);

                // target can be set lower than the number of dolls, in which case the objective
                // finishes before every doll is taken.
                if (current >= target)
                {
                    current = target;
                    text.text = current + "/" + target;
                    complete = true;
                    text.color = successColour;

                    if (completeSound) AudioManager.Play(completeSound);

                    for(int i = 0; i < 10; i++)
                    {
                        CacheManager.Instantiate(crystalChunk, player.position, Quaternion.Euler(90, 0, 0));
                    }

                    break;
                }

                text.text = current + "/" + target;
            }
        }
    }

    public virtual void CheckDistance()
    {
        for(int i = 0; i < dolls.Length; i++)
        {
            if (dolls[i].activeInHierarchy)
            {
                // A squared distance below 3 means within about 1.73 units of the doll.
                if ((player.position - dolls[i].transform.position).sqrMagnitude < 3)
                {
                    // A doll reached out of turn stays active and can be collected later, once its
                    // turn comes.
                    if (current == i)
                    {
                        current++;

                        // The effect is spawned before the doll is hidden, at the doll's position.
                        if(particleEffect) CacheManager.Instantiate(particleEffect, dolls[i].transform.position, Quaternion.identity);

                        dolls[i].SetActive(false);
                        collectSound.pitch += 0.02f;
                        collectSound.Play();
                    }
                }
            }
        }
    }
}
