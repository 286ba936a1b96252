/*
 * Plays this object's attached audio settings at startup with priority 30.
 */
using UnityEngine;

[RequireComponent(typeof(AudioParams))]
public class Ambience : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		AudioParams p = this.GetComponent<AudioParams>();
		p.priority = 30;
		AudioManager.Play(p);
	}
}
