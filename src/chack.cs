using UnityEngine;




/// <summary>
/// Finds same-tagged blocks near this one under Container and enables their chack, so their Start
/// runs the same check and the burst spreads.
/// </summary>
public class chack : MonoBehaviour
{
	public GameObject explosion1;
	public GameObject explosion2;
	public GameObject explosion3;
	public GameObject particle;
	private bool count = true;
	public float horizontalDistance = 0.8f;
	public float verticalDistance = 0.8f;
	public float yFixValue = 1f;
	public void Start ()
	{
		float screenRatioX = Screen.width;
		float screenRatioY = Screen.height;
		// Scales the y offset by aspect ratio; on 1920x1080 it is about 1.78, so a yFixValue of 1
		// shifts 1.78 units up.
		float screenRatio = screenRatioX/screenRatioY;
		GameObject conatinerGO = GameObject.Find("Container");
		rigidbody.position = new Vector3(rigidbody.position.x, rigidbody.position.y, 0);
		Vector3 thisPosition = transform.position;
		foreach (Transform tGO in conatinerGO.transform){
			float verticalDebug = 99;
			float horizontalDebug = 99;
			bool checkHorizontalDistance = false;

			Transform tGOTransform = tGO.transform;
			Vector3 tGOPosition = tGOTransform.position;
			// Flattens z to 0 on both sides so only x and y count; this moves the children
			// themselves.
			tGOPosition.z = 0;
			tGOTransform.position = tGOPosition;
			thisPosition.z = 0;
			Vector3 thisPositionFixed = new Vector3(thisPosition.x,thisPosition.y+yFixValue*screenRatio,thisPosition.z);
			
			// The square root of a square is just the absolute difference on each axis.
			verticalDebug = Mathf.Sqrt((thisPositionFixed.y-tGOTransform.position.y)*(thisPositionFixed.y-tGOTransform.position.y));
			horizontalDebug = Mathf.Sqrt((thisPositionFixed.x-tGOTransform.position.x)*(thisPositionFixed.x-tGOTransform.position.x));
			// Skips a block at exactly this position, and requires both gaps to be strictly under
			// their limits.
			if(verticalDebug > 0.0001 || horizontalDebug > 0.0001)
				if(gameObject.tag == tGO.gameObject.tag)
					if(!(horizontalDebug >= horizontalDistance))
						if(!(verticalDebug >= verticalDistance))
							checkHorizontalDistance = true;
			if(checkHorizontalDistance){
				tGO.gameObject.GetComponent<chack>().enabled = true;
				// Indexes 0–4 expect five colour keys; the array is written back so the particles
				// take this block's colour.
				var colors = particle.GetComponent<ParticleAnimator>().colorAnimation;
            				colors[0] = renderer.material.color;
            				colors[1] = renderer.material.color;
            				colors[2] = renderer.material.color;
            				colors[3] = renderer.material.color;
            				colors[4] = renderer.material.color;
            				particle.GetComponent<ParticleAnimator>().colorAnimation = colors;
				Instantiate(particle , transform.position, transform.rotation);
				// The int overload gives 0, 1 or 2; each explosion prefab is optional.
				int randomNumber = Mathf.RoundToInt(Random.Range(0,3));
				if(randomNumber == 0){
					if(explosion1) Instantiate(explosion1 , transform.position, transform.rotation);
				}else if(randomNumber == 1){
					if(explosion2) Instantiate(explosion2 , transform.position, transform.rotation);
				}else{
					if(explosion3) Instantiate(explosion3 , transform.position, transform.rotation);
				}
				// The count flag makes sure this block is counted and scored once, however many
				// neighbours match.
				if(count){
					clickdetecting.destroyed++;
					// No score is added while the game is paused (timeScale 0).
					if(Time.timeScale != 0)
						StartCoroutine(Camera.mainCamera.GetComponent<clickdetecting>().scoresCalculation(gameObject));
					count = false;
				}
			}
		}

	}
}
