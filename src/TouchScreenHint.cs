using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a tap leads, for touch screens with no pointer to hover: the cursor of a portal shows over
/// it for a while, and while it shows the portal's userInfo["cursorShowed"] is true, so that the
/// next tap on it goes through (Scene.GoToLevel).
/// </summary>
public class TouchScreenHint
{
    const string c_cursorName = "navigation_cursor";
    const float c_showTime = 2f;

    /// <summary>
    /// No cursor shows lower than this, so a finger at the screen's edge does not cover it.
    /// </summary>
    public static float minLowBound = 0f;

    private Scene m_scene;

    public TouchScreenHint(Scene scene)
    {
        m_scene = scene;
    }

    /// <summary>
    /// The scene's portals that a tap can use now.
    /// </summary>
    public List<ActiveZone> GetHintableZones()
    {
        List<ActiveZone> zones = new List<ActiveZone>();
        foreach (ActiveZone zone in m_scene.portals.Values)
        {
            if (zone != null && !zone.ignoreMouse && zone.cursor != Cursor.Type.None)
                zones.Add(zone);
        }
        return zones;
    }

    public void ShowNavigationCursor()
    {
        foreach (ActiveZone zone in GetHintableZones())
            ShowNavigationCursor(zone);
    }

    public void ShowNavigationHint(ActiveZone zone)
    {
        if (zone != null && GetHintableZones().Contains(zone))
            ShowNavigationCursor(zone);
    }

    /// <summary>
    /// Shows the portal's cursor on it for time seconds, a copy of the one App made for that type.
    /// </summary>
    public static void ShowNavigationCursor(MouseResponder portal, float time = c_showTime)
    {
        if (portal == null)
            return;
        HideNavigationCursor(portal);

        GameObject source;
        if (App.cursors != null && App.cursors.TryGetValue(portal.cursor, out source))
        {
            GameObject copy = (GameObject)Object.Instantiate(source);
            copy.name = c_cursorName;
            copy.transform.parent = portal.transform.root;
            Vector3 p = portal.transform.position;
            copy.transform.position = new Vector3(p.x, Mathf.Max(p.y, minLowBound), p.z - 1f);
            Sprite cursor = copy.GetComponent<Sprite>();
            cursor.Show();
            cursor.ignoreMouse = true;
            cursor.userInfo["portal"] = portal;
            portal.userInfo["navigationCursor"] = cursor;
        }

        portal.userInfo["cursorShowed"] = true;
        portal.userInfo["navigationTimer"] = portal.AddTimer(time, t => HideNavigationCursor(portal));
    }

    /// <summary>
    /// Takes down every navigation cursor under the scene's root.
    /// </summary>
    public static void DestroyAllNavigationCursor(Component scene)
    {
        foreach (Sprite cursor in scene.transform.root.GetComponentsInChildren<Sprite>(true))
        {
            object portal;
            if (cursor.name == c_cursorName && cursor.userInfo.TryGetValue("portal", out portal))
                HideNavigationCursor(portal as MouseResponder);
        }
    }

    static void HideNavigationCursor(MouseResponder portal)
    {
        if (portal == null)
            return;
        object item;
        if (portal.userInfo.TryGetValue("navigationCursor", out item) && (item as Sprite) != null)
            Object.Destroy(((Sprite)item).gameObject);
        if (portal.userInfo.TryGetValue("navigationTimer", out item) && (item as Timer) != null)
            Object.Destroy((Timer)item);
        portal.userInfo.Remove("navigationCursor");
        portal.userInfo.Remove("navigationTimer");
        portal.userInfo["cursorShowed"] = false;
    }
}
