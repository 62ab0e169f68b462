/*
 * Builds the stage-select screen. Start fills the player header, hooks click handlers and creates
 * 18 StageItem buttons, then reads one star string per map from PlayerPrefs. Each string holds one
 * digit per cleared stage; these are summed into each map's progress and into a total that gates
 * unlocking maps. Clicking an unlocked map fills the items from its string. Clicking a locked map
 * either shows a tip or plays the unlock animation and stores an unlock flag.
 */
using UnityEngine;
using System.Collections;

public class StageLoader : MonoBehaviour {
	
	public UISpriteAnimation unLockAnim;
	public UIGrid stagePage;
	public GameObject stagePref;
	public GameObject buttonExit;
	public MapView[] mapViews;
	
	int starSum;
	
	string[] mapData = new string[5];
	StageItem[] items = new StageItem[18];

	/// <summary>
	/// changeHead.
	/// </summary>
	public GameObject changeHead_button;
	public UISprite head;
	public UILabel level;
	public UILabel nickname;

	IEnumerator Start(){
		level.text = PlayerData.instance.level.ToString();
		nickname.text = PlayerData.instance.nickname;
		head.spriteName = (PlayerData.instance.avatar == 0) ? "head1" : "head2";
		AddEvent();
		Application.targetFrameRate = 60;
		for(int i=0; i<18; i++){
			var go = NGUITools.AddChild(stagePage.gameObject, stagePref);
			// Zero-pads indices below 10, giving names like StageItem03 and StageItem12.
			go.name = "StageItem" + ((i < 10 ? "0" : string.Empty)) + i;
			var comp = go.GetComponent<StageItem>();
			items[i] = comp;
			comp.label.text = (i+1).ToString();
		}
		stagePage.Reposition();
		
		
		// The first map and first stage start open before saved data is read.
		mapViews[0].Lock(false);
		items[0].SetLocked(false);

		LoadStageData();
		yield return 0;
	}

	/// <summary>
	/// Stars needed to unlock each map, indexed by mapId; index 1 needs 45.
	/// </summary>
	int[] unLockNum = new int[]{0, 45, 90, 135, 180};
	
	void AddEvent(){
		UIEventListener.Get(changeHead_button).onClick=changeHead;
		UIEventListener.Get(buttonExit).onClick = OnClickExit;
		foreach(var m in mapViews){
			UIEventListener.Get(m.gameObject).onClick += OnClickMap;
		}
	}
	
	void changeHead(GameObject go){
		if (PlayerData.instance.avatar == 0) {//切换头的同时，修改vaator值
			PlayerPrefs.SetInt ("Avatar",1);
		} else if(PlayerData.instance.avatar == 1){
			PlayerPrefs.SetInt ("Avatar",0);
		}
		// Reading back the stored value keeps avatar matched to what was saved; an avatar other
		// than 0 or 1 leaves the pref unchanged.
		PlayerData.instance.avatar = PlayerPrefs.GetInt ("Avatar", 0);
		head.spriteName =  (PlayerData.instance.avatar == 0) ? "head1" : "head2";
	}
	
	void OnClickExit(GameObject go){
		Global.panelLoading.SetActive(true);
		StartCoroutine(LoadingCorountine());
	}

	IEnumerator LoadingCorountine(){
		yield return Application.LoadLevelAsync("test_chapters");
	}
	
	void OnClickMap(GameObject go){
		Debug.Log("Select: map = " + (Global.mapId+1) + ", stage = " + (Global.stageId+1) );

		var m = go.GetComponent<MapView>();
		if(m.locker.activeSelf){
			// starSum holds the total only after InitProgress has run.
			if(starSum < unLockNum[m.mapId]){
				Global.tips.Show("解锁此关卡需要"+unLockNum[m.mapId]+"颗星");
			}else{
				StartCoroutine(UnLockCoroutine(m.mapId));
			}
		}else{
			InitItems(m.mapId);
			Global.mapId = m.mapId;
		}
	}

	IEnumerator UnLockCoroutine(int mapId){
		unLockAnim.Reset();
		unLockAnim.gameObject.SetActive(true);
		yield return 0;
		yield return new WaitForSeconds(1.3f);
		mapViews[mapId].SetProgress(0, 54);
		mapViews[mapId].Lock(false);
		// The key combines map index and player id, matching the one InitProgress checks.
		PlayerPrefs.SetInt("key_map_lock_" + mapId + PlayerData.instance.id, 1);
		unLockAnim.gameObject.SetActive(false);
		yield return 0;
	}

	void LoadStageData(){
		for(int i=0; i<mapData.Length; i++){
			switch(i){
			case 0:
				mapData[i] = PlayerPrefs.GetString("Map1_star", "0");
				break;
			case 1:
				mapData[i] = PlayerPrefs.GetString("Map2_star", "0");
				break;
			case 2:
				mapData[i] = PlayerPrefs.GetString("Map3_star", "0");
				break;
			case 3:
				mapData[i] = PlayerPrefs.GetString("Map4_star", "0");
				break;
			case 4:
				mapData[i] = PlayerPrefs.GetString("Map5_star", "0");
				break;
			}
		}
		Loom.QueueOnMainThread(()=>{
			InitProgress();
		});
	}
	
	void InitItems(int mapId){
		bool isLock = false;
		// "0" means nothing cleared, so only the first stage is open.
		if(mapData[mapId] == "0"){
			items[0].SetLocked(false);
			items[0].starCount = 0;
			for(int i=1; i<items.Length; i++){
				items[i].SetLocked(true);
				items[i].starCount = 0;
			}
			return;
		}
		for(int i=0; i<items.Length; i++){
			if(isLock){
				items[i].SetLocked(true);
				items[i].starCount = 0;
			}else{
				items[i].SetLocked(false);
				// With "320", stages 0–2 open with 3, 2 and 0 stars; stage 3 is first past the
				// string and locks because it ends in "0", and later stages lock too. With "32",
				// stage 2 stays open as the next playable.
				if(i >= mapData[mapId].Length){
					isLock = true;
					if(mapData[mapId].EndsWith("0")) items[i].SetLocked(true);
					items[i].starCount = 0;
				}else{
					int c = int.Parse(mapData[mapId].Substring(i, 1));
					items[i].starCount = c;
				}
			}
		}
	}
	
	void InitProgress(){
		starSum = 0;

		for(int i=0; i<mapData.Length; i++){
			int count = 0;
			for(int j=0; j<mapData[i].Length; j++){
				// Each character is parsed as one digit, so "320" counts 5.
				count += int.Parse(mapData[i].Substring(j, 1));
			}
			mapViews[i].SetProgress(count, 54);
			starSum += count;
			// A map is locked only if it is not the first, has no stars and has no stored unlock
			// flag.
			mapViews[i].Lock( i != 0 && mapData[i] == "0" && PlayerPrefs.GetInt("key_map_lock_" + i + PlayerData.instance.id, 0) == 0);
		}
	}
}
