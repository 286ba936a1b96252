/*
 * Turns two clock hands each frame to match the device's local time, and can copy the clock's
 * sorting order onto the hands.
 */
using UnityEngine;
using System;

public class ClockBehaviour : MonoBehaviour
{
	public Transform hours;
	public Transform minutes;
	

	private const float hoursToDegrees = 30f, minutesToDegrees = 6f , secondsToDegrees = 6f;
	
	void Awake () {
	}
	
	void Update () {
		TimeSpan timePassed = DateTime.Now.TimeOfDay;
		// Negative angles turn clockwise. At 3:00 the hour hand gets 3 * -30 = -90 degrees and the
		// minute hand 180 * -6 = -1080, a whole number of turns.
		hours.localRotation = Quaternion.Euler(0f, 0f, (float)timePassed.TotalHours*-hoursToDegrees);
		minutes.localRotation = Quaternion.Euler(0f, 0f, (float)timePassed.TotalMinutes*-minutesToDegrees);
	}
	
	public void sortHands(){
		int layer = transform.renderer.sortingOrder;
		
		if(hours.GetChild(0).renderer.sortingOrder != layer){	
			hours.GetChild(0).renderer.sortingOrder = layer;
			minutes.GetChild(0).renderer.sortingOrder = layer; 
		}	
	}
}
