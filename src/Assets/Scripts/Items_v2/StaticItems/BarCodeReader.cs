/*
 * Plays a register blip when an item is scanned, at most once per second. Money and characters are
 * ignored, and so is an item with the last scanned name unless it has moved at least 0.2 units
 * from where that scan happened.
 */
using UnityEngine;

public class BarCodeReader: MonoBehaviour
{
	private float scanInterval = 1f;
	private float scanTime;
	private float itemScanDistance = 0.2f;
	private Vector2 lastScanedItemPosition;
	private string itemName = string.Empty;
	private LocalNotification notif;
	
	public void Scan(GeneralItem item)
	{
		if(scanTime > Time.time){
			return;
		}
		if((object)item is DraggableMoney){
			return;
		}
		if((object)item is DraggableCharacter){
			return;
		}
		if(item.name == itemName){
			float dist = Vector2.Distance(item.transform.position, lastScanedItemPosition);
			if(dist < itemScanDistance){
				return;
			}
		}

		lastScanedItemPosition = item.transform.position;
		itemName = item.name;
		scanTime = Time.time + scanInterval;
		AudioManager.Play(AudioParams.Create("registerBlip", transform, 0.5f, false, 0f, 1f, 60f, 0f, 0f),false);
	}
}
