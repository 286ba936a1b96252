/*
 * A draggable computer whose screen types out a fixed script a few characters per tap, scrolling
 * so that at most three lines show. The text is hidden while the computer sits in a character's
 * hand and shown again when a drag starts. Taps on a loose computer advance the text and play a
 * random key sound.
 */
using UnityEngine;

public class Computer : DraggableItem{
	private int charCount;
	private string finalText, cutText;
	private GameObject textGameObject;
	public TextMesh textMesh;
	private int charStep = 3;
	private int numberOfLines = 3;

	
	private AudioParams audioParams;
	
	public override void Awake () {
		base.Awake();
		finalText =  "x=1 \n" +
					"y=\"wat\"\n" +
					"z=y-x\n" +
					"i=16\n" +
					"do\n\t" +
					"print(z)\n\t" +
					"i--\n" +
					"while(i)\n" +
					"y+=\"man\"\n" +
					"print(y)\n";
		cutText = (string)finalText.Clone();
		textGameObject = transform.Find("ComputerText").gameObject;
		updateText();
	}
	
	public override void Start(){
		if(transform.parent.GetComponent<CharacterHandSurface>()){
			textGameObject.SetActive(false);
		}
		base.Start();
		audioParams = GetComponent<AudioParams>();
	}
	
	public override void DragStarted(Vector2 position, int fingerId) {
		// Ignores a new drag while another finger already holds the computer.
		if(this.currentFingerId != -1) return;
		transform.localScale = new Vector3(1f, 1f, 1f);
		textGameObject.SetActive (true);
		base.DragStarted(position, fingerId);
	}

	public override void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId) {
		if(fingerId != this.currentFingerId) return;
		base.DragEnded(position, startPosition, deltaTime, fingerId);
		if(transform.parent.GetComponent<CharacterHandSurface>()){
			textGameObject.SetActive(false);
			// In a left hand it keeps normal scale; otherwise it is mirrored on x before
			// RestoreScale.
			if (transform.parent.GetComponent<CharacterHandSurface>().leftHand){
				transform.localScale = Vector3.one;}	
			else {transform.localScale = new Vector3(-1f, 1f, 1f);
			RestoreScale();}
		}
	}

	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId)	{
		if(fingerId != this.currentFingerId) return;
		base.Tap(position, startPosition, fingerId);
		if(transform.parent.GetComponent<CharacterHandSurface>()){
			textGameObject.SetActive(false);
			if (transform.parent.GetComponent<CharacterHandSurface>().leftHand){
				transform.localScale = Vector3.one;}	
			else {transform.localScale = new Vector3(-1f, 1f, 1f);
			RestoreScale();}
		}else{
			updateText();
			// Random.Range with ints excludes the upper bound, so the clip is computerPress0,
			// computerPress1 or computerPress2.
			audioParams.clipName = "computerPress" + Random.Range(0,3);
			audioParams.pitch = Random.Range(0.95f,1.05f);
			AudioManager.Play(audioParams, false);
		}
	}
	
	/// <summary>
	/// Each call shows three more characters. Once the count passes the remaining text, the script
	/// restarts from the full text at three characters.
	/// </summary>
	void updateText(){
		charCount = charCount + charStep;
		if(charCount > cutText.Length) 
		{
			cutText = (string)finalText.Clone();
			charCount = charStep;
		}
		string text = cutText.Substring(0,charCount);
		string[] lines = text.Split ('\n');
		// Four or more pieces mean a fourth line has begun, so the first line is cut from cutText
		// and charCount drops by its length. For example, removing a 5-character first line
		// subtracts 5, which keeps the same visible tail.
		if (lines.Length > numberOfLines) {
			int newCharCount = text.IndexOf('\n')+1;
			charCount = charCount - newCharCount;
			cutText = cutText.Substring(newCharCount);
			text = cutText.Substring(0,charCount);
		}
		textMesh.text =	text;
	}
	
	public override void SetOrderInLayer(int order)
	{
		base.SetOrderInLayer(order);
		// Puts the text on the computer sprite's layer and order so the two draw together.
		textGameObject.renderer.sortingLayerName = gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
		textGameObject.renderer.sortingOrder = order;
	}
}
