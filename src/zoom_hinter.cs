/*
 * Opens a hint preview of the scene named by GlobalHint.hintDestinationName. While open it hides
 * the inventory panel and the hint, transition and return buttons, restoring them on close, and
 * clicking the zone loads that scene.
 */
using UnityEngine;

public class zoom_hinter : ZoomScenePortal
{
    [SerializeField]
    private ActiveZone m_zoneOpenLevel;

    [SerializeField]
    private Sprite m_background;

    public override void Awake()
    {
        // Kept for the click handler, which calls OnLeave on this scene after the target level is
        // loaded.
        Scene CS = Scene.CurrentScene;
        base.Awake(); 

        if (IngamePanel.instance != null)
        {
            IngamePanel.Hide<InventoryPanel>();

            IngamePanel.instance.btnHint.Hide();
            IngamePanel.instance.buttonTransition.Hide();
            IngamePanel.instance.btnReturn.Hide();

            onClose += delegate (ZoomScene a)
            {
                Debug.Log("closing hinter");
                IngamePanel.Show<InventoryPanel>();

                IngamePanel.instance.btnHint.Show();
                IngamePanel.instance.buttonTransition.Show();
                IngamePanel.instance.btnReturn.Show();
            };
        }
        // With an empty destination name no image is loaded and the zone gets no click handler;
        // the same holds when no texture is found.
        if (GlobalHint.hintDestinationName != "")
        {
            m_background.texture = WebPTexturesCache.GetTexture("hinter/" + GlobalHint.hintDestinationName);
            if (m_background.texture != null)
            {
                // Puts the hot spot at the texture's center, so a 1024x768 texture gives (512,
                // 384).
                m_background.hotSpot = new Vector2((int)(m_background.texture.width / 2), (int)(m_background.texture.height / 2));
                m_background.Resize();
                m_zoneOpenLevel.onMouseClick += delegate (MouseResponder click)
                {
                    App.LoadLevel(GlobalHint.hintDestinationName);

                    Close(this);
                    CS.OnLeave();
                };
            }
            Debug.Log("globalhint = " + GlobalHint.hintDestinationName);
        }

    }

    public override void Start()
    {
        base.Start();
    }
}
