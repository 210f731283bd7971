/*
 * On each frame while not paused, walks every Transform under this object and, for the five named
 * mini-mon children, queues an animation sequence chosen by the loaded scene. resetAnimation is
 * state shared across frames and children: 0 means start now, 2 means a sequence is queued, and 1
 * means the marker animation has been seen, so the sequence restarts once idle_01 plays.
 */
using UnityEngine;
using System.Collections;

public class animateObject : MonoBehaviour
{
	private float savedTime;
	private float startTime;
	private bool pauseAnimation;
	private int resetAnimation;
	private object animationNameToCheckReset;
	
	public void Awake ()
	{
		startTime = Time.time;
		savedTime = Time.time;
		pauseAnimation = false;
	}
	
	public void Update()
	{
		if (!pauseAnimation){
			var Ts = this.GetComponentsInChildren(typeof(Transform));
			// The flag as it stood when this frame began, so every monster starts in the same frame.
			int resetAtFrameStart = resetAnimation;
			foreach(Transform t in Ts) {
				if(Application.loadedLevelName == "main"){	//only this action for the main menu screen (move or stop the animals)
					if (t.name == "mini-mon_1_animations" || t.name == "mini-mon_2_animations" || t.name == "mini-mon_3_animations" || t.name == "mini-mon_4_animations" || t.name == "mini-mon_5_animations"){
						// Starts on the first frame, while the flag is still 0, or once idle_01 is
						// playing after the marker animation has set the flag to 1.
						if(((t.animation.IsPlaying("idle_01")) && resetAtFrameStart==1)||resetAtFrameStart==0){
							resetAnimation=2;
							t.animation.CrossFade("walk_01",0.2f);
							t.animation.PlayQueued("run_02", QueueMode.CompleteOthers);
							t.animation.PlayQueued("run_03", QueueMode.CompleteOthers);
							t.animation.PlayQueued("jump_03");
							t.animation.PlayQueued("death_02");
							t.animation.PlayQueued("up_02");
							t.animation.PlayQueued("action_04");
							t.animation.PlayQueued("idle_01", QueueMode.CompleteOthers);
						}
						if(t.animation.IsPlaying("action_04"))
							resetAnimation=1;
					}
				}else{
					// In any scene other than main or the one named 1, the queued steps grow with
					// the build index; for index 5, walk_01 and run_02 are queued, then idle_01.
					if (Application.loadedLevelName != "1"){	//all levels since 1-1, because starting position is different
						if (t.name == "mini-mon_1_animations" || t.name == "mini-mon_2_animations" || t.name == "mini-mon_3_animations" || t.name == "mini-mon_4_animations" || t.name == "mini-mon_5_animations"){
							if (((t.animation.IsPlaying("idle_01")) && resetAtFrameStart==1)||resetAtFrameStart==0){
								resetAnimation=2;
								if (Application.loadedLevel > 1){
									t.animation.CrossFade("walk_01",0.2f);
									animationNameToCheckReset = "walk_01";
								}
								if(((Application.loadedLevel >= 4) && (Application.loadedLevel <= 6))){
									t.animation.PlayQueued("run_02", QueueMode.CompleteOthers);
									animationNameToCheckReset = "run_02";
								}
								if(Application.loadedLevel > 6){
									t.animation.PlayQueued("run_03", QueueMode.CompleteOthers);
									animationNameToCheckReset = "run_03";
								}
								if(Application.loadedLevel >9){
									t.animation.PlayQueued("emo_07", QueueMode.CompleteOthers);
									animationNameToCheckReset = "emo_07";
								}
								if(Application.loadedLevel >= 13){
									t.animation.PlayQueued("action_04", QueueMode.CompleteOthers);
									animationNameToCheckReset = "action_04";
								}
								t.animation.PlayQueued("idle_01", QueueMode.CompleteOthers);
							}
							// animationNameToCheckReset holds the last step queued above, so with
							// index 5 the flag goes to 1 while run_02 plays.
							if (t.animation.IsPlaying(""+animationNameToCheckReset.ToString()))
								resetAnimation=1;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Waits a random 0 to 6 seconds, then cross-fades t into anim over 1.9 seconds; it must be run
	/// with StartCoroutine.
	/// </summary>
	public IEnumerator playRandomAnimation(Transform t, string anim) {
		yield return new WaitForSeconds(Random.value * 6);
		t.animation.CrossFade(anim,1.9f);
	}
	/// <summary>
	/// Clears pauseAnimation after tt seconds so that Update resumes animating.
	/// </summary>
	public IEnumerator waitForMe(float tt){
    	yield return new WaitForSeconds(tt);
    	pauseAnimation = false;
	}
}
