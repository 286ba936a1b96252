using UnityEngine;
using System.Collections;

public class TappableToiletLid : TappableDoorItem
{
    public BoxCollider2D toiletTrashCollider;

    public override void setDoorCollider()
    {
        base.setDoorCollider();
        float delay = 0;
        if (!isOpen)
        {
            //If we want the lid to close nicely we need to delay this so the lid won't move into the
            //background at once, but it will 'follow' the closing animation.
            delay = 0.3f;
        }

        StartCoroutine("setSortingLayerNameWithDelay", delay);
    }

    IEnumerator setSortingLayerNameWithDelay(float delay)
    {
        toiletTrashCollider.enabled = !isOpen;
        if (isOpen)
        {
           GameObject.Find("FlushButton").GetComponent<ParticleController>().toggleParticles(false);
        }   
		
        yield return new WaitForSeconds(delay);

        if (isOpen == false)
        {
          renderer.sortingLayerName = "Background";
        }
        else
        {
          renderer.sortingLayerName = "Items";
        }
    }

}
