/*
 * Holds the data shared by every board object and destroys the object when its scale tween
 * finishes playing in reverse.
 */
using UnityEngine;

public class SimpleObject : MonoBehaviour
{
	public int num;
	public int id;
	public float gravity;
	public int score;
	public bool isCaught = false;

	public void OnScaleFinished ()
	{
		if (UITweener.current.direction == AnimationOrTween.Direction.Reverse) {
			Destroy (gameObject);
		}
	}
}
