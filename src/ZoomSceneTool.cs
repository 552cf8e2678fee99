/*
 * A zoom screen built on QuestScene rather than ZoomScene, so it creates its own close button,
 * dimmed close zone, backdrop and full-screen click zone, each of which calls Close. The object's
 * name, stored at Awake, is the key into App.invZooms for this zoom's inventory tool. Disable and
 * RemoveFromInventory set that tool's state to NO, reload the inventory and close. Close loads the
 * scene held in m_tempScene, if any, then clears it and the shared scene shot.
 */
using UnityEngine;

/// <summary>
/// base class for zoom that allow tool application
/// </summary>
public class ZoomSceneTool : QuestScene
{
    protected ColorPlane m_closeZone = null;
    protected Button m_closeButton = null;
    string m_zoomName;
    public ZoomSceneTool() : base() {}
    private static Texture s_closeButtonTexture = null;

    /// <summary>
    /// exit button
    /// </summary>
    public Button closeButton
    {
        get { return m_closeButton; }
    }

    public override void Awake()
    {
        base.Awake();
        
        // Read later by Disable and RemoveFromInventory as the App.invZooms key.
        m_zoomName = name;
        
        if (s_closeButtonTexture == null) {
            s_closeButtonTexture = WebPTexturesCache.GetTextureEx("gui/zoom/button_close");
        }
        
        m_closeButton = Button.Create("close_button", null, s_closeButtonTexture, new Vector2(98, 98));
        m_closeButton.MouseEnterSound = "common/button_enter";
        m_closeButton.MouseClickSound = "common/button_click";
        
        m_closeButton.onMouseClick = Close;
        
        GameObject closeZero = new GameObject("close_zone");
        closeZero.transform.parent = transform;
        m_closeZone = closeZero.AddComponent<ColorPlane>();
        m_closeZone.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -2f);
        Vector2 size = new Vector2(Mathf.Max(App.ScreenWidth, UI.viewSize.x), Mathf.Max(App.ScreenHeight, UI.viewSize.y));
        m_closeZone.hotSpot = size / 2;
        m_closeZone.opacity = 0.7f;
        m_closeZone.Init(size);
        m_closeZone.transform.parent = transform;
        m_closeZone.renderer.sharedMaterial.color = Color.black;
        m_closeZone.onMouseClick = Close;

        // When the shared scene shot is present, it is reparented to this zoom and shown; Close
        // clears the shared reference afterwards.
        Sprite ss = Scene.m_sceneShot;
        if (ss != null) {
            ss.transform.parent = transform;
            ss.Show();
        }

        

        // A 1920 by 1080 box collider at z -3 catches clicks across the screen and calls Close
        // with no responder; it sits between the close zone at z -2 and the button at z -4.
        GameObject zoneClose = new GameObject("zone_close");
        ActiveZone zoneC = zoneClose.AddComponent<ActiveZone>();
        zoneC.transform.parent = transform;
        zoneC.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -3f);
        BoxCollider box = zoneClose.AddComponent<BoxCollider>();
        box.size = new Vector3(1920f, 1080f, 0);
        zoneC.onMouseClick += (click) => {
            Close(null);
        };


        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1400f, 900f, -4f);
        m_closeButton.texture = WebPTexturesCache.GetTextureEx("gui/zoom/button_close_iz");
        m_closeButton.Show();
        

    }

    /// <summary>
    /// the desired zoom size
    /// </summary>
    protected virtual Point zoomSize
    {
        get { return new Point(1920, 1080); }
    }

    /// <summary>
    /// exit zoom and mark the tool as invalid. example: toggle key for lockboxes
    /// </summary>
    public void Disable()
    {
        Tools.Get(App.invZooms[m_zoomName]).state = Tool.State.NO;
        InventoryPanel.Reload(true);
        Close(null);
    }

    /// <summary>
    /// exit zoom and mark the tool as used. example: lever
    /// </summary>
    public void RemoveFromInventory()
    {
        Tools.Get(App.invZooms[m_zoomName]).state = Tool.State.NO;
        InventoryPanel.Reload(true);
        Close(null);
    }
    /// <summary>
    /// m_tempScene is loaded only when it is set, and clearing it and m_sceneShot afterwards means
    /// a second call loads nothing.
    /// </summary>
    public void Close(MouseResponder mr = null)
    {
        Debug.Log("starting onclose. temp zoom = "+m_tempZoom);
        if (m_tempScene!=null)
        {
            App.LoadLevel(m_tempScene);
        }
        m_tempScene = null;
        m_sceneShot = null;
    }
}
