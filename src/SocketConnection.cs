/*
 * Keeps the single TCP connection to the server: CreateConnection connects asynchronously, and on
 * success a background thread loops in ReceiveSocketData. Received bytes are decoded as UTF-8 and
 * cut into '\n'-terminated lines, with tmpbuilder holding an unfinished one, and each line goes
 * through MultiplexingQueue to ReadData, which splits it on '#' and calls the PlayerData.instance
 * event for its leading type. Handlers therefore run on the receive thread. SendData writes
 * "type#data#" plus CRLF on the caller's thread, and a drop ends the loop through
 * PlayerData.OnOffLineEvent, which reconnects.
 */
#define DEBUG
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Security.Cryptography;

public class SocketConnection
{
    private const bool DEBUG = true;

    private static SocketConnection _instance;
    public static SocketConnection instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SocketConnection();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Shuts down both directions only on a connected socket, closes it either way and clears
    /// mSocket, so isConnection then returns false.
    /// </summary>
    public void Closed()
    {
        if (mSocket != null && mSocket.Connected)
        {
            mSocket.Shutdown(SocketShutdown.Both);
            mSocket.Close();
        }
        else if (mSocket != null)
            mSocket.Close();
        mSocket = null;
    }

    public void AbortThread()
    {
        if (thread != null && thread.IsAlive)
        {
            thread.Abort();
        }
    }

    Thread thread;

    private Socket mSocket;

    /// <summary>
    /// Captured once when this object is built; offline notices go to this object even after
    /// PlayerData.instance is replaced, while ReadData uses the current instance.
    /// </summary>
    public PlayerData mPlayer = PlayerData.instance;

    /// <summary>
    /// One args object is reused for every connect; Register also subscribes to its Completed
    /// event.
    /// </summary>
    public SocketAsyncEventArgs asyncEvent = new SocketAsyncEventArgs();

    /// <summary>
    /// Holds the text after the last '\n' of a receive until the rest of that line arrives.
    /// </summary>
    StringBuilder tmpbuilder = new StringBuilder();
    // Keeps a character's first bytes when a receive ends inside it.
    Decoder decoder = Encoding.UTF8.GetDecoder();

    public void CreateConnection()
    {
        mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            IPAddress remoteIP = IPAddress.Parse(Constants.IP);
            IPEndPoint remoteEndPoint = new IPEndPoint(remoteIP, Constants.PORT);
            asyncEvent.RemoteEndPoint = remoteEndPoint;
            // Removing before adding keeps a single ConnectAsyncCompleted subscription when
            // CreateConnection runs again after a disconnect.
            asyncEvent.Completed -= ConnectAsyncCompleted;
            asyncEvent.Completed += ConnectAsyncCompleted;
            mSocket.ConnectAsync(asyncEvent);
        }
        catch (Exception e)
        {
            MonoBehaviour.print(e.ToString());
        }
    }

    void ConnectAsyncCompleted(object o, SocketAsyncEventArgs e)
    {
        Debug.Log("SocketConnection:" + e.SocketError);
        if (e.SocketError == SocketError.Success)
        {
            thread = new Thread(ReceiveSocketData);
            thread.Start();
        }
    }

    public bool isConnection()
    {
        if (mSocket == null)
            return false;
        return mSocket.Connected;
    }

    public void ReceiveSocketData()
    {
        while (true)
        {
            // A socket no longer connected, a zero-length receive and a SocketException all end
            // the loop the same way: close, raise the offline event and leave this thread.
            if (!mSocket.Connected)
            {
                Debug.Log("Connection offline! Socket not Connected");
                mSocket.Close();
                mPlayer.OnOffLineEvent();
                break;
            }
            try
            {
                byte[] data = new byte[1024];
                //接收数据
                int len = mSocket.Receive(data);
                if (len <= 0)
                {
                    mSocket.Close();
                    Debug.Log("Connection offline! len==0");
                    mPlayer.OnOffLineEvent();
                    break;
                }
                char[] chars = new char[decoder.GetCharCount(data, 0, len)];
                string datarec = new string(chars, 0, decoder.GetChars(data, 0, len, chars, 0));
				Debug.Log("ReceiveSocketData==" + len + " bytes");
                // Example: with tmpbuilder empty, "2#0#7\n3#1" splits into "2#0#7" and "3#1"; the
                // loop dispatches the first and tmpbuilder keeps "3#1". If "#0\n" comes next, it
                // splits into "#0" and "", the joined "3#1#0" is dispatched and nothing is
                // carried.
                string[] subdatas = datarec.Split('\n');
                var lastLen = subdatas[subdatas.Length -1].Length;
                var i = 0;
                if (tmpbuilder.Length > 0)
                {
                    tmpbuilder.Append(subdatas[0]);
                    if (lastLen != 0)
                    {
                        // With no '\n' in this chunk the whole text just extends the carried line,
                        // and the loop below runs zero times.
                        if (subdatas.Length > 1)
                        {
                            MultiplexingQueue.Instance.Enqueue(tmpbuilder.ToString());
                            ReadData();
                            tmpbuilder.Remove(0, tmpbuilder.Length);
                            // Starting at 1 skips the first piece, which was just dispatched as
                            // part of the joined line.
                            i = 1;
                            tmpbuilder.Append(subdatas[subdatas.Length - 1]);
                        }
                    }
                    else
                    {
                        MultiplexingQueue.Instance.Enqueue(tmpbuilder.ToString());
                        ReadData();
                        tmpbuilder.Remove(0, tmpbuilder.Length);
                        i = 1;
                    }
                }
                else if(lastLen != 0)
                {
                    tmpbuilder.Append(subdatas[subdatas.Length - 1]);
                }

                // The last piece is not dispatched here: it is either empty because the chunk
                // ended in '\n' or was carried in tmpbuilder.
                for (; i < subdatas.Length -1; i ++)
                {
                    MultiplexingQueue.Instance.Enqueue(subdatas[i]);
                    ReadData();
                }
            }
            catch (Exception e)
            {
                if (e is SocketException)
                {
                    Debug.Log("Connection offline!" + e.StackTrace);
                    mSocket.Close();
                    mPlayer.OnOffLineEvent();
                    break;
                }
                // Other exceptions, such as a parse failure in ReadData or a handler, are rethrown
                // on the main thread so Unity reports them, and the loop goes on with the next
                // receive.
                Loom.QueueOnMainThread(() =>
                {
                    throw e;
                });
            }
        }
    }

    /// <summary>
    /// Sends nothing when not connected. Example: SendData(10, "0") writes "10#0#" plus CRLF, and
    /// SendData(18, null) writes "18#" plus CRLF.
    /// </summary>
    public void SendData(int type, string data)
    {
        if (!isConnection())
            return;

        string buf = data == null ? type + "#\r\n" : type + "#" + data + "#\r\n";
        mSocket.Send(Encoding.UTF8.GetBytes(buf));
        // The log hides the payload of types 1 and 2, which carry the password hash.
        Debug.Log("Send = " + (type == 1 || type == 2 ? type + "#***" : buf));
    }

    /// <summary>
    /// Called once after each Enqueue and takes out at most one line; when the read side is empty
    /// it calls Switch first and checks again.
    /// </summary>
    private void ReadData()
    {
        if(MultiplexingQueue.Instance.ReadCount <= 0)
        {
            MultiplexingQueue.Instance.Switch();
        }

        if(MultiplexingQueue.Instance.ReadCount > 0)
        {
            string datarec;
            MultiplexingQueue.Instance.Dequeue(out datarec);
            string[] t = datarec.Split('#');
            // Type-18 lines are logged without fields because the quick-register reply carries a
            // password.
            Debug.Log("readData data=" + (t[0] == "18" ? t[0] + "#***" : datarec));
            
            // int.Parse throws on a non-numeric type, which lands in the receive loop's catch;
            // types without a case are dropped.
            switch (int.Parse(t[0]))
            {
                case 0:
                    PlayerData.instance.OnGameCommand(t);
                    break;
                case 1:
                    PlayerData.instance.OnRegistEvent(t);
                    break;
                case 2:
                    PlayerData.instance.OnLoginEvent(t);
                    break;
                case 3:
                    PlayerData.instance.OnGetUserInfoEvent(t);
                    break;
                case 5:
                    PlayerData.instance.OnUpgradeEvent(t);
                    break;
                case 7:
                    PlayerData.instance.OnPropEvent(t);
                    break;
                case 10:
                    PlayerData.instance.OnRoomEvent(t);
                    break;
                case 14:
                    PlayerData.instance.OnResultEvent(t);
                    break;
                case 15:
                    PlayerData.instance.OnpasswordEvent(t);
                    break;
                case 18:
                    PlayerData.instance.OnQuickRegisterEvent(t);
                    break;
                case 20:
                    PlayerData.instance.OnGameStaticEvent(t);
                    break;
                case 21:
                    PlayerData.instance.OnSkillEvent(t);
                    break;
                case 22:
                    PlayerData.instance.OnRankEvent(t);
                    break;
                case 23:
                    PlayerData.instance.OnGuideEvent(t);
                    break;
            }
        }
    }

    /// <summary>
    /// Puts '#' before every element: ["a","b"] gives "#a#b", and an empty array gives an empty
    /// string.
    /// </summary>
    public static string Join(string[] data)
    {
        string re = string.Empty;
        for (var i = 0; i < data.Length; i++)
        {
            re = re + "#" + data[i];
        }
        return re;
    }

    /// <summary>
    /// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters; Register sends and saves
    /// passwords in this form.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        MD5 md5Hash = new MD5CryptoServiceProvider();
        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }
}
