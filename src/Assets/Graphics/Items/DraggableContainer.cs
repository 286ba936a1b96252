/*
 * Draggable container that shares its sort order and light tint with its back-side sprite and with
 * the items resting on its surface. IsFullAnimation starts a short shake along the container's own
 * rotated x axis, which Update steps each frame. Starting a drag cancels the shake so the shake
 * does not fight the drag.
 */
using UnityEngine;
public class DraggableContainer : DraggableItem
{
	bool isShaking = false;
	float shakeTimer;
	Vector3 shakeStartPos;
	Vector3 lastShakePos;
	Vector3 shakeDir;
	
	/// <summary>
	/// The back side and the items on the surface get the same order as the container, so they stay
	/// drawn with it.
	/// </summary>
	public override void SetOrderInLayer(int order)
	{
		sprite.sortingOrder = order;
		if (gameObject.GetComponent<ContainerSurface>() != null)
		{
			if (gameObject.GetComponent<ContainerSurface>().BackSide != null)
			{
				gameObject.GetComponent<ContainerSurface>().BackSide.sortingOrder = order;
			}
			// Each item sets its own order, so items that add their own parts handle them
			// themselves.
			foreach(GeneralItem item in gameObject.GetComponent<ContainerSurface>().ItemsOnSurface)
			{
				item.SetOrderInLayer(order);
			}
		}
	}
	
	public override void OnLightningChanged (LightningEvent e)
	{
		lightContainer();
	}
	
	public void lightContainer ()
	{
		if (LightManager.Instance == null)
		{
			return;
		}
		
		// Surface items are tinted for their own sprite, but they use the container's
		// isLitAsBackground flag.
		if (isLit)
		{
			Color tint = LightManager.Instance.getTintForSprite(sprite, isLitAsBackground);
			sprite.color = tint;	
			
			SpriteRenderer sideSprite = GetComponent<ContainerSurface>().BackSide;
			if (sideSprite != null)
			{
				sideSprite.color = tint;
			}
			
			foreach(GeneralItem item in GetComponent<ContainerSurface>().ItemsOnSurface)
			{
				item.sprite.color = LightManager.Instance.getTintForSprite(item.sprite, isLitAsBackground);
			}
		}
	}
	
	public void IsFullAnimation()
	{
		// A shake is not started while the container is held.
		if (!IsBeingDragged)
		{
			isShaking = true;
			shakeStartPos = transform.localPosition;
			lastShakePos = shakeStartPos;
			shakeTimer = 0;
			
			// The direction follows the z rotation. At 0 degrees it is (1,0) and at 90 degrees it
			// is (0,1).
			float angle = transform.localEulerAngles.z * Mathf.Deg2Rad;
			shakeDir.x = Mathf.Cos(angle);
			shakeDir.y = Mathf.Sin(angle);
			shakeDir.Normalize();
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		if (isShaking)
		{
			// The timer runs 2.5 times as fast as real time and ends past 0.5, so a shake lasts
			// about 0.2 seconds.
			shakeTimer += Time.deltaTime * 2.5f;
			
			if (shakeTimer > 0.5f)
			{
				isShaking = false;
				transform.localPosition = shakeStartPos;
			}
			else
			{
				// If something else moved the container since the last step, the shake is re-based
				// at the new spot instead of snapping back.
				if (!(Mathf.Approximately(lastShakePos.x, transform.localPosition.x) && Mathf.Approximately(lastShakePos.y, transform.localPosition.y)))
				{
					shakeStartPos = lastShakePos = transform.localPosition;
				}
				
				// The offset rises from 0 to 0.2 as the timer goes 0..0.2, falls to 0 by 0.4, then
				// rises to 0.1 at 0.5.
				float shakeDist = Mathf.PingPong(shakeTimer, 0.2f);	
				
				lastShakePos = shakeStartPos;
				lastShakePos += shakeDir * shakeDist;
				transform.localPosition = lastShakePos;
			}
		}
	}
	
	public override void DragStarted(Vector2 position, int fingerId)
	{
		isShaking = false;
		
		base.DragStarted(position, fingerId);
	}
	
	
}
