/*
 * Builds and drives the tutorial overlay: a window sprite with a main text, an action caption,
 * skip and next buttons, and animated arrows that point from the window toward target points. The
 * constructor creates the whole hierarchy hidden under one root object, which it attaches to the
 * given screen. SetWindow fills in the localized texts, moves the window and creates the arrows.
 * ShowWindow and HideWindow switch the renderers and sprites on or off, and FadeIn/FadeOut push
 * one opacity to every part. Arrows stay in place across SetWindow calls until ResetArrows
 * destroys them, so a caller that changes targets must reset first.
 */
using Object = UnityEngine.Object;

using System;
using System.Collections.Generic;
using Actions;
using UnityEngine;
using Math = System.Math;

public class TutorialDisplay
{
    /// <summary>
    /// Width passed to AlignWords for both text meshes each time their words are rewrapped.
    /// </summary>
    private const float TEXT_ALIGMENT = 650;
    private const int TUTORIAL_TEXT_SIZE = 10;
    private const int BUTTON_TEXT_SIZE = 12;

    /// <summary>
    /// Root of everything this class creates. The window and every arrow are parented to it, so
    /// destroying it removes them all.
    /// </summary>
    private GameObject m_tutorialObject;

    /// <summary>
    /// Sizes handed to Sprite.Create and TextButton.Create. ARROW_SIZE.x also sets how far an arrow
    /// stands back from its target.
    /// </summary>
    private Vector2 WINDOW_SIZE = new Vector2(726, 430);
    private Vector2 SKIP_BTN_SIZE = new Vector2(270, 75);
    private Vector2 ARROW_SIZE = new Vector2(167, 71);

    private Sprite m_window;
    private TextMesh m_text;
    private TextMesh m_actionText;

    /// <summary>
    /// Arrows built by SetArrows; only ResetArrows empties this list.
    /// </summary>
    private List<Sprite> m_arrows = new List<Sprite>();

    private TextButton m_skipButton;
    private TextButton m_nextButton;

    public TutorialDisplay(Screen screen)
    {
        // Every part is created hidden, with sprites hidden and text renderers disabled, so
        // nothing appears until ShowWindow.
        if (m_tutorialObject == null)
        {
            m_tutorialObject = new GameObject("tutorial");

            // window
            m_window = Sprite.Create(
                "window",
                Shader.Find("vexillum/Sprites/Normal"),
                WebPTexturesCache.GetTextureEx("tutorial/texture/tutorial_window"),
                WINDOW_SIZE);
            m_window.transform.parent = m_tutorialObject.transform;
            m_window.HotSpotToCenter();
            m_window.Hide();
            // window text 
            GameObject textObj = new GameObject("text_area");
            textObj.transform.parent = m_window.transform;
            textObj.transform.localPosition = new Vector3(0, 0, -2);
            m_text = (TextMesh)textObj.AddComponent(typeof(TextMesh));
            m_text.font =(Font) Resources.Load("gui/font/mvboli_40");
            m_text.anchor = TextAnchor.MiddleCenter;
            m_text.alignment = TextAlignment.Center;
            m_text.characterSize = TUTORIAL_TEXT_SIZE;
            var text_mr = textObj.GetComponent<MeshRenderer>();
            text_mr.castShadows = true;
            text_mr.receiveShadows = true;
            text_mr.material = m_text.font.material;
            text_mr.material.color = new Color32(241, 238, 195, 255);
            text_mr.enabled = false;
            m_text.AlignWords(TEXT_ALIGMENT);

            // window close text

            GameObject actTextObj = new GameObject("click_text_area");
            actTextObj.transform.parent = m_window.transform;
            // With a lower-right anchor at (310, -180), the caption's corner stays fixed inside
            // the lower right of the 726x430 window whatever the caption's length.
            actTextObj.transform.localPosition = new Vector3(310f, -180, -2f);
            m_actionText = (TextMesh) actTextObj.AddComponent(typeof (TextMesh));
            m_actionText.font = (Font) Resources.Load("gui/font/nrkis");
            m_actionText.anchor = TextAnchor.LowerRight;
            m_actionText.characterSize = 10;
            m_actionText.alignment = TextAlignment.Right;
            var act_mr = actTextObj.GetComponent<MeshRenderer>();
            act_mr.castShadows = true;
            act_mr.receiveShadows = true;
            act_mr.material = m_actionText.font.material;
            act_mr.material.color = Color.white;
            act_mr.material.shader = Shader.Find("vexillum/FontNormal");
            act_mr.enabled = false;
            m_actionText.AlignWords(TEXT_ALIGMENT);
            // skip button
            m_skipButton = TextButton.Create(
                "skip_button",
                Shader.Find("vexillum/Sprites/Normal"),
                WebPTexturesCache.GetTextureEx("tutorial/texture/tutorial_btn_skip"),
                SKIP_BTN_SIZE);
            m_skipButton.transform.parent = m_window.transform;
            // Places the button 225 above the window centre, beyond the window's half height of
            // 215; the next button uses -180 instead.
            m_skipButton.transform.localPosition = new Vector3(0, 225, -50);
            m_skipButton.MouseEnterSound = "common/button_enter";
            m_skipButton.MouseClickSound = "common/button_click";
            m_skipButton.m_text.font = (Font)Resources.Load("gui/font/nrkis");
            m_skipButton.m_text.renderer.material = m_skipButton.m_text.font.material;
            m_skipButton.m_text.text = Localization.GetString("tutorial_skip_button");
            m_skipButton.m_text.characterSize = BUTTON_TEXT_SIZE;
            m_skipButton.m_defaultColor = new Color(1, 0.9215687f, 0.5960785f, 1.0f);
            m_skipButton.m_overColor = new Color(0.9921569f, 1, 0.8078432f, 1.0f);
            m_skipButton.m_pressedColor = new Color(0.91764706f, 0.95686275f, 0.7490196f, 1.0f);
            m_skipButton.m_disableColor = new Color(0.68235296f, 0.6862745f, 0.654902f, 1.0f);
            // Applies the default colour to the label's shared material right away; the four
            // colour fields above only store the palette.
            m_skipButton.m_text.renderer.sharedMaterial.color = m_skipButton.m_defaultColor;
            m_skipButton.Hide();

            // next button 
            m_nextButton = TextButton.Create(
                "next_button",
                Shader.Find("vexillum/Sprites/Normal"),
                WebPTexturesCache.GetTextureEx("tutorial/texture/tutorial_btn_skip"),
                SKIP_BTN_SIZE);
            m_nextButton.transform.parent = m_window.transform;
            m_nextButton.transform.localPosition = new Vector3(0, -180, -50);
            m_nextButton.MouseEnterSound = "common/button_enter";
            m_nextButton.MouseClickSound = "common/button_click";
            m_nextButton.m_text.font = (Font)Resources.Load("gui/font/nrkis");
            m_nextButton.m_text.renderer.material = m_nextButton.m_text.font.material;
            m_nextButton.m_text.text = Localization.GetString("tutorial_next_button");
            m_nextButton.m_text.characterSize = BUTTON_TEXT_SIZE;
            m_nextButton.m_defaultColor = new Color(1, 0.9215687f, 0.5960785f, 1.0f);
            m_nextButton.m_overColor = new Color(0.9921569f, 1, 0.8078432f, 1.0f);
            m_nextButton.m_pressedColor = new Color(0.91764706f, 0.95686275f, 0.7490196f, 1.0f);
            m_nextButton.m_disableColor = new Color(0.68235296f, 0.6862745f, 0.654902f, 1.0f);
            m_nextButton.m_text.renderer.sharedMaterial.color = m_skipButton.m_defaultColor;
            m_nextButton.Hide();
        }
        // The map screen gets a local z offset of -1000; every other screen gets a world position
        // with z at -6000.
        m_tutorialObject.transform.parent = screen.transform;
        if (screen.name =="map")
            m_tutorialObject.transform.localPosition = new Vector3(0, 0, -1000);
        else
            m_tutorialObject.transform.position = new Vector3(0, 0, -6000);
    }

    public TextButton skipButton
    {
        get { return m_skipButton; }
    }

    public TextButton nextButton
    {
        get { return m_nextButton; }
    }

    public void Destroy()
    {
        // Clearing the reference makes a repeated call do nothing.
        if (m_tutorialObject != null)
        {
            Object.Destroy(m_tutorialObject);
            m_tutorialObject = null;
        }
    }

    public void FadeIn()
    {
        SetOpacity(1);
    }

    public void FadeOut()
    {
        SetOpacity(0);
    }

    /// <summary>
    /// Applies one opacity to each arrow, to the window and all its GameElement descendants, and to
    /// both buttons. FadeIn passes 1 and FadeOut passes 0.
    /// </summary>
    private void SetOpacity(float opacity)
    {
        foreach (var arrow in m_arrows)
        {
            arrow.opacity = opacity;
        }
        SetLayerOpacity(m_window, opacity);

        m_skipButton.opacity = opacity;
        m_nextButton.opacity = opacity;
    }

    private void SetLayerOpacity(GameElement layer, float opacity)
    {
        layer.opacity = opacity;
        // Sets the layer itself first, then each GameElement that GetObjects<GameElement>(true)
        // returns.
        foreach (var elem in layer.GetObjects<GameElement>(true))
        {
            elem.opacity = opacity;
        }
    }

    /// <summary>
    /// Both strings are keys looked up in the "tutorial" localization table, and the words are
    /// rewrapped after each change. SetArrows builds arrows only when none exist, so new positions
    /// are ignored unless ResetArrows ran first.
    /// </summary>
    public void SetWindow(string text, string actionText, Vector2 position, List<Vector2> arrowsPos)
    {
        m_actionText.text = Localization.GetString(actionText, "tutorial");
        m_actionText.AlignWords(TEXT_ALIGMENT);

        m_text.text = Localization.GetString(text, "tutorial");
        m_text.AlignWords(TEXT_ALIGMENT);
        

        // The window must move before SetArrows, because the angle and placement of each arrow are
        // computed from m_window.pos.
        m_window.pos = position;
        SetArrows(arrowsPos);
    }

    public void ShowWindow()
    {
        m_actionText.renderer.enabled = true;
        m_text.renderer.enabled = true;
        m_window.Show();
        m_window.ignoreMouse = true;
        m_skipButton.Show();
        // Only the skip button is shown; the next button is kept invisible here.
        m_nextButton.visible = false;

        ShowArrows();
    }

    public void HideWindow()
    {
        m_text.renderer.enabled = false;
        m_actionText.renderer.enabled = false;
        m_window.Hide();
        m_skipButton.Hide();
        m_nextButton.Hide();
        HideArrows();
    }

    /// <summary>
    /// Builds one arrow per target only while m_arrows is empty, then shows the arrows in either
    /// case. An empty list creates nothing.
    /// </summary>
    public void SetArrows(List<Vector2> arrowsPos)
    {
        if (m_arrows.Count == 0)
        {
            foreach (var apos in arrowsPos)
            {
                float angle;
                Vector2 position;
                CalculateArrowDirectionAndPosition(out angle, out position, apos);

                Sprite arrow = Sprite.Create(
                    "tutorial_arrow",
                    Shader.Find("vexillum/Sprites/Normal"),
                    WebPTexturesCache.GetTextureEx("tutorial/texture/tutorial_arrow"),
                    ARROW_SIZE);
                arrow.transform.parent = m_tutorialObject.transform;
                arrow.HotSpotToCenter();
                // The arrow starts at z -325, and its animation then moves it to z -360.
                arrow.transform.localPosition = new Vector3(position.x, position.y, -325);
                arrow.transform.eulerAngles = new Vector3(0, 0, angle);
                arrow.Hide();
                m_arrows.Add(arrow);
                // n_point is the unit direction from the window to the target, so n_position lies
                // 20 units nearer the target. The arrow moves back and forth between the two
                // points over 0.5 s each way, in a Repeat built with count -1. Example: an arrow
                // resting at (133, 0) with its target to the right moves to (153, 0) and back.
                Vector2 n_point = (apos - m_window.pos).normalized;
                Vector2 n_position = position + n_point*20;
                LocalMoveTo moveNear = LocalMoveTo.Create(0.5f, new Vector3(n_position.x, n_position.y, -360));
                LocalMoveTo moveToPos = LocalMoveTo.Create(0.5f, new Vector3(position.x, position.y, -360));
                Repeat arrowRepeatAnim = Repeat.Create(Sequence.Create(moveNear, moveToPos), -1);
                arrow.RunAction(arrowRepeatAnim);
            }
        }
        ShowArrows();
    }

    public void ShowArrows()
    {
        foreach (var arrow in m_arrows)
        {
            arrow.Show();
            arrow.ignoreMouse = true;
        }
    }

    public void HideArrows()
    {
        foreach (var arrow in m_arrows)
        {
            arrow.Hide();
        }
    }

    /// <summary>
    /// Destroys each arrow object and empties the list, so the next SetArrows builds fresh arrows.
    /// </summary>
    public void ResetArrows()
    {
        foreach (var item in m_arrows)
        {
            Object.Destroy(item.gameObject);
        }
        m_arrows.Clear();
    }

    private void CalculateArrowDirectionAndPosition(out float angle, out Vector2 position, Vector2 targetPosition)
    {
        // c1 is the window centre, c2 the target, and c3 the point at the target's x on the
        // window's row. Because c3c21 is always 0, the atan argument reduces to (c1.y -
        // c2.y)/(c2.x - c1.x). Negating it gives the slope angle from window to target in degrees.
        Vector2 c1 = m_window.pos;
        Vector2 c2 = targetPosition;
        Vector2 c3 = new Vector2(c2.x, c1.y);
        float c2c31 = c1.y - c2.y;
        float c2c32 = c2.x - c1.x;
        float c3c21 = c1.y - c3.y;
        float c3c22 = c3.x - c1.x;
        // The exact horizontal and vertical cases avoid a division by zero. Horizontal gives 180
        // for a target on the left and 0 otherwise; vertical gives 270 for a target below and 90
        // for one above. Coincident points fall into the horizontal case with angle 0.
        if (Math.Abs(c1.y - c2.y) < float.Epsilon) //if horizontal
        {
            angle = c1.x > c2.x ? 180 : 0;
        }
        else if (Math.Abs(c1.x - c2.x) < float.Epsilon) //if vertical
        {
            angle = c1.y > c2.y ? 270 : 90;
        }
        else
        {
            angle = -Mathf.Atan(
                (c2c31*c3c22 - c3c21*c2c32)/
                (c2c31*c3c21 + c2c32*c3c22))*Mathf.Rad2Deg;
            // Atan covers only -90..90, so targets to the left are shifted by ±180. Example:
            // window (0,0) and target (-100,-100) give a ratio of -1 and an angle of 45, then 225
            // after adding 180, which points down-left.
            if (c1.y > c2.y && c1.x > c2.x)
            {
                angle = angle + 180;
            }
            if (c1.x > c2.x && c1.y < c2.y)
            {
                angle = angle - 180;
            }
        }
        // The arrow stands 167 units back from the target toward the window. Example: window (0,0)
        // and target (300,0) give n = (-1,0) and a position of (133,0). For coincident points
        // normalized returns a zero vector, so the position equals the target.
        Vector2 n = (c1 - c2).normalized;
        position = targetPosition + n*ARROW_SIZE.x;
    }
}
