/*
 * Makes children named Alien blink. Each frame has a 0.2% chance of starting changeTexture, about
 * once every 8 s at 60 frames per second. changeTexture shows closedEyes for 0.1 s on each match
 * in turn before restoring openEyes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class moveFish : MonoBehaviour
{
    public Texture openEyes;

    public Texture closedEyes;

    public moveFish()
    {
    }

    public virtual IEnumerator changeTexture()
    {
        var transforms = GetComponentsInChildren(typeof(Transform));
        for (var i = 0; i < transforms.Length; i++)
            if (((Transform) transforms[i]).name == "Alien")
            {
                ((Transform) transforms[i]).renderer.material.mainTexture =
                    closedEyes;
                yield return new WaitForSeconds(0.1f);
                ((Transform) transforms[i]).renderer.material.mainTexture =
                    openEyes;
            }
    }

    public virtual void Update()
    {
        if (UnityEngine.Random.value < 0.002f) StartCoroutine(changeTexture());
    }

    public virtual void Main()
    {
    }
}
