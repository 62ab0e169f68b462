/*
 * Sets the rope's static base speed on awake and, only when Global.DEBUG is set, overrides
 * Global's stage and map with this object's values.
 */
using UnityEngine;

public class StageSelector : MonoBehaviour {

	public int stageId;
	public int mapId;
	public int ropeBaseSpeed = 550;
	
	void Awake () {
		if(Global.DEBUG)
		{
			Global.stageId = stageId;
			Global.mapId = mapId;
		}
		RopeControl.baseSpeed = ropeBaseSpeed;
	}
}
