/*
 * Shows a floating label, either "+ score" or free text, by activating the object and replaying
 * its position tween; OnTpFinished hides it again.
 */
using UnityEngine;

public class AddScore : MonoBehaviour {
	
	UILabel _label;
	public UILabel label{
		get{
			if(_label==null){
				_label = GetComponent<UILabel>();
			}
			return _label;
		}
	}
	
	TweenPosition _tp;
	
	public TweenPosition tp{
		get{
			if(_tp==null){
				_tp = GetComponent<TweenPosition>();
			}
			return _tp;
		}
	}

	public void Add(int score){
		label.text = "+ " + score;
		gameObject.SetActive(true);
		// Resetting first restarts the tween even if a previous popup is still moving.
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	public void Tips(string tips){
		label.text = tips;
		gameObject.SetActive(true);
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	public void OnTpFinished(){
		gameObject.SetActive(false);
	}
}
