/*
 * Starts title music shortly after Start when AudioManager allows it, and animates the play button
 * and logo from beat callbacks.
 */
using UnityEngine;
using System.Collections;

public class TitleMusic : MusicBeats
{
	public PlayGame playGameButton;
	public BeatSway logo;
	
	void Awake()
	{
		if (!AudioManager.AllowedToPlayMusic())
		{
			audio.Stop ();
			audio.enabled = false;
		}
	}
	
	public override void Start()
	{
		base.Start();
		StartCoroutine ("StartMusicWithDelay");
	}
	
	IEnumerator StartMusicWithDelay() {
		yield return new WaitForSeconds(0.2f);
		
		if (audio && AudioManager.AllowedToPlayMusic()) {
			audio.Play();
		}
		yield return null;
	}
	
	protected override void Beat(int beat)
	{
		if (beat == 2 || beat == 6)
		{
			playGameButton.Bounce();
		}
		
		// Only even beats sway the logo, and the direction alternates: beats 0 and 4 pass true,
		// beats 2 and 6 pass false.
		if (beat % 2 == 0)
		{
			bool goUp = (beat % 4 == 0);
			logo.Sway(goUp);
		}
	}
}
