/*
 * Shows a paged help text whose pages are the localized strings HELP_TEXT_1 to HELP_TEXT_n from
 * the main_help table. Start loads the first page and wires the arrow and OK buttons. ScrollLeft
 * and ScrollRight move m_pageIndex, enable or disable the arrows at the ends, and pass the next
 * key to FlipText, which cross-fades the text through a timer. Close, reached by OK or Escape,
 * pops the screen once.
 */
using UnityEngine;

public class MainMenuHelp : Screen
{
    [SerializeField]
    private ColorPlane m_fade;
    [SerializeField]
    private TextButton m_btnOk;
    [SerializeField]
    private TextMesh m_textMesh;
    [SerializeField]
    private Button m_btnLeft;
    [SerializeField]
    private Button m_btnRight;

    /// <summary>
    /// Zero-based, while text keys are one-based: index 2 shows HELP_TEXT_3.
    /// </summary>
    private int m_pageIndex;
    [SerializeField]
    private int m_pageCount = 1;

    public override void Start()
    {
        base.Start();

        m_textMesh.text = GetText("HELP_TEXT_1");
        // Text longer than 300 characters gets tighter line spacing before it is wrapped at width
        // 560.
        m_textMesh.lineSpacing = m_textMesh.text.Length > 300 ? 0.9f : 1.0f;
        m_textMesh.AlignWords( 560 );

        m_btnLeft.onMouseClick += (responder => ScrollLeft());
        m_btnRight.onMouseClick += (responder => ScrollRight());
        m_btnOk.onMouseClick += Close;

        // With m_pageCount of 1 the right arrow stays enabled, but the bound check in ScrollRight
        // makes it do nothing.
        if (m_pageIndex == 0)
        {
            m_btnLeft.Disable();
        }
        else if (m_pageIndex == m_pageCount - 1)
        {
            m_btnRight.Disable();
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Close(null);
        }
    }

    private void ScrollLeft()
    {
        if (m_pageIndex > 0)
        {
            m_btnRight.Enable();
            m_pageIndex--;
            FlipText("HELP_TEXT_" + (m_pageIndex + 1));

            if (m_pageIndex == 0)
            {
                m_btnLeft.Disable();
            }
        }
    }

    private void ScrollRight()
    {
        if (m_pageIndex < m_pageCount-1)
        {	
			m_btnLeft.Enable();
			m_pageIndex++;
			FlipText("HELP_TEXT_" + (m_pageIndex+1));

            if (m_pageIndex == m_pageCount-1)
            {
                m_btnRight.Disable();
            }
		}
    }

    private void FlipText(string newTextID)
    {
        newTextID = GetText(newTextID);

		m_textMesh.FadeOutOldWay(0.25f);
		// The swap waits the same 0.25 s as the fade-out, so the old text is gone before the new
		// one is set and faded in.
		AddTimer(0.25f, a=>{ 
			m_textMesh.text = newTextID;
			m_textMesh.lineSpacing = newTextID.Length > 300 ? 0.9f : 1.0f;
            m_textMesh.AlignWords( 560 );
			m_textMesh.FadeInOldWay( 1f, 0.25f );
		});
    }

	private string GetText( string text )
	{
		return Localization.GetString( text, "main_help" );
	}

	private void Close( MouseResponder responder )
    {
        // ignoreMouse also serves as a closing flag, so a second OK press or Escape returns early.
        if( m_fade.ignoreMouse )
            return;

		if( m_screenStack != null )
			m_screenStack.Pop( (Screen)this );
		
		m_fade.ignoreMouse = true;
		m_btnOk.Disable();
        m_btnLeft.Disable();
        m_btnRight.Disable();
    }

	public override void FadeOut()
	{
		base.FadeOut();

		m_textMesh.FadeOutOldWay( 0.25f );
	}

	public override void FadeIn( float to )
	{
		base.FadeIn( to );

		m_textMesh.FadeInOldWay( 1, 0.25f );
	}
}
