/*
 * Popup registered as Global.tips. Show sets the text, activates the object and replays every
 * tweener on it from the start; the button hides it again.
 */
using UnityEngine;

public class TipsControl : MonoBehaviour
{
    public UILabel label;

    public GameObject button;
    private UITweener[] tws;

    private void Awake()
    {
        UIEventListener.Get(button).onClick = OnClickButton;

        Global.tips = this;
        tws = GetComponents<UITweener>();
        gameObject.SetActive(false);
        GetComponent<UIPanel>().alpha = 1;
    }

    public void Show(string tips)
    {
        label.text = tips;
        gameObject.SetActive(true);
        foreach (UITweener tw in tws)
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }
    }

    private void OnClickButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
