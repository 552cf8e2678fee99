/*
 * A promotional purchase screen: eight clickable zones each open one full-size frame image, and
 * clicking that frame returns to the overview. The buy button queries the store inventory for the
 * app's product; if it is already owned the app is marked purchased, otherwise a purchase starts.
 * The result comes back through store events subscribed in Start and removed in OnDestroy. Each
 * success, failure or offline case shows a message and then leaves the screen, and where it goes
 * depends on how Show was called and whether the app is now purchased.
 */
using System.Collections.Generic;
using UnityEngine;
using Analytics;

public class PromoScreen : Screen
{
	//cet time to after which show the continue game message box
	const float SHOW_CONTINUE_ALERT_TIMEOUT = 30;
	
	[SerializeField]
	private Button m_btnExit;
	[SerializeField]
	private TextButton m_btnBuy;
	[SerializeField]
	private TextButton m_btnAlreadyPurchased;
	[SerializeField]
	private ActiveZone m_zoneFrame1;
	[SerializeField]
	private ActiveZone m_zoneFrame2;
	[SerializeField]
	private ActiveZone m_zoneFrame3;
	[SerializeField]
	private ActiveZone m_zoneFrame4;
    [SerializeField]
    private ActiveZone m_zoneFrame5;
    [SerializeField]
    private ActiveZone m_zoneFrame6;
    [SerializeField]
    private ActiveZone m_zoneFrame7;
    [SerializeField]
    private ActiveZone m_zoneFrame8;

	[SerializeField]
	private List<Sprite> m_frames;
	[SerializeField]
	private Sprite m_frameBg;
	[SerializeField]
	private LocalizedText m_surveyText;

	/// <summary>
	/// Set once a buy request has started, so further buy clicks do nothing.
	/// </summary>
	private bool m_processingTransaction;
	private Actions.ActionInterval m_showContinueAlertAction;
	
	private static string s_loadFrom;
    /// <summary>
    /// True only when Show was called with "main_menu"; Close then always returns to the main menu.
    /// </summary>
    private static bool s_loadFromMainMenu = false;
	private static string s_productPrice;
	public static string productPrice {
		get {
			return s_productPrice;
		}
	}

	public override void Awake() {
		base.Awake();

        foreach (Sprite sprite in m_frames)
        {
            sprite.Hide();
        }

		// These are plain assignments, so they replace any click handlers already set on the two
		// buttons.
		m_btnExit.onMouseClick = OnClose;
		m_btnBuy.onMouseClick = OnBuyClick;
	} 

	public override void Start() {
		base.Start();

		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
		if (!IngamePanel.HideDynamically()) {
			IngamePanel.MovieFadeOut();
        }

		// Each zone opens a fixed frame index, and the mapping is not in zone order: zone 1 opens
		// frame 7, zone 7 opens frame 0.
		m_zoneFrame1.onMouseClick += delegate(MouseResponder click) {
            LoadFrame(7);
		};
		m_zoneFrame2.onMouseClick += delegate(MouseResponder click) {
            LoadFrame(1);
        };
		m_zoneFrame3.onMouseClick += delegate(MouseResponder click) {
            LoadFrame(6);
        };
		m_zoneFrame4.onMouseClick += delegate(MouseResponder click) {
            LoadFrame(4);
        };
        m_zoneFrame5.onMouseClick += delegate(MouseResponder click)
        {
            LoadFrame(2);
        };
        m_zoneFrame6.onMouseClick += delegate(MouseResponder click)
        {
            LoadFrame(3);
        };
        m_zoneFrame7.onMouseClick += delegate(MouseResponder click)
        {
            LoadFrame(0);
        };
        m_zoneFrame8.onMouseClick += delegate(MouseResponder click)
        {
            LoadFrame(5);
        };

        foreach (Sprite frame in m_frames)
        {
            // Clicking any open frame restores the overview.
            frame.onMouseClick += HideFrames;
        }

		// The handlers are attached to events on the store event manager type, so they must be
		// removed in OnDestroy, or a destroyed screen would keep receiving store callbacks.
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;		
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
    }
    
    private void LoadFrame(int index)
    {
        AudioSystem.PlaySound("common/btn_click_sound");
        // The survey text and background are hidden so that only the chosen frame shows;
        // HideFrames brings them back.
        m_surveyText.Hide();
        m_frameBg.Hide();
        foreach (Sprite sprite in m_frames)
        {
            sprite.Hide();
        }

        // index must be below m_frames.Count.
        m_frames[index].Show();
    }

    private void HideFrames(MouseResponder sender)
    {
        foreach (Sprite sprite in m_frames)
        {
            sprite.Hide();
        }
        m_surveyText.Show();
        m_frameBg.Show();
    }

    public void OnDestroy() {
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
    }

    private void billingSupportedEvent() {        
		DebugUtils.Log("billingSupportedEvent");
	}

    private void billingNotSupportedEvent(string error) {        
		DebugUtils.Log("billingNotSupportedEvent: " + error);
	}

    private void queryInventorySucceededEvent(OnePF.Inventory inventory) {		
		DebugUtils.Log("queryInventorySucceededEvent: " + inventory);
		if (inventory != null) {
            
			// An existing purchase counts as success without buying again; otherwise the purchase
			// flow starts from here.
			if (inventory.HasPurchase(App.PurchaseName)) {
				App.isPurchased = true;
                // The analytics event is sent only when SetIfNot reports that it set the state
                // key, so repeat successes do not log it again. The "from" value is "1" when
                // "upsell_reached" is recorded and "2" otherwise.
                if (AppState.SetIfNot("0090_purchase_ok_fullversion", true))
                {
                    string entry_pt = AppState.Has("upsell_reached") ? "1" : "2";
                    Debug.LogWarning("flurry event: 0090_purchase_ok_fullversion   from" + entry_pt);
                    Flurry.Instance.LogEvent("0090_purchase_ok_fullversion", new Dictionary<string, string>
                        {
                            {"t_log_cal", App.LogCalTime()},
                            {"t_log_play", App.LogPlayTime()},
                            {"from", entry_pt}
                        });
                }
                MessageDialog.DoShow("message_dialog", Localization.GetString("iap_successful_message"), md =>
                    {
                        // Leaving the screen is deferred until the success message's callback
                        // runs.
                        Close();
                    }, 10f);
			} else {
				OnePF.OpenIAB.purchaseProduct(App.PurchaseName);	
			}
		}
	}

   
    /// <summary>
    /// A failed inventory query is reported like a failed purchase, and the screen closes once the
    /// message's callback runs.
    /// </summary>
    private void queryInventoryFailedEvent(string error) {        
		DebugUtils.Log("queryInventoryFailedEvent: " + error);
		MessageDialog.DoShow("message_dialog", Localization.GetString("iap_failed_message"), md => {
			Close();
			}, 10f);
	}

    private void purchaseSucceededEvent(OnePF.Purchase purchase) {
		
		DebugUtils.Log("purchaseSucceededEvent: " + purchase);
		App.isPurchased = true;  
        // Same one-time analytics logging as in the inventory path, for a purchase made now.
        if (AppState.SetIfNot("0090_purchase_ok_fullversion", true))
        {
            string entry_pt = AppState.Has("upsell_reached") ? "1" : "2";
            Debug.LogWarning("flurry event: 0090_purchase_ok_fullversion   from" + entry_pt);
            Flurry.Instance.LogEvent("0090_purchase_ok_fullversion", new Dictionary<string, string>
                {
                    {"t_log_cal", App.LogCalTime()},
                    {"t_log_play", App.LogPlayTime()},
                    {"from", entry_pt}
                });
        }
        MessageDialog.DoShow("message_dialog", Localization.GetString("iap_successful_message"), md => {
			Close();
			}, 10f);
	}

    private void purchaseFailedEvent(int errorCode, string errorMessage) {
        
		DebugUtils.Log("purchaseFailedEvent: " + errorMessage);		
        MessageDialog.DoShow("message_dialog", Localization.GetString("iap_failed_message"), md => {
			Close();
			}, 10f);
	}

    
	private void OnBuyClick(MouseResponder m) {
		AudioSystem.PlaySound("common/ingame_menu_mouse_enter");

		if (m_processingTransaction) {
			return;
		}	
		
		// Offline, no store request is sent and m_processingTransaction stays false, so buy can be
		// tried again.
		if (!InternetReachability.ConnectedToInternet()) {
			MessageDialog.DoShow("message_dialog", Localization.GetString("no_internet_connection_message"), md => {
				Close();
				}, 10f);
		} else {
			m_processingTransaction = true;
			OnePF.OpenIAB.queryInventory(new string[]{App.PurchaseName});
		}
	}
	
	private void OnClose(MouseResponder m) {
		AudioSystem.PlaySound("common/ingame_menu_mouse_enter");
		Close();
	}
	
	/// <summary>
	/// Entry point: stores where the screen was opened from and then loads the promo level, so the
	/// static fields are set before this screen's Start runs.
	/// </summary>
	public static void Show(string loadFrom) {
		s_loadFrom = loadFrom;

        switch (loadFrom)
        {
            case "main_menu":
                s_loadFromMainMenu = true;
                break;
            default:
                s_loadFromMainMenu = false;
                break;
        }

		App.LoadLevel("promo_screen", false, false);
	}

	protected virtual void Close() {
        
        // After a purchase made from anywhere but the main menu, the game continues at the
        // "12_zoom_CS" level. From the main menu, or without a purchase, it returns to the main
        // menu.
        if (!s_loadFromMainMenu && App.isPurchased)
        {
            App.LoadLevel("12_zoom_CS");
        }
        else
        {
            App.LoadLevel("main_menu");
        }
	}
}
