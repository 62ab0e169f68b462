/*
 * Snaps the scroll view targeted by this object's UIDragObject to a page when the press is
 * released.
 */
using UnityEngine;

public class FixedPos : MonoBehaviour
{
	private SimpleScrollView _target;
	public SimpleScrollView	target
	{
		get
		{
			if(_target == null)
			{
				_target = GetComponent<UIDragObject>().target.GetComponent<SimpleScrollView>();
			}
			return _target;
		}
	}
	
	
	void OnPress (bool press)
	{
		if(press)
		{
		}
		else
		{
			target.FixedPos();
		}
	}
}
