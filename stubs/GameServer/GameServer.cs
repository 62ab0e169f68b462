// Stand-in for the game's server: a plain in-memory TCP server speaking the game's line protocol
// (requests "type#field#...#\r\n", answers "type#field...\n"). Nothing is kept after it stops.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

public class GameServer
{
    class Account
    {
        public int id;
        public string user;
        public string md5;
        public string nickname;
        public int level = 1;
        public int coin;
        public int money;
        public int avatar;
        public int guideStep;
        public int games;
        public int wins;

        public int rate { get { return games == 0 ? 0 : wins * 100 / games; } }
    }

    class Client
    {
        public int num;
        public Socket socket;
        public bool closed;
        public Account account;
        public Room room;
    }

    class Room
    {
        public int id;
        public Client[] players = new Client[2];     // slot 0 is the "m" side (playerMode 0), slot 1 the "s" side
        public Account[] sides = new Account[2];     // the accounts that were paired, kept after a player leaves
        public bool[] ready = new bool[2];
        public bool paired;                          // a second player came; no one else may join
        public bool resultDone;                      // the game's first result was counted
        public int stageNo;
    }

    readonly object sync = new object();
    readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    readonly List<Client> clients = new List<Client>();
    readonly List<Room> rooms = new List<Room>();
    readonly System.Random random = new System.Random();
    int nextAccountId = 1;
    int nextRoomId = 1;
    int nextClientNum = 1;
    TcpListener listener;
    bool stopped;

    /// <summary>The port listened on (useful when started on port 0).</summary>
    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static void Main(string[] args)
    {
        string address = args.Length > 0 ? args[0] : "127.0.0.1";
        int port = args.Length > 1 ? int.Parse(args[1]) : 8005;
        GameServer server = Start(address, port);
        Console.WriteLine("listening on " + address + ":" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    public static GameServer Start(string address, int port)
    {
        GameServer server = new GameServer();
        server.listener = new TcpListener(IPAddress.Parse(address), port);
        server.listener.Start();
        Thread thread = new Thread(server.AcceptLoop);
        thread.IsBackground = true;
        thread.Start();
        return server;
    }

    public void Stop()
    {
        List<Client> all;
        lock (sync)
        {
            stopped = true;
            all = new List<Client>(clients);
        }
        listener.Stop();
        foreach (Client c in all)
        {
            try { c.socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            c.socket.Close();
        }
    }

    void AcceptLoop()
    {
        while (true)
        {
            Socket socket;
            try
            {
                socket = listener.AcceptSocket();
            }
            catch (Exception)
            {
                return;     // the listener was stopped
            }
            socket.NoDelay = true;  // each answer goes out at once, not held back for the last one's ack
            Client c = new Client();
            c.socket = socket;
            lock (sync)
            {
                if (stopped)
                {
                    socket.Close();
                    return;
                }
                c.num = nextClientNum++;
                clients.Add(c);
                Console.WriteLine("connect " + c.num + " from " + socket.RemoteEndPoint);
            }
            Thread thread = new Thread(() => ReceiveLoop(c));
            thread.IsBackground = true;
            thread.Start();
        }
    }

    void ReceiveLoop(Client c)
    {
        Decoder decoder = Encoding.UTF8.GetDecoder();
        StringBuilder buffer = new StringBuilder();
        byte[] data = new byte[1024];
        char[] chars = new char[1024];
        while (true)
        {
            int len;
            try
            {
                len = c.socket.Receive(data);
            }
            catch (Exception)
            {
                len = 0;
            }
            if (len <= 0)
                break;
            int count = decoder.GetChars(data, 0, len, chars, 0);
            buffer.Append(chars, 0, count);
            string text = buffer.ToString();
            int end;
            while ((end = text.IndexOf('\n')) >= 0)
            {
                string line = text.Substring(0, end).TrimEnd('\r');
                text = text.Substring(end + 1);
                if (line.Length > 0)
                {
                    lock (sync)
                    {
                        Handle(c, line);
                    }
                }
            }
            buffer.Clear();
            buffer.Append(text);
        }
        lock (sync)
        {
            Console.WriteLine("disconnect " + c.num + (c.account != null ? " " + c.account.user : ""));
            c.closed = true;
            LeaveRoom(c);
            c.account = null;
            clients.Remove(c);
        }
        c.socket.Close();
    }

    void Send(Client c, string line)
    {
        if (c == null || c.closed)
            return;
        try
        {
            c.socket.Send(Encoding.UTF8.GetBytes(line + "\n"));
        }
        catch (Exception)
        {
            // the receive loop notices the dropped connection
        }
    }

    static string Field(string[] f, int i)
    {
        return i < f.Length ? f[i] : "";
    }

    static int ToInt(string s, int fallback)
    {
        int n;
        return int.TryParse(s, out n) ? n : fallback;
    }

    // Called with the lock held.
    void Handle(Client c, string line)
    {
        string[] f = line.Split('#');
        string type = f[0];
        if ((type == "1" || type == "2" || type == "15" || type == "18") && f.Length > 2)
            Console.WriteLine("recv " + f[0] + "#" + f[1] + "#***");
        else
            Console.WriteLine("recv " + line);

        Account me = c.account;
        switch (type)
        {
            case "18":
                {
                    string user;
                    do
                    {
                        user = "user" + random.Next(100000, 1000000);
                    } while (accounts.ContainsKey(user));
                    string password = "";
                    const string letters = "abcdefghijkmnpqrstuvwxyz23456789";
                    for (int i = 0; i < 8; i++)
                        password += letters[random.Next(letters.Length)];
                    Send(c, "18#0#" + user + "#" + password);
                    break;
                }
            case "1":
                {
                    string user = Field(f, 1).Trim();
                    if (user == "")
                        Send(c, "1#2");
                    else if (accounts.ContainsKey(user))
                        Send(c, "1#1");
                    else
                    {
                        Account a = new Account();
                        a.id = nextAccountId++;
                        a.user = user;
                        a.md5 = Field(f, 2);
                        a.nickname = Field(f, 3) != "" ? Field(f, 3) : user;
                        a.avatar = ToInt(Field(f, 4), 0);
                        accounts[user] = a;
                        Send(c, "1#0");
                    }
                    break;
                }
            case "2":
                {
                    Account a;
                    if (!accounts.TryGetValue(Field(f, 1), out a))
                        Send(c, "2#3");
                    else if (a.md5 != Field(f, 2))
                        Send(c, "2#2");
                    else if (clients.Any(o => o != c && !o.closed && o.account == a))
                        Send(c, "2#1");
                    else
                    {
                        c.account = a;
                        Send(c, "2#0#" + a.id);
                    }
                    break;
                }
            case "3":
                if (Field(f, 1) == "1")
                {
                    if (me == null)
                        Send(c, "3#1#1");
                    else
                        Send(c, "3#1#0#" + me.nickname + "#" + me.level + "#" + me.money + "#" + me.coin + "#" + me.avatar);
                }
                else if (Field(f, 1) == "0" && me != null)
                {
                    string nickname = Field(f, 2).Trim();
                    if (nickname == "" || accounts.Values.Any(a => a != me && a.nickname == nickname))
                        Send(c, "3#0#1");
                    else
                    {
                        me.nickname = nickname;
                        me.avatar = ToInt(Field(f, 3), me.avatar);
                        Send(c, "3#0#0");
                    }
                }
                break;
            case "15":
                if (Field(f, 1) == "1")
                {
                    if (me == null || me.md5 != Field(f, 3))
                        Send(c, "15#1#1");
                    else
                    {
                        me.md5 = Field(f, 2);
                        Send(c, "15#1#0");
                    }
                }
                break;
            case "22":
                {
                    int index = ToInt(Field(f, 1), -1);
                    if (index < 0 || index > 2)
                        break;
                    IEnumerable<Account> list = accounts.Values.OrderBy(a => a.id);
                    if (index == 0)
                        list = list.OrderByDescending(a => a.level);
                    else if (index == 1)
                        list = list.OrderByDescending(a => a.wins);
                    else
                        list = list.OrderByDescending(a => a.rate).ThenByDescending(a => a.wins);
                    JsonData records = new JsonData();
                    records.SetJsonType(JsonType.Array);
                    foreach (Account a in list)
                    {
                        JsonData r = new JsonData();
                        r["Uid"] = a.id;
                        r["Name"] = a.nickname;
                        r["Level"] = a.level;
                        r["Win"] = a.wins;
                        r["Rate"] = a.rate;
                        records.Add(r);
                    }
                    JsonData root = new JsonData();
                    root["records"] = records;
                    Send(c, "22#" + index + "#" + root.ToJson());
                    break;
                }
            case "23":
                if (me == null)
                    break;
                if (Field(f, 1) == "2")
                    Send(c, "23#2#" + me.guideStep);
                else if (Field(f, 1) == "1")
                    me.guideStep = ToInt(Field(f, 2), me.guideStep);
                else if (Field(f, 1) == "0")
                {
                    me.coin += ToInt(Field(f, 2), 0);
                    me.money += ToInt(Field(f, 3), 0);
                    Send(c, "23#0");
                }
                break;
            case "10":
                if (Field(f, 1) == "0" && me != null)
                    JoinRoom(c);
                else if (Field(f, 1) == "2")
                    LeaveRoom(c);
                else if (Field(f, 1) == "3" && c.room != null)
                {
                    Room room = c.room;
                    room.ready[Array.IndexOf(room.players, c)] = true;
                    if (room.players[0] != null && room.players[1] != null && room.ready[0] && room.ready[1])
                    {
                        room.ready[0] = room.ready[1] = false;
                        Send(room.players[0], "10#4");
                        Send(room.players[1], "10#4");
                    }
                }
                break;
            case "0":
                if (c.room != null)
                    Send(c.room.players[c.room.players[0] == c ? 1 : 0], line);
                break;
            case "14":
                if (Field(f, 1) == "0" && c.room != null && c.room.paired && !c.room.resultDone)
                    GameResult(c.room, ToInt(Field(f, 2), 0), ToInt(Field(f, 3), 0));
                break;
        }
    }

    // A client already in a room leaves it first. It then joins a room where one player waits, or opens a new one.
    void JoinRoom(Client c)
    {
        LeaveRoom(c);
        Room room = rooms.FirstOrDefault(r => !r.paired && r.players[0] != null && r.players[1] == null);
        if (room == null)
        {
            room = new Room();
            room.id = nextRoomId++;
            room.players[0] = c;
            c.room = room;
            rooms.Add(room);
            Send(c, "10#0#0#" + room.id + "#0");
            return;
        }
        room.players[1] = c;
        room.paired = true;
        room.sides[0] = room.players[0].account;
        room.sides[1] = c.account;
        room.stageNo = random.Next(1, 11);
        c.room = room;
        Send(c, "10#0#0#" + room.id + "#1");
        Send(room.players[0], OtherInfo(room.sides[1], room.stageNo));
        Send(room.players[1], OtherInfo(room.sides[0], room.stageNo));
    }

    static string OtherInfo(Account other, int stageNo)
    {
        return "10#1#" + other.id + "#" + other.level + "#" + other.avatar + "#" + other.nickname + "#" + stageNo + "#{\"records\":[]}";
    }

    void LeaveRoom(Client c)
    {
        Room room = c.room;
        if (room == null)
            return;
        string leave = "10#6#" + (c.account != null ? c.account.id : 0);
        Send(room.players[0], leave);
        Send(room.players[1], leave);
        int slot = Array.IndexOf(room.players, c);
        room.players[slot] = null;
        room.ready[slot] = false;
        c.room = null;
        if (room.players[0] == null && room.players[1] == null)
            rooms.Remove(room);
    }

    // Coins are score / 10 for each side; the higher score wins, a draw gives no win.
    void GameResult(Room room, int mScore, int sScore)
    {
        room.resultDone = true;
        int mCoin = mScore / 10;
        int sCoin = sScore / 10;
        Account m = room.sides[0];
        Account s = room.sides[1];
        m.games++;
        s.games++;
        if (mScore > sScore)
            m.wins++;
        else if (sScore > mScore)
            s.wins++;
        m.coin += mCoin;
        s.coin += sCoin;
        Send(room.players[0], "14#0#" + mCoin + "#" + sCoin);
        Send(room.players[1], "14#0#" + mCoin + "#" + sCoin);
    }
}
