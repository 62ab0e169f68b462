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

    static Play()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "miner-tests-" + Guid.NewGuid() + ".txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(prefs);
        server = GameServer.Start(Constants.IP, Constants.PORT);
        Scenes.Register();
        Scenes.KeepHost();
    }

    /// <summary>Opens a scene afresh, as a load from the game would.</summary>
    public static void Load(string scene)
    {
        Application.LoadLevel(scene);
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Step();
    }

    /// <summary>One frame; fails when a game script threw, which the engine prints and goes on from. The receive
    /// thread's abort at a quit, which the game hands back to the main thread, is no fault.</summary>
    static void Step()
    {
        Engine.Step();
        var thrown = Engine.exceptions.Find(e => !(e is ThreadAbortException));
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
        if (connected) Until(() => Engine.loadedScene == "test_main" && !SocketConnection.instance.isConnection());
        Frames(2);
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
        bool loggedIn = false;
        PlayerData.SocketEvent onLogin = data => loggedIn = true;
        PlayerData.instance.loginEvent += onLogin;
        Click("RegisterButton");
        Until(() => loggedIn);
        PlayerData.instance.loginEvent -= onLogin;
        Type("Nickname", nickname);
        int answers = 0;
        PlayerData.SocketEvent onMenu = data => answers++;
        PlayerData.instance.rankEvent += onMenu;
        PlayerData.instance.guideEvent += onMenu;
        Click("NicknameButton");
        // As a player would, stay until the menu has the ranking and tutorial step it asked for.
        Until(() => Engine.loadedScene == "test_chapters" && answers == 2);
        PlayerData.instance.rankEvent -= onMenu;
        PlayerData.instance.guideEvent -= onMenu;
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
