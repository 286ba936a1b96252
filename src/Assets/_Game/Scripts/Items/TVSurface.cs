using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class TVSurface : Surface {

	public MovieDisc currentMovie;
	private Vector3 discStackPosition;
	public Surface discStackSurface;
	private Vector3 discTrayPosition;
	private zneGifAnimation gifPlayer;
	

	public override void Awake ()
	{
		base.Awake ();
		discStackPosition = new Vector3(-7.2f, -5.8f, -1f);
		discTrayPosition = transform.Find("DVDPos").localPosition;
		gifPlayer = this.gameObject.GetComponentInChildren<zneGifAnimation>();
		currentMovie = this.gameObject.GetComponentInChildren<MovieDisc>();
	}
	
	
	public void updateTV(bool isOn){
		MovieDisc discInTV = this.gameObject.GetComponentInChildren<MovieDisc>();
		if(isOn){
			gifPlayer.renderer.enabled = true;
			if(!discInTV){
				playStatic();
			}else{
				this.loadMovie(discInTV);
				discInTV.renderer.enabled = false;
				discInTV.GetComponent<BoxCollider2D>().enabled = false;
			}
		}else{
			gifPlayer.Stop();
			gifPlayer.renderer.enabled = false;
			this.audio.Stop();
			
			if(discInTV){
				discInTV.renderer.enabled = true;
				discInTV.GetComponent<BoxCollider2D>().enabled = true;
				discInTV.renderer.sortingOrder = this.renderer.sortingOrder;
			}
		}
		
	}
	public void insertDisc(MovieDisc inMovie){
		//update static to actual movie
				//Move current movie to storage!
		unloadCurrentMovie();
		placeDiscInsidePlayer(inMovie);
		//toggle TV state should take care of updating tv judging by param.
		//TOGGLE STATE
		//This is pretty awful, but hacking it while it is late in the game...
		if(!this.GetComponent<ToggleTV>().hasBeenToggled){
			this.GetComponent<ToggleTV>().ToggleState();
			this.GetComponent<LightSource>().toggleLight();
		}else{
			updateTV(true);
		}
		
	}

	public void loadMovie(MovieDisc inMovie){
		if(currentMovie != inMovie)
			this.unloadCurrentMovie();
		currentMovie = inMovie;
		
		//placeDiscInsidePlayer in case we need this because we are loading from a bed?
		this.placeDiscInsidePlayer(currentMovie);
		
		playMovie(currentMovie.movieName);

		
		
		//Music or sound effects of disc?
		AudioClip audioFX = (AudioClip)Resources.Load("Audio/"+currentMovie.movieName);
		
		if(audioFX){
			this.audio.loop = true;
			this.audio.clip = audioFX;
			this.audio.Play();
		}
		

	}
	private void placeDiscInsidePlayer(MovieDisc md){
		//bro flow is eh, might need reorganzation.
		md.transform.parent = this.transform;
		md.transform.localPosition =  discTrayPosition;
		md.renderer.enabled = false;
		md.GetComponent<BoxCollider2D>().enabled = false;
	}
	
	public void playMovie(string movieName) {
		string fullUrl = Path.Combine(Application.streamingAssetsPath, movieName + ".gif");
		gifPlayer.LoadGifClipByFilename(fullUrl);
		gifPlayer.Play();
	}
	
	void unloadCurrentMovie(){
		if(currentMovie){
			currentMovie.transform.position = discStackPosition;
			currentMovie.transform.parent = discStackSurface.transform;
			discStackSurface.AddItemToSurface(currentMovie, discStackPosition.y);
			
			currentMovie.renderer.enabled = true;
			currentMovie.GetComponent<BoxCollider2D>().enabled = true;
		}
		gifPlayer.Stop();
		this.audio.Stop();
		currentMovie = null;
	}
	
	public void playStatic(){
		playMovie("static");
	}
	
	//handle the z issue on the movie item
	public override void DoInitialSorting(){
			MovieDisc mDisc = this.gameObject.GetComponentInChildren<MovieDisc>();
			if(mDisc){
				 mDisc.renderer.sortingOrder = this.renderer.sortingOrder+1;
			}
	}

	public override void RemoveItemFromSurface(GeneralItem item) {
		itemsOnSurface.Remove(item);
		currentMovie = null;
	}
	public override bool ItemFitsOnSurface(Bounds itemBounds) {
		return true;
	}
}
