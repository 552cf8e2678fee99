/*
 * A rate-the-app prompt pushed on the screen stack. Start clears the cursor override and wires
 * Rate, which records "app_is_rated" and opens the store page, and Later, which records nothing so
 * the prompt can appear again. Close restores the saved cursor, resumes a tagged movie player if
 * one exists and pops the screen. On leaving, frozen in-game panels are unfrozen.
 */
using UnityEngine;

public class RateScreen : Screen
{
    [SerializeField]
    private Button m_btnRate;

    [SerializeField]
    private Button m_btnLater;

    private Cursor.Type? m_prevCursorOverride;

    #region implemented abstract members of Screen

	public override void Awake ()
	{
        base.Awake();
	}

    public override void Start()
    {
        base.Start();
        z = -7000f;

        // The previous cursor override is saved here and restored in Close; it may be null.
        this.m_prevCursorOverride = App.overridenCursor;
        App.OverrideCursor(null);
     
        m_btnRate.onMouseClick += rate =>
        {
            AppState.Set("app_is_rated", true);
            
            Close(m_btnRate);

            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gamefree");

            Close(m_btnRate);
        };

        m_btnLater.onMouseClick += (later) => {
            DebugUtils.Log("later click");

            // do not set any flag - show this screen next time app is loaded

            Close(m_btnLater);
        };
        
    }

    /// <summary>
    /// Runs only while the screen is on a stack. It disables both buttons first so no further click
    /// reaches the handlers.
    /// </summary>
    public void Close(MouseResponder closeZone)
    {
        // closing screens for nothing should not happened
        if (m_screenStack != null)
        {
            this.m_btnRate.Disable();
            this.m_btnLater.Disable();

            GameObject movieObject = GameObject.FindWithTag("android_movie");
            if (movieObject != null)
            {
                // Pause(false) resumes the movie found by the "android_movie" tag.
                movieObject.GetComponent<AndroidMoviePlayer>().Pause(false);
            }
            m_screenStack.Pop(this);                       
            App.OverrideCursor(m_prevCursorOverride);
        }
    }

    public override void Destroy()
    {
       
        base.Destroy();
    }
    

    public override void OnLeave()
    {
        // Each panel is unfrozen only if its instance exists.
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.UnFreeze();
        }

        if (GenericPanel<InventoryPanel>.instance != null)
        {
            GenericPanel<InventoryPanel>.instance.UnFreeze();
        }
        
        base.OnLeave();
    }

    public override void OnResignTop()
    {
        FadeOut();
        
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        FadeIn();

        base.OnBecameTop();
    }
    #endregion
}
