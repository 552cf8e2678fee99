/*
 * Shows a modal screen announcing a found tool, then flies the tool's icon into the inventory
 * panel. The static Show overloads put a tool (with an optional piece ID) and its finish callback
 * into two parallel queues and ask App to load the screen. Each new screen's Start takes one pair
 * from those queues, so the queues must be filled before the screen starts. Closing pops the
 * screen and hands the icon to FlyToPanel, which opens the inventory panel, moves and shrinks the
 * object along a curve, and runs the callback when the flight ends. A static counter keeps the
 * panel open while several flights overlap.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ToolFoundScreen : Screen {
    /// <summary>
    /// Pairs a tool with the piece to picture. pieceID stays -1 when the caller names no piece, and
    /// Init passes it straight to imageForPiece.
    /// </summary>
    private class ToolInfo {
        public Tool tool;
        public int pieceID = -1;

        public ToolInfo(Tool theTool, int thePieceID) {
            tool = theTool;
            pieceID = thePieceID;
        }
    }

    [SerializeField] ColorPlane m_fade;
    [SerializeField] TextMesh m_yhvf;

    [SerializeField] TextMesh m_toolNameTitle;
    [SerializeField] ActiveZone m_zoneClose;

    [SerializeField] TextButton m_btOk;

    private Tool m_tool;
    public Action<ToolFoundScreen> onFinish;

    private Sprite m_toolImage;

    /// <summary>
    /// DoShow fills this queue and Start drains it, one entry per loaded screen. The tool and
    /// callback queues stay in step because every DoShow adds to both, even when the callback is
    /// null.
    /// </summary>
    private static Queue<ToolInfo> m_pendingTools = new Queue<ToolInfo>();
    /// <summary>
    /// Holds the callback only between Start's dequeue and its attachment to onFinish. It is null
    /// again afterwards.
    /// </summary>
    private static Action<ToolFoundScreen> m_pendingCallback;
    private static Queue<Action<ToolFoundScreen>> m_pendingCallbacks = new Queue<Action<ToolFoundScreen>>();

    public static bool invLocked = false;
    public static int pendingCount = 0;

    /// <summary>
    /// Delay for the next load only, with -1 meaning none. The Show overloads that take a delay set
    /// it just before DoShow, which reads it and then resets it.
    /// </summary>
    private static float m_showDelay = -1;

    public override void Start() {
        base.Start();

		if(IngamePanel.instance != null)
		{
			IngamePanel.instance.HideHint();
		}

        m_fade.onMouseClick += Close;
        m_zoneClose.onMouseClick += Close;
        m_zoneClose.cursor = Cursor.Type.HandAnimated;

        m_btOk.onMouseClick += Close;

        // Dequeue throws on an empty queue, so this screen has to be loaded through DoShow, which
        // enqueues before loading.
        ToolInfo toolInfo = m_pendingTools.Dequeue();
        m_pendingCallback = m_pendingCallbacks.Dequeue();
        if(toolInfo != null)
            Init(toolInfo);

        // Callbacks are queued alongside the tools, so each screen gets the callback of the Show
        // that queued its tool.
        if(m_pendingCallback != null) {
            onFinish += m_pendingCallback;
            m_pendingCallback = null;
        }

        AudioSystem.PlaySound("common/tfs_opening");
    }

    public override bool freezesStackOnPush {
        get {
            return false;
        }
    }

    private static void DoShow(Tool tool, Action<ToolFoundScreen> onFinishCallback) {
        DoShow(tool, -1, onFinishCallback);
    }

    private static void DoShow(Tool tool, int pieceID, Action<ToolFoundScreen> onFinishCallback) {
        m_pendingTools.Enqueue(new ToolInfo(tool, pieceID));
        m_pendingCallbacks.Enqueue(onFinishCallback);
        // Only a positive delay reaches App.LoadScreen; 0 or a negative value loads at once.
        // Example: Show(tool, cb, 1.5f) loads after 1.5 and resets the delay, so the next Show is
        // immediate.
        if(m_showDelay > 0) {
            App.LoadScreen("tool_found_screen", m_showDelay);
            m_showDelay = -1f;
        }
        else
            App.LoadScreen("tool_found_screen");
    }

    private static void DoShow(FindToolTask task, Action<ToolFoundScreen> onFinishCallback) {
        // The task's reference object is destroyed before the screen loads. The tool is then
        // looked up by the task's tool name and shown with the task's piece ID.
        GameObject.Destroy(task.reference.gameObject);
        DoShow(Tools.Get(task.toolName), task.pieceID, onFinishCallback);
    }

    private void Init(ToolInfo toolInfo) {
        Tool tool = toolInfo.tool;
        m_tool = tool;

        m_toolNameTitle.text = tool.localizedName;

        GameObject go = new GameObject("toolIcon");
        go.transform.parent = transform;
        m_toolImage = go.AddComponent<Sprite>();

        // A pieceID of -1 comes from the Show overloads that take no piece.
        Texture texture = tool.imageForPiece(toolInfo.pieceID);

        // The hot spot is half of the 350 width and height, which is the centre of the icon.
        m_toolImage.hotSpot = new Vector2(175.0f, 175.0f);
        m_toolImage.width = 350;
        m_toolImage.height = 350;

        m_toolImage.Init(null, texture);
        m_toolImage.transform.localPosition = new Vector3(950, 570, -150);

		m_yhvf.text = Localization.GetString("found_tool");
        m_yhvf.AlignWords(480,160);
    }

    public void Close(MouseResponder closeZone) {
        // Turning off all three close triggers first keeps further clicks on the fade, the zone or
        // the button from running Close a second time.
        m_fade.ignoreMouse = true;
        m_zoneClose.ignoreMouse = true;
        m_btOk.ignoreMouse = true;

        if(m_screenStack != null)
            m_screenStack.Pop(this);

        // onFinish is passed on, so the callback from Show fires when the icon lands rather than
        // when the screen closes. It receives null, not this screen. The tool's name, not its
        // localized name, is used for the slot lookup.
        FlyToPanel(m_toolImage, m_tool.name , onFinish);
    }
    
    /// <summary>
    /// With no tool name and at least two alive tools, GetPosForTool sends the object to the first
    /// slot and the panel plays its scrolling animation.
    /// </summary>
    public static void FlyToPanel(GameElement obj, Action<ToolFoundScreen> onFinishCallback) {
        FlyToPanel(obj, null, onFinishCallback);
    }

    public static void FlyToPanel(GameElement obj, float time, Vector3 targetPos, Action<ToolFoundScreen> onFinishCallback, bool destroyObject = true) {
        // Before it moves, the object is detached and put on the Default layer together with all
        // its children. Its z is then set to the target's z.
        obj.Detach();
        SetChildLayer(obj.transform);

        float z = targetPos.z;
        obj.z = z;

        Transform trObj;
        // For a CompositionSequence, the first CompositionElement's transform is the start point
        // and the trail's parent. The object's own transform is used when it has no such element.
        if(obj is CompositionSequence) {
            List<CompositionElement> objects = obj.GetObjects<CompositionElement>(false);
            trObj = objects.Count > 0 ? objects[0].transform : obj.transform;
        }
        else
            trObj = obj.transform;

        // The path has 200 points, built from the current position, the target and two fixed
        // points at height 1080, one toward each side.
        List<Vector3> path = BezierSpline.MakeSimpleSpline(trObj.position, new Vector3(1680, 1080, z), targetPos,
                                                               new Vector3(240, 1080, z), 200);

        obj.gameObject.AddComponent<PositionChanger>().Change(path, 0, time, ChangeType.StartToEnd);

        Vector3 endScale = new Vector3(0.2f, 0.2f, 1);
        obj.gameObject.AddComponent<ScaleChanger>().Change(endScale, 0, time, ChangeType.StartToEnd);

		// When the flight time is up, the Sprite is hidden and made unclickable and the callback
		// gets null. The object is destroyed only when destroyObject is true.
		obj.AddTimer(time, delegate(Timer timer) {
			Sprite iconSprite = obj.GetComponent<Sprite>();
			if(iconSprite != null) {
				iconSprite.Hide();
				iconSprite.ignoreMouse = true;
			}
			if(onFinishCallback != null) {
				onFinishCallback(null);
			}
			if(destroyObject) {
				GameObject.Destroy(obj.gameObject);
			}
		});

        // A trail effect is parented to the moving transform, offset by 1 in local z. Its own
        // timer removes it after the same flight time.
        GameObject go = (GameObject)Instantiate(Resources.Load("particles/ho_trail"), trObj.position, Quaternion.identity);
        go.transform.parent = trObj;
        go.transform.localPosition = new Vector3(0, 0, 1);
        go.transform.localScale = new Vector3(1, 1, 1);

        go.AddComponent<Timer>().Init(time, delegate(Timer t) {
            Destroy(t.gameObject);
        }, false);
    }
    
    public static void FlyToPanel(GameElement obj, string toolName, Action<ToolFoundScreen> onFinishCallback) {
        // pendingCount counts flights in progress to the panel so it closes only after the last one.
        // Each flight keeps the panel open for 0.75 s plus 1.3 s, that is 2.05 s. A flight started
        // in the meantime stops the earlier timer from closing the panel.
        // This is the fallback target, used when there is no inventory panel.
        Vector3 targetPos = new Vector3(960, 50, -5750);
		float totalTime = 0.75f;

        if(InventoryPanel.instance != null) {
            pendingCount += 1;
            if(!InventoryPanel.instance.open)
                InventoryPanel.DoOpen();
            // GetPosForTool always sets targetPos, replacing the fallback. A true result means the
            // tool got no slot of its own, and the panel then plays its scrolling animation.
            if(GetPosForTool(toolName, out targetPos))
                InventoryPanel.instance.PlayScrollingAnimation();

            InventoryPanel.instance.AddTimer(totalTime + 1.3f, delegate(Timer t) { 
                pendingCount -= 1;
                if(pendingCount < 1)
                    InventoryPanel.DoClose();
            });
        }

		// destroyObject is false here, so this path leaves the flown object in place. The
		// end-of-flight timer only hides it, and only if it has a Sprite.
		FlyToPanel(obj, totalTime, targetPos, onFinishCallback, false);
    }

    private static void FlyToPanel(GameElement obj, float time, Vector3 targetPos, Action<ToolFoundScreen> onFinishCallback) {
        obj.Detach();
        SetChildLayer(obj.transform);

        float z = targetPos.z;
        obj.z = z;

        Transform trObj;
        if(obj is CompositionSequence) {
            List<CompositionElement> objects = obj.GetObjects<CompositionElement>(false);
            trObj = objects.Count > 0 ? objects[0].transform : obj.transform;
        }
        else
            trObj = obj.transform;

        obj.RunAction(Actions.BezierTo.Create(time, targetPos, new Vector3(1920, 0, z), new Vector3(0, 0, z)));
        obj.RunAction(Actions.ScaleTo.Create(time, new Vector3(0.2f, 0.2f, 1)));

        obj.AddTimer(time, delegate(Timer timer) {
            Sprite iconSprite = obj.GetComponent<Sprite>();
            if(iconSprite != null) {
                iconSprite.Hide();
                iconSprite.ignoreMouse = true;
            }
            if(onFinishCallback != null)
                onFinishCallback(null);
            GameObject.Destroy(obj.gameObject);
        });

        GameObject go = (GameObject)Instantiate(Resources.Load("particles/ho_trail"), trObj.position, Quaternion.identity);
        go.transform.parent = trObj;
        go.transform.localPosition = new Vector3(0, 0, 1);
        go.transform.localScale = new Vector3(1, 1, 1);

        go.AddComponent<Timer>().Init(time, delegate(Timer t) {
            Destroy(t.gameObject);
        }, false);

        AudioSystem.PlaySound("common/tool_fly");
    }

    /// <summary>
    /// Returns true only when at least two tools are alive and the tool has no slot, unless it is
    /// the found-pieces case. Traces: a tool with a slot goes to that slot and returns false. A
    /// null name goes to the first slot and returns true. Fewer than two alive tools sends anything
    /// to the first slot and returns false.
    /// </summary>
    private static bool GetPosForTool(string toolName, out Vector3 targetPos) {
        if(Tools.GetAllAlive().Count >= 2) {
            if(toolName == null || !InventoryPanel.instance.getSlotForTool(toolName, out targetPos)) {
                if(toolName != null) {
                    Tool tool = Tools.Get(toolName);
                    // A tool split into pieces with at least two found goes to the first slot
                    // without the scrolling animation. Example: pieces 3, piecesFound 2.
                    if(tool != null && tool.pieces > 1 && tool.piecesFound >= 2) {
                        targetPos = InventoryPanel.instance.getFirstSlot();
                        return false;
                    }
                }

                targetPos = InventoryPanel.instance.getFirstSlot();
                return true;
            }
            return false;
        }
        
        targetPos = InventoryPanel.instance.getFirstSlot();
        return false;
    }

    /// <summary>
    /// Walks depth-first over every descendant, so nested children also move to the Default layer.
    /// </summary>
    private static void SetChildLayer(Transform tr) {
        tr.gameObject.layer = LayerMask.NameToLayer("Default");
        foreach(Transform t in tr)
            SetChildLayer(t);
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

        // Escape brings up the in-game menu only while this screen is the top of its stack. After
        // Close pops it, or while another screen covers it, the key is ignored here.
        if(Input.GetKeyDown(KeyCode.Escape) && m_screenStack != null && m_screenStack.Top() == this)
            IngameMenuScreen.DoShow();
    }

    public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback = null) {
        DoShow(tool, onFinishCallback);
    }

    public static void Show(Tool tool, int pieceID, Action<ToolFoundScreen> onFinishCallback) {
        DoShow(tool, pieceID, onFinishCallback);
    }

    /// <summary>
    /// The delay applies to this one load only; see m_showDelay.
    /// </summary>
    public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback, float delay) {
        m_showDelay = delay;
        DoShow(tool, onFinishCallback);
    }

    public static void Show(FindToolTask task, Action<ToolFoundScreen> onFinishCallback) {
        DoShow(task, onFinishCallback);
    }

    public static void Show(FindToolTask task, Action<ToolFoundScreen> onFinishCallback, float delay) {
        m_showDelay = delay;
        DoShow(task, onFinishCallback);
    }
}
