using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void ReceiveSocketData_JoinsLinesSplitAcrossPacketsAndSplitsJoinedOnes()
    {
        Play.StopServer();
        var listener = new TcpListener(IPAddress.Parse(Constants.IP), Constants.PORT);
        listener.Start();
        var connection = new SocketConnection();
        connection.CreateConnection();
        var peer = listener.AcceptSocket();
        peer.NoDelay = true;
        var got = new List<string>();
        PlayerData.SocketEvent record = data => { lock (got) got.Add(string.Join("#", data)); };
        PlayerData.instance.rankEvent += record;
        PlayerData.instance.guideEvent += record;
        try
        {
            // One line is split inside its JSON, two lines share a packet and the last line is
            // split at a '#', so exactly three whole lines must come out.
            foreach (var part in new[] { "22#0#{\"records\"", ":[]}\n23#2#4\n23#2", "#5\n" })
            {
                peer.Send(Encoding.UTF8.GetBytes(part));
                // With NoDelay set, the pause sends each part as its own packet.
                Thread.Sleep(100);
            }
            Play.Until(() => { lock (got) return got.Count == 3; });
            Assert.Equal(new[] { "22#0#{\"records\":[]}", "23#2#4", "23#2#5" }, got);
        }
        finally
        {
            PlayerData.instance.rankEvent -= record;
            PlayerData.instance.guideEvent -= record;
            connection.AbortThread();
            connection.Closed();
            peer.Close();
            listener.Stop();
            Play.server = GameServer.Start(Constants.IP, Constants.PORT);
        }
    }

    [Fact]
    public void MultiplexingQueue_KeepsOrderAcrossSwitches()
    {
        var queue = MultiplexingQueue.GameData;
        // GameData is static, so items left over from the game or another test would shift the
        // order.
        queue.Clear();
        string value;
        queue.Enqueue("a");
        queue.Enqueue("b");
        Assert.False(queue.Dequeue(out value));
        // Trace: a and b cannot be read before the first Switch, then a is read. After the next
        // Switch, c is at the head. b, left unread, comes back together with d after a third
        // Switch.
        queue.Switch();
        Assert.True(queue.Dequeue(out value));
        Assert.Equal("a", value);
        queue.Enqueue("c");
        queue.Switch();
        queue.Enqueue("d");
        Assert.True(queue.Peek(out value));
        Assert.Equal("c", value);
        queue.Dequeue(out value);
        queue.Switch();
        var rest = new List<string>();
        while (queue.Dequeue(out value)) rest.Add(value);
        Assert.Equal(new[] { "b", "d" }, rest);
    }
}
