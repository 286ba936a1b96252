/*
 * Shows a white screen, starts loading the StartScreen scene in the background, and plays an intro
 * movie sized to the screen before waiting for the load.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour {
	public Texture2D white;
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		StartCoroutine(PlayMovie());
	}

	IEnumerator PlayMovie(){
		yield return new WaitForSeconds(0.01f);
		string clipName = "Telvelix_Town_960.mp4";
		AsyncOperation async = Application.LoadLevelAsync ("StartScreen");
		clipName = "Telvelix_Town_480.mp4";
		// Heights over 1200 pick the 1280 clip, over 600 the 960 clip, and anything else the 480
		// clip; for example, a height of 768 picks 960.
		if(Screen.height > 1200){
			clipName = "Telvelix_Town_1280.mp4";
		}else if(Screen.height > 600){
			clipName = "Telvelix_Town_960.mp4";
		}
		if(clipName != string.Empty){
			Handheld.PlayFullScreenMovie(clipName, Color.white, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		}
		yield return async;
	}

	void OnGUI(){
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), white);
	}
}
