// Replacement for NGUI's widgets, written from the game's calls: plain data, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public float alpha = 1;
    public int height = 100;

    /// <summary>Stretches the widget over the target; there is no layout here, so nothing changes.</summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top) { }

    /// <summary>Sizes to the sprite; there is no atlas, so nothing changes.</summary>
    public void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public float fillAmount = 1;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1;
    public int depth;
}

public class UIInput : MonoBehaviour
{
    [SerializeField] string text = string.Empty;

    public string value
    {
        get { return text; }
        set { text = value ?? string.Empty; }
    }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float sliderValue = 1;

    /// <summary>A change runs onChange.</summary>
    public float value
    {
        get { return sliderValue; }
        set
        {
            value = Mathf.Clamp01(value);
            if (sliderValue == value) return;
            sliderValue = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIImageButton : MonoBehaviour
{
    /// <summary>Turns the collider, and so the input, on or off.</summary>
    public bool isEnabled
    {
        get { return collider != null && collider.enabled; }
        set { if (collider != null) collider.enabled = value; }
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200;
    public float cellHeight = 200;
    public int maxPerLine;

    /// <summary>Lays the active children out in cells, in the order of their names.</summary>
    public void Reposition()
    {
        var list = new List<Transform>();
        foreach (Transform child in transform) if (child.gameObject.activeSelf) list.Add(child);
        list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < list.Count; i++)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, 0);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>Moves the content sideways by the delta.</summary>
    public void Scroll(float delta) { transform.localPosition += new Vector3(delta, 0, 0); }
}

public class UIDragObject : MonoBehaviour
{
    public Transform target;

    void OnDrag(Vector3 delta)
    {
        if (target != null) target.localPosition += delta;
    }
}

public class UIDragDropItem : MonoBehaviour
{
    protected virtual void OnDragDropStart() { }
    protected virtual void OnDragDropRelease(GameObject surface) { }

    internal void Drop(GameObject surface)
    {
        OnDragDropStart();
        OnDragDropRelease(surface);
    }
}

public class UIPlayTween : MonoBehaviour { }

/// <summary>Shows the frames namePrefix1, namePrefix2, … on its sprite while enabled.</summary>
public class UISpriteAnimation : MonoBehaviour
{
    public string namePrefix = string.Empty;
    public int framesPerSecond = 10;
    public int frames = 4;
    [SerializeField] float time;

    public void Reset() { time = 0; Show(); }

    void Update()
    {
        time += RealTime.deltaTime;
        Show();
    }

    void Show()
    {
        var sprite = GetComponent<UISprite>();
        if (sprite != null) sprite.spriteName = namePrefix + (1 + (int)(time * framesPerSecond) % frames);
    }
}

public static class NGUITools
{
    /// <summary>An instance of the prefab under the parent, its local transform reset.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

public static class RealTime
{
    public static float deltaTime { get { return Engine.step; } }
}
