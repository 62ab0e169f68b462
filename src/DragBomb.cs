/*
 * Drag handle for the bomb skill. Dragging shows areaMask. Dropping on target spends one charge
 * from the linked SkillButton, updates its label, disables dragging once charges run out, and
 * spawns prefab under targetTrans at the point UICamera last hit.
 */
using UnityEngine;

public class DragBomb : UIDragDropItem {
	public GameObject target;
	public GameObject prefab;
	public GameObject targetTrans;
	public SkillButton skill;
	public GameObject areaMask;
	
	protected override void OnDragDropStart()
	{
		NGUITools.SetActive(areaMask, true);
		base.OnDragDropStart();
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{
		Debug.Log (surface);
		NGUITools.SetActive(areaMask, false);
		if (surface == target)
		{
			skill.count--;
			skill.labelCount.text = skill.count.ToString();
			if (skill.count <= 0)
				skill.dragBomb.collider.enabled = false;
			GameObject go = NGUITools.AddChild(targetTrans, prefab);
			Transform t = go.transform;
			t.position = UICamera.lastHit.point;
		}
		base.OnDragDropRelease(surface);
	}
}
