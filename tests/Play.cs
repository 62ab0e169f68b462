using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the start does, without real-time pacing: the scenes and prefabs of the start,
/// one Loom and ApplicationHandler kept alive, the server stand-in in process on 127.0.0.2:8005 (GAME_SERVER_IP,
/// set in Tests.runsettings), beside the README's own on 127.0.0.1. A test fails when a game script throws during it.</summary>
static class Play
{
    public static GameServer server;
    static int players;
    /// <summary>The password that the last NewPlayer registered with.</summary>
    public static string password;
    static bool dropping;
    static string scene;
    static bool menuOpening;
    static volatile bool menuAnswered;
    static readonly PlayerData.SocketEvent onGuide = data => menuAnswered = true;

    static Play()
    {
        server = GameServer.Start(Constants.IP, Constants.PORT);
        Scenes.Register();
        Scenes.KeepHost();
    }

    /// <summary>Opens a scene afresh, as a load from the game would.</summary>
    public static void Load(string name)
    {
        if (menuOpening) Step();
        scene = null;
        Application.LoadLevel(name);
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Step();
    }

    /// <summary>One frame; fails when a game script threw, which the engine prints and goes on from. No fault: the
    /// receive thread's abort at a quit, which the game hands back to the main thread, and a send that meets the
    /// socket closing while the server drops.</summary>
    static void Step()
    {
        Engine.Step();
        if (menuOpening)
        {
            // The menu has started and asked for the rankings, then the tutorial step. As no player taps
            // within a frame, their answers come before the next one, while the menu is there to take them.
            menuOpening = false;
            var end = DateTime.Now.AddSeconds(5);
            while (!menuAnswered && !dropping)
            {
                Assert.True(DateTime.Now < end, "the menu had no answer");
                Thread.Sleep(1);
            }
            Thread.Sleep(1);    // the menu's own handler, subscribed after ours, queues its step just after
            PlayerData.instance.guideEvent -= onGuide;
        }
        if (Engine.loadedScene != scene)
        {
            scene = Engine.loadedScene;
            menuOpening = scene == "test_chapters" && SocketConnection.instance.isConnection() && PlayerData.instance.id > 0;
            menuAnswered = false;
            if (menuOpening) PlayerData.instance.guideEvent += onGuide;
        }
        var thrown = Engine.exceptions.Find(e => !(e is ThreadAbortException || dropping && e is SocketException));
        Engine.exceptions.Clear();
        Assert.True(thrown == null, "a game script threw: " + thrown);
    }

    public static void Seconds(float seconds) { Frames((int)(seconds / Engine.step)); }

    /// <summary>Runs frames until the condition holds, giving the socket thread time to answer.</summary>
    public static void Until(Func<bool> condition, float seconds = 5, [CallerLineNumber] int line = 0)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out at line " + line);
            Step();
            Thread.Sleep(1);
        }
    }

    /// <summary>Stops the server: the game drops back to the login and has tried to connect again.</summary>
    public static void StopServer()
    {
        bool connected = SocketConnection.instance.isConnection();
        server.Stop();
        dropping = true;
        try
        {
            if (connected) Until(() => Engine.loadedScene == "test_main" && !SocketConnection.instance.isConnection());
            Frames(2);
        }
        finally { dropping = false; }
        Thread.Sleep(200);
    }

    /// <summary>A new server with no accounts.</summary>
    public static void RestartServer()
    {
        StopServer();
        server = GameServer.Start(Constants.IP, Constants.PORT);
    }

    public static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        Assert.True(go != null, "no active " + name);
        return go;
    }

    public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    public static string Text(string name) { return Get<UILabel>(name).text; }

    public static void Click(string name)
    {
        Assert.True(UICamera.Click(Find(name)), name + " takes no input");
        Frames(1);
    }

    public static void Type(string name, string text) { Get<UIInput>(name).value = text; }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Output(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }

    /// <summary>A logged-in player in the given stage of single play, as a tap on its stage item opens it.</summary>
    public static GameControl Stage(int map, int stage)
    {
        NewPlayer("Miner");
        Global.DEBUG = false;
        Global.mapId = map;
        Global.stageId = stage;
        Load("Game");
        var game = Get<GameControl>("GameControl");
        Until(() => game.touchPad.enabled);
        return game;
    }

    public static GameObject Item(GameControl game, int id)
    {
        return game.objList.Find(o => o.GetComponent<SimpleObject>().id == id);
    }

    /// <summary>A new account through quick register, register, nickname and login: the main menu is open.
    /// Returns the nickname, made unique.</summary>
    public static string NewPlayer(string nickname)
    {
        nickname += ++players;
        Load("test_main");
        Until(() => SocketConnection.instance.isConnection());
        Click("QuickRegisterButton");
        Until(() => Get<UIInput>("RegisterUser").value != string.Empty);
        string user = Get<UIInput>("RegisterUser").value;
        password = Get<UIInput>("RegisterPassword").value;
        bool loggedIn = false;
        PlayerData.SocketEvent onLogin = data => loggedIn = true;
        PlayerData.instance.loginEvent += onLogin;
        Click("RegisterButton");
        Until(() => loggedIn);
        PlayerData.instance.loginEvent -= onLogin;
        Type("Nickname", nickname);
        Click("NicknameButton");
        Until(() => Engine.loadedScene == "test_chapters");
        Frames(2);
        return nickname;
    }
}

static class Aim
{
    /// <summary>The rope's swing angle, signed.</summary>
    public static float Angle(RopeControl rope)
    {
        float z = rope.transform.localEulerAngles.z;
        return z > 180 ? z - 360 : z;
    }

    /// <summary>Waits, as a player watching the swing would, until the rope points at the target, then taps the pad.</summary>
    public static void Fire(RopeControl rope, GameObject target)
    {
        Vector3 d = target.transform.position - rope.transform.position;
        float want = (float)(System.Math.Atan2(d.x, -d.y) * 180 / System.Math.PI);
        Play.Until(() => rope.tRotate.enabled && System.Math.Abs(Angle(rope) - want) < 1);
        Play.Click("TouchPad");
    }

    /// <summary>Fires at the target and reels in what the clamp takes; returns it (null when nothing).</summary>
    public static SimpleObject Catch(RopeControl rope, GameObject target)
    {
        Fire(rope, target);
        Play.Until(() => rope.hitSth || rope.tHeight.direction == AnimationOrTween.Direction.Reverse);
        var caught = rope.lastHit == null ? null : rope.lastHit.GetComponent<SimpleObject>();
        Play.Until(() => !rope.tHeight.enabled && rope.tHeight.value == RopeControl.ropeMinLength, 10);
        Play.Frames(1);
        return caught;
    }
}

/// <summary>Another player: a plain socket speaking the game's line protocol to the server stand-in.</summary>
class Client : IDisposable
{
    readonly TcpClient tcp = new TcpClient(Constants.IP, Constants.PORT);
    readonly StreamWriter writer;
    readonly BlockingCollection<string> lines = new BlockingCollection<string>();

    public Client()
    {
        writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        var reader = new StreamReader(tcp.GetStream());
        new Thread(() =>
        {
            try { string line; while ((line = reader.ReadLine()) != null) lines.Add(line); }
            catch (IOException) { }
        }) { IsBackground = true }.Start();
    }

    public void Send(string data) { writer.Write(data + "#\r\n"); }

    /// <summary>Runs the game until a line with this start arrives; returns its fields.</summary>
    public string[] Expect(string start)
    {
        string found = null;
        Play.Until(() =>
        {
            string line;
            while (found == null && lines.TryTake(out line)) if (line.StartsWith(start)) found = line;
            return found != null;
        });
        return found.Split('#');
    }

    public int Login(string user, string password)
    {
        Send("2#" + user + "#" + SocketConnection.GetMd5Hash(password));
        return int.Parse(Expect("2#0")[2]);
    }

    public int Register(string user, string nickname)
    {
        Send("1#" + user + "#" + SocketConnection.GetMd5Hash("pw") + "#SuperMan#0");
        Expect("1#0");
        int id = Login(user, "pw");
        Send("3#0#" + nickname + "#1");
        Expect("3#0#0");
        return id;
    }

    public void Dispose() { tcp.Close(); }
}
