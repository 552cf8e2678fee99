/*
 * A wider rectangular zoom with 896 by 672 content and offset (0, 80), set before base Awake reads
 * it. Awake also adds the border animation and moves the close button to this object with the main
 * menu sounds.
 */
using UnityEngine;

public class ZoomSceneWide : ZoomSceneSquare
{
    public ZoomSceneWide() : base() {}
    public override void Awake()
    {
        offset = new Vector2(0, 80);
        base.Awake();
        gameObject.AddComponent<ZoomBorderAnimation>();
        
        m_closeButton.transform.parent = transform;
        m_closeButton.transform.localPosition = new Vector3(1442.381f, 854.7192f, -976.6736f);
        m_closeButton.MouseEnterSound = "main_menu/button_enter";
        m_closeButton.MouseClickSound = "main_menu/button_click";
    }
    
    protected override Point zoomSize
    {
        get { return new Point(896, 672); }
    }
}
