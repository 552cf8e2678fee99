/*
 * A taller rectangular zoom with 600 by 800 content and offset (0, 60), set before base Awake
 * reads it. Awake also adds the border animation and moves the close button to this object with
 * the main menu sounds.
 */
using UnityEngine;

public class ZoomSceneTall : ZoomSceneSquare
{
    public ZoomSceneTall() : base() {}
    public override void Awake()
    {
        offset = new Vector2(0, 60);
        base.Awake();
        gameObject.AddComponent<ZoomBorderAnimation>();

        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1293f, 900f, -992f);
        m_closeButton.MouseEnterSound = "main_menu/button_enter";
        m_closeButton.MouseClickSound = "main_menu/button_click";
    }

    protected override Point zoomSize
    {
        get { return new Point(600, 800); }
    }
}
