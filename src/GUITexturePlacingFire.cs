/*
 * Computes layout values from the screen size once in Awake and stores them in public fields. It
 * also places the attached GUI texture a third of the way across and up the screen, at a fixed
 * size of 200 by 50 pixels.
 */
using UnityEngine;

public class GUITexturePlacingFire : MonoBehaviour {
	
	public float guiRatioy;
	public float guiRatiox;
	public float sWidth;
	public float sHeigth;
	public 	Vector3 GUIsF;
	public 	GUISkin SKIN;
	public 	float xfactor;
	public 	float yfactor;
	public 	float xposition;
	public 	float yposition;
	public 	float xdistance;
	public 	float ydistance;
	public 	float xspace;
	public 	int xdistancefact;
	public 	int ydistancefact;
	public  float buttonxsize;
	public  float buttonysize;
	
	// Use this for initialization
	public void Awake () {
		
		//Calculation of ratios
		sWidth = Screen.width;
		xposition = sWidth / 3;
		sHeigth = Screen.height;
		
		buttonxsize=sWidth/xfactor;
		buttonysize=sWidth/yfactor;
		
		
		
		xdistance=sWidth / xdistancefact;
		ydistance=sHeigth / ydistancefact;
		
		// Divides by the 1920 by 1080 reference resolution, so on a screen 960 pixels wide this is
		// 0.5.
		guiRatioy = sWidth / 1920;
		guiRatiox = sHeigth / 1080;
		
		GUIsF = new Vector3(guiRatiox ,guiRatioy ,1);
		
		
		
		// Rect is a struct, so each change is made on a copy and then written back through
		// pixelInset.
		Rect inset = guiTexture.pixelInset;
		inset.x = Screen.width / 3;
		guiTexture.pixelInset = inset;
		
		inset = guiTexture.pixelInset;
		inset.y = Screen.height / 3;
		guiTexture.pixelInset = inset;
		
		inset = guiTexture.pixelInset;
		inset.width = 200;
		guiTexture.pixelInset = inset;
		inset = guiTexture.pixelInset;
		inset.height = 50;
		guiTexture.pixelInset = inset;
		
		
	}
}
