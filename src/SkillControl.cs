/*
 * Drives a skill-upgrade screen for seven skills, each with levels 0 to 5, reading and writing the
 * player's progress through PlayerData.instance and PlayerPrefs. Start wires every skill button
 * and the upgrade button to one click handler and hides the lock icons of skills already owned.
 * Clicking a skill button records that skill in UpgradeSkill_No and fills the detail labels, and
 * it also sets the level and price needed for that skill's next tier. Clicking the upgrade button
 * checks those stored requirements against the player's level and balance. On success it writes
 * the new skill level and reduced balance to PlayerPrefs, then reloads every PlayerData field from
 * PlayerPrefs and refreshes the balance labels and lock icons. Skills 1 to 4 are paid in coin and
 * skills 5 to 7 in money.
 */
using UnityEngine;

public class SkillControl : MonoBehaviour
{
    /// <summary>
    /// Shows the coin balance; OnUpdataUserInfoEvent rewrites it from PlayerData.instance.coin
    /// after a successful upgrade.
    /// </summary>
    public UILabel coin_label;

    // Use this for initialization
    void Start()
    {
        // All eight buttons share OnClickButton, which tells them apart by comparing the clicked
        // GameObject with the button fields, so each button field must point at the same object
        // the listener is attached to.
        UIEventListener.Get(skill1button).onClick += this.OnClickButton;
        UIEventListener.Get(skill2button).onClick = this.OnClickButton;
        UIEventListener.Get(skill3button).onClick = this.OnClickButton;
        UIEventListener.Get(skill4button).onClick = this.OnClickButton;
        UIEventListener.Get(skill5button).onClick += this.OnClickButton;
        UIEventListener.Get(skill6button).onClick = this.OnClickButton;
        UIEventListener.Get(skill7button).onClick = this.OnClickButton;
        UIEventListener.Get(upgrade_button).onClick = this.OnClickButton;
        // Hides the lock icon of every skill whose level in PlayerData.instance is already above
        // zero when the screen starts, so PlayerData must already hold the saved levels by this
        // point.
        CheeckLock();
    }

    /// <summary>
    /// Dispatches by identity: a skill button calls ShowSkill with its number 1 to 7, and the
    /// upgrade button runs the purchase for whichever skill ShowSkill last recorded in
    /// UpgradeSkill_No. The checks are separate ifs rather than else-ifs, so an object assigned to
    /// two of the fields would trigger both branches.
    /// </summary>
    private void OnClickButton(GameObject go)
    {
        if (go == skill1button)
        {
            ShowSkill(1);
        }
        if (go == skill2button)
        {
            ShowSkill(2);
        }
        if (go == skill3button)
        {
            ShowSkill(3);
        }
        if (go == skill4button)
        {
            ShowSkill(4);
        }
        if (go == skill5button)
        {
            ShowSkill(5);
        }
        if (go == skill6button)
        {
            ShowSkill(6);
        }
        if (go == skill7button)
        {
            ShowSkill(7);
        }
        // Uses only the state left by the last ShowSkill call: UpgradeSkill_No picks the skill,
        // and need_level together with need_coin or need_money give the price of its next tier.
        if (go == upgrade_button)
        {
            // UpgradeSkill_No starts at 0, so pressing upgrade before any skill has been selected
            // falls to the default case and does nothing.
            switch (UpgradeSkill_No)
            {
                case 1:
                    // Level 5 is the top tier; at 5 this whole branch is skipped, so the click
                    // writes nothing and shows no prompt.
                    if (PlayerData.instance.skill1_level < 5)
                    {
                        // Both the player level and the coin balance must reach the stored
                        // requirement. For example, with skill 1 at level 1, ShowSkill set
                        // need_level 8 and need_coin 10000, so a level 9 player with 12000 coin
                        // passes, but a level 7 player with 50000 coin fails.
                        if (PlayerData.instance.level >= need_level && PlayerData.instance.coin >= need_coin)
                        {
                            // The new level is derived from the cached PlayerData value plus one
                            // and written only to PlayerPrefs; PlayerData itself is not changed
                            // until OnUpdataUserInfoEvent reads the keys back.
                            PlayerPrefs.SetInt("Skill1", PlayerData.instance.skill1_level + 1);
                            // Continuing the example, 12000 coin minus 10000 leaves 2000 stored
                            // under "Coin". The earlier coin >= need_coin check keeps this from
                            // going negative.
                            PlayerPrefs.SetInt("Coin", PlayerData.instance.coin - need_coin);
                            // The success text is queued through Loom.QueueOnMainThread. After 1.5
                            // seconds, Invoke calls HidePrompt_label, which clears the text and
                            // deactivates panel.
                            Loom.QueueOnMainThread(() =>
                            {
                                promp_Label.text = "技能升级成功";
                                Invoke("HidePrompt_label", 1.5f);
                            });
                            // Must come after the two SetInt calls, because it overwrites
                            // PlayerData.instance with whatever PlayerPrefs holds; calling it
                            // first would reload the old level and balance.
                            OnUpdataUserInfoEvent();
                        }
                        else
                        {
                            // The failure prompt is set directly rather than queued, and it uses
                            // the same 1.5 second hide as the success path.
                            promp_Label.text = "技能升级失败";
                            Invoke("HidePrompt_label", 1.5f);
                        }
                    }
                    break;
                case 2:
                    if (PlayerData.instance.skill2_level < 5)
                    {
                        if (PlayerData.instance.level >= need_level && PlayerData.instance.coin >= need_coin)
                        {
                            PlayerPrefs.SetInt("Skill2", PlayerData.instance.skill2_level + 1);
                            PlayerPrefs.SetInt("Coin", PlayerData.instance.coin - need_coin);
                            Loom.QueueOnMainThread(() =>
                            {
                                promp_Label.text = "技能升级成功";
                                Invoke("HidePrompt_label", 1.5f);
                            });
                            OnUpdataUserInfoEvent();
                        }
                        else
                        {
                            promp_Label.text = "技能升级失败";
                            Invoke("HidePrompt_label", 1.5f);
                        }
                    }
                    break;
                case 3:
                    if (PlayerData.instance.skill3_level < 5)
                    {
                        if (PlayerData.instance.level >= need_level && PlayerData.instance.coin >= need_coin)
                        {
                            PlayerPrefs.SetInt("Skill3", PlayerData.instance.skill3_level + 1);
                            PlayerPrefs.SetInt("Coin", PlayerData.instance.coin - need_coin);
                            Loom.QueueOnMainThread(() =>
                            {
                                promp_Label.text = "技能升级成功";
                                Invoke("HidePrompt_label", 1.5f);
                            });
                            OnUpdataUserInfoEvent();
                        }
                        else
                        {
                            promp_Label.text = "技能升级失败";
                            Invoke("HidePrompt_label", 1.5f);
                        }
                    }
                    break;
                case 4:
                    if (PlayerData.instance.skill4_level < 5)
                    {
                        if (PlayerData.instance.level >= need_level && PlayerData.instance.coin >= need_coin)
                        {
                            PlayerPrefs.SetInt("Skill4", PlayerData.instance.skill4_level + 1);
                            PlayerPrefs.SetInt("Coin", PlayerData.instance.coin - need_coin);
                            Loom.QueueOnMainThread(() =>
                            {
                                promp_Label.text = "技能升级成功";
                                Invoke("HidePrompt_label", 1.5f);
                            });
                            OnUpdataUserInfoEvent();
                        }
                        else
                        {
                            promp_Label.text = "技能升级失败";
                            Invoke("HidePrompt_label", 1.5f);
                        }
                    }
                    break;
                // Skills 5 to 7 follow the same pattern as 1 to 4, but they are priced in money:
                // they compare against need_money and write the "Money" key instead of "Coin".
                case 5:
                    if (PlayerData.instance.skill5_level < 5)
                    {
                        // need_money is set only by ShowSkill cases 5 to 7. For example, skill 5
                        // at level 1 needs player level 16 and 50 money, so a player with 60 money
                        // is left with 10.
                        if (PlayerData.instance.level >= need_level && PlayerData.instance.money >= need_money)
                        {
                            PlayerPrefs.SetInt("Skill5", PlayerData.instance.skill5_level + 1);
                            PlayerPrefs.SetInt("Money", PlayerData.instance.money - need_money);
                            Loom.QueueOnMainThread(() =>
                            {
                                promp_Label.text = "技能升级成功";
                                Invoke("HidePrompt_label", 1.5f);
                            });
                            OnUpdataUserInfoEvent();
                        }
                        else
                        {
                            promp_Label.text = "技能升级失败";
                            Invoke("HidePrompt_label", 1.5f);
                        }
                    }
                    break;
                case 6:
                    if (PlayerData.instance.skill6_level < 5)
                    {
                        if (PlayerData.instance.level >= need_level && PlayerData.instance.money >= need_money)
                        {
                            PlayerPrefs.SetInt("Skill6", PlayerData.instance.skill6_level + 1);
                            PlayerPrefs.SetInt("Money", PlayerData.instance.money - need_money);
                            Loom.QueueOnMainThread(() =>
                            {
                                promp_Label.text = "技能升级成功";
                                Invoke("HidePrompt_label", 1.5f);
                            });
                            OnUpdataUserInfoEvent();
                        }
                        else
                        {
                            promp_Label.text = "技能升级失败";
                            Invoke("HidePrompt_label", 1.5f);
                        }
                    }
                    break;
                case 7:
                    if (PlayerData.instance.skill7_level < 5)
                    {
                        if (PlayerData.instance.level >= need_level && PlayerData.instance.money >= need_money)
                        {
                            PlayerPrefs.SetInt("Skill7", PlayerData.instance.skill7_level + 1);
                            PlayerPrefs.SetInt("Money", PlayerData.instance.money - need_money);
                            Loom.QueueOnMainThread(() =>
                            {
                                promp_Label.text = "技能升级成功";
                                Invoke("HidePrompt_label", 1.5f);
                            });
                            OnUpdataUserInfoEvent();
                        }
                        else
                        {
                            promp_Label.text = "技能升级失败";
                            Invoke("HidePrompt_label", 1.5f);
                        }
                    }
                    break;
                // Any UpgradeSkill_No outside 1 to 7 changes nothing and shows no prompt.
                default:
                    break;

            }
        }
    }

    /// <summary>
    /// Number of the skill selected by the last skill-button click, 1 to 7, or 0 until one is
    /// clicked; OnClickButton reads it to choose which skill to upgrade.
    /// </summary>
    private int UpgradeSkill_No = 0;
    /// <summary>
    /// Player level required for the selected skill's next tier. It is assigned inside ShowSkill's
    /// queued callback, so it holds the value from the most recent callback that has run.
    /// </summary>
    private int need_level = 0;
    /// <summary>
    /// Coin price for the next tier of skills 1 to 4. ShowSkill leaves it unchanged when showing
    /// skills 5 to 7 or a skill at level 5.
    /// </summary>
    private int need_coin = 0;
    /// <summary>
    /// Money price for the next tier of skills 5 to 7. ShowSkill leaves it unchanged for skills 1
    /// to 4, which never read it.
    /// </summary>
    private int need_money = 0;

    /// <summary>
    /// Fills the detail panel for one skill and stores its next-tier requirements. For each skill,
    /// the branch chosen by that skill's current level in PlayerData sets the icon, the current and
    /// next descriptions, two value rows (c_ for the current tier, n_ for the next) and the
    /// requirement text. A level outside 0 to 5 matches no branch, so the labels and requirements
    /// keep whatever the previous call set.
    /// </summary>
    private void ShowSkill(int ShowSkill_NO)
    {
        switch (ShowSkill_NO)
        {
            case 1:
                // Set immediately, outside the queued callback, so the upgrade button targets this
                // skill as soon as the click returns, even before the labels change.
                UpgradeSkill_No = 1;
                // The callback reads skill1_level when it runs, not when it is queued, so it
                // reflects any reload that happened in between.
                Loom.QueueOnMainThread(() =>
                {
                    // The sprite names do not follow the button numbers (button 1 shows "skill6",
                    // button 3 shows "skill1"), so renaming atlas sprites means checking each case
                    // by hand.
                    skill_Sprite.spriteName = "skill6";
                    title_Label.text = "主动技能";
                    describe_Label.text = "点击技能图标使用";
                    // Level 0 is the unlock tier: the current column is blank, the next column
                    // describes the first level, and the prompt urges the player to unlock.
                    if (PlayerData.instance.skill1_level == 0)
                    {
                        Label_Current.text = string.Empty;
                        Label_Next.text = "炸掉钩子上的物品";
                        Label_line1.text = "每回合可使用:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "1次";
                        n_value2_Label.text = string.Empty;
                        // The requirement text and the numeric need values below are written
                        // separately, so a price change must update both. Here the text and the
                        // values agree on level 2 and 1000 coin.
                        Label_need.text = "人物达到2级，使用1千金币解锁";
                        need_level = 2;
                        need_coin = 1000;
                        promp_Label.text = "马上解锁吧(≧▽≦)";
                    }
                    else if (PlayerData.instance.skill1_level == 1)
                    {
                        Label_Current.text = "炸掉钩子上的物品";
                        Label_Next.text = "炸掉钩子上的物品";
                        Label_line1.text = "每回合可使用:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "1次";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "2次";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "等级达到8级使用1万金币";
                        need_level = 8;
                        need_coin = 10000;
                    }
                    else if (PlayerData.instance.skill1_level == 2)
                    {
                        Label_Current.text = "炸掉钩子上的物品";
                        Label_Next.text = "炸掉钩子上的物品";
                        Label_line1.text = "每回合可使用:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "2次";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "3次";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "等级达到14级使用2万金币";
                        need_level = 14;
                        need_coin = 20000;
                    }
                    else if (PlayerData.instance.skill1_level == 3)
                    {
                        Label_Current.text = "炸掉钩子上的物品";
                        Label_Next.text = "炸掉钩子上的物品";
                        Label_line1.text = "每回合可使用:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "3次";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "4次";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "等级达到20级使用3万金币";
                        need_level = 20;
                        need_coin = 30000;
                    }
                    else if (PlayerData.instance.skill1_level == 4)
                    {
                        Label_Current.text = "炸掉钩子上的物品";
                        Label_Next.text = "炸掉钩子上的物品";
                        Label_line1.text = "每回合可使用:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "4次";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "5次";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "等级达到26级使用4万金币";
                        need_level = 26;
                        need_coin = 40000;
                    }
                    else if (PlayerData.instance.skill1_level == 5)
                    {
                        Label_Current.text = "炸掉钩子上的物品";
                        Label_Next.text = string.Empty;
                        Label_line1.text = "每回合可使用:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "5次";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = string.Empty;
                        Label_need.text = string.Empty;
                        promp_Label.text = "技能升满啦(≧▽≦)";
                    }
                });

                break;
            case 2:
                UpgradeSkill_No = 2;
                Loom.QueueOnMainThread(() =>
                {
                    skill_Sprite.spriteName = "skill7";
                    title_Label.text = "主动技能";
                    describe_Label.text = "拖动技能图标到物品区域使用";
                    // This skill's first value row is a yes/no flag and its second is uses per
                    // round. Unlike skill 1, the requirement steps are 4, 10, 16, 22 and 28.
                    if (PlayerData.instance.skill2_level == 0)
                    {
                        Label_Current.text = string.Empty;
                        Label_Next.text = "炸掉范围内的物品";
                        Label_line1.text = "炸毁陷阱会触发效果:";
                        Label_line2.text = "每回合可使用:";
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "是";
                        n_value2_Label.text = "1次";
                        Label_need.text = "人物达到4级，使用4千金币解锁";
                        need_level = 4;
                        need_coin = 4000;
                        promp_Label.text = "马上解锁吧(≧▽≦)";
                    }
                    else if (PlayerData.instance.skill2_level == 1)
                    {
                        Label_Current.text = "炸掉范围内的物品";
                        // Between levels the description itself changes. The next-tier text from
                        // level 1 onward excludes gold nuggets, and from level 3 it also excludes
                        // gems.
                        Label_Next.text = "除金块外,炸掉范围内的物品";
                        Label_line1.text = "炸毁陷阱会触发效果:";
                        Label_line2.text = "每回合可使用:";
                        c_value1_Label.text = "是";
                        c_value2_Label.text = "1次";
                        n_value1_Label.text = "是";
                        n_value2_Label.text = "1次";
                        Label_need.text = "人物达到10级，使用1万金币解锁";
                        need_level = 10;
                        need_coin = 10000;
                    }
                    else if (PlayerData.instance.skill2_level == 2)
                    {
                        Label_Current.text = "除金块外,炸掉范围内的物品";
                        Label_Next.text = "除金块外,炸掉范围内的物品";
                        Label_line1.text = "炸毁陷阱会触发效果:";
                        Label_line2.text = "每回合可使用:";
                        c_value1_Label.text = "是";
                        c_value2_Label.text = "1次";
                        // The flag column flips to "否" in the next-tier column at level 2, and the
                        // current column follows one level later, so the display always shows the
                        // state before and after the purchase.
                        n_value1_Label.text = "否";
                        n_value2_Label.text = "1次";
                        Label_need.text = "人物达到16级，使用2万金币解锁";
                        need_level = 16;
                        need_coin = 20000;
                    }
                    else if (PlayerData.instance.skill2_level == 3)
                    {
                        Label_Current.text = "除金块外,炸掉范围内的物品";
                        Label_Next.text = "除金块,宝石外,炸掉范围内的物品";
                        Label_line1.text = "炸毁陷阱会触发效果:";
                        Label_line2.text = "每回合可使用:";
                        c_value1_Label.text = "否";
                        c_value2_Label.text = "1次";
                        n_value1_Label.text = "否";
                        n_value2_Label.text = "1次";
                        Label_need.text = "人物达到22级，使用3万金币解锁";
                        need_level = 22;
                        need_coin = 30000;
                    }
                    else if (PlayerData.instance.skill2_level == 4)
                    {
                        Label_Current.text = "除金块,宝石外,炸掉范围内的物品";
                        Label_Next.text = "除金块,宝石外,炸掉范围内的物品";
                        Label_line1.text = "炸毁陷阱会触发效果:";
                        Label_line2.text = "每回合可使用:";
                        c_value1_Label.text = "否";
                        c_value2_Label.text = "1次";
                        n_value1_Label.text = "否";
                        n_value2_Label.text = "2次";
                        Label_need.text = "人物达到28级，使用4万金币解锁";
                        need_level = 28;
                        need_coin = 40000;
                    }
                    else if (PlayerData.instance.skill2_level == 5)
                    {
                        Label_Current.text = "除金块,宝石外,炸掉范围内的物品";
                        Label_Next.text = string.Empty;
                        Label_line1.text = "炸毁陷阱会触发效果:";
                        Label_line2.text = "每回合可使用:";
                        c_value1_Label.text = "否";
                        c_value2_Label.text = "2次";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = string.Empty;
                        Label_need.text = string.Empty;
                        promp_Label.text = "技能升满啦(≧▽≦)";
                    }
                });
                break;
            case 3:
                UpgradeSkill_No = 3;

                Loom.QueueOnMainThread(() =>
                {
                    skill_Sprite.spriteName = "skill1";
                    title_Label.text = "主动技能";
                    describe_Label.text = "点击技能图标使用";
                    // Both rows here are in seconds. Duration rises by 5 per level from 5 to 25,
                    // and the second row rises by 5 from 15 to 35; the requirements are player
                    // level 6, 12, 18, 24 and 30.
                    if (PlayerData.instance.skill3_level == 0)
                    {
                        Label_Current.text = string.Empty;
                        Label_Next.text = "增加钩子收回速度50%";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "5秒";
                        n_value2_Label.text = "15秒";
                        Label_need.text = "人物达到6级，使用5千金币解锁";
                        need_level = 6;
                        need_coin = 5000;
                        promp_Label.text = "马上解锁吧(≧▽≦)";
                    }
                    else if (PlayerData.instance.skill3_level == 1)
                    {
                        Label_Current.text = "增加钩子收回速度50%";
                        Label_Next.text = "增加钩子收回速度50%";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "5秒";
                        c_value2_Label.text = "15秒";
                        n_value1_Label.text = "10秒";
                        n_value2_Label.text = "20秒";
                        Label_need.text = "等级达到12级使用1万金币";
                        need_level = 12;
                        need_coin = 10000;
                    }
                    else if (PlayerData.instance.skill3_level == 2)
                    {
                        Label_Current.text = "增加钩子收回速度50%";
                        Label_Next.text = "增加钩子收回速度50%";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "10秒";
                        c_value2_Label.text = "20秒";
                        n_value1_Label.text = "15秒";
                        n_value2_Label.text = "25秒";
                        Label_need.text = "等级达到18级使用2万金币";
                        need_level = 18;
                        need_coin = 20000;
                    }
                    else if (PlayerData.instance.skill3_level == 3)
                    {
                        Label_Current.text = "增加钩子收回速度50%";
                        Label_Next.text = "增加钩子收回速度50%";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "15秒";
                        c_value2_Label.text = "25秒";
                        n_value1_Label.text = "20秒";
                        n_value2_Label.text = "30秒";
                        Label_need.text = "等级达到24级使用3万金币";
                        need_level = 24;
                        need_coin = 30000;
                    }
                    else if (PlayerData.instance.skill3_level == 4)
                    {
                        Label_Current.text = "增加钩子收回速度50%";
                        Label_Next.text = "增加钩子收回速度50%";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "20秒";
                        c_value2_Label.text = "30秒";
                        n_value1_Label.text = "25秒";
                        n_value2_Label.text = "35秒";
                        Label_need.text = "等级达到30级使用4万金币";
                        need_level = 30;
                        need_coin = 40000;
                    }
                    else if (PlayerData.instance.skill3_level == 5)
                    {
                        Label_Current.text = "增加钩子收回速度50%";
                        Label_Next.text = string.Empty;
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "25秒";
                        c_value2_Label.text = "35秒";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = string.Empty;
                        Label_need.text = string.Empty;
                        promp_Label.text = "技能升满啦(≧▽≦)";
                    }
                });

                break;

            case 4:
                UpgradeSkill_No = 4;
                Loom.QueueOnMainThread(() =>
                {
                    skill_Sprite.spriteName = "skill5";
                    // Skills 4, 5 and 7 use a different title and description text from 1, 2, 3
                    // and 6 and have no per-round or timing rows. This one raises a single
                    // percentage, 40 points per level from 40% to 200%.
                    title_Label.text = "被动技能";
                    describe_Label.text = "进入游戏自动生效";
                    if (PlayerData.instance.skill4_level == 0)
                    {
                        Label_Current.text = string.Empty;
                        Label_Next.text = "增加石块的分数";
                        Label_line1.text = "增加石块分数:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "40%";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "人物达到8级，使用5千金币解锁";
                        need_level = 8;
                        need_coin = 5000;
                        promp_Label.text = "马上解锁吧(≧▽≦)";
                    }
                    else if (PlayerData.instance.skill4_level == 1)
                    {
                        Label_Current.text = "增加石块的分数";
                        Label_Next.text = "增加石块的分数";
                        Label_line1.text = "增加石块分数:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "40%";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "80%";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "人物达到14级，使用1万金币解锁";
                        need_level = 14;
                        need_coin = 10000;
                    }
                    else if (PlayerData.instance.skill4_level == 2)
                    {
                        Label_Current.text = "增加石块的分数";
                        Label_Next.text = "增加石块的分数";
                        Label_line1.text = "增加石块分数:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "80%";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "120%";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "人物达到20级，使用2万金币解锁";
                        need_level = 20;
                        need_coin = 20000;
                    }
                    else if (PlayerData.instance.skill4_level == 3)
                    {
                        Label_Current.text = "增加石块的分数";
                        Label_Next.text = "增加石块的分数";
                        Label_line1.text = "增加石块分数:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "120%";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "160%";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "人物达到26级，使用3万金币解锁";
                        need_level = 26;
                        need_coin = 30000;
                    }
                    else if (PlayerData.instance.skill4_level == 4)
                    {
                        Label_Current.text = "增加石块的分数";
                        Label_Next.text = "增加石块的分数";
                        Label_line1.text = "增加石块分数:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "160%";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "200%";
                        n_value2_Label.text = string.Empty;
                        Label_need.text = "人物达到32级，使用4万金币解锁";
                        need_level = 32;
                        need_coin = 40000;
                    }
                    else if (PlayerData.instance.skill4_level == 5)
                    {
                        Label_Current.text = "增加石块的分数";
                        Label_Next.text = string.Empty;
                        Label_line1.text = "增加石块分数:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = "200%";
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = string.Empty;
                        Label_need.text = string.Empty;
                        promp_Label.text = "技能升满啦(≧▽≦)";
                    }
                });
                break;

            case 5:
                UpgradeSkill_No = 5;
                Loom.QueueOnMainThread(() =>
                {
                    skill_Sprite.spriteName = "skill4";
                    title_Label.text = "被动技能";
                    describe_Label.text = "进入游戏自动生效";
                    // First money-priced skill. Unlocking costs 100 money at player level 10, and
                    // each later tier costs 50 money, with the player-level requirement rising by
                    // 6. The two rows rise together, one by 20% and the other by 10% per level.
                    if (PlayerData.instance.skill5_level == 0)
                    {
                        Label_Current.text = string.Empty;
                        Label_Next.text = "增加金块宝石的分数";
                        Label_line1.text = "增加金块分数:";
                        Label_line2.text = "增加宝石分数:";
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "20%";
                        n_value2_Label.text = "10%";
                        Label_need.text = "人物达到10级，使用1百点券解锁";
                        need_level = 10;
                        // Only need_money is set here; need_coin keeps whatever an earlier skill
                        // set, which is harmless because the upgrade case for skill 5 compares
                        // only money.
                        need_money = 100;
                        promp_Label.text = "马上解锁吧(≧▽≦)";
                    }
                    else if (PlayerData.instance.skill5_level == 1)
                    {
                        Label_Current.text = "增加金块宝石的分数";
                        Label_Next.text = "增加金块宝石的分数";
                        Label_line1.text = "增加金块分数:";
                        Label_line2.text = "增加宝石分数:";
                        c_value1_Label.text = "20%";
                        c_value2_Label.text = "10%";
                        n_value1_Label.text = "40%";
                        n_value2_Label.text = "20%";
                        Label_need.text = "人物达到16级，使用50点券解锁";
                        need_level = 16;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill5_level == 2)
                    {
                        Label_Current.text = "增加金块宝石的分数";
                        Label_Next.text = "增加金块宝石的分数";
                        Label_line1.text = "增加金块分数:";
                        Label_line2.text = "增加宝石分数:";
                        c_value1_Label.text = "40%";
                        c_value2_Label.text = "20%";
                        n_value1_Label.text = "60%";
                        n_value2_Label.text = "30%";
                        Label_need.text = "人物达到22级，使用50点券解锁";
                        need_level = 22;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill5_level == 3)
                    {
                        Label_Current.text = "增加金块宝石的分数";
                        Label_Next.text = "增加金块宝石的分数";
                        Label_line1.text = "增加金块分数:";
                        Label_line2.text = "增加宝石分数:";
                        c_value1_Label.text = "60%";
                        c_value2_Label.text = "30%";
                        n_value1_Label.text = "80%";
                        n_value2_Label.text = "40%";
                        Label_need.text = "人物达到28级，使用50点券解锁";
                        need_level = 28;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill5_level == 4)
                    {
                        Label_Current.text = "增加金块宝石的分数";
                        Label_Next.text = "增加金块宝石的分数";
                        Label_line1.text = "增加金块分数:";
                        Label_line2.text = "增加宝石分数:";
                        c_value1_Label.text = "80%";
                        c_value2_Label.text = "40%";
                        n_value1_Label.text = "100%";
                        n_value2_Label.text = "50%";
                        Label_need.text = "人物达到34级，使用50点券解锁";
                        need_level = 34;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill5_level == 5)
                    {
                        Label_Current.text = "增加金块宝石的分数";
                        Label_Next.text = string.Empty;
                        Label_line1.text = "增加金块分数:";
                        Label_line2.text = "增加宝石分数:";
                        c_value1_Label.text = "100%";
                        c_value2_Label.text = "50%";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = string.Empty;
                        Label_need.text = string.Empty;
                        promp_Label.text = "技能升满啦(≧▽≦)";
                    }
                });
                break;

            case 6:
                UpgradeSkill_No = 6;

                Loom.QueueOnMainThread(() =>
                {
                    skill_Sprite.spriteName = "skill2";
                    title_Label.text = "主动技能";
                    describe_Label.text = "点击技能图标使用";
                    // Duration goes from 2 to 3 seconds at level 1 and then stays at 3. The second
                    // row falls by 5 seconds per level from 45 to 25, so later tiers change only
                    // that row.
                    if (PlayerData.instance.skill6_level == 0)
                    {
                        Label_Current.text = string.Empty;
                        Label_Next.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = "2秒";
                        n_value2_Label.text = "45秒";
                        Label_need.text = "人物达到12级，使用1百点券解锁";
                        need_level = 12;
                        need_money = 100;
                        promp_Label.text = "马上解锁吧(≧▽≦)";
                    }
                    else if (PlayerData.instance.skill6_level == 1)
                    {
                        Label_Current.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_Next.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "2秒";
                        c_value2_Label.text = "45秒";
                        n_value1_Label.text = "3秒";
                        n_value2_Label.text = "40秒";
                        Label_need.text = "人物达到18级，使用50点券解锁";
                        need_level = 18;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill6_level == 2)
                    {
                        Label_Current.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_Next.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "3秒";
                        c_value2_Label.text = "40秒";
                        n_value1_Label.text = "3秒";
                        n_value2_Label.text = "35秒";
                        Label_need.text = "人物达到24级，使用50点券解锁";
                        need_level = 24;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill6_level == 3)
                    {
                        Label_Current.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_Next.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "3秒";
                        c_value2_Label.text = "35秒";
                        n_value1_Label.text = "3秒";
                        n_value2_Label.text = "30秒";
                        Label_need.text = "人物达到30级，使用50点券解锁";
                        need_level = 30;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill6_level == 4)
                    {
                        Label_Current.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_Next.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "3秒";
                        c_value2_Label.text = "30秒";
                        n_value1_Label.text = "3秒";
                        n_value2_Label.text = "25秒";
                        Label_need.text = "人物达到36级，使用50点券解锁";
                        need_level = 36;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill6_level == 5)
                    {
                        Label_Current.text = "眩晕对手，眩晕中不能进行任何操作";
                        Label_Next.text = string.Empty;
                        Label_line1.text = "持续时间:";
                        Label_line2.text = "冷却时间:";
                        c_value1_Label.text = "3秒";
                        c_value2_Label.text = "25秒";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = string.Empty;
                        Label_need.text = string.Empty;
                        promp_Label.text = "技能升满啦(≧▽≦)";
                    }
                });
                break;
            case 7:
                UpgradeSkill_No = 7;
                Loom.QueueOnMainThread(() =>
                {
                    skill_Sprite.spriteName = "skill3";
                    title_Label.text = "被动技能";
                    describe_Label.text = "进入游戏自动生效";
                    if (PlayerData.instance.skill7_level == 0)
                    {
                        Label_Current.text = string.Empty;
                        Label_Next.text = "在钩子上有一条虚线指示方向";
                        // This skill fills only the second value column and leaves c_value1 and
                        // n_value1 blank. The fraction grows by one fifth per level, and the
                        // requirements run from player level 14 with 100 money up to 38 with 50
                        // money.
                        Label_line1.text = "长度为绳子最大长度的:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = string.Empty;
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = "五分之一";
                        Label_need.text = "人物达到14级，使用1百点券解锁";
                        need_level = 14;
                        need_money = 100;
                        promp_Label.text = "马上解锁吧(≧▽≦)";
                    }
                    else if (PlayerData.instance.skill7_level == 1)
                    {
                        Label_Current.text = "在钩子上有一条虚线指示方向";
                        Label_Next.text = "在钩子上有一条虚线指示方向";
                        Label_line1.text = "长度为绳子最大长度的:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = "五分之一";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = "五分之二";
                        Label_need.text = "人物达到20级，使用50点券解锁";
                        need_level = 20;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill7_level == 2)
                    {
                        Label_Current.text = "在钩子上有一条虚线指示方向";
                        Label_Next.text = "在钩子上有一条虚线指示方向";
                        Label_line1.text = "长度为绳子最大长度的:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = "五分之二";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = "五分之三";
                        Label_need.text = "人物达到26级，使用50点券解锁";
                        need_level = 26;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill7_level == 3)
                    {
                        Label_Current.text = "在钩子上有一条虚线指示方向";
                        Label_Next.text = "在钩子上有一条虚线指示方向";
                        Label_line1.text = "长度为绳子最大长度的:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = "五分之三";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = "五分之四";
                        Label_need.text = "人物达到32级，使用50点券解锁";
                        need_level = 32;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill7_level == 4)
                    {
                        Label_Current.text = "在钩子上有一条虚线指示方向";
                        Label_Next.text = "在钩子上有一条虚线指示方向";
                        Label_line1.text = "长度为绳子最大长度的:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = "五分之四";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = "五分之五";
                        Label_need.text = "人物达到38级，使用50点券解锁";
                        need_level = 38;
                        need_money = 50;
                    }
                    else if (PlayerData.instance.skill7_level == 5)
                    {
                        Label_Current.text = "在钩子上有一条虚线指示方向";
                        Label_Next.text = string.Empty;
                        Label_line1.text = "长度为绳子最大长度的:";
                        Label_line2.text = string.Empty;
                        c_value1_Label.text = string.Empty;
                        c_value2_Label.text = "五分之五";
                        n_value1_Label.text = string.Empty;
                        n_value2_Label.text = string.Empty;
                        Label_need.text = string.Empty;
                        promp_Label.text = "技能升满啦(≧▽≦)";
                    }
                });
                break;
            // Values outside 1 to 7 leave UpgradeSkill_No and the labels unchanged.
            default:
                break;
        }

    }
    /// <summary>
    /// Reloads every cached player value from PlayerPrefs, then refreshes the coin and money labels
    /// and the lock icons. Each GetInt passes a default of 0, so a key never written reads as 0:
    /// level 0, zero balance, every skill locked.
    /// </summary>
    private void OnUpdataUserInfoEvent()
    {
        // Level is reloaded too, although the upgrade never writes it, so any level saved to
        // PlayerPrefs elsewhere is picked up here as well.
        PlayerData.instance.level = PlayerPrefs.GetInt("Level",0);
        PlayerData.instance.coin = PlayerPrefs.GetInt("Coin", 0);
        PlayerData.instance.money = PlayerPrefs.GetInt("Money", 0);
        PlayerData.instance.skill1_level = PlayerPrefs.GetInt("Skill1", 0);
        PlayerData.instance.skill2_level = PlayerPrefs.GetInt("Skill2", 0);
        PlayerData.instance.skill3_level = PlayerPrefs.GetInt("Skill3", 0);
        PlayerData.instance.skill4_level = PlayerPrefs.GetInt("Skill4", 0);
        PlayerData.instance.skill5_level = PlayerPrefs.GetInt("Skill5", 0);
        PlayerData.instance.skill6_level = PlayerPrefs.GetInt("Skill6", 0);
        PlayerData.instance.skill7_level = PlayerPrefs.GetInt("Skill7", 0);

        // The balance labels are updated inside the queued callback, and they read PlayerData when
        // that callback runs, which is after the reload above.
        Loom.QueueOnMainThread(() =>
        {
            coin_label.text = PlayerData.instance.coin.ToString();
            money_label.text = PlayerData.instance.money.ToString();
        });
        // Called after the reload so a skill just raised from 0 to 1 has its lock icon hidden.
        CheeckLock();
    }
    /// <summary>
    /// Hides each lock icon whose skill level is above zero, inside a callback queued through Loom.
    /// It only deactivates icons and never reactivates them, so an icon already hidden stays hidden
    /// even if a level is later read back as 0.
    /// </summary>
    private void CheeckLock()
    {
        Loom.QueueOnMainThread(() =>
        {
            if (PlayerData.instance.skill1_level > 0)
            {
                skill1lv_lock.SetActive(false);
            }
            if (PlayerData.instance.skill2_level > 0)
            {
                skill2lv_lock.SetActive(false);
            }
            if (PlayerData.instance.skill3_level > 0)
            {
                skill3lv_lock.SetActive(false);
            }
            if (PlayerData.instance.skill4_level > 0)
            {
                skill4lv_lock.SetActive(false);
            }
            if (PlayerData.instance.skill5_level > 0)
            {
                skill5lv_lock.SetActive(false);
            }
            if (PlayerData.instance.skill6_level > 0)
            {
                skill6lv_lock.SetActive(false);
            }
            if (PlayerData.instance.skill7_level > 0)
            {
                skill7lv_lock.SetActive(false);
            }
        });
    }
    /// <summary>
    /// Runs through Invoke by name from OnClickButton 1.5 seconds after a prompt, so renaming this
    /// method makes those Invoke calls find nothing without any compile error.
    /// </summary>
    private void HidePrompt_label()
    {
        promp_Label.text = string.Empty;
        // Besides clearing the prompt, this deactivates the whole panel object, so every upgrade
        // attempt that shows a prompt also closes the panel.
        panel.SetActive(false);
    }
    /// <summary>
    /// Deactivated by HidePrompt_label after each upgrade prompt.
    /// </summary>
    public GameObject panel;
    /// <summary>
    /// Shows unlock, maxed, success and failure messages. ShowSkill sets it only for levels 0 and
    /// 5; OnClickButton sets it on every upgrade attempt below level 5.
    /// </summary>
    public UILabel promp_Label;

    /// <summary>
    /// Compared by reference in OnClickButton; it buys the next tier of the skill stored in
    /// UpgradeSkill_No.
    /// </summary>
    public GameObject upgrade_button;
    /// <summary>
    /// Each skill button is identified by reference equality with the clicked GameObject, and its
    /// number 1 to 7 is fixed by which field it is assigned to.
    /// </summary>
    public GameObject skill1button;
    public GameObject skill2button;
    public GameObject skill3button;
    public GameObject skill4button;
    public GameObject skill5button;
    public GameObject skill6button;
    public GameObject skill7button;

    /// <summary>
    /// Lock icons for the seven skills; CheeckLock deactivates each one once its skill's level is
    /// above zero.
    /// </summary>
    public GameObject skill1lv_lock;
    public GameObject skill2lv_lock;
    public GameObject skill3lv_lock;
    public GameObject skill4lv_lock;
    public GameObject skill5lv_lock;
    public GameObject skill6lv_lock;
    public GameObject skill7lv_lock;

    /// <summary>
    /// Icon, title and description label shared by all seven skills; ShowSkill overwrites them on
    /// every selection.
    /// </summary>
    public UISprite skill_Sprite;
    public UILabel title_Label;
    public UILabel describe_Label;

    /// <summary>
    /// Rows of the detail panel. Label_line1 and Label_line2 are the row captions, the c_ labels
    /// show the current tier's values, and the n_ labels show the next tier's. Label_need holds the
    /// requirement text, which is cleared at level 5.
    /// </summary>
    public UILabel Label_line1;
    public UILabel Label_line2;
    public UILabel c_value1_Label;
    public UILabel c_value2_Label;
    public UILabel n_value1_Label;
    public UILabel n_value2_Label;
    public UILabel Label_Current;
    public UILabel Label_Next;
    public UILabel Label_need;

    /// <summary>
    /// Shows the money balance; OnUpdataUserInfoEvent rewrites it from PlayerData.instance.money
    /// after a successful upgrade.
    /// </summary>
    public UILabel money_label;

    public GameObject panel_chongzhi;
    public GameObject panel_shengji;
    public GameObject panel_skill_messgae;
    public GameObject panel_chongzhi_buttonYes;
    public GameObject panel_chongzhi_buttonNo;
}
