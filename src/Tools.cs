/*
 * Extension methods for Unity and NGUI objects. They parse a hex colour into a Color variable,
 * switch a GameObject and all its descendants on or off, and read or replace one axis of a
 * Transform's world position. Others set a button's state colours to white and send analytics
 * events for button clicks.
 */
using System.Globalization;
using UnityEngine;


public static class Tools  // Extension Class
{
    /// <summary>
    /// The colour is set on the caller's variable. The hex must have at least six digits after
    /// removing "#", e.g. "#FF8000" gives 255, 128, 0.
    /// </summary>
    public static void HexToColor(this ref Color c, string hex)
    {
        hex = hex.Replace("#", string.Empty);
        // Each pair is read from a fixed offset, so extra digits such as the alpha pair in
        // FF8000CC are ignored and alpha is always 1; non-hex digits throw FormatException.
        int r = int.Parse(hex.Substring(0, 2), NumberStyles.AllowHexSpecifier);
        int g = int.Parse(hex.Substring(2, 2), NumberStyles.AllowHexSpecifier);
        int b = int.Parse(hex.Substring(4, 2), NumberStyles.AllowHexSpecifier);
        c = new Color(r / 255f, g / 255f, b / 255f, 1f);
    }
    public static void SetActiveWithChildren(this GameObject obj, bool state)
    {
        // Sets the object first, then recurses depth-first into every child, so every descendant
        // ends in the same state whatever it was before.
        if (state)
        {
            obj.SetActive(true);
            if (obj.transform.childCount != 0)
                foreach (Transform item in obj.transform)
                    item.gameObject.SetActiveWithChildren(true);
        }
        else
        {
            obj.SetActive(false);
            if (obj.transform.childCount != 0)
                foreach (Transform item in obj.transform)
                    item.gameObject.SetActiveWithChildren(false);
        }
    }
    public static void SetPositionX(this Transform t, float newX)
    {
        // position returns a copy, so one axis is changed by assigning a whole new world-space
        // Vector3.
        t.position = new Vector3(newX, t.position.y, t.position.z);
    }
    public static void SetPositionY(this Transform t, float newY)
    {
        t.position = new Vector3(t.position.x, newY, t.position.z);
    }
    public static void SetPositionZ(this Transform t, float newZ)
    {
        t.position = new Vector3(t.position.x, t.position.y, newZ);
    }
    public static float GetPositionX(this Transform t)
    {
        return t.position.x;
    }
    public static float GetPositionY(this Transform t)
    {
        return t.position.y;
    }
    public static float GetPositionZ(this Transform t)
    {
        return t.position.z;
    }
    public static void ResetColorParametrs(this UIButton b)
    {
        b.defaultColor = Color.white;
        b.hover = Color.white;
        b.pressed = Color.white;
        b.disabledColor = Color.white;
    }

    public static void AMAnaliticsListenOnClickEvent(this UIButton b, string name)
    {
        // Each call adds another handler to onClick, so calling it twice for the same button sends
        // two events per click.
        EventDelegate.Add(b.onClick, () =>
        {
            AMAnalytics.EventManager.ButtonClick(name);
        });
    }

    public static void AMAnaliticsListenInAppEnterEvent(this UIButton b)
    {
        // Sends the shop click event at the moment this method is called.
        AMAnalytics.EventManager.InappShopButtonClick();
    }
}
