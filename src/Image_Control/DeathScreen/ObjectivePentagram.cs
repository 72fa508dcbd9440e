/*
 * Runs an ordered collection objective in which the player must light the pentagrams in index
 * order. Each frame, UpdateLoop calls CheckDistance. CheckDistance lights the pentagram at index
 * current when the player stands near its unlit marker, and resets all progress if the player
 * steps near any other unlit marker. UpdateLoop then compares current with the count it saw last
 * frame and, on any change, asks a parent to show the window for two seconds and updates the
 * counter text. Reaching target marks the objective complete, spawns crystal chunks and ends the
 * loop. pentagramsOn is indexed alongside pentagramsOff, so it needs at least as many entries.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ObjectivePentagram : Objective
{
    /// <summary>
    /// Counts the pentagrams lit so far, and doubles as the index of the one that must be reached
    /// next.
    /// </summary>
    public int current;
    public int target = 5;
    public GameObject[] pentagramsOn;
    public GameObject[] pentagramsOff;
    public Transform player;
    public AudioSource collectSound;
    public AudioClip completeSound;
    public AudioClip badSound;
    public GameObject crystalChunk;
    public ParticleSystem particleEffect;

    public override IEnumerator UpdateLoop()
    {
        text.text = current + "/" + target;
        // A reset from, say, 2 back to 0 also counts as a change, so the window reappears and the
        // text drops to 0/target.
        int lastCount = 0;

        while (true)
        {
            yield return null;
            CheckDistance();

            if (current != lastCount)
            {
                lastCount = current;
                SendMessageUpwards("ShowWindow", 2);

                // The count is clamped so the text never shows more than the target, even if the
                // count overshoots it.
                if(current >= target)
                {
                    current = target;
                    text.text = current + "/" + target;
                    complete = true;
                    text.color = successColour;

                    if (completeSound) AudioManager.Play(completeSound);

                    // Six chunks are spawned at each lit pentagram, so five pentagrams give thirty
                    // chunks.
                    for (int i = 0; i < pentagramsOn.Length; i++)
                    {
                        CacheManager.Instantiate(crystalChunk, pentagramsOn[i].transform.position, Quaternion.Euler(90, 0, 0));
                        CacheManager.Instantiate(crystalChunk, pentagramsOn[i].transform.position, Quaternion.Euler(90, 0, 0));
                        CacheManager.Instantiate(crystalChunk, pentagramsOn[i].transform.position, Quaternion.Euler(90, 0, 0));
                        CacheManager.Instantiate(crystalChunk, pentagramsOn[i].transform.position, Quaternion.Euler(90, 0, 0));
                        CacheManager.Instantiate(crystalChunk, pentagramsOn[i].transform.position, Quaternion.Euler(90, 0, 0));
                        CacheManager.Instantiate(crystalChunk, pentagramsOn[i].transform.position, Quaternion.Euler(90, 0, 0));
                    }

                    break;
                }

                text.text = current + "/" + target;
            }
        }
    }

    public virtual void CheckDistance()
    {
        for(int i = 0; i < pentagramsOff.Length; i++)
        {
            if (pentagramsOff[i].activeInHierarchy)
            {
                // Comparing squared distance with 3 means a reach of about 1.73 units, without
                // taking a square root.
                if ((player.position - pentagramsOff[i].transform.position).sqrMagnitude < 3)
                {
                    // With current at 2, only index 2 can be collected; standing on any other
                    // unlit marker goes to the reset branch.
                    if (current == i)
                    {
                        current++;
                        pentagramsOff[i].SetActive(false);
                        pentagramsOn[i].SetActive(true);
                        // The pitch climbs 0.02 per pentagram, so it rises through a run and is
                        // put back to 1 on reset.
                        collectSound.pitch += 0.02f;
                        collectSound.Play();

                        if (particleEffect)
                        {
                            particleEffect.transform.position = pentagramsOn[i].transform.position;
                            particleEffect.Emit(10);
                        }
                    }
                    else
                    {
                        //wrong pentagram collecting, lose progress
                        if(current > 0)
                        {
                            if (badSound != null) AudioManager.Play(badSound);

                            for(int t = 0; t < pentagramsOff.Length; t++)
                            {
                                pentagramsOff[t].SetActive(true);
                                pentagramsOn[t].SetActive(false);
                            }

                            collectSound.pitch = 1;
                        }
                        // The break ends the scan, so nothing else is collected in the frame a
                        // reset happens.
                        current = 0;

                        break;
                    }
                }
            }
        }
    }
}
