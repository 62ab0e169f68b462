/*
 * Plays the menu scenes through Play and checks what they show, from the splash timer and account
 * prompts to upgrades, rankings, the tutorial, volume, quitting and the Android bridge. Level,
 * coin and skill values are written to PlayerPrefs before a scene is loaded and some are set back
 * at the end. Prompts that depend on the server are awaited with Play.Until, others read after at
 * most one frame.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Splash_WaitsThenOpensTheMenu()
    {
        // The scene must still be Logo after 1.4 seconds and test_chapters by 1.6, so the switch
        // falls between the two.
        Play.Load("Logo");
        Play.Seconds(1.4f);
        Assert.Equal("Logo", Engine.loadedScene);
        Play.Seconds(0.2f);
        Assert.Equal("test_chapters", Engine.loadedScene);
    }

    [Fact]
    public void Account_RegistersAndLogsIn_PromptsOnBadInputAndServerErrors()
    {
        // The returned nickname is kept to test a taken nickname further down.
        string ann = Play.NewPlayer("Ann");
        Assert.Equal("test_chapters", Engine.loadedScene);
        string user = PlayerPrefs.GetString("UserID"), password = Play.password;
        // The saved password is the MD5 hash of the plain one, not the plain text.
        Assert.Equal(SocketConnection.GetMd5Hash(password), PlayerPrefs.GetString("PassWord"));
        Play.Load("test_main");
        Play.Click("LoginButton");  // with the saved name and password filled in
        Play.Until(() => Engine.loadedScene == "test_chapters");
        Play.NewPlayer("Bob");

        Play.Load("test_main");
        // An empty user name is refused within one frame, and the prompt clears again within 1.6
        // seconds.
        Play.Type("LoginUser", "");
        Play.Click("LoginButton");
        Play.Frames(1);
        Assert.Equal(Constants.login_prompt_label[0], Play.Text("LoginPrompt"));
        Play.Seconds(1.6f);
        Assert.Equal("", Play.Text("LoginPrompt"));
        // Each row is user, password and expected prompt index: a wrong password for an existing
        // user gives index 2, an unknown user index 3.
        foreach (var login in new[] { new[] { user, "wrong", "2" }, new[] { "nobody", "x", "3" } })
        {
            Play.Type("LoginUser", login[0]);
            Play.Type("LoginPassword", login[1]);
            Play.Click("LoginButton");
            Play.Until(() => Play.Text("LoginPrompt") == Constants.login_prompt_label[int.Parse(login[2])]);
        }

        // Mismatched passwords give index 0 within a frame; once they match, registering the name
        // that already exists gives index 2, and an empty name index 3.
        Play.Type("RegisterUser", user);
        Play.Type("RegisterPassword", "a");
        Play.Type("RegisterPassword2", "b");
        Play.Click("RegisterButton");
        Play.Frames(1);
        Assert.Equal(Constants.register_prompt_label[0], Play.Text("RegisterPrompt"));
        Play.Type("RegisterPassword2", "a");
        Play.Click("RegisterButton");
        Play.Until(() => Play.Text("RegisterPrompt") == Constants.register_prompt_label[2]);
        Play.Type("RegisterUser", "");
        Play.Click("RegisterButton");
        Play.Until(() => Play.Text("RegisterPrompt") == Constants.register_prompt_label[3]);

        // A nickname of one space counts as blank and gives index 0; the nickname returned for Ann
        // gives index 1.
        Play.Type("Nickname", " ");
        Play.Click("NicknameButton");
        Play.Frames(1);
        Assert.Equal(Constants.nickname_prompt_label[0], Play.Text("NicknamePrompt"));
        Play.Type("Nickname", ann);
        Play.Click("NicknameButton");
        Play.Until(() => Play.Text("NicknamePrompt") == Constants.nickname_prompt_label[1]);

        // While a second client is logged in with the same account, the game's login gets index 1.
        using (var other = new Client())
        {
            other.Login(user, password);
            Play.Type("LoginUser", user);
            Play.Type("LoginPassword", password);
            Play.Click("LoginButton");
            Play.Until(() => Play.Text("LoginPrompt") == Constants.login_prompt_label[1]);
        }
    }

    [Fact]
    public void MainMenu_ShowsThePlayerUpgradesWithCoinsAndFruitAndUnlocksSkills()
    {
        Play.NewPlayer("Dee");
        PlayerPrefs.SetInt("Level", 3);
        PlayerPrefs.SetInt("Coin", 250);
        PlayerPrefs.SetInt("Prop", 0);
        Play.Load("test_chapters");
        Assert.Equal("3", Play.Text("Level"));
        Assert.Equal("250", Play.Text("Coin"));
        // At level 3 the first skill lock is hidden while Skill2Lock still shows, and 250 coins
        // are not enough to upgrade.
        Assert.False(Play.Find("SkillLocks").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Play.Find("Skill2Lock").activeSelf);
        Play.Click("UpgradeButton");
        Assert.Equal("升级失败", Play.Text("UpgradePrompt"));

        PlayerPrefs.SetInt("Coin", 400);
        Play.Load("test_chapters");
        // With 400 coins the upgrade to level 4 leaves 100, so it costs 300; it also hides the
        // second lock and starts a WinnerAnim.
        Play.Click("UpgradeButton");
        Play.Frames(1);
        Assert.Equal("升级成功", Play.Text("UpgradePrompt"));
        Assert.Equal("4", Play.Text("Level"));
        Assert.Equal("100", Play.Text("Coin"));
        Assert.False(Play.Find("SkillLocks").transform.GetChild(1).gameObject.activeSelf);
        Play.Seconds(1);
        Assert.NotNull(GameObject.Find("WinnerAnim(Clone)"));

        PlayerPrefs.SetInt("Level", 10);
        PlayerPrefs.SetInt("Coin", 5000);
        Play.Load("test_chapters");
        // At level 10 one fruit is needed; with Prop at 0 the upgrade fails even with 5000 coins.
        Assert.Equal("1", Play.Text("NeedFruit"));
        Play.Click("UpgradeButton");
        Assert.Equal("升级失败", Play.Text("UpgradePrompt"));

        PlayerPrefs.SetInt("Level", 100);
        Play.Load("test_chapters");
        // Level 100 is the top: the cost shows *, and clicking leaves the level at 100.
        Assert.Equal("恭喜您!人物满级啦~", Play.Text("UpgradePrompt"));
        Assert.Equal("*", Play.Text("NeedCoin"));
        Play.Click("UpgradeButton");
        Assert.Equal("100", Play.Text("Level"));
        PlayerPrefs.SetInt("Level", 1);
    }

    [Fact]
    public void MainMenu_NicknameAvatarAndTheWayToStages()
    {
        Play.NewPlayer("Eve");
        Play.Get<UILabel>("NicknameInput").text = "Evelyn";
        Play.Click("ChangeNicknameButton");
        Assert.Equal("昵称修改成功", Play.Text("Prompt"));
        Assert.Equal("Evelyn", Play.Text("Nickname"));
        Play.Seconds(1.6f);
        Assert.Null(GameObject.Find("NicknamePanel"));
        string head = Play.Get<UISprite>("Head").spriteName;
        Play.Click("ChangeHeadButton");
        Assert.NotEqual(head, Play.Get<UISprite>("Head").spriteName);
        // Mode is forced to multi first, so the check shows that the button itself sets single
        // mode before loading Chapters.
        Global.gameMode = Global.MODE_MULTI;
        Play.Click("GameModel2_Button");
        Assert.Equal(Global.MODE_SINGLE, Global.gameMode);
        Assert.Equal("Chapters", Engine.loadedScene);
    }

    [Fact]
    public void InfoPanel_ChangesPasswordAndAvatarThroughTheServer()
    {
        Play.NewPlayer("Fay");
        Assert.Equal(PlayerData.instance.nickname, Play.Text("InfoName"));
        // Empty fields give prompt index 1, differing new passwords 0, a wrong old password 3 from
        // the server and the right one 2.
        Play.Click("ChangePasswordButton");
        Play.Frames(1);
        Assert.Equal(Constants.chapterControl_promp_Label3[1], Play.Text("PasswordPrompt"));
        Play.Type("OldPassword", "old");
        Play.Type("NewPassword", "new");
        Play.Type("NewPassword2", "other");
        Play.Click("ChangePasswordButton");
        Play.Frames(1);
        Assert.Equal(Constants.chapterControl_promp_Label3[0], Play.Text("PasswordPrompt"));
        Play.Type("NewPassword2", "new");
        Play.Click("ChangePasswordButton");
        Play.Until(() => Play.Text("PasswordPrompt") == Constants.chapterControl_promp_Label3[3]);
        Play.Type("OldPassword", Play.password);
        Play.Click("ChangePasswordButton");
        Play.Until(() => Play.Text("PasswordPrompt") == Constants.chapterControl_promp_Label3[2]);

        int avatar = PlayerData.instance.avatar;
        Play.Click("InfoChangeHead");
        Play.Until(() => PlayerData.instance.avatar != avatar);
        // Starting from avatar 0 the info head must show head2, otherwise head1.
        Assert.Equal(avatar == 0 ? "head2" : "head1", Play.Get<UISprite>("InfoHead").spriteName);
    }

    [Fact]
    public void SkillsPanel_ShowsDetailsAndUpgradesWithLevelCoinOrMoney()
    {
        Play.NewPlayer("Gus");
        // Level 2 with 1500 coins is enough for Skill1: the upgrade leaves 500, a cost of 1000,
        // and hides its lock.
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("Coin", 1500);
        PlayerPrefs.SetInt("Money", 0);
        PlayerPrefs.SetInt("Skill1", 0);
        PlayerPrefs.SetInt("Skill5", 0);
        Play.Load("test_chapters");
        Play.Click("Skill1");
        Play.Frames(1);
        Assert.Equal("人物达到2级，使用1千金币解锁", Play.Text("SkillNeed"));
        Play.Click("SkillUpgrade");
        Play.Frames(1);
        Assert.Equal("技能升级成功", Play.Text("SkillPrompt"));
        Assert.Equal(1, PlayerPrefs.GetInt("Skill1"));
        Assert.Equal("500", Play.Text("SkillCoin"));
        Assert.False(Play.Find("Skill1").transform.GetChild(0).gameObject.activeSelf);

        // The next Skill1 step shows 2次 and fails with 500 coins and Money at 0.
        Play.Click("Skill1");
        Play.Frames(1);
        Assert.Equal("2次", Play.Text("SkillNext1"));
        Play.Click("SkillUpgrade");
        Assert.Equal("技能升级失败", Play.Text("SkillPrompt"));
        Play.Seconds(1.6f);
        Play.Load("test_chapters");
        // Skill5 cannot be unlocked at level 2, and a failed attempt leaves its saved value at 0.
        Play.Click("Skill5");
        Play.Frames(1);
        Play.Click("SkillUpgrade");
        Assert.Equal("技能升级失败", Play.Text("SkillPrompt"));
        Assert.Equal(0, PlayerPrefs.GetInt("Skill5"));
        PlayerPrefs.SetInt("Skill1", 0);
        PlayerPrefs.SetInt("Level", 1);
    }

    [Fact]
    public void Rankings_ListsFromTheServerWithTabsAndOwnPlace()
    {
        Play.NewPlayer("Hal");
        // After the restart the list must show Gus, registered here, first and the new Hal second
        // under both tabs.
        Play.RestartServer();
        using (var first = new Client()) first.Register("first", "Gus");
        Play.NewPlayer("Hal");
        Play.Until(() => Play.Find("RankItem0").GetComponent<RankItem>().nickName.text != string.Empty);
        Assert.Equal("Gus", Play.Get<RankItem>("RankItem0").nickName.text);
        Assert.Equal("等级", Play.Text("RankTitle"));
        Assert.Equal("l1", Play.Get<UISprite>("RankLevel").spriteName);
        Assert.Equal("No.2", Play.Text("OwnPlace1"));
        // Switching to the rate tab changes the title, swaps the tab sprites to wp1 and l2, and
        // entries then end in a percent sign.
        Play.Click("RankRate");
        Assert.Equal("胜率", Play.Text("RankTitle"));
        Assert.Equal("wp1", Play.Get<UISprite>("RankRate").spriteName);
        Assert.Equal("l2", Play.Get<UISprite>("RankLevel").spriteName);
        Play.Until(() => Play.Find("RankItem0").GetComponent<RankItem>().info.text.EndsWith(" %"));
        Assert.Equal("No.2", Play.Text("OwnPlace3"));
    }

    [Fact]
    public void Tutorial_StepsAcrossMenuStageSelectAndGame()
    {
        Play.NewPlayer("Ivy");
        // The guide tips run 01 to 05 across menu, stage select and game; meanwhile Map1 cannot be
        // dragged and the pause collider stays off, even after tapping the mask.
        Play.Until(() => GameObject.Find("GuideTip") != null);
        Assert.Equal("01", Play.Get<UISprite>("GuideTip").spriteName);
        Play.Click("GuideMask");
        Assert.Equal("02", Play.Get<UISprite>("GuideTip").spriteName);
        Play.Click("GameModel2_Button");
        Play.Until(() => Engine.loadedScene == "Chapters" && GameObject.Find("GuideTip") != null);
        Assert.Equal("03", Play.Get<UISprite>("GuideTip").spriteName);
        Assert.False(Play.Get<UIDragObject>("Map1").enabled);
        Play.Click("Map1");
        Assert.Equal("04", Play.Get<UISprite>("GuideTip").spriteName);
        Play.Click("StageItem00");
        Play.Until(() => Engine.loadedScene == "Game" && GameObject.Find("GuideTip") != null);
        Assert.Equal("05", Play.Get<UISprite>("GuideTip").spriteName);
        Assert.False(Play.Find("ButtonPause").collider.enabled);
        Play.Click("GuideMask");
        Assert.False(Play.Find("ButtonPause").collider.enabled);
    }

    [Fact]
    public void Volume_SliderChangesTheMusicAndIsKept()
    {
        Play.NewPlayer("Jon");
        // Setting the slider reaches Global.volume and the music player within a frame, and
        // loading test_main saves it under volume.
        Play.Get<UISlider>("VolumeSlider").value = 0.25f;
        Play.Frames(1);
        Assert.Equal(0.25f, Global.volume);
        Assert.Equal(0.25f, MediaPlayer.Instace.musicPlayer.volume);
        Play.Load("test_main");
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("volume"));
        Global.volume = 1;
    }

    [Fact]
    public void Quit_KeepsTheVolumeAndClosesTheSocket_ADroppedServerReturnsToLogin()
    {
        Play.NewPlayer("Kim");
        Global.volume = 0.5f;
        // Quitting sets Engine.quit, saves the volume and closes the socket.
        Play.Click("QuitButton");
        Assert.True(Engine.quit);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat(Constants.KEY_PRE_VOLUME));
        Assert.False(SocketConnection.instance.isConnection());
        Engine.quit = false;
        Scenes.KeepHost();

        Play.NewPlayer("Lee");
        // Restarting the server while a player is in the menu must print a showToast call with the
        // offline constant.
        string output = Play.Output(Play.RestartServer);
        Assert.Contains("showToast(" + Constants.OFFLINE + ")", output);
    }

    [Fact]
    public void AndroidTool_ReachesTheDeviceWithItsArguments()
    {
        // Each call's arguments must show up in the printed output; the booleans print as True and
        // False, as bool.ToString gives.
        string output = Play.Output(() =>
        {
            AndroidTool.Instance.Vibrate(300);
            AndroidTool.Instance.IsAutoBrightness("Main", "OnBrightness");
            AndroidTool.Instance.SetProgressDialog(true, false);
        });
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.vibrate(300)", output);
        Assert.Contains("CustomUnityPlayerActivity.isAutoBrightness(Main, OnBrightness, com.unity3d.player.UnityPlayer.currentActivity)", output);
        Assert.Contains("setProgressDialog(True, False)", output);
    }

    [Fact]
    public void TestScene_ButtonsSpawnWinAnimationsAndAMouse()
    {
        // button_01 spawns a WinnerAnim that is gone a second later; button_02 places a Mouse
        // under RockArea at local (30, -10, 0).
        Play.Load("test");
        Play.Click("button_01");
        Assert.NotNull(GameObject.Find("WinnerAnim(Clone)"));
        Play.Seconds(1);
        Assert.Null(GameObject.Find("WinnerAnim(Clone)"));
        Play.Click("button_02");
        var mouse = Play.Find("Mouse(Clone)");
        Assert.Equal(Play.Find("RockArea").transform, mouse.transform.parent);
        Assert.Equal(new Vector3(30, -10, 0), mouse.transform.localPosition);
    }
}
