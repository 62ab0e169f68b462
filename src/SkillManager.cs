/*
 * Ties skill buttons to one side of a match. Comparing isSelf with the local isMaster picks this
 * side's rope and the opposing one, and player picks local or other player data. OnSkill runs the
 * first child button with the given id as a trigger from the other side.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour {
	public RopeControl ropeM;
	public RopeControl ropeS;
	public bool isSelf;

	public RopeControl rope {
		get { return isSelf == PlayerData.instance.isMaster? ropeM : ropeS; }
	}

	public RopeControl ropeOther {
		get { return isSelf == PlayerData.instance.isMaster? ropeS : ropeM; }
	}

	public PlayerData player {
		get {
			return isSelf? PlayerData.instance : PlayerData.other;
		}
	}

	private SkillButton[] _buttons;

	public bool isEnable = true;

	private SkillButton[] buttons{
		get{
			if(_buttons ==null){
				_buttons = GetComponentsInChildren<SkillButton>();
			}

			return _buttons;
		}
	}

	public void OnSkill(int id)
	{
		foreach (SkillButton b in buttons) {
			if(b.id == id){
				b.OnSkill(false);
				return;
			}
		}
	}
}
