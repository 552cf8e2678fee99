/*
 * Shows the zoom's content in a rectangular window of zoomSize, which is 640 by 480 unless a
 * subclass overrides zoomSize. Awake moves the child Sprites and TextMeshes to layer 20, and an
 * orthographic camera renders that layer into a 512x512 render texture. A root sprite of zoomSize,
 * centred on the screen, displays the texture. The scene is then shifted by offset, while its
 * fade, input blocker and close zone get the opposite shift. isPointInside and the editor gizmo
 * use the same rectangle, centred on the screen plus offset, so close-zone clicks inside it do not
 * close the zoom.
 */
using UnityEngine;

public class ZoomSceneSquare : ZoomScene
{
    RenderTexture m_renderTexture;
    protected Point m_zoomSize = new Point(640, 480);
    public ZoomSceneSquare() : base() { offset = new Vector2(0, 100); }
    public override void Awake()
    {
        // offset defaults in the constructor, so a subclass may set its own before calling this
        // Awake; it is read by the camera and window positions computed below.
        base.Awake();
        // zoomSize is virtual, so this picks up a subclass's size; the field initializer's 640 by
        // 480 holds only until here.
        m_zoomSize = zoomSize;

        Sprite[] zooms = GetComponentsInChildren<Sprite>();
        foreach (Sprite s in zooms)
            s.gameObject.layer = 20;
        TextMesh[] tms = GetComponentsInChildren<TextMesh>();
        foreach (TextMesh tm in tms)
            tm.gameObject.layer = 20;

        GameObject cameraObject = new GameObject("zoom_cam");
        cameraObject.transform.parent = transform;
        Camera cam = cameraObject.AddComponent<Camera>();
        cam.orthographic = true;
        // Half the zoom height, for example 240 for 480, so the camera's view is exactly zoomSize
        // tall; the aspect set below makes it zoomSize wide.
        cam.orthographicSize = m_zoomSize.y / 2;
        cam.transform.position = new Vector3(App.ScreenWidth / 2 + offset.x, App.ScreenHeight / 2, -999f);
        cam.far = 11000f;
        cam.clearFlags = CameraClearFlags.Depth;
        cam.cullingMask = (1 << 20);
        cam.depth = -10;

        m_renderTexture = new RenderTexture(512, 512, 24);
        // The cast comes first so the ratio keeps its fraction: 640/480 gives about 1.333, so the
        // view is 640 wide. The square texture squeezes that view, and the root sprite's width and
        // height stretch it back.
        cam.aspect = (float) m_zoomSize.x / m_zoomSize.y;
        cam.targetTexture = m_renderTexture;

        cameraObject.AddComponent<AlphaFill>();

        GameObject bigSprite = new GameObject("root_sprite");
        bigSprite.transform.parent = base.transform;
        bigSprite.transform.localPosition = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f, -900f);

        m_rootSprite = bigSprite.AddComponent<Sprite>();
        m_rootSprite.hotSpot = new Vector2(m_zoomSize.x / 2, m_zoomSize.y / 2);
        m_rootSprite.omitColliderAutoCreation = true;
        m_rootSprite.width = m_zoomSize.x;
        m_rootSprite.height = m_zoomSize.y;
        m_rootSprite.Init(
            Shader.Find("vexillum/Sprites/Normal"),
            m_renderTexture
            );
        // hotspot should place it in the center
        cam.rect = new Rect(0, 0, 1, 1);

        // The opposite shift applied below to the fade, input blocker and close zone keeps the
        // close zone, a child of this object, centred on the screen.
        x += offset.x;
        y += offset.y;
        m_fade.x -= offset.x;
        m_fade.y -= offset.y;
        m_inputBlocker.x -= offset.x;
        m_inputBlocker.y -= offset.y;
        m_closeZone.x -= offset.x;
        m_closeZone.y -= offset.y;
    }


    /// <summary>
    /// The bounds are strict, so points on the edge count as outside. Example: with zoomSize 640 by
    /// 480 and offset (0, 100), inside means within 320 of the screen centre on x, and y between
    /// centre − 140 and centre + 340.
    /// </summary>
    protected override bool isPointInside(Vector2 point)
    {
        return point.x < (App.ScreenWidth + m_zoomSize.x) / 2 + offset.x 
                && point.x > (App.ScreenWidth - m_zoomSize.x) / 2 + offset.x 
                && point.y < (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y 
                && point.y > (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y;
    }

    protected virtual Point zoomSize
    {
        get { return new Point(640, 480); }
    }

    void OnDrawGizmos()
    {
        // Refreshes m_zoomSize from zoomSize because Awake may not have run, as in edit mode; the
        // four lines trace the rectangle that isPointInside tests.
        m_zoomSize = zoomSize;

        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y), 
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y)
        );
        Gizmos.DrawLine(
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y), 
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y)
        );
        Gizmos.DrawLine(
            new Vector3((App.ScreenWidth + m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y),
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y)
        );
        Gizmos.DrawLine(
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight + m_zoomSize.y) / 2 + offset.y), 
            new Vector3((App.ScreenWidth - m_zoomSize.x) / 2 + offset.x, (App.ScreenHeight - m_zoomSize.y) / 2 + offset.y)
        );
    }
}
