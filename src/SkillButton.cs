/*
 * One skill button, set up by id from the levels of the owning SkillManager's player. Skill 1
 * spends charges on whatever the rope holds, skill 3 raises speed and rope strength, and skill 6
 * freezes the opposing rope. Skills 3 and 6 use the TweenFilled fill as their cooldown and are
 * ready only at fill 0. Update watches that fill to end each effect once its duration has passed.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour {
	public SkillManager manager;
	public int id;
	public UILabel labelCount;
	public TweenFilled tf;
	public DragBomb dragBomb;

	public int count;

	private float duration;
	private float cooling;

	private bool CDFlag3;
	private bool CDFlag6;

	void Start () {
		switch (id)
		{
		case 1:
			count = manager.player.skill1_level;
			labelCount.text = count.ToString();
			break;
		case 2:
			// Level 5 gives two charges and levels 1 to 4 give one. At level 0, count keeps its
			// serialized value, and dragging is enabled only while count is above 0.
			if (manager.player.skill2_level == 5) count = 2;
			else if (manager.player.skill2_level > 0)
				count = 1;
			labelCount.text = count.ToString();
			dragBomb.collider.enabled = count > 0;
			break;
		case 3:
			if (manager.player.skill3_level > 0)
			{
				tf.value = 0;
				// Example: level 2 gives a 10 s duration and a 20 s cooling, and the tween runs
				// over the full cooling time.
				duration = 5 * manager.player.skill3_level;
				cooling = duration+10;
				tf.duration = cooling;
				EventDelegate.Add(tf.onFinished, OnCool);
			}
			else 
				tf.value = 1;
			break;
		case 6:
			if (manager.player.skill6_level > 0)
			{
				tf.value = 0;
				// Example: level 2 gives a 40 s cooling and a 3 s duration.
				cooling = 50 - manager.player.skill6_level * 5;
				duration = manager.player.skill6_level > 1 ? 3:2;
				tf.duration = cooling;
			}
			else
				tf.value = 1;
			break;
		}
	}

	public void OnClick()
	{
		Debug.Log("OnClick Skill" + id + "   count=" + count);
		// Clicks act only while manager.isEnable is set. OnSkill itself has no such check, so
		// triggers arriving through SkillManager still apply.
		if (manager.isEnable)
			OnSkill(true);
	}
	
	public void OnSkill(bool self)
	{
		Debug.Log("OnSkill " + self + " id = " + id + " count = " + count);
		switch (id) {
		case 1:
			if (count > 0)
			{
				// A bomb is used only while the rope holds something; otherwise the charge is
				// kept.
				if (manager.rope.hitSth && manager.rope.lastHit != null)
				{
					if (self && Global.gameMode == Global.MODE_MULTI)
						SocketConnection.instance.SendData((int)DataEvent.GAME, "5#1");
					manager.rope.BombHit();
					count--;
					labelCount.text = count.ToString();
				}
			}
			break;
		case 3:
			// A fill of exactly 0 counts as ready; any other value means the cooldown is still
			// running and the press is ignored.
			if (tf.value == 0) {
				if (self && Global.gameMode == Global.MODE_MULTI)
					SocketConnection.instance.SendData((int)DataEvent.GAME, "5#3");
				manager.player.skillSpeedAdditon = 0.5f;
				manager.rope.Strength();
				tf.ResetToBeginning();
				tf.PlayForward();
				CDFlag3 = true;
			}
			break;
		case 6:
			if (tf.value == 0)
			{
				if (self && Global.gameMode == Global.MODE_MULTI)
					SocketConnection.instance.SendData((int)DataEvent.GAME, "5#6");
				if (!self)
				{
					manager.rope.gameControl.touchPad.enabled = false;
					manager.isEnable = false;
				}
				manager.ropeOther.Freeze();
				tf.ResetToBeginning();
				tf.PlayForward();
				CDFlag6 = true;
				MediaPlayer.Instace.PlaySound(Constants.KEY_MUSIC_TOUMAOJINXING);
			}
			break;
		default:
			break;
		}
	}

	void Update()
	{
		if (CDFlag3)
		{
			// If the tween runs the fill from 1 down to 0 over cooling seconds, the fill drops
			// below (cooling − duration)/cooling once duration seconds have passed. Example:
			// duration 5 and cooling 15 give a threshold of 0.667, reached after 5 s, which ends
			// the boost.
			if (tf.value < (cooling - duration) / cooling)
			{
				manager.player.skillSpeedAdditon = 0;
				CDFlag3 = false;
				Debug.Log("durantion timeup");
			}
		}
		if (CDFlag6)
		{
			if (tf.value < (cooling - duration) / cooling)
			{
				// Restores the input that OnSkill turned off for a freeze received from the other
				// side. It runs even when input was never turned off.
				manager.rope.gameControl.touchPad.enabled = true;
				manager.isEnable = true;
				CDFlag6 = false;
				Debug.Log("durantion timeup");
			}
		}
	}

	void OnCool()
	{
	}
}
