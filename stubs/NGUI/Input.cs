// Replacement for NGUI's input: UICamera turns the host's taps, drags and drops into NGUI's messages, and
// UIEventListener hands them on to delegates. Written from the game's calls.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
}

public static class UICamera
{
    /// <summary>Where the last touch hit: for a drop, the surface's position.</summary>
    public static RaycastHit lastHit;

    /// <summary>Only an active object whose collider is enabled takes input.</summary>
    static bool TakesInput(GameObject go)
    {
        return go != null && go.activeInHierarchy && go.collider != null && go.collider.enabled;
    }

    public static bool Click(GameObject go)
    {
        if (!TakesInput(go)) return false;
        lastHit.point = go.transform.position;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Drag(GameObject go, Vector3 delta)
    {
        if (!TakesInput(go)) return false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        foreach (var drag in go.GetComponents<UIDragObject>())
            if (drag.enabled) drag.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Drop(GameObject item, GameObject surface)
    {
        if (!TakesInput(item) || surface == null) return false;
        lastHit.point = surface.transform.position;
        foreach (var drop in item.GetComponents<UIDragDropItem>()) drop.Drop(surface);
        return true;
    }
}
