/*
 * Drives the main menu. It loads the player's progress from PlayerPrefs into PlayerData.instance,
 * shows it in the labels, and wires six buttons to start a single game, open the shop, upgrade the
 * level, rename, swap the avatar or quit. Every change follows one path: the new value is written
 * to PlayerPrefs, then OnUpdataUserInfoEvent rereads every key. That call refreshes the labels,
 * recomputes the upgrade costs through GetLevelMessage and hides skill locks through
 * CheeckSkillLock. The upgrade reads its costs back from the need_money and need_prop labels, so
 * those labels must already hold the numbers GetLevelMessage wrote.
 */
using UnityEngine;
using System;
using System.Collections;


public class ChapterControl : MonoBehaviour {

    public GameObject singleGamebutton;
    public GameObject shopbutton;
    public GameObject quitButton;  
    public UILabel nickname;
    public UILabel level;
    public UILabel coin;
    public UILabel money;
	public UILabel VERSION_label;
    public UILabel promp_Label2;
    public UILabel promp_Label;
    public GameObject changeHead_button;
    public UISprite head;
    public UISprite renwu2;
    public GameObject changeNickName_button;
    public UILabel nickName_input;
    public GameObject  panel_nickname;
    public GameObject upgradeButton;
    public UILabel existing_money;
    public UILabel existing_prop;
    public UILabel need_money;
    public UILabel need_prop;

    public UILabel current_coin;
    public UILabel current_rope;
    public UILabel current_item;

    public UILabel next_coin;
    public UILabel next_rope;
    public UILabel next_item;

    public GameObject mediaPlayer;

    public GameObject skill1lock;
    public GameObject skill2lock;
    public GameObject skill3lock;
    public GameObject skill4lock;
    public GameObject skill5lock;
    public GameObject skill6lock;
    public GameObject skill7lock;
    /// <summary>
    /// Loads the upgrade animation prefab from Resources on every read; AnimCoroutine reads it once
    /// for each copy it spawns.
    /// </summary>
    private GameObject anim
    {
        get
        {
            return Resources.Load("Prefabs/WinnerAnim") as GameObject;
        }
    }

    void Start()
    {
        // Creates the music player only when no instance exists, so coming back to this scene does
        // not add a second one.
        if (MediaPlayer.Instace == null)
        {
            Instantiate(mediaPlayer);//在此场景生成单例背景音乐
        }
		VERSION_label.text = Constants.VERSION;
            // Loads PlayerPrefs into PlayerData first. The label writes below repeat the ones
            // OnUpdataUserInfoEvent queues through Loom, setting them directly during Start.
            OnUpdataUserInfoEvent();
            nickname.text = PlayerData.instance.nickname;
            level.text = PlayerData.instance.level.ToString();
            coin.text = PlayerData.instance.coin.ToString();
            money.text = PlayerData.instance.money.ToString();
            // Avatar 0 and 1 each select a sprite pair; any other value leaves the sprites as they
            // are in the scene.
            if (PlayerData.instance.avatar == 0)
            {
                head.spriteName = "head1";
                renwu2.spriteName = "renwu";
            }
            else if (PlayerData.instance.avatar == 1)
            {
                head.spriteName = "head2";
                renwu2.spriteName = "renwu2";
            }


        
		// All six buttons share OnClickButton, which tells them apart by the clicked GameObject.
		UIEventListener.Get (singleGamebutton).onClick = OnClickButton;
		UIEventListener.Get (shopbutton).onClick = OnClickButton;
        UIEventListener.Get(upgradeButton).onClick = OnClickButton;
        UIEventListener.Get(changeNickName_button).onClick = OnClickButton;
		UIEventListener.Get (quitButton).onClick = OnClickButton;
        UIEventListener.Get(changeHead_button).onClick = OnClickButton;
    
	}

	private void OnClickButton(GameObject go){
        if (go == singleGamebutton)
        {
            // The single-player mode is stored in Global and the loading panel is shown before the
            // asynchronous scene load starts.
            Global.gameMode = Global.MODE_SINGLE;
            Global.panelLoading.SetActive(true);
            StartCoroutine(LoadingCoroutine("singleGame_button"));
        }
        if (go == shopbutton)
        {
            Global.panelLoading.SetActive(true);
            StartCoroutine(LoadingCoroutine("shop_button"));
        }
        if (go == upgradeButton)
        {
            OnUpgradeEvent();
        }
        if (go == changeNickName_button)
        {
            // The typed name is saved to PlayerPrefs exactly as entered, even when empty, and is
            // then reread by OnUpdataUserInfoEvent. HidePrompt_label clears the prompt and hides
            // the nickname panel 1.5 s later.
            PlayerPrefs.SetString("NickName", nickName_input.text);
            promp_Label.text = "昵称修改成功";
            Invoke("HidePrompt_label", 1.5f);
            OnUpdataUserInfoEvent();
        }
        if (go == changeHead_button)
        {
            // Toggles the stored avatar between 0 and 1, leaving any other value unchanged. The
            // refresh below then reloads it into PlayerData and the sprites.
            if (PlayerData.instance.avatar == 0)
            {
                PlayerPrefs.SetInt("Avatar", 1);
            }
            else if (PlayerData.instance.avatar == 1)
            {
                PlayerPrefs.SetInt("Avatar", 0);
            }
            OnUpdataUserInfoEvent();
        }
        if (go == quitButton)
		{
            Application.Quit();
        }
    }

	/// <summary>
	/// Chooses the scene by the tag that OnClickButton passes; an unknown tag ends the coroutine
	/// without loading anything.
	/// </summary>
	private IEnumerator LoadingCoroutine(string str){
        if (str == "singleGame_button")
        {
            yield return Application.LoadLevelAsync("Chapters");
        }
        else if (str == "shop_button")
        {
            yield return Application.LoadLevelAsync("test_Shop");
        }
    }

    /// <summary>
    /// 得到升级信息，level为当前的等级
    /// </summary>
    private void OnUpdataUserInfoEvent()
    {
        // These defaults apply when a key has never been written: level 1, avatar 1, and zero for
        // coins, money, props and every skill level.
        PlayerData.instance.level = PlayerPrefs.GetInt("Level",1);
        PlayerData.instance.coin = PlayerPrefs.GetInt("Coin", 0);
        PlayerData.instance.money = PlayerPrefs.GetInt("Money", 0);
        PlayerData.instance.nickname = PlayerPrefs.GetString("NickName", "星际矿工");
        PlayerData.instance.avatar = PlayerPrefs.GetInt("Avatar", 1);
        PlayerData.instance.prop = PlayerPrefs.GetInt("Prop", 0);
        PlayerData.instance.skill1_level = PlayerPrefs.GetInt("Skill1",0);
        PlayerData.instance.skill2_level = PlayerPrefs.GetInt("Skill2", 0);
        PlayerData.instance.skill3_level = PlayerPrefs.GetInt("Skill3", 0);
        PlayerData.instance.skill4_level = PlayerPrefs.GetInt("Skill4", 0);
        PlayerData.instance.skill5_level = PlayerPrefs.GetInt("Skill5", 0);
        PlayerData.instance.skill6_level = PlayerPrefs.GetInt("Skill6", 0);
        PlayerData.instance.skill7_level = PlayerPrefs.GetInt("Skill7", 0);
       
        Loom.QueueOnMainThread(() =>{   //所有的Unity类都必须在主线程调用，否则会崩溃
            nickname.text = PlayerData.instance.nickname;
            level.text = PlayerData.instance.level.ToString();
            coin.text = PlayerData.instance.coin.ToString();
            money.text = PlayerData.instance.money.ToString();
        });
        // Unlike the queued label writes above, the sprites are set directly during this call.
        if (PlayerData.instance.avatar == 0)
        {
            head.spriteName = "head1";
            renwu2.spriteName = "renwu";
        }
        else if (PlayerData.instance.avatar == 1)
        {
            head.spriteName = "head2";
            renwu2.spriteName = "renwu2";
        }
        // Must run after the PlayerPrefs reads, because both helpers work from the freshly loaded
        // level, coin and prop values.
        GetLevelMessage();
        CheeckSkillLock();
       
    }
    /// <summary>
    /// 判断技能是否解锁
    /// </summary>
    private void CheeckSkillLock()
    {
        // This method only hides locks. Each threshold is checked on its own, so level 5 hides
        // skill1lock and skill2lock, and level 14 or above hides all seven.
        if (PlayerData.instance.level >= 2)
        {
            skill1lock.SetActive(false);
        }
        if (PlayerData.instance.level >= 4)
        {
            skill2lock.SetActive(false);
        }
        if (PlayerData.instance.level >= 6)
        {
            skill3lock.SetActive(false);
        }
        if (PlayerData.instance.level >= 8)
        {
            skill4lock.SetActive(false);
        }
        if (PlayerData.instance.level >= 10)
        {
            skill5lock.SetActive(false);
        }
        if (PlayerData.instance.level >= 12)
        {
            skill6lock.SetActive(false);
        }
        if (PlayerData.instance.level >= 14)
        {
            skill7lock.SetActive(false);
        }
    }
    
    private void OnUpgradeEvent()
    {
        // At level 100 or above the click does nothing; GetLevelMessage has already shown the
        // max-level prompt.
        if (PlayerData.instance.level < 100)
        {
            // Costs are parsed back from the labels that GetLevelMessage filled. Example: at level
            // 15 with 2000 coins and 3 props the cost is 1500 coins and 1 prop, so the stored
            // values become level 16, 500 coins and 2 props.
            if (PlayerData.instance.coin >= int.Parse(need_money.text) && PlayerData.instance.prop >= int.Parse(need_prop.text))
            {
                PlayerPrefs.SetInt("Level", PlayerData.instance.level + 1);
                PlayerPrefs.SetInt("Coin", PlayerData.instance.coin - int.Parse(need_money.text));
                PlayerPrefs.SetInt("Prop", PlayerData.instance.prop - int.Parse(need_prop.text));
				ShowAnim ();
                // Prompt index 1 follows a successful upgrade and index 2 a shortfall. The refresh
                // below recomputes the costs for the new level.
                promp_Label2.text = Constants.chapterControl_promp_Label2[1];
                Invoke("HidePrompt_label", 1.5f);
                OnUpdataUserInfoEvent();
            }
            else
            {
                promp_Label2.text = Constants.chapterControl_promp_Label2[2];
                Invoke("HidePrompt_label", 1.5f);
            }
        }
    }
    /// <summary>
    /// 升级请求动画
    /// </summary>
    private void ShowAnim()
    {
        StartCoroutine(AnimCoroutine());
    }

    private IEnumerator AnimCoroutine()
    {
        // Spawns three animation copies under the upgrade button's parent, 0.3 s apart. Each sits
        // at a random integer offset, with x from -300 to 299 and y from -200 to 199.
        GameObject[] anims = new GameObject[3];
        for (int i = 0; i < anims.Length; i++)
        {
            anims[i] = NGUITools.AddChild(upgradeButton.transform.parent.gameObject, anim);
            anims[i].transform.localPosition = new Vector3(UnityEngine.Random.Range(-300, 300), UnityEngine.Random.Range(-200, 200), 0);
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// 获取下个等级所需要的游戏币和道具
    /// </summary>
    private void GetLevelMessage()
    {
        Loom.QueueOnMainThread(() =>
        {
            if (PlayerData.instance.level < 100)
            {
                // The coin cost is level × 100, and the bonus labels show the current and next
                // level as percentages. For level 15 that gives 1500, 15 % and 16 %.
                need_money.text = (PlayerData.instance.level * 100).ToString();
                existing_money.text = PlayerData.instance.coin.ToString();
                existing_prop.text = PlayerData.instance.prop.ToString();
                current_coin.text = PlayerData.instance.level.ToString() + " %";
                current_rope.text = PlayerData.instance.level.ToString() + " %";
                current_item.text = PlayerData.instance.level.ToString() + " %";
                next_coin.text = (PlayerData.instance.level + 1).ToString() + " %";
                next_rope.text = (PlayerData.instance.level + 1).ToString() + " %";
                next_item.text = (PlayerData.instance.level + 1).ToString() + " %";
                // The prop cost is the tens digit of the level: 0 below level 10, rising to 9 for
                // levels 90 to 99. For example, level 37 needs 3 props.
                if (PlayerData.instance.level < 10)
                {
                    need_prop.text = 0.ToString();
                }
                if (PlayerData.instance.level >= 10 && PlayerData.instance.level < 20)
                {
                    need_prop.text = 1.ToString();
                }
                if (PlayerData.instance.level >= 20 && PlayerData.instance.level < 30)
                {
                    need_prop.text = 2.ToString();
                }
                if (PlayerData.instance.level >= 30 && PlayerData.instance.level < 40)
                {
                    need_prop.text = 3.ToString();
                }
                if (PlayerData.instance.level >= 40 && PlayerData.instance.level < 50)
                {
                    need_prop.text = 4.ToString();
                }
                if (PlayerData.instance.level >= 50 && PlayerData.instance.level < 60)
                {
                    need_prop.text = 5.ToString();
                }
                if (PlayerData.instance.level >= 60 && PlayerData.instance.level < 70)
                {
                    need_prop.text = 6.ToString();
                }
                if (PlayerData.instance.level >= 70 && PlayerData.instance.level < 80)
                {
                    need_prop.text = 7.ToString();
                }
                if (PlayerData.instance.level >= 80 && PlayerData.instance.level < 90)
                {
                    need_prop.text = 8.ToString();
                }
                if (PlayerData.instance.level >= 90 && PlayerData.instance.level < 100)
                {
                    need_prop.text = 9.ToString();
                }
            }
            else
            {
                // At level 100 or above, the costs and next-level values become "*" and prompt
                // index 0 is shown, with no timed clear scheduled here.
                need_money.text = "*";
                existing_money.text = PlayerData.instance.coin.ToString();
                existing_prop.text = PlayerData.instance.prop.ToString();
                need_prop.text = "*";
                next_coin.text = "*";
                next_rope.text = "*";
                next_item.text = "*";
                current_coin.text = PlayerData.instance.level.ToString() + " %";
                current_rope.text = PlayerData.instance.level.ToString() + " %";
                current_item.text = PlayerData.instance.level.ToString() + " %";
                promp_Label2.text = Constants.chapterControl_promp_Label2[0];
            }
        });
    }

    /// <summary>
    /// Invoke runs this 1.5 s after a prompt. It clears both prompt labels and hides the nickname
    /// panel, whichever prompt scheduled it.
    /// </summary>
    private void HidePrompt_label()
    {
        promp_Label.text = String.Empty;
        promp_Label2.text = String.Empty;
        panel_nickname.SetActive(false);
    }


}
