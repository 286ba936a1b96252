/*
 * A character's head used as a surface for hats only. Non-hat items are rejected with an error,
 * and accepted hats are attached through the Character and draw at its sorting order. It also
 * spawns eating particles at the mouth and passes the nose position to the character when
 * inspector values change.
 */
using UnityEngine;

public class CharacterHeadSurface : Surface
{
	public Character character;

	public Vector3 hatPositionBottomEdge;

	public Vector3 mouthPosition;
	public Vector3 nosePosition;
	public Vector3 sleepZPosition;
	
	public ParticleSystem eatParticles;
	public ParticleSystem eatParticles2;
	
	public override void Awake() {
		base.Awake();
		
		if (character == null) {
			character = transform.parent.gameObject.GetComponent<Character>();
		}
	}
	
	public new void Start() {
		base.Start();
		
		// A zero mouth position is treated as unset and replaced by a default local offset below
		// the head's origin.
		if (mouthPosition == Vector3.zero) {
			mouthPosition = new Vector3(0, -0.8912225f, 0);
		}
	}

	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();
		foreach (GeneralItem item in itemsOnSurface) {
			character.AddHat (item.gameObject, true);

			// Slight chance that hat positions were messed up due to pixel to world change
			if(item is DraggableHat)
			{
				item.gameObject.transform.localPosition = (item as DraggableHat).LocalPositionOnHead(this);
			}
		}
		
		SortItems ();
	}
	
	public override void AddItemToSurface(GeneralItem item, float itemPositionY) {
		if (!(item is DraggableHat)) {
			Debug.LogError("ERROR! Trying to add " + item.gameObject.name + " as a hat to " + gameObject.name);
			return;
		}
		itemsOnSurface.Add(item);
		character.AddHat(item.gameObject, false);
		SortItems(item, itemPositionY);
		
		if (item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform)) {
			Utilities.Instance.AddedToSidewalk(item as DraggableItem);
		}
	}
	
	public override void SortItems(GeneralItem itemToSort, float targetPosY) {
		foreach (GeneralItem gItem in itemsOnSurface) {
			
			// Every head item shares local z -0.02 and the character's sorting order.
			gItem.transform.localPosition = new Vector3(gItem.transform.localPosition.x, gItem.transform.localPosition.y, -0.020f);
			gItem.SetOrderInLayer(character.draggableCharacter.GetSortingOrder());
			if ((gItem.GetComponent<Surface> () != null) && (gItem.GetComponent<Surface> ().NumberOfItems() > 0)) {
				gItem.GetComponent<Surface> ().SortItems ();
			}
		}
		
		// Keeps the particles from the latest Eat call one order above the character, so they stay
		// visible when it is re-sorted.
		if(eatParticles != null) {
			if (character == null) {
				Debug.Log("Character is null!");
			} else if (character.draggableCharacter == null) {
				Debug.Log("Draggable character is null!");
			}
			eatParticles.renderer.sortingOrder = character.draggableCharacter.GetSortingOrder() + 1;
			eatParticles2.renderer.sortingOrder = character.draggableCharacter.GetSortingOrder() + 1;
		}
	}
	
	public void Eat(Color color) {
		// Each call instantiates a fresh particle prefab under the head at mouthPosition. It tints
		// the prefab and its crumbs child with the given color and replaces both eatParticles
		// references.
		GameObject particleObj = (GameObject)Instantiate(Resources.Load("Prefabs/Effects/EatParticles", typeof(GameObject)));
		particleObj.renderer.sortingLayerName = "Items";
		particleObj.renderer.sortingOrder = character.draggableCharacter.GetSortingOrder() + 1;
		particleObj.transform.parent = transform;
		particleObj.transform.localPosition = mouthPosition;
		eatParticles = particleObj.GetComponent<ParticleSystem>();
		eatParticles.startColor = color;
		eatParticles.Play();
		
		GameObject particleObj2 = particleObj.transform.FindChild("EatParticles_Crumbs").gameObject;
		particleObj2.renderer.sortingLayerName = "Items";
		particleObj2.renderer.sortingOrder = character.draggableCharacter.GetSortingOrder() + 1;
		eatParticles2 = particleObj2.GetComponent<ParticleSystem>();
		eatParticles2.startColor = color;
		eatParticles2.Play();
		
		float numberToSeconds = 2.5f;
		// After 2.5 seconds both systems and the spawned object are destroyed. From then on
		// eatParticles compares equal to null, so SortItems skips the particle update.
		Destroy(eatParticles2, numberToSeconds);
		Destroy(eatParticles, numberToSeconds);
		Destroy(particleObj, numberToSeconds);
	}
	
	void OnValidate() {
		// Unity calls this in the editor when inspector values change, so editing nosePosition
		// moves the character's snot position at once.
		if (character) {
			character.setSnotPosition(nosePosition);
		}
	}

	
	public override bool ItemFitsOnSurface (Bounds itemBounds)
	{
		return true;
	}
}
