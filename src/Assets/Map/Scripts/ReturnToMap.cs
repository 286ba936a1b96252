/*
 * Waits for the button event named ReturnToMap. When it fires, it cancels pending input, plays the
 * back sound, flags the map to zoom out and loads the Map scene, fading through SceneSwitch when
 * one exists.
 */
using UnityEngine;

public class ReturnToMap : MonoBehaviour
{
	private InputManager inputManager;

	void Start ()
	{
		this.inputManager = GameObject.Find ("InputManager").GetComponent<InputManager>();
		this.SubscribeToEvent<Button.ButtonEvent>(this.OnReturnToMap);
	}
	
	void OnDisable()
	{
		this.UnsubscribeFromEvent<Button.ButtonEvent>(this.OnReturnToMap);
	}
	
	void OnReturnToMap(Button.ButtonEvent e)
	{
		if(e.Name != "ReturnToMap")
		{
			return;
		}

		this.inputManager.CancelAllInputs ();
		AudioManager.Play (AudioParams.Create ("backButton"));
		Map.willZoomOut = true;
		SceneSwitch sceneSwitch = SceneSwitch.Instance;
		if (sceneSwitch != null) {
			sceneSwitch.StartFadeOutCustom("Map");
		} else {
			// With no SceneSwitch, travel objects are told the scene is ending before the direct
			// load.
			TravelObjectsHandler.Instance.OnLeaveScene ();
			Debug.LogWarning ("This level has no SceneSwitch");
			Application.LoadLevel ("Map");
		}
	}
	
}
