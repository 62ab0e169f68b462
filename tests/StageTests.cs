/*
 * Plays stage select and single-play stages the way a player would, through Play's frame stepping
 * and Aim's rope shots. It covers choosing maps and stages, loading every stage, catching items,
 * pausing, clearing or failing a stage, and the special items and skills. PlayerPrefs outlast a
 * test, so tests that set skill keys set them back to zero.
 */
using System;
using UnityEngine;
using Xunit;

public class StageTests
{
    [Fact]
    public void StageSelect_StarsLocksUnlockSwipeAndStart()
    {
        Play.NewPlayer("Sel");
        // Stars are summed from the digits: "32" gives the 5 shown, and the fifteen 3s set later
        // give the 45 that Map2 asks for.
        PlayerPrefs.SetString("Map1_star", "32");
        Play.Click("GameModel2_Button");
        Play.Until(() => Engine.loadedScene == "Chapters");
        Play.Frames(2);
        Assert.Equal("5", Play.Text("Stars"));
        Play.Click("Map1");
        // StageItem00 has two sprites besides its stars, so the 3 counted here is the first digit
        // of "32".
        Assert.Equal(3, Play.Find("StageItem00").GetComponentsInChildren<UISprite>().Length - 2);
        Assert.False(Play.Find("StageItem02").GetComponent<StageItem>().locker.activeSelf);
        Assert.True(Play.Find("StageItem03").GetComponent<StageItem>().locker.activeSelf);
        Play.Click("StageItem03");
        Assert.Equal("Chapters", Engine.loadedScene);

        Play.Click("Map2");
        Assert.Equal("解锁此关卡需要45颗星", Play.Text("TipsLabel"));
        string head = Play.Get<UISprite>("Head").spriteName;
        Play.Click("ChangeHeadButton");
        Assert.NotEqual(head, Play.Get<UISprite>("Head").spriteName);

        // OnPress comes first, as with a real touch, and half a second after the 300-unit drag
        // Maps has settled at -1000.
        Play.Get<UIDragObject>("Map1").SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Assert.True(UICamera.Drag(Play.Find("Map1"), new Vector3(-300, 0, 0)));
        Play.Seconds(0.5f);
        Assert.Equal(-1000, Play.Find("Maps").transform.localPosition.x);

        PlayerPrefs.SetString("Map1_star", "333333333333333");
        Play.Load("Chapters");
        Play.Click("Map2");
        // The unlock takes a moment before the locker hides, and it is stored per player with the
        // player id appended to the key.
        Play.Seconds(1.5f);
        Assert.False(Play.Find("Map2").GetComponent<MapView>().locker.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("key_map_lock_1" + PlayerData.instance.id));

        Play.Click("ExitButton");
        Assert.Equal("test_chapters", Engine.loadedScene);
        Play.Frames(1);
        Play.Click("GameModel2_Button");
        Play.Frames(2);
        Play.Click("Map1");
        // Map1 is mapId 0, so map ids start at zero, while StageItem04 gives stageId 4.
        Play.Click("StageItem04");
        Play.Until(() => Engine.loadedScene == "Game");
        Assert.Equal(4, Global.stageId);
        Assert.Equal(0, Global.mapId);
    }

    [Fact]
    public void EveryStageOfEveryMap_LoadsWithObjectsWorthItsTarget()
    {
        Play.NewPlayer("All");
        Global.DEBUG = false;
        // Five maps have 18 stages and the last has 10, 100 loads in all. The loop steps
        // Global.stageId itself, which is the value the Game scene reads when it loads.
        for (int map = 0; map < 6; map++)
            for (Global.stageId = 0; Global.stageId < (map < 5 ? 18 : 10); Global.stageId++)
            {
                Global.mapId = map;
                Play.Load("Game");
                var game = Play.Get<GameControl>("GameControl");
                Play.Until(() => game.touchPad.enabled);
                int worth = 0;
                game.objList.ForEach(o => worth += o.GetComponent<SimpleObject>().score);
                // The items on a stage must be worth at least its target. The message numbers maps
                // and stages from one.
                Assert.True(worth >= game.targetScore.to, "map " + (map + 1) + " stage " + (Global.stageId + 1));
            }
    }

    [Fact]
    public void SingleStage_LaysOutCatchesReelsInByWeightAndEndsAtTimeOut()
    {
        // Skill5 is on only while the stage loads and is cleared right after.
        PlayerPrefs.SetInt("Skill5", 1);
        var game = Play.Stage(0, 0);
        PlayerPrefs.SetInt("Skill5", 0);
        Assert.Equal("chuangguan", MediaPlayer.Instace.musicPlayer.clip.name);
        Assert.Equal(6, game.objList.Count);
        Play.Seconds(1);
        Assert.Equal("500", Play.Text("TargetScore"));
        var caught = Aim.Catch(game.ropeM, Play.Item(game, 6));
        Assert.Equal(6, caught.id);
        var p = PlayerData.instance;
        // Reel time is 3 * 550 / (550 * (1 + bonuses)), which is 3 / (1 + bonuses) seconds: 3 s
        // with no bonus and 2 s with a 0.5 bonus. It is checked to three decimals.
        Assert.Equal(3 * 550 / (550 * (1 + p.speedAddition + p.randomSpeedAddition + p.skillSpeedAdditon)), game.ropeM.tHeight.duration, 3);
        Assert.Equal(5, game.objList.Count);
        Play.Seconds(1);
        // Item 6 adds 250 plus 21% of it: (int)(250 + 52.5) = 302.
        Assert.Equal((int)(250 + 250 * (0.01f + 0.2f)), game.nowScore.value);

        // The part of the sprite name from index 3 on is the tens digit of the seconds left.
        int before = int.Parse(Play.Find("Tens").GetComponent<UISprite>().spriteName.Substring(3));
        // Running until 9.5 s remain enters the last ten seconds, where the count sound plays.
        Play.Seconds(game.timer.timeRemains - 9.5f);
        Assert.Contains(MediaPlayer.Instace.soundSources, s => s.lastPlayed != null && s.lastPlayed.name == "count");
        Play.Seconds(11);
        Assert.True(game.resultPanel.gameObject.activeSelf);
        Assert.Equal(0, (int)game.timer.timeRemains);
        Assert.Equal(5, before); // the stage's 60 s, a few gone
        int counted = 0;
        game.timer.timeOut10 += () => counted++;
        game.timer.StartTimer(10.5f);   // the same timer once more: its last ten seconds count again
        Play.Seconds(1);
        game.timer.Stop();
        Assert.Equal(1, counted);
        Play.Click("ResultBack");
        Assert.Equal("test_chapters", Engine.loadedScene);
        Assert.Equal("login", MediaPlayer.Instace.musicPlayer.clip.name);
    }

    [Fact]
    public void Pause_StopsTimeAndResumesAfterTheCountdown_ExitLeaves()
    {
        var game = Play.Stage(0, 0);
        Play.Click("ButtonPause");
        float left = game.timer.timeRemains;
        Play.Seconds(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(left, game.timer.timeRemains);
        Assert.False(game.touchPad.enabled);
        Play.Click("ButtonResume");
        // Resume starts a countdown: 1.7 s in, it still shows ready0 with the pad off, and half a
        // second later play has resumed.
        Play.Seconds(1.7f);
        Assert.False(game.touchPad.enabled);
        Assert.Equal("ready0", Play.Get<UISprite>("CountDown").spriteName);
        Play.Seconds(0.5f);
        Assert.True(game.touchPad.enabled);
        Assert.True(game.timer.timeRemains < left);
        Play.Click("ButtonExit");
        Play.Frames(1);
        Assert.Equal("test_chapters", Engine.loadedScene);
    }

    [Fact]
    public void ClearingTheStage_CountsTimeBonusCoinsStarsAndSavesProgress()
    {
        var game = Play.Stage(0, 0);
        PlayerPrefs.SetString("Map1_star", "0");
        int coin = PlayerData.instance.coin;
        while (game.objList.Count > 0)
        {
            game.objList.Sort((a, b) => (b.transform.position.y).CompareTo(a.transform.position.y));
            Aim.Catch(game.ropeM, game.objList[0]);
        }
        Play.Until(() => game.resultPanel.gameObject.activeSelf);
        int seconds = int.Parse(Play.Text("ResultTime"));
        Play.Seconds(1);
        Play.Click("ResultTouch");
        Play.Seconds(0.5f);
        // Trace: (int)(788 * 1.01f) = 795, and the result adds 100 per second left. Coins are (795
        // - 500 + 100) * 1.01 / 20 = 19.9, truncated to 19, where 500 is the stage's target.
        int score = (int)(788 * 1.01f);
        Assert.Equal(score + seconds * 100, int.Parse(Play.Text("ResultScore")));
        int coins = (int)((score - 500 + 100) * 1.01f / 20);
        Assert.Equal(coins, int.Parse(Play.Text("ResultCoin")));
        Play.Seconds(2);
        Assert.Equal("3", PlayerPrefs.GetString("Map1_star"));
        Assert.Equal(coin + coins, PlayerPrefs.GetInt("Coin"));
        Assert.True(Play.Find("ResultStar3").activeSelf);
        Play.Click("ResultNext");
        Play.Until(() => Engine.loadedScene == "Game" && Global.stageId == 1);
    }

    [Fact]
    public void BelowTheTarget_NoStarsNoCoinsAndNoNext()
    {
        var game = Play.Stage(0, 0);
        PlayerPrefs.SetInt("Coin", 7);
        // Nine seconds past the end, with nothing caught, the panel shows the loss.
        Play.Seconds(game.timer.timeRemains + 9);
        Assert.False(game.resultPanel.tStars[0].gameObject.activeSelf);
        Assert.True(game.resultPanel.loseAnim.gameObject.activeSelf);
        Assert.Equal("0", Play.Text("ResultCoin"));
        Assert.False(Play.Find("ResultNext").collider.enabled);
        Assert.Equal(7, PlayerPrefs.GetInt("Coin"));
        Play.Click("ResultRestart");
        Play.Until(() => Engine.loadedScene == "Game" && Global.stageId == 0);
    }

    [Fact]
    public void RandomBag_PaysItsDrawnScoreOrAFifteenSecondSpeedBonus()
    {
        foreach (bool paid in new[] { true, false })
        {
            var game = Play.Stage(0, 5);
            int seed = 0;
            while ((new System.Random(seed).Next(0, 10) < 7) != paid) seed++;
            var bag = Play.Item(game, 12);
            Aim.Fire(game.ropeM, bag);
            Play.Until(() => game.ropeM.hitSth);
            // The seed is set once the clamp holds the bag, so the game's draws at payout follow
            // System.Random(seed). The test repeats them, skipping the branch draw; the next draw,
            // from 50 to 800, is the score, times 1.01.
            UnityEngine.Random.seed = seed;
            Play.Until(() => !game.ropeM.hitSth, 10);
            var random = new System.Random(seed);
            random.Next(0, 10);
            Play.Seconds(1);
            if (paid) Assert.Equal((int)(random.Next(50, 801) * 1.01f), game.nowScore.value);
            else
            {
                Assert.Equal(0, game.nowScore.value);
                Assert.Equal(0.5f, PlayerData.instance.randomSpeedAddition);
                Play.Seconds(15);
                Assert.Equal(0, PlayerData.instance.randomSpeedAddition);
            }
        }
    }

    [Fact]
    public void SpeedBonus_EndsForBothSidesOfADuel()
    {
        var game = Play.Stage(0, 0);
        game.timer.Pause(true); // the four bonuses outlast the stage's 60 s
        foreach (int mode in new[] { 0, 1 })
            foreach (bool master in new[] { true, false })
            {
                Global.playerMode = mode;
                game.AddSpeed(master, true);
                // In mode 0 the master flag means this player, and in mode 1 it means the other,
                // so mode 1 with master true goes to PlayerData.other.
                var given = master == (mode == 0) ? PlayerData.instance : PlayerData.other;
                Assert.Equal(0.5f, given.randomSpeedAddition);
                Play.Seconds(15.1f);
                Assert.Equal(0, given.randomSpeedAddition);
            }
        Global.playerMode = 0;
    }

    [Fact]
    public void Mouse_CarriesAJewelOffTheBoard()
    {
        var game = Play.Stage(0, 5);
        var mouse = Play.Item(game, 13).GetComponent<MouseObject>();
        Play.Until(() => mouse.catchJewel);
        var jewel = mouse.jewel;
        int count = game.objList.Count;
        // While it carries the jewel, the mouse is worth 2 plus the jewel. Once the jewel is gone,
        // it leaves objList and the mouse is worth 2 again.
        Assert.Equal(2 + jewel.GetComponent<SimpleObject>().score, mouse.score);
        Play.Until(() => jewel == null, 20);
        Assert.Equal(count - 1, game.objList.Count);
        Assert.Equal(2, mouse.score);
    }

    [Fact]
    public void TNT_BlastsWhatIsNearAndSmokeFadesAway()
    {
        var game = Play.Stage(0, 8);
        var tnt = Play.Item(game, 14);
        // Every item within 100 units of the TNT, except those with id 4, must be destroyed by the
        // blast, which scores nothing.
        var near = game.objList.FindAll(o => o != tnt && o.GetComponent<SimpleObject>().id != 4 && (o.transform.position - tnt.transform.position).magnitude < 100);
        Aim.Catch(game.ropeM, tnt);
        Play.Seconds(1);
        Assert.True(tnt == null);
        Assert.All(near, o => Assert.True(o == null));
        Assert.Equal(0, game.nowScore.value);

        game = Play.Stage(0, 13);
        var smog = Play.Item(game, 15);
        Aim.Catch(game.ropeM, smog);
        Assert.True(Play.Find("Smog").activeSelf);
        // After 5.2 s the smog item is destroyed and gone from objList.
        Play.Seconds(5.2f);
        Assert.True(smog == null);
        Assert.DoesNotContain(smog, game.objList);
    }

    [Fact]
    public void Skills_BombTheHeldItemDropABombAndSpeedUpWithCooldown()
    {
        PlayerPrefs.SetInt("Skill1", 1);
        PlayerPrefs.SetInt("Skill2", 3);
        PlayerPrefs.SetInt("Skill3", 1);
        PlayerPrefs.SetInt("Skill6", 1);
        var game = Play.Stage(0, 0);
        Assert.Null(GameObject.Find("Skill6"));
        Assert.Equal("1", Play.Text("Count"));
        var rock = Play.Item(game, 1);
        Aim.Fire(game.ropeM, rock);
        Play.Until(() => game.ropeM.hitSth);
        // Skill1 destroys the held rock at once, frees the clamp and uses up its single charge.
        Play.Click("Skill1");
        Play.Frames(1);
        Assert.True(rock == null);
        Assert.False(game.ropeM.hitSth);
        Assert.Equal(0, game.selfSkill.GetComponentInChildren<SkillButton>().count);

        int count = game.objList.Count;
        var area = Play.Find("DropArea").transform.position;
        // The items expected to go are those within 150 units of DropArea with an id below 4, and
        // the used DragBomb then takes no more input.
        int inReach = game.objList.FindAll(o => (o.transform.position - area).magnitude < 150 && o.GetComponent<SimpleObject>().id < 4).Count;
        Assert.True(UICamera.Drop(Play.Find("DragBomb"), Play.Find("DropArea")));
        Play.Frames(3);
        Assert.Equal(count - inReach, game.objList.Count);
        Assert.False(Play.Find("DragBomb").collider.enabled);

        // Skill3 gives 0.5 speed for about 5 s. A tap while it cools down does nothing, and ten
        // seconds later it works again.
        Play.Click("Skill3");
        Assert.Equal(0.5f, PlayerData.instance.skillSpeedAdditon);
        Play.Seconds(5.2f);
        Assert.Equal(0, PlayerData.instance.skillSpeedAdditon);
        Play.Click("Skill3");
        Assert.Equal(0, PlayerData.instance.skillSpeedAdditon);
        Play.Seconds(10);
        Play.Click("Skill3");
        Assert.Equal(0.5f, PlayerData.instance.skillSpeedAdditon);
        foreach (var key in new[] { "Skill1", "Skill2", "Skill3", "Skill6" }) PlayerPrefs.SetInt(key, 0);
    }
}
