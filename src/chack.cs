/*
 * On Start, checks every child of the object named Container. For each child with the same tag
 * within horizontalDistance and verticalDistance of a point raised by yFixValue times the screen
 * aspect ratio, it enables that child's chack and spawns a particle tinted with this object's
 * colour, plus a random one of three explosions. If the neighbour's component has not started yet,
 * enabling it runs the same check there, so the effect spreads through touching same-tag objects.
 * The first match increments clickdetecting.destroyed and, unless time is paused, starts the score
 * coroutine.
 */
using UnityEngine;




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
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		float screenRatio = screenWidth/screenHeight;
		GameObject containerGO = GameObject.Find("Container");
		rigidbody.position = new Vector3(rigidbody.position.x, rigidbody.position.y, 0);
		Vector3 thisPosition = transform.position;
		foreach (Transform tGO in containerGO.transform){
			float verticalGap = 99;
			float horizontalGap = 99;
			bool isNeighbour = false;

			Vector3 tGOPosition = tGO.position;
			tGOPosition.z = 0;
			tGO.position = tGOPosition;
			thisPosition.z = 0;
			Vector3 thisPositionFixed = new Vector3(thisPosition.x,thisPosition.y+yFixValue*screenRatio,thisPosition.z);
			
			// The square root of a square is the absolute difference; when both gaps are at 0.0001
			// or below, the child sits at this object's own point and is skipped.
			verticalGap = Mathf.Sqrt((thisPositionFixed.y-tGO.position.y)*(thisPositionFixed.y-tGO.position.y));
			horizontalGap = Mathf.Sqrt((thisPositionFixed.x-tGO.position.x)*(thisPositionFixed.x-tGO.position.x));
			if(verticalGap > 0.0001 || horizontalGap > 0.0001)
				if(gameObject.tag == tGO.gameObject.tag)
					if(!(horizontalGap >= horizontalDistance))
						if(!(verticalGap >= verticalDistance))
							isNeighbour = true;
			if(isNeighbour){
				tGO.gameObject.GetComponent<chack>().enabled = true;
				var colors = particle.GetComponent<ParticleAnimator>().colorAnimation;
				colors[0] = renderer.material.color;
				colors[1] = renderer.material.color;
				colors[2] = renderer.material.color;
				colors[3] = renderer.material.color;
				colors[4] = renderer.material.color;
				particle.GetComponent<ParticleAnimator>().colorAnimation = colors;
				Instantiate(particle , transform.position, transform.rotation);
				int randomNumber = Random.Range(0,3);
				if(randomNumber == 0){
					if(explosion1) Instantiate(explosion1 , transform.position, transform.rotation);
				}else if(randomNumber == 1){
					if(explosion2) Instantiate(explosion2 , transform.position, transform.rotation);
				}else{
					if(explosion3) Instantiate(explosion3 , transform.position, transform.rotation);
				}
				if(count){
					clickdetecting.destroyed++;
					if(Time.timeScale != 0)
						StartCoroutine(Camera.mainCamera.GetComponent<clickdetecting>().scoresCalculation(gameObject));
					count = false;
				}
			}
		}

	}
}
