/*
 * Leaderboard with three tabs: level, wins and win rate. A tab's index selects its JSON key,
 * cached record list and button sprites together. The first time a tab is shown, its records are
 * requested from the server with command 22 and cached in datas. The reply arrives on
 * PlayerData.rankEvent, is parsed, and the current tab is redrawn on the main thread.
 */
using UnityEngine;
using System;
using LitJson;

public class RankControl : MonoBehaviour {
    public UIGrid grid;
    public GameObject[] buttons;
    public UILabel explain_Label;
    public UILabel title_label;
    public UILabel[] selfRankLabels;
    public UILabel[] selfDetals;
    private RankItem[] items;
    private int currentIndex = 0;
    /// <summary>
    /// Indexed by tab. The buttons array must use the same order, and Constants.title,
    /// Constants.explain and selfRankLabels are indexed the same way.
    /// </summary>
    private string[] keys = new string[3]{"Level","Win","Rate"};
    private JsonData[] datas = new JsonData[3];
    /// <summary>
    /// Two names per tab: entry 2*i when tab i is selected, 2*i+1 otherwise.
    /// </summary>
    private string[] buttonSpriteNames = { "l1", "l2", "win1", "win2", "wp1", "wp2" };
    private void Start()
    {
        items = grid.GetComponentsInChildren<RankItem>();
        PlayerData.instance.rankEvent += OnDataRecieve;
        foreach (GameObject item in buttons)
        {
            UIEventListener.Get(item).onClick = OnClickButton;
        }
        SelectButton();
        ShowData(currentIndex);
        selfDetals[0].text = PlayerData.instance.level.ToString();
        selfDetals[1].text = PlayerData.instance.winCount.ToString();
        selfDetals[2].text = PlayerData.instance.winPercent.ToString();
    }

    void OnDestroy()
    {
        PlayerData.instance.rankEvent -= OnDataRecieve;
    }

    private void OnClickButton(GameObject go)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (go == buttons[i])
            {
                currentIndex = i;
                break;
            }
        }
        ShowData(currentIndex);
        SelectButton();
    }

    /// <summary>
    /// 选中显示button和文字内容
    /// </summary>
    private void SelectButton()
    {
        title_label.text = Constants.title[currentIndex];
        explain_Label.text = Constants.explain[currentIndex];
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i == currentIndex)
            {
                buttons[i].GetComponent<UISprite>().spriteName = buttonSpriteNames[2 * i];
            }
            else
            {
                buttons[i].GetComponent<UISprite>().spriteName = buttonSpriteNames[2 * i + 1];
            }
        }
    }


    void ShowData(int index)
    {
        // A null entry means the tab was never loaded. The request is sent and the rows stay as
        // they were until OnDataRecieve redraws them.
        if (datas[index] != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // Rows past the record count are hidden, and records past the row count are not
                // shown. The rate tab, index 2, adds a percent sign.
                if (i < datas[index].Count)
                {
                    items[i].nickName.text = datas[index][i]["Name"].ToString();
                    if (index == 2)
                    {
                        items[i].info.text = datas[index][i][keys[index]].ToString() + " %";
                    }
                    else
                    {
                        items[i].info.text = datas[index][i][keys[index]].ToString();
                    }
                    items[i].gameObject.SetActive(true);
                    // The player's rank label is set only when their Uid appears among the shown
                    // rows, as position i + 1.
                    if (int.Parse(datas[index][i]["Uid"].ToString()) == PlayerData.instance.id)
                    {
                        selfRankLabels[index].text = "No." + (i + 1);
                    }
                }
                else
                {
                    items[i].gameObject.SetActive(false);
                }
            }
            grid.Reposition();
        }
        else
        {
            SocketConnection.instance.SendData(22, index.ToString());
        }
    }

    private void OnDataRecieve(String[] data)
    {
        int index = int.Parse(data[1]);
        // data[1] is the tab index and data[2] the JSON text. The list is cached even when another
        // tab is now current.
        datas[index] = JsonMapper.ToObject(data[2])["records"];
        Loom.QueueOnMainThread(() =>
        {
            ShowData(currentIndex);
        });
    }
    

}
