/*
 * Acts as a trigger that removes every collider entering it while the static enable is true,
 * lowering lives and showing the count. When lives run out and the restart object is still
 * inactive, it disables the click, winLost and spawner scripts. It also plays a lost sound once
 * and runs Dieing once by switching itself off. Dieing plays a tail animation on each child of
 * container and starts Fading, which after 2.6 s swaps each child for a particleFade copy and
 * shows the lost picture and the buttons. StopFading removes those copies 1.6 s later.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class killer : MonoBehaviour
{
    public GameObject livesObject;

    public int lives;

    public GUIText time;

    public GameObject container;

    public GUITexture winText2;

    public GUITexture winText;

    public AudioClip lostSound;

    public AudioClip lostSound2;

    public bool playOnce;

    public Texture LostPicture;

    public GameObject restart;

    public GameObject backtomenu;

    public AudioClip dieSound;

    public GameObject particleFade;

    public UnityScript.Lang.Array particleFadeArray;

    public AudioClip explodeSound;

    /// <summary>
    /// Static, so it is shared by every killer. Start sets it back to true, and while it is false,
    /// entering objects are left alone.
    /// </summary>
    [NonSerialized] public static bool enable = true;

    public killer()
    {
        lives = 3;

        particleFadeArray = new UnityScript.Lang.Array();
    }

    public virtual void Start()
    {
        enable = true;
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (enable)
        {
            Destroy(collider.transform.gameObject);
            // lives starts at 3, so the first two entries show 2 and 1, and the third reaches 0
            // and ends the game. The 3 case is reached only when the Inspector sets lives above 3.
            lives--;
            if (lives == 3)
                livesObject.guiText.text = "3";
            else if (lives == 2)
                livesObject.guiText.text = "2";
            else if (lives == 1)
                livesObject.guiText.text = "1";
            else if (!restart.activeSelf)
            {
                // Runs for each entry at 0 or fewer lives until Fading activates restart. After
                // that, further entries only destroy the object and count down.
                livesObject.guiText.text = "3";
                ((clickdetecting) Camera.main.GetComponent(typeof(clickdetecting))).enabled = false;
                ((winLost) time.GetComponent(typeof(winLost))).enabled = false;
                ((clickdetecting) Camera.main.GetComponent(typeof(clickdetecting))).enabled = false;
                ((instantiate) container.GetComponent(typeof(instantiate))).enabled = false;
                ballsound.volumeUp = true;
                // Checking and clearing enabled makes Dieing run once, even if several objects
                // enter before the fade.
                if (enabled)
                {
                    enabled = false;
                    Dieing();
                }

                // The lost sound is one of the two clips, chosen with equal chance; playOnce then
                // stays true, so it is not played again.
                if (!playOnce)
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        audio.PlayOneShot(lostSound, 0.3f);
                        playOnce = true;
                    }
                    else
                    {
                        audio.PlayOneShot(lostSound2, 0.3f);
                        playOnce = true;
                    }
            }
        }
    }

    public virtual void Dieing()
    {
        // The main camera's volume is lowered to 0.1 while the death sound plays and raised to 0.3
        // at the end of Fading.
        Camera.mainCamera.audio.volume = 0.1f;
        audio.PlayOneShot(dieSound, 1.0f);
        Transform item;
        var enumerator = UnityRuntimeServices
            .GetEnumerator(container.transform);
        while (enumerator.MoveNext())
        {
            var value = enumerator.Current;
            var coerced = value is Transform ? value : RuntimeServices.Coerce(value, typeof(Transform));
            item = (Transform) coerced;
            // Each container child is expected to have a direct child named squirrel_tail_Rig that
            // holds the named animation clip.
            var emo = item.transform.Find("squirrel_tail_Rig");
            UnityRuntimeServices.Update(enumerator, item);
            emo.animation.Play("squirrel_tail_Rig@crazy hand gesture - loop");
        }

        StartCoroutine_Auto(Fading());
    }

    public virtual System.Collections.IEnumerator Fading()
    {
        // The swap happens 2.6 s after Dieing, and StopFading clears the particles another 1.6 s
        // later, 4.2 s in all.
        yield return new WaitForSeconds(2.6f);
        Transform child;
        var enumerator = UnityRuntimeServices
            .GetEnumerator(container.transform);
        while (enumerator.MoveNext())
        {
            var value = enumerator.Current;
            var coerced = value is Transform ? value : RuntimeServices.Coerce(value, typeof(Transform));
            child = (Transform) coerced;
            var particleFade = (GameObject) Instantiate(this.particleFade,
                child.transform.position, child.transform.rotation);
            UnityRuntimeServices.Update(enumerator, child);
            particleFadeArray.Push(particleFade);
            // Destroy takes effect after the current frame, so the loop still walks every child.
            Destroy(child.gameObject);
            UnityRuntimeServices.Update(enumerator, child);
        }

        StartCoroutine_Auto(StopFading());

        audio.PlayOneShot(explodeSound, 1.0f);
        Camera.mainCamera.audio.volume = 0.3f;
        winText2.guiTexture.texture = LostPicture;
        winText2.guiTexture.enabled = true;
        backtomenu.SetActive(true);
        restart.SetActive(true);
    }

    public virtual System.Collections.IEnumerator StopFading()
    {
        yield return new WaitForSeconds(1.6f);
        GameObject par;
        // Destroys every particle copy that Fading gathered into particleFadeArray.
        var enumerator = UnityRuntimeServices.GetEnumerator(particleFadeArray);
        while (enumerator.MoveNext())
        {
            var value = enumerator.Current;
            var coerced = value is GameObject ? value : RuntimeServices.Coerce(value, typeof(GameObject));
            par = (GameObject) coerced;
            Destroy(par);
            UnityRuntimeServices.Update(enumerator, par);
        }
    }

    public virtual void Main()
    {
    }
}
