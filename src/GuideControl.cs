/*
 * Runs a step-by-step tutorial overlay whose current step is the static guideState, which every
 * GuideControl shares. Start subscribes to PlayerData.guideEvent and messages the server, and
 * replies in OnDateRecieve either advance the step or set it outright, then call DoGuide. DoGuide
 * reports the step to the server and returns early when nowSenceIndex is not the scene that step
 * belongs to. Otherwise it moves the GuideTips overlay onto a target, lifts that target above the
 * mask and hooks a click handler. The click handlers hide the tip, increment guideState and mostly
 * call DoGuide again, so steps chain until one waits for a click, a server reply or another scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class GuideControl : MonoBehaviour {
	public GameObject tipsPref;
	private GuideTips _tips;
	private UIWidget area;
	public int nowSenceIndex;
	public GameObject buttonBack;
	public GameObject upgradeRole;
	public GameObject upgradeConfirm;
	public GameObject upgradeCancel;
	public GameObject skillbutton;
	public GameObject skill1button;
	public GameObject skill5button;
	public GameObject upgradeSkill;
	public GameObject uSkillConfirm;
	public GameObject cancelRecharge;
	public GameObject closeSkill;
	
	/// <summary>
	/// Created on first use from tipsPref as a child of this object. _tips is assigned before
	/// clickArea is read, because clickArea itself goes through this getter. The mask is then
	/// anchored to the UI root with zero offsets so its edges follow the root's.
	/// </summary>
	public GuideTips tips {
		get {
			if (_tips == null) {
				_tips = NGUITools.AddChild(gameObject, tipsPref).GetComponent<GuideTips>();
				area = clickArea.GetComponent<UIWidget>();
				area.SetAnchor(root, 0,0,0,0);
			}
			return _tips;
		}
	}
	
	/// <summary>
	/// Clicks on this mask drive every step that advances through OnClickBackground.
	/// </summary>
	public GameObject clickArea {
		get {
			return tips.mask;
		}
	}
	
	GameObject _root;
	/// <summary>
	/// Found by name once and cached; if no object named "UI Root" exists it stays null and the
	/// lookup repeats on every access.
	/// </summary>
	public GameObject root {
		get {
			if (_root == null) {
				_root = GameObject.Find("UI Root");
			}
			return _root;
		}
	}

	/// <summary>
	/// Static, so the step survives this component being destroyed and recreated in another scene,
	/// which the scene-gated steps 2 to 5 rely on.
	/// </summary>
	static int guideState { get; set; }
	
	/// <summary>
	/// Loaded through Resources on every access rather than cached.
	/// </summary>
	GameObject anim {
		get {
			return Resources.Load("Prefabs/WinnerAnim") as GameObject;
		}
	}
	
	/// <summary>
	/// The handler is attached before the request goes out so a reply cannot arrive with nobody
	/// listening.
	/// </summary>
	void Start () {
		PlayerData.instance.guideEvent += OnDateRecieve;
		SocketConnection.instance.SendData(23, "2");
	}

	/// <summary>
	/// Each call first reports the current step as "1#" plus the step, even when a scene check
	/// below returns early.
	/// </summary>
	private void DoGuide() {
		Debug.Log("Now Guide " + guideState);
		SocketConnection.instance.SendData(23, "1#" + guideState);
		switch (guideState) {
		// Step 0 puts a full-screen tip under the root and gives it its own UIPanel at depth 50; a
		// click anywhere on the mask advances.
		case 0:
			if (nowSenceIndex != 0)
				return;
			MoveTo(tips.gameObject, root);
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			tips.ShowSprite("01", new Vector3(0,0,0));
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			break;
		// OnClickSingleButton only counts and reports the step and does not call DoGuide, so step
		// 2 waits until DoGuide runs again with nowSenceIndex 1.
		case 1:
			if (nowSenceIndex != 0)
				return;
			GameObject btn1 = GameObject.Find("GameModel2_Button");
			btn1.GetComponentInChildren<UISprite>().depth = 81;
			UIEventListener.Get(btn1).onClick += OnClickSingleButton;
			MoveTo(tips.gameObject, btn1);
			tips.ShowSprite("02");
			break;
		case 2:
			if (nowSenceIndex != 1)
				return;
			GameObject map1 = GameObject.Find("Map1");
			map1.GetComponent<UISprite>().depth = 81;
			// Dragging is turned off so the map stays under the tip while the player taps it.
			map1.GetComponent<UIDragObject>().enabled = false;
			UIEventListener.Get(map1).onClick += OnClickButtonContinue;
			MoveTo(tips.gameObject, map1);
			tips.ShowSprite("03", new Vector3(120, 100, 0));
			break;
		// Like step 1, this click advances without calling DoGuide, so step 4 waits for a scene
		// with nowSenceIndex 2.
		case 3:
			if (nowSenceIndex != 1)
				return;
			GameObject stage = GameObject.Find("StageItem00");
			stage.GetComponent<UISprite>().depth = 81;
			stage.GetComponent<StageItem>().BringToFront();
			UIEventListener.Get(stage).onClick += OnClickSingleButton;
			MoveTo(tips.gameObject, stage);
			tips.ShowSprite("04", new Vector3(100, -100, 0));
			break;
		case 4:
			if (nowSenceIndex != 2)
				return;
			GameObject pause = GameObject.Find("ButtonPause");
			// The pause button's collider is off so it cannot be pressed while the tip covers the
			// screen; the tip sits at z -100 under the root.
			pause.collider.enabled = false;
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			UIEventListener.Get(clickArea).onClick += OnClickBackground;
			MoveTo(tips.gameObject, root, new Vector3(0,0,-100));
			tips.ShowSprite("05");
			break;
		case 5:
			if (nowSenceIndex != 2)
				return;
			// The back button is shifted by -2 in z and given a depth-100 panel, and the tip goes
			// one unit behind it in the same parent. Assigning with = replaces any other click
			// handlers on the button.
			buttonBack.transform.localPosition += new Vector3(0,0,-2);
			buttonBack.AddComponent<UIPanel>().depth = 100;
			UIEventListener.Get(buttonBack).onClick = OnClickSingleButton;
			MoveTo(tips.gameObject, buttonBack.transform.parent.gameObject, buttonBack.transform.localPosition + new Vector3(0,0,1));
			tips.ShowSprite("06");
			break;
		// Steps 6, 12 and 27 show nothing: they send a message and stay put until a type 0 reply
		// in OnDateRecieve advances them.
		case 6:
			if (nowSenceIndex != 0)
				return;
			SocketConnection.instance.SendData(23, "0#1000#0");
			break;
		// Steps 7, 13 and 28 show a full-screen tip with five spawned animations and send command
		// 3 with "1".
		case 7:
			if (nowSenceIndex != 0)
				return;
			MoveTo(tips.gameObject, root);
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			tips.ShowSprite("07", new Vector3(0,0,0));
			ShowAnim();
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			SocketConnection.instance.SendData(3, "1");
			break;
		case 8:
			if (nowSenceIndex != 0)
				return;
			GameObject btnCharacter = GameObject.Find("Person_Button");
			btnCharacter.GetComponentInChildren<UISprite>().depth = 81;
			UIEventListener.Get(btnCharacter).onClick += OnClickButtonContinue;
			MoveTo(tips.gameObject, btnCharacter);
			tips.ShowSprite("08", new Vector3(-100,100,0));
			break;
		case 9:
			if (nowSenceIndex != 0)
				return;
			upgradeRole.AddComponent<UIPanel>().depth = 100;
			tips.mask.GetComponent<UIWidget>().depth = -1;
			// This step advances through OnClickButtonUpgrade, which also removes the panel just
			// added to upgradeRole.
			UIEventListener.Get(upgradeRole).onClick += OnClickButtonUpgrade;
			MoveTo(tips.gameObject, upgradeRole);
			tips.ShowSprite("09");
			break;
		case 10:
			if (nowSenceIndex != 0)
				return;
			MoveTo(tips.gameObject, upgradeConfirm.transform.parent.gameObject, new Vector3(200,50,0));
			// The mask becomes almost invisible at alpha 0.01 but keeps its click handler. Both
			// dialog colliders are off, so the dialog buttons do nothing and a click on the mask
			// advances.
			tips.mask.GetComponent<UISprite>().depth = 5;
			tips.mask.GetComponent<UISprite>().alpha = 0.01f;
			upgradeCancel.collider.enabled = false;
			upgradeConfirm.collider.enabled = false;
			UIEventListener.Get(clickArea).onClick+= OnClickButtonContinue;
			tips.ShowSprite("10", new Vector3(100,100,0));
			break;
		case 11:
			if (nowSenceIndex != 0)
				return;
			// Players at level 10 or above jump straight to step 12. Otherwise only the confirm
			// button works, and the step waits for OnUpgradeDateRecieve to see level 10 reached.
			if (PlayerData.instance.level >= 10) {
				guideState++;
				DoGuide();
			}
			else {
				upgradeConfirm.collider.enabled = true;
				upgradeCancel.collider.enabled = false;
				tips.mask.GetComponent<UISprite>().depth = 5;
				tips.mask.GetComponent<UISprite>().alpha = 0.01f;
				PlayerData.instance.getuserinfoEvent += OnUpgradeDateRecieve;
				MoveTo(tips.gameObject, upgradeConfirm);
				tips.ShowSprite("11");
			}
			break;
		case 12:
			if (nowSenceIndex != 0)
				return;
			SocketConnection.instance.SendData(23, "0#2000#0");
			break;
		case 13:
			if (nowSenceIndex != 0)
				return;
			MoveTo(tips.gameObject, root);
			// The mask is restored to depth 80 and half opacity after steps 10 and 11 made it
			// faint.
			tips.mask.GetComponent<UISprite>().depth = 80;
			tips.mask.GetComponent<UISprite>().alpha = 0.5f;
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			tips.ShowSprite("12", new Vector3(0,0,0));
			ShowAnim();
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			SocketConnection.instance.SendData(3, "1");
			break;
		case 14:
			if (nowSenceIndex != 0)
				return;
			// The cancel button is pointed at only when it is active; otherwise the guide moves
			// straight on to step 15.
			if (upgradeCancel.activeInHierarchy) {
				upgradeCancel.collider.enabled = true;
				upgradeConfirm.collider.enabled = false;
				tips.mask.GetComponent<UISprite>().depth = 5;
				tips.mask.GetComponent<UISprite>().alpha = 0.01f;
				UIEventListener.Get(upgradeCancel).onClick += OnClickButtonContinue;
				MoveTo(tips.gameObject, upgradeCancel);
				tips.ShowSprite("13");
			}
			else {
				guideState++;
				DoGuide();
			}
			break;
		case 15:
			if (nowSenceIndex != 0)
				return;
	        skillbutton.AddComponent<UIPanel>().depth = 100;
			tips.mask.GetComponent<UIWidget>().depth = -1;
			tips.mask.GetComponent<UISprite>().alpha = 0.5f;
			UIEventListener.Get(skillbutton).onClick += OnClickButtonContinue;
			MoveTo(tips.gameObject, skillbutton);
			// Switching the target off and on after adding its panel, here and in several later
			// steps, re-runs its widgets' enable handling under the new UIPanel.
			skillbutton.SetActive(false);
			skillbutton.SetActive(true);
			tips.ShowSprite("14");
			break;
		case 16:
			if (nowSenceIndex != 0)
				return;
	        skill1button.AddComponent<UIPanel>().depth = 100;
			tips.mask.GetComponent<UIWidget>().depth = -1;
			tips.mask.GetComponent<UISprite>().alpha = 0.5f;
			UIEventListener.Get(skill1button).onClick += OnClickButtonContinue;
			MoveTo(tips.gameObject, skill1button);
			skill1button.SetActive(false);
			skill1button.SetActive(true);
			tips.ShowSprite("15");
			break;
		case 17:
			if (nowSenceIndex != 0)
				return;
			Destroy(skill1button.GetComponent<UIPanel>());
			MoveTo(tips.gameObject, root);
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			// Steps 17 and 18 draw the tip at half scale; step 18 also offsets the whole tip 300
			// to the right of the root.
			tips.ShowSpriteResize("16", new Vector3(100,150,0), new Vector3(0.5f,0.5f,1));
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			break;
		case 18:
			if (nowSenceIndex != 0)
				return;
			MoveTo(tips.gameObject, root, new Vector3(300,0,0));
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			tips.ShowSpriteResize("17", new Vector3(0,150,0), new Vector3(0.5f,0.5f,1));
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			break;
		case 19:
			if (nowSenceIndex != 0)
				return;
			upgradeSkill.AddComponent<UIPanel>().depth = 100;
			tips.mask.GetComponent<UIWidget>().depth = -1;
			UIEventListener.Get(upgradeSkill).onClick += OnClickButtonContinue;
			MoveTo(tips.gameObject, upgradeSkill);
			upgradeSkill.SetActive(false);
			upgradeSkill.SetActive(true);
			tips.ShowSprite("18", new Vector3(50,100,0));
			break;
		case 20:
			if (nowSenceIndex != 0)
				return;
			
			Destroy(upgradeSkill.GetComponent<UIPanel>());
			// Skips ahead when skill1 already has a level. Otherwise there is no click handler:
			// the step waits for a successful reply in OnSkillRecieve.
			if (PlayerData.instance.skill1_level >= 1) {
				guideState++;
				DoGuide();
			}
			else {
				uSkillConfirm.AddComponent<UIPanel>().depth = 100;
				tips.mask.GetComponent<UIWidget>().depth = -1;
				PlayerData.instance.skillEvent += OnSkillRecieve;
				MoveTo(tips.gameObject, uSkillConfirm);
				uSkillConfirm.SetActive(false);
				uSkillConfirm.SetActive(true);
				tips.ShowSprite("19", new Vector3(50,100,0));
			}
			break;
		case 21:
			if (nowSenceIndex != 0)
				return;
			Destroy(uSkillConfirm.GetComponent<UIPanel>());
			MoveTo(tips.gameObject, root);
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			tips.ShowSprite("20", new Vector3(0,0,0));
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			break;
		case 22:
			if (nowSenceIndex != 0)
				return;
			MoveTo(tips.gameObject, root);
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			tips.ShowSprite("21", new Vector3(0,0,0));
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			break;
		case 23:
			if (nowSenceIndex != 0)
				return;
			// closeSkill is pointed at only if active; otherwise step 24 follows at once.
			if (closeSkill.activeInHierarchy) {
				closeSkill.AddComponent<UIPanel>().depth = 100;
				tips.mask.GetComponent<UIWidget>().depth = -1;
				UIEventListener.Get(closeSkill).onClick += OnClickButtonContinue;
				MoveTo(tips.gameObject, closeSkill);
				closeSkill.SetActive(false);
				closeSkill.SetActive(true);
				tips.ShowSprite("22", new Vector3(-100,-100,0));
			}
			else {
				guideState++;
				DoGuide();
			}
			break;
		case 24:
			if (nowSenceIndex != 0)
				return;
			skill5button.AddComponent<UIPanel>().depth = 100;
			tips.mask.GetComponent<UIWidget>().depth = -1;
			tips.mask.GetComponent<UISprite>().alpha = 0.5f;
			UIEventListener.Get(skill5button).onClick += OnClickButtonContinue;
			MoveTo(tips.gameObject, skill5button);
			skill5button.SetActive(false);
			skill5button.SetActive(true);
			// Reuses tip "15" from step 16.
			tips.ShowSprite("15");
			break;
		case 25:
			if (nowSenceIndex != 0)
				return;
			Destroy (skill5button.GetComponent<UIPanel>());
			upgradeSkill.AddComponent<UIPanel>().depth = 100;
			tips.mask.GetComponent<UIWidget>().depth = -1;
			UIEventListener.Get(upgradeSkill).onClick += OnClickButtonContinue;
			MoveTo(tips.gameObject, upgradeSkill);
			upgradeSkill.SetActive(false);
			upgradeSkill.SetActive(true);
			tips.ShowSprite("18", new Vector3(50,100,0));
			break;
		case 26:
			if (nowSenceIndex != 0)
				return;
			
			Destroy(upgradeSkill.GetComponent<UIPanel>());
			// Unlike step 20, this confirm click goes through OnClickSingleButton, which reports
			// the next step without running it. A click on cancelRecharge reruns step 26 through
			// OnCancelRecharge.
			if (PlayerData.instance.skill5_level >= 1) {
				guideState++;
				DoGuide();
			}
			else {
				uSkillConfirm.AddComponent<UIPanel>().depth = 100;
				tips.mask.GetComponent<UIWidget>().depth = -1;
				UIEventListener.Get(uSkillConfirm).onClick += OnClickSingleButton;
				UIEventListener.Get(cancelRecharge).onClick += OnCancelRecharge;
				MoveTo(tips.gameObject, uSkillConfirm);
				uSkillConfirm.SetActive(false);
				uSkillConfirm.SetActive(true);
				tips.ShowSprite("19", new Vector3(50,100,0));
			}
			break;
		case 27:
			if (nowSenceIndex != 0)
				return;
			SocketConnection.instance.SendData(23, "0#3000#10");
			break;
		case 28:
			// Step 28 has no scene check and runs in whichever scene calls DoGuide. Any step above
			// 28 matches no case and only gets the report.
			MoveTo(tips.gameObject, root);
			tipsPanel = tips.gameObject.AddComponent<UIPanel>();
			tipsPanel.depth = 50;
			tips.ShowSprite("26", new Vector3(0,10,0));
			UIEventListener.Get(clickArea).onClick = OnClickBackground;
			ShowAnim();
			SocketConnection.instance.SendData(3, "1");
			SocketConnection.instance.SendData(7, "1");
			break;
		}
	}
	
	/// <summary>
	/// Setting the parent keeps the world scale, so local scale is reset to 1 to match the new
	/// parent, and obj goes to the parent's origin.
	/// </summary>
	void MoveTo(GameObject obj, GameObject to) {
		obj.transform.parent = to.transform;
		obj.transform.localScale = new Vector3(1,1,1);
		obj.transform.localPosition = new Vector3(0,0,0);
	}
	/// <summary>
	/// Same as above but places obj at pos in the parent's local space.
	/// </summary>
	void MoveTo(GameObject obj, GameObject to, Vector3 pos) {
		obj.transform.parent = to.transform;
		obj.transform.localScale = new Vector3(1,1,1);
		obj.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Setting onClick to null removes every handler on the mask, including ones added with +=, so
	/// no earlier step's handler fires again. The tip's own UIPanel is removed before the next step
	/// adds another.
	/// </summary>
	void OnClickBackground(GameObject go) {
		UIEventListener.Get(clickArea).onClick = null;
		tips.Hide();
		Destroy(tips.gameObject.GetComponent<UIPanel>());
		guideState++;
		DoGuide();
	}
	
	/// <summary>
	/// Removes itself first so a second click on the same object cannot advance twice. Reports the
	/// new step but leaves running it to a later DoGuide call.
	/// </summary>
	void OnClickSingleButton(GameObject go) {
		UIEventListener.Get(go).onClick -= OnClickSingleButton;
		tips.Hide();
		guideState++;
		SocketConnection.instance.SendData(23, "1#" + guideState);
	}
	
	void OnClickButtonContinue(GameObject go) {
		Debug.Log("OnClick");
		// Removes the depth panel the step added to the clicked object and unsubscribes before
		// moving on.
		Destroy(go.GetComponent<UIPanel>());
		UIEventListener.Get(go).onClick -= OnClickButtonContinue;
		tips.Hide();
		guideState++;
		DoGuide();
	}
	
	void OnClickButtonUpgrade(GameObject go) {
		Debug.Log("OnClick");
		UIEventListener.Get(go).onClick -= OnClickButtonUpgrade;
		tips.Hide();
		Destroy(upgradeRole.GetComponent<UIPanel>());
		guideState++;
		DoGuide();
	}
	
	/// <summary>
	/// data[1] is the reply type: 0 advances one step, 2 jumps to the step in data[2], and 1 or any
	/// other value is ignored. The change is queued through Loom.QueueOnMainThread because DoGuide
	/// touches Unity objects, so guideState is read when the queued action runs.
	/// </summary>
	void OnDateRecieve(string[] data) {
		int type = int.Parse(data[1]);
		switch(type) {
		case 0:
			Loom.QueueOnMainThread(() => {
				guideState++;
				DoGuide();
			});
			break;
		case 1:
			return;
		case 2:
			Loom.QueueOnMainThread(() => {
				guideState = int.Parse(data[2]);
				DoGuide();
			});
			break;
		}
	}
	
	/// <summary>
	/// Advances only when data[1] is 1, data[2] is 0 and data[4] is at least 10. For example, a
	/// reply with 9 in data[4] leaves the step waiting. It unsubscribes so later user-info replies
	/// are not counted again.
	/// </summary>
	void OnUpgradeDateRecieve(string[] data) {
		int result = int.Parse(data[1]);
		if (result != 1)
			return;
		int error_code = int.Parse(data[2]);
		if (error_code == 0 && int.Parse(data[4]) >= 10) {
			Loom.QueueOnMainThread(() => {
				PlayerData.instance.getuserinfoEvent -= OnUpgradeDateRecieve;
				guideState++;
				DoGuide();
			});
		}
	}
	
	/// <summary>
	/// Any reply with 0 in data[2] counts as success; data[1] is not checked.
	/// </summary>
	void OnSkillRecieve(string[] data) {
		int error_code = int.Parse(data[2]);
		if (error_code == 0)
		{
			Loom.QueueOnMainThread(() => {
				PlayerData.instance.skillEvent -= OnSkillRecieve;
				guideState++;
				DoGuide();
			});
		}
	}
	
	/// <summary>
	/// Leaves guideState unchanged, so the current step, 26, is set up again.
	/// </summary>
	void OnCancelRecharge(GameObject go) {
		UIEventListener.Get(go).onClick -= OnCancelRecharge;
		DoGuide();
	}
	
	/// <summary>
	/// Holds the UIPanel most recently added to the tip; OnClickBackground finds the panel to
	/// remove through GetComponent instead.
	/// </summary>
	UIPanel tipsPanel;
	void ShowAnim() {
		StartCoroutine(AnimCoroutine());
	}
	
	/// <summary>
	/// Spawns five WinnerAnim copies under the tip, half a second apart, at random integer offsets
	/// from -300 to 299 in x and -200 to 199 in y. The fifth appears two seconds after the first.
	/// </summary>
	IEnumerator AnimCoroutine() {
		GameObject[] anims = new GameObject[5];
		for (int i = 0; i < anims.Length; i++) {
			anims[i] = NGUITools.AddChild(tips.gameObject, anim);
			anims[i].transform.localPosition = new Vector3(UnityEngine.Random.Range(-300, 300), UnityEngine.Random.Range(-200, 200), 0);
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Detaches all three PlayerData handlers; removing one that was never added has no effect.
	/// </summary>
	void OnDestroy () {
		PlayerData.instance.guideEvent -= OnDateRecieve;
		PlayerData.instance.getuserinfoEvent -= OnUpgradeDateRecieve;
		PlayerData.instance.skillEvent -= OnSkillRecieve;
	}
}
