/*
 * A smog item: Bomb hides its sprite and shows the smog mask. After 4.5 seconds the mask fades
 * over 0.5 seconds and the item is reported destroyed, and the object goes once the fade ends.
 */
using UnityEngine;

public class SmogBomb : SimpleObject {

	public UISprite sprite;
	public GameObject smogMask;

	public void Bomb()
	{
		if (MediaPlayer.Instace != null) {
			MediaPlayer.Instace.PlaySound ("boom");
		}
		sprite.enabled = false;
		smogMask.SetActive (true);

		Invoke ("DestroySelf", 4.5f);
	}

	void DestroySelf()
	{
		TweenAlpha ta = TweenAlpha.Begin (smogMask, 0.5f, 0);
		EventDelegate.Add (ta.onFinished, OnTAFinished);
		PlayerData.instance.OnDestroyObj (this);
	}

	void OnTAFinished()
	{
		EventDelegate.Remove (UITweener.current.onFinished, OnTAFinished);
		Destroy (gameObject);
	}
}
