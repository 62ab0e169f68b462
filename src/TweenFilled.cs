/*
 * Tweens a UISprite's fillAmount linearly from from to to. value reads or writes the fill
 * directly, and the sprite is looked up once and then cached.
 */
using UnityEngine;

public class TweenFilled : UITweener
{
	
	public UISprite sprite
	{
		get
		{
			if (_sprite == null) _sprite = GetComponent<UISprite>();
			return _sprite; }
	}
	public float value
	{
		get { return sprite.fillAmount;}
		set { sprite.fillAmount = value; }
	}
	private UISprite _sprite;
	public float from;
	public float to;
	
	protected override void OnUpdate (float factor, bool isFinished) { sprite.fillAmount =from + (to - from) * factor; }

	
	
}
