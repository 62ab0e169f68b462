/*
 * Holds one player's profile fields and relays parsed server messages to subscribers.
 * SocketConnection.ReadData picks an On...Event method by message type and passes it the '#'-split
 * fields; each such method raises its event only when it has subscribers, so a message nobody
 * listens for is dropped silently. Two lazily created objects are shared: instance for the local
 * player and other for the opponent in a room. Register and RoomControl subscribe to instance in
 * Start and unsubscribe in OnDestroy, and a disconnect replaces instance with a fresh object that
 * has default fields and no handlers.
 */
using UnityEngine;

public class PlayerData
{
    /// <summary>
    /// Each SocketEvent gets the message fields split on '#', so index 0 is the message type; the
    /// handlers shown read a status or sub-code from index 1.
    /// </summary>
    public event SocketEvent gameEvent;
    public event SocketEvent registEvent;
    public event SocketEvent quickregisterEvent;
    public event SocketEvent loginEvent;
    public event SocketEvent guideEvent;
    public event SocketEvent upgradeEvent;
    public event SocketEvent passwordEvent;
    public event SocketEvent getuserinfoEvent;
    public event SocketEvent skillEvent;
    public event SocketEvent propEvent;
    public event SocketEvent rankEvent;
    public event SocketEvent roomEvent;
    public event SocketEvent resultEvent;
    public event SocketEvent gameCommand;
    public event SocketEvent offLineEvent;
    public event SocketEvent gameStaticEvent;
    /// <summary>
    /// Static, unlike the other events, so volume listeners stay attached when instance is replaced
    /// after a disconnect.
    /// </summary>
    public static event MusicEvent volumeChange;

    public delegate void MusicEvent();
    public delegate void SocketEvent(string[] data);
    /// <summary>
    /// Set by RoomControl from the room's player mode, which gives other the opposite value, so one
    /// of the two objects is master.
    /// </summary>
    public bool isMaster = true;

    public event GameEvent destroyObj;
    public event GameEvent onClampObj;
    public delegate void GameEvent(SimpleObject obj);

    /// <summary>
    /// All three bonuses are level divided by 100 as a float: level 25 gives 0.25, level 0 gives 0.
    /// </summary>
    public float speedAddition
    {
        get { return (float)this.level / 100; }
    }
    public float scoreAddition
    {
        get { return (float)this.level / 100; }
    }
    public float coinAddition
    {
        get { return (float)this.level / 100; }
    }
    /// <summary>
    /// Created on first read; the setter lets OnOffLineEvent clear it so the next read builds a new
    /// empty player.
    /// </summary>
    private static PlayerData _instance;
    public static PlayerData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerData();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    /// <summary>
    /// Opponent profile, filled by RoomControl when another player enters; it has no setter and is
    /// not reset on disconnect.
    /// </summary>
    private static PlayerData _other;
    public static PlayerData other
    {
        get
        {
            if (_other == null)
            {
                _other = new PlayerData();
            }
            return _other;
        }
    }

    public float randomSpeedAddition;
    public float skillSpeedAdditon;

    public int id;                                       // Player ID

    public int level;                                    // Player Level

    public int coin;                                     // Player Coin

    public int money;

    public string nickname;                              // Player NickName

    public int prop;                                     // Player Prop

    public int winCount;

    public int winPercent;

    public int avatar;

    public int skill_total;

    public int skill1_level;

    public int skill2_level;

    public int skill3_level;

    public int skill4_level;

    public int skill5_level;

    public int skill6_level;

    public int skill7_level;

    public int map1_star;

    public int map2_star;

    public int map3_star;

    public int map4_star;

    public int map5_star;





    public void OnVolumeChange()
    {
        if (volumeChange != null)
        {
            volumeChange();
        }
    }

    /// <summary>
    /// Every On...Event method checks for subscribers first, because raising a C# event with none
    /// attached throws a NullReferenceException.
    /// </summary>
    public void OnGameEvent(string[] data)
    {
        if (gameEvent != null)
        {
            gameEvent(data);
        }
    }
    public void OnRegistEvent(string[] data)
    {
        if (registEvent != null)
        {
            registEvent(data);
        }
    }
    public void OnQuickRegisterEvent(string[] data)
    {
        if (quickregisterEvent != null)
        {
            quickregisterEvent(data);
        }
    }
    public void OnLoginEvent(string[] data)
    {
        if (loginEvent != null)
        {
            loginEvent(data);
        }
    }
    public void OnGuideEvent(string[] data)
    {
        if (guideEvent != null)
        {
            guideEvent(data);
        }
    }
    public void OnUpgradeEvent(string[] data)
    {
        if (upgradeEvent != null)
        {
            upgradeEvent(data);
        }
    }
    public void OnpasswordEvent(string[] data)
    {
        if (passwordEvent != null)
        {
            passwordEvent(data);
        }
    }
    public void OnGetUserInfoEvent(string[] data)
    {
        if (getuserinfoEvent != null)
        {
            getuserinfoEvent(data);
        }
    }
    public void OnSkillEvent(string[] data)
    {
        if (skillEvent != null)
        {
            skillEvent(data);
        }
    }
    public void OnPropEvent(string[] data)
    {
        if (propEvent != null)
        {
            propEvent(data);
        }
    }
    public void OnRankEvent(string[] data)
    {
        if (rankEvent != null)
        {
            rankEvent(data);
        }
    }
    public void OnRoomEvent(string[] data)
    {
        if (roomEvent != null)
        {
            roomEvent(data);
        }
    }
    public void OnResultEvent(string[] data)
    {
        if (resultEvent != null)
        {
            resultEvent(data);
        }
    }
    public void OnGameCommand(string[] data)
    {
        if (gameCommand != null)
        {
            gameCommand(data);
        }
    }
    /// <summary>
    /// Runs on the socket's receive thread when the connection drops. Handlers get null instead of
    /// message fields, so they must not index into data.
    /// </summary>
    public void OnOffLineEvent()
    {
        if (offLineEvent != null)
        {
            offLineEvent(null);
        }
        // Closes the old socket, forgets the local profile and at once starts a new connection on
        // the same SocketConnection.
        SocketConnection.instance.Closed();
        instance = null;
        SocketConnection.instance.CreateConnection();
        // Toast and scene load are Unity calls, so they are queued for the main thread instead of
        // running on the receive thread; the toast is skipped in the editor.
        Loom.QueueOnMainThread(delegate()
        {
            if(!Application.isEditor)
                AndroidTool.Instance.ShowToast("与服务器断开连接，请重新登录！");
            Application.LoadLevel("test_main");
        });
        
    }
    public void OnGameStaticEvent(string[] data)
    {
        if (gameStaticEvent != null)
        {
            gameStaticEvent(data);
        }
    }
    /// <summary>
    /// Object events carry a SimpleObject instead of message fields; SocketConnection does not
    /// raise them.
    /// </summary>
    public void OnDestroyObj(SimpleObject obj)
    {
        if (destroyObj != null)
        {
            destroyObj(obj);
        }
    }
    public void OnClampEvent(SimpleObject obj)
    {
        if (onClampObj != null)
        {
            onClampObj(obj);
        }
    }
}
