/*
 * Runs one round of the grab game for single play and two-player play. Start reads the mode, sets
 * the background and starts InitStage, which builds the objects of a JSON stage one per frame.
 * Single play then starts the timer; multiplayer waits for a room event. objList is the shared
 * record of live board objects: removals, network deletes, pausing and the refill check all walk
 * it, and each object's num is the key both clients use to match it. The round closes through
 * OnTimerOut, an emptied board or server messages, which lead to GameEnd or to the multiplayer
 * result panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameControl : MonoBehaviour
{
	public Timer timer;
	public TweenSNum nowScore;
	public TweenSNum targetScore;
	public AddScore addScoreM;
	public AddScore addScoreS;
	public UILabel playerNameM;
	public UILabel playerNameS;
	public RopeControl ropeM;
	public RopeControl ropeS;
	public ResultControl resultPanel;
	public MultiResult multiResult;
	public SkillManager otherSkill;
	public SkillManager selfSkill;
	public UISprite sCountDown;
	public GameObject ObjectsArea;
	public Collider touchPad;
	public GameObject buttonPause;
	public GameObject buttonResume;
	public GameObject buttonExit;
	public GameObject mask;
	public List<GameObject> objList;

	public int priceScore;
	public int excellentScore;
	public int perfectScore;

	/// <summary>
	/// Holds the stage JSON last loaded by InitStage.
	/// </summary>
	TextAsset map;
	UITweener tCount;
	/// <summary>
	/// Grows across every stage loaded in this scene and is only logged.
	/// </summary>
	int scoreSum = 0;
	int stageTime;
	bool isSingle;
	/// <summary>
	/// Counts ropes still reeling in a catch after time ran out; GameEnd waits until it reaches
	/// zero.
	/// </summary>
	int waitToEnd = 0;
	/// <summary>
	/// Kept as floats so fractional scores add up exactly, and shown cast to int.
	/// </summary>
	float fMScore = 0;
	float fSScore = 0;
	/// <summary>
	/// Set by GameStart, so a later multiplayer stage reload resumes play without the start
	/// handshake.
	/// </summary>
	bool gameReady = false;
	/// <summary>
	/// Stops GameEnd from starting twice and stops the exit notice being sent twice.
	/// </summary>
	bool gameIsEnd = false;
	bool otherExit = false;
	/// <summary>
	/// True while InitStage spawns, so CalculateScore does not judge a half-built board.
	/// </summary>
	bool stageLoading = false;
	/// <summary>
	/// Never reset, so nums stay unique across stage reloads within the scene.
	/// </summary>
	int objNum = 0;

	/// <summary>
	/// Prefab cache indexed by stage object id, so ids must stay below 20.
	/// </summary>
	GameObject[] prefabs = new GameObject[20];

	// Use this for initialization
	void Start ()
	{
		isSingle = Global.gameMode == Global.MODE_SINGLE;
		mask.SetActive (true);
		Application.targetFrameRate = 60;

		// Only the master client mirrors the layout, so each player sees their own rope on the
		// same side.
		if (!isSingle && PlayerData.instance.isMaster) {
			InitPos ();
		}

		SetBackground ();

		if (MediaPlayer.Instace != null)
		{
		MediaPlayer.Instace.PlayBGM (isSingle ? "chuangguan" : "tianti");
		}
		objList = new List<GameObject> ();
		// Runs as a coroutine because InitStage yields after each spawned object.
		StartCoroutine (InitStage ());

		timer.timeOut += OnTimerOut;
		timer.timeOut10 += OnTimerOut10;

		tCount = sCountDown.GetComponent<UITweener> ();

		UIEventListener.Get (buttonPause).onClick = OnClickButton;
		UIEventListener.Get (buttonResume).onClick = OnClickButton;
		UIEventListener.Get (buttonExit).onClick = OnClickButton;

		PlayerData.instance.destroyObj += OnDestroyObj;
		PlayerData.instance.onClampObj += OnClampObj;

		if (!isSingle) {
			// Label M always shows the master's nickname, whichever client this is.
			playerNameM.text = Global.playerMode == Global.MODE_MASTER ? PlayerData.instance.nickname : PlayerData.other.nickname;
			playerNameS.text = Global.playerMode == Global.MODE_MASTER ? PlayerData.other.nickname : PlayerData.instance.nickname;
			PlayerData.instance.gameCommand += OnDataReceive;
			PlayerData.instance.roomEvent += OnRoomEvent;
			PlayerData.instance.resultEvent += OnGameResult;
		}
	}

	void OnDestroy()
	{
		PlayerData.instance.destroyObj -= OnDestroyObj;
		PlayerData.instance.onClampObj -= OnClampObj;
		timer.timeOut -= OnTimerOut;
		timer.timeOut10 -= OnTimerOut10;

		// GamePause sets timeScale to 0, and leaving the scene paused would otherwise carry that
		// into the next scene.
		Time.timeScale = 1;
		if (!isSingle) {
			PlayerData.instance.gameCommand -= OnDataReceive;
			PlayerData.instance.roomEvent -= OnRoomEvent;
			PlayerData.instance.resultEvent -= OnGameResult;
		}
	}

	void OnClickButton (GameObject go)
	{
		// Pause and resume buttons act only in single play; multiplayer keeps running.
		if (go == buttonPause) {
			if (isSingle) {
				GamePause ();
			}
		} else if (go == buttonResume) {
			if (isSingle) {
				// Time must run again before CountDownCoroutine, whose WaitForSeconds uses scaled
				// time and would never finish at 0.
				Time.timeScale = 1;
				StartCoroutine (CountDownCoroutine ());
			}
		} else if (go == buttonExit) {
			if (!isSingle) {
				// Unsubscribes first, so no more room events reach OnRoomEvent while this client
				// leaves.
				PlayerData.instance.roomEvent -= OnRoomEvent;
				SocketConnection.instance.SendData (10, "2#" + Global.roomId);
			}
			Global.panelLoading.SetActive (true);
			StartCoroutine (LoadingCoroutine ());
		}
	}

	IEnumerator LoadingCoroutine ()
	{
		if (MediaPlayer.Instace != null)
		{
			MediaPlayer.Instace.PlayBGM ("login");
		}
		yield return Application.LoadLevelAsync ("test_chapters");
	}

	/// <summary>
	/// On the master client, swaps the two rope positions, mirrors their swing angles, and swaps
	/// sprite and name positions. It also swaps the score widget references, so nowScore and
	/// addScoreM still point at the widgets now on the master's side.
	/// </summary>
	void InitPos ()
	{
		if (Global.playerMode == Global.MODE_MASTER) {
			SwapObj (ropeM.gameObject, ropeS.gameObject);
			// Negating both ends of the rotation tween mirrors the swing; ResetToBeginning applies
			// the new start angle at once.
			ropeM.tRotate.from *= -1;
			ropeM.tRotate.to *= -1;
			ropeM.tRotate.ResetToBeginning ();
			ropeS.tRotate.from *= -1;
			ropeS.tRotate.to *= -1;
			ropeS.tRotate.ResetToBeginning ();

			SwapObj (ropeM.playerAnim.gameObject, ropeS.playerAnim.gameObject);
			SwapObj (playerNameM.gameObject, playerNameS.gameObject);
			TweenSNum tmp = nowScore;
			nowScore = targetScore;
			targetScore = tmp;
			AddScore tmp2 = addScoreM;
			addScoreM = addScoreS;
			addScoreS = tmp2;

			ropeM.scoreTips = addScoreM;
			ropeS.scoreTips = addScoreS;
		}
	}

	void SwapObj (GameObject obj1, GameObject obj2)
	{
		Vector3 tmp = obj1.transform.localPosition;
		obj1.transform.localPosition = obj2.transform.localPosition;
		obj2.transform.localPosition = tmp;
	}

	void SetBackground ()
	{
		// Map id 5 picks a random background from all mapNames. Any other id indexes mapNames
		// directly, so it must lie within that array.
		switch (Global.mapId) {
		case 5:
			int mapIndex = UnityEngine.Random.Range (0, Constants.mapNames.Length);
			touchPad.GetComponent<UITexture> ().mainTexture = Resources.Load (Constants.mapNames [mapIndex], typeof(Texture)) as Texture;
			break;
		default:
			touchPad.GetComponent<UITexture> ().mainTexture = Resources.Load (Constants.mapNames [Global.mapId], typeof(Texture)) as Texture;
			break;
		}
	}

	IEnumerator InitStage ()
	{
		Debug.Log ("InitStage: map = " + (Global.mapId + 1) + ", stage = " + (Global.stageId + 1));
		stageLoading = true;
		// Keeps objects already caught, so a rope or mouse holding one still finds it after a
		// reload.
		ClearSence ();

		LitJson.JsonData json;
        LitJson.JsonData stages;
        LitJson.JsonData stage;

		if (Global.gameMode == Global.MODE_SINGLE) {
			// Single-play file names are 1-based: mapId 0 loads "Stages/map1".
			map = Resources.Load ("Stages/map" + (Global.mapId + 1), typeof(TextAsset)) as TextAsset;
			json = LitJson.JsonMapper.ToObject (map.text);
			stages = json ["stages"];
			stage = stages [Global.stageId];

			stageTime = int.Parse (stage ["time"].ToString ());
			targetScore.to = int.Parse (stage ["score"].ToString ());
			targetScore.PlayForward ();

            priceScore = int.Parse(stage["priceScore"].ToString());
            excellentScore = int.Parse(stage["excellentScore"].ToString());
            perfectScore = int.Parse(stage["perfectScore"].ToString());

		} else {
			// Multiplayer always uses map6 with a fixed 60-second round and takes no score
			// targets.
			map = Resources.Load ("Stages/map6", typeof(TextAsset)) as TextAsset;
			json = LitJson.JsonMapper.ToObject (map.text);
			stages = json ["stages"];
			stage = stages [Global.stageId];

			stageTime = 60;
		}

		LitJson.JsonData objs = stage ["objects"];
		for (int i = 0; i < objs.Count; i ++) {
			LitJson.JsonData objJson = objs [i];
			int id = int.Parse (objJson ["id"].ToString ());
			Vector3 pos = new Vector3 (int.Parse (objJson ["x"].ToString ()), int.Parse (objJson ["y"].ToString ()), 0);
			GameObject objToAdd = InitObj (id, pos);
			objList.Add (objToAdd); 
			// Id 13 loads the Mouse prefab in LoadPrefab.
			if (id == 13) {
				bool isLeft = int.Parse (objJson ["toLeft"].ToString ()) == 1;
				// On the master client the board is mirrored, so the walking direction and facing
				// are flipped as well.
				if (!isSingle && PlayerData.instance.isMaster) {
					objToAdd.GetComponent<MouseObject> ().walkLeft = !isLeft;
					objToAdd.transform.localScale = new Vector3 (isLeft ? 1 : -1, 1, 1);
				} else {
					objToAdd.GetComponent<MouseObject> ().walkLeft = isLeft;
					objToAdd.transform.localScale = new Vector3 (isLeft ? -1 : 1, 1, 1);
				}
                if (isSingle)
                {
                    // In single play the walk then follows timeScale, so GamePause at timeScale 0
                    // freezes it.
                    objToAdd.GetComponent<MouseObject>().tp.ignoreTimeScale = false;
                }
			}
			scoreSum += objToAdd.GetComponent<SimpleObject>().score;
			objToAdd.GetComponent<SimpleObject> ().num = objNum++;
			// Spawns one object per frame instead of all objects in one frame.
			yield return 0;
		}
		Debug.Log ("obj Count:" + objList.Count);
		stageLoading = false;
		Debug.Log ("Score sum:" + scoreSum);
		if (Global.gameMode == Global.MODE_SINGLE) {
			GameStart ();
		} else {
			mask.SetActive (false);
			// gameReady is true only when this is a stage reload during play, so touch and mice
			// resume at once.
			if (gameReady) {
				touchPad.enabled = true;
				ActivateMouse ();
			} else {
				// First load: this client reports ready and waits for room event 4 to call
				// GameStart.
				SocketConnection.instance.SendData (10, "3");

				if (Global.DEBUG) {
					GameStart ();
				}
			}
		}
	}

	/// <summary>
	/// Destroys every uncaught object and keeps caught ones listed.
	/// </summary>
	void ClearSence ()
	{
		foreach (GameObject obj in objList) {
			SimpleObject so = obj.GetComponent<SimpleObject> ();
			if (!so.isCaught) {
				// A jewel that a mouse carries goes with the mouse.
				if (so is MouseObject && (so as MouseObject).catchJewel)
					(so as MouseObject).jewel.GetComponent<SimpleObject> ().isCaught = false;
				GameObject.Destroy (obj);
			}
		}
        // Runs after the loop so that the jewel flags cleared above count too. Destroyed entries
        // still answer GetComponent this frame, because Unity destroys them at the end of the
        // frame.
        objList.RemoveAll(obj => !obj.GetComponent<SimpleObject>().isCaught);
	}

	/// <summary>
	/// Reached from InitStage in single play, from room event 4, or at once when Global.DEBUG is
	/// set.
	/// </summary>
	void GameStart ()
	{
		gameReady = true;
		timer.StartTimer (stageTime);
		ropeM.tRotate.enabled = true;
		if (ropeS != null)
			ropeS.tRotate.enabled = true;
		touchPad.enabled = true;
		ActivateMouse ();
		mask.SetActive (false);
	}

	GameObject InitObj (int id, Vector3 pos)
	{
		// NGUITools.AddChild instantiates the prefab under ObjectsArea.
		GameObject go = NGUITools.AddChild (ObjectsArea, LoadPrefab (id));
		// Set on the instance, so the shared prefab asset keeps its scale for later games.
		if (!isSingle && PlayerData.instance.isMaster) {
			go.GetComponent<TweenScale> ().to = new Vector3 (-1, 1, 1);
		}
		go.transform.localPosition = pos;
		// Mirrors x for the master: (120, -300) becomes (-120, -300), matching the swapped ropes.
		if (!isSingle && PlayerData.instance.isMaster) {
			go.transform.localPosition = new Vector3 (-pos.x, pos.y, pos.z);
		}
		return go;
	}

	GameObject LoadPrefab (int id)
	{
		// Loads each prefab once. Ids without a case leave the slot null and return null.
		if (prefabs [id] == null) {
			switch (id) {
			case 1:
				prefabs [id] = Resources.Load ("Prefabs/Rock3") as GameObject;
				break;
			case 2:
				prefabs [id] = Resources.Load ("Prefabs/Rock2") as GameObject;
				break;
			case 3:
				prefabs [id] = Resources.Load ("Prefabs/Rock1") as GameObject;
				break;
			case 4:
				prefabs [id] = Resources.Load ("Prefabs/GoldPiece") as GameObject;
				break;
			case 5:
				prefabs [id] = Resources.Load ("Prefabs/Gold3") as GameObject;
				break;
			case 6:
				prefabs [id] = Resources.Load ("Prefabs/Gold2") as GameObject;
				break;
			case 7:
				prefabs [id] = Resources.Load ("Prefabs/Gold1") as GameObject;
				break;
			case 8:
				prefabs [id] = Resources.Load ("Prefabs/Jewel1") as GameObject;
				break;
			case 9:
				prefabs [id] = Resources.Load ("Prefabs/Jewel2") as GameObject;
				break;
			case 10:
				prefabs [id] = Resources.Load ("Prefabs/Jewel3") as GameObject;
				break;
			case 11:
				prefabs [id] = Resources.Load ("Prefabs/Diamond") as GameObject;
				break;
        
			case 12:
				prefabs [id] = Resources.Load ("Prefabs/RandomBag") as GameObject;
				break;
			case 13:
				prefabs [id] = Resources.Load ("Prefabs/Mouse") as GameObject;
				break;
			case 14:
				prefabs [id] = Resources.Load ("Prefabs/TNT") as GameObject;
				break;
			case 15:
            prefabs [id] = Resources.Load ("Prefabs/SmogBomb") as GameObject;
            break;
        }
    }
    return prefabs [id];
}

/// <summary>
/// Linear search by num; returns null when the object is already gone, so callers must handle null.
/// </summary>
SimpleObject FindObjByNum(int num)
{
    SimpleObject simObj = null;
    foreach (GameObject obj in objList) {
    simObj = obj.GetComponent<SimpleObject> ();
    if (simObj.num == num) {
    return simObj;
    }
    }
    return null;
}

void OnDataReceive (string[] data)
{
    // data[1] selects the command, and each case queues its Unity work through
    // Loom.QueueOnMainThread.
    switch (int.Parse(data[1]))
    {
    case 0:
        Loom.QueueOnMainThread(delegate {
            // data[2] picks the rope; both values are negated before Attack.
            if (int.Parse(data[2]) == 0)
                ropeM.Attack(-float.Parse(data[3]), -float.Parse(data[4]));
            else
                ropeS.Attack(-float.Parse(data[3]), -float.Parse(data[4]));
        });
        break;
    case 1:
        // Loads the stage the master picked and sent as "1#id" in CalculateScore.
        Global.stageId = int.Parse(data[2]);
        Loom.QueueOnMainThread(() => {
            touchPad.enabled = false;
            StartCoroutine(InitStage());
        });
        break;
    case 2:
        // The master sent this score itself, so only the slave applies it; isSelf is false, which
        // passes AddScore's slave check.
        if (Global.playerMode == Global.MODE_MASTER)
            return;
        Loom.QueueOnMainThread(()=> {
            AddScore(float.Parse(data[2]), int.Parse(data[3]) == 0, false);
        });
        break;
    case 3:
            Loom.QueueOnMainThread(() =>
            {
                ropeS.tHeight.value = int.Parse(data[2]);
                // Sets the other rope's length and clamps the object named by num, which may be
                // null if it is gone.
                ropeS.clamp.ClampSth(FindObjByNum(int.Parse(data[3])));
            });
		break;
	case 4:
			Loom.QueueOnMainThread (() => {
				SimpleObject simObj = FindObjByNum (int.Parse (data[2]));
				// Skips caught objects, so an object held on this side is not destroyed by the
				// other's delete.
				if (simObj != null && !simObj.isCaught) {
					Debug.Log ("delete name=" + simObj.gameObject.name + ",pos=" + simObj.transform.localPosition);
					OnDestroyObj (simObj);
					GameObject.Destroy (simObj.gameObject);
				}
			});
			break;
	case 5:
			Loom.QueueOnMainThread (() => {
				// Only skills 1, 3 and 6 are passed on; any other code is ignored.
				switch (int.Parse (data [2])) {
				case 1:
					otherSkill.OnSkill (1);
					break;
				case 3:
					otherSkill.OnSkill (3);
					break;
				case 6:
					otherSkill.OnSkill (6);
					break;
				}
			});
			break;
	}
}

void OnRoomEvent (string[] data)
{
	switch (int.Parse(data[1])) {
	case 4:
			Loom.QueueOnMainThread (GameStart);
			break;
	case 5:
			if (Global.playerMode == Global.MODE_MASTER) {
			// Only the master runs the timeout here.
			Loom.QueueOnMainThread(OnTimerOut);
			}
			break;
	case 6:
			Loom.QueueOnMainThread (() => {
				// Reacts only when the leaving id is not this player: it sends both scores once
				// and marks that the other player left.
				if (!gameIsEnd && int.Parse (data [2]) != PlayerData.instance.id) {
					SocketConnection.instance.SendData (14, "0#" + nowScore.value + "#" + targetScore.value);
					gameIsEnd = true;
					otherExit = true;
				}
			});
			break;
	}
}

void OnGameResult (string[] data)
{
	int result = int.Parse (data [1]);
	switch (result) {
	case 0: 
			Loom.QueueOnMainThread (() => {
				gameIsEnd = true;
				// data[2] and data[3] pair with the master's and slave's scores.
				multiResult.ShowResult(otherExit, (int)fMScore, int.Parse(data[2]), (int)fSScore, int.Parse(data[3]));
				// Pauses the board but puts time back to 1, so scaled-time animations in the
				// result panel can still play.
				GamePause();
				Time.timeScale = 1;
			});
			break;
	}
}

void CalculateScore ()
{
	// Only player 0 decides stage changes, and not while a stage is still spawning.
	if (Global.playerMode == Global.MODE_SLAVE || stageLoading)
		return;
	// Adds the scores of uncaught objects. With 150 points left, the sum is below 200, so a random
	// stage 0–9 is loaded and sent to the slave.
	int score = 0;
	SimpleObject so;
	foreach (GameObject obj in objList) {
		so = obj.GetComponent<SimpleObject>();
		if (!so.isCaught)
		score += so.score;
	}

	if (score < 200) {
		touchPad.enabled = false;
		Global.stageId = UnityEngine.Random.Range (0, 10);
		SocketConnection.instance.SendData ((int)DataEvent.GAME, "1#" + Global.stageId);
		StartCoroutine(InitStage());
	}
}

void RemoveObj (GameObject obj)
{
	// Multiplayer checks for a refill; the master also sends the removed num as command 4.
	objList.Remove (obj);
	Debug.Log ("Remove: " + (obj == null ? "null" : obj.name) + "Count = " + objList.Count);
	if (!isSingle) {
		CalculateScore ();

		if (Global.playerMode == Global.MODE_MASTER) {
			SocketConnection.instance.SendData ((int)DataEvent.GAME, "4#" + obj.GetComponent<SimpleObject> ().num);
		}
	} else {
		// Single play ends when the board is empty or holds only smoke bombs and TNT. The loop
		// returns at the first other object.
		if (objList.Count == 0) {
			if (!gameIsEnd) {
				gameIsEnd = true;
				StartCoroutine (GameEnd ());
			}
		} else {
			foreach (GameObject go in objList) {
				SimpleObject so = go.GetComponent<SimpleObject>();
				if (so is SmogBomb || so is TNTObject)
				{
					
				}
				else
				{
					return;
				}
			}
			if (!gameIsEnd) {
				gameIsEnd = true;
				StartCoroutine (GameEnd ());
			}
		}
	}
}

void OnDestroyObj (SimpleObject obj)
{
	// A jewel the mouse carries is removed from the list together with it.
	RemoveObj (obj.gameObject);

	if (obj is MouseObject) {
		MouseObject mouse = obj as MouseObject;
		if (mouse.catchJewel) {
			RemoveObj (mouse.jewel);
		}
	}
}

void OnClampObj (SimpleObject obj)
{
	
}

void OnTimerOut10 ()
{
if (MediaPlayer.Instace != null)
{
MediaPlayer.Instace.PlaySound("count");
}
}

public void AddScore (float score, bool isMaster, bool isSelf)
{
	// The slave ignores its own local scoring and takes scores only from the master's command 2.
	if (Global.playerMode == Global.MODE_SLAVE && isSelf)
		return;
	if (Global.playerMode == Global.MODE_MASTER && !isSingle) {
		// The side travels as 0 for the master and 1 for the slave.
		SocketConnection.instance.SendData ((int)DataEvent.GAME, "2#" + score + "#" + (isMaster ? 0 : 1));
	}

	Debug.Log ("addScore = " + score);

	if (isMaster) {
		// Float totals are tweened from the value now on display to the new total: 10.6 plus 20.6
		// gives 31.2, shown as 31.
		fMScore += score;
		addScoreM.Add ((int)score);
		nowScore.from = nowScore.value;
		nowScore.to = (int)fMScore;
		nowScore.ResetToBeginning ();
		nowScore.PlayForward ();
	} else {
		fSScore += score;
		addScoreS.Add ((int)score);
		targetScore.from = targetScore.value;
		targetScore.to = (int)fSScore;
		targetScore.ResetToBeginning ();
		targetScore.PlayForward ();
	}
}

public void AddSpeed (bool isMaster, bool isSelf)
{
	if (isMaster) {
		addScoreM.Tips ("增强力量");
		if (Global.playerMode == Global.MODE_MASTER) {
			PlayerData.instance.randomSpeedAddition = 0.5f;
		} else {
			PlayerData.other.randomSpeedAddition = 0.5f;
		}
		Invoke ("RestoreMasterSpeed", 15);
	} else {
		addScoreS.Tips ("增强力量");
		if (Global.playerMode == Global.MODE_MASTER) {
			PlayerData.other.randomSpeedAddition = 0.5f;
		} else {
			PlayerData.instance.randomSpeedAddition = 0.5f;
		}
		Invoke ("RestoreSlaveSpeed", 15);
	}
}

void RestoreMasterSpeed ()
{
	Debug.Log ("restore master speed");
	if (Global.playerMode == Global.MODE_MASTER) {
		PlayerData.instance.randomSpeedAddition = 0f;
	} else {
		PlayerData.other.randomSpeedAddition = 0f;
	}
}

void RestoreSlaveSpeed ()
{
	Debug.Log ("restore slave speed");
	if (Global.playerMode == Global.MODE_SLAVE) {
		PlayerData.instance.randomSpeedAddition = 0f;
	} else {
		PlayerData.other.randomSpeedAddition = 0f;
	}
}

public void GamePause ()
{
	Time.timeScale = 0;
	timer.Pause (true);
	ropeM.Pause (true);
	if (ropeS != null)
		ropeS.Pause (true);
	touchPad.enabled = false;
	PauseMouse (true);
}

public void Resume ()
{
	Time.timeScale = 1;
	timer.Pause (false);
	ropeM.Pause (false);
	if (ropeS != null)
		ropeS.Pause (false);
	touchPad.enabled = true;
	PauseMouse (false);
}

void PauseMouse (bool pause)
{
	foreach (GameObject go in objList) {
		MouseObject mo = go.GetComponent<MouseObject> ();
		if (mo != null) {
			mo.Pause (pause);
		}
	}
}

void ActivateMouse ()
{
	foreach (GameObject go in objList) {
		MouseObject mo = go.GetComponent<MouseObject> ();
		if (mo != null) {
			mo.StartWalk ();
		}
	}
}

IEnumerator GameEnd ()
{
	Debug.Log ("GameEnd");
	yield return 0;
	touchPad.enabled = false;
	Time.timeScale = 1;
	yield return new WaitForSeconds(1);

	// Single play shows the score and remaining time. In multiplayer only the master sends final
	// scores, and both clients then get OnGameResult.
	if (isSingle) {
		GamePause ();
		Time.timeScale = 1;
		resultPanel.ShowResult ((int)fMScore, (int)timer.timeRemains);
		gameIsEnd = true;
	} else {
		if (Global.playerMode == Global.MODE_MASTER) {
			SocketConnection.instance.SendData (14, "0#" + nowScore.value + "#" + targetScore.value);
			gameIsEnd = true;
		}
	}
}

void OnTimerOut ()
{
	touchPad.enabled = false;
	selfSkill.isEnable = false;
	
	waitToEnd = 0;
	RopeControl ctrlSelf = Global.playerMode == Global.MODE_MASTER ? ropeM : ropeS;
	RopeControl ctrlOther = Global.playerMode == Global.MODE_MASTER ? ropeS : ropeM;
	
	// A rope lowered beyond its rest length that holds something delays the end until its reel-in
	// finishes; waitToEnd counts those ropes.
	if (ctrlSelf.tHeight.value > RopeControl.ropeMinLength && ctrlSelf.hitSth) {
		waitToEnd ++;
		EventDelegate.Add (ctrlSelf.tHeight.onFinished, onCatchFinished);
	}
	if (ctrlOther != null && ctrlOther.tHeight.value > RopeControl.ropeMinLength && ctrlOther.hitSth) {
		waitToEnd ++;
		EventDelegate.Add (ctrlOther.tHeight.onFinished, onCatchFinished);
	}
	if (waitToEnd == 0 && !gameIsEnd) {
		StartCoroutine (GameEnd ());
	}
}

/// <summary>
/// Called once for each rope that was waiting; the last call ends the game unless it has already
/// ended.
/// </summary>
void onCatchFinished ()
{
	Debug.Log ("waiToEnd = " + waitToEnd);
	waitToEnd --;
	if (waitToEnd == 0 && !gameIsEnd) {
		StartCoroutine (GameEnd ());
	}
}

IEnumerator CountDownCoroutine ()
{
	mask.SetActive (true);
	sCountDown.spriteName = "ready3";
	sCountDown.MakePixelPerfect ();
	sCountDown.enabled = true;
	if (MediaPlayer.Instace != null)
	{
	MediaPlayer.Instace.PlaySound ("count");
	}
	yield return new WaitForSeconds (0.5f);
	for (int i = 2; i >= 0; i --) {
		SetLabel (i);
		if (MediaPlayer.Instace != null)
		{
		MediaPlayer.Instace.PlaySound ("count");
		}
		yield return new WaitForSeconds (0.5f);
	}
	sCountDown.enabled = false;
	mask.SetActive (false);
	Resume ();
	yield return 0;
}

void SetLabel (int i)
{
	sCountDown.spriteName = "ready" + (i);
	sCountDown.MakePixelPerfect ();
	tCount.ResetToBeginning ();
	tCount.PlayForward ();
}
}
