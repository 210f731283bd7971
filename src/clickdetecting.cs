/*
 * Turns mouse clicks into hits on rigidbody objects and keeps a score label of the form
 * current/maximum. Start picks the maximum for the loaded scene and writes 0/max. On each Fire1
 * press, Update casts a ray from this camera and records the hit position and a colour taken from
 * the hit object's name. It then calls that object's chack.Start and either takes off a 50-point
 * penalty or plays one of eight win sounds, depending on the shared static destroyed. The
 * scoresCalculation coroutine later uses destroyed, the stored position and the stored colour to
 * add points with an optional repeat multiplier, then destroys its target and resets destroyed to
 * 0. The score is kept only in the label text, so every step parses it back from there.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class clickdetecting : MonoBehaviour
{
    /// <summary>
    /// Static, so every clickdetecting shares it. Update reads it at tap time: zero or below
    /// penalises the tap, and above zero picks a win sound. scoresCalculation turns its value into
    /// points and sets it back to 0.
    /// </summary>
    [NonSerialized] public static int destroyed;

    /// <summary>
    /// scoresCalculation chooses among the score materials by the value of destroyed, and Update
    /// uses score10 for the penalty particle.
    /// </summary>
    public Material score10;

    public Material score30;

    public Material score50;

    public Material score100;

    public Material score150;

    public Material score200;

    public Material score250;

    public Material score300;

    public Material score500;

    /// <summary>
    /// Prefab spawned at the hit point for each point or penalty display; its renderer's material
    /// and colour are replaced right after Instantiate.
    /// </summary>
    public GameObject scoreParticle;

    public Material score2x;

    public Material score3x;

    public Material score4x;

    public Material score5x;

    /// <summary>
    /// Prefab for the combo multiplier display, placed 0.5 units to the side of the point display;
    /// its material is one of score2x to score5x.
    /// </summary>
    public GameObject scoreParticleX;

    /// <summary>
    /// Holds the score as text such as 120/1500; the number before the slash is the running score,
    /// and this label is the only place it is kept between taps.
    /// </summary>
    public GUIText scoreText;

    /// <summary>
    /// Refreshed by parsing scoreText before each change, so a value set in the Inspector is
    /// overwritten on the first tap.
    /// </summary>
    public int counterScore;

    /// <summary>
    /// Set in Start from the scene index; scenes outside 1 to 15 keep the value assigned in the
    /// Inspector.
    /// </summary>
    public int maxLevelScore;

    public AudioClip crackSound;

    public AudioClip wrongSound;

    public AudioClip winSound;

    public AudioClip winSound1;

    public AudioClip winSound2;

    public AudioClip winSound3;

    public AudioClip winSound4;

    public AudioClip winSound5;

    public AudioClip winSound6;

    public AudioClip winSound7;

    /// <summary>
    /// Chosen by scoresCalculation for the current destroyed count and played only when a
    /// multiplier is shown.
    /// </summary>
    private AudioClip comboSound;

    public AudioClip comboSound3;

    public AudioClip comboSound4;

    public AudioClip comboSound5;

    public AudioClip comboSound6;

    public AudioClip comboSound7;

    public AudioClip comboSound8;

    public AudioClip comboSound10;

    /// <summary>
    /// The destroyed value of the last scoresCalculation run with destroyed above 0; a repeat of
    /// the same count above 2 extends the combo.
    /// </summary>
    private int lastClickQuantity;

    /// <summary>
    /// Combo length. It rises on each repeated count and goes back to 1 when the count changes or
    /// is 2 or less.
    /// </summary>
    private int lastClickCount;

    /// <summary>
    /// Colour of the last recognised hit object, applied to the point particle. A name that matches
    /// none of the cases keeps the previous tap's colour.
    /// </summary>
    private Color color;

    /// <summary>
    /// World position of the last hit, shared with scoresCalculation. That coroutine places its
    /// particles here after its 0.2 s wait, so a tap in between moves them to the newer position.
    /// </summary>
    private Vector3 @object;

    public clickdetecting()
    {
        // Starting at 1 means the first matched repeat makes it 2, the 2x case.
        lastClickCount = 1;
    }

    static clickdetecting()
    {
    }

    public virtual void Start()
    {
        // Maps the scene index to the target score; for example, scene 4 gives 5000 and the label
        // shows 0/5000.
        if (Application.loadedLevel == 1)
            maxLevelScore = 1500;
        else if (Application.loadedLevel == 2)
            maxLevelScore = 2500;
        else if (Application.loadedLevel == 3)
            maxLevelScore = 2500;
        else if (Application.loadedLevel == 4)
            maxLevelScore = 5000;
        else if (Application.loadedLevel == 5)
            maxLevelScore = 3500;
        else if (Application.loadedLevel == 6)
            maxLevelScore = 5000;
        else if (Application.loadedLevel == 7)
            maxLevelScore = 4000;
        else if (Application.loadedLevel == 8)
            maxLevelScore = 4000;
        else if (Application.loadedLevel == 9)
            maxLevelScore = 4000;
        else if (Application.loadedLevel == 10)
            maxLevelScore = 4000;
        else if (Application.loadedLevel == 11)
            maxLevelScore = 6000;
        else if (Application.loadedLevel == 12)
            maxLevelScore = 5500;
        else if (Application.loadedLevel == 13)
            maxLevelScore = 6000;
        else if (Application.loadedLevel == 14)
            maxLevelScore = 7500;
        else if (Application.loadedLevel == 15) maxLevelScore = 20000;
        // op_Addition concatenates as strings here, building the 0/max label that later steps
        // parse back.
        scoreText.text = RuntimeServices.op_Addition(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, 0), "/"), maxLevelScore);
    }

    public virtual void Update()
    {
        // Escape loads scene 16 asynchronously at any time, whether or not a click happens.
        if (Input.GetKeyUp(KeyCode.Escape)) Application.LoadLevelAsync(16);
        // GetButtonDown is true only on the frame Fire1 goes down, so holding the button does not
        // repeat the tap.
        if (Input.GetButtonDown("Fire1"))
        {
            // The ray comes from the Camera on this same object, so the component must sit on a
            // camera.
            var ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            hit = default(RaycastHit);
            // Hits farther than 30 units are ignored.
            if (Physics.Raycast(ray, out hit, 30f))
            {
                // Only colliders with an attached rigidbody count as targets; other hits do
                // nothing.
                if (hit.rigidbody)
                {
                    // Stored in a field rather than a local because scoresCalculation reads it
                    // later.
                    @object = hit.collider.transform.position;
                    // Names are matched with their (Clone) suffix, so only instantiated copies get
                    // a colour.
                    if (hit.collider.name == "SquirrelBlack(Clone)")
                        color = Color.black;
                    else if (hit.collider.name == "SquirrelBlue(Clone)")
                        color = Color.blue;
                    else if (hit.collider.name == "SquirrelBrown(Clone)")
                        color = new Color(217f / 255f, 118f / 255f, 3f / 255f);
                    else if (hit.collider.name == "SquirrelRed(Clone)")
                        color = Color.red;
                    else if (hit.collider.name == "SquirrelYellow(Clone)") color = Color.yellow;
                    // Every rigidbody target is expected to carry a chack component, and its Start
                    // is called directly here on each tap.
                    hit.collider.gameObject.GetComponent<chack>()
                        .Start();
                    // Plays only if a clip is assigned.
                    if (crackSound) audio.PlayOneShot(crackSound);
                    // Parses the number before the slash: for 120/1500, IndexOf gives 3 and
                    // Substring(0, 3) yields 120.
                    counterScore = int.Parse(scoreText.guiText.text.Substring(0,
                        scoreText.guiText.text.IndexOf("/")));
                    // A destroyed value of zero or below marks this tap as wrong. A penalty
                    // particle, the Wrong touch effect and a 50-point deduction follow.
                    if (destroyed <= 0)
                    {
                        var score = (GameObject) Instantiate(scoreParticle,
                            @object - new Vector3(0, 0, 0.3f),
                            Quaternion.identity);
                        score.renderer.material = score10;
                        score.renderer.material.color = color;
                        Transform child;
                        // Walks the direct children of the hit object, looking for one named Wrong
                        // touch.
                        var enumerator = UnityRuntimeServices
                            .GetEnumerator(hit.collider.gameObject.transform);
                        while (enumerator.MoveNext())
                        {
                            var value = enumerator.Current;
                            var coerced = value is Transform
                                ? value
                                : RuntimeServices.Coerce(value, typeof(Transform));
                            child = (Transform) coerced;
                            if (child.name == "Wrong touch")
                            {
                                child.gameObject.SetActive(true);
                                UnityRuntimeServices.Update(enumerator, child);
                                // The child is switched off again through StopAnimation once its
                                // particle system's duration has passed.
                                StartCoroutine(StopAnimation(child.gameObject,
                                    child.gameObject.particleSystem.duration));
                                UnityRuntimeServices.Update(enumerator, child);
                            }
                        }

                        audio.PlayOneShot(wrongSound);
                        // The score never drops below zero: 120 becomes 70/max, while 30 becomes
                        // 0/max instead of -20.
                        if (counterScore >= 50)
                            scoreText.text = RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(string.Empty, counterScore - 50), "/"), maxLevelScore);
                        else
                            scoreText.text = RuntimeServices.op_Addition("0/", maxLevelScore);
                    }
                    else
                    {
                        // Random.value lies in 0 to 1, and the thresholds split it into eight
                        // bands of roughly equal width. For example, 0.3 falls between 0.25 and
                        // 0.37 and plays winSound2, while 0.9 plays winSound7.
                        var whichSound = UnityEngine.Random.value;
                        if (whichSound >= 0.13f)
                        {
                            if (whichSound >= 0.25f)
                            {
                                if (whichSound >= 0.37f)
                                {
                                    if (whichSound >= 0.5f)
                                    {
                                        if (whichSound >= 0.61f)
                                        {
                                            if (whichSound >= 0.74f)
                                            {
                                                if (whichSound >= 0.86f)
                                                    audio.PlayOneShot(winSound7);
                                                else
                                                    audio.PlayOneShot(winSound6);
                                            }
                                            else
                                            {
                                                audio.PlayOneShot(winSound5);
                                            }
                                        }
                                        else
                                        {
                                            audio.PlayOneShot(winSound4);
                                        }
                                    }
                                    else
                                    {
                                        audio.PlayOneShot(winSound3);
                                    }
                                }
                                else
                                {
                                    audio.PlayOneShot(winSound2);
                                }
                            }
                            else
                            {
                                audio.PlayOneShot(winSound1);
                            }
                        }
                        else
                        {
                            audio.PlayOneShot(winSound);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After 0.2 s, turns destroyed into points: 3 gives 30, 4 gives 50, 5 gives 100, 6 and 7 give
    /// 150, 8 and 9 give 300, and 10 or more give 500. It then applies the combo multiplier,
    /// destroys toDestroy and resets destroyed. Counts of 1 and 2 add no points and show no
    /// particle.
    /// </summary>
    public virtual System.Collections.IEnumerator scoresCalculation(GameObject toDestroy)
    {
        var scorePoints = default(int);
        yield return new WaitForSeconds(0.2f);
        // The score is read again now, as a tap made meanwhile may have changed the label.
        counterScore = int.Parse(scoreText.guiText.text.Substring(0,
            scoreText.guiText.text.IndexOf("/")));
        // Each branch writes counterScore plus its points into the label at once; the combo step
        // below may overwrite that with a larger total.
        if (destroyed == 3)
        {
            var score1 = (GameObject) Instantiate(
                scoreParticle,
                @object - new Vector3(0, 0, 0.3f),
                Quaternion.identity);
            score1.renderer.material = score30;
            score1.renderer.material.color = color;
            scorePoints = 30;
            scoreText.text = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, counterScore + scorePoints), "/"),
                maxLevelScore);
            // Remembered for the combo step. Below a count of 3 comboSound keeps its earlier
            // value, but the combo branch cannot run then.
            comboSound = comboSound3;
        }
        else if (destroyed == 4)
        {
            var score2 = (GameObject) Instantiate(
                scoreParticle,
                @object - new Vector3(0, 0, 0.3f),
                Quaternion.identity);
            score2.renderer.material = score50;
            score2.renderer.material.color = color;
            scorePoints = 50;
            scoreText.text = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, counterScore + scorePoints), "/"),
                maxLevelScore);
            comboSound = comboSound4;
        }
        else if (destroyed == 5)
        {
            var score3 = (GameObject) Instantiate(
                scoreParticle,
                @object - new Vector3(0, 0, 0.3f),
                Quaternion.identity);
            score3.renderer.material = score100;
            score3.renderer.material.color = color;
            scorePoints = 100;
            scoreText.text = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, counterScore + scorePoints), "/"),
                maxLevelScore);
            comboSound = comboSound5;
        }
        else if (destroyed == 6)
        {
            var score4 = (GameObject) Instantiate(
                scoreParticle,
                @object - new Vector3(0, 0, 0.3f),
                Quaternion.identity);
            score4.renderer.material = score150;
            score4.renderer.material.color = color;
            scorePoints = 150;
            scoreText.text = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, counterScore + scorePoints), "/"),
                maxLevelScore);
            comboSound = comboSound6;
        }
        else if (destroyed == 7)
        {
            var score5 = (GameObject) Instantiate(
                scoreParticle,
                @object - new Vector3(0, 0, 0.3f),
                Quaternion.identity);
            score5.renderer.material = score150;
            score5.renderer.material.color = color;
            scorePoints = 150;
            scoreText.text = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, counterScore + scorePoints), "/"),
                maxLevelScore);
            comboSound = comboSound7;
        }
        else if (destroyed == 8 || destroyed == 9)
        {
            var score6 = (GameObject) Instantiate(
                scoreParticle,
                @object - new Vector3(0, 0, 0.3f),
                Quaternion.identity);
            score6.renderer.material = score300;
            score6.renderer.material.color = color;
            scorePoints = 300;
            scoreText.text = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, counterScore + scorePoints), "/"),
                maxLevelScore);
            comboSound = comboSound8;
        }
        else if (destroyed >= 10)
        {
            var score7 = (GameObject) Instantiate(
                scoreParticle,
                @object - new Vector3(0, 0, 0.3f),
                Quaternion.identity);
            score7.renderer.material = score500;
            score7.renderer.material.color = color;
            scorePoints = 500;
            scoreText.text = RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, counterScore + scorePoints), "/"),
                maxLevelScore);
            comboSound = comboSound10;
        }

        // The combo check is skipped when destroyed is 0, so lastClickQuantity and lastClickCount
        // stay as they were.
        if (destroyed > 0)
        {
            // A combo needs the same count above 2 as the previous scored run; for example, two
            // runs of 4 in a row make lastClickCount 2.
            if (lastClickQuantity == destroyed && destroyed > 2)
            {
                lastClickCount++;
                // lastClickCount is at least 1 before the increment, so this block runs on every
                // matched repeat.
                if (lastClickCount > 1)
                {
                    audio.PlayOneShot(comboSound);
                    var score0 = (GameObject) Instantiate(
                        scoreParticleX,
                        @object - new Vector3(0.5f, 0, 0.3f),
                        Quaternion.identity);
                    // Counts of 5 and more all show the 5x material, while the score below still
                    // multiplies by the full count.
                    if (lastClickCount == 2) score0.renderer.material = score2x;
                    if (lastClickCount == 3) score0.renderer.material = score3x;
                    if (lastClickCount == 4) score0.renderer.material = score4x;
                    if (lastClickCount >= 5) score0.renderer.material = score5x;
                    score0.renderer.material.color = Color.yellow;
                    // Replaces the plain total set above instead of adding to it. With
                    // counterScore 250 and 50 points at 2x, the label goes from 300 to 350, so the
                    // group earns 100 in all.
                    scoreText.text = RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(string.Empty,
                                counterScore + scorePoints * lastClickCount), "/"), maxLevelScore);
                }
            }
            else
                lastClickCount = 1;

            // Recorded after the comparison, so the next run compares against this one.
            lastClickQuantity = destroyed;
        }

        // toDestroy is destroyed whatever the count, even when no points were given.
        Destroy(toDestroy);
        // Resetting the shared static makes the next tap count as wrong until destroyed is raised
        // again.
        destroyed = 0;
    }

    /// <summary>
    /// Waits the given number of seconds, then deactivates the object. Update passes the particle
    /// system's duration, so the Wrong touch effect runs for one cycle.
    /// </summary>
    public virtual System.Collections.IEnumerator StopAnimation(GameObject child, float duration)
    {
        yield return new WaitForSeconds(duration);

        child.SetActive(false);
    }

    public virtual void Main()
    {
    }
}
