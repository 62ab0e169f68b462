/*
 * Static state shared across scenes: modes, selected room, map and stage, the debug flag, volume,
 * and handles filled in by Loading and TipsControl.
 */
using UnityEngine;

public class Global {
    public const int MODE_SINGLE = 0;
    public const int MODE_MULTI = 1;
    /// <summary>
    /// Reuses the values 0 and 1 of the game-mode pair, but these two apply to playerMode.
    /// </summary>
    public const int MODE_MASTER = 0;
    public const int MODE_SLAVE = 1;
    public static GameObject panelLoading;
	public static TipsControl tips;
	public static int roomId;
	
	// gameMode 0 : 闯关 , 1 : 房间对战  , 2 : 天体对战
	public static int gameMode;

	//playerMode 0 : master 玩家 , 1 : player2 或者 slave
	public static int playerMode;

	public static int mapId;
	public static int stageId;

    public static bool DEBUG = true;
	public static float volume = 1;
}
