/*
 * Sets the global game mode from its inspector flag on Awake, and in single play also makes this
 * player the master.
 */
using UnityEngine;

public class ModeSetter : MonoBehaviour
{
	public bool isSingle;

	void Awake ()
	{
		Global.gameMode = isSingle ? Global.MODE_SINGLE : Global.MODE_MULTI;
		if (isSingle) {
			Global.playerMode = Global.MODE_MASTER; // default
		}
	}
}
