/*
 * Runs the two-player room: it sends a type-10 request on start and reacts to type-10 replies by
 * their sub-code in data[1]. Code 0 records the room and this player's role and shows the local
 * player, code 1 fills PlayerData.other and schedules the MultiGame scene two seconds later, and
 * code 6 hides the opponent and cancels that load. The back button sends a leave request and
 * returns to the chapters scene.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using LitJson;

public class RoomControl : MonoBehaviour
{
    public GameObject buttonBack;

    public UILabel labelP1LV;
    public UILabel labelP1Name;

    public UILabel labelP2LV;
    public UILabel labelP2Name;

    public UISprite p1;
    public UISprite p2;

    public UITweener tp1;
    public UITweener tp2;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(buttonBack).onClick = OnClickButton;

        PlayerData.instance.roomEvent += OnDataRecieve;

        SocketConnection.instance.SendData(10, "0");
    }

    void OnDestroy()
    {
        PlayerData.instance.roomEvent -= OnDataRecieve;
    }

    private void OnDataRecieve(string[] data)
    {
        switch (int.Parse(data[1]))
        {
            case 0:
				// data[3] is the room id and data[4] the player mode.
				Global.roomId = int.Parse(data[3]);

                Global.playerMode = int.Parse(data[4]);
                PlayerData.instance.isMaster = Global.playerMode == Global.MODE_MASTER;
                PlayerData.other.isMaster = !PlayerData.instance.isMaster;
                Loom.QueueOnMainThread(() =>
                {
                    labelP1Name.text = PlayerData.instance.nickname;
                    labelP1LV.text = PlayerData.instance.level.ToString();
                    p1.spriteName = Constants.AVATARS[PlayerData.instance.avatar];
                    p1.MakePixelPerfect();
                    tp1.PlayForward();
                });
                break;
            // Opponent fields: data[2] id, data[3] level, data[4] avatar, data[5] nickname,
            // data[6] stage, data[7] JSON skill list.
            case 1:                                                 //进入
                Debug.Log("other in");
                PlayerData.other.id = int.Parse(data[2]);
                PlayerData.other.level = int.Parse(data[3]);
                PlayerData.other.avatar = int.Parse(data[4]);
                PlayerData.other.nickname = data[5];
				// The stage number is reduced by one before storing: a value of 3 becomes 2.
				Global.stageId = int.Parse(data[6])-1;
                // Expects an object whose "records" array holds SkillId and Level entries; each
                // pair is copied into other by SaveSkill.
                JsonData records = JsonMapper.ToObject(data[7])["records"];
                for (int i = 0; i < records.Count; i++)
                {
                    int skillId = int.Parse(records[i]["SkillId"].ToString());
                    int level = int.Parse(records[i]["Level"].ToString());
                    SaveSkill(skillId, level);
                }
                Loom.QueueOnMainThread(() =>
                {
                    labelP2Name.text = data[5];
                    labelP2LV.text = data[3];
                    p2.spriteName = Constants.AVATARS[int.Parse(data[4])];
                    p2.MakePixelPerfect();
                    tp2.PlayForward();
                    // Invoke is a MonoBehaviour call, so the delayed scene load is scheduled from
                    // the main thread.
                    Invoke("LoadSences", 2);
                });
                break;
            case 2:
                break;
            case 6:
                // A leave notice about this player is ignored; only the opponent's leaving updates
                // the view.
                if (int.Parse(data[2]) == PlayerData.instance.id)
                    return;
                Debug.Log("other out");
                Loom.QueueOnMainThread(() =>
                {
                    labelP2Name.text = string.Empty;
                    labelP2LV.text = string.Empty;
                    p2.spriteName = Constants.AVATARS[PlayerData.other.avatar];
                    p2.MakePixelPerfect();
                    tp2.PlayReverse();
                    // Stops the pending MultiGame load if the opponent leaves within the two
                    // seconds.
                    CancelInvoke("LoadSences");
                });
                break;
        }
    }

    /// <summary>
    /// Skill ids 1001 to 1007 map to skill1_level to skill7_level of other; any other id is
    /// ignored.
    /// </summary>
    private void SaveSkill(int skillId, int level)
    {
        switch (skillId)
        {
            case 1001:
                PlayerData.other.skill1_level = level;
                break;
            case 1002:
                PlayerData.other.skill2_level = level;
                break;
            case 1003:
                PlayerData.other.skill3_level = level;
                break;
            case 1004:
                PlayerData.other.skill4_level = level;
                break;
            case 1005:
                PlayerData.other.skill5_level = level;
                break;
            case 1006:
                PlayerData.other.skill6_level = level;
                break;
            case 1007:
                PlayerData.other.skill7_level = level;
                break;
        }
    }

    /// <summary>
    /// Sets fixed Global values, then loads MultiGame behind the loading panel.
    /// </summary>
    private void LoadSences()
    {
        Debug.Log("Load MultiGame");
		Global.DEBUG = false;
		Global.mapId = 5;
        Global.panelLoading.SetActive(true);
		StartCoroutine(LoadSencesCoroutine("MultiGame"));
    }

    IEnumerator LoadSencesCoroutine(string sencesName)
    {
        yield return Application.LoadLevelAsync(sencesName);
    }

    private void OnClickButton(GameObject button)
    {
		// Sends "10#2#<roomId>#" to leave the room before going back.
		SocketConnection.instance.SendData(10, "2#" + Global.roomId);
        Global.panelLoading.SetActive(true);
        StartCoroutine(LoadSencesCoroutine("test_chapters"));
    }
}
