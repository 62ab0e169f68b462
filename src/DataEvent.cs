/// <summary>
/// Message types sent to the server. GAME is the game command (type 0) that the server passes on to
/// the other player, where SocketConnection.ReadData hands it to PlayerData.OnGameCommand.
/// </summary>
public enum DataEvent
{
    GAME = 0,
}
