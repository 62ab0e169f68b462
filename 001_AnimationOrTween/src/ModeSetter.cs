using UnityEngine;

public class ModeSetter : MonoBehaviour
{
	public bool isSingle;

	void Awake ()
	{
		// Runs in Awake so GameControl.Start reads the mode already set.
		Global.gameMode = isSingle ? 0 : 1;
		if (isSingle) {
			Global.playerMode = 0; // default
		}
	}
}
