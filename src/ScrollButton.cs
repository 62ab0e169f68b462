/*
 * Scrolls the linked scroll view by delta on each click of this object.
 */
using UnityEngine;

public class ScrollButton : MonoBehaviour {
    public UIScrollView scrollView;

    public float delta;

	private void  OnClick()
	{
        scrollView.Scroll(delta);
	}
}
