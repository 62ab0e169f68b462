/*
 * Shows one named sprite as the tutorial tip at a given position and activates the tip; Hide
 * deactivates the whole tip, mask included.
 */
using UnityEngine;

public class GuideTips : MonoBehaviour {
	public UISprite background;
	public UILabel label;
	public GameObject mask;
	
	public void ShowSprite(string name) {
		background.transform.localPosition = new Vector3(100, 100, 0);
		background.spriteName = name;
		background.MakePixelPerfect();
		gameObject.SetActive(true);
	}
	
	public void ShowSprite(string name, Vector3 pos) {
		background.transform.localPosition = pos;
		background.spriteName = name;
		background.MakePixelPerfect();
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The scale is applied last, on top of the size MakePixelPerfect gives the sprite.
	/// </summary>
	public void ShowSpriteResize(string name, Vector3 pos, Vector3 scale) {
		background.transform.localPosition = pos;
		background.spriteName = name;
		background.MakePixelPerfect();
		background.transform.localScale = scale;
		gameObject.SetActive(true);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
