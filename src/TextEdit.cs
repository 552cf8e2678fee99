/*
 * Single-line text field drawn as a TextMesh over a sprite, with a trailing | shown while focused.
 * Input comes from OnGUI key events and, through KeyboardListener in DoUpdate, from the
 * touch-screen keyboard, whose text is compared by length. Both paths feed InputChar and InputKey,
 * which edit m_text and call UpdateText. UpdateText redraws the text, locks further input once it
 * outgrows the field, and raises onTextChange.
 */
using UnityEngine;

public class TextEdit : MonoBehaviourEx
{
    public delegate bool SymbolValidatingDelegate(char symbol);

    public Sprite editField;
    public TextMesh textMesh;
    public float textMeshOffsetY;
    /// <summary>
    /// Margin kept free at the field's right edge; text wider than editField.width minus this value
    /// locks input.
    /// </summary>
    public float reserveRange = 40;
    public bool isFocusOnStart = true;
    public int maxLength = -1;
    
    public SymbolValidatingDelegate SymbolValidating;
    public System.Action<TextEdit> onTextChange;
    public System.Action<TextEdit> onFocusIn;
    public System.Action<TextEdit> onFocusOut;

    public Color m_textColor = Color.white;
    
    private bool m_isFocused;
    public bool IsFocused
    {
        get { return m_isFocused; }
    }

    private string m_text = string.Empty;
    public string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            // Assigned directly, without going through SymbolValidating or maxLength.
            m_text = value;
            UpdateText();

            if (m_mobileKeyboard != null)
            {
                // Resetting the length baseline stops MobileKeyboardListener from reading this
                // change as typing.
                prevInputStringLength = value.Length;
                m_mobileKeyboard.text = value;
            }
        }
    }

    private TouchScreenKeyboard m_mobileKeyboard = null;
    public TouchScreenKeyboard touchScreenKeyboard
    {
        get { return m_mobileKeyboard; }
    }

    private bool m_isLockEntered = false;

    private void Start()
    {
        NotificationCenter.AddObserver("wasLoadingPageLoaded", OnLPLoaded);
        if (textMesh == null)
        {
            textMesh = CreateText(string.Empty, "maiandra");
        }
        else
        {
            textMesh.transform.parent = base.transform;
            textMesh.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
            textMesh.anchor = TextAnchor.MiddleCenter;
            // The value is the text before the first |; for example, 'abc|x' becomes 'abc', and
            // the display becomes 'abc|' either here or through the focus step below.
            m_text = textMesh.text;
            if (m_text.Contains("|"))
            {
                m_text = m_text.Substring(0, m_text.IndexOf("|"));
                textMesh.text = m_text + ((!isFocusOnStart) ? "|" : string.Empty);
            }
        }
        textMesh.renderer.sharedMaterial.color = m_textColor;

        editField.onMouseClick += delegate(MouseResponder responder)
        {
            // Each click opens a keyboard filled with the current text and resets the length
            // baseline.
            m_mobileKeyboard = TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default, false);
            prevInputStringLength = m_text.Length;
            if (!m_isFocused)
            {
                m_isFocused = true;
                // The | cursor is added only when focus is gained, so clicking a focused field
                // does not add a second one.
                textMesh.text = m_text + "|";
                if (onFocusIn != null) onFocusIn(this);
            }
        };

        if (isFocusOnStart)
        {
            m_isFocused = true;
            textMesh.text += "|";
            m_mobileKeyboard = TouchScreenKeyboard.Open(m_text, TouchScreenKeyboardType.Default, false);
            prevInputStringLength = m_text.Length;
        }
    }
    void OnDestroy()
    {
        NotificationCenter.RemoveObserver(OnLPLoaded);
    }
    void OnLPLoaded(Notification notify)
    {
        if (m_mobileKeyboard != null)
            m_mobileKeyboard.active = false;
    }

    private bool isEnterPressed
    {
        get
        {
            return (m_mobileKeyboard != null && m_mobileKeyboard.done);
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        if (m_isFocused && !isEnterPressed)
        {
            KeyboardListener();
        }
        if (isEnterPressed)
        {
            // Clearing the keyboard makes isEnterPressed false on later updates, so this block
            // runs once per done.
            m_mobileKeyboard = null;
            if (m_isFocused)
            {
                // Drops the last displayed character, the | cursor, when the keyboard reports
                // done.
                textMesh.text = textMesh.text.Substring(0, textMesh.text.Length - 1);
                m_isFocused = false;

                if (onFocusOut != null) onFocusOut(this);
            }
        }
    }

    void OnGUI()
    {
        Event e = Event.current;
        if (m_isFocused && e.type == EventType.KeyDown)
        {
            // Backspace arrives as the '\b' character and is sent to InputKey; other printable
            // characters are appended; remaining keys go to InputKey, which handles only Backspace
            // and Delete.
            if (e.character == '\b')
                InputKey(KeyCode.Backspace);
            else
            if (char.IsLetterOrDigit(e.character) ||
                char.IsSymbol(e.character) ||
                char.IsPunctuation(e.character) ||
                char.IsWhiteSpace(e.character))
                InputChar(e.character);
            else
                InputKey(e.keyCode);
        }
    }

    private void KeyboardListener(string inputString)
    {
        char c;
        foreach (char item in inputString)
        {
            c = item;
            InputChar(c);
        }
    }

    private void InputChar(char c)
    {
        if (SymbolValidating != null)
            if (!SymbolValidating(c))
                return;

        // While the width lock is on, characters are dropped but deleting still works.
        if (!m_isLockEntered)
        {
            if (maxLength == -1 || m_text.Length < maxLength)
            {
                m_text += c;
                UpdateText();
            }
        }
    }

    private void InputKey(KeyCode key)
    {
        if (key == KeyCode.Backspace || key == KeyCode.Delete)
        {
            if (m_text.Length > 0)
            {
                m_text = m_text.Substring(0, m_text.Length - 1);
                UpdateText();
            }
        }
    }

    private void KeyboardListener()
    {
        MobileKeyboardListener();
    }

    private int prevInputStringLength = 0;
    
    private void MobileKeyboardListener()
    {
        string changedValue = string.Empty;
        string currentValue = m_mobileKeyboard.text;

        if (currentValue.Length > prevInputStringLength)
        {
            // Growth is treated as one character added at the end, taken from the last position of
            // the keyboard text.
            changedValue = currentValue[currentValue.Length - 1].ToString();
            prevInputStringLength = currentValue.Length;
            KeyboardListener(changedValue);
        } 
        else
        if (currentValue.Length < prevInputStringLength)
        {
            // A shorter keyboard text counts as one Backspace, and the baseline moves to the new
            // length.
            prevInputStringLength = currentValue.Length;
            
            InputKey(KeyCode.Backspace);
        }
    }

    private TextMesh CreateText(string text, string fontName)
    {
        TextMesh tm = TextMeshExtensions.CreateTextMesh(text, fontName, 12, false);
        tm.transform.parent = transform;
        tm.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
        tm.renderer.sharedMaterial.color = m_textColor;
		return tm;
    }

    private void UpdateText()
    {
        int prevTextLength = textMesh.text.Length;
        textMesh.text = m_text + "|";
        // Width is measured with the | included; if it exceeds editField.width minus reserveRange,
        // say 300 - 40 = 260, input locks and onTextChange is not raised.
        if (textMesh.renderer.bounds.size.x > editField.width - reserveRange)
        {
            m_isLockEntered = true;
        }
        else
        {
            m_isLockEntered = false;
            if (onTextChange != null)
                if (prevTextLength > 1 || m_text.Length > 0)
                    onTextChange(this);
        }
    }
}
