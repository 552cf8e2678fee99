/*
 * A text-entry dialog that returns a new profile name through its result, ending it with the typed
 * text on OK or on losing focus with text present, and with an empty string on Cancel or Escape.
 * Start wires all handlers and, when no profile is current yet, prefills the field with a
 * localized placeholder that the first edit strips. Close disables both buttons after the base
 * close.
 */
using UnityEngine;

public class NewProfileScreen : RequestDialog<string> {

    [SerializeField]
    private Button m_btnOk;
    [SerializeField]
    private Button m_btnCancel;
    [SerializeField]
    private TextEdit m_textEdit;
    [SerializeField]
    private Sprite m_layerNameSelection;

    /// <summary>
    /// Set when the handler clears a lone space, so that the next pass through the text-change
    /// handler skips the typing sound and then clears this flag.
    /// </summary>
    private bool m_ignoreTextUpdate;

    public override void Start() {
        base.Start();
        z = -1600f;
        // A true user-info value makes the dialog mandatory by disabling Cancel.
        if (m_userInfo != null && (bool)m_userInfo) {
            m_btnCancel.Disable();
        }
            
        m_btnCancel.onMouseClick += (cancel) => {
            // An empty result is how callers tell a cancel from a chosen name.
            result = string.Empty;
            TouchScreenKeyboard keyboard = m_textEdit.touchScreenKeyboard;
            if(keyboard != null) {
                keyboard.active = false;
            }
            
            Close();
        };

        m_btnOk.onMouseClick += (ok) => {
            result = m_textEdit.Text;
            TouchScreenKeyboard keyboard = m_textEdit.touchScreenKeyboard;
            if (keyboard != null)
            {
                keyboard.active = false;
            }

            Close();
        };

        m_textEdit.onFocusOut += (text) => {
            if (text.Text.Length > 0) {
                result = text.Text;
                Close();
            }
        };

        m_textEdit.SymbolValidating += (char c) => {
            // Only letters and digits can be typed, so names never contain spaces or punctuation.
            return char.IsLetterOrDigit(c);
        };
        
        var firstChange = Profiles.current == null;
        if (firstChange) {
            m_textEdit.Text = Localization.GetString("profile_name");
        } else {
            m_layerNameSelection.Hide();
            m_btnOk.Disable();
        }
        
        m_textEdit.onTextChange += (text) => {
            if (firstChange) {
                firstChange = false;

                m_layerNameSelection.Hide();
                // Keeps only what follows the first six characters, so that "abcdefX" becomes "X"
                // and any shorter text becomes empty.
                text.Text = text.Text.Length < 6 ? string.Empty : text.Text.Substring(6);
            }
            
            if (text.Text.Length == 1 && text.Text == " ") {
                m_ignoreTextUpdate = true;
                text.Text = string.Empty;
            } else {
                if (!m_ignoreTextUpdate) {
                    AudioSystem.PlaySound("common/print_letter");
                }

                m_ignoreTextUpdate = false;
            }
            
            // OK stays enabled only while some name is present.
            m_btnOk.enabled = text.Text.Length > 0;
        };

        m_btnOk.enabled = m_textEdit.Text.Length > 0;
    }

    public override void FadeIn(float to) {
        base.FadeIn(to);
        foreach (TextMesh tm in GetComponentsInChildren<TextMesh>()) {
            tm.FadeInOldWay(to);
        }
    }

    public override void FadeOut() {
        base.FadeOut();
        foreach (TextMesh tm in GetComponentsInChildren<TextMesh>()) {
            tm.FadeOutOldWay();
        }
    }

    protected override void Close() {
        base.Close();
        m_btnOk.Disable();
        m_btnCancel.Disable();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (Input.GetKeyUp(KeyCode.Escape) && m_btnCancel.enabled)
        {
            // Escape runs the Cancel handler directly with a null responder, and only while Cancel
            // is enabled.
            m_btnCancel.onMouseClick(null);
        }
    }
}
