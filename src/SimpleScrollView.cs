/*
 * Pages its content by tweening the local position to nowIndex × padding along one axis. The arrow
 * buttons step one page at a time. FixedPos, run when a drag is released, moves at most one page
 * and snaps to it.
 */
using UnityEngine;

public class SimpleScrollView : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}
	public UIButton	scrollLeft;
	public UIButton	scrollRight;
	public int		pageCount;
	public float	padding;
	public float	nextPageThreshold;
	public Arrangement arrangement;
	
	private int	nowIndex;
	
	private TweenPosition _tp;
	
	public TweenPosition tp
	{
		get
		{
			if(_tp == null)
			{
				_tp = GetComponent<TweenPosition>();
			}
			return _tp;
		}
	}

	void Start()
	{
		if(scrollLeft != null)
		{
			EventDelegate.Add(scrollLeft.onClick, OnScroll);
		}
		if(scrollRight != null)
		{
		EventDelegate.Add(scrollRight.onClick, OnScroll);
		}
	}
	
	/// <summary>
	/// 整理滑动组建定位
	/// </summary>
	public void FixedPos()
	{
		tp.from = transform.localPosition;
		if(arrangement == Arrangement.Horizontal)
		{
			// Example: with padding -500, threshold 100, nowIndex 1 and x at -350, the offset is
			// 150, so nowIndex drops to 0 and the tween heads to 0.
			if(tp.from.x - (nowIndex*padding) > nextPageThreshold)
			{
				nowIndex--;
			}
			else if(tp.from.x - (nowIndex*padding) < -nextPageThreshold)
			{
				nowIndex++;
			}
		}
		else
		{
			if(tp.from.y - (nowIndex*padding) > nextPageThreshold)
			{
				nowIndex--;
			}
			else if(tp.from.y - (nowIndex*padding) < -nextPageThreshold)
			{
				nowIndex++;
			}
		}
		// Keeps the page within 0 to pageCount - 1 before the tween target is built.
		nowIndex = Mathf.Clamp(nowIndex, 0, pageCount-1);
        tp.to = arrangement == Arrangement.Horizontal ? new Vector3(nowIndex * padding, 0, 0) : new Vector3(0, nowIndex * padding, 0);
		tp.ResetToBeginning();
		tp.PlayForward();
		ShowScrollButton();
	}
	
	private void OnScroll()
	{
		tp.from = transform.localPosition;
		if(UIButton.current == scrollLeft)
		{
			nowIndex--;
			nowIndex = Mathf.Clamp(nowIndex, 0, pageCount-1);
		}
		else if(UIButton.current == scrollRight)
		{
			nowIndex++;
			nowIndex = Mathf.Clamp(nowIndex, 0, pageCount-1);
		}
        tp.to = arrangement == Arrangement.Horizontal ? new Vector3(nowIndex * padding, 0, 0) : new Vector3(0, nowIndex * padding, 0);
		tp.ResetToBeginning();
		tp.PlayForward();
		ShowScrollButton();
	}
	
	private void ShowScrollButton()
	{
		if(scrollRight != null)
		{
			// Each arrow is hidden on the page it cannot move past.
			scrollRight.gameObject.SetActive(nowIndex != (pageCount -1));
		}
		if(scrollLeft != null)
		{
			scrollLeft.gameObject.SetActive(nowIndex != 0);
		}
	}
}
