/*
 * Drives the two-player mode end to end: the game runs through Play while a second Client acts as
 * the rival, sending and awaiting '#'-separated messages. One test covers the room and leaving it,
 * the other one duel from ready to the result screen. Rival accounts carry random Guid fragments,
 * so every run registers fresh names.
 */
using System;
using UnityEngine;
using Xunit;

public class DuelTests
{
    [Fact]
    public void Room_ShowsTheOpponentAndLeaves()
    {
        Play.NewPlayer("Ned");
        using (var other = new Client())
        {
            other.Register("rival" + Guid.NewGuid().ToString("N").Substring(0, 8), "Nemo" + Guid.NewGuid().ToString("N").Substring(0, 4));
            Play.Load("Room");
            Play.Until(() => Play.Text("Player1Name") == PlayerData.instance.nickname);
            other.Send("10#0");
            // Index 2 of the 10#1 reply must carry this player's id.
            Assert.Equal(PlayerData.instance.id.ToString(), other.Expect("10#1")[2]);
            // Only the Nemo prefix of the rival's nickname is fixed, hence StartsWith.
            Play.Until(() => Play.Text("Player2Name").StartsWith("Nemo"));
            Play.Click("BackButton");
            other.Expect("10#6#" + PlayerData.instance.id);
            // Leaving sends the rival a message ending in this player's id, and the menu scene is
            // loaded a frame later.
            Play.Frames(1);
            Assert.Equal("test_chapters", Engine.loadedScene);
        }
    }

    [Fact]
    public void Duel_ReadyShotsScoresRemovalsSkillsStagesLeavingAndResult()
    {
        // Skill6 is 1 in the saved preferences only while the player is created and 0 again
        // afterwards.
        PlayerPrefs.SetInt("Skill6", 1);
        Play.NewPlayer("Oz");
        PlayerPrefs.SetInt("Skill6", 0);
        using (var other = new Client())
        {
            other.Register("rival" + Guid.NewGuid().ToString("N").Substring(0, 8), "Oscar" + Guid.NewGuid().ToString("N").Substring(0, 4));
            Play.Load("Room");
            Play.Until(() => Global.roomId != 0 && Play.Text("Player1Name") != "");
            other.Send("10#0");
            // Field 6 of the reply is one-based: a value of 4 must leave Global.stageId at 3.
            int stage = int.Parse(other.Expect("10#1")[6]);
            Play.Until(() => Engine.loadedScene == "MultiGame");
            var game = Play.Get<GameControl>("GameControl");
            Play.Seconds(1);
            Assert.Equal(0, Global.playerMode);
            Assert.Equal(stage - 1, Global.stageId);
            Assert.False(game.touchPad.enabled);
            other.Send("10#3");
            Play.Until(() => game.touchPad.enabled);

            var first = game.objList[0];
            var json = LitJson.JsonMapper.ToObject(((TextAsset)Resources.Load("Stages/map6", typeof(TextAsset))).text);
            // The first object sits at the negated x of the stage's first entry in map6: an entry
            // with x 120 gives localPosition.x -120.
            Assert.Equal(-int.Parse(json["stages"][stage - 1]["objects"][0]["x"].ToString()), (int)first.transform.localPosition.x);

            // The rival's shot must start the height tween of ropeS and tilt it to 340 degrees on
            // z, to one decimal place.
            other.Send("0#0#1#20#65");
            Play.Until(() => game.ropeS.tHeight.enabled);
            Assert.Equal(340, game.ropeS.transform.localEulerAngles.z, 1);

            Play.Until(() => !game.ropeS.tHeight.enabled && game.ropeS.tHeight.value == RopeControl.ropeMinLength);
            SimpleObject caught = null;
            // Aim.Catch is retried until it gives an object with id 11 or less; ReferenceEquals
            // checks the bare reference, bypassing any == overload.
            while (ReferenceEquals(caught, null) || caught.id > 11)
                caught = Aim.Catch(game.ropeM, game.objList.Find(o => o.GetComponent<SimpleObject>().id <= 11));
            other.Expect("0#0#0#");
            // The expected score adds the bonus: score 100 with scoreAddition 1 gives 0#2#200#0.
            other.Expect("0#2#" + (caught.score + caught.score * PlayerData.instance.scoreAddition) + "#0");
            other.Expect("0#4#" + caught.num);

            var gone = game.objList.Find(o => !o.GetComponent<SimpleObject>().isCaught).GetComponent<SimpleObject>();
            other.Send("0#4#" + gone.num);
            Play.Until(() => gone == null);

            Play.Click("Skill6");
            other.Expect("0#5#6");
            Assert.Equal("眩晕", game.ropeS.scoreTips.label.text);

            // A stage change takes a jewel that a mouse carries away with the mouse, and a catch that lands
            // while the next stage is still spawning starts no other stage.
            var old = game.objList[0];
            other.Send("0#1#2");    // a mouse walks into a jewel
            Play.Until(() => old == null && game.touchPad.enabled);
            Func<GameObject, bool> held = o => o != null && o.GetComponent<SimpleObject>().isCaught;
            Play.Until(() => game.objList.Exists(o => held(o)));
            // Fire at a free low-id object until ropeM reports a hit, waiting each time for its
            // rope to turn back.
            while (game.ropeM.lastHit == null)
            {
                Aim.Fire(game.ropeM, game.objList.Find(o => o.GetComponent<SimpleObject>().id <= 11 && !held(o)));
                Play.Until(() => game.ropeM.tHeight.direction == AnimationOrTween.Direction.Reverse);
            }
            int next = 3;
            other.Send("0#1#" + next);
            Play.Until(() => game.objList.FindAll(o => !held(o)).Count == 1);
            game.ropeM.tHeight.duration = 0.01f;
            Play.Until(() => Global.stageId == next && game.touchPad.enabled);
            Play.Seconds(1);
            Assert.Equal(next, Global.stageId);
            // This stage number is used as sent: 0#1#3 leaves stageId 3 and matches JSON stage
            // index 3, unlike the one-based field of the room reply.
            Assert.Equal(json["stages"][next]["objects"].Count, game.objList.Count);

            other.Send("10#2#" + Global.roomId);
            Play.Until(() => game.multiResult.gameObject.activeSelf);
            Play.Seconds(2.5f);
            Assert.Equal(PlayerData.instance.nickname, game.multiResult.winnerInfos[0].text);
            Assert.Equal("win", game.multiResult.playerM.namePrefix.Replace("f", ""));
            Play.Click("MultiExit");
            Assert.Equal("test_chapters", Engine.loadedScene);
        }
    }
}
