/*
 * Shows a single sprite on its own screen, then flies it away with a particle trail. Show stores
 * the sprite and callback in statics and loads "image_screen". Start on the loaded instance then
 * copies the callback, builds a 350 by 350 copy of the sprite in Init, and wires every close
 * trigger. Close pops the screen and flies that copy to a fixed corner, calling onFinish with null
 * when the flight ends. The public FlyToPanel overloads also move other objects to inventory
 * slots: they detach the object, move its hierarchy to the Default layer, move it along a curve
 * while scaling it to 0.2, then hide it, call the callback and optionally destroy it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ImageScreen : Screen {
    private class ToolInfo {
        public Tool tool;
        public int pieceID = -1;
        public ToolInfo(Tool theTool, int thePieceID) {
            tool = theTool;
            pieceID = thePieceID;
        }
    }

    [SerializeField] private ColorPlane m_fade;
    [SerializeField] private TextMesh m_yhvf;
    [SerializeField] private TextMesh m_toolNameTitle;
    [SerializeField] private ActiveZone m_zoneClose;
    [SerializeField] private TextButton m_btOk;

    public Action<ImageScreen> onFinish;
    /// <summary>
    /// Set by DoShow before the screen loads and read in Init, so Show must run before the screen's
    /// Start.
    /// </summary>
    static private Sprite m_image;
    private Sprite m_tempImage;
    static private Action<ImageScreen> m_pendingCallback = null;
    //--------------------------------------------------------------------------

    static private float m_showDelay = -1;

    //--------------------------------------------------------------------------
    public override void Start() {
        base.Start();
        Init();
        m_fade.onMouseClick += Close;
        m_zoneClose.onMouseClick += Close;
        m_zoneClose.cursor = Cursor.Type.HandAnimated;
        m_btOk.onMouseClick += Close;
        // The pending callback is handed over once and cleared, so a later screen does not inherit
        // it.
        if (m_pendingCallback != null) {
            onFinish += m_pendingCallback;
            m_pendingCallback = null;
        }
        PlaySound("common/tfs_opening", false);
    }
    //--------------------------------------------------------------------------

    private static void DoShow(Sprite imageName, Action<ImageScreen> onFinishCallback) {
        m_image = imageName;
        m_pendingCallback = onFinishCallback;
        App.LoadScreen("image_screen");
    }

    private void Init() {
        GameObject _image = new GameObject("imageIcon");
        _image.transform.parent = transform;
        m_tempImage = _image.AddComponent<Sprite>();
        // Wraps the stored sprite's texture in a new 350 by 350 sprite. Its hotspot at 175,175 is
        // the centre, so the image centres on the position set below.
        var _tex = m_image.texture;
        m_tempImage.hotSpot = new Vector2(175, 175);
        m_tempImage.width = 350;
        m_tempImage.height = 350;
        m_tempImage.Init(null, _tex);
        m_tempImage.transform.localPosition = new Vector3(950, 570, -150);
    }

    public void Close(MouseResponder closeZone) {
        // Mouse input is cut on all three triggers so that clicks during the flight cannot run
        // Close a second time.
        m_fade.ignoreMouse = true;
        m_zoneClose.ignoreMouse = true;
        m_btOk.ignoreMouse = true;
        if (m_screenStack != null) {
            m_screenStack.Pop(this);
        }
        // The copy flies to (1850, 850) over one second and is destroyed on arrival. onFinish
        // receives null rather than this screen.
        FlyToPanel(m_tempImage, 1, new Vector3(1850, 850, -500), onFinish, true);

    }

    //--------------------------------------------------------------------------

    static public void FlyToPanel(GameElement obj, Action<ImageScreen> onFinishCallback) {
        // Passes a null tool name, so the target comes from GetPosForTool's no-name path.
        FlyToPanel(obj, null, onFinishCallback);
    }

    /// <summary>
    /// For a CompositionSequence, the first element's transform, if there is one, supplies the
    /// curve's start and carries the trail. The curve runs from there to targetPos, with two
    /// control points at y 1080.
    /// </summary>
    static public void FlyToPanel(GameElement obj, float time, Vector3 targetPos, Action<ImageScreen> onFinishCallback, bool destroyObject = true) {
        obj.Detach();
        SetChildLayer(obj.transform);
        float _z = targetPos.z;
        obj.z = _z;
        Transform _objTransform;
        if (obj is CompositionSequence) {
            List<CompositionElement> _list = obj.GetObjects<CompositionElement>(false);
            _objTransform = _list.Count > 0 ? _list[0].transform : obj.transform;
        } else {
            _objTransform = obj.transform;
        }
        List<Vector3> _moveCurve = BezierSpline.MakeSimpleSpline(_objTransform.position, new Vector3(1680, 1080, _z), 
            targetPos, new Vector3(240, 1080, _z), 200);

        obj.gameObject.AddComponent<PositionChanger>().Change(_moveCurve, 0, time, ChangeType.StartToEnd);
        obj.gameObject.AddComponent<ScaleChanger>().Change(new Vector3(0.2f, 0.2f, 1), 0, time, ChangeType.StartToEnd);
        // Runs once the flight time has passed. It hides the object if it has a Sprite and makes
        // that Sprite ignore the mouse, invokes the callback with null, and destroys the object
        // only when destroyObject is true.
        obj.AddTimer(time, (Timer timer) => {
            var _spr = obj.GetComponent<Sprite>();
            if (_spr != null) {
                _spr.Hide();
                _spr.ignoreMouse = true;
            }
            if (onFinishCallback != null) {
                onFinishCallback(null);
            }
            if (destroyObject) {
                UnityEngine.Object.Destroy(obj.gameObject);
            }
        });
        // The trail is parented to the moving transform so it follows the flight, and its own
        // Timer destroys it after the same time.
        GameObject _particles = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("particles/ho_trail"), _objTransform.position, Quaternion.identity);
        _particles.transform.parent = _objTransform;
        _particles.transform.localPosition = new Vector3(0, 0, 1);
        _particles.transform.localScale = new Vector3(1, 1, 1);
        _particles.AddComponent<Timer>().Init(time, (Timer t) => {
            UnityEngine.Object.Destroy(t.gameObject);
        }, false);

    }

    /// <summary>
    /// The default target (960, 50, -5750) is used when there is no inventory panel. Otherwise the
    /// inventory is opened and GetPosForTool picks the slot, with a true result triggering the
    /// scroll animation. The inventory closes 0.25 s after the one-second flight ends. The object
    /// is hidden but not destroyed.
    /// </summary>
    static public void FlyToPanel(GameElement obj, string toolName, Action<ImageScreen> onFinishCallback) {
        Vector3 _targetPos = new Vector3(960, 50, -5750);
        float _timer = 1f;
        if (GenericPanel<InventoryPanel>.instance != null) {
            if (!GenericPanel<InventoryPanel>.instance.open) {
                InventoryPanel.DoOpen();
            }
            if (GetPosForTool(toolName, out _targetPos)) {
                GenericPanel<InventoryPanel>.instance.PlayScrollingAnimation();
            }
            GenericPanel<InventoryPanel>.instance.AddTimer(_timer + 0.25f, (Timer t) => {
                InventoryPanel.DoClose();
            });
        }
        FlyToPanel(obj, _timer, _targetPos, onFinishCallback, false);
        
    }

    /// <summary>
    /// In C#, a call with exactly these four arguments binds to this overload rather than the
    /// public one with an optional parameter. It animates through RunAction, always destroys the
    /// object and plays the fly sound.
    /// </summary>
    static private void FlyToPanel(GameElement obj, float time, Vector3 targetPos, Action<ImageScreen> onFinishCallback) {
        obj.Detach();
        SetChildLayer(obj.transform);
        float _z = targetPos.z;
        obj.z = _z;
        Transform _objTransform;
        if (obj is CompositionSequence) {
            List<CompositionElement> _list = obj.GetObjects<CompositionElement>(false);
            _objTransform = _list.Count > 0 ? _list[0].transform : obj.transform;
        } else {
            _objTransform = obj.transform;
        }


        obj.RunAction(Actions.BezierTo.Create(time, targetPos, new Vector3(1920, 0, _z), new Vector3(0, 0, _z)));
        obj.RunAction(Actions.ScaleTo.Create(time, new Vector3(0.2f, 0.2f, 1)));

        obj.AddTimer(time, (Timer timer) => {
            var _spr = obj.GetComponent<Sprite>();
            if (_spr != null) {
                _spr.Hide();
                _spr.ignoreMouse = true;
            }
            if (onFinishCallback != null) {
                onFinishCallback(null);
            }
            UnityEngine.Object.Destroy(obj.gameObject);
        });
        GameObject _particles = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("particles/ho_trail"), _objTransform.position, Quaternion.identity);
        _particles.transform.parent = _objTransform;
        _particles.transform.localPosition = new Vector3(0, 0, 1);
        _particles.transform.localScale = new Vector3(1, 1, 1);
        _particles.AddComponent<Timer>().Init(time, (Timer t) => {
            UnityEngine.Object.Destroy(t.gameObject);
        }, false);
        AudioSystem.PlaySound("common/tool_fly", false);
    }

    /// <summary>
    /// Recursive, so every descendant ends up on the Default layer, not just the root.
    /// </summary>
    static private void SetChildLayer(Transform tr) {
        tr.gameObject.layer = LayerMask.NameToLayer("Default");
        foreach (Transform child in tr) {
            SetChildLayer(child);
        }
    }

    /// <summary>
    /// Returns whether the caller should play the scroll animation. With more than one living tool,
    /// a slot found for toolName gives that slot and false. With no name or no slot, the result is
    /// the first slot and true, except for a tool with more than one piece and more than one piece
    /// found, which gives the first slot and false. With one or no living tool, the result is the
    /// first slot and false. It needs a live InventoryPanel, which the caller checks.
    /// </summary>
    static private bool GetPosForTool(string toolName, out Vector3 targetPos) {
        List<Tool> _alive = Tools.GetAllAlive();
        if (_alive.Count > 1) {
            if ( (toolName == null) || 
                !GenericPanel<InventoryPanel>.instance.getSlotForTool(toolName, out targetPos) ) {
                if (toolName != null) {
                    var _t = Tools.Get(toolName);
                    if (_t != null && _t.pieces > 1 && _t.piecesFound > 1) {
                        targetPos = GenericPanel<InventoryPanel>.instance.getFirstSlot();
                        return false;
                    }
                }
                
                targetPos = GenericPanel<InventoryPanel>.instance.getFirstSlot();
                return true;
            }
            else { return false; }
        } else {
            targetPos = GenericPanel<InventoryPanel>.instance.getFirstSlot();
            return false;
        }
    }

    public override bool freezesStackOnPush {
        get { return false; }
    }
    public override void OnResignTop() {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop() {
        FadeIn();
        base.OnBecameTop();
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        // Escape while this screen is on top opens the in-game menu instead of closing the image.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ScreenStack _sc = m_screenStack;
            if (_sc != null && _sc.Top() == this) {
                IngameMenuScreen.DoShow();
            }
        }

    }
    public static void Show(Sprite imageName, Action<ImageScreen> onFinishCallback) {
        ImageScreen.DoShow(imageName, onFinishCallback);
    }
}
