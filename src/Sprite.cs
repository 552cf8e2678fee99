using UnityEngine;

/// <summary>
/// A textured quad. The texture may be a sheet of frames, colsCount by rowsCount read left to right
/// from the top row, of which framesCount are used (all of them unless set); frames play at FPS,
/// by themselves with autoPlayType or through PlayAnimation.
/// </summary>
public class Sprite : SpriteBase
{
    [SerializeField] protected Texture m_texture;
    [SerializeField] protected int m_colsCount = 1;
    [SerializeField] protected int m_rowsCount = 1;
    [SerializeField] protected int m_framesCount = 0;
    [SerializeField] protected int m_frame = 0;
    [SerializeField] protected float m_fps = 24f;
    [SerializeField] protected ChangeType m_autoPlayType = ChangeType.None;

    /// <summary>
    /// One byte a texture pixel, zero where a click goes through.
    /// </summary>
    public TextAsset hitTestMap = null;

    private FrameChanger m_changer;

    public static Sprite Create(string name, Shader shader, Texture texture)
    {
        Sprite sprite = new GameObject(name).AddComponent<Sprite>();
        sprite.Init(shader, texture);
        return sprite;
    }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 size)
    {
        return Create(name, shader, texture, Vector2.zero, size);
    }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 hotSpot, Vector2 size)
    {
        Sprite sprite = new GameObject(name).AddComponent<Sprite>();
        sprite.m_hotSpot = hotSpot;
        sprite.m_width = size.x;
        sprite.m_height = size.y;
        sprite.Init(shader, texture);
        return sprite;
    }

    /// <summary>
    /// Takes the texture, and its size unless a size is set; a null shader keeps the material's.
    /// </summary>
    public void Init(Shader shader, Texture texture)
    {
        EnsureComponents();
        if (shader != null)
            material.shader = shader;
        m_texture = texture;
        material.mainTexture = texture;
        if (texture != null && m_width == 0f && m_height == 0f)
        {
            m_width = texture.width;
            m_height = texture.height;
        }
        Resize();
    }

    /// <summary>
    /// A sprite left without art by its scene gets the blank placeholder, so it still has a size.
    /// </summary>
    public virtual void Start()
    {
        if (m_texture == null && m_width == 0f && m_height == 0f)
            Init(null, new Texture2D(64, 64));
        if (m_changer == null && m_autoPlayType != ChangeType.None)
            PlayAnimation(m_autoPlayType);
    }

    public Texture texture
    {
        get { return m_texture; }
        set { m_texture = value; material.mainTexture = value; }
    }

    public int colsCount
    {
        get { return m_colsCount; }
        set { m_colsCount = Mathf.Max(1, value); UpdateMesh(); }
    }

    public int rowsCount
    {
        get { return m_rowsCount; }
        set { m_rowsCount = Mathf.Max(1, value); UpdateMesh(); }
    }

    public int framesCount
    {
        get { return m_framesCount > 0 ? m_framesCount : m_colsCount * m_rowsCount; }
        set { m_framesCount = value; frame = m_frame; }
    }

    public int frame
    {
        get { return m_frame; }
        set { m_frame = Mathf.Clamp(value, 0, framesCount - 1); UpdateMesh(); }
    }

    public float FPS
    {
        get { return m_fps; }
        set { m_fps = value; if (m_changer != null) m_changer.fps = value; }
    }

    /// <summary>
    /// How the frames play by themselves; None stops them.
    /// </summary>
    public ChangeType autoPlayType
    {
        get { return m_autoPlayType; }
        set
        {
            m_autoPlayType = value;
            if (value == ChangeType.None)
                StopAnimation();
            else
                PlayAnimation(value);
        }
    }

    /// <summary>
    /// Sizes the quad to one frame of the sheet.
    /// </summary>
    public void FitToFrame()
    {
        if (m_texture == null)
            return;
        m_width = m_texture.width / (float)m_colsCount;
        m_height = m_texture.height / (float)m_rowsCount;
        UpdateMesh();
    }

    protected override Rect FrameRect()
    {
        int col = m_frame % m_colsCount, row = m_frame / m_colsCount;
        float w = 1f / m_colsCount, h = 1f / m_rowsCount;
        return new Rect(col * w, 1f - (row + 1) * h, w, h);
    }

    /// <summary>
    /// Plays the frames from the first (the last for the EndToStart types); the changer returned
    /// tells when they are done through onFinish.
    /// </summary>
    public FrameChanger PlayAnimation(ChangeType type)
    {
        m_changer = new FrameChanger();
        m_changer.startFrame = 0;
        m_changer.endFrame = framesCount - 1;
        m_changer.fps = m_fps;
        m_changer.mode = type;
        frame = (type == ChangeType.EndToStart || type == ChangeType.EndToStartCycled) ? framesCount - 1 : 0;
        m_changer.Play();
        return m_changer;
    }

    public void StopAnimation()
    {
        if (m_changer != null)
            m_changer.Stop();
        m_changer = null;
    }

    public override void DoUpdate(float timeDelta)
    {
        FrameChanger changer = m_changer;
        if (changer == null)
            return;
        int next = changer.DoUpdate(m_frame, timeDelta);
        // A finish handler may have started another animation, which keeps its own first frame.
        if (changer == m_changer && next != m_frame)
            frame = next;
    }

    // -- Video: a movie texture plays on the quad

    public void PlayVideo(bool loop)
    {
        MovieTexture movie = m_texture as MovieTexture;
        if (movie != null)
        {
            movie.loop = loop;
            movie.Play();
        }
    }

    public void PauseVideo()
    {
        MovieTexture movie = m_texture as MovieTexture;
        if (movie != null)
            movie.Pause();
    }

    public void StopVideo()
    {
        MovieTexture movie = m_texture as MovieTexture;
        if (movie != null)
            movie.Stop();
    }

    /// <summary>
    /// Besides being shown, the pixel hit must be set in hitTestMap when there is one.
    /// </summary>
    public override bool HitTest(RaycastHit hit)
    {
        if (!base.HitTest(hit))
            return false;
        byte[] map = hitTestMap != null ? hitTestMap.bytes : null;
        if (map == null || m_texture == null || m_width <= 0f || m_height <= 0f)
            return true;
        int w = m_texture.width, h = m_texture.height;
        if (map.Length < w * h)
            return true;
        Vector3 p = transform.InverseTransformPoint(hit.point);
        Rect r = FrameRect();
        int px = (int)((r.x + r.width * Mathf.Clamp01((p.x + m_hotSpot.x) / m_width)) * (w - 1));
        int py = (int)((r.y + r.height * Mathf.Clamp01((p.y + m_hotSpot.y) / m_height)) * (h - 1));
        return map[py * w + px] != 0;
    }

    /// <summary>
    /// A copy beside this one, with its own material and quad.
    /// </summary>
    public Sprite Clone()
    {
        return (Sprite)CloneElement();
    }
}
