using UnityEngine;

public class FadeOutAndLoad : MonoBehaviour {
	bool disappear;	
	// Use this for initialization
	public FadeOutAndLoad(){
		disappear=true;
	}
	
	/// <summary>
	/// Fades in at 0.3 alpha/s up to 0.95, then out at 0.5 alpha/s; from 0 that takes about 3.2 s
	/// plus 1.9 s, and then scene 1 loads.
	/// </summary>
	public void Update () {
		if(disappear==true)
		{
			var alpha = renderer.material.color.a + 0.3f * Time.deltaTime;
			var tempColor= renderer.material.color;
			tempColor.a = alpha;
			renderer.material.color = tempColor;		
		}
		
		// Once cleared, the flag is never set again, so the fade-in happens only once.
		if(renderer.material.color.a >= 0.95f)
			disappear=false;
		if(disappear==false)
		{
			var fade = renderer.material.color.a - 0.5f* Time.deltaTime;
			var tempColor= renderer.material.color;
			tempColor.a = fade;
			renderer.material.color = tempColor;		
		}
		
		// The fade stops once the load has started, so it starts only once.
		if((renderer.material.color.a <= 0.01f)   && disappear==false)
		{
			Application.LoadLevelAsync(1);
			enabled = false;
		}
	}
}
