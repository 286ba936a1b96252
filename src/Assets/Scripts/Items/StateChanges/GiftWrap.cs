/*
 * Returns a random present wrapping name from a static list built on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftWrap : MonoBehaviour
{
	private static List<string> types;

	public static void initData() {
		types = new List<string>();

		types.Add("Present_Yellow");
		types.Add("Present_PolkaDot");
		types.Add("Present_Green");
	}

	public static string getRandomWrapping() 
	{
		if (types == null) {
			initData();
		}
		// Integer Random.Range excludes its upper bound, so the index runs from 0 to Count - 1.
		string returner = types [Random.Range (0, types.Count)];
		return returner;
	}
}
