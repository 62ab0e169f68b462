/*
 * Decides what happens when the clamp on the rope touches a SimpleObject. Ids 14 and 15 set off a
 * bomb and send the rope back without catching anything. Other ids are parented to the clamp and
 * reeled in, at a speed set by their gravity and the player's speed bonuses. OnClamp opens or
 * closes the jaw tweens. Bomb plays the explosion animation and then retracts the rope quickly.
 */
using UnityEngine;
using System.Collections;

public class ClampControl : MonoBehaviour {
	public RopeControl rope;
	public TweenRotation left, right;
	public UISpriteAnimation anim;
	public Transform offset;

	public void OnClamp(bool forward){
		if(forward){
			PlayerData.instance.OnClampEvent(null);
			left.PlayForward();
			right.PlayForward();
		}else{
			left.PlayReverse();
			right.PlayReverse();
		}
	}

	void OnTriggerEnter(Collider other){
		// Ignores contacts while the rope is already retracting.
		if(rope.tHeight.direction == AnimationOrTween.Direction.Reverse) return;
		Debug.Log(other.name);
		var obj = other.GetComponent<SimpleObject>();
		// rope.hitSth blocks a second object once one is held.
		if(obj==null || rope.hitSth) return;
		ClampSth(obj);
	}

	public void ClampSth(SimpleObject target){
		switch(target.id){
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 12:
			if(MediaPlayer.Instace!=null) MediaPlayer.Instace.PlaySound("catch");
			break;
		case 8:
		case 9:
		case 10:
		case 11:
			if(MediaPlayer.Instace!=null) MediaPlayer.Instace.PlaySound("diamond");
			break;
		case 13:
			//try to off mouse's tp
			(target as MouseObject).tp.enabled = false;
			break;
		case 14:
			rope.tHeight.PlayReverse();
			(target as TNTObject).Bomb();
			rope.OnHitBoomb();
			// Returning here skips the parenting and reel-in, so the bomb is never carried back.
			return;
		case 15:
			rope.tHeight.PlayReverse();
			target.collider.enabled = false;
			(target as SmogBomb).Bomb();
			rope.OnHitBoomb();
			return;
		}
		target.collider.enabled = false;
		target.isCaught = true;
		rope.OnHitSth(target.gameObject);
		OnClamp(true);
		target.transform.parent = transform;
		target.transform.localPosition = new Vector3(0, 0, 0);
		target.transform.localRotation = transform.localRotation;
		// Duration is (gravity+1)*ropeMaxLength/(baseSpeed*(1+bonuses)); with gravity 1 and no
		// bonuses it is 2*ropeMaxLength/baseSpeed, so heavier objects return slower and bonuses
		// shorten it.
		float returnSpeed = (target.gravity + 1) * RopeControl.ropeMaxLength / (RopeControl.baseSpeed *  ( 1 + rope.player.speedAddition + rope.player.randomSpeedAddition + rope.player.skillSpeedAdditon) );
		Debug.Log("return speed = " + 1 / returnSpeed + ", level =" + rope.player.level);
		rope.tHeight.duration = returnSpeed;
		rope.tHeight.PlayReverse();
		if(rope.player.avatar == 0){
			// Gravity above 1.5 picks the hard pull animation, with the "f" prefix for any avatar
			// other than 0.
			rope.playerAnim.namePrefix = target.gravity > 1.5f ? "hard" : "easy";
		}else{
			rope.playerAnim.namePrefix = target.gravity > 1.5f ? "fhard" : "feasy";
		}
		rope.playerAnim.enabled = true;
	}

	public void Bomb(){
		StartCoroutine(BombCoroutine());
	}

	IEnumerator BombCoroutine(){
		anim.Reset();
		// Reparenting two levels up keeps the explosion in place while the rope retracts; it goes
		// back under offset at the end.
		anim.transform.parent = transform.parent.parent;
		anim.gameObject.SetActive(true);
		if(MediaPlayer.Instace!=null) MediaPlayer.Instace.PlaySound("boom");
		yield return new WaitForSeconds(0.1f);
		rope.tHeight.duration = 0.2f;
		rope.tHeight.PlayReverse();
		rope.Pause(false);
		yield return new WaitForSeconds(.3f);
		anim.gameObject.SetActive(false);
		anim.transform.parent = offset;
		anim.transform.localPosition = new Vector3(0, 0, 0);
	}
}
