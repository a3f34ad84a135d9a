/*
 * Plays a spawn effect once and then removes itself. Awake finds two child particle systems by
 * name and stops them. Start then runs a coroutine that plays both systems and destroys this
 * object once both have stopped.
 */
using System;
using UnityEngine;
using System.Collections;

public class Appearance : MonoBehaviour
{
    private GameObject ef1;
    private GameObject ef2;

    IEnumerator update()
    {
        ParticleSystem ps1 = ef1.particleSystem;
        ParticleSystem ps2 = ef2.particleSystem;
        ps1.Play();
        ps2.Play();

        // Waits one frame per pass; a looping system keeps this loop, and so the object, alive.
        while (ps2.isPlaying || ps1.isPlaying)
        {
            yield return null;
        }

        Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(update());
    }

    private void Awake()
    {
        foreach (Transform tr in transform)
        {
            if (tr.name.Equals("MobRespNew_01"))
            {
                ef1 = tr.gameObject;
            }
            else if (tr.name.Equals("MobRespNew_02"))
            {
                ef2 = tr.gameObject;
            }
        }

        //show later
        ef1.particleSystem.Stop();
        ef2.particleSystem.Stop();
    }

}
