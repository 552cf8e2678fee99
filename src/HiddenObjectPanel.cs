/*
 * Keeps a single panel under IngamePanel that lists find-object tasks as text labels laid out in a
 * grid, plus a return portal zone. SetDescriptionGrid sets the grid size on the live panel or, if
 * none exists yet, stores it statically for OnAwake to apply. Each added label takes the next grid
 * cell, counted from the labels already stored, and Clear destroys the labels and the portal so
 * the next label starts again at cell zero. ShowThis and HideThis move the portal 1000 units in y,
 * and the ReturnPortal getter creates the portal on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HiddenObjectPanel : GenericPanel<HiddenObjectPanel> {

    private Sprite m_background = null;
    /// <summary>
    /// Grid size requested before any panel existed, as (columns, rows); OnAwake applies it over
    /// the 3 by 4 default.
    /// </summary>
    private static Point? s_pendingGridSize = null;
    private Font m_font = null;
    /// <summary>
    /// Layout rectangle in the panel's local coordinates; it is also outlined by OnDrawGizmos.
    /// </summary>
    private Rect m_bounds = new Rect();
    private Dictionary<string, TextMesh> m_taskDescriptions = new Dictionary<string, TextMesh>();
    private int m_collumns = 2;
    private int m_rows = 2;
    private Color m_ho_az_item_color = Color.black;
    private Color m_item_color = Color.black;
    private ActiveZone m_returnPortal = null;

    private void OnAwake() {
        transform.parent = IngamePanel.instance.transform;
        transform.localPosition = new Vector3(0, 0, -500);
        m_background = this.GetObject<Sprite>("ho_panel_background", true);
        UnityEngine.Object.Destroy(m_background.GetComponent<MeshCollider>());
        m_font = (Font)Resources.Load("gui/font/nrkis");
        m_item_color = new Color(0.050980393f, 0.18431373f, 0.19215687f);
        // Every label uses this font material as its shared material, so this sets the normal
        // label colour. HighlightAZEnclosedItem restores it through m_item_color.
        m_font.material.color = m_item_color;
        m_bounds = new Rect(380, 50, 500, 150);
        m_collumns = 3;
        m_rows = 4;
        if (s_pendingGridSize != null) {
            m_collumns = s_pendingGridSize.Value.x;
            m_rows = s_pendingGridSize.Value.y;
        }
        m_ho_az_item_color = new Color(254f / 255, 242f / 255, 199f / 255);
        // The colour HighlightAZEnclosedItem gives to a highlighted label.
        m_ho_az_item_color = new Color(4f / 255, 32f / 255, 242f / 255);
        HiddenObjectPanel.Hide();
    }

    private void AdjustTaskDescription(TextMesh description) {
        description.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        description.lineSpacing = 0.5f;

    }

    /// <summary>
    /// x is the column count and y the row count. With a live panel the new size applies only to
    /// labels added afterwards, because existing labels are not moved. Resetting the pending value
    /// first means a call on a live panel also drops any size stored earlier.
    /// </summary>
    public static void SetDescriptionGrid(ushort x, ushort y) {
        s_pendingGridSize = null;
        if (instance == null) {
            s_pendingGridSize = new Point(x, y);
        } else {
            instance.m_collumns = x;
            instance.m_rows = y;
        }
    }

    /// <summary>
    /// HideThis and ShowThis each shift the portal by 1000 in y, so they must alternate or the
    /// offset builds up. Either one creates the portal if it does not exist.
    /// </summary>
    public override void HideThis() {
        base.HideThis();
        instance.ReturnPortal.y += 1000;
    }

    public override void ShowThis() {
        base.ShowThis();
        instance.ReturnPortal.y -= 1000;
    }
    //--------------------------------------------------------------------------
    void Awake() {
        // Set before OnAwake so that static members called during OnAwake reach this panel.
        s_instance = this;
        OnAwake();
        

        
    }

    /// <summary>
    /// Destroys the portal and every stored label. Because the label count drops to zero, the next
    /// AddTaskDescription starts again at the top-left cell.
    /// </summary>
    public static void Clear() {
        if (s_instance != null) {
            s_instance.RemoveReturnPortal();
            var _dict = s_instance.m_taskDescriptions;
            foreach (var kvp in _dict) {
                var _text = kvp.Value;
                UnityEngine.Object.Destroy(_text.gameObject);
            }
            s_instance.m_taskDescriptions.Clear();
        }
    }

    public static void AddTaskDescription(FindObjectTask task, string localizerName = "common") {
        if (s_instance != null) {
            s_instance.DoAddTaskDescription(task, localizerName);
        }
    }

    private void DoAddTaskDescription(FindObjectTask task, string localizerName = "common") {
        // Cells fill each column top to bottom before moving right. Example with 3 columns, 4 rows
        // and bounds (380,50,500,150): the fifth label has count 4, so column 1, row 0; x =
        // 1.5*500/3 = 250 and y = 0.5*150/4 = 18.75, which places it at (630, 181.25). The 13th
        // label would be in column 3, past the rectangle's right edge.
        int _count = m_taskDescriptions.Count;
        int _collumn = _count / m_rows;
        int _row = _count % m_rows;
        float x = (_collumn + 0.5f) * m_bounds.width / m_collumns;
        float y = (_row + 0.5f) * m_bounds.height / m_rows;
        TextMesh _description = this.CreateTaskDescription(Localization.GetString(task.reference.name, localizerName));
        _description.transform.localPosition = new Vector3(m_bounds.xMin + x, m_bounds.yMax - y, -200);
        // The task reference name is the key. A duplicate name throws ArgumentException, which is
        // only logged, and the dictionary stays unchanged.
        try {
            m_taskDescriptions.Add(task.reference.name, _description);
        }
        catch( ArgumentException ) {
            DebugUtils.Log("element \"" + task.reference.name + "\" already exist.");
        }
        catch (System.Exception e) {
            DebugUtils.Log(e.ToString());
        }

        // renderer.material gives this renderer its own material copy, so only this label turns
        // gray.
        if (task.complete) {
            _description.renderer.material.color = Color.gray;
        }
    }

    /// <summary>
    /// Builds a label under the panel, named from the current label count. The caller overwrites
    /// the local position set here. Using the font material as the shared material makes the label
    /// follow the colour set on m_font.
    /// </summary>
    private TextMesh CreateTaskDescription(string text) {
        int _count = m_taskDescriptions.Count;
        GameObject _title = new GameObject("title" + _count);
        TextMesh _textMesh = _title.AddComponent<TextMesh>();
        _title.transform.parent = this.transform;
        _title.transform.localPosition = new Vector3(-0, 35, -30.0f);
        _textMesh.text = text;
        _textMesh.font = m_font;
        _textMesh.anchor = TextAnchor.MiddleCenter;
        _title.layer = 9;
        _textMesh.characterSize = 14;
        this.AdjustTaskDescription(_textMesh);
        MeshRenderer _renderer = _title.GetComponent<MeshRenderer>();
        _renderer.castShadows = false;
        _renderer.receiveShadows = false;
        _renderer.sharedMaterial = _textMesh.font.material;
        return _textMesh;
    }

    /// <summary>
    /// Looks up by task reference name. Returns null when there is no panel or no such label.
    /// </summary>
    public static TextMesh GetTaskDestription(string text) {
        if (s_instance != null && s_instance.m_taskDescriptions.ContainsKey(text)) {
            return s_instance.m_taskDescriptions[text];
        }
        return null;
    }

    public static void HighlightAZEnclosedItem(string itemName, bool highlight) {
        TextMesh _item = GetTaskDestription(itemName);
        if (_item != null) {
            // Swaps the label between the highlight colour and the normal item colour.
            _item.renderer.material.color = highlight ? s_instance.m_ho_az_item_color : s_instance.m_item_color;
        }
    }

    /// <summary>
    /// Places the portal in world space at the horizontal screen centre, then parents it, which
    /// keeps that world position. The collider gives it a 725 by 100 hit area. Each call makes a
    /// new object and replaces the stored reference.
    /// </summary>
    public ActiveZone CreateReturnPortal() {
        GameObject _backPortal = new GameObject("portal_back");
        m_returnPortal = _backPortal.AddComponent<ActiveZone>();
        m_returnPortal.transform.position = new Vector3(App.ScreenWidth / 2, 50, -990);
        m_returnPortal.cursor = Cursor.Type.MoveDown;
        BoxCollider bc = _backPortal.AddComponent<BoxCollider>();
        bc.size = new Vector3(725, 100, 0);
        m_returnPortal.transform.parent = this.transform;
        return m_returnPortal;
    }

    public void RemoveReturnPortal() {
        if (m_returnPortal != null) {
            UnityEngine.Object.Destroy(m_returnPortal.gameObject);
        }
    }

    /// <summary>
    /// Creates the portal lazily, so the first read after construction or after Clear builds a
    /// fresh one.
    /// </summary>
    public ActiveZone ReturnPortal {
        get {
            if (m_returnPortal != null) {
                return m_returnPortal;
            } else {
                return CreateReturnPortal();
            }
        }
    }
    //--------------------------------------------------------------------------

    void OnDrawGizmos() {
        // Outlines m_bounds, using its numbers as world coordinates.
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMin));
        Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMin), new Vector3(m_bounds.xMax, m_bounds.yMax));
        Gizmos.DrawLine(new Vector3(m_bounds.xMax, m_bounds.yMax), new Vector3(m_bounds.xMin, m_bounds.yMax));
        Gizmos.DrawLine(new Vector3(m_bounds.xMin, m_bounds.yMin), new Vector3(m_bounds.xMin, m_bounds.yMax));
    }
}
