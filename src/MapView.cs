using UnityEngine;

/// <summary>
/// 健存地图信息
/// </summary>
public class MapView : MonoBehaviour
{
	/// <summary>
	///当前闯关进度
	/// </summary>
	public UILabel	labelNow;
	/// <summary>
	///总闯关数
	/// </summary>
	public UILabel	labelSum;
	/// <summary>
	///地图id
	/// </summary>
	public int		mapId;
	/// <summary>
	///显示地图闯关进度节点
	/// </summary>
	public GameObject progress;
	/// <summary>
	///锁定地图节点
	/// </summary>
	public GameObject locker;

	private UIPlayTween[] playTweens;
	/// <summary>
	///设置地图闯关进度
	/// </summary>
	/// <param name="now">当前闯关进度</param>
	/// <param name="sum">总闯关数</param>
	public void SetProgress(int now, int sum)
	{
		labelNow.text = now.ToString();
		labelSum.text = sum.ToString();
	}
	/// <summary>
	/// 锁定地图
	/// </summary>
	/// <param name="locked">true表示没开启 false表示已开启</param>
	public void Lock(bool locked)
	{
		// Progress and lock indicators are always shown exclusively of each other.
		progress.SetActive(!locked);
		locker.SetActive(locked);
		// Tweens are looked up once on the first Lock call and reused after.
		if(playTweens == null)
			playTweens = GetComponents<UIPlayTween>();
		// Locked maps get their tweens disabled so they cannot be played.
		foreach(UIPlayTween pt in playTweens)
			pt.enabled = !locked;
	}
}
