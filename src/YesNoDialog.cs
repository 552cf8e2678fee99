/*
 * Yes/no request dialog: OK sets result to true and Cancel sets it to false, and both then close,
 * which reports the result through RequestDialog's callback. Escape acts as Cancel.
 */
using UnityEngine;

public class YesNoDialog : RequestDialog<bool>
{
    [SerializeField] private Button m_btnOk;
    [SerializeField] private Button m_btnCancel;
    [SerializeField] private int m_messageWidth;

    public override void Start()
    {
        base.Start();
        if(m_messageWidth == 0)
        {
            // A width left unset in the inspector falls back to 350.
            m_messageWidth = 350;
        }
        m_btnOk.onMouseClick += delegate(MouseResponder ok)
        {
            result = true;
            Close();
        };
        m_btnCancel.onMouseClick += delegate(MouseResponder cancel)
        {
            result = false;
            Close();
        };

        if (m_textMesh != null)
        {
            m_textMesh.text = m_message;
            m_textMesh.AlignWords(m_messageWidth);
        }
    }

    protected override void Close()
    {
        base.Close();
        m_btnOk.Disable();
        m_btnCancel.Disable();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Calls Cancel's click handler directly with a null responder, which the handler never
            // reads.
            m_btnCancel.onMouseClick(null);
        }
    }
}
