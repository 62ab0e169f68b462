/*
 * A stage button in the level grid that shows up to three stars and a lock. When clicked while
 * unlocked, it sets Global stage and mode values from its label and loads the Game scene
 * asynchronously.
 */
using UnityEngine;
using System.Collections;

public class StageItem : MonoBehaviour {

	public GameObject progress;
	public GameObject locker;
	public GameObject[] stars;
	public UILabel label;
	
	UISprite _sprite;
	UISprite sprite {
		get{
			if(_sprite == null){
				_sprite = GetComponent<UISprite>();
			}
			return _sprite;
		}
	}
	
	public int starCount{
		set{
			// Only the first three stars are touched; value 2 shows stars 0 and 1, and 0 hides
			// all.
			for(int i=0; i<3; i++){
				stars[i].SetActive(i < value);
			}
		}
	}
	
	public void BringToFront(){
		foreach(var go in stars){
			go.GetComponent<UIWidget>().depth = sprite.depth + 2;
			go.transform.parent.GetComponent<UIWidget>().depth = sprite.depth + 1;
		}
		label.depth = sprite.depth + 1;
	}
	
	public void SetLocked(bool locked){
		progress.SetActive(!locked);
		locker.SetActive(locked);
	}
	
	void OnClick(){
		if(locker.activeSelf) return;
		
		// The label holds the 1-based stage number, so "5" gives stageId 4.
		Global.stageId = int.Parse(label.text) - 1;
		Global.DEBUG = false;
		Global.gameMode = Global.MODE_SINGLE;
		Global.playerMode = Global.MODE_MASTER;
		Global.panelLoading.SetActive(true);
		Debug.Log("loadScence: map = " + (Global.mapId+1) + ", stage = " + (Global.stageId+1) );
		StartCoroutine(LoadSencesCoroutine());
	}

	IEnumerator LoadSencesCoroutine(){
		yield return Application.LoadLevelAsync("Game");
	}
}
