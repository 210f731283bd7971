/*
 * Spawns a random prefab from ballsArray under this transform each time the accumulated frame time
 * reaches instantiateSpeed. Each copy goes at a random x within the limits scaled by the screen's
 * aspect ratio, at this object's y and at z 0. Start sets the scene's spawn interval and the
 * screen ratios that Update needs. Each copy's scale is multiplied by proportionScale /
 * objectProportion; after Start, that ratio equals objectProportion's value before Start, 1.8 by
 * default, because the screen terms cancel.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class instantiate : MonoBehaviour
{
    /// <summary>
    /// Needs at least one entry, since Update picks an index from it at random on every spawn.
    /// </summary>
    public Transform[] ballsArray;

    public float instantiateSpeed;

    public float randomfloat;

    private float time;

    private float proportion;

    private float proportionScale;

    private float ww;

    private float hh;

    private float horizRatio;

    private float vertRatio;

    public float objectProportion;

    public float leftLimitObjects;

    public float rightLimitObjects;

    private int numberOfObjects;

    public instantiate()
    {
        instantiateSpeed = 0.35f;

        objectProportion = 1.8f;

        leftLimitObjects = -1.1f;

        rightLimitObjects = 1.1f;

        numberOfObjects = 10;
    }

    public virtual void Start()
    {
        // Scenes 11 to 15 shorten the interval step by step from 0.33 s to 0.29 s; other scenes
        // keep the Inspector value.
        if (Application.loadedLevel == 11)
            instantiateSpeed = 0.33f;
        else if (Application.loadedLevel == 12)
            instantiateSpeed = 0.32f;
        else if (Application.loadedLevel == 13)
            instantiateSpeed = 0.31f;
        else if (Application.loadedLevel == 14)
            instantiateSpeed = 0.30f;
        else if (Application.loadedLevel == 15) instantiateSpeed = 0.29f;
        ww = Screen.width;
        hh = Screen.height;
        // Aspect ratio. At 960x640 it is 1.5, so the default limits of -1.1 and 1.1 become a spawn
        // range of -1.65 to 1.65.
        proportion = ww / hh;
        horizRatio = (float) Screen.width / 960;
        vertRatio = (float) Screen.height / 640;
        // Both lines use numberOfObjects * horizRatio / vertRatio. At 1920x1080 that is 10 * 2 /
        // 1.6875, about 11.85, so proportionScale is about 21.3 and objectProportion about 11.85,
        // a ratio of 1.8.
        proportionScale = numberOfObjects * horizRatio / vertRatio * objectProportion;
        objectProportion = numberOfObjects * horizRatio / vertRatio;
    }

    public virtual void Update()
    {
        time += Time.deltaTime;
        // Any overshoot past the interval is dropped, because time is reset to a fixed value below
        // rather than reduced by the interval.
        if (time >= instantiateSpeed)
        {
            // The int Range excludes its maximum, so the index is always valid.
            var theBall = UnityEngine.Random.Range(0,
                ballsArray.Length);
            var instantiate = (Transform) Instantiate(ballsArray[theBall],
                new Vector3(
                    UnityEngine.Random.Range(leftLimitObjects * proportion,
                        rightLimitObjects * proportion), transform.position.y,
                    0), transform.rotation);
            // killer walks these children through its container reference when the game is lost.
            instantiate.parent = transform;
            instantiate.Rotate(0, 0, 0);
            instantiate.renderer.transform.localScale =
                new Vector3(
                    instantiate.transform.localScale.x * proportionScale /
                    objectProportion,
                    instantiate.transform.localScale.y * proportionScale /
                    objectProportion,
                    instantiate.transform.localScale.z * proportionScale /
                    objectProportion);
            // A negative reset adds to the next interval. For example, on level 1 it is 0.35 + 0.2
            // = 0.55 s, and on levels 11-15 and other scenes it is just instantiateSpeed.
            if (Application.loadedLevel == 1)
                time = -0.2f;
            else if (Application.loadedLevel == 2)
                time = -0.2f;
            else if (Application.loadedLevel == 3)
                time = -0.2f;
            else if (Application.loadedLevel == 4)
                time = -0.2f;
            else if (Application.loadedLevel == 5)
                time = -0.2f;
            else if (Application.loadedLevel == 6)
                time = -0.1f;
            else if (Application.loadedLevel == 7)
                time = -0.1f;
            else if (Application.loadedLevel == 8)
                time = -0.1f;
            else if (Application.loadedLevel == 9)
                time = -0.1f;
            else if (Application.loadedLevel == 10)
                time = -0.1f;
            else if (Application.loadedLevel == 11)
                time = 0;
            else if (Application.loadedLevel == 12)
                time = 0;
            else if (Application.loadedLevel == 13)
                time = 0;
            else if (Application.loadedLevel == 14)
                time = 0;
            else time = 0;
        }
    }

    public virtual void Main()
    {
    }
}
