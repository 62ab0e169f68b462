/*
 * Gives a 70% chance (a roll of 0–6 out of 0–9) of a random score from 50 to 800 inclusive.
 */
using UnityEngine;

public class RandomBag : SimpleObject
{
	public bool RangeAddScore ()
	{
		bool canAdd = Random.Range (0, 10) < 7;
		if (canAdd)
			score = Random.Range (50, 801);
		return canAdd;
	}
}
