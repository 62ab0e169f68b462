/*
 * Each click tweens target by delta from its current local position.
 */
using UnityEngine;

public class ButtonScroll : MonoBehaviour {

	public GameObject target;
	public Vector3 delta;
	public float duration;

	void OnClick(){
		TweenPosition.Begin(target, duration, target.transform.localPosition + delta);
	}
}
