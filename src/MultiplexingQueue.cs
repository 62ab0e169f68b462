/*
 * Double-buffered string queue with three shared instances: Instance, GameData and Announce.
 * Producers Enqueue into the write queue under the lock. The reader calls Switch to swap the two
 * queues, then drains the read side with Dequeue or Peek, which return false and null once it is
 * empty. Only Enqueue, Switch and Clear take the lock.
 */
using System.Collections.Generic;

/// <summary>
/// 读写分离线程安全，但仅适用于当前工程的工作方式，使用是注意范围
/// </summary>
public class MultiplexingQueue
{
    Queue<string> read;
    Queue<string> write;
    private object sync;

    private static MultiplexingQueue _instance;

    private static MultiplexingQueue _gameData;

    private static MultiplexingQueue _announce;

    public static MultiplexingQueue Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MultiplexingQueue();
            }
            return _instance;
        }
    }

    public static MultiplexingQueue GameData
    {
        get
        {
            if (_gameData == null)
            {
                _gameData = new MultiplexingQueue();
            }
            return _gameData;
        }
    }

    public static MultiplexingQueue Announce
    {
        get
        {
            if (_announce == null)
            {
                _announce = new MultiplexingQueue();
            }
            return _announce;
        }
    }


    /// <summary>
    /// Private, so the three static properties hold the only instances.
    /// </summary>
    private MultiplexingQueue()
    {
        sync = new object();
        read = new Queue<string>();
        write = new Queue<string>();
    }

    public void Enqueue(string value)
    {
        lock (sync)
        {
            write.Enqueue(value);
        }
    }

    public bool Dequeue(out string value)
    {
        if (read.Count > 0)
        {
            value = read.Dequeue();
            return true;
        }
        else
        {
            value = null;
            return false;
        }
    }

    public bool Peek(out string item)
    {
        if (read.Count > 0)
        {
            item = read.Peek();
            return true;
        }
        else
        {
            item = null;
            return false;
        }
    }

    /// <summary>
    /// Unread items move to the write side and come out after the following Switch, ahead of
    /// anything enqueued after them. For example, with "b" left unread and "c" pending, this Switch
    /// yields "c" and the next one yields "b".
    /// </summary>
    public void Switch()
    {
        lock (sync)
        {
            Queue<string> swap = write;
            write = read;
            read = swap;
        }
    }

    public int ReadCount
    {
        get { return read.Count; }
    }

    public int WriteCount
    {
        get { return write.Count; }
    }

    /// <summary>
    /// Drops both pending and unread items under the lock.
    /// </summary>
    public void Clear()
    {
        lock (sync)
        {
            while (read.Count > 0)
            {
                read.Dequeue();
            }
            while (write.Count > 0)
            {
                write.Dequeue();
            }
        }
    }

}
