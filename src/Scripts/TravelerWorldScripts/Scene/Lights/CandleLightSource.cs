/*
 * Reset sets candle defaults in the editor; Start forces range to 6.4 before base setup, whatever
 * the inspector holds.
 */
using UnityEngine;

public class CandleLightSource : LightSource {

    void Reset()
    {
        maxBrightness = 7.5f;
        currentBrightness = 7.5f;
        range = 6.4f;
        lightBackground = false;
    }

    public override void Start()
    {
        range = 6.4f;
        base.Start();
    }

}
