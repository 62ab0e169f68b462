/// <summary>
/// Shared constants: the server address and port, on-screen Chinese texts, sound and PlayerPrefs
/// keys, background texture paths, guide texts and tables of prompt messages read by index.
/// </summary>
public static class Constants
{
    public const string VERSION = "1.0.0";

	// The setting GAME_SERVER_IP points the game at another server, such as 127.0.0.1.
	public static readonly string IP = System.Environment.GetEnvironmentVariable("GAME_SERVER_IP") ?? "203.0.113.10";
	public const int PORT = 8005;
	public const string START = "开始";
	public const string DRAW_GAME = "平局";
	public const string PLAYER1 = "玩家1";
	public const string PLAYER2 = "玩家2";
	public const string UNLOCK_NEED = "解锁此关卡需要";
	public const string STAR_COUNT = "颗星";
	public const string STRENGTH = "增强力量";
	public const string FREEZE = "眩晕";

	public const string OFFLINE = "与服务器断开连接，请重新登录！";

    public static string[] AVATARS = new[] { "人物1", "人物2" };

    /// <summary>
    /// title and explain are parallel arrays of three entries. Each index pairs a ranking's name
    /// with its description, so both arrays must keep the same length and order.
    /// </summary>
    public static string[] title = new[] { "等级", "胜场", "胜率" };
    public static string[] explain = new[]
	                                      {
		                                      "等级排行榜，根据玩家等级进行排行，等级相同则按升级的时间排行（越早排名越高）。",
		                                      "胜场排行榜，根据玩家游戏获胜的场数进行排行，胜场相同则按先获得该胜场数的时间排行（越早排名越高）。",
		                                      "胜率排行榜，根据玩家胜率进行排行，胜率相同则按胜利场数进行排行（胜场越多排名越高）。"
	                                      };

    /// <summary>
    /// Sound keys; SkillButton passes KEY_MUSIC_TOUMAOJINXING to MediaPlayer.Instace.PlaySound when
    /// skill 6 fires.
    /// </summary>
    public const string KEY_MUSIC_ANGRY = "angry";
    public const string KEY_MUSIC_BOOM = "boom";
    public const string KEY_MUSIC_CATCH = "catch";
    public const string KEY_MUSIC_DIAMOND = "diamond";
    public const string KEY_MUSIC_GUOGUAN = "guoguan";
    public const string KEY_MUSIC_LOGIN = "login";
    public const string KEY_MUSIC_SHIBAI = "shibai";
    public const string KEY_MUSIC_TOUMAOJINXING = "toumaojinxing";
    public const string KEY_MUSIC_COUNT = "count";
    public const string KEY_MUSIC_CHUANGGUAN = "chuangguan";
    public const string KEY_MUSIC_TIANTI = "tianti";

    /// <summary>
    /// PlayerPrefs key under which ApplicationHandler saves Global.volume on quit.
    /// </summary>
    public const string KEY_PRE_VOLUME = "volume";

    /// <summary>
    /// Five texture paths, so any index used into this array must stay within 0 to 4.
    /// </summary>
    public static string[] mapNames = new string[] { "Textures/bg1", "Textures/bg2", "Textures/bg3", "Textures/bg4", "Textures/bg5" };
    public const string KEY_PRE_GUIDE_STATE = "guide_state";
    public const string KEY_MAP_LOCK = "key_map_lock_";

	/// <summary>
	/// The prompt tables are read by position. Inserting or reordering an entry shifts the message
	/// shown for every later index.
	/// </summary>
	public static string[] register_prompt_label = new string[]{"密码不一致",
		"快速注册失败",
		"注册失败，用户名已经存在",
		"注册失败，不可注册",
	};

	public static string[] login_prompt_label = new string[]{"用户名,密码不能为空",
		"用户已登录",
		"密码错误",
		"用户名不存在",
	};

	public static string[] nickname_prompt_label = new string[]{"昵称不能为空",
		"该昵称太受欢迎了,请重新输入另一个昵称吧O(∩_∩)O！",
	};
	public static string[] chapterControl_promp_Label2 = new string[]{"恭喜您!人物满级啦~",
		"升级成功",
		"升级失败",
	};
	public static string[] chapterControl_promp_Label3 = new string[]{"确认密码不一致,请确认",
		"请输入密码",
		"修改密码成功",
		"系统繁忙，修改密码失败!",
	};
    
    public const string TEST_ACCOUNT = "test_account";
    public const string TEST_PWD = "TEST_PASSWORD_HASH_PLACEHOLDER";

    /// <summary>
    /// The \n sequences in the guide texts break the message into separate lines when shown.
    /// </summary>
    public const string GUIDE_WELCOME =
            "欢迎来到星际矿工的世界~\n首次进入游戏请先进行新手教程~\n完成新手教程将会获得丰富奖励哦~";

    public const string GUIDE_SINGER = "先进行一次单人游戏吧~\n点击这里进入闯关模式~！";
    public const string GUIDE_MAP = "通过滑动屏幕就可以选择不同的地图~\n现在让我们先尝试下冰原地带关卡~";
    public const string GUIDE_STAGE = "选择第一关\n进行游戏";
	public const string GUIDE_SCREEN = "点击屏幕就可以释放钩子抓取物品了哦";
    public const string GUIDE_BACK_TO_MAIN = "返回游戏主界面";
	public const string GUIDE_PRICE_1 = "恭喜你完成了第一次游戏~！\n获得了1000金币奖励~！";
}
