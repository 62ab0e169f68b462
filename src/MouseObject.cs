/*
 * A mouse that walks back and forth between x = -550 and 550, grabs the first jewel it touches and
 * carries it along. GameControl starts and pauses the walk. At the end of each leg the mouse turns
 * around, and any jewel it carries is destroyed through PlayerData.
 */
using UnityEngine;

public class MouseObject : SimpleObject
{
	public UISpriteAnimation anim;
	public bool walkLeft;
	public TweenPosition tp;
	public bool catchJewel;
	public GameObject jewel;
	/// <summary>
	/// Remembers whether the walk tween was running at pause time, so resuming does not start a
	/// finished tween.
	/// </summary>
	bool shouldEnableOnResume;

	float walkDistance = 550f;
	float walkDuration = 15f;

	void Start ()
	{
		EventDelegate.Add (tp.onFinished, OnTpFinished);
	}

	void OnDestroy ()
	{
		EventDelegate.Remove (tp.onFinished, OnTpFinished);
	}

	public void StartWalk ()
	{
		tp.from = transform.localPosition;
		tp.to = walkLeft ? new Vector3 (-walkDistance, tp.from.y, 0) : new Vector3 (walkDistance, tp.from.y, 0);
		// Time is proportional to distance: a full 1100-unit crossing takes 15 s, and starting
		// from x=110 toward -550 takes 660/550/2*15 = 9 s.
		tp.duration = Mathf.Abs ((tp.from - tp.to).x) / walkDistance / 2f * walkDuration;
		tp.ResetToBeginning ();
		tp.PlayForward ();
	}

	void OnTriggerEnter (Collider other)
	{
		SimpleObject s = other.GetComponent<SimpleObject> ();
		if (s == null || catchJewel)
			return;

		// Ids 8 to 11 are the jewel and diamond prefabs in LoadPrefab.
		if (s.id > 7 && s.id < 12) {
			catchJewel = true;
			jewel = other.gameObject;
			other.enabled = false;
			s.isCaught = true;
			score += s.score;
			// Making the jewel a child lets it ride along, and it is destroyed with the mouse.
			other.transform.parent = transform;
			other.transform.localPosition = new Vector3 (30f, -10f,0);
		}
	}

	void OnTpFinished ()
	{
		if (walkLeft) {
			transform.localScale = new Vector3 (1, 1, 1);
			tp.from = new Vector3 (-walkDistance, tp.from.y, 0);
			tp.to = new Vector3 (walkDistance, tp.from.y, 0);
			tp.duration = walkDuration;
			tp.ResetToBeginning ();
			tp.PlayForward ();
		} else {
			transform.localScale = new Vector3 (-1, 1, 1);
			tp.from = new Vector3 (walkDistance, tp.from.y, 0);
			tp.to = new Vector3 (-walkDistance, tp.from.y, 0);
			tp.duration = walkDuration;
			tp.ResetToBeginning ();
			tp.PlayForward ();
		}
		walkLeft = !walkLeft;
		if (catchJewel && jewel != null) {
			PlayerData.instance.OnDestroyObj(jewel.GetComponent<SimpleObject>());
			Destroy (jewel);
		}
		catchJewel = false;
		// Dropping the jewel resets the mouse's own score to 2.
		score = 2;
	}


	public void Dead ()
	{
		// Returns a carried jewel to the board, turning its collider back on so it can be grabbed
		// again.
		if (catchJewel) {
			jewel.transform.parent = transform.parent;
			jewel.collider.enabled = true;
			jewel.GetComponent<SimpleObject> ().isCaught = false;
		}
		PlayerData.instance.OnDestroyObj(this);
		GameObject.Destroy (gameObject);
	}

	public void Pause (bool pause)
	{
		anim.enabled = !pause;
		if (pause) {
			shouldEnableOnResume = tp.enabled;
			tp.enabled = false;
		} else {
			tp.enabled = shouldEnableOnResume;
		}

	}
}
