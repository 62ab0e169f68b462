/*
 * Tweens an integer from from to to onto a SpriteNumbers, a UILabel or both, truncating each
 * step's value toward zero.
 */
using UnityEngine;

public class TweenSNum : UITweener
{
	public SpriteNumbers numbers;
	public UILabel label;
	public int from;
	public int to;
	public int value
	{
		// Prefers the sprite number, falls back to parsing the label text, and gives -1 when
		// neither is set.
		get { return numbers!=null? numbers.number : (label!=null? int.Parse(label.text) : -1);}
	}

	protected override void OnUpdate (float factor, bool isFinished) { 
		if(numbers!=null)
			numbers.number = from + (int) (factor * (to - from));
		if(label!=null)
			label.text = (from + (int) (factor * (to - from))).ToString(); 
	}
}
